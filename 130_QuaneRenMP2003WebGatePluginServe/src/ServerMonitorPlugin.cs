/*
 * Hooks the server monitor into the plugin host: the base class asks it for its ID, cookie name
 * and display name, and hands start-up, shutdown and service creation to the ServicesLauncher
 * singleton. Initialization passes the host's encoding to the launcher before starting services,
 * so the services have it from the start.
 */
using System;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.PluginBase;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.Launcher;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin
{
	public class ServerMonitorPlugin : PluginBase
	{
        public ServerMonitorPlugin()
		{
		}

        protected override string GetPluginId()
        {
            return QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants.GlobalConstants.pluginGUID;
        }

        protected override string GetGUIDCookieName()
        {
            return QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants.GlobalConstants.guidCookieName;
        }

        protected override string GetPluginFriendlyName()
        {
            return CultureStrings.PluginFriendlyName;
        }

        protected override void  ProceedInitialize()
        {
            try
            {
                ServicesLauncher.Instance.WebGateEncoding = WebGateEncoding;
                ServicesLauncher.Instance.StartServices();
                isInitialized = true;
            }
            catch (Exception e)
            {
                // Any start-up failure is rethrown as a WebGatePluginException carrying the plugin
                // ID, and isInitialized stays unset.
                throw new WebGatePluginException(CultureStrings.PluginInitializeError, e, PluginID);
            }
        }

		protected override  IWebGatePluginSettingsProvider InitializeSettingsProvider()
        {
            return new QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.GUI.SettingsProviderImplementation();
        }

        protected override void  ProceedDispose()
        {
            // Services are stopped, and isDisposed set, only when the launcher reports them
            // launched; otherwise disposal does nothing.
            if (ServicesLauncher.Instance.Launched == true)
            {
                ServicesLauncher.Instance.StopServices();
                isDisposed = true;
            }
        }

		protected override ServicesFactory ServicesFactory
		{
			get
			{
                return ServicesLauncher.Instance.ServicesFactory;
			}
		}
	}
}
