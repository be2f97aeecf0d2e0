/*
 * Shows the server's system event journal in a shell division. The JournalControl is created
 * lazily in GetControl, and events are fetched through the remote server controller with a
 * caller-supplied filter. Connection state comes in from outside through SetConnectedState and
 * SetDisconnectedState: connecting updates the control and reloads the list, disconnecting only
 * updates it. Pressing F5 in the shell reloads the list, and so does entering the mode while
 * connected. GetControl has to run before the state setters, the key handler or Dispose, because
 * they all use the control it creates.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.JournalDivisionUnits
{
    internal class JounalDivision : Division
    {
        /// <summary>
        /// Stays null until GetControl runs.
        /// </summary>
        private JournalControl journalControl;
        private RemoteServerController remoteServerController;
        private bool isConnected;
        private IShellInterface shellInterface;

        public JounalDivision(RemoteServerController remoteServerController)
            : base(CultureStrings.JournalDivisionName, CultureStrings.JournalDivisionName, Images.Journal16x16, true)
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
            // Dispose unsubscribes this handler, so Dispose needs SetShellInterface to have been
            // called first.
            this.shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
        }

        private void shellInterface_KeyDown(object sender, KeyEventArgs e)
        {
            // The shell raises this for every key press, but only F5 reloads the events.
            if (e.KeyCode == Keys.F5)
            {
                journalControl.RefreshEventsList(this, EventArgs.Empty);
            }
        }

        protected override Control GetControl()
        {
            journalControl = new JournalControl(this);

            return journalControl;
        }

        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }

        public ICollection<SystemEvent> LoadLogEvents(SystemEventFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            // Both catch branches show an error and return an empty list, so callers never see
            // remote failures. A null filter is checked before the try block and still throws.
            try
            {
                return remoteServerController.GetSystemLog(filter);
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(CultureStrings.RemoteServerTimeout);
                return new List<SystemEvent>();
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(this.journalControl.ParentForm, ex.Message, ex);
                return new List<SystemEvent>();
            }
        }

        public void SetConnectedState()
        {
            isConnected = true;
            journalControl.SetState(isConnected);
            journalControl.RefreshEventsList(this, EventArgs.Empty);
        }

        public void SetDisconnectedState()
        {
            isConnected = false;
            journalControl.SetState(isConnected);
        }

        /// <summary>
        /// Returns true whether or not it refreshes; the list is reloaded only while connected.
        /// </summary>
        public override bool EnterMode()
        {
            if (this.isConnected)
            {
                this.journalControl.RefreshEventsList(this, EventArgs.Empty);
            }

            return true;
        }

        public override void Dispose()
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in SetShellInterface.
            shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
            shellInterface = null;
            remoteServerController = null;
            this.shellInterface = null;
            journalControl.Dispose();
            journalControl = null;
            remoteServerController = null;
        }
    }
}
