/*
 * Computes how many chips a receipt earns under configured rules and produces a message carrying
 * that count. MessageParam.Parse reads each rule: a price coefficient, product, group and loyalty
 * filters, and A: blocks describing article sets. For each rule whose date check passes,
 * CheckEvent totals article quantities over non-cancelled items and, when filters exist, sums
 * qualifying item costs through GetSubSum. It then consumes article quantities for each A:
 * condition, adding that block's chip count per match. Dividing the relevant sum by the
 * coefficient adds further chips, and a positive total becomes one message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.DrataTor
{
    /// <summary>
    /// MessageParam, nested below, is the rule type given to the generic base; GroupArtCondition
    /// and ArtCondition hold the parsed A: blocks.
    /// </summary>
    public class ChipsCountMessageClientCenter : MessageCenterClient<ChipsCountMessageClientCenter.MessageParam>, ICashDeskMessageClient
    {
        #region Overrided Members

        public override Dictionary<string, string> InputSubsystemsInfo
        {
            get
            {
                // A new dictionary is built on every read; all three subsystems share one comment
                // string.
                var inputSubsystemsInfo = new Dictionary<string, string>();
                inputSubsystemsInfo.Add(CashDeskEvents.PaymentWindow.ToString(), CultureStrings.GALSARENChipsCountComment);
                inputSubsystemsInfo.Add(CashDeskEvents.ReceiptPrint.ToString(), CultureStrings.GALSARENChipsCountComment);
                inputSubsystemsInfo.Add(CashDeskEvents.ReceiptSecondaryPrint.ToString(), CultureStrings.GALSARENChipsCountComment);
                return inputSubsystemsInfo;
            }
        }

        #endregion

        #region ICashDeskMessageClientBase Members

        /// <summary>
        /// Получает имя клиента обработки сообщений - полное
        /// </summary>
        public string ClientName
        {
            get { return CultureStrings.GALSARENChipsCountName; }
        }

        /// <summary>
        /// Идентификатор клиента
        /// </summary>
        public override Guid ClientId
        {
            // A new Guid is parsed from the same constant on each read, so every call returns an
            // equal value.
            get { return new Guid("902602F3-8806-48bb-A04E-B48AF62F1CE1"); }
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

        #region Overrided methods
        /// <summary>
        /// Проверка выполнения события
        /// </summary>
        /// <param name="subsystemMessages">Информация из конфиг. файла</param>
        /// <param name="msgSubsystem">Подсистема ввода информации получателя сообещений</param>
        /// <param name="eventCode">Код события</param>
        /// <param name="parameters">Параметры события</param>
        /// <param name="events">События, проверяемые данным клиентом</param>
        /// <param name="receiptMustBeInPaymentMode">Чек должен быть в режиме оплаты</param>
        /// <returns>Список сообщений для отображения</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool receiptMustBeInPaymentMode)
        {
            // Synchronized locks the instance for the whole call, so concurrent checks on one
            // client run one at a time.
            var messages = new List<MessageInfo>();
            var eventsList = new List<CashDeskEvents>(events);
            // Nothing is computed unless the event is one this client checks and the parameters
            // carry a Receipt. Otherwise an empty array is returned.
            if (eventsList.Contains(eventCode) && parameters.Contains(CashDeskEventInfo.Receipt))
            {
                var receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
                if (receipt != null)
                {
                    // When the flag is set, a receipt not yet in payment mode produces no
                    // messages. When it is clear, any receipt is checked.
                    if (!receiptMustBeInPaymentMode || receipt.IsPaymentMode)
                    {
                        foreach (MessageParam msgInfo in subsystemMessages)
                        {
                            // Each rule starts from fresh totals and is evaluated independently,
                            // so every rule whose count ends above zero adds its own message.
                            if (msgInfo.CheckDateTime(receipt.DiscountDateTime))
                            {
                                // subSum collects the costs of items that pass the filters.
                                // artGroups maps each article code to its total quantity across
                                // non-cancelled lines, so two lines of 3 and 2 of the same article
                                // give 5.
                                decimal subSum = 0;
                                Money receiptSum = receipt.ReceiptSum;
                                var artGroups = new Dictionary<int, int>();
                                foreach (Receipt.ReceiptItem receiptItem in receipt.ReceiptItems)
                                {
                                    // Cancelled lines count toward neither the subtotal nor the
                                    // article quantities.
                                    if (!receiptItem.IsCancel)
                                    {
                                        // The subtotal is computed only when a product, group or
                                        // loyalty list exists; otherwise subSum stays 0 and is
                                        // never used.
                                        if (msgInfo.ProductGroups.Count > 0 || msgInfo.Products.Count > 0 || msgInfo.LoyaltyValues.Count > 0)
                                        {
                                            subSum = GetSubSum(receiptItem, msgInfo, subSum);
                                        }
                                        if (artGroups.ContainsKey(receiptItem.ArticleCode))
                                        {
                                            artGroups[receiptItem.ArticleCode] += receiptItem.Count.Amount;
                                        }
                                        else
                                        {
                                            artGroups.Add(receiptItem.ArticleCode, receiptItem.Count.Amount);
                                        }
                                    }
                                }

                                // With any filter list configured, the coefficient applies to the
                                // filtered subtotal only; otherwise it applies to the full
                                // ReceiptSum.
                                if (msgInfo.ProductGroups.Count > 0 || msgInfo.Products.Count > 0 || msgInfo.LoyaltyValues.Count > 0)
                                {
                                    receiptSum = new Money(subSum);
                                }

                                // artGroups is consumed as conditions match, so a quantity used by
                                // one condition is no longer available to later ones. The order of
                                // A: blocks, and of the brace groups inside them, therefore
                                // changes the result.
                                int chipsCount = 0;
                                foreach (GroupArtCondition groupArtCondition in msgInfo.ArtConditions)
                                {
                                    //цикл по группам с одинаковым количеством котельков
                                    foreach (ArtCondition artCondition in groupArtCondition.ArtConditions)
                                    {
                                        //цикл по группам с условием И или ИЛИ
                                        if (artCondition.IsAdd)
                                        {
                                            //проверка на сложение артикулов (несколько раз)
                                            bool result = true;
                                            // An & condition is applied as many times as the whole
                                            // set fits. Each pass works on a copy, subtracts every
                                            // listed quantity, and commits the copy only if every
                                            // article had enough. Example with {&3:10,1:20} and
                                            // quantities of 7 for article 10 and 2 for article 20:
                                            // pass one leaves 4 and 1, pass two leaves 1 and 0,
                                            // pass three fails. CountChips is therefore added
                                            // twice.
                                            while (result)
                                            {
                                                var newArtGroups = new Dictionary<int, int>(artGroups);
                                                // Reset before each pass, so an ArtCondition with no
                                                // articles ends its first pass false and the loop
                                                // stops.
                                                result = false;
                                                foreach (var article in artCondition.Arts)
                                                {
                                                    bool contained = false;
                                                    foreach (var artGroup in newArtGroups)
                                                    {
                                                        if (artGroup.Key == article.Key && artGroup.Value >= article.Value)
                                                        {
                                                            // Parse rejects quantities below 1, so each
                                                            // successful pass lowers some quantity and the while
                                                            // loop must end.
                                                            newArtGroups[artGroup.Key] -= article.Value;
                                                            contained = true;
                                                            break;
                                                        }
                                                    }
                                                    if (contained)
                                                    {
                                                        result = true;
                                                    }
                                                    else
                                                    {
                                                        // One missing or short article fails the whole pass,
                                                        // and that pass's copy is discarded.
                                                        result = false;
                                                        break;
                                                    }
                                                }
                                                if (result)
                                                {
                                                    artGroups = newArtGroups;
                                                    chipsCount += groupArtCondition.CountChips;
                                                }
                                            }
                                        }
                                        else //проверка на i - первого вхождения
                                        {
                                            // A | condition matches at most once. The first
                                            // article in Arts enumeration with enough quantity is
                                            // consumed, and CountChips is added a single time.
                                            // Example with {|2:30,1:40} and quantities of 1 for
                                            // article 30 and 5 for article 40: article 30 is
                                            // short, article 40 drops to 4, and one batch is
                                            // added.
                                            var newArtGroups = new Dictionary<int, int>(artGroups);
                                            bool result = false;
                                            foreach (var article in artCondition.Arts)
                                            {
                                                foreach (var artGroup in newArtGroups)
                                                {
                                                    if (artGroup.Key == article.Key && artGroup.Value >= article.Value)
                                                    {
                                                        newArtGroups[artGroup.Key] -= article.Value;
                                                        result = true;
                                                        break;
                                                    }
                                                }
                                                if (result)
                                                {
                                                    break;
                                                }
                                            }
                                            if (result)
                                            {
                                                artGroups = newArtGroups;
                                                chipsCount += groupArtCondition.CountChips;
                                            }
                                        }
                                    }
                                }
                                // A Summa of zero, which is the value when no leading number was
                                // configured, skips this step. The cast truncates toward zero: a
                                // sum of 1250 with Summa 500 adds 2 chips.
                                if (msgInfo.Summa > 0)
                                {
                                    chipsCount += (int)(receiptSum.DecimalAmount / msgInfo.Summa);
                                }

                                // A rule that earns no chips produces no message.
                                if (chipsCount > 0)
                                {
                                    messages.Add(ParseMessageStirng(msgInfo.Text, chipsCount, receipt));
                                }
                            }
                        }
                    }
                }
            }
            return messages.ToArray();
        }

        /// <summary>
        /// Сумма чека с учетом условий по группам/товарам/значениям лояльности
        /// </summary>
        /// <param name="receiptItem">Позиция чека</param>
        /// <param name="msgInfo">Вид сообщения</param>
        /// <param name="subSum">Накопленная сумма</param>
        /// <returns>Накопленная сумма с учетом суммы позиции</returns>
        private decimal GetSubSum(Receipt.ReceiptItem receiptItem, MessageParam msgInfo, decimal subSum)
        {
            // Classifies one item in priority order. A product id match is checked first, group
            // membership only when no product matched, and loyalty values only when neither
            // matched. The method returns subSum plus either the item's TotalCost or zero.
            Article article = receiptItem.GetArticle();
            decimal newSum;
            bool goodProd = false;
            bool goodGroup = false;
            bool goodLoyal = false;
            foreach (int productId in msgInfo.Products)
            {
                if (article.ArticleId == productId)
                {
                    goodProd = true;
                    break;
                }
            }
            if (!goodProd)
            {
                foreach (int groupId in msgInfo.ProductGroups)
                {
                    if (article.ContainsGroup(groupId))
                    {
                        goodGroup = true;
                        break;
                    }
                }
            }
            if (!goodProd && !goodGroup)
            {
                // Loyalty needs every configured value present on the item, not just one: with
                // L=A,B an item carrying only A does not match.
                int i = 0;
                foreach (string loyaltyValue in msgInfo.LoyaltyValues)
                {
                    if (receiptItem.ExtValuesOfLoyalty.Contains(loyaltyValue))
                    {
                        i++;
                    }
                }
                if (i > 0 && i == msgInfo.LoyaltyValues.Count)
                {
                    goodLoyal = true;
                }
            }

            // A match under a negated list (T!=, G!=, L!=) excludes the item. The first matching
            // category decides, so a product match is never tested against the group mode.
            if (goodProd && !msgInfo.IsInProduct)
            {
                newSum = 0;
            }
            else if (goodGroup && !msgInfo.IsInGroup)
            {
                newSum = 0;
            }
            else if (goodLoyal && !msgInfo.IsInLoyalty)
            {
                newSum = 0;
            }
            else if (!goodProd && !goodGroup && !goodLoyal && (msgInfo.IsInProduct && msgInfo.Products.Count > 0 ||
                msgInfo.IsInGroup && msgInfo.ProductGroups.Count > 0 || msgInfo.IsInLoyalty && msgInfo.LoyaltyValues.Count > 0))
            {
                // An item that matches nothing is excluded when any positive list is configured;
                // with only negated lists it is counted. Example: with T!=5 alone, article 5 adds
                // 0 and article 6 adds its full cost.
                newSum = 0;
            }
            else
            {
                newSum = receiptItem.TotalCost.DecimalAmount;
            }
            return subSum + newSum;
        }

        /// <summary>
        /// Fills the Chips tag with the count and hands the map, together with the receipt, to the
        /// base ParseMessageString.
        /// </summary>
        private MessageInfo ParseMessageStirng(string message, int chipsCount, Receipt receipt)
        {
            var replace = new Dictionary<string, string>();
            replace.Add("Chips", chipsCount.ToString());
            return ParseMessageString(message, replace, receipt);
        }

        #endregion

        /// <summary>
        /// Класс параметров считывания, содержит информацию о правилах.
        /// </summary>
        public class MessageParam : MessageParamBase
        {
            /// <summary>
            /// Разделитель блоков в сообщении
            /// </summary>
            private const string BlockSeparator = ";";
            /// <summary>
            /// Разделитель элементов в блоке
            /// </summary>
            private const string ItemSeparator = ",";

            /// <summary>
            /// Условия для позиций чека
            /// </summary>
            private readonly List<int> _productGroups = new List<int>();
            /// <summary>
            /// Article ids compared with Article.ArticleId in GetSubSum; _productGroups above holds
            /// group ids tested through Article.ContainsGroup.
            /// </summary>
            private readonly List<int> _products = new List<int>();
            /// <summary>
            /// Условия для значений ТЗ
            /// </summary>
            private readonly List<string> _loyaltyValues = new List<string>();
            /// <summary>
            /// Условия для артикулов, которые должны оказаться в чеке
            /// </summary>
            private readonly List<GroupArtCondition> _artConditions = new List<GroupArtCondition>();

            /// <summary>
            /// Коэффициент цены
            /// </summary>
            private decimal _summa;
            /// <summary>
            /// Признак того, что позиция содержит хотя бы одну группу 
            /// из перечисленных в конфигурации (или не содержит, если присутстует обратное условие)
            /// </summary>
            private bool _isInGroup;
            /// <summary>
            /// Признак того, что позиция содержит один из перечисленных артикулов 
            /// (или не содержит, если присутствует обратное условие)
            /// </summary>
            private bool _isInProduct = true;
            /// <summary>
            /// Признак того, что позиция содержит хотя бы одно значение 
            /// из перечисленных в конфигурации (или не содержит, если присутстует обратное условие)
            /// </summary>
            private bool _isInLoyalty = true;

            #region Params

            /// <summary>
            /// Коэффициент цены - сумма чека, за которую начисляется один котелок
            /// </summary>
            public decimal Summa
            {
                // Zero until Parse reads a leading integer block; CheckEvent skips the sum-based
                // chips while it is zero.
                get
                {
                    return _summa;
                }
            }

            /// <summary>
            /// Определяет, является ли позиция чека содержащей хотя бы одну группу 
            /// из списка, заданного в конфигурации (или не содержащей, если присутствует обратное условие)
            /// </summary>
            public List<int> ProductGroups
            {
                get
                {
                    return _productGroups;
                }
            }

            /// <summary>
            /// Определяет, является ли позиция чека содержащей хотя бы одно значение ТЗ
            /// из списка, заданного в конфигурации (или не содержащей, если присутствует обратное условие)
            /// </summary>
            public List<string> LoyaltyValues
            {
                get
                {
                    return _loyaltyValues;
                }
            }

            /// <summary>
            /// Определяет, является ли позиция чека одним из артикулов 
            /// из списка, заданного в кофнигурации или не является, 
            /// если присутствует обратное условие
            /// </summary>
            public List<int> Products
            {
                get
                {
                    return _products;
                }
            }

            /// <summary>
            /// Информация о вычислении количества котельков для всего чека
            /// </summary>
            public List<GroupArtCondition> ArtConditions
            {
                get
                {
                    return _artConditions;
                }
            }

            /// <summary>
            /// Определяет, находится ли позиция в одной из указанных групп
            /// </summary>
            public bool IsInGroup
            {
                get
                {
                    return _isInGroup;
                }
            }

            /// <summary>
            /// Определяет, находится ли позиция в указанном артикуле
            /// </summary>
            public bool IsInProduct
            {
                get
                {
                    return _isInProduct;
                }
            }

            /// <summary>
            /// Определяет, содержит ли позиция указанные значения ТЗ
            /// </summary>
            public bool IsInLoyalty
            {
                get
                {
                    return _isInLoyalty;
                }
            }

            #endregion

            #region Condition Tokens

            /// <summary>
            /// Group, product and loyalty blocks use = to include or != to exclude, followed by
            /// comma-separated values. A later block of the same kind switches the mode for every
            /// value already collected, because all blocks of that kind share one list.
            /// </summary>
            private const string GroupEqual = "G=";
            private const string GroupNoEqual = "G!=";
            private const string ProductEqual = "T=";
            private const string ProductNoEqual = "T!=";
            /// <summary>
            /// A: blocks have the form A:count{&amp;qty:article,...}{|qty:article,...}. The count
            /// is the number of chips added per match, and each brace group becomes one
            /// ArtCondition.
            /// </summary>
            private const string ArtEqual = "A:";
            private const string StartArtGroup = "{";
            private const string EndArtGroup = "}";
            private const string ArtAnd = "&";
            private const string ArtOr = "|";
            /// <summary>
            /// Separates quantity from article id inside an A: item, with the quantity first.
            /// </summary>
            private const string CountArtSeparator = ":";
            private const string LoyEqual = "L=";
            private const string LoyNoEqual = "L!=";

            #endregion

            /// <summary>
            /// Производит разбор параметров
            /// </summary>
            public sealed override void Parse(string condition)
            {
                //разбор параметров
                string[] conds = condition.Trim().Split(BlockSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // A condition without any non-empty block is rejected with an MPException.
                if (conds.Length < 1)
                {
                    throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                }
                //номер условия
                int i = 0;

                // i counts every block, so a bare number is taken as the price coefficient only in
                // the first block. A bare number later, or any unrecognised block, throws.
                foreach (string cond in conds)
                {
                    //проверка на условие состава чека
                    if (cond.StartsWith(ArtEqual, StringComparison.Ordinal))
                    {
                        // Example: A:2{&3:10,1:20}{|1:30} leaves the token 2{&3:10,1:20}{|1:30}.
                        // The digits before the first brace give CountChips 2.
                        string token = cond.Substring(ArtEqual.Length, cond.Length - ArtEqual.Length);
                        var groupCondition = new GroupArtCondition();
                        int startPos = token.IndexOf(StartArtGroup, StringComparison.Ordinal);
                        int count;
                        if (!int.TryParse(token.Substring(0, startPos), out count))
                        {
                            throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                        }
                        groupCondition.CountChips = count;
                        token = token.Substring(startPos, token.Length - startPos);
                        // Splitting on the closing brace yields {&3:10,1:20} and {|1:30} without
                        // their closing braces; each piece becomes one ArtCondition of this group.
                        string[] artCondition = token.Split(EndArtGroup.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string artCond in artCondition)
                        {
                            var innerArtCond = new ArtCondition();
                            // The leading brace is dropped. The next character must be & (IsAdd
                            // true) or | (IsAdd false); anything else throws.
                            string val = artCond.Substring(StartArtGroup.Length, artCond.Length - StartArtGroup.Length);
                            if (val.Substring(0, ArtAnd.Length) == ArtAnd || val.Substring(0, ArtOr.Length) == ArtOr)
                            {
                                innerArtCond.IsAdd = val.Substring(0, ArtAnd.Length) == ArtAnd;
                                val = val.Substring(innerArtCond.IsAdd ? ArtAnd.Length : ArtOr.Length,
                                                    val.Length - (innerArtCond.IsAdd ? ArtAnd.Length : ArtOr.Length));
                                string[] arts = val.Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                foreach (string article in arts)
                                {
                                    // Each item reads qty:article, so 3:10 means 3 units of
                                    // article 10; Arts is keyed by the article id.
                                    string[] value = article.Split(CountArtSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                    if (value.Length != 2)
                                    {
                                        throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                                    }
                                    int artCount;
                                    if (!int.TryParse(value[0], out artCount))
                                    {
                                        throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                                    }
                                    int articleId;
                                    if (!int.TryParse(value[1], out articleId))
                                    {
                                        throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                                    }
                                    // A repeated article within one brace group, an article id
                                    // below 1, or a quantity below 1 is rejected.
                                    if (innerArtCond.Arts.ContainsKey(articleId) || articleId < 1 || artCount < 1)
                                    {
                                        throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                                    }
                                    innerArtCond.Arts.Add(articleId, artCount);
                                }
                            }
                            else
                            {
                                throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                            }
                            groupCondition.ArtConditions.Add(innerArtCond);
                        }
                        _artConditions.Add(groupCondition);
                    }

                    //проверка на позицию в чеке
                    else if (cond.StartsWith(GroupEqual, StringComparison.Ordinal) ||
                        cond.StartsWith(GroupNoEqual, StringComparison.Ordinal))
                    {
                        string val;
                        if (cond.StartsWith(GroupEqual, StringComparison.Ordinal))
                        {
                            // Group ids must be integers; a non-integer id throws with the full
                            // condition text.
                            _isInGroup = true;
                            val = cond.Substring(GroupEqual.Length, cond.Length - GroupEqual.Length);
                        }
                        else
                        {
                            _isInGroup = false;
                            val = cond.Substring(GroupNoEqual.Length, cond.Length - GroupNoEqual.Length);
                        }
                        string[] groups = val.Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string stringValue in groups)
                        {
                            int value;
                            if (!int.TryParse(stringValue, out value))
                            {
                                throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                            }
                            _productGroups.Add(value);
                        }
                    }
                    else if (cond.StartsWith(ProductEqual, StringComparison.Ordinal) ||
                        cond.StartsWith(ProductNoEqual, StringComparison.Ordinal))
                    {
                        string val;
                        if (cond.StartsWith(ProductEqual, StringComparison.Ordinal))
                        {
                            _isInProduct = true;
                            val = cond.Substring(ProductEqual.Length, cond.Length - ProductEqual.Length);
                        }
                        else
                        {
                            _isInProduct = false;
                            val = cond.Substring(ProductNoEqual.Length, cond.Length - ProductNoEqual.Length);
                        }
                        string[] products = val.Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string stringValue in products)
                        {
                            int value;
                            if (!int.TryParse(stringValue, out value))
                            {
                                throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                            }
                            _products.Add(value);
                        }
                    }
                    else if (cond.StartsWith(LoyEqual, StringComparison.Ordinal) ||
                             cond.StartsWith(LoyNoEqual, StringComparison.Ordinal))
                    {
                        string val;
                        if (cond.StartsWith(LoyEqual, StringComparison.Ordinal))
                        {
                            _isInLoyalty = true;
                            val = cond.Substring(LoyEqual.Length, cond.Length - LoyEqual.Length);
                        }
                        else
                        {
                            _isInLoyalty = false;
                            val = cond.Substring(LoyNoEqual.Length, cond.Length - LoyNoEqual.Length);
                        }
                        string[] loyVals = val.Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (string loyStr in loyVals)
                        {
                            // Loyalty values stay as strings and are matched with Contains against
                            // the item's ExtValuesOfLoyalty.
                            _loyaltyValues.Add(loyStr);
                        }
                    }

                    //по умолчанию - первое значение - коэффициент цены
                    else if (i == 0)
                    {
                        // Only a plain integer is accepted as the coefficient, although it is
                        // stored as a decimal.
                        int value;
                        if (!int.TryParse(cond, out value))
                        {
                            throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                        }
                        _summa = value;
                    }
                    else
                    {
                        throw new MPException(CultureStrings.MessageCenterClientCondParsError + " " + condition);
                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// One A: block. CountChips is added each time any of its ArtConditions matches, and the
        /// conditions are tried in the order they were written.
        /// </summary>
        public class GroupArtCondition
        {
            public GroupArtCondition()
            {
                ArtConditions = new List<ArtCondition>();
            }

            public int CountChips
            {
                get;
                set;
            }

            public List<ArtCondition> ArtConditions
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One brace group inside an A: block, read by CheckEvent against the running article
        /// quantities.
        /// </summary>
        public class ArtCondition
        {
            public ArtCondition()
            {
                Arts = new Dictionary<int, int>();
            }

            /// <summary>
            /// True for &amp;, where all listed articles must be present and the match repeats
            /// while they fit. False for |, where one article suffices and the match happens at
            /// most once.
            /// </summary>
            public bool IsAdd
            {
                get;
                set;
            }

            /// <summary>
            /// Maps article id to the quantity consumed from the receipt per match.
            /// </summary>
            public Dictionary<int, int> Arts
            {
                get;
                set;
            }

        }

    }
}
