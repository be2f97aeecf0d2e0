/*
 * Sends desk events to plug-ins. On first use, every public concrete class with a parameterless
 * constructor that implements IEventCenterClient is instantiated from the *.dll files in the
 * program folder, and that list is kept for the rest of the process. Each event goes to every
 * client in turn; one client's exception is logged and the next client still gets the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Центр событий кассы: рассылает событие каждому клиенту (IEventCenterClient) из *.dll папки программы.
	/// Ошибка клиента пишется в журнал и не мешает остальным.
	/// </summary>
	public static class EventCenter
	{
		private static readonly object sync = new object();
		private static List<IEventCenterClient> clients;

		/// <summary>
		/// Клиенты, найденные в папке программы.
		/// </summary>
		public static IEventCenterClient[] Clients
		{
			get
			{
				// The lock makes the discovery run once, even if threads first ask at the same
				// time. The returned copy lets SendEvent iterate outside the lock.
				lock (sync)
				{
					if (clients == null)
					{
						// The list is cached even when it is empty, so DLLs added later are not
						// seen.
						clients = FindClients();
					}
					return clients.ToArray();
				}
			}
		}

		public static void SendEvent(CashDeskEvents eventCode)
		{
			SendEvent(eventCode, new Hashtable());
		}

		public static void SendEvent(CashDeskEvents eventCode, Hashtable parameters)
		{
			// A null table is replaced, so clients always get a non-null table.
			if (parameters == null)
			{
				parameters = new Hashtable();
			}
			foreach (IEventCenterClient client in Clients)
			{
				try
				{
					client.OnEvent(eventCode, parameters);
				}
				catch (Exception ex)
				{
					Log.Write(ex, client);
				}
			}
		}

		private static List<IEventCenterClient> FindClients()
		{
			List<IEventCenterClient> result = new List<IEventCenterClient>();
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			foreach (string file in Directory.GetFiles(folder, "*.dll"))
			{
				Type[] types;
				try
				{
					types = LoadAssembly(file).GetExportedTypes();
				}
				catch (Exception)
				{
					// Files that are not .NET assemblies, or that fail to load, are skipped
					// without a log entry.
					continue;
				}
				foreach (Type type in types)
				{
					if (type.IsClass && !type.IsAbstract && typeof(IEventCenterClient).IsAssignableFrom(type)
						&& type.GetConstructor(Type.EmptyTypes) != null)
					{
						try
						{
							// A constructor that throws only loses that client; its exception is
							// logged.
							result.Add((IEventCenterClient)Activator.CreateInstance(type));
						}
						catch (Exception ex)
						{
							Log.Write(ex, null);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Сборка файла: уже загруженная - она же (один тип - одна сборка).
		/// </summary>
		internal static Assembly LoadAssembly(string file)
		{
			string full = Path.GetFullPath(file);
			foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					// Location can throw for some assemblies; that assembly is then skipped. Paths
					// are compared in full and without regard to case.
					if (!loaded.IsDynamic && string.Equals(Path.GetFullPath(loaded.Location), full, StringComparison.OrdinalIgnoreCase))
					{
						return loaded;
					}
				}
				catch (Exception)
				{
				}
			}
			// Loaded only when no loaded assembly has this path, so types already in use are not
			// duplicated by a second copy.
			return Assembly.LoadFrom(full);
		}
	}
}
