/*
 * Presents the plugin to the host server as a service provider with a fixed ID, an empty error
 * bounds list, and no export provider or licence consumer. The settings provider and the runnable
 * service are created lazily under one per-instance lock. The runnable service comes from
 * MseServiceManager.GetUniqueInstance, so every provider instance returns the same manager.
 */
using ServerMsePlugin.Settings;
using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;

namespace ServerMsePlugin
{
    public class MseServiceProvider : IMDSServiceProvider
    {
        ServerMsePlugin.Settings.SettingsProvider _settingsProvider;
        private readonly object _guard = new object();
        IRunableService _runableService;

        public ErrorBounds[] ErrorBounds
        {
            // A new empty array on each read, so callers get no error bounds.
            get { return new ErrorBounds[0]; }
        }

        public string ServiceID { get { return "MSE_TOSHIBA_SERVISE"; } }

        public string ServiceFriendlyName { get { return CultureStrings.ServiceFriendlyName; } }

        public IServiceSettingsProvider ServiceSettingsProvider
        {
            get
            {
                lock (_guard)
                {
                    // Created on first access and reused afterwards by this provider instance.
                    return _settingsProvider ?? (_settingsProvider = new SettingsProvider());
                }
            }
        }
        public IServiceExportProvider ServiceExportProvider { get { return null; } }

        public IRunableService RunableService
        {
            get
            {
                lock (_guard)
                {
                    return _runableService ?? (_runableService = MseServiceManager.GetUniqueInstance());
                }
            }
        }

        /// <summary>
        /// The container is ignored; nothing is registered.
        /// </summary>
        public void RegisterServiceContainer(IServiceContainer serviceContainer)
        { }
        public ILicConsumer LicConsumer { get { return null; } }
    }
}
