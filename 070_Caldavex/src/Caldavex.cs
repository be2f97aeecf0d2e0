/*
 * Adapts a gift-card payment service to the cash desk's bank-terminal interface. The XML-mapped
 * settings classes describe the service connection, and GiftCardBankTerminal reads its XML from a
 * binary profile parameter at construction to configure a DeviceApiClient. A payment waits for a
 * card code that arrives through VirtualPort from another thread and checks it against a mask
 * regex taken from the profile's discount masks. It then sends a payment request carrying the open
 * sale receipt and records the reply in the receipt environment. A rollback sends a cancel request
 * for the earlier operation, purchase-linked types are answered locally without a request, and
 * IsOpen, set by the constructor, Open and Close, gates every transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK;
using Caldavex.Integration.ClientSDK.Request;
using Caldavex.Integration.ClientSDK.Response;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;

namespace Caldavex
{
    /// <summary>
    /// Maps an XML settings document whose root element is CaldavexDeviceApiClientSettings; with
    /// XmlSerializer the element names come from the attributes, so renaming a property does not
    /// change the XML it binds to.
    /// </summary>
    [XmlRoot("CaldavexDeviceApiClientSettings")]
    public class CaldavexApiConfig
    {
        [XmlElement("Connection")]
        public Connection Connection { get; set; }

        [XmlElement("IsShowNotRequiredQuestion")]
        public bool IsShowNotRequiredQuestion { get; set; }
    }

    /// <summary>
    /// Nested under the Connection element of the settings document; holds the service address, the
    /// timeout and the TLS switch.
    /// </summary>
    public class Connection
    {
        [XmlElement("CaldavexUrl")]
        public string CaldavexUrl { get; set; }

        [XmlElement("Timeout")]
        public int Timeout { get; set; }

        /// <summary>
        /// The XML element is IsSetTls12 while the property is IsSetTls; the attribute, not the
        /// property name, decides which element is read.
        /// </summary>
        [XmlElement("IsSetTls12")]
        public bool IsSetTls { get; set; }
    }

    /// <summary>
    /// Bank terminal driver that pays with gift certificates through the client SDK. Its
    /// configuration is fixed once in the constructor; ExecuteTransaction runs under a lock, while
    /// VirtualPort and Stop, called from outside, change the two fields its wait loop polls.
    /// </summary>
    public class GiftCardBankTerminal : IBankTerminal, IDevice
    {
        /// <summary>
        /// Keys of the settings exposed through Parameters; the setter matches incoming Parameter
        /// keys against these numbers, so they must stay in step with the getter.
        /// </summary>
        private enum SettingsParameter
        {
            BankName = 1,
            BankMfo = 2,
            TransactionMode = 3
        }

        /// <summary>
        /// Created with the field and configured in the constructor from the profile's XML; whether
        /// that configuration succeeded is what _isConfigured and IsOpen record.
        /// </summary>
        private readonly DeviceApiClient _apiClient = new DeviceApiClient();

        private bool _isOpen;
        /// <summary>
        /// Becomes true only after the SDK accepts the XML; Open copies it into IsOpen, so a
        /// terminal whose constructor failed can never be reopened.
        /// </summary>
        private bool _isConfigured;
        /// <summary>
        /// Cash desk id as text, sent as DeviceLogicalId in every request and passed as the first
        /// argument of SendRequest32.
        /// </summary>
        private readonly string _login;
        private string _bankName = "ПС Caldavex";
        /// <summary>
        /// Empty unless set through Parameters; it is passed into every PaymentParameters this
        /// class returns.
        /// </summary>
        private string _bankMfo = string.Empty;
        private readonly CashProfile _profile;
        /// <summary>
        /// Selects which transaction family CanExecuteTransaction accepts; the default Payment
        /// admits only Payment, PaymentWithPurchase and PaymentRollback until a Parameters write
        /// changes it.
        /// </summary>
        protected BankTerminalTransactionMode TransactionMode = BankTerminalTransactionMode.Payment;

        /// <summary>
        /// Serializes ExecuteTransaction calls so that only one of them at a time resets, polls and
        /// clears virtualPortMessage and isStopped.
        /// </summary>
        private readonly object _transactionLocker = new object();

        /// <summary>
        /// Holds at most one regex, built in the constructor; if the profile has no gift-card mask
        /// the list stays empty and no code from VirtualPort is ever accepted.
        /// </summary>
        private readonly List<System.Text.RegularExpressions.Regex> _regExGiftCards = new List<System.Text.RegularExpressions.Regex>();

        /// <summary>
        /// One-slot mailbox between VirtualPort, which writes it, and the payment wait loop, which
        /// reads and clears it; isStopped is set by Stop and checked by the same loop.
        /// </summary>
        private string virtualPortMessage = string.Empty;
        private bool isStopped = false;

        /// <summary>
        /// Reads the current cash profile once: the first gift-card discount mask, the cash desk id
        /// and the binary XML configuration. Any exception leaves the terminal closed and
        /// unconfigured instead of propagating.
        /// </summary>
        public GiftCardBankTerminal()
        {
            try
            {
                _profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;

                // Берем только первый тип карты для определения номера подарочного сертификата (первый совпавший)
                foreach (var maskLine in CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.DiscountMask.Split(new[]{ ";" }, StringSplitOptions.RemoveEmptyEntries))
                    if (!string.IsNullOrEmpty(maskLine) && maskLine.Trim().IndexOf(CaldavexHelper.GiftCardMaskPrefix, StringComparison.Ordinal) == 0)
                    {
                        // Mask lines are trimmed before the prefix test, so leading spaces do not
                        // hide a gift-card mask; the prefix is stripped and the rest compiled as
                        // the pattern, e.g. the prefix followed by ^\d{13}$ yields the regex
                        // ^\d{13}$.
                        _regExGiftCards.Add(new System.Text.RegularExpressions.Regex(maskLine.Trim().Remove(0, CaldavexHelper.GiftCardMaskPrefix.Length), System.Text.RegularExpressions.RegexOptions.Compiled));
                        break;
                    }

                // Any failure from here to the end of the try, including XML the SDK cannot parse,
                // is caught below and leaves IsOpen false.
                var binXmlConfig = _profile.Parameters.GetBinaryParameter(CashBPvg.ClientGiftCardTerminal_XmlConfig_Caldavex);
                _login = _profile.CashDeskId.ToString();

                var index = 0;
                long length = binXmlConfig.Length;

                // Skips a leading UTF-8 byte order mark (EF BB BF) when the array is longer than
                // three bytes: a 120-byte array starting with it is decoded from index 3 for 117
                // bytes, so the mark does not reach the XML text.
                if (binXmlConfig.Length > 3
                    && binXmlConfig[0] == 0XEF
                    && binXmlConfig[1] == 0XBB
                    && binXmlConfig[2] == 0XBF)
                {
                    index = 3;
                    length -= 3;
                }

                string xmlString = Encoding.UTF8.GetString(binXmlConfig, index, (int)length);
                _apiClient.ConfigureFromXmlString(xmlString);
                _isConfigured = true;
                // Set last, so IsOpen becomes true only after the whole configuration succeeded.
                IsOpen = true;
            }
            catch (Exception)
            {
                // The error is swallowed: the object still constructs, and later
                // ExecuteTransaction calls fail with the not-initialised DeviceException.
                IsOpen = false;
            }
        }

        /// <summary>
        /// Accepts no user commands; returns null for any id and data.
        /// </summary>
        public object ExecuteUserCommand(int commandId, object commandData)
        {
            return null;
        }

        public event PrintMessageEventHandler PrintMessage;

        /// <summary>
        /// Raised through OnStatusMessage with the prompts and progress texts shown during a
        /// payment.
        /// </summary>
        public event StatusMessageEventHandler StatusMessage;

        public string BankName { get { return _bankName; } }

        /// <summary>
        /// Always reports online mode; OfflineAuthorization does nothing.
        /// </summary>
        public bool IsOfflineMode { get { return false; } }

        /// <summary>
        /// Maps each transaction type to the mode that allows it: the plain, client-bonus and bonus
        /// families, each with its WithPurchase and Rollback variants, need the Payment,
        /// BonusPayment and BonusRefund modes respectively, and any other type is refused. For
        /// example, with TransactionMode set to BonusPayment, ClientBonusPaymentRollback returns
        /// true and PaymentRollback returns false.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.Payment:
                case TransactionType.PaymentWithPurchase:
                case TransactionType.PaymentRollback:
                    return TransactionMode == BankTerminalTransactionMode.Payment;
                case TransactionType.ClientBonusPayment:
                case TransactionType.ClientBonusPaymentWithPurchase:
                case TransactionType.ClientBonusPaymentRollback:
                    return TransactionMode == BankTerminalTransactionMode.BonusPayment;
                case TransactionType.BonusPayment:
                case TransactionType.BonusPaymentWithPurchase:
                case TransactionType.BonusPaymentRollback:
                    return TransactionMode == BankTerminalTransactionMode.BonusRefund;
                default:
                    return false;
            }
        }

        /// <summary>
        /// No extended parameters are checked, and GetExtendedParameters offers none.
        /// </summary>
        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType) { }

        /// <summary>
        /// Runs one transaction under _transactionLocker and reports every failure as a
        /// DeviceException. Payment types wait for a gift-card code and send a payment, rollback
        /// types cancel a previous payment, and WithPurchase types return result parameters without
        /// contacting the service. Any path that breaks out of the switch ends in the
        /// unsupported-operation exception.
        /// </summary>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace) {
            lock (_transactionLocker)
                try
                {
                    // Clears state left from a previous call, so a Stop or a code that arrived
                    // before this call does not affect the new wait.
                    isStopped = false;
                    virtualPortMessage = string.Empty;

                    // Checked before the mode test, so a terminal whose constructor failed, or
                    // that was closed, reports the initialisation error first.
                    if (!IsOpen)
                        throw new DeviceException("SDK не инициализоровано!");

                    if (!CanExecuteTransaction(transactionType))
                        throw new DeviceException("Транзакция не поддерживается!");

                    switch (transactionType)
                    {
                        case TransactionType.Payment:
                        case TransactionType.ClientBonusPayment:
                        case TransactionType.BonusPayment: //Подарочный сертификат п
                        {
                            var receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
                            // Only an open sale receipt qualifies; for anything else the case
                            // breaks and the method throws the unsupported-operation exception.
                            if (receipt != null && receipt.IsOpen && receipt.Type == Receipt.ReceiptType.Sale)
                            {
                                // The purchase id must already be stored in the receipt
                                // environment under CaldavexPurchaseIdKey; without it the payment
                                // is refused and the cashier is told to leave and re-enter payment
                                // mode.
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                                {
                                    var purchaseId = (string)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey];

                                    #region Получаем какую-либо валидную маску карты

                                    OnStatusMessage("Введите подарочный сертификат!");

                                    var virtualPortValue = string.Empty;
                                    var isGot = false;
                                    // Polls every 50 ms until a code matches a mask regex. Each
                                    // received message is examined once and then cleared, so
                                    // VirtualPort can deliver the next one, and a rejected code
                                    // prompts again. The wait has no timeout: only Stop, through
                                    // isStopped, ends it without a match, and the transaction lock
                                    // stays held meanwhile.
                                    while (!isGot)
                                    {
                                        // Получили сообщение из виртуального порта терминала
                                        if (!string.IsNullOrEmpty(virtualPortMessage)) {
                                            // Проверка списка банковских карт по маскам
                                            foreach (var regExGiftCard in _regExGiftCards)
                                                if (regExGiftCard.IsMatch(virtualPortMessage))
                                                {
                                                    // Copied out because virtualPortMessage is cleared
                                                    // right after this check, matched or not.
                                                    virtualPortValue = virtualPortMessage;
                                                    isGot = true;
                                                    break;
                                                }
                                            if (!isGot)
                                                OnStatusMessage($"Введенный код не является подарочным сертификатом!{Environment.NewLine}Введите подарочный сертификат!");
                                            virtualPortMessage = string.Empty;
                                        }

                                        // Checked after the message handling, so a code and a Stop
                                        // arriving in the same pass still end in the
                                        // interrupted-operation exception.
                                        if (isStopped)
                                            throw new DeviceException("Операция прервана!");

                                        Thread.Sleep(50);
                                    }

                                    OnStatusMessage("Ожидайте! Идет процесс оплаты подарочным сертификатом!");
                                    #endregion

                                    #region Создаем запрос

                                    // Формируем уникальный идентификатор запроса
                                    var operationId = Guid.NewGuid().ToString("N");
                                    // operationId, a GUID in format N (32 hex digits, no hyphens),
                                    // identifies this payment; the same id picks the payment's
                                    // reply out of the response and is returned in the result.
                                    var request = _apiClient.CreateRequest32();
                                    var paymentRequest = request.AddPayment();

                                    // The scanned code is sent as the identifier with type Auto,
                                    // the same as in the available-amount request below.
                                    paymentRequest.Identifier.Type = "Auto";
                                    paymentRequest.Identifier.Value = virtualPortValue;
                                    paymentRequest.PurchaseId = purchaseId;
                                    paymentRequest.OperationId = operationId;
                                    paymentRequest.OperationDate = DateTime.Now;
                                    // Cashier id and cheque number use the custom format 0, giving
                                    // plain integer digits with no group separators.
                                    paymentRequest.Cashier = receipt.CashierId.ToString("0");
                                    paymentRequest.DeviceLogicalId = _login;
                                    // Money values are divided by 100 throughout: a summa whose
                                    // DecimalAmount is 12550 is sent as 125.50.
                                    paymentRequest.Amount = summa.DecimalAmount / 100;

                                    // Добавляем все купоны, которые можно, чтобы УО была возможность учесть оплату бонусов в GiftCard (Платеж подарочной картой по вчерашней покупке - бонусы списываются с дисконтной карты)
                                    if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCoupons))
                                        foreach (var coupon in (List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCoupons])
                                            paymentRequest.AddCoupon().Number = coupon.TrimEnd();

                                    paymentRequest.Cheque.ChequeNumber = receipt.SystemNumber.ToString("0");
                                    paymentRequest.Cheque.ChequeDate = receipt.OpenTime;

                                    // One cheque line per non-cancelled receipt item; PosId is
                                    // ItemId + 1, so an item with ItemId 0 becomes position 1.
                                    foreach (var receiptItem in receipt.ReceiptItems)
                                        if (!receiptItem.IsCancel)
                                        {
                                            var chequeLine = paymentRequest.Cheque.AddLine();
                                            chequeLine.Name = receiptItem.ArticleName;
                                            chequeLine.PosId = receiptItem.ItemId + 1;
                                            chequeLine.Price = receiptItem.Price.DecimalAmount / 100;
                                            // A count of Amount type is sent as is; any other type
                                            // is divided by 1000, so a count of 1500 becomes 1.5.
                                            chequeLine.Quantity = receiptItem.Count.Type == Quantity.QuantityTypes.Amount ? receiptItem.Count.Amount : receiptItem.Count.Amount / Convert.ToDecimal(1000);
                                            // The line amount adds BonusPaymentSum back to
                                            // TotalCost before dividing by 100, e.g. TotalCost
                                            // 9000 and BonusPaymentSum 1000 give 100.00.
                                            chequeLine.Amount = (receiptItem.TotalCost + receiptItem.BonusPaymentSum).DecimalAmount / 100;

                                            // Если товар есть в donatebonus формируем строку с признаком подарочного сертификата
                                            if (receiptItem.IsOnlineArticle)
                                            {
                                                // Only online articles whose transaction info
                                                // carries the gift-card service id get the
                                                // certificate treatment; a null
                                                // OnlineArticleTransactionInfo compares unequal and
                                                // falls through to the plain barcode.
                                                var isDonateBonusArticle = receiptItem.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId;

                                                if (isDonateBonusArticle)
                                                {
                                                    // Если в параметрах номер коды, то устанавливаем код = от поля code, тип= код
                                                    var barCodeValue = receiptItem.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string;

                                                    // With a non-empty first parameter value the line
                                                    // carries GoodsId plus the two certificate
                                                    // parameters instead of a Barcode, and continue
                                                    // skips the Barcode assignment; an empty value
                                                    // leaves it an ordinary line.
                                                    if (!string.IsNullOrEmpty(barCodeValue))
                                                    {
                                                        // Устанавливаем код сертификата
                                                        chequeLine.GoodsId = receiptItem.BarCode;
                                                        var paramCode = chequeLine.AddParameter();
                                                        paramCode.Name = "GiftCertificateIdentifier";
                                                        paramCode.Type = AdditionalParamType.String;
                                                        paramCode.Value = barCodeValue;

                                                        // Устанавливаем тип кода
                                                        var paramCodeType = chequeLine.AddParameter();
                                                        paramCodeType.Name = "GiftCertificateIdentifierType";
                                                        paramCodeType.Type = AdditionalParamType.String;
                                                        paramCodeType.Value = "GiftCertificateNumber";

                                                        continue;
                                                    }
                                                }
                                            }

                                            chequeLine.Barcode = receiptItem.BarCode;
                                        }

                                    #endregion

                                    #region Принимаем ответ

                                    // Sends the request under the cash desk login and keeps only
                                    // the payment reply whose operation id matches this one.
                                    var response = _apiClient.SendRequest32(_login, request).PaymentResponses.GetByOperationId(operationId);

                                    // Insufficient funds triggers a second request that asks for
                                    // the available amount on the same card and cheque under a new
                                    // operation id; this branch always ends in an exception, so no
                                    // payment is recorded.
                                    if (response.ErrorCode == ErrorCode.InsufficientFundsOnPersonaAccount)
                                    {
                                        // Формируем уникальный идентификатор запроса
                                        var operationIdRollback = Guid.NewGuid().ToString("N");

                                        var requestRollback = _apiClient.CreateRequest32();
                                        var availableAmount = requestRollback.AddAvailableAmount();

                                        availableAmount.PurchaseId = purchaseId;
                                        availableAmount.OperationId = operationIdRollback;
                                        availableAmount.OperationDate = DateTime.Now;
                                        availableAmount.DeviceLogicalId = _login;
                                        availableAmount.Identifier.Type = "Auto";
                                        availableAmount.Identifier.Value = virtualPortValue;

                                        availableAmount.Cheque.ChequeNumber = receipt.SystemNumber.ToString("0");
                                        availableAmount.Cheque.ChequeDate = receipt.OpenTime;
                                        // Cheque lines are built the same way as for the payment
                                        // request, so the available amount is computed over the
                                        // same purchase contents.
                                        foreach (var receiptItem in receipt.ReceiptItems)
                                            if (!receiptItem.IsCancel)
                                            {
                                                var chequeLine = availableAmount.Cheque.AddLine();
                                                chequeLine.Name = receiptItem.ArticleName;
                                                chequeLine.PosId = receiptItem.ItemId + 1;
                                                chequeLine.Price = receiptItem.Price.DecimalAmount / 100;
                                                chequeLine.Quantity = receiptItem.Count.Type == Quantity.QuantityTypes.Amount ? receiptItem.Count.Amount : receiptItem.Count.Amount / Convert.ToDecimal(1000);
                                                chequeLine.Amount = (receiptItem.TotalCost + receiptItem.BonusPaymentSum).DecimalAmount / 100;

                                                // Если товар есть в donatebonus формируем строку с признаком подарочного сертификата
                                                if (receiptItem.IsOnlineArticle)
                                                {
                                                    var isDonateBonusArticle = receiptItem.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId;

                                                    if (isDonateBonusArticle)
                                                    {
                                                        // Если в параметрах номер коды, то устанавливаем код = от поля code, тип= код
                                                        var barCodeValue = receiptItem.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string;

                                                        if (!string.IsNullOrEmpty(barCodeValue))
                                                        {
                                                            // Устанавливаем код сертификата
                                                            chequeLine.GoodsId = receiptItem.BarCode;
                                                            var paramCode = chequeLine.AddParameter();
                                                            paramCode.Name = "GiftCertificateIdentifier";
                                                            paramCode.Type = AdditionalParamType.String;
                                                            paramCode.Value = barCodeValue;

                                                            // Устанавливаем тип кода
                                                            var paramCodeType = chequeLine.AddParameter();
                                                            paramCodeType.Name = "GiftCertificateIdentifierType";
                                                            paramCodeType.Type = AdditionalParamType.String;
                                                            paramCodeType.Value = "GiftCertificateNumber";

                                                            continue;
                                                        }
                                                    }
                                                }

                                                chequeLine.Barcode = receiptItem.BarCode;
                                            }

                                        var responseRollback = _apiClient.SendRequest32(_login, requestRollback).AvailableAmountResponses.GetByOperationId(operationIdRollback);

                                        // A failed availability query reports its own error
                                        // message; otherwise the cashier sees the
                                        // insufficient-funds text with the reply's Amount
                                        // inserted.
                                        if(responseRollback.ErrorCode != ErrorCode.NoAdditionalDetails)
                                            throw new DeviceException(responseRollback.ErrorMessage);
                                        else
                                            throw new DeviceException($"Недостаточно средств! {Environment.NewLine}Доступная сумма {responseRollback.Amount} руб.");
                                    }

                                    // NoAdditionalDetails is the only code treated as success; any
                                    // other code aborts with the service's message.
                                    if (response.ErrorCode != ErrorCode.NoAdditionalDetails)
                                        throw new DeviceException(response.ErrorMessage);

                                    // Non-empty texts from the reply are appended to the cashier
                                    // and client message lists kept in the receipt environment,
                                    // and a present TransactionID is then stored as
                                    // receipt.ExtDiscountId in format 0.
                                    if (!string.IsNullOrEmpty(response.CashierMessage))
                                        ((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierMessages]).Add(response.CashierMessage);
                                    if (!string.IsNullOrEmpty(response.ChequeMessage))
                                        ((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexClientMessages]).Add(response.ChequeMessage);

                                    // Привязка id оплаты Caldavex
                                    if (response.TransactionID != null)
                                        receipt.ExtDiscountId = response.TransactionID.Value.ToString("0");
                                    #endregion

                                    // The result carries operationId and the scanned card code,
                                    // keeps the purchase id in TransactionInfo and sets the
                                    // CaldavexGiftCardPayment environment flag to true.
                                    return new PaymentParameters(summa, operationId, string.Empty, virtualPortValue, _bankMfo, transactionType) {
                                        TransactionInfo = purchaseId,
                                        PaymentEnvironment = { { CaldavexHelper.CaldavexGiftCardPayment, true } }
                                    };
                                }
                                else
                                    throw new DeviceException("Не удается получить информацию о покупке для Caldavex! Выйдите из режима оплат и зайдите заново!");
                            }
                            // Reached only when there is no open sale receipt, leading to the
                            // unsupported-operation exception.
                            break;
                        }

                        // 3. Отмена платежа Пример - отмена ранее проведенного платежа подарочным сертификатом
                        case TransactionType.PaymentRollback:
                        case TransactionType.ClientBonusPaymentRollback:
                        case TransactionType.BonusPaymentRollback: //подарочный сертификат платеж - откат платежа - аннуляция
                            // The handling depends on the original transaction: a Payment,
                            // ClientBonusPayment or BonusPayment is cancelled at the service, a
                            // WithPurchase original gets a local result, and any other original
                            // breaks to the unsupported-operation exception.
                            if (paymentParameters.TransactionType == TransactionType.Payment || paymentParameters.TransactionType == TransactionType.ClientBonusPayment || paymentParameters.TransactionType == TransactionType.BonusPayment)
                            {
                                var receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
                                // As with payment, a missing or non-sale receipt breaks out and
                                // ends in the unsupported-operation exception.
                                if (receipt != null && receipt.IsOpen && receipt.Type == Receipt.ReceiptType.Sale)
                                {
                                    if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                                    {
                                        var purchaseId = (string)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey];

                                        // Формируем уникальный идентификатор запроса                                            
                                        var operationId = Guid.NewGuid().ToString("N");

                                        // Создаем запрос на прерывания операции продажи подарочным сертификатом
                                        var request = _apiClient.CreateRequest32();
                                        var cancelOperation = request.AddCancelOperation();
                                        cancelOperation.PurchaseId = purchaseId;
                                        cancelOperation.OperationId = operationId;
                                        cancelOperation.OperationDate = DateTime.Now;
                                        cancelOperation.DeviceLogicalId = _login;
                                        // The operation to cancel is taken from
                                        // paymentParameters.ACode, so the caller must pass back
                                        // the parameters of the payment being cancelled.
                                        cancelOperation.CancelOperationId = paymentParameters.ACode;

                                        //Принимаем ответ
                                        var response = _apiClient.SendRequest32(_login, request).CancelOperationResponses.GetByOperationId(operationId);

                                        if (response.ErrorCode != ErrorCode.NoAdditionalDetails)
                                            throw new DeviceException(response.ErrorMessage);

                                        // The result pairs the new cancel operation id with the
                                        // card number from the original parameters.
                                        return new PaymentParameters(summa, operationId, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType) {
                                            TransactionInfo = purchaseId,
                                            PaymentEnvironment = { { CaldavexHelper.CaldavexGiftCardPayment, true } }
                                        };
                                    }
                                    else
                                        throw new DeviceException("Не удается получить информацию о покупке для Caldavex! Выйдите из режима оплат и зайдите заново!");
                                }
                            }
                            else if (paymentParameters.TransactionType == TransactionType.PaymentWithPurchase || paymentParameters.TransactionType == TransactionType.ClientBonusPaymentWithPurchase || paymentParameters.TransactionType == TransactionType.BonusPaymentWithPurchase)
                            {
                                // No request is sent; this result is flagged CaldavexBonusPayment,
                                // unlike the CaldavexGiftCardPayment flag of the payment paths.
                                return new PaymentParameters(summa, string.Empty, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType) { PaymentEnvironment = { { CaldavexHelper.CaldavexBonusPayment, true } } };
                            }
                            break;

                        case TransactionType.PaymentWithPurchase:
                        case TransactionType.ClientBonusPaymentWithPurchase:
                        case TransactionType.BonusPaymentWithPurchase:
                            // WithPurchase types are answered locally with empty operation and
                            // code fields and the gift-card flag set; nothing goes to the service.
                            return new PaymentParameters(summa, string.Empty, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType) { PaymentEnvironment = { { CaldavexHelper.CaldavexGiftCardPayment, true } } };
                    }
                    throw new DeviceException("Операция не поддерживается!");
                }
                catch (DeviceException)
                {
                    // A DeviceException passes through unchanged, keeping its message for the
                    // cashier.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception, e.g. from the SDK or a cast, is wrapped with its
                    // message so callers only have to handle DeviceException.
                    throw new DeviceException(ex.Message, ex);
                }
        }

        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            return new TransactionInfoParameter[0];
        }

        public void OfflineAuthorization(string authorizationCode) { }

        /// <summary>
        /// Receives input from outside the transaction thread. A message is stored only while the
        /// slot is empty, so a code sent before the previous one was examined is dropped rather
        /// than overwriting it; empty messages are ignored.
        /// </summary>
        public void VirtualPort(string message)
        {
            if (string.IsNullOrEmpty(message))
                return;

            // Эмуляция записи в виртуальный порт
            if (string.IsNullOrEmpty(virtualPortMessage))
                virtualPortMessage = message;
        }

        /// <summary>
        /// Only sets the flag; it takes effect while a payment is waiting for a card code, and the
        /// next ExecuteTransaction clears it.
        /// </summary>
        public void Stop() {
            isStopped = true;
        }

        /// <summary>
        /// Raises StatusMessage if there are subscribers; with none, the text is dropped.
        /// </summary>
        protected void OnStatusMessage(string message)
        {
            StatusMessage?.Invoke(this, new MessageEventArgs(message));
        }

        #region IDevice

        /// <summary>
        /// Only a virtual port is offered, matching PortTypes; card codes arrive through
        /// VirtualPort rather than a physical connection.
        /// </summary>
        public Port DefaultPort => new Port(PortType.VirtualPort, 1);

        public string DeviceFriendlyName => "ПС Caldavex";

        /// <summary>
        /// Returns a fixed identifier string that does not depend on any setting.
        /// </summary>
        public string DeviceName => "{911A2BDA-FDE0-460F-B81D-F954FF630D9A}";

        /// <summary>
        /// Exposes the three settings with key, current value, limits and caption; the getter
        /// builds new Parameter objects on each read.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                return new List<Parameter>
                {
                    new Parameter((int)SettingsParameter.BankName, _bankName, 0, 50, "Наименование банка"),
                    new Parameter((int)SettingsParameter.BankMfo, _bankMfo, 0, 50 ,"МФО банка"),
                    new Parameter((int)SettingsParameter.TransactionMode, BankTerminalHelper.BankTerminalTransactionModeToString(TransactionMode), BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions(), "Режим работы")
                }.ToArray();
            }
            set
            {
                // Applies each incoming parameter by key; unknown keys are ignored and absent ones
                // keep their current value, so a partial array changes only what it contains.
                foreach (var parameter in value)
                    switch (parameter.Key)
                    {
                        case (int) SettingsParameter.BankName:
                            _bankName = parameter.StringValue;
                            break;
                        case (int) SettingsParameter.BankMfo:
                            _bankMfo = parameter.StringValue;
                            break;
                        case (int) SettingsParameter.TransactionMode:
                            // Parsed by the same helper class that formats the mode in the getter,
                            // so writing back a value read from the getter keeps the mode.
                            TransactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
                            break;
                    }
            }
        }

        public PortType[] PortTypes => new[] { PortType.VirtualPort };

        /// <summary>
        /// The port argument is ignored; opening succeeds only if the constructor finished
        /// configuring the SDK.
        /// </summary>
        public void Open(Port port)
        {
            IsOpen = _isConfigured;
        }

        public void Close()
        {
            // Closing only clears the flag, so later transactions fail until Open is called
            // again.
            IsOpen = false;
        }

        /// <summary>
        /// Every port type gets the same settings, and the defaults are simply the current values.
        /// </summary>
        public Parameter[] GetParameters(PortType portType) => Parameters;

        public Parameter[] GetDefaultParameters(PortType portType) => GetParameters(portType);

        /// <summary>
        /// True only for PortType.VirtualPort, the single entry of PortTypes.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (var type in PortTypes)
                if (type == portType)
                    return true;

            return false;
        }

        #endregion IDevice

        #region IBankTerminal

        /// <summary>
        /// Init, OpenWorkDay and CloseWorkDay do nothing; the terminal keeps no per-day state.
        /// </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId) { }

        /// <summary>
        /// Returns null for any card code; account information is not provided.
        /// </summary>
        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            return null;
        }

        public void OpenWorkDay() { }

        public void CloseWorkDay() { }

        /// <summary>
        /// Cash withdrawal always fails with a DeviceException.
        /// </summary>
        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }

        /// <summary>
        /// Mirrors IsOpen for the IBankTerminal interface.
        /// </summary>
        public bool IsOpened => IsOpen;

        #endregion IBankTerminal

        /// <summary>
        /// Plain flag with no side effects; setting it does not touch the SDK client.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; }
        }

        /// <summary>
        /// Explicit interface implementation that exposes the protected TransactionMode field as
        /// the read-only interface property.
        /// </summary>
        BankTerminalTransactionMode IBankTerminal.TransactionMode => TransactionMode;
    }
}
