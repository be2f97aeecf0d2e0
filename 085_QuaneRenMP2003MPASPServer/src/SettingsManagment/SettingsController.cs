/*
 * Loads settings from a remote server, lets the user edit them in a modal settings form shown
 * through a shell interface, and saves them back only if the dialog was confirmed and the settings
 * differ from a snapshot. SetShellInterface must be called before EditSettings, since every path
 * there, including error reporting, uses the shell interface. Load and save failures are shown as
 * error messages rather than thrown.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.MPASPServer.ServerInteract;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.MPASPServer.SettingsManagment {
    sealed internal class SettingsController {
        private IShellInterface shellInterface;
        private RemoteServerController remoteController;
        private SettingsForm form;

        public SettingsController(RemoteServerController remoteController) {
            if (remoteController == null) {
                throw new ArgumentNullException("remoteController");
            }
            this.remoteController = remoteController;
        }

        public void SetShellInterface(IShellInterface shellInterface) {
            if (shellInterface == null) {
                throw new ArgumentNullException("shellInterface");
            }
            this.shellInterface = shellInterface;
        }

        /// <summary>
        /// Returns true only when changed settings were saved; a cancelled dialog, unchanged
        /// settings, or any load or save failure gives false.
        /// </summary>
        public bool EditSettings() {
            Settings settings = null;
            try {
                settings = this.remoteController.LoadSettings();
            } catch (RemoteServerTimeoutException) {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            } catch (Exception ex) {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, CultureStrings.RemoteServerUnknownError, ex);
                return false;
            }

            // The snapshot is taken before the form gets the settings object, so the Equals check
            // after the dialog can tell whether anything was edited.
            Settings oldSettings = (Settings)settings.Clone();
            using (form = new SettingsForm(settings, shellInterface)) {
                DialogResult dr = shellInterface.ShowDialog(form);
                if (dr != DialogResult.OK) { return false; }
                // Unchanged settings skip the remote save.
                if (oldSettings.Equals(settings)) { return false; }
            }
            // Saving happens only after the form has been disposed.
            try {
                this.remoteController.SaveSettings(settings);
                return true;
            } catch (RemoteServerTimeoutException) {
                MPMessage.ShowError(this.shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                return false;
            } catch (Exception ex) {
                MPMessage.ShowErrorEx(this.shellInterface.TopControl, CultureStrings.RemoteServerUnknownError, ex);
                return false;
            }
        }
    }
}
