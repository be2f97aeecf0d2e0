/*
 * Exposes the kiosk basket service to its host through a fixed service ID, a localized friendly
 * name and error-number ranges. The settings provider and the runnable service are created lazily
 * under a lock on guard, so each provider object creates at most one of each. RunableService and
 * RegisterServiceContainer both work on the object returned by ServiceManager.GetUniqueInstance().
 */
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.MobileDataServer.Service.KioskTerm
{
	/// <summary>
	/// провайдер (по сути реализует фабрику) для сервиса
	/// </summary>
	public sealed class ServiceProvider : IMDSServiceProvider
	{
        /// <summary>
        /// Static and filled once by the static constructor. Each entry splits its whole range into
        /// message, error and warning bands.
        /// </summary>
        private static ErrorBounds[] errorBoundsList = new ErrorBounds[2];
        private object guard = new object();
 		private SettingsProvider settingsProvider = null;
		private IRunableService runableService = null;

        static ServiceProvider()
        {
            // Range 145001–145600: messages are 145001–145199, errors are 145200–145399 and
            // warnings are 145400–145500. For example, 145250 is an error.
            errorBoundsList[0].LowBound = 145001;
            errorBoundsList[0].HiBound = 145600;
            errorBoundsList[0].ErrorMax = 145399;
            errorBoundsList[0].ErrorMin = 145200;
            errorBoundsList[0].WarningMax = 145500;
            errorBoundsList[0].WarningMin = 145400;
            errorBoundsList[0].MessageMax = 145199;
            errorBoundsList[0].MessageMin = 145001;

            // Range 100000–145000: messages are 100000–114999, errors are 115000–129999 and
            // warnings are 130000–144999. For example, 130000 is a warning.
            errorBoundsList[1].LowBound = 100000;
            errorBoundsList[1].HiBound = 145000;
            errorBoundsList[1].ErrorMax = 129999;
            errorBoundsList[1].ErrorMin = 115000;
            errorBoundsList[1].WarningMax = 144999;
            errorBoundsList[1].WarningMin = 130000;
            errorBoundsList[1].MessageMax = 114999;
            errorBoundsList[1].MessageMin = 100000;
        }

        public ErrorBounds[] ErrorBounds
        {
            get
            {
                // Returns the shared static array itself, so a caller that edits an element
                // changes the bounds seen by every provider.
                return errorBoundsList;
            }
        }
        
        /// <summary>
		/// идентификатор сервиса
		/// </summary>
        public string ServiceID
        {
            get
            {
                return "A5182B80-AAD6-4BE7-84D5-F2C91D5A1479";
            }
        }

		/// <summary>
		/// имя сервиса
		/// </summary>
        public string ServiceFriendlyName
        {
            get
            {
                return CultureStrings.ServiceFriendlyName;
            }
        }

		/// <summary>
		/// получить провайдер установок
		/// </summary>
        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get
            {
                // Without the lock, two threads could both see null and each create their own
                // settings provider.
                lock (guard)
                {
                    if (settingsProvider == null)
                    {
                        settingsProvider = new SettingsProvider();
                    }

                    return settingsProvider;
                }
            }
        }

		/// <summary>
		/// получить провайдер функций экспорта-импорта
		/// </summary>
        public IServiceExportProvider ServiceExportProvider
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// получить запускаемый сервис
        /// </summary>
        public IRunableService RunableService
        {
            get
            {
                lock (guard)
                {
                    // The first call caches the instance, so later calls return the same object
                    // while the service manager is not consulted again.
                    if (runableService == null)
                    {
                        runableService = ServiceManager.GetUniqueInstance();
                    }

                    return runableService;
                }
            }
        }

        public void RegisterServiceContainer(IServiceContainer serviceContainer)
        {
            // The basket opens the till's work day through the server's IWorkdayManager.
            ServiceManager.GetUniqueInstance().RegisterServiceContainer(serviceContainer);
        }

        public QuaneRen.MP2003.Globals.LicManager.ILicConsumer LicConsumer { get { return null; } }
    }
}
