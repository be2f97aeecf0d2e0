/*
 * Shows problem SAM requests fetched from the remote server in a ProblemDivisionControl and opens
 * a detail dialog for a chosen request. GetControl builds the control and passes it this division.
 * The list is reloaded on connecting, on entering the division while connected, and on F5 from the
 * shell. LoadProblemRequests calls RemoteServerController.GetProblemRequests and turns any failure
 * into a shown error and an empty list. SetShellInterface must come before ShowRequestinfo and
 * Dispose, because both use the shell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemReqDivUn
{
    /// <summary>
    /// Дивизион с проблемными специальными автоматизированными заявками.
    /// </summary>
    internal class ProblemRequestsDivision : Division
    {
        #region fields
        /// <summary>
        /// Created only in GetControl. The state setters, the F5 handler, EnterMode, Dispose and
        /// the general error path of LoadProblemRequests all use it, so GetControl must run first.
        /// </summary>
        private ProblemDivisionControl problemDivisionControl = null;
        private RemoteServerController remoteServerController = null;
        /// <summary>
        /// Changed only by SetConnectedState and SetDisconnectedState, and read by EnterMode and
        /// IsConnected.
        /// </summary>
        private bool isConnected = false;
        private IShellInterface shellInterface = null;
        #endregion

        #region ctor
        public ProblemRequestsDivision(RemoteServerController remoteServerController)
            : base(CultureStrings.ProblemRequestsDivisionName,
            CultureStrings.ProblemRequestsDivisionName,
            Images.ProblemRequestsDivision, true)
        {
            if (remoteServerController == null)
            {
                throw new ArgumentNullException("remoteServerController");
            }

            this.remoteServerController = remoteServerController;
        }

        #endregion

        #region public members
        /// <summary>
        /// Задает интерфейс контейнера.
        /// </summary>
        /// <param name="shellInterface">Интерфейс контейнера.</param>
        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
            shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
        }

        private void shellInterface_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 reloads regardless of isConnected, unlike EnterMode, which checks it.
            if (e.KeyCode == Keys.F5)
            {
                this.problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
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

        /// <summary>
        /// Загружает заявки.
        /// </summary>
        public IEnumerable<SAMProblemRequest> LoadProblemRequests()
        {
            try
            {
                // The request takes no arguments, and on success the server's result is returned
                // as is.
                return remoteServerController.GetProblemRequests();
            }
            catch (RemoteServerTimeoutException)
            {
                // A timeout shows a fixed localized message, while any other exception shows its
                // own message over the control's parent form. In both cases an empty list replaces
                // the result, so the caller never sees the exception.
                QuaneRen.Globals.Forms.MPMessage.ShowError(CultureStrings.RemoteServerTimeout);
                return new List<SAMProblemRequest>();
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(problemDivisionControl.ParentForm,
                ex.Message, ex);
                return new List<SAMProblemRequest>();
            }
        }

        /// <summary>
        /// Показать информацию о заявке.
        /// </summary>
        /// <param name="request">Заявка.</param>
        public void ShowRequestinfo(SAMProblemRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The dialog gets the request exactly as passed and the shell displays it, so
            // SetShellInterface must have been called before this.
            var dialog = new ProblemRequestItemInfo(request);
            shellInterface.ShowDialog(dialog);
        }

        /// <summary>
        /// Задает состояние дивизиона, при котором серверная часть доступна.
        /// </summary>
        public void SetConnectedState()
        {
            isConnected = true;
            // The control receives the new state before the reload starts.
            problemDivisionControl.SetState(isConnected);
            problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
        }

        /// <summary>
        /// Задает состояния дивизиона, при котором серверная часть недоступна.
        /// </summary>
        public void SetDisconnectedState()
        {
            isConnected = false;
            // Disconnecting makes no server call; only the control's state changes.
            problemDivisionControl.SetState(isConnected);
        }

        public override bool EnterMode()
        {
            if (isConnected)
            {
                // Entering the division while disconnected skips the server call.
                problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
            }
            return true;
        }

        public override void Dispose()
        {
            // An equal new delegate for the same instance and method removes the handler added in
            // SetShellInterface.
            shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
            shellInterface = null;

            remoteServerController = null;
            shellInterface = null;
            // The division disposes the control because GetControl created it.
            problemDivisionControl.Dispose();
            problemDivisionControl = null;
            remoteServerController = null;
        }

        #endregion
    }
}
