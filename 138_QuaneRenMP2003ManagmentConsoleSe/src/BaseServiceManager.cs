/*
 * Provides an abstract base for a database-backed server manager, a settings and a state class
 * that copy themselves field by field, and a scheduled database cleaner. The base constructor asks
 * subclasses for the system type, role and a state object, then builds a DbCleanerManager.
 * Initialize can wait out a startup delay and then calls SetDataBase. SetDataBase replaces the
 * database log writer, checks the database's system type and version and updates it, loads
 * settings and hands off to the subclass. Progress and errors go into the shared BaseServiceState
 * flags, which callers can poll. DbCleanerManager checks a schedule on a two-second timer, runs a
 * DBCleaner and gathers its event reports for GetCleaningInfo.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using System.Collections.Generic;
using QuaneRen.MP2003.MPLog;
using QuaneRen.MP2003.DBManager.Cleaner;
using System.Threading;
using System.Collections;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase
{
	#region Class BaseServiceManager

	/// <summary>
	///  ласс для работы с серверными приложени€ми MPI 3.0
	/// </summary>
    public abstract class BaseServiceManager : IRemoteServiceBase, IDisposable
    {
		#region Private Data

		private SystemType systemType;
		private RoleType roleType;
		/// <summary>
		/// Shared with subclasses; CreateServiceState supplies it, and the database steps below set
		/// its waiting, updating and error flags.
		/// </summary>
		protected BaseServiceState currentBaseState;
		protected DbCleanerManager dbCleanerManager;
		/// <summary>
		/// Stays null until the first successful SetDataBase load; after that, new settings are
		/// copied into this same object.
		/// </summary>
		protected BaseServiceSettings currentBaseSettings;
		/// <summary>
		/// Non-null while a database log writer is registered with Log; SetDataBase closes it
		/// before it reconnects.
		/// </summary>
		private MPDatabaseLog dataBaseLog;

		#endregion

		#region Constructor
		/// <summary>
		/// —оздает и устанавливает первоначальное состо€ние сервера
		/// </summary>
		public BaseServiceManager()
		{
			// GetSystemType, GetRoleType and CreateServiceState are abstract calls made from the
			// base constructor, so their overrides run before the subclass constructor body and
			// must not rely on fields set there.
			Log.Write(CultureStrings.CreatingServerObject, Log.MessageType.Information, this);

			systemType = GetSystemType();
			roleType = GetRoleType();

			currentBaseState = CreateServiceState();
			// —оздаем объект на основании состо€ний полученного из унаследованного 
			// класса, это необходимо при создании состо€и€ специфического дл€ конретного 
			// унаследованного класса
			BaseServiceState baseServiceState = new BaseServiceState();
			// Copying a fresh default state into the subclass object resets only the base fields
			// (not running, no error, empty error text, new cleaning info) and leaves subclass
			// fields as CreateServiceState set them.
			baseServiceState.CloneTo(currentBaseState);

			// The cleaner is only built here; its timer does not run until Launch is called.
			dbCleanerManager = new DbCleanerManager(roleType,GetCleanerManagerIgnoreList());


		}
		#endregion

		#region Protected methods

		/// <summary>
		/// ProceedDbUppdater uses this both for the system-type check and for UpdateBase; by
		/// default it matches GetSystemType, and an override lets the database type differ.
		/// </summary>
		protected virtual SystemType GetDbSystemType()
		{
			return GetSystemType();
		}

		/// <summary>
		/// The default is an empty list; DbCleanerManager copies whatever is returned.
		/// </summary>
		protected virtual ICollection<string> GetCleanerManagerIgnoreList()
		{
			return new string[] { };
		}

		#endregion

		#region IRemoteServiceBase Members
		/// <summary>
		///  онфигурирование сервера.
		/// </summary>
		public void Initialize()
		{
            // Any exception from loading the timeout, the wait or SetDataBase ends Initialize at
            // once, without starting the server or logging the end message; SetDataBase has
            // already recorded the failure in currentBaseState.
            try
            {
				Log.Write(CultureStrings.ManagerServerInitializationStart, Log.MessageType.Information, this);
				// Thread.Sleep takes milliseconds, so a value of 5000 blocks this thread for five
				// seconds; zero or a negative value skips the wait.
				int dbTimeout = LoadStartUpDbTimeout();
				if (dbTimeout > 0)
				{
					Log.Write(string.Format(CultureStrings.DbTimeoutStart, dbTimeout), Log.MessageType.Information, this);
					currentBaseState.IsWaitingForDbConnectionTimeout = true;
					Thread.Sleep(dbTimeout);
					// The updating flag is raised before the waiting flag is cleared, so the state
					// moves straight from waiting to updating; ProceedDbUppdater raises it again
					// and clears it in its finally block.
					currentBaseState.IsDbUpdating = true;
					currentBaseState.IsWaitingForDbConnectionTimeout = false;
					Log.Write(CultureStrings.DbTimeoutEnd, Log.MessageType.Information, this);
				}
				SetDataBase();
            }
            catch
            {
                return;
            }
			// пытаемс€ стартовать сервер на случай, если сервер не настроен — пуск api ничего не мен€ет.
			if (currentBaseSettings.RunOnStartup)
			{
				StartServer();
			}
			Log.Write(CultureStrings.ManagerServerInitializationEnd, Log.MessageType.Information, this);
		}

		#endregion

		#region Public Properties

		#region Implementation of IRemoteServiceBase

		/// <summary>
		/// ѕолучить тип сервера.
		/// </summary>
		public SystemType SystemType
		{
			get { return systemType; }
		}

		#endregion

		#endregion

		#region Public methods

		/// <summary>
		/// ”ничтожает объект
		/// </summary>
		public virtual void Dispose()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion

		#region protected methods
		/// <summary>
		/// ѕолучает тип сервера.
		/// </summary>
		/// <returns>“ип сервера.</returns>
        protected abstract SystemType GetSystemType();

		/// <summary>
		/// ѕолучает тип роли сервера.
		/// </summary>
		/// <returns>–оль сервера.</returns>
        protected abstract RoleType GetRoleType();

		/// <summary>
		/// —огрузка параметров базы данных
		/// </summary>
		protected abstract int LoadStartUpDbTimeout();

        /// <summary>
        /// The SetDbParam pair: the first reads the stored connection parameters, the second writes
        /// them.
        /// </summary>
        protected abstract DBParam LoadDbParam();
        protected abstract void SaveDbParam(DBParam dbParam);

        /// <summary>
        /// —оздает копию служебных данных объекта.
        /// </summary>
        /// <returns>Ќовый объект, соответствующий данному.</returns>
        protected abstract BaseServiceState CreateServiceState();

		/// <summary>
		/// —охранение параметров базы данных
		/// </summary>
		protected void SetDbParam(DBParam dbParam)
		{
			// The old parameters are read before the new ones are saved so they can be restored.
			// For example, if the new parameters make SetDataBase throw, the old ones are saved
			// back and SetDataBase runs again before the exception is raised.
			DBParam lastDbParam = LoadDbParam();
			// —охран€ем выбранный тип базы
			SaveDbParam(dbParam);

			try
			{
				// override, чтобы отловить случай неверного пасса.
				// должен бросить исключение в случае неудачи. 
				SetDataBase();
			}
			catch (Exception exc)
			{
				Log.Write(new InvalidOperationException(CultureStrings.DbSettingsLoadingError, exc), Log.MessageType.Error, this);
				try
				{
					// If the restore also fails, the log gets the first error's message with the
					// second exception as the inner one; the connection is then left with whatever
					// SaveDbParam last wrote.
					SaveDbParam(lastDbParam);
					SetDataBase();
				}
				catch (Exception exc2)
				{
					Log.Write(new Exception(
						string.Format(CultureStrings.UnableToRestoreDbParamAfterDbParamChangingFailure, exc.Message),
						exc2),
						Log.MessageType.Error,
						this);
				}
				// The caller always gets an exception after a failed change, even when the old
				// parameters were restored.
				throw new RemoteServiceException(CultureStrings.DbSettingsLoadingError + ": " + exc.Message);
			}
			Log.Write(CultureStrings.DbParamSavingSuccess, Log.MessageType.Information, this);
		}

		/// <summary>
		/// «агружает настройки из базы
		/// </summary>
		protected void SetDataBase()
		{
			// Log is reset to the console and file writers only, and the database writer is
			// closed, because ProceedDbUppdater opens a new connection and registers a new
			// database writer once it connects.
			if (dataBaseLog != null)
			{
				Log.ClearWritersList();
				Log.AddWriterToList(new ConsoleLog());
				Log.AddWriterToList(new FileLog());

				dataBaseLog.Close();
				dataBaseLog = null;
			}

			// A connection, system-type or version failure throws here, before any settings are
			// loaded, so earlier settings stay in place.
			ProceedDbUppdater();
			try
			{
				BaseServiceSettings settings = LoadCurrentSettings();
				// New values are copied into the existing object, so code that already holds
				// currentBaseSettings sees them.
				if (currentBaseSettings != null)
					settings.CloneTo(currentBaseSettings);
				else
					currentBaseSettings = settings;
				// The system id is published for logging before subclass initialization runs.
				MPLogInfoHolder.LogParam.SystemID = currentBaseSettings.SystemId;
				ProceedInitialization();
			}
			catch (Exception exc)
			{
				RemoteServiceException remoteServiceException = new RemoteServiceException(CultureStrings.SettingsLoadingError, exc);
				Log.Write(remoteServiceException, Log.MessageType.Error, this);
				currentBaseState.WasDbError = true;
				throw remoteServiceException;
			}
			// The error flag is cleared only after the settings load and ProceedInitialization
			// both succeed.
			currentBaseState.WasDbError = false;
		}

		private void ProceedDbUppdater()
		{
			// Runs in order: open the connection, register the database log, check the system
			// type, refuse a newer major version, run the update, then refuse a version that is
			// still too low.
			IMPDataBase connection = new MPBaseMediator();
			currentBaseState.IsDbUpdating = true;
			BaseVersion supportedVersion = GetSupportedVersion();

			try
			{
				try
				{
					// The database log writer is added only after the connection opens; a failure
					// here sets WasDbError but leaves DbErrorString unchanged.
					connection.Open(null, false, false);
					dataBaseLog = new MPDatabaseLog();
					Log.AddWriterToList(dataBaseLog);
				}
				catch (Exception exc)
				{
					RemoteServiceException remoteServiceException = new RemoteServiceException(CultureStrings.UnableToConnectToDb, exc);
					currentBaseState.WasDbError = true;
					throw remoteServiceException;
				}
				// A database of another system type is rejected before any version check or
				// update, and the reason is stored in DbErrorString for callers that poll the
				// state.
				if (DBUpdater.GetBaseSystemType(connection) != GetDbSystemType())
				{
					string connectionError = CultureStrings.DbConnectionError + CultureStrings.DataBaseHasIncorrectSystemType;
					Log.Write(connectionError, Log.MessageType.Error, this);
					currentBaseState.WasDbError = true;
					currentBaseState.DbErrorString = CultureStrings.DataBaseHasIncorrectSystemType;
					throw new RemoteServiceException(connectionError);
				}

				BaseVersion currentVersion = DBUpdater.GetBaseVersion(connection);
				// Only HiVer is compared at this point. With a supported version 3.x, a database
				// at 4.0 is refused, while any 3.x or lower goes on to the update step.
				if (currentVersion.HiVer > supportedVersion.HiVer)
				{
					string connectionError = CultureStrings.DbConnectionError + string.Format(CultureStrings.DbVersionHigherThanCurrent, currentVersion.ToString(), supportedVersion.ToString());
					Log.Write(connectionError, Log.MessageType.Error, this);
					currentBaseState.WasDbError = true;
					currentBaseState.DbErrorString = string.Format(CultureStrings.DbVersionHigherThanCurrent, currentVersion.ToString(), supportedVersion.ToString());
					throw new RemoteServiceException(connectionError);
				}
				Log.Write(CultureStrings.CheckUpdateNecessity, Log.MessageType.Information, this);
				try
				{
					// The update gets one more than the supported HiVer; for a supported HiVer of
					// 3 it is passed 4.
					DBUpdater.UpdateBase(connection, GetDbSystemType(), (ushort)(supportedVersion.HiVer + 1), DBConst.UpdateScriptFileName);
				}
				catch (Exception exc)
				{
					string connectionError = string.Format(CultureStrings.DbUpdateError, supportedVersion.ToString());
					RemoteServiceException remoteServiceException = new RemoteServiceException(connectionError, exc);
					Log.Write(remoteServiceException, Log.MessageType.Error, this);
					currentBaseState.WasDbError = true;
					currentBaseState.DbErrorString = connectionError;
					throw remoteServiceException;
				}
				BaseVersion actualVersion = DBUpdater.GetBaseVersion(connection);
				// The version is read again, so the success message is logged only if the update
				// changed it.
				if (currentVersion != actualVersion)
					Log.Write(string.Format(CultureStrings.DbWasSuccessfullyUpdated, currentVersion.ToString(), actualVersion.ToString()), Log.MessageType.Information, this);
				// A database that is still below the supported version after the update is
				// rejected; the message reports the version read before the update.
				if (actualVersion < supportedVersion)
				{
					string connectionError = CultureStrings.DbConnectionError + string.Format(CultureStrings.DbVersionIsLessThanCurrent, currentVersion.ToString(), supportedVersion.ToString());
					Log.Write(connectionError, Log.MessageType.Error, this);
					currentBaseState.WasDbError = true;
					currentBaseState.DbErrorString = string.Format(CultureStrings.DbVersionIsLessThanCurrent, currentVersion.ToString(), supportedVersion.ToString());
					throw new RemoteServiceException(connectionError);
				}
			}
			finally
			{
				// Runs on success and on every throw above: the connection closes and the updating
				// flag drops, while the database log writer registered earlier stays in the writer
				// list.
				connection.Close();
				currentBaseState.IsDbUpdating = false;
			}
			// The error flag and text are cleared only when every check and the update pass.
			currentBaseState.WasDbError = false;
			currentBaseState.DbErrorString = string.Empty;
		}

		/// <summary>
		/// —оздает и инициализирует рабочий объект сервера
		/// </summary>
		protected abstract void ProceedInitialization();

		/// <summary>
		/// ”станавливает параметры соединени€ к базой данных.
		/// <seealso cref="LoadDbParam"/>
		/// <seealso cref="SaveDbParam"/>
		/// </summary>
		/// <returns>Ќастройки.</returns>
		protected abstract BaseServiceSettings LoadCurrentSettings();

		/// <summary>
		/// «апуск сервера
		/// </summary>
		protected abstract void StartServer();

		/// <summary>
		/// ѕолучает текстовое представление необходимой дл€ подключени€ версии базы данных
		/// </summary>
		protected abstract BaseVersion GetSupportedVersion();

		#endregion
    }
	#endregion

	#region Class BaseServiceSettings

	/// <summary>
	/// Settings.
	/// </summary>
	public class BaseServiceSettings : ICloneable
	{
		private int systemId;
		private bool runOnStartup;

		/// <summary>
		/// Settings.
		/// </summary>
		public BaseServiceSettings()
		{
		}

		/// <summary>
		/// SysytemId.
		/// </summary>
		public int SystemId
		{
			get { return systemId; }
			set { systemId = value; }
		}

		/// <summary>
		/// Run server on start up.
		/// </summary>
		public bool RunOnStartup
		{
			get { return runOnStartup; }
			set { runOnStartup = value; }
		}

		/// <summary>
		/// Create copy into target. Any param must be assigned.
		/// </summary>
		/// <param name="target">Target.</param>
		public void CloneTo(BaseServiceSettings target)
		{
			// Copies both fields into an existing object, so holders of the target see the new
			// values; a null target throws.
			if (target == null)
				throw new ArgumentNullException("target");

			target.systemId = systemId;
			target.runOnStartup = runOnStartup;
		}

		/// <summary>
		/// Compares source and target.
		/// </summary>
		/// <param name="obj">Target.</param>
		/// <returns>Are they equal.</returns>
		public override bool Equals(object obj)
		{
			var settings = obj as BaseServiceSettings;
			if (settings == null)
				return false;
			// Two settings objects are equal when both the id and the startup flag match; any
			// non-settings object gives false.
			return settings.systemId == systemId && settings.runOnStartup == runOnStartup;
		}

		/// <summary>
		/// Just Hash code
		/// </summary>
		/// <returns>Some integer.</returns>
		public override int GetHashCode()
		{
			// Built from the same two fields as Equals, so equal settings give equal hashes.
			return systemId.GetHashCode() & runOnStartup.GetHashCode();
		}

		#region ICloneable Members

		/// <summary>
		/// Implementatio of <see cref="ICloneable"/>
		/// </summary>
		/// <returns>New instance.</returns>
		public object Clone()
		{
			// Produces an independent instance through CloneTo.
			var target = new BaseServiceSettings();
			CloneTo(target);
			return target;
		}

		#endregion
	}

	#endregion

	#region Class BaseServiceState

	/// <summary>
	///  ласс, представл€ющий состо€ние сервера.
	/// </summary>
	[Serializable]
	public class BaseServiceState : ICloneable
	{
		private bool isRunning;
		private bool wasDbError;
		private string dbErrorString;
		private bool isWaitingForDbConnectionTimeout;
		/// <summary>
		/// Set to a new object in the constructor; Equals and GetHashCode call into it and into
		/// dbErrorString, so both must stay non-null.
		/// </summary>
		private DbCleaningInfo dbCleaningInfo;
		private bool isDbUpdating;

		/// <summary>
		/// ¬озвращает объект
		/// </summary>
        public BaseServiceState()
		{
			// Starts as empty rather than null, which GetHashCode needs because it calls
			// dbErrorString.GetHashCode.
			dbErrorString = string.Empty;
			dbCleaningInfo = new DbCleaningInfo();
		}

		#region Public Properties
		/// <summary>
		/// ¬озвращает info.
		/// </summary>
		public bool IsRunning
		{
			get { return isRunning; }
			set { isRunning = value; }
		}

		/// <summary>
		/// ¬озвращает info.
		/// </summary>
		public bool WasDbError
		{
			get { return wasDbError; }
			set { wasDbError = value; }
		}

		/// <summary>
		/// ¬озвращает info.
		/// </summary>
        public string DbErrorString
        {
            get { return dbErrorString; }
            set { dbErrorString = value; }
        }

		/// <summary>
		/// Are we waiting startup db connection timeout?
		/// </summary>
		public bool IsWaitingForDbConnectionTimeout
		{
			get { return isWaitingForDbConnectionTimeout; }
			set { isWaitingForDbConnectionTimeout = value; }
		}

		/// <summary>
		/// “екущее состо€ние очистки базы данных
		/// </summary>
        public DbCleaningInfo DbCleaningInfo
        {
            get { return dbCleaningInfo; }
            set { dbCleaningInfo = value; }
        }

		/// <summary>
		/// Is BLLB DataBase updateing?
		/// </summary>
		public bool IsDbUpdating
		{
			get { return isDbUpdating; }
			set { isDbUpdating = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// ќбъекты равны?
		/// </summary>
		/// <param name="obj">ѕроверка.</param>
		public override bool Equals(object obj)
		{
			var state = obj as BaseServiceState;
			if (state == null)
				return false;
			
			
			// The cleaning info is compared by value through DbCleaningInfo.Equals; the other
			// fields are compared directly.
			return state.isRunning == isRunning &&
				state.wasDbError == wasDbError &&
				state.dbErrorString == dbErrorString &&
				state.isWaitingForDbConnectionTimeout == isWaitingForDbConnectionTimeout &&
				state.dbCleaningInfo.Equals(dbCleaningInfo) &&
				state.isDbUpdating == isDbUpdating;
		}

		public override int GetHashCode()
		{
			return isRunning.GetHashCode() &
				wasDbError.GetHashCode() &
				dbErrorString.GetHashCode() &
				isWaitingForDbConnectionTimeout.GetHashCode() &
				dbCleaningInfo.GetHashCode() &
				isDbUpdating.GetHashCode();
		}

		/// <summary>
		/// —оздает копию служебных данных текущего объекта.
		/// </summary>
		/// <param name="target">—лужебные данные источника.</param>
		public void CloneTo(BaseServiceState target)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			target.isRunning = isRunning;
			target.wasDbError = wasDbError;
			target.dbErrorString = dbErrorString;
			target.isWaitingForDbConnectionTimeout = isWaitingForDbConnectionTimeout;
			// This copies the reference, so source and target then share one DbCleaningInfo, and a
			// change made through one shows in the other.
			target.dbCleaningInfo = dbCleaningInfo;
			target.isDbUpdating = isDbUpdating;
		}
        #endregion

		#region ICloneable Members

		/// <summary>
		/// ¬озвращает копию текущего состо€ни€ сервера.
		/// </summary>
		/// <returns>ћетаинформаци€ о сервере.</returns>
        public virtual object Clone()
		{
			// Virtual, so a subclass state can return its own type; this base version always
			// creates a plain BaseServiceState.
			var result = new BaseServiceState();
			CloneTo(result);
			return result;
		}

		#endregion
    }
	#endregion

	#region Class DbCleanerManager

	/// <summary>
	/// Manager to clean database
	/// </summary>
	public class DbCleanerManager
	{
		/// <summary>
		/// Guards timer creation and disposal and the start of a cleaning run.
		/// </summary>
		private object locker = new object();
		/// <summary>
		/// Opened by each CleanDb call and closed by the finished handler.
		/// </summary>
		private volatile IMPDataBase dataBase;
		// as list of RdsQueueTypes
		private ArrayList ignoreList;
		private ScheduleParam scheduleParam;
		private int daysCount;
		private DateTime cleaningLaunchTime;
		/// <summary>
		/// Interval in milliseconds between schedule checks, used both as the first delay and as
		/// the repeat period.
		/// </summary>
		private const int timerPeriod = 2000;
		/// <summary>
		/// Set when a run starts or reports its first progress; cleared by the finished and error
		/// handlers.
		/// </summary>
		private volatile bool isCleaningLaunched;
		private volatile DBCleaner dbCleaner;
		private Timer timer;
		private int stepsCount;
		private int currentStep;

		/// <summary>
		/// Blocks further scheduled runs while a timer-started run is in progress; the finish and
		/// error handlers set it again, and so does a failed start.
		/// </summary>
		private volatile bool launchdbCleaning = true;
		private string errorString = string.Empty;
		private string lastMessage = string.Empty;

		public DbCleanerManager(RoleType roleType, ICollection<string> ignoreList)
		{
			dbCleaner = new DBCleaner(roleType);
			dbCleaner.BaseCleaningFinished += new BaseCleaningFinishedEventHandler(dbCleaner_BaseCleaningFinished);
			dbCleaner.ErrorBaseCleaning += new ErrorBaseCleaningEventHandler(dbCleaner_ErrorBaseCleaning);
			dbCleaner.InitProgress += new InitProgressEventHandler(dbCleaner_InitProgress);
			dbCleaner.InfoBaseCleaning += new InfoBaseCleaningEventHandler(dbCleaner_InfoBaseCleaning);
			dbCleaner.StepProgress += new StepProgressEventHandler(dbCleaner_StepProgress);
			// The caller's collection is copied, so later changes to it have no effect here; a
			// null collection makes the List constructor throw.
			this.ignoreList = new ArrayList(new List<string>(ignoreList));
		}

		/// <summary>
		/// Start timer.
		/// </summary>
		/// <param name="scheduleParam">Schedule settings.</param>
		/// <param name="daysCount">Period to keep.</param>
		public void Launch(ScheduleParam scheduleParam, int daysCount)
		{
			// Works only once until Stop is called; a second call throws. The first check fires
			// two seconds after launch and then every two seconds.
			lock (locker)
			{
				if (timer != null)
					throw new InvalidOperationException("Manager is already lauched!");
				this.scheduleParam = scheduleParam;
				this.daysCount = daysCount;
				cleaningLaunchTime = SchedulerCalculator.CalculateNextArcSession(scheduleParam);
				timer = new Timer(OnTimerTick, null, timerPeriod, timerPeriod);
			}
		}

		/// <summary>
		/// Stop timer.
		/// </summary>
		public void Stop()
		{
			// Only stops the schedule checks, after which Launch can be called again; a run
			// already in progress continues until StopCleaning.
			lock (locker)
			{
				if (timer != null)
				{
					timer.Dispose();
					timer = null;
				}
			}
		}

		/// <summary>
		/// When timer elapsed start clean database-
		/// </summary>
		/// <param name="arg">Arg.</param>
		private void OnTimerTick(object arg)
		{
			// A run is due when the current time passes cleaningLaunchTime. The next launch time
			// is always recomputed, but cleaning starts only if the check comes under ten minutes
			// late. Example: due at 02:00 and checked at 02:00:02, it runs; checked at 02:15, it
			// is skipped until the next slot.
			if (launchdbCleaning)
			{
				DateTime currentTime = DateTime.Now;

				if (currentTime < cleaningLaunchTime) return;

				var period = currentTime - cleaningLaunchTime;
                      
				cleaningLaunchTime = SchedulerCalculator.CalculateNextArcSession(scheduleParam);
				if (period.Ticks > 0 && period.TotalMinutes < 10)
				{
					launchdbCleaning = false;
					try
					{
						CleanDb(daysCount);
					}
					catch (Exception exc)
					{
						// Because this is a timer callback, the exception is logged, not thrown,
						// and scheduling is re-enabled so the next slot can try again.
						launchdbCleaning = true;
						Log.Write(exc, Log.MessageType.Error, this);
					}
				}
			}
		}

		/// <summary>
		/// Clean DataBase.
		/// </summary>
		/// <param name="recordLifeTimePeriodDays">Period to save.</param>
		public void CleanDb(int recordLifeTimePeriodDays)
		{
			// Returns quietly if a run is already marked as launched; each run opens its own
			// connection, and an open failure throws without changing any flags.
			if (isCleaningLaunched) return;
			lock (locker)
			{
				dataBase = new MPBaseMediator();
				try
				{
					dataBase.Open(null, false, false);
				}
				catch (Exception exc)
				{
					throw new RemoteServiceException("Unable to clean DB because DB connection was not opened!", exc);
				}

				// Flags and messages are reset before Start, so GetCleaningInfo does not show the
				// previous run's error while this run is getting started.
				isCleaningLaunched = true;
				errorString = string.Empty;
				lastMessage = string.Empty;

				Log.Write(CultureStrings.DbCleanerStart, Log.MessageType.Information, this);
				dbCleaner.Start(recordLifeTimePeriodDays, recordLifeTimePeriodDays, dataBase, new ArrayList());
			}
		}

		/// <summary>
        /// Stops DB cleaning
        /// </summary>
        public void StopCleaning()
        {
			Log.Write(CultureStrings.DbCleanerStopped, Log.MessageType.Information, this);
            // Only asks the cleaner to stop; the end is reported through the finished or error
            // handlers.
            dbCleaner.AsyncStop();
        }
		#region Public methods

		/// <summary>
		/// Get cleaning status.
		/// </summary>
		/// <returns>Status.</returns>
		public DbCleaningInfo GetCleaningInfo()
		{
			// Returns a new snapshot object, so later progress does not change a value that was
			// already handed out.
			return new DbCleaningInfo
			{
				CurrentStep = currentStep,
				ErrorMessage = errorString,
				IsLaunched = IsCleaningLaunched,
				LastMessage = lastMessage,
				StepsCount = stepsCount
			};
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Is timer elapsed.
		/// </summary>
		public bool IsRunning
		{
			get
			{
                lock (locker)
				{
					// Shows whether schedule checks are active, not whether a cleaning run is in
					// progress.
					return timer != null;
				}
			}
		}

		/// <summary>
		/// Is cleaning in progress.
		/// </summary>
		public bool IsCleaningLaunched
		{
			get
			{
				lock (locker)
				{
					return isCleaningLaunched;
				}
			}
		}


		/// <summary>
		/// Set and get Schedule Settings.
		/// </summary>
		public ScheduleParam ScheduleParam
		{
			get { return scheduleParam; }
			set { scheduleParam = value; }
		}

		#endregion

		#region IDBCleaner methods

		/// <summary>
		/// Closes the connection that CleanDb opened and lets the schedule start the next run.
		/// </summary>
		private void dbCleaner_BaseCleaningFinished(object sender, EventArgs args)
		{
			isCleaningLaunched = false;
			dataBase.Close();
			launchdbCleaning = true;
		}

		/// <summary>
		/// The error text is kept for GetCleaningInfo and also sent to NotifyService, prefixed with
		/// the cleaning-error text.
		/// </summary>
		private void dbCleaner_ErrorBaseCleaning(object sender, CleanerErrorEventArgs args)
		{
			isCleaningLaunched = false;
			launchdbCleaning = true;
			errorString = args.ErrorMsg;
			NotifyService.AddMessage(new InvalidOperationException(CultureStrings.DbCleaningError + args.ErrorMsg));
		}

		private void dbCleaner_StepProgress(object sender, StepProgressEventArgs args)
		{
			// Progress is capped at the total. With 10 steps, current step 8 and an increment of
			// 5, the result is 10, not 13.
			if (currentStep + args.Step > stepsCount)
			{
				currentStep = stepsCount;
				return;
			}
			currentStep += args.Step;
		}

		private void dbCleaner_InfoBaseCleaning(object sender, CleanerInfoEventArgs args)
		{
			lastMessage = args.InfoMsg;
		}

		/// <summary>
		/// Sets the total from MaxPos and the start step from Step, and clears any earlier
		/// messages.
		/// </summary>
		private void dbCleaner_InitProgress(object sender, InitProgressEventArgs args)
		{
			isCleaningLaunched = true;
			lastMessage = string.Empty;
			stepsCount = args.MaxPos;
			currentStep = args.Step;
			errorString = string.Empty;
		}

		#endregion
	}
	#endregion

	#region Class DbCleaningInfo
	/// <summary>
	/// Keeps db cleaning info
	/// </summary>
	[Serializable]
	public class DbCleaningInfo
	{
		private bool isLaunched;
		private int stepsCount;
		private int currentStep;
		/// <summary>
		/// lastMessage starts empty while errorMessage starts null; Equals compares strings with
		/// ==, which handles null, and GetHashCode checks both for null.
		/// </summary>
		private string lastMessage = string.Empty;
		private string errorMessage;

		/// <summary>
		/// Creates default instance.
		/// </summary>
		public DbCleaningInfo()
		{
		}

		/// <summary>
		/// Is DB cleaning launched.
		/// </summary>
        public bool IsLaunched
        {
            get { return isLaunched; }
            set { isLaunched = value; }
        }

		/// <summary>
		/// Last message.
		/// </summary>
        public string LastMessage
        {
            get 
			{ 
				return lastMessage; 
			}
            set { lastMessage = value; }
        }

		/// <summary>
		/// Steps count.
		/// </summary>
        public int StepsCount
        {
            get { return stepsCount; }
            set { stepsCount = value; }
        }

		/// <summary>
		/// Current step.
		/// </summary>
        public int CurrentStep
        {
            get { return currentStep; }
            set { currentStep = value; }
        }

		/// <summary>
		/// Error meassage.
		/// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

		#region Public methods

		/// <summary>
		/// Implementation of <see cref="Equals"/>
		/// </summary>
		/// <param name="obj">Compared object.</param>
		/// <returns>Result of comparation.</returns>
		public override bool Equals(object obj)
		{
			DbCleaningInfo cleaningInfo = obj as DbCleaningInfo;
			if (cleaningInfo == null)
				return false;

			return isLaunched == cleaningInfo.isLaunched &&
				lastMessage == cleaningInfo.lastMessage &&
				stepsCount == cleaningInfo.stepsCount &&
				currentStep == cleaningInfo.currentStep &&
				errorMessage == cleaningInfo.errorMessage;
		}

		/// <summary>
		/// Hash.
		/// </summary>
		/// <returns>Hash if <see cref="isLaunched"/>, <see cref="lastMessage"/>, <see cref="stepsCount"/>, <see cref="currentStep"/>, <see cref="errorMessage"/></returns>
		public override int GetHashCode()
		{
			// Combines the field hashes with bitwise OR; since all the fields come from Equals,
			// equal objects give equal hashes.
			return isLaunched.GetHashCode() |
				(lastMessage != null ? lastMessage.GetHashCode() : 0) |
				stepsCount.GetHashCode() |
				currentStep.GetHashCode() |
				(errorMessage != null ? errorMessage.GetHashCode() : 0);

		}

		#endregion
	}
	#endregion
}
