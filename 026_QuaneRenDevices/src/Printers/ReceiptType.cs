namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Вид документа, который открывает фискальный принтер. Имена, которыми драйверы называют один
	/// вид документа, имеют одно значение.
	/// </summary>
	public enum ReceiptType
	{
		/// <summary>Продажа.</summary>
		Sale,
		SaleReceipt = Sale,

		/// <summary>Возврат продажи.</summary>
		MoneyBack,
		Refund = MoneyBack,
		RollbackReceipt = MoneyBack,

		/// <summary>Аннулирование (064 называет его OpenShiftWithoutFP).</summary>
		Annul,
		OpenShiftWithoutFP = Annul,

		/// <summary>Нефискальный чек.</summary>
		NonFiscal,
		NonfiscalReceipt = NonFiscal,

		/// <summary>Нефискальный чек возврата.</summary>
		NonFiscalRefund,

		/// <summary>Текстовый документ.</summary>
		TextDoc,
		TextDocument = TextDoc,

		/// <summary>Нулевой чек.</summary>
		NullRec,

		/// <summary>Внесение.</summary>
		CashIn,

		/// <summary>Выплата.</summary>
		CashOut,

		/// <summary>Покупка.</summary>
		Purchase,

		/// <summary>Возврат покупки.</summary>
		PurchaseReturn,

		InvoiceComment,
		Payment4,

		/// <summary>Текст для оператора.</summary>
		ForOperatorText
	}
}
