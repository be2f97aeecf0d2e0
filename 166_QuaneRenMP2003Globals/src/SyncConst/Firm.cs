namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица FIRM: имя таблицы и имена её полей.
		/// </summary>
		public static class Firm
		{
			public const string TableName = "FIRM";
			public const string AskPINCode = "ASKPINCODE";
			public const string CurrencyID = "CURRENCYID";
			public const string FirmID = "FIRMID";
			public const string FirmName = "FIRMNAME";
			public const string LoyaltyClubID = "LOYALTYCLUBID";
		}
	}
}
