/*
 * The Plugin class connects a processing-server management console to a remote server through one
 * RemoteServerController that it shares with a service monitor, a state-forms controller, a
 * settings controller and five divisions. It hands the shell GUI actions, divisions and event and
 * state channels. The constructor builds every component with all actions disabled, and
 * SetShellInterface then passes the shell to each of them. ConnectToRemoteService attaches the
 * server and settles any database error through a settings dialog. It then marks the plugin
 * connected and switches the divisions, and only after that launches the monitor. Server and
 * monitor state changes both go through ProceedStateChangin, which sets action access. Disconnect
 * and Dispose undo this setup in turn.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.BackAccountTransProblemDocs;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.JournalDivisionUnits;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ProblemRequestsDivisionUnits;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.ServerOperating;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SettingsManagment;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.StateForms;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SynchronizationClientsDivisionUnits;
using QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SystemEventsDivisionUnits;
using QuaneRen.MP2003.ProcessingCenter.RemoteAccess;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin
{
    /// <summary>
    /// Плагин работы со службами обработки.
    /// </summary>
    public class Plugin : IServicePlugin, IDisposable
    {
        #region Поля
        #region Инерфейсы и контроллэры
        /// <summary>
        /// Интефейс работы с оболочкой.
        /// </summary>
        private IShellInterface shellIterface;

        /// <summary>
        /// Монитор служб.
        /// </summary>
        private ServiceMonitor serviceMonitor;

        /// <summary>
        /// Контроллер работы с удаленным сервером обработки.
        /// </summary>
        private RemoteServerController remoteServerController;

        /// <summary>
        /// Контроллер форм сосотояний.
        /// </summary>
        private StateFormsController stateFormsController;

        /// <summary>
        /// Контроллер работы с настройками.
        /// </summary>
        private SettingsController settingsController;
        #endregion

        #region Состояния и резервные хранилища рабочих данных
        /// <summary>
        /// Флаг установления соединения с севером обработки.
        /// </summary>
        private bool isConnected;
        #endregion

        #region Действия
        /// <summary>
        /// Действия.
        /// </summary>
        private List<GUIAction> actions;

        /// <summary>
        /// Действие запуска.
        /// </summary>
        private DelegatedAction startAction;

        /// <summary>
        /// Действие останова.
        /// </summary>
        private DelegatedAction stopAction;

        /// <summary>
        /// Действие открытия нового файла журнала логирования.
        /// </summary>
        private DelegatedAction startNewLogAction;

        /// <summary>
        /// Действие очистки журнала логирования.
        /// </summary>
        private DelegatedAction clearLogAction;
        
        /// <summary>
        /// Действие отображения окна настроек.
        /// </summary>
        private DelegatedAction settingsAction;
        #endregion

        #region Разделы
        /// <summary>
        /// Разделы.
        /// </summary>
        private List<Division> divisions;
        #endregion

        #region Компоненты плагина
        /// <summary>
        /// Раздел "Журнал событий".
        /// </summary>
        private JounalDivision journalDivision;

        /// <summary>
        /// Раздел "Системные события".
        /// </summary>
        private SystemEventsDivision systemEventsDivision;

        /// <summary>
        /// Раздел "Клиенты синхронизации".
        /// </summary>
        private SynchronizationClientsDivision synchronizationClientsDivision;

        /// <summary>
        /// Раздел "Операции обратного перевода".
        /// </summary>
        private BackAccountTransDivision backAccountTransDivision;

        /// <summary>
        /// Раздел "Заявки на возврат средств от провайдеров".
        /// </summary>
        private ProblemRequestsDivision problemRequestsDivision;
        #endregion
        #endregion

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public Plugin()
        {
            #region Инициализация действий
            // Each action binds a localized name, a 16 and a 32 pixel image and a delegate to one
            // of this class's private handler methods below.
            startAction = new DelegatedAction(CultureStrings.StartActionName,
                Images.Start16x16,
                Images.Start32x32,
                new DelegatedAction.ActionDelegate(Start));

            stopAction = new  DelegatedAction(CultureStrings.StopActionName,
                Images.Stop16x16,
                Images.Stop32x32,
                new DelegatedAction.ActionDelegate(Stop));

            startNewLogAction = new DelegatedAction(CultureStrings.StartNewLogActionName,
                Images.StartNewLog16x16,
                Images.StartNewLog32x32,
                new DelegatedAction.ActionDelegate(this.StartNewLogFile));

            clearLogAction = new DelegatedAction(CultureStrings.ClearLogActionName,
                Images.ClearLog16x16,
                Images.ClearLog32x32,
                new DelegatedAction.ActionDelegate(this.ClearLog));

            settingsAction = new DelegatedAction(CultureStrings.SettingsActionName,
                Images.Configuration16x16,
                Images.Configuration32x32,
                new DelegatedAction.ActionDelegate(this.Settings));

            // All five actions start disabled. SetControlsAccess is the only code here that
            // re-enables them, and each of its rules requires isConnected, so nothing can be
            // triggered before a connection succeeds.
            startAction.Enabled = false;
            stopAction.Enabled = false;
            startNewLogAction.Enabled = false;
            clearLogAction.Enabled = false;
            settingsAction.Enabled = false;

            // The separators split the list into three groups: server start/stop, log handling and
            // settings. GetActions builds its collection from this list in this order.
            actions = new List<GUIAction>(new GUIAction[] {startAction, stopAction, GUIAction.Separator, startNewLogAction, clearLogAction, GUIAction.Separator, settingsAction});
            #endregion

            #region Инициализация компонентов

            // A single controller instance is passed to every component created below, so pointing
            // its RemoteServer at a server in ConnectToRemoteService affects them all through the
            // same object.
            remoteServerController = new RemoteServerController();
            serviceMonitor = new ServiceMonitor(1000, 1000, remoteServerController);
            stateFormsController = new StateFormsController(remoteServerController);
            settingsController = new SettingsController(remoteServerController);

            journalDivision = new JounalDivision(remoteServerController);
            systemEventsDivision = new SystemEventsDivision(remoteServerController);
            synchronizationClientsDivision = new SynchronizationClientsDivision(remoteServerController);
            // The synchronization clients division starts hidden.
            // SetSynchronizationClientsDivisionState later shows it only when the server settings
            // have CommonSettings.RootFlag set.
            synchronizationClientsDivision.Visible = false;
            backAccountTransDivision = new BackAccountTransDivision(remoteServerController);
            problemRequestsDivision = new ProblemRequestsDivision(remoteServerController);
            // This order, with synchronization clients first, is the order GetDivisions hands to
            // the shell.
            divisions = new List<Division>(new Division[] { synchronizationClientsDivision, journalDivision, systemEventsDivision, backAccountTransDivision, problemRequestsDivision });
            
            // Both this event and the monitor's StateChanged event (subscribed below) end in
            // ProceedStateChangin, so action access is recalculated whichever side reports a
            // change.
            remoteServerController.OnStateChange += new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
            // After settings are saved, RootFlag is reloaded, so the root-only division and
            // channels follow the saved value.
            remoteServerController.OnSettingsSaved += new EventHandler(remoteServerController_OnSettingsSaved);

            // The monitor's database-cleaning notice goes straight to the state-forms controller
            // without passing through this class.
            serviceMonitor.OnDbCleaningStarted += new EventHandler<ServiceMonitorEventArgs>(stateFormsController.ShowDbCleaningForm);
            serviceMonitor.StateChanged += new EventHandler<ServiceMonitorEventArgs>(serviceMonitor_StateChanged);
            #endregion
        }

        /// <summary>
        /// Устанавливает интерфейс взаимодействия с оболочкой.
        /// </summary>
        /// <param name="shellIterface">
        /// Интерфейс взаимодействия с оболочкой.
        /// </param>
        public void SetShellInterface(IShellInterface shellIterface)
        {
            // A null shell is rejected before any component receives it, so the components are
            // never given a null shell.
            if(shellIterface == null) 
            {
                #region Предусловия
                throw new ArgumentNullException("shellIterface");
                #endregion
            }

            // The same shell goes to the monitor, the three controllers and all five divisions.
            // The action and event handlers below also use its TopControl as the owner of their
            // error dialogs, so they depend on this call having been made.
            this.shellIterface = shellIterface;
            this.serviceMonitor.SetShellInterface(shellIterface);
            this.remoteServerController.SetShellInterface(shellIterface);
            this.settingsController.SetShellInterface(shellIterface);
            this.stateFormsController.SetShellInterface(shellIterface);
            this.journalDivision.SetShellInterface(shellIterface);
            this.systemEventsDivision.SetShellInterface(shellIterface);
            this.synchronizationClientsDivision.SetShellInterface(shellIterface);
            this.backAccountTransDivision.SetShellInterface(shellIterface);
            this.problemRequestsDivision.SetShellInterface(shellIterface);
        }

        /// <summary>
        /// Возвращает действия плагина.
        /// </summary>
        /// <returns>
        /// Действия плагина.
        /// </returns>
        public ActionCollection GetActions()
        {
            // Each call builds a new collection from the action list created in the constructor.
            return new ActionCollection(actions);
        }

        /// <summary>
        /// Возвращает разделы.
        /// </summary>
        /// <returns>
        /// Разделы плагина.
        /// </returns>
        public DivisionCollection GetDivisions()
        {
            return new DivisionCollection(divisions);
        }

        /// <summary>
        /// Возвращает каналы событий.
        /// </summary>
        /// <returns>
        /// Каналы событий.
        /// </returns>
        public ServiceEventChannelCollection GetEventChannels()
        {
            // The monitor supplies four event channels. SetSynchronizationClientsDivisionState
            // sets the Visible flag of two of them, process account and loyalty integration, from
            // RootFlag.
            IServiceEventChannel[] channels = new IServiceEventChannel[] {
                this.serviceMonitor.SynchronizationEventsChannel,
                this.serviceMonitor.ClientAccountSyncServiceEventsChannel,
                this.serviceMonitor.ProcessAccountServiceEventsChannel,
                this.serviceMonitor.LoyaltyIntegrationServiceEventsChannel
            };

            return new ServiceEventChannelCollection(channels);

        }

        /// <summary>
        /// Возвращает каналы состояний.
        /// </summary>
        /// <returns>
        /// Каналы состояний плагина.
        /// </returns>
        public ServiceStateChannelCollection GetStateShannels()
        {
            // Only the monitor's synchronization state channel is published as a state channel.
            return new ServiceStateChannelCollection(new ServiceStateChannel[] 
            {
                serviceMonitor.SynchronizationStateChannel 
            });
        }

        /// <summary>
        /// Возвращает тип системы.
        /// </summary>
        public SystemType SystemType
        {
            // This is the same SystemType.Ether value that the assembly attribute below passes to
            // its base constructor.
            get { return SystemType.Ether; }
        }

        /// <summary>
        /// Производит подключение удаленному сервису обработки.
        /// </summary>
        /// <param name="remoteService">
        /// Удаленный сервис обработки.
        /// </param>
        /// <returns>
        /// True, если подключение выполнено успешно иначе false.
        /// </returns>
        public bool ConnectToRemoteService(IRemoteServiceBase remoteService)
        {
            try
            {
                // The cast throws InvalidCastException if the service is not an IRemoteServer. The
                // general catch below then logs it and returns false.
                this.remoteServerController.RemoteServer = (IRemoteServer)remoteService;
                // This first state snapshot decides whether the database-error dialog and the
                // timeout form are needed.
                ServerState state = this.remoteServerController.GetState();
                if(state.WasDbError)
                {
                    // Any answer other than Yes, whether No or Cancel, ends the attempt with
                    // false. isConnected stays false and the monitor is not launched.
                    if(MPMessage.YesNoCancelQuestion(string.Format(CultureStrings.ServerDbConnectionError, '\n') + state.DbErrorString)
                        != System.Windows.Forms.DialogResult.Yes
                        )
                    {
                        return false;
                    }

                    // The server's current database parameters prefill a new settings container.
                    // SetDbParameters returns the edited container through the same variable, and
                    // a false result also aborts the connection.
                    DBParam con = this.remoteServerController.GetDbParameter();
                    SettingsContainer container = new SettingsContainer();
                    container.DbSettings.DbParam = con;

                    if(!this.settingsController.SetDbParameters(container, out container))
                    {
                        return false;
                    }
                }

                // The settings are loaded from the server here, so the root-only division and
                // channels are shown or hidden before the divisions switch to the connected state.
                this.SetSynchronizationClientsDivisionState();


                if(state.IsWaitingForDbConnectionTimeout) 
                {
                    // The timeout form gets the first snapshot, the same one that contained the
                    // flag.
                    this.stateFormsController.ShowDbTimeoutForm(this, new ServerStateEventArgs(state));
                }

                // The state is read again rather than reusing the first snapshot, so the updating
                // check reflects the server after the dialogs above have closed.
                state = this.remoteServerController.GetState();
                if(state.IsDbUpdating)
                {
                    this.stateFormsController.ShowDbUpdatingForm(this, new ServerStateEventArgs(state));
                }
                
                // isConnected is set before the state notification at the end. SetControlsAccess
                // reads this flag when deciding which actions to enable.
                this.isConnected = true;

                this.journalDivision.SetConnectedState();
                this.systemEventsDivision.SetConnectedState();
                this.synchronizationClientsDivision.SetConnectedState();
                this.backAccountTransDivision.SetConnectedState();
                this.problemRequestsDivision.SetConnectedState();
                //Запускаем монитор после всех инициализаций, так как были проблемы с продолжительностью установления соединения.
                this.serviceMonitor.Launch();
            }
            catch (AbortException) 
            {
                // Aborts and timeouts return false silently. Any other exception is logged as a
                // RemoteServerException wrapping the cause, then false is returned.
                return false;
            }
            catch (RemoteServerTimeoutException)
            {
                return false;
            }
            catch (Exception ex) 
            {
                Log.Write(new RemoteServerException(string.Format(CultureStrings.RemoteServerConnectionError), ex), Log.MessageType.Error, this);
                return false;
            }
            
            try
            {
                // This asks the controller to raise its state change. A timeout or other failure
                // here still makes the method return false, even though the connection steps above
                // have already run.
                this.remoteServerController.RaiseChangeStateEvent();
                Log.Write(string.Format(CultureStrings.RemoteServerConnectionSucceed), Log.MessageType.Message, this);
            }
            catch (RemoteServerTimeoutException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Log.Write(new RemoteServerException(string.Format(CultureStrings.RemoteServerConnectionError), ex), Log.MessageType.Error, this);
                return false;
            }
            // This is reached only when both try blocks finish without an exception, and by then
            // isConnected has been set to true.
            return this.isConnected;
        }

        /// <summary>
        /// Производит отключение от удаленного сервиса обработки.
        /// </summary>
        public void Disconnect()
        {
            try 
            {
                // The monitor is stopped first, before isConnected is cleared and the divisions
                // are switched to the disconnected state.
                this.serviceMonitor.StopMonitor();
                isConnected = false;
                this.journalDivision.SetDisconnectedState();
                this.systemEventsDivision.SetDisconnectedState();
                this.synchronizationClientsDivision.SetDisconnectedState();
                this.backAccountTransDivision.SetDisconnectedState();
                this.problemRequestsDivision.SetDisconnectedState();

                // Clearing RemoteServer detaches the shared controller that every component works
                // through.
                this.remoteServerController.RemoteServer = null;
                // With isConnected now false, all five actions are disabled whatever flags this
                // fresh ServerState holds.
                this.SetControlsAccess(new ServerState());
            }
            catch(Exception ex) 
            {
                // The error is logged and then rethrown with a bare throw, so the caller gets the
                // original exception and its stack trace.
                Log.Write(ex, this);
                throw;
            }
        }

        #region Методы выполнения действий
        /// <summary>
        /// Производит запуск службы обработки.
        /// </summary>
        private void Start()
        {
            // The action handlers share one pattern. A timeout shows the localized timeout
            // message, and any other exception shows its own message with details. Nothing is
            // rethrown, so a failed remote call never escapes to the shell's action invocation.
            try 
            {
                this.remoteServerController.Start();
            }
            catch(RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch(Exception ex)
            {
                MPMessage.ShowErrorEx(this.shellIterface.TopControl, ex.Message, ex);
            }
        }

        /// <summary>
        /// Производит останов службы обработки.
        /// </summary>
        private void Stop()
        {
            try
            {
                // Stop is enabled only while the server reports IsRunning, and Start only while it
                // does not. Both rules are set in SetControlsAccess.
                this.remoteServerController.Stop();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(this.shellIterface.TopControl, ex.Message, ex);
            }
        }

        /// <summary>
        /// Производит очистку зурнала записи событий.
        /// </summary>
        private void ClearLog()
        {
            try 
            {
                // The clear-log action runs CleanDb on the server. The monitor's
                // OnDbCleaningStarted event is wired to show the cleaning form.
                this.remoteServerController.CleanDb();
            }
            catch(RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch(Exception ex) 
            {
                MPMessage.ShowErrorEx(this.shellIterface.TopControl, ex.Message, ex);
            }
        }

        /// <summary>
        /// Производит открытие нового файла журнала регистрации.
        /// </summary>
        private void StartNewLogFile()
        {
            try 
            {
                // This asks the server to open a new log file. The handler is enabled whenever the
                // plugin is connected, whether the server is running or not.
                this.remoteServerController.StartNewLogFile();
            }
            catch(RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch(Exception ex) 
            {
                MPMessage.ShowErrorEx(this.shellIterface.TopControl, ex.Message, ex);
            }
        }

        /// <summary>
        /// Отображает форму настроек службы обработки.
        /// </summary>
        private void Settings()
        {
            // Unlike the other handlers, this one has no try/catch here, so any exception from
            // SetSettings reaches the caller of the action. The action is enabled only while
            // connected and not running.
            this.settingsController.SetSettings();
        }
        #endregion

        #region Обработчики событий

        #region Обработчики событий контроллера сервера
        /// <summary>
        /// Обработчик события изменения состояния.
        /// </summary>
        private void remoteServerController_OnStateChange(object sender, ServerStateEventArgs e)
        {
            // The controller handler passes on only the ServerState and adds no logic of its own.
            ProceedStateChangin(e.ServerState);
        }
        #endregion

        /// <summary>
        /// Обработчик события изменения состояния монитора служб.
        /// </summary>
        private void serviceMonitor_StateChanged(object sender, ServiceMonitorEventArgs e)
        {
            // The monitor handler passes on only the ServerState, the same way the controller
            // handler does.
            ProceedStateChangin(e.ServerState);
        }
        #endregion

        /// <summary>
        /// Обрабатывает измение состояния сервера.
        /// </summary>
        /// <param name="state">
        /// Состояние сервера.
        /// </param>
        private void ProceedStateChangin(ServerState state)
        {
            try 
            {

                // Action access is updated before any dialog appears, so the actions reflect the
                // new state while the user answers.
                SetControlsAccess(state);
                if(state.WasDbError)
                {
                    // This repeats the database-error handling of ConnectToRemoteService. Here,
                    // though, a refusal ends an existing session through the shell rather than
                    // returning false.
                    if(MPMessage.YesNoCancelQuestion(string.Format(CultureStrings.ServerDbConnectionError, '\n') + state.DbErrorString)
                        != System.Windows.Forms.DialogResult.Yes
                        )
                    {
                        this.shellIterface.DisconnectFromService();
                        return;
                    }

                    DBParam con = this.remoteServerController.GetDbParameter();
                    SettingsContainer container = new SettingsContainer();
                    container.DbSettings.DbParam = con;

                    // A failed or cancelled parameter edit also hands disconnection to the shell.
                    // Success leaves the session open.
                    if(!this.settingsController.SetDbParameters(container, out container))
                    {
                        this.shellIterface.DisconnectFromService();
                        return;
                    }
                }
            
            }
            catch(RemoteServerTimeoutException)
            {
                // Errors are shown but not rethrown, because this code runs inside event handlers
                // for the controller and the monitor.
                MPMessage.ShowError(this.shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch(Exception ex)
            {
                MPMessage.ShowErrorEx(this.shellIterface.TopControl, ex.Message, ex);
            }
        }

        /// <summary>
        /// Обработчик события сохранения настроек.
        /// </summary>
        private void remoteServerController_OnSettingsSaved(object sender, EventArgs e)
        {
            try 
            {
                // This runs after every settings save and reloads the settings from the server to
                // reapply RootFlag.
                SetSynchronizationClientsDivisionState();
            }
            catch(RemoteServerTimeoutException)
            {
                MPMessage.ShowError(this.shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch(Exception ex) 
            {
                // Unexpected errors are logged first and then shown with a generic localized
                // message instead of ex.Message.
                Log.Write(ex, this);
                MPMessage.ShowErrorEx(this.shellIterface.TopControl, CultureStrings.UnknownError, ex);
            }
        }

        /// <summary>
        /// Устанавливает доступность действий плагина.
        /// </summary>
        /// <param name="state">
        /// Состояние.
        /// </param>
        private void SetControlsAccess(ServerState state)
        {
            // For example, with isConnected true and IsRunning true, Stop and both log actions are
            // enabled while Start and Settings are disabled. With IsRunning false, Start, Settings
            // and both log actions are enabled and Stop is disabled.
            bool isRunning = state.IsRunning;
            bool wasDbError = state.WasDbError;

            startAction.Enabled = this.isConnected && !isRunning;
            stopAction.Enabled = this.isConnected && isRunning;
            startNewLogAction.Enabled = this.isConnected;
            clearLogAction.Enabled = this.isConnected;
            settingsAction.Enabled = this.isConnected && !isRunning;

            // The synchronization clients division's own monitor follows the running flag on every
            // state change, including the fresh ServerState passed by Disconnect.
            if(isRunning)
            {
                this.synchronizationClientsDivision.StartMonitor();
            }
            else
            {
                this.synchronizationClientsDivision.StopMonitor();
            }
        }

        /// <summary>
        /// Устанавливает состояние раздела "Клиенты синхронизации".
        /// </summary>
        private void SetSynchronizationClientsDivisionState()
        {
            // LoadSettings is a call through the remote controller. Its exceptions go to the
            // caller, which is either the settings-saved handler or ConnectToRemoteService's outer
            // catch.
            var settings = remoteServerController.LoadSettings();
            
            // One RootFlag drives three visibilities. When it is false, this division and the
            // process account and loyalty integration channels are hidden, and the other two event
            // channels are left untouched.
            this.synchronizationClientsDivision.Visible = settings.CommonSettings.RootFlag;
            this.serviceMonitor.ProcessAccountServiceEventsChannel.Visible = settings.CommonSettings.RootFlag;
            this.serviceMonitor.LoyaltyIntegrationServiceEventsChannel.Visible = settings.CommonSettings.RootFlag;
        }

        /// <summary>
        /// Выполняет освобождение ресурсов объекта.
        /// </summary>
        public void Dispose()
        {
            #region Очитска контроллеров
            // Removal works with new delegate instances because delegate equality compares target
            // and method, so these match the handlers added in the constructor.
            remoteServerController.OnStateChange -= new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
            remoteServerController.OnSettingsSaved -= new EventHandler(remoteServerController_OnSettingsSaved);
            remoteServerController.Dispose();
            // The controller and the monitor fields are set to null after disposal, so the plugin
            // cannot be reconnected or reused after Dispose.
            remoteServerController = null;

            // This unhooks the cleaning-form handler that was attached directly to the state-forms
            // controller in the constructor, before the monitor is disposed.
            serviceMonitor.OnDbCleaningStarted -= new EventHandler<ServiceMonitorEventArgs>(stateFormsController.ShowDbCleaningForm);
            serviceMonitor.StateChanged -= new EventHandler<ServiceMonitorEventArgs>(serviceMonitor_StateChanged);
            serviceMonitor.Dispose();
            serviceMonitor = null;
            #endregion
            
            #region Очистка разделов
            // The divisions are disposed last, after both event sources have been unhooked and
            // disposed.
            journalDivision.Dispose();
            systemEventsDivision.Dispose();
            synchronizationClientsDivision.Dispose();
            backAccountTransDivision.Dispose();
            problemRequestsDivision.Dispose();
            #endregion
        }
    }

    /// <summary>
    /// Атрибут содержаший обязательные методы разрабатываемого плагина.
    /// </summary>
    class ProcessingPluingAttribute : PluginAssemblyAttribute
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        // The console picks the plug-in whose SystemType equals the one the server announces;
        // the processing center's ManagerServer (109) announces SystemType.Ether.
        public ProcessingPluingAttribute() :
            base(SystemType.Ether)
        {
        }

        /// <summary>
        ///  Название плагина
        /// </summary>
        public override string Name {
            get {
                // The plugin name comes from the localized string resources, like the action
                // names.
                return CultureStrings.PluginName;
            }
        }

        /// <summary>
        /// Описание назначения или функций плагина.
        /// </summary>
        public override string Description {
            get {
                // The description is also taken from the localized string resources.
                return CultureStrings.PluginDescription;
            }
        }

        /// <summary>
        /// Возвращает картинку плагина.
        /// </summary>
        public override System.Drawing.Image Image16x16Bmp {
            get {
                // The image and icon come from the same Images resource class as the action
                // pictures.
                return Images.PluginImage16x16Bmp;
            }
        }

        /// <summary>
        /// Возвращает иконку свойств плагина.
        /// </summary>
        public override System.Drawing.Icon Icon {
            get {
                return Images.PluginIcon;
            }
        }
    }
}
