/*
 * Edits the processing server's settings through modal forms and writes them back to the remote
 * server controller only while the server is stopped. Database parameters are edited in a retry
 * loop. That loop returns the settings container the server builds from them. Both operations use
 * the shell interface, so SetShellInterface must be called first.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.Settings;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SettingsManagment
{
    internal class SettingsController
    {
        private RemoteServerController remoteServerController;

        /// <summary>
        /// Stays null until SetShellInterface runs; every dialog and message box here reads it.
        /// </summary>
        private IShellInterface shellInterface;

        public SettingsController(RemoteServerController remoteServerController)
        {
            if (remoteServerController == null)
            {
                throw new ArgumentNullException("remoteServerController");
            }
            this.remoteServerController = remoteServerController;
        }

        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }
            this.shellInterface = shellInterface;
        }

        public bool SetSettings()
        {
            try
            {
                // Set only when the server was running and the user chose to go on, so the form
                // opens with changes blocked.
                bool blockChanging = false;
                if (((BaseServiceState)this.remoteServerController.GetState()).IsRunning)
                {
                    // Only a DialogResult.Yes answer continues. Any other answer ends the call
                    // without showing the settings.
                    if (MPMessage.YesNoCancelQuestion(
                        string.Format(CultureStrings.ServerIsWorkingSettingsAreBLocked, '\n')) !=
                                                                       DialogResult.Yes)
                    {
                        return false;
                    }

                    blockChanging = true;
                }

                // The form gets the Clone result, not the loaded object, and only that edited
                // object is passed to SaveSettings.
                SettingsContainer settings =
                    (SettingsContainer)this.remoteServerController.
                    LoadSettings().Clone();

                if (SettingsForm.SetSettings(settings, blockChanging,
                                             this, this.shellInterface))
                {
                    // The state is read again because the server may have started while the form
                    // was open; saving is then refused and false returned even though the user
                    // confirmed.
                    if (((BaseServiceState)this.remoteServerController.GetState()).IsRunning)
                    {
                        MPMessage.ShowWarning(
                            this.shellInterface.TopControl,
                            string.Format(CultureStrings.ServerWasTurnedOn, '\n'));
                        return false;
                    }

                    this.remoteServerController.SaveSettings(settings);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(
                   this.shellInterface.TopControl,
                   CultureStrings.RemoteServerTimeout);
                return false;
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(
                    this.shellInterface.TopControl,
                    ex.Message,
                    ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true with container set from the server's result, or false with container null
        /// when the user cancels or the server times out; the loop ends only through a return.
        /// </summary>
        public bool SetDbParameters(SettingsContainer settings, out SettingsContainer container)
        {
            container = null;
            // Created outside the loop and passed by ref, so each time the form reopens it shows
            // the values entered last time.
            DbSettings dbSettings = (DbSettings)settings.DbSettings.Clone();
            for (;;)
            {
                try
                {
                    if (DbConnectionSettingsForm.SetDbParam(
                        ref dbSettings.DbParam,
                        new DbSettings().DbParam,
                        this.shellInterface))
                    {
                        try
                        {
                            SettingsContainer containerTemp;
                            this.remoteServerController.SetDbParameters(dbSettings.DbParam, out containerTemp);
                            container = containerTemp;
                            return true;
                        }
                        catch (RemoteServerTimeoutException)
                        {
                            MPMessage.ShowError(
                                this.shellInterface.TopControl,
                                CultureStrings.RemoteServerTimeout);
                            return false;
                        }
                        catch (Exception ex)
                        {
                            MPMessage.ShowErrorEx(
                                this.shellInterface.TopControl,
                                CultureStrings.NewDbError,
                                ex);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (AbortException)
                {
                    this.remoteServerController.Disconnect();
                }
            }
        }
    }
}
