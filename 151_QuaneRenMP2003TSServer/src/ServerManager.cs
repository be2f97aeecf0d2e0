namespace QuaneRen.MP2003.TSServer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using ManagmentConsole.ServiceManagerBase;
    using ProcessingCenter.RemoteServiceBase;
    using RemoteAccess;
    using CommonUnits.DataAccess;
    using DBManager.Updater;
    using DeviceSupport;
    using Entities;
    using EventLoading;
    using Globals;
    using QuaneRen.MP2003.DeviceSupport.Entities;
    
    using Service;
    using Settings;
    using SettingsDbAccess;
    using SyncService;
    using SyncService.DataSyncClient;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.Globals;

    /// <summary>
    /// Manages a server.
    /// </summary>
    internal class ServerManager : BaseServiceManager, IRemoteServer
    {
        #region locker

        /// <summary>
        /// Locks access to manager.
        /// </summary>
        private object locker = new object();

        #endregion

        #region inner fields

        /// <summary>
        /// Represents a state of a server.
        /// </summary>
        private ServerState currentState;

        /// <summary>
        /// Manages clients.
        /// </summary>
        private MPDataServerClient dataServerClient;

        /// <summary>
        /// Loads settings.
        /// </summary>
        private SettingsLoader settingsLoader;

        /// <summary>
        /// Contains system events.
        /// </summary>
        private EventLoader eventLoader;

        /// <summary>
        /// Contains servers settings.
        /// </summary>
        private SettingsContainer currentSettings;

        /// <summary>
        /// Manages mapping device with content sysObjKey
        /// </summary>
        private DeviceManager deviceController;

		/// <summary>
		/// Mediator, which handles delivery and device managment
		/// </summary>
		private DeviceMediator deviceMediator;

        #endregion

        #region constructor

        /// <summary>
        /// Create ServerManager.
        /// </summary>
        public ServerManager()
        {
            settingsLoader = new SettingsLoader();

            eventLoader = new EventLoader();
            dataServerClient = new MPDataServerClient();

            // The handler is attached in the constructor, so the sync status is tracked from
            // creation until Dispose detaches it.
            dataServerClient.InfoChanged += new InfoChangedEventHandler(dataServerClient_InfoChanged);
        }

        #endregion

        /// <summary>
        /// Start server.
        /// </summary>
        public void Start()
        {
            lock (locker)
            {
                // This check runs outside the try blocks, so the caller receives this exception
                // unwrapped.
                if (currentState.IsRunning)
                    throw new InvalidOperationException(CultureStrings.ServerAlreadyRunning);

                Log.Write(CultureStrings.ManagerServerStartBegin, Log.MessageType.Info, this);

                //Loads settings     
                try
                {
                    currentSettings = settingsLoader.LoadSettings();
                }
                catch (Exception e)
                {
                    RemoteServiceException ex = new RemoteServiceException(CultureStrings.DbSettingsLoadingError, e);
                    Log.Write(ex, Log.MessageType.Error, this);
                    currentState.WasDbError = true;
                    throw ExceptionHelper.CreateException(CultureStrings.DbSettingsLoadingError, e);
                }

                // The DB error flag is cleared only after settings have loaded successfully.
                currentState.WasDbError = false;
              
                //Starts main part of the TS server
                try
                {
                    // A TSException from the main part is tolerated. Startup goes on with
                    // IsMainServerLaunched left false, and delivery and the cleaner still start.
                    // Any other exception rolls the whole start back and is rethrown.
                    TSServer.Instance.Start(currentSettings.CommonSettings, currentSettings.ServiceSettings); //main part                                        
                }
                catch (TSException)
                {
                    currentState.IsMainServerLaunched = false;
                    Log.Write(CultureStrings.UnableToStartMainService, Log.MessageType.Error, this);
                }
                catch (Exception e)
                {
                    Exception ex = new Exception(CultureStrings.UnableToStartServerInCaseOfTsSErverError, e);
                    Log.Write(ex, Log.MessageType.Error, this);
                    //Rollback operations.
                    currentState.IsMainServerLaunched = false;
                    currentState.IsRunning = false;
                    currentState.IsSynchronizationLaunched = false;

                    // The main part may have come partly up before failing, so it is stopped here
                    // if it reports running.
                    if (TSServer.Instance.IsRunning)
                        TSServer.Instance.Stop();

                    throw ExceptionHelper.CreateException(CultureStrings.UnableToStartServerInCaseOfTsSErverError, e);
                }


                try
                {
                    //Starts synchronization part of the TS server
                    if (currentSettings.DeliverySettings.RunDelivery)
                    {
                        Log.Write(CultureStrings.DataDeliveryStart, Log.MessageType.Info, this);
                        
                        // The pump parameters come from deviceMediator, which is created only in
                        // ProceedInitialization, so initialization has to run before Start.
                        dataServerClient.Run(deviceMediator.GetPumpParam());

                        currentState.IsSynchronizationLaunched = true;
                    }

                    // The journal cleaner is launched whether or not delivery is enabled.
                    dbCleanerManager.Launch(currentSettings.DbSettings.SchedulerParam, currentSettings.DbSettings.JournalRecordsLifePeriod);
                }
                catch (Exception e)
                {
                    var ex = new Exception(CultureStrings.UnableToStartServer, e);
                    Log.Write(ex, Log.MessageType.Error, this);
                    //Rollback operations.
                    currentState.IsRunning = false;
                    currentState.IsSynchronizationLaunched = false;
                    // The rollback stops the client and the cleaner unconditionally, even if the
                    // failure came before either of them was started.
                    dataServerClient.Stop();
                    dbCleanerManager.Stop();

                    if (TSServer.Instance.IsRunning)
                        TSServer.Instance.Stop();

                    throw ExceptionHelper.CreateException(CultureStrings.UnableToStartServer, e);
                }

                Log.Write(CultureStrings.ManagerServerStartEnd, Log.MessageType.Info, this);

                // IsRunning becomes true only after every step has succeeded, so any failed start
                // leaves the server reported as stopped.
                currentState.IsRunning = true;
            }
        }

        /// <summary>
        /// Stop server.
        /// </summary>
        public void Stop()
        {
            lock (locker)
            {
                if (!currentState.IsRunning)
                    throw new InvalidOperationException(CultureStrings.ServerAlreadyStopped);

                // IsRunning is cleared before the parts are stopped. If stopping throws, the
                // server is still reported as stopped, and a second Stop call throws
                // ServerAlreadyStopped instead of retrying.
                currentState.IsRunning = false;

                Log.Write(CultureStrings.ManagerServerStopStart, Log.MessageType.Info, this);

                try
                {
                    //Stops main part of the TS server
                    if (TSServer.Instance.IsRunning)
                        TSServer.Instance.Stop();

                    //Stops synchronization part of the TS server
                    if (currentState.IsSynchronizationLaunched)
                    {
                        dataServerClient.Stop();
                        currentState.IsSynchronizationLaunched = false;
                    }

                    //Stops db cleaner
                    dbCleanerManager.Stop();
                }
                catch (Exception e)
                {
                    var ex = new InvalidOperationException(CultureStrings.ServerStoppingError, e);
                    Log.Write(ex, Log.MessageType.Error, this);
                    throw ExceptionHelper.CreateException(CultureStrings.ServerStoppingError, e);
                }

                Log.Write(CultureStrings.ManagerServerStopEnd, Log.MessageType.Info, this);
            }
        }

        /// <summary>
        /// Provides information about current server state.
        /// </summary>
        public ServerState GetState()
        {
            lock (locker)
            {
                try
                {
                    ServerState state;
                    // A copy is returned so that callers cannot alter the live state object.
                    state = (ServerState)currentState.Clone(); // clone to not allow changes from outside
                    state.DbCleaningInfo = dbCleanerManager.GetCleaningInfo();
                    state.LastErrorString = NotifyService.LastMessage;
                    // This flag is taken from the live main part rather than from the stored
                    // state, so it reflects crashes after Start.
                    state.IsMainServerLaunched = TSServer.Instance.IsRunning;
                    return state;
                }
                catch (Exception e)
                {
                    throw ExceptionHelper.CreateException(CultureStrings.GettingStateError, e);
                }
            }
        }

        /// <summary>
        /// Loads settings.
        /// </summary>
        public SettingsContainer LoadSettings()
        {
            lock (locker)
            {
                try
                {
                    return settingsLoader.LoadSettings();
                }
                catch (Exception e)
                {
                    RemoteServiceException ex = new RemoteServiceException(CultureStrings.DbSettingsLoadingError, e);
                    Log.Write(ex, Log.MessageType.Error, this);
                    currentState.WasDbError = true;

                    throw ExceptionHelper.CreateException(CultureStrings.DbSettingsLoadingError, e);
                }
            }

        }

        /// <summary>
        /// Saves settings.
        /// </summary>
        public void SaveSettings(SettingsContainer settingsContainer)
        {
            lock (locker)
            {
                if (settingsContainer == null)
                    throw new ArgumentNullException("settingsContainer");

                try
                {
                    settingsLoader.SaveSettings(settingsContainer);
                }
                catch (Exception e)
                {
                    var ex = new RemoteServiceException(CultureStrings.SettingsSavingError, e);
                    Log.Write(ex, Log.MessageType.Error, this);
                    currentState.WasDbError = true;

                    throw ExceptionHelper.CreateException(CultureStrings.SettingsSavingError, e);
                }

                Log.Write(CultureStrings.SettingsSavingSuccess, Log.MessageType.Info, this);

                // Copying into the existing object, rather than replacing it, keeps every holder
                // of currentSettings in step. It happens only after the save succeeded, so a
                // failed save leaves the in-memory settings unchanged.
                settingsContainer.CloneTo(currentSettings);
				// The log system id follows the saved settings immediately, without a restart.
				MPLogInfoHolder.LogParam.SystemID = currentSettings.CommonSettings.SystemId;
            }
        }

        /// <summary>
        /// Gets DB connection parameters
        /// </summary>
        /// <returns>DB connection parameters</returns>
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
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }

        /// <summary>
        /// Sets DB connection parameters
        /// </summary>
        /// <param name="dbParameter">Parameters to connect to server DB</param>
        public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
        {
            lock (locker)
            {
                try
                {
                    // The out parameter is set first so that it holds null if anything below
                    // throws.
                    container = null;

                    base.SetDbParam(dbParameter);

                    container = new SettingsContainer();
                    // The returned container is a copy of the in-memory settings. It is not
                    // reloaded from the new database here.
                    currentSettings.CloneTo(container);
                }
                catch (Exception e)
                {
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }

        #region Events methods

        /// <summary>
        /// Return system events of synchronization
        /// using filter parameters.
        /// </summary>
        /// <returns>Synchronization system events.</returns>
        public ICollection<SystemEvent> GetSynchronizationEvents(SystemEventFilter filter)
        {
            lock (locker)
            {
                try
                {
                    // This check sits inside the try, so a null filter reaches the caller wrapped
                    // as OperationUnknownError.
                    if (filter == null)
                        throw new ArgumentNullException("filter");

                    return eventLoader.LoadSynchronizationEvents(filter);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }

        /// <summary>
        /// Return journal events
        /// using filter parameters.
        /// </summary>
        /// <returns>Journal events.</returns>
        public ICollection<SystemEvent> GetJournalEvents(SystemEventFilter filter)
        {
            lock (locker)
            {
                try
                {
                    if (filter == null)
                        throw new ArgumentNullException("filter");

                    // Journal events are filtered by the system id of the loaded settings, so
                    // settings must have been loaded before this call.
                    return eventLoader.LoadJournalEvents(filter, currentSettings.CommonSettings.SystemId);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }
        #endregion
        /// <summary>
        /// Clear last error message.
        /// </summary>
        public void ClearErrorMessage()
        {
            lock (locker)
            {
                try
                {
                    NotifyService.ClearErrorList();
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }

        /// <summary>
        /// Clean DB.
        /// </summary>
        public void CleanDb()
        {
            lock (locker)
            {
                try
                {
                    dbCleanerManager.CleanDb(currentSettings.DbSettings.JournalRecordsLifePeriod);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }

        /// <summary>
        /// Stop DB cleaning.
        /// </summary>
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
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }

        /// <summary>
        /// Force close current log file and creates new one.
        /// </summary>
        public void StartNewLogFile()
        {
            lock (locker)
            {
                try
                {
                    Log.SplitLog();
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
                }
            }
        }

		/// <summary>
		/// return devices, that are already assigned for trading server.
		/// </summary>
		/// <returns> List of assigned devices. </returns>
		public IEnumerable<ServedDevice> GetServedDevice()
		{
			lock (locker)
			{
				try
				{
					return deviceController.GetServedDevice();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Loads all created devices
		/// </summary>
		/// <returns>List of devices</returns>
		public IEnumerable<Device> GetDevices()
		{
			lock (locker)
			{
				try
				{
					return deviceController.GetDevices();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Loads all created devices, which belong to specified device group type
		/// </summary>
		/// <param name="targetType">Targeted device group type</param>
		/// <returns>List of devices, which belongs to specified device group type</returns>
		public IEnumerable<ServedDevice> GetDevices(DeviceGroupType targetType)
		{
			lock (locker)
			{
				try
				{
					return deviceController.GetDevices(targetType);
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Returns list of all available drivers
		/// </summary>
		/// <returns>List of available drivers</returns>
		public IEnumerable<DriverDevice> GetDrivers()
		{
			lock (locker)
			{
				try
				{
					return deviceController.GetDriverDevices();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Creates new object of specified driver
		/// </summary>
		/// <param name="driverDevice">Driver, that is template for created device</param>
		public ServedDevice CreateNewDevice(DriverDevice driverDevice)
		{
			lock (locker)
			{
				try
				{
					var d = deviceController.CreateNewDevice(driverDevice);

					// A newly created device has no assignment yet, so it is wrapped with null.
					return new ServedDevice(d, null);
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Save device to storage
		/// </summary>
		/// <param name="changedDevices">Changed devices</param>
		/// <param name="addedDevices">Added devices</param>
		/// <param name="deletedDevices">Deleted devices</param>
		public void ApplyDeviceChanges(IEnumerable<Device> changedDevices, IEnumerable<Device> addedDevices, IEnumerable<Device> deletedDevices)
		{
			// These checks run before the lock and outside the try, so ArgumentNullException
			// reaches the caller unwrapped.
			if (changedDevices == null)
				throw new ArgumentNullException("changedDevices");

			if (addedDevices == null)
				throw new ArgumentNullException("addedDevices");

			if (deletedDevices == null)
				throw new ArgumentNullException("deletedDevices");


			lock (locker)
			{
				try
				{
					deviceController.ApplyDeviceChanges(changedDevices, addedDevices, deletedDevices);
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Get list of virtual devices
		/// </summary>
		/// <returns>List of virtual devices</returns>
		public IEnumerable<VirtualDevice> GetVirtualDevices()
		{
			lock (locker)
			{
				try
				{
					return deviceController.GetVirtualDevices();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Get list of cash desks profile
		/// and their db id
		/// </summary>
		/// <returns>List of cash desks profile with their db id</returns>
		public IDictionary<int, string> GetCashDeskProfiles()
		{
			lock (locker)
			{
				try
				{
					return settingsLoader.GetCashDeskProfiles();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Creats new virtual device.
		/// </summary>
		/// <param name="virtualDevice">Selected virtual device.</param>
		public VirtualDevice AddVirtualDevice(VirtualDevice virtualDevice)
		{
			lock (locker)
			{
				try
				{
					return deviceController.AddVirtualDevice(virtualDevice);
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Saves virtual device
		/// </summary>
		public void SaveVirtualDevice(VirtualDevice virtualDevice)
		{
			lock (locker)
			{
				try
				{
					deviceController.SaveVirtualDevice(virtualDevice);
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Deletes selected virtual device.
		/// </summary>
		/// <param name="device">Selected virtual device.</param>
		public void DeleteVirtualDevice(VirtualDevice device)
		{
			lock (locker)
			{
				try
				{
					deviceController.DeleteVirtualDevice(device);
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Loads list of articles groups and their goods
		/// </summary>
		/// <returns>Loads list of articles groups and their goods</returns>
		public IEnumerable<Group> LoadGroups()
		{
			lock (locker)
			{
				try
				{
					return deviceController.LoadGroups();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Loads list of articles, which have same group db id
		/// </summary>
		/// <param name="groupDbId">Group db id</param>
		/// <returns>Collection of articles, which have same group db id</returns>
		public IEnumerable<Article> LoadGroupArticles(int groupDbId)
		{
			lock (locker)
			{
				try
				{
					return deviceController.LoadGroupArticle(groupDbId);
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Get all dviceState object of virtual device
		/// </summary>
		/// <returns>All dviceState object of virtual device</returns>
		public IEnumerable<VirtualDeviceState> GetVirtualDeviceStates()
		{
			lock (locker)
			{
				try
				{
					if(TSServer.Instance.IsRunning)
						return TSServer.Instance.DeviceManager.GetAllVirtualDeviceState();

					// When the main part is not running, an empty array is returned rather than
					// null.
					return new VirtualDeviceState[] { };
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
				}
			}
		}

		/// <summary>
		/// Return content and devices storage hash 
		/// </summary>
		public int GetDeviceStorageHash()
		{
			lock (locker)
			{
				try
				{
					// The hash covers content and device storage, and a console can compare it to
					// detect changes.
					return deviceController.Hash;
				}
				catch (Exception e)
				{
					Log.Write(e, this);
					throw ExceptionHelper.CreateException( CultureStrings.OperationUnknownError, e);
				}
			}
		}

		#region Methods overridden

		/// <summary>
		/// Gets system type.
		/// </summary>
		protected override SystemType GetSystemType()
		{
			return SystemType.TsServerManager;
		}

		/// <summary>
		/// Returns the role this manager runs under.
		/// </summary>
		protected override RoleType GetRoleType()
		{
			return RoleType.TsServerManager;
		}

        /// <summary>
        /// Loads current db connection timeout during MP initializing 
        /// </summary>
        protected override int LoadStartUpDbTimeout()
        {
            return settingsLoader.LoadStartupDbTimeout();
        }

        /// <summary>
        /// Loads current db connection parameters
        /// </summary>
        /// <returns>Current db connection parameters</returns>
        protected override DBParam LoadDbParam()
        {
            try
            {
                return settingsLoader.LoadDbParam();
            }
            catch (Exception e)
            {
                Log.Write(e, Log.MessageType.Error, this); 
                throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
            }
        }

        /// <summary>
        /// Saves db connection parameters
        /// </summary>
        protected override void SaveDbParam(DBParam dbParam)
        {
            try
            {
                SettingsContainer container = null;
                // Only the save matters here. The container produced by the loader is discarded.
                settingsLoader.SetDbParameters(dbParam, out container);
            }
            catch (Exception e)
            {
                // Unlike the other handlers, this one writes the exception without a message type
                // or source.
                Log.Write(e);
                throw ExceptionHelper.CreateException(CultureStrings.OperationUnknownError, e);
            }
        }

		/// <summary>
		/// Forms server state object.
		/// </summary>
		protected override BaseServiceState CreateServiceState()
		{
			// A new state object is created on every call, and the field and the base class share
			// that same instance.
			currentState = new ServerState();
			return currentState;
		}

		protected override void ProceedInitialization()
		{
			// Primary keys are synchronized before the device manager is built, so devices are
			// created against synchronized keys.
			SyncPKHolder();
			
			// Initialization can run more than once, so the previous mediator is disposed before
			// it is replaced.
			if(deviceMediator!=null)
				deviceMediator.Dispose();

			deviceController = new DeviceManager();

			deviceMediator = new DeviceMediator(deviceController, dataServerClient, settingsLoader);
			// Content loads asynchronously, so device queries may run before loading has finished.
			deviceController.LoadContentAsync();
		}

		/// <summary>
		/// Synchronizes primary keys using DB connection parameters from file settings.
		/// </summary>
		private void SyncPKHolder()
		{
			//Load DB Connection Param
			Hashtable map = new Hashtable();
			// Connection values are read from the file settings, not from the database-stored
			// settings.
			map.Add(DBConst.dbType, FileSettings.GetString(DBConst.dbType));
			map.Add(DBConst.srvLocation, FileSettings.GetString(DBConst.srvLocation));
			map.Add(DBConst.dbName, FileSettings.GetString(DBConst.dbName));
			map.Add(DBConst.login, FileSettings.GetString(DBConst.login));
			map.Add(DBConst.psw, FileSettings.GetString(DBConst.psw));

			// The holder receives the five connection values as a key map built from the DBConst
			// names.
			var dbPKeyHolder = new DbPrimaryKeyHolder(map);
			dbPKeyHolder.SyncKeys();
		}

		/// <summary>
		/// Loads server settings.
		/// </summary>
		/// <remarks>Retrun base settings.</remarks>
		protected override BaseServiceSettings LoadCurrentSettings()
		{
			try
			{
				// This also refreshes currentSettings. Start loads them again, so the two may
				// differ if the settings change in between.
				currentSettings = settingsLoader.LoadSettings();

				BaseServiceSettings settings = new BaseServiceSettings();
				// Only the system id and the run-on-startup flag are passed to the base class.
				settings.SystemId = currentSettings.CommonSettings.SystemId;
				settings.RunOnStartup = currentSettings.CommonSettings.RunOnStartup;

				return settings;
			}
			catch (Exception e)
			{
				var ex = new RemoteServiceException(CultureStrings.DbSettingsLoadingError, e);
				Log.Write(ex, Log.MessageType.Error, this);
				// A failed load is reported through WasDbError as well as the rethrown exception.
				currentState.WasDbError = true;
				throw ExceptionHelper.CreateException(CultureStrings.DbSettingsLoadingError, e);
			}
		}

		/// <summary>
		/// Starts server.
		/// </summary>
		protected override void StartServer()
		{
			// Start throws if the server is already running.
			Start();
		}

		/// <summary>
		/// Gets supported db version.
		/// </summary>
		/// <returns>Supported version.</returns>
		protected override BaseVersion GetSupportedVersion()
		{
			// This is the database version this manager reports as supported.
			return new BaseVersion("4.3");
		}

        #endregion
       

		#region Event handlers

        private void dataServerClient_InfoChanged(object sender, InfoEventArgs args)
        {
            // This runs on the client's thread and writes the status outside locker.
            currentState.SyncStatusString = args.Info;
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Destroy instance of class.
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribing first keeps status updates from arriving while the manager is being
            // torn down.
            dataServerClient.InfoChanged -= dataServerClient_InfoChanged;

			if (this.deviceMediator != null)
				deviceMediator.Dispose();

            // Stop throws InvalidOperationException when the server is not running, so it is
            // called only under this check.
            if (currentState.IsRunning)
                Stop();
        }
	
		#endregion
	}
}
