namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREACASHIER: имя таблицы и имена её полей.
		/// </summary>
		public static class SAreaCashier
		{
			public const string TableName = "SAREACASHIER";
			public const string CashierID = "CASHIERID";
			public const string SAreaID = "SAREAID";
		}
	}
}
