/*
 * Finds and creates database provider objects by engine type. On the first request for a type, it
 * loads every DLL in the application base directory and instantiates each class that implements
 * the provider interface, skipping the mediator and its subclasses. It returns the first one whose
 * reported engine type matches. The matching Type is then cached, so later requests create
 * instances directly. The cache is shared static state guarded by a lock.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Class Factory.
	/// </summary>
	internal class DatabaseFactory
	{
		static DatabaseFactory()
		{ 
			cachedComponents = new Hashtable();
		}
		#region public static methods
		/// <summary>
		/// Returns new instance of Database class.
		/// </summary>
		/// <param name="dbType">Тип базы данных</param>
		/// <returns>Тело Возвращения</returns>
		public static IMPDataBase CreateComponent(Globals.DBType dbType)
		{ 
			// The lock makes check-then-add atomic; otherwise two threads could both scan, and the
			// second Add would throw on the duplicate key.
			lock(cachedComponents.SyncRoot)
			{ 
				if(!cachedComponents.ContainsKey(dbType))
				{ 
                    IMPDataBase mpBase = LoadComponent(dbType);
                    // The Type is cached rather than the instance, so every caller gets its own
                    // object; the first caller receives the instance the scan created.
                    cachedComponents.Add(dbType, mpBase.GetType());
					return mpBase;
				}
                else
                {
                    return (IMPDataBase)Activator.CreateInstance((Type)cachedComponents[dbType]);
                }
			}
		}
		#endregion
		#region private static methods
		/// <summary>
		/// Looks for database provider dll in app base dir and loads it.
		/// </summary>
		/// <param name="dbType">Тег Типа</param>
		/// <returns>Тело Возвращения</returns>
		private static IMPDataBase LoadComponent(Globals.DBType dbType)
		{ 
			DirectoryInfo appDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			FileInfo[] dllFiles = appDir.GetFiles("*.dll");
			foreach(FileInfo assemblyFileInfo in dllFiles)
			{ 
				// Files that fail to load or to list their types are ignored, and the scan moves
				// on to the next DLL.
				try
				{ 
					Assembly assembly = Assembly.LoadFile(assemblyFileInfo.FullName);					
					Type[] components = assembly.GetTypes();
					foreach(Type component in components)
					{ 
						// The mediator implements the provider interface only to forward calls, so
						// it is never a candidate.
						if(component == typeof(MPBaseMediator) || component.IsSubclassOf(typeof(MPBaseMediator)))
						{ 
							continue;
						}
						Type[] interfaceTypes = component.GetInterfaces();
                        foreach (Type componentType in interfaceTypes)
						{ 
							try
							{ 
                                if (componentType.FullName == typeof(IMPDataBase).FullName)
								{ 
									object newObject = Activator.CreateInstance(component);
										if (((IMPDataBase)newObject).GetEngineType() == dbType)
										{ 
                                            return (IMPDataBase)newObject;
										}
								}
                               								
							}
							catch
							{ 
							}
						}
					}
				}
				catch
				{ 
				}
			}
			// no interface of provider
			string msg = CultureStrings.ErrProviderCreating + dbType.ToString();
			// Reached only when no scanned type reported the requested engine type.
			QuaneRen.Globals.Log.Write(msg, QuaneRen.Globals.Log.MessageType.MT_ERROR, null);
			throw new Globals.MPDbException(msg);
		}
		#endregion
		#region private fields
		private static Hashtable cachedComponents;
		#endregion
	}
}
