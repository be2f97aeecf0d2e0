/*
 * Exposes the service to its host through IMDSServiceProvider: a fixed service ID, a localized
 * friendly name, a static table of log-code ranges, and lazily created settings and
 * runnable-service objects, both guarded by one lock. No export provider or licence consumer is
 * supplied, and registering a service container has no effect.
 */
namespace ServerNewlandService
{
    using QuaneRen.MP2003.MobileDataServer.Service;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.Globals;
    using QuaneRen.MP2003.Globals.LicManager;
    using QuaneRen.MP2003.Globals.ServiceInterfaces;

    public sealed class ServiceProvider : IMDSServiceProvider
    {

        #region Members

        /// <summary>
        /// Shared by both lazy getters, so each of their objects is created once even if several
        /// threads ask at the same time.
        /// </summary>
        private readonly object _guard = new object();

        private SettingsProvider _settingsProvider;

        private IRunableService _runableService;

        #endregion Members

        #region Custom Constructors

        #endregion Custom Constructors

        #region ILocalService Members

        private static readonly ErrorBounds[] ErrorBoundsList;
        static ServiceProvider()
        {
            // Two log-code ranges: 145001–145600 and 100000–145000, each split into separate
            // message, error and warning sub-ranges.
            ErrorBoundsList = new ErrorBounds[2]
                                  {
                                      new ErrorBounds()
                                          {
                                              LowBound = 145001,
                                              HiBound = 145600,
                                              ErrorMax = 145399,
                                              ErrorMin = 145200,
                                              WarningMax = 145500,
                                              WarningMin = 145400,
                                              MessageMax = 145199,
                                              MessageMin = 145001
                                          }
                                      ,
                                      new ErrorBounds()
                                          {
                                              LowBound = 100000,
                                              HiBound = 145000,
                                              ErrorMax = 129999,
                                              ErrorMin = 115000,
                                              WarningMax = 144999,
                                              WarningMin = 130000,
                                              MessageMax = 114999,
                                              MessageMin = 100000
                                          }
                                  };
        }
        public ErrorBounds[] ErrorBounds
        {
            // Every call returns the same static array, so all callers share one instance.
            get { return ErrorBoundsList; }
        }

        public string ServiceID
        {
            get { return "NEWLAND_PRICECHECKER_SERVISE"; }
        }

        public string ServiceFriendlyName
        {
            get { return CultureStrings.ServiceFriendlyName; }
        }

        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get 
            {
                lock (_guard)
                {
                    if (_settingsProvider == null)
                    {
                        _settingsProvider = new SettingsProvider();
                    }
                    return _settingsProvider;
                }
            }
        }

        public IServiceExportProvider ServiceExportProvider
        {
            get { return null; }
        }

        public IRunableService RunableService
        {
            get 
            {
                lock (_guard)
                {
                    if (_runableService == null)
                    {
                        // The first ServiceManager obtained is cached here; ServiceManager.Stop
                        // clears only its own static field, so later calls through this property
                        // keep returning the cached manager.
                        _runableService = ServiceManager.GetUniqueInstance();
                    }
                    return _runableService;
                }
            }
        }

        #endregion ILocalService Members

        #region IMDSService Members

        public void RegisterServiceContainer(IServiceContainer serviceContainer)
        {

        }

        public ILicConsumer LicConsumer
        {
            get
            {
                return null;
            }
        }

        #endregion
    }

}
