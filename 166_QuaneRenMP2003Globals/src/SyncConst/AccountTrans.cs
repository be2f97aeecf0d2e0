/*
 * Holds the ACCOUNTTRANS table name and its column names as string constants in SyncConst.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ACCOUNTTRANS: имя таблицы и имена её полей.
		/// </summary>
		public static class AccountTrans
		{
			public const string TableName = "ACCOUNTTRANS";
			/// <summary>
			/// These repeat the column names used by AccountDoc and Account, so rows can be matched
			/// on the same columns.
			/// </summary>
			public const string AccountDocID1 = "ACCOUNTDOCID1";
			public const string AccountDocID2 = "ACCOUNTDOCID2";
			public const string AccountID1 = "ACCOUNTID1";
			public const string AccountID2 = "ACCOUNTID2";
			public const string ActionType = "ACTIONTYPE";
			public const string CurrencyRate = "CURRENCYRATE";
			public const string DocTransSum = "DOCTRANSSUM";
			public const string ItemOrder = "ITEMORDER";
			public const string TransSum = "TRANSSUM";
		}
	}
}
