/*
 * Web gate plugin contract: Init receives a service container, Execute turns a request packet into
 * a response packet, and properties expose settings dialog and licensing hooks.
 */
using System;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.LicManager;

namespace QuaneRen.MP2003.WebGate.Plugin {
	public interface IWebGatePlugin : IDisposable {
		String PluginID { get; }
		String PluginFriendlyName { get; }
		Boolean IsDisposed { get; }
		void Init(IServiceContainer serviceContainer);
		bool IsInitialized { get; }
		IHttpResponsePacket Execute(IHttpRequestPacket packet);
		IWebGatePluginSettingsProvider PluginSettingsProvider { get; }
		ILicConsumer LicConsumer { get; }
	}  
}
