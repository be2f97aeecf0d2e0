/*
 * Holds the database table name POSTPONEDREC and the names of its columns as string constants, so
 * code reading or writing these rows can use fixed names instead of literals.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица POSTPONEDREC: имя таблицы и имена её полей.
		/// </summary>
		public static class PostponedRec
		{
			public const string TableName = "POSTPONEDREC";
			public const string CashierID = "CASHIERID";
			public const string CashierName = "CASHIERNAME";
			public const string PostponedRecData = "POSTPONEDRECDATA";
			public const string PostponedRecNum = "POSTPONEDRECNUM";
			public const string PostponedRecTime = "POSTPONEDRECTIME";
			public const string SareaID = "SAREAID";
			public const string SessID = "SESSID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
