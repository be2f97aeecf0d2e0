/*
 * A shell workspace section that lists clients synchronized with the processing server and keeps a
 * refresh timer on its control in step with visibility, connection state and a monitor flag. The
 * Visible setter, StartMonitor and StopMonitor start and stop the timer, and the connection and
 * monitor flags decide whether showing the section restarts it. GetProcessingSyncClients queries
 * the remote controller and turns failures into an error box plus an empty list. GetControl must
 * run before the timer members or Dispose, and SetShellInterface before a failed fetch or Dispose,
 * since these dereference the control and the shell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SynchronizationClientsDivisionUnits
{
    class SynchronizationClientsDivision : Division
    {
        /// <summary>
        /// Built in GetControl; Visible, StartMonitor, StopMonitor and Dispose call it directly, so
        /// they throw NullReferenceException if GetControl has not run yet.
        /// </summary>
        private SynchronizationClientsControl synchronizationClientsControl;
        private RemoteServerController remoteServerController;
        /// <summary>
        /// Changed only by SetConnectedState and SetDisconnectedState; changing it neither starts
        /// nor stops the timer, it is read only when the section is shown.
        /// </summary>
        private bool isConnected;
        private bool isMonitorLaunched;

        private IShellInterface shellInterface;

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SynchronizationClientsDivision(RemoteServerController remoteServerController)
            : base(CultureStrings.SynchronizationClientsDivisionName,
                CultureStrings.SynchronizationClientsDivisionName,
                Images.Clients16x16,
                true)
        {
            if (remoteServerController == null)
            {
                throw new ArgumentNullException("remoteServerController");
            }

            this.remoteServerController = remoteServerController;
        }

        #endregion

        /// <summary>
        /// Задать интерфейс оболочки.
        /// </summary>
        public void SetShellInterface(IShellInterface shellInterface)
        {
            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
            // Dispose removes this subscription with an equal delegate for the same handler.
            shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
        }

        void shellInterface_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Создание контрола пространства.
        /// </summary>
        protected override Control GetControl()
        {
            // Контрол подразделения центра обработки информации
            synchronizationClientsControl = new SynchronizationClientsControl(this);
            return synchronizationClientsControl;
        }

        /// <summary>
        /// Признак подключенности.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }

        public override bool EnterMode()
        {
            return true;
        }

        /// <summary>
        /// Видимость подразделения.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Hiding stops the timer unconditionally; showing restarts it only when both flags
                // are set, e.g. StartMonitor while hidden, then Visible = true with isConnected
                // true starts the timer.
                if (value == false)
                {
                    synchronizationClientsControl.StopTimer();
                }
                else
                {
                    if (isConnected && isMonitorLaunched)
                    {
                        synchronizationClientsControl.StartTimer();
                    }
                }
                // The base value is updated after the timer handling, so the getter still reports
                // the old visibility while the timer is switched.
                base.Visible = value;
            }
        }

        /// <summary>
        /// Задать признак подключенности к серверу обработки информации.
        /// </summary>
        public void SetConnectedState()
        {
            isConnected = true;
        }

        /// <summary>
        /// Обнулить признак подключенности к серверу обработки информации.
        /// </summary>
        public void SetDisconnectedState()
        {
            isConnected = false;
        }

        /// <summary>
        /// Запустить монитор.
        /// </summary>
        public void StartMonitor()
        {
            // Set on a hidden section too, so that showing it later starts the timer.
            isMonitorLaunched = true;
            // Unlike the Visible setter, this path does not check isConnected.
            if (Visible)
            {
                synchronizationClientsControl.StartTimer();
            }
        }

        /// <summary>
        /// Остановить монитор.
        /// </summary>
        public void StopMonitor()
        {
            synchronizationClientsControl.StopTimer();
            // Cleared so that showing the section later does not restart the timer.
            isMonitorLaunched = false;
        }

        /// <summary>
        /// Получить информацию о клиентах, подключенных к серверу обработки информации.
        /// </summary>
        public IEnumerable<ProcessingSyncInfo> GetProcessingSyncClients()
        {
            try
            {
                return remoteServerController.GetProcessingSyncClients();
            }
            catch (RemoteServerTimeoutException)
            {
                // Нет подключения
                MPMessage.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
                // A new empty list is returned on either failure, so callers can enumerate the
                // result without a null check.
                return new List<ProcessingSyncInfo>();
            }
            catch (Exception exception)
            {
                // Обобщеная ошибка
                MPMessage.ShowErrorEx(shellInterface.TopControl, CultureStrings.RemoteServerError, exception);
                // Non-timeout errors pass the exception to the message box so its details are
                // shown.
                return new List<ProcessingSyncInfo>();
            }
        }

        /// <summary>
        /// Диспоузинг.
        /// </summary>
        public override void Dispose()
        {
            // Освобождение ссылок
            remoteServerController = null;

            // A new delegate for the same instance method compares equal, so this detaches the
            // handler added in SetShellInterface.
            shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
            shellInterface = null;


            // Runs before the control is disposed because StopMonitor calls StopTimer on that
            // control.
            StopMonitor();
            synchronizationClientsControl.Dispose();
            synchronizationClientsControl = null;
        }

    }
}
