/*
 * Adapts a TCP/IP card terminal to the cash desk's IBankTerminal contract and passes each
 * operation to an ApiClient that Open builds from the port and the stored login, password, print
 * flag and line length. Settings go in and out through the Parameters property as key/value pairs
 * keyed by SettingsParameter. ExecuteTransaction chooses a payment, cancel or return call from the
 * transaction type and the original payment's record. It prints the reply's receipt through the
 * PrintMessage event and returns a PaymentParameters record. Open must come before any operation
 * because it is the only place _client is created. Stop sets a flag that the next transaction
 * checks and that ExecuteTransaction always clears.
 */
using System;
using Microsoft.Win32;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;
using QuataRa.ApiDto;

namespace QuataRa
{
	public class BankTerminal : IBankTerminal
	{
		#region Fields

		/// <summary>
		/// Set only through Parameters and empty by default, so BankName returns an empty string
		/// until the settings are applied.
		/// </summary>
		private string _bankName = "";
		/// <summary>
		/// _yes and _no are the only texts the settings use for booleans; the setter compares
		/// against _yes exactly, so any other text reads as false.
		/// </summary>
		protected string _yes = "Да";
		protected string _no = "Нет";
        /// <summary>
        /// Width in characters of the printed receipt, 48 by default; TextCenter pads headers to
        /// it, and Open passes it to the client.
        /// </summary>
        int _lineLenght = 48;

        /// <summary>
        /// Credentials from Parameters reach ApiClient only as arguments at Open, so a later change
        /// takes effect only after the next Open.
        /// </summary>
        string _login = string.Empty;
        string _password = string.Empty;

        /// <summary>
        /// Stamped as MFO into each PaymentParameters this class returns; refunds compare the
        /// original payment's MFO to it when _isReturnMfo is on.
        /// </summary>
        string _mfo = "ZPOS";
        bool _isReturnMfo =true;

        /// <summary>
        /// Overwritten at Open from the cash profile; when true, the bank copy is printed and
        /// TransactionInfo stays empty, otherwise the raw receipt is kept in TransactionInfo
        /// instead.
        /// </summary>
        bool _isPrintCashierReceipt = true;

        /// <summary>
        /// Set by Stop, checked before a transaction's client call and reset in
        /// ExecuteTransaction's finally block, so one Stop cancels at most one transaction.
        /// </summary>
        protected bool _isStop;

		#endregion

		#region Constructor

		/// <summary>
		/// Every setting keeps its field default until Parameters is assigned.
		/// </summary>
		public BankTerminal()
		{

		}

		#endregion
			
		#region Properties
		public string BankName
		{
			get { return _bankName; }
		}

		/// <summary>
		/// Builds nine settings on each read; boolean settings appear as _yes or _no text and the
		/// mode as BankTerminalHelper's text, so the setter can parse the same strings back.
		/// </summary>
		public Parameter[] Parameters
		{
			get
			{
                List<Parameter> p = new List<Parameter>();
                p.Add(new Parameter((ushort)SettingsParameter.Login, _login, 0, 50, "Логин"));
                p.Add(new Parameter((ushort)SettingsParameter.Password, _password, 0, 50, "Пароль"));
                p.Add(new Parameter((ushort)SettingsParameter.TransactionMode,
                    BankTerminalHelper.BankTerminalTransactionModeToString(_transactionMode),
                    BankTerminalHelper.GetBankTerminalTransactionModeDescriptions(), "Режим работы"));
                p.Add(new Parameter((ushort)SettingsParameter.BankName, _bankName, 0, 50, "Название банка"));
                p.Add(new Parameter((ushort)SettingsParameter.Mfo, _mfo, 0, 50, "МФО"));
                p.Add(new Parameter((ushort)SettingsParameter.IsReturnMfo, _isReturnMfo ? _yes : _no, new[] { _yes, _no },
                    "Возврат в рамках МФО"));
                p.Add(new Parameter((ushort)SettingsParameter.IsPrint, _isPrint ? _yes : _no, new[] { _yes, _no },
                    "Печатать чек"));
                p.Add(new Parameter((ushort)SettingsParameter.LineLenght, _lineLenght, 30, 64, "Длина строки"));
                p.Add(new Parameter((ushort)SettingsParameter.DiscountBlock, _isBlockDiscount ? _yes : _no, new[] { _yes, _no },
                        "Запрет скидки"));

                return p.ToArray();
            }
			set
			{
				// Only keys present in the array change: unknown keys fall through the switch, and
				// missing ones keep their current value. LineLenght is taken as given, with no
				// range check here.
				foreach (Parameter parameter in value)
				{
					switch ((SettingsParameter)parameter.Key)
					{
						case SettingsParameter.BankName:
							_bankName = parameter.StringValue;
							break;
                        case SettingsParameter.Mfo:
                            _mfo = parameter.StringValue;
                            break;
                        case SettingsParameter.Login:
                            _login = parameter.StringValue;
                            break;
                        case SettingsParameter.Password:
                            _password = parameter.StringValue;
                            break;
                        case SettingsParameter.TransactionMode:
							_transactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
													break;
						case SettingsParameter.DiscountBlock:
							_isBlockDiscount = parameter.StringValue == _yes;
							break;
						case SettingsParameter.IsPrint:
							_isPrint = parameter.StringValue == _yes;
							break;
                        case SettingsParameter.IsReturnMfo:
                            _isReturnMfo = parameter.StringValue == _yes;
                            break;

                        case SettingsParameter.LineLenght:
                            _lineLenght = parameter.IntValue;
                            break;
                    }
				}
			}
		}
		
		public Port DefaultPort
		{
			get { return new Port(PortType.TCPIP, 22222, "192.168.0.1"); }
		}
		
		public PortType[] PortTypes
		{
			get { return new PortType[] { PortType.TCPIP }; }
		}
		
		public string DeviceName
		{
			get { return "zpos_escat_bel"; }
		}
		
		public string DeviceFriendlyName
		{
			get { return "ZPOS ЭКСАТ-БЕЛ"; }
		}
		
		public bool IsOfflineMode
		{
			get { return false; }
		}
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Returns the same list for every port type.
		/// </summary>
		public Parameter[] GetParameters(PortType portType)
		{
			return this.Parameters;
		}
		
		/// <summary>
		/// Returns the current settings through GetParameters rather than fixed defaults.
		/// </summary>
		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return this.GetParameters(portType);
		}
		
		/// <summary>
		/// Linear scan of PortTypes; with only TCPIP listed, any other type returns false.
		/// </summary>
		public bool IsPortSupported(PortType portType)
		{
			foreach (PortType pt in this.PortTypes)
			{
				if (pt == portType)
					return true;
			}
			return false;
		}
		
		bool _isOpen;
		public bool IsOpened
		{
			get { return this._isOpen; }
		}

		/// <summary>
		/// Chosen through the TransactionMode setting; CanExecuteTransaction allows only the
		/// transaction types of this one mode.
		/// </summary>
		protected BankTerminalTransactionMode _transactionMode;
		public BankTerminalTransactionMode TransactionMode
		{
			get { return this._transactionMode; }
		}

		/// <summary>
		/// With the discount block on, card payment is refused for receipts that carry a discount;
		/// _isPrint below gates every receipt print in this class.
		/// </summary>
		protected bool _isBlockDiscount;
		bool _isPrint;

        /// <summary>
        /// Created only in Open; every terminal operation goes through it, so no operation has a
        /// client to use before Open.
        /// </summary>
        ApiClient _client;

        public void Open(Port port)
		{
            try
            {
                // The base address is built from the port, e.g. port number 22222 gives a URL
                // ending in :22222. Login, password, print flag and line length are passed as they
                // stand at this moment.
                _client = new ApiClient($"http://{port.IPAddress}:{port.Number}", _login, _password, _isPrint,_lineLenght);

                _isStop = false;
                _isOpen = true;

                // The bank copy is printed when the profile's
                // PrintCheckForCashierWhenPaymentBankTerminal flag is off, the inverse of its
                // value; the client split flag is copied as it is.
                _isPrintCashierReceipt = !CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.PrintCheckForCashierWhenPaymentBankTerminal];
                _isPrintClientSplitInReceipt = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.SplitInstructionsReceiptClientBankTerminal];
            }
            catch (Exception exc)
            {
               // Any failure surfaces as DeviceException with the original as the inner exception.
               throw new DeviceException(exc.Message, exc);
            }

           
           

         

        }
		
		/// <summary>
		/// Only clears the open flag; the client object stays until the next Open replaces it.
		/// </summary>
		public void Close()
		{
			//Closes the port
			this._isOpen = false;
		}

		/// <summary>
		/// Each mode allows exactly three types, the DebitPayment, Debit and Void of its own
		/// variant. E.g. in Payment mode Void returns true and VoidOffline returns false; any other
		/// type returns false.
		/// </summary>
		public bool CanExecuteTransaction(TransactionType transactionType)
		{
			//check transaction type
            switch (transactionType)
			{
                case TransactionType.DebitPayment:
                case TransactionType.Debit:
                case TransactionType.Void:
                    return this._transactionMode == BankTerminalTransactionMode.Payment;
              
                case TransactionType.DebitPaymentOffline:
                case TransactionType.DebitOffline:
                case TransactionType.VoidOffline:
                    return this._transactionMode == BankTerminalTransactionMode.OfflinePayment;

                case TransactionType.DebitPaymentOfflineOffline:
                case TransactionType.DebitOfflineOffline:
                case TransactionType.VoidOfflineOffline:
                    return this._transactionMode == BankTerminalTransactionMode.OfflineOfflinePayment;

                case TransactionType.DebitPaymentPredictionPurchase:
                case TransactionType.DebitPredictionPurchase:
                case TransactionType.VoidPredictionPurchase:
                    return this._transactionMode == BankTerminalTransactionMode.PredictionPurchase;
                default:
                    return false;
            }
		}
		
		public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
		{
			//Returns extended parameters collection for this transaction by type 
			//if there are no extended parameters, returns empty collection
            return new TransactionInfoParameter[0];
		}
		
		public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
		{
            
		}
		
		public void Init(int sareaId, int systemId, int currencyId, int deviceId)
		{
        
		}
		
		/// <summary>
		/// Account lookup is not offered; callers get null, not an empty array.
		/// </summary>
		public AccountInfo[] GetAccountsInfo(string cardCode)
		{
			return null;
		}
		
		/// <summary>
		/// Only raises a flag; an operation already waiting on the client is not interrupted by it.
		/// </summary>
		public void Stop()
		{
		    _isStop = true;
        }

        #endregion
        #region Private method

        public void OfflineAuthorization(string authorizationCode)
		{
        
		}
		
		public void VirtualPort(string message)
		{
		
		}
		

		/// <summary>
		/// Wraps client errors in DeviceException and ignores the client's result, unlike user
		/// command 2, which shows its status text.
		/// </summary>
		public void OpenWorkDay()
		{
			//Opens work day on the terminal
			try
			{
                _client.OpenWorkDay();
            }
			catch (Exception exc)
			{
				throw new DeviceException(exc.Message, exc);
			}
		}
		
		/// <summary>
		/// When printing is on and the receipt is non-empty, the batch receipt prints as a single
		/// cashier copy without headers.
		/// </summary>
		public void CloseWorkDay()
		{
			//Closes work day on the terminal
			try
			{
                var result = _client.CloseWorkDay();

                if (_isPrint && !string.IsNullOrEmpty(result.Receipt))
                {
                    OnPrintMessage(ParseCheck(result.Receipt), false);
                }
			}
			catch (Exception exc)
			{
				throw new DeviceException(exc.Message, exc);
			}
		}
		
		/// <summary>
		/// Cash withdrawal is refused for every amount.
		/// </summary>
		public void CreateClientWithdraw(Money summa)
		{
			throw new DeviceException("Операция выдачи наличных не поддерживается!");

        }
		
		public event StatusMessageEventHandler StatusMessage;
		public event PrintMessageEventHandler PrintMessage;
		
		/// <summary>
		/// Raises StatusMessage only when there is a subscriber; the progress texts come from
		/// ExecuteTransaction.
		/// </summary>
		protected void OnStatusMessage(string message)
		{
			MessageEventArgs args = new MessageEventArgs(message);

			if (this.StatusMessage != null)
			{
				this.StatusMessage(this, args);
			}
		}

		/// <summary>
		/// isClient sets IsForClient, so the subscriber can tell the customer copy from the cashier
		/// copy.
		/// </summary>
		protected void OnPrintMessage(string message, bool isClient)
		{
			MessageEventArgs args = new MessageEventArgs(message);
			args.IsForClient = isClient;

			if (this.PrintMessage != null)
			{
				this.PrintMessage(this, args);
			}
		}

		#endregion

		#region ExecuteTransaction

		/// <summary>
		/// Copied from the cash profile at Open; when true, the client copy prints without the
		/// client header line.
		/// </summary>
		bool _isPrintClientSplitInReceipt = false;

		/// <summary>
		/// Runs the discount check, then picks a payment, cancel or return client call by
		/// transactionType and, for refunds, by the original record in paymentParameters. The
		/// client gets currencySum, while summa only goes into the returned record. Every
		/// exception, including this method's own DeviceExceptions, is rethrown wrapped in a
		/// general failure text.
		/// </summary>
		public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
		{
			/*
				 * summa - volume of operation for this currency,
				 * paymentParameters - parameters of previous transaction necessary for determination of volume (return/cancellation) or identification transaction (clearing),
				 * transactionType - type of transaction to execute,
				 * extParameters - extended parameters (denotes additional parameters of transaction (for example acquiring/merchant) etc.)
				 * returns transaction parameters if server transaction succeeded
				 */
            try
            {

                // A receipt whose total discount is above zero refuses card use; a missing Slots
                // or current receipt counts as zero discount.
                if (_isBlockDiscount)
                {
                    var slots = CashDeskDomainService.GetUniqueInstance().Slots;
                    var discount = slots?.CurrentReceipt?.TotalDiscount.DecimalAmount ?? decimal.Zero;
                    if (discount > decimal.Zero)
                    {
                        throw new DeviceException(
                            "Чек содержит скидки. Использование типа оплаты запрещено.");
                    }


                }


                switch (transactionType)
                {
                    case TransactionType.DebitPayment:
                    case TransactionType.DebitPaymentOffline:
                    case TransactionType.DebitPaymentOfflineOffline:
                    case TransactionType.DebitPaymentPredictionPurchase:
                        {
                            // A pending Stop aborts here, before the client is called; finally
                            // clears the flag afterwards.
                            if (_isStop) throw new DeviceException("Операция прервана!");
                            OnStatusMessage("Оплата Картой.");

                            var result = _client.Payment(currencySum);

                            // Printing comes before the tech reversal check, so receipts still
                            // print when the operation then fails. The bank copy prints only under
                            // the cashier flag; the client copy always prints, with its header
                            // unless split mode is on.
                            if (_isPrint && !string.IsNullOrEmpty(result.Receipt))
                            {
                                if (_isPrintCashierReceipt)
                                {
                                    OnPrintMessage(ParsePaymentCheck(result.Receipt, new[] { "ДЛЯ БАНКА" }), false);
                                }
                                OnPrintMessage(ParsePaymentCheck(result.Receipt, _isPrintClientSplitInReceipt ? null : new[] { "ДЛЯ КЛИЕНТА" }), true);
                            }
                            // A reply flagged IsTechReversal becomes an error asking to repeat the
                            // operation, so no PaymentParameters is returned for it.
                            if (result.IsTechReversal)
                            {
                                throw new DeviceException("Повторите операцию!");
                            }


                            // _mfo is stamped into the record so that the MFO check at refund time
                            // can match it.
                            return new PaymentParameters(summa, result.Cati,
                                result.Rrn, result.Pan, _mfo, transactionType)
                            {
                                TransactionInfo = _isPrintCashierReceipt ? string.Empty : result.Receipt
                            };
                        }

                    case TransactionType.Debit:
                    case TransactionType.DebitOffline:
                    case TransactionType.DebitOfflineOffline:
                    case TransactionType.DebitPredictionPurchase:
                        {
                            // A refund needs the original record, and with _isReturnMfo on and
                            // _mfo set, its MFO must contain _mfo. E.g. _mfo "ZPOS" with MFO
                            // "ZPOS" passes, while a null MFO gives null != true and is rejected.
                            if (_isStop) throw new DeviceException("Операция прервана!");

                            //Отмена операции
                            if (paymentParameters == null ||
                                (_isReturnMfo && !string.IsNullOrEmpty(_mfo) && paymentParameters.MFO?.Contains(_mfo) != true))
                            {
                                throw new DeviceException("Оплата выполнялась на другом оборудовании!" +
                                                          Environment.NewLine + "Данная транзакция не поддерживается!");
                            }

                            // A cancel on an original payment becomes a customer reversal; a
                            // cancel on any other type falls through to the return check below,
                            // which rejects it as well.
                            if (paymentParameters.IsCancelPayment)
                            {
                                if (paymentParameters.TransactionType == TransactionType.DebitPayment ||
                                    paymentParameters.TransactionType == TransactionType.DebitPaymentOffline ||
                                    paymentParameters.TransactionType == TransactionType.DebitPaymentOfflineOffline ||
                                    paymentParameters.TransactionType == TransactionType.DebitPaymentPredictionPurchase)
                                {
                                    OnStatusMessage("Отмена по карте.");

                                    // Passes the original RCode and ACode with a trailing 0, as
                                    // the Void branch does.
                                    var cancelResult = _client.CustomerReversal(currencySum, paymentParameters.RCode, paymentParameters.ACode, 0);

                                    if (_isPrint && !string.IsNullOrEmpty(cancelResult.Receipt))
                                    {
                                        if (_isPrintCashierReceipt)
                                        {
                                            OnPrintMessage(ParsePaymentCheck(cancelResult.Receipt, new[] { "ДЛЯ БАНКА" }), false);
                                        }
                                        OnPrintMessage(ParsePaymentCheck(cancelResult.Receipt, _isPrintClientSplitInReceipt ? null : new[] { "ДЛЯ КЛИЕНТА" }), true);
                                    }
                                    if (cancelResult.IsTechReversal)
                                    {
                                        throw new DeviceException("Повторите операцию!");
                                    }

                                    return new PaymentParameters(summa, cancelResult.Cati,
                                        cancelResult.Rrn, cancelResult.Pan, _mfo, transactionType)
                                    {
                                        TransactionInfo = _isPrintCashierReceipt ? string.Empty : cancelResult.Receipt
                                    };
                                }
                            }

                            // Otherwise an original payment is refunded through Return with the
                            // same RCode and ACode.
                            if (paymentParameters.TransactionType == TransactionType.DebitPayment ||
                                paymentParameters.TransactionType == TransactionType.DebitPaymentOffline ||
                                paymentParameters.TransactionType == TransactionType.DebitPaymentOfflineOffline ||
                                paymentParameters.TransactionType == TransactionType.DebitPaymentPredictionPurchase)
                            {
                                OnStatusMessage("Возврат по карте.");

                                var returnResult = _client.Return(currencySum, paymentParameters.RCode,
                                    paymentParameters.ACode);

                                if (_isPrint && !string.IsNullOrEmpty(returnResult.Receipt))
                                {
                                    if (_isPrintCashierReceipt)
                                    {
                                        OnPrintMessage(ParsePaymentCheck(returnResult.Receipt, new[] { "ДЛЯ БАНКА" }), false);
                                    }
                                    OnPrintMessage(ParsePaymentCheck(returnResult.Receipt, _isPrintClientSplitInReceipt ? null : new[] { "ДЛЯ КЛИЕНТА" }), true);
                                }

                                if (returnResult.IsTechReversal)
                                {
                                    throw new DeviceException("Повторите операцию!");
                                }


                                return new PaymentParameters(summa, returnResult.Cati,
                                    returnResult.Rrn, returnResult.Pan, _mfo, transactionType)
                                {
                                    TransactionInfo = _isPrintCashierReceipt ? string.Empty : returnResult.Receipt
                                };
                            }

                            // Originals that are not one of the four payment types cannot be
                            // refunded.
                            throw new DeviceException("Данная транзакция не поддерживается!");
                        }
                    case TransactionType.Void:
                    case TransactionType.VoidOffline:
                    case TransactionType.VoidOfflineOffline:
                    case TransactionType.VoidPredictionPurchase:
                        {
                            // Void accepts only the four payment types as originals; unlike the
                            // refund branch it makes no MFO check, and its Stop check sits inside
                            // this condition.
                            if (paymentParameters.TransactionType == TransactionType.DebitPayment ||
                                paymentParameters.TransactionType == TransactionType.DebitPaymentOffline ||
                                paymentParameters.TransactionType == TransactionType.DebitPaymentOfflineOffline ||
                                paymentParameters.TransactionType == TransactionType.DebitPaymentPredictionPurchase)
                            {
                                if (_isStop) throw new DeviceException("Операция прервана!");

                                OnStatusMessage("Отмена по карте.");

                                // Same reversal call, receipt printing and tech reversal handling
                                // as the cancel path in the refund branch.
                                var cancelResult = _client.CustomerReversal(currencySum, paymentParameters.RCode, paymentParameters.ACode, 0);

                                if (_isPrint && !string.IsNullOrEmpty(cancelResult.Receipt))
                                {
                                    if (_isPrintCashierReceipt)
                                    {
                                        OnPrintMessage(ParsePaymentCheck(cancelResult.Receipt, new[] { "ДЛЯ БАНКА" }), false);
                                    }
                                    OnPrintMessage(ParsePaymentCheck(cancelResult.Receipt, _isPrintClientSplitInReceipt ? null : new[] { "ДЛЯ КЛИЕНТА" }), true);
                                }
                                if (cancelResult.IsTechReversal)
                                {
                                    throw new DeviceException("Повторите операцию!");
                                }
                                return new PaymentParameters(summa, cancelResult.Cati,
                                    cancelResult.Rrn, cancelResult.Pan, _mfo, transactionType) 
                                {
                                    TransactionInfo = _isPrintCashierReceipt ? string.Empty : cancelResult.Receipt
                                };
                            }

                            throw new DeviceException("Данная транзакция не поддерживается!");

                        }
                    default:
                        throw new DeviceException("Данная транзакция не поддерживается!");
                }
            }
            catch (Exception exc)
            {
                // The prefix is added on top of the DeviceExceptions raised above, so the caller
                // sees the general failure text, a newline, then the specific reason.
                throw new DeviceException("Ошибка при проведении операции!" + Environment.NewLine + exc.Message, exc);
            }
            finally
            {
                // Runs on success and on failure, so a Stop never carries over to a later
                // transaction.
                _isStop = false;

            }

		}

		#endregion


		/// <summary>
		/// Returns "0|" plus the client's text on success, or "1|" plus an error text and the
		/// exception message on failure; client errors are caught here, not thrown. Unknown command
		/// ids return an empty string.
		/// </summary>
		public object ExecuteUserCommand(int commandId, object commandData)
		{
			string result = "";

			switch (commandId)
			{
				case 1: //Встать на связь
					try
                    {
                        var resultDto = _client.TestBank();
                        // The success text joins the bank name and the status description with " -
                        // ".
                        result = "0|" + resultDto.BankName + " - " + resultDto.StatusDescription;
                    }
					catch (Exception exc)
					{
                        result = "1|Ошибка проверки связи с банком.\n" + exc.Message;
                    }

					break;
				case 2: //Открыть смену
					try
					{
						var resultDto = _client.OpenWorkDay();
						result = "0|" + resultDto.StatusDescription;
                    }
					catch (Exception exc)
					{
                        result = "1|Ошибка открытия смены.\n" + exc.Message;
                    }
					break;
				case 3: //Закрыть смену
                    try
					{

                        // Prints the batch receipt once, as a cashier copy without headers.
                        var resultDto = _client.CloseWorkDay();
						result = "0|" + resultDto.StatusDescription;

						if (_isPrint && !string.IsNullOrEmpty(resultDto.Receipt))
						{
							OnPrintMessage(ParseCheck(resultDto.Receipt), false);
						}
					}
					catch (Exception exc)
					{
						result = "1|Ошибка открытия смены.\n" + exc.Message;
					}
					break;

				case 4: //Отчет
					try
					{
						// The report receipt prints the same way as the close receipt.
						var resultDto = _client.PrintReport();
						result = "0|" + resultDto.StatusDescription;

						if (_isPrint && !string.IsNullOrEmpty(resultDto.Receipt))
						{
							OnPrintMessage(ParseCheck(resultDto.Receipt), false);
						}
					}
					catch (Exception exc)
					{
						result = "1|Ошибка открытия смены.\n" + exc.Message;
					}
					break;
                case 5:
                    {
                        try
                        {
                            // On success the result stays empty, so the caller gets an empty
                            // string rather than a "0|" status.
                            _client.SendLog();
                        }
                        catch (Exception exc)
                        {
                            result = "1|Ошибка отправки логов.\n" + exc.Message;
                        }
                        break;
                    }
            }

			return result;
		}

		/// <summary>
		/// Splits the receipt on newlines, dropping empty pieces, and adds the centered headers if
		/// any lines remain. Every non-blank line follows with carriage returns turned into spaces,
		/// and each output line ends in \x1A. E.g. "A\r\n\r\nB" with no headers gives "A
		/// \x1AB\x1A", because the lone "\r" piece is blank after Trim and is skipped.
		/// </summary>
		string ParsePaymentCheck(string text, string[] headers)
		{
			string result = string.Empty;
			var lines = new List<string>(text.Split(new[]{'\n'}, StringSplitOptions.RemoveEmptyEntries));
			// Headers are added only for a receipt with lines and a non-null, non-empty header
			// array; null gives a copy without headers.
			if (lines.Count > 0 && headers!=null && headers.Length>0)
			{
				foreach (string head in headers)
				{
					result += $"{TextCenter(head, ' ')}\x1A";
                }
            }
		
			foreach (string s in lines)
			{
				if (!string.IsNullOrEmpty(s.Trim()))
				{
				    result += s.Replace("\r"," ")+"\x1A";
                }
			
			}

			return result;
		}

        /// <summary>
        /// Same line cleanup as ParsePaymentCheck, without any header.
        /// </summary>
        string ParseCheck(string text)
        {
            string result = string.Empty;
            var lines = new List<string>(text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
          
            foreach (string s in lines)
            {
                if (!string.IsNullOrEmpty(s.Trim()))
                {
                    result += s.Replace("\r", " ") + "\x1A";
                }

            }

            return result;
        }
        /// <summary>
        /// Cuts text to _lineLenght, then pads both sides with symbolLine and gives the odd
        /// leftover character to the right. E.g. width 48 and a 9-character header: left pad
        /// (48-9)/2 = 19, right pad 48-9-19 = 20, 48 in total.
        /// </summary>
        string TextCenter(string text, char symbolLine)
        {
            if (text.Length > _lineLenght)
            {
                text = text.Substring(0,_lineLenght);
            }

            return new string(symbolLine, (_lineLenght - text.Length) / 2) +
                             text +
                             new string(symbolLine, _lineLenght - text.Length - (_lineLenght - text.Length) / 2);
        }

        /// <summary>
        /// Key numbers shared by the Parameters getter and setter; the getter casts them to ushort
        /// and the setter casts parameter.Key back, so each value must stay unique.
        /// </summary>
        protected enum SettingsParameter : int
        {
            BankName = 0x0001,
            TransactionMode = 0x0002,
            DiscountBlock = 0x0003,
            IsPrint = 0x0004,
            LineLenght = 0x0005,
            Login = 0x0006,
			Password = 0x0007,
			Mfo = 0x0008,
            IsReturnMfo = 0x0009,
		}
	}

    /// <summary>
    /// Flat holder for one operation's reply: receipt text, bank and status, amount and card
    /// fields, plus IsTechReversal.
    /// </summary>
    public class ResultOperation
    {
        public string Receipt { get; set; }
        public string BankName { get; set; }
        public string StatusCode { get; set; }
        public string StatusDescription { get; set; }

        public decimal Amount { get; set; }
        public string Pan { get; set; }
        public string AuthCode { get; set; }
        public string Cati { get; set; }
        public string Rrn { get; set; }
        public bool IsTechReversal { get; set; }
    }
}
