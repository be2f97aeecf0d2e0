/*
 * Holds the BACKACCOUNTTRANS table name and its column names as string constants in SyncConst.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BACKACCOUNTTRANS: имя таблицы и имена её полей.
		/// </summary>
		public static class BackAccountTrans
		{
			public const string TableName = "BACKACCOUNTTRANS";
			public const string AccountDocSource = "ACCOUNTDOCSOURCE";
			public const string AccountTypeID = "ACCOUNTTYPEID";
			public const string AutoCreateAccount = "AUTOCREATEACCOUNT";
			public const string BackAccountTransID = "BACKACCOUNTTRANSID";
			/// <summary>
			/// The client column here is CLIENTID, whereas Account uses CLNTID.
			/// </summary>
			public const string ClientID = "CLIENTID";
			public const string CurrencyID = "CURRENCYID";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			public const string TransSum = "TRANSSUM";
			public const string TransTime = "TRANSTIME";
			public const string TransType = "TRANSTYPE";
		}
	}
}
