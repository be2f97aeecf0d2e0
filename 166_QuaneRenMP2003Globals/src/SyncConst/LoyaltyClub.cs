/*
 * Holds the LOYALTYCLUB table name and its column names as string constants in SyncConst.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица LOYALTYCLUB: имя таблицы и имена её полей.
		/// </summary>
		public static class LoyaltyClub
		{
			public const string TableName = "LOYALTYCLUB";
			/// <summary>
			/// Two separate account-type columns. Account stores its own type in ACCOUNTTYPEID.
			/// </summary>
			public const string AccumAccountTypeID = "ACCUMACCOUNTTYPEID";
			public const string AskPINCode = "ASKPINCODE";
			public const string BonusAccountTypeID = "BONUSACCOUNTTYPEID";
			public const string CurrencyID = "CURRENCYID";
			public const string LoyaltyClubID = "LOYALTYCLUBID";
			public const string LoyaltyClubName = "LOYALTYCLUBNAME";
		}
	}
}
