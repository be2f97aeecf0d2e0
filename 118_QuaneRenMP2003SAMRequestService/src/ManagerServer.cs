/*
 * Runs the SAM request service as a remotely managed server. It starts and stops a
 * ServiceIterationController together with dbCleanerManager, and it answers management calls for
 * state, settings, database parameters, system log entries and problem requests. Every public
 * method in the IRemoteServer region takes the locker monitor, so these calls run one at a time
 * against the shared currentSettings and currentState. Settings flow from SettingsLoader into
 * currentSettings through LoadCurrentSettings or Start, and later calls such as GetSystemLog,
 * GetProblemRequests and CleanDb read from that copy. The overrides at the end supply system and
 * role types, database parameter load and save, and the state object, and StartServer routes back
 * into Start. Failures are logged with an event code and rethrown through
 * ExceptionHelper.CreateException with a localized CultureString message.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.CommonUtils;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.SAMRequestService.ClientFormDataAccess;
using QuaneRen.MP2003.SAMRequestService.IterationSupport;
using QuaneRen.MP2003.SAMRequestService.RequestDataAccess;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.SAMRequestService.SettingsDbAccess;
using QuaneRen.MP2003.SAMRequestService.SystemEventLoading;

namespace QuaneRen.MP2003.SAMRequestService
{
    /// <summary>
    /// Server
    /// </summary>
    internal class ManagerServer : BaseServiceManager, IRemoteServer
    {
        /// <summary>
        /// Объект для синхронизации доступа к разделяемым ресурсам
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Текущие настройки 
        /// </summary>
        private SettingsContainer currentSettings;

        /// <summary>
        /// Состояние сервера
        /// </summary>
        private ServerState currentState;

        /// <summary>
        /// Контроллер загрузки настроек
        /// </summary>
        private SettingsLoader settingsLoader;
        
        /// <summary>
        /// Контроллер загрузки сообщений
        /// </summary>
        private SystemEventLoader systemEventLoader;

        /// <summary>
        /// Объект сервиса (контроллер итераций) 
        /// </summary>
        private ServiceIterationController serviceIterationController;
            

        #region interface IRemoteServer

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public ManagerServer()
        {
            // The two loaders are the only collaborators built here. currentSettings stays null
            // until LoadCurrentSettings or Start fills it, and serviceIterationController stays
            // null until Start runs, so members that read them assume one of those ran first.
            this.settingsLoader = new SettingsLoader();
            this.systemEventLoader = new SystemEventLoader();
        }

        /// <summary>
        /// Признак запущенности Сервера
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // Reads currentState without taking locker, unlike the methods below. currentState
                // is assigned only in CreateServiceState, so this depends on that having run.
                return this.currentState.IsRunning;
            }
        }

        /// <summary>
        /// Запуск сервера
        /// </summary>
        public void Start()
        {
            // Holding locker for the whole start keeps Stop, GetState and the settings calls from
            // seeing a controller that is only partly set up.
            lock (this.locker)
            {
                // A second Start while the server runs is refused with ServerAlreadyRunning
                // instead of launching a second controller.
                if (this.currentState.IsRunning)
                {
                    throw new InvalidOperationException(CultureString.ServerAlreadyRunning);
                }

                // The start is logged before settings are read, so a trace line appears even for a
                // start that then fails.
                Log.Write(CultureString.ManagerServerStartBegin,
                                Log.MessageType.TRACE,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START));

                try
                {
                    // Settings are reloaded on every start, so values saved since the last run
                    // take effect here.
                    this.currentSettings = this.settingsLoader.LoadSettings();
                }
                catch (Exception ex)
                {
                    // The RemoteDbException is built only for logging; the caller receives a
                    // separate exception from ExceptionHelper with the same message.
                    RemoteDbException dbException = new RemoteDbException(CultureString.DbSettingsLoadingError, ex);

                    Log.Write(dbException, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                    // WasDbError is raised on this failure, and IsRunning stays false because the
                    // method exits before it is set.
                    this.currentState.WasDbError = true;

                    throw ExceptionHelper.CreateException(
                        CultureString.DbSettingsLoadingError, ex);
                }
                // Start is the only place that clears WasDbError; LoadSettings, SaveSettings and
                // LoadCurrentSettings only ever set it.
                this.currentState.WasDbError = false;

                try
                {
                    // The controller is built from the freshly loaded settings. Its OnStopped
                    // handler is attached before LaunchAsync, so a stop reported by the controller
                    // itself brings the whole server down through Stop.
                    this.serviceIterationController = new ServiceIterationController(this.currentSettings);
                    this.serviceIterationController.OnStopped += this.serviceIterationController_OnStopped;
                    this.serviceIterationController.LaunchAsync();
                    // The cleaner is scheduled with SchedulerParam and JournalRecordsLifePeriod.
                    // It is launched after the controller, so a failure here leaves a launched
                    // controller that the catch below has to undo.
                    this.dbCleanerManager.Launch(currentSettings.SchedulerParam, this.currentSettings.JournalRecordsLifePeriod);
                }
                catch (Exception ex)
                {
                    Exception exc = new Exception(CultureString.UnableToStartServer, ex);
                    Log.Write(exc, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                    // Rolls back whatever already launched. The handler is detached before the
                    // controller is stopped, so an OnStopped raised while it stops cannot re-enter
                    // this object's Stop, and then the cleaner is stopped too.
                    this.currentState.IsRunning = false;
                    if (this.serviceIterationController != null)
                    {
                        this.serviceIterationController.OnStopped -= this.serviceIterationController_OnStopped;
                        this.serviceIterationController.Stop();
                    }
                    this.dbCleanerManager.Stop();
                    // After the rollback, the original exception reaches the caller wrapped with
                    // the UnableToStartServer message.
                    throw ExceptionHelper.CreateException(CultureString.UnableToStartServer, ex);
                }

                Log.Write(CultureString.ManagerServerStartEnd,
                                Log.MessageType.TRACE,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START));

                // IsRunning becomes true only after the controller and the cleaner both launched
                // and the end message was logged, so a failed start leaves it false.
                this.currentState.IsRunning = true;
            }
        }

        /// <summary>
        /// Обработка Stopped события от внутреннего сервиса
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы</param>
        private void serviceIterationController_OnStopped(object sender, EventArgs e)
        {
            // Runs when the controller reports that it stopped. Stop takes locker and throws
            // ServerAlreadyStopped if the server is already marked as stopped.
            this.Stop();
        }

        /// <summary>
        /// Остановка сервера
        /// </summary>
        public void Stop()
        {
            lock (this.locker)
            {
                // Stopping a stopped server is refused with ServerAlreadyStopped; Dispose checks
                // IsRunning first to avoid this.
                if (!this.currentState.IsRunning)
                {
                    throw new InvalidOperationException(CultureString.ServerAlreadyStopped);
                }

                // The flag is cleared before teardown. Even if stopping the controller or the
                // cleaner fails below, the server is reported as stopped and a later Start is not
                // refused.
                this.currentState.IsRunning = false;

                Log.Write(CultureString.ManagerServerStopStart,
                                Log.MessageType.TRACE,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START));

                try
                {
                    // останавливаем iteration controller
                    if (this.serviceIterationController != null)
                    {
                        // Detaching first keeps the controller's own stop from re-entering Stop
                        // through OnStopped. Setting the field to null lets GetState skip the
                        // iteration check and lets a later Stop skip this block.
                        this.serviceIterationController.OnStopped -= this.serviceIterationController_OnStopped;
                        this.serviceIterationController.Stop();
                        this.serviceIterationController = null;
                    }

                    this.dbCleanerManager.Stop();
                }
                catch (Exception ex)
                {
                    InvalidOperationException operationException = 
                                new InvalidOperationException();

                    Log.Write(operationException, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));
                    
                    // The caller receives ServerStoppingError wrapping the original failure, while
                    // IsRunning stays false from the step above.
                    throw ExceptionHelper.CreateException(CultureString.ServerStoppingError, ex);
                }

                Log.Write(CultureString.ManagerServerStopEnd,
                            Log.MessageType.TRACE,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START));
            }
        }

        /// <summary>
        /// Получение текущего состояния сервера
        /// </summary>
        /// <returns>Состояние сервера</returns>
        public ServerState GetState()
        {
            lock (this.locker)
            {
                try
                {
                    // The fields set below are written on the clone, not on currentState.
                    ServerState state = (ServerState) this.currentState.Clone();
                    state.DbCleaningInfo = this.dbCleanerManager.GetCleaningInfo();
                    // IsIterationRunning is filled in only while the server runs with a live
                    // controller; otherwise it keeps whatever value the clone carried.
                    if (state.IsRunning && this.serviceIterationController != null)
                    {
                        state.IsIterationRunning = this.serviceIterationController.IsIterationRunning;
                    }
                    return state;
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);

                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, ex);
                }
            }
        }

        /// <summary>
        /// Загрузка настроек сервиса
        /// </summary>
        /// <returns>Контейнер настроек</returns>
        public SettingsContainer LoadSettings()
        {
            lock (this.locker)
            {
                try
                {
                    // Returns a fresh load from storage, not currentSettings, so it shows saved
                    // values even before the next Start applies them.
                    return this.settingsLoader.LoadSettings();
                }
                catch (Exception ex)
                {
                    RemoteDbException dbException = new RemoteDbException(CultureString.DbSettingsLoadingError, ex);
                    Log.Write(dbException, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));
                    // A failed read marks WasDbError even though currentSettings is left
                    // untouched.
                    this.currentState.WasDbError = true;

                    throw ExceptionHelper.CreateException(CultureString.DbSettingsLoadingError, ex);
                }
            }
        }

        /// <summary>
        /// Сохранение параметров сервиса
        /// </summary>
        /// <param name="settingsContainer">Контейнер параметров</param>
        public void SaveSettings(SettingsContainer settingsContainer)
        {
            lock (this.locker)
            {
                // The null check sits outside the try, so a null argument surfaces as
                // ArgumentNullException without being logged or wrapped.
                if (settingsContainer == null)
                {
                    throw new ArgumentNullException("settingsContainer");
                }

                try
                {
                    // Storage is written first, and currentSettings is updated only after this
                    // succeeds, so a failed save leaves the in-memory settings as they were.
                    this.settingsLoader.SaveSettings(settingsContainer);
                }
                // any exception
                catch (Exception ex)
                {
                    RemoteDbException dbException = 
                        new RemoteDbException(CultureString.SettingsSavingError, ex);
                    Log.Write(dbException, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));
                    
                    this.currentState.WasDbError = true;
                    throw ExceptionHelper.CreateException(CultureString.SettingsSavingError, ex);
                }

                Log.Write(CultureString.SettingsSavingSuccess,
                                Log.MessageType.TRACE,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START));

                // Copies the saved values into the existing currentSettings instance without
                // reassigning the field, then sets MPLogInfoHolder.LogParam.SystemID to the new
                // system id.
                settingsContainer.CloneTo(currentSettings);
                MPLogInfoHolder.LogParam.SystemID = this.currentSettings.SystemId;
            }
        }

        /// <summary>
        /// Получить параметры подключения к БД
        /// </summary>
        /// <returns>Параметры подключения к БД</returns>
        public DBParam GetDbParameter()
        {
            lock (this.locker)
            {
                try
                {
                    // Reads the connection parameters through settingsLoader instead of from
                    // currentSettings.DbParam.
                    return this.settingsLoader.LoadDbParam();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
                }
            }
        }

        /// <summary>
        /// Сохранения параметров подключения к БД
        /// </summary>
        /// <param name="dbParameter">Параметры подключения</param>
        /// <param name="container">Контейнер настроек (null - если настройки не загузились)</param>
        public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
        {
            lock (this.locker)
            {
                try
                {
                    // container is cleared first and filled only after base.SetDbParam returns, so
                    // it holds a copy of currentSettings as it stands at that point.
                    container = null;
                    base.SetDbParam(dbParameter);
                    container = new SettingsContainer();
                    this.currentSettings.CloneTo(container);
                }
                catch(Exception ex)
                {
                    // Unlike the neighbouring methods, a failure here is wrapped as
                    // RequestUnknownError without being logged.
                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, ex);
                }
            }
        }

        /// <summary>
        /// Запрос сообщений из системного лога
        /// </summary>
        /// <param name="filter">Фильтр для запроса</param>
        /// <returns>Коллекция сообщений</returns>
        public ICollection<SystemEvent> GetSystemLog(SystemEventFilter filter)
        {
            lock (this.locker)
            {
                try
                {
                    // Here the null check is inside the try, so a null filter is logged and
                    // rethrown wrapped as RequestUnknownError, unlike in SaveSettings.
                    if (filter == null)
                    {
                        throw new ArgumentNullException("filter");
                    }

                    // Entries are loaded for the system id held in currentSettings, so the result
                    // depends on settings having been loaded.
                    return this.systemEventLoader.LoadSystemLog(filter, this.currentSettings.SystemId);
                }
                catch (Exception ex)
                {
                    Log.Write(ex, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                    throw ExceptionHelper.CreateException(CultureString.RequestUnknownError, ex);
                }
            }
        }

        /// <summary>
        /// Сбросить сообщения об ошибках
        /// </summary>
        public void ClearErrorMessage()
        {
            lock (this.locker)
            {
                try
                {
                    // Delegates to NotifyService; any failure is logged and reported as
                    // OperationUnknownError.
                    NotifyService.ClearErrorList();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
                }
            }
        }

        /// <summary>
        /// Запросить проблемные запросы
        /// </summary>
        /// <returns>Проблемные запросы</returns>
        public IEnumerable<SAMProblemRequest> GetProblemRequests()
        {
            lock (this.locker)
            {
                try
                {
                    // A new connection hashtable, data provider, key holder and context manager
                    // are built from currentSettings.DbParam on each call, so changed database
                    // parameters take effect once currentSettings holds them.
                    Hashtable connectionParameters =
                        ConnectionParametersHelper.CreateConnectionParameters(
                            this.currentSettings.DbParam.DBName,
                            this.currentSettings.DbParam.ServerLocation,
                            this.currentSettings.DbParam.DBType,
                            this.currentSettings.DbParam.Login,
                            this.currentSettings.DbParam.Password);

                    IDataProvider dataProvider = new DbDataProvider();
                    dataProvider.ConnectionParameters = connectionParameters;
                    IPrimaryKeyHolder primaryKeyHolder = new DbPrimaryKeyHolder(connectionParameters);
                    IDbContextManager contextManager =
                        new DbContextManager(dataProvider, primaryKeyHolder);
                    IPermissionChecker permissionChecker = new AllowAllPermissionChecker();
                    RequestGateway requestGateway = new RequestGateway(contextManager, permissionChecker);

                    return requestGateway.LoadProblemRequests();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
                }
            }
        }

        /// <summary>
        /// Запросить проблемные заявки из клиентской формы
        /// </summary>
        /// <returns>Проблемные заявки из клиентской формы</returns>
        public IEnumerable<SAMClientFormProblemRequest> GetClientFormProblemRequests()
        {
            lock (this.locker)
            {
                try
                {
                    // Builds the same per-call data-access stack as GetProblemRequests; only the
                    // gateway differs, here ClientFormGateway.
                    Hashtable connectionParameters =
                        ConnectionParametersHelper.CreateConnectionParameters(
                            this.currentSettings.DbParam.DBName,
                            this.currentSettings.DbParam.ServerLocation,
                            this.currentSettings.DbParam.DBType,
                            this.currentSettings.DbParam.Login,
                            this.currentSettings.DbParam.Password);

                    IDataProvider dataProvider = new DbDataProvider();
                    dataProvider.ConnectionParameters = connectionParameters;
                    IPrimaryKeyHolder primaryKeyHolder = new DbPrimaryKeyHolder(connectionParameters);
                    IDbContextManager contextManager =
                        new DbContextManager(dataProvider, primaryKeyHolder);
                    IPermissionChecker permissionChecker = new AllowAllPermissionChecker();
                    ClientFormGateway clientFormGateway = new ClientFormGateway(contextManager, permissionChecker);

                    return clientFormGateway.LoadProblemRequests();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, Log.MessageType.ERROR,
                                MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
                }
            }
        }

		/// <summary>
		/// Очистка БД
		/// </summary>
        public void CleanDb()
        {
            lock (this.locker)
            {
                try
                {
                    // Cleaning uses JournalRecordsLifePeriod from currentSettings. This is the
                    // value Start gave the scheduled cleaner, or a newer one if SaveSettings ran
                    // since.
                    this.dbCleanerManager.CleanDb(this.currentSettings.JournalRecordsLifePeriod);
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
                }
            }
        }

		/// <summary>
		/// Остановка удаления записей из БД
		/// </summary>
        public void StopDbCleaning()
        {
            lock (this.locker)
            {
                try
                {
                    // Asks dbCleanerManager to stop cleaning; failures come back as
                    // OperationUnknownError.
                    this.dbCleanerManager.StopCleaning();
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);

                    throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
                }
            }
        }

        #endregion

        /// <summary>
        /// Dispose implementation
        /// </summary>
        public override void Dispose()
        {
            // Stop is called only while the server runs, so disposing an already stopped server
            // does not throw ServerAlreadyStopped. The check itself is made outside locker.
            if (this.currentState.IsRunning)
            {
                this.Stop();
            }
        }

        /// <summary>
        /// Возвращает SystemType
        /// </summary>
        /// <returns></returns>
        protected override SystemType GetSystemType()
        {
            // The service's own system type differs from the one used for its database, which
            // GetDbSystemType returns.
            return SystemType.SAMRequestService;
        }
        
        /// <summary>
        /// Возвратить тип DBSystem
        /// </summary>
        /// <returns>Тип DBSystem</returns>
        protected override SystemType GetDbSystemType()
        {
            // The database is tied to the MarketPlaceManager system type rather than to
            // SAMRequestService.
            return SystemType.MarketPlaceManager;
        }

        /// <summary>
        /// Возвратить тип конфигурации
        /// </summary>
        /// <returns>Тип конфигурации</returns>
        protected override RoleType GetRoleType()
        {
            return RoleType.SAMRequestService;
        }

        /// <summary>
        /// Возвращает таймаут на запросы к БД при инициализации
        /// </summary>
        /// <returns>Таймаут на запросы к БД при инициализации</returns>
        protected override int LoadStartUpDbTimeout()
        {
            // Delegates to settingsLoader and adds no error handling or locking.
            return this.settingsLoader.LoadStartupDbTimeout();
        }

        /// <summary>
        /// Загрузить параметры соединения с БД
        /// </summary>
        /// <returns>Параметры соединения с БД</returns>
        protected override DBParam LoadDbParam()
        {
            // Reads from the same source as GetDbParameter but without locker; a failure is logged
            // and wrapped as OperationUnknownError.
            try
            {
                return this.settingsLoader.LoadDbParam();
            }
            catch(Exception ex)
            {
                Log.Write(ex, Log.MessageType.ERROR,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
            }
        }

		/// <summary>
		/// Сохранить параметры соединения с БД
		/// </summary>
		/// <param name="dbParam">новое значение настроек соединения с БД</param>
        protected override void SaveDbParam(DBParam dbParam)
        {
            SettingsContainer container = null;
            try
            {
                // Persists the new connection parameters through settingsLoader; errors are logged
                // and reported as OperationUnknownError.
                this.settingsLoader.SetDbParameters(dbParam, out container);
            }
            // any exception
            catch (Exception ex)
            {
                Log.Write(ex, Log.MessageType.ERROR,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));

                throw ExceptionHelper.CreateException(CultureString.OperationUnknownError, ex);
            }
        }

        /// <summary>
        /// Создать состояние сервиса
        /// </summary>
        /// <returns>Объект, описывающий состояние сервиса</returns>
        protected override BaseServiceState CreateServiceState()
        {
            // A new ServerState replaces any earlier one and the same instance is returned. Flags
            // written through currentState, such as IsRunning and WasDbError, are therefore seen
            // by whoever holds the returned object.
            this.currentState = new ServerState();

            return this.currentState;
        }

        /// <summary>
        /// Выполнить специфическую инциализацию (после инициализации сервера БД)
        /// </summary>
        protected override void ProceedInitialization()
        {
        }

        /// <summary>
        /// Загрузить текущие настройки
        /// </summary>
        protected override BaseServiceSettings LoadCurrentSettings()
        {
            try
            {
                // Fills currentSettings as a side effect, and later calls such as GetSystemLog,
                // GetProblemRequests and CleanDb read from it.
                this.currentSettings = this.settingsLoader.LoadSettings();

                // Only SystemId and RunOnStartup are passed back in the BaseServiceSettings
                // object; the rest stays in currentSettings.
                BaseServiceSettings serviceSettings = new BaseServiceSettings();
                serviceSettings.SystemId = this.currentSettings.SystemId;
                serviceSettings.RunOnStartup = this.currentSettings.RunOnStartup;

                return serviceSettings;

            }
            catch (Exception ex)
            {
                RemoteDbException dbEx
                    = new RemoteDbException(CultureString.DbSettingsLoadingError, ex);

                Log.Write(dbEx, Log.MessageType.ERROR,
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.SAMRequestService.EVENT_REQUEST_SERVICE_START_SETTINGS_LOADING_ERROR));
                // Needs currentState to exist, since WasDbError is written on it, and
                // CreateServiceState is what assigns it.
                this.currentState.WasDbError = true;

                throw ExceptionHelper.CreateException(CultureString.DbSettingsLoadingError, ex);
            }
        }

        /// <summary>
        /// Запустить сервер
        /// </summary>
        protected override void StartServer()
        {
            // Routes the start request through Start, so the same locking, already-running check
            // and rollback apply.
            this.Start();
        }

        /// <summary>
        /// Возвращает поддерживаемую версию БД
        /// </summary>
        /// <returns>Поддерживаемая версия БД</returns>
        protected override BaseVersion GetSupportedVersion()
        {
            // The supported database version is given as the string "4.0".
            return new BaseVersion("4.0");
        }

        /// <summary>
        /// Возвращает список системных таблиц, которые не нужно чистить
        /// при чистке временных данных модуля.
        /// </summary>
        /// <returns>
        /// Список системных таблиц, которые не нужно чистить
        /// при чистке временных данных модуля.
        /// </returns>
        protected override ICollection<string> GetCleanerManagerIgnoreList()
        {
            // Returns one table name, SyncConst.SysLog.TableName, so that table is excluded when
            // the module's temporary data is cleaned.
            return new string[] { SyncConst.SysLog.TableName };
        }
    }
}
