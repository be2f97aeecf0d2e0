/*
 * Implements a cash-desk bank-terminal device whose payments are made by writing off bonuses
 * through a remote purchase-processing web service, with balances read from a separate card web
 * service. The constructor reads an XML configuration from a binary cash-profile parameter, and
 * the terminal is usable only while that configuration is loaded and IsOpen is true.
 * ExecuteTransaction works on the cash desk's current open sale receipt: it sends the receipt's
 * positions and card to the service, stores the returned transaction id on the receipt, and turns
 * negative bonus values into per-item sums. Refund-type calls use that stored id to roll back or
 * return the purchase. GetAccountsInfo reports the card's enabled money bonus balances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using SetOmniDiscount.Configuration;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;

namespace SetOmniDiscount
{
    /// <summary>
    /// Exposed to the cash desk through IBankTerminal, so most members are interface obligations,
    /// and several are empty or return fixed values.
    /// </summary>
    public class BonusBankTerminal : IBankTerminal
    {
        /// <summary>
        /// Set by the constructor, Open and Close, and read through IsOpen. ExecuteTransaction
        /// refuses to run while it is false, and GetAccountsInfo returns no accounts.
        /// </summary>
        private bool _isOpen;

        private readonly CashProfile _profile;

        /// <summary>
        /// Stays null when the profile parameter is missing or deserialization fails. Open checks
        /// it for null, and every web-service URL is read from it.
        /// </summary>
        private readonly Configuration.Configuration _configuration;

        /// <summary>
        /// Reads the configuration once, at construction. Any exception here is swallowed and only
        /// leaves the terminal closed, so a bad or absent configuration shows up later as the
        /// not-initialised DeviceException in ExecuteTransaction.
        /// </summary>
        public BonusBankTerminal()
        {
            try
            {
                _profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;
                // The configuration is kept under the profile's CashBPvg.SlipCheckErrorMessage
                // binary parameter as UTF-8 XML text. A null value means no configuration, and the
                // terminal stays closed.
                var data = _profile.Parameters.GetBinaryParameter(CashBPvg.SlipCheckErrorMessage);
                if (data != null)
                {
                    var xml = Encoding.UTF8.GetString(data);
                    var xs = new XmlSerializer(typeof(Configuration.Configuration));
                    var rdr = new StringReader(xml);
                    // The "as" cast yields null if the XML does not produce a Configuration, yet
                    // _isOpen is still set to true on the next line. Open later recomputes the
                    // flag from the null check alone.
                    _configuration = xs.Deserialize(rdr) as Configuration.Configuration;
                    _isOpen = true;
                }
                else
                {
                    _isOpen = false;
                }
            }
            catch (Exception)
            {
                _isOpen = false;
            }
        }

        /// <summary>
        /// No user commands are handled; every command id returns null.
        /// </summary>
        public Object ExecuteUserCommand(int commandId, object commandData)
        {
            return null;
        }

        /// <summary>
        /// These values are the keys of the Parameter objects built by the Parameters getter and
        /// matched by its setter, so changing a number changes which stored setting maps to which
        /// field.
        /// </summary>
        private enum SettingsParameter
        {
            BankName = 1,
            BankMfo = 2,
            TransactionMode = 3
        }

        public event PrintMessageEventHandler PrintMessage;

        public event StatusMessageEventHandler StatusMessage;

        public string BankName
        {
            get { return _bankName; }
        }

        /// <summary>
        /// Default display name, replaced when the Parameters setter receives a BankName entry.
        /// </summary>
        private string _bankName = "Бонусы SetOmni";
        private string _bankMfo = string.Empty;

        /// <summary>
        /// Always online; offline authorization is not supported, and OfflineAuthorization does
        /// nothing.
        /// </summary>
        public bool IsOfflineMode
        {
            get { return false; }
        }

        /// <summary>
        /// Maps each transaction type to the single TransactionMode that allows it. With the
        /// default Operation mode, only Purchase, CashOut and Refund return true. The same check
        /// guards ExecuteTransaction.
        /// </summary>
        public bool CanExecuteTransaction(TransactionType transactionType)
        {
            switch (transactionType)
            {
                case TransactionType.Purchase:
                case TransactionType.CashOut:
                case TransactionType.Refund:
                {
                    return TransactionMode == BankTerminalTransactionMode.Operation;
                }
                case TransactionType.Authorization:
                case TransactionType.PreAuthorization:
                case TransactionType.AuthorizationCancel:
                {
                    return TransactionMode == BankTerminalTransactionMode.PreAuth;
                }
                case TransactionType.CompleteTransaction:
                case TransactionType.CompleteTransactionСancel:
                case TransactionType.CompleteTransactionReversal:
                {
                    return TransactionMode == BankTerminalTransactionMode.Close;
                }
                case TransactionType.Credit:
                case TransactionType.CreditСancel:
                case TransactionType.CreditReversal:
                {
                    return TransactionMode == BankTerminalTransactionMode.Credit;
                }
            }
            // Any transaction type not listed above is rejected.
            return false;
        }

        /// <summary>
        /// No extended parameters are validated; GetExtendedParameters returns an empty array to
        /// match.
        /// </summary>
        public void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType)
        {
        }

        /// <summary>
        /// Returns the PaymentParameters the cash desk records for the payment. All failures come
        /// out as DeviceException: any other exception type is wrapped with its message at the end.
        /// The service URL, receipt and card all come from shared state, namely the configuration
        /// and the current receipt, not from the arguments.
        /// </summary>
        public PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace)
        {
            // Serialises transactions on this instance, because each call reads and changes the
            // ExtDiscountTransId of the shared current receipt.
            lock (_transactionLocker)
            {
                // The check uses the flag only. The configuration is dereferenced below without a
                // further null check.
                if (!IsOpen)
                    throw new DeviceException("Банковский терминал [" + BankName + "] не инициализорован!");

                // Repeats the mode check so that a type the current mode disallows is refused
                // before any receipt or service access.
                if (!this.CanExecuteTransaction(transactionType))
                    throw new DeviceException("Транзакция не поддерживается!");

                try
                {
                    switch (transactionType)
                    {
                        // Charging types. Only an open Sale receipt is processed; any other
                        // receipt state breaks out to the "not supported" throw at the end.
                        case TransactionType.Purchase:
                        case TransactionType.Authorization:
                        case TransactionType.CompleteTransaction:
                        case TransactionType.Credit:
                        {
                            var receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
                            if (receipt != null && receipt.IsOpen)
                            {
                                if (receipt.Type == Receipt.ReceiptType.Sale)
                                {
                                    //perform sale
                                    if (string.IsNullOrEmpty(receipt.ExtDiscountTransId?.Trim()))
                                    {
                                        // An empty ExtDiscountTransId means no pending purchase is
                                        // recorded on this receipt, so a new one may be sent.
                                        // Otherwise the else branch demands that payment mode be
                                        // re-entered, which runs a refund that clears the id.
                                        var ws = new SetOmni.ProcessingPurchaseWSService();
                                        ws.Url = _configuration.GetValue(ItemType.UrlSetOmni);
                                        ws.init();

                                        var param = new SetOmni.doProcessPurchasePurchase();
                                        param.shopSpecified = true;
                                        // The session's sarea, system and session ids identify
                                        // shop, cash desk and shift to the service, together with
                                        // the receipt's system number and discount time.
                                        param.shop = receipt.DomainCommon.SessionInfo.SareaId;
                                        param.cashSpecified = true;
                                        param.cash = receipt.DomainCommon.SessionInfo.SystemId;
                                        param.numberSpecified = true;
                                        param.number = receipt.SystemNumber;
                                        param.shiftSpecified = true;
                                        param.shift = receipt.DomainCommon.SessionInfo.SessId;
                                        param.saletimeSpecified = true;
                                        param.saletime = receipt.DiscountDateTime;
                                        param.amountSpecified = true;
                                        // Money amounts are divided by 100 to get the service's
                                        // decimal units; a receipt sum with DecimalAmount 12345 is
                                        // sent as 123.45.
                                        param.amount = (double)receipt.ReceiptSum.DecimalAmount / 100.0;

                                        var purchase = new List<SetOmni.positionType>();
                                        // Maps the 1-based position order sent to the service back
                                        // to the receipt item id. It is needed to attribute the
                                        // bonus lines in the response to receipt items. Keys
                                        // cannot repeat because order increases once per added
                                        // item.
                                        var decodeItem = new Dictionary<long, long>();
                                        var order = 1;
                                        foreach (var item in receipt.ReceiptItems)
                                        {
                                            // Cancelled items and items with an empty count are
                                            // left out and take no order number, so order numbers
                                            // stay consecutive over the items that are sent.
                                            if (!item.IsCancel)
                                            {
                                                if (!item.Count.IsEmpty)
                                                {
                                                    // For non-piece quantities the amount is divided by
                                                    // 1000; a weight amount of 1500 is sent as count
                                                    // 1.5, while 3 pieces are sent as 3.
                                                    purchase.Add(new SetOmni.positionType
                                                    {
                                                        goodsCode = item.ArticleCode.ToString("D"),
                                                        costSpecified = true,
                                                        cost = (double)item.Price.DecimalAmount / 100.0,
                                                        countSpecified = true,
                                                        count = item.Count.Type != Quantity.QuantityTypes.Piece ? item.Count.Amount / 1000.0 : item.Count.Amount,
                                                        departNumberSpecified = true,
                                                        departNumber = 1,
                                                        orderSpecified = true,
                                                        order = order,
                                                        discountableSpecified = true,
                                                        discountable = true,
                                                        amountSpecified = true,
                                                        amount = (double)item.Cost.DecimalAmount / 100.0
                                                    });

                                                    decodeItem.Add(order, item.ItemId);
                                                    order++;
                                                }
                                            }
                                        }
                                        param.position = purchase.ToArray();

                                        var discards = new List<SetOmni.discountCardType>();
                                        if (!string.IsNullOrEmpty(receipt.ReceiptDiscount?.Client?.CardCode))
                                        {
                                            // The amount to write off from the card is the
                                            // requested payment sum, not the receipt total. A
                                            // summa with DecimalAmount 5000 asks for 50.0.
                                            var discard = new SetOmni.discountCardType
                                            {
                                                cardNumber = receipt.ReceiptDiscount.Client.CardCode,
                                                amountToWriteoffSpecified = true,
                                                amountToWriteoff = (double)summa.DecimalAmount / 100.0
                                            };
                                            discards.Add(discard);
                                        }

                                        // With no card code on the receipt client, discountCard is
                                        // left unset and only the positions are sent.
                                        if (discards.Count > 0)
                                            param.discountCard = discards.ToArray();

                                        var result = ws.doProcessPurchase(param, true);
                                        // The operation text is trimmed and lower-cased before
                                        // comparison, so " Accept " also counts as accepted. Any
                                        // other value ends in an MPDomainException carrying the
                                        // service's reason.
                                        if (result != null && result.advertise.operation.Trim().ToLower() == "accept")
                                        {
                                            // An accepted answer without an id leaves the switch
                                            // and ends in the "not supported" DeviceException, and
                                            // nothing is stored on the receipt.
                                            if (!result.idSpecified)
                                                break;

                                            var idstr = result.id.ToString("D");

                                            // Storing the id in ExtDiscountTransId blocks a second
                                            // purchase on this receipt. It is also the id the
                                            // refund branch later rolls back or returns.
                                            receipt.ExtDiscountId = idstr;
                                            receipt.ExtDiscountTransId = idstr;

                                            // The service id is used as the authorization code and
                                            // as TransactionInfo, and the receipt client's card
                                            // code becomes the payment's card number.
                                            var pay = new PaymentParameters(summa, idstr, string.Empty, receipt?.ReceiptDiscount?.Client?.CardCode, _bankMfo, transactionType);
                                            pay.TransactionInfo = idstr;

                                            // Only non-cancelled items are candidates, which
                                            // matches the set of items that were sent.
                                            var items = new List<Receipt.ReceiptItem>();
                                            foreach (var rec in receipt.ReceiptItems)
                                            {
                                                if (!rec.IsCancel)
                                                {
                                                    items.Add(rec);
                                                }
                                            }
                                            var positions = new List<SetOmni.positionType>();
                                            // The response positions carry the service's position
                                            // id together with the order sent; bonus entries refer
                                            // to position ids, not orders.
                                            if (result.position != null && (result.position?.Length ?? 0) > 0) positions.AddRange(result.position);
                                            if (result.advertise.bonus != null)
                                            {
                                                foreach (var bonus in result.advertise.bonus)
                                                {
                                                    if (bonus.bonusPosition != null)
                                                    {
                                                        foreach (var bonusPos in bonus.bonusPosition)
                                                        {
                                                            // Only negative bonus values are taken, negated and
                                                            // scaled by 100 into Money. A bonusValue of -25.5
                                                            // becomes a BonusSumItems entry of 2550 for the
                                                            // matched item.
                                                            if (bonusPos.bonusValueSpecified && bonusPos.bonusValue < 0.0)
                                                            {
                                                                var position = positions.Find(p => p.id == bonusPos.posID);
                                                                if (position != null)
                                                                {
                                                                    // Goes from bonus position id to response position,
                                                                    // then through decodeItem from its order to the
                                                                    // receipt item id.
                                                                    var itm = items.Find(l => l.ItemId == decodeItem[position.order]);
                                                                    if (itm != null)
                                                                    {
                                                                        pay.BonusSumItems.Add(itm.ItemId, new Money((decimal)-bonusPos.bonusValue * 100));
                                                                    }
                                                                }
                                                            }

                                                        }

                                                    }
                                                }
                                            }
                                            return pay;
                                        }

                                        throw new MPDomainException(result.advertise.reason);
                                    }
                                    else
                                    {
                                        // A transaction id is already stored, so a new purchase is
                                        // refused until the refund path clears it.
                                        throw new DeviceException("Не удается выполнить оплату бонусам! Выйдите из режима оплат и зайдите заново!");
                                    }
                                }
                            }

                            // Reached for a missing, closed or non-sale receipt, and falls through
                            // to the final throw.
                            break;
                        }
                        // Reversal types. What happens depends on the type of the original payment
                        // held in paymentParameters, not on the current transaction type.
                        case TransactionType.Refund:
                        case TransactionType.AuthorizationCancel:
                        case TransactionType.CompleteTransactionReversal:
                        case TransactionType.CreditReversal:
                        {
                            // Only reversals of charging payments touch the receipt and the
                            // service. Reversals of the other original types just return empty
                            // parameters below.
                            if (paymentParameters.TransactionType == TransactionType.Purchase || paymentParameters.TransactionType == TransactionType.Authorization || paymentParameters.TransactionType == TransactionType.CompleteTransaction || paymentParameters.TransactionType == TransactionType.Credit)
                            {
                                var receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
                                if (receipt != null && receipt.IsOpen)
                                {
                                    if (receipt.Type == Receipt.ReceiptType.Sale)
                                    {
                                        //rollback sale
                                        if (!string.IsNullOrEmpty(receipt.ExtDiscountTransId?.Trim()))
                                        {
                                            // Without the commit key in the receipt environment,
                                            // the purchase is still pending and is rolled back.
                                            // With the key, it was committed and has to be
                                            // returned as a purchase return.
                                            if (!receipt.ReceiptEnvironment.ContainsKey(SetOmniHelper.SetOmniCommitKey))
                                            {
                                                var ws = new SetOmni.ProcessingPurchaseWSService();
                                                ws.Url = _configuration.GetValue(ItemType.UrlSetOmni);
                                                ws.init();

                                                // long.Parse throws on a non-numeric stored id, and
                                                // the exception is wrapped into a DeviceException by
                                                // the outer catch.
                                                var res = ws.rollbackPendingTransaction(long.Parse(receipt.ExtDiscountTransId.Trim()));
                                                if (!res)
                                                    throw new MPCashDeskException("Не удается выполнить отмену транзакции в SetOmni!");

                                                // Clearing the id lets the purchase branch send a
                                                // fresh purchase for this receipt. If the service
                                                // call fails, the id is kept.
                                                receipt.ExtDiscountTransId = null;
                                            }
                                            else
                                            {
                                                var ws = new SetOmni.ProcessingPurchaseWSService();
                                                ws.Url = _configuration.GetValue(ItemType.UrlSetOmni);
                                                ws.init();

                                                var param = new SetOmni.doReturnPurchaseReturnPurchase();
                                                param.idSpecified = true;
                                                param.id = long.Parse(receipt.ExtDiscountTransId.Trim());

                                                var res = ws.doReturnPurchase(param);
                                                if (!res)
                                                    throw new MPCashDeskException("Не удается выполнить отмену транзакции в SetOmni!");

                                                receipt.ExtDiscountTransId = null;
                                            }

                                        }

                                        // When no transaction id is stored, nothing is sent and
                                        // this reversal result is still returned. Authorization
                                        // code and transaction info are empty.
                                        return new PaymentParameters(summa, string.Empty, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType);
                                    }


                                }
                            }
                            else if (paymentParameters.TransactionType == TransactionType.CashOut || paymentParameters.TransactionType == TransactionType.PreAuthorization || paymentParameters.TransactionType == TransactionType.CompleteTransactionСancel || paymentParameters.TransactionType == TransactionType.CreditСancel)
                            {
                                // Reversals of non-charging original payments need no service
                                // call.
                                return new PaymentParameters(summa, string.Empty, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType);
                            }
                            // Charging originals whose current receipt is missing, closed or not a
                            // sale end here and reach the final throw.
                            break;
                        }
                        case TransactionType.CashOut:
                        case TransactionType.PreAuthorization:
                        case TransactionType.CompleteTransactionСancel:
                        case TransactionType.CreditСancel:
                        {
                            // These types only return empty payment parameters; with the default
                            // mode, CanExecuteTransaction lets only CashOut through.
                            return new PaymentParameters(summa, string.Empty, string.Empty, paymentParameters.CardNumber, _bankMfo, transactionType);
                        }
                    }

                    // Any type or case that did not return above ends here.
                    throw new DeviceException("Операция не поддерживается!");
                }
                catch (DeviceException)
                {
                    // DeviceExceptions are rethrown unchanged, so they are not wrapped a second
                    // time by the handler below.
                    throw;
                }
                catch (Exception e)
                {
                    // Domain and cash-desk exceptions, such as the service's refusal reason, reach
                    // the caller as DeviceException with the original as inner exception.
                    throw new DeviceException(e.Message, e);
                }
            }
        }


        /// <summary>
        /// An empty array, not null, so callers can loop over it without a null check.
        /// </summary>
        public TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType)
        {
            return new TransactionInfoParameter[0];
        }

        public void OfflineAuthorization(string authorizationCode)
        {
        }

        public void VirtualPort(string message)
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Cash withdrawal is always refused with a DeviceException, whatever the mode.
        /// </summary>
        public void CreateClientWithdraw(Money summa)
        {
            throw new DeviceException("Операция выдачи наличных не поддерживается!");
        }

        /// <summary>
        /// Defaults to Operation, which allows Purchase, CashOut and Refund until the Parameters
        /// setter changes it.
        /// </summary>
        protected BankTerminalTransactionMode TransactionMode = BankTerminalTransactionMode.Operation;

        /// <summary>
        /// Raises StatusMessage only when a handler is attached.
        /// </summary>
        protected void OnStatusMessage(string message)
        {
            StatusMessage?.Invoke(this, new MessageEventArgs(message));
        }

        /// <summary>
        /// A new Port of type Bank is created on each read.
        /// </summary>
        public Port DefaultPort
        {
            get { return new Port(PortType.Bank); }
        }

        public string DeviceFriendlyName
        {
            get { return "Бонусы SetOmni"; }
        }

        /// <summary>
        /// A fixed identifier string, returned unchanged on every read.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return "{73FF5245-E5E3-4980-BDF3-86109DA48215}";
            }
        }

        /// <summary>
        /// Builds a new array on each read from the current field values. The mode is turned into
        /// its string form by BankTerminalHelper, together with the list of allowed choices.
        /// </summary>
        public Parameter[] Parameters
        {
            get
            {
                return new List<Parameter>()
                {
                    new Parameter((int)SettingsParameter.BankName, _bankName, 0, 50, "Наименование банка"),
                    new Parameter((int)SettingsParameter.BankMfo, _bankMfo, 0, 50, "МФО банка"),
                    new Parameter((int)SettingsParameter.TransactionMode,
                        BankTerminalHelper.BankTerminalTransactionModeToString(this.TransactionMode),
                        BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions(),
                        "Режим работы")
                }.ToArray();
            }
        
            // Entries with keys outside SettingsParameter are ignored, and fields not present in
            // the array keep their current values.
            set
            {
                foreach (var parameter in value)
                {
                    switch (parameter.Key)
                    {
                        case (int)SettingsParameter.BankName:
                            _bankName = parameter.StringValue;
                            break;

                        case (int)SettingsParameter.BankMfo:
                            _bankMfo = parameter.StringValue;
                            break;

                        case (int)SettingsParameter.TransactionMode:
                            // The mode string is parsed back by the same helper the getter uses to
                            // format it, so values round-trip.
                            this.TransactionMode = BankTerminalHelper.StringToBankTerminalTransactionMode(parameter.StringValue);
                            break;
                    }
                }
            }
        }
        
        public PortType[] PortTypes
        {
            get
            {
                return new PortType[] { PortType.Bank };
            }
        }

        /// <summary>
        /// The port argument is ignored. Reopening succeeds only when the constructor loaded a
        /// configuration.
        /// </summary>
        public void Open(Port port)
        {
            IsOpen = _configuration != null;
        }

        public void Close()
        {
            // Open makes the terminal usable again only if the constructor loaded its
            // configuration.
            IsOpen = false;
        }

        /// <summary>
        /// The port type is ignored; both this and GetDefaultParameters return the current
        /// settings, not fixed defaults.
        /// </summary>
        public Parameter[] GetParameters(PortType portType)
        {
            return this.Parameters;
        }

        public Parameter[] GetDefaultParameters(PortType portType)
        {
            return this.GetParameters(portType);
        }

        /// <summary>
        /// Only PortType.Bank is supported.
        /// </summary>
        public bool IsPortSupported(PortType portType)
        {
            foreach (var pType in this.PortTypes)
                if (pType == portType)
                    return true;

            return false;
        }

        /// <summary>
        /// Nothing to initialise; the session ids are read from the current receipt at transaction
        /// time.
        /// </summary>
        public void Init(int sareaId, int systemId, int currencyId, int deviceId)
        {
        }

        /// <summary>
        /// Returns the spendable money bonus balances of the given card. A closed terminal returns
        /// an empty array without any service call. Card state problems are raised as
        /// MPDomainException and then wrapped into DeviceException.
        /// </summary>
        public AccountInfo[] GetAccountsInfo(string cardCode)
        {
            var acounts = new List<AccountInfo>();

            if (IsOpen)
            {
                try
                {
                    // A card code is required; without it the DeviceException is rethrown
                    // unchanged.
                    if (string.IsNullOrEmpty(cardCode))
                        throw new DeviceException("Дисконтная карта не зарегистрирована в чеке!");

                    var receipt = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt;
                    if (receipt != null && receipt.IsOpen)
                    {
                        if (receipt.Type == Receipt.ReceiptType.Sale)
                        {
                            // Uses the card-service URL from the configuration, not the
                            // purchase-processing URL.
                            var ws = new SetCards.ExternalSystemsProcessingService();
                            ws.Url = _configuration.GetValue(ItemType.UrlSetDiscountCards);
                            var infoCard = ws.getCardInformationByNumber(cardCode);
                            if (infoCard != null)
                            {
                                if (infoCard.cardVO != null)
                                {
                                    // Blocked or deleted cards and any status other than Active
                                    // stop the lookup with an error, instead of returning an empty
                                    // list.
                                    if (infoCard.cardVO.blocked)
                                        throw new MPDomainException("Карта заблокирована!");
                                    if (infoCard.cardVO.deleted)
                                        throw new MPDomainException("Карта заблокирована!");
                                    if (infoCard.cardVO.status != SetCards.cardStatus.Active)
                                        throw new MPDomainException("Карта находится в статусе [" + infoCard.cardVO.statusDescription + "]!");

                                    if (infoCard.bonusAccounts != null)
                                    {
                                        foreach (var account in infoCard.bonusAccounts)
                                        {
                                            if (account.enabled)
                                            {
                                                // Only enabled accounts of the MONEY type are
                                                // listed; a missing type record makes the comparison
                                                // false.
                                                if (account.bonusAccountsTypeVO?.accountsType == SetCards.bonusAccountsType.MONEY)
                                                {
                                                    try
                                                    {
                                                        // Both ',' and '.' are replaced by the current
                                                        // culture's currency separator before parsing, and
                                                        // the result is scaled by 100. A balance "12,50" or
                                                        // "12.50" becomes Money 1250. The type name falls
                                                        // back to a fixed caption when absent.
                                                        acounts.Add(new AccountInfo(account.bonusAccountsTypeVO?.bonusAccountsTypeName ?? "Можно оплатить сумму",
                                                            new Money(decimal.Parse(account.balance.Replace(",", NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator).Replace(".", NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator)) * 100)));
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }

                            }
                        }
                    }
                }
                catch (DeviceException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new DeviceException(e.Message, e);
                }
            }

            // Empty when the terminal is closed, the receipt is not an open sale, or the card has
            // no usable accounts. Accounts whose balance failed to parse are skipped.
            return acounts.ToArray();
        }

        public void OpenWorkDay()
        {
        }

        public void CloseWorkDay()
        {
        }

        /// <summary>
        /// Same value as IsOpen, exposed under the interface's name.
        /// </summary>
        public bool IsOpened
        {
            get
            {
                return IsOpen;
            }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            // A public setter, so code outside Open and Close can also change the flag.
            set
            {
                _isOpen = value;
            }
        }

        /// <summary>
        /// The explicit interface implementation exposes the protected TransactionMode field as
        /// read-only.
        /// </summary>
        BankTerminalTransactionMode IBankTerminal.TransactionMode
        {
            get
            {
                return this.TransactionMode;
            }
        }

        /// <summary>
        /// Instance-level lock; separate terminal instances do not serialise against each other.
        /// </summary>
        private readonly object _transactionLocker = new object();
    }
}
