/*
 * Holds one process-wide set of cash-desk plugin services and their settings, reached through
 * Instance. StartServices builds them in a fixed order under a lock: session storage with its
 * timer, then the database context pool with its monitor, then the restaurant service proxy, then
 * the cash profile loaded through that pool, and last the fiscal service, started with the profile
 * parameters. StopServices disposes the sessions and the pool, drops the proxy and stops the
 * fiscal service, while the settings stay loaded. The session storage, pool and proxy properties
 * return null while services are stopped.
 */
using System;
using System.Text;

using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using QuaneRen.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.OnlineServices;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer
{
    /// <summary>
    /// Services launcher.
    /// </summary>
    /// <remarks>
    /// !!! The class is NOT a thread-safe. Do not use the class from other thresds!!!
    /// </remarks>
    internal class ServicesLauncher
    {
        /// <summary>
        /// Created lazily by Instance and never replaced afterwards.
        /// </summary>
        private static ServicesLauncher instance;

        /// <summary>
        /// Shared by StartServices, StopServices, LoadSettings and SaveSettings. A C# lock is
        /// re-entrant on the same thread, so StartServices can call LoadSettings while already
        /// holding it.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// Marked volatile so that Launched sees the latest value without taking the lock.
        /// </summary>
        private volatile bool isLaunched;

        private IServiceContainer serviceContainer;
        private MPCashDeskPluginSettings settings;
        private ServicesFactory servicesFactory;
        private UserSessionStorageImplementation userSessionStorage;
        private ContextManagerPool contextManagerPool;
        private SettingsLoader settingsLoader;
        private RestaurantServiceProxy restaurantOnlineService;
        private CashProfileHelper cashProfileHelper;
        private FiscalService fiscalService;

        /// <summary>
        /// Set by the host through WebGateEncoding and handed to every module handler as its
        /// body-parameter encoder; it stays null until it is set.
        /// </summary>
        private System.Text.Encoding webGateEncoding;

        #region ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        private ServicesLauncher()
        {
            // These three objects live as long as the launcher, so ServicesFactory and
            // FiscalService are non-null even before StartServices.
            servicesFactory = new ServicesFactoryImplementation();
            settingsLoader = new SettingsLoader();
            fiscalService = new FiscalService();
        }

        #endregion

        #region Instance

        /// <summary>
        /// Instance of the class.
        /// </summary>
        public static ServicesLauncher Instance
        {
            get
            {
                // The first access creates the instance; later accesses return the same object.
                if (instance == null)
                {
                    instance = new ServicesLauncher();
                }

                return instance;
            }
        }

        #endregion

        #region SetServiceContainer()

        /// <summary>
        /// Set the service container.
        /// </summary>
        /// <param name="serviceContainer">Service container we should use.</param>
        /// <remarks>
        /// It is used by WebGate 6.
        /// </remarks>
        public void SetServiceContainer(IServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
        }

        #endregion

        #region DenyLicences()

        /// <summary>
        /// Disallow any license operations: authetntifications and so on.
        /// </summary>
        /// <remarks>
        /// It is used by WebGate 6.
        /// </remarks>
        public void DenyLicences()
        {
            // Requires StartServices to have run, since the session storage is created there and
            // cleared again by StopServices.
            userSessionStorage.DenyLicences();
        }

        #endregion

        #region AllowLicenses()

        /// <summary>
        /// Allow all license operations.
        /// </summary>
        /// <remarks>
        /// It is used by WebGate 6.
        /// </remarks>
        public void AllowLicenses()
        {
            userSessionStorage.AllowLicenses();
        }

        #endregion

        #region StartServices()

        /// <summary>
        /// Start all plugin services.
        /// </summary>
        public void StartServices()
        {
            lock (locker)
            {
                // A second start without a stop in between is refused, so running timers and pools
                // are not replaced while still live.
                if (isLaunched)
                {
                    throw new InvalidOperationException(CultureStrings.ServicesAreRunning);
                }

                // Settings are loaded here only if neither the Settings property nor LoadSettings
                // has filled them yet.
                if (settings == null)
                {
                    LoadSettings();
                }

                // User session service.
                userSessionStorage = new UserSessionStorageImplementation(
                    settings.SessionsCount, settings.AllowSessionClosing,
                    settings.OutOfUseLimitBeforeSessionClosing);

                // Each disabled option is passed on as -1 for the matching period.
                userSessionStorage.TimerPeriod = settings.UseUserSessionStorageMonitor ?
                    settings.UserSessionStorageMonitorTimerPeriod : -1;
                userSessionStorage.SessionGlobalLifePeriod = settings.UseUserSessionGlobalLifePeriod ?
                    settings.UserSessionGlobalLifePeriod : -1;
                userSessionStorage.SessionUsageLifePeriod = settings.UseUserOutOfUseLifePeriod ?
                    settings.UserOutOfUseLifePeriod : -1;

                // The storage timer starts only when monitoring is enabled, but StopServices calls
                // StopTimer either way.
                if (settings.UseUserSessionStorageMonitor)
                {
                    userSessionStorage.StartTimer();
                }

                // Db accessor services

                string dbName = FileSettings.GetString(DBConst.dbName);
                // The database connection values come from FileSettings keys, not from the plugin
                // settings object. The type text is converted to DBType before the pool is
                // created.
                string serverLocation = FileSettings.GetString(DBConst.srvLocation);
                DBType dbType = ConnectionParametersHelper.GetDbTypeFromString(FileSettings.GetString(DBConst.dbType));
                string login = FileSettings.GetString(DBConst.login);
                string password = FileSettings.GetString(DBConst.psw);

                contextManagerPool = new ContextManagerPool(dbName, serverLocation, dbType, login, password);
                contextManagerPool.PoolSize = settings.DbPoolMaxSize;

                // Monitor
                if (settings.UseDbPoolMonitorPeriod)
                {
                    // The settings hold these periods in milliseconds; for example, a
                    // DbPoolMonitorPeriod of 60000 becomes a one-minute TimeSpan.
                    contextManagerPool.TimerPeriod = TimeSpan.FromMilliseconds(settings.DbPoolMonitorPeriod);
                    contextManagerPool.ItemOutOfUseLimit = TimeSpan.FromMilliseconds(settings.DbAccessorOutUseTimeLimit);
                    contextManagerPool.StartTimer();
                }

                // Connection to the online server.
                restaurantOnlineService = new RestaurantServiceProxy(
                    string.Format("{0}:{1}", settings.RestaurantServiceAddress, settings.RestaurantServicePort),
                    settings.RestaurantRequestTimeout);

                // Cashier profile helper.
                cashProfileHelper = new CashProfileHelper(contextManagerPool);
                // The profile is loaded through the context pool created above, so the pool must
                // exist first. Its ProfileParameters are then handed to the fiscal service, which
                // is why the profile loads before that start.
                cashProfileHelper.LoadProfile(settings.CashProfileId);

                // Fiscal service.
                fiscalService.Start(Settings, cashProfileHelper.ProfileParameters);

                // The flag is set only after every step has succeeded. If any step throws, the
                // flag stays false and a later StartServices is not refused.
                isLaunched = true;
            }
        }

        #endregion

        #region StopServices()

        /// <summary>
        /// Stop all plugin services.
        /// </summary>
        public void StopServices()
        {
            lock (locker)
            {
                if (!isLaunched)
                {
                    throw new InvalidOperationException(CultureStrings.ServicesAreNotRunning);
                }

                // Each timer is stopped before its owner is disposed. The references are cleared
                // so that the properties return null while services are stopped.
                userSessionStorage.StopTimer();
                userSessionStorage.Dispose();
                userSessionStorage = null;

                contextManagerPool.StopTimer();
                contextManagerPool.Dispose();
                contextManagerPool = null;

                // The proxy is only dropped; nothing is called on it.
                restaurantOnlineService = null;

                // The fiscal service object is kept and only stopped, so the next StartServices
                // starts the same instance again.
                fiscalService.Stop();

                isLaunched = false;
            }
        }

        #endregion

        #region WebGateEncoding

        public System.Text.Encoding WebGateEncoding
        {
            get { return webGateEncoding;}
            set { webGateEncoding = value;}
        }

        #endregion

        #region Launched

        public bool Launched
        {
            get { return isLaunched; }
        }

        #endregion

        #region Settings

        public MPCashDeskPluginSettings Settings
        {
            get 
            {
                // Reading Settings loads them on first use, so it works before StartServices;
                // StartServices itself passes this property to the fiscal service.
                if (settings == null)
                {
                    LoadSettings();
                }

                return settings;
            }
        }

        #endregion

        #region ServicesFactory

        public ServicesFactory ServicesFactory
        {
            get { return servicesFactory; }
        }

        #endregion

        #region UserSessionStorage

        public UserSessionStorageImplementation UserSessionStorage
        {
            get { return userSessionStorage; }
        }

        #endregion

        #region ContextManagerPool

        public ContextManagerPool ContextManagerPool
        {
            get { return contextManagerPool; }
        }

        #endregion

        #region RestaurantOnlineService

        public RestaurantServiceProxy RestaurantOnlineService
        {
            get { return restaurantOnlineService; }
        }

        #endregion

        #region CashProfileHelper

        public CashProfileHelper CashProfileHelper
        {
            get { return cashProfileHelper; }
        }

        #endregion

        #region FiscalService

        public FiscalService FiscalService
        {
            get { return fiscalService; }
        }

        #endregion

        #region LoadSettings()

        public void LoadSettings()
        {
            lock (locker)
            {
                // Replaces the current settings object under the lock. Services that are already
                // running were built from the previous object.
                settings = settingsLoader.LoadSettings();
            }
        }

        #endregion

        #region SaveSettings()

        /// <summary>
        /// Upload new settings.
        /// </summary>
        /// <param name="settings">New settings.</param>
        public void SaveSettings(BasicSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }

            lock (locker)
            {
                // The cast throws InvalidCastException when the passed settings are not
                // MPCashDeskPluginSettings, before anything is saved.
                MPCashDeskPluginSettings newSettings =
                    (MPCashDeskPluginSettings)settings;

                settingsLoader.SaveSettings(newSettings);
                // The settings are saved first and a clone is kept, so the launcher does not hold
                // the caller's object. If saving throws, the current settings stay in place.
                this.settings = (MPCashDeskPluginSettings)newSettings.Clone();
            }
        }


        #endregion
    }
}
