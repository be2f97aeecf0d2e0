using System.Collections;
using System.Collections.Generic;
using QuaneRen.MP2003.WebGate.HttpProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate
{
	/// <summary>
	/// Фабрика экземпляров IHttpProvider'а
	/// </summary>
	public sealed class HttpProviderFactory
	{
		private static Hashtable cachedProviders;

		/// <summary>
		/// Static members only; no instances are created.
		/// </summary>
		private HttpProviderFactory()
		{
		}

		static HttpProviderFactory()
		{
			cachedProviders = new Hashtable();
		}

		/// <summary>
		/// Возвращает <see cref="IHttpProvider"/> по его DriverID.
		/// </summary>
		/// <param name="driverID"></param>		
		/// <returns>Найденный провайдер</returns>
		/// <exception cref="WebGateException"/>
		public static IHttpProvider LoadProvider(string driverID)
		{
			List<IHttpProvider> ass = new List<IHttpProvider>();
			// Every call enumerates all providers again. The result is not cached.
			foreach (IHttpProvider provider in LoadAllProviders())
			{
				if (provider.DriverID == driverID)
				{
					// A second match throws before it is added, so at most one provider is ever
					// returned.
					if (ass.Count == 1)
					{
						throw new MPException(string.Format(CultureStrings.FoundSeveralHTTPProvidersByID, driverID));
					}
					ass.Add(provider);
				}
			}
			if(ass.Count == 0)
			{
				// No match is reported as WebGateException, with the id in the message.
				throw new WebGateException(string.Format(CultureStrings.HTTPProviderNotFound, driverID));
			}
			return ass[0];
		}

		/// <summary>
		/// Возращает все COM объекты, которые поддерживают интерфейс <see cref="IHttpProvider"/>
		/// </summary>
		/// <returns>Возращает коллекцию <see langword="null"/> если бинарный файл удовлетворяющий требованиям не найден</returns>
		public static IHttpProvider[] LoadAllProviders()
		{
			return FactoryBase.LoadByInterface<IHttpProvider>();
		}
	}
}
