/*
 * Emulates a fiscal printer without hardware: Open and Close only flip a flag, and many operations
 * throw FiscalPrinterException with the localized not-open message while it is clear, otherwise
 * doing nothing or returning fixed values. The state kept is the cashier name, the receipt number
 * and unique code from BeginReceipt, the currency list built by the Currencies setter, and the
 * lines given to PrintTextLine. BeginReceipt feeds EndReceipt with payment, FindReceipt and the
 * last/next receipt number properties, so they report 0 and an empty code until a receipt has
 * begun. Some members, such as the order methods, FindReceipt and Features, skip the open check.
 */
using System;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.Globals.TemplatePrintInfo;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneRen.Devices.Printers.FiscalEmu
{
	public class FiscalPrinterEmu : IFiscalPrinter
	{
		#region IDevice Members

		/// <summary>
		/// Stored and returned as given, without any open check; null until first set.
		/// </summary>
		private string cashierName;

		private bool isOpen = false;

		/// <summary>
		/// System receipt number from the last BeginReceipt, 0 before any; sale and refund number
		/// properties all derive from this one value.
		/// </summary>
		private int recNumber = 0;

		/// <summary>
		/// Unique code from the last BeginReceipt, handed back by both EndReceipt with payment and
		/// FindReceipt.
		/// </summary>
		private String unc = "";

		// Валюты чека
		private readonly List<PrinterCurrency> _currencies = new List<PrinterCurrency>();

		public PortType[] PortTypes
		{
			get
			{
				// No port types are listed, so IsPortSupported answers false for every port type.
				return new PortType[] { };
			}
		}

		public Port DefaultPort
		{
			get
			{
				return new Port(default(PortType), 1);
			}
		}

		public Parameter[] Parameters
		{
			get
			{
				// A fresh empty array on each get; the setter discards its value, so GetParameters
				// and GetDefaultParameters also yield empty arrays.
				Parameter[] param = new Parameter[0];
				return param;
			}
			set
			{
			}
		}

		/// <summary>
		/// Guard repeated throughout: before Open, or after Close, the call fails with the
		/// localized not-open message; once open, nothing is printed.
		/// </summary>
		public void PrintRecCopy(int? number)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public String ReadRecCopy(int? number)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

			return "";
		}

		public void PrintNullRec()
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public bool FiscalMode
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return false;
			}
		}

		public void Feed()
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public bool IsSknoConnectServer
		{
			get
			{
				return true;
			}
		}

		public string CashierName
		{
			get
			{
				return cashierName;
			}
			set
			{
				this.cashierName = value;
			}
		}

		public Money MinMoney
		{
			get
			{
				return new Money(0);
			}
			// The value is ignored; the setters of DecimalPlaceMoney, Taxes and PrinterTime ignore
			// theirs too.
			set
			{
			}
		}

		// Количество десятичных знаков, отображаемых на денежных купюрах
		public byte DecimalPlaceMoney
		{
			get
			{
				return 2;
			}
			set
			{ }
		}

		public List<PrinterCurrency> Currencies
		{
			// The getter hands out the internal list itself, so callers see later setter changes
			// and can edit it directly.
			get { return _currencies; }
			set
			{
				// Cleared first, so a null value, which throws at the Find call, still leaves the
				// list empty.
				_currencies.Clear();

				// Find takes only the first flagged entry; further entries flagged base or adding
				// are dropped, since the loop below skips every flagged entry.
				var baseCurency = value.Find(o => o.IsBaseCurrency);
				var addingCurrency = value.Find(o => o.IsAddingCurrency);

				// Only an entry with a positive Id is copied, giving the order base, then adding,
				// then the rest in input order.
				if (baseCurency.Id > 0)
				{
					// Only the base currency follows Money settings: DecimalPlace is 0 when coins
					// are hidden, else 2, and MinBanknote is RoundSumma over 100, so RoundSumma
					// 500 gives 5.
					_currencies.Add(new PrinterCurrency()
					{
						Id = baseCurency.Id,
						Code = baseCurency.Code,
						Name = baseCurency.Name,
						Rate = baseCurency.Rate,
						IsBaseCurrency = baseCurency.IsBaseCurrency,
						IsAddingCurrency = baseCurency.IsAddingCurrency,
						DecimalPlace = Money.DoNotShowCoins ? (byte)0 : (byte)2,
						MinBanknote = Money.RoundSumma / 100
					});
				}

				if (addingCurrency.Id > 0)
				{
					_currencies.Add(new PrinterCurrency()
					{
						Id = addingCurrency.Id,
						Code = addingCurrency.Code,
						Name = addingCurrency.Name,
						Rate = addingCurrency.Rate,
						IsBaseCurrency = addingCurrency.IsBaseCurrency,
						IsAddingCurrency = addingCurrency.IsAddingCurrency,
						DecimalPlace = 2,
						MinBanknote = 0
					});
				}

				foreach (var currency in value)
				{
					// Unflagged currencies keep their input order and get 2 decimal places and no
					// minimum banknote.
					if (!currency.IsAddingCurrency && !currency.IsBaseCurrency)
					{
						_currencies.Add(new PrinterCurrency()
						{
							Id = currency.Id,
							Code = currency.Code,
							Name = currency.Name,
							Rate = currency.Rate,
							IsBaseCurrency = currency.IsBaseCurrency,
							IsAddingCurrency = currency.IsAddingCurrency,
							DecimalPlace = 2,
							MinBanknote = 0
						});
					}
				}
			}
		}

		public void OpenDrawer()
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public Hashtable Taxes
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return new Hashtable();
			}

			set {}
		}

		public void PrintBottomComment(String[] comments)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void PrintClientInfo(string clientName)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public string DeviceName
		{
			get
			{
				// Fixed identifier string for this device type; FiscalPrinterEmuPks hides it with
				// its own.
				return "BDA1C227-3FE0-4156-8929-00B5AF8CC025";
			}
		}

		public string DeviceFriendlyName
		{
			get
			{
				// Read from resources on each get, under key "2".
				return FiscalEmuStrings.GetString((int)Message.FiscalPrinterEmuFriendlyName);
			}
		}

		/// <summary>
		/// The port is ignored; this only enables the guarded members until Close.
		/// </summary>
		public void Open(Port port)
		{
			isOpen = true;
		}

		public bool IsOpened
		{
			get
			{
				return isOpen;
			}
		}

		public DateTime PrinterTime
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				// Reports this machine's local clock.
				return DateTime.Now;
			}
			set
			{
			}
		}

		public void ShowItemInfo(String itemName, Quantity itemCount, Money itemCost, Money recSum)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public bool DemoMode
		{
			get { return false; }
		}

		public void Close()
		{
			isOpen = false;
		}

		public PrinterFeatures Features
		{
			get
			{
				// A new object on each get, so edits made by a caller do not carry over to later
				// reads.
				PrinterFeatures res = new PrinterFeatures();
				res.ArtRegistration = false;
				res.OnlineMode = true;
				res.MaxRecItemCount = 500;
				res.TextDocLineLength = 40;
				res.SeparateRecCounters = false;
				res.CashBoxControl = false;
				res.PrintNonFiscalDoc = true;
				res.PrintCheckCopy = true;
				res.PrintCommentsInCheck = true;
				res.PaymentSumControl = false;
				res.RefundCashless = true;
				res.SetTaxes = false;
				res.IsReadRecCopy = false;
				res.IsMultyCurrency = true;
				return res;
			}
		}

		public Money SalesSum
		{
			get
			{
				return new Money(0);
			}
		}

		public Money RefundSum
		{
			get
			{
				return new Money(0);
			}
		}

		public String SerialNum
		{
			get
			{
				return "Эмулятор";
			}
		}

		public void PrintTextLine(string line)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
			// Locks the same list that PrintedTextLines copies, so adding and copying never
			// overlap; nothing in this class clears it, so lines pile up across Open and Close.
			lock (textLines)
				textLines.Add(line);
		}

		private readonly List<string> textLines = new List<string>();

		/// <summary>
		/// Строки текстовых документов (слипы терминала ...), напечатанные с создания эмулятора: что дошло до принтера.
		/// </summary>
		public string[] PrintedTextLines
		{
			get
			{
				// Returns a copy taken under the lock, so later prints do not change an array
				// already handed out.
				lock (textLines)
					return textLines.ToArray();
			}
		}

		void IFiscalPrinter.PrintReport(ReportType reportType, int beginNum, int endNum)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		void IFiscalPrinter.PrintReport(ReportType reportType)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void CashOut(Money sum, decimal currencySum = 0, int currencyId = -1)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}        

		public void CreateClientWithdraw(Money sum)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public decimal GetCashSum(int currencyId)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

			return 0;
		}

		public Money CashSum
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return new Money(0);
			}
		}

		public void Init(string[] header, string[] footer, string[] firstHeader, string[] endFooter, string recNumberForNoFiscalReceipt, string recNumberForNoFiscalRefundReceipt, PrinterOptions options)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void CashIn(Money sum, decimal currencySum = 0, int currencyId = -1)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void PrintRecDiscount(Money sum, string discountName)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void CancelReceipt()
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}        

		/// <summary>
		/// EndOrder and the order, barcode, logo, report, payment-type and work-day methods below
		/// do nothing and skip the open check.
		/// </summary>
		public void EndOrder()
		{
		}

		public void EndReceipt()
		{
			// Delegates with printToControlType true; both overloads only check the open state.
			EndReceipt(true);
		}

		public void EndReceipt(bool printToControlType)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void ShowPaymentInfo(Money recSum, String recSumHint, Money changeSum, String changeSumHint)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void ShowDisplayLine(String line, DisplayLineType displayLineType)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void BeginTextDoc()
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void BeginReceipt(ReceiptType type, int cashNum, int systemRecNum, string comment, string recNum, string unc)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

			// Only systemRecNum and unc are kept; type, cashNum, comment and recNum are ignored.
			// The unc parameter shadows the field, hence this.unc.
			recNumber = systemRecNum;
			this.unc = unc;
		}

		void IFiscalPrinter.Open(Port port, String deviceVersion)
		{
			// The device version is ignored.
			this.Open(port);
		}

		public void Reset(bool reconnect)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void PrintReceiptItem(PrinterReceiptItem receiptItem)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void PrintReport(ReportType reportType, DateTime beginDate, DateTime endDate)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		string IFiscalPrinter.EndReceipt(Money receiptSum, PrinterPayment payment, out string recNumber)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

			// After BeginReceipt with systemRecNum 42 and unc "A", recNumber becomes "42" and "A"
			// is returned; receiptSum and payment are ignored.
			recNumber = this.recNumber.ToString();
			return unc;
		}

		/// <summary>
		/// Skips the open check and ignores type and unc, always answering with the last begun
		/// receipt's number and code, or "0" and an empty string before any.
		/// </summary>
		public string FindReceipt(ReceiptType type, string unc, out string recNumber)
		{
			recNumber = this.recNumber.ToString();
			return this.unc;
		}

		public bool SessionOpened
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return false;
			}
		}

		public string NextZRepNum
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return "0";
			}
		}

		public string LastZRepNum
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return "0";
			}
		}

		public string NextRecNum
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				// Next is last plus one, so 42 gives "43"; the refund pair below repeats this from
				// the same counter.
				return (recNumber + 1).ToString();
			}
		}

		public string LastRecNum
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return recNumber.ToString();
			}
		}

		public string NextRefRecNum
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return (recNumber + 1).ToString();
			}
		}

		public string LastRefRecNum
		{
			get
			{
				if (!IsOpened)
					throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));

				return recNumber.ToString();
			}
		}

		public void ClearDisplay()
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public string RefundSumByTax
		{
			get { return ""; }
		}

		public string SalesSumByTax
		{
			get { return ""; }
		}       			

		public void SetOrder(PrinterOrderInfo orderInfo)
		{
		}

		public void CancelOrder(String orderNum)
		{
		}

		public void BillOrder(String orderNum)
		{
		}

		public void PrintTemplate(ITemplatePrintInfo template)
		{
			if (!IsOpened)
				throw new FiscalPrinterException(FiscalEmuStrings.GetString((int)Message.DeveceNotOpen));
		}

		public void PrintBarcode(string barcode)
		{
		}

		public void SetLogo(Bitmap bmp)
		{
		}

		public void PrintExtReport(int reportId, object parameters)
		{
		}

		public void SetPaymentTypes(Dictionary<PaymentType, string> paymentTypes)
		{

		}

		public void SetAdditionalPayment(Dictionary<PaymentType, bool> paymentsAdditional)
		{

		}

		public void OpenWorkDay()
		{

		}

		/// <summary>
		/// Accepts any receipt size.
		/// </summary>
		public bool CheckSizeReceipt(int qtyAllItems, int qtyUkz, int qtySi)
		{
			return true;
		}

		public Parameter[] GetParameters(PortType portType)
		{
			return Parameters;
		}

		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return GetParameters(portType);
		}

		public bool IsPortSupported(PortType portType)
		{
			// Linear search over PortTypes, which is empty, so the loop body never runs.
			foreach (PortType cur in PortTypes)
				if (cur == portType)
					return true;
			return false;
		}

		#endregion
	}
}
