/*
 * Lets the cash desk pay with online certificates by talking to a certificate server over HTTP and
 * reading its XML replies. Open stores the port that every request URL is built from, and Init
 * stores the only currency accepted. For a payment, GetExtendedParameters resets the certificate
 * list and sets the total to cover. CheckExtendedParameters is then called for each entered
 * certificate until the total is covered. ExecuteTransaction posts one server payment per
 * collected certificate and returns them as child PaymentParameters. Annulment posts a negative
 * payment, and cancelling a payment or an annulment deletes payments on the server after checking
 * they match the till.
 */
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using System;
using System.Collections.Generic;
using System.Net;
using System.Xml;

namespace TerminalOnlineCertificates
{
	public class TerminalOnlineCertificates : IBankTerminal, IDevice
	{
		/// <summary>
		/// Values match the keys the Parameters getter and setter use for each setting.
		/// </summary>
		protected enum SettingsParameter
		{
			BankName = 1,
			TransactionMode,
			IsPrintedCheck
		}

		private string _bankName = "Сертификат";

		private bool _isPrintedCheck = true;

		private bool _isOpen;

		protected BankTerminalTransactionMode TransactionMode = BankTerminalTransactionMode.Pay;

		private string _yes = "Да";

		private string _no = "Нет";

		/// <summary>
		/// Worked out once, when the instance is created, from the profile's timeout times 1000, so
		/// a profile value of 30 gives 30000 ms for every request.
		/// </summary>
		private int _timeout = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.AppServerTimeOut * 1000;

		private int _currencyId;

		/// <summary>
		/// Certificates collected for the current payment: the key is the entered certificate
		/// number, and the value is an object[2] holding the Money to charge from it and the int
		/// residual sum the server reported.
		/// </summary>
		private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

		/// <summary>
		/// Total that the collected certificates must cover, set by GetExtendedParameters and
		/// compared with GetAllPaymentSum.
		/// </summary>
		private Money _allSum = new Money(0);

		protected bool IsStop;

		private Port _port;

		/// <summary>
		/// Base address template: {0} takes the port's IP address and {1} its number; the result
		/// fills {0} of each Url template below.
		/// </summary>
		private string ServerFulPath => "http://{0}:{1}/18BC649B-5C23-4cac-BF2A-096F1AAAE206";

		private string UrlGetCertificate => "{0}/GetCertificate?cert_key={1}";

		/// <summary>
		/// is_lock receives a bool, which string.Format writes as "True" or "False".
		/// </summary>
		private string UrlPayment => "{0}/Payment?cert_key={1}&pay_sum={2}&sarea_id={3}&cash_desk_id={4}&sess_id={5}&srec_num={6}&is_lock={7}";

		private string UrlGetPayment => "{0}/GetPayment?payment_id={1}";

		private string UrlDeletePayment => "{0}/DeletePayment?payment_id={1}&is_lock={2}";

		public string BankName => _bankName;

		public bool IsOfflineMode => false;

		public string DeviceName => "7ED25E93-8458-4F43-8CB6-4AF7F1764FC6";

		public string DeviceFriendlyName => "PowerPOS ПС Online";

		/// <summary>
		/// Builds a new Port on each read: WiFi type, port 8080, loopback address.
		/// </summary>
		public Port DefaultPort => new Port(PortType.WiFi, 8080, "127.0.0.1");

		public PortType[] PortTypes => new PortType[1]
		{
			PortType.WiFi
		};

		/// <summary>
		/// Settings exposed to the configuration UI under keys 1 to 3, which match
		/// SettingsParameter. The setter ignores any other key and leaves a setting unchanged when
		/// its key is absent.
		/// </summary>
		public Parameter[] Parameters
		{
			get
			{
				List<Parameter> list = new List<Parameter>();
				list.Add(new Parameter(1, BankName, 0, 50, "Название банка"));
				list.Add(new Parameter(2, BankTerminalHelper.BankTerminalTransactionModeToString(TransactionMode), new string[3]
				{
					BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Pay),
					BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Anul),
					BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Cancellation)
				}, "Режим работы"));
				list.Add(new Parameter(3, _isPrintedCheck ? _yes : _no, new string[2]
				{
					_yes,
					_no
				}, "Печать реестра"));
				return list.ToArray();
			}
			set
			{
				foreach (Parameter param in value)
				{
					switch (param.Key)
					{
					case 1:
						_bankName = param.StringValue;
						break;
					case 2:
						TransactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(param.StringValue);
						break;
					case 3:
						// Any value other than the exact _yes text turns printing off.
						_isPrintedCheck = param.StringValue == _yes;
						break;
					}
				}
			}
		}

		public bool IsOpened => _isOpen;

		/// <summary>
		/// Read from the current profile on each access. It is sent as is_lock with every payment
		/// and delete, and it suppresses the leftover-sum message in CheckExtendedParameters.
		/// </summary>
		public bool IsRemoveCertificate => CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.OnlineCertificateKeepInServer];

		BankTerminalTransactionMode IBankTerminal.TransactionMode => TransactionMode;

		public event StatusMessageEventHandler StatusMessage;
		public event PrintMessageEventHandler PrintMessage;

		protected void OnStatusMessage(string message)
		{
			MessageEventArgs e = new MessageEventArgs(message);
			this.StatusMessage?.Invoke(this, e);
		}

		/// <summary>
		/// Sends a status message first so the UI shows the wait notice before the print text goes
		/// out.
		/// </summary>
		protected void OnPrintMessage(string message)
		{
			OnStatusMessage("Ожидайте! Идет печать чека.");
			MessageEventArgs e = new MessageEventArgs(message);
			this.PrintMessage?.Invoke(this, e);
		}

		/// <summary>
		/// Each mode unlocks one family of three transaction types: Pay allows Deposit, Anul allows
		/// DepositWithAdditionalAmount and Cancellation allows Bonus, each with its cancellation
		/// and refund. Any other type is refused.
		/// </summary>
		public bool CanExecuteTransaction(TransactionType transactionType)
		{
			switch (transactionType)
			{
			case TransactionType.Deposit:
			case TransactionType.DepositCancellation:
			case TransactionType.RefundDeposit:
				return TransactionMode == BankTerminalTransactionMode.Pay;
			case TransactionType.DepositWithAdditionalAmount:
			case TransactionType.DepositWithAdditionalAmountCancellation:
			case TransactionType.RefundDepositWithAdditionalAmount:
				return TransactionMode == BankTerminalTransactionMode.Anul;
			case TransactionType.Bonus:
			case TransactionType.BonusCancellation:
			case TransactionType.RefundBonus:
				return TransactionMode == BankTerminalTransactionMode.Cancellation;
			default:
				return false;
			}
		}

		/// <summary>
		/// Asks the server for the sum left on a certificate. The reply must hold exactly one sum
		/// element. A missing element, several elements or a null stream all mean "not found". A
		/// negative sum rejects the certificate. Any other failure, such as a network, XML or
		/// number-parse error, is logged and reported as the server being unavailable.
		/// </summary>
		private int GetCertificateResiualSum(string certKey)
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlGetCertificate, string.Format(ServerFulPath, _port.IPAddress, _port.Number), Uri.EscapeDataString(certKey ?? string.Empty)));
			try
			{
				httpWebRequest.Timeout = _timeout;
				using (WebResponse response = httpWebRequest.GetResponse())
				{
					using (System.IO.Stream responseStream = response.GetResponseStream())
					{
						XmlDocument xmlDocument = new XmlDocument();
						// With no resolver, loading the reply does not fetch external DTDs or
						// entities.
						xmlDocument.XmlResolver = null;
						if (responseStream != null)
						{
							xmlDocument.Load(responseStream);
							XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("sum");
							if (elementsByTagName.Count == 1)
							{
								int residualSum = int.Parse(elementsByTagName[0].InnerText);
								if (residualSum < 0)
								{
									throw new DeviceException("Данный сертификат не может быть использован!");
								}
								return residualSum;
							}
						}
						throw new DeviceException("Сертификат не найден!");
					}
				}
			}
			catch (DeviceException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				throw new DeviceException("Сервер сертификатов недоступен!");
			}
		}

		/// <summary>
		/// Posts one payment and returns the id the server gives it. When the reply has no single
		/// payment_id, paymentId stays -1, so both that case and an id of zero or less end in the
		/// "could not redeem" error. ExecuteTransaction also calls this with a negative sum to post
		/// an annulment.
		/// </summary>
		private int SaveExecutePayment(string certKey, int paySum, int sareaId, int cashDeskId, int sessId, int receiptNumId, bool isLock)
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlPayment, string.Format(ServerFulPath, _port.IPAddress, _port.Number), Uri.EscapeDataString(certKey ?? string.Empty), paySum, sareaId, cashDeskId, sessId, receiptNumId, isLock));
			try
			{
				httpWebRequest.Timeout = _timeout;
				int paymentId = -1;
				using (WebResponse response = httpWebRequest.GetResponse())
				{
					using (System.IO.Stream responseStream = response.GetResponseStream())
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.XmlResolver = null;
						if (responseStream != null)
						{
							xmlDocument.Load(responseStream);
							XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("payment_id");
							if (elementsByTagName.Count == 1)
							{
								paymentId = int.Parse(elementsByTagName[0].InnerText);
							}
						}
						else
						{
							throw new DeviceException("Не удалось погасить сертификат!");
						}
					}
				}
				if (paymentId <= 0)
				{
					throw new DeviceException("Не удалось погасить сертификат!");
				}
				return paymentId;
			}
			catch (DeviceException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				throw new DeviceException("Сервер сертификатов недоступен!");
			}
		}

		/// <summary>
		/// Loads a posted payment by id. The reply must contain ResultQuery and each field exactly
		/// once; the key may come as cert_key or, failing that, cert_id. Any missing or repeated
		/// field gives "not found". Dates are parsed with Convert.ToDateTime under the current
		/// culture.
		/// </summary>
		private Payment GetPayment(int paymentId)
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlGetPayment, string.Format(ServerFulPath, _port.IPAddress, _port.Number), paymentId));
			try
			{
				httpWebRequest.Timeout = _timeout;
				using (WebResponse response = httpWebRequest.GetResponse())
				{
					using (System.IO.Stream responseStream = response.GetResponseStream())
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.XmlResolver = null;
						if (responseStream != null)
						{
							xmlDocument.Load(responseStream);
							XmlNodeList resultNodes = xmlDocument.GetElementsByTagName("ResultQuery");
							XmlNodeList certKeyNodes = xmlDocument.GetElementsByTagName("cert_key");
							XmlNodeList certIdNodes = xmlDocument.GetElementsByTagName("cert_id");
							XmlNodeList paySumNodes = xmlDocument.GetElementsByTagName("pay_sum");
							XmlNodeList payTimeNodes = xmlDocument.GetElementsByTagName("pay_time");
							XmlNodeList sareaIdNodes = xmlDocument.GetElementsByTagName("sarea_id");
							XmlNodeList cashDeskIdNodes = xmlDocument.GetElementsByTagName("cash_desk_id");
							XmlNodeList sessIdNodes = xmlDocument.GetElementsByTagName("sess_id");
							XmlNodeList srecNumNodes = xmlDocument.GetElementsByTagName("srec_num");
							if (resultNodes.Count == 1 && ((certKeyNodes.Count == 1 || certIdNodes.Count == 1) && paySumNodes.Count == 1 && payTimeNodes.Count == 1 && sareaIdNodes.Count == 1 && cashDeskIdNodes.Count == 1 && sessIdNodes.Count == 1 && srecNumNodes.Count == 1))
							{
								return new Payment
								{
									CertificateKey = ((certKeyNodes.Count == 1) ? certKeyNodes[0].InnerText : certIdNodes[0].InnerText),
									PaymentSum = int.Parse(paySumNodes[0].InnerText),
									PaymentDate = Convert.ToDateTime(payTimeNodes[0].InnerText),
									SareaId = int.Parse(sareaIdNodes[0].InnerText),
									CashDeskId = int.Parse(cashDeskIdNodes[0].InnerText),
									SessId = int.Parse(sessIdNodes[0].InnerText),
									SrecNumber = int.Parse(srecNumNodes[0].InnerText)
								};
							}
						}
						throw new DeviceException("Сертификат не найден!");
					}
				}
			}
			catch (DeviceException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				throw new DeviceException("Сервер сертификатов недоступен!");
			}
		}

		/// <summary>
		/// A delete counts as failed only when the reply has exactly one result element and its
		/// value is not 1. A reply with no result element, or a null stream, returns normally.
		/// </summary>
		private void DeletePayment(int paymentId, bool isLock)
		{
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(string.Format(UrlDeletePayment, string.Format(ServerFulPath, _port.IPAddress, _port.Number), paymentId, isLock));
			try
			{
				httpWebRequest.Timeout = _timeout;
				using (WebResponse response = httpWebRequest.GetResponse())
				{
					using (System.IO.Stream responseStream = response.GetResponseStream())
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.XmlResolver = null;
						if (responseStream != null)
						{
							xmlDocument.Load(responseStream);
							XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("result");
							if (elementsByTagName.Count == 1 && int.Parse(elementsByTagName[0].InnerText) != 1)
							{
								throw new DeviceException("Платёж не найден!");
							}
						}
					}
				}
			}
			catch (DeviceException)
			{
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				throw new DeviceException("Сервер сертификатов недоступен!");
			}
		}

		/// <summary>
		/// Runs once per entered certificate during a deposit-type payment and needs
		/// GetExtendedParameters to have set _allSum and cleared the list first. Other transaction
		/// types are accepted without checks.
		/// </summary>
		public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
		{
			switch (transactionType)
			{
			case TransactionType.Deposit:
			case TransactionType.DepositWithAdditionalAmount:
			case TransactionType.Bonus:
				foreach (TransactionInfoParameter transactionInfoParameter in extParameters)
				{
					if (string.IsNullOrEmpty(transactionInfoParameter.Value))
					{
						throw new DeviceException("Номер сертификата не заполнен!");
					}
					// Keys are compared exactly, so the same certificate typed twice is refused
					// before the server is asked.
					if (_parameters.ContainsKey(transactionInfoParameter.Value))
					{
						throw new DeviceException("По данному номеру сертификат уже загружен!");
					}
					int certificateResiualSum = GetCertificateResiualSum(transactionInfoParameter.Value);
					Money certificateSum = new Money(certificateResiualSum);
					// Worked example: _allSum 500 with 300 already collected leaves 200. A
					// certificate with 400 left is then charged only 200, and the user is told 200
					// stays unused on it.
					Money remainingSum = _allSum - GetAllPaymentSum();
					if (remainingSum < certificateSum)
					{
						if (!IsRemoveCertificate)
						{
							CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Info, "Осталось неиспользовано по сертификату [" + transactionInfoParameter.Value + "] " + (certificateSum - remainingSum).ToString("C") + "!");
						}
						certificateSum = remainingSum;
					}
					_parameters.Add(transactionInfoParameter.Value, new object[2]
					{
						certificateSum,
						certificateResiualSum
					});
					// Clearing the value and renumbering the field lets the same input be reused
					// for the next certificate; after the first certificate is added, Count is 1,
					// so the label reads №2.
					transactionInfoParameter.Value = string.Empty;
					transactionInfoParameter.Description = $"Сертификат №{_parameters.Count + 1}";
				}
				// The warning stops the flow and asks for another certificate while the total is
				// not covered. Returning normally means the certificates now cover _allSum.
				if (_allSum > GetAllPaymentSum())
				{
					throw new DeviceWarning("Введите следующий сертификат. Нужно еще оплатить " + (_allSum - GetAllPaymentSum()).ToString("C") + ".");
				}
				break;
			}
		}

		/// <summary>
		/// Adds up the charge amounts, element 0 of each stored array; the residual sums are not
		/// included.
		/// </summary>
		private Money GetAllPaymentSum()
		{
			Money money = new Money(0);
			foreach (KeyValuePair<string, object> keyValuePair in _parameters)
			{
				money += (Money)((object[])keyValuePair.Value)[0];
			}
			return money;
		}

		public void Close()
		{
			_isOpen = false;
		}

		public void CloseWorkDay()
		{
		}

		public void CreateClientWithdraw(Money summa)
		{
			throw new DeviceException("Операция выдачи наличных не поддерживается!");
		}

		/// <summary>
		/// Session id and receipt number stay 0 when there is no open session. The currency must
		/// equal the one given to Init. Deposit types post the collected certificates, cancellation
		/// types annul one earlier payment, and refund types undo an earlier payment or annulment.
		/// Every other case ends in the "not supported" error at the end.
		/// </summary>
		public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
		{
			int sareaId = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.SareaId;
			int cashDeskId = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.CashDeskId;
			int sessId = 0;
			int receiptNumber = 0;
			if (CashDeskDomainService.GetUniqueInstance().SessionInfo != null)
			{
				sessId = CashDeskDomainService.GetUniqueInstance().SessionInfo.SessId;
				receiptNumber = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt?.SystemNumber ?? 0;
			}
			if (_currencyId != currencyCode)
			{
				throw new DeviceException("Оплата в данной валюте не поддерживается!");
			}
			switch (transactionType)
			{
			case TransactionType.Deposit:
			case TransactionType.DepositWithAdditionalAmount:
			case TransactionType.Bonus:
			{
				string text = $"Оплата{'\u001a'}";
				PaymentParameters resultParameters = new PaymentParameters(summa, "", "", "", "", transactionType);
				foreach (KeyValuePair<string, object> keyValuePair in _parameters)
				{
					string key = keyValuePair.Key;
					// Payments are posted one by one; if a later one fails, the earlier ones are
					// deleted on the server before the failure is passed on.
					int paymentId;
					try
					{
						paymentId = SaveExecutePayment(key, ((Money)((object[])keyValuePair.Value)[0]).Amount, sareaId, cashDeskId, sessId, receiptNumber, IsRemoveCertificate);
					}
					catch (DeviceException)
					{
						// Only payments already added as children were posted, so only those are
						// deleted. A failed delete is logged and skipped, so that the original
						// error is still the one rethrown.
						foreach (PaymentParameters postedParameter in resultParameters.ChildPaymentParameters)
						{
							try
							{
								DeletePayment(int.Parse(postedParameter.ACode), IsRemoveCertificate);
							}
							catch (DeviceException ex)
							{
								Log.Write(ex, this);
							}
						}
						throw;
					}
					// Print line per certificate: key, the residual sum in brackets, then the
					// amount charged.
					text += $"{keyValuePair.Key} [{new Money((int)((object[])keyValuePair.Value)[1]).ToString("C")}]: {((Money)((object[])keyValuePair.Value)[0]).ToString("C")}{'\u001a'}";
					// The server payment id goes into ACode and the certificate key into RCode and
					// CardNumber. Later cancellations and refunds read the id back from ACode and
					// the key from RCode.
					resultParameters.ChildPaymentParameters.Add(new PaymentParameters((Money)((object[])keyValuePair.Value)[0], paymentId.ToString(), keyValuePair.Key, keyValuePair.Key, _bankName, transactionType));
				}
				if (_isPrintedCheck)
				{
					OnPrintMessage(text);
				}
				return resultParameters;
			}
			case TransactionType.DepositCancellation:
			case TransactionType.DepositWithAdditionalAmountCancellation:
			case TransactionType.BonusCancellation:
			{
				// Annulment only runs while a Nulabel receipt is open. The server's payment must
				// match the sum, area, desk and session, and its receipt number must equal the
				// receipt the annulment refers to.
				Receipt nullLabelReceipt = CashDeskDomainService.GetUniqueInstance().Market.NulabelReceipt;
				if (nullLabelReceipt != null && nullLabelReceipt.Type == Receipt.ReceiptType.Nulabel)
				{
					string annulText = $"Аннулирование{'\u001a'}";
					receiptNumber = nullLabelReceipt.SystemNumber;
					Payment payment = GetPayment(int.Parse(paymentParameters.ACode));
					if (payment.PaymentSum == summa.Amount && payment.SareaId == sareaId && payment.CashDeskId == cashDeskId && payment.SessId == sessId && payment.SrecNumber == nullLabelReceipt.RefundReasonSystemReceipt)
					{
						// Reverses the payment by posting its sum negated under the annulment
						// receipt: a payment of 250 is annulled by posting -250 on the same key.
						int annulPaymentId = SaveExecutePayment(paymentParameters.RCode, payment.PaymentSum * -1, sareaId, cashDeskId, sessId, receiptNumber, IsRemoveCertificate);
						annulText += $"{paymentParameters.RCode}: {new Money(payment.PaymentSum).ToString("C")}{'\u001a'}";
						if (_isPrintedCheck)
						{
							OnPrintMessage(annulText);
						}
						return new PaymentParameters(summa, annulPaymentId.ToString(), paymentParameters.RCode, paymentParameters.CardNumber, paymentParameters.MFO, transactionType);
					}
					throw new DeviceException("Сумма оплаты на сервисе сертификатов и сумма аннулирования не совпадают!");
				}
				// A refund receipt cannot be handled by the server. Answering yes returns empty
				// codes without any server call, and answering no stops with a warning.
				Receipt refundReceipt = CashDeskDomainService.GetUniqueInstance().Market.RefundReceipt;
				if (refundReceipt != null && refundReceipt.Type == Receipt.ReceiptType.Refund)
				{
					if (CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.YesNoQuestion, "Возврат оплаты онлайн сертификатом не поддерживается! Продолжить?"))
					{
						return new PaymentParameters(summa, "", "", "", _bankName, transactionType);
					}
					throw new DeviceWarning("Возврат оплаты онлайн сертификатом не поддерживается.");
				}
				// Falls through to the "not supported" error when neither kind of receipt is open.
				break;
			}
			case TransactionType.RefundDeposit:
			case TransactionType.RefundDepositWithAdditionalAmount:
			case TransactionType.RefundBonus:
				// Undoing a deposit: every child payment is checked against the server before any
				// is deleted, so a mismatch leaves all of them in place. Unlike annulment, the
				// receipt number is not compared.
				if (paymentParameters.TransactionType == TransactionType.Deposit || paymentParameters.TransactionType == TransactionType.DepositWithAdditionalAmount || paymentParameters.TransactionType == TransactionType.Bonus)
				{
					PaymentParameters refundParameters = new PaymentParameters(summa, "", "", "", "", transactionType);
					string refundText = $"Отмена оплаты{'\u001a'}";
					foreach (PaymentParameters childPaymentParameter in paymentParameters.ChildPaymentParameters)
					{
						Payment childPayment = GetPayment(int.Parse(childPaymentParameter.ACode));
						if (childPayment.PaymentSum != childPaymentParameter.Summa.Amount || childPayment.SareaId != sareaId || childPayment.CashDeskId != cashDeskId || childPayment.SessId != sessId)
						{
							throw new DeviceException("Сумма оплаты на сервисе сертификатов и сумма отмены не совпадают [" + childPaymentParameter.CardNumber + "]!");
						}
					}
					foreach (PaymentParameters deletedParameter in paymentParameters.ChildPaymentParameters)
					{
						DeletePayment(int.Parse(deletedParameter.ACode), IsRemoveCertificate);
						refundText += $"{deletedParameter.RCode}: {deletedParameter.Summa.ToString("C")}{'\u001a'}";
						refundParameters.ChildPaymentParameters.Add(new PaymentParameters(deletedParameter.Summa, deletedParameter.ACode, deletedParameter.RCode, deletedParameter.CardNumber, deletedParameter.MFO, transactionType));
					}
					if (_isPrintedCheck)
					{
						OnPrintMessage(refundText);
					}
					return refundParameters;
				}
				// Undoing an annulment: the annul payment's negated sum must equal the requested
				// sum, and its receipt number must match the open Nulabel receipt. The annul
				// payment is then deleted.
				if (paymentParameters.TransactionType == TransactionType.DepositCancellation || paymentParameters.TransactionType == TransactionType.DepositWithAdditionalAmountCancellation || paymentParameters.TransactionType == TransactionType.BonusCancellation)
				{
					Receipt annulledReceipt = CashDeskDomainService.GetUniqueInstance().Market.NulabelReceipt;
					if (annulledReceipt != null && annulledReceipt.Type == Receipt.ReceiptType.Nulabel)
					{
						int systemNumber = annulledReceipt.SystemNumber;
						string cancelAnnulText = $"Отмена аннулирования{'\u001a'}";
						Payment annulPayment = GetPayment(int.Parse(paymentParameters.ACode));
						if (annulPayment.PaymentSum * -1 == summa.Amount && annulPayment.SareaId == sareaId && annulPayment.CashDeskId == cashDeskId && annulPayment.SessId == sessId && annulPayment.SrecNumber == systemNumber)
						{
							DeletePayment(int.Parse(paymentParameters.ACode), IsRemoveCertificate);
							cancelAnnulText += $"{paymentParameters.RCode}: {new Money(summa.Amount).ToString("C")}{'\u001a'}";
							if (_isPrintedCheck)
							{
								OnPrintMessage(cancelAnnulText);
							}
							return new PaymentParameters(summa, paymentParameters.ACode, paymentParameters.RCode, paymentParameters.CardNumber, paymentParameters.MFO, transactionType);
						}
						throw new DeviceException("Сумма аннулирования на сервисе сертификатов и сумма отмены не совпадают [" + paymentParameters.CardNumber + "]!");
					}
					Receipt annulRefundReceipt = CashDeskDomainService.GetUniqueInstance().Market.RefundReceipt;
					if (annulRefundReceipt != null && annulRefundReceipt.Type == Receipt.ReceiptType.Refund)
					{
						if (CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.YesNoQuestion, "Возврат оплаты онлайн сертификатом не поддерживается! Продолжить?"))
						{
							return new PaymentParameters(summa, "", "", "", _bankName, transactionType);
						}
						throw new DeviceWarning("Возврат оплаты онлайн сертификатом не поддерживается.");
					}
				}
				break;
			}
			// Reached by any type not listed above and by cancellation or refund cases that match
			// no open receipt or original type.
			throw new DeviceException("Данный тип оплаты онлайн сертификатом не поддерживается!");
		}

		public object ExecuteUserCommand(int commandId, object commandData)
		{
			return null;
		}

		public AccountInfo[] GetAccountsInfo(string cardCode)
		{
			return null;
		}

		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return Parameters;
		}

		/// <summary>
		/// Starts a new certificate collection, dropping certificates from any earlier attempt.
		/// Deposit types take the total from the current receipt's payment in progress, or 0
		/// without a receipt, and ask for one certificate number. Other types need no input and
		/// reset the total to 0.
		/// </summary>
		public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
		{
			_parameters.Clear();
			switch (transactionType)
			{
			case TransactionType.Deposit:
			case TransactionType.DepositWithAdditionalAmount:
			case TransactionType.Bonus:
				_allSum = (CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt?.SumPaymentInProcess ?? new Money(0));
				return new TransactionInfoParameter[1]
				{
					new TransactionInfoParameter(1, $"Сертификат №{1}", isRequired: true)
				};
			default:
				_allSum = new Money(0);
				return new TransactionInfoParameter[0];
			}
		}

		public Parameter[] GetParameters(PortType portType)
		{
			return Parameters;
		}

		/// <summary>
		/// Only the currency is kept; ExecuteTransaction rejects any other currency code.
		/// </summary>
		public void Init(int sareaId, int systemId, int currencyId, int deviceId)
		{
			_currencyId = currencyId;
		}

		public bool IsPortSupported(PortType portType)
		{
			PortType[] portTypes = PortTypes;
			foreach (PortType supportedType in portTypes)
			{
				if (supportedType == portType)
				{
					return true;
				}
			}
			return false;
		}

		public void OfflineAuthorization(string authorizationCode)
		{
		}

		/// <summary>
		/// Must run before any transaction, because every request URL is built from the stored
		/// port's address and number.
		/// </summary>
		public void Open(Port port)
		{
			IsStop = false;
			_isOpen = true;
			_port = port;
		}

		public void OpenWorkDay()
		{
		}

		public void Stop()
		{
			IsStop = true;
		}

		public void VirtualPort(string message)
		{
		}
	}
}
