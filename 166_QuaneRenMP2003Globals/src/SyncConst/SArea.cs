/*
 * Holds the table name SAREA and its column names as string constants. SAreaID here is the same
 * column name that many other tables in SyncConst use.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREA: имя таблицы и имена её полей.
		/// </summary>
		public static class SArea
		{
			public const string TableName = "SAREA";
			public const string AskPINCode = "ASKPINCODE";
			public const string CashProfileID = "CASHPROFILEID";
			public const string CurrencyID = "CURRENCYID";
			public const string FirmID = "FIRMID";
			public const string PrcLevelID = "PRCLEVELID";
			public const string SAreaAddr = "SAREAADDR";
			public const string SAreaID = "SAREAID";
			public const string SAreaName = "SAREANAME";
			public const string WarehouseID = "WAREHOUSEID";
		}
	}
}
