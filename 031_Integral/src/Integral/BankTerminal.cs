/*
 * Runs card payments against the ESB.AcsCard COM service as a cash-desk bank terminal.
 * ExecuteTransaction takes the card code from the receipt's client or from a code pushed in
 * through VirtualPort. It locks the amount with LockCert or LockZ according to the chosen payment
 * type, then calls MakePayment; refunds repeat this with the negated amount. When MakePayment
 * fails, the card and payment id are saved as a JSON file, and a timer started in Init calls
 * Monitor to resend those files until they succeed. Open requires a payment type to be set, and
 * Stop aborts the card wait or the next transaction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;
using Newtonsoft.Json;
using Garnetia.CP.EsbClient;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace Integral
{
    public class BankTerminal : IBankTerminal
    {
        /// <summary>
        /// Static, so timer ticks that overlap and Monitor runs from every instance take turns over
        /// the folder, which is the same for all instances.
        /// </summary>
        private static readonly object _lock = new object();

        private string _bankName = "";
        /// <summary>
        /// When true, the pass is read through VirtualPort even if the receipt's client already has
        /// a card code.
        /// </summary>
        private bool _isAlwaysReadCard = true;
        private string _yes = "Да";
        private string _no = "Нет";

        /// <summary>
        /// Seconds between Monitor runs. Init multiplies by 1000, so the default 600 gives a 600000
        /// ms period, one pass every ten minutes; Parameters offers 60 to 60000.
        /// </summary>
        private int _intervalSendBadPay = 600;

        /// <summary>
        /// Лог файлы неуспешных транзакций.
        /// </summary>
        private string _workPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Integral");

        /// <summary>
        /// Created in Init and disposed in Close; null until Init runs.
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Set by Stop and checked before and while waiting for a card. Every ExecuteTransaction
        /// clears it when it ends.
        /// </summary>
        private bool _isStop;

        /// <summary>
        /// Режим работы.
        /// </summary>
        private BankTerminalTransactionMode _transactionMode;

        /// <summary>
        /// Holds the first non-empty code passed to VirtualPort since the last ExecuteTransaction
        /// began; the card wait loop polls it.
        /// </summary>
        private string _virtualPortMessage = string.Empty;

        private bool _isOpen = false;

        /// <summary>
        /// Empty makes Open throw, so a payment type must be set through Parameters first. The enum
        /// name also prefixes retry file names.
        /// </summary>
        private PaymentType _paymentType = PaymentType.Empty;

        public string BankName
        {
            get { return _bankName; }
        }

        public event StatusMessageEventHandler StatusMessage;

        public event PrintMessageEventHandler PrintMessage;

        /// <summary>
        /// Five settings keyed by SettingsParameter; the setter accepts any subset and ignores
        /// unknown keys.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                List<Parameter> result = new List<Parameter>();
                result.Add(
                    new Parameter(
                        (int)SettingsParameter.TransactionMode,
                        BankTerminalHelper.BankTerminalTransactionModeToString(_transactionMode),
                        BankTerminalHelper.GetBankTerminalTransactionModeDescriptions(),
                        "Режим работы"));

                result.Add(
                    new Parameter(
                        (int)SettingsParameter.BankName,
                        _bankName,
                        0, 50,
                        "Название банка"));
                
                result.Add(
                    new Parameter(
                        (int)SettingsParameter.PaymentType,
                        GetPaymentTypeName(_paymentType),
                        GetPaymentTypeNames(),
                        "Тип оплаты"));

                result.Add(
                    new Parameter(
                        (int)SettingsParameter.IntervalSendBadPay,
                        _intervalSendBadPay,
                        60, 60000,
                        "Интервал отправки неудачных оплат (сек"));

                result.Add(
                    new Parameter(
                        (int)SettingsParameter.IsAlwaysReadCard,
                        _isAlwaysReadCard ? _yes : _no,
                        new[] { _yes, _no },
                        "Считывать карту всегда"));

                return result.ToArray();
            }
            set
            {
                foreach (var p in value)
                {
                    switch (p.Key)
                    {
                        case (int)SettingsParameter.BankName:
                            _bankName = p.StringValue;
                            break;
                        case (int)SettingsParameter.TransactionMode:
                            _transactionMode =
                                BankTerminalHelper.StringToBankTerminalTransactionMode(p.StringValue);
                            break;
                        case (int)SettingsParameter.PaymentType:
                            // A name matching neither option yields Empty, which Open then
                            // rejects.
                            _paymentType = GetPaymentType(p.StringValue); 
                            break;
                        case (int)SettingsParameter.IsAlwaysReadCard:
                            // Any value other than the yes string turns the setting off.
                            _isAlwaysReadCard = p.StringValue == _yes;
                            break;
                        case (int)SettingsParameter.IntervalSendBadPay:
                            // Takes effect only at the next Init, because the timer period is
                            // fixed when the timer is created.
                            _intervalSendBadPay = p.IntValue;
                            break;
                    }
                }
            }
        }

        public Port DefaultPort
        {
            get { return new Port(PortType.LPT, 1); }
        }

        public PortType[] PortTypes
        {
            get { return new[] { PortType.LPT }; }
        }

        public string DeviceName
        {
            get { return "integral_pay_terminal"; }
        }

        public string DeviceFriendlyName
        {
            get { return "Интеграл"; }
        }

        public bool IsOfflineMode
        {
            get { return false; }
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
            foreach (PortType p in PortTypes)
                if (p == portType)
                    return true;

            return false;
        }

        public bool IsOpened
        {
            get
            {
                return _isOpen;
            }
        }

        /// <summary>
        /// Режим работы
        /// </summary>
        public BankTerminalTransactionMode TransactionMode
        {
            get { return _transactionMode; }
        }

        /// <summary>
        /// Only checks that a payment type is set; the port argument is not used and no COM object
        /// is created here.
        /// </summary>
        public void Open(Port port)
        {
            try
            {
                if (_paymentType == PaymentType.Empty)
                {
                    throw new Exception("Не выбран \"Тип оплаты\" для банковского терминала \"Интеграл\"!");
                }

                _isStop = false;

                _isOpen = true;
            }
            catch (Exception e)
            {
                throw new DeviceException(e.Message, e);
            }
        }

        /// <summary>
        /// Stops the retry timer; Init must run again to restart it.
        /// </summary>
        public void Close()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }

            _timer = null;

            _isOpen = false;
        }

        /// <summary>
        /// Creates the folder for retry files and starts Monitor at once, so files already in the
        /// folder are resent without waiting a full interval.
        /// </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            if (!Directory.Exists(_workPath))
            {
                Directory.CreateDirectory(_workPath);
            }

            TimerCallback tc = Monitor;

            _timer = new Timer(
                tc, // Обратный вызов для делегата TimerCallback
                null, // Аргумент, передаваемый обратному вызову (методу Monitor(object))
                0, // Таймер должен быть запущен сразу же
                _intervalSendBadPay * 1000); // Периодичность последующих вызовов
        }

        public void OpenWorkDay()
        {
        }

        public void CloseWorkDay()
        {
        }

        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }

        /// <summary>
        /// Only sets a flag. A running card wait sees it within about 50 ms; if nothing is running,
        /// the next ExecuteTransaction fails at its first check.
        /// </summary>
        public void Stop()
        {
            _isStop = true;
        }

        public void OfflineAuthorization(string authorizationCode)
        {
        }

        /// <summary>
        /// Keeps only the first code received; later ones are dropped until ExecuteTransaction
        /// clears the field at its start.
        /// </summary>
        public void VirtualPort(string message)
        {
            if (!string.IsNullOrEmpty(message) && string.IsNullOrEmpty(_virtualPortMessage))
            {
                _virtualPortMessage = message;
            }
        }

        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            return new AccountInfo[0];
        }
        
        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        { }

        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            return new TransactionInfoParameter[0];
        }

        /// <summary>
        /// Each terminal mode allows one group of transaction types, and ExecuteTransaction does
        /// not repeat this check. For example ReturnFromClient needs BuyProduct mode, and any type
        /// not listed gives false.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.ReturnFromClient:
                case TransactionType.ReferencingPaymentCard:
                case TransactionType.Storno:
                    return _transactionMode == BankTerminalTransactionMode.BuyProduct;
                case TransactionType.StornoWithdrawFromClient:
                case TransactionType.WithdrawFromClientFromAcc:
                case TransactionType.WithdrawFromClientFromCard:
                    return _transactionMode == BankTerminalTransactionMode.ReturnOrHold;
                case TransactionType.ReplenishingKeyWalletFromAcc:
                case TransactionType.ReplenishingKeyWalletFromCard:
                case TransactionType.ReplenishingKeyWalletFromCash:
                    return _transactionMode == BankTerminalTransactionMode.ReplenishmentByCard;
                case TransactionType.ReplenishingAccFromCash:
                case TransactionType.ReplenishingAccFromCard:
                case TransactionType.ReplenishingAccFromAcc:
                    return _transactionMode == BankTerminalTransactionMode.CashIssue;
                default:
                    return false;
            }
        }

        public object ExecuteUserCommand(int commandId, object commandData)
        {
            return string.Empty;
        }

        /// <summary>
        /// Sale types charge a card, and refund types return a payment made by one of those sale
        /// types. currencySum is the amount sent to the service; summa is only passed back in the
        /// result.
        /// </summary>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
        {
            // Clearing here drops any code read before this transaction, so the wait below accepts
            // only a card presented now.
            _virtualPortMessage = string.Empty;

            try
            {
                if (_isStop) throw new DeviceException("Операция прервана!");

                switch (transactionType)
                {
                    case TransactionType.ReferencingPaymentCard:
                    case TransactionType.WithdrawFromClientFromCard:
                    case TransactionType.ReplenishingKeyWalletFromCash:
                    case TransactionType.ReplenishingAccFromCash:
                    {
                        // Each step may be null, so cardCode is null when there is no slot,
                        // receipt, discount or client.
                        string cardCode = CashDeskDomainService.GetUniqueInstance()
                            .Slots?.CurrentReceipt?.ReceiptDiscount?.Client?.CardCode;

                        if (_isAlwaysReadCard || string.IsNullOrEmpty(cardCode))
                        {
                            OnStatusMessage("Считайте пропуск!");

                            // Polls every 50 ms with no timeout; only a VirtualPort message or
                            // Stop ends the wait.
                            while (string.IsNullOrEmpty(_virtualPortMessage))
                            {
                                if (_isStop)
                                    throw new DeviceException("Операция прервана!");

                                Thread.Sleep(50);
                            }

                            cardCode = _virtualPortMessage;
                        }

                        // A new COM instance is made per transaction and released in the finally
                        // block below if it implements IDisposable.
                        object oApi = Activator.CreateInstance(ProgIdTypes.GetTypeFromProgID("ESB.AcsCard"));

                        try
                        {
                            IAcsCardPay acsCardPay = (IAcsCardPay) oApi;
                            string id;
                            string error;

                            // Certificate locks through LockCert and every other type through
                            // LockZ. A failed lock throws with the service's error text, and
                            // nothing is saved for retry.
                            if (_paymentType == PaymentType.Certificate)
                            {
                                if (!acsCardPay.LockCert(cardCode, Convert.ToDouble(currencySum), out id,
                                    out error))
                                {
                                    throw new DeviceException(error);
                                }
                            }
                            else if (!acsCardPay.LockZ(cardCode, Convert.ToDouble(currencySum), out id,
                                out error))
                            {
                                throw new DeviceException(error);
                            }

                            // A failed MakePayment after a successful lock does not throw. The
                            // card and payment id go to a JSON file for Monitor to resend, and the
                            // transaction is still returned as done.
                            if (!acsCardPay.MakePayment(cardCode, id, out string info, out error))
                            {
                                // Slashes in the id become underscores so it stays a single file
                                // name: type Wages with id 12/34 gives Wages_12_34.json. If that
                                // name is taken, the current tick count is appended.
                                string f = Path.Combine(_workPath, $"{_paymentType}_{id.Replace("\\", "_").Replace("/", "_")}.json");
                                
                                if (File.Exists(f))
                                {
                                    f = Path.Combine(_workPath, $"{_paymentType}_{id.Replace("\\", "_").Replace("/", "_")}_{DateTime.Now.Ticks}.json");
                                }
                        
                                File.WriteAllText(f, JsonConvert.SerializeObject(new MakePayment { CardId = cardCode, PaymentId = id }));
                            }

                            // Receipt text from the service is reformatted by ParsePaymentCheck
                            // and raised through PrintMessage.
                            if (!string.IsNullOrEmpty(info))
                            {
                                OnPrintMessage(ParsePaymentCheck(info));
                            }

                            return new PaymentParameters(summa, id, cardCode, string.Empty, string.Empty, transactionType);
                        }
                        finally
                        {
                            (oApi as IDisposable)?.Dispose();
                        }
                    }
                    case TransactionType.Storno:
                    case TransactionType.ReplenishingKeyWalletFromCard:
                    case TransactionType.ReplenishingKeyWalletFromAcc:
                    case TransactionType.ReplenishingAccFromCard:
                    case TransactionType.ReplenishingAccFromAcc:
                    case TransactionType.StornoWithdrawFromClient:
                    case TransactionType.WithdrawFromClientFromAcc:
                    case TransactionType.ReturnFromClient:
                    {
                        // Only payments made by one of the four sale types handled above can be
                        // returned; any other original type ends in the unsupported error below.
                        if (paymentParameters.TransactionType == TransactionType.ReferencingPaymentCard
                            || paymentParameters.TransactionType == TransactionType.WithdrawFromClientFromCard
                            || paymentParameters.TransactionType == TransactionType.ReplenishingKeyWalletFromCash
                            || paymentParameters.TransactionType == TransactionType.ReplenishingAccFromCash)
                        {
                            OnStatusMessage("Возврат оплаты по пропуску.");

                            object oApi = Activator.CreateInstance(ProgIdTypes.GetTypeFromProgID("ESB.AcsCard"));

                            try
                            {
                                IAcsCardPay acsCardPay = (IAcsCardPay) oApi;
                                string id;
                                string error;

                                if (_paymentType == PaymentType.Certificate)
                                {
                                    // The refund locks the negated amount, so 150.5 becomes
                                    // -150.5, against the RCode of the original payment parameters
                                    // used as the card id.
                                    if (!acsCardPay.LockCert(paymentParameters.RCode,
                                        Convert.ToDouble(currencySum) * -1, out id, out error))
                                    {
                                        throw new DeviceException(error);
                                    }
                                }
                                else if (!acsCardPay.LockZ(paymentParameters.RCode,
                                    Convert.ToDouble(currencySum) * -1, out id, out error))
                                {
                                    throw new DeviceException(error);
                                }

                                // As for sales, a failed MakePayment is queued as a file rather
                                // than thrown.
                                if (!acsCardPay.MakePayment(paymentParameters.RCode, id, out string info,
                                    out error))
                                {
                                    string f = Path.Combine(_workPath,
                                        $"{_paymentType}_{id.Replace("\\", "_").Replace("/", "_")}.json");

                                    if (File.Exists(f))
                                    {
                                        f = Path.Combine(_workPath,
                                            $"{_paymentType}_{id.Replace("\\", "_").Replace("/", "_")}_{DateTime.Now.Ticks}.json");
                                    }

                                    File.WriteAllText(f,
                                        JsonConvert.SerializeObject(new MakePayment
                                        {
                                            CardId = paymentParameters.RCode,
                                            PaymentId = id
                                        }));
                                }

                                if (!string.IsNullOrEmpty(info))
                                {
                                    OnPrintMessage(ParsePaymentCheck(info));
                                }

                                return new PaymentParameters(summa, id, id, paymentParameters.RCode, string.Empty,
                                    transactionType);
                            }
                            finally
                            {
                                (oApi as IDisposable)?.Dispose();
                            }
                        }

                        throw new DeviceException("Данная транзакция не поддерживается!");
                    }
                    default:
                        throw new DeviceException("Данная транзакция не поддерживается!");
                }
            }
            catch (Exception e)
            {
                // Every failure, including the DeviceExceptions raised above, is rewrapped with a
                // general prefix; the new exception carries only the message text.
                throw new DeviceException("Ошибка при проведении операции!" + Environment.NewLine + e.Message);
            }
            finally
            {
                // Resets the stop flag so the next transaction starts unblocked, whether this one
                // succeeded, failed or was aborted.
                _isStop = false;
            }
        }

        protected void OnStatusMessage(string message)
        {
            MessageEventArgs e = new MessageEventArgs(message);

            if (StatusMessage != null)
                StatusMessage(this, e);
        }

        /// <summary>
        /// Marks the text as meant for the client.
        /// </summary>
        protected void OnPrintMessage(string message)
        {
            MessageEventArgs e = new MessageEventArgs(message);
            e.IsForClient = true;

            if (PrintMessage != null)
                PrintMessage(this, e);
        }

        /// <summary>
        /// These names must match GetPaymentType and GetPaymentTypeNames exactly, because the
        /// setting is stored as its display string.
        /// </summary>
        private string GetPaymentTypeName(PaymentType paymentType)
        {
            switch (paymentType)
            {
                case PaymentType.Wages: return "В счёт ЗП";
                case PaymentType.Certificate: return "По сертификату";
                default: return "";
            }
        }
        private PaymentType GetPaymentType(string paymentTypeName)
        {
            switch (paymentTypeName)
            {
                case "В счёт ЗП": return PaymentType.Wages;
                case "По сертификату": return PaymentType.Certificate;
                default: return PaymentType.Empty;
            }
        }
        private string[] GetPaymentTypeNames()
        {
            return new[]{ "В счёт ЗП", "По сертификату" };
        }
        
        /// <summary>
        /// Drops blank lines and carriage returns and ends each remaining line with character 0x1A.
        /// For example, A\r\n\r\nB gives A, 0x1A, B, 0x1A; the middle \r is skipped because it
        /// trims to empty.
        /// </summary>
        private string ParsePaymentCheck(string text)
        {
            string result = string.Empty;
            List<string> receive = new List<string>(text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));

            foreach (var r in receive)
            {
                if (!string.IsNullOrEmpty(r.Trim()))
                {
                    result += r.Replace("\r", "") + '\x1A';
                }
            }

            return result;
        }

        /// <summary>
        /// Timer callback that resends saved payments through one COM instance for the whole batch.
        /// Files are taken oldest first by creation time, using FileInfoComparer.
        /// </summary>
        private void Monitor(Object obj)
        {
            lock (_lock)
            {
                object oApi = null;
                
                try
                {
                    DirectoryInfo ws = new DirectoryInfo(_workPath);
                    // Only files prefixed with the current payment type are picked up; files of
                    // another type stay in the folder.
                    FileInfo[] files = ws.GetFiles($"{_paymentType}_*.json");

                    // Returns before creating any COM object when nothing is pending.
                    if (files.Length == 0)
                    {
                        return;
                    }
                    
                    List<FileInfo> listFile = new List<FileInfo>();
                    listFile.AddRange(files);
                    listFile.Sort(new FileInfoComparer());
                    
                    oApi = Activator.CreateInstance(ProgIdTypes.GetTypeFromProgID("ESB.AcsCard"));
                    IAcsCardPay acsCardPay = (IAcsCardPay) oApi;

                    foreach (var fileInfo in listFile)
                    {
                        try
                        {
                            MakePayment makePayment =
                                JsonConvert.DeserializeObject<MakePayment>(File.ReadAllText(fileInfo.FullName));

                            // A file is deleted only after MakePayment succeeds; on failure it
                            // stays and is retried on the next tick.
                            if (acsCardPay.MakePayment(makePayment.CardId, makePayment.PaymentId, out string info,
                                out string error))
                            {
                                File.Delete(fileInfo.FullName);
                            }
                            else
                            {
                                throw new Exception(error);
                            }
                        }
                        catch (Exception e)
                        {
                            // An error for one file, such as bad JSON or a refusal by the service,
                            // is logged and the loop moves on to the next file.
                            Log.Write(e, this);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Failures outside the loop, such as a missing folder or a COM creation error,
                    // are logged, so no exception reaches the timer thread.
                    Log.Write(e, this);
                }
                finally
                {
                    (oApi as IDisposable)?.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Keys that Parameters uses to tell the settings apart.
    /// </summary>
    internal enum SettingsParameter
    {
        BankName = 1,
        TransactionMode = 2,
        PaymentType = 3,
        IsAlwaysReadCard = 4,
        IntervalSendBadPay = 5
    }

    /// <summary>
    /// The value names double as prefixes of retry file names.
    /// </summary>
    internal enum PaymentType
    {
        Empty = 0,
        Wages = 1,
        Certificate = 2
    }
    
    /// <summary>
    /// Body of each retry file: the card id and the payment id returned by the lock, serialized
    /// with Json.NET.
    /// </summary>
    internal class MakePayment
    {
        public string CardId { get; set; }
        
        public string PaymentId { get; set; }
    }
}
