/*
 * Drives a card-payment bank terminal for the cash desk by wrapping a BankProcessingCenter object
 * that it reaches over TCP. Settings arrive through the Parameters setter and Init, and Open
 * builds the bank object from them. ExecuteTransaction, CloseWorkDay, CreateClientWithdraw and
 * ExecuteUserCommand then send payments, cancels, refunds, withdrawals and session requests
 * through that object. Slip text returned by the bank is split by ParseCheck into separate slips,
 * which OnPrintMessage raises as PrintMessage events for cashier and client copies according to
 * the receipt settings, while OnStatusMessage reports progress. After successful payments,
 * refunds, withdrawals and the CloseWorkDay session close, Increment may call the bank object's
 * Increment. Stop sets a flag that aborts a transaction that has not yet reached its bank call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;
using AlnoTec;
using AlnoTec.BaseTypes;
using AlnoTec.ProcessingResponse;

namespace LorvoLix
{
    public class BpcBankTerminal : IBankTerminal
    {
        /// <summary>
        /// Set by Stop and checked just before each bank call in ExecuteTransaction. The finally
        /// block there clears it after every call, so a stop only aborts a transaction that has not
        /// yet reached its bank call.
        /// </summary>
        private bool _isStop;
        private bool _isOpen;
        /// <summary>
        /// Response timeout in milliseconds that Open copies into the bank configuration (180000 is
        /// 3 minutes). A new value set through Parameters after Open takes effect only at the next
        /// Open.
        /// </summary>
        private int _timerInterval = 180000;
        /// <summary>
        /// Created in Open and disposed in Close. Every transaction, session and command method
        /// calls it directly, so Open must have run first.
        /// </summary>
        private IBank _bank;
        /// <summary>
        /// Set once in the constructor. It holds BankReport.cur, the last saved session report,
        /// which user command 5 reprints.
        /// </summary>
        private readonly string _bankWorkingFolder;

        /// <summary>
        /// The two choices offered for the discount-block setting. The Parameters setter compares
        /// the stored text against Yes, so any other text turns the block off.
        /// </summary>
        protected string Yes = "Да";
        protected string No = "Нет";

        /// <summary>
        /// Taken from the systemId passed to Init. Open copies it into the bank configuration, and
        /// Init also writes it onto the bank object if Open has already run.
        /// </summary>
        private int EcrNumber { get; set; }
        private string _bankName = "Банк";
        /// <summary>
        /// Copied unchanged into every PaymentParameters that ExecuteTransaction returns.
        /// </summary>
        private string _mfo = "";
        /// <summary>
        /// Decides which family of TransactionType values CanExecuteTransaction accepts;
        /// ExecuteTransaction itself does not check it.
        /// </summary>
        private BankTerminalTransactionMode _transactionMode;
        /// <summary>
        /// When true, ExecuteTransaction refuses any operation while the current receipt carries a
        /// discount.
        /// </summary>
        private bool _isBlockDiscount;
        private int _currencyId;
        /// <summary>
        /// Which slip ParseCheck produced serves as the cashier copy: 1 means the first, 2 the
        /// second. The client field works the same way, the Parameters list limits both to 1..2,
        /// and any other value means that copy is never printed.
        /// </summary>
        private int _cashierReceipt = 1;
        private int _clientReceipt = 2;
        /// <summary>
        /// Reread from the current cash profile in Open. When false, OnPrintMessage skips the
        /// cashier copy, but ExecuteTransaction still returns its text in TransactionInfo.
        /// </summary>
        private bool _isPrintCashierReceipt = true;

        /// <summary>
        /// Keys of the Parameter entries, starting at 1. The Parameters setter matches incoming
        /// keys against these values.
        /// </summary>
        private enum SettingsParameter
        {
            BankName = 1,
            TimerInterval,
            Mfo,
            TransactionMode,
            DiscountBlock,
            CashierReceipt,
            ClientReceipt
        }

        public BpcBankTerminal()
        {
            // The BPC subfolder of the application base directory, with a trailing separator so
            // file names can be appended directly.
            _bankWorkingFolder = string.Format("{0}BPC{1}", AppDomain.CurrentDomain.BaseDirectory, Path.DirectorySeparatorChar);
        }

        #region IBankTerminal Members

        public void Open(Port port)
        {
            // Created on each Open if absent, so the report saves in CloseWorkDay and
            // ExecuteUserCommand have a folder to write to.
            if (!Directory.Exists(_bankWorkingFolder))
            {
                Directory.CreateDirectory(_bankWorkingFolder);
            }

            // Each Open builds a fresh bank object from the current EcrNumber, the port's address
            // and number, and the timeout. Init and Parameters must therefore be applied before
            // Open for their values to reach it.
            _bank = new BankProcessingCenter(new AlnoTec.Configuration.TrposConfigurationInfo
                                                 {
                                                     EcrNumber = EcrNumber,
                                                     IpAddress = port.IPAddress,
                                                     Port = port.Number,
                                                     TimerInterval = _timerInterval
                                                 });
            // The profile flag says not to print the cashier bank receipt, so it is inverted here.
            _isPrintCashierReceipt = !CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.NoPrintCashierBankReceipt];
            _isOpen = true;
        }

        public void Close()
        {
            // Does nothing to the bank if Open was never called or Close already ran.
            _bank?.Dispose();
            _bank = null;
            _isOpen = false;
        }

        public Parameter[] GetParameters(PortType portType)
        {
            // The port type is ignored; the same list of current settings is returned for any
            // port.
            return Parameters;
        }

        public Parameter[] GetDefaultParameters(PortType portType)
        {
            // Defaults are not kept separately, so this returns the current settings.
            return GetParameters(portType);
        }

        public bool IsPortSupported(PortType portType)
        {
            // PortTypes lists only TCP, so this is true just for PortType.Tcp.
            foreach (var type in PortTypes)
            {
                if (type == portType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// DeviceName and DeviceFriendlyName return the same fixed text.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return "BPC";
            }
        }

        public string DeviceFriendlyName
        {
            get
            {
                return "BPC";
            }
        }

        public Port DefaultPort
        {
            get
            {
                // Local host, port 16500, offered when no port is configured.
                return new Port(PortType.Tcp, 16500, "127.0.0.1");
            }
        }

        public PortType[] PortTypes
        {
            get
            {
                return new[] { PortType.Tcp };
            }
        }

        public Parameter[] Parameters
        {
            get
            {
                // Builds a new list on every read from the current field values. The transaction
                // mode choices come from GetBankTerminalTransactionModeDescriptions.
                List<Parameter> parameters = new List<Parameter>();

                parameters.Add(new Parameter((int)SettingsParameter.BankName, _bankName, 0, 50, "Название банка"));
                parameters.Add(new Parameter((int)SettingsParameter.Mfo, _mfo, 0, 50, "МФО"));
                parameters.Add(new Parameter((int)SettingsParameter.TransactionMode, BankTerminalHelper.BankTerminalTransactionModeToString(_transactionMode), GetBankTerminalTransactionModeDescriptions(), "Режим работы"));
                // The accepted timeout range is 100 ms up to int.MaxValue.
                parameters.Add(new Parameter((int)SettingsParameter.TimerInterval, _timerInterval, 100, int.MaxValue, "Задержка ожидания, милисекунд", false));
                parameters.Add(new Parameter((int)SettingsParameter.DiscountBlock, _isBlockDiscount ? Yes : No, new string[] { Yes, No }, "Запрет скидки"));
                parameters.Add(new Parameter((int)SettingsParameter.CashierReceipt, _cashierReceipt, 1, 2, "Чек для банка"));
                parameters.Add(new Parameter((int)SettingsParameter.ClientReceipt, _clientReceipt, 1, 2, "Чек для клиента"));
                return parameters.ToArray();
            }
            set
            {
                // Applies each entry by its key. Keys not in SettingsParameter are ignored, and
                // settings missing from the array keep their current value.
                foreach (Parameter parameter in value)
                {
                    switch (parameter.Key)
                    {
                        case (int)SettingsParameter.BankName:
                            _bankName = parameter.StringValue;
                            break;
                        case (int)SettingsParameter.TimerInterval:
                            _timerInterval = parameter.IntValue;
                            break;
                        case (int)SettingsParameter.Mfo:
                            _mfo = parameter.StringValue;
                            break;
                        case (int)SettingsParameter.TransactionMode:
                            // Converts the text shown in the choice list back to the mode value.
                            _transactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
                            break;
                        case (int)SettingsParameter.DiscountBlock:
                            // Only the exact Yes text blocks discounts.
                            _isBlockDiscount = parameter.StringValue == Yes ? true : false;
                            break;
                        case (int)SettingsParameter.CashierReceipt:
                            _cashierReceipt = parameter.IntValue;
                            break;
                        case (int)SettingsParameter.ClientReceipt:
                            _clientReceipt = parameter.IntValue;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// True from Open until Close; it does not show whether the bank host is reachable.
        /// </summary>
        public bool IsOpened
        {
            get { return _isOpen; }
        }

        /// <summary>
        /// Maps the configured mode to the group of types it may run: Integrated to the plain
        /// types, Autonomous to Self, Exchange to Bar, and Self to SelfBar. Every other type gives
        /// false.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.PayPaymentCard:
                case TransactionType.CancelPayCard:
                case TransactionType.PrintExtendedReceipt:
                    return _transactionMode == BankTerminalTransactionMode.Integrated;
                case TransactionType.SelfPayPaymentCard:
                case TransactionType.SelfCancelPayCard:
                case TransactionType.SelfPrintExtendedReceipt:
                    return _transactionMode == BankTerminalTransactionMode.Autonomous;
                case TransactionType.BarPayPaymentCard:
                case TransactionType.BarCancelPayCard:
                case TransactionType.BarPrintExtendedReceipt:
                    return _transactionMode == BankTerminalTransactionMode.Exchange;
                case TransactionType.SelfBarPayPaymentCard:
                case TransactionType.SelfBarCancelPayCard:
                case TransactionType.SelfBarPrintExtendedReceipt:
                    return _transactionMode == BankTerminalTransactionMode.Self;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs one bank operation chosen by transactionType and returns the bank's codes. Payment
        /// types call Payment. Cancel types call PaymentCancel when paymentParameters marks a
        /// cancel of an earlier card payment, and Return otherwise. Extended receipt types call
        /// PaymentCancel for an earlier card payment. Any failure comes out as a DeviceException,
        /// and summa is copied into the result unchanged.
        /// </summary>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
        {
            try
            {
                // Checked before any bank call, so a receipt with a discount never reaches the
                // terminal while the block is on.
                if (_isBlockDiscount)
                {
                    var slotManager = CashDeskDomainService.GetUniqueInstance().Slots;
                    // Without a slot manager or a receipt the discount counts as zero and the payment goes on.
                    var totalDiscount = slotManager?.CurrentReceipt?.TotalDiscount.DecimalAmount ?? 0;
                    if (totalDiscount > 0)
                    {
                        throw new DeviceException("Чек содержит скидки. Использование типа оплаты запрещено.");
                    }
                }

                TransactionResult transactionResult;
                switch (transactionType)
                {
                    case TransactionType.PayPaymentCard:
                    case TransactionType.SelfPayPaymentCard:
                    case TransactionType.BarPayPaymentCard:
                    case TransactionType.SelfBarPayPaymentCard:
                        // A pending Stop aborts here, before the bank is contacted; the finally
                        // block then clears the flag.
                        if (_isStop)
                        {
                            throw new DeviceException("Операция прервана");
                        }

                        OnStatusMessage("Оплата карточкой!");
                        // With two decimal places the sum is sent in minor units, e.g. 12.34
                        // becomes 1234. Otherwise the int cast drops any fraction, e.g. 12.7
                        // becomes 12. The currency code is passed as plain digits.
                        transactionResult = _bank.Payment(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, currencyCode.ToString("0"));
                        // Collects the text of whichever slip is set as the cashier copy, first
                        // from the cancel slip and then from the response slip, and returns it as
                        // TransactionInfo.
                        var printInfo = string.Empty;
                        // Slips are printed before TestTransactionResult runs, so a failed payment
                        // still prints whatever the bank sent back.
                        if (!string.IsNullOrEmpty(transactionResult.CancelCheck))
                        {
                            var printMessageCollection = ParseCheck(transactionResult.CancelCheck);
                            OnPrintMessage(printMessageCollection, false);

                            // With _cashierReceipt 1 the first slip is kept. With 2 the second is
                            // kept, but only if ParseCheck found at least two.
                            if (printMessageCollection.Count > 0 && _cashierReceipt == 1)
                            {
                                printInfo += printMessageCollection[0];
                            }

                            if (printMessageCollection.Count > 1 && _cashierReceipt == 2)
                            {
                                printInfo += printMessageCollection[1];
                            }
                        }

                        if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                        {
                            var printMessageCollection = ParseCheck(transactionResult.ResponseCode.Check);
                            OnPrintMessage(printMessageCollection, false);

                            if (printMessageCollection.Count > 0 && _cashierReceipt == 1)
                            {
                                printInfo += printMessageCollection[0];
                            }

                            if (printMessageCollection.Count > 1 && _cashierReceipt == 2)
                            {
                                printInfo += printMessageCollection[1];
                            }
                        }

                        // Throws on an error result, so Increment and the return below run only
                        // for successful payments.
                        TestTransactionResult(transactionResult);
                        Increment(transactionResult.ResponseCode);
                        return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo, transactionType) { TransactionInfo = printInfo };

                    case TransactionType.CancelPayCard:
                    case TransactionType.SelfCancelPayCard:
                    case TransactionType.BarCancelPayCard:
                    case TransactionType.SelfBarCancelPayCard:
                        if (_isStop)
                        {
                            throw new DeviceException("Операция прервана");
                        }

                        // A cancel of a previous card payment goes to PaymentCancel with the
                        // earlier RCode. A refund that does not carry the cancel mark goes to
                        // Return.
                        if (paymentParameters != null && paymentParameters.IsCancelPayment)
                        {
                            // Only a cancel of one of the four card payment types is sent. Any
                            // other original type falls through to the not-supported exception
                            // below.
                            if (paymentParameters.TransactionType == TransactionType.PayPaymentCard ||
                                paymentParameters.TransactionType == TransactionType.SelfPayPaymentCard ||
                                paymentParameters.TransactionType == TransactionType.BarPayPaymentCard ||
                                paymentParameters.TransactionType == TransactionType.SelfBarPayPaymentCard)
                            {
                                if (_isStop)
                                {
                                    throw new DeviceException("Операция прервана");
                                }

                                OnStatusMessage("Отмена оплата карточкой!");
                                // The earlier payment's RCode identifies the operation to cancel,
                                // and the amount uses the same minor-unit conversion as a payment.
                                transactionResult = _bank.PaymentCancel(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, paymentParameters.RCode, currencyCode.ToString("0"));

                                var printInfo2 = string.Empty;
                                if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                                {
                                    var printMessageCollection = ParseCheck(transactionResult.ResponseCode.Check);
                                    OnPrintMessage(printMessageCollection, false);

                                    if (printMessageCollection.Count > 0 && _cashierReceipt == 1)
                                    {
                                        printInfo2 += printMessageCollection[0];
                                    }

                                    if (printMessageCollection.Count > 1 && _cashierReceipt == 2)
                                    {
                                        printInfo2 += printMessageCollection[1];
                                    }
                                }
                                // Cancels do not call Increment, unlike payments and refunds.
                                TestTransactionResult(transactionResult);
                                return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo, transactionType) { TransactionInfo = printInfo2 };
                            }
                        }
                        else
                        {
                            // A refund is allowed with no earlier record at all (null) or against
                            // one of the card payment types.
                            if (paymentParameters == null || paymentParameters.TransactionType == TransactionType.PayPaymentCard
                                || paymentParameters.TransactionType == TransactionType.SelfPayPaymentCard
                                || paymentParameters.TransactionType == TransactionType.BarPayPaymentCard
                                || paymentParameters.TransactionType == TransactionType.SelfBarPayPaymentCard)
                            {
                                if (_isStop)
                                {
                                    throw new DeviceException("Операция прервана");
                                }

                                OnStatusMessage("Возврат оплаты карточкой!");
                                transactionResult = _bank.Return(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, currencyCode.ToString("0"));
                                var printInfo3 = string.Empty;
                                if (!string.IsNullOrEmpty(transactionResult.CancelCheck))
                                {
                                    var printMessageCollection = ParseCheck(transactionResult.CancelCheck);
                                    OnPrintMessage(printMessageCollection, false);

                                    if (printMessageCollection.Count > 0 && _cashierReceipt == 1)
                                    {
                                        printInfo3 += printMessageCollection[0];
                                    }

                                    if (printMessageCollection.Count > 1 && _cashierReceipt == 2)
                                    {
                                        printInfo3 += printMessageCollection[1];
                                    }
                                }

                                if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                                {
                                    var printMessageCollection = ParseCheck(transactionResult.ResponseCode.Check);
                                    OnPrintMessage(printMessageCollection, false);

                                    if (printMessageCollection.Count > 0 && _cashierReceipt == 1)
                                    {
                                        printInfo3 += printMessageCollection[0];
                                    }

                                    if (printMessageCollection.Count > 1 && _cashierReceipt == 2)
                                    {
                                        printInfo3 += printMessageCollection[1];
                                    }
                                }

                                TestTransactionResult(transactionResult);
                                // A successful refund may advance the counter, like a payment.
                                Increment(transactionResult.ResponseCode);
                                return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo, transactionType) { TransactionInfo = printInfo3 };
                            }
                        }

                        // Reached when a cancel request matches neither the cancel path nor the
                        // refund path.
                        throw new DeviceException("Данный тип транзакции не поддерживается");
                    case TransactionType.PrintExtendedReceipt:
                    case TransactionType.SelfPrintExtendedReceipt:
                    case TransactionType.BarPrintExtendedReceipt:
                    case TransactionType.SelfBarPrintExtendedReceipt:
                        // Extended receipt types also cancel the earlier card payment through
                        // PaymentCancel, so paymentParameters must hold that original payment
                        // here.
                        if (paymentParameters.TransactionType == TransactionType.PayPaymentCard || paymentParameters.TransactionType == TransactionType.SelfPayPaymentCard
                            || paymentParameters.TransactionType == TransactionType.BarPayPaymentCard || paymentParameters.TransactionType == TransactionType.SelfBarPayPaymentCard)
                        {
                            if (_isStop)
                            {
                                throw new DeviceException("Операция прервана");
                            }

                            OnStatusMessage("Отмена оплата карточкой!");
                            transactionResult = _bank.PaymentCancel(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, paymentParameters.RCode, currencyCode.ToString("0"));
                            var printInfo2 = string.Empty;
                            if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
                            {
                                var printMessageCollection = ParseCheck(transactionResult.ResponseCode.Check);
                                OnPrintMessage(printMessageCollection, false);

                                if (printMessageCollection.Count > 0 && _cashierReceipt == 1)
                                {
                                    printInfo2 += printMessageCollection[0];
                                }

                                if (printMessageCollection.Count > 1 && _cashierReceipt == 2)
                                {
                                    printInfo2 += printMessageCollection[1];
                                }
                            }
                            TestTransactionResult(transactionResult);
                            return new PaymentParameters(summa, transactionResult.ResponseCode.ACode, transactionResult.ResponseCode.RCode, transactionResult.ResponseCode.Pan, _mfo, transactionType) { TransactionInfo = printInfo2 };

                        }

                        throw new DeviceException("Данный тип транзакции не поддерживается");
                    default:
                        throw new DeviceException("Данный тип транзакции не поддерживается");
                }
            }
            finally
            {
                // Clears any Stop request whether the transaction returned or threw, so a stop
                // never carries over to a later transaction.
                _isStop = false;
            }
        }

        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            // No extended parameters are defined for any transaction type.
            var parameters = new TransactionInfoParameter[0];
            return parameters;
        }

        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        {
        }

        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            // The system id serves as the ECR number. Writing it onto an already open bank object
            // keeps both in step.
            EcrNumber = systemId;
            if (_bank != null)
            {
                _bank.EcrNumber = EcrNumber;
            }
            // Used only by CreateClientWithdraw, where it is sent as the currency.
            _currencyId = currencyId;
        }

        /// <summary>
        /// No account data is provided; callers get null for any card.
        /// </summary>
        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            return null;
        }

        public void Stop()
        {
            // Only sets a flag; a bank call already in progress is not interrupted.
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
        /// Closes the bank session. On an error result it shows the error, prints any slips and
        /// returns without saving or calling Increment. On success it saves the session slip as
        /// BankReport.cur for later reprint, reports a failed save only as a status message, prints
        /// the cancel slip and the session slip, and then calls Increment.
        /// </summary>
        public void CloseWorkDay()
        {
            var sessionResult = _bank.SessionClose();
            if (sessionResult.Result == TransactionResultTypeEnum.Error)
            {
                OnStatusMessage(sessionResult.Error.ErrorDescription);
                if (!string.IsNullOrEmpty(sessionResult.CancelCheck))
                {
                    OnPrintMessage(ParseCheck(sessionResult.CancelCheck), true);
                }
                if (!string.IsNullOrEmpty(sessionResult.Check))
                {
                    OnPrintMessage(ParseCheck(sessionResult.Check), true);
                }
                return;
            }
            try
            {
                if (!string.IsNullOrEmpty(sessionResult.Check))
                {
                    BankReportSave.SaveReport(sessionResult.Check, _bankWorkingFolder + "BankReport.cur");
                }
            }
            catch (Exception ex)
            {
                OnStatusMessage(string.Format("Ошибка сохранения отчета.\n{0}", ex.Message));
            }

            OnStatusMessage("Смена по банку закрыта успешно.");

            if (!string.IsNullOrEmpty(sessionResult.CancelCheck))
            {
                OnPrintMessage(ParseCheck(sessionResult.CancelCheck), true);
            }
            if (!string.IsNullOrEmpty(sessionResult.Check))
            {
                OnPrintMessage(ParseCheck(sessionResult.Check), true);
            }
            Increment(sessionResult.ResponseCode);
        }

        public void CreateClientWithdraw(Money summa)
        {
            // Sends summa.Amount with no minor-unit conversion, and uses the currency id from Init
            // as the currency.
            var transactionResult = _bank.ClientWithdraw(summa.Amount, _currencyId.ToString("0"));
            // Slips are printed before TestTransactionResult, so they appear even when the
            // withdrawal fails.
            if (!string.IsNullOrEmpty(transactionResult.CancelCheck))
            {
                var printMessageCollection = ParseCheck(transactionResult.CancelCheck);
                OnPrintMessage(printMessageCollection, false);
            }

            if (!string.IsNullOrEmpty(transactionResult.ResponseCode?.Check))
            {
                var printMessageCollection = ParseCheck(transactionResult.ResponseCode.Check);
                OnPrintMessage(printMessageCollection, false);
            }

            TestTransactionResult(transactionResult);
            Increment(transactionResult.ResponseCode);
        }

        /// <summary>
        /// Runs a service command and returns a status string of the form code|text. The string is
        /// empty when commands 1, 2 or 5 succeed, and also for an unknown id. Here 0 marks success,
        /// 1 a report save or load failure, and 2 a bank error or lost connection. Commands 1 to 4
        /// are the short report, the operation register, the connection test and the session close;
        /// 5 reprints the last saved report.
        /// </summary>
        public object ExecuteUserCommand(int commandId, object commandData)
        {
            var errorText = "";
            switch (commandId)
            {
                case 1:
                    var sessionResult = _bank.SessionReport(SessionReportTypeEnum.ShortReport);
                    if (sessionResult.Result == TransactionResultTypeEnum.Error)
                    {
                        // Even on an error result, the slip below is printed if the bank sent one.
                        errorText = string.Format("2|{0}", sessionResult.Error.ErrorDescription);
                    }
                    else
                    {
                        // Each save replaces BankReport.cur, so command 5 reprints the latest
                        // report from commands 1, 2 or 4 or from CloseWorkDay.
                        try
                        {
                            if (!string.IsNullOrEmpty(sessionResult.Check))
                            {
                                BankReportSave.SaveReport(sessionResult.Check, _bankWorkingFolder + "BankReport.cur");
                            }
                        }
                        catch (Exception ex)
                        {
                            errorText = string.Format("1|Ошибка сохранения отчета.\n{0}", ex.Message);
                        }
                    }
                    if (!string.IsNullOrEmpty(sessionResult.Check))
                    {
                        OnPrintMessage(ParseCheck(sessionResult.Check), true);
                    }
                    break;
                case 2:
                    sessionResult = _bank.SessionReport(SessionReportTypeEnum.OperationRegister);
                    if (sessionResult.Result == TransactionResultTypeEnum.Error)
                    {
                        errorText = string.Format("2|{0}", sessionResult.Error.ErrorDescription);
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
                        catch (Exception ex)
                        {
                            errorText = string.Format("1|Ошибка сохранения отчета.\n{0}", ex.Message);
                        }
                    }
                    if (!string.IsNullOrEmpty(sessionResult.Check))
                    {
                        OnPrintMessage(ParseCheck(sessionResult.Check), true);
                    }
                    break;
                case 3:
                    try
                    {
                        // Any exception from the test counts as no connection.
                        errorText = _bank.TestConnection() ? "0|Связь стабильная." : "2|Нет связи с банком.";
                    }
                    catch (Exception)
                    {
                        errorText = "2|Нет связи с банком.";
                    }
                    break;
                case 4:
                    // Unlike CloseWorkDay, this close does not print the cancel slip or call
                    // Increment.
                    sessionResult = _bank.SessionClose();
                    if (sessionResult.Result == TransactionResultTypeEnum.Error)
                    {
                        errorText = string.Format("2|{0}", sessionResult.Error.ErrorDescription);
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
                        catch (Exception ex)
                        {
                            // After a failed save the code 1 text ends in a newline and the
                            // success line is appended to it, so the caller gets both codes in one
                            // string.
                            errorText = string.Format("1|Ошибка сохранения отчета.\n{0}", ex.Message + "\n");
                        }
                        errorText += "0|Смена по банку закрыта успешно.";
                    }
                    if (!string.IsNullOrEmpty(sessionResult.Check))
                    {
                        OnPrintMessage(ParseCheck(sessionResult.Check), true);
                    }
                    break;
                case 5:
                    try
                    {
                        // A missing or unreadable file gives the code 1 report-not-found result.
                        var copyReport = BankReportSave.LoadReport(_bankWorkingFolder + "BankReport.cur");
                        // The copy marker line goes above the saved text, and the whole text is
                        // split by ParseCheck like a fresh slip. Only parts that end in a
                        // print-command line are printed.
                        OnPrintMessage(ParseCheck("!!! К О П И Я !!!" + Environment.NewLine + copyReport), true);
                    }
                    catch (Exception)
                    {
                        errorText = "1|Отчет не найден.";
                    }
                    break;
            }
            return errorText;
        }

        public string BankName
        {
            get
            {
                return _bankName;
            }
            set
            {
                _bankName = value;
            }
        }

        /// <summary>
        /// Offline mode is never reported, and OfflineAuthorization does nothing.
        /// </summary>
        public bool IsOfflineMode
        {
            get { return false; }
        }

        /// <summary>
        /// Read-only here; the mode is changed through the Parameters setter.
        /// </summary>
        public BankTerminalTransactionMode TransactionMode
        {
            get { return _transactionMode; }
        }

        #endregion

        #region IBankDevice Members

        public event StatusMessageEventHandler StatusMessage;
        public event PrintMessageEventHandler PrintMessage;

        /// <summary>
        /// Raises StatusMessage only when someone has subscribed.
        /// </summary>
        protected void OnStatusMessage(string message)
        {
            MessageEventArgs eventArgs = new MessageEventArgs(message);
            if (StatusMessage != null)
            {
                StatusMessage(this, eventArgs);
            }
        }

        /// <summary>
        /// Turns parsed slips into PrintMessage events. For reports every slip is sent as is. For
        /// transactions, slips one and two go to the cashier and the client as _cashierReceipt and
        /// _clientReceipt choose; the cashier copy also needs _isPrintCashierReceipt, and client
        /// copies carry IsForClient. Example: cashier 1 and client 2 with two slips send the first
        /// slip to the cashier and the second to the client, and a third slip is never printed.
        /// Without subscribers nothing happens, not even the status message.
        /// </summary>
        protected void OnPrintMessage(List<string> messages, bool isReport)
        {

            if (PrintMessage != null)
            {
                OnStatusMessage("Печать картчеков!");

                if (isReport)
                {
                    foreach (string message in messages)
                    {
                        var printMessageArgs = new MessageEventArgs(message);
                        PrintMessage(this, printMessageArgs);
                    }
                }
                else
                {
                    if (messages.Count > 0)
                    {
                        if (_cashierReceipt == 1 && _isPrintCashierReceipt)
                        {
                            MessageEventArgs printMessageArgs = new MessageEventArgs(messages[0]);
                            PrintMessage(this, printMessageArgs);
                        }
                        if (_clientReceipt == 1)
                        {
                            MessageEventArgs printMessageArgs = new MessageEventArgs(messages[0]) { IsForClient = true };
                            PrintMessage(this, printMessageArgs);
                        }
                    }

                    if (messages.Count > 1)
                    {
                        if (_cashierReceipt == 2 && _isPrintCashierReceipt)
                        {
                            MessageEventArgs printMessageArgs = new MessageEventArgs(messages[1]);
                            PrintMessage(this, printMessageArgs);
                        }
                        if (_clientReceipt == 2)
                        {
                            MessageEventArgs printMessageArgs = new MessageEventArgs(messages[1]) { IsForClient = true };
                            PrintMessage(this, printMessageArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keys are never handled, so false always goes back.
        /// </summary>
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
        #endregion

        #region IDeviceMessage Members

        public event StringDataInputedEventHandler StringDataInputed;

        protected void OnStringDataInputed(string message)
        {
            // Raises StringDataInputed with the message and a false flag, only when someone has
            // subscribed.
            var data = new StringDataInputedEventArgs(message, false);
            if (StringDataInputed != null)
            {
                StringDataInputed(this, data);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Any error result, or any non-null Error object, becomes a DeviceException that carries
        /// the bank's error description.
        /// </summary>
        private void TestTransactionResult(TransactionResult transactionResult)
        {
            if (transactionResult.Result == TransactionResultTypeEnum.Error || transactionResult.Error != null)
            {
                throw new DeviceException("Невозможно выпонить операцию. Обратитесь к администратору.\n" + transactionResult.Error.ErrorDescription);
            }
        }

        /// <summary>
        /// Splits bank slip text into separate slips. The text is split on \n; a line containing
        /// the print command closes the current slip and adds it, and blank lines are dropped.
        /// Every other line has \r replaced by a space and a 0x1A character appended. Example:
        /// A\r\nB\n&lt;command&gt;\nC gives one slip, "A " 0x1A "B" 0x1A, and C is not returned
        /// because no command line follows it.
        /// </summary>
        private static List<string> ParseCheck(string text)
        {
            var collection = new List<string>();

            // Encoding.Default turns the two bytes into the marker string that is searched for in
            // each line.
            var printCommand = Encoding.Default.GetString(new byte[] { 0x1B, 0x69 });
            var arrayStrings = new List<string>(text.Split('\n'));
            var message = string.Empty;
            foreach (var arrayString in arrayStrings)
            {
                if (arrayString.Contains(printCommand))
                {
                    collection.Add(message);
                    message = string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(arrayString.Trim()))
                    {
                        message = message + arrayString.Replace("\r", " ") + (char)0x1A;
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Lists the display text of every mode except Actavis and Zarplata, which are not offered
        /// as choices here.
        /// </summary>
        private string[] GetBankTerminalTransactionModeDescriptions()
        {
            List<string> list = new List<string>();
            foreach (BankTerminalTransactionMode value in Enum.GetValues(typeof(BankTerminalTransactionMode)))
            {
                if (BankTerminalTransactionMode.Actavis == value || BankTerminalTransactionMode.Zarplata == value)
                {
                    continue;
                }
                else
                {
                    list.Add(BankTerminalHelper.BankTerminalTransactionModeToString(value));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Skips the counter only when the response is not approved and is flagged NotIncrement. An
        /// approved response always increments, and so does a declined one without the flag.
        /// </summary>
        private void Increment(ResponseCode responseCode)
        {
            if (responseCode.Approved || !responseCode.NotIncrement)
            {
                _bank.Increment();
            }
        }

        #endregion
    }
}
