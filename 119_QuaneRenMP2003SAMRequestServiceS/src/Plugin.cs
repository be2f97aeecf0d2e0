/*
 * Connects a host shell to one remote request service and exposes that connection as four toolbar
 * actions, three divisions and one event channel. A single RemoteServerController is shared by the
 * monitor, the settings and state-form controllers and every division, so assigning its
 * RemoteServer during connection reaches all of them. The host must call SetShellInterface before
 * connecting, because action handlers and state processing show messages through the shell. State
 * updates from the controller and from the polling monitor both flow into ProceedStateChanging,
 * which re-evaluates which actions are enabled and handles database errors. Disconnect and Dispose
 * detach and release these parts in reverse.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.JournalDivisionUnits;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemReqDivUn;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.SettingsManagment;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.StateForms;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ClientFormDivision;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin
{
    /// <summary>
    /// Plugin to service
    /// </summary>
    public class Plugin : QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.IServicePlugin, IDisposable
    {
        #region членны класса

        /// <summary>
        /// Интерфейс к хосту
        /// </summary>
        private QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.IShellInterface shellIterface;
        /// <summary>
        /// Монитор сервиса
        /// </summary>
        private QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating.ServiceMonitor serviceMonitor = null;
        /// <summary>
        /// Объект - контроллер взаимодействия с севрвисом
        /// </summary>
        private QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating.RemoteServerController remoteServerController;
        /// <summary>
        /// Контроллер настроек сервиса
        /// </summary>
        private QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.SettingsManagment.SettingsController settingsController;
        /// <summary>
        /// Контроллер для модального окна
        /// </summary>
        private QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.StateForms.StateFormsController stateFormsController;
        /// <summary>
        /// Флаг подключения к сервису
        /// </summary>
        private bool isConnected = false;
        /// <summary>
        /// Активные кнопки
        /// </summary>
        private List<ProcessingCenter.ServicePluginBase.ActionSupport.GUIAction> actions;
        /// <summary>
        /// Запустить
        /// </summary>
        private ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction startAction;
        /// <summary>
        /// Остановить
        /// </summary>
        private ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction stopAction;
        /// <summary>
        /// Runs ClearLog, which asks the server to clean its database; unlike start and settings it
        /// stays enabled whenever connected, whether or not the service is running.
        /// </summary>
        private ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction clearLogAction;
        /// <summary>
        /// Настройки
        /// </summary>
        private ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction settingsAction;
        /// <summary>
        /// Дивизионыы
        /// </summary>
        private List<ProcessingCenter.ServicePluginBase.DivisionSupport.Division> divisions;

        //Unit`в
        /// <summary>
        /// Журнал
        /// </summary>
        private JournalDivisionUnits.JounalDivision journalDivision;
        /// <summary>
        /// Проблемные заявки
        /// </summary>
        private ProblemRequestsDivision problemRequestsDivision;
        /// <summary>
        /// Заявки через форму на клиенте
        /// </summary>
        private ClientFormDivision.ClientFormRequestDivision clientFormRequestDivision;

        #endregion
        
        /// <summary>
        /// Конструктор
        /// </summary>
        public Plugin()
        {
            //Создаем действия
            startAction = new ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction
                (CultureStrings.StartActionName, Images.Start16x16, Images.Start32x32, Start);
            // Each action binds a caption and two icon sizes to a private method; the host invokes
            // that method when the user triggers the action.
            stopAction = new ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction
                (CultureStrings.StopActionName, Images.Stop16x16, Images.Stop32x32, Stop);

            clearLogAction = new ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction
                (CultureStrings.ClearLogActionName, Images.ClearLog16x16, Images.ClearLog32x32, ClearLog);
            settingsAction = new ProcessingCenter.ServicePluginBase.ActionSupport.DelegatedAction
                (CultureStrings.SettingsActionName, Images.Configuration16x16, Images.Configuration32x32, Settings);

            //Доступность блокируем
            startAction.Enabled = false;
            // All four actions start disabled and stay so until SetControlsAccess runs with
            // isConnected set to true.
            stopAction.Enabled = false;
            clearLogAction.Enabled = false;
            settingsAction.Enabled = false;
            //Дефолтные действия
            actions = new List<ProcessingCenter.ServicePluginBase.ActionSupport.GUIAction>
                (new ProcessingCenter.ServicePluginBase.ActionSupport.GUIAction[]{
                    startAction, stopAction, 
                    ProcessingCenter.ServicePluginBase.ActionSupport.GUIAction.Separator,
                    clearLogAction, ProcessingCenter.ServicePluginBase.ActionSupport.GUIAction.Separator, 
                    settingsAction });
            //Инициализируем объекты контрллеры
            remoteServerController = new RemoteServerController();
            // The monitor, the state-forms controller and the settings controller all receive the
            // same remoteServerController instance, so they always talk to whatever server is
            // currently assigned to it.
            serviceMonitor = new QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.
                ServerOperating.ServiceMonitor(1000, 1000, remoteServerController);
            stateFormsController = new QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.StateForms.
                StateFormsController(remoteServerController);
            settingsController = new QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.SettingsManagment.
                SettingsController(remoteServerController);
            //Дивизионы
            journalDivision = new JounalDivision(remoteServerController);
            problemRequestsDivision = new ProblemRequestsDivision(remoteServerController);
            clientFormRequestDivision = new ClientFormRequestDivision(remoteServerController);
            // The list order is the order GetDivisions hands to the host: journal, problem
            // requests, then client-form requests.
            divisions = new List<ProcessingCenter.ServicePluginBase.DivisionSupport.Division>
                (new ProcessingCenter.ServicePluginBase.DivisionSupport.Division[]{
                    journalDivision, 
                    problemRequestsDivision,
                    clientFormRequestDivision});

            // Both state sources are routed to ProceedStateChanging, while the database-cleaning
            // notification goes straight to the state-forms controller; Dispose removes these same
            // three handlers, which works because delegates built from the same target and method
            // compare equal.
            remoteServerController.OnStateChange += new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
            serviceMonitor.OnDbCleaningStarted += new EventHandler<ServerStateEventArgs>(stateFormsController.ShowDbCleaningForm);
            serviceMonitor.StateChanged += new EventHandler<ServerStateEventArgs>(serviceMonitor_StateChanged);
        }

        /// <summary>
        /// Установка интреейса хоста
        /// </summary>
        /// <param name="shellIterface"></param>
        public void SetShellInterface
            (QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.IShellInterface shellIterface)
        {
            // A null shell is rejected up front, because Start, Stop, ClearLog and
            // ProceedStateChanging all dereference shellIterface.TopControl.
            if (shellIterface == null)
                throw new ArgumentNullException("shellIterface");
            this.shellIterface = shellIterface;

            // Every controller and division receives the same shell reference so that all of them
            // show forms against the same host window.
            serviceMonitor.SetShellInterface(shellIterface);
            remoteServerController.SetShellInterface(shellIterface);
            settingsController.SetShellInterface(shellIterface);
            stateFormsController.SetShellInterface(shellIterface);
            
            journalDivision.SetShellInterface(shellIterface);
            problemRequestsDivision.SetShellInterface(shellIterface);
            clientFormRequestDivision.SetShellInterface(shellIterface);
        }
        /// <summary>
        /// Получить действия
        /// </summary>
        /// <returns>список действий</returns>
        public ProcessingCenter.ServicePluginBase.ActionSupport.ActionCollection GetActions()
        {
            // Builds a new collection from the actions list each time it is called: start, stop,
            // separator, clear log, separator, settings.
            return new QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport.ActionCollection(actions);
        }
        /// <summary>
        /// Получить Дивизионы
        /// </summary>
        /// <returns>список дивизионов</returns>
        public ProcessingCenter.ServicePluginBase.DivisionSupport.DivisionCollection GetDivisions()
        {
            // Builds a new collection from the three divisions in their construction order.
            return new QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport.DivisionCollection(divisions);
        }
        /// <summary>
        /// Получить каналы событий
        /// </summary>
        /// <returns>каналы событий</returns>
        public QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport.ServiceEventChannelCollection GetEventChannels()
        {
            // The plugin publishes exactly one event channel, the one owned by the service
            // monitor.
            return new QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport.
                ServiceEventChannelCollection(new QuaneRen.MP2003.ProcessingCenter.
                    ServicePluginBase.EventsSupport.ServiceEventChannel[]{serviceMonitor.ServiceEventsChannel});
        }
        /// <summary>
        /// Получить диапазоны статусов
        /// </summary>
        /// <returns>диапазоны статусов</returns>
        public QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport.ServiceStateChannelCollection GetStateShannels()
        {
            //Нет состояний
            return new QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport.
                ServiceStateChannelCollection(
                    new QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport.ServiceStateChannel[0]);
        }
        /// <summary>
        /// Получить тип системы
        /// </summary>
        public SystemType SystemType
        {
            // Matches the system type passed to the base constructor of
            // RequestServicePluginAttribute.
            get { return QuaneRen.MP2003.Globals.SystemType.SAMRequestService; }
        }
        /// <summary>
        /// Подключиться к удаленному сервису
        /// </summary>
        /// <param name="remoteService">удаленный сервис</param>
        /// <returns>прошло ли подключенение удаленно</returns>
        public bool ConnectToRemoteService(QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase.IRemoteServiceBase remoteService)
        {
            // This first block covers attaching the server and every start-up check; any failure
            // here returns false before isConnected is set or the monitor is launched.
            try
            {
                // If remoteService does not implement IRemoteServer, the cast throws
                // InvalidCastException, which falls to the general catch below and is logged as a
                // connection error.
                remoteServerController.RemoteServer = (IRemoteServer)remoteService;
                ServerState state = remoteServerController.GetState();
                
                //Ошибка соединения с БД
                if(state.WasDbError)
                {
                    // Only a Yes answer continues; No or Cancel ends the connection attempt with
                    // false.
                    if(MPMessage.YesNoCancelQuestion
                        (string.Format(CultureStrings.ServerDbConnectionError, '\n')+state.DbErrorString)!=
                        DialogResult.Yes)
                        return false;

                    //Устанавливаем параметры БД
                    DBParam param = remoteServerController.GetDbParameter();
                    // The container carries only the server's current database parameters into the
                    // settings dialog; a false result from SetDbParameters abandons the
                    // connection.
                    SAMRequestService.Settings.SettingsContainer settings = new QuaneRen.MP2003.SAMRequestService.Settings.SettingsContainer();
                    settings.DbParam = param;
                    if (!settingsController.SetDbParameters(settings, out settings))
                        return false;
                }
                //Ожижадение таймаута при запуске
                if (state.IsWaitingForDbConnectionTimeout)
                    stateFormsController.ShowDbTimeoutForm(this, new ServerStateEventArgs(state));
                //БД обновляется
                state = remoteServerController.GetState();
                // The state is read again so that the updating check reflects the server after the
                // timeout form has returned.
                if (state.IsDbUpdating)
                    stateFormsController.ShowDbUpdatingForm(this, new ServerStateEventArgs(state));
            
                // The flag is set before the divisions and monitor are switched on, so the state
                // event raised below enables the actions.
                isConnected = true;
                
                journalDivision.SetConnectedState();
                problemRequestsDivision.SetConnectedState();
                clientFormRequestDivision.SetConnectedState();

                // Polling starts only after every start-up check has passed.
                serviceMonitor.Launch();
            }
            catch(AbortException)
            { return false; }
            catch (RemoteServerTimeoutException)
            { return false; }
            catch (Exception ex)
            {
                // AbortException and RemoteServerTimeoutException return false silently; any other
                // failure is logged as a RemoteServerException wrapping the original before false
                // is returned.
                QuaneRen.Globals.Log.Write(
                    new RemoteServerException
                        (string.Format(CultureStrings.RemoteServerConnectionError), ex), 
                            QuaneRen.Globals.Log.MessageType.Error, this);
                return false;
            }
            try
            {
                // Raising the state event sends the current state through ProceedStateChanging,
                // which enables the actions that match it.
                remoteServerController.RaiseChangeStateEvent();
                QuaneRen.Globals.Log.Write(string.Format(CultureStrings.RemoteServerConnectionSucceed), QuaneRen.Globals.Log.MessageType.Message, this);
            }
            catch (RemoteServerTimeoutException)
            { return false; }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(new RemoteServerException(string.Format(CultureStrings.RemoteServerConnectionError), ex), 
                    QuaneRen.Globals.Log.MessageType.Error, this);
                return false;
            }
            // Reaching this line means both blocks succeeded, so isConnected is true.
            return isConnected;
        }
        /// <summary>
        /// Отключиться от удаленного сервиса
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Stopping the monitor first halts the polled state updates before the divisions
                // are switched off and the server reference is dropped.
                serviceMonitor.StopMonitor();
                isConnected = false;
                
                journalDivision.SetDisconnectedState();
                problemRequestsDivision.SetDisconnectedState();
                clientFormRequestDivision.SetDisconnectedState();

                // With isConnected now false, SetControlsAccess disables every action and closes
                // modal forms whatever the default ServerState holds.
                remoteServerController.RemoteServer = null;
                //Доступность отключаем
                SetControlsAccess(new ServerState());
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so the host still sees the failure.
                QuaneRen.Globals.Log.Write(ex, this);
                throw;
            }
        }
        /// <summary>
        /// Запустить
        /// </summary>
        private void Start()
        {
            // A timeout shows a fixed message; any other exception shows its own message, both
            // against the host's top window.
            try
            {
                remoteServerController.Start();
            }
            catch (RemoteServerTimeoutException)
            { QuaneRen.Globals.Forms.MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout); }
            catch (Exception ex)
            { QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex); }
        }
        /// <summary>
        /// Остановить
        /// </summary>
        private void Stop()
        {
            try
            {                
                // Errors are reported with the same two-level handling as Start.
                remoteServerController.Stop();
            }
            catch (RemoteServerTimeoutException)
            { QuaneRen.Globals.Forms.MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout); }
            catch (Exception ex)
            { QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex); }
        }
        /// <summary>
        /// Очистка лога
        /// </summary>
        private void ClearLog()
        {
            try
            {
                // The clear-log action maps to a database clean-up on the server.
                remoteServerController.CleanDb();
            }
            catch (RemoteServerTimeoutException)
            { QuaneRen.Globals.Forms.MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout); }
            catch (Exception ex)
            { QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex); }
        }
        /// <summary>
        /// Настройки
        /// </summary>
        private void Settings()
        {
            // No exception handling here, unlike Start, Stop and ClearLog.
            settingsController.SetSettings();
        }
        /// <summary>
        /// Обработка события с монитора
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргумент</param>
        private void serviceMonitor_StateChanged(object sender, ServerStateEventArgs e)
        {
            // Monitor updates and controller updates go through the same handler.
            ProceedStateChanging(e.ServerState);
        }
        /// <summary>
        /// Обработка события с удаленного контроллера
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="e">аргумент</param>
        private void remoteServerController_OnStateChange(object sender, ServerStateEventArgs e)
        {
            ProceedStateChanging(e.ServerState);
        }
        /// <summary>
        /// Обработка смены состояния
        /// </summary>
        /// <param name="state">состояние</param>
        private void ProceedStateChanging(ServerState state)
        {
            // Action availability is refreshed before the database-error prompt, so the toolbar
            // reflects the new state while the question is open.
            try
            {
                //Доступность
                SetControlsAccess(state);
                
                //Ошибка коннекта
                if (state.WasDbError)
                {
                    if (MPMessage.YesNoCancelQuestion
                        (string.Format(CultureStrings.ServerDbConnectionError, '\n') + state.DbErrorString) !=
                        DialogResult.Yes)
                    {
                        // Refusing to fix the database settings asks the host to drop the
                        // connection, and the rest of this handler is skipped.
                        shellIterface.DisconnectFromService();
                        return;
                    }

                    //Устанавливаем параметры БД
                    DBParam param = remoteServerController.GetDbParameter();
                    SAMRequestService.Settings.SettingsContainer settings = new QuaneRen.MP2003.SAMRequestService.Settings.SettingsContainer();
                    settings.DbParam = param;
                    // A false result from the settings dialog also asks the host to disconnect.
                    if (!settingsController.SetDbParameters(settings, out settings))
                        shellIterface.DisconnectFromService();
                }
            }
            catch (RemoteServerTimeoutException)
            { QuaneRen.Globals.Forms.MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout); }
            catch (Exception ex)
            { QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex); }
        }
        /// <summary>
        /// Установить доступность действий в соотв. с состоянием
        /// </summary>
        /// <param name="state">состояние</param>
        private void SetControlsAccess(ServerState state)
        {
            // For example, connected and running enables stop and clear log; connected and stopped
            // enables start, clear log and settings; not connected disables all four and closes
            // the host's modal forms.
            bool isRunning = state.IsRunning;

            startAction.Enabled = isConnected && !isRunning;
            stopAction.Enabled = isConnected && isRunning;

            clearLogAction.Enabled = isConnected;
            settingsAction.Enabled = isConnected && !isRunning;
            if (!isConnected)
                shellIterface.CloseAllModalForms();
        }
        
        #region IDisposable Members
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Detaches the handlers attached in the constructor before disposing and clearing the
            // monitor and the controller, then disposes the three divisions.
            remoteServerController.OnStateChange -= new EventHandler<QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating.ServerStateEventArgs>(remoteServerController_OnStateChange);
            remoteServerController.Dispose();
            remoteServerController = null;
            serviceMonitor.OnDbCleaningStarted -= new EventHandler<ServerStateEventArgs>(stateFormsController.ShowDbCleaningForm);
            serviceMonitor.StateChanged -= new EventHandler<ServerStateEventArgs>(serviceMonitor_StateChanged);
            serviceMonitor.Dispose();
            serviceMonitor = null;
            journalDivision.Dispose();
            problemRequestsDivision.Dispose();
            clientFormRequestDivision.Dispose();
        }

        #endregion
    }
}
