using System;
using System.Collections.Generic;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Документ для печати на кассе процессинга: чек продажи или возврата, документ пополнения счёта,
	/// накладная. Строится PrintDocumentCreator'ом, печатается менеджером печати, сохраняется в продажах.
	/// </summary>
	[Serializable]
	public partial class DocumentForPrint
	{
		[NonSerialized]
		private IShowPaymentMessage showPaymentMessage;
		private readonly List<ReceiptItem> receiptItems = new List<ReceiptItem>();
		private readonly List<PaymentInfo> payments = new List<PaymentInfo>();
		private PrinterPayment printerPayment;
		private string[] bottomReceiptComment = new string[0];

		public DocumentForPrint(IShowPaymentMessage showPaymentMessage)
		{
			this.showPaymentMessage = showPaymentMessage;
			Type = PrintDocType.Sales;
			IsFiscal = true;
			Comment = string.Empty;
			CashDescExtId = string.Empty;
			ReceiptBarcode = string.Empty;
			Unc = string.Empty;
			BonusPaymentSum = new Money(0);
			ReceiptBonusSum = new Money(0);
		}

		/// <summary>
		/// После чтения из ячейки кассы: документ снова получает окно сообщений об оплате.
		/// </summary>
		public void InitAfterDeserialization(IShowPaymentMessage showPaymentMessage)
		{
			this.showPaymentMessage = showPaymentMessage;
		}

		/// <summary>
		/// Окно сообщений и вопросов при оплате этого документа.
		/// </summary>
		public IShowPaymentMessage ShowPaymentMessage
		{
			get { return showPaymentMessage; }
		}

		public PrintDocType Type { get; set; }

		/// <summary>
		/// Печатается фискально (иначе - нефискальный документ).
		/// </summary>
		public bool IsFiscal { get; set; }

		public bool IsCancel { get; set; }

		/// <summary>
		/// Системный номер чека (CASHREQ).
		/// </summary>
		public int SystemNumber { get; set; }

		public int SessId { get; set; }

		public int CashierId { get; set; }

		public int CashDeskId { get; set; }

		public string CashDescExtId { get; set; }

		public int SareaId { get; set; }

		/// <summary>
		/// Система, выпустившая чек: касса, на которой он пробит.
		/// </summary>
		public int SystemId
		{
			get { return CashDeskId; }
		}

		public SystemType SystemType { get; set; }

		public int PriceLevelId { get; set; }

		public int ClientId { get; set; }

		public int CardId { get; set; }

		public int DiscId { get; set; }

		public Money BonusPaymentSum { get; set; }

		public Money ReceiptBonusSum { get; set; }

		public string Comment { get; set; }

		/// <summary>
		/// Номер чека, по которому делается возврат.
		/// </summary>
		public string RefundReasonReceipt { get; set; }

		/// <summary>
		/// Причина возврата.
		/// </summary>
		public string RefundReceiptReason { get; set; }

		/// <summary>
		/// Штрих-код, печатаемый на чеке (пусто - не печатается).
		/// </summary>
		public string ReceiptBarcode { get; set; }

		/// <summary>
		/// Уникальный номер чека.
		/// </summary>
		public string Unc { get; set; }

		/// <summary>
		/// Текст нефискального документа (накладной) построчно.
		/// </summary>
		public string[] TextDocData { get; set; }

		public string[] BottomReceiptComment
		{
			get { return bottomReceiptComment; }
			set { bottomReceiptComment = value ?? new string[0]; }
		}

		public List<ReceiptItem> ReceiptItems
		{
			get { return receiptItems; }
		}

		public List<PaymentInfo> Payments
		{
			get { return payments; }
		}

		/// <summary>
		/// Оплата для фискального регистратора, если её задал чек кассы (SetPrinterPayment); иначе null.
		/// </summary>
		public PrinterPayment PrinterPayment
		{
			get { return printerPayment; }
		}

		/// <summary>
		/// Сумма документа к оплате: стоимость строк за вычетом скидок.
		/// </summary>
		public Money ReceiptSum
		{
			get
			{
				Money sum = new Money(0);
				foreach (ReceiptItem item in receiptItems)
				{
					sum += item.TotalCost;
				}
				return sum;
			}
		}

		/// <summary>
		/// Сумма документа без скидок.
		/// </summary>
		public Money ReceiptSumWithoutDiscount
		{
			get
			{
				Money sum = new Money(0);
				foreach (ReceiptItem item in receiptItems)
				{
					if (!item.IsCancel)
					{
						sum += item.Cost;
					}
				}
				return sum;
			}
		}

		/// <summary>
		/// Все скидки документа: по строкам и на чек.
		/// </summary>
		public Money TotalDiscount
		{
			get { return ReceiptSumWithoutDiscount - ReceiptSum; }
		}

		/// <summary>
		/// Сумма оплат документа.
		/// </summary>
		public Money PaymentSum
		{
			get
			{
				Money sum = new Money(0);
				foreach (PaymentInfo payment in payments)
				{
					sum += payment.Sum;
				}
				return sum;
			}
		}

		/// <summary>
		/// Берёт оплату чека кассы: наличные и карта становятся оплатами документа, сама оплата уходит на регистратор.
		/// </summary>
		public void SetPrinterPayment(PrinterPayment payment)
		{
			printerPayment = payment;
			payments.Clear();
			if (payment == null)
			{
				return;
			}
			if (payment.GetSum(QuaneRen.Devices.Printers.PaymentType.Cash) != new Money(0))
			{
				payments.Add(new PaymentInfo(PaymentType.Cash, payment.GetSum(QuaneRen.Devices.Printers.PaymentType.Cash)));
			}
			if (payment.GetSum(QuaneRen.Devices.Printers.PaymentType.Card) != new Money(0))
			{
				payments.Add(new PaymentInfo(PaymentType.BankCard, payment.GetSum(QuaneRen.Devices.Printers.PaymentType.Card)));
			}
		}
	}
}
