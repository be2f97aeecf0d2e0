using System;
using QuaneRen.MP2003.Globals.LicManager;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin;

namespace WebGate.Tests
{
	/// <summary>
	/// A plug-in of the tests' own, found in their folder like the others: /Unavailable throws
	/// WebGateServiceUnavailableException, /BadRequest WebGateBadRequestException, anything else another exception.
	/// </summary>
	public class FailingPlugin : IWebGatePlugin
	{
		public const string Id = "6F1D0C1E-2B7A-4C55-9E0B-3D2A5C7E9F01";
		private bool isInitialized;
		private bool isDisposed;

		public string PluginID { get { return Id; } }
		public string PluginFriendlyName { get { return "Failing"; } }
		public bool IsDisposed { get { return isDisposed; } }
		public bool IsInitialized { get { return isInitialized; } }
		public IWebGatePluginSettingsProvider PluginSettingsProvider { get { return null; } }
		public ILicConsumer LicConsumer { get { return null; } }

		public void Init(IServiceContainer serviceContainer)
		{
			isInitialized = true;
		}

		public IHttpResponsePacket Execute(IHttpRequestPacket packet)
		{
			switch (HttpHelper.GetMethodName(packet.Url))
			{
				case "Unavailable":
					throw new WebGateServiceUnavailableException("no licence");
				case "BadRequest":
					throw new WebGateBadRequestException("bad call");
				default:
					throw new InvalidOperationException("broken");
			}
		}

		public void Dispose()
		{
			isDisposed = true;
		}
	}

	/// <summary>
	/// Found in the tests' folder but never turned on.
	/// </summary>
	public class InactivePlugin : FailingPlugin, IWebGatePlugin
	{
		public new const string Id = "0B5E4A2C-7D19-4F3B-8C61-5A9E2D4B7C03";

		string IWebGatePlugin.PluginID { get { return Id; } }
	}
}
