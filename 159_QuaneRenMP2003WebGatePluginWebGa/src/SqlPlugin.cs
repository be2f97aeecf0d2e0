using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Execution;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;
using QuaneRen.MP2003.Globals.LicManager;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql {
	/// <summary>
	/// Delegate SqlPlugin - the <c>IWebGatePlugin</c> implementation.
	/// </summary>
	public sealed class SqlPlugin : IWebGatePlugin, IDisposable {

		/// <summary>
		/// Constructs <c>SqlPlugin</c> instance.
		/// </summary>
		public SqlPlugin(){}

        private readonly object guard = new object();
        private static readonly string pluginId = "18BC649B-5C23-4cac-BF2A-096F1AAAE206";
        public static string PluginIdValue { get {return pluginId; } }
		#region IWebGatePlugin Members

		private bool isInitialized;
		private bool isDisposed;
		private GUI.SettingsProvider settingsProvider;


		/// <summary>
		/// Plugin ID. See description of <c>IWebGatePlugin</c> interface for more info.
		/// </summary>
		public string PluginID {
			get {
				if ( ! isDisposed )
					return pluginId;
				throw new ObjectDisposedException( CultureStrings.PluginIsAlreadyDisposed );
			}
		}

		/// <summary>
		/// Plugin friendly name. See description of <c>IWebGatePlugin</c> interface for more info.
		/// </summary>
		public string PluginFriendlyName {
			get {
				if ( ! isDisposed )
					return CultureStrings.PluginName;				
				throw new ObjectDisposedException( CultureStrings.PluginIsAlreadyDisposed );
			}
		}

		/// <summary>
		/// Indicates whether plugin object instance is disposed.
		/// </summary>
		public bool IsDisposed {
			get { return isDisposed; }
		}

		/// <summary>
		/// Disposes the plugin.
		/// </summary>
		public void Dispose() {
			// The session is disposed before the settings provider, and isDisposed is set last;
			// the guard lock is not taken here.
			ExecutableSession.Dispose();
			if ( settingsProvider != null ) {
				settingsProvider.Dispose();
			}
			isDisposed = true;
		}

		/// <summary>
		/// Indicates whether plugin is fully initialized and is ready to process requests
		/// </summary>
		public bool IsInitialized {
			get {
				if ( ! isDisposed ) 
					return isInitialized;
				throw new ObjectDisposedException( CultureStrings.PluginIsAlreadyDisposed );
			}
		}
		
		/// <summary>
		/// Processes the <c>packet</c>.
		/// </summary>
		/// <param name="packet">Packet to be processed.</param>
		/// <returns>Response packet or <c>null</c> if response is not needed (i.e. this is asynchronous request)</returns>
		/// <exception cref="WebGatePluginException"> thrown if processing failed because of plugin internal error.</exception>
		/// <exception cref="WebGateDaemonException">thrown if processing failed because of WebGate daemon error.</exception>
		public IHttpResponsePacket Execute(IHttpRequestPacket packet) {
			// Requests run without taking the guard lock and without checking isInitialized.
			if ( isDisposed ) 
				throw new ObjectDisposedException(CultureStrings.PluginIsAlreadyDisposed);
			return RequestExecutor.Execute (packet);
		}

		/// <summary>
		/// Must return the <see cref="IWebGatePluginSettingsProvider"/> instance for plugin settings or <c>null</c>
		/// if plugin does not have settings.
		/// </summary>
		public IWebGatePluginSettingsProvider PluginSettingsProvider {
			get {
                lock (guard)
                {
                    if ( isDisposed ) 
                        throw new ObjectDisposedException(CultureStrings.PluginIsAlreadyDisposed);
                    if (settingsProvider == null)
                    {
                        settingsProvider = new GUI.SettingsProvider();
                    }
                    // Runs on every access, not only on first creation, so the settings dialog can
                    // reach the gateways even when Init has not run; the factory and profile are
                    // set up only once.
                    IntializeFactory();
                    return settingsProvider; 
                }
			}
		}

		/// <summary>
		/// Must perform plugin initialization. 
		/// Can be called only once for IWebGatePlugin instance (in lifetime of object).
		/// Throws <see cref="MPException"/> if called a second time
		/// </summary>
		/// <param name="serviceContainer"><see cref="IServiceContainer"/> implementation</param>
		public void Init(IServiceContainer serviceContainer) {
            lock (guard)
            {
                // Checked before the disposed test, but IsInitialized itself throws
                // ObjectDisposedException once disposed, so a disposed plugin reports disposal
                // either way.
                if (IsInitialized)
                    throw new MPException(String.Format(CultureStrings.PluginAlreadyInitialized, this.PluginID));

                if (isDisposed)
                    throw new ObjectDisposedException(CultureStrings.PluginIsAlreadyDisposed);
                try
                {
                    int period;
                    // Falls back to the value "1000" when the setting is absent; a value that does
                    // not parse leaves the timer period unchanged instead of failing Init.
                    if (int.TryParse(FileSettings.GetString("WebGateSQLTimerPeriod", "1000"), out period))
                        ExecutableSession.TimerPeriod = period;
                    // The connection is held only for startup: Connect, factory setup and cache
                    // reset run here, and the finally block always disconnects, on success or
                    // failure.
                    DataProvider.Instance.Connect();
                    IntializeFactory();
                    PluginProfile.Instance.ResetCache();
                }
                catch (Exception e)
                {
                    Log.Write(e, null);
                    // Any startup error is logged and wrapped with the plugin id; isInitialized
                    // stays false, so Init may be retried.
                    throw new WebGatePluginException(CultureStrings.ErrPluginInit, e, pluginId);
                }
                finally
                {
                    DataProvider.Instance.Disconnect();
                }
                // Set only after the try block completes without an exception, so a failed Init
                // never marks the plugin ready.
                isInitialized = true;
            }
		}

		/// <summary>
		/// Lic Consumer service (or <c>null</c> if not available).
		/// </summary>
		public ILicConsumer LicConsumer { get { return null; } }

		#endregion
		/// <summary>
		/// Each part is created only if not yet initialized, so calling this repeatedly from Init
		/// and the settings provider is harmless.
		/// </summary>
		private void IntializeFactory() {
			if (!DBInterfacesFactory.IsInitialized)
				DBInterfacesFactory.Initialize(
					new ConnectionGateway(),
					new GroupGateway(),
					new FunctionGateway()); 
			if (!PluginProfile.IsInitialized)
				PluginProfile.Initialize(new DbPluginProfile());
		}
	}
}
