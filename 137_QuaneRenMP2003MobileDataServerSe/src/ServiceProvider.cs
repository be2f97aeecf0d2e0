/*
 * Acts as the entry point the host uses to reach this service: its identity, its event-code
 * ranges, its settings provider and its runnable part. The settings provider and the runnable
 * service are created lazily under a per-instance lock. The runnable service, the license consumer
 * and container registration all lead to the same ServiceManager singleton, so every
 * ServiceProvider instance drives one shared manager.
 */
using System;

using QuaneRen.MP2003.MobileDataServer.Service.WebGate;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
{                                 
    /// <summary>
    /// Service-provider.
    /// </summary>
    public class ServiceProvider : IMDSServiceProvider
    {
        /// <summary>
        /// Shared by all instances and filled once by the static constructor.
        /// </summary>
        private static ErrorBounds[] errorBoundsList;
        /// <summary>
        /// Configuration settings.
        /// </summary>
        private SettingsProvider settingsProvider;
        private IRunableService runableService;


        static ServiceProvider()
        {
            // The table holds a single range entry.
            errorBoundsList = new ErrorBounds[1];

            errorBoundsList[0] = new ErrorBounds();
            // Outer range 145001–145600. Messages take 145001–145199, errors 145200–145399 and
            // warnings 145400–145500.
            errorBoundsList[0].LowBound = 145001; 
            errorBoundsList[0].HiBound = 145600;
            errorBoundsList[0].ErrorMax = 145399;
            errorBoundsList[0].ErrorMin = 145200;
            errorBoundsList[0].WarningMax = 145500;
            errorBoundsList[0].WarningMin = 145400;
            errorBoundsList[0].MessageMax = 145199;
            errorBoundsList[0].MessageMin = 145001;
        }

        #region Readonly data
        /// <summary>
        /// Получить информацию о номенклатуре кодов события
        /// </summary>
        /// <returns>Информация о номенклатуре кодов события</returns>
        public ErrorBounds[] ErrorBounds { get { return errorBoundsList; } }
        
        /// <summary>
        /// ServiceID.
        /// </summary>
        public string ServiceID
        {
            // A fixed string, the same for every instance.
            get { return "0F9A04DF-8E2D-49c6-8B4C-672449E33DF6"; }
        }

        /// <summary>
        /// Service friendly name.
        /// </summary>
        public string ServiceFriendlyName
        {
            get { return CultureStrings.ServiceFriendlyName; }
        }

        /// <summary>
        /// Service settings provider.
        /// </summary>
        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get 
            {
                // Lazy creation under the lock, so concurrent first reads yield one
                // SettingsProvider per ServiceProvider.
                lock (guard)
                {
                    if (this.settingsProvider == null)
                    {
                        this.settingsProvider = new SettingsProvider();
                    }
                    return this.settingsProvider;
                }
            }
        }

        /// <summary>
        /// Exported methods.
        /// </summary>
        public IServiceExportProvider ServiceExportProvider
        {
            // The service exports no methods, so callers get null here.
            get { return null; } 
        }

        /// <summary>
        /// Runable service
        /// </summary>
        public IRunableService RunableService
        {
            get
            {
                lock (guard)
                {
                    if (this.runableService == null)
                    {
                        // The field only caches the singleton; every ServiceProvider ends up
                        // holding the same ServiceManager.
                        this.runableService = ServiceManager.GetUniqueInstance();
                    }
                    return this.runableService;
                }
            }
        }

        /// <summary>
        /// Register service-provider.
        /// </summary>
        /// <param name="serviceContainer"></param>
        public void RegisterServiceContainer(IServiceContainer serviceContainer)
        { 
            ((ServiceManager)RunableService).RegisterServiceContainer(serviceContainer);
        }

        /// <summary>
        /// Доступ к ILicConsumer
        /// </summary>
        public ILicConsumer LicConsumer { get { return ServiceManager.GetUniqueInstance(); } }

        #endregion

        /// <summary>
        /// Initialised in the field initializer, so the lock object exists before any property that
        /// locks on it can run.
        /// </summary>
        private Object guard = new object();
    }
}
