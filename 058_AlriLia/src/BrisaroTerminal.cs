/*
 * Connects a cash desk to a bank card terminal over TCP and turns its card payments, cancels,
 * refunds and bank reports into results the cash desk can use. The Parameters setter copies
 * settings into fields and builds the bank working folder, so it must run before Open. Open then
 * creates a VirtualTcpPrinter, whose text callback ProcessPrinterMessage routes each message by
 * its first character to fiscal printing, status lines, string input or bank messages. Open also
 * creates a BankOperations object, whose progress answers rewrite the second status line.
 * ExecuteTransaction picks the bank call, converts the amount to minor units and wraps the reply
 * in PaymentParameters. ProcessingResponseCode separately decodes a binary terminal reply into a
 * ResponseCode by fixed byte offsets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AlriLia.BaseTypes;
using AlriLia.Configuration;
using AlriLia.Events;
using AlriLia.JournalOfOperations;
using AlriLia.ProcessingResponse;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;

namespace AlriLia
{
    /// <summary>
    /// Holds one connection's state between Open and Close. _tmpSumma, _bankSplit and the two
    /// status lines are written during a transaction and read by the printer and answer callbacks.
    /// </summary>
    public class BrisaroTerminal : IBankTerminal
    {
        /// <summary>
        /// Built once in the constructor from the fields' initial values. The Parameters getter
        /// returns this array; the setter reads incoming values into fields and leaves this array
        /// as it is.
        /// </summary>
        private readonly Parameter[] _parametersDefault;

        private bool _isOpen;

        private BankOperations _bank;


        /// <summary>
        /// Set by Stop and checked before each bank call in ExecuteTransaction, whose finally block
        /// clears it. A Stop issued while no transaction is running therefore makes the next
        /// ExecuteTransaction fail once with the stop message.
        /// </summary>
        protected bool IsStop;

        /// <summary>
        /// Keys that tie each Parameter entry to the field it sets in the Parameters setter. A key
        /// with no case there is ignored.
        /// </summary>
        protected enum SettingsParameter
        {
            BankName = 1,
            WidthChechLine = 2,
            TimoutForConnection = 3,
            AttemptsCount = 4,
            Mfo = 5,
            TransactionMode = 6,
            DiscountBlock = 7,
            VirtualPrinterPort = 8,
            VirtualPrinterTimeout = 9,
            Master = 10,
            IsLoging = 11,
            SendInterval = 13,
            ValueRegex = 14,
            IsSco = 15
        }

        /// <summary>
        /// Selects which TransactionType groups CanExecuteTransaction allows. Until Parameters is
        /// assigned it holds the enum's default value.
        /// </summary>
        protected BankTerminalTransactionMode _transactionMode;
        /// <summary>
        /// These three stay 0 until the Parameters setter assigns them. The defaults shown in the
        /// settings list (39, 1000, 50) reach these fields only when that list is passed back
        /// through the setter.
        /// </summary>
        private int _checkLineLength;
        private int _timeOutForConnection;
        private int _attemptCounts;
        /// <summary>
        /// Local port and delay handed to VirtualTcpPrinter in Open. Changing them after Open has
        /// no effect until the next Open.
        /// </summary>
        private int _virtualPrinterPort = 5758;
        private int _virtualPrinterTimeout = 100;

        private VirtualTcpPrinter _vpr;
        /// <summary>
        /// Appended after every non-empty line of slip text sent for printing, so the receiver gets
        /// a 0x1A-terminated line for each printed row.
        /// </summary>
        private const char EndLineSymbol = (char) 0x1A;
        private bool _isBlockDiscount;
        /// <summary>
        /// Amount of the transaction in progress. It is stored only so OnUdpAnswer can show it in
        /// the progress text.
        /// </summary>
        private Money _tmpSumma;
        /// <summary>
        /// Default pattern: the first group captures everything before the last '=' that has at
        /// least one character after it. RegexFilter returns that part.
        /// </summary>
        private string _valueRegex = @"^(.+)[=].+";

        private const string ErrorNotSupportStr = "Данная транзакция не поддерживается";
        private const string ErrorStopStr = "Операция прервана";
        private int _sendInterval = 500;

        /// <summary>
        /// Set only in the Parameters setter as the application base folder + "Asino" + MFO +
        /// separator. It is null until then.
        /// </summary>
        private string _bankWorkingFolder;
        private string _bankReportCopyFile;
        private bool _isLoging;
        private bool _isSco;
        /// <summary>
        /// Two status lines. Index 0 is for general messages and index 1 for bank progress.
        /// OnStatusMessage publishes both joined by a newline.
        /// </summary>
        private readonly string[] _statusMessage = new string[2];
        private string _bankName = "Банк";
        private string _mfo = "";
        protected string Yes = "Да";
        protected string No = "Нет";
        private bool _isMaster = true;
        /// <summary>
        /// True means slips that arrive with code '2' are printed. False means they are collected
        /// into _bankSplit instead.
        /// </summary>
        private bool _isPrintCashierReceipt = true;
        /// <summary>
        /// Slip text collected during a transaction when cashier receipts are not printed. Lines
        /// are separated by Environment.NewLine, and the text is returned as
        /// PaymentParameters.TransactionInfo.
        /// </summary>
        private string _bankSplit = string.Empty;

        public BrisaroTerminal()
        {
            // Each entry pairs a SettingsParameter key with its initial value and caption. Choice
            // entries offer Yes/No strings, which the setter later compares against Yes or No. The
            // transaction mode choices exclude the withdraw modes.
            _parametersDefault = new[]
            {
                new Parameter((int) SettingsParameter.BankName, _bankName, 0, 50, "Название банка"),
                new Parameter((int) SettingsParameter.Mfo, _mfo, 0, 50, "МФО"),
                new Parameter((int) SettingsParameter.TransactionMode,
                    BankTerminalHelper.BankTerminalTransactionModeToString(_transactionMode),
                    GetBankTerminalTransactionModeDescriptions(),
                    "Режим работы"),
                new Parameter((int) SettingsParameter.WidthChechLine, 39, 28, 64, "Ширина чека(банк.закр.смены)", false),
                new Parameter((int) SettingsParameter.TimoutForConnection, 1000, 1000, 5000,
                    "Макс. время чтения/записи, мск", false),
                new Parameter((int) SettingsParameter.SendInterval, 500, 300, 2000,
                    "Интервал отправки сообщений, мск", false),
                new Parameter((int) SettingsParameter.AttemptsCount, 50, 10, 1000,
                    "Количество попыток", false),
                    new Parameter((int) SettingsParameter.VirtualPrinterPort, _virtualPrinterPort, 0, 10000,
                    "Порт виртуального принтера", false),
                new Parameter((int) SettingsParameter.DiscountBlock,
                    (_isBlockDiscount ? Yes : No), new[] {Yes, No},
                    "Запрет скидки"),
                     new Parameter((int) SettingsParameter.VirtualPrinterTimeout, _virtualPrinterTimeout, 10, 5000,
                    "Задержка вирт. принтера, мск", false),
                new Parameter((int)SettingsParameter.Master, _isMaster ? Yes : No, new[] { Yes, No },
                    "Режим Мастер"),
                new Parameter((int) SettingsParameter.IsLoging, _isLoging ? Yes : No, new[] {No, Yes},
                    "Включить логирование"),
                new Parameter((int) SettingsParameter.ValueRegex, _valueRegex, 0, 1000,
                    "Регулярное выражение фильтрации"),
                new Parameter((int)SettingsParameter.IsSco, _isSco ? Yes : No, new[] { Yes, No },
                    "Режим КСО"),
            };
        }

        #region IDevice Members

        /// <summary>
        /// Requires Parameters to have been assigned first, because _bankWorkingFolder is built
        /// only in that setter. The port supplies the terminal's IP address and port number. The
        /// timing, retry and logging settings are copied into the BankOperations configuration as
        /// they stand at this moment.
        /// </summary>
        public void Open(Port port)
        {
            if (!Directory.Exists(_bankWorkingFolder))
            {
                Directory.CreateDirectory(_bankWorkingFolder);
            }
            // The profile flag is inverted: when OtherPrintCashierReceipt is set, slips with code
            // '2' go into _bankSplit instead of being printed.
            _isPrintCashierReceipt = !CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.OtherPrintCashierReceipt];
            // ProcessPrinterMessage is passed in as the callback, so every text the terminal
            // prints through this virtual printer is routed by its leading code.
            _vpr = new VirtualTcpPrinter(ProcessPrinterMessage, _virtualPrinterPort, _virtualPrinterTimeout, _isLoging, _bankWorkingFolder);
            _bank = new BankOperations(new PosConfigurationInfo
            {
                BankFolderPath = _bankWorkingFolder,
                IpAddress = port.IPAddress,
                Port = port.Number,
                TimerInterval = _timeOutForConnection,
                SendInterval = _sendInterval,
                AttemptCounts = _attemptCounts,
                IsLoging = _isLoging,
                IsSco = _isSco
            });
            // Close removes this subscription before disposing the bank object.
            _bank.OnAnswer += OnUdpAnswer;

            _isOpen = true;
        }

        private void OnUdpAnswer(AnswerActionType type, int? messageNumber = null)
        {
            var message = string.Empty;
            switch (type)
            {
                case AnswerActionType.Start:
                case AnswerActionType.InProgress:
                case AnswerActionType.Busy:
                case AnswerActionType.CounterError:
                    message = String.Format("Выполняется оплата {0}.......{1}", _tmpSumma.ToString("C"), messageNumber);
                    break;
                case AnswerActionType.Done:
                    message = String.Format("Одобрено!");
                    break;
                case AnswerActionType.Denied:
                    message = String.Format("Не выполнено!");
                    break;
                case AnswerActionType.TimeOut:
                    // In self-checkout mode the hint about pressing ESC is left out. Otherwise the
                    // same no-connection text ends with that hint.
                    message = _isSco ? 
                        $"Нет связи с банковским терминалом.......{messageNumber}." : 
                        $"Нет связи с банковским терминалом.......{messageNumber}. Для отмены операции нажмите ESC.";
                    break;
            }
            OnStatusMessage(message, 1);
        }

        private void ProcessPrinterMessage(string message)
        {
            if (String.IsNullOrEmpty(message))
            {
                return;
            }
            var firstSymbol = message[0];
            message = message.Substring(1);
            message = message.Replace("\u0004", "");

            bool needOpenShiber = false;
            switch (firstSymbol)
            {
                // Codes 0, 1, 4 and 5 print the payload. Cases '2' and '3' jump here as well, with
                // needOpenShiber carrying true from '3' so the slip is marked for the client. A
                // payload of only whitespace prints nothing.
                case '0':
                case '1':
                case '4':
                case '5':
                    {
                        message = message.Replace("\u0004", "");
                        if (message.Trim().Length != 0)
                        {
                            // Blank lines are dropped and carriage returns removed. For example,
                            // "A\r\n\nB\n" becomes "A" + 0x1A + "B" + 0x1A.
                            List<string> splitMessage = new List<string>(message.Split('\n'));
                            string toGoFiscal = String.Empty;
                            foreach (var s in splitMessage)
                            {
                                if (!String.IsNullOrEmpty(s.Trim()))
                                {
                                    toGoFiscal += s.Replace("\r", "") + EndLineSymbol;
                                }
                            }
                            PrintMessageInFiscal(toGoFiscal, needOpenShiber);
                        }
                    }
                    break;
                // Shows a completion status first. Then the slip is printed, or, when cashier
                // receipts are off, appended to _bankSplit with a newline between successive
                // slips.
                case '2':
                    OnStatusMessage("     Операция завершена.");
                    if (_isPrintCashierReceipt)
                    {
                        goto case '0';
                    }

                    if (!String.IsNullOrEmpty(_bankSplit))
                    {
                        _bankSplit += Environment.NewLine;
                    }

                    _bankSplit += message.Replace("\u0004", "");
                    break;
                // The status asks the cashier to tear off the slip. The slip is then printed with
                // IsForClient set.
                case '3':
                    needOpenShiber = true;
                    OnStatusMessage("     Оторвите чек. Нажмите ВВОД на банковском терминале.");
                    goto case '0';
                case '6':
                    //Данные о карте
                    OnStatusMessage(message);
                    break;
                // The trailing newlines are removed before RegexFilter runs, so the default
                // pattern does not capture them. The filtered value is raised through
                // StringDataInputed.
                case '7':
                    //Банк запрашивает строку
                    {
                        message = message.TrimEnd('\n');
                        message = RegexFilter(message);
                        OnStringDataInputed(message);
                    }
                    break;
                // The payload is space-separated: two fields converted by ToByteArray, then a flag
                // byte, an optional ASCII field and an optional card-number field. The fields are
                // concatenated in that order and passed to the bank as an external message.
                case '8':
                    {
                        message = message.TrimEnd('\n');

                        List<byte> responseMessage = new List<byte>();
                        string[] splitResponse = message.Split(' ');
                        byte flag;
                        // Fewer than three fields, or a flag outside 0–255 or not numeric, drops
                        // the message silently.
                        if (splitResponse.Length < 3 || !Byte.TryParse(splitResponse[2], out flag))
                        {
                            break;
                        }
                        responseMessage.AddRange(splitResponse[0].ToByteArray());
                        responseMessage.AddRange(splitResponse[1].ToByteArray());
                        responseMessage.Add(flag);

                        if (splitResponse.Length > 3)
                        {
                            responseMessage.AddRange(Encoding.ASCII.GetBytes(splitResponse[3]));
                        }

                        // The card field always occupies exactly 19 bytes. For example, "12345"
                        // becomes "12345" followed by fourteen ASCII 'F' bytes, and a longer value
                        // is cut to 19.
                        if (splitResponse.Length > 4)
                        {
                            //pad to 19 bytes
                            byte[] pan = Encoding.ASCII.GetBytes("FFFFFFFFFFFFFFFFFFF");
                            byte[] panBytes = Encoding.ASCII.GetBytes(splitResponse[4]);
                            Array.Copy(panBytes, pan, Math.Min(panBytes.Length, pan.Length));
                            responseMessage.AddRange(pan);
                        }
                        var bytes = responseMessage.ToArray();

                        _bank.IncludeExternalMessage(bytes);
                    }
                    break;
                default:
                    Console.WriteLine(message);
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes before disposing so no progress answer reaches OnUdpAnswer during or after
        /// teardown. Open must have run, since _bank and _vpr are created there.
        /// </summary>
        public void Close()
        {
            _bank.OnAnswer -= OnUdpAnswer;
            _bank.Dispose();
            _vpr.Dispose();
        }

        /// <summary>
        /// Returns the same constructor-built array for every port type, and GetDefaultParameters
        /// returns it too.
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
        /// Checks the given type against PortTypes, which contains only TCP.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (PortType porttype in PortTypes)
            {
                if (porttype == portType)
                {
                    return true;
                }
            }

            return false;
        }

        public PortType[] PortTypes
        {
            get { return new[] {PortType.TCP}; }
        }

        public string DeviceName
        {
            get { return "BRISARO"; }
        }

        public string DeviceFriendlyName
        {
            get { return "Aisino v37"; }
        }

        public Port DefaultPort
        {
            get { return new Port(PortType.TCP, 5757, "192.168.1.2"); }
        }

        /// <summary>
        /// Each incoming parameter is matched on its key and copied into a field. The working
        /// folder and report copy path are rebuilt afterwards from the MFO as it stands at that
        /// point.
        /// </summary>
        public Parameter[] Parameters
        {
            get { return _parametersDefault; }
            set
            {
                foreach (var parameter in value)
                {
                    switch (parameter.Key)
                    {
                        case (int) SettingsParameter.BankName:
                            _bankName = parameter.StringValue;
                            break;
                        case (int) SettingsParameter.WidthChechLine:
                            _checkLineLength = parameter.IntValue;
                            break;
                        case (int) SettingsParameter.TimoutForConnection:
                            _timeOutForConnection = parameter.IntValue;
                            break;
                        case (int)SettingsParameter.SendInterval:
                            _sendInterval = parameter.IntValue;
                            break;
                        case (int) SettingsParameter.AttemptsCount:
                            _attemptCounts = parameter.IntValue;
                            break;
                        case (int) SettingsParameter.Mfo:
                            _mfo = parameter.StringValue;
                            break;
                        case (int) SettingsParameter.TransactionMode:
                            _transactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(
                                (string) parameter.StringValue);
                            break;
                        case (int) SettingsParameter.DiscountBlock:
                            // Discount blocking turns on only for exactly Yes. The Master, logging
                            // and self-checkout flags below turn on for any value other than No.
                            _isBlockDiscount = parameter.StringValue == Yes;
                            break;
                        case (int) SettingsParameter.VirtualPrinterPort:
                            _virtualPrinterPort = parameter.IntValue;
                            break;
                        case (int) SettingsParameter.VirtualPrinterTimeout:
                            _virtualPrinterTimeout = parameter.IntValue;
                            break;
                        case (int)SettingsParameter.Master:
                            _isMaster = parameter.StringValue != No;
                            break;
                        case (int) SettingsParameter.IsLoging:
                            _isLoging = parameter.StringValue != No;
                            break;
                        case (int) SettingsParameter.ValueRegex:
                            _valueRegex = parameter.StringValue;
                            break;
                        case (int)SettingsParameter.IsSco:
                            _isSco = parameter.StringValue != No;
                            break;
                    }
                }
                // The MFO becomes a subfolder, so each MFO value has its own working folder and
                // its own BankReport.cur copy.
                _bankWorkingFolder = AppDomain.CurrentDomain.BaseDirectory + @"Asino" +
                                     Path.DirectorySeparatorChar + this._mfo + Path.DirectorySeparatorChar;
                _bankReportCopyFile = _bankWorkingFolder + @"BankReport.cur";
            }
        }

        public bool IsOpened
        {
            get { return _isOpen; }
        }

        /// <summary>
        /// Each group of transaction types is allowed only in its matching mode. For example,
        /// Payment, Cancel and PaymentReturn need mode All, and PaymentWithCash needs CardAndCash.
        /// Any other type is refused.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.Payment:
                case TransactionType.Cancel:
                case TransactionType.PaymentReturn:
                    return BankTerminalTransactionMode.All == _transactionMode;
                case TransactionType.PaymentWithCash:
                case TransactionType.PaymentCancelWithCash:
                case TransactionType.PaymentReturnWithCash:
                    return BankTerminalTransactionMode.CardAndCash == _transactionMode;
                case TransactionType.PaymentWithCertificate:
                case TransactionType.PaymentCancelWithCertificate:
                case TransactionType.PaymentReturnWithCertificate:
                    return BankTerminalTransactionMode.CardAndCertificate == _transactionMode;
                case TransactionType.PaymentWithDiscountCard:
                case TransactionType.PaymentCancelWithDiscountCard:
                case TransactionType.PaymentReturnWithDiscountCard:
                    return BankTerminalTransactionMode.CardAndDicountCard == _transactionMode;
            }
            return false;
        }

        /// <summary>
        /// Throws when the result is marked Error or carries any Error object. TestResult only
        /// covers the first case, so both checks are called after each bank call.
        /// </summary>
        private void TestTransactionResult(TransactionResult transactionResult)
        {
            if (transactionResult.Result == ResultType.Error || transactionResult.Error != null)
            {
                throw new DeviceException(transactionResult.Error.ErrorDescription);
            }
        }

        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            return new TransactionInfoParameter[0];
        }

        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        {
        }

        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
        }

        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            return null;
        }

        /// <summary>
        /// The flag stops ExecuteTransaction before its next bank call. The bank object is also
        /// told to stop, provided Open has created it.
        /// </summary>
        public void Stop()
        {
            IsStop = true;

            _bank?.Stop();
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
        /// Replaces one of the two lines and republishes both joined by a newline. A null line is
        /// joined as empty text. line must be 0 or 1.
        /// </summary>
        protected void OnStatusMessage(string message, int line = 0)
        {
            _statusMessage[line] = message;
            var ea = new MessageEventArgs(String.Join(Environment.NewLine, _statusMessage));
            StatusMessage?.Invoke(this, ea);
        }

        /// <summary>
        /// Only a master cash desk closes the bank session. Failure shows the bank's error
        /// description and success shows a confirmation.
        /// </summary>
        public void CloseWorkDay()
        {
            if (_isMaster)
            {
                var result = _bank.SessionClose(BankName);
                OnStatusMessage(result.Result == ResultType.Error ?
                result.Error.ErrorDescription :
                "Смена по банку закрыта успешно.");
            }
        }

        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных поддерживается!");
        }

        /// <summary>
        /// Returns "code|text" strings: 0 means success, 1 a local problem such as a file error,
        /// and 2 a bank refusal or an unavailable action. An empty string means nothing to report,
        /// which is also what an unknown command id returns.
        /// </summary>
        public object ExecuteUserCommand(int commandId, object commandData)
        {
            string result = "";
            TransactionResult res;
            switch (commandId)
            {
                case 1://отчет(ФИЗИЧЕСКАЯ КЛАВИШУРА - ЧЕК)

                    res = _bank.SessionReport(ReportType.ShortReport, BankName, _checkLineLength);

                    if (res.Result == ResultType.Error)
                    {
                        result = "2|Отчёт не получен ошибка:\n" + res.Error.ErrorDescription;
                    }
                    else
                    {
                        try
                        {
                            // The report is saved before printing so command 5 can reprint it
                            // later. A save failure sets result code 1, but the report is still
                            // printed.
                            if (!String.IsNullOrEmpty(res.Check))
                            {
                                File.WriteAllText(_bankReportCopyFile, res.Check);
                            }
                        }
                        catch (Exception e)
                        {
                            result = "1|Ошибка сохранения отчета.\n" + e.Message;
                        }
                        if (!String.IsNullOrEmpty(res.Check))
                        {
                            PrintMessageInFiscal(res.Check, false);
                        }
                    }
                    break;
                // Same flow as the short report but for the operation register. It overwrites the
                // same copy file, so command 5 reprints whichever report ran last.
                case 2://реестр операций(чек)

                    res = _bank.SessionReport(ReportType.OperationRegister, BankName, _checkLineLength);

                    if (res.Result == ResultType.Error)
                    {
                        result = "2|Отчёт не получен ошибка:\n" + res.Error.ErrorDescription;
                    }
                    else
                    {
                        try
                        {
                            if (!String.IsNullOrEmpty(res.Check))
                            {
                                File.WriteAllText(_bankReportCopyFile, res.Check);
                            }
                        }
                        catch (Exception e)
                        {
                            result = "1|Ошибка сохранения отчета.\n" + e.Message;
                        }
                        if (!String.IsNullOrEmpty(res.Check))
                        {
                            PrintMessageInFiscal(res.Check, false);
                        }
                    }
                    break;
                // No bank call is made; the returned text and status only tell the cashier how to
                // run the check on the terminal itself.
                case 3://проверка связи(ФИЗИЧЕСКАЯ КЛАВИШУРА - СВЯЗЬ)
                    result = "2| Проверка связи выполняется вручном  режиме. Для этого:\n 1) На терминале нажмите \"ВЫХОД\"\n2) " +
                                "Затем кнопкой вниз выберите \"Проверка связи\"\n3) Затем нажмите \"Ввод\"";
                    OnStatusMessage("Проверка выполгяется вручную");
                    break;
                // Closing the session is refused unless this desk is the master.
                case 4: //закрытие смены
                    if (_isMaster)
                    {
                        res = _bank.SessionClose(BankName);
                        if (res.Result == ResultType.Error)
                        {
                            result = "2|Смена не закрыта:\n" + res.Error.ErrorDescription;
                        }
                        else
                        {
                            result += "0|Смена по банку закрыта успешно.";
                        }
                    }
                    else
                    {
                        result = "2|Смена не закрыта:\nНе доступно в режиме дополнительной кассы";
                    }
                    break;
                // Reprints the saved report under a centred copy heading sized to the check width.
                // A missing or unreadable file yields code 1.
                case 5: //Копия последнего финансового отчета(ФИЗИЧЕСКАЯ КЛАВИШУРА - КОПИЯ)
                    try
                    {
                        string bnkReport = File.ReadAllText(_bankReportCopyFile);
                        if (!String.IsNullOrEmpty(bnkReport))
                        {
                            PrintMessageInFiscal(
                                JournalOperationsManagerTxt.CreateMidLine("!!! К О П И Я !!!", _checkLineLength) +
                                bnkReport, false);
                        }
                    }
                    catch (Exception)
                    {
                        result = "1|Отчет не найден.";

                    }
                    break;
                // After the bank-side cancel succeeds, the client slips stored on the current
                // receipt are cleared, when a receipt exists.
                case 7:
                    try
                    {
                        _bank.CancelOldUn();
                        result = "0|Оперция отмены выполнена!";
                        var receipt = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                        ((IReceiptPrint) receipt)?.BankTerminalClientSlips?.Clear();
                    }
                    catch (Exception e)
                    {
                        result = "1|Не удается выполнить отмену оплаты. " + e.Message;
                        Log.Write(e, this);
                    }
                    break;
            }
            return result;
        }

        public string BankName
        {
            get { return _bankName; }
            set { _bankName = value; }
        }

        public bool IsOfflineMode
        {
            get { return false; }
        }

        public BankTerminalTransactionMode TransactionMode
        {
            get { return _transactionMode; }
        }

        /// <summary>
        /// Throws only when the result is marked Error and also carries an Error object.
        /// </summary>
        private void TestResult(TransactionResult result)
        {
            if (result.Result == ResultType.Error && result.Error != null)
            {
                throw new DeviceException(result.Error.ErrorDescription);
            }
        }

        // ReSharper disable once CyclomaticComplexity
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters,
            TransactionType transactionType, TransactionInfoParameter[] extParameters,
            decimal currencySum, int currencyCode, byte decimalPlace)
        {
            // All exceptions, including the DeviceExceptions raised here, are rewrapped with a
            // general failure prefix. The finally block always clears IsStop. Payments call
            // Payment. Cancels call PaymentCancel when the original card payment is marked for
            // cancel, and otherwise call Return, which waits for the card. Return types call
            // PaymentCancel with the original payment's codes and card number.
            try
            {
                // Resetting here keeps slip text and status lines from a previous transaction out
                // of this one.
                _bankSplit = string.Empty;
                ClearLocalMessage();
                // With discount blocking on, a current receipt with any discount above zero is
                // refused before the terminal is contacted.
                if (_isBlockDiscount)
                {
                    var slotManager = CashDeskDomainService.GetUniqueInstance().Slots;
                    if (slotManager?.CurrentReceipt?.TotalDiscount.DecimalAmount > Decimal.Zero)
                    {
                        throw new DeviceException("Чек содержит скидки. Использование типа оплаты запрещено.");
                    }
                }
                _tmpSumma = summa;
                TransactionResult result;
                switch (transactionType)
                {
                    case TransactionType.Payment:
                    case TransactionType.PaymentWithCash:
                    case TransactionType.PaymentWithCertificate:
                    case TransactionType.PaymentWithDiscountCard:
                        if (IsStop)
                            throw new DeviceException(ErrorStopStr);
                        OnStatusMessage("Оплата Картой. Ожидание карты.");
                        // With two decimal places the amount is sent in minor units, for example
                        // 12.34 becomes 1234. Otherwise the cast truncates, so 12.99 becomes 12.
                        result = _bank.Payment(decimalPlace == 2
                                                    ? (int) (currencySum*100)
                                                    : (int) currencySum, currencyCode.ToString("0"));
                        TestTransactionResult(result);
                        TestResult(result);
                        // The result carries the bank's UN as text, the RRN and card number from
                        // the response, the configured MFO, and any slip text collected in
                        // _bankSplit.
                        return new PaymentParameters(summa, result.ResponseCode.UN.ToString("0"),
                                                     result.ResponseCode.RRN, result.ResponseCode.Pan,
                                                     _mfo, transactionType){TransactionInfo = _bankSplit };

                    case TransactionType.Cancel:
                    case TransactionType.PaymentCancelWithCash:
                    case TransactionType.PaymentCancelWithCertificate:
                    case TransactionType.PaymentCancelWithDiscountCard:
                        if (IsStop)
                            throw new DeviceException(ErrorStopStr);
                        // Taken only when the original is a card payment of one of the four
                        // payment types and is flagged as a cancel payment. The bank cancel then
                        // uses its ACode, RCode and CardNumber.
                        if (paymentParameters != null &&
                            paymentParameters.IsCancelPayment &&
                            (paymentParameters.TransactionType == TransactionType.Payment ||
                             paymentParameters.TransactionType == TransactionType.PaymentWithCash ||
                             paymentParameters.TransactionType == TransactionType.PaymentWithCertificate ||
                             paymentParameters.TransactionType == TransactionType.PaymentWithDiscountCard))
                        {
                            if (IsStop)
                                throw new DeviceException(ErrorStopStr);

                            OnStatusMessage("Отмена по карте");
                            result = _bank.PaymentCancel(decimalPlace == 2
                                                             ? 
                                                             (int) (currencySum*100)
                                                             : 
                                                             (int) currencySum, 
                                                             paymentParameters.ACode, currencyCode.ToString("0"),
                                                         paymentParameters.RCode, 
                                                         paymentParameters.CardNumber
                                );
                            TestTransactionResult(result);
                            TestResult(result);
                            return new PaymentParameters(summa, result.ResponseCode.UN.ToString("0"),
                                                         result.ResponseCode.RRN,
                                                         result.ResponseCode.Pan, _mfo, transactionType){TransactionInfo = _bankSplit};
                        }
                        // Reached when no original payment is given or the original is not flagged
                        // for cancel. A card refund is then performed instead.
                        if (paymentParameters == null ||
                                 paymentParameters.TransactionType == TransactionType.Payment ||
                                 paymentParameters.TransactionType == TransactionType.PaymentWithCash ||
                                 paymentParameters.TransactionType == TransactionType.PaymentWithCertificate ||
                                 paymentParameters.TransactionType == TransactionType.PaymentWithDiscountCard)
                        {
                            if (IsStop)
                                throw new DeviceException(ErrorStopStr);
                            OnStatusMessage("Возврат по карте. Ожидание карты.");
                            result = _bank.Return(decimalPlace == 2
                                                      ?
                                                      (int) (currencySum*100)
                                                      : (int) currencySum, currencyCode.ToString("0"));
                            TestTransactionResult(result);
                            TestResult(result);
                            return new PaymentParameters(summa, result.ResponseCode.UN.ToString("0"),
                                                         result.ResponseCode.RRN, result.ResponseCode.Pan,
                                                         _mfo, transactionType){TransactionInfo = _bankSplit};
                        }
                        throw new DeviceException(ErrorNotSupportStr);
                    case TransactionType.PaymentReturn:
                    case TransactionType.PaymentReturnWithCash:
                    case TransactionType.PaymentReturnWithCertificate:
                    case TransactionType.PaymentReturnWithDiscountCard:
                        // paymentParameters must not be null here, since its TransactionType is
                        // read directly.
                        if (paymentParameters.TransactionType == TransactionType.Payment ||
                            paymentParameters.TransactionType == TransactionType.PaymentWithCash ||
                            paymentParameters.TransactionType == TransactionType.PaymentWithCertificate ||
                            paymentParameters.TransactionType == TransactionType.PaymentWithDiscountCard)
                        {
                            if (IsStop)
                                throw new DeviceException(ErrorStopStr);
                            OnStatusMessage("Отмена по карте");
                            result = _bank.PaymentCancel(decimalPlace == 2
                                                             ? 
                                                             (int)(currencySum * 100)
                                                             : 
                                                             (int)currencySum, 
                                                             paymentParameters.ACode, currencyCode.ToString("0"),
                                                         paymentParameters.RCode, 
                                                         paymentParameters.CardNumber
                                );
                            TestTransactionResult(result);
                            TestResult(result);
                            return new PaymentParameters(summa, result.ResponseCode.UN.ToString("0"),
                                                         result.ResponseCode.RRN,
                                                         result.ResponseCode.Pan, _mfo, transactionType){TransactionInfo = _bankSplit};
                        }
                        throw new DeviceException(ErrorNotSupportStr);
                    default:
                        throw new DeviceException(ErrorNotSupportStr);
                }
            }
            catch (Exception e)
            {
                // The original message is kept after the prefix and a newline, so an inner
                // DeviceException text is still visible to the caller.
                throw new DeviceException(
                    "Ошибка при проведении операции!" + Environment.NewLine + e.Message);
            }
            finally
            {
                // Runs on success and on failure, so a Stop affects at most the transaction that
                // sees it.
                IsStop = false;
            }
        }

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

        /// <summary>
        /// Nulls both status lines without raising StatusMessage; the next OnStatusMessage
        /// publishes the cleared state.
        /// </summary>
        protected void ClearLocalMessage()
        {
            _statusMessage[0] = null;
            _statusMessage[1] = null;
        }

        public event StringDataInputedEventHandler StringDataInputed;

        public event StatusMessageEventHandler StatusMessage;

        public event PrintMessageEventHandler PrintMessage;

        protected void OnStringDataInputed(string message)
        {
            var ea = new StringDataInputedEventArgs(message, false);
            StringDataInputed?.Invoke(this, ea);
        }

        /// <summary>
        /// Shows a waiting status first, then raises PrintMessage with the text. isClientSplit
        /// becomes IsForClient on the event arguments.
        /// </summary>
        private void PrintMessageInFiscal(string text, bool isClientSplit)
        {
            OnStatusMessage("Ожидайте! Идет печать чека.");
            var ea = new MessageEventArgs(text)
            {
                IsForClient = isClientSplit
            };
            PrintMessage?.Invoke(this, ea);
        }

        /// <summary>
        /// Lists every transaction mode except CashWithdraw and EmoneyWithdraw, as the strings the
        /// Parameters setter later converts back.
        /// </summary>
        private string[] GetBankTerminalTransactionModeDescriptions()
        {
            List<string> returnString = new List<string>();
            foreach (BankTerminalTransactionMode value in Enum.GetValues(typeof (BankTerminalTransactionMode)))
            {
                if (BankTerminalTransactionMode.CashWithdraw != value &&
                    BankTerminalTransactionMode.EmoneyWithdraw != value)
                {
                    returnString.Add(BankTerminalHelper.BankTerminalTransactionModeToString(value));
                }
            }
            return returnString.ToArray();
        }

        /// <summary>
        /// The pattern is rebuilt from _valueRegex on every call, so a changed setting applies at
        /// once, and an invalid pattern throws here. On a match the first non-empty capture group
        /// replaces the value. For example, "1234=56" gives "1234". Without a match or any
        /// non-empty group the value is returned unchanged.
        /// </summary>
        private string RegexFilter(string value)
        {
            Regex regex = new Regex(_valueRegex);
            if (regex.IsMatch(value))
            {
                var match = regex.Match(value);
                var groupCollection = match.Groups;
                for (int i = 1; i < groupCollection.Count; i++)
                {
                    if (!String.IsNullOrEmpty(groupCollection[i].Value))
                    {
                        value = groupCollection[i].Value;
                        break;
                    }
                }
            }
            return value;
        }
    }

    namespace ProcessingResponse
    {
        /// <summary>
        /// Decodes a binary terminal reply. Byte 0 is the status. An approved reply holds the UN in
        /// bytes 1–8, the RRN in 9–20, the cancel flag in 21, the operation type in 22, the amount
        /// in 23–26, the currency in 27–28, the card number in 29–47 and user data from 48 onward.
        /// </summary>
        class ProcessingResponseCode
        {
            /// <summary>
            /// Covers bytes 0 through 47, so every fixed field of an approved reply can be read
            /// without running past the end.
            /// </summary>
            private const int ApprovedResponseMinLength = 48;

            /// <summary>
            /// A null or empty array, or an unknown status byte, throws. Status 0 returns a
            /// ResponseCode with Approved false, and status 3 marks it Busy. Only status 2 fills
            /// the fields.
            /// </summary>
            internal static ResponseCode ProcessingResponse(byte[] response)
            {
                if (response == null || response.Length == 0)
                {
                    throw new Exception("Неизвестный тип ответа.");
                }
                var responseCode = new ResponseCode();
                switch (response[0])
                {
                    case 0:
                        responseCode.Approved = false;
                        break;
                    case 3:
                        responseCode.Busy = true;
                        break;
                    case 2:
                        // A reply shorter than 48 bytes is rejected before any field is read.
                        if (response.Length < ApprovedResponseMinLength)
                        {
                            throw new Exception("Некорректная длина ответа.");
                        }
                        responseCode.Approved = true;
                        responseCode.RRN = GetRRN(response);
                        responseCode.FlagCancel = GetFlagCancel(response);
                        responseCode.TypeOperation = GetTypeOperation(response);
                        responseCode.Summa = GetSumma(response);
                        responseCode.Currency = GetCurrency(response);
                        responseCode.Pan = GetPan(response);
                        responseCode.UserDatas = GetUserDatas(response);
                        responseCode.UN = GetUN(response);
                        // The timestamp comes from the local clock at decoding time, not from the
                        // reply.
                        responseCode.Time  = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                        break;
                    default:                        
                            throw new Exception("Неизвестный тип ответа.");
                }
                return responseCode;
            }

            /// <summary>
            /// The eight bytes are read in the machine's byte order by BitConverter.
            /// </summary>
            private static long GetUN(byte[] response)
            {
                return BitConverter.ToInt64(response, 1);                
            }

            private static string GetUserDatas(byte[] response)
            {
                try
                {
                    // Everything from byte 48 on is returned as hyphen-separated hex pairs, such
                    // as "0A-1F". If BitConverter throws, for example when no bytes follow the
                    // fixed part, null is returned.
                    return BitConverter.ToString(response, 48);
                }
                catch
                {
                    return null;
                }
            }

            private static string GetPan(byte[] response)
            {
                return BytesToString(response, 29, 19);
            }

            /// <summary>
            /// The two-byte currency code is widened to Int32.
            /// </summary>
            private static Int32 GetCurrency(byte[] response)
            {
                return BitConverter.ToInt16(response, 27);
            }

            private static decimal GetSumma(byte[] response)
            {
                return (decimal)BitConverter.ToInt32(response, 23);
            }

            private static byte GetTypeOperation(byte[] response)
            {
                return response[22];
            }

            private static byte GetFlagCancel(byte[] response)
            {
                return response[21];
            }

            private static string GetRRN(byte[] response)
            {
                return BytesToString(response, 9, 12);
            }

            /// <summary>
            /// Each byte becomes the char with the same code, with no trimming or decoding. For
            /// example, bytes 0x34 0x32 give "42". The caller must ensure offset + length is within
            /// the array.
            /// </summary>
            private static string BytesToString(byte[] bytes, int offset, int length)
            {
                string returnString = "";
                for (int i = 0; i < length; i++)
                {
                    returnString += ((char)bytes[offset + i]).ToString();
                }
                return returnString;
            }
        }

        /// <summary>
        /// Result of ProcessingResponseCode. Only Approved is internal; the other fields stay at
        /// their defaults unless the status was 2.
        /// </summary>
        public class ResponseCode
        {
            internal Boolean Approved { get; set; }

            public Boolean Busy { get; set; }

            public string RRN { get; set; }

            public Byte FlagCancel { get; set; }

            public Byte TypeOperation { get; set; }

            public decimal Summa { get; set; }

            public Int32 Currency { get; set; }

            public string Pan { get; set; }

            public string UserDatas { get; set; }

            public long UN { get; set; }

            public  string Time { get; set; }
        }
    }
}
