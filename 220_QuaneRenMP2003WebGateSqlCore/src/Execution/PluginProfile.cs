using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Execution
{
	/// <summary>
	/// Функции плагина, загруженные один раз (ResetCache загружает их заново). Функция ищется
	/// по имени без учёта регистра.
	/// </summary>
	public abstract class PluginProfile
	{
		private static PluginProfile instance;

		private Dictionary<string, ExecutableFunction> functions;

		public static bool IsInitialized
		{
			get { return instance != null; }
		}

		public static void Initialize(PluginProfile profile)
		{
			if (profile == null)
				throw new ArgumentNullException("profile");
			instance = profile;
		}

		/// <exception cref="InvalidOperationException">Профиль не задан.</exception>
		public static PluginProfile Instance
		{
			get
			{
				PluginProfile result = instance;
				if (result == null)
					throw new InvalidOperationException(CoreStrings.ProfileIsNotInitialized);
				return result;
			}
		}

		/// <summary>
		/// Идентификатор плагина.
		/// </summary>
		public abstract string PluginIdValue { get; }

		/// <summary>
		/// Загружает функции плагина.
		/// </summary>
		protected abstract ExecutableFunction[] GetFunctions();

		/// <summary>
		/// Загружает функции заново.
		/// </summary>
		public void ResetCache()
		{
			Dictionary<string, ExecutableFunction> loaded = new Dictionary<string, ExecutableFunction>(StringComparer.OrdinalIgnoreCase);
			foreach (ExecutableFunction function in GetFunctions())
			{
				loaded[function.Function.Name] = function;
			}
			functions = loaded;
		}

		/// <summary>
		/// Функция по имени или null; при первом обращении функции загружаются.
		/// </summary>
		public ExecutableFunction GetFunction(string name)
		{
			Dictionary<string, ExecutableFunction> current = functions;
			if (current == null)
			{
				lock (this)
				{
					if (functions == null)
						ResetCache();
					current = functions;
				}
			}
			ExecutableFunction result;
			return current.TryGetValue(name, out result) ? result : null;
		}
	}
}
