namespace QuaneRen.MP2003.Globals.CashDesk
{
	/// <summary>
	/// События команд меню кассы перед выполнением команды (коды центра событий после CashDeskEvents).
	/// </summary>
	public static class BeforeCashDeskEvents
	{
		public const CashDeskEvents SaleCheckViewMenuItemClick = (CashDeskEvents)1001;
	}

	/// <summary>
	/// События команд меню кассы после выполнения команды.
	/// </summary>
	public static class AfterCashDeskEvents
	{
		public const CashDeskEvents SaleCheckViewMenuItemClick = (CashDeskEvents)2001;
	}

	/// <summary>
	/// События команд меню кассы, завершившихся ошибкой (описание - CashDeskEventInfo.ErrorDescription).
	/// </summary>
	public static class ErrorCashDeskEvents
	{
		public const CashDeskEvents SaleCheckViewMenuItemClick = (CashDeskEvents)3001;
	}
}
