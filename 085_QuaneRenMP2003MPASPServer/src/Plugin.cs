/*
 * Connects the console to a remote MPASP server. It builds start, stop and settings actions and
 * the web-application division around one shared RemoteServerController. The console calls
 * SetShellInterface first, then ConnectToRemoteService, which stores the remote object, probes it
 * with GetState and raises a state event. Every state event goes through SetControlsAccess, which
 * enables actions from the connection flag and the server's running state. Disconnect clears the
 * flag and the remote object, then applies a default ServerState.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.ServerInteract;
using QuaneRen.MP2003.MPASPServer.SettingsManagment;
using QuaneRen.MP2003.MPASPServer.WebApplicationDivisionUnits;

namespace QuaneRen.MP2003.MPASPServer
{
	/// <summary>
	/// Плагин веб-сервера MPASP для консоли: запуск и остановка сервера, его настройки и дивизион
	/// веб-приложений (алиасов). Действия включаются по состоянию подключения и сервера.
	/// </summary>
	public class Plugin : IServicePlugin, IDisposable
	{
		/// <summary>
		/// A single controller is shared with the settings controller and the division, so all
		/// three use the same remote server reference and state event.
		/// </summary>
		private RemoteServerController remoteServerController;

		private IShellInterface shellIterface;

		private SettingsController settingsController;

		private WebApplicationDivision webApplicationDivision;

		private List<Division> divisions;

		/// <summary>
		/// Set only after GetState has succeeded. SetControlsAccess reads it to decide whether
		/// anything may be enabled.
		/// </summary>
		private bool isConnected;

		private List<GUIAction> actions;

		private DelegatedAction startAction;

		private DelegatedAction stopAction;

		private DelegatedAction settingsAction;

		public Plugin()
		{
			startAction = new DelegatedAction(
				CultureStrings.StartActionName,
				Images.Start16x16, Images.Start32x32,
				new DelegatedAction.ActionDelegate(Start));

			stopAction = new DelegatedAction(
				CultureStrings.StopActionName,
				Images.Stop16x16, Images.Stop32x32,
				new DelegatedAction.ActionDelegate(Stop));

			settingsAction = new DelegatedAction(
				CultureStrings.SettingsActionName,
				Images.Configuration16x16, Images.Configuration32x32,
				new DelegatedAction.ActionDelegate(Settings));

			// До подключения все действия выключены
			startAction.Enabled = false;
			stopAction.Enabled = false;
			settingsAction.Enabled = false;

			// The list order is the order in which the console shows the actions, with a separator
			// before settings.
			actions = new List<GUIAction>(
				new GUIAction[] { startAction, stopAction, GUIAction.Separator, settingsAction });

			remoteServerController = new RemoteServerController();
			settingsController = new SettingsController(remoteServerController);
			webApplicationDivision = new WebApplicationDivision(remoteServerController);

			divisions = new List<Division>(new Division[] { webApplicationDivision });

			// The state event is the only place actions change after connection. Dispose removes
			// this subscription.
			remoteServerController.OnStateChange += new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
		}

		/// <summary>
		/// Start does not touch the actions itself; they change only when the controller raises
		/// OnStateChange. A timeout shows a fixed message, and other errors show their text with
		/// details.
		/// </summary>
		private void Start()
		{
			try
			{
				remoteServerController.Start();
			}
			catch (RemoteServerTimeoutException)
			{
				// This relies on SetShellInterface having been called already.
				MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
			}
			catch (Exception exception)
			{
				MPMessage.ShowErrorEx(shellIterface.TopControl, exception.Message, exception);
			}
		}

		private void Stop()
		{
			try
			{
				remoteServerController.Stop();
			}
			catch (RemoteServerTimeoutException)
			{
				MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
			}
			catch (Exception exception)
			{
				MPMessage.ShowErrorEx(shellIterface.TopControl, exception.Message, exception);
			}
		}

		private void Settings()
		{
			settingsController.EditSettings();
		}

		/// <summary>
		/// Вызывается консолью до любых других вызовов: сообщения и диалоги идут через оболочку.
		/// </summary>
		public void SetShellInterface(IShellInterface shellIterface)
		{
			if (shellIterface == null)
				throw new ArgumentNullException("shellIterface");

			this.shellIterface = shellIterface;
			remoteServerController.SetShellInterface(shellIterface);
			settingsController.SetShellInterface(shellIterface);
			// Each collaborator receives the same shell so their dialogs and messages share its
			// top control.
			webApplicationDivision.SetShellInterface(shellIterface);
		}

		public ActionCollection GetActions()
		{
			return new ActionCollection(actions);
		}

		public DivisionCollection GetDivisions()
		{
			return new DivisionCollection(divisions);
		}

		public ServiceEventChannelCollection GetEventChannels()
		{
			// The plugin publishes no event or state channels, so both collections are empty.
			return new ServiceEventChannelCollection(new List<IServiceEventChannel>());
		}

		public ServiceStateChannelCollection GetStateShannels()
		{
			return new ServiceStateChannelCollection(new List<IServiceStateChannel>());
		}

		public SystemType SystemType
		{
			get
			{
				return SystemType.MPASPServer;
			}
		}

		/// <summary>
		/// Подключение: сервер должен ответить на запрос состояния, затем дивизион загружает
		/// список веб-приложений, а действия включаются по состоянию сервера.
		/// </summary>
		public bool ConnectToRemoteService(IRemoteServiceBase remoteService)
		{
			try
			{
				// If the object does not implement IRemoteServer, the cast throws and the general
				// catch below logs it and returns false.
				remoteServerController.RemoteServer = (IRemoteServer)(object)remoteService;

				// The returned state is discarded; the call only proves the server answers.
				remoteServerController.GetState();

				isConnected = true;

				webApplicationDivision.SetConnectedState();
			}
			catch (AbortException)
			{
				return false;
			}
			catch (RemoteServerTimeoutException)
			{
				return false;
			}
			catch (Exception ex)
			{
				RemoteServerException e =
					new RemoteServerException(CultureStrings.RemoteServerConnectionError, ex);
				Log.Write(e, Log.MessageType.Warning, this);
				return false;
			}
			try
			{
				// The event runs SetControlsAccess with isConnected already true, so actions get
				// enabled for the real server state.
				remoteServerController.RaiseChangeStateEvent();

				Log.Write(CultureStrings.RemoteServerConnectionSucceed, Log.MessageType.Information, this);
			}
			catch (RemoteServerTimeoutException)
			{
				return false;
			}
			catch (Exception ex)
			{
				RemoteServerException e =
					new RemoteServerException(CultureStrings.RemoteServerConnectionError, ex);
				Log.Write(e, Log.MessageType.Warning, this);
				return false;
			}
			// Reached only after both blocks succeed, so this returns true.
			return isConnected;
		}

		public void Disconnect()
		{
			try
			{
				isConnected = false;

				// The flag is cleared first so the SetControlsAccess call below disables
				// everything and closes modal forms.
				webApplicationDivision.SetDisconnectedState();
				remoteServerController.RemoteServer = null;

				// A default ServerState is enough because, with isConnected false, all three
				// actions end up disabled whatever IsRunning reports.
				SetControlsAccess(new ServerState());
			}
			catch (Exception exception)
			{
				Log.Write(exception, this);
				// The error is logged here and still passed on to the caller.
				throw;
			}
		}

		/// <summary>
		/// Запуск и настройки - при подключении к остановленному серверу, остановка - к запущенному.
		/// </summary>
		private void SetControlsAccess(ServerState state)
		{
			// Connected and stopped enables start and settings. Connected and running enables only
			// stop. Disconnected disables all three.
			bool serviceIsRunning = state.IsRunning;

			startAction.Enabled = (isConnected && !serviceIsRunning);
			stopAction.Enabled = (isConnected && serviceIsRunning);
			settingsAction.Enabled = (isConnected && !serviceIsRunning);

			webApplicationDivision.SetControlsAccess(state);

			// При разрыве связи открытые окна редактирования закрываются
			if (!isConnected)
				shellIterface.CloseAllModalForms();
		}

		void remoteServerController_OnStateChange(object sender, ServerStateEventArgs e)
		{
			try
			{
				// Errors are shown to the user here instead of propagating back into the
				// controller that raised the event.
				SetControlsAccess(e.ServerState);
			}
			catch (Exception exception)
			{
				MPMessage.ShowErrorEx(shellIterface.TopControl, exception.Message, exception);
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// The handler is removed before the reference is cleared, since it cannot be
			// unsubscribed once the field is null.
			remoteServerController.OnStateChange -= new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
			remoteServerController = null;
			shellIterface = null;

			webApplicationDivision.Dispose();
			webApplicationDivision = null;
		}

		#endregion
	}

	/// <summary>
	/// Отмечает сборку как плагин веб-сервера MPASP и дает консоли его имя, описание и значки.
	/// </summary>
	internal sealed class PluginAttribute : PluginAssemblyAttribute
	{
		/// <summary>
		/// It passes the same system type that Plugin.SystemType reports, tying the attribute to
		/// this plugin.
		/// </summary>
		public PluginAttribute()
			: base(QuaneRen.MP2003.Globals.SystemType.MPASPServer)
		{
		}

		public override string Name
		{
			get
			{
				return CultureStrings.PluginName;
			}
		}

		public override string Description
		{
			get
			{
				return CultureStrings.PluginDescription;
			}
		}

		public override System.Drawing.Image Image16x16Bmp
		{
			get
			{
				return Images.Server16x16;
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return Images.Server;
			}
		}
	}
}
