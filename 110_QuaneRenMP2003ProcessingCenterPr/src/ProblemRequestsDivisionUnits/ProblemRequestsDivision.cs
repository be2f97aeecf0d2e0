/*
 * Lists problem requests held on the remote server and opens a detail dialog for a chosen request.
 * The ProblemDivisionControl is created lazily in GetControl and calls back into
 * LoadProblemRequests and ShowRequestinfo. Connection state is pushed in through SetConnectedState
 * and SetDisconnectedState: connecting updates the control and reloads the list, disconnecting
 * only updates it. F5 in the shell reloads the list, and entering the mode does too while
 * connected. GetControl must run before the state setters, the key handler or Dispose, and
 * SetShellInterface must run before ShowRequestinfo or Dispose.
 */
using System;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ProblemRequestsDivisionUnits
{
    internal class ProblemRequestsDivision : Division
    {
        /// <summary>
        /// Stays null until GetControl runs; the state setters, the F5 handler and Dispose all
        /// dereference it.
        /// </summary>
        private ProblemDivisionControl problemDivisionControl;
        private RemoteServerController remoteServerController;
        private bool isConnected;
        private IShellInterface shellInterface;

        public ProblemRequestsDivision(RemoteServerController remoteServerController)
            : base(CultureStrings.ProblemRequestsDivisionName, CultureStrings.ProblemRequestsDivisionName, Images.ProblemRequestsDivision, true)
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
            // Removed again in Dispose, which dereferences shellInterface without a check.
            this.shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
        }

        private void shellInterface_KeyDown(object sender, KeyEventArgs e)
        {
            // Every shell key press arrives here; only F5 triggers a reload.
            if (e.KeyCode == Keys.F5)
            {
                problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
            }
        }

        protected override Control GetControl()
        {
            problemDivisionControl = new ProblemDivisionControl(this);

            return problemDivisionControl;
        }

        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }

        public IEnumerable<ProblemRequest> LoadProblemRequests()
        {
            // No filter is applied here; the controller decides which requests to return.
            try
            {
                return remoteServerController.GetProblemRequests();
            }
            catch (RemoteServerTimeoutException)
            {
                // On a timeout, shows the localized timeout message instead of the exception text.
                // The empty list lets the control show nothing rather than fail.
                MPMessage.ShowError(CultureStrings.RemoteServerTimeout);
                return new List<ProblemRequest>();
            }
            catch (Exception ex)
            {
                // Other failures use the control's parent form as the owner of the error box, so
                // this path needs GetControl to have run.
                MPMessage.ShowErrorEx(this.problemDivisionControl.ParentForm, ex.Message, ex);
                return new List<ProblemRequest>();
            }
        }

        public void ShowRequestinfo(ProblemRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The dialog is shown through the shell rather than directly, so this needs
            // SetShellInterface to have been called.
            ProblemRequestItemInfo form = new ProblemRequestItemInfo(request);
            shellInterface.ShowDialog(form);
        }

        public void SetConnectedState()
        {
            isConnected = true;
            this.problemDivisionControl.SetState(isConnected);
            this.problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
        }

        public void SetDisconnectedState()
        {
            isConnected = false;
            this.problemDivisionControl.SetState(isConnected);
        }

        public override bool EnterMode()
        {
            if (this.isConnected)
            {
                this.problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
            }

            return true;
        }

        public override void Dispose()
        {
            // A new delegate for the same target and method compares equal, so this unsubscribes
            // the handler from SetShellInterface.
            shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
            shellInterface = null;
            remoteServerController = null;
            this.shellInterface = null;
            problemDivisionControl.Dispose();
            problemDivisionControl = null;
            remoteServerController = null;
        }
    }
}
