/*
 * Plugs the client forms plugin into the base plugin framework. The overrides return identity
 * constants, a settings provider and a factory, and they tie plugin start and stop to the shared
 * ServicesLauncher singleton. Initialization copies the encoding into the launcher before starting
 * its services. Disposal stops the services only if they were launched.
 */
using System;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.GUI;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.PluginBase;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin
{
    public sealed class ClientFormsPlugin : PluginBase
    {
        public ClientFormsPlugin()
        {
        }

        protected override string GetPluginId()
        {
            return GlobalConstants.PluginGuid;
        }

        protected override string GetGUIDCookieName()
        {
            return GlobalConstants.GuidCookieName;
        }

        protected override string GetPluginFriendlyName()
        {
            return CultureStrings.PluginName;
        }

        protected override void ProceedInitialize()
        {
            try
            {
                // Set before StartServices, so the encoding is already in place when the services
                // start.
                ServicesLauncher.Instance.WebGateEncoding = WebGateEncoding;

                ServicesLauncher.Instance.StartServices();
                // Reached only when StartServices returns without throwing; any exception leaves
                // the flag unset and is rethrown wrapped with the plugin id.
                isInitialized = true;
            }
            catch (Exception e)
            {
                throw new WebGatePluginException(CultureStrings.PluginInitializeError, e, PluginID);
            }
        }

        protected override IWebGatePluginSettingsProvider InitializeSettingsProvider()
        {
            return new SettingsProviderImplementation();
        }

        protected override void ProceedDispose()
        {
            if (ServicesLauncher.Instance.Launched)
            {
                ServicesLauncher.Instance.StopServices();
                // Stays unset when the services were never launched, because the whole branch is
                // then skipped.
                isDisposed = true;
            }
        }

        protected override ServicesFactory ServicesFactory
        {
            get { return ServicesLauncher.Instance.ServicesFactory; }
        }
    }
}
