/*
 * Shows the remote server's system log for the journal division. GetControl builds the
 * JournalControl and hands it this division. The list is reloaded when the server becomes
 * reachable, when the division is entered while connected, and when F5 reaches the shell.
 * LoadLogEvents passes a filter to RemoteServerController.GetSystemLog and turns any failure into
 * a shown error plus an empty list. Dispose uses both the shell and the control, so
 * SetShellInterface and GetControl must have run before it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.JournalDivisionUnits
{
    /// <summary>
    /// Дивизион с журналом запросов.
    /// </summary>
    internal class JounalDivision : Division
    {
        #region fields
        /// <summary>
        /// Assigned only in GetControl. The state setters, the F5 handler, EnterMode, Dispose and
        /// the general error path of LoadLogEvents all use it, so GetControl must run first.
        /// </summary>
        private JournalControl journalControl = null;
        private RemoteServerController remoteServerController = null;
        /// <summary>
        /// Changed only by SetConnectedState and SetDisconnectedState, and read by EnterMode and
        /// IsConnected.
        /// </summary>
        private bool isConnected = false;
        private IShellInterface shellInterface = null;
        #endregion

        #region ctor
        public JounalDivision(RemoteServerController remoteServerController)
            : base(CultureStrings.JournalDivisionName,
            CultureStrings.JournalDivisionName,
            Images.Journal16x16, true)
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

        void shellInterface_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 reloads whether or not the division is connected, unlike EnterMode, which checks
            // isConnected first.
            if (e.KeyCode == Keys.F5)
            {
                this.journalControl.RefreshEventsList(this, EventArgs.Empty);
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

        /// <summary>
        /// Задает состояние дивизиона, при котором серверная часть доступна.
        /// </summary>
        public void SetConnectedState()
        {
            isConnected = true;
            // The control receives the new state first, and only then is the list reloaded.
            journalControl.SetState(isConnected);
            journalControl.RefreshEventsList(this, EventArgs.Empty);
        }

        /// <summary>
        /// Задает состояния дивизиона, при котором серверная часть недоступна.
        /// </summary>
        public void SetDisconnectedState()
        {
            isConnected = false;
            journalControl.SetState(isConnected);
        }

        /// <summary>
        /// Загружает события журнала.
        /// </summary>
        /// <param name="filter">Фильтр событий.</param>
        public ICollection<SystemEvent> LoadLogEvents(SystemEventFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            try
            {
                // The filter is forwarded unchanged, and a null filter is rejected above before
                // any server call.
                return remoteServerController.GetSystemLog(filter);
            }
            catch (RemoteServerTimeoutException)
            {
                // A timeout shows a fixed localized message with no parent form, while any other
                // exception shows its own message over the control's parent form. Both paths
                // return an empty list, so the caller gets a collection instead of an exception.
                QuaneRen.Globals.Forms.MPMessage.ShowError(CultureStrings.RemoteServerTimeout);
                return new List<SystemEvent>();
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(journalControl.ParentForm,
                ex.Message, ex);
                return new List<SystemEvent>();
            }
        }

        public override bool EnterMode()
        {
            // When disconnected, entering the division makes no server call from here.
            if (isConnected)
            {
                journalControl.RefreshEventsList(this, EventArgs.Empty);
            }
            return true;
        }

        public override void Dispose()
        {
            // A new delegate for the same instance and method compares equal to the one added in
            // SetShellInterface, so this removes that subscription.
            shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
            shellInterface = null;

            remoteServerController = null;
            shellInterface = null;
            // The division disposes the control because GetControl created it.
            journalControl.Dispose();
            journalControl = null;
            remoteServerController = null;
        }

        #endregion
    }
}
