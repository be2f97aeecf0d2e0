/*
 * Holds the DATASYNCCONFIG table name and its column names as string constants in SyncConst. All
 * of them except TIMEDELTA also appear in DataPumpConfig.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATASYNCCONFIG: имя таблицы и имена её полей.
		/// </summary>
		public static class DataSyncConfig
		{
			public const string TableName = "DATASYNCCONFIG";
			public const string DataQuant = "DATAQUANT";
			public const string DataQuantBinary = "DATAQUANTBINARY";
			public const string ErrorBlockingTime = "ERRORBLOCKINGTIME";
			public const string PingTime = "PINGTIME";
			public const string ReplyTimeout = "REPLYTIMEOUT";
			public const string TimeDelta = "TIMEDELTA";
			public const string Value = "VALUE";
		}
	}
}
