/*
 * Registers the price-checker service with the host. It supplies the service id and display name,
 * and two ranges of log message codes. It also creates the settings provider on first request and
 * hands out the shared ServiceManager as the runnable part. No export provider or licence consumer
 * is supplied.
 */
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace ServerScantechService
{
	#region Сервис класс

	public sealed class ServiceProvider : IMDSServiceProvider
	{
		#region ErrorBoundsList

		private static readonly ErrorBounds[] ErrorBoundsList;

		/// <summary>
		/// In the service range, messages cover 145001–145199, errors 145200–145399 and warnings
		/// 145400–145500 within 145001–145600. The shared range is 100000–145000, split the same
		/// way.
		/// </summary>
		static ServiceProvider()
		{
			ErrorBoundsList = new ErrorBounds[2];

			//Сообщения сервиса
			var bound = new ErrorBounds
			{
				LowBound = 145001,
				HiBound = 145600,
				ErrorMax = 145399,
				ErrorMin = 145200,
				WarningMax = 145500,
				WarningMin = 145400,
				MessageMax = 145199,
				MessageMin = 145001
			};
			ErrorBoundsList[0] = bound;

			//Общие сообщения
			bound = new ErrorBounds
			{
				LowBound = 100000,
				HiBound = 145000,
				ErrorMax = 129999,
				ErrorMin = 115000,
				WarningMax = 144999,
				WarningMin = 130000,
				MessageMax = 114999,
				MessageMin = 100000
			};
			ErrorBoundsList[1] = bound;
		}
		#endregion

		public ErrorBounds[] ErrorBounds
		{
			get { return ErrorBoundsList; }
		}

		public string ServiceID
		{
			get { return "SCANTECH_PRICECHECKER_SERVISE"; }
		}

		public string ServiceFriendlyName
		{
			get { return CultureStrings.ServiceFriendlyName; }
		}

		private readonly object _guard = new object();

		private SettingsProvider _settingsProvider;

		public IServiceSettingsProvider ServiceSettingsProvider
		{
			get
			{
				lock (_guard)
				{
					// Created on first request under the lock, then the same provider is returned
					// each time.
					return _settingsProvider ?? (_settingsProvider = new SettingsProvider());
				}
			}
		}

		public IServiceExportProvider ServiceExportProvider
		{
			get { return null; }
		}

		private IRunableService _runableService;

		public IRunableService RunableService
		{
			get
			{
				lock (_guard)
				{
					// The manager is cached on first request, so this provider keeps returning the
					// same object even after Stop clears ServiceManager's own singleton field.
					return _runableService ?? (_runableService = ServiceManager.GetUniqueInstance());
				}
			}
		}

		public void RegisterServiceContainer(IServiceContainer serviceContainer)
		{
		}

		/// <summary>
		/// LICENSE
		/// </summary>
		public ILicConsumer LicConsumer
		{
			get { return null; }
		}
	}
	#endregion
}
