/*
 * Drives the console's main window. Initialize wires the form to a single connections division,
 * the activity monitor and an input listener, and subscribes to the context manager's created and
 * destroying events. Connect tears down any current context and starts a new ConnectionDriver that
 * carries the form, monitor, listener and a timeout. The context events then update the window
 * title, tray tooltip and status bar. The other members expose parts of the form and route menu
 * commands to the settings, plugin and authentication services and to the application itself.
 */
using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport
{
	/// <summary>
	/// Класс Контролер главной формы
	/// </summary>
	class MainFormController
	{
		private MainForm mainForm = null;
		private ConsoleBase.DivisionSupport.DivisionController divisionController = null;
		private ConnectionsDivisionSupport.ConnectionsDivision connectionsDivision = null;
		/// <summary>
		/// BlockApplication casts this to AuthenticationController, so the monitor passed to
		/// Initialize must be of that type or blocking throws InvalidCastException.
		/// </summary>
		private ActivityMonitorImplementation activityMonitor = null;
		/// <summary>
		/// Attached to the form once in Initialize and shared by every ConnectionDriver created
		/// here.
		/// </summary>
		private InputListener inputListener = null;

		public MainFormController()
		{
		}

		/// <summary>
		/// Must run before the members that touch the form or monitor, since those fields stay null
		/// until here; the division controller is built from the form's tab control and panel, so
		/// the form is stored first.
		/// </summary>
		public void Initialize(MainForm mainForm, ActivityMonitorImplementation activityMonitor)
		{
			if (mainForm == null)
				throw new System.ArgumentNullException("mainForm");

			if(activityMonitor == null)
				throw new System.ArgumentNullException("ActivityMonitor");

			this.mainForm = mainForm;

			// Создание Экземпляры секций
			this.connectionsDivision = new QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ConnectionsDivisionSupport.ConnectionsDivision();

			// Создание Экземпляры контролера секций 
			this.divisionController = new QuaneRen.MP2003.ProcessingCenter.ConsoleBase.DivisionSupport.DivisionController(
				this.mainForm.TabControl,
				this.mainForm.TabPanel,
				new QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport.Division[] {
					  this.connectionsDivision});
			this.divisionController.Connect();

			this.activityMonitor = activityMonitor;

			// Both handlers write to the form, which is already set at this point.
			ServicesHelper.ContextManager.ContextCreated +=
				new EventHandler<ContextManagerEventArgs>(ContextManager_ContextCreated);

			ServicesHelper.ContextManager.ContextDestroying +=
				new EventHandler<ContextManagerEventArgs>(ContextManager_ContextDestroying);

			this.inputListener = new InputListener();
			this.inputListener.AttachToEvents(this.mainForm);
		}

		public ConsoleBase.DivisionSupport.DivisionController DivisionController
		{
			get
			{
				return this.divisionController;
			}
		}

		public bool StatusPanelVisibility
		{
			set
			{
				this.mainForm.BottomPanelVisibility = value;
			}

			get
			{
				return this.mainForm.BottomPanelVisibility;
			}
		}

		public System.Windows.Forms.NotifyIcon NotifyIcon
		{
			get
			{
				return this.mainForm.NotifyIcon;
			}
		}

		public System.Windows.Forms.Control TopControl
		{
			get
			{
				return this.mainForm;
			}
		}
		
		#region ControlConnection

		public void Connect()
		{
			// Создание информации о соединении
			ConnectionInformation connectionInformation = ServicesHelper.SettingsController.LastConnection;

			// With no saved last connection, the dialog starts from an empty
			// ConnectionInformation.
			if (connectionInformation == null)
			{
				connectionInformation = new ConnectionInformation();
			}

			// The dialog may replace the object through ref; the connection starts only when it
			// returns true.
			if (SelectConnectionForm.SelectConnection(ref connectionInformation))
			{
				Connect(connectionInformation, false);
			}
		}

		public void Connect(ConnectionInformation connectionInformation, bool askDifferentSystemTypeQuestion)
		{
			// Если текущий контескт есть - удалить 
			if (ServicesHelper.ContextManager.CurrentContextExists)
			{
				// Keeps at most one current context: the old one is destroyed, which raises
				// ContextDestroying and resets the UI before the new driver starts.
				ServicesHelper.ContextManager.DestroyCurrentContext();
			}

			// The remoting timeout comes from the monitor settings, unlike TestConnect, which uses
			// a fixed 5000.
			int connectionTimeout = ServicesHelper.SettingsController.MonitorSettings.RemotingTimeout;

			// Создание Драйвера подключения
			ConnectionDriver connectionDriver = new ConnectionDriver(
				connectionInformation, 
				this.mainForm, 
				this.activityMonitor,
				this.inputListener,
				connectionTimeout);

			// Создание слушателя событий подключения
			ConnectionsContextSupport.ConnectionListener connectionListener =
				new ConnectionsContextSupport.ConnectionListener(connectionDriver, askDifferentSystemTypeQuestion);

			//Connection driver connect...
			connectionDriver.Attach(connectionListener);
			// The listener is attached before the asynchronous connect starts, so it is registered
			// before the connection runs.
			connectionDriver.ConnectAsync();
		}

		/// <summary>
		/// Тестовая функция
		/// </summary>
		public void TestConnect()
		{
			// Uses fixed connection data, then connects synchronously 500 times, destroying any
			// context each pass creates.
			ConnectionInformation connectionInformation = new ConnectionInformation();
			connectionInformation.ConnectionName = "Hello world!";
			connectionInformation.Id = 10001;
			connectionInformation.IsLast = true;
			connectionInformation.Port = 7575;
			connectionInformation.ServerName = "127.0.0.1";
			connectionInformation.SystemType = MP2003.Globals.SystemType.MP2005_ExchangeSystem;
			
			// Если текущий контескт есть - удалить 
			if (ServicesHelper.ContextManager.CurrentContextExists)
			{
				ServicesHelper.ContextManager.DestroyCurrentContext();
			}

			for (int cn = 0; cn < 500; cn++)
			{
				// Создание Драйвера подключения
				ConnectionDriver connectionDriver = new ConnectionDriver(
					connectionInformation,
					this.mainForm,
					this.activityMonitor,
					this.inputListener,
					5000);

				connectionDriver.Connect();
				if (ServicesHelper.ContextManager.CurrentContextExists)
				{
					DestroyConnectionContext();
				}
			}
			// Forces a collection after the loop, so drivers from the 500 passes can be reclaimed
			// at once.
			GC.Collect();
		}

		public void DestroyConnectionContext()
		{
			ServicesHelper.ContextManager.DestroyCurrentContext();
		}

		#region Обработчики контекста подключения

		private void ContextManager_ContextCreated(
			object sender, ContextManagerEventArgs e)
		{
			// Добавление информации в title формы
			string titleFormText =
				e.ConnectionContext.ConnectionInformation.ConnectionName + " " +
				e.ConnectionContext.ConnectionInformation.ServerName + ":" +
				e.ConnectionContext.ConnectionInformation.Port.ToString() + " - " +
				CultureStrings.MainFormCaption;
			
			this.mainForm.Text = titleFormText;
			// Tooltip text is cut to its first 63 characters; a 70-character title keeps
			// characters 0–62, and a 40-character one is used whole.
			this.mainForm.NotifyIcon.Text = titleFormText.Length < 64 ?
				titleFormText : titleFormText.Substring(0, 63);

			// Панель статуса
			this.mainForm.destroyContextToolStripButton.Enabled = true;
			this.mainForm.destroyContextToolStripMenuItem.Enabled = true;

			this.mainForm.serverAddressStatusLabel.Visible = true;
			this.mainForm.serverAddressValueStatusLabel.Visible = true;
			
			this.mainForm.serviceTypeStatusLabel.Visible = true;
			this.mainForm.serviceTypeValueStatusLabel.Visible = true;

			this.mainForm.serverAddressValueStatusLabel.Text =
				e.ConnectionContext.ConnectionInformation.ServerName + ":" +
				e.ConnectionContext.ConnectionInformation.Port.ToString();

			// Shows the readable name of the connection's system type rather than the raw enum
			// value.
			this.mainForm.serviceTypeValueStatusLabel.Text =
				ConsoleBase.ApplicationLayer.SystemTypeHelper.GetTypeName(
					e.ConnectionContext.ConnectionInformation.SystemType);
		}

		private void ContextManager_ContextDestroying(
			object sender, ContextManagerEventArgs e)
		{
			// Очистка title формы
			this.mainForm.Text = CultureStrings.MainFormCaption;
			// Undoes ContextCreated: the caption is restored, the destroy commands are disabled
			// and the address and type labels are hidden. The label texts stay but are not
			// visible.
			this.mainForm.NotifyIcon.Text = CultureStrings.MainFormCaption;

			// Панель статуса
			this.mainForm.destroyContextToolStripButton.Enabled = false;
			this.mainForm.destroyContextToolStripMenuItem.Enabled = false;

			this.mainForm.serverAddressStatusLabel.Visible = false;
			this.mainForm.serverAddressValueStatusLabel.Visible = false;

			this.mainForm.serviceTypeStatusLabel.Visible = false;
			this.mainForm.serviceTypeValueStatusLabel.Visible = false;
		}

		#endregion

		#endregion

		public void BlockApplication()
		{
			// Logs the block before asking for authentication again over the main form.
			QuaneRen.Globals.Log.Write(
				CultureStrings.ApplicationBlockedByUser,
				QuaneRen.Globals.Log.MessageType.Information,
				this);

			((ConsoleBase.Authentication.AuthenticationController)this.activityMonitor).DemandAuthentication(
				this.mainForm);
		}

		public void CloseApplication()
		{
			System.Windows.Forms.Application.Exit();
		}

		public void SetSettings()
		{
			// Restarts the application only when the settings dialog reports a change; otherwise
			// nothing happens.
			if (ServicesHelper.SettingsController.SetSettings())
			{
				System.Windows.Forms.Application.Restart();
			}
		}

		public void ShowFirstPluginDivision()
		{
			// Selects the tab at index 1, the second tab of the form's tab control.
			this.mainForm.TabControl.SelectedIndex = 1;
		}

		public void SetPlugins()
		{
			// The using block disposes the plugin info form after its modal display returns.
			using (ConsoleBase.PluginManagment.PluginsInfoForm pluginsInfoForm =
				new QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment.PluginsInfoForm(
				ServicesHelper.PluginManager.PluginManagerItems))
			{
				ConsoleBase.ConsoleBaseServicesHelper.Instance.ModalFormController.ShowModalForm(pluginsInfoForm);
			}
		}
	}
}
