namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Класс записи текстового справочника (значение поля TXTBINCLS).
	/// </summary>
	public enum TxtBinCls
	{
		In = 1,
		Out = 2,
		Income = 3,
		AccountReceivableReplenishment = 4,
		AccountPayableReplenishment = 5,
		OnlinePrint = 6,
		ReestrReceipts = 7,
		RefundFromClient = 8,
	}
}
