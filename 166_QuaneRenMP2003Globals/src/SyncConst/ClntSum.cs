namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTSUM: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntSum
		{
			public const string TableName = "CLNTSUM";
			public const string ClntBonus = "CLNTBONUS";
			public const string ClntID = "CLNTID";
			public const string CurrencyID = "CURRENCYID";
			public const string LoyaltyClubID = "LOYALTYCLUBID";
			public const string Sum = "SUM";
			public const string UpdateTime = "UPDATETIME";
		}
	}
}
