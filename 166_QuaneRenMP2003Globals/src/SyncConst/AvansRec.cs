/*
 * Holds the AVANSREC table name and its column names as string constants in SyncConst.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица AVANSREC: имя таблицы и имена её полей.
		/// </summary>
		public static class AvansRec
		{
			public const string TableName = "AVANSREC";
			public const string AvansRecData = "AVANSRECDATA";
			public const string AvansRecNum = "AVANSRECNUM";
			public const string AvansRecTime = "AVANSRECTIME";
			public const string CashierID = "CASHIERID";
			public const string CashierName = "CASHIERNAME";
			/// <summary>
			/// The member name is spelled SareaID here, but its value SAREAID is the same as
			/// SAreaID elsewhere.
			/// </summary>
			public const string SareaID = "SAREAID";
			public const string SessID = "SESSID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
