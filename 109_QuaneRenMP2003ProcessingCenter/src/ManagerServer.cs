/*
 * Acts as the remotely controlled manager of the processing service: it loads settings from the
 * database, starts and stops the processing server singleton, the optional data-delivery client
 * and the database cleaner, and answers state, settings, event-log and problem-document queries.
 * Nearly every public member takes the same lock, so start, stop and queries never interleave.
 * Component events write status strings into one shared ServerState, which GetState copies and
 * returns to callers. Failures are logged and rethrown through ExceptionHelper.CreateException
 * with a localized message. Start needs currentState to exist first, and it is created only by the
 * CreateServiceState override.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.SyncService;
using QuaneRen.MP2003.SyncService.DataSyncClient;
using QuaneRen.MP2003.Globals;
using Log = QuaneRen.Globals.Log;
using MPLogInfoHolder = QuaneRen.MP2003.Globals.MPLogInfoHolder;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.ProcessingCenter.SystemEventLoading;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.ProcessingCenter.RequestDataAccess;
using NotifyService = QuaneRen.Globals.NotifyService;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;

namespace QuaneRen.MP2003.ProcessingCenter
{
    class ManagerServer : BaseServiceManager,
        IRemoteServer
    {        
        #region Private membersctream

        /// <summary>
        /// Shared monitor for every public operation, so start, stop, settings changes and queries
        /// run one at a time.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Settings in effect; replaced on Start and LoadCurrentSettings, and updated in place when
        /// SaveSettings succeeds.
        /// </summary>
        private Settings.SettingsContainer currentSettings;
        
        /// <summary>
        /// Shared with the base class through CreateServiceState and filled in by the event
        /// handlers below; null until that override has run.
        /// </summary>
        private ServerState currentState;

        private SettingsLoader settingsLoader;

        private SystemEventLoader systemEventLoader;

        private ProblemDocumentsLoader problemDocumentsLoader;

        private MPDataServerClient dataServerClient;

        private SynchronizationGuardian synchronizationGuardian;
        #endregion

        /// <summary>
        /// Wires up the components before any start; the guardian gets the same data client
        /// instance and the processing server singleton.
        /// </summary>
        public ManagerServer()
        {
            settingsLoader = new SettingsLoader();
            systemEventLoader = new SystemEventLoader();
            problemDocumentsLoader = new ProblemDocumentsLoader();
            dataServerClient = new MPDataServerClient();
            dataServerClient.InfoChanged += dataServerClient_InfoChanged;

            // Subscribes to the singleton's event for the lifetime of this manager; only Dispose's
            // unsubscription of InfoChanged is paired with these subscriptions.
            ProcessingServer.Instance.ProcessingInfo += Instance_ProcessingInfo;
            synchronizationGuardian = new SynchronizationGuardian(dataServerClient, ProcessingServer.Instance);
        }

        #region IRemoteServer Members
        public bool IsRunning
        {
            get
            {
                // Read without the lock, so it can change right after it is returned.
                return currentState.IsRunning;
            }
        }

        /// <summary>
        /// Runs the start sequence in a fixed order: load settings, start processing, optionally
        /// start delivery, then launch the cleaner. IsRunning becomes true only after every step
        /// has succeeded.
        /// </summary>
        public void Start()
        {
            lock (locker)
            {
                if (currentState.IsRunning)
                {
                    throw new InvalidOperationException(CultureString.ServerAlreadyRunning);
                }

                Log.Write(CultureString.ManagerServerStartBegin, Log.MessageType.Info, this);
                
                try
                {
                    // Settings are always reloaded from the database on start, so edits saved
                    // since the last run take effect here.
                    currentSettings = settingsLoader.LoadSettings();
                }
                catch (Exception e)
                {
                    var exception = new RemoteDbException(CultureString.DbSettingsLoadingError, e);
                

                    Log.Write(exception, Log.MessageType.Error, this);
                    // Record the failure before throwing; it is cleared on the next successful
                    // load.
                    currentState.WasDbError = true;
                    throw ExceptionHelper.CreateException(CultureString.DbSettingsLoadingError, e);
                }

                currentState.WasDbError = false;

                try
                {                  
                    if (currentSettings.CommonSettings.RootFlag)
                    {
                        Log.Write(CultureString.ManagerServerStartAsRoot, Log.MessageType.Info, this);
                    }
                    else
                    {
                        Log.Write(CultureString.MangerServerStartAsChild, Log.MessageType.Info, this);
                    }

                    // The processing server gets its own clone rather than the object stored in
                    // currentSettings.
                    ProcessingServer.Instance.Start((Settings.SettingsContainer)currentSettings.Clone());

                    // Запускаем ДД
                    if (currentSettings.DeliverySettings.RunDelivery)
                    {
                        Log.Write(CultureString.DataDeliveryStart, Log.MessageType.Info, this);
                        dataServerClient.Run(GetPumpParam());
                        // Remembered so Stop only stops the delivery client when Start actually
                        // ran it.
                        currentState.IsSynchronizationLaunched = true;
                    }

                    dbCleanerManager.Launch(currentSettings.DbSettings.SchedulerParam, currentSettings.DbSettings.JournalRecordsLifePeriod);

                }
                catch (Exception e)
                {
                    var exception = new Exception(CultureString.UnableToStartServer, e);
                    Log.Write(exception, Log.MessageType.Error, this);
                    currentState.IsRunning = false;
                    currentState.IsSynchronizationLaunched = false;
                    ProcessingServer.Instance.Stop();
                    dataServerClient.Stop();
                    dbCleanerManager.Stop();
                    throw ExceptionHelper.CreateException(CultureString.UnableToStartServer, e);                                  
                }

                Log.Write(CultureString.ManagerServerStartEnd, Log.MessageType.Info, this);
                currentState.IsRunning = true;
            }
        }

        /// <summary>
        /// Fails with InvalidOperationException when not running; otherwise stops processing, then
        /// delivery if it was launched, then the cleaner.
        /// </summary>
        public void Stop()
        {
            lock (locker)
            {
                if (!currentState.IsRunning)
                {
                    throw new InvalidOperationException(CultureString.ServerAlreadyStopped);
                }

                // Cleared before the components are stopped, so even if stopping throws, the
                // manager is reported as stopped and a repeat Stop fails with
                // ServerAlreadyStopped.
                currentState.IsRunning = false;
                Log.Write(CultureString.ManagerServerStopStart, Log.MessageType.Info, this);

                try
                {
                    ProcessingServer.Instance.Stop();

                    if (currentState.IsSynchronizationLaunched)
                    {
                        dataServerClient.Stop();
                        currentState.IsSynchronizationLaunched = false;
                    }

                    dbCleanerManager.Stop();
                }
                catch (Exception e)
                {
                    var exception = new InvalidOperationException(CultureString.ServerStoppingError, e);
                    Log.Write(exception, Log.MessageType.Error, this);

                    throw ExceptionHelper.CreateException(CultureString.ServerStoppingError, e);
                }

                Log.Write(CultureString.ManagerServerStopEnd, Log.MessageType.Info, this);
            }
        }

        // Для вызова из вне
        public ServerState GetState()
        {
            // Returns a snapshot: the clone is enriched with cleaner info and the last
            // notification message, so callers never hold the live state object.
            lock (locker)
            {
                try
                {
                    var lastState = (ServerState)currentState.Clone();

                    lastState.DbCleaningInfo = dbCleanerManager.GetCleaningInfo();
                    lastState.LastErrorString = NotifyService.LastMessage;

                    return lastState;
                }
                catch (Exception e)
                {
                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, e);
                }                
            }

        }

        /// <summary>
        /// Reads fresh settings for the caller without replacing currentSettings; only a failure
        /// changes state, by setting WasDbError.
        /// </summary>
        public Settings.SettingsContainer LoadSettings()
        {
            lock (locker)
            {
                try
                {
                    return settingsLoader.LoadSettings();
                }
                catch (Exception e)
                {
                    var exception = new RemoteDbException(CultureString.DbSettingsLoadingError, e);

                    Log.Write(exception, Log.MessageType.Error, this);

                    currentState.WasDbError = true;

                                        
                    throw ExceptionHelper.CreateException(CultureString.DbSettingsLoadingError, e);
                }
            }
        }

        
        /// <summary>
        /// Persists first and updates the in-memory settings only once the database write has
        /// succeeded. A null argument throws before anything is saved.
        /// </summary>
        public void SaveSettings(Settings.SettingsContainer settingsContainer)
        {
            lock (locker)
            {
                // Checked outside the try, so the ArgumentNullException reaches the caller
                // unwrapped.
                if (settingsContainer == null)
                {
                    throw new ArgumentNullException("settingsContainer");
                }

                try
                {
                    settingsLoader.SaveSettings(settingsContainer);
                }
                catch (Exception e)
                {
                    var exception = new RemoteDbException(CultureString.SettingsSavingError, e);
                    Log.Write(exception, Log.MessageType.Error, this);

                    currentState.WasDbError = true;

                    throw ExceptionHelper.CreateException(CultureString.SettingsSavingError, e);
                }

                Log.Write(CultureString.SettingsSavingSuccess, Log.MessageType.Info, this);

                // Настройки успешно записаны в базу данных. Клонируем их во внутренние настройки программы.
                settingsContainer.CloneTo(currentSettings);
                // Keeps the system id used in log entries in step with the newly saved settings.
                MPLogInfoHolder.LogParam.SystemID = currentSettings.CommonSettings.SystemId;
            }
            

        }

        /// <summary>
        /// Unlike LoadSettings, a failure here does not set WasDbError.
        /// </summary>
        public DBParam GetDbParameter()
        {
            lock (locker)
            {
                try
                {
                    return settingsLoader.LoadDbParam();
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
                }
            }
            
        }
      

        /// <summary>
        /// After this.SetDbParam succeeds, the caller gets a new container filled by copying
        /// currentSettings, not the live object. On failure the exception is wrapped and nothing is
        /// returned.
        /// </summary>
        public void SetDbParameters(DBParam dbParameter, out Settings.SettingsContainer container)
        {
            lock (locker)
            {
                try
                {
                    container = null;

                    this.SetDbParam(dbParameter);

                    container = new Settings.SettingsContainer();
                    currentSettings.CloneTo(container);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, e);
                }
            }
        }

        /// <summary>
        /// A null filter throws before the loader is called; any loader failure is logged and
        /// wrapped as RequestUnknownError.
        /// </summary>
        public ICollection<SystemEvent> GetSystemEvents(SystemEventFilter filter)
        {
            lock (locker)
            {
                if (filter == null)
                {
                    throw new ArgumentNullException("filter");
                }

                try
                {
                    return systemEventLoader.LoadSystemEvents(filter);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, e);
                }
            }
        }

        public ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter)
        {
            lock (locker)
            {
                if (filter == null)
                {
                    throw new ArgumentNullException("filter");
                }

                try
                {
                    // Unlike GetSystemEvents, the log query is also scoped by the current
                    // settings' system id, so it needs loaded settings.
                    return systemEventLoader.LoadSystemLog(filter, currentSettings.CommonSettings.SystemId);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, e);
                }
            }
        }

        //
        // получает информацию о синхронизации
        //
        // может вызываться, даже если сервер не запущен - возвратится пустой список
        //

        public IEnumerable<ProcessingSyncInfo> GetProcessingSyncClients()
        {
            lock (locker)
            {
                try
                {
                    // IsRunning is checked under the lock, so Start or Stop cannot change it
                    // halfway through the call.
                    return currentState.IsRunning
                        ? ProcessingServer.Instance.CreateProcessingSyncClientsList()
                        : new List<ProcessingSyncInfo>();
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, e);
                }
            }
        }

        public void ClearErrorMessage()
        {
            lock (locker)
            {
                try
                {
                    // Clears the list that GetState reads its LastErrorString from through
                    // NotifyService.LastMessage.
                    NotifyService.ClearErrorList();
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
                }
            }
        }

        public void CleanDb()
        {
            lock (locker)
            {
                try
                {   
                    // A manual run uses the same journal lifetime that Start passes to the
                    // scheduled cleaner.
                    dbCleanerManager.CleanDb(currentSettings.DbSettings.JournalRecordsLifePeriod);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
                }
            }
        }

        public void StopDbCleaning()
        {
            lock (locker)
            {
                try
                {
                    dbCleanerManager.StopCleaning();
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
                }
            }
        }

        /// <summary>
        /// Has no try block, so any failure from Log.SplitLog reaches the caller unwrapped and
        /// unlogged.
        /// </summary>
        public void StartNewLogFile()
        {
            lock (locker)
            {
                Log.SplitLog();
            }
        }

        public IEnumerable<ProblemBackAccountTransDoc> LoadProblemBackAccountTransDocs(out int loadedRecordsCount, out int totalRecords)
        {
            lock (locker)
            {
                try
                {
                    // Upper bound passed to the loader; both counts come back through the out
                    // parameters so the caller can see them.
                    int maxCountToLoad = 10000;
                    return problemDocumentsLoader.LoadProblemBackAccountTransDocs(maxCountToLoad, out loadedRecordsCount, out totalRecords);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
                }
            }
        }

        public IEnumerable<ProblemRequest> GetProblemRequests()
        {
            lock (locker)
            {
                try
                {
                    // A fresh data-access stack is built on every call from the current database
                    // parameters, so it follows any change made through SaveSettings or
                    // SetDbParameters.
                    var parameters = ConnectionParametersHelper.CreateConnectionParameters(currentSettings.DbSettings.DbParam);
                    var dataProvider = new DbDataProvider
                    {
                        ConnectionParameters = parameters
                    };

                    var primaryKeyholder = new DbPrimaryKeyHolder(parameters);
                    var dbContextManager = new DbContextManager(dataProvider, primaryKeyholder);

                    // The gateway is given an AllowAllPermissionChecker rather than a checker tied
                    // to any user.
                    var permissionChecker = new AllowAllPermissionChecker();
                    var gateway = new RequestGateway(dbContextManager, permissionChecker);
                    return gateway.LoadProblemRequests();
                }
                catch (Exception e)
                {
                    Log.Write(e, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Unsubscribes from the delivery client first, so its events stop changing the state
        /// during shutdown, then stops only if running, which avoids Stop's already-stopped
        /// exception.
        /// </summary>
        public override void Dispose()
        {            
            dataServerClient.InfoChanged -= dataServerClient_InfoChanged;

            if (currentState.IsRunning)
            {
                Stop();
            }
        }

        #endregion


        #region Private methodsa
        // Возвращает параметры ПД, представленные в виде Dictionary
        Hashtable GetPumpParam()
        {
            // Builds the delivery client's parameter table from the current profile and common
            // settings. The remaining entries are fixed: for example SalesArea is always "0", the
            // role is Client and scheduled mode is off.
            var parameters = new Hashtable();

            // Needs currentSettings to be loaded; Start calls this only after LoadSettings has
            // succeeded.
            var userProfile = currentSettings.DeliverySettings.CurrentProfile;

            parameters[DBConst.PumpPingTime]            = userProfile.PingTime;
            parameters[DBConst.PacketSize]              = userProfile.RecordLimit;
            parameters[DBConst.PumpErrorTime]           = userProfile.ErrorBlockingTime;
            parameters[DBConst.SystemName]              = currentSettings.CommonSettings.SystemName;
            parameters[DBConst.PumpReplyTimeout]        = userProfile.ReplyTimeout;
            parameters[DBConst.PumpServerLocation]      = currentSettings.DeliverySettings.ServerAddress;
            parameters[DBConst.SalesArea]               = "0";
            parameters[DBConst.PumpNumReconnect]        = userProfile.ReconnectLimit;
            parameters[DBConst.PumpPacketsInterval]     = userProfile.PacketsInterval;
            parameters[DBConst.PumpDirMaxPackets]       = userProfile.DirPacketsLimit;
            parameters[DBConst.PumpSendOnlySales]       = false;
            parameters[DBConst.RoleType]                = RoleType.Client;
            parameters[DBConst.SystemType]              = SystemType.Ether;
            parameters[DBConst.PumpCycleSrvDisconnect]  = false;
            parameters[DBConst.UseSAreaMgr]             = false;
            parameters[DBConst.PumpLicConnections]      = new Dictionary<int, int>();
            parameters[DBConst.PumpIsScheduled]         = false;    // Режим работы ПД (DELIVERY || SCHEDULED)

            return parameters;
        }

        /// <summary>
        /// Stores the delivery client's latest status text in the shared state; it is taken without
        /// the lock.
        /// </summary>
        private void dataServerClient_InfoChanged(object sender, InfoEventArgs args)
        {
            currentState.SyncStatusString = args.Info;
        }

        /// <summary>
        /// Sends each processing service's message to its own status field; service types not
        /// listed here are ignored.
        /// </summary>
        private void Instance_ProcessingInfo(object sender, ProcessingInfoEventArgs e)
        {
            switch (e.ServiceType)
            {
                case ProcessingServiceTypes.ClientAccountSync:
                    currentState.ClientAccountSyncServiceStatus = e.Message;
                    break;
                case ProcessingServiceTypes.ProcessingMchDocs:
                    currentState.ProcessAccountServiceStatus = e.Message;
                    break;
                case ProcessingServiceTypes.LoyaltySync:
                    currentState.LoyaltyIntegrationServiceState = e.Message;
                    break;

            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// This manager identifies itself as the Ether system with the RemoteManager role, while
        /// the delivery client it starts gets the Client role from GetPumpParam.
        /// </summary>
        protected override SystemType GetSystemType()
        {
            return SystemType.Ether;
        }

        protected override RoleType GetRoleType()
        {
            return RoleType.RemoteManager;
        }

        /// <summary>
        /// Passes the call to settingsLoader with no error handling, so its exceptions reach the
        /// caller unwrapped.
        /// </summary>
        protected override int LoadStartUpDbTimeout()
        {
            return settingsLoader.LoadStartupDbTimeout();
        }

        /// <summary>
        /// Same load as GetDbParameter but outside the lock, and the error is logged with the Error
        /// type.
        /// </summary>
        protected override DBParam LoadDbParam()
        {
            try
            {
                return settingsLoader.LoadDbParam();
            }
            catch (Exception e)
            {
                Log.Write(e, Log.MessageType.Error, this);
                throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
            }
        }

        /// <summary>
        /// Only the database write matters here; the container that settingsLoader hands back is
        /// thrown away and failures are not logged.
        /// </summary>
        protected override void SaveDbParam(DBParam dbParam)
        {
            Settings.SettingsContainer unusedSettingsContainer;

            try
            {
                settingsLoader.SetDbParameters(dbParam, out unusedSettingsContainer);
            }
            catch (Exception e)
            {
                throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, e);
            }
        }

        protected override BaseServiceState CreateServiceState()
        {
            // The same instance is stored here and returned, so the base class and this manager
            // work on one shared state object.
            currentState = new ServerState();
            return currentState;
        }

        // у нас нет подкапотной инициализации
        protected override void ProceedInitialization()
        {
        }

        /// <summary>
        /// Replaces currentSettings and returns only the two values the base class receives,
        /// SystemId and RunOnStartup; it runs without the lock.
        /// </summary>
        protected override BaseServiceSettings LoadCurrentSettings()
        {
            try
            {
                currentSettings = settingsLoader.LoadSettings();
                return new BaseServiceSettings
                {
                    SystemId = currentSettings.CommonSettings.SystemId,
                    RunOnStartup = currentSettings.CommonSettings.RunOnStartup
                };
            }
            catch (Exception e)
            {
                var exception = new RemoteDbException(CultureString.DbSettingsLoadingError, e);
                
                Log.Write(exception, Log.MessageType.Error, this);
                currentState.WasDbError = true;
                throw ExceptionHelper.CreateException(CultureString.DbSettingsLoadingError, e);
            }
        }

        /// <summary>
        /// Delegates to Start, so the same lock, the already-running check and the rollback apply.
        /// </summary>
        protected override void StartServer()
        {
            Start();
        }

        protected override BaseVersion GetSupportedVersion()
        {
            // Reports the fixed supported version "4.0".
            return new BaseVersion("4.0");
        }
        #endregion
    }
}
