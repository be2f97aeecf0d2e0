/*
 * Finds and caches online article services by name. On the first request for a name, every *.dll
 * in the program folder is loaded and each public concrete IOnlineArticleService with a
 * parameterless constructor is instantiated. The first one whose ServiceName equals the name is
 * kept for the rest of the process. A lock on the static cache serialises lookups, so concurrent
 * first requests for one name build only one instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class CashDeskDomainService
	{
		private static readonly Dictionary<string, IOnlineArticleService> onlineArticleServices = new Dictionary<string, IOnlineArticleService>();

		/// <summary>
		/// Онлайн-сервис товара: класс IOnlineArticleService из *.dll папки программы, чьё ServiceName - name, один на процесс
		/// (как модуль скидок). Не найден - MPDomainException.
		/// </summary>
		public static IOnlineArticleService GetOnlineArticleService(string name)
		{
			lock (onlineArticleServices)
			{
				IOnlineArticleService service;
				// A failed search throws before anything is stored, so the next call for that name
				// searches the folder again.
				if (!onlineArticleServices.TryGetValue(name, out service))
				{
					service = FindOnlineArticleService(name);
					onlineArticleServices[name] = service;
				}
				return service;
			}
		}

		private static IOnlineArticleService FindOnlineArticleService(string name)
		{
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				Type[] types;
				try
				{
					types = EventCenter.LoadAssembly(file).GetExportedTypes();
				}
				catch (Exception)
				{
					continue;
				}
				foreach (Type type in types)
				{
					if (type.IsClass && !type.IsAbstract && typeof(IOnlineArticleService).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
					{
						try
						{
							// Every matching type is instantiated just to read its ServiceName. An
							// error there is logged and the search goes on.
							IOnlineArticleService service = (IOnlineArticleService)Activator.CreateInstance(type);
							if (service.ServiceName == name)
							{
								return service;
							}
						}
						catch (Exception ex)
						{
							Log.Write(ex, null);
						}
					}
				}
			}
			throw new MPDomainException("Онлайн-сервис " + name + " не найден.");
		}
	}
}
