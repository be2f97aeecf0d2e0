namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Вид оплаты чека на фискальном принтере.
	/// </summary>
	public enum PaymentType
	{
		Cash,
		Card,
		Check,
		Credit,
		Ext1,
		Ext2,
		Ext3,
		// 001 (второй экран): чек и внешняя карта
		Cheque = Check,
		ExtCard = Ext1,
		// Имена тех же семи видов оплаты в драйверах программной кассы: 064 (Cashless - основная безналичная оплата)
		Cashless = Check,
		NonFiscalCash = Credit,
		ClosedCircuitCard = Ext1,
		Bonus = Ext2,
		CashlessCard = Ext3,
		// 065 (Credit1 - основная безналичная оплата)
		Credit1 = Card,
		Credit2 = Check,
		Credit3 = Credit,
		Credit4 = Ext1,
		Certificate = Ext3,
		// подписи отчёта по кассирам 065 (на местах подписей 064: Cash, Cashless, Card, NonFiscalCash, ClosedCircuitCard)
		Waybill = Cash,
		CashPayment = Check,
		NonFiscal = Card,
		PaymentCard = Credit,
		NonCashFunds = Ext1,
		// оплаты картами, которые разбирает модуль скидок 015 (MeltaZa); касса их принтеру не передаёт: сумма 0
		VisaCash = 7,
		MasterCash,
		AmexCash,
		UserCash,
		OtherCash
	}
}
