using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Поиск реализаций интерфейса в сборках программы: в загруженных и в сборках (*.dll, *.exe)
	/// каталога приложения (AppDomain.CurrentDomain.BaseDirectory). Реализация - открытый
	/// неабстрактный класс с конструктором без параметров.
	/// </summary>
	public class FactoryBase
	{
		private static readonly object syncRoot = new object();

		protected FactoryBase()
		{
		}

		/// <summary>
		/// Создаёт по одному новому экземпляру каждого найденного класса, реализующего T.
		/// Класс, конструктор которого бросил исключение, пропускается.
		/// </summary>
		public static T[] LoadByInterface<T>() where T : class
		{
			List<T> result = new List<T>();
			foreach (Type type in FindTypes(typeof(T)))
			{
				try
				{
					result.Add((T)Activator.CreateInstance(type));
				}
				catch (Exception ex)
				{
					QuaneRen.Globals.Log.Write(ex, QuaneRen.Globals.Log.MessageType.Warning);
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Классы, реализующие интерфейс, во всех сборках программы.
		/// </summary>
		public static Type[] FindTypes(Type interfaceType)
		{
			List<Type> result = new List<Type>();
			foreach (Assembly assembly in LoadAssemblies())
			{
				foreach (Type type in GetTypes(assembly))
				{
					if (type != null && type.IsClass && type.IsPublic && !type.IsAbstract
						&& interfaceType.IsAssignableFrom(type)
						&& type.GetConstructor(Type.EmptyTypes) != null)
					{
						result.Add(type);
					}
				}
			}
			return result.ToArray();
		}

		private static ICollection<Assembly> LoadAssemblies()
		{
			lock (syncRoot)
			{
				Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (!assembly.IsDynamic && !assemblies.ContainsKey(assembly.FullName))
					{
						assemblies.Add(assembly.FullName, assembly);
					}
				}
				string directory = AppDomain.CurrentDomain.BaseDirectory;
				List<string> files = new List<string>(Directory.GetFiles(directory, "*.dll"));
				files.AddRange(Directory.GetFiles(directory, "*.exe"));
				foreach (string file in files)
				{
					try
					{
						AssemblyName name = AssemblyName.GetAssemblyName(file);
						if (!assemblies.ContainsKey(name.FullName))
						{
							assemblies.Add(name.FullName, Assembly.LoadFrom(file));
						}
					}
					catch (Exception)
					{
						// не сборка .NET или не загружается: реализаций в ней нет
					}
				}
				return assemblies.Values;
			}
		}

		private static Type[] GetTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// типы, зависимости которых не найдены, пропускаются
				return ex.Types;
			}
			catch (Exception)
			{
				return Type.EmptyTypes;
			}
		}
	}
}
