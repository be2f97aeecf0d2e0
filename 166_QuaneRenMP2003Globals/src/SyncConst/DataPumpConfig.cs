/*
 * Holds the DATAPUMPCONFIG table name and its column names as string constants in SyncConst.
 * DataSyncConfig reuses several of the same names.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATAPUMPCONFIG: имя таблицы и имена её полей.
		/// </summary>
		public static class DataPumpConfig
		{
			public const string TableName = "DATAPUMPCONFIG";
			public const string DataQuant = "DATAQUANT";
			public const string DataQuantBinary = "DATAQUANTBINARY";
			public const string Description = "DESCRIPTION";
			public const string DirMaxPackets = "DIRMAXPACKETS";
			public const string ErrorBlockingTime = "ERRORBLOCKINGTIME";
			/// <summary>
			/// KEY and VALUE are listed among the other column names.
			/// </summary>
			public const string Key = "KEY";
			public const string NumReconnect = "NUMRECONNECT";
			public const string PacketsInterval = "PACKETSINTERVAL";
			public const string PingTime = "PINGTIME";
			public const string ProfileID = "PROFILEID";
			public const string ReplyTimeout = "REPLYTIMEOUT";
			public const string Value = "VALUE";
		}
	}
}
