/*
 * Runs the mobile data server's services on a dedicated worker thread and reports their progress
 * to UI subscribers. Start stores the settings, opens a remoting TCP channel once and launches
 * ServiceManager. ServiceManager builds the optional synchronization service, hooks connection
 * events, calls DoStart and then loops once a second until Stop sets the stop flag. Each pass
 * checks for licence updates, reposts the last notify message and, when the clean-up schedule is
 * due, stops all services, raises DBCleanUp on the UI thread and restarts them. State and the stop
 * flag are shared between the caller's thread and the worker, each under its own lock. Events
 * reach handlers through UIMessageSender, whose PostMessage throws unless it has been initialized.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.MobileDataServer.Settings;
using QuaneRen.MP2003.MobileDataServer.Services;
using QuaneRen.MP2003.MobileDataServer.Service;
using QuaneRen.MP2003.MobileDataServer.Devices;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.ServiceEvents;
using QuaneRen.MP2003.MobileDataServer.Settings.Clients;
using QuaneRen.MP2003.MobileDataServer.Settings.Plugins;
using System.Collections.ObjectModel;
using QuaneRen.MP2003.MobileDataServer.Settings.Connections;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.SyncService;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;
using static QuaneRen.MP2003.MobileDataServer.Devices.IO.Device.DeviceManager;
using static QuaneRen.MP2003.MobileDataServer.ProxyManager.SessionClientIDList;
using QuaneRen.MP2003.ProcessingCashDesk.Service;

namespace QuaneRen.MP2003.MobileDataServer
{
    /// <summary>
    /// This class manges execution of MPSS
    /// </summary>
    public sealed class MDSServicesManager
    {
        /// <summary>
        /// Starts as Stoped. The worker moves it through Starting, Started and Stoping back to
        /// Stoped, and Start refuses to run unless it is Stoped.
        /// </summary>
        private MDSServicesState state = MDSServicesState.Stoped;

        /// <summary>
        /// Represents internal service state
        /// </summary>
        public MDSServicesState State
        {
            get
            {
                // Locked because the worker thread writes the state while callers on other threads
                // read it through Start, Stop and the Execute methods.
                lock (lockState)
                {
                    return state;
                }
            }

            // Private setter: only this class changes the state, from the worker thread and from
            // Start's failure path.
            private set
            {
                lock (lockState)
                {
                    state = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether to stop MDS
        /// </summary>
        private bool StopNeeded
        {
            get
            {
                // Set by Stop on the caller's thread and polled by the worker loop, so a stop
                // request is seen at the start of the next pass, about one second plus the length
                // of the current pass later.
                lock (lockStopNeeded)
                {
                    return stopNeeded;
                }
            }

            set
            {
                lock (lockStopNeeded)
                {
                    stopNeeded = value;
                }
            }
        }

        private object lockState = new object();

        /// <summary>
        /// Indicates whether to stop MDS
        /// </summary>
        private bool stopNeeded = false;

        private object lockStopNeeded = new object();

        /// <summary>
        /// Thread for handling execution of MPSS
        /// </summary>
        private System.Threading.Thread serviceManager;

        /// <summary>
        /// Class that executes synchronization
        /// </summary>
        private SynchronizationService synchronizationService;

        /// <summary>
        /// Contains all device connection informations.
        /// Also provides methods to start/stop/add/remove connections.
        /// </summary>
        private ConnectionsService connectionService;

        /// <summary>
        /// Contains all options for MPSS
        /// </summary>
        private MDSSettings settings;

        /// <summary>
        /// Guards changes to serviceEvent and the copy of it taken before raising.
        /// </summary>
        private object lockServiceInfo = new object();

        /// <summary>
        /// Guards changes to dbCleanUp and the copy of it taken before raising.
        /// </summary>
        private object lockDBCleanUp = new object();

        /// <summary>
        /// Passed to every active plugin in DoStart. The constructor registers the workday manager
        /// in it, so plugins share that instance across restarts.
        /// </summary>
        private QuaneRen.MP2003.Globals.ServiceInterfaces.IServiceContainer serviceContainer;

        private void connectionService_ClientSessionEnded(object sender, SessionServer.EndEventArgs args)
        {
            // The message stays empty when no exception is attached. Error follows IsErr
            // separately, so an error can be flagged with an empty message.
            string err = string.Empty;
            if (args.Exception != null)
                err = args.Exception.Message;

            ClientServiceEventArgs argsInfo = new ClientServiceEventArgs(args.ClientID, err);
            argsInfo.Error = args.IsErr;
            this.OnServiceInfo(argsInfo, true);
        }

        /// <summary>
        /// Created on the first Start and kept afterwards, so later restarts reuse the registered
        /// channel instead of opening the port again.
        /// </summary>
        private System.Runtime.Remoting.Channels.Tcp.TcpServerChannel onlineServiceChannel;

        private void connectionService_ClientSessionStarted(object sender, SessionServer.RegisterClientEventArgs args)
        {
            // Reports a newly registered client with an empty message.
            ClientServiceEventArgs argsInfo = new ClientServiceEventArgs(args.ClientID, string.Empty);
            this.OnServiceInfo(argsInfo, true);
        }

        private void connectionService_EndDevice(object sender, SessionManager.EndDeviceEventArgs args)
        {
            BaseConnectionSettings refConection = null;

            // get referenced device
            var settings = this.settings.Connections.GetConnections();

            // Finds the connection settings that own the ended device server by reference. The
            // loop has no break, so if several settings share one server the last one wins; if
            // none matches, the event is dropped.
            for (int i = 0; i < settings.Count; i++)
            {
                if (object.ReferenceEquals(settings[i].DeviceServer, args.DeviceServer))
                    refConection = settings[i];
            }

            // no refferenced device found
            if (refConection == null)
                return;

            // exception occured / null if NONE
            string err = string.Empty;
            if (args.Exception != null)
            {
                err = args.Exception.Message;
                // The exception also goes to NotifyService, whose last message the service loop
                // reposts to the UI.
                NotifyService.AddMessage(args.Exception);
            }

            // sopted 
            if (args.IsErr)
            {
                // The settings object is stopped directly here, not through
                // ConnectionsService.StopDeviceConnection.
                refConection.StopDeviceConnection();
            }

            ConnectionServiceEventArgs argsInfo = new ConnectionServiceEventArgs(refConection, err);
            argsInfo.Error = args.IsErr;
            this.OnServiceInfo(argsInfo, true);
        }

        /// <summary>
        /// Backing delegate for ServiceEvent. OnServiceInfo reads it only through a copy taken
        /// under lockServiceInfo.
        /// </summary>
        private event EventHandler<ServiceEventArgs> serviceEvent;

        private event EventHandler<EventArgs> dbCleanUp;

        /// <summary>
        /// This method is executed within a diferent thread.
        /// </summary>
        void ServiceManager()
        {

            #region start settings
            // The outer try catches anything the inner block lets through, including the
            // MDSException thrown when a stop was already requested. Its finally always ends in
            // Stoped and posts a state event.
            try
            {
                // A stop request already present here aborts startup through the outer catch,
                // which logs it and reports it as an error.
                if (StopNeeded)
                    throw new MDSException(CultureStrings.ServiceStopRequested);

                State = MDSServicesState.Starting;

                // start synchronization service
                if (this.settings.SynchronizationSettings.SynchronizationEnabled)
                {
                    // The synchronization service is rebuilt from the current settings on every
                    // run, so settings changed between runs take effect on the next Start.
                    var servSettings = new SynchronizationServiceParameters();
                    servSettings.DBSettings = this.settings.DBSettings;
                    servSettings.PumpSyncSettings = this.settings.GetDataPumpSettings(this.settings.SynchronizationSettings.SelectedSyncProfile);
                    servSettings.SystemTitle = this.settings.GeneralSettings.SystemTitle;
                    servSettings.DSLocation = this.settings.SynchronizationSettings.DsIPAddress + ":" + this.settings.SynchronizationSettings.DsIPPort.ToString();
                    servSettings.UsedSAreas = this.settings.GeneralSettings.UsedSAreaIds;

                    servSettings.IsLockSynchRealization = this.settings.SynchronizationSettings.SynchronizationRealizationDisabled;
                    servSettings.IsLockSynchNewData = this.settings.SynchronizationSettings.SynchronizationNewDataDisabled;

                    List<Plugin> ieplugins = new List<Plugin>();
                    // The flag test keeps any plugin whose Type includes the IEPlugin bit, even
                    // when other bits are also set.
                    foreach (Plugin p in this.settings.InstalledPlugins)
                        if ((p.Type & PluginType.IEPlugin) == PluginType.IEPlugin)
                            ieplugins.Add(p);

                    // ReadOnlyCollection wraps the lists without copying them, so InstalledPlugins
                    // remains a view of the settings' own list.
                    servSettings.InstalledPlugins = new ReadOnlyCollection<Plugin>(this.settings.InstalledPlugins);
                    servSettings.InstalledIEPlugins = new ReadOnlyCollection<Plugin>(ieplugins);
                    synchronizationService = new SynchronizationService(servSettings);

                    synchronizationService.InfoChanged += new InfoChangedEventHandler(synchronizationService_InfoChanged);
                }
                else
                    synchronizationService = null;
                // Connection events are subscribed on every run and removed in the inner finally,
                // so repeated Start/Stop cycles do not stack duplicate handlers.
                this.connectionService.EndDevice += new SessionManager.EndDeviceEventHandler(connectionService_EndDevice);
                this.connectionService.ClientSessionStarted += new SessionServer.RegisterClientEventHandler(connectionService_ClientSessionStarted);
                this.connectionService.ClientSessionEnded += new SessionManager.EndSessionEventHandler(connectionService_ClientSessionEnded);
            #endregion

                // start services
                #region serviceExecution
                try
                {
                    // If DoStart throws, the inner finally still runs DoStop, so services that did
                    // start are stopped again.
                    DoStart();


                    // service is now turning
                    // NOTE. While using FormsSynchronisationContext SendMessage method 
                    // for service events posting, this service event must be posted as last 
                    // in this method!
                    State = MDSServicesState.Started;

                    // True makes the next clean-up time get computed on the first pass and again
                    // after each clean-up.
                    bool firstArcSession = true;
                    DateTime arcNextSessionTime = DateTime.Now;

                    #region serviceLoop
                    while (!StopNeeded)
                    {
                        #region checkLicenceUpdate
                        try
                        {
                            // Licence check failures are logged and the loop carries on; they
                            // never end the service.
                            if ((synchronizationService != null) && (synchronizationService.CheckLicenceUpdate()))
                                synchronizationService.UpdateLicence();
                        }
                        catch (Exception exc)
                        {
                            Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                        }
                        #endregion

                        #region NetMessage
                        try
                        {
                            // Reposts NotifyService.LastMessage as a general error event on every
                            // pass, about once a second, whether or not it changed.
                            this.OnServiceInfo(new GeneralErrorEventArgs(NotifyService.LastMessage), true);
                        }
                        catch (Exception exc)
                        {
                            Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                        }
                        #endregion

                        #region ArcCleanup
                        //check if time for Arc CleanUp ?
                        if (firstArcSession)
                        {
                            // The next clean-up time comes from the DbCleanUPSettings schedule and
                            // is recomputed only while firstArcSession is true.
                            arcNextSessionTime = SchedulerCalculator.CalculateNextArcSession(settings.DbCleanUPSettings.GetScheduleParam());
                            firstArcSession = false;
                        }

                        // time for Arc CleanUp
                        if (arcNextSessionTime <= DateTime.Now)
                        {
                            Log.Write(CultureStrings.DBCleanUpStarted, Log.MessageType.System, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));

                            // Stop All services
                            DoStop();

                            // post message on UI
                            try
                            {
                                // OnDBCleanUp posts synchronously, so this thread waits until the
                                // UI handlers return, and all services stay stopped while they
                                // run. Handler exceptions are logged, and the restart still
                                // happens.
                                this.OnDBCleanUp(new EventArgs());
                            }
                            catch (Exception exc)
                            {
                                Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                            }

                            // Without this reset the due time would stay in the past, and every
                            // later pass would stop and restart all services.
                            firstArcSession = true;
                            Log.Write(CultureStrings.DBCleanUPStoped, Log.MessageType.System, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));

                            // Start All services
                            DoStart();
                            // post message on UI
                            this.OnServiceInfo(new ServiceStateEventArgs(), true);

                        }
                        #endregion

                        // One-second poll interval for the stop flag, the licence check and the
                        // clean-up time.
                        System.Threading.Thread.Sleep(1000);
                    }
                    #endregion
                }
                catch (MDSException exc)
                {
                    // Expected service errors end the loop here and are logged and queued in
                    // NotifyService. They are not posted as a general error event, unlike
                    // exceptions that reach the outer catch.
                    Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                    NotifyService.AddMessage(exc);
                }
                finally
                {
                    // Set before unsubscribing and stopping, so callers no longer see Started
                    // during shutdown, and Stop and the Execute methods reject calls from here on.
                    State = MDSServicesState.Stoping;

                    // unsubscribe
                    if (this.settings.SynchronizationSettings.SynchronizationEnabled)
                        this.synchronizationService.InfoChanged -= new InfoChangedEventHandler(synchronizationService_InfoChanged);
                    this.connectionService.EndDevice -= new SessionManager.EndDeviceEventHandler(connectionService_EndDevice);
                    this.connectionService.ClientSessionStarted -= new SessionServer.RegisterClientEventHandler(connectionService_ClientSessionStarted);
                    this.connectionService.ClientSessionEnded -= new SessionManager.EndSessionEventHandler(connectionService_ClientSessionEnded);

                    // Stop All services
                    DoStop();
                }
                #endregion
            }
            catch (Exception exc)
            {
                // Any other exception, including one thrown by DoStart or DoStop, is logged,
                // queued and posted to the UI as a general error.
                Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                NotifyService.AddMessage(exc);
                this.OnServiceInfo(new GeneralErrorEventArgs(NotifyService.LastMessage), true);
            }
            finally
            {
                // Always the thread's last state change; once it is reached, Start may be called
                // again.
                State = MDSServicesState.Stoped;
                this.OnServiceInfo(new ServiceStateEventArgs(), true);
            }
        }

        /// <summary>
        /// Stops synchronization first, then the session manager and device connections, then every
        /// installed plugin, whether active or not. Exceptions not caught in these calls propagate
        /// to ServiceManager.
        /// </summary>
        void DoStop()
        {
            Log.Write(CultureStrings.MDSServiceStoping, Log.MessageType.System, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));

            if (this.settings.SynchronizationSettings.SynchronizationEnabled)
                this.synchronizationService.Stop();

            this.connectionService.Stop(this.settings.Connections.GetConnections());

            foreach (Plugin p in this.settings.InstalledPlugins)
                p.StopPlugin();

            Log.Write(CultureStrings.MDSServiceStoped, Log.MessageType.System, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));
        }

        void DoStart()
        {
            // Clears the receipt profile cache so profiles are loaded fresh on each start. It then
            // starts the session manager and every configured connection, then active plugins with
            // the shared service container, and last synchronization with the number of configured
            // clients.
            Log.Write(CultureStrings.MDSSErviceStarting, Log.MessageType.System, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));

            Wrappers.ReceiptProfileFactory.ClearProfileCache();
            this.connectionService.Start(this.settings.Connections.GetConnections(), this.settings.GeneralSettings.SystemId);

            foreach (Plugin p in this.settings.InstalledPlugins)
                if (p.IsActive)
                    p.StartPlugin(serviceContainer);

            if (this.settings.SynchronizationSettings.SynchronizationEnabled)
                this.synchronizationService.Start(this.settings.ClientList.Clients.Count);

            Log.Write(CultureStrings.MDSServiceStarted, Log.MessageType.System, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));
        }

        public MDSServicesManager()
        {
            // Created once per manager, so device and client state lives in one ConnectionsService
            // across all runs.
            this.connectionService = new ConnectionsService();
            this.serviceContainer = new QuaneRen.MP2003.Globals.ServiceInterfaces.ServiceContainer();
            this.serviceContainer.RegisterService(typeof(IWorkdayManager), new WorkdayManager());
        }

        private void synchronizationService_InfoChanged(object sender, InfoEventArgs args)
        {
            // Forwards synchronization progress to the UI as a DataSyncInfo event.
            this.OnServiceInfo(new SynchronizationServiceEventArgs(args.Info, MessageType.DataSyncInfo), true);
        }

        private void OnServiceInfo(ServiceEventArgs args, bool uiMessage)
        {
            // With syncType false, UIMessageSender queues the call rather than waiting for it, so
            // the worker thread is not blocked.
            this.OnServiceInfo(args, uiMessage, false);
        }

        private void OnServiceInfo(ServiceEventArgs args, bool uiMessage, bool syncType)
        {
            // The handler list is copied under the lock and invoked outside it. Subscribers added
            // or removed in the meantime do not affect this raise, and a handler cannot deadlock
            // on the lock. With uiMessage false, handlers run on the calling thread.
            EventHandler<ServiceEventArgs> temp = null;

            lock (lockServiceInfo)
            {
                /* Copy delegate to temp for thread safety */
                temp = serviceEvent;
            }

            if (temp != null)
            {
                if (uiMessage)
                    UIMessageSender.Instance().PostMessage(delegate()
                    {
                        temp(this, args);
                    }, syncType);
                else
                    temp(this, args);
            }
        }

        private void OnDBCleanUp(EventArgs args)
        {
            // Same copy-then-raise pattern as OnServiceInfo, but always posted synchronously, so
            // the worker blocks until every clean-up handler has finished.
            EventHandler<EventArgs> temp = null;

            lock (lockDBCleanUp)
            {
                /* Copy delegate to temp for thread safety */
                temp = dbCleanUp;
            }

            if (temp != null)
                UIMessageSender.Instance().PostMessage(delegate()
                {
                    temp(this, args);
                }, true);
        }


        #region PublicImplementation
        public void Start(MDSSettings settings)
        {

            // Valid only from Stoped; a call while starting, running or stopping throws. The stop
            // flag is cleared before the thread is created, so an earlier Stop cannot end the new
            // run.
            if (settings == null)
                throw new ArgumentNullException("settings");

            if (this.State != MDSServicesState.Stoped)
                throw new MDSException(CultureStrings.ServiceAlredyStarted);

            this.StopNeeded = false;
            this.settings = settings;
            serviceManager = new System.Threading.Thread(new System.Threading.ThreadStart(this.ServiceManager));
            try
            {
                if (onlineServiceChannel == null)
                {
                    // The string is passed as the channel name, and the port comes from the
                    // on-line port setting.
                    onlineServiceChannel = new System.Runtime.Remoting.Channels.Tcp.TcpServerChannel("E60FEFD1-8319-439f-8891-AD119D28D348", settings.SynchronizationSettings.OnLinePort);
                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(onlineServiceChannel, false);
                }
                serviceManager.Start();
            }
            catch (Exception exc)
            {
                // Channel or thread start failures are logged and not rethrown. The state is reset
                // so that Start can be called again.
                Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                State = MDSServicesState.Stoped;
            }
        }

        public void Stop()
        {
            // Only requests a stop and returns before the worker has finished. While the state is
            // Starting or Stoping the call has no effect.
            if (this.State != MDSServicesState.Started)
                return;

            this.StopNeeded = true;
        }

        /// <summary>
        /// Custom accessors take lockServiceInfo so that subscriptions cannot race with the copy
        /// taken in OnServiceInfo.
        /// </summary>
        public event EventHandler<ServiceEventArgs> ServiceEvent
        {
            add
            {
                lock (lockServiceInfo)
                {
                    serviceEvent += value;
                }
            }
            remove
            {
                lock (lockServiceInfo)
                {
                    serviceEvent -= value;
                }
            }
        }

        public void ExecuteConnectionAction(MDSConnectionServiceAction action, BaseConnectionSettings connection)
        {

            // Requires Started. Locking on connectionService serializes these actions with client
            // actions from other threads. connection is ignored by StartAll and StopAll, which act
            // on all configured connections; the single-connection actions throw
            // ArgumentNullException from ConnectionsService when it is null.
            if (State != MDSServicesState.Started)
                throw new MDSException(CultureStrings.ServiceNotStarted);

            lock (connectionService)
            {
                switch (action)
                {
                    case MDSConnectionServiceAction.StartAll:
                        this.connectionService.StartAllDeviceConnections(settings.Connections.GetConnections());
                        break;

                    case MDSConnectionServiceAction.StopAll:
                        this.connectionService.StopAllDeviceConnections(settings.Connections.GetConnections());
                        break;

                    case MDSConnectionServiceAction.Add:
                        this.connectionService.AddDeviceConnection(connection);
                        break;

                    case MDSConnectionServiceAction.Remove:
                        this.connectionService.RemoveDeviceConnection(connection);
                        break;

                    case MDSConnectionServiceAction.Start:
                        this.connectionService.StartDeviceConnection(connection);
                        break;

                    case MDSConnectionServiceAction.Stop:
                        this.connectionService.StopDeviceConnection(connection);
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public void ExecuteClientAction(MDSClientAction action, Client client)
        {
            // Replace is a remove followed by an add, so it throws MDSException when the client id
            // is not registered yet.
            if (client == null)
                throw new ArgumentNullException("client");

            if (State != MDSServicesState.Started)
                throw new MDSException(CultureStrings.ServiceNotStarted);

            lock (connectionService)
            {
                switch (action)
                {
                    case MDSClientAction.Add:
                        this.connectionService.AddClient(client.Id, client.SAreaId);
                        break;

                    case MDSClientAction.Remove:
                        this.connectionService.RemoveClient(client.Id);
                        break;

                    case MDSClientAction.Replace:
                        this.connectionService.RemoveClient(client.Id);
                        this.connectionService.AddClient(client.Id, client.SAreaId);
                        break;

                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public void SetClientCount(int count)
        {
            // Zero is accepted. With synchronization disabled, the call does nothing after the
            // argument and state checks.
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");

            if (State != MDSServicesState.Started)
                throw new MDSException(CultureStrings.ServiceNotStarted);

            if (!this.settings.SynchronizationSettings.SynchronizationEnabled)
                return; 

            this.synchronizationService.SetClientCount(count);
        }

        /// <summary>
        /// Custom accessors take lockDBCleanUp so that subscriptions cannot race with the copy
        /// taken in OnDBCleanUp.
        /// </summary>
        public event EventHandler<EventArgs> DBCleanUp
        {
            add
            {
                lock (lockDBCleanUp)
                {
                    dbCleanUp += value;
                }
            }
            remove
            {
                lock (lockDBCleanUp)
                {
                    dbCleanUp -= value;
                }
            }
        }

        #endregion

        public static IMPDataBase CreateAndOpenDBAccess(DataBaseSettings dbSettings)
        {
            // Static helper independent of the running service. The opened database object is
            // returned to the caller, not kept by this class.
            if (dbSettings == null)
                throw new ArgumentNullException("dbSettings");

            MPBaseMediator db = new MPBaseMediator();
            db.Open(dbSettings.GetHashtable(), true, false);
            return db;
        }
    }
}
