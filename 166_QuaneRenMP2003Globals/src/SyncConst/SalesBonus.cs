/*
 * Holds the table name SALESBONUS and its column names as string constants for code that reads or
 * writes these rows.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SALESBONUS: имя таблицы и имена её полей.
		/// </summary>
		public static class SalesBonus
		{
			public const string TableName = "SALESBONUS";
			/// <summary>
			/// Column names only; the class gives no values, ranges or checks for these columns.
			/// </summary>
			public const string AccountDocSource = "ACCOUNTDOCSOURCE";
			public const string AccountType = "ACCOUNTTYPE";
			public const string BonusSum = "BONUSSUM";
			public const string BonusTransID = "BONUSTRANSID";
			public const string ClientID = "CLIENTID";
			public const string CurrencyID = "CURRENCYID";
			public const string SAreaID = "SAREAID";
			public const string SessID = "SESSID";
			public const string SystemID = "SYSTEMID";
			public const string TransTime = "TRANSTIME";
			public const string TransType = "TRANSTYPE";
		}
	}
}
