/*
 * Holds the cash desk's printers by role and routes every print, report, money and display call to
 * the right one. Init must be called for a role before it is used. Secondary and order calls fall
 * back to the primary printer, and fiscal operations demand the primary printer, throwing
 * DeviceManagementException without it. The IPrimaryPrinterIndicator members instead return zero
 * or do nothing when there is no primary printer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using PrintPaymentType = QuaneRen.Devices.Printers.PaymentType;
using DocPaymentType = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType;

namespace QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement
{
	/// <summary>
	/// Принтеры профиля кассы по ролям (первичный - фискальный, вторичный - текстовый, принтер заказов)
	/// и печать на них документов, отчётов и денежных операций.
	/// </summary>
	public class PrintManager : IPrimaryPrinterIndicator
	{
		/// <summary>
		/// Роль принтера.
		/// </summary>
		public enum PrinterType
		{
			/// <summary>
			/// Fiscal, PrimaryPrinter and FiscalPrinter share Primary's value, and Text shares
			/// Secondary's. So Primary is 0, Secondary 1 and Order 2, and initialising Fiscal
			/// replaces the printer stored under Primary.
			/// </summary>
			Primary,
			Fiscal = Primary,
			PrimaryPrinter = Primary,
			FiscalPrinter = Primary,
			Secondary,
			Text = Secondary,
			Order
		}

		private readonly PCashProfile profile;
		/// <summary>
		/// One entry per role value. The same printer object may sit under several roles, for
		/// example when one device is both the primary and the order printer.
		/// </summary>
		private readonly Dictionary<PrinterType, IFiscalPrinter> printers = new Dictionary<PrinterType, IFiscalPrinter>();
		private readonly Dictionary<PrinterType, Device> devices = new Dictionary<PrinterType, Device>();

		public PrintManager(PCashProfile profile)
		{
			this.profile = profile;
		}

		/// <summary>
		/// Назначает открытый здесь принтер на роль; первичный принтер открывается один раз для всех ролей.
		/// </summary>
		public void Init(IFiscalPrinter printer, Device device, PrinterType printerType)
		{
			// An already opened printer is reused as it is, which keeps a device shared by several
			// roles from being opened twice. Only a closed one takes its parameters from the
			// Device record and is opened on the record's port.
			if (!printer.IsOpened)
			{
				printer.Parameters = device.GetDeviceParameters(printer.Parameters);
				printer.Open(device.DevicePort, string.Empty);
			}
			printers[printerType] = printer;
			devices[printerType] = device;
		}

		/// <summary>
		/// Фискальный (первичный) принтер; null, если его нет в профиле.
		/// </summary>
		public IFiscalPrinter PrimaryPrinter
		{
			get { return GetPrinter(PrinterType.Primary); }
		}

		/// <summary>
		/// Returns null rather than throwing, which is what lets PrimaryPrinter and the display
		/// members test for a missing printer.
		/// </summary>
		private IFiscalPrinter GetPrinter(PrinterType printerType)
		{
			IFiscalPrinter printer;
			return printers.TryGetValue(printerType, out printer) ? printer : null;
		}

		/// <summary>
		/// Принтер роли; вторичного и принтера заказов нет - печатает первичный.
		/// </summary>
		private IFiscalPrinter GetWorkPrinter(PrinterType printerType)
		{
			IFiscalPrinter printer = GetPrinter(printerType);
			// Only secondary and order fall back, and always to the primary printer, never from
			// order to secondary. For example, a profile with only a primary printer prints orders
			// and non-fiscal receipts on it.
			if (printer == null && printerType != PrinterType.Primary)
			{
				printer = GetPrinter(PrinterType.Primary);
			}
			if (printer == null)
			{
				throw new DeviceManagementException(CultureStrings.PrinterNotFound);
			}
			return printer;
		}

		/// <summary>
		/// Every fiscal, report and cash operation goes through this property, so each of them
		/// throws DeviceManagementException when no primary printer is assigned.
		/// </summary>
		private IFiscalPrinter Fiscal
		{
			get { return GetWorkPrinter(PrinterType.Primary); }
		}

		public PrinterFeatures GetPrinterFeatures(PrinterType printerType)
		{
			return GetWorkPrinter(printerType).Features;
		}

		#region Документы
		/// <summary>
		/// Печатает документ: текст накладной - текстовым документом, иначе - чеком продажи или возврата
		/// (фискальным на первичном принтере, нефискальным на вторичном) с оплатами документа.
		/// </summary>
		public void PrintDocument(DocumentForPrint document)
		{
			// The text path needs both a TextDocData array and an invoice or text document type. A
			// text document without lines falls through to the receipt path below.
			if (document.TextDocData != null && (document.Type == PrintDocType.Invoice || document.Type == PrintDocType.TextDocument))
			{
				PrintTextDoc(document.TextDocData, document.IsFiscal ? PrinterType.Primary : PrinterType.Secondary);
				return;
			}

			// Refund, RefundDoc and FiscalReturn all count as refunds. With IsFiscal they give a
			// fiscal Refund receipt and without it NonFiscalRefund; every other type gives Sale or
			// NonFiscal.
			bool isRefund = document.Type == PrintDocType.Refund || document.Type == PrintDocType.RefundDoc || document.Type == PrintDocType.FiscalReturn;
			ReceiptType receiptType;
			if (document.IsFiscal)
			{
				receiptType = isRefund ? ReceiptType.Refund : ReceiptType.Sale;
			}
			else
			{
				receiptType = isRefund ? ReceiptType.NonFiscalRefund : ReceiptType.NonFiscal;
			}

			IFiscalPrinter printer = GetWorkPrinter(document.IsFiscal ? PrinterType.Primary : PrinterType.Secondary);
			// The receipt is opened before the try, so a failure in BeginReceipt is not followed
			// by CancelReceipt.
			printer.BeginReceipt(receiptType, document.CashDeskId, document.SystemNumber, document.Comment, string.Empty, document.Unc);
			try
			{
				int id = 0;
				foreach (ReceiptItem item in document.ReceiptItems)
				{
					PrinterReceiptItem printerItem = new PrinterReceiptItem();
					// Printer line ids run from 1 in document order and count cancelled items too,
					// so the third item is id 3 even if the second was cancelled.
					printerItem.Id = ++id;
					printerItem.ArtCode = item.ArticleCode;
					printerItem.ArtName = item.ShortArticleName;
					printerItem.UnitPrice = item.Price;
					printerItem.Count = item.Count;
					printerItem.UnitName = item.UnitName;
					printerItem.Cost = item.Cost;
					printerItem.OfferName = item.OfferDescription;
					printerItem.Discount = item.TotalDiscountSum;
					printerItem.RecDiscount = item.ReceiptDiscountSum;
					printerItem.TaxGrp = item.Tax;
					printerItem.ArtNum = item.SystemArticleCode;
					printerItem.Cancelled = item.IsCancel;
					printerItem.BarCode = item.BarCode;
					printer.PrintReceiptItem(printerItem);
				}

				if (document.BottomReceiptComment.Length > 0)
				{
					printer.PrintBottomComment(document.BottomReceiptComment);
				}

				string recNumber;
				// EndReceipt closes the receipt with the total and the payment split.
				// FiscalPrintInfo keeps the printer's receipt number when it is non-empty,
				// otherwise the returned fiscal number, stamped with the local time.
				string fiscalNumber = printer.EndReceipt(document.ReceiptSum, GetPrinterPayment(document), out recNumber);
				if (document.IsFiscal)
				{
					document.FiscalPrintInfo = new FiscalPrintInfo(string.IsNullOrEmpty(recNumber) ? fiscalNumber : recNumber, DateTime.Now);
				}
			}
			catch
			{
				// Any failure while printing cancels the open receipt. An error from the cancel
				// itself is only logged, so the original exception is the one rethrown.
				try
				{
					printer.CancelReceipt();
				}
				catch (Exception cancelError)
				{
					QuaneRen.Globals.Log.Write(cancelError, this);
				}
				throw;
			}

			// The receipt barcode is printed after the receipt is closed and outside the try, so a
			// failure here leaves the finished receipt in place.
			if (!string.IsNullOrEmpty(document.ReceiptBarcode))
			{
				printer.PrintBarcode(document.ReceiptBarcode);
			}
		}

		/// <summary>
		/// Оплата для регистратора: заданная чеком кассы или собранная из оплат документа
		/// (без оплат - наличными на сумму документа).
		/// </summary>
		private static PrinterPayment GetPrinterPayment(DocumentForPrint document)
		{
			if (document.PrinterPayment != null)
			{
				return document.PrinterPayment;
			}

			// Worked example: cash payments of 100 and 50 plus a bank terminal payment of 200 give
			// Cash 150 and Card 200. Debit and present card payments both add to Credit, and any
			// other type counts as cash.
			Dictionary<PrintPaymentType, Money> sums = new Dictionary<PrintPaymentType, Money>();
			foreach (PaymentInfo payment in document.Payments)
			{
				PrintPaymentType type;
				switch (payment.PaymentType)
				{
					case DocPaymentType.BankCard:
					case DocPaymentType.BankTerminal:
						type = PrintPaymentType.Card;
						break;
					case DocPaymentType.ByDebitCard:
					case DocPaymentType.ByPresentCard:
						type = PrintPaymentType.Credit;
						break;
					default:
						type = PrintPaymentType.Cash;
						break;
				}
				Money sum;
				sums[type] = sums.TryGetValue(type, out sum) ? sum + payment.Sum : payment.Sum;
			}

			PrinterPayment printerPayment = new PrinterPayment();
			// With no payments at all, the whole ReceiptSum is paid in cash and the loop below
			// adds nothing.
			if (sums.Count == 0)
			{
				printerPayment.SetSum(document.ReceiptSum, PrintPaymentType.Cash);
			}
			foreach (KeyValuePair<PrintPaymentType, Money> sum in sums)
			{
				printerPayment.SetSum(sum.Value, sum.Key);
			}
			return printerPayment;
		}

		/// <summary>
		/// Текстовый (нефискальный) документ построчно.
		/// </summary>
		public void PrintTextDoc(string[] document, PrinterType printerType)
		{
			// Resolved with the same fallback, so a Secondary text document goes to the primary
			// printer when no secondary is assigned. The document is closed with the parameterless
			// EndReceipt.
			IFiscalPrinter printer = GetWorkPrinter(printerType);
			printer.BeginTextDoc();
			foreach (string line in document)
			{
				printer.PrintTextLine(line);
			}
			printer.EndReceipt();
		}

		/// <summary>
		/// Заказ по шаблону на принтере заказов.
		/// </summary>
		public void PrintOrder(ITemplatePrintInfo printDoc)
		{
			// Without an order printer, the template goes to the primary printer, not to the
			// secondary one.
			GetWorkPrinter(PrinterType.Order).PrintTemplate(printDoc);
		}

		public void PrintBarcode(string barcode)
		{
			Fiscal.PrintBarcode(barcode);
		}

		public void PrintNullRec()
		{
			Fiscal.PrintNullRec();
		}
		#endregion

		#region Смена и отчёты
		public void OpenWorkDay()
		{
			Fiscal.OpenWorkDay();
		}

		public void PrintXReport()
		{
			Fiscal.PrintReport(ReportType.X_Z);
		}

		public void PrintZReport()
		{
			Fiscal.PrintReport(ReportType.Z);
		}

		/// <summary>
		/// Отчёт по сохранённым продажам за период.
		/// </summary>
		public void PrintSavedSalesReport(DateTime dateFrom, DateTime dateTo)
		{
			Fiscal.PrintReport(ReportType.TermReport, dateFrom, dateTo);
		}

		/// <summary>
		/// Z-отчёты фискальной памяти за период (отчёт меню отчётов).
		/// </summary>
		public void PrintZReports(DateTime dateFrom, DateTime dateTo)
		{
			Fiscal.PrintReport(ReportType.Z, dateFrom, dateTo);
		}

		/// <summary>
		/// Z-отчёты фискальной памяти с номера по номер.
		/// </summary>
		public void PrintZReports(int numberFrom, int numberTo)
		{
			Fiscal.PrintReport(ReportType.Z, numberFrom, numberTo);
		}

		/// <summary>
		/// Дополнительный отчёт принтера за период (reportId - ExtReportType).
		/// </summary>
		public void PrintExtReport(QuaneRen.Globals.Print.ExtReportType reportType, DateTime dateFrom, DateTime dateTo)
		{
			// The report kind is passed as its integer value and the period as a two-element
			// array, start first.
			Fiscal.PrintExtReport((int)reportType, new DateTime[] { dateFrom, dateTo });
		}

		/// <summary>
		/// Копия чека из памяти принтера (null - последнего).
		/// </summary>
		public void PrintRecCopy(int? number)
		{
			Fiscal.PrintRecCopy(number);
		}

		public string SerialNum
		{
			get { return Fiscal.SerialNum; }
		}

		public string SalesSumByTax
		{
			get { return Fiscal.SalesSumByTax; }
		}

		public string RefundSumByTax
		{
			get { return Fiscal.RefundSumByTax; }
		}

		public string NextZRepNum
		{
			get { return Fiscal.NextZRepNum; }
		}

		public string LastZRepNum
		{
			get { return Fiscal.LastZRepNum; }
		}

		public DateTime PrinterTime
		{
			get { return Fiscal.PrinterTime; }
			set { Fiscal.PrinterTime = value; }
		}

		public Hashtable Taxes
		{
			get { return Fiscal.Taxes; }
			set { Fiscal.Taxes = value; }
		}

		/// <summary>
		/// Имя кассира на всех принтерах.
		/// </summary>
		public void SetCashierName(string cashierName)
		{
			// Iterates a copy of the role map's printers, so a printer assigned to several roles
			// receives the name once per role.
			foreach (IFiscalPrinter printer in new List<IFiscalPrinter>(printers.Values))
			{
				printer.CashierName = cashierName;
			}
		}

		/// <summary>
		/// Названия видов оплаты кассы на принтере, если он их принимает.
		/// </summary>
		public void SynchronizationPaymentTypes(IFiscalPrinter printer)
		{
			// Works on the printer passed in, not on a role. A null printer, or one whose features
			// do not allow setting payment types, is left untouched.
			if (printer == null || !printer.Features.SetPaymentTypes)
			{
				return;
			}
			Dictionary<PrintPaymentType, string> paymentTypes = new Dictionary<PrintPaymentType, string>();
			paymentTypes[PrintPaymentType.Cash] = CultureStrings.PaymentCash;
			paymentTypes[PrintPaymentType.Card] = CultureStrings.PaymentCard;
			paymentTypes[PrintPaymentType.Credit] = CultureStrings.PaymentAccount;
			printer.SetPaymentTypes(paymentTypes);
		}
		#endregion

		#region Деньги
		public Money CashSum
		{
			get { return Fiscal.CashSum; }
		}

		public void CashIn(Money sum)
		{
			Fiscal.CashIn(sum);
		}

		public void CashOut(Money sum)
		{
			Fiscal.CashOut(sum);
		}

		public void OpenDrawer()
		{
			Fiscal.OpenDrawer();
		}
		#endregion

		#region Дисплей первичного принтера
		int IPrimaryPrinterIndicator.RowCount
		{
			// Two display rows whenever a primary printer exists, none otherwise. The row length
			// comes from its DisplayLen feature.
			get { return PrimaryPrinter != null ? 2 : 0; }
		}

		int IPrimaryPrinterIndicator.RowLength
		{
			get { return PrimaryPrinter != null ? PrimaryPrinter.Features.DisplayLen : 0; }
		}

		void IPrimaryPrinterIndicator.ShowMessage(string message, int row)
		{
			// Nothing is shown when there is no primary printer or its display length is zero.
			// Otherwise row is cast straight to DisplayLineType without a range check.
			if (PrimaryPrinter != null && PrimaryPrinter.Features.DisplayLen > 0)
			{
				PrimaryPrinter.ShowDisplayLine(message, (DisplayLineType)row);
			}
		}

		void IPrimaryPrinterIndicator.ShowMessage(string message)
		{
			((IPrimaryPrinterIndicator)this).ShowMessage(message, 0);
		}

		void IPrimaryPrinterIndicator.Clear()
		{
			if (PrimaryPrinter != null && PrimaryPrinter.Features.DisplayLen > 0)
			{
				PrimaryPrinter.ClearDisplay();
			}
		}
		#endregion
	}
}
