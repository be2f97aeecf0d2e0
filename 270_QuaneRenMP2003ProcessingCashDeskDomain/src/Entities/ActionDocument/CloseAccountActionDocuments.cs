using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument
{
	/// <summary>
	/// Закрытие депозитных счетов клиента (основной, бонусный, залоговый) с чеками и внесением денег,
	/// сохраняемое в ячейке кассы после каждого шага, чтобы прерванное закрытие продолжилось после перезапуска.
	/// </summary>
	[Serializable]
	public class CloseDepositActionDocument
	{
		public CloseDepositActionDocument()
		{
			CashInSum = new Money(0);
		}

		public Account BasicAccount { get; set; }

		public Account BonusAccount { get; set; }

		public Account PawningAccount { get; set; }

		/// <summary>
		/// Сумма, вносимая в кассу после закрытия.
		/// </summary>
		public Money CashInSum { get; set; }

		/// <summary>
		/// Чек о продажах клиента.
		/// </summary>
		public DocumentForPrint Receipt { get; set; }

		/// <summary>
		/// Документ возврата остатка клиенту.
		/// </summary>
		public DocumentForPrint RefundChargeReceipt { get; set; }

		/// <summary>
		/// Чек залога, если залог не возвращён.
		/// </summary>
		public DocumentForPrint PawningReceipt { get; set; }

		public bool PawningAccountClosed { get; set; }

		public bool BonusAccountClosed { get; set; }

		public bool BasicAccountClosed { get; set; }

		public bool ReceiptPrinted { get; set; }

		public bool RefundChargeReceiptPrinted { get; set; }

		public bool CashInPrinted { get; set; }

		public bool RefundChargeReceiptSaved { get; set; }

		public bool PawningReceiptSaved { get; set; }

		/// <summary>
		/// После чтения из ячейки: документы для печати снова получают окно сообщений об оплате.
		/// </summary>
		public void InitAfterDeserialization(IShowPaymentMessage showPaymentMessage)
		{
			InitDocument(Receipt, showPaymentMessage);
			InitDocument(RefundChargeReceipt, showPaymentMessage);
			InitDocument(PawningReceipt, showPaymentMessage);
		}

		internal static void InitDocument(DocumentForPrint document, IShowPaymentMessage showPaymentMessage)
		{
			if (document != null)
			{
				document.InitAfterDeserialization(showPaymentMessage);
			}
		}
	}

	/// <summary>
	/// Закрытие кредитного счёта клиента: погашение долга чеком и закрытие счёта в процессинге, шаг за шагом
	/// в ячейке кассы.
	/// </summary>
	[Serializable]
	public class CloseCreditActionDocument
	{
		public CloseCreditActionDocument()
		{
			CashInSum = new Money(0);
		}

		public Account BasicAccount { get; set; }

		/// <summary>
		/// Долг, вносимый клиентом при закрытии.
		/// </summary>
		public Money CashInSum { get; set; }

		/// <summary>
		/// Чек погашения долга.
		/// </summary>
		public DocumentForPrint Receipt { get; set; }

		public bool DebtPaid { get; set; }

		public bool BasicAccountClosed { get; set; }

		public bool ReceiptPrinted { get; set; }

		public bool ReceiptSaved { get; set; }

		public void InitAfterDeserialization(IShowPaymentMessage showPaymentMessage)
		{
			CloseDepositActionDocument.InitDocument(Receipt, showPaymentMessage);
		}
	}

	/// <summary>
	/// Пополнение счёта клиента: документ в процессинг, чек, запись в продажи - шаг за шагом в ячейке кассы.
	/// </summary>
	[Serializable]
	public class ChargeAccountActionDocument : OpenClosedLoopActionDocument
	{
		public Account Account { get; set; }

		/// <summary>
		/// Оплата пополнения.
		/// </summary>
		public PaymentInfo Payment { get; set; }

		public bool AccountCharged { get; set; }

		public bool ReceiptPrinted { get; set; }
	}
}
