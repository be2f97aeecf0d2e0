/*
 * Connects the host's bank-terminal interfaces to a card-processing link behind IBank. Open builds
 * that link from the port's address and number, the ECR number and the timeout, and Close disposes
 * it. ExecuteTransaction sends each transaction type to a payment, return or cancel call. It
 * converts the sum to an integer amount, raises PrintMessage for any receipt text in the reply,
 * throws on a failed result and then may advance the bank's counter. Session close and the report
 * commands save the report text in the working folder, where command 5 can reprint it. Stop only
 * sets a flag, and ExecuteTransaction checks it before the bank call and clears it when it
 * finishes.
 */
using System;
using System.Collections.Generic;
using AlnoTec.BaseTypes;
using AlnoTec.Configuration;
using AlnoTec.ProcessingResponse;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;

namespace AlnoTec
{
    public class MarkoPlusBankTerminal : IBankTerminal, IDevice, IDeviceMessage
    {
        /// <summary>
        /// The timeout in milliseconds. Open is the only place it reaches the bank configuration,
        /// so a value set afterwards takes effect at the next Open.
        /// </summary>
        private int _timerInterval = 180000;

        /// <summary>
        /// Set by Stop, checked before each bank call in ExecuteTransaction, and cleared in that
        /// method's finally block.
        /// </summary>
        private bool _isStop;
        private bool _isOpen;

        private IBank _bank;
        /// <summary>
        /// Ends with a directory separator, so file names such as BankReport.cur can be appended
        /// directly.
        /// </summary>
        private readonly string _bankWorkingFolder;

        /// <summary>
        /// These two strings are both the choices offered for the DiscountBlock parameter and the
        /// values compared against when settings are applied.
        /// </summary>
        protected string Yes = "Да";
        protected string No = "Нет";

        private BankTerminalTransactionMode _transactionMode;
        private string _bankName = "Банк";
        /// <summary>
        /// Not sent to the bank. It is only copied into every PaymentParameters that
        /// ExecuteTransaction returns.
        /// </summary>
        private string _mfo = "";

        private bool _isBlockDiscount;

        /// <summary>
        /// Init sets this from systemId. If Init runs before Open, the value goes into the
        /// configuration; if it runs later, Init pushes it to _bank directly.
        /// </summary>
        private int EcrNumber { get; set; }

        public MarkoPlusBankTerminal()
        {
            _bankWorkingFolder = AppDomain.CurrentDomain.BaseDirectory + "MarkoPlus" + System.IO.Path.DirectorySeparatorChar;
        }

        #region Device members

        /// <summary>
        /// The port supplies the IP address and port number. EcrNumber and _timerInterval are read
        /// as they stand at this moment.
        /// </summary>
        public void Open(Port port)
        {
            if (!System.IO.Directory.Exists(_bankWorkingFolder))
            {
                System.IO.Directory.CreateDirectory(_bankWorkingFolder);
            }

            TrposConfigurationInfo trposConfiguration = new TrposConfigurationInfo
            {
                EcrNumber = EcrNumber,
                IpAddress = port.IPAddress,
                Port = port.Number,
                TimerInterval = _timerInterval
            };

            _bank = new BankProcessingCenter(trposConfiguration);
            _isOpen = true;
        }

        public void Close()
        {
            // Does nothing to the bank if Open was never called or Close already ran.
            _bank?.Dispose();
            _bank = null;
            _isOpen = false;
        }

        public QuaneRen.Globals.Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }

        /// <summary>
        /// Returns the current values, not fixed defaults, so it reflects whatever the Parameters
        /// setter last applied.
        /// </summary>
        public QuaneRen.Globals.Parameter[] GetDefaultParameters(PortType portType)
        {
            return GetParameters(portType);
        }

        /// <summary>
        /// Only TCP/IP is listed, so this is true for PortType.TCPIPPort alone.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (PortType supportedPortType in PortTypes)
            {
                if (supportedPortType == portType)
                {
                    return true;
                }
            }
            return false;
        }

        public string DeviceName
        {
            get { return "MarkoPlus"; }
        }

        public string DeviceFriendlyName
        {
            get { return "MarkoPlus"; }
        }

        public Port DefaultPort
        {
            get { return new Port(PortType.TCPIPPort, 16500, "127.0.0.1"); }
        }

        public PortType[] PortTypes
        {
            get { return new[] { PortType.TCPIPPort }; }
        }

        /// <summary>
        /// These numbers are the keys written into each Parameter and matched again in the setter,
        /// so changing them changes which incoming key sets which field.
        /// </summary>
        private enum SettingsParameter
        {
            BankName = 1,
            TimerInterval = 2,
            Mfo = 3,
            TransactionMode = 4,
            DiscountBlock = 5
        }

        public QuaneRen.Globals.Parameter[] Parameters
        {
            get
            {
                List<QuaneRen.Globals.Parameter> currentParameters = new List<QuaneRen.Globals.Parameter>();

                currentParameters.Add(new QuaneRen.Globals.Parameter((int)(SettingsParameter.BankName), _bankName, 0, 50, "Название банка"));

                currentParameters.Add(new QuaneRen.Globals.Parameter((int)(SettingsParameter.Mfo), _mfo, 0, 50, "МФО"));

                // The mode is exposed as its display string, with the allowed strings taken from
                // GetBankTerminalTransactionModeDescriptions.
                currentParameters.Add(new QuaneRen.Globals.Parameter((int)(SettingsParameter.TransactionMode), BankTerminalHelper.BankTerminalTransactionModeToString(_transactionMode), GetBankTerminalTransactionModeDescriptions(), "Режим работы"));

                // Allowed range is 100 to Int32.MaxValue milliseconds.
                currentParameters.Add(new QuaneRen.Globals.Parameter((int)(SettingsParameter.TimerInterval), _timerInterval, 100, Int32.MaxValue, "Задержка ожидания, милисекунд", false));

                currentParameters.Add(new QuaneRen.Globals.Parameter((int)(SettingsParameter.DiscountBlock), _isBlockDiscount ? Yes : No, new string[] { Yes, No }, "Запрет скидки"));

                return currentParameters.ToArray();
            }
            // Keys that match no SettingsParameter value fall through the switch and are ignored.
            // Settings absent from the array keep their values, and when a key appears twice the
            // later entry wins.
            set
            {
                foreach (QuaneRen.Globals.Parameter parameter in value)
                {
                    switch ((SettingsParameter)parameter.Key)
                    {
                        case SettingsParameter.BankName:
                            _bankName = parameter.StringValue;
                            break;
                        case SettingsParameter.TimerInterval:
                            _timerInterval = parameter.IntValue;
                            break;
                        case SettingsParameter.Mfo:
                            _mfo = parameter.StringValue;
                            break;
                        case SettingsParameter.TransactionMode:
                            _transactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
                            break;
                        case SettingsParameter.DiscountBlock:
                            // Any string other than Yes turns the block off.
                            _isBlockDiscount = parameter.StringValue == Yes;
                            break;
                    }
                }
            }
        }

        public bool IsOpened
        {
            get { return _isOpen; }
        }

        #endregion

        #region Bank terminal members

        public event StatusMessageEventHandler StatusMessage;
        public event PrintMessageEventHandler PrintMessage;

        protected void OnStatusMessage(string message)
        {
            MessageEventArgs e = new MessageEventArgs(message);

            StatusMessage?.Invoke(this, e);
        }

        /// <summary>
        /// Both the status message and the print event are raised only when someone subscribes to
        /// PrintMessage. Without a subscriber, the receipt text is dropped.
        /// </summary>
        protected void OnPrintMessage(string message)
        {
            MessageEventArgs e = new MessageEventArgs(message);

            if (PrintMessage != null)
            {
                OnStatusMessage("Печать картчеков!");
                PrintMessage(this, e);
            }
        }

        /// <summary>
        /// Each group of three transaction types is allowed in exactly one mode. For example,
        /// PaymentReturnFast enables PaymentQuick, ReturnQuick and PaymentCancelQuick and nothing
        /// else, and any type not listed returns false.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.Payment:
                case TransactionType.Return:
                case TransactionType.PaymentCancel:
                    {
                        return _transactionMode == BankTerminalTransactionMode.AllTransactionTypes;
                    }
                case TransactionType.PaymentStrongCustomerAuthentication:
                case TransactionType.ReturnStrongCustomerAuthentication:
                case TransactionType.PaymentCancelStrongCustomerAuthentication:
                    {
                        return _transactionMode == BankTerminalTransactionMode.PaymentAuthenticationCancel;
                    }
                case TransactionType.PaymentQuick:
                case TransactionType.ReturnQuick:
                case TransactionType.PaymentCancelQuick:
                    {
                        return _transactionMode == BankTerminalTransactionMode.PaymentReturnFast;
                    }
                case TransactionType.PaymentQuickStrongCustomerAuthentication:
                case TransactionType.ReturnQuickStrongCustomerAuthentication:
                case TransactionType.PaymentCancelQuickStrongCustomerAuthentication:
                    {
                        return _transactionMode == BankTerminalTransactionMode.PaymentReturnFastAuthenticatio;
                    }
            }
            return false;
        }

        /// <summary>
        /// summa is only copied into the result. The amount sent to the bank comes from currencySum
        /// and decimalPlace. This method does not consult CanExecuteTransaction itself.
        /// </summary>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType,
            TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, Byte decimalPlace)
        {
            try
            {
                // When discounts are blocked, any positive total discount on the cash desk's
                // current receipt stops the transaction before the bank is contacted.
                if (_isBlockDiscount)
                {
                    QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.ReceiptSlots receipt = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().Slots;
                    // If the slots or the current receipt are null, the lifted comparison is false
                    // and the payment goes ahead.
                    if (receipt?.CurrentReceipt?.TotalDiscount.DecimalAmount > 0)
                    {
                        throw new DeviceException("Чек содержит скидки. Использование типа оплаты запрещено.");
                    }
                }

                BaseTypes.TransactionResult transactionResult;
                switch (transactionType)
                {
                    case TransactionType.Payment:
                    case TransactionType.PaymentQuick:
                    case TransactionType.PaymentStrongCustomerAuthentication:
                    case TransactionType.PaymentQuickStrongCustomerAuthentication:
                    {
                        if (_isStop) throw new DeviceException("Операция прервана");

                        OnStatusMessage("Оплата карточкой!");
                        // With decimalPlace 2 the sum becomes minor units and the cast truncates,
                        // so 12.345 gives 1234. Any other decimalPlace sends only the integer
                        // part, so 12.99 gives 12. The currency code is sent as plain digits, so
                        // 980 becomes "980".
                        transactionResult = _bank.Payment(decimalPlace == 2 ? (int) (currencySum*100) : (int) currencySum, currencyCode.ToString("0"));

                        // The cancel receipt is printed before the main receipt.
                        if (!string.IsNullOrEmpty(transactionResult.CancelCheck))
                        {
                            OnPrintMessage(ParseCheck(transactionResult.CancelCheck));
                        }
                        if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                        {
                            OnPrintMessage(ParseCheck(transactionResult.ResponseCode.Check));
                        }

                        // Receipts are printed before the result is checked, so they still print
                        // when the bank reports a failure. Because the check throws, the counter
                        // only advances after a successful result.
                        TestTransactionResult(transactionResult);
                        Increment(transactionResult.ResponseCode);

                        return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo,
                            transactionType);

                    }
                    case TransactionType.Return:
                    case TransactionType.ReturnQuick:
                    case TransactionType.ReturnStrongCustomerAuthentication:
                    case TransactionType.ReturnQuickStrongCustomerAuthentication:
                    {
                        if (_isStop) throw new DeviceException("Операция прервана");

                        // A return linked to an earlier payment of the payment family and flagged
                        // IsCancelPayment is carried out as a cancel of that payment, using its
                        // RCode. Like the other cancel path, it does not advance the counter.
                        if (paymentParameters != null && paymentParameters.IsCancelPayment
                            && (paymentParameters.TransactionType == TransactionType.Payment
                                || paymentParameters.TransactionType == TransactionType.PaymentQuick
                                || paymentParameters.TransactionType ==
                                TransactionType.PaymentStrongCustomerAuthentication
                                || paymentParameters.TransactionType ==
                                TransactionType.PaymentQuickStrongCustomerAuthentication))
                        {
                            if (_isStop) throw new DeviceException("Операция прервана");

                            OnStatusMessage("Отмена оплата карточкой!");
                            transactionResult = _bank.PaymentCancel(decimalPlace == 2 ? (int) (currencySum*100) : (int) currencySum, paymentParameters.RCode,
                                currencyCode.ToString("0"));

                            if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                            {
                                OnPrintMessage(ParseCheck(transactionResult.ResponseCode.Check));
                            }

                            TestTransactionResult(transactionResult);

                            return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo,
                                transactionType);
                        }
                        else
                            if (paymentParameters == null
                                || paymentParameters.TransactionType == TransactionType.Payment
                                || paymentParameters.TransactionType == TransactionType.PaymentQuick
                                || paymentParameters.TransactionType ==
                                TransactionType.PaymentStrongCustomerAuthentication
                                || paymentParameters.TransactionType ==
                                TransactionType.PaymentQuickStrongCustomerAuthentication)
                            {
                                if (_isStop) throw new DeviceException("Операция прервана");

                                OnStatusMessage("Возврат оплаты карточкой!");
                                transactionResult = _bank.Return(decimalPlace == 2 ? (int) (currencySum*100) : (int) currencySum, currencyCode.ToString("0"));

                                if (!string.IsNullOrEmpty(transactionResult.CancelCheck))
                                {
                                    OnPrintMessage(ParseCheck(transactionResult.CancelCheck));
                                }

                                if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                                {
                                    OnPrintMessage(ParseCheck(transactionResult.ResponseCode.Check));
                                }

                                TestTransactionResult(transactionResult);
                                Increment(transactionResult.ResponseCode);

                                return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo,
                                    transactionType);

                            }
                            else
                            {
                                throw new DeviceException("Данный тип транзакции не поддерживается");
                            }

                    }
                    case TransactionType.PaymentCancel:
                    case TransactionType.PaymentCancelQuick:
                    case TransactionType.PaymentCancelStrongCustomerAuthentication:
                    case TransactionType.PaymentCancelQuickStrongCustomerAuthentication:
                        {
                            // paymentParameters must not be null here, because it is read without
                            // a check. Only an original transaction of the payment family can be
                            // cancelled.
                            if (paymentParameters.TransactionType == TransactionType.Payment
                                || paymentParameters.TransactionType == TransactionType.PaymentQuick
                                || paymentParameters.TransactionType ==
                                TransactionType.PaymentStrongCustomerAuthentication
                                || paymentParameters.TransactionType ==
                                TransactionType.PaymentQuickStrongCustomerAuthentication)
                            {
                                if (_isStop) throw new DeviceException("Операция прервана");

                                OnStatusMessage("Отмена оплата карточкой!");
                                // The RCode of the original payment is what identifies the
                                // transaction being cancelled.
                                transactionResult = _bank.PaymentCancel(decimalPlace == 2 ? (int) (currencySum*100) : (int) currencySum, paymentParameters.RCode, currencyCode.ToString("0"));

                                if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                                {
                                    OnPrintMessage(ParseCheck(transactionResult.ResponseCode.Check));
                                }

                                // Unlike payment and return, a successful cancel does not call
                                // Increment.
                                TestTransactionResult(transactionResult);

                                return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo,
                                    transactionType);
                            }

                            throw new DeviceException("Данный тип транзакции не поддерживается");
                    }
                    default:
                    {
                        throw new DeviceException("Данный тип транзакции не поддерживается");
                    }
                }
            }
            finally
            {
                // The flag is cleared whether the transaction succeeded or threw. A Stop that
                // arrives while no transaction is running therefore aborts only the next call, and
                // that call then clears it.
                _isStop = false;
            }
        }

        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            return new TransactionInfoParameter[0];
        }

        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        {
        }

        /// <summary>
        /// Only systemId is used. The area, currency and device ids are ignored.
        /// </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            EcrNumber = systemId;

            if (_bank != null)
            {
                _bank.EcrNumber = EcrNumber;
            }
        }

        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            return null;
        }

        public void Stop()
        {
            _isStop = true;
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

        /// <summary>
        /// Needs a prior Open, because _bank is used without a null check. On an error result it
        /// shows the bank's error and prints any receipts, but saves no report and leaves the
        /// counter alone.
        /// </summary>
        public void CloseWorkDay()
        {
            SessionResult sessionResult = _bank.SessionClose();

            if (sessionResult.Result == TransactionResultTypeEnum.Error)
            {
                OnStatusMessage(sessionResult.Error.ErrorDescription);

                if (!string.IsNullOrEmpty(sessionResult.CancelCheck))
                {
                    OnPrintMessage(ParseCheck(sessionResult.CancelCheck));
                }

                if (!string.IsNullOrEmpty(sessionResult.Check))
                {
                    OnPrintMessage(ParseCheck(sessionResult.Check));
                }
            }
            else
            {
                try
                {
                    // If saving the report fails, this is only reported as a status message. The
                    // success message, the printing and the counter increment still follow.
                    if(!string.IsNullOrEmpty(sessionResult.Check))
                        BankReportSave.SaveReport(sessionResult.Check, _bankWorkingFolder + "BankReport.cur");
                }
                catch (Exception e)
                {
                    OnStatusMessage("Ошибка сохранения отчета.\n" + e.Message);
                }

                OnStatusMessage("Смена по банку закрыта успешно.");
                

                if (!string.IsNullOrEmpty(sessionResult.CancelCheck))
                {
                    OnPrintMessage(ParseCheck(sessionResult.CancelCheck));
                }

                if (!string.IsNullOrEmpty(sessionResult.Check))
                {
                    OnPrintMessage(ParseCheck(sessionResult.Check));
                }

                Increment(sessionResult.ResponseCode);
            }
        }

        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }

        /// <summary>
        /// Returns text of the form "code|message": 0 means success, 1 a local problem such as the
        /// report file, and 2 a bank error or no connection. An empty string means nothing to
        /// report, which is also the result for an unknown commandId. Commands 1 to 5 are the short
        /// report, the operation register, the connection test, the session close and the reprint
        /// of the saved report.
        /// </summary>
        public object ExecuteUserCommand(int commandId, object commandData)
        {
            string message = "";

            switch (commandId)
            {
                case 1:
                {
                    SessionResult sessionResult = _bank.SessionReport(SessionReportTypeEnum.ShortReport);

                    if (sessionResult.Result == TransactionResultTypeEnum.Error)
                    {
                        message = "2|" + sessionResult.Error.ErrorDescription;
                    }
                    else
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(sessionResult.Check))
                            {
                                BankReportSave.SaveReport(sessionResult.Check, _bankWorkingFolder + "BankReport.cur");
                            }
                        }
                        catch (Exception e)
                        {
                            message = "1|Ошибка сохранения отчета.\n" + e.Message;
                        }
                    }

                    // The report text is printed even when the result was an error, as long as
                    // some text came back.
                    if (!string.IsNullOrEmpty(sessionResult.Check))
                    {
                        OnPrintMessage(ParseCheck(sessionResult.Check));
                    }
                }
                    break;
                case 2:
                {
                    SessionResult sessionResult = _bank.SessionReport(SessionReportTypeEnum.OperationRegister);

                    if (sessionResult.Result == TransactionResultTypeEnum.Error)
                    {
                        message = "2|" + sessionResult.Error.ErrorDescription;
                    }
                    else
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(sessionResult.Check))
                            {
                                BankReportSave.SaveReport(sessionResult.Check, _bankWorkingFolder + "BankReport.cur");
                            }
                        }
                        catch (Exception e)
                        {
                            message = "1|Ошибка сохранения отчета.\n" + e.Message;
                        }
                    }

                    if (!string.IsNullOrEmpty(sessionResult.Check))
                    {
                        OnPrintMessage(ParseCheck(sessionResult.Check));
                    }
                }
                    break;
                case 3:
                {
                    //Проверка подключения к банку
                    try
                    {
                        // An exception during the test is treated the same as a negative answer.
                        message = _bank.TestConnection() ? "0|Связь стабильная." : "2|Нет связи с банком.";
                    }
                    catch (Exception)
                    {
                        message = "2|Нет связи с банком.";
                    }
                    
                }
                    break;
                case 4:
                {
                    
                    // Unlike CloseWorkDay, this path does not print the cancel receipt or advance
                    // the counter, and it returns its message instead of raising a status event.
                    SessionResult sessionResult = _bank.SessionClose();

                    if (sessionResult.Result == TransactionResultTypeEnum.Error)
                    {
                        message =  "2|" +  sessionResult.Error.ErrorDescription;
                    }
                    else
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(sessionResult.Check))
                                BankReportSave.SaveReport(sessionResult.Check, _bankWorkingFolder + "BankReport.cur");
                        }
                        catch (Exception e)
                        {
                            message = "1|Ошибка сохранения отчета.\n" + e.Message + "\n";
                        }

                        // When saving failed, the "1|" text and this "0|" text end up in one
                        // string, separated by a newline.
                        message += "0|Смена по банку закрыта успешно.";
                    }

                    if (!string.IsNullOrEmpty(sessionResult.Check))
                    {
                        OnPrintMessage(ParseCheck(sessionResult.Check));
                    }

                }
                    break;
                case 5:
                {
                    try
                    {
                        // The file holds the most recently saved report, which each successful
                        // report or session close overwrites. A missing or unreadable file gives
                        // "1|" and nothing is printed.
                        string text = BankReportSave.LoadReport(_bankWorkingFolder + "BankReport.cur");
                        OnPrintMessage(ParseCheck("!!! К О П И Я !!!" + Environment.NewLine + text));

                    }
                    catch (Exception)
                    {
                        message = "1|Отчет не найден.";
                    }

                }
                    break;
            }
            return message;

        }

        public string BankName
        {
            get { return _bankName; }
            set { _bankName = value; }
        }

        public bool IsOfflineMode => false;

        public BankTerminalTransactionMode TransactionMode => _transactionMode;

        public bool OnKeyDown(char symbol)
        {
            return false;
        }

        public void CheckMessage()
        {
        }

        public void ClearMessage()
        {
        }

        public event StringDataInputedEventHandler StringDataInputed;
        protected void OnStringDataInputed(string message)
        {
            StringDataInputedEventArgs e = new StringDataInputedEventArgs(message, false);

            StringDataInputed?.Invoke(this, e);
        }
        #endregion

        #region Private members

        private void TestTransactionResult(BaseTypes.TransactionResult transactionResult)
        {
            // Fails when the result is Error or when any error object is attached, even if Result
            // claims success.
            if (transactionResult.Result == TransactionResultTypeEnum.Error || transactionResult.Error != null)
            {
                throw new DeviceException("Невозможно выпонить операцию. Обратитесь к администратору.\n" + transactionResult.Error.ErrorDescription);
            }
        }

        /// <summary>
        /// Splits on '\n', drops lines that are empty or only whitespace, turns each '\r' into a
        /// space and ends every kept line with the 0x1A character. For example, "A\r\n\r\nB"
        /// becomes "A " + 0x1A + "B" + 0x1A.
        /// </summary>
        private static string ParseCheck(string text)
        {
            List<string> strings = new List<string>(text.Split('\n'));
            string newCheck = string.Empty;
            foreach (var oneString in strings)
            {
                if (!string.IsNullOrEmpty(oneString.Trim()))
                {
                    newCheck += oneString.Replace("\r", " ") + "\x1a";
                }                                                 
            }
            return newCheck;
        }
        private string[] GetBankTerminalTransactionModeDescriptions()
        {
            List<string> list = new List<string>();

            // Lists the modes in enum order, leaving out NoFiscalPrinter and NoCardCodeReader, so
            // those two can never be chosen in the settings.
            foreach (BankTerminalTransactionMode mode in System.Enum.GetValues(typeof(BankTerminalTransactionMode)))
            {
                if (BankTerminalTransactionMode.NoFiscalPrinter != mode && BankTerminalTransactionMode.NoCardCodeReader != mode)
                {
                    list.Add(BankTerminalHelper.BankTerminalTransactionModeToString(mode));
                }
            }

            return list.ToArray();
        }

        private void Increment(ProcessingResponse.ResponseCode responseCode)
        {
                // The counter advances when the reply is approved, or when NotIncrement is false.
                // It is skipped only when the reply is not approved and NotIncrement is true.
                if (responseCode.Approved || responseCode.NotIncrement == false)
                {
                    _bank.Increment();
                }
        }

        #endregion
    }
}
