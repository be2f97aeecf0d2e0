/*
 * Exposes the checkout proxy to the host service framework by giving its ID, display name,
 * settings provider and runnable service. The settings provider and the runnable service are both
 * created on first access, under one private lock, and then cached. The runnable service is always
 * the process-wide ScoServiceManager singleton. The plugin declares no error bounds, no export
 * provider and no license consumer, and it ignores the service container passed to it.
 */
using ScoPlugin.Settings;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace SstScoPlugin
{
    public class ScoServiceProvider : IMDSServiceProvider
    {
        /// <summary> The _guard. </summary>
        private readonly object _guard = new object();

        /// <summary> The _settings provider. </summary>
        private SettingsProvider _settingsProvider;

        /// <summary> The _runable service. </summary>
        private IRunableService _runableService;

        #region IMDSServiceProvider Members

        /// <summary>
        /// Each read returns a new empty array.
        /// </summary>
        public ErrorBounds[] ErrorBounds => new ErrorBounds[] {};

        public string ServiceID => "SCO_PROXY_SERVISE";

        public string ServiceFriendlyName => CultureStrings.ServiceFriendlyName;

        /// <summary> The service settings provider. </summary>
        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get
            {
                lock (this._guard)
                {
                    // The first read creates the provider and later reads return the same one.
                    return this._settingsProvider ?? (this._settingsProvider = new SettingsProvider());
                }
            }
        }

        /// <summary> The service export provider. </summary>
        public IServiceExportProvider ServiceExportProvider => null;

        /// <summary> The runable service. </summary>
        public IRunableService RunableService
        {
            get
            {
                lock (this._guard)
                {
                    if (this._runableService == null)
                    {
                        // The manager is a singleton, so every provider instance hands out the
                        // same manager object.
                        this._runableService = ScoServiceManager.GetUniqueInstance();
                    }

                    return this._runableService;
                }
            }
        }

        /// <summary>
        /// The container is accepted but not stored or used.
        /// </summary>
        public void RegisterServiceContainer(IServiceContainer serviceContainer)
        {
        }

        /// <summary> The lic consumer. </summary>
        public ILicConsumer LicConsumer => null;

        #endregion
    }
}
