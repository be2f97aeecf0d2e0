/*
 * Manages the list of web applications (aliases) on a remote server and backs the control that
 * displays them. The constructor takes the remote controller and builds an AliasController for
 * add, edit and delete. SetShellInterface must come before Dispose and before any message dialogs,
 * since both use the shell interface. Connection state decides whether F5 reloads the list. The
 * last server state decides whether a successful change is followed by a notice that settings
 * apply later.
 */
using System;
using System.Collections.Generic;

using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;

using QuaneRen.MP2003.MPASPServer.ServerInteract;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.MP2003.MPASPServer.SettingsManagment;


using QuaneRen.Globals.Forms;
using System.Windows.Forms;

namespace QuaneRen.MP2003.MPASPServer.WebApplicationDivisionUnits
{
	///<summary>
	/// Дивизион для управления списком вебприложений.
	///</summary>
	internal sealed class WebApplicationDivision : Division
	{
		/// <summary>
		/// Created in GetControl and null until then, so every forward to it checks for null first.
		/// </summary>
		WebApplicationDivisionControl divisionControl;
		/// <summary>
		/// Set by SetConnectedState and SetDisconnectedState; F5 refreshes only while true.
		/// </summary>
		bool isConnected = false;
		/// <summary>
		/// Copied from ServerState in SetControlsAccess; when true, a successful add, edit or
		/// delete shows a notice.
		/// </summary>
		bool isServerRunning = false;

		#region Свойства

		RemoteServerController remoteServerController;
		IShellInterface shellInterface;
		AliasController aliasController;

		public bool IsServerRunning
		{
			get { return isServerRunning; }
		} 

		#endregion

		#region Конструкторы

		public WebApplicationDivision(RemoteServerController remoteServerController)
			:base(CultureStrings.WebApplicationsDivisionName, CultureStrings.WebApplicationsDivisionName, Images.Server16x16, true)
		{
			if (remoteServerController == null)
			{
				throw new ArgumentNullException("remoteServerController");
			}

			this.remoteServerController = remoteServerController;
			// Shares the remote controller; it receives the shell interface later in
			// SetShellInterface.
			aliasController = new AliasController(this.remoteServerController);

		}

		#endregion

		#region Методы

		#region Переопределение базовых методов

		protected override Control GetControl()
		{
			// Each call builds a new control and replaces the stored reference.
			divisionControl = new WebApplicationDivisionControl(this);
			return divisionControl;
		}

		public override bool EnterMode()
		{
			return true;
		}

		public override bool ExitMode(CommonMode targetMode)
		{
			return true;
		}

		/// <summary>
		/// Removes the F5 handler from the shell; shellInterface must already be set or the
		/// unsubscribe throws.
		/// </summary>
		public override void Dispose()
		{
			//Отписываемся от событий.
			shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);

			this.shellInterface = null;


			//Обновляем ссылки на внешние объекты.
			this.remoteServerController = null;
			this.shellInterface = null;

			//Освобождаем ресурсы.
			this.control.Dispose();
			this.control = null;
		} 

		#endregion

		//Получение ссылки на интерфейс оболочки.
		public void SetShellInterface(IShellInterface shellInterface)
		{
			if (shellInterface == null)
			{
				throw new ArgumentNullException("shellInterface");
			}

			this.shellInterface = shellInterface;

			//Подписываемся на необходимые события.

			//Обновление списка вебприложений.
			shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);

			// The alias controller gets the same shell interface for its own dialogs.
			aliasController.SetShellInterface(this.shellInterface);
		}

		#region Операции управления

		//Загрузка информации о вебприложениях.
		public List<Alias> LoadWebApplications()
		{
			try
			{
				// On success the server's list is returned as is.
				return remoteServerController.LoadAliases();
			}
			catch (RemoteServerTimeoutException)
			{
				MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
			}
			catch (Exception e)
			{
				MPMessage.ShowErrorEx(shellInterface.TopControl, CultureStrings.RemoteServerUnknownError, e);
			}

			// Reached only after an error dialog, so callers get an empty list rather than null.
			return new List<Alias>();
		}

		public bool AddApplication()
		{
			// The notice appears only when the controller returns true and the server was running
			// at the last SetControlsAccess call.
			bool result = aliasController.CreateAlias();
			if (result && isServerRunning)
			{
				MPMessage.ShowInfo(shellInterface.TopControl, CultureStrings.SettingsWillBeApplayAfter);
			}

			return result;
		}

		public bool EditApplication(Alias alias)
		{
			bool result = aliasController.EditAlias(alias);
			if (result && isServerRunning)
			{
				MPMessage.ShowInfo(shellInterface.TopControl, CultureStrings.SettingsWillBeApplayAfter);
			}


			return result;
		}

		public bool DeleteApplication(Alias alias)
		{
			bool result = aliasController.DeleteAlias(alias);
			if (result && isServerRunning)
			{
				MPMessage.ShowInfo(shellInterface.TopControl, CultureStrings.SettingsWillBeApplayAfter);
			}


			return result;
		}

		//Устанавливает состояние дивизиона, обозначающее подключение для работы.
		public void SetConnectedState()
		{
			isConnected = true;
			if (divisionControl != null)
			{
				// Reloads the list only if the control already exists; otherwise nothing is loaded
				// here.
				divisionControl.LoadAppList();
			}
		}

		//Устанавливает состояние дивизиона, обозначающее отсутствие подключения.
		public void SetDisconnectedState()
		{
			isConnected = false;
			if (divisionControl != null)
			{
				// Tells an existing control to reset its display after the connection is lost.
				divisionControl.ResetStat();
			}
		}

		#endregion

		public void SetControlsAccess(ServerState state)
		{
			// Only IsRunning is kept; add, edit and delete read it later.
			isServerRunning = state.IsRunning;
		}

		#endregion

		#region Обработчики событий

		//Отработка обновления информации о вебприложениях.
		private void shellInterface_KeyDown(object sender, KeyEventArgs e)
		{
			// Other keys are ignored, and F5 is ignored while disconnected or before the control
			// exists.
			if (e.KeyCode == Keys.F5 && isConnected)
			{
				//Запустить обновление.
				if (divisionControl != null) divisionControl.LoadAppList();
			}
		}


		#endregion

	}
}
