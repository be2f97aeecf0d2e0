/*
 * A discount plug-in that forwards every IDiscount call to an optional child discount and settles
 * certificate entries when a receipt ends. Init starts the transaction synchronizer and sets the
 * static IsInitialized flag that IxterenBankTerminal requires; Dispose stops the synchronizer and
 * clears the flag. Closing a receipt stores its entries as Capture, Activation or Refund records;
 * canceling it stores Release records for its holds. A handled flag in the receipt environment
 * keeps either step from running twice.
 */
using System;
using DorsaLor.Constants;
using DorsaLor.Enums;
using DorsaLor.Models;
using DorsaLor.Services;
using DorsaLor.Services.Utilities;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using QuaneRen.Globals.Units;

namespace DorsaLor
{
	public class IxterenDiscount : IDiscount, IDisposable
	{
		public const string Name = "IxterenDiscount";

		private readonly IxterenCertificateServiceLocator _serviceLocator = IxterenCertificateServiceLocator.Instance;

		private readonly CashDeskDomainService _cashDeskService = CashDeskDomainService.GetUniqueInstance();

		private IDiscount _childDiscount;

		public string DiscountName => "IxterenDiscount";

		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// Looked up lazily by DiscountName. If the helper returns null, the lookup is repeated on
		/// every access, and calls through it fall back to their defaults.
		/// </summary>
		private IDiscount ChildDiscount
		{
			get
			{
				if (_childDiscount == null)
				{
					_childDiscount = DiscountHelper.Instance.GetChildDiscount(DiscountName);
				}
				return _childDiscount;
			}
		}

		/// <summary>
		/// The flag is set last, so if the child Init or the synchronizer start throws, the
		/// terminal keeps refusing transactions.
		/// </summary>
		public void Init()
		{
			ChildDiscount?.Init();
			_serviceLocator.TransactionSynchronizer.Start();
			IsInitialized = true;
		}

		public void CalcDiscount(Receipt receipt, bool isPaymentMode)
		{
			ChildDiscount?.CalcDiscount(receipt, isPaymentMode);
		}

		/// <summary>
		/// The child runs first. Holds left on a canceled receipt become Release records, and the
		/// entries are then cleared.
		/// </summary>
		public void ReceiptCanceled(Receipt receipt)
		{
			ChildDiscount?.ReceiptCanceled(receipt);
			if (IsReceiptNotHandled(receipt))
			{
				foreach (CertificateReceiptEntry entry in CertificateReceiptUtility.GetEntries(receipt))
				{
					if (entry.TransactionType == CertificateTransactionType.Hold)
					{
						SaveTransaction(entry, receipt, CertificateTransactionType.Release);
					}
				}
				receipt.ReceiptEnvironment[IxterenConstants.ReceiptEntriesHandledKey] = true;
				CertificateReceiptUtility.ClearEntries(receipt);
			}
		}

		public void ReceiptPrinting(Receipt receipt)
		{
			ChildDiscount?.ReceiptPrinting(receipt);
		}

		public void ReceiptClosing(Receipt receipt)
		{
			ChildDiscount?.ReceiptClosing(receipt);
			// An already handled receipt is skipped, so a canceled receipt cannot also be
			// captured. Entries of other types, such as Release, produce no record.
			if (!IsReceiptNotHandled(receipt))
			{
				return;
			}
			foreach (CertificateReceiptEntry entry in CertificateReceiptUtility.GetEntries(receipt))
			{
				switch (entry.TransactionType)
				{
				case CertificateTransactionType.Activation:
					SaveTransaction(entry, receipt, CertificateTransactionType.Activation);
					break;
				case CertificateTransactionType.Hold:
					SaveTransaction(entry, receipt, CertificateTransactionType.Capture);
					break;
				case CertificateTransactionType.Refund:
					SaveTransaction(entry, receipt, CertificateTransactionType.Refund);
					break;
				}
			}
			receipt.ReceiptEnvironment[IxterenConstants.ReceiptEntriesHandledKey] = true;
		}

		/// <summary>
		/// A null receipt counts as handled. A missing key means not handled. A value that is not a
		/// bool counts as handled, and a bool is returned negated.
		/// </summary>
		private static bool IsReceiptNotHandled(Receipt receipt)
		{
			if (receipt != null)
			{
				if (receipt.ReceiptEnvironment.TryGetValue(IxterenConstants.ReceiptEntriesHandledKey, out var value))
				{
					if (value is bool)
					{
						bool flag = (bool)value;
						return !flag;
					}
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// The new record points to the entry's transaction as its parent and carries the fiscal
		/// and system numbers of the receipt. It is marked unsynchronized.
		/// </summary>
		private void SaveTransaction(CertificateReceiptEntry entry, Receipt receipt, CertificateTransactionType transactionType)
		{
			_serviceLocator.TransactionStorage.AddTransaction(new CertificateTransaction
			{
				SystemId = Guid.NewGuid(),
				Type = transactionType,
				ParentSystemId = entry.TransactionId,
				CertNumber = entry.CertificateNumber,
				ReceiptNum = receipt.FiscalNumber,
				ReceiptSysNum = receipt.SystemNumber,
				StoreId = _cashDeskService.CurrentCashProfile.SareaId,
				CashDeskId = _cashDeskService.CurrentCashProfile.CashDeskId,
				ShiftId = _cashDeskService.SessionInfo.SessId,
				SaleTime = DateTime.Now,
				SyncState = false
			});
		}

		public void CalcBonus(Receipt receipt)
		{
			ChildDiscount?.CalcBonus(receipt);
		}

		public DiscManualInputValue GetDiscManualInputValue(DiscValues discValues)
		{
			return ChildDiscount?.GetDiscManualInputValue(discValues);
		}

		public CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
		{
			// Without a child discount, the sale is allowed.
			return ChildDiscount?.IsCanSale(receipt, receiptItem) ?? new CanSaleResult(result: true);
		}

		public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
		{
			return ChildDiscount?.GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
		}

		public Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
		{
			// Without a child discount, the bonus is zero.
			return ChildDiscount?.CalcClosedLoopBonus(bonus, closedLoopBonusData) ?? new Money(0);
		}

		public void Dispose()
		{
			_serviceLocator.TransactionSynchronizer.Stop();
			IsInitialized = false;
		}
	}
}
