using System;

namespace QuaneRen.Devices.Printers
{
	/// <summary>
	/// Возможности фискального принтера, по которым касса выбирает, что ему поручать.
	/// </summary>
	[Serializable]
	public class PrinterFeatures
	{
		/// <summary>Регистрация товаров в памяти принтера.</summary>
		public bool ArtRegistration { get; set; }

		/// <summary>Принтер работает на линии (без накопления документов).</summary>
		public bool OnlineMode { get; set; }

		/// <summary>Наибольшее число позиций в чеке.</summary>
		public int MaxRecItemCount { get; set; }

		/// <summary>Длина строки текстового документа.</summary>
		public int TextDocLineLength { get; set; }

		/// <summary>Длина строки комментария в фискальном чеке.</summary>
		public int FiscalCommentLineLength { get; set; }

		/// <summary>Длина строки дисплея покупателя.</summary>
		public int DisplayLen { get; set; }

		/// <summary>Отдельные счетчики номеров чеков продажи и возврата.</summary>
		public bool SeparateRecCounters { get; set; }

		/// <summary>Принтер ведет сумму наличных в ящике.</summary>
		public bool CashBoxControl { get; set; }

		public bool PrintNonFiscalDoc { get; set; }

		public bool PrintCheckCopy { get; set; }

		public bool PrintCommentsInCheck { get; set; }

		/// <summary>Принтер проверяет сумму оплаты.</summary>
		public bool PaymentSumControl { get; set; }

		/// <summary>Возврат безналичной оплатой.</summary>
		public bool RefundCashless { get; set; }

		/// <summary>Налоги задаются кассой (IFiscalPrinter.Taxes).</summary>
		public bool SetTaxes { get; set; }

		/// <summary>Виды оплаты задаются кассой (IFiscalPrinter.SetPaymentTypes).</summary>
		public bool SetPaymentTypes { get; set; }

		/// <summary>Копию чека можно прочитать (IFiscalPrinter.ReadRecCopy).</summary>
		public bool IsReadRecCopy { get; set; }

		public bool IsMultyCurrency { get; set; }

		public bool PrintSavedSalesReport { get; set; }

		/// <summary>Принтер выдает ссылку на чек (QR-код).</summary>
		public bool IsPrintReceiptToQrLink { get; set; }
	}
}
