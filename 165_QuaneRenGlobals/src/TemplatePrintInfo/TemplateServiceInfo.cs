using System;

namespace QuaneRen.Globals.TemplatePrintInfo
{
	/// <summary>
	/// Служебные сведения, которые подставляются в шаблон чека при печати
	/// (номер чека, официант, стол, суммы ...).
	/// </summary>
	public static class TemplateServiceInfo
	{
		/// <summary>
		/// Служебный элемент шаблона: какое значение чека он выводит.
		/// Числовые значения могут храниться в шаблонах - новые элементы добавлять только в конец.
		/// </summary>
		public enum ServiceItem
		{
			ReceiptNumber = 0,
			ReceiptDateTime = 1,
			ReceiptStatus = 2,
			ReceiptCashDesc = 3,
			ReceiptDepartment = 4,
			ReceiptHallName = 5,
			ReceiptTable = 6,
			ReceiptTableName = 7,
			ReceiptChairNumner = 8,
			ReceiptGuestCount = 9,
			ReceiptWaiter = 10,
			ReceiptClient = 11,
			ReceiptSum = 12,
			ReceiptDiscountName = 13,
			ReceiptDiscountSum = 14,
			ReceiptTotalSum = 15,
			ReceiptBonusRest = 16,
			ReceiptBonusRestDate = 17,
			ReceiptOrderCancelFlag = 18
		}
	}
}
