/*
 * Holds the settings table TSSERVERCFG. Key and Value are the string column names. Every other
 * member is an int key number, which is compared with the KEY column to pick one setting row.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TSSERVERCFG: имя таблицы, поля KEY/VALUE и целые ключи настроек (как у PCSERVERCFG).
		/// </summary>
		public static class TSServerCfg
		{
			public const string TableName = "TSSERVERCFG";
			/// <summary>
			/// The key numbers run from 1 to 23 with no gaps or repeats. A new key needs a number
			/// no other key uses.
			/// </summary>
			public const int AppName = 1;
			public const int CardCodeTimeout = 2;
			public const int CashdeskProfileID = 3;
			public const int ClearLogDayStartFrom = 4;
			public const int ClearLogPeriodType = 5;
			public const int ClearLogPeriodVal = 6;
			public const int ClearLogStartAtDay = 7;
			public const int ClearLogStartAtTime = 8;
			public const int DataPumpProfileID = 9;
			public const int FileLogSize = 10;
			/// <summary>
			/// Key and Value are strings among the int keys: these two are column names, and the
			/// rest are values stored in the KEY column.
			/// </summary>
			public const string Key = "KEY";
			public const int LogDays = 11;
			public const int PrinterPoolSize = 12;
			public const int PumpDSLocation = 13;
			public const int RequestPoolSize = 14;
			public const int RunOnStartup = 15;
			public const int SystemID = 16;
			public const int U3DataBlockTime = 17;
			public const int U3KeepAliveInterval = 18;
			public const int U3PingTime = 19;
			public const int U3Port = 20;
			public const int UseDataPump = 21;
			public const string Value = "VALUE";
			public const int WaitBeforeConnect = 22;
			public const int WorkDayOpenTime = 23;
		}
	}
}
