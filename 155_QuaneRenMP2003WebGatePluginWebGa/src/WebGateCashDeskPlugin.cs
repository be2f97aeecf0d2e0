/*
 * Hosts the cash-desk web plugin on PluginBase and acts as its own license consumer.
 * Initialization hands the WebGate encoding and the service container to the ServicesLauncher
 * singleton and starts its services. Disposal stops them only if they were launched. The license
 * members read the session count from the launcher settings and forward deny and allow requests to
 * the launcher's user-session storage.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin
{
    #region Using Directives

    using System;

    using QuaneRen.MP2003.Globals.LicManager;
    using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer;
    using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.GUISupport;
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.PluginBase;
    using QuaneRen.MP2003.WebGate;

    #endregion

    /// <summary>
    /// <c>WGCD</c> dll as a web plugin.
    /// </summary>
    public class WebGateCashDeskPlugin : PluginBase, ILicConsumer
    {        
        public WebGateCashDeskPlugin()
            : base()
        { }

        #region Overrides

        protected override string GetPluginId()
        {
            return GlobalConstants.PluginGUID;
        }

        protected override string GetGUIDCookieName()
        {
            return GlobalConstants.SessionCookieName;
        }

        protected override string GetPluginFriendlyName()
        {
            return CultureStrings.PluginFriendlyName;
        }

        protected override void ProceedInitialize()
        {
            try
            {
                // The encoding and the container are passed to the launcher before StartServices
                // is called.
                ServicesLauncher.Instance.WebGateEncoding = WebGateEncoding;
                ServicesLauncher.Instance.SetServiceContainer(serviceContainer);
                ServicesLauncher.Instance.StartServices();                
                // Set only after every step has succeeded, so a failure leaves the plugin marked
                // as uninitialized.
                isInitialized = true;                
            }
            catch (Exception exc)
            {
                // Any failure is rethrown as a WebGatePluginException that carries the localized
                // message, the original exception and the plugin id.
                throw new WebGatePluginException(
                    CultureStrings.PluginInitializeError, exc, PluginID);
            }
        }

        protected override IWebGatePluginSettingsProvider InitializeSettingsProvider()
        {
            return new SettingsProviderImplementation();
        }

        protected override void ProceedDispose()
        {
            // Services are stopped only when the launcher reports them launched, and isDisposed is
            // set only in that case.
            if (ServicesLauncher.Instance.Launched)
            {
                ServicesLauncher.Instance.StopServices();

                isDisposed = true;
            }
        }

        protected override ServicesFactory ServicesFactory
        {
            get { return ServicesLauncher.Instance.ServicesFactory; }
        }

        public override ILicConsumer LicConsumer
        {
            get { return this; }
        }
        
        #endregion

        #region ILicConsumer Members

        public System.Collections.Generic.Dictionary<int, int> RequiredLic
        {
            get
            {
                // A new dictionary is built on each read, so it reflects the current SessionsCount
                // setting at that moment.
                System.Collections.Generic.Dictionary<int, int> requLicDict =
                    new System.Collections.Generic.Dictionary<int, int>();

                int plugLic = ServicesLauncher.Instance.Settings.SessionsCount;
                requLicDict.Add(7, plugLic);

                return requLicDict;
            }
        }

        public void DenyAll()
        {
            // License state is delegated entirely to the user-session storage; AllowAll below
            // mirrors this call.
            ServicesLauncher.Instance.UserSessionStorage.DenyLicences();
        }

        public void AllowAll()
        {
            ServicesLauncher.Instance.UserSessionStorage.AllowLicenses();
        }

        #endregion
    }
}
