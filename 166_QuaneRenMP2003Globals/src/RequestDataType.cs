namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Ключи данных локального запроса (REQUESTITEM) на открытие счёта.
	/// </summary>
	public static class RequestDataType
	{
		public const int AccountTypeID = 2;
		public const int ClientID = 3;
		public const int CurrencyID = 4;
		public const int AccountSum = 5;
		public const int MaxCredit = 6;
		public const int IsBlocked = 7;
		public const int Comment = 8;
		public const int OpenSource = 10;
	}
}
