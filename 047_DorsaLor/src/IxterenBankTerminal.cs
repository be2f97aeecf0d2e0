/*
 * Presents gift-certificate payments to the cash desk as a bank terminal on a virtual port. A
 * payment holds an amount on a certificate through a remote service, a cancel releases that hold,
 * and a refund copies the captured transactions of the reason receipt onto the current receipt.
 * ExecuteTransaction is the single entry point: it takes a lock, requires IxterenDiscount to be
 * initialized and Open to have been called, then dispatches by transaction type. Each step writes
 * CertificateTransaction records to the shared storage and CertificateReceiptEntry items to the
 * receipt; IxterenDiscount later turns those entries into capture, release or refund records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaLor.Constants;
using DorsaLor.Enums;
using DorsaLor.Exceptions;
using DorsaLor.Models;
using DorsaLor.Services;
using DorsaLor.Services.Utilities;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace DorsaLor
{
	public partial class IxterenBankTerminal : IBankTerminal
	{
		/// <summary>
		/// Outcome of one successful hold: the locally generated id sent to the service, the amount
		/// the service approved and the certificate balance it reported.
		/// </summary>
		private readonly struct HoldResult
		{
			public Guid SystemId { get; }

			public Money ApprovedSumma { get; }

			public Money RemainingSumma { get; }

			public HoldResult(Guid systemId, Money approvedSumma, Money remainingSumma)
			{
				SystemId = systemId;
				ApprovedSumma = approvedSumma;
				RemainingSumma = remainingSumma;
			}
		}

		/// <summary>
		/// Values 1 and 2 match the parameter keys that GetParameters writes and SetParameters
		/// reads.
		/// </summary>
		private enum SettingsParameter
		{
			BankName = 1,
			TransactionMode
		}

		private const string DefaultBankName = "ПС ПРИМЕР";

		/// <summary>
		/// Same singleton instances that IxterenDiscount takes, so both classes write into one
		/// transaction storage.
		/// </summary>
		private readonly IxterenCertificateServiceLocator _serviceLocator = IxterenCertificateServiceLocator.Instance;

		private readonly CashDeskDomainService _cashDeskService = CashDeskDomainService.GetUniqueInstance();

		/// <summary>
		/// Serializes ExecuteTransaction on this instance, so holds, releases and receipt entry
		/// changes from two calls do not interleave.
		/// </summary>
		private readonly object _transactionLocker = new object();

		public string DeviceFriendlyName => "PowerPOS ПС ПРИМЕР";

		public string DeviceName => "{3F7C9A21-8D4E-4B6A-A2F1-7C0D5E9B14F3}";

		public Port DefaultPort => new Port(PortType.Virtual);

		public PortType[] PortTypes => new PortType[1] { PortType.Virtual };

		public string BankName { get; private set; } = "ПС ПРИМЕР";


		public bool IsOpened { get; private set; }

		/// <summary>
		/// Starts in EWallet mode; SetParameters can change it, and CanExecuteTransaction accepts
		/// only the types of the current mode.
		/// </summary>
		public BankTerminalTransactionMode TransactionMode { get; private set; } = BankTerminalTransactionMode.EWallet;


		public Parameter[] Parameters
		{
			get
			{
				return GetParameters();
			}
			set
			{
				SetParameters(value);
			}
		}

		public bool IsOfflineMode => false;

		public event StatusMessageEventHandler StatusMessage;

		public event PrintMessageEventHandler PrintMessage;

		/// <summary>
		/// Each mode enables only its own payment, refund and cancel types. For example, in ECoupon
		/// mode PaymentEWallet returns false, so ExecuteTransaction rejects it before anything
		/// reaches the service.
		/// </summary>
		public bool CanExecuteTransaction(TransactionType transactionType)
		{
			switch (transactionType)
			{
			case TransactionType.PaymentEWallet:
			case TransactionType.RefundEWallet:
			case TransactionType.CancelEWallet:
				return TransactionMode == BankTerminalTransactionMode.EWallet;
			case TransactionType.PaymentECoupon:
			case TransactionType.RefundECoupon:
			case TransactionType.CancelECoupon:
				return TransactionMode == BankTerminalTransactionMode.ECoupon;
			case TransactionType.PaymentIndividualCoupon:
			case TransactionType.RefundIndividualCoupon:
			case TransactionType.CancelIndividualCoupon:
				return TransactionMode == BankTerminalTransactionMode.IndividualCoupon;
			default:
				return false;
			}
		}

		public void Init(int sareaId, int systemId, int currencyId, int deviceId)
		{
		}

		/// <summary>
		/// Only payments ask for input: the certificate number, as parameter id 0, which
		/// GetCertificateNumber later looks up. Refunds and cancels take no extra input.
		/// </summary>
		public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
		{
			if (IsUserPayment(transactionType))
			{
				return new TransactionInfoParameter[1]
				{
					new TransactionInfoParameter(0, "Номер сертификата", mandatory: true)
				};
			}
			return new TransactionInfoParameter[0];
		}

		/// <summary>
		/// Pre-check before the transaction itself. The discount library must be initialized, and a
		/// payment needs a non-blank certificate number. Every error leaves as a DeviceException.
		/// </summary>
		public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
		{
			CheckDiscountInitialization();
			try
			{
				if (IsUserPayment(transactionType))
				{
					CheckCertificateNumber(GetCertificateNumber(extParameters));
				}
			}
			catch (Exception ex)
			{
				throw ToDeviceException(ex);
			}
		}

		/// <summary>
		/// Payments and cancels act on the current receipt slot, while refunds act on the market's
		/// NulabelReceipt. The mode, open and initialization checks run inside the lock, before any
		/// service call.
		/// </summary>
		public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
		{
			lock (_transactionLocker)
			{
				CheckDiscountInitialization();
				// Open only sets this flag, so any port passed to Open satisfies the check.
				if (!IsOpened)
				{
					throw new DeviceException("Банковский терминал не инициализирован!");
				}
				if (!CanExecuteTransaction(transactionType))
				{
					throw new DeviceException("Транзакция не поддерживается!");
				}
				try
				{
					if (IsUserPayment(transactionType))
					{
						string certNumber = GetCertificateNumber(extParameters);
						CheckCertificateNumber(certNumber);
						return ExecutePayment(summa, certNumber, _cashDeskService.Slots.CurrentReceipt, transactionType);
					}
					if (IsUserCancel(transactionType))
					{
						// A cancel identifies its hold by the ACode that ExecutePayment returned,
						// which is the hold's Guid as text.
						Guid? holdSystemId = GetHoldSystemId(paymentParameters);
						return ExecuteCancel(summa, holdSystemId, _cashDeskService.Slots.CurrentReceipt, transactionType);
					}
					if (IsUserRefund(transactionType))
					{
						return ExecuteRefund(summa, _cashDeskService.Market.NulabelReceipt, transactionType);
					}
					throw new DeviceException("Операция не поддерживается!");
				}
				catch (Exception ex)
				{
					throw ToDeviceException(ex);
				}
			}
		}

		/// <summary>
		/// Works only on an open sale receipt. The hold is made first, and only on success is a
		/// Hold entry added, so a failed hold leaves the receipt untouched. Closing the receipt
		/// later turns the entry into a Capture. The hold id is returned as the ACode for a later
		/// cancel.
		/// </summary>
		private PaymentParameters ExecutePayment(Money requestedSumma, string certNumber, Receipt receipt, TransactionType transactionType)
		{
			if (IsPaymentReceipt(receipt))
			{
				HoldResult holdResult = HoldCertificate(certNumber, receipt.SystemNumber, requestedSumma.Amount);
				DorsaLor.Services.Utilities.CertificateReceiptUtility.GetEntries(receipt).Add(new CertificateReceiptEntry
				{
					CertificateNumber = certNumber,
					TransactionType = CertificateTransactionType.Hold,
					TransactionId = holdResult.SystemId
				});
				// Tells the cashier the certificate is used up when the remaining balance is 0;
				// otherwise shows the remaining balance formatted as currency.
				_cashDeskService.ShowDomainMessage(MessageType.Duplicate, (holdResult.RemainingSumma.Amount == 0) ? "Сертификат использован" : ("Остаток по сертификату: " + holdResult.RemainingSumma.ToString("C")));
				return CreateResult(holdResult.ApprovedSumma, transactionType, holdResult.SystemId.ToString());
			}
			throw new DeviceException("Операция не поддерживается");
		}

		/// <summary>
		/// When the ACode does not parse, or no Hold entry with that id exists on the receipt, no
		/// release happens and the cancel still reports success for the full sum. When a match is
		/// found, a Release record is stored and the entry is removed, so closing the receipt will
		/// not capture it.
		/// </summary>
		private PaymentParameters ExecuteCancel(Money canceledSumma, Guid? holdSystemId, Receipt receipt, TransactionType transactionType)
		{
			if (holdSystemId.HasValue)
			{
				IList<CertificateReceiptEntry> entries = DorsaLor.Services.Utilities.CertificateReceiptUtility.GetEntries(receipt);
				CertificateReceiptEntry foundEntry = entries.FirstOrDefault((CertificateReceiptEntry entry) => entry.TransactionType == CertificateTransactionType.Hold && entry.TransactionId == holdSystemId);
				if (foundEntry != null)
				{
					// The callback runs only after AddTransaction returns, so if storing the
					// release throws, the Hold entry stays on the receipt.
					ReleaseCertificate(holdSystemId.Value, foundEntry.CertificateNumber, receipt.SystemNumber, delegate
					{
						entries.Remove(foundEntry);
					});
				}
			}
			return CreateResult(canceledSumma, transactionType);
		}

		/// <summary>
		/// Requires an open Nulabel receipt. It looks up the reason receipt by fiscal and system
		/// number together with the current store, cash desk and session. It then adds one Refund
		/// entry per captured transaction found, which ReceiptClosing stores as Refund records.
		/// </summary>
		private PaymentParameters ExecuteRefund(Money refundSumma, Receipt receipt, TransactionType transactionType)
		{
			if (IsNulabelReceipt(receipt))
			{
				IList<CertificateReceiptEntry> entries = DorsaLor.Services.Utilities.CertificateReceiptUtility.GetEntries(receipt);
				// A repeated refund call on the same receipt reports success without querying
				// storage or adding entries again.
				if (entries.Any((CertificateReceiptEntry entry) => entry.TransactionType == CertificateTransactionType.Refund))
				{
					return CreateResult(refundSumma, transactionType);
				}
				ReceiptEntity receiptEntity = new ReceiptEntity
				{
					ReceiptNum = receipt.RefundReasonReceipt,
					ReceiptSysNum = receipt.RefundReasonSystemReceipt,
					StoreId = _cashDeskService.CurrentCashProfile.SareaId,
					CashDeskId = _cashDeskService.CurrentCashProfile.CashDeskId,
					ShiftId = _cashDeskService.SessionInfo.SessId
				};
				ReceiptEntity originReceipt = receiptEntity;
				// Only Capture records count. A reason receipt whose holds were released, or never
				// captured, yields none and ends in the error below.
				IList<CertificateTransaction> receiptTransactions = _serviceLocator.TransactionStorage.GetReceiptTransactions(originReceipt, CertificateTransactionType.Capture);
				if (receiptTransactions != null && receiptTransactions.Count > 0)
				{
					foreach (CertificateTransaction item in receiptTransactions)
					{
						entries.Add(new CertificateReceiptEntry
						{
							CertificateNumber = item.CertNumber,
							TransactionType = CertificateTransactionType.Refund,
							TransactionId = item.SystemId
						});
					}
					return CreateResult(refundSumma, transactionType);
				}
				throw new DeviceException("Транзакция не обнаружена.\nФискальный номер чека: " + originReceipt.ReceiptNum + "\n" + $"Системный номер чека: '{originReceipt.ReceiptSysNum}'\n" + $"Код сессии: {originReceipt.ShiftId}");
			}
			throw new DeviceException("Операция возврата не поддерживается");
		}

		/// <summary>
		/// The Guid is created before the request, so one id names the hold both at the service and
		/// in local storage. A response with approved amount 0 throws, and nothing is stored. Any
		/// other approval is stored as a Hold with SyncState true, because the service already
		/// knows about it.
		/// </summary>
		private HoldResult HoldCertificate(string certificateNumber, int receiptSysNum, int requestedAmount)
		{
			Guid guid = Guid.NewGuid();
			HoldCertificateResponse holdCertificateResponse = _serviceLocator.RemoteService.HoldCertificate(new HoldCertificateRequest
			{
				SystemId = guid.ToString(),
				CertNumber = certificateNumber,
				RequestedAmount = requestedAmount,
				StoreId = _cashDeskService.CurrentCashProfile.SareaId,
				PosDeviceId = _cashDeskService.CurrentCashProfile.CashDeskId.ToString(),
				ShiftId = _cashDeskService.SessionInfo.SystemId
			});
			Money money = new Money(holdCertificateResponse.ApprovedAmount);
			Money money2 = new Money(holdCertificateResponse.RemainingBalance);
			if (money.Amount == 0)
			{
				throw new IxterenServiceException("Недостаточно средств. Доступная для списания сумма: " + money2.ToString("C"));
			}
			_serviceLocator.TransactionStorage.AddTransaction(new CertificateTransaction
			{
				SystemId = guid,
				Type = CertificateTransactionType.Hold,
				ParentSystemId = null,
				CertNumber = certificateNumber,
				ReceiptNum = string.Empty,
				ReceiptSysNum = receiptSysNum,
				StoreId = _cashDeskService.CurrentCashProfile.SareaId,
				CashDeskId = _cashDeskService.CurrentCashProfile.CashDeskId,
				ShiftId = _cashDeskService.SessionInfo.SessId,
				SaleTime = DateTime.Now,
				SyncState = true
			});
			// Partial approval is not accepted. For example, a request of 500 approved at 300
			// stores the hold, releases it again and throws, reporting 300 as available.
			if (money.Amount < requestedAmount)
			{
				ReleaseCertificate(guid, certificateNumber, receiptSysNum);
				throw new IxterenServiceException("Недостаточно средств. Доступная для списания сумма: " + money.ToString("C"));
			}
			return new HoldResult(guid, money, money2);
		}

		/// <summary>
		/// Stores a Release record whose parent is the hold and marks it unsynchronized. The
		/// optional callback runs, and then this one record is passed straight to the synchronizer.
		/// </summary>
		private void ReleaseCertificate(Guid holdSystemId, string certificateNumber, int receiptSysNum, Action onTransactionAdded = null)
		{
			CertificateTransaction certificateTransaction = new CertificateTransaction
			{
				SystemId = Guid.NewGuid(),
				Type = CertificateTransactionType.Release,
				ParentSystemId = holdSystemId,
				CertNumber = certificateNumber,
				ReceiptNum = string.Empty,
				ReceiptSysNum = receiptSysNum,
				StoreId = _cashDeskService.CurrentCashProfile.SareaId,
				CashDeskId = _cashDeskService.CurrentCashProfile.CashDeskId,
				ShiftId = _cashDeskService.SessionInfo.SessId,
				SaleTime = DateTime.Now,
				SyncState = false
			};
			_serviceLocator.TransactionStorage.AddTransaction(certificateTransaction);
			onTransactionAdded?.Invoke();
			_serviceLocator.TransactionSynchronizer.SynchronizeTransactions(new List<CertificateTransaction>{ certificateTransaction });
		}

		/// <summary>
		/// Payments pass the hold Guid as the ACode. Cancels and refunds get an empty ACode, and
		/// every result carries the configured BankName.
		/// </summary>
		private PaymentParameters CreateResult(Money summa, TransactionType transactionType, string aCode = null)
		{
			if (aCode == null)
			{
				aCode = string.Empty;
			}
			return new PaymentParameters(summa, aCode, string.Empty, string.Empty, BankName, transactionType);
		}

		/// <summary>
		/// Key 1 carries the bank name text. Key 2 carries the mode as a string together with the
		/// choices BankTerminalHelper describes.
		/// </summary>
		private Parameter[] GetParameters()
		{
			List<Parameter> list = new List<Parameter>();
			list.Add(new Parameter(1, BankName, 0, 50, "Наименование банка"));
			list.Add(new Parameter(2, BankTerminalHelper.BankTerminalTransactionModeToString(TransactionMode), BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions(), "Режим работы"));
			return list.ToArray();
		}

		/// <summary>
		/// Unknown keys are ignored. When a key appears twice, the later value wins.
		/// </summary>
		private void SetParameters(Parameter[] parameters)
		{
			foreach (Parameter parameter in parameters)
			{
				switch (parameter.Key)
				{
				case 1:
					BankName = parameter.StringValue;
					break;
				case 2:
					TransactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
					break;
				}
			}
		}

		/// <summary>
		/// Returns null when no parameter has id 0; CheckCertificateNumber then rejects it.
		/// Enumerable.FirstOrDefault throws on a null array, and the callers turn that into a
		/// DeviceException.
		/// </summary>
		private static string GetCertificateNumber(TransactionInfoParameter[] extParameters)
		{
			return extParameters.FirstOrDefault((TransactionInfoParameter param) => param.Id == 0)?.Value;
		}

		/// <summary>
		/// When IsNullOrWhiteSpace holds for the ACode, or the ACode is not a valid Guid, the
		/// result is null, and the cancel becomes a successful no-op.
		/// </summary>
		private static Guid? GetHoldSystemId(PaymentParameters paymentParameters)
		{
			string aCode = paymentParameters.ACode;
			if (!IsNullOrWhiteSpace(aCode))
			{
				try
				{
					return new Guid(aCode);
				}
				catch (Exception)
				{
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// The terminal depends on IxterenDiscount.Init having started the synchronizer. The
		/// static flag is cleared by Dispose.
		/// </summary>
		private static void CheckDiscountInitialization()
		{
			if (!IxterenDiscount.IsInitialized)
			{
				throw new DeviceException("Дисконтная библиотека 'IxterenDiscount' не инициализирована!");
			}
		}

		/// <summary>
		/// Rejects null or whitespace-only numbers before any service call.
		/// </summary>
		private static void CheckCertificateNumber(string certNumber)
		{
			if (IsNullOrWhiteSpace(certNumber))
			{
				throw new DeviceException("Номер сертификата должен содержать символы!");
			}
		}

		private static bool IsUserPayment(TransactionType transactionType)
		{
			if (transactionType == TransactionType.PaymentEWallet || transactionType == TransactionType.PaymentECoupon)
			{
				return true;
			}
			return transactionType == TransactionType.PaymentIndividualCoupon;
		}

		/// <summary>
		/// A null or closed receipt counts as not payable, and so does a receipt of any type other
		/// than Sale.
		/// </summary>
		private static bool IsPaymentReceipt(Receipt receipt)
		{
			if (receipt != null && receipt.IsOpen)
			{
				return receipt.Type == Receipt.ReceiptType.Sale;
			}
			return false;
		}

		private static bool IsUserCancel(TransactionType transactionType)
		{
			if (transactionType == TransactionType.CancelEWallet || transactionType == TransactionType.CancelECoupon)
			{
				return true;
			}
			return transactionType == TransactionType.CancelIndividualCoupon;
		}

		private static bool IsUserRefund(TransactionType transactionType)
		{
			if (transactionType == TransactionType.RefundEWallet || transactionType == TransactionType.RefundECoupon)
			{
				return true;
			}
			return transactionType == TransactionType.RefundIndividualCoupon;
		}

		/// <summary>
		/// Same test as IsPaymentReceipt, but for the Nulabel receipt type used by refunds.
		/// </summary>
		private static bool IsNulabelReceipt(Receipt receipt)
		{
			if (receipt != null && receipt.IsOpen)
			{
				return receipt.Type == Receipt.ReceiptType.Nulabel;
			}
			return false;
		}

		/// <summary>
		/// The port type is ignored, so the defaults are always the current settings.
		/// </summary>
		public Parameter[] GetParameters(PortType portType)
		{
			return Parameters;
		}

		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return GetParameters(portType);
		}

		/// <summary>
		/// The port is ignored, since the only port type is virtual.
		/// </summary>
		public void Open(Port port)
		{
			IsOpened = true;
		}

		public void Close()
		{
			IsOpened = false;
		}

		public bool IsPortSupported(PortType portType)
		{
			PortType[] portTypes = PortTypes;
			foreach (PortType portType2 in portTypes)
			{
				if (portType2 == portType)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// An existing DeviceException is passed on as is, so it is not wrapped twice. Any other
		/// exception is wrapped with the same message and kept as the inner exception.
		/// </summary>
		private static DeviceException ToDeviceException(Exception ex)
		{
			if (ex is DeviceException ex2)
			{
				return ex2;
			}
			return new DeviceException(ex.Message, ex);
		}

		public AccountInfo[] GetAccountsInfo(string cardCode)
		{
			// No account data is provided for any card code.
			return null;
		}

		public void Stop()
		{
		}

		public void OfflineAuthorization(string authorizationCode)
		{
		}

		public void VirtualPort(string message)
		{
		}

		public void OpenWorkDay()
		{
		}

		public void CloseWorkDay()
		{
		}

		/// <summary>
		/// Cash withdrawal always fails with a DeviceException.
		/// </summary>
		public void CreateClientWithdraw(Money summa)
		{
			throw new DeviceException("Операция выдачи наличных не поддерживается!");
		}

		public object ExecuteUserCommand(int commandId, object commandData)
		{
			return null;
		}
	}
}
