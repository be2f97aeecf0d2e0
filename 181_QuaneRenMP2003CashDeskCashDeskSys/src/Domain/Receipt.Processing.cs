using System;
using System.Collections.Generic;
using System.Globalization;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals.TemplatePrintInfo;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	// Чек в кассе процессинга (095 ReceiptController - и интерфейс кассы IDomainCommon, и её менеджер печати
	// IPrintManager): закрытый чек печатается менеджером печати интерфейса, если интерфейс его даёт, иначе - на
	// основном принтере устройств кассы; возврат по чеку, найденному на сервере данных или в продажах кассы.

	/// <summary>
	/// Печать чека целиком: интерфейс кассы процессинга строит из него свои документы печати.
	/// </summary>
	public partial interface IPrintManager
	{
		/// <summary>Печатает закрытый чек (документы первичного и вторичного принтера).</summary>
		void Print(IReceiptPrint receipt);

		PrinterFeatures GetPrinterFeatures(PrinterType printerType);
	}

	public partial interface IReceiptPrint
	{
		Receipt.ReceiptItem[] ReceiptItems { get; }

		/// <summary>Фискальные данные напечатанного чека: номер, время печати, номер Z-отчёта.</summary>
		void SetExtPrintData(string fiscalNumber, DateTime timePrint, string zRepNum, string extData);

		bool TicketsPrinted { get; }

		/// <summary>Внесение или выдача при чеке напечатаны (или их нет).</summary>
		bool CashIOPrinted { get; set; }

		/// <summary>Сумма внесения (чек вида In) или выдачи при чеке.</summary>
		Money CashIOSum { get; }

		/// <summary>Все документы чека напечатаны.</summary>
		void ReceiptPrinted();
	}

	public partial class Receipt
	{
		private bool primaryReceiptPrinted;
		private bool secondaryReceiptPrinted;
		private bool ticketsPrinted;
		private bool cashIOPrinted;
		private Money cashIOSum = new Money(0);

		/// <summary>Причина возврата, выбранная кассиром (нет - null).</summary>
		public TxtBinInfo RefundReason { get; set; }

		/// <summary>Время печати фискального чека.</summary>
		public DateTime FiscalPrintTime { get; private set; }

		/// <summary>Номер Z-отчёта регистратора, в смену которого напечатан чек.</summary>
		public string ZRepNum { get; private set; }

		/// <summary>
		/// Печать закрываемого чека: интерфейс кассы, который сам менеджер печати, печатает его своими
		/// документами; иначе - основной принтер устройств кассы.
		/// </summary>
		private void PrintReceipt()
		{
			IPrintManager printManager = domainCommon as IPrintManager;
			if (printManager != null)
			{
				printManager.Print(this);
			}
			else
			{
				Print();
			}
		}

		/// <summary>Печать на основном принтере устройств кассы (менеджер печати 181).</summary>
		internal void PrintOnPrimaryPrinter()
		{
			Print();
		}

		public void SetExtPrintData(string fiscalNumber, DateTime timePrint, string zRepNum, string extData)
		{
			FiscalNumber = fiscalNumber;
			FiscalPrintTime = timePrint;
			ZRepNum = zRepNum;
		}

		public bool TicketsPrinted
		{
			get { return ticketsPrinted; }
			set { ticketsPrinted = value; }
		}

		public bool CashIOPrinted
		{
			// чек без внесения или выдачи печатать нечего
			get { return cashIOPrinted || cashIOSum == new Money(0); }
			set { cashIOPrinted = value; }
		}

		public Money CashIOSum
		{
			get { return cashIOSum; }
			set { cashIOSum = value; }
		}

		public void ReceiptPrinted()
		{
			primaryReceiptPrinted = true;
			ticketsPrinted = true;
			IsPrinted = true;
		}

		/// <summary>
		/// Строки возврата, выбранные кассиром (с количеством).
		/// </summary>
		public OfflineReceiptItem[] SelectedRefundItems
		{
			get { return offlineReceiptItems.FindAll(delegate(OfflineReceiptItem i) { return !i.SelectedCount.IsEmpty; }).ToArray(); }
		}

		/// <summary>
		/// Чек возврата по заголовку caption из найденных продаж: заголовок - одна строка товара чека (095 строит
		/// заголовок на каждую), она (не отменённая, не возврат) становится строкой возврата без выбранного количества.
		/// </summary>
		public void LoadOfflineData(OfflineReceiptDataSet offlineDataSet, RefundReceiptCaption caption, int slotNumber)
		{
			offlineReceiptItems.Clear();
			RefundAccountDocument = null;
			foreach (OfflineReceiptDataSet.SALESRow row in offlineDataSet.SALES)
			{
				Guid accountDoc;
				if (row.SAREAID == caption.SareaId && row.SYSTEMID == caption.CashDeskId && row.SESSID == caption.SessId
					&& row.SALESNUM == caption.SalesNum && row.SALESTAG == 1 && Guid.TryParse(row.SALESBARC, out accountDoc))
				{
					RefundAccountDocument = row.SALESBARC;
				}
				if (row.SAREAID != caption.SareaId || row.SYSTEMID != caption.CashDeskId || row.SESSID != caption.SessId
					|| row.SALESNUM != caption.SalesNum || row.SALESPOS != caption.SalesPos || row.SALESTAG != (int)SalesType.Normal
					|| row.SALESCANC != 0 || row.SALESREFUND != 0)
				{
					continue;
				}
				OfflineReceiptItem item = new OfflineReceiptItem(row.SALESCODE, row.PACKID, new Money(row.SALESPRICE), new Quantity());
				item.Count = new Quantity(row.SALESCOUNT, (Quantity.QuantityTypes)row.SALESTYPE);
				item.BarCode = row.SALESBARC;
				item.ArticleName = row.ARTNAME;
				item.ShortArticleName = row.ARTNAME;
				item.PackQuant = 1;
				item.TotalDiscountSum = new Money(0);
				item.TotalBonusSum = new Money(0);
				offlineReceiptItems.Add(item);
			}
			RefundReasonSystemReceipt = caption.SalesNum;
			RefundReasonReceipt = string.IsNullOrEmpty(caption.FiscalNumber) || caption.FiscalNumber == "0"
				? caption.SRecNum.ToString(CultureInfo.InvariantCulture) : caption.FiscalNumber;
		}

		/// <summary>Документ счёта процессингового центра, которым оплачен чек-основание (строка оплаты 053; нет - null).</summary>
		public string RefundAccountDocument { get; private set; }

		/// <summary>
		/// Строки возврата в SALES (признак возврата), вслед за строками товара чека.
		/// </summary>
		private void WriteRefundItems(IMPDataBase db, CashProfile profile, int cashierId, DateTime closeTime, ref int tag)
		{
			foreach (OfflineReceiptItem item in SelectedRefundItems)
			{
				tag++;
				QueryParamCollection qp = Keys(profile);
				qp.Add(new QueryParam("SALES", "SALESTAG", "TAG", (int)SalesType.Normal));
				qp.Add(new QueryParam("SALES", "SALESPOS", "POS", tag));
				qp.Add(new QueryParam("SALES", "SALESCODE", "CODE", item.ArticleCode));
				qp.Add(new QueryParam("SALES", "PACKID", "PACK", item.PackId));
				qp.Add(new QueryParam("SALES", "SALESCOUNT", "CNT", item.SelectedCount.Type == Quantity.QuantityTypes.Piece ? item.SelectedCount.Amount : item.SelectedCount.Amount / 1000m));
				qp.Add(new QueryParam("SALES", "SALESPRICE", "PRICE", item.Price.DecimalAmount));
				qp.Add(new QueryParam("SALES", "SALESSUM", "SUMMA", item.TotalCost.DecimalAmount));
				qp.Add(new QueryParam("SALES", "SALESTIME", "TIME", Const.DateTimeToString(closeTime)));
				qp.Add(new QueryParam("SALES", "SALESREFUND", "REFUND", 1));
				qp.Add(new QueryParam("SALES", "CASHIERID", "CASHIER", cashierId));
				qp.Add(new QueryParam("SALES", "SALESBARC", "BARC", item.BarCode));
				qp.Add(new QueryParam("SALES", "SALESTYPE", "STYPE", (int)item.SelectedCount.Type));
				qp.Add(new QueryParam("SALES", "FRECNUM", "FREC", string.IsNullOrEmpty(FiscalNumber) ? "0" : FiscalNumber));
				qp.Add(new QueryParam("SALES", "SRECNUM", "SREC", SystemNumber));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, "
					+ "SALESPRICE, SALESSUM, SALESDISC, SALESTIME, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, FRECNUM, SRECNUM) "
					+ "VALUES (:SAREA, :SYS, :SESS, :NUM, :TAG, :POS, :CODE, :PACK, :CNT, :PRICE, :SUMMA, 0, :TIME, 0, :REFUND, :CASHIER, :BARC, 1, :STYPE, :FREC, :SREC)", qp));
			}
		}

		public partial class ReceiptItem
		{
			/// <summary>Строка - билет (печатается отдельным документом); у кассы таких строк нет.</summary>
			public bool IsTicket
			{
				get { return false; }
			}

			public bool TicketPrinted { get; set; }
		}
	}

	public partial class RefundReceiptCaption
	{
		public RefundReceiptCaption()
		{
			SystemType = SystemType.CashDesk;
		}

		/// <summary>
		/// Заголовок чека по строке его продажи: касса, торговая точка, смена, номер, фискальный номер, время.
		/// </summary>
		public RefundReceiptCaption(OfflineReceiptDataSet.SALESRow row)
			: this()
		{
			SareaId = row.SAREAID;
			CashDeskId = row.SYSTEMID;
			SessId = row.SESSID;
			SalesNum = row.SALESNUM;
			SalesPos = row.SALESPOS;
			SRecNum = row.SRECNUM;
			FiscalNumber = row.FRECNUM;
			Summa = new Money(row.SALESSUM);
			DateTime time;
			if (DateTime.TryParseExact(row.SALESTIME, Const.DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
			{
				Date = time.ToString("dd.MM.yyyy");
				Time = time.ToString("HH:mm:ss");
			}
			else
			{
				Date = row.SALESTIME;
				Time = string.Empty;
			}
		}

		public int SareaId { get; set; }

		public int SessId { get; set; }

		/// <summary>Номер продажи (SALESNUM).</summary>
		public int SalesNum { get; set; }

		/// <summary>Строка товара чека (SALESPOS), по которой построен заголовок.</summary>
		public int SalesPos { get; set; }

		/// <summary>Системный номер чека.</summary>
		public int SRecNum { get; set; }

		public SystemType SystemType { get; set; }

		/// <summary>Чек возврата, построенный по этому чеку (нет - null).</summary>
		public Receipt Receipt { get; set; }

		public override string ToString()
		{
			return string.Format("{0} {1} {2} {3}", FiscalNumber, Date, Time, Summa);
		}
	}

	public partial class SessionInfo
	{
		/// <summary>
		/// Смена кассы, как её знает интерфейс кассы (касса процессинга ведёт смены сама).
		/// </summary>
		public SessionInfo(int sessionId, int cashDeskId, int sareaId, int cashierId, int workDayId)
			: this(cashDeskId, sessionId, workDayId, DateTime.Now)
		{
			SareaId = sareaId;
			CashierId = cashierId;
		}
	}

	public partial class PaymentData
	{
		/// <summary>Операция банковского терминала (или процессинга) оплаты.</summary>
		public TransactionType TransactionTypeForBankTerminal { get; set; }

		/// <summary>Вид чека оплаты.</summary>
		public Receipt.ReceiptType ReceiptType { get; set; }
	}

	public partial class CardPaymentParameters
	{
		private PaymentParameters parameters;

		/// <summary>Данные операции для её отмены или возврата (номер документа счёта, ссылка терминала).</summary>
		public string TransactionInfo
		{
			get { return parameters != null ? parameters.TransactionInfo : string.Empty; }
			set
			{
				if (parameters == null)
				{
					parameters = new PaymentParameters(new Money(0), string.Empty, string.Empty, CardNumber, MFO, TransactionType.Auto);
				}
				parameters.TransactionInfo = value;
			}
		}

		/// <summary>Параметры операции терминала - карта оплаты чека (те же параметры, не копия).</summary>
		public static implicit operator CardPaymentParameters(PaymentParameters parameters)
		{
			if (parameters == null)
			{
				return null;
			}
			CardPaymentParameters card = new CardPaymentParameters();
			card.parameters = parameters;
			card.CardNumber = parameters.CardNumber;
			card.MFO = parameters.MFO;
			foreach (KeyValuePair<Guid, object> value in parameters.PaymentEnvironment)
			{
				card.PaymentEnvironment[value.Key] = value.Value;
			}
			return card;
		}

		public static implicit operator PaymentParameters(CardPaymentParameters card)
		{
			if (card == null)
			{
				return null;
			}
			if (card.parameters == null)
			{
				card.parameters = new PaymentParameters(new Money(0), string.Empty, string.Empty, card.CardNumber, card.MFO, TransactionType.Auto);
			}
			return card.parameters;
		}
	}
}

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

	public partial class DeviceManager
	{
		public partial class PrinterManager
		{
			public void Print(IReceiptPrint receipt)
			{
				((Receipt)receipt).PrintOnPrimaryPrinter();
			}

			public PrinterFeatures GetPrinterFeatures(PrinterType printerType)
			{
				return PrimaryPrinter.Features;
			}
		}
	}
}
