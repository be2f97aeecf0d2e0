/*
 * Holds the ACCOUNT table name and its column names as string constants in the partial SyncConst
 * class. After TableName the names run alphabetically. A const value is compiled into each caller,
 * so changing one needs callers rebuilt.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ACCOUNT: имя таблицы и имена её полей.
		/// </summary>
		public static class Account
		{
			public const string TableName = "ACCOUNT";
			public const string AccountID1 = "ACCOUNTID1";
			public const string AccountID2 = "ACCOUNTID2";
			public const string AccountSum = "ACCOUNTSUM";
			public const string AccountTypeID = "ACCOUNTTYPEID";
			public const string ClntID = "CLNTID";
			public const string CloseTime = "CLOSETIME";
			public const string CurrencyID = "CURRENCYID";
			public const string Description = "DESCRIPTION";
			public const string IsBlocked = "ISBLOCKED";
			public const string IsClosed = "ISCLOSED";
			public const string IsLocal = "ISLOCAL";
			public const string MaxCredit = "MAXCREDIT";
			public const string OpenTime = "OPENTIME";
			public const string SyncStatusFlag = "SYNCSTATUSFLAG";
			/// <summary>
			/// Unlike the other constants, this is a table name, ACCOUNTSYNC, rather than a column
			/// of ACCOUNT.
			/// </summary>
			public const string SyncTableName = "ACCOUNTSYNC";
		}
	}
}
