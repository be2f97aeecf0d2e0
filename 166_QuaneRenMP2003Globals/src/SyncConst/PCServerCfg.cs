/*
 * Holds the PCSERVERCFG table name, its KEY and VALUE column names, and integer setting keys
 * stored in KEY. The keys number 1 to 40 in alphabetical order of their names, so they have no
 * gaps. The string constants sit in that same order, between the integers.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PCSERVERCFG: имя таблицы, имена её полей KEY/VALUE и номера ключей настроек (значения поля KEY).
		/// </summary>
		public static class PCServerCfg
		{
			public const string TableName = "PCSERVERCFG";
			public const int AccountDocClearStartTime = 1;
			public const int AccountDocSyncStorePeriod = 2;
			public const int AccountRootSyncMaxPacketsCount = 3;
			public const int AccountServerLocation = 4;
			public const int AccountServerPacketMaxSize = 5;
			public const int AccountServerReplyTimeout = 6;
			public const int AccountServerSyncPeriod = 7;
			public const int AccountSyncPoolSize = 8;
			public const int AccountSyncProcessPacketSize = 9;
			public const int AccountSyncProcessPeriod = 10;
			public const int AccountSyncUseCompress = 11;
			public const int AppName = 12;
			public const int ClearLogDayStartFrom = 13;
			/// <summary>
			/// The five ClearLog keys, numbered 13 to 17, match the five fields of the
			/// ScheduleParam that ScheduleForm edits: start date, period type, period value, start
			/// day and start time.
			/// </summary>
			public const int ClearLogPeriodType = 14;
			public const int ClearLogPeriodVal = 15;
			public const int ClearLogStartAtDay = 16;
			public const int ClearLogStartAtTime = 17;
			public const int DataPumpProfileID = 18;
			public const int DateTimeClearAccountType3 = 19;
			public const int DateTimeClearAccountType4 = 20;
			public const int FileLogSize = 21;
			public const int IsRootPC = 22;
			/// <summary>
			/// A column name among the integer keys. It is a string, so it takes no number from the
			/// sequence.
			/// </summary>
			public const string Key = "KEY";
			public const int LogDays = 23;
			public const int PCServicePoolSize = 24;
			public const int PCServicePort = 25;
			public const int PumpDSLocation = 26;
			public const int RequestProcessDirMaxPackets = 27;
			public const int RequestProcessPacketSize = 28;
			public const int RequestProcessPeriod = 29;
			/// <summary>
			/// Root database settings use keys 30 to 34: location, login, name, password and type.
			/// </summary>
			public const int RootDBLocation = 30;
			public const int RootDBLogin = 31;
			public const int RootDBName = 32;
			public const int RootDBPassword = 33;
			public const int RootDBType = 34;
			public const int RootSyncThreadsCount = 35;
			public const int RunOnStartup = 36;
			public const int SystemID = 37;
			public const int UseDataPump = 38;
			public const int UseDBParamCompare = 39;
			public const string Value = "VALUE";
			public const int WaitBeforeConnect = 40;
		}
	}
}
