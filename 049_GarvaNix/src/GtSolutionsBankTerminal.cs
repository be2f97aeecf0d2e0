/*
 * Adapts an IBank connection to the cash desk's IBankTerminal contract. Settings arrive through
 * the Parameters setter, and Open then builds a GtBank from the launcher path and callback flag.
 * ExecuteTransaction turns sales, refunds and cancellations into IBank calls, checks each result
 * and prints the returned check through PrintMessage. It rolls the operation back when a stop
 * request or a print failure comes after the bank has answered. Reports and shift closing run
 * through ExecuteUserCommand and CloseWorkDay, which save the last report text in a file so
 * command 5 can reprint it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarvaNix;
using GarvaNix.BaseTypes;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using BankOperationType = GarvaNix.BaseTypes.BankOperationTypeEnum;
using ResultType = GarvaNix.BaseTypes.ResultType;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace GarvaNix
{
    public class GtSolutionsBankTerminal : IBankTerminal
    {
        /// <summary>
        /// Stop sets this, and ExecuteTransaction reads it before and after each bank request. The
        /// finally block there clears it, so a Stop issued while no transaction runs cancels the
        /// next one at its first check.
        /// </summary>
        protected bool IsStop;
        private readonly string _bankWorkingFolder = AppDomain.CurrentDomain.BaseDirectory + "GTSolutions" + Path.DirectorySeparatorChar;
        /// <summary>
        /// Holds the text of the latest report or shift-close check; ExecuteUserCommand command 5
        /// reads it back to print a copy.
        /// </summary>
        private readonly string _bankReportCopyFile;
        private bool _isOpen;
        /// <summary>
        /// Assigned only in Open, and every bank call goes through it, so Open must run before any
        /// transaction, report or shift close.
        /// </summary>
        private IBank _bank;

        #region Настройки

        private string _bankName = "Банк";
        private string _mfo = "";
        /// <summary>
        /// Init overwrites this with the device currency; it is read only by the balance query in
        /// command 6.
        /// </summary>
        private string _currencyIdDefault = "933";
        /// <summary>
        /// This path and _isCb are handed to the bank object only in Open, so changing them through
        /// Parameters takes effect at the next Open.
        /// </summary>
        private string _eBringePath = @"Путь к dll eBridgeLauncher";
        private bool _isCb = true;
        #endregion

        const string ErrorNotSupportStr = "Данная транзакция не поддерживается";

        const string ErrorStopStr = "Операция прервана";

        #region Описание параметров загружаемого устройства

        /// <summary>
        /// Keys that pair each setting with its Parameter entry; the setter matches on these
        /// numbers and ignores any other key.
        /// </summary>
        enum SettingsParameter
        {
            BankName = 1,
            Mfo = 2,
            TransactionMode = 4,
            DiscountBlock = 8,
            EBridgeLauncherPath = 16,
            IsCb = 32,

        }
        
        /// <summary>
        /// Choices shown for yes/no settings; the setter treats any string other than Yes as false.
        /// </summary>
        const string Yes = "Да";
        const string No = "Нет";

        /// <summary> Режим оплаты. </summary>
        private BankTerminalTransactionMode _transactionMode = BankTerminalTransactionMode.Services;

        /// <summary> Блокировать скидки на чеке. </summary>
        private bool _isBlockDiscount = false;

        #endregion

        public GtSolutionsBankTerminal()
        {
            // Set here because a field initializer cannot read the instance field
            // _bankWorkingFolder.
            _bankReportCopyFile = _bankWorkingFolder + "BankReport.cur";
        }

        /// <summary> Открыть. </summary>
        public void Open(Port port)
        {
            // Ensures the folder exists before any report copy is written into it.
            if (!Directory.Exists(_bankWorkingFolder))
                Directory.CreateDirectory(_bankWorkingFolder);
            // OnStatusMessage is passed as a callback, so the bank object can raise status text
            // through the StatusMessage event.
            _bank = new GtBank(
                    _eBringePath,
                    OnStatusMessage,_isCb);
            _isOpen = true;
        }

        /// <summary> Закрыть. </summary>
        public void Close()
        {

        }

        public Parameter[] GetParameters(PortType portType)
        {
            // Every port type gets the same list, built from the current field values.
            return Parameters;
        }

        public Parameter[] GetDefaultParameters(PortType portType)
        {
            // Defaults equal the current settings, since both come from the Parameters getter.
            return GetParameters(portType);
        }

        /// <summary> Поддерживается ли указанный тип порта. </summary>
        public bool IsPortSupported(PortType portType)
        {
            // PortTypes holds only PortType.Virtual, so this is true for that type alone.
            foreach (PortType pt in PortTypes)
                if (pt == portType)
                    return true;
            return false;
        }

        /// <summary> Наименование устройства. </summary>
        public string DeviceName
        {
            get { return "GTSolutions"; }
        }

        /// <summary> Дружественное наименование устройства. </summary>
        public string DeviceFriendlyName
        {
            get { return "GTSolutions"; }
        }

        /// <summary> Порт по умолчанию. </summary>
        public Port DefaultPort
        {
            get { return new Port(PortType.Virtual); }
        }

        /// <summary> Поддерживаемые типы портов. </summary>
        public PortType[] PortTypes
        {
            get { return new PortType[] { PortType.Virtual }; }
        }

        /// <summary> Параметры устройства. </summary>
        public Parameter[] Parameters
        {
            get
            {
                // Built fresh from the fields on each read, so a read after a set shows the
                // applied values.
                List<Parameter> list = new List<Parameter>();

                list.Add(new Parameter((int)SettingsParameter.BankName, _bankName, 0, 50, "Название банка"));
                list.Add(new Parameter((int)SettingsParameter.Mfo, _mfo, 0, 50, "МФО банка"));
                // The offered choices leave out two modes; see
                // GetBankTerminalTransactionModeDescriptions.
                list.Add(new Parameter((int)SettingsParameter.TransactionMode, BankTerminalHelper.BankTerminalTransactionModeToString(_transactionMode), GetBankTerminalTransactionModeDescriptions(), "Режим работы"));
                list.Add(new Parameter((int)SettingsParameter.DiscountBlock, _isBlockDiscount ? Yes : No, new string[] { Yes, No}, "Запрет скидки"));
                list.Add(new Parameter((int)SettingsParameter.EBridgeLauncherPath, _eBringePath, 0, 256, "Путь к dll eBridgeLauncher"));
                list.Add(new Parameter((int)SettingsParameter.IsCb, _isCb ? Yes : No, new string[] { Yes, No }, "Обратные сообщения"));

                return list.ToArray();
            }
            set
            {
                // Entries are applied in array order, so a later duplicate key overwrites an
                // earlier one. Keys absent from the array keep their current values.
                foreach (Parameter param in value)
                {
                    switch (param.Key)
                    {
                        case (int)SettingsParameter.BankName:
                            {
                                _bankName = param.StringValue;
                                break;
                            }
                        case (int)SettingsParameter.Mfo:
                            {
                                _mfo = param.StringValue;
                                break;
                            }
                        case (int)SettingsParameter.TransactionMode:
                            {
                                // The helper converts the text back to a mode; the getter offers
                                // only names produced by the same helper.
                                _transactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(param.StringValue);
                                break;
                            }
                        case (int)SettingsParameter.DiscountBlock:
                            {
                                _isBlockDiscount = (param.StringValue == Yes);
                                break;
                            }
                        case (int)SettingsParameter.EBridgeLauncherPath:
                            {
                                _eBringePath = param.StringValue;
                                break;
                            }
                        case (int)SettingsParameter.IsCb:
                            {
                                _isCb = (param.StringValue == Yes);
                                break;
                            } 
                        default:
                            break;
                    }
                }
            }
        }

        #region IBankTerminal Members

        /// <summary> Открыто ли устройство? </summary>
        public bool IsOpened
        {
            get
            {
                return _isOpen;
            }
        }

        /// <summary> Возможно ли выполнить транзакцию заданного типа? </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            // Each group of three types is allowed in exactly one mode. For example, with mode
            // Services, Credit and its two currency variants return true, and every other type
            // returns false.
            switch (transactionType)
            {
                case TransactionType.Credit:
                case TransactionType.CurrencyCreditSell:
                case TransactionType.CurrencyCreditBuy:
                    return (_transactionMode == BankTerminalTransactionMode.Services);
                case TransactionType.Debet:
                case TransactionType.CurrencyDebetSell:
                case TransactionType.CurrencyDebetBuy:
                    return (_transactionMode == BankTerminalTransactionMode.AgentsService);
                case TransactionType.Transfer:
                case TransactionType.CurrencyTransferSell:
                case TransactionType.CurrencyTransferBuy:
                    return _transactionMode == BankTerminalTransactionMode.Conversion;
                case TransactionType.Debit:
                case TransactionType.CurrencyDebitSell:
                case TransactionType.CurrencyDebitBuy:
                    return _transactionMode == BankTerminalTransactionMode.Debit;
                default:
                    return false;
            }
        }

        /// <summary> Проверка результата транзакции. </summary>
        private void TestTransactionResult(TransactionResult tesult)
        { 
            // Fails when the result is Error or an Error object is attached. Before throwing, it
            // prints the check returned with the failure if that check has text and at least one
            // copy is requested.
            if (tesult.Result == ResultType.Error || tesult.Error!=null)
            {
                if (!string.IsNullOrEmpty(tesult.Check) && tesult.CountCheckPrinted > 0)
                {
                    OnPrintMessage(ParseCheck(tesult.Check), tesult.CountCheckPrinted);
                }
                // The DeviceException carries the bank's error description after a fixed prefix,
                // and ExecuteTransaction lets it propagate to the caller.
                throw new DeviceException("Невозможно выполнить операцию. Обратитесь к администратору.\n" + tesult.Error.ErrorDescription);
            }
        }

        /// <summary> Получить список дополнительных параметров транзакции. </summary>
        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            // No extra parameters are used, so an empty array is returned rather than null.
            return new TransactionInfoParameter [0];
        }

        /// <summary> Проверить корректность дополнительных параметров транзакции. </summary>
        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        {

        }

        /// <summary> Виртуальное оборудование. Инициализация. </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
            // Format "0" writes the integer with no separators; for example 5 becomes "5".
            _currencyIdDefault = currencyId.ToString("0");
        }

        /// <summary> Получить список счетоd. </summary>
        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            return null;  
        }

        /// <summary> Прервать операцию. </summary>
        public void Stop()
        {
            // Only sets the flag. The running ExecuteTransaction notices it at its next check,
            // either before sending or after the bank answers.
            IsStop = true;
        }

        /// <summary> Оффлайн авторизация. </summary>
        public void OfflineAuthorization(string authorizationCode)
        {

        }

        /// <summary> Виртуальный порт. </summary>
        public void VirtualPort(string message)
        {
        }


        /// <summary> Открыть рабочую смену. </summary>
        public void OpenWorkDay()
        {
        }

        /// <summary> Сообщение о новом статусе устройства. </summary>
        protected void OnStatusMessage(string message)
        {
            MessageEventArgs e = new MessageEventArgs(message);
            // Without subscribers the message is dropped.
            if (StatusMessage != null)
                StatusMessage(this, e);
        }

        /// <summary> Печатаем сообщение. </summary>
        protected void OnPrintMessage(string message, int copyCount)
        {
            // For each copy, printing is first announced on the status channel, then PrintMessage
            // is raised with the same text. A copyCount of 0, or no subscriber, prints nothing and
            // sends no status.
            MessageEventArgs e = new MessageEventArgs(message);
            if (PrintMessage != null)
                for (int i = 0; i < copyCount; i++)
                {
                    OnStatusMessage("Ожидайте! Идет печать чека.");
                    PrintMessage(this, e);
                }
        }

        /// <summary>
        /// Turns check text into print form: splits on newline, drops lines that are blank after
        /// trimming, turns carriage returns into spaces and ends each kept line with the \x1A
        /// character. For example "A\r\n\r\nB" splits into "A\r", "\r" and "B"; the middle one is
        /// dropped, giving "A " + \x1A + "B" + \x1A.
        /// </summary>
        private static string ParseCheck(string text)
        {
            List<string> list = new List<string>(text.Split('\n'));
            string resultText = string.Empty;
            foreach (string s in list)
                if (!string.IsNullOrEmpty(s.Trim()))
                    resultText += s.Replace("\r", " ") + "\x1A";
            return resultText;
        }

        /// <summary> Закрыть рабочую смену. </summary>
        public void CloseWorkDay()
        {
            // On a bank error only a status message is shown and no exception escapes, unlike
            // ExecuteTransaction.
            TransactionResult result =  _bank.SessionClose();
            if (result.Result == ResultType.Error)
            {
                OnStatusMessage(result.Error.ErrorDescription);
                return;
            }
            // The copy is saved before printing so command 5 can reprint it. A failed save is only
            // reported and does not stop the success message or the printing.
            try
            {
                if (!string.IsNullOrEmpty(result.Check))
                {
                    File.WriteAllText(_bankReportCopyFile, result.Check);
                }
            }
            catch(Exception e)
            {
                OnStatusMessage("Ошибка сохранения отчета.\n" + e.Message);
            }
            OnStatusMessage("Смена по банку закрыта успешно.");

            if (!string.IsNullOrEmpty(result.Check))
            {
                 OnPrintMessage(ParseCheck(result.Check), result.CountCheckPrinted);
            }
        }

        /// <summary> Создать клиентскую операцию выдачи наличных. </summary>
        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных поддерживается!");
        }

        /// <summary> Выполнить пользовательскую команду. </summary>
        public object ExecuteUserCommand(int commandId, object commandData)
        { 
            // The return value has the form "code|text": 0 for success, 1 for a local failure such
            // as a file error, and 2 for a bank error or no connection. It stays empty when a
            // report prints without trouble, or when commandId is unknown.
            string messageResult = "";
            TransactionResult result;
            switch (commandId)
            {
                // Short report: on success a non-empty check overwrites the saved copy and is
                // printed.
                case 1:

                    result = _bank.Report(ReportType.ShortReport);
                    if (result.Result == ResultType.Error)
                    {
                        messageResult = "2|" + result.Error.ErrorDescription;
                    }
                    else
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(result.Check))
                            {
                                File.WriteAllText(_bankReportCopyFile, result.Check);
                            }
                        }
                        catch (Exception e)
                        {
                            // Printing still follows a failed save; the returned text reports only
                            // the save error.
                            messageResult = "1|Ошибка сохранения отчета.\n" + e.Message;
                        }

                        if (!string.IsNullOrEmpty(result.Check))
                        {
                            OnPrintMessage(ParseCheck(result.Check), result.CountCheckPrinted);
                        }
                    }
                   
                    break;

                case 2:
                    // Same flow as command 1, for the operation register report.
                    result = _bank.Report(ReportType.OperationRegister);
                    if (result.Result == ResultType.Error)
                    {
                        messageResult = "2|" + result.Error.ErrorDescription;
                    }
                    else
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(result.Check))
                            {
                                File.WriteAllText(_bankReportCopyFile, result.Check);
                            }
                        }
                        catch (Exception e)
                        {
                            messageResult = "1|Ошибка сохранения отчета.\n" + e.Message;
                        }

                        if (!string.IsNullOrEmpty(result.Check))
                        {
                            OnPrintMessage(ParseCheck(result.Check), result.CountCheckPrinted);
                        }
                    }
                    break;

                case 3:// Проверка связи с банком

                    try
                    {
                        // An exception from the connection test is reported the same way as a
                        // false result.
                        messageResult = _bank.TestConnection() ? ("0|Связь стабильная.") : ("2|Нет связи с банком.");
                    }
                    catch(Exception e)
                    {
                        messageResult = "2|Нет связи с банком.";
                    }
                    break;

                case 4: // Закрыть смену
                    // Same steps as CloseWorkDay, but the outcome is returned as text instead of
                    // raised as status.
                    result = _bank.SessionClose();
                    if (result.Result == ResultType.Error)
                    {
                        messageResult = "2|" + result.Error.ErrorDescription;
                        
                    }
                    else
                    {

                        try
                        {
                            if (!string.IsNullOrEmpty(result.Check))
                            {
                                File.WriteAllText(_bankReportCopyFile, result.Check);
                            }
                        }
                        catch (Exception e)
                        {
                            messageResult = "1|Ошибка сохранения отчета." + "\n" + e.Message + "\n";
                        }
                        // Appended, so after a failed save the result holds both the 1 entry and
                        // this 0 entry, separated by the newline written above.
                        messageResult += "0|Смена по банку закрыта успешно.";
                        if (!string.IsNullOrEmpty(result.Check))
                        {
                             
                            OnPrintMessage(ParseCheck(result.Check), result.CountCheckPrinted);
                        }
                    }
                    
                    break;

                case 5:  // Печать копии зарезервированного чека

                    try
                    {
                        // Reads the file saved by commands 1, 2, 4 or by CloseWorkDay, and a
                        // missing file lands in the catch. A copy banner is put in front of the
                        // text and exactly one copy is printed.
                        string reportCopy = File.ReadAllText(_bankReportCopyFile);
                        OnPrintMessage(ParseCheck("!!! К О П И Я !!!" + Environment.NewLine + reportCopy), 1);
                    }
                    catch (Exception e)
                    {
                        messageResult = "1|Отчет не найден.";
                    }
                    break;

                case 6:

                    try
                    {
                        
                        // The balance is asked for in the currency set by Init.
                        result = _bank.GetSummAcount(_currencyIdDefault);
                        if (result.Result == ResultType.Error)
                        {
                            // On both error and success, a check prints only when the bank
                            // requests at least one copy.
                            if (!string.IsNullOrEmpty(result.Check) && result.CountCheckPrinted > 0)
                            {
                                OnPrintMessage(ParseCheck(result.Check), result.CountCheckPrinted);
                            }
                            messageResult = "2|" + result.Error.ErrorDescription;
                        }
                        else
                        {
                            messageResult = "0|Команда выполнена успешно.";

                            if (!string.IsNullOrEmpty(result.Check) && result.CountCheckPrinted > 0)
                            {
                                OnPrintMessage(ParseCheck(result.Check), result.CountCheckPrinted);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Any exception here, including one raised while printing, becomes a
                        // generic local failure.
                        messageResult = "1|Не удалось выполнить команду!";
                    }
                    break;
            }
            return messageResult;
        }

        /// <summary> Название банка-эквайера. </summary>
        public string BankName
        {
            get { return "Белинвестбанк"; }
        }

        /// <summary> Находится ли устройство в режиме оффлайн авторизации? </summary>
        public bool IsOfflineMode
        {
            get { return false; }
        }

        /// <summary> Транзакции к какой категории (фининансовый (расходная операция) или нефинансовый) будут выполняться. </summary>
        public BankTerminalTransactionMode TransactionMode
        {
            get { return _transactionMode; }
        }

        /// <summary> Извещение о выводе на дисплей терминала информационного сообщения. </summary>
        public event StatusMessageEventHandler StatusMessage;

        /// <summary> Извещение о печати сообщения. </summary>
        public event PrintMessageEventHandler PrintMessage;

        /// <summary> Извещение о вводе строки (например, ПИН-кода). </summary>
        public event StringDataInputedEventHandler StringDataInputed;

        #endregion
        
        /// <summary>
        /// Used after a rollback. It prints the rollback's ResponseCode.Check and ignores any print
        /// failure or missing ResponseCode, then throws only when the result is Error and also
        /// carries an Error object. TestTransactionResult, by contrast, prints the top-level Check
        /// and throws on either condition.
        /// </summary>
        private void TestResult(TransactionResult result)
        {
            try
            {
                if (!string.IsNullOrEmpty(result.ResponseCode.Check))
                {
                   OnPrintMessage(ParseCheck(result.ResponseCode.Check), result.CountCheckPrinted);
                }
               
            }
            catch (Exception e)
            {
              
            }
            if (result.Result == ResultType.Error && result.Error != null)
            {
                throw new DeviceException(result.Error.ErrorDescription);
            }
        }

        /// <summary> Выполнить транзакцию. </summary>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
        {
            try
            {
                // The discount ban is checked before any bank call. If any link in the chain to
                // the current receipt is null, the discount counts as zero.
                if (_isBlockDiscount)
                {
                    decimal totalDiscount = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt?.TotalDiscount.DecimalAmount ?? 0m;
                    if (totalDiscount > 0)
                    {
                        throw new DeviceException("Чек содержит скидки. Использование типа оплаты запрещено.");
                    }
                }

                TransactionResult result;

                // Base types call Payment, Sell variants call PaymentCancel or Return, and Buy
                // variants call PaymentCancel.
                switch (transactionType)
                {
                    case TransactionType.Credit:
                    case TransactionType.Debet:
                    case TransactionType.Transfer:
                    case TransactionType.Debit:

                        // A stop before the request means nothing was sent, so nothing needs
                        // undoing. When decimalPlace is 2 the amount goes out in minor units,
                        // truncated, so 12.345 gives 1234. For any other value the fraction is
                        // simply cut, so 12.345 gives 12.
                        if (IsStop)
                        {
                            // Прервали операцию.
                            throw new DeviceException(ErrorStopStr);
                        }

                        // Отправка запроса.
                        result = _bank.Payment(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, currencyCode.ToString("0"));
                        
                        // Проверка результата.
                        TestTransactionResult(result);

                        // The stop came while the bank was working, so the approved payment is
                        // rolled back. TestResult prints the rollback check and throws if the
                        // rollback failed; otherwise the stop error is thrown.
                        if (IsStop)
                        {
                            // Прервали операцию.
                            result = _bank.RollbackTransaction(result);

                            TestResult(result);

                            throw new DeviceException(ErrorStopStr);
                        }
                        
                        // Печатаем чек.
                        try
                        {
                            // If printing fails after approval, the payment is rolled back and the
                            // print exception is rethrown. If the rollback itself fails,
                            // TestResult throws that error instead.
                            if (!string.IsNullOrEmpty(result.ResponseCode.Check))
                            {
                              OnPrintMessage(ParseCheck(result.ResponseCode.Check), result.CountCheckPrinted);
                            }
                        }
                        catch (Exception e)
                        {
                            result = _bank.RollbackTransaction(result);
                            TestResult(result);
                            throw;
                        }

                        // The approval codes come from ResponseCode, and the configured _mfo value
                        // is attached to each returned set.
                        return new PaymentParameters(summa, result.ResponseCode.ACode, result.ResponseCode.RCode, result.ResponseCode.Pan, _mfo, transactionType);

                    case TransactionType.CurrencyCreditSell:
                    case TransactionType.CurrencyDebetSell:
                    case TransactionType.CurrencyTransferSell:
                    case TransactionType.CurrencyDebitSell:

                        // Same pre-send stop check as on the payment path.
                        if (IsStop)
                        {
                            // Прервали операцию.
                            throw new DeviceException(ErrorStopStr);
                        }

                        // Отправка запроса.
                        if (paymentParameters != null && paymentParameters.IsCancelPayment && (paymentParameters.TransactionType == TransactionType.Credit
                            || paymentParameters.TransactionType == TransactionType.Debet
                            || paymentParameters.TransactionType == TransactionType.Transfer
                            || paymentParameters.TransactionType == TransactionType.Debit))
                        {
                            // Cancellation is used only when the caller sets IsCancelPayment on
                            // parameters from a base-type payment, and the original ACode is
                            // passed along. There is no stop check after sending, and print
                            // failures are ignored, so the result is returned even if printing
                            // fails.
                            result = _bank.PaymentCancel(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, paymentParameters.ACode, currencyCode.ToString("0"));

                            // Проверка результата.
                            TestTransactionResult(result);

                            try
                            {
                                if (!string.IsNullOrEmpty(result.ResponseCode.Check))
                                {
                                     OnPrintMessage(ParseCheck(result.ResponseCode.Check), result.CountCheckPrinted);
                                }
                                
                            }
                            catch (Exception e)
                            {
                            }
                            return new PaymentParameters(summa, result.ResponseCode.ACode, result.ResponseCode.RCode, result.ResponseCode.Pan, _mfo, transactionType);
                        }

                        // Otherwise a Return is made when there are no original parameters or they
                        // come from a base type. Any other original type is rejected as not
                        // supported.
                        if (paymentParameters == null || paymentParameters.TransactionType == TransactionType.Credit
                            || paymentParameters.TransactionType == TransactionType.Debet
                            || paymentParameters.TransactionType == TransactionType.Transfer
                            || paymentParameters.TransactionType == TransactionType.Debit)
                        {
                            result = _bank.Return(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, currencyCode.ToString("0"));

                            // Проверка результата.
                            TestTransactionResult(result);

                            // Same stop-and-rollback handling as on the payment path.
                            if (IsStop)
                            {
                                // Прервали операцию.
                                result = _bank.RollbackTransaction(result);

                                TestResult(result);

                                throw new DeviceException(ErrorStopStr);
                            }
                            
                            // Печатаем чек.
                            try
                            {
                                if (!string.IsNullOrEmpty(result.ResponseCode.Check))
                                {
                                    OnPrintMessage(ParseCheck(result.ResponseCode.Check), result.CountCheckPrinted);
                                }
                                
                            }
                            catch (Exception e)
                            {
                                // As with payments, a print failure rolls the refund back before
                                // rethrowing.
                                result = _bank.RollbackTransaction(result);
                                TestResult(result);
                                throw;
                            }

                            return new PaymentParameters(summa, result.ResponseCode.ACode, result.ResponseCode.RCode, result.ResponseCode.Pan, _mfo, transactionType);
                        }

                        throw new DeviceException(ErrorNotSupportStr);

                    case TransactionType.CurrencyCreditBuy:
                    case TransactionType.CurrencyDebetBuy:
                    case TransactionType.CurrencyTransferBuy:
                    case TransactionType.CurrencyDebitBuy:

                        // Buy variants only cancel. The original must be a base-type payment, and
                        // its ACode is passed to PaymentCancel.
                        if (paymentParameters.TransactionType == TransactionType.Credit
                            || paymentParameters.TransactionType == TransactionType.Debet
                            || paymentParameters.TransactionType == TransactionType.Transfer
                            || paymentParameters.TransactionType == TransactionType.Debit)
                        {
                            if (IsStop)
                            {
                                // Прервали операцию.
                                throw new DeviceException(ErrorStopStr);
                            }

                            result = _bank.PaymentCancel(decimalPlace == 2 ? (int)(currencySum * 100) : (int)currencySum, paymentParameters.ACode, currencyCode.ToString("0"));

                            // Проверка результата.
                            TestTransactionResult(result);

                            // Печатаем чек.
                            try
                            {
                                // Print failures are ignored here, so the cancel result is
                                // returned once the bank has approved it.
                                if (!string.IsNullOrEmpty(result.ResponseCode.Check))
                                {
                                    OnPrintMessage(ParseCheck(result.ResponseCode.Check), result.CountCheckPrinted);
                                }
                                
                            }
                            catch (Exception e)
                            {

                            }

                            return new PaymentParameters(summa, result.ResponseCode.ACode, result.ResponseCode.RCode, result.ResponseCode.Pan, _mfo, transactionType);
                        }

                        throw new DeviceException(ErrorNotSupportStr);

                    default:
                        // Any type outside the twelve handled cases is rejected.
                        throw new DeviceException(ErrorNotSupportStr);
                }
            }
            finally
            {
                // Runs on every exit, including thrown errors, so a stop request is cleared when
                // the transaction ends.
                IsStop = false;
            }
        }

        /// <summary> Получить состояние клавиши по коду. </summary>
        public bool OnKeyDown(char symbol)
        {
            return false;
        }

        /// <summary> Проверить наличие сообщений в терминале. </summary>
        public void CheckMessage()
        {

        }

        /// <summary> Очистить список сообщений терминала. </summary>
        public void ClearMessage()
        {
        }

        /// <summary>
        /// Lists each mode name in enum order except AutomaticWorkingPlace and WorkingPlaceControl.
        /// These are the allowed choices for the TransactionMode setting.
        /// </summary>
        private string[] GetBankTerminalTransactionModeDescriptions()
        {
            List<string> list = new List<string>();
            foreach (BankTerminalTransactionMode bttm in Enum.GetValues(typeof(BankTerminalTransactionMode)))
            {
                if (BankTerminalTransactionMode.AutomaticWorkingPlace != bttm && BankTerminalTransactionMode.WorkingPlaceControl != bttm)
                    list.Add(BankTerminalHelper.BankTerminalTransactionModeToString(bttm));
            }
            return list.ToArray();
        }
    }
}
