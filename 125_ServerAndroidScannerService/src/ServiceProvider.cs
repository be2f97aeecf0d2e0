/*
 * Exposes the service to its host through IMDSServiceProvider by reporting a fixed service ID, a
 * localized display name and two static message-number ranges. The settings provider and the
 * runnable service are created on first access, and both lazy properties share one lock so that
 * concurrent callers get a single instance of each. The export and licensing properties return
 * null, and container registration does nothing.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using ServerAndroidScannerService.Commands;
using ServerAndroidScannerService.Dtos;
using ServerAndroidScannerService.Enums;
using System.Net.Sockets;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace ServerAndroidScannerService
{
    public sealed class ServiceProvider : IMDSServiceProvider
    {
        /// <summary>
        /// Filled once in the static constructor; entry 0 covers 145001–145600 and entry 1 covers
        /// 100000–145000, and each range is split into message, error and warning sub-ranges.
        /// </summary>
        private static readonly ErrorBounds[] ErrorBoundsList;

        static ServiceProvider()
        {
            ErrorBoundsList = new ErrorBounds[2];
            var bounds = new ErrorBounds();
            // Messages take 145001–145199, errors 145200–145399 and warnings 145400–145500, so
            // 145501–145600 falls in no sub-range.
            bounds.LowBound = 145001;
            bounds.HiBound = 145600;
            bounds.ErrorMax = 145399;
            bounds.ErrorMin = 145200;
            bounds.WarningMax = 145500;
            bounds.WarningMin = 145400;
            bounds.MessageMax = 145199;
            bounds.MessageMin = 145001;
            ErrorBoundsList[0] = bounds;

            bounds = new ErrorBounds();
            // Messages take 100000–114999, errors 115000–129999 and warnings 130000–144999, so
            // 145000 falls in no sub-range.
            bounds.LowBound = 100000;
            bounds.HiBound = 145000;
            bounds.ErrorMax = 129999;
            bounds.ErrorMin = 115000;
            bounds.WarningMax = 144999;
            bounds.WarningMin = 130000;
            bounds.MessageMax = 114999;
            bounds.MessageMin = 100000;
            ErrorBoundsList[1] = bounds;
        }

        private readonly object _guard = new object();

        public ErrorBounds[] ErrorBounds
        {
            get
            {
                // Returns the shared static array itself, so changing an element changes it for
                // every instance.
                return ErrorBoundsList;
            }
        }

        public string ServiceID
        {
            get
            {
                return "ANDROID_PRICECHECKER_SERVISE";
            }
        }

        public string ServiceFriendlyName
        {
            get
            {
                return CultureStrings.ServiceFriendlyName;
            }
        }

        private SettingsProvider _settingsProvider;

        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get
            {
                lock (_guard)
                {
                    // Created on the first read and cached, so later reads return the same
                    // SettingsProvider.
                    return _settingsProvider ?? (_settingsProvider = new SettingsProvider());
                }
            }
        }

        public IServiceExportProvider ServiceExportProvider
        {
            get 
            { 
                return null; 
            }
        }

        private IRunableService _runableService;

        public IRunableService RunableService
        {
            get 
            {
                lock (_guard)
                {
                    // GetUniqueInstance is called again only while the cached value is still null.
                    return _runableService ?? (_runableService = ServiceManager.GetUniqueInstance());
                }
            }
        }

        public void RegisterServiceContainer(QuaneRen.MP2003.Globals.ServiceInterfaces.IServiceContainer serviceContainer)
        {
        }

        public QuaneRen.MP2003.Globals.LicManager.ILicConsumer LicConsumer
        {
            get 
            { 
                return null; 
            }
        }
    }
}
