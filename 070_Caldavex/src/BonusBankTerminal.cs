/*
 * Connects the cash desk's bank-terminal interface to a remote bonus service reached through
 * DeviceApiClient, so that a sale can be settled against the discount card registered on the
 * current receipt. The constructor configures the client once from XML settings held in the cash
 * profile. ExecuteTransaction and GetAccountsInfo read the current open sale receipt, its purchase
 * id, card code and non-cancelled lines, send a request under the cash desk id, and turn the reply
 * into PaymentParameters or AccountInfo. Money leaves divided by 100 and comes back multiplied by
 * 100. TransactionMode, set through Parameters, decides which transaction types may run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caldavex.Integration.ClientSDK;
using Caldavex.Integration.ClientSDK.Cheque;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using static QuaneRen.Globals.Units.Quantity;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using ResponseChequeLine = Caldavex.Integration.ClientSDK.Infrastructure.ResponseChequeLine;
namespace Caldavex
{
	/// <summary>
	/// State is small: _isConfigured records whether the constructor succeeded, IsOpen is the
	/// working flag, and the three settings fields are filled through the Parameters setter.
	/// </summary>
	public class BonusBankTerminal : IBankTerminal, IDevice
	{
		/// <summary>
		/// These numeric values are the keys the Parameters getter emits and the setter matches on,
		/// so changing one breaks round-tripping of saved settings.
		/// </summary>
		private enum SettingsParameter
		{
			BankName = 1,
			BankMfo = 2,
			TransactionMode = 3
		}
		private bool _isOpen;
		/// <summary>
		/// Set only by the constructor on success; Open copies it into IsOpen, so a terminal whose
		/// configuration failed can never be reopened.
		/// </summary>
		private bool _isConfigured;
		private readonly DeviceApiClient _apiClient = new DeviceApiClient();
		private string _bankName = "Бонусы Caldavex";
		private string _bankMfo = string.Empty;
		/// <summary>
		/// With the default Void mode, CanExecuteTransaction admits only Payment, Reconciliation
		/// and CancelPayment.
		/// </summary>
		protected BankTerminalTransactionMode TransactionMode = BankTerminalTransactionMode.Void;
		/// <summary>
		/// The cash desk id as text; it is passed to every SendRequest32 call and written as
		/// DeviceLogicalId on each request.
		/// </summary>
		private readonly string _login;
		private readonly QuaneRen.MP2003.CashDesk.Globals.CashProfile _profile;
		/// <summary>
		/// Serializes ExecuteTransaction so only one request sequence per terminal instance is in
		/// flight.
		/// </summary>
		private readonly object _transactionLocker = new object();
		public BonusBankTerminal()
		{
			try
			{
				// Any failure here, such as a missing profile parameter or XML the client rejects,
				// is swallowed and leaves both flags false; ExecuteTransaction then throws and
				// GetAccountsInfo returns an empty array.
				_profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
				var config = _profile.Parameters.GetBinaryParameter(QuaneRen.MP2003.Globals.CashDesk.CashBPvg.DefaultBankTerminalPort);
				_login = _profile.CashDeskId.ToString();
				var startIndex = 0;
				var count = config.Length;
				// These three bytes are the UTF-8 byte order mark and are skipped so the decoded
				// XML does not begin with U+FEFF; a 100-byte blob with the mark decodes bytes 3 to
				// 99, a count of 97.
				if (config.Length > 3 &&
				    config[0] == 0xEF &&
				    config[1] == 0xBB &&
				    config[2] == 0xBF)
				{
					startIndex = 3;
					count -= 3;
				}
				var configString = System.Text.Encoding.UTF8.GetString(config, startIndex, count);
				_apiClient.ConfigureFromXmlString(configString);
				_isConfigured = true;
				IsOpen = true;
			}
			catch (Exception)
			{
				IsOpen = false;
			}
		}
		#region Implementation of IBankTerminalDevice
		/// <summary>
		/// No user commands exist; every command id yields null.
		/// </summary>
		public object ExecuteUserCommand(int commandId, object commandData)
		{
			return null;
		}
		public event PrintMessageEventHandler PrintMessage;
		public event StatusMessageEventHandler StatusMessage;
		public string BankName { get { return _bankName; } }
		public bool IsOfflineMode { get { return false; } }
		/// <summary>
		/// Each transaction type is tied to exactly one mode, so a given mode admits only three
		/// types; in FullMode, for example, only Purchase, Balance and CancelPurchase pass, and
		/// unlisted types always fail.
		/// </summary>
		public bool CanExecuteTransaction(TransactionType transactionType)
		{
			switch (transactionType)
			{
				case TransactionType.Purchase:
				case TransactionType.Balance:
				case TransactionType.CancelPurchase:
					return TransactionMode == BankTerminalTransactionMode.FullMode;
				case TransactionType.Payment:
				case TransactionType.Reconciliation:
				case TransactionType.CancelPayment:
					return TransactionMode == BankTerminalTransactionMode.Void;
				case TransactionType.Refund:
				case TransactionType.CancelReconciliation:
				case TransactionType.CancelRefund:
					return TransactionMode == BankTerminalTransactionMode.OfflineMode;
				case TransactionType.PaymentAuth:
				case TransactionType.CancelPaymentAuth:
				case TransactionType.PaymentAuthCancel:
					return TransactionMode == BankTerminalTransactionMode.ProcCenterToCheck;
				default:
					return false;
			}
		}
		public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
		{
		}
		/// <summary>
		/// Checks run in order: open, then allowed by mode, then dispatch on type. Every path
		/// either returns a result or throws a DeviceException.
		/// </summary>
		public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
		{
			lock (_transactionLocker)
			{
				if (!IsOpen)
				{
					throw new DeviceException("SDK не инициализоровано!");
				}
				if (!CanExecuteTransaction(transactionType))
				{
					throw new DeviceException("Транзакция не поддерживается!");
				}
				try
				{
					switch (transactionType)
					{
						// The payment path needs an open sale receipt carrying a purchase id and a
						// card code; if the receipt is absent, closed or not a sale, control
						// breaks out and the unsupported-operation exception below is thrown.
						case TransactionType.Purchase:
						case TransactionType.Payment:
						case TransactionType.Refund:
						case TransactionType.PaymentAuth:
							var receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
							if (receipt != null && receipt.IsOpen &&
								receipt.Type == Receipt.ReceiptType.Sale)
							{
								if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
								{
									var purchaseId = (string)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey];
									// A fresh 32-character hex id without hyphens tags this
									// operation and is used to pick the matching entry from the
									// reply.
									var operationId = Guid.NewGuid().ToString("N");
									var request = _apiClient.CreateRequest32();
									// The card is checked before anything is sent, so a receipt
									// without a discount client fails locally.
									if (string.IsNullOrEmpty(receipt?.ReceiptDiscount?.Client?.CardCode))
									{
										throw new DeviceException("Дисконтная карта не зарегистрирована в чеке!");
									}
									var payment = request.AddPayment();
									payment.Identifier.Type = "Auto";
									payment.Identifier.Value = receipt?.ReceiptDiscount?.Client?.CardCode;
									payment.PurchaseId = purchaseId;
									payment.OperationId = operationId;
									payment.OperationDate = DateTime.Now;
									payment.Cashier = receipt.CashierId.ToString("0");
									payment.DeviceLogicalId = _login;
									// Amounts go out in major units: a summa of 15050 becomes
									// 150.50.
									payment.Amount = summa.DecimalAmount / 100;
									if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCoupons))
									{
										// The coupon entry must hold a List<string>; any other
										// type fails the cast and surfaces as a wrapped
										// DeviceException. Trailing spaces are trimmed from each
										// number.
										foreach (var coupon in (List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCoupons])
										{
											payment.AddCoupon().Number = coupon.TrimEnd();
										}
									}
									payment.Cheque.ChequeNumber = receipt.SystemNumber.ToString("0");
									payment.Cheque.ChequeDate = receipt.OpenTime;
									// Cancelled items are skipped. PosId is ItemId plus one, so
									// ItemId 0 is sent as position 1; the reply matching further
									// down relies on the same offset.
									foreach (var item in receipt.ReceiptItems)
									{
										if (!item.IsCancel)
										{
											var line = payment.Cheque.AddLine();
											line.Name = item.ArticleName;
											line.PosId = item.ItemId + 1;
											line.Price = item.Price.DecimalAmount / 100;
											// Unit counts are sent as they are; any other count
											// type is read as thousandths, so 1250 becomes 1.25.
											line.Quantity = item.Count.Type == QuantityTypes.Units ? (decimal)item.Count.Amount : (decimal)item.Count.Amount / 1000;
											// BonusPaymentSum is added back to TotalCost, so a
											// line with TotalCost 900 and BonusPaymentSum 100 is
											// sent as 10.00.
											line.Amount = (item.TotalCost + item.BonusPaymentSum).DecimalAmount / 100;
											// Gift-card lines whose first transaction parameter is
											// a non-empty string send the barcode as GoodsId, plus
											// two identifying parameters, and continue skips
											// Barcode. Every other line falls through to Barcode.
											// An empty parameter list throws on index 0.
											if (item.IsOnlineArticle)
											{
												if (item.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId)
												{
													if (!string.IsNullOrEmpty(item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string))
													{
														line.GoodsId = item.BarCode;
														var param = line.AddParameter();
														param.Name = "GiftCertificateIdentifier";
														param.Type = AdditionalParamType.String;
														param.Value = item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string;
														param = line.AddParameter();
														param.Name = "GiftCertificateIdentifierType";
														param.Type = AdditionalParamType.String;
														param.Value = "GiftCertificateNumber";
														continue;
													}
												}
											}
											line.Barcode = item.BarCode;
										}
									}
									// The reply is searched by the operation id generated above,
									// not taken by position.
									var paymentResponse = _apiClient.SendRequest32(_login, request).PaymentResponses.GetByOperationId(operationId);
									// On E3347 a second request asks how much is available for the
									// same cheque. This branch always ends in an exception: either
									// the service's own error or a message quoting the available
									// sum. No payment is returned.
									if (paymentResponse.ErrorCode == Caldavex.Integration.ClientSDK.ErrorCode.E3347)
									{
										var operationIdAvailable = Guid.NewGuid().ToString("N");
										var requestAvailable = _apiClient.CreateRequest32();
										var available = requestAvailable.AddAvailableAmount();
										available.PurchaseId = purchaseId;
										available.OperationId = operationIdAvailable;
										available.OperationDate = DateTime.Now;
										available.DeviceLogicalId = _login;
										available.Identifier.Type = "Auto";
										available.Identifier.Value = receipt?.ReceiptDiscount?.Client?.CardCode;
										available.Cheque.ChequeNumber = receipt.SystemNumber.ToString("0");
										available.Cheque.ChequeDate = receipt.OpenTime;
										foreach (var item in receipt.ReceiptItems)
										{
											if (!item.IsCancel)
											{
												var line = available.Cheque.AddLine();
												line.Name = item.ArticleName;
												line.PosId = item.ItemId + 1;
												line.Price = item.Price.DecimalAmount / 100;
												line.Quantity = item.Count.Type == QuantityTypes.Units ? (decimal)item.Count.Amount : (decimal)item.Count.Amount / 1000;
												line.Amount = (item.TotalCost + item.BonusPaymentSum).DecimalAmount / 100;
												if (item.IsOnlineArticle)
												{
													if (item.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId)
													{
														if (!string.IsNullOrEmpty(item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string))
														{
															line.GoodsId = item.BarCode;
															var param = line.AddParameter();
															param.Name = "GiftCertificateIdentifier";
															param.Type = AdditionalParamType.String;
															param.Value = item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string;
															param = line.AddParameter();
															param.Name = "GiftCertificateIdentifierType";
															param.Type = AdditionalParamType.String;
															param.Value = "GiftCertificateNumber";
															continue;
														}
													}
												}
												line.Barcode = item.BarCode;
											}
										}
										// Raised before the second round trip so the UI has
										// something to show while it waits.
										OnStatusMessage("Ожидайте! Идет процесс оплаты бонусами!");
										var availableResponse = _apiClient.SendRequest32(_login, requestAvailable).AvailableAmountResponses.GetByOperationId(operationIdAvailable);
										if (availableResponse.ErrorCode != Caldavex.Integration.ClientSDK.ErrorCode.E0000)
										{
											throw new DeviceException(availableResponse.ErrorMessage);
										}
										throw new DeviceException(string.Format("Недостаточно средств! {0}Доступная сумма {1} руб.", Environment.NewLine, availableResponse.Amount));
									}
									if (paymentResponse.ErrorCode != Caldavex.Integration.ClientSDK.ErrorCode.E0000)
									{
										throw new DeviceException(paymentResponse.ErrorMessage);
									}
									// Service messages are appended to lists kept in the receipt
									// environment; those keys must already hold List<string>, or
									// the cast or lookup fails and is wrapped.
									if (!string.IsNullOrEmpty(paymentResponse.CashierMessage))
									{
										((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierMessages]).Add(paymentResponse.CashierMessage);
									}
									if (!string.IsNullOrEmpty(paymentResponse.ChequeMessage))
									{
										((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexClientMessages]).Add(paymentResponse.ChequeMessage);
									}
									var response = new PaymentParameters(summa, operationId, string.Empty, receipt?.ReceiptDiscount?.Client?.CardCode, _bankMfo, transactionType) { TransactionInfo = purchaseId };
									// Per-line bonus amounts are keyed by ItemId and converted
									// back to minor units, so a PayAmount of 12.5 becomes Money
									// 1250. Lines missing from the reply, or with no PayAmount,
									// get no entry.
									foreach (var item in receipt.ReceiptItems)
									{
										if (!item.IsCancel)
										{
											var responseLine = paymentResponse.Cheque.Lines.Find(l => l.PosID == item.ItemId + 1);
											if (responseLine != null)
											{
												if (responseLine.PayAmount != null)
												{
													response.BonusSumItems.Add(item.ItemId, new Money(responseLine.PayAmount.Value * 100));
												}
											}
										}
									}
									// The service transaction id is stored on the receipt as
									// ExtDiscountId, formatted without decimals.
									if (paymentResponse.TransactionID.HasValue)
									{
										receipt.ExtDiscountId = paymentResponse.TransactionID.Value.ToString("0");
									}
									// The CaldavexBonusPayment flag marks every result from this
									// terminal, including the no-op ones, as a bonus payment.
									response.PaymentEnvironment.Add(CaldavexHelper.CaldavexBonusPayment, true);
									return response;
								}
								// Reached when the receipt is an open sale but has no purchase id
								// in its environment.
								throw new DeviceException("Не удается получить информацию о покупке для Caldavex! Выйдите из режима оплат и зайдите заново!");
							}
							break;
						case TransactionType.CancelPurchase:
						case TransactionType.CancelPayment:
						case TransactionType.CancelRefund:
						case TransactionType.PaymentAuthCancel:
							// Only originals of type Payment, Refund or PaymentAuth send a cancel
							// request. Reconciliation, CancelReconciliation and CancelPaymentAuth
							// originals get a local result with empty ids. Any other original, or
							// a receipt that is not an open sale, breaks to the
							// unsupported-operation exception.
							if (paymentParameters.TransactionType == TransactionType.Payment ||
								paymentParameters.TransactionType == TransactionType.Refund ||
								paymentParameters.TransactionType == TransactionType.PaymentAuth)
							{
								receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
								if (receipt != null && receipt.IsOpen &&
									receipt.Type == Receipt.ReceiptType.Sale)
								{
									if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
									{
										var purchaseId = (string)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey];
										var operationId = Guid.NewGuid().ToString("N");
										var request = _apiClient.CreateRequest32();
										var cancel = request.AddCancelOperation();
										cancel.PurchaseId = purchaseId;
										cancel.OperationId = operationId;
										cancel.OperationDate = DateTime.Now;
										cancel.DeviceLogicalId = _login;
										// The cancel targets the original operation through its
										// ACode, so that code must be carried in the
										// PaymentParameters passed in.
										cancel.CancelOperationId = paymentParameters.ACode;
										var cancelResponse = _apiClient.SendRequest32(_login, request).CancelOperationResponses.GetByOperationId(operationId);
										if (cancelResponse.ErrorCode != Caldavex.Integration.ClientSDK.ErrorCode.E0000)
										{
											throw new DeviceException(cancelResponse.ErrorMessage);
										}
										// The result keeps the original card number and the new
										// operation id, with the purchase id in TransactionInfo.
										var response = new PaymentParameters(summa, operationId, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType) { TransactionInfo = purchaseId };
										response.PaymentEnvironment.Add(CaldavexHelper.CaldavexBonusPayment, true);
										return response;
									}
									throw new DeviceException("Не удается получить информацию о покупке для Caldavex! Выйдите из режима оплат и зайдите заново!");
								}
							}
							else if (paymentParameters.TransactionType == TransactionType.Reconciliation ||
									 paymentParameters.TransactionType == TransactionType.CancelReconciliation ||
									 paymentParameters.TransactionType == TransactionType.CancelPaymentAuth)
							{
								var response = new PaymentParameters(summa, string.Empty, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType);
								response.PaymentEnvironment.Add(CaldavexHelper.CaldavexBonusPayment, true);
								return response;
							}
							break;
						// These types never contact the service; they echo summa and the card
						// number with empty ids. paymentParameters must be non-null, or the
						// NullReferenceException is wrapped as a DeviceException.
						case TransactionType.Balance:
						case TransactionType.Reconciliation:
						case TransactionType.CancelReconciliation:
						case TransactionType.CancelPaymentAuth:
							{
								var response = new PaymentParameters(summa, string.Empty, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType);
								response.PaymentEnvironment.Add(CaldavexHelper.CaldavexBonusPayment, true);
								return response;
							}
					}
					// Reached whenever a case breaks instead of returning.
					throw new DeviceException("Операция не поддерживается!");
				}
				catch (DeviceException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw new DeviceException(ex.Message, ex);
				}

			}
		}
		public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
		{
			// There are no extended parameters, for any transaction type.
			return Enumerable.Empty<TransactionInfoParameter>().ToArray();
		}
		public void OfflineAuthorization(string authorizationCode)
		{
		}

		public void VirtualPort(string message)
		{
		}
		public void Stop()
		{
		}
		protected void OnStatusMessage(string message)
		{
			// The null-conditional call means raising a status message with no subscribers does
			// nothing.
			StatusMessage?.Invoke(this, new MessageEventArgs(message));
		}
		#endregion
		#region Implementation of IPluginBaseDevice
		/// <summary>
		/// Only a simulation port is offered; the port passed to Open has no effect.
		/// </summary>
		public Port DefaultPort { get { return new Port(PortType.Simulation); } }
		public string DeviceFriendlyName { get { return "Бонусы Caldavex"; } }
		public string DeviceName { get { return "{BB73F1E3-E8E7-4934-9C70-C8B6FEBBB958}"; } }
		/// <summary>
		/// The getter builds a new three-entry array on every read. The setter ignores unknown
		/// keys, and a repeated key overwrites the earlier value.
		/// </summary>
		public Parameter[] Parameters
		{
			get
			{
				return new List<Parameter>
				{
					new Parameter((int)SettingsParameter.BankName, _bankName, Parameter.PARAM_TYPE_STRING, 50, "Наименование банка"),
					new Parameter((int)SettingsParameter.BankMfo, _bankMfo, Parameter.PARAM_TYPE_STRING, 50, "МФО банка"),
					new Parameter((int)SettingsParameter.TransactionMode, BankTerminalHelper.BankTerminalTransactionModeToString(TransactionMode), BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions(), "Режим работы"),
				}.ToArray();
			}
			set
			{
				foreach (var parameter in value)
				{
					switch (parameter.Key)
					{
						case (int)SettingsParameter.BankName:
							_bankName = parameter.StringValue;
							break;
						case (int)SettingsParameter.BankMfo:
							_bankMfo = parameter.StringValue;
							break;
						case (int)SettingsParameter.TransactionMode:
							// The mode is stored as text in settings and converted back here; it
							// takes effect at the next CanExecuteTransaction check.
							TransactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
							break;
					}
				}
			}
		}
		public PortType[] PortTypes { get { return new[] { PortType.Simulation }; } }
		public void Open(Port port)
		{
			// Reopening restores IsOpen only if the constructor configured the client.
			IsOpen = _isConfigured;
		}
		public void Close()
		{
			// Closing only clears the flag; Open sets it back to true.
			IsOpen = false;
		}
		public Parameter[] GetParameters(PortType portType)
		{
			return Parameters;
		}
		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return GetParameters(portType);
		}
		/// <summary>
		/// Returns true only for Simulation, the single entry in PortTypes.
		/// </summary>
		public bool IsPortSupported(PortType portType)
		{
			foreach (var type in PortTypes)
			{
				if (type == portType)
				{
					return true;
				}
			}
			return false;
		}
		public void Init(int sareaId, int systemId, int currencyId, int deviceId)
		{
		}
		#endregion
		#region Implementation of ISberBankTerminalDevice
		/// <summary>
		/// Returns an empty array when closed, when the receipt is not an open sale, or when it has
		/// no purchase id. When open, an empty card code throws instead. On success it returns one
		/// entry holding the available sum.
		/// </summary>
		public AccountInfo[] GetAccountsInfo(string cardCode)
		{
			var result = new List<AccountInfo>();
			if (IsOpen)
			{
				try
				{
					if (string.IsNullOrEmpty(cardCode))
					{
						throw new DeviceException("Дисконтная карта не зарегистрирована в чеке!");
					}
					var receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
					if (receipt != null && receipt.IsOpen && receipt.Type == Receipt.ReceiptType.Sale)
					{
						if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
						{
							var purchaseId = (string)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey];
							var operationId = Guid.NewGuid().ToString("N");
							var request = _apiClient.CreateRequest32();
							var available = request.AddAvailableAmount();
							available.PurchaseId = purchaseId;
							available.OperationId = operationId;
							available.OperationDate = DateTime.Now;
							available.DeviceLogicalId = _login;
							available.Identifier.Type = "Auto";
							// Unlike ExecuteTransaction, the card code comes from the caller
							// rather than from the receipt.
							available.Identifier.Value = cardCode;
							available.Cheque.ChequeNumber = receipt.SystemNumber.ToString("0");
							available.Cheque.ChequeDate = receipt.OpenTime;
							foreach (var item in receipt.ReceiptItems)
							{
								if (!item.IsCancel)
								{
									var line = available.Cheque.AddLine();
									line.Name = item.ArticleName;
									line.PosId = item.ItemId + 1;
									line.Price = item.Price.DecimalAmount / 100;
									line.Quantity = item.Count.Type == QuantityTypes.Units ? (decimal)item.Count.Amount : (decimal)item.Count.Amount / 1000;
									line.Amount = (item.TotalCost + item.BonusPaymentSum).DecimalAmount / 100;
									if (item.IsOnlineArticle)
									{
										if (item.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId)
										{
											if (!string.IsNullOrEmpty(item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string))
											{
												line.GoodsId = item.BarCode;
												var param = line.AddParameter();
												param.Name = "GiftCertificateIdentifier";
												param.Type = AdditionalParamType.String;
												param.Value = item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string;
												param = line.AddParameter();
												param.Name = "GiftCertificateIdentifierType";
												param.Type = AdditionalParamType.String;
												param.Value = "GiftCertificateNumber";
												continue;
											}
										}
									}
									line.Barcode = item.BarCode;
								}
							}
							var availableResponse = _apiClient.SendRequest32(_login, request).AvailableAmountResponses.GetByOperationId(operationId);
							if (availableResponse.ErrorCode != Caldavex.Integration.ClientSDK.ErrorCode.E0000)
							{
								throw new DeviceException(availableResponse.ErrorMessage);
							}
							// The available amount returns to minor units: 250.75 becomes Money
							// 25075.
							result.Add(new AccountInfo("Можно оплатить сумму", new Money(availableResponse.Amount * 100)));
						}
					}
				}
				catch (DeviceException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw new DeviceException(ex.Message, ex);
				}
			}
			return result.ToArray();
		}
		public void OpenWorkDay()
		{
		}
		public void CloseWorkDay()
		{
		}
		public void CreateClientWithdraw(Money summa)
		{
			// Cash withdrawal is not offered; every call throws.
			throw new DeviceException("Операция выдачи наличных не поддерживается!");
		}
		#endregion
		#region Implementation of IHardware
		/// <summary>
		/// Mirrors IsOpen for the IHardware contract.
		/// </summary>
		public bool IsOpened { get { return IsOpen; } }
		#region Implementation of IDevice
		/// <summary>
		/// The public setter lets any caller change the flag directly, bypassing the _isConfigured
		/// check in Open.
		/// </summary>
		public bool IsOpen { get { return _isOpen; } set { _isOpen = value; } }
		#endregion
		/// <summary>
		/// Exposes the protected mode field through the interface as read-only.
		/// </summary>
		BankTerminalTransactionMode IBankTerminal.TransactionMode { get { return TransactionMode; } }
		#endregion
	}
}
