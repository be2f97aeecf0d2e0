/*
 * Shows a remote server's system journal as a shell division. The constructor stores the server
 * controller, GetControl builds the JournalControl, SetShellInterface wires the F5 key, and
 * SetConnectedState or SetDisconnectedState switch the control between modes. LoadLogEvents is the
 * data path: it asks the controller for events matching a filter and turns failures into an error
 * message plus an empty list. GetControl must run before the state setters, F5, a connected
 * EnterMode or Dispose, and SetShellInterface before Dispose or a failed load, since those paths
 * use the fields those calls set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;

using QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract;

using Forms = QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.JournalDivisionUnits
{
    internal class JounalDivision : Division
    {
        /// <summary>
        /// Stays null until GetControl runs; every member that touches it relies on that call
        /// having happened first.
        /// </summary>
        private JournalControl journalControl;

        /// <summary>Интерфейс для работы с удалённым сервером.</summary>
        /// <remarks>Не может быть <see langword="null"/>, т.к. проверка осуществляется в конструкторе.</remarks>
        private RemoteServerController remoteServerController;
        /// <summary>
        /// Starts false and changes only through SetConnectedState and SetDisconnectedState.
        /// </summary>
        private bool isConnected;

        private IShellInterface shellInterface;

        /// <summary>Инициализирует новый экземпляр <see cref="JounalDivision"/> для работы с указанным удалённым сервером.</summary>
        /// <param name="remoteServerController">Интерфейс для работы с удалённым сервером. Не может быть <see langword="null"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="remoteServerController"/> равен <see langword="null"/>.</exception>
        public JounalDivision(RemoteServerController remoteServerController)
            : base(CultureStrings.JournalDivisionName, CultureStrings.JournalDivisionName, Images.Journal16x16, true)
        {
            if (remoteServerController == null)
            {
                throw new ArgumentNullException("remoteServerController");
            }

            this.remoteServerController = remoteServerController;
        }

        /// <summary>Устанавливает интерфейс взаимодействия с оболочкой.</summary>
        /// <param name="shellInterface">Интерфейс взаимодействия с оболочкой. Не может быть <see langword="null"/>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="shellInterface"/> равен <see langword="null"/>.</exception>
        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
            // Each call adds one more subscription, so calling this twice makes F5 refresh twice;
            // Dispose removes one.
            shellInterface.KeyDown += shellInterface_KeyDown;
        }

        private void shellInterface_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 runs the same refresh that SetConnectedState and EnterMode trigger.
            if (e.KeyCode == Keys.F5)
            {
                journalControl.RefreshEventsList(this, EventArgs.Empty);
            }
        }

        protected override Control GetControl()
        {
            // Every call builds a new control and replaces the stored reference.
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

        /// <summary>Загружает события журнала с удалённого сервера по заданному фильтру.</summary>
        /// <param name="filter">Отображаемый фильтр</param>
        /// <exception cref="ArgumentNullException"><paramref name="filter"/> равно <see langword="null"/>.</exception>
        /// <remarks>Выводит сообщения об ошибках.</remarks>
        public IEnumerable<SystemEvent> LoadLogEvents(SystemEventFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            try
            {
                return this.remoteServerController.GetSysLogEvents(filter);
            }
            catch (RemoteServerTimeoutException)
            {
                // A timeout gets its own localized message instead of the raw exception text.
                Forms.MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                // An empty list lets the caller show no events instead of handling the exception.
                return new List<SystemEvent>();
            }
            catch (Exception error)
            {
                Forms.MPMessage.ShowErrorEx(this.shellInterface.TopControl, error.Message, error);
                return new List<SystemEvent>();
            }
        }

        public void SetConnectedState()
        {
            isConnected = true;
            journalControl.SetState(isConnected);
            // Going online reloads the list at once, so the control never shows stale events after
            // reconnecting.
            journalControl.RefreshEventsList(this, EventArgs.Empty);
        }

        public void SetDisconnectedState()
        {
            isConnected = false;
            journalControl.SetState(isConnected);
        }

        public override bool EnterMode()
        {
            // When offline, entering the mode skips the remote call; the method returns true
            // either way.
            if (isConnected)
            {
                journalControl.RefreshEventsList(this, EventArgs.Empty);
            }
            return true;
        }

        public override void Dispose()
        {
            // Unsubscribes before clearing the reference, so the shell no longer calls back into
            // this disposed instance.
            shellInterface.KeyDown -= shellInterface_KeyDown;
            shellInterface = null;

            remoteServerController = null;
            shellInterface = null;

            journalControl.Dispose();
            journalControl = null;
            remoteServerController = null;
        }
    }
}
