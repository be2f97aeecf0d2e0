/*
 * Lets the user edit the print server's common settings in a modal dialog. It loads the settings
 * from the remote controller, shows the form, and saves them back only when the dialog is
 * confirmed and the settings differ from a snapshot taken before editing. EditSettings returns
 * true only after a successful save, while load and save failures are shown as error messages and
 * yield false. SetShellInterface must be called first, since the dialog and the timeout messages
 * go through the shell.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.PrintServer.Settings;
using QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.SettingsManagment
{
	//обязанности
	//	SettingsController
	//+ запрос текущих настроек
	//+ вызов формы настроек
	//+ сохранение изменений настроек
    sealed class SettingsController
	{
		//конструктор
		public SettingsController(RemoteServerController remoteController)
		{
			if (remoteController == null)
			{
				throw new ArgumentNullException("remoteController");
			}

			this.remoteController = remoteController;
		}

		//аргументы
		private IShellInterface shellInterface;
		private RemoteServerController remoteController;

		//форма диалога
		private SettingsForm form;
				
		//изменение аргументов
		public void SetShellInterface(IShellInterface shellInterface)
		{
			if (shellInterface == null)
			{
				throw new ArgumentNullException("shellInterface");
			}
			this.shellInterface = shellInterface;
		}

		//редактирование настроек
		public bool EditSettings()
		{
			CommonSettings settings = null;
			try
			{
				settings = remoteController.LoadSettings();
			}
			catch (RemoteServerTimeoutException)
			{
                MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
				return false;
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(CultureStrings.RemoteServerUnknownError, ex);
				return false;
			}

			// The clone is the reference for change detection, because the form receives the
			// loaded object itself and comparing it against this copy reveals any edits.
			CommonSettings oldSettings = (CommonSettings)settings.Clone();

            using (form = new SettingsForm(settings))
            {
                DialogResult result = shellInterface.ShowDialog(form);

                if (result != DialogResult.OK)
                {
                    return false;
                }

                if (oldSettings.Equals(settings))
                {
					// изменений не обнаружено
                    return false;
                }
            }
            // The save runs after the using block, so the form is already disposed when the remote
            // call is made.
            try
			{
				remoteController.SaveSettings(settings);
				return true;
			}
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
				return false;
			}
			catch (Exception ex)
			{
                MPMessage.ShowErrorEx(CultureStrings.RemoteServerUnknownError, ex);
				return false;
			}
		}
	}
}
