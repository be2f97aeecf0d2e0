using System;
using System.Collections.Generic;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек как его печатает касса процессинга (IReceiptPrint): фискальный чек на основном принтере с оплатами
	/// чека; второй (нефискальной) копии чек кассы не печатает.
	/// </summary>
	public partial class Receipt
	{
		private readonly List<OfflineReceiptItem> offlineReceiptItems = new List<OfflineReceiptItem>();
		private string comment = string.Empty;
		private string refundReasonReceipt = string.Empty;

		/// <summary>
		/// После чтения из ячейки кассы: чек снова получает интерфейс кассы; isTemporary - чек не становится
		/// текущим в слотах кассы.
		/// </summary>
		public void InitAfterDeserialization(IDomainCommon domainCommon, bool isTemporary)
		{
			this.domainCommon = domainCommon;
			if (!isTemporary)
			{
				CashDeskDomainService.GetUniqueInstance().Slots.SetReceipt(slot, this);
			}
		}

		public string Comment
		{
			get { return comment; }
			set { comment = value ?? string.Empty; }
		}

		/// <summary>
		/// Номер чека, по которому делается возврат.
		/// </summary>
		public string RefundReasonReceipt
		{
			get { return refundReasonReceipt; }
			set { refundReasonReceipt = value ?? string.Empty; }
		}

		/// <summary>
		/// Строки возврата, введённые без справочника (по данным исходного чека).
		/// </summary>
		public List<OfflineReceiptItem> OfflineReceiptItems
		{
			get { return offlineReceiptItems; }
		}

		public bool IsPrintPrimary
		{
			get { return true; }
		}

		public bool PrimaryReceiptPrinted
		{
			get { return IsPrinted || primaryReceiptPrinted; }
			set { primaryReceiptPrinted = value; }
		}

		public string[] BottomReceiptCommentForPrimary
		{
			get { return BankTerminalClientSlips.ToArray(); }
		}

		public ReceiptItem[] ReceiptItemsForPrimary
		{
			get { return ReceiptItems; }
		}

		public OfflineReceiptItem[] RefundReceiptItemsForPrimary
		{
			get { return SelectedRefundItems; }
		}

		/// <summary>
		/// Оплаты чека по видам оплаты регистратора: наличные, карта, бонусы (кредит), сертификаты; сдача снимается с наличных.
		/// </summary>
		public PrinterPayment PrinterPaymentForPrimary
		{
			get
			{
				Money cash = new Money(0);
				Money card = new Money(0);
				Money credit = new Money(0);
				Money certificate = new Money(0);
				foreach (PaymentData payment in Payments)
				{
					switch (payment.PaymentType)
					{
						case CashDeskPaymentType.CARD:
						case CashDeskPaymentType.Card:
						case CashDeskPaymentType.CardCommand:
						case CashDeskPaymentType.CardCommandInType:
							card += payment.Summa;
							break;
						case CashDeskPaymentType.Bonus:
						case CashDeskPaymentType.BONUSCARD:
							credit += payment.Summa;
							break;
						case CashDeskPaymentType.Certificate:
						case CashDeskPaymentType.GiftCertificate:
							certificate += payment.Summa;
							break;
						default:
							cash += payment.Summa;
							break;
					}
				}
				Money rest = PaymentSum - ReceiptSum;
				if (rest > new Money(0))
				{
					cash -= rest;
				}
				PrinterPayment printerPayment = new PrinterPayment();
				printerPayment.SetSum(cash, QuaneRen.Devices.Printers.PaymentType.Cash);
				printerPayment.SetSum(card, QuaneRen.Devices.Printers.PaymentType.Card);
				printerPayment.SetSum(credit, QuaneRen.Devices.Printers.PaymentType.Credit);
				printerPayment.SetSum(certificate, QuaneRen.Devices.Printers.PaymentType.Certificate);
				return printerPayment;
			}
		}

		public bool IsPrintSecondary
		{
			get { return false; }
		}

		public bool SecondaryReceiptPrinted
		{
			get { return secondaryReceiptPrinted; }
			set { secondaryReceiptPrinted = value; }
		}

		public string[] BottomReceiptCommentForSecondary
		{
			get { return new string[0]; }
		}

		public ReceiptItem[] ReceiptItemsForSecondary
		{
			get { return new ReceiptItem[0]; }
		}

		public OfflineReceiptItem[] RefundReceiptItemsForSecondary
		{
			get { return new OfflineReceiptItem[0]; }
		}

		public PrinterPayment PrinterPaymentForSecondary
		{
			get { return new PrinterPayment(); }
		}

		public partial class ReceiptItem
		{
			/// <summary>
			/// Единица упаковки (название упаковки).
			/// </summary>
			public string UnitName
			{
				get { return CurrentPackage != null ? CurrentPackage.PackName : string.Empty; }
			}

			/// <summary>
			/// Налоговая группа регистратора по налоговой группе товара.
			/// </summary>
			public TaxGrp Tax
			{
				get { return (TaxGrp)GetArticle().TaxGroupId; }
			}

			/// <summary>
			/// Товар без количества (услуга).
			/// </summary>
			public bool IsNoQuantity
			{
				get { return IsService; }
			}

			/// <summary>
			/// Количество в упаковке (коэффициент упаковки).
			/// </summary>
			public int PackQuant
			{
				get { return CurrentPackage != null ? (int)CurrentPackage.GetNumberProperty(QuaneRen.MP2003.Globals.SyncConst.NumProperty.PropertyKey.ARTB_COEFF) : 1; }
			}

			public int PackId
			{
				get { return CurrentPackage != null ? CurrentPackage.PackId : 0; }
			}
		}

		public partial class OfflineReceiptItem
		{
			private string shortArticleName = string.Empty;
			private string unitName = string.Empty;
			private string barCode = string.Empty;

			public string ShortArticleName
			{
				get { return shortArticleName; }
				set { shortArticleName = value ?? string.Empty; }
			}

			public string UnitName
			{
				get { return unitName; }
				set { unitName = value ?? string.Empty; }
			}

			public string BarCode
			{
				get { return barCode; }
				set { barCode = value ?? string.Empty; }
			}

			public Money TotalDiscountSum { get; set; }

			public Money TotalBonusSum { get; set; }

			public TaxGrp Tax { get; set; }

			public bool IsNoQuantity { get; set; }

			public int PackQuant { get; set; }
		}
	}
}
