using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Вид документа для печати.
	/// </summary>
	[Serializable]
	public enum PrintDocType
	{
		/// <summary>Чек продажи.</summary>
		Sales,
		/// <summary>Чек возврата.</summary>
		Refund,
		/// <summary>Чек (пополнение счёта, продажа услуги).</summary>
		Receipt,
		/// <summary>Документ пополнения счёта.</summary>
		ChargeAccountDoc,
		/// <summary>Документ возврата на счёт.</summary>
		RefundDoc,
		/// <summary>Накладная (текстовый документ).</summary>
		Invoice,
		/// <summary>Фискальный документ (оплата).</summary>
		FiscalDocument,
		/// <summary>Фискальный возврат.</summary>
		FiscalReturn,
		/// <summary>Нефискальный текстовый документ.</summary>
		TextDocument
	}
}
