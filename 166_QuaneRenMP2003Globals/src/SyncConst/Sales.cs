/*
 * Holds the table name SALES and its column names as string constants. SAreaID, SessID and
 * SystemID repeat the column names used by other SyncConst tables.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SALES: имя таблицы и имена её полей.
		/// </summary>
		public static class Sales
		{
			public const string TableName = "SALES";
			public const string SalesCanc = "SALESCANC";
			public const string SalesCode = "SALESCODE";
			public const string SalesNum = "SALESNUM";
			public const string SalesRefund = "SALESREFUND";
			public const string SalesTag = "SALESTAG";
			public const string SalesTime = "SALESTIME";
			public const string SAreaID = "SAREAID";
			public const string SessID = "SESSID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
