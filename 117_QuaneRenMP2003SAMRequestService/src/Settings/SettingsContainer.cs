/*
 * Holds the service settings as plain fields with defaults and exposes pauses both in milliseconds
 * and, through the *Seconds pairs, in whole seconds. CloneTo overwrites an existing instance field
 * by field and gives the target fresh DbParam and ScheduleParam objects, so editing a clone's
 * nested objects never reaches the source. Clone wraps CloneTo in a new instance.
 */
using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAMRequestService.Settings
{
	/// <summary>
	/// Настройки службы заявок. Паузы хранятся в миллисекундах; свойства *Seconds — они же
	/// в секундах для окна настроек.
	/// </summary>
	[Serializable]
	public class SettingsContainer : ICloneable
	{
		private int systemId;
		private string systemName = string.Empty;
		private bool runOnStartup;
		private int startupDbTimeout;
		/// <summary>
		/// These initial values are what a new container carries; SettingsLoader keeps them for any
		/// parameter that is missing or fails to parse.
		/// </summary>
		private int journalRecordsLifePeriod = 30;
		private bool needToUpdateByRegisterAndTaxNumber;
		private int defaultCompanyGroupId;
		private bool useDbErrorCount;
		private int allowableDbErrorCount = 5;
		private int packetRecordsMaxCount = 100;
		/// <summary>
		/// Milliseconds: 60000 is 60 s, and InterationTimeout's 10000 is 10 s.
		/// </summary>
		private int dbErrorTimeout = 60000;
		private int interationTimeout = 10000;
		private string dbVersion = string.Empty;
		private ScheduleParam schedulerParam = new ScheduleParam();

		public SettingsContainer()
		{
		}

		public int SystemId
		{
			get { return systemId; }
			set { systemId = value; }
		}

		public string SystemName
		{
			get { return systemName; }
			set { systemName = value; }
		}

		public bool RunOnStartup
		{
			get { return runOnStartup; }
			set { runOnStartup = value; }
		}

		/// <summary>
		/// Пауза перед первым подключением к базе при старте, мс.
		/// </summary>
		public int StartupDbTimeout
		{
			get { return startupDbTimeout; }
			set { startupDbTimeout = value; }
		}

		/// <summary>
		/// Integer division truncates. A stored 2500 ms reads as 2, and writing 2 stores 2000, so
		/// the sub-second part is lost after a round trip.
		/// </summary>
		public int StartupDbSecondTimeout
		{
			get { return startupDbTimeout / 1000; }
			set { startupDbTimeout = value * 1000; }
		}

		/// <summary>
		/// Срок хранения записей журнала, дней.
		/// </summary>
		public int JournalRecordsLifePeriod
		{
			get { return journalRecordsLifePeriod; }
			set { journalRecordsLifePeriod = value; }
		}

		public bool NeedToUpdateByRegisterAndTaxNumber
		{
			get { return needToUpdateByRegisterAndTaxNumber; }
			set { needToUpdateByRegisterAndTaxNumber = value; }
		}

		public int DefaultCompanyGroupId
		{
			get { return defaultCompanyGroupId; }
			set { defaultCompanyGroupId = value; }
		}

		public bool UseDbErrorCount
		{
			get { return useDbErrorCount; }
			set { useDbErrorCount = value; }
		}

		public int AllowableDbErrorCount
		{
			get { return allowableDbErrorCount; }
			set { allowableDbErrorCount = value; }
		}

		public int PacketRecordsMaxCount
		{
			get { return packetRecordsMaxCount; }
			set { packetRecordsMaxCount = value; }
		}

		/// <summary>
		/// Пауза после ошибки базы, мс.
		/// </summary>
		public int DbErrorTimeout
		{
			get { return dbErrorTimeout; }
			set { dbErrorTimeout = value; }
		}

		/// <summary>
		/// Same conversion as StartupDbSecondTimeout: 60000 ms reads as 60, and writing 90 stores
		/// 90000.
		/// </summary>
		public int DbErrorTimeoutSeconds
		{
			get { return dbErrorTimeout / 1000; }
			set { dbErrorTimeout = value * 1000; }
		}

		/// <summary>
		/// Пауза между циклами службы, мс.
		/// </summary>
		public int InterationTimeout
		{
			get { return interationTimeout; }
			set { interationTimeout = value; }
		}

		public int InterationTimeoutSeconds
		{
			get { return interationTimeout / 1000; }
			set { interationTimeout = value * 1000; }
		}

		/// <summary>
		/// Параметры базы; поле, чтобы окно параметров базы могло заполнить его по ссылке.
		/// </summary>
		public DBParam DbParam = new DBParam();

		/// <summary>
		/// Версия базы (MPDBINFO), только для показа.
		/// </summary>
		public string DbVersion
		{
			get { return dbVersion; }
			set { dbVersion = value; }
		}

		/// <summary>
		/// Расписание очистки базы.
		/// </summary>
		public ScheduleParam SchedulerParam
		{
			get { return schedulerParam; }
			set { schedulerParam = value; }
		}

		/// <summary>
		/// Every field of the target is overwritten; a null target throws ArgumentNullException.
		/// </summary>
		public void CloneTo(SettingsContainer target)
		{
			if (target == null)
				throw new ArgumentNullException("target");
			target.systemId = systemId;
			target.systemName = systemName;
			target.runOnStartup = runOnStartup;
			target.startupDbTimeout = startupDbTimeout;
			target.journalRecordsLifePeriod = journalRecordsLifePeriod;
			target.needToUpdateByRegisterAndTaxNumber = needToUpdateByRegisterAndTaxNumber;
			target.defaultCompanyGroupId = defaultCompanyGroupId;
			target.useDbErrorCount = useDbErrorCount;
			target.allowableDbErrorCount = allowableDbErrorCount;
			target.packetRecordsMaxCount = packetRecordsMaxCount;
			target.dbErrorTimeout = dbErrorTimeout;
			target.interationTimeout = interationTimeout;
			target.dbVersion = dbVersion;
			// A fresh DBParam is always assigned so the target never shares the source's object.
			// When the source's DbParam is null, the target gets a default DBParam rather than
			// null.
			target.DbParam = new DBParam();
			if (DbParam != null)
			{
				target.DbParam.DBType = DbParam.DBType;
				target.DbParam.ServerLocation = DbParam.ServerLocation;
				target.DbParam.DBName = DbParam.DBName;
				target.DbParam.Login = DbParam.Login;
				target.DbParam.Password = DbParam.Password;
			}
			// Same rule for the schedule: always a new ScheduleParam, filled only when the source
			// has one.
			target.schedulerParam = new ScheduleParam();
			if (schedulerParam != null)
			{
				target.schedulerParam.DayStartFrom = schedulerParam.DayStartFrom;
				target.schedulerParam.StartAtTime = schedulerParam.StartAtTime;
				target.schedulerParam.StartAtDay = schedulerParam.StartAtDay;
				target.schedulerParam.PeriodVal = schedulerParam.PeriodVal;
				target.schedulerParam.PeriodTp = schedulerParam.PeriodTp;
			}
		}

		/// <summary>
		/// Returns object as ICloneable requires, so callers cast the result back to
		/// SettingsContainer.
		/// </summary>
		public object Clone()
		{
			SettingsContainer result = new SettingsContainer();
			CloneTo(result);
			return result;
		}
	}
}
