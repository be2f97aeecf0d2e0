/*
 * Runs bonus, deposit and marketing card operations at the cash desk by turning each requested
 * transaction into a document sent to a remote account service through AccountDocumentAdapter.
 * Open builds the remote service from the configured address, port and timeout. Init, which needs
 * the adapter that Open created, supplies the area, system, currency and device IDs and must
 * finish before ExecuteTransaction is allowed. ExecuteTransaction runs one transaction at a time
 * under a lock and checks the mode, the receipt discount and any pending cancellation before
 * RunTransaction picks a card code, an optional PIN and the document type. A transaction that
 * times out, fails or is stopped mid-call has its ID written to a per-device XML file, which is
 * replayed as a cancel document at the next Init or transaction until the server accepts it.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Linq;

using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using Service = QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.Devices.BankTerminals
{
    public class MpСpTerminal : IBankTerminal, IDevice
    {
        #region Настройки

        /// <summary>
        /// The Parameters getter emits these numeric keys and the setter matches on them, so both
        /// sides must keep using the same values.
        /// </summary>
        private enum SettingsParameter
        {
            BankName = 1,
            BankMfo = 2,
            ServerLocation = 4,
            ServerPort = 5,
            PinCodeEnter = 6,
            RequestTimeout = 7,
            PaymentSchemaId = 8,
            TransactionMode = 10,
            DiscountBlock = 11,
            PincodeType = 12
        }

        private string _bankName = CultureStrings.DefaultBankNameCp;
        private string _bankMfo = string.Empty;
        /// <summary>
        /// Selects which transaction types CanExecuteTransaction accepts; it defaults to Bonus.
        /// </summary>
        protected BankTerminalTransactionMode TransactionMode = BankTerminalTransactionMode.Bonus;
        /// <summary>
        /// When set, ExecuteTransaction refuses to run while the current receipt carries a
        /// discount.
        /// </summary>
        protected bool IsBlockDiscount;
        private string _serverLocation = TerminalConst.ServerLocation;
        private int _serverPort = TerminalConst.ServerPort;
        private bool _pinCodeEnter;
        private int _requestTimeout = TerminalConst.RequestTimeout;
        private int _paymentSchemaId = TerminalConst.PaymentSchemaID;
        private bool _isOpen;

        /// <summary>
        /// Choices offered for yes/no settings; the setter treats only CultureStrings.Yes, compared
        /// ignoring case, as true and anything else as false.
        /// </summary>
        private readonly string[] _stringEnumValues = new[] { CultureStrings.Yes, CultureStrings.No };

        enum PincodeType
        {
            Default,
            CreditPack,
        }

        /// <summary>
        /// Display names for PincodeType; the setter stores the position found in this list as the
        /// enum value, so entries must stay in the same order as the enum members.
        /// </summary>
        readonly System.Collections.Generic.List<string> _pincodeTypeValues = new System.Collections.Generic.List<string>
        {
            "Без шифрования",
            "CreditPack"
        };

        private PincodeType _pincodeType = PincodeType.Default;

        #endregion

        /// <summary>
        /// Path of the per-device pending-cancel file, set by Init; while it is empty, File.Exists
        /// returns false, so no cancellation is replayed.
        /// </summary>
        private string _tempXmlDataFileName = string.Empty;
        /// <summary>
        /// Set by Stop and cleared at the start of RunTransaction, which checks it before and after
        /// the server call.
        /// </summary>
        private bool _isStopped;
        /// <summary>
        /// Set only at the end of Init; ExecuteTransaction refuses to run until then.
        /// </summary>
        private bool _isInitiazed;

        private int _deviceId;
        /// <summary>
        /// Created by Open and used by Init and by every transaction, so Open must be called first.
        /// </summary>
        private AccountDocumentAdapter _documentAdapter;

        /// <summary>
        /// Событие при получении сообщения для печати чеков
        /// </summary>
        public event PrintMessageEventHandler PrintMessage;

        /// <summary>
        /// Событие при получении сообщения в строку состояния
        /// </summary>
        public event StatusMessageEventHandler StatusMessage;

        /// <summary>
        /// Наименование банка
        /// </summary>
        public string BankName
        {
            get { return _bankName; }
        }

        /// <summary>
        /// Режим отложенного перечисления
        /// </summary>
        public bool IsOfflineMode
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Each listed transaction type is allowed in exactly one TransactionMode, e.g.
        /// BonusPaymentRefund only in Bonus mode and SVCancel only in Deposit mode; any type not
        /// listed is refused.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.ActivateDeposit:
                case TransactionType.CancelBatchClose:
                case TransactionType.CancelTransaction: //5
                    return this.TransactionMode == BankTerminalTransactionMode.CreditCard;

                case TransactionType.BonusPayment: //9
                case TransactionType.BonusPaymentRefund:
                case TransactionType.UnholdMoney:
                    return this.TransactionMode == BankTerminalTransactionMode.Bonus;

                case TransactionType.MarketingCount: //12
                case TransactionType.MarketingCancel:
                case TransactionType.MarketingCancelByCard:
                    return this.TransactionMode == BankTerminalTransactionMode.Marketing;

                case TransactionType.DepositPaymentAccount: //15
                case TransactionType.DepositPaymentRefund: //16
                case TransactionType.DepositPaymentCancelByCard:
                case TransactionType.SVPayment: // оплата турникета TS-сервера со счета карты
                case TransactionType.SVRefund:
                case TransactionType.SVCancel:
                    return this.TransactionMode == BankTerminalTransactionMode.Deposit;
            }

            return false;
        }

        /// <summary>
        /// Only the first EnterPincode parameter is checked. A null value ends the check, and the
        /// decoded value must be empty or exactly TerminalConst.PINCodeLength characters, otherwise
        /// a DeviceException with PINCodeIncorrect is thrown.
        /// </summary>
        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        {
            foreach (var extParameter in extParameters)
            {
                if (extParameter.Id == (int)ExtParameters.EnterPincode)
                {
                    var pin = extParameter.Value;

                    if (pin == null)
                        break;

                    // With CreditPack encoding the value passes through GetHashTetra, which
                    // returns an empty string for anything but four digits, so the length test
                    // applies to the transformed PIN.
                    var pinToCheck = DecodePincode(pin);
                    if (pinToCheck.Length == 0 || pinToCheck.Length == TerminalConst.PINCodeLength)
                        break;

                    throw new DeviceException(CultureStrings.PINCodeIncorrect);
                }
            }
        }

        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, 
            decimal currencySum, int currencyCode, byte decimalPlace)
        {
            // The lock lets only one transaction run at a time; Stop does not take it, so it can
            // flag a transaction that is already running.
            lock (_transactionLocker)
            {
                if (!_isInitiazed)
                    throw new DeviceException(CultureStrings.DriverNotInitialized);

                if (!this.CanExecuteTransaction(transactionType))
                    throw new DeviceException(string.Format(CultureStrings.TransactionNotSupported, transactionType));

                // A missing slot set or receipt counts as zero discount, so the block only
                // triggers on a positive TotalDiscount.
                if (this.IsBlockDiscount && (CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt?.TotalDiscount ?? new Money(0)) > new Money(0))
                    throw new DeviceException(CultureStrings.BlockDiscountError);

                // A leftover cancel file means an earlier transaction was never confirmed
                // cancelled. It is replayed first, and any failure message aborts the new
                // transaction while the file stays for the next try.
                if (File.Exists(this._tempXmlDataFileName))
                {
                    var resultMessage = SendCancelDocument();
                    if (!string.IsNullOrEmpty(resultMessage))
                        throw new DeviceException(resultMessage);
                }

                return RunTransaction(summa, paymentParameters, transactionType, extParameters);
            }
        }

        /// <summary>
        /// Asks for a PIN only when PIN entry is enabled and the current receipt has a discount
        /// client; otherwise it returns an empty array.
        /// </summary>
        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            if (CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt?.ReceiptDiscount?.Client != null && this._pinCodeEnter)
            {
                var parameter = new TransactionInfoParameter((int)ExtParameters.EnterPincode, CultureStrings.PINCodeEnter, true, true);
                return new[] { parameter };
            }

            return new TransactionInfoParameter[0];
        }

        /// <summary>
        /// Open must have run first, since these IDs go into the adapter it created.
        /// </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            this._documentAdapter.SareaID = sareaId;
            this._documentAdapter.SystemID = systemId;
            this._documentAdapter.CurrencyID = currencyId;
            this._deviceId = deviceId;
            // For device 3 this gives the base directory, then TerminalConst.TempXmlFile, then
            // "_3.xml", so each device keeps its own pending-cancel file.
            this._tempXmlDataFileName = $"{AppDomain.CurrentDomain.BaseDirectory}{TerminalConst.TempXmlFile}_{this._deviceId}.xml";

            // A pending cancellation from a previous run is replayed here and its result message
            // is ignored; if the send failed, the file stays for ExecuteTransaction to retry.
            if (File.Exists(this._tempXmlDataFileName))
                this.SendCancelDocument();

            this._isInitiazed = true;
        }

        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }

        public void OfflineAuthorization(string authorizationCode)
        {
        }

        public void VirtualPort(string message)
        {
        }

        /// <summary>
        /// Only raises the flag; RunTransaction reacts at its next checkpoint and, if the server
        /// call already went through, cancels that call.
        /// </summary>
        public void Stop()
        {
            this._isStopped = true;
        }

        /// <summary>
        /// Returns each account's name with its balance converted into the adapter's currency as
        /// sum × account rate ÷ current rate, e.g. 100 at rate 2 with a current rate of 4 gives 50.
        /// A null account list gives null, and any failure is logged and rethrown as
        /// DeviceException.
        /// </summary>
        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            try
            {
                var infos = new System.Collections.Generic.List<AccountInfo>();
                var curr = this._documentAdapter.LoadCurrency();
                Account[] accounts = this._documentAdapter.LoadAccounts(cardCode, this._paymentSchemaId);

                if (accounts == null)
                    return null;

                foreach (var account in accounts)
                    infos.Add(new AccountInfo(account.AccountTypeName, new Money(account.AccountSum.DecimalAmount * account.Currency.CurrencyRate / curr.CurrencyRate)));

                return infos.ToArray();
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);

                throw new DeviceException(exc.Message, exc);
            }
        }

        public void CloseWorkDay()
        {
        }

        public void OpenWorkDay()
        {
        }

        public Port DefaultPort
        {
            get
            {
                return new Port(PortType.None);
            }
        }

        public string DeviceFriendlyName
        {
            get
            {
                return CultureStrings.DeviceFriendlyNameCp;
            }
        }

        public string DeviceName
        {
            get
            {
                return "65D65AA2-00BA-4a26-BAE9-AF684DDDED6D";
            }
        }

        /// <summary>
        /// Describes every setting with its current value and its allowed range or choices, e.g.
        /// port 1 to 65536 and timeout 10 to 60.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                return new[] {
                    new Parameter((int)SettingsParameter.BankName, this._bankName, 0, 50, CultureStrings.BankName),
                    new Parameter((int)SettingsParameter.BankMfo, this._bankMfo, 0, 50, CultureStrings.BankMFO),
                    new Parameter((int)SettingsParameter.TransactionMode, TransactionMode.BankTerminalTransactionModeToString(), BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions(), CultureStrings.TransactionModeDescription),
                    new Parameter((int)SettingsParameter.DiscountBlock, this.IsBlockDiscount ? CultureStrings.Yes : CultureStrings.No, this._stringEnumValues, CultureStrings.BlockDiscount),                    
                    new Parameter((int)SettingsParameter.ServerLocation, this._serverLocation, 0, 50, CultureStrings.ServerLocation),
                    new Parameter((int)SettingsParameter.ServerPort, this._serverPort, 1, 65536, CultureStrings.ServerPort),
                    new Parameter((int)SettingsParameter.PinCodeEnter, this._pinCodeEnter ? CultureStrings.Yes : CultureStrings.No, this._stringEnumValues, CultureStrings.PINCodeEnter),
                    new Parameter((int)SettingsParameter.RequestTimeout, this._requestTimeout, 10, 60, CultureStrings.RequestTimeout),
                    new Parameter((int)SettingsParameter.PaymentSchemaId, this._paymentSchemaId, 1, 65536, CultureStrings.PaymentSchemaID),
                    new Parameter((int)SettingsParameter.PincodeType, _pincodeTypeValues[(int)this._pincodeType], _pincodeTypeValues.ToArray(), "Тип шифрования PIN-кода"),
                }.ToArray();
            }
            set
            {
                // Keys not listed are ignored, so a partial array changes only the settings it
                // contains and leaves the rest as they were.
                foreach (var parameter in value)
                {
                    switch (parameter.Key)
                    {
                        case (int)SettingsParameter.BankName:
                            this._bankName = parameter.StringValue;
                            break;
                        case (int)SettingsParameter.BankMfo:
                            this._bankMfo = parameter.StringValue;
                            break;
                        case (int)SettingsParameter.TransactionMode:
                            TransactionMode = parameter.StringValue.StringToBankTerminalTransactionMode();
                            break;
                        case (int)SettingsParameter.DiscountBlock:
                            this.IsBlockDiscount = string.Compare(parameter.StringValue, CultureStrings.Yes, StringComparison.OrdinalIgnoreCase) == 0;
                            break;
                        case (int)SettingsParameter.ServerLocation:
                            this._serverLocation = parameter.StringValue;
                            break;
                        case (int)SettingsParameter.ServerPort:
                            this._serverPort = parameter.IntValue;
                            break;
                        case (int)SettingsParameter.PinCodeEnter:
                            this._pinCodeEnter = string.Compare(parameter.StringValue, CultureStrings.Yes, StringComparison.OrdinalIgnoreCase) == 0;
                            break;
                        case (int)SettingsParameter.RequestTimeout:
                            this._requestTimeout = parameter.IntValue;
                            break;
                        case (int)SettingsParameter.PaymentSchemaId:
                            this._paymentSchemaId = parameter.IntValue;
                            break;
                        case (int)SettingsParameter.PincodeType:
                            // A name missing from _pincodeTypeValues yields index -1, which
                            // matches neither enum member, so DecodePincode then passes PINs
                            // through unchanged.
                            this._pincodeType = (PincodeType) _pincodeTypeValues.IndexOf(parameter.StringValue);
                            break;
                    }
                }
            }
        }

        public PortType[] PortTypes
        {
            get
            {
                return new[] { PortType.None };
            }
        }

        /// <summary>
        /// Builds the remote account service from the location and port joined by a colon, e.g.
        /// port 5000 gives location plus ":5000". The adapter starts with zero IDs, which Init
        /// replaces. Failures are logged and rethrown as DeviceException, leaving IsOpened as it
        /// was.
        /// </summary>
        public void Open(Port port)
        {
            Service.IAccountService accountService;

            try
            {
                accountService = AccountFactory.CreateRemoteService(string.Format("{0}:{1}", this._serverLocation, this._serverPort), this._requestTimeout);

                _documentAdapter = new AccountDocumentAdapter(accountService);
                _isOpen = true;
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);

                throw new DeviceException(exc.Message, exc);
            }
        }

        /// <summary>
        /// Only clears the flag; the adapter and the remote service are kept.
        /// </summary>
        public void Close()
        {
            this._isOpen = false;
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
            foreach (var curPortType in PortTypes)
                if (curPortType == portType)
                    return true;

            return false;
        }

        public bool IsOpened
        {
            get { return this._isOpen; }
        }

        public object ExecuteUserCommand(int commandId, object commandData)
        {
            return null;
        }

        BankTerminalTransactionMode IBankTerminal.TransactionMode
        {
            get
            {
                return TransactionMode;
            }
        }

        protected void OnStatusMessage(string message)
        {
            this.StatusMessage?.Invoke(this, new MessageEventArgs(message));
        }

        protected void OnPrintMessage(string message)
        {
            this.PrintMessage?.Invoke(this, new MessageEventArgs(message));
        }

        /// <summary>
        /// A missing file is not an error, but a failed delete is logged and rethrown.
        /// </summary>
        private void DeleteTempFile()
        {
            try
            {
                if (File.Exists(_tempXmlDataFileName))
                    File.Delete(_tempXmlDataFileName);
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                throw;
            }
        }

        /// <summary>
        /// Writes an XML file holding one CancelTransactionID element with the GUID. The old file
        /// is deleted first, so only the latest pending cancellation is kept.
        /// </summary>
        private void SaveCancelDocument(Guid transactionId)
        {
            XmlTextWriter tempWriter = null;
            DeleteTempFile();

            try
            {
                tempWriter = new XmlTextWriter(_tempXmlDataFileName, Encoding.UTF8) { Formatting = Formatting.Indented };
                tempWriter.WriteStartDocument();
                // The timestamp comment is informational only; SendCancelDocument reads just the
                // ID element.
                tempWriter.WriteComment("Created @ " + DateTime.Now.ToString("G"));
                tempWriter.WriteStartElement(TerminalConst.Root);

                tempWriter.WriteElementString(TerminalConst.CancelTransactionID, transactionId.ToString());

                tempWriter.WriteEndElement();
                tempWriter.WriteEndDocument();
                tempWriter.Flush();
            }
            finally
            {
                // Closing in finally releases the file even when writing fails, so it can later be
                // deleted or replaced.
                if (tempWriter != null)
                    tempWriter.Close();
            }
        }

        /// <summary>
        /// Returns an empty string when there is nothing to cancel or the cancel succeeded.
        /// Otherwise it returns an error message and keeps the file so the cancellation can be
        /// retried.
        /// </summary>
        private string SendCancelDocument()
        {
            if (!File.Exists(_tempXmlDataFileName))
                return string.Empty;

            XmlTextReader reader = null;
            string transactionId = string.Empty;

            try
            {
                reader = new XmlTextReader(_tempXmlDataFileName);

                while (reader.Read())
                {
                    // The element name is matched ignoring case, and the first match wins.
                    if (reader.NodeType == XmlNodeType.Element
                        && string.Compare(reader.Name, TerminalConst.CancelTransactionID, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        transactionId = reader.ReadElementString(TerminalConst.CancelTransactionID);
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                // An unreadable file yields its error message, and the file is kept.
                return exc.Message;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            // The file existed but held no ID; the message is returned and the file stays.
            if (transactionId == string.Empty)
                return CultureStrings.CancelTransIdNotSpecified;

            try
            {
                // The cancel document gets a fresh transaction ID of its own and points at the
                // stored one. A stored value that is not a GUID makes the Guid constructor throw,
                // and the general catch turns that into a returned message.
                var transactionInfo = new AccountDocumentAdapter.TransactionInfo
                                        {
                                            TransactionID = Guid.NewGuid(),
                                            TransactionIDToCancel = new Guid(transactionId)
                                        };

                _documentAdapter.CancelTransaction(transactionInfo);
                // The file is removed only after the server has accepted the cancel.
                DeleteTempFile();
            }
            catch (TimeoutException timeoutExc)
            {
                Log.Write(timeoutExc, this);
                // A timeout keeps the file, so the cancel is retried later.
                return CultureStrings.ServerNotResponsed + " - " + timeoutExc.Message;
            }
            catch (ProcessingException procExc)
            {
                Log.Write(procExc, this);
                // These two error codes end the cancellation as done: the file is deleted and
                // success is returned.
                if (procExc.ErrorCode == 147007 || procExc.ErrorCode == 147010)
                {
                    DeleteTempFile();
                    return string.Empty;
                }
                return procExc.Message;
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
                // The same two codes are honoured when the processing error arrives wrapped as the
                // inner exception.
                if (exc.InnerException != null && exc.InnerException is ProcessingException)
                    if (((ProcessingException)exc.InnerException).ErrorCode == 147007 || ((ProcessingException)exc.InnerException).ErrorCode == 147010)
                    {
                        DeleteTempFile();
                        return string.Empty;
                    }

                return exc.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Выполнить платежную транзакцию
        /// </summary>
        /// <param name="sum">Сумма транзакции</param>
        /// <param name="paymentParameters">Параметры операции</param>
        /// <param name="transactionType">Тип транзакции</param>
        private PaymentParameters RunTransaction(Money sum, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters)
        {
            // Clears any Stop from an earlier transaction, so only a Stop during this run counts.
            this._isStopped = false;

            bool cancelOperation = false;

            try
            {
                // The card code comes first from the receipt's discount client.
                var dcardCode = string.Empty;
                if (CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt?.ReceiptDiscount?.Client != null)
                    dcardCode = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt.ReceiptDiscount.Client.CardCode;

                // For refund and cancel types, the card number from the original payment's
                // parameters replaces it whenever those parameters are given.
                switch (transactionType)
                {
                    case TransactionType.CancelTransaction:
                    case TransactionType.BonusPaymentRefund:
                    case TransactionType.CancelBatchClose:
                    case TransactionType.MarketingCancel:
                    case TransactionType.MarketingCancelByCard:
                    case TransactionType.DepositPaymentRefund:
                    case TransactionType.UnholdMoney:
                    case TransactionType.DepositPaymentCancelByCard:
                    case TransactionType.SVRefund:
                    case TransactionType.SVCancel:
                        if (paymentParameters != null)
                            dcardCode = paymentParameters.CardNumber;
                        break;
                }

                // TS-сервер передает номер карты доп. параметром
                if (string.IsNullOrEmpty(dcardCode))
                    foreach (var extParameter in extParameters)
                        if (extParameter.Id == (int)ExtParameters.CardNumber)
                            dcardCode = extParameter.Value;

                // The CardNumber loop above has no break, so the last matching parameter wins; if
                // the code is still empty the transaction fails with CultureStrings.Pay.
                if (string.IsNullOrEmpty(dcardCode))
                    throw new DeviceException(CultureStrings.Pay);

                // First stop checkpoint, before anything reaches the server.
                if (_isStopped)
                    throw new DeviceException(CultureStrings.OperationTerminated);

                // Stays empty when no EnterPincode parameter is given; only payment documents use
                // it.
                string pincode = string.Empty;

                //Для клиентских транзакций получаем PIN-код
                foreach (var extParameter in extParameters)
                    if (extParameter.Id == (int)ExtParameters.EnterPincode)
                    {
                        pincode = DecodePincode(extParameter.Value);
                        break;
                    }

                // This ID goes into the new document, into the cancel file if the call fails, and
                // back to the caller as TransactionInfo, which later refunds and cancels read to
                // find the original.
                var transactionId = Guid.NewGuid();
                var transactionInfo = new AccountDocumentAdapter.TransactionInfo {TransactionID = transactionId};

                RunPatmentTransaction runPatmentTransaction;

                switch (transactionType)
                {
                    // Refund types read the original transaction from
                    // paymentParameters.TransactionInfo. Without parameters, the empty string
                    // makes the Guid constructor throw, and the outer catch reports it as a
                    // DeviceException.
                    case TransactionType.MarketingCancel:
                    case TransactionType.BonusPaymentRefund://Возврат бонусной оплаты
                    case TransactionType.DepositPaymentRefund://Возврат средств депозита
                    case TransactionType.SVRefund:
                    case TransactionType.CancelBatchClose:
                        transactionInfo.Sum = sum;
                        transactionInfo.DCardCode = dcardCode;
                        transactionInfo.TransactionIDToRefund = new Guid(paymentParameters == null ? "" : paymentParameters.TransactionInfo);
                        runPatmentTransaction = _documentAdapter.RefundSum;
                        break;

                    // Payment types carry the card, the decoded PIN and the configured payment
                    // schema.
                    case TransactionType.MarketingCount:
                    case TransactionType.BonusPayment:
                    case TransactionType.ActivateDeposit:
                    case TransactionType.DepositPaymentAccount:
                    case TransactionType.SVPayment:
                        transactionInfo.Sum = sum;
                        transactionInfo.DCardCode = dcardCode;
                        transactionInfo.PINCode = pincode;
                        transactionInfo.PaymentSchemaID = this._paymentSchemaId;

                        runPatmentTransaction = _documentAdapter.PaymentSum;
                        break;

                    // Cancel types set cancelOperation, so a Stop after the call does not try to
                    // cancel the cancel itself.
                    case TransactionType.CancelTransaction:
                    case TransactionType.MarketingCancelByCard:
                    case TransactionType.UnholdMoney:
                    case TransactionType.DepositPaymentCancelByCard:
                    case TransactionType.SVCancel:
                        cancelOperation = true;
                        transactionInfo.TransactionIDToCancel = new Guid(paymentParameters == null ? "" : paymentParameters.TransactionInfo);
                        runPatmentTransaction = _documentAdapter.CancelTransaction;
                        break;

                    default:
                        throw new DeviceException(String.Format(CultureStrings.TransactionNotSupported, transactionType));
                }

                // Second stop checkpoint, still before the server call.
                if (_isStopped)
                    throw new DeviceException(CultureStrings.OperationTerminated);

                var cancelResultMessage = string.Empty;

                try
                {
                    OnStatusMessage(CultureStrings.ResponseWaiting);
                    runPatmentTransaction(transactionInfo);
                    // A Stop that arrived while the server processed a non-cancel document undoes
                    // it at once: the ID is saved and the cancel is sent. Even a successful cancel
                    // still ends in OperationTerminated, so the caller never treats the payment as
                    // done.
                    if (_isStopped && !cancelOperation)
                    {
                        OnStatusMessage(CultureStrings.OperationCanceling);
                        SaveCancelDocument(transactionId);
                        cancelResultMessage = SendCancelDocument();
                        if (string.IsNullOrEmpty(cancelResultMessage))
                            cancelResultMessage = CultureStrings.OperationTerminated;
                    }
                }
                catch (TimeoutException)
                {
                    // After a timeout the outcome is unknown, so the ID is queued for cancellation
                    // before reporting that the server did not respond.
                    SaveCancelDocument(transactionId);
                    throw new DeviceException(CultureStrings.ServerNotResponsed);
                }
                catch (Exception)
                {
                    // При возникновении ошибки, помещаем
                    // транзакцию на отмену
                    SaveCancelDocument(transactionId);
                    throw;
                }

                // Holds either the cancel failure message or OperationTerminated.
                if (!string.IsNullOrEmpty(cancelResultMessage))
                    throw new DeviceException(cancelResultMessage);

                // The returned parameters report the sum, the card code used and the bank MFO,
                // with the new transaction ID as text.
                var resultParams = new PaymentParameters(sum, string.Empty, string.Empty, dcardCode, this._bankMfo,
                    transactionType)
                {
                    TransactionInfo = transactionId.ToString()
                };
        
                return resultParams;
            }
            catch (Exception exc)
            {
                // Every failure, including the DeviceExceptions above, is logged and rewrapped
                // with the same message.
                Log.Write(exc, this);
                throw new DeviceException(exc.Message, exc);
            }
        }

        #region Реализация дополнительных методов интерфейс IBankTerminal

        /// <summary>
        /// Common signature of the adapter's PaymentSum, RefundSum and CancelTransaction, letting
        /// RunTransaction choose the call before making it.
        /// </summary>
        private delegate void RunPatmentTransaction(AccountDocumentAdapter.TransactionInfo transactionInfo);

        /// <summary>
        /// Only the CreditPack type transforms the PIN, using GetHashTetra with shift 7; any other
        /// type passes the entered text through as is.
        /// </summary>
        private string DecodePincode(string pincode)
        {
            if (_pincodeType == PincodeType.CreditPack)
                return GetHashTetra(pincode, 7);
            return pincode;
        }

        /// <summary>
        /// Subtracts the four-digit number from 10000, adds shift to each digit modulo 10, swaps
        /// the first and last digits, and swaps the middle two if the new first digit is odd. E.g.
        /// "1234" with shift 7: 10000 − 1234 = 8766, giving digits 5,4,3,3, then 3,4,3,5, and since
        /// 3 is odd the result is "3345".
        /// </summary>
        public static string GetHashTetra(string value, int shift)
        {
            try
            {
                // Null, empty or wrong-length input yields an empty string. A non-digit character
                // makes int.Parse throw, which the catch also turns into an empty string.
                if (string.IsNullOrEmpty(value) || value.Length != 4)
                    return string.Empty;

                var digits = new int[4];

                digits[0] = int.Parse(value[0].ToString());
                digits[1] = int.Parse(value[1].ToString());
                digits[2] = int.Parse(value[2].ToString());
                digits[3] = int.Parse(value[3].ToString());

                var resultPinCode = string.Format("{0:0000}", 10000 - (digits[0] * 1000 + digits[1] * 100 + digits[2] * 10 + digits[3]));

                digits[0] = int.Parse(resultPinCode[0].ToString());
                digits[1] = int.Parse(resultPinCode[1].ToString());
                digits[2] = int.Parse(resultPinCode[2].ToString());
                digits[3] = int.Parse(resultPinCode[3].ToString());

                // Subtracting 10 when the sum reaches 10 keeps each digit within 0 to 9 for shifts
                // between 0 and 10.
                for (var i = 0; i < 4; i++)
                    if (digits[i] + shift >= 10)
                        digits[i] += shift - 10;
                    else
                        digits[i] += shift;

                var temp = digits[0];
                digits[0] = digits[3];
                digits[3] = temp;

                if (digits[0] % 2 == 1)
                {
                    temp = digits[1];
                    digits[1] = digits[2];
                    digits[2] = temp;
                }

                return string.Format("{0:0000}", digits[0] * 1000 + digits[1] * 100 + digits[2] * 10 + digits[3]);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Shared by all ExecuteTransaction calls on this instance, so they run one after another.
        /// </summary>
        private readonly object _transactionLocker = new object();
    }
}
