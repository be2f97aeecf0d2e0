/*
 * Manages a remote TS server from a host shell: the constructor builds the toolbar actions, the
 * divisions and the helper controllers around one shared RemoteServerController, and wires the
 * server's and the service monitor's state events into ProceedStateChanging. The shell is expected
 * to call SetShellInterface first, because every action handler and state handler reports through
 * shellIterface. It then calls ConnectToRemoteService, which checks the server's database state,
 * connects the divisions, launches the monitor and raises a state event. Disconnect undoes this,
 * and Dispose releases the components. The isConnected flag, together with each reported
 * ServerState, decides which actions are enabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.TSServer.RemoteAccess;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;
using QuaneRen.MP2003.TSServer.TSServerPlugin.SettingsManagment;
using QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport;
using QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits;
using QuaneRen.MP2003.TSServer.TSServerPlugin.SynchronizationDivisionUnits;
using QuaneRen.MP2003.TSServer.TSServerPlugin.JournalDivisionUnits;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin
{
    /// <summary>
    /// Host plugin for the TS server manager. It owns every controller and division it creates and
    /// releases them in Dispose.
    /// </summary>
    public sealed class Plugin : IServicePlugin, IDisposable
    {
        #region Members

        /// <summary>
        /// Null until SetShellInterface runs; the action and state handlers dereference it for
        /// dialogs, so they must not fire before then.
        /// </summary>
        IShellInterface shellIterface;
        RemoteServerController remoteServerController;
        RemoteServerDeviceStorage deviceStorage;
        ServiceMonitor serviceMonitor;
        SettingsController settingsController;
        StateForms.StateFormsController stateFormsController;
        DeviceController deviceController;
        List<Division> divisions;
        VirtualDevicesDivision virtualDevicesDivision;
        JounalDivision journalDivision;
        SynchronizationDivision synchronizationEventDivision;
       
        /// <summary>
        /// Set true part-way through ConnectToRemoteService and cleared only by Disconnect;
        /// SetControlsAccess combines it with the server's running state to enable actions.
        /// </summary>
        bool isConnected = false;

        List<GUIAction> actions;
        DelegatedAction startAction;
        DelegatedAction stopAction;
        DelegatedAction startNewLogAction;
        DelegatedAction clearLogAction;
        DelegatedAction settingsAction;
        DelegatedAction editDevicesAction;

        #endregion

        #region Constructor

        public Plugin() : base()
        {
            startAction = new DelegatedAction(CultureStrings.StartActionName,
                Images.Start16x16, Images.Start32x32, new DelegatedAction.ActionDelegate(Start));
            stopAction = new DelegatedAction(CultureStrings.StopActionName,
                Images.Stop16x16, Images.Stop32x32, new DelegatedAction.ActionDelegate(Stop));
            startNewLogAction = new DelegatedAction(CultureStrings.StartNewLogActionName,
                Images.StartNewLog16x16, Images.StartNewLog32x32, new DelegatedAction.ActionDelegate(StartNewLogFile));
            clearLogAction = new DelegatedAction(CultureStrings.ClearLogActionName,
                Images.ClearLog16x16, Images.ClearLog32x32, new DelegatedAction.ActionDelegate(ClearLog));
            settingsAction = new DelegatedAction(CultureStrings.SettingsActionName,
                Images.Configuration16x16, Images.Configuration32x32, new DelegatedAction.ActionDelegate(Settings));
            editDevicesAction = new DelegatedAction(CultureStrings.EditDevicesActionName,
                Images.Devices16x16, Images.Devices32x32, new DelegatedAction.ActionDelegate(EditDevices));

            // Every action starts disabled; SetControlsAccess is the only code that enables them,
            // once a connection and a server state exist.
            startAction.Enabled = false;
            stopAction.Enabled = false;
            startNewLogAction.Enabled = false;
            clearLogAction.Enabled = false;
            settingsAction.Enabled = false;
            editDevicesAction.Enabled = false;

            // The list order is the toolbar order, and the separators split it into server
            // control, log handling, settings and devices.
            actions = new List<GUIAction>(new GUIAction[] 
            {
                startAction, stopAction, GUIAction.Separator, startNewLogAction,clearLogAction, GUIAction.Separator,settingsAction,
                GUIAction.Separator,editDevicesAction
            });

            // One controller is shared by storage, monitor, settings and state forms, so assigning
            // RemoteServer in ConnectToRemoteService connects all of them at once.
            remoteServerController = new RemoteServerController();
            deviceStorage = new RemoteServerDeviceStorage(remoteServerController);
            serviceMonitor = new ServiceMonitor(1000,1000, remoteServerController);
            settingsController = new SettingsController(remoteServerController);
            stateFormsController = new StateForms.StateFormsController(remoteServerController);

            // The device controller and the virtual devices division need each other, so the
            // controller is created first and receives the division through Initialize once the
            // division exists.
            deviceController = new DeviceController(deviceStorage);
            
            virtualDevicesDivision = new VirtualDevicesDivision(deviceStorage, deviceController);
            deviceController.Initialize(virtualDevicesDivision);

            synchronizationEventDivision = new SynchronizationDivision(deviceStorage);
            journalDivision = new JounalDivision(deviceStorage);

            // GetDivisions returns the divisions in this order.
            divisions = new List<Division>(new Division[] { virtualDevicesDivision, journalDivision, synchronizationEventDivision });
         
            // Both the controller's state event and the monitor's StateChanged event end up in
            // ProceedStateChanging, so action access is recomputed from either source.
            remoteServerController.OnStateChange += new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);

            serviceMonitor.OnDbCleaningStarted += new EventHandler<ServiceMonitorEventArgs>(stateFormsController.ShowDbCleaningForm);
            serviceMonitor.StateChanged += new EventHandler<ServiceMonitorEventArgs>(serviceMonitor_StateChanged);
        }

        #endregion

        #region Actions

        /// <summary>
        /// A failed start is shown to the user and not rethrown, with a dedicated message for a
        /// remote timeout; the remaining server commands below follow the same pattern.
        /// </summary>
        void Start()
        {
            try
            {
                remoteServerController.Start();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }
        void Stop()
        {
            try
            {
                remoteServerController.Stop();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }
        void ClearLog()
        {
            try
            {
                remoteServerController.CleanDb();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }
        void StartNewLogFile()
        {
            try
            {
                remoteServerController.StartNewLogFile();
            }
            catch (RemoteServerTimeoutException)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }
        /// <summary>
        /// The device list is refreshed only when SetSettings reports true, and the same holds for
        /// EditDevices below.
        /// </summary>
        void Settings()
        {
            if(settingsController.SetSettings())
            {
                virtualDevicesDivision.RefreshDeviceList();
            }
        }
        void EditDevices()
        {
            if (deviceController.EditDevices())
            {
                virtualDevicesDivision.RefreshDeviceList();
            }
        }

        #endregion

        #region IServicePlugin Members

        /// <summary>
        /// Passes the shell to every controller and division so that they can open dialogs against
        /// it; call this before connecting.
        /// </summary>
        public void SetShellInterface(IShellInterface shellIterface)
        {
            this.shellIterface = shellIterface;
            
            remoteServerController.SetShellInterface(shellIterface);
            serviceMonitor.SetShellInterface(shellIterface);
            settingsController.SetShellInterface(shellIterface);
            stateFormsController.SetShellInterface(shellIterface);
            deviceController.SetShellInterface(shellIterface);

            virtualDevicesDivision.SetShellInterface(shellIterface);
            synchronizationEventDivision.SetShellInterface(shellIterface);
            journalDivision.SetShellInterface(shellIterface);
        }
        /// <summary>
        /// Each call builds a new collection around the same action objects, so later Enabled
        /// changes are visible through any collection already handed out.
        /// </summary>
        public ActionCollection GetActions()
        {
            return new ActionCollection(actions);
        }
        public DivisionCollection GetDivisions()
        {
            return new DivisionCollection(divisions);
        }
        /// <summary>
        /// Exposes the monitor's main and synchronization event channels; GetStateShannels exposes
        /// only its synchronization state channel.
        /// </summary>
        public ServiceEventChannelCollection GetEventChannels()
        {
            return new ServiceEventChannelCollection(new QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport.IServiceEventChannel[]
            {serviceMonitor.MainServiceEventsChannel, serviceMonitor.SynchronizationEventsChannel});
        }
        public ServiceStateChannelCollection GetStateShannels()
        {
            return new ServiceStateChannelCollection(new ServiceStateChannel[]{serviceMonitor.SynchronizationStateChannel});
        }
        public SystemType SystemType
        {
            get { return SystemType.TsServerManager; }
        }
        /// <summary>
        /// Returns false whenever the user declines, a timeout or abort occurs, any step fails, or
        /// isConnected has been cleared along the way; only a run through both try blocks with the
        /// flag still set returns true.
        /// </summary>
        public bool ConnectToRemoteService(IRemoteServiceBase remoteService)
        {
             try
            {
                // A remoteService that is not an IRemoteServer makes this cast throw, which the
                // general catch logs as Fatal before returning false.
                remoteServerController.RemoteServer = (IRemoteServer)remoteService; 

                //Инициализация и первичные настройки
                ServerState serverState = remoteServerController.GetState();
                // When the server reports a database error, anything but Yes ends the connection.
                // On Yes, the server's current DB parameters are placed in a fresh
                // SettingsContainer for the user to edit, and a false result from SetDbParameters
                // also ends it.
                if (serverState.WasDbError)
                {
                    string str;
                    // The newline is passed as a format argument so the localized text can place a
                    // line break through its placeholder, and the server's error text is appended
                    // after it.
                    str = String.Format(CultureStrings.ServerDbConnectionError, '\n') + serverState.DbErrorString;
                    DialogResult dlgRes = MPMessage.YesNoCancelQuestion(str);
                    if (dlgRes != DialogResult.Yes)
                    {
                        return false;
                    }

                    DBParam dbParam = remoteServerController.GetDbParameter(); //Получим от сервера настройки подключения к БД

                    SettingsContainer replaceSettings = new SettingsContainer();

                    // The edited container comes back through this out parameter, but the method
                    // does not read it.
                    SettingsContainer newReplaceSettings; //Новый контейнер, в случае изменения настроек
                    replaceSettings.DbSettings.DbParam = dbParam;


                    if (!settingsController.SetDbParameters(replaceSettings, out newReplaceSettings))
                        return false;
                }
                
                //Пока я работаю с сервером, он меняет свое состояние. Нужно его перечитать.
                if(serverState.IsWaitingForDbConnectionTimeout)
                {
                    //Сервер ждет подтверждения доступности БД.
                    stateFormsController.ShowDbTimeoutForm(this, new ServerStateEventArgs(serverState));
                }


                // The state read earlier may be stale after the DB dialogs and the timeout form,
                // so the updating check uses a fresh read.
                serverState = remoteServerController.GetState();
                if(serverState.IsDbUpdating)
                {
                    stateFormsController.ShowDbUpdatingForm(this, new ServerStateEventArgs(serverState));
                }
               
                // The flag is set before the divisions connect, so any state update during their
                // connection already enables actions. Each later check stops the sequence if
                // Disconnect cleared the flag in the meantime.
                isConnected = true;
                
                virtualDevicesDivision.SetConnectedState();
                if(!isConnected)    //if not success, exit
                    return false;
                synchronizationEventDivision.SetConnectedState();
                if (!isConnected)    //if not success, exit
                    return false;
                journalDivision.SetConnectedState();
                if (!isConnected)    //if not success, exit
                    return false;
                

               
                // The monitor starts polling only after every division is connected, so its state
                // events reach connected divisions.
                serviceMonitor.Launch();

                if (!isConnected)    //if not success, exit
                    return false;

            }
            catch(AbortException)
            {
                return false;
            }
            catch(RemoteServerTimeoutException)
            {
                return false;
            }
            catch (Exception ex)
            {
                RemoteServerException excep = new RemoteServerException(string.Format(CultureStrings.RemoteServerConnectionError), ex);
                QuaneRen.Globals.Log.Write(excep, QuaneRen.Globals.Log.MessageType.Fatal, this);
                return false;
            }

            try
            {
                // Raising the state event sends the current server state through
                // ProceedStateChanging while isConnected is true, which turns on the right actions
                // now that setup has finished.
                remoteServerController.RaiseChangeStateEvent();// все настройки закончены
                QuaneRen.Globals.Log.Write(string.Format(CultureStrings.RemoteServerConnectionSucceed), QuaneRen.Globals.Log.MessageType.Message, this);
            }
            catch (RemoteServerTimeoutException ex)
            {
                return false;
            }
            catch (Exception ex)
            {
                RemoteServerException excep = new RemoteServerException(string.Format(CultureStrings.RemoteServerConnectionError), ex);
                QuaneRen.Globals.Log.Write(excep, QuaneRen.Globals.Log.MessageType.Fatal, this);
                return false;
            }

            // The flag is returned rather than true, so a disconnect triggered while the state
            // event was being handled still yields false.
            return isConnected;
        }
        /// <summary>
        /// The monitor is stopped first so that no further state events arrive while the divisions
        /// and the remote server reference are torn down. Exceptions are logged and rethrown to the
        /// shell.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                serviceMonitor.StopMonitor();

                isConnected = false;
                
                virtualDevicesDivision.SetDisconnectedState();
                synchronizationEventDivision.SetDisconnectedState();
                journalDivision.SetDisconnectedState();

                remoteServerController.RemoteServer = null;

                // With isConnected already false, every action is disabled whatever this default
                // state contains, and open modal forms are closed.
                SetControlsAccess(new ServerState());
            }
            catch(Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, this);
                throw;
            }

        }

        void serviceMonitor_StateChanged(object sender, ServiceMonitorEventArgs e)
        {
            ProceedStateChanging(e.ServerState);
           
        }

        void remoteServerController_OnStateChange(object sender, ServerStateEventArgs e)
        {
            ProceedStateChanging(e.ServerState);
        }
        /// <summary>
        /// Action access is updated before any dialog appears. A database error repeats the prompt
        /// used while connecting, but a No, a Cancel or an abandoned settings edit asks the shell
        /// to disconnect instead of returning false. Failures are shown and not rethrown.
        /// </summary>
        void ProceedStateChanging(ServerState state)
        {
            try
            {
                SetControlsAccess(state);

                if (state.WasDbError)
                {
                    string str;
                    str = String.Format(CultureStrings.ServerDbConnectionError, '\n') + state.DbErrorString;
                    DialogResult dlgRes = MPMessage.YesNoCancelQuestion(str);
                    if (dlgRes != DialogResult.Yes)
                    {
                        shellIterface.DisconnectFromService();
                        return;
                    }

                    DBParam dbParam = remoteServerController.GetDbParameter(); //Получим от сервера настройки подключения к БД

                    SettingsContainer replaceSettings = new SettingsContainer();
                    replaceSettings.DbSettings.DbParam = dbParam;

                    SettingsContainer newReplaceSettings; //Новый контейнер, в случае изменения настроек


                    if (!settingsController.SetDbParameters(replaceSettings, out newReplaceSettings))
                    {
                        shellIterface.DisconnectFromService();
                        return;
                    }
                }



            }
            catch (RemoteServerTimeoutException ex)
            {
                MPMessage.ShowError(shellIterface.TopControl, CultureStrings.RemoteServerTimeout);
            }
            catch (Exception ex)
            {
                MPMessage.ShowErrorEx(shellIterface.TopControl, ex.Message, ex);
            }
        }

        /// <summary>
        /// For example, connected with the server running enables Stop, new log, clear log and edit
        /// devices, while Start and Settings stay off; connected and stopped swaps Start and Stop
        /// and enables Settings. When not connected, every action is off.
        /// </summary>
        void SetControlsAccess(ServerState state)
        {
            bool isRunning = state.IsRunning;

            virtualDevicesDivision.ProceedRunningState(isRunning);

            startAction.Enabled = isConnected && !isRunning;
            stopAction.Enabled = isConnected && isRunning;
            startNewLogAction.Enabled = isConnected;
            clearLogAction.Enabled = isConnected;
            settingsAction.Enabled = isConnected && !isRunning;
            editDevicesAction.Enabled = isConnected;

            // Dropping the connection also closes every modal form, so no dialog stays open
            // against a server that is gone.
            if (!isConnected)
            {
                shellIterface.CloseAllModalForms();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Unsubscribing with new delegate instances works because C# removes handlers by matching
        /// their target and method. The fields are nulled afterwards, so Dispose must be the last
        /// call made on the plugin.
        /// </summary>
        public void Dispose()
        {
            deviceStorage.Dispose();
            deviceStorage = null;

            remoteServerController.OnStateChange -= new EventHandler<ServerStateEventArgs>(remoteServerController_OnStateChange);
            remoteServerController.Dispose();
            remoteServerController = null;

            serviceMonitor.OnDbCleaningStarted -= new EventHandler<ServiceMonitorEventArgs>(stateFormsController.ShowDbCleaningForm);
            serviceMonitor.StateChanged -= new EventHandler<ServiceMonitorEventArgs>(serviceMonitor_StateChanged);
            serviceMonitor.Dispose();
            serviceMonitor = null;

            virtualDevicesDivision.Dispose();
            journalDivision.Dispose();
            synchronizationEventDivision.Dispose();

            deviceController.Dispose();
        }

        #endregion


    
    }
}
