namespace QuaneRen.MP2003.Globals.CashDesk
{
	/// <summary>
	/// Ключи дополнительных данных продажи (поле SALESEXTKEY таблицы SALESEXT).
	/// </summary>
	public enum SalesExtKeys
	{
		SalesTime = 1,
		FiscalNumber = 2,
		AviaFlyerNumber = 3,
		AIRPORT_CODE_TO = 4,
		DIRECTION_CODE = 5,
		DocFlyerInvoice = 6,
		InvoiceCompanyIndividual = 7,
		CerActIndividual = 8
	}
}
