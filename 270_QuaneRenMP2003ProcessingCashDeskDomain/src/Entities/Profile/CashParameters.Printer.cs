using System;
using QuaneRen.Devices.Printers;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile
{
	/// <summary>
	/// Что профиль передает фискальному принтеру в IFiscalPrinter.Init: строки шапки и подвала чека
	/// (строковые параметры профиля, по строке на строку текста) и флаги печати.
	/// </summary>
	public partial class CashParameters
	{
		public string[] ReceiptHeader
		{
			get { return GetLines(CashSPvg.ReceiptHeader); }
		}

		public string[] ReceiptFooter
		{
			get { return GetLines(CashSPvg.ReceiptFooter); }
		}

		public string[] ReceiptFirstHeader
		{
			get { return GetLines(CashSPvg.ReceiptFirstHeader); }
		}

		public string[] ReceiptEndFooter
		{
			get { return GetLines(CashSPvg.ReceiptEndFooter); }
		}

		/// <summary>
		/// Флаги печати по параметрам профиля.
		/// </summary>
		public PrinterOptions GetPrinterOptions()
		{
			PrinterOptions options = PrinterOptions.None;
			if (this[CashPvg.PASS_SECTION_NUMBER])
			{
				options |= PrinterOptions.IS_SEND_SECTION;
			}
			if (this[CashPvg.PvgPrintRecWithBarcode])
			{
				options |= PrinterOptions.PRINT_BARCODE;
			}
			if (this[CashPvg.MultipaymentMode])
			{
				options |= PrinterOptions.IS_USE_MULTY_PAYMENT;
			}
			return options;
		}

		// Текст параметра (как его сохраняет форма профиля - многострочным) по строкам; не задан - пустой массив.
		private string[] GetLines(CashSPvg key)
		{
			string text = this[key];
			if (text.Length == 0)
			{
				return new string[0];
			}
			return text.Replace("\r\n", "\n").Split('\n');
		}
	}
}
