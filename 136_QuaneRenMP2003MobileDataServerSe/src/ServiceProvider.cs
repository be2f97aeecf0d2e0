/*
 * Supplies the tariffication service to its host through the provider interface. It reports one
 * static set of error-code bounds, a constant service id and a localized name. The settings
 * provider and the runnable service are created on first read under a per-instance lock and then
 * cached. The export provider and the license consumer are reported as null, and container
 * registration does nothing.
 */
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;
using System.Windows.Forms;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
    /// <summary>
    /// Сервис Тарификации
    /// </summary>
    public class ServiceProvider : IMDSServiceProvider
    {

        /// <summary>
        /// Список различных границ ошибок прилагаемых к сервису
        /// </summary>
        private static ErrorBounds[] errorBoundsList;

        /// <summary>
        /// Статический конструктор
        /// </summary>
        static ServiceProvider()
        {
            // There is a single entry covering codes 145001 to 145600. Messages take 145001 to
            // 145199, errors take 145200 to 145399 and warnings take 145400 to 145500. Codes
            // 145501 to 145600 fall inside the overall range but outside every band.
            errorBoundsList = new ErrorBounds[1];
            errorBoundsList[0] = new ErrorBounds();
            errorBoundsList[0].LowBound = 145001;
            errorBoundsList[0].HiBound = 145600;
            errorBoundsList[0].ErrorMax = 145399;
            errorBoundsList[0].ErrorMin = 145200;
            errorBoundsList[0].WarningMax = 145500;
            errorBoundsList[0].WarningMin = 145400;
            errorBoundsList[0].MessageMax = 145199;
            errorBoundsList[0].MessageMin = 145001;
        }

        #region IMDSServiceProvider Members

        //read-only
        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.ErrorBounds"/>
        /// </summary>
        public ErrorBounds[] ErrorBounds
        {
            get
            {
                // This returns the shared static array itself rather than a copy, so all instances
                // see the same bounds.
                return errorBoundsList;
            }
        }

        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.ServiceID"/>
        /// </summary>
        public string ServiceID
        {
            get
            {
                // The id is a constant string, identical on every call and for every instance.
                return "5A5717FE-E13B-451f-847A-2F8C2DFC0D32";
            }
        }

        //read-only
        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.ServiceFriendlyName"/>
        /// </summary>
        public string ServiceFriendlyName
        {
            get
            {
                return CultureStrings.ServiceFriendlyName;
            }
        }

        private TarifSettingsProvider settingsProvider;
        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.ServiceSettingsProvider"/>
        /// </summary>
        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get
            {
                // The lock keeps two threads reading at the same time from each creating a
                // provider. Because the lock object is per instance, separate ServiceProvider
                // objects each get their own TarifSettingsProvider.
                lock (guard)
                {
                    if (settingsProvider == null)
                    {
                        settingsProvider = new TarifSettingsProvider();
                    }
                    return settingsProvider;
                }
            }
        }

        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.ServiceExportProvider"/>
        /// </summary>
        public IServiceExportProvider ServiceExportProvider
        {
            get
            {
                // Callers receive null here, so they must handle having no export provider.
                return null;
            }
        }

        private IRunableService runableService;
        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.RunableService"/>
        /// </summary>
        public IRunableService RunableService
        {
            get
            {
                lock (guard)
                {
                    if (runableService == null)
                    {
                        // The object comes from TarifServiceManager.GetUniqueInstance and is
                        // cached after the first read. Later reads return the cached reference
                        // without calling the manager again.
                        runableService = TarifServiceManager.GetUniqueInstance();
                    }
                    return runableService;
                }
            }
        }

        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.RegisterServiceContainer"/>
        /// </summary>
        public void RegisterServiceContainer(QuaneRen.MP2003.Globals.ServiceInterfaces.IServiceContainer serviceContainer)
        {
        }

        /// <summary>
        /// <see cref="QuaneRen.MP2003.MobileDataServer.Service.IMDSServiceProvider.LicConsumer"/>
        /// </summary>
        public ILicConsumer LicConsumer
        {
            get
            {
                // Callers receive null, so this service offers no license consumer.
                return null;
            }
        }

        /// <summary>
        /// Field initializers run during construction, so this is set before any property can lock
        /// on it, even though it is declared last.
        /// </summary>
        private object guard = new object();
        #endregion

    }
}
