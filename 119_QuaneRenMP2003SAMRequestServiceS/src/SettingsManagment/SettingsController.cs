/*
 * Lets the console user edit the settings of a service that is reached through a
 * RemoteServerController, either as a whole or only the database parameters. SetShellInterface
 * must be called before the editing methods, because their messages are shown over
 * shellInterface.TopControl. SetSettings edits a clone of the loaded settings and saves it only if
 * the form is accepted and the server is still not running. SettingsForm is given this controller.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.SettingsManagment
{
	// контроллер внешних настроек, в т.ч. работающий на удаленном сервере
	internal class SettingsController
	{
		#region Constructor

		// конструктор
		public SettingsController(RemoteServerController remoteServerController)
		{
			if (remoteServerController == null)
				throw new ArgumentNullException("remoteServerController");

			this.remoteServerController = remoteServerController;
		}

		#endregion

		#region Public Methods

		// задать интерфейс клиента
		public void SetShellInterface(IShellInterface shellInterface)
		{
			if (shellInterface == null)
				throw new ArgumentNullException("shellInterface");

			this.shellInterface = shellInterface;
		}

		// задать настройки
		public bool SetSettings()
		{
			try
			{
				bool isStopped = false;

				if (remoteServerController.GetState().IsRunning)
				{
					// The format argument '\n' puts a line break into the localized text. Any
					// answer but Yes leaves the settings unchanged.
					DialogResult dialogResult = MPMessage.YesNoCancelQuestion(string.Format(CultureStrings.ServerIsWorkingSettingsAreBLocked, '\n'));
					if (dialogResult == DialogResult.Yes)
					{
						// This flag goes to SettingsForm to tell it the user confirmed while the
						// server was running.
						isStopped = true;
					}
					else
					{
						return false;
					}
				}

				// The form edits this clone, not the object LoadSettings returned, so a cancelled
				// edit leaves that object as it was.
				SettingsContainer newSettings = (SettingsContainer)remoteServerController.LoadSettings().Clone();

				// правим настройки
				if (SettingsForm.SetSettings(newSettings, isStopped, this, shellInterface))
				{
					// если сервер включен - не можем менять настройки, выдаем сообщение об этом
					if (remoteServerController.GetState().IsRunning)
					{
						// The server may have been started while the form was open, so its state
						// is checked again and nothing is saved.
						MPMessage.ShowWarning(shellInterface.TopControl, string.Format(CultureStrings.ServerWasTurnedOn, '\n'));
						return false;
					}

					// сохраняем
					remoteServerController.SaveSettings(newSettings);

					return true;
				}
				return false;
			}
			catch (RemoteServerTimeoutException)
			{
				MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
				return false;
			}
			catch (Exception exception)
			{
				MPMessage.ShowErrorEx(shellInterface.TopControl, exception.Message, exception);
				return false;
			}
		}

		// задать параметры Бд (параметры запрашиваются у пользователя и сразу проверяются на сервере)
		public bool SetDbParameters(SettingsContainer settings, out SettingsContainer container)
		{
			// Every false return leaves container null.
			container = null;
			// запрошенные параметры
			SettingsContainer newSettings = (SettingsContainer)settings.Clone();

			// запрашиваем у пользователя параметры
			while (true)
			{
				try
				{
					// The second argument is the DbParam of a new, default SettingsContainer.
					// Cancelling returns false. If the server rejects the parameters, the error is
					// shown and the loop asks again, keeping the values already entered.
					if (DbConnectionSettingsForm.SetDbParam(ref newSettings.DbParam, new SettingsContainer().DbParam, shellInterface))
					{
						// пробуем подключиться к серверу с такими параметрами, т.к. требуется немедленная проверка
						try
						{
							SettingsContainer serverSettings;
							remoteServerController.SetDbParameters(newSettings.DbParam, out serverSettings);

							container = serverSettings;
							return true;
						}
						catch (RemoteServerTimeoutException)
						{
							MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
							return false;
						}
						catch (Exception exception)
						{
							MPMessage.ShowErrorEx(shellInterface.TopControl, CultureStrings.NewDbError, exception);
						}
					}
					else
					{
						return false;
					}
				}
				catch (AbortException)
				{
					// After an abort the controller disconnects and the loop asks for parameters
					// again.
					remoteServerController.Disconnect();
				}
			}
		}

		#endregion

		#region Members

		private RemoteServerController remoteServerController;
		private IShellInterface shellInterface;

		#endregion
	}
}
