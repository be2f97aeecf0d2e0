using System;

namespace QuaneRen.MP2003.Documents
{
	/// <summary>
	/// Вид документа. Значение хранится в базе (LOCALDOC.DOCTYPE), задания (…2Do) - документы
	/// своего вида, отданные пользователю терминала.
	/// </summary>
	public enum DocumentType
	{
		/// <summary>Приходная накладная</summary>
		Invoice = 1,
		/// <summary>Инвентаризация</summary>
		Inventory = 2,
		/// <summary>Акт списания</summary>
		DiscardingCertificate = 3,
		/// <summary>Заказ поставщику</summary>
		DeliveryOrder = 4,
		/// <summary>Оплаченный счёт</summary>
		BillPaid = 5,
		/// <summary>Счёт к оплате</summary>
		BillToPay = 6,
		/// <summary>Расходная накладная</summary>
		Expenditure = 7,
		/// <summary>Налоговая накладная</summary>
		TaxBill = 8,
		/// <summary>Приходный кассовый ордер</summary>
		CashInOrder = 9,
		/// <summary>Расходный кассовый ордер</summary>
		CashOutOrder = 10,
		/// <summary>Перемещение</summary>
		Relocation = 11,
		/// <summary>Возврат по расходной накладной</summary>
		ExpenditureRefund = 12,
		/// <summary>Списание по инвентаризации</summary>
		WriteOffDoc = 13,
		/// <summary>Заказ на услуги</summary>
		ServiceOrder = 14,
		/// <summary>Приём перемещения</summary>
		RelocationReceipt = 15,
		/// <summary>Приём возврата</summary>
		ExpenditureRefundReceipt = 16,
		/// <summary>Возврат с ожидаемым количеством (сверка с остатком)</summary>
		ExpenditureRefund4 = 17,
		/// <summary>Накладная на списание</summary>
		DiscardingInvoice = 18,

		/// <summary>Задание: приход</summary>
		Invoice2Do = 101,
		/// <summary>Задание: инвентаризация</summary>
		Inventory2Do = 102,
		/// <summary>Задание: счёт к оплате</summary>
		BillToPay2Do = 106,
		/// <summary>Задание: расход</summary>
		Expenditure2Do = 107,
		/// <summary>Задание: перемещение</summary>
		Relocation2Do = 111,
		/// <summary>Задание: возврат</summary>
		ExpenditureRefund2Do = 112,

		/// <summary>Код инвентаризации (позиции с ожидаемым остатком)</summary>
		IN = Inventory,
		/// <summary>Код возврата со сверкой (позиции с ожидаемым остатком)</summary>
		RA = ExpenditureRefund4,
	}
}
