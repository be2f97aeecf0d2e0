/*
 * Handles server events by showing modal dialogs for database cleaning, updating and connection
 * timeouts, and disposes each form when it closes. If the cleaning dialog closes without OK, the
 * server is asked to stop cleaning, and any failure is shown in a message box. If the updating or
 * timeout dialog closes without OK, AbortException is thrown to whoever raised the event.
 * SetShellInterface must be called before any handler runs.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.MP2003.ProcessingCenter.RemoteAccess;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.StateForms
{
    class StateFormsController
    {
        private RemoteServerController remoteServerController;

        private IShellInterface shellInterface;

        public StateFormsController(RemoteServerController remoteServerController)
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

        public void ShowDbCleaningForm(object sender, ServiceMonitorEventArgs e)
        {
            // The progress bar is set from the server's last reported state: Maximum is its step
            // count, Step its current step, and Value starts at 0.
            DbCleaningInfo cleaningInfo = ((BaseServiceState)e.ServerState).DbCleaningInfo;
            using (DbCleaningForm form = new DbCleaningForm(this.remoteServerController))
            {
                form.ProgressBar.Maximum = cleaningInfo.StepsCount;
                form.ProgressBar.Step = cleaningInfo.CurrentStep;
                form.ProgressBar.Value = 0;
                form.InfoValueLabel.Text = cleaningInfo.LastMessage;
                // Any result other than OK, including Cancel from closing the window, counts as
                // the user ending the cleaning.
                if (shellInterface.ShowDialog(form) != DialogResult.OK)
                {
                    try
                    {
                        this.remoteServerController.StopDbCleaning();
                    }
                    catch (RemoteServerTimeoutException)
                    {
                        MPMessage.ShowError(
                            shellInterface.TopControl,
                            CultureStrings.RemoteServerTimeout);
                    }
                    catch (Exception ex)
                    {
                        MPMessage.ShowErrorEx(
                            shellInterface.TopControl,
                            ex.Message,
                            ex);
                    }
                }
            }
        }

        public void ShowDbUpdatingForm(object sender, ServerStateEventArgs e)
        {
            using (DbUpdatingForm form = new DbUpdatingForm(this.remoteServerController))
            {
                if (shellInterface.ShowDialog(form) != DialogResult.OK)
                {
                    // This ends the operation that raised the event; SetDbParameters in the
                    // settings controller is one place that catches this exception type and
                    // disconnects.
                    throw new AbortException();
                }
            }
        }

        public void ShowDbTimeoutForm(object sender, ServerStateEventArgs e)
        {
            using (DbConnectionTimeoutForm form = new DbConnectionTimeoutForm(this.remoteServerController))
            {
                if (shellInterface.ShowDialog(form) != DialogResult.OK)
                {
                    // The rule matches the updating dialog: any result but OK aborts by throwing.
                    throw new AbortException();
                }
            }
        }
    }
}
