/*
 * Pays for a sale with a gift certificate through the bank-terminal device interfaces, and undoes
 * such payments, by calling a present-card web service whose URL comes from configuration XML read
 * once in the constructor. ExecuteTransaction runs under a lock. It clears the pending input and
 * the stop flag, then polls every 50 ms until VirtualPort supplies a code matching the configured
 * pattern or Stop is called. It then checks the card's status, dates and balance and redeems it.
 * The result stores the receipt barcode and open time joined by '|', and cancellation and return
 * calls later split that string to rebuild the purchase identifier sent back to the service.
 * GetAccountsInfo runs the same card checks to report a balance without redeeming anything.
 */
namespace SetOmniDiscount {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using QuaneRen.Devices;
    using QuaneRen.Devices.BankTerminals;
    using QuaneRen.Globals;
    using QuaneRen.Globals.Units;
    using System.Threading;
    using QuaneRen.MP2003.CashDesk.Globals;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using SetOmniDiscount.SetProcessing;
    using QuaneRen.MP2003.Globals.CashDesk;
    using System.Xml.Serialization;
    using SetOmniDiscount.Configuration;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Implements both device interfaces; its settings are exchanged with the host through
    /// Parameters, and its usable state through Open, Close and IsOpen.
    /// </summary>
    public class GiftCardBankTerminal : IBankTerminal, IDevice {
        /// <summary>
        /// Keys for the three settings exposed through Parameters; the setter matches on these
        /// numbers, so renumbering them changes which stored value lands in which field.
        /// </summary>
        private enum SettingsParameter : int {
            BankName = 1,
            BankMfo,
            TransactionMode,
        }

        /// <summary>
        /// Set by the constructor and by Open and Close; ExecuteTransaction refuses to run while it
        /// is false.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Display name until the Parameters setter replaces it; it also appears in the
        /// not-initialised error message.
        /// </summary>
        private string _bankName = "ПС SetOmni";
        /// <summary>
        /// Pattern a code must match to count as a certificate; null when the configuration gives a
        /// blank pattern, and then any non-empty input is accepted.
        /// </summary>
        private readonly Regex _regExPresentCards;
        /// <summary>
        /// Copied into every PaymentParameters this class returns; empty until set through
        /// Parameters.
        /// </summary>
        private string _bankMfo = string.Empty;
        /// <summary>
        /// Cash profile whose binary parameter holds the configuration XML; read only in the
        /// constructor.
        /// </summary>
        private readonly CashProfile _profile;
        /// <summary>
        /// Decides through CanExecuteTransaction which transaction types are accepted; replaced by
        /// the Parameters setter and exposed read-only through the explicit interface property.
        /// </summary>
        protected BankTerminalTransactionMode TransactionMode = BankTerminalTransactionMode.Cashless;

        #region IBankTerminal Members

        public string BankName {
            get {
                return _bankName;
            }
        }
        /// <summary>
        /// Set by Stop and cleared at the start of each transaction; the input loop throws
        /// 'operation interrupted' once it sees true.
        /// </summary>
        private bool isStopped = false;
        /// <summary>
        /// Serialises ExecuteTransaction calls, so only one payment waits for certificate input at
        /// a time.
        /// </summary>
        private readonly object _transactionLocker = new object();
        /// <summary>
        /// Null when the profile parameter was missing or could not be read; every service call
        /// takes the service URL from it.
        /// </summary>
        private readonly SetOmniDiscount.Configuration.Configuration _configuration;
        /// <summary>
        /// Single-slot buffer between VirtualPort and the input loop: VirtualPort fills it only
        /// when it is empty, the loop takes it on a match or clears it on a mismatch, and each
        /// transaction starts by emptying it.
        /// </summary>
        string virtualPortMessage = "";

        public event PrintMessageEventHandler PrintMessage;
        public event StatusMessageEventHandler StatusMessage;

        /// <summary>
        /// No offline mode; OfflineAuthorization below does nothing.
        /// </summary>
        public bool IsOfflineMode {
            get {
                return false;
            }
        }

        /// <summary>
        /// Each transaction family is allowed in exactly one mode. For example, with
        /// TransactionMode set to Cash only GuaranteeReturn, ReserveReturn and CancellationReturn
        /// return true, and Guarantee returns false. Types not listed are refused in every mode.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType) {
            switch (transactionType) {
                case TransactionType.Guarantee:
                case TransactionType.Reserve:
                case TransactionType.Cancellation:
                    return TransactionMode == BankTerminalTransactionMode.Cashless;
                case TransactionType.GuaranteeReturn:
                case TransactionType.ReserveReturn:
                case TransactionType.CancellationReturn:
                    return TransactionMode == BankTerminalTransactionMode.Cash;
                case TransactionType.GuaranteeAndCash:
                case TransactionType.ReserveAndCash:
                case TransactionType.CancellationAndCash:
                    return TransactionMode == BankTerminalTransactionMode.CashlessAndCash;
                default:
                    return false;
            }
        }

        /// <summary>
        /// No extended parameters are used, so there is nothing to validate.
        /// </summary>
        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType) {
        }

        /// <summary>
        /// Guarantee types pay by certificate, Reserve types undo an earlier payment, and
        /// Cancellation types act on the earlier payment according to that payment's own
        /// TransactionType. Any case whose preconditions are not met breaks out to the final 'not
        /// supported' exception. Exceptions other than DeviceException are rewrapped as
        /// DeviceException with the same message.
        /// </summary>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace) {
            lock (_transactionLocker) {
                try
                {
                    // Both resets must happen before the input loop; otherwise a Stop or a code
                    // left over from an earlier transaction would end or feed this one at once.
                    isStopped = false;
                    virtualPortMessage = string.Empty;

                    // Checked inside the try block, so the caller receives this DeviceException
                    // unchanged.
                    if (!IsOpen)
                    {
                        throw new DeviceException("Банковский терминал [" + BankName + "] не инициализорован!");
                    }

                    if (!CanExecuteTransaction(transactionType))
                    {
                        throw new DeviceException("Транзакция не поддерживается!");
                    }

                    switch (transactionType)
                    {
                        case TransactionType.Guarantee:
                        case TransactionType.GuaranteeReturn:
                        case TransactionType.GuaranteeAndCash:
                            {
                                // Payment needs an open sale receipt; for any other receipt, or
                                // none, the case breaks and the method ends with 'not supported'.
                                Receipt receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
                                if (receipt != null && receipt.IsOpen && receipt.Type == Receipt.ReceiptType.Sale)
                                {
                                    OnStatusMessage("Введите подарочный сертификат!");
                                    string cardNumber = string.Empty;
                                    bool input = false;

                                    // Input is checked before the stop flag, so a code that
                                    // arrives together with Stop is still used. A non-matching
                                    // code is cleared so VirtualPort can accept the next one, and
                                    // the prompt is shown again.
                                    while (!input)
                                    {
                                        if (!string.IsNullOrEmpty(virtualPortMessage))
                                        {
                                            // With no configured pattern, any non-empty code is
                                            // taken as the certificate number.
                                            if (_regExPresentCards == null || _regExPresentCards.IsMatch(virtualPortMessage))
                                            {
                                                cardNumber = virtualPortMessage;
                                                input = true;
                                                break;
                                            }
                                            else
                                            {
                                                OnStatusMessage("Введенный код не является подарочным сертификатом!" + Environment.NewLine + "Введите подарочный сертификат!");
                                                virtualPortMessage = string.Empty;
                                            }
                                        }
                                        if (isStopped)
                                        {
                                            throw new DeviceException("Операция прервана!");
                                        }
                                        System.Threading.Thread.Sleep(50);
                                    }

                                    OnStatusMessage("Ожидайте! Идет процесс оплаты подарочным сертификатом!");
                                    // A new service proxy is created per call, pointed at the
                                    // configured URL.
                                    PresentCardsProcessingManagerService service = new PresentCardsProcessingManagerService();
                                    service.Url = _configuration.GetValue(ItemType.UrlSetPresentCards);

                                    //check balance
                                    presentCardInformationVO cardInformation = service.getPresentCardInformation(cardNumber);
                                    // A null reply is treated as failure before any field is read.
                                    if (cardInformation == null)
                                    {
                                        throw new DeviceException("Не удалось получить информацию по подарочному сертификату!");
                                    }

                                    // The card must report status Active. Blocked and Used get
                                    // their own messages; any other status, or no status at all,
                                    // gives the generic inactive message.
                                    if (!cardInformation.statusSpecified || cardInformation.status != cardStatus.Active)
                                    {
                                        switch (cardInformation.status)
                                        {
                                            case cardStatus.Blocked:
                                                throw new DeviceException("Подарочный сертификат заблокирован!");
                                            case cardStatus.Used:
                                                throw new DeviceException("Подарочный сертификат уже использован!");
                                        }
                                        throw new DeviceException("Подарочный сертификат не активен!");
                                    }
                                    // Each date check and the balance check apply only when the
                                    // service marks that field as specified. Dates are compared
                                    // with local DateTime.Now.
                                    if (cardInformation.expirationDateSpecified && cardInformation.expirationDate < DateTime.Now)
                                    {
                                        throw new DeviceException("Подарочный сертификат просрочен!");
                                    }
                                    if (cardInformation.activationDateSpecified && cardInformation.activationDate > DateTime.Now)
                                    {
                                        throw new DeviceException("Срок действия подарочного сертификата еще не наступил!");
                                    }
                                    // The shortage message divides the balance by 100 for display,
                                    // so a balance of 12345 is shown as 123.45.
                                    if (cardInformation.balanceSpecified && cardInformation.balance < summa.DecimalAmount)
                                    {
                                        throw new DeviceException(string.Format("Недостаточно средств! {0}Доступная сумма {1} руб.",
                                            Environment.NewLine,
                                            (decimal)cardInformation.balance / 100));
                                    }

                                    // The purchase identifier is built from the current session
                                    // and receipt. Later undo calls rebuild these fields from the
                                    // barcode stored in TransactionInfo, not from session state.
                                    service.redeemPresentCard(cardNumber,
                                        (long)summa.DecimalAmount,
                                        true,
                                        new purchaseUid
                                        {
                                            cashNumSpecified = true,
                                            cashNum = receipt.DomainCommon.SessionInfo.SystemId,
                                            shopNumSpecified = true,
                                            shopNum = receipt.DomainCommon.SessionInfo.SareaId,
                                            shiftNumSpecified = true,
                                            shiftNum = receipt.DomainCommon.SessionInfo.SessId,
                                            checkNumSpecified = true,
                                            checkNum = receipt.SystemNumber,
                                            createDateSpecified = true,
                                            createDate = receipt.OpenTime
                                        },
                                        string.Empty,
                                        0,
                                        false);

                                    // Both the reference and TransactionInfo hold
                                    // 'ReceiptBarcode|OpenTime'. The undo branches split this on
                                    // '|' and need exactly two parts, so a barcode containing '|'
                                    // would make the stored payment impossible to undo here.
                                    return new PaymentParameters(summa, string.Format("{0}|{1}", receipt.ReceiptBarcode, receipt.OpenTime), string.Empty, cardNumber, _bankMfo, transactionType)
                                    {
                                        TransactionInfo = string.Format("{0}|{1}", receipt.ReceiptBarcode, receipt.OpenTime)
                                    };
                                }
                                break;
                            }
                        // The branch taken depends on the TransactionType of the payment being
                        // cancelled, not on the requested type.
                        case TransactionType.Cancellation:
                        case TransactionType.CancellationReturn:
                        case TransactionType.CancellationAndCash: 
                            {
                                // Without an open sale receipt this block is skipped. The Reserve
                                // check below then does not match either, so the method ends with
                                // 'not supported'.
                                if (paymentParameters.TransactionType == TransactionType.Guarantee ||
                                    paymentParameters.TransactionType == TransactionType.GuaranteeReturn ||
                                    paymentParameters.TransactionType == TransactionType.GuaranteeAndCash)
                                {
                                    Receipt receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
                                    if (receipt != null && receipt.IsOpen && receipt.Type == Receipt.ReceiptType.Sale)
                                    {
                                        // Partial amounts are refused: only the full paid sum can
                                        // go back to the certificate.
                                        if (paymentParameters.Summa != summa)
                                        {
                                            throw new DeviceException("Данный тип операции не поддерживается! Пройдите на обычную кассу для возврата наличными.");
                                        }
                                        // Rebuilds the purchase identifier. Part 0 is the receipt
                                        // barcode, decoded into shop, cash desk, shift and check
                                        // numbers, and part 1 is the receipt open time. Any
                                        // failure throws before the service is called.
                                        string[] parts = paymentParameters.TransactionInfo.Split(new char[] { '|' });
                                        if (parts.Length != 2)
                                        {
                                            throw new DeviceException("Не удается получить данные проведенной операции!");
                                        }
                                        DateTime openTime;
                                        if (!DateTime.TryParse(parts[1], out openTime))
                                        {
                                            throw new DeviceException("Не удается получить данные о времени проведения операции!");
                                        }

                                        int shopNum;
                                        int cashNum;
                                        int shiftNum;
                                        int checkNum;
                                        if (!CashDeskHelper.TryParseReceiptBarcode(parts[0], out shopNum, out cashNum, out shiftNum, out checkNum))
                                        {
                                            throw new DeviceException("Не удается получить данные о идентификаторе операции!");
                                        }

                                        PresentCardsProcessingManagerService service = new PresentCardsProcessingManagerService();
                                        service.Url = _configuration.GetValue(ItemType.UrlSetPresentCards);

                                        // Uses the card number saved in the earlier result, so the
                                        // certificate restored is the one that was charged.
                                        service.undoUsePresentCard(paymentParameters.CardNumber,
                                            new purchaseUid
                                            {
                                                cashNumSpecified = true,
                                                cashNum = cashNum,
                                                shopNumSpecified = true,
                                                shopNum = shopNum,
                                                shiftNumSpecified = true,
                                                shiftNum = shiftNum,
                                                checkNumSpecified = true,
                                                checkNum = checkNum,
                                                createDateSpecified = true,
                                                createDate = openTime
                                            },
                                            string.Empty,
                                            0,
                                            false);

                                        // Keeps the same TransactionInfo, so a later operation on
                                        // this result can parse it again.
                                        return new PaymentParameters(summa, paymentParameters.TransactionInfo, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType)
                                        {
                                            TransactionInfo = paymentParameters.TransactionInfo
                                        };
                                    }
                                }

                                // When the cancelled operation was itself of a Reserve type, the
                                // certificate is redeemed again for the originally recorded amount
                                // under the same purchase identifier. No receipt state or amount
                                // comparison is applied in this branch.
                                if (paymentParameters.TransactionType == TransactionType.Reserve ||
                                    paymentParameters.TransactionType == TransactionType.ReserveReturn ||
                                    paymentParameters.TransactionType == TransactionType.ReserveAndCash)
                                {
                                    string[] parts = paymentParameters.TransactionInfo.Split(new char[] { '|' });
                                    if (parts.Length != 2)
                                    {
                                        throw new DeviceException("Не удается получить данные проведенной операции!");
                                    }
                                    DateTime openTime;
                                    if (!DateTime.TryParse(parts[1], out openTime))
                                    {
                                        throw new DeviceException("Не удается получить данные о времени проведения операции!");
                                    }

                                    int shopNum;
                                    int cashNum;
                                    int shiftNum;
                                    int checkNum;
                                    if (!CashDeskHelper.TryParseReceiptBarcode(parts[0], out shopNum, out cashNum, out shiftNum, out checkNum))
                                    {
                                        throw new DeviceException("Не удается получить данные о идентификаторе операции!");
                                    }

                                    PresentCardsProcessingManagerService service = new PresentCardsProcessingManagerService();
                                    service.Url = _configuration.GetValue(ItemType.UrlSetPresentCards);

                                    service.redeemPresentCard(paymentParameters.CardNumber,
                                        (long)paymentParameters.Summa.DecimalAmount,
                                        true,
                                        new purchaseUid
                                        {
                                            cashNumSpecified = true,
                                            cashNum = cashNum,
                                            shopNumSpecified = true,
                                            shopNum = shopNum,
                                            shiftNumSpecified = true,
                                            shiftNum = shiftNum,
                                            checkNumSpecified = true,
                                            checkNum = checkNum,
                                            createDateSpecified = true,
                                            createDate = openTime
                                        },
                                        string.Empty,
                                        0,
                                        false);

                                    return new PaymentParameters(summa, paymentParameters.TransactionInfo, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType)
                                    {
                                        TransactionInfo = paymentParameters.TransactionInfo
                                    };
                                }

                                break;
                            }
                        // Parses the stored identifier exactly as the cancellation branches do and
                        // calls undoUsePresentCard. It requires the full paid amount but, unlike
                        // the Guarantee cancellation, does not look at the current receipt.
                        case TransactionType.Reserve:
                        case TransactionType.ReserveReturn:
                        case TransactionType.ReserveAndCash:
                            {
                                if (paymentParameters.Summa != summa)
                                {
                                    throw new DeviceException("Данный тип операции не поддерживается! Пройдите на обычную кассу для возврата наличными.");
                                }

                                string[] parts = paymentParameters.TransactionInfo.Split(new char[] { '|' });
                                if (parts.Length != 2)
                                {
                                    throw new DeviceException("Не удается получить данные проведенной операции!");
                                }
                                DateTime openTime;
                                if (!DateTime.TryParse(parts[1], out openTime))
                                {
                                    throw new DeviceException("Не удается получить данные о времени проведения операции!");
                                }

                                int shopNum;
                                int cashNum;
                                int shiftNum;
                                int checkNum;
                                if (!CashDeskHelper.TryParseReceiptBarcode(parts[0], out shopNum, out cashNum, out shiftNum, out checkNum))
                                {
                                    throw new DeviceException("Не удается получить данные о идентификаторе операции!");
                                }

                                PresentCardsProcessingManagerService service = new PresentCardsProcessingManagerService();
                                service.Url = _configuration.GetValue(ItemType.UrlSetPresentCards);

                                service.undoUsePresentCard(paymentParameters.CardNumber,
                                    new purchaseUid
                                    {
                                        cashNumSpecified = true,
                                        cashNum = cashNum,
                                        shopNumSpecified = true,
                                        shopNum = shopNum,
                                        shiftNumSpecified = true,
                                        shiftNum = shiftNum,
                                        checkNumSpecified = true,
                                        checkNum = checkNum,
                                        createDateSpecified = true,
                                        createDate = openTime
                                    },
                                    string.Empty,
                                    0,
                                    false);

                                return new PaymentParameters(summa, paymentParameters.TransactionInfo, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType)
                                {
                                    TransactionInfo = paymentParameters.TransactionInfo
                                };
                            }
                    }

                    // Reached only when a case broke out without returning, for example a
                    // Guarantee with no open sale receipt.
                    throw new DeviceException("Операция не поддерживается!");
                }
                catch (DeviceException)
                {
                    // DeviceException passes through unchanged, so its user-facing text reaches
                    // the cashier as written.
                    throw;
                }
                catch (Exception e)
                {
                    // Other failures, such as service call errors, keep their message and become
                    // the inner exception.
                    throw new DeviceException(e.Message, e);
                }
            }
        }

        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType) {
            // Returns an empty array rather than null.
            return new TransactionInfoParameter[0];
        }

        public void OfflineAuthorization(string authorizationCode) {
        }

        /// <summary>
        /// Accepts input only while the buffer is empty, so the first code wins until the loop
        /// consumes or rejects it. Null or empty messages are ignored. Input sent while no
        /// transaction is waiting stays buffered only until the next transaction clears it.
        /// </summary>
        public void VirtualPort(string message) {
            if (string.IsNullOrEmpty(message) || !string.IsNullOrEmpty(virtualPortMessage)) {
                return;
            }
            
            virtualPortMessage = message;
        }

        /// <summary>
        /// Takes effect only while the input loop runs; the flag is cleared at the start of the
        /// next transaction, so a Stop sent earlier is lost.
        /// </summary>
        public void Stop() {
            this.isStopped = true;
        }

        public void CreateClientWithdraw(Money summa) {
            // Cash withdrawal is refused in every mode.
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }
        public object ExecuteUserCommand(Int32 commandId, Object commandData)
        {
            return null;
        }

        /// <summary>
        /// Raises StatusMessage only when a handler is attached; these messages are the only
        /// prompts the cashier sees during the input loop.
        /// </summary>
        protected void OnStatusMessage(string message) {
            if (StatusMessage != null) {
                StatusMessage(this, new MessageEventArgs(message));
            }
        }

        #endregion

        #region IDevice Members

        /// <summary>
        /// Other with number 1 is offered because PortTypes lists only PortType.Other.
        /// </summary>
        public Port DefaultPort {
            get {
                return new Port(PortType.Other, 1);
            }
        }

        public string DeviceFriendlyName {
            get {
                return "ПС SetOmni";
            }
        }

        public string DeviceName {
            get {
                // Fixed identifier string for this device type.
                return "{7A8730A6-0014-40A9-8CE7-058C586D9E44}";
            }
        }

        /// <summary>
        /// The getter builds a fresh array of the current values each time. The setter applies
        /// entries by Key and ignores unknown keys; a later entry with the same key overwrites an
        /// earlier one. TransactionMode is converted to and from a string through
        /// BankTerminalHelper.
        /// </summary>
        public Parameter[] Parameters {
            get {
                return new List<Parameter>
                    {
                        new Parameter((int)SettingsParameter.BankName, _bankName, 0, 50, "Наименование банка"),
                        new Parameter((int)SettingsParameter.BankMfo, _bankMfo, 0, 50, "МФО банка"),
                        new Parameter((int)SettingsParameter.TransactionMode, BankTerminalHelper.BankTerminalTransactionModeToString(TransactionMode), BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions(), "Режим работы"),
                    }.ToArray();
            }
            set {
                foreach (Parameter par in value) {
                    switch (par.Key) {
                        case (int)SettingsParameter.BankName:
                            _bankName = par.StringValue;
                            break;
                        case (int)SettingsParameter.BankMfo:
                            _bankMfo = par.StringValue;
                            break;
                        case (int)SettingsParameter.TransactionMode:
                            TransactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(par.StringValue);
                            break;
                    }
                }
            }
        }

        public PortType[] PortTypes {
            get {
                return new PortType[] { PortType.Other };
            }
        }

        public void Open(Port port) {
            // The port argument is ignored.
            IsOpen = _configuration != null;
        }

        /// <summary>
        /// Open makes the device usable again only if the constructor loaded its configuration.
        /// </summary>
        public void Close() {
            IsOpen = false;
        }

        public Parameter[] GetParameters(PortType portType) {
            return Parameters;
        }

        /// <summary>
        /// The defaults are the current values, not factory settings.
        /// </summary>
        public Parameter[] GetDefaultParameters(PortType portType) {
            return GetParameters(portType);
        }

        /// <summary>
        /// Returns true only for PortType.Other.
        /// </summary>
        public bool IsPortSupported(PortType portType) {
            foreach (PortType p in this.PortTypes) {
                if (p == portType) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The identifiers are not used; session data is read from the current receipt when a
        /// payment runs.
        /// </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId) {
        }

        /// <summary>
        /// Runs the same status and date checks as a payment, without requiring Open or a receipt,
        /// and redeems nothing. It returns one account carrying the raw balance, and throws when
        /// the balance is unspecified or not above zero. A zero balance is therefore reported as an
        /// error rather than as an empty array.
        /// </summary>
        public AccountInfo[] GetAccountsInfo(string cardCode) {
            PresentCardsProcessingManagerService service = new PresentCardsProcessingManagerService();
            service.Url = _configuration.GetValue(ItemType.UrlSetPresentCards);

            presentCardInformationVO cardInformation = service.getPresentCardInformation(cardCode);
            if (cardInformation == null)
            {
                throw new DeviceException("Не удалось получить информацию по подарочному сертификату!");
            }
            if (!cardInformation.statusSpecified || cardInformation.status != cardStatus.Active)
            {
                switch (cardInformation.status)
                {
                    case cardStatus.Blocked:
                        throw new DeviceException("Подарочный сертификат заблокирован!");
                    case cardStatus.Used:
                        throw new DeviceException("Подарочный сертификат уже использован!");
                }
                throw new DeviceException("Подарочный сертификат не активен!");
            }
            if (cardInformation.expirationDateSpecified && cardInformation.expirationDate < DateTime.Now)
            {
                throw new DeviceException("Подарочный сертификат просрочен!");
            }
            if (cardInformation.activationDateSpecified && cardInformation.activationDate > DateTime.Now)
            {
                throw new DeviceException("Срок действия подарочного сертификата еще не наступил!");
            }
            if (cardInformation.balanceSpecified && cardInformation.balance > 0)
            {
                AccountInfo account = new AccountInfo(cardCode, new Money((decimal)cardInformation.balance));
                return new AccountInfo[] { account };
            }
            throw new DeviceException("На сертификате нет средств!");
        }

        public void OpenWorkDay() {
        }

        public void CloseWorkDay() {
        }

        /// <summary>
        /// Mirrors IsOpen for the interface that reads this name.
        /// </summary>
        public bool IsOpened {
            get {
                return IsOpen;
            }
        }

        public bool IsOpen {
            get {
                return _isOpen;
            }
            set {
                _isOpen = value;
            }
        }

        #endregion

        /// <summary>
        /// Reads the configuration XML, decoded as UTF-8, from the profile's BonusCheckVisible
        /// binary parameter. With no parameter the device stays closed and _configuration stays
        /// null. Any exception while reading, deserialising or compiling the pattern is swallowed
        /// and also leaves the device closed; fields assigned before the failure keep their values.
        /// </summary>
        public GiftCardBankTerminal() {
            try {
                _profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                byte[] data = _profile.Parameters.GetBinaryParameter(CashBPvg.BonusCheckVisible);
                if (data == null) {
                    _isOpen = false;
                } else {
                    string xmlString = Encoding.UTF8.GetString(data);
                    XmlSerializer serializer = new XmlSerializer(typeof(SetOmniDiscount.Configuration.Configuration));
                    StringReader textReader = new StringReader(xmlString);
                    _configuration = serializer.Deserialize(textReader) as SetOmniDiscount.Configuration.Configuration;
                    // The pattern is compiled only when the configured value is non-blank after
                    // trimming.
                    if (!string.IsNullOrEmpty(_configuration?.GetValue(ItemType.RegexPresentCards).Trim()))
                    {
                        _regExPresentCards = new Regex(_configuration.GetValue(ItemType.RegexPresentCards).Trim(), RegexOptions.Compiled);
                    }
                    // The device counts as open from here, even before Open is called.
                    _isOpen = true;
                }
            } catch (Exception) {
                _isOpen = false;
            }
        }


        #region IBankTerminal Members

        /// <summary>
        /// Exposes the protected field as the interface's read-only property.
        /// </summary>
        QuaneRen.Devices.BankTerminals.BankTerminalTransactionMode QuaneRen.Devices.BankTerminals.IBankTerminal.TransactionMode
        {
            get { return this.TransactionMode; }
        }

        #endregion
    }
}
