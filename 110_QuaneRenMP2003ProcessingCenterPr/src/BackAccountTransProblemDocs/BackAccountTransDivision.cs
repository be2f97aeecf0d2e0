/*
 * Shows a journal of problem back-account transfer documents as a shell division and reloads it
 * from a RemoteServerController. GetControl creates the ProblemDivisionControl that the F5
 * handler, the connect and disconnect methods, EnterMode, LoadProblemRequests' error path and
 * Dispose all use, so it has to run before them. SetShellInterface has to run before
 * ShowRequestinfo and Dispose. The isConnected flag decides whether entering the division
 * refreshes the list.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using System.Collections.Generic;


namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.BackAccountTransProblemDocs
{
    internal class BackAccountTransDivision: Division
    {
        /// <summary>
        /// Null until GetControl runs, and set back to null by Dispose.
        /// </summary>
        private ProblemDivisionControl journalControl;
        private RemoteServerController remoteServerController;
        /// <summary>
        /// Changed only by SetConnectedState and SetDisconnectedState. It starts false, so
        /// EnterMode skips the refresh until a connection is reported.
        /// </summary>
        private bool isConnected;
        private IShellInterface shellInterface;

        public BackAccountTransDivision(RemoteServerController remoteServerController)
            : base(CultureStrings.BackAccountTransProblemDocsDivisionName, CultureStrings.BackAccountTransProblemDocsDivisionName,
                Images.ProblemRequestsDivision, true)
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
            // Dispose removes this handler. Calling this method twice subscribes the handler
            // twice.
            shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
        }

        void shellInterface_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.F5)
            {
                // Pressing F5 refreshes the list without checking isConnected.
                journalControl.RefreshEventsList(this, EventArgs.Empty);
            }
        }

        protected override Control GetControl()
        {
            journalControl = new ProblemDivisionControl(this);
            return journalControl;
        }

        public bool IsConnected
        {
            get { return isConnected;}
        }

     

        /// <summary>
        /// Any failure comes back as an empty list with both counts set to zero, after an error
        /// message is shown, so callers never see an exception from here. A timeout gets a fixed
        /// localized message. Other errors show their own text with the control's parent form as
        /// owner.
        /// </summary>
        public IEnumerable<ProblemBackAccountTransDoc> LoadProblemRequests(out int loadedRecordsCount, out int totalRecordCount)
        {
            try
            {
                return remoteServerController.LoadProblemBackAccountTransDocs(out loadedRecordsCount,
                                                                            out totalRecordCount);
            }
            catch(RemoteServerTimeoutException)
            {
                MPMessage.ShowError(CultureStrings.RemoteServerTimeout);
                loadedRecordsCount = 0;
                totalRecordCount = 0;
                return new List<ProblemBackAccountTransDoc>();
            }
            catch(Exception ex)
            {
                MPMessage.ShowErrorEx(journalControl.ParentForm, ex.Message, ex);
                loadedRecordsCount = 0;
                totalRecordCount = 0;
                return new List<ProblemBackAccountTransDoc>();
            }
        }

        public void ShowRequestinfo(BindingItem request)
        {
            if(request == null )
            {
                throw new ArgumentNullException("request");
            }
            ProblemRequestItemInfo info = new ProblemRequestItemInfo(request);
            shellInterface.ShowDialog(info);
        }

        public void SetConnectedState()
        {
            isConnected = true;
            // The control gets the new state before it reloads, so the refresh runs against the
            // connected layout.
            journalControl.SetState(isConnected);
            journalControl.RefreshEventsList(this, EventArgs.Empty);
        }

        public void SetDisconnectedState()
        {
            // Nothing is reloaded on disconnect, so the rows already shown stay in the control.
            isConnected = false;
            journalControl.SetState(isConnected);
        }

        public override bool EnterMode()
        {
            // Refreshes on every entry while connected. It always returns true, so entering is
            // never refused.
            if(isConnected)
            {
                journalControl.RefreshEventsList(this, EventArgs.Empty);
            }
            return true;
        }
        
        public override void Dispose()
        {
            // A new delegate instance still removes the handler added earlier, because delegates
            // compare equal by target and method.
            shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);

            shellInterface = null;
            remoteServerController = null;
            shellInterface = null;
            journalControl.Dispose();
            journalControl = null;
            remoteServerController = null;
        }
    }
}
