/*
 * Holds the CLIENTINFO table name and its column names as string constants in SyncConst. After
 * TableName they are alphabetical. The list mixes named columns with a KEY and VALUE pair.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLIENTINFO: имя таблицы и имена её полей.
		/// </summary>
		public static class ClientInfo
		{
			public const string TableName = "CLIENTINFO";
			/// <summary>
			/// The member name is spelled CashierId here, while AvansRec and Cashier use CashierID.
			/// The value CASHIERID is the same in all three.
			/// </summary>
			public const string CashierId = "CASHIERID";
			public const string CashierName = "CASHIERNAME";
			public const string Client2ServerBlocked = "CLIENT2SERVERBLOCKED";
			public const string FreeDiskSpace = "FREEDISKSPACE";
			public const string HostName = "HOSTNAME";
			public const string IsProcessingLicensed = "ISPROCESSINGLICENSED";
			public const string IsSmallEditionMode = "ISSMALLEDITIONMODE";
			public const string IsValidCdLic = "ISVALIDCDLIC";
			/// <summary>
			/// KEY and VALUE also appear in DataPumpConfig, MDSICheckCfg and PCServerCfg.
			/// </summary>
			public const string Key = "KEY";
			public const string LicExpiredDate = "LICEXPIREDDATE";
			public const string LicNumConnections = "LICNUMCONNECTIONS";
			public const string Locked = "LOCKED";
			public const string PingTime = "PINGTIME";
			public const string ReplyTimeout = "REPLYTIMEOUT";
			public const string SalesArea = "SALESAREA";
			public const string SalesAreaRequest = "SALESAREAREQUEST";
			public const string Server2ClientBlocked = "SERVER2CLIENTBLOCKED";
			public const string ServerUtcTime = "SERVERUTCTIME";
			public const string StatusText = "STATUSTEXT";
			public const string SystemID = "SYSTEMID";
			public const string SystemName = "SYSTEMNAME";
			public const string SystemType = "SYSTEMTYPE";
			public const string Value = "VALUE";
			public const string WaitUpdates = "WAITUPDATES";
		}
	}
}
