/*
 * Holds the ACCOUNTDOC table name and its column names as string constants in the partial
 * SyncConst class. Apart from TableName they are listed alphabetically.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ACCOUNTDOC: имя таблицы и имена её полей.
		/// </summary>
		public static class AccountDoc
		{
			public const string TableName = "ACCOUNTDOC";
			public const string AccountDocID1 = "ACCOUNTDOCID1";
			public const string AccountDocID2 = "ACCOUNTDOCID2";
			public const string AccountDocSource = "ACCOUNTDOCSOURCE";
			public const string AccountDocTime = "ACCOUNTDOCTIME";
			public const string AccountDocType = "ACCOUNTDOCTYPE";
			public const string CurrencyID = "CURRENCYID";
			public const string CurrencyRate = "CURRENCYRATE";
			public const string DCardID = "DCARDID";
			public const string DocSum = "DOCSUM";
			/// <summary>
			/// PARENTDOCID1 and PARENTDOCID2 form a pair like ACCOUNTDOCID1 and ACCOUNTDOCID2
			/// above.
			/// </summary>
			public const string ParentDocID1 = "PARENTDOCID1";
			public const string ParentDocID2 = "PARENTDOCID2";
			public const string SAreaID = "SAREAID";
			/// <summary>
			/// A table name, ACCOUNTDOCSYNC, not a column of ACCOUNTDOC.
			/// </summary>
			public const string SyncTableName = "ACCOUNTDOCSYNC";
			public const string SystemID = "SYSTEMID";
			public const string TransItemsCount = "TRANSITEMSCOUNT";
		}
	}
}
