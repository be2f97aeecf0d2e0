/*
 * Loads monitor settings from the database, keeps them in memory, and uses them to configure and
 * start the user session storage and the shared SQL accessor pool. One instance is reached through
 * Instance. Loading, saving, starting and stopping all lock one object, so they do not interleave.
 * StartServices loads settings first if none are held, and each of start and stop checks the
 * launched flag and throws if called in the wrong state.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.Launcher
{
	/// <summary>
	/// Получает настройки из базы данных, создает и при необходимости запускает все необходимые сервисы.
	/// </summary>
	/// <remarks>
	/// Является одиночкой.
	/// </remarks>
	internal class ServicesLauncher
	{
		#region Data

		private static ServicesLauncher instance = null;
		/// <summary>
		/// Volatile so that Launched, which reads it without the lock, sees the latest value.
		/// </summary>
		private volatile bool isLaunched = false;
		private ServicesFactoryImplementation servicesFactory = null;
		private UserSessionStorage userSessionStorage = null;
		private MonitorSettings settings = null;
		private Encoding webGateEncoding = null;
		/// <summary>
		/// Every public method that changes state locks this object.
		/// </summary>
		private object locker = new object();

		#endregion

		#region Construnctor

		private ServicesLauncher()
		{
			servicesFactory = new ServicesFactoryImplementation();
		}

		#endregion

		#region Public methods

		public void LoadSettings()
		{
			lock(locker)
			{
				IMPDataBase db = null;
				try
				{
					db = new MPBaseMediator();
					db.Open((Hashtable)null, false, false);
					DbSerializationSettingsController<MonitorSettings> settingsController =
						new DbSerializationSettingsController<MonitorSettings>(new SettingsConsumer(), db);
					this.settings = settingsController.LoadSettings();
				}
				catch(Exception ex)
				{
					Log.Write(new Exception(ApplicationLayerStrings.LoadSettingsError, ex),
						Log.MessageType.Error, this);
					// The error is logged first, then rethrown as MPException with the original
					// exception as its inner exception.
					throw new MPException(ApplicationLayerStrings.UnableToLoadSettings, ex);
				}
				finally
				{
					// Closed whether loading succeeds or fails; db stays null if the mediator
					// constructor itself threw.
					if(db != null) db.Close();
				}
			}
		}

		public void SaveSettings(BasicSettings eSettings)
		{
			lock(locker)
			{
				IMPDataBase db = null;
				try
				{
					MonitorSettings s = (MonitorSettings)eSettings;
					db = new MPBaseMediator();
					db.Open((Hashtable)null, false, false);
					DbSerializationSettingsController<MonitorSettings> settingsController =
						new DbSerializationSettingsController<MonitorSettings>(new SettingsConsumer(), db);
					settingsController.SaveSettings(s);
					// The held settings change only after the save succeeds, and they are set to
					// the result of Clone rather than to the object passed in.
					this.settings = (MonitorSettings)s.Clone();
				}
				catch(Exception ex)
				{
					Log.Write(new Exception(ApplicationLayerStrings.SaveSettingsError, ex),
						Log.MessageType.Error, this);
					throw new MPException(ApplicationLayerStrings.UnableToSaveSettings, ex);
				}
				finally
				{
					if(db != null) db.Close();
				}
			}
		}

		public void StartServices()
		{
			lock(locker)
			{
				if(isLaunched)	throw new InvalidOperationException(ApplicationLayerStrings.ServicesAreRunning);
				// LoadSettings takes the same lock again; C# locks are reentrant on one thread, so
				// this does not block.
				if(settings == null) LoadSettings();
				userSessionStorage = new UserSessionStorage();
				servicesFactory.UserSessionStorage = userSessionStorage;
				// A disabled option gives -1. For example, if UseUserSessionStorageMonitor is
				// false, TimerPeriod is -1 and StartTimer below is skipped.
				userSessionStorage.TimerPeriod =
					settings.UseUserSessionStorageMonitor ? settings.UserSessionStorageMonitorTimerPeriod : -1;
				userSessionStorage.SessionGlobalLifePeriod =
					settings.UseUserSessionGlobalLifePeriod ? settings.UserSessionGlobalLifePeriod : -1;
				userSessionStorage.SessionUsageLifePeriod =
					settings.UseUserOutOfUseLifePeriod ? settings.UserOutOfUseLifePeriod : -1;
				if(settings.UseUserSessionStorageMonitor) userSessionStorage.StartTimer();
				// The pool must be initialized before Instance is cast and sized; the cast expects
				// a LeasePool of monitored accessor items.
				SqlDataAccessorPool.Initialze();
				((LeasePool<MonitoredLeasePoolItem<IDbAccessor>>)SqlDataAccessorPool.Instance).PoolSize = settings.DbPoolMaxSize;
				if(settings.UseDbPoolMonitorPeriod)
				{
					// Settings are in milliseconds, so a value of 30000 gives a 30-second period.
					SqlDataAccessorPool.Instance.TimerPeriod =
						TimeSpan.FromMilliseconds(settings.DbPoolMonitorPeriod);
					SqlDataAccessorPool.Instance.ItemOutOfUseLimit =
						TimeSpan.FromMilliseconds(settings.DbAccessorOutUseTimeLimit);
					SqlDataAccessorPool.Instance.StartTimer();
				}
				// Set only after every step has completed; if any step throws, the flag stays
				// false and a later start may be tried.
				isLaunched = true;
			}
		}

		public void StopServices()
		{
			lock(locker)
			{
				if(!isLaunched) throw new InvalidOperationException(ApplicationLayerStrings.ServicesAreNotRunning);
				// Stops the timer before disposing, then clears the factory's reference so it no
				// longer hands out the disposed storage.
				userSessionStorage.StopTimer();
				userSessionStorage.Dispose();
				userSessionStorage = null;
				servicesFactory.UserSessionStorage = null;
				SqlDataAccessorPool.Instance.StopTimer();
				SqlDataAccessorPool.DisposeInstance();
				isLaunched = false;
			}
		}

		#endregion

		#region Public properties

		public Encoding WebGateEncoding
		{
			get {return webGateEncoding;}
			set	{webGateEncoding = value;}
		}

		public bool Launched
		{
			get {return isLaunched;}
		}

		public MonitorSettings Settings
		{
			get
			{
				// Loads on first read. The setter below replaces the settings without locking and
				// without saving them to the database.
				if(settings == null) LoadSettings();
				return settings;
			}
			set
			{
				settings = value;
			}
		}

		public ServicesFactory ServicesFactory
		{
			get {return servicesFactory;}
		}

		#endregion

		#region Implementation

		public static ServicesLauncher Instance
		{
			// Creates the instance on first access and returns the same one afterwards.
			get {if(instance == null) instance = new ServicesLauncher(); return instance;}
		}

		#endregion
	}
}
