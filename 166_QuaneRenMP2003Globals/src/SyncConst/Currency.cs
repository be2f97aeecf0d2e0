namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CURRENCY: имя таблицы и имена её полей.
		/// </summary>
		public static class Currency
		{
			public const string TableName = "CURRENCY";
			public const string CurrencyID = "CURRENCYID";
			public const string CurrencyName = "CURRENCYNAME";
			public const string CurrencyRate = "CURRENCYRATE";
		}
	}
}
