/*
 * Finds and creates presenter implementations. FindImplementation searches the registered
 * assemblies first and then the rest of the app domain for the first concrete class that is
 * assignable to the requested interface. It caches each result, including null, per interface.
 * CreatePresenter uses that type, checks PresenterCreateTypeAttribute, and calls the constructor
 * with (mainForm, controller). For Single types, the instance is cached for the life of the
 * process. RegisterAssembly clears the lookup cache so that later searches include the new
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using QuaneRen.MP2003.CommonUnits.PresenterManagement;

namespace QuaneRen.MP2003.CommonUnits.ImplementationManagment
{
	/// <summary>
	/// Находит класс, реализующий интерфейс презентера контроллера, среди загруженных сборок
	/// (и зарегистрированных), и создаёт его конструктором (главная форма, контроллер).
	/// </summary>
	public static class ImplementationManager
	{
		/// <summary>
		/// Searched before the other loaded assemblies, so their types win when several classes
		/// match.
		/// </summary>
		private static readonly List<Assembly> assemblies = new List<Assembly>();
		/// <summary>
		/// Also stores null when nothing matched, so a failed lookup is not repeated until
		/// RegisterAssembly clears the cache.
		/// </summary>
		private static readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();
		private static readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();

		/// <summary>
		/// Добавляет сборку, в которой ищутся реализации.
		/// </summary>
		public static void RegisterAssembly(Assembly assembly)
		{
			// The implementations dictionary is the lock for the assembly list as well; every use
			// of both goes through this lock.
			lock (implementations)
			{
				if (!assemblies.Contains(assembly))
				{
					assemblies.Add(assembly);
					// Clearing is required: a cached null or an earlier match could be wrong now
					// that this assembly comes first in the search.
					implementations.Clear();
				}
			}
		}

		/// <summary>
		/// Класс, реализующий интерфейс presenterInterface; null, если его нет.
		/// </summary>
		public static Type FindImplementation(Type presenterInterface)
		{
			lock (implementations)
			{
				Type found;
				// Also true for a cached null, which then returns null without a new search.
				if (implementations.TryGetValue(presenterInterface, out found))
				{
					return found;
				}
				List<Assembly> search = new List<Assembly>(assemblies);
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (!search.Contains(assembly))
					{
						search.Add(assembly);
					}
				}
				foreach (Assembly assembly in search)
				{
					// Dynamic assemblies are skipped, so types emitted at runtime are never found.
					if (assembly.IsDynamic)
					{
						continue;
					}
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						// When some types fail to load, the ones that did load are still searched.
						// The array can contain nulls, which the check below skips.
						types = e.Types;
					}
					foreach (Type type in types)
					{
						// Only concrete classes qualify. The first match in assembly order and
						// then type order wins, and the rest are not looked at.
						if (type != null && type.IsClass && !type.IsAbstract && presenterInterface.IsAssignableFrom(type))
						{
							found = type;
							break;
						}
					}
					if (found != null)
					{
						break;
					}
				}
				implementations[presenterInterface] = found;
				return found;
			}
		}

		/// <summary>
		/// Создаёт презентер TPresenter для контроллера: конструктор (mainForm, controller).
		/// Класс с атрибутом PresenterCreateType.Single создаётся один раз.
		/// </summary>
		public static TPresenter CreatePresenter<TPresenter>(object mainForm, object controller)
		{
			Type type = FindImplementation(typeof(TPresenter));
			if (type == null)
			{
				throw new InvalidOperationException(String.Format("Нет реализации {0}.", typeof(TPresenter).FullName));
			}
			bool single = false;
			// Only the type's own attribute is read (inherit false). With no attribute, a new
			// instance is created on each call.
			object[] attributes = type.GetCustomAttributes(typeof(PresenterCreateTypeAttribute), false);
			if (attributes.Length > 0)
			{
				single = ((PresenterCreateTypeAttribute)attributes[0]).CreateType == PresenterCreateType.Single;
			}
			if (single)
			{
				lock (singles)
				{
					object existing;
					// A cached Single instance is returned whatever mainForm and controller are
					// passed. Only the first call's arguments are used to build it.
					if (singles.TryGetValue(type, out existing))
					{
						return (TPresenter)existing;
					}
					// Needs a public constructor that takes (mainForm, controller); otherwise
					// Activator throws.
					object created = Activator.CreateInstance(type, mainForm, controller);
					singles[type] = created;
					return (TPresenter)created;
				}
			}
			return (TPresenter)Activator.CreateInstance(type, mainForm, controller);
		}
	}
}
