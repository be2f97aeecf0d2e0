/*
 * Produces cash-desk messages when a receipt's payments match configured bank-card rules.
 * InitSubsystem turns each configured parameter into a MessageParam. MessageParam.Parse reads
 * semicolon-separated blocks: MFO lists, payment-type lists, a sum range, and otherwise card
 * masks. When CheckEvent receives a listed event that carries a Receipt, it passes the receipt to
 * ParseBankCardPayment. That method applies each rule's date check, then its card, MFO,
 * payment-type and sum filters, to every payment. Each payment that passes yields one message,
 * whose Sum, CardCode and ReceipNumber tags are filled by ParseMessageStirng.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.DrataTor
{
    /// <summary>
    /// MessageParam, nested below, is the rule type given as the generic base's type argument; the
    /// class also implements ICashDeskMessageClient.
    /// </summary>
    public class BankCardPaymentMessageCenterClient : MessageCenterClient<BankCardPaymentMessageCenterClient.MessageParam>, ICashDeskMessageClient
    {
        #region ICashDeskMessageClient Members

        /// <summary>
        /// Получает имя клиента обработки сообщений - полное
        /// </summary>
        public string ClientName
        {
            get { return CultureStrings.GALSARENBankCardPaymentFoundName; }
        }

        /// <summary>
        /// Идентификатор клиента
        /// </summary>
        public override Guid ClientId
        {
            // A new Guid is parsed from the same constant on each read, so every call returns an
            // equal value.
            get { return new Guid("{58E02AD7-A21B-41b1-A6F6-904FD57DBFE4}"); }
        }

        /// <summary>
        /// Получает информацию о подсистеме ввода
        /// </summary>
        public override Dictionary<string, string> InputSubsystemsInfo
        {
            get
            {
                // A new dictionary is built on every read. Its keys are event names obtained
                // through ToString, and InitSubsystem checks the incoming subsystem name against
                // those keys.
                Dictionary<string, string> inputSubsystemsInfo = new Dictionary<string, string>();
                inputSubsystemsInfo.Add(CashDeskEvents.PaymentWindow.ToString(), CultureStrings.GALSARENBankCardPaymentFoundBottomComment);
                inputSubsystemsInfo.Add(CashDeskEvents.ReceiptPrint.ToString(), CultureStrings.GALSARENBankCardPaymentFoundBottomComment);
                // Secondary receipt print gets its own comment string, while the payment window
                // and the main receipt print share one.
                inputSubsystemsInfo.Add(CashDeskEvents.ReceiptSecondaryPrint.ToString(), CultureStrings.GALSARENBankCardPaymentFoundSecondaryPrintBottomComment);
                return inputSubsystemsInfo;
            }
        }

        #endregion

        /// <summary>
        /// Инициализация подсистем правил
        /// </summary>
        protected override bool InitSubsystem(string inputSubsystem, List<MessageParam> messages, CashDeskMessageClientParam[] parameters)
        {
            // The list is cleared first, so an unknown subsystem or a repeated init leaves no
            // rules from an earlier call.
            messages.Clear();
            // An unknown subsystem name returns false with the list left empty.
            if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
            {
                return false;
            }
            foreach (CashDeskMessageClientParam parameter in parameters)
            {
                // The condition is copied into a local because ParseDateTime receives it by
                // reference. Only what remains in cond after that call is handed to Parse.
                string cond = parameter.Condition;
                MessageParam msg = new MessageParam();
                msg.Text = parameter.Text;
                msg.ParseDateTime(ref cond);
                // A parameter with nothing left after the date step is dropped, so a kept rule
                // always came from a non-empty remainder.
                if (!string.IsNullOrEmpty(cond))
                {
                    msg.Parse(cond);
                    messages.Add(msg);
                }
            }
            // True only when at least one rule was kept.
            return messages.Count > 0;
        }

        /// <summary>
        /// Rules form the outer loop and payments the inner one. One rule can therefore add several
        /// messages when more than one payment passes, and several rules can add messages for the
        /// same payment. Each filter is skipped when its list or bound is unset. Any filter that
        /// fails moves straight to the next payment.
        /// </summary>
        private void ParseBankCardPayment(Receipt receipt, IEnumerable<MessageParam> subsystemMessages, List<MessageInfo> messages)
        {
            foreach (MessageParam msgParams in subsystemMessages)
            {
                // A rule whose date check fails against the receipt's DiscountDateTime is skipped
                // for all payments of the receipt.
                if (msgParams.CheckDateTime(receipt.DiscountDateTime))
                {
                    foreach (PaymentData payment in receipt.Payments)
                    {
                        //отбор по картам
                        if (msgParams.CardMasks.Count > 0)
                        {

                            bool ok = false;
                            // A payment without card parameters cannot match any mask, so it is
                            // skipped whenever masks are configured.
                            if (payment.CardPaymentParameters != null)
                            {
                                foreach (string mask in msgParams.CardMasks)
                                {
                                    // Masks are alternatives: the first one that matches is enough
                                    // and ends the search.
                                    if (ValidateMask(payment.CardPaymentParameters.CardNumber, mask))
                                    {
                                        ok = true;
                                        break; ;
                                    }
                                }
                            }
                            if (!ok)
                            {
                                continue;
                            }
                        }

                        //отбор по МФО
                        if (msgParams.Mfos.Count > 0)
                        {
                            // An MFO filter needs card parameters to read the MFO from, so
                            // payments without them are skipped.
                            if (payment.CardPaymentParameters == null)
                            {
                                continue;
                            }
                            // IsInMfo selects inclusion or exclusion. With M= the trimmed payment
                            // MFO must be listed; with M!= it must not be. Example: with
                            // M!=300001, a payment whose MFO is 300001 is skipped and any other
                            // MFO passes.
                            if (!(msgParams.IsInMfo ?
                                msgParams.Mfos.Contains(payment.CardPaymentParameters.MFO.Trim()) : !msgParams.Mfos.Contains(payment.CardPaymentParameters.MFO.Trim())))
                            {
                                continue;
                            }
                        }

                        //отбор по способу оплаты
                        if (msgParams.PaymentTypes.Count > 0)
                        {
                            // Same include-or-exclude choice for payment types, comparing the
                            // PaymentType enum as its integer value.
                            if (!(msgParams.IsInPaymentTypes ?
                                msgParams.PaymentTypes.Contains((int)payment.PaymentType) : !msgParams.PaymentTypes.Contains((int)payment.PaymentType)))
                            {
                                continue;
                            }
                        }

                        //проверка по сумме
                        if (msgParams.StartSum != null)
                        {
                            // Both bounds are inclusive. With S(100,500), an amount of 100 or 500
                            // passes, while 99 or 501 is skipped.
                            if (payment.Summa.Amount < msgParams.StartSum.Value)
                            {
                                continue;
                            }
                        }
                        if (msgParams.EndSum != null)
                        {
                            if (payment.Summa.Amount > msgParams.EndSum.Value)
                            {
                                continue;
                            }
                        }
                        //проверка на дату проводилась ранее

                        //замена текстовых значений
                        messages.Add(ParseMessageStirng(msgParams.Text, payment, receipt));
                    }
                }
            }
        }

        #region Parse conditions
        /// <summary>
        /// проверка выполнения события
        /// </summary>
        /// <param name="subsystemMessages">информация из конфиг. файла</param>
        /// <param name="msgSubsystem">подсистема ввода информации получателя сообещений</param>
        /// <param name="eventCode">код события</param>
        /// <param name="parameters">параметры события</param>
        /// <param name="events">события, проверяемые данным клиентом</param>
        /// <param name="parseAllReceiptPosition">обрабатывать только последнюю позицию</param>
        /// <returns>Список сообщений для отображения</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool parseAllReceiptPosition)
        {
            // MethodImplOptions.Synchronized locks the instance for the whole call, so concurrent
            // event checks on one client run one at a time.
            List<MessageInfo> messages = new List<MessageInfo>();
            List<CashDeskEvents> eventsList = new List<CashDeskEvents>(events);
            // Nothing is matched unless the event is one this client checks and the parameters
            // carry a Receipt entry. In every other case an empty array is returned.
            if (eventsList.Contains(eventCode) && parameters.Contains(CashDeskEventInfo.Receipt))
            {
                // The as-cast turns an entry of another type into null, which is then ignored like
                // a missing receipt.
                Receipt receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
                if (receipt != null)
                {
                    ParseBankCardPayment(receipt, subsystemMessages, messages);
                }
            }
            return messages.ToArray();
        }
        #endregion

        /// <summary>
        /// События выполняемые в нижней строчке
        /// </summary>
        protected override CashDeskEvents[] BottomLineEvents
        {
            get
            {
                // No bottom-line events are declared for this client.
                return new CashDeskEvents[] { };
            }
        }

        /// <summary>
        /// События выполняемые в строчке сообщений - входы PaymentWindow
        /// </summary>
        protected override CashDeskEvents[] PaymentWindowEvents
        {
            get
            {
                // PaymentWindow_SetPosition is the only event declared for the payment-window
                // message line.
                return new CashDeskEvents[] { CashDeskEvents.PaymentWindow_SetPosition };
            }
        }

        /// <summary>
        /// Builds the tag-to-value map for one matched payment and hands it, together with the
        /// receipt, to the base ParseMessageString. CardCode becomes an empty string when the
        /// payment has no card parameters. ReceipNumber is added only for a non-null receipt and
        /// takes the receipt barcode.
        /// </summary>
        private MessageInfo ParseMessageStirng(string message, PaymentData payment, Receipt receipt)
        {
            Dictionary<string, string> replace = new Dictionary<string, string>();
            replace.Add(SumTag, payment.Summa.ToString());
            replace.Add(CardCodeTag, payment.CardPaymentParameters == null ? string.Empty : payment.CardPaymentParameters.CardNumber);
            if (receipt != null)
            {
                replace.Add("ReceipNumber", receipt.ReceiptBarcode);
            }
            return ParseMessageString(message, replace, receipt);
        }

        /// <summary>
        /// Проверяет маски: F - совпадает при любом значении, 
        ///                  V - постоянное значение в определенной позиции
        /// </summary>
        private bool ValidateMask(string cardCode, string mask)
        {
            // A non-empty mask must have exactly the card number's length. Each position must then
            // equal the card's character, unless the mask holds F there. Example: mask 4FFF
            // matches 4123, but not 5123 or 41234.
            if (mask.Length > 0 && mask.Length == cardCode.Length)
            {
                for (int i = 0; i < mask.Length; i++)
                {
                    if (mask[i] != 'F' && mask[i] != cardCode[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            // An empty mask matches any card. A non-empty mask of a different length matches none.
            if (string.IsNullOrEmpty(mask))
            {
                return true;
            }
            return false;
        }

        #region Params

        /// <summary>
        /// Tag names whose values ParseMessageStirng supplies for substitution into the message
        /// text.
        /// </summary>
        private const string SumTag = "Sum";
        private const string CardCodeTag = "CardCode";

        /// <summary>
        /// One configured rule. Parse fills its filters, and ParseBankCardPayment reads them
        /// through the read-only properties. The lists start empty, meaning no filtering on that
        /// criterion, and both include flags start true.
        /// </summary>
        public class MessageParam : MessageParamBase
        {
            //разделитель блоков в сообщении
            private const string BlockSeparator = ";";
            //разделитель элементов в блоке
            private const string ItemSeparator = ",";

            //карта по маске 6....*1340
            private readonly List<string> _cardMasks = new List<string>();
            //МФО
            private readonly List<string> _mfos = new List<string>();
            //способы оплаты
            private readonly List<int> _paymentTypes = new List<int>();
            //сумма платежа
            private int? _startSum;
            /// <summary>
            /// A null bound means no limit on that side of the sum range.
            /// </summary>
            private int? _endSum;

            //проверка мфо
            private bool _isInMfo = true;
            //проверка по способу оплаты
            private bool _isInPaymentType = true;

            #region ConditionsToken

            //проверка вхождения МФО платежа в заданный диапазон
            private const string MfoEqual = "M=";
            private const string MfoNoEqual = "M!=";
            //проверка вхождения вида оплаты платежа в заданный диапазон
            private const string PaymentTypeEqual = "T=";
            private const string PaymentTypeNoEqual = "T!=";

            #region sum
            private const string SumRange = "S";
            private const string RangeStart = "(";
            private const string RangeEnd = ")";
            #endregion

            #endregion

            /// <summary>
            /// Splits the condition on semicolons, drops empty blocks and classifies each block by
            /// its prefix. Repeated M or T blocks append to the same list, and the mode of the last
            /// such block then applies to the whole list. Any non-empty block that matches no
            /// prefix is read as card masks.
            /// </summary>
            public override void Parse(string condition)
            {
                string[] conds = condition.Split(BlockSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string cond in conds)
                {
                    if (cond.IndexOf(MfoEqual, StringComparison.Ordinal) == 0)
                    {
                        _isInMfo = true;
                        _mfos.AddRange(cond.Replace(MfoEqual, string.Empty).Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    }
                    else if (cond.IndexOf(MfoNoEqual, StringComparison.Ordinal) == 0)
                    {
                        _isInMfo = false;
                        _mfos.AddRange(cond.Replace(MfoNoEqual, string.Empty).Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    }
                    else if (cond.IndexOf(PaymentTypeEqual, StringComparison.Ordinal) == 0)
                    {
                        _isInPaymentType = true;
                        string[] items = cond.Replace(PaymentTypeEqual, string.Empty).Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string item in items)
                        {
                            int value;
                            // A non-integer payment type aborts parsing with an MPException that
                            // carries the full condition text.
                            if (!int.TryParse(item, out value))
                            {
                                throw new MP2003.Globals.MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                            }
                            _paymentTypes.Add(value);
                        }
                    }
                    else if (cond.IndexOf(PaymentTypeNoEqual, StringComparison.Ordinal) == 0)
                    {
                        _isInPaymentType = false;
                        string[] items = cond.Replace(PaymentTypeNoEqual, string.Empty).Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string item in items)
                        {
                            int value;
                            if (!int.TryParse(item, out value))
                            {
                                throw new MP2003.Globals.MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                            }
                            _paymentTypes.Add(value);
                        }
                    }
                    else if (cond.IndexOf(SumRange + RangeStart, StringComparison.Ordinal) == 0)
                    {
                        // Example: S(100,500) gives start 100 and end 500; S(,500) leaves start
                        // null with end 500; S(100) sets only the start. Three or more values
                        // throw. A block starting with S but not S( falls through to the card-mask
                        // branch.
                        string[] values = cond.Replace(SumRange, string.Empty).Replace(RangeStart, string.Empty).Replace(RangeEnd, string.Empty).Split(ItemSeparator.ToCharArray());
                        if (values.Length > 2)
                        {
                            throw new MP2003.Globals.MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                        }
                        if (values.Length == 1) //одноциферный диапазон
                        {
                            _startSum = int.Parse(values[0]);
                        }
                        else if (values.Length == 2) //диапазон задан
                        {
                            _startSum = string.IsNullOrEmpty(values[0]) ? (int?)null : int.Parse(values[0]);
                            _endSum = string.IsNullOrEmpty(values[1]) ? (int?)null : int.Parse(values[1]);
                        }
                    }
                    else if (!string.IsNullOrEmpty(cond.Trim()))
                    {
                        // Comma-separated card masks such as 4FFF,5FFF; each entry is an
                        // alternative checked by ValidateMask.
                        _cardMasks.AddRange(cond.Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }

            #region properties

            public List<string> CardMasks
            {
                get { return _cardMasks; }
            }

            public List<string> Mfos
            {
                get { return _mfos; }
            }

            public List<int> PaymentTypes
            {
                get { return _paymentTypes; }
            }

            public int? StartSum
            {
                get { return _startSum; }
            }

            public int? EndSum
            {
                get { return _endSum; }
            }

            public bool IsInMfo
            {
                get { return _isInMfo; }
            }

            public bool IsInPaymentTypes
            {
                get { return _isInPaymentType; }
            }

            #endregion
        }

        #endregion

    }
}
