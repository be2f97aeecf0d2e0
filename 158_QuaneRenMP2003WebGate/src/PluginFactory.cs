using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.MP2003.WebGate.Plugin;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals;


namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Класс-фабрика для плагинов. 
	/// Прячет все, что связано с созданием объектов, взаимодействием с БД, исистемыми настройками.
	/// </summary>
	public sealed class PluginFactory
	{
		#region Private Methods

		/// <summary>
		/// Static members only; no instances are created.
		/// </summary>
		private PluginFactory()
		{
		}

		#endregion

		/// <summary>
		/// Возвращает в качестве Object плагина который находится в кэше.
		/// Если в кэше такого нет, загружает плагин и кэширует.
		/// </summary>		
		/// <see cref="PluginFactory.LoadPlugin(string)"/>
		/// <exception cref="WebGatePluginException"/>
		/// <returns>CachedWebGatePlugin найденный по BLLObjectGuid</returns>
		public static IWebGatePlugin LoadCachedPlugin(string pluginID)
		{
			// The load runs inside the lock, so concurrent first requests for one id load it once.
			// All other cache calls wait until that load ends.
			lock (cachedPlugins.SyncRoot)
			{
				if (!cachedPlugins.ContainsKey(pluginID))
				{
					// If LoadPlugin throws, nothing is added and the next call tries again.
					cachedPlugins.Add(pluginID, LoadPlugin(pluginID));
				}
				// Keys are the id strings as given, compared case-sensitively.
				return (IWebGatePlugin) cachedPlugins[pluginID];
			}
		}

		/// <summary>
		/// Возвращает в качестве object все плагины, которые находятся в кэше.
		/// </summary>		
		/// <see cref="PluginFactory.LoadPlugin(string)"/>
		/// <returns>Все кэшированные плагины</returns>
		public static IWebGatePlugin[] LoadAllCachedPlugins()
		{
			lock (cachedPlugins.SyncRoot)
			{
				// This is a snapshot of the plugins loaded so far, not of all available plugins.
				// Later cache changes do not affect the returned array.
				IWebGatePlugin[] plugins = new IWebGatePlugin[cachedPlugins.Count];
				cachedPlugins.Values.CopyTo(plugins, 0);
				return plugins;
			}
		}

		/// <summary>
		/// Очищает кэш плагинов. 
		/// Очистка кэша может потребоваться, например, при динамическом переконфигурировании или апгрейде системы.
		/// </summary>
		public static void ClearCache()
		{
			lock (cachedPlugins.SyncRoot)
			{
				// Plugins are dropped without Dispose. Use DisposeCache when they must be
				// released.
				cachedPlugins.Clear();
			}
		}

		/// <summary>
		/// Уничтожает плагины, кэшированные и убирает их из кэша. 
		/// Очистка кэша может потребоваться, например, при динамическом переконфигурировании или апгрейде системы.
		/// </summary>
		public static void DisposeCache()
		{
			lock (cachedPlugins.SyncRoot)
			{
				// Every cached plugin is cast to IDisposable. If a Dispose call throws, Clear is
				// not reached and the whole cache stays in place, including plugins already
				// disposed.
				foreach (DictionaryEntry plugin in cachedPlugins)
				{
					((IDisposable) plugin.Value).Dispose();
				}
				cachedPlugins.Clear();
			}
		}

		/// <summary>
		/// Убирает плагин по BLLObjectGuid из кэша плагинов. 
		/// Очистка кэша может потребоваться, например, при динамическом переконфигурировании или апгрейде системы.
		/// </summary>
		/// <param name="pluginID">BLLObjectGuid - указатель на запись о плагине</param>
		public static void ClearCachedPlugin(string pluginID)
		{
			lock (cachedPlugins.SyncRoot)
			{
				// Removing an id that is not cached does nothing.
				cachedPlugins.Remove(pluginID);
			}
		}

		/// <summary>
		/// Убирает плагин по BLLObjectGuid из кэша плагинов и уничтожает его. 
		/// Очистка кэша может потребоваться, например, при динамическом переконфигурировании или апгрейде системы.
		/// </summary>
		/// <param name="pluginID">BLLObjectGuid - указатель на запись о плагине</param>
		public static void DisposeCachedPlugin(string pluginID)
		{
			lock (cachedPlugins.SyncRoot)
			{
				// Dispose runs before removal, so if it throws the plugin stays cached.
				if (cachedPlugins.ContainsKey(pluginID))
				{
					((IDisposable) cachedPlugins[pluginID]).Dispose();
					cachedPlugins.Remove(pluginID);
				}
			}
		}

		/// <summary>
		/// Загружает плагин по идентификатору из пакета.
		/// Идентификатор должен быть уникальным для пакета.
		/// </summary>
		public static IWebGatePlugin LoadPlugin(string pluginID)
		{
			// Always a fresh search that bypasses the cache.
			List<IWebGatePlugin> bll = new List<IWebGatePlugin>();
			foreach (IWebGatePlugin plugin in LoadAllPlugins())
			{
				if (plugin.PluginID == pluginID)
				{
					// A second match throws before it is added, so ids must be unique among the
					// loaded plugins.
					if (bll.Count == 1)
					{
						throw new MPException(
							string.Format(CultureStrings.FoundSeveralPluginsByID, pluginID));
					}
					bll.Add(plugin);
				}
			}
			if(bll.Count == 0)
			{
				// An unknown id is reported as WebGateBadRequestException, which treats it as an
				// error in the request.
				throw new WebGateBadRequestException(
					string.Format(CultureStrings.PluginNotFound, pluginID));
			}
			return bll[0];
		}

		/// <summary>
		/// Возращает все COM объекты, которые поддерживают интерфейс <see cref="IWebGatePlugin"/> )
		/// </summary>
		public static IWebGatePlugin[] LoadAllPlugins()
		{
			return FactoryBase.LoadByInterface<IWebGatePlugin>();
		}


		#region Private Variables

		private static Hashtable cachedPlugins;

		#endregion


		#region Constructors/Destructors/Cctors

		static PluginFactory()
		{
			cachedPlugins = new Hashtable();
		}

		#endregion
	}
}
