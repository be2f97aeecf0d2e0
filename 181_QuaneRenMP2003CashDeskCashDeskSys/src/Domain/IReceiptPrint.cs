using System.Collections.Generic;
using QuaneRen.Devices.Printers;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек с тем, что печатается вместе с ним: слипы банковского терминала для покупателя.
	/// </summary>
	public partial interface IReceiptPrint
	{
		List<string> BankTerminalClientSlips { get; }

		// То, что касса процессинга берёт из чека для документов печати (097 PrintDocumentCreator):
		// первичный - фискальный чек, вторичный - его копия на втором принтере.
		Receipt.ReceiptType Type { get; }

		int SystemNumber { get; }

		string ReceiptBarcode { get; }

		string Comment { get; }

		string RefundReasonReceipt { get; }

		bool IsPrintPrimary { get; }

		bool PrimaryReceiptPrinted { get; set; }

		string[] BottomReceiptCommentForPrimary { get; }

		Receipt.ReceiptItem[] ReceiptItemsForPrimary { get; }

		Receipt.OfflineReceiptItem[] RefundReceiptItemsForPrimary { get; }

		PrinterPayment PrinterPaymentForPrimary { get; }

		bool IsPrintSecondary { get; }

		bool SecondaryReceiptPrinted { get; set; }

		string[] BottomReceiptCommentForSecondary { get; }

		Receipt.ReceiptItem[] ReceiptItemsForSecondary { get; }

		Receipt.OfflineReceiptItem[] RefundReceiptItemsForSecondary { get; }

		PrinterPayment PrinterPaymentForSecondary { get; }
	}
}
