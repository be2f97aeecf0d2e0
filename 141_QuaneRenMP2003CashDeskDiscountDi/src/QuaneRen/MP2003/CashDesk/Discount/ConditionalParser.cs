/*
 * Evaluates stored discount, bonus and sale-permission rules for a receipt line, and closed-loop
 * bonus rules for a client, returning the value of the first rule whose date, time and condition
 * all hold. Each public entry method stores the receipt, client and line in fields, builds or
 * reuses a DiscountParser, then hands CheckDiscCondition or CheckClosedLoopBonusCondition to the
 * parsed expression, which calls back once per condition node. The callbacks come from two
 * type-keyed tables filled in the constructor, and they read the stored fields. Article-set and
 * M-by-N callbacks also record consumed quantities in the receipt's temporary environment and set
 * flags that SetDiscValue turns into an article-set result.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.Globals;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;
using Bonus = QuaneRen.MP2003.Entities.Bonus;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using System.Linq;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.Discount
{
    /// <summary>
    /// Per-call state is held in fields, so one instance evaluates one rule list at a time, and the
    /// entry methods must set those fields before any condition callback runs.
    /// </summary>
    internal class ConditionalParser
    {
        #region Подкласс ArtSetInfo

        /// <summary>
        /// Per-article or per-group snapshot taken while a set condition is counted: the receipt
        /// quantity, how many sets it could fill, and its adjusted coefficient. SetArtSetCounts
        /// reads SetCount and AtrCoeff to charge consumed quantity back to the article dictionary
        /// or the group dictionary, chosen by IsArticle.
        /// </summary>
        private class ArtSetInfo
        {
            private bool isArticle;
            private int code;
            private QuaneRen.Globals.Units.Quantity count;
            private decimal setCount;
            private uint atrCoeff;
            private ArticleSetType articleSetType;

            public ArtSetInfo(bool isArticle, int code, Quantity count, decimal setCount, uint atrCoeff, ArticleSetType articleSetType)
            {
                this.isArticle = isArticle;
                this.code = code;
                this.count = count;
                this.setCount = setCount;
                this.atrCoeff = atrCoeff;
                this.articleSetType = articleSetType;
            }


            public ArticleSetType ArticleSetType
            {
                get { return this.articleSetType; }
                set { this.articleSetType = value; }
            }

            public bool IsArticle
            {
                get { return this.isArticle; }
                set { this.isArticle = value; }
            }

            public int Code
            {
                get { return this.code; }
                set { this.code = value; }
            }

            public QuaneRen.Globals.Units.Quantity Count
            {
                get { return this.count; }
                set { this.count = value; }
            }

            public decimal SetCount
            {
                get { return this.setCount; }
                set { this.setCount = value; }
            }

            public uint AtrCoeff
            {
                get { return this.atrCoeff; }
                set { this.atrCoeff = value; }
            }
        }

        #endregion

        #region Подкласс ArtSetLoyExtValueInfo

        /// <summary>
        /// Same kind of snapshot as ArtSetInfo, for sets defined by loyalty extension values. Value
        /// is the value string used as the key in the consumed-count dictionary, and the properties
        /// cannot change after construction.
        /// </summary>
        private class ArtSetLoyExtValueInfo
        {
            public ArtSetLoyExtValueInfo(string value, Quantity count, decimal setCount, uint atrCoeff, ArticleSetType articleSetType)
            {
                this.Value = value;
                this.Count = count;
                this.SetCount = setCount;
                this.AtrCoeff = atrCoeff;
                this.ArticleSetType = articleSetType;
            }

            public ArticleSetType ArticleSetType { get; }

            public string Value { get; }

            public Quantity Count { get; }

            public decimal SetCount { get; }

            public uint AtrCoeff { get; }
        }

        #endregion


        /// <summary>
        /// The receipt, client and line of the current call. Every non-closed-loop condition
        /// handler reads them, and each public entry method overwrites them.
        /// </summary>
        private Receipt receipt;
        private Client client;
        private Receipt.ReceiptItem receiptItem;
        /// <summary>
        /// Quantity computed by the last successful set or M-by-N handler; SetDiscValue copies it
        /// into the returned value.
        /// </summary>
        private Quantity articleSetQuantity;
        /// <summary>
        /// Handlers set these flags only when they succeed. They are reset before each rule so that
        /// a flag left by an earlier rule, whose whole expression then failed, does not leak into
        /// the next rule.
        /// </summary>
        private bool isSetArticle;
        private bool isMbyN;
        /// <summary>
        /// Maps a condition node's exact runtime type to its handler. CheckDiscCondition uses the
        /// receipt table and CheckClosedLoopBonusCondition uses the closed-loop table, which holds
        /// only four types.
        /// </summary>
        private Dictionary<Type, DiscParser.ExpessionParser.CalcExpressionObjectDelegate> conditionFunctions;
        private Dictionary<Type, DiscParser.ExpessionParser.CalcExpressionObjectDelegate> closedLoopConditionFunctions;
        /// <summary> Получаем значение для продаж</summary>
        private bool isGetSalesValue;
        /// <summary> Получаем значение для бонусов</summary>
        private bool isGetBonusValue;
        /// <summary>
        /// Input of GetClosedLoopBonusValue. The closed-loop handlers read the client, sum and cash
        /// desk from here instead of from a receipt.
        /// </summary>
        private ClosedLoopBonusData closedLoopBonusData;
        /// <summary>
        /// Key of a Hashtable in the receipt's temporary environment whose entries map a group id
        /// to a count. ParseQuantityArtFromReceiptCondition adds those counts to its receipt total.
        /// </summary>
        private readonly Guid _oldRecieptItems = new Guid("{06354F8B-7542-42AF-BD75-8CB84A81E907}");

        /// <summary>
        /// Registers one handler per condition type. A type missing from a table makes the
        /// dispatcher throw, so a new condition node needs an entry here, and Dictionary.Add throws
        /// on a duplicate type.
        /// </summary>
        public ConditionalParser()
        {
            conditionFunctions = new Dictionary<Type, DiscParser.ExpessionParser.CalcExpressionObjectDelegate>();
            conditionFunctions.Add(typeof(ClientSummaCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseClientSummaCondition));
            conditionFunctions.Add(typeof(SummaCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseSummaCondition));
            conditionFunctions.Add(typeof(TotalSummaCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseTotalSummaCondition));
            conditionFunctions.Add(typeof(TotalSummaLoyExtCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseTotalSummaLoyExtCondition));
            conditionFunctions.Add(typeof(QuantityCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseQuantityCondition));
            conditionFunctions.Add(typeof(RandomCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseRandomCondition));
            conditionFunctions.Add(typeof(ClientGroupCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseClientGroupCondition));
            conditionFunctions.Add(typeof(ArticleSetCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseArticleSetCondition));
            conditionFunctions.Add(typeof(ArticleSetLoyExtValueCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseArticleSetLoyExtValueCondition));
            conditionFunctions.Add(typeof(HappyBirthdayCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseHappyBirthdayCondition));
            conditionFunctions.Add(typeof(CashDeskCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseCashDeskCondition));
            conditionFunctions.Add(typeof(GamesCountCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseGamesCountCondition));
            conditionFunctions.Add(typeof(ClientFormPropertyCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseClientFormPropertyCondition));
            conditionFunctions.Add(typeof(BarcExtDataCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseBarcExtDataCondition));
            conditionFunctions.Add(typeof(MbyNCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseMbyNCondition));
            conditionFunctions.Add(typeof(DiscountArtIdCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseDiscountArtIdCondition));
            conditionFunctions.Add(typeof(DiscountClientIdCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseDiscountClientIdCondition));
            conditionFunctions.Add(typeof(LoyExtValueCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseLoyExtValueCondition));
            conditionFunctions.Add(typeof(OnlineCuponValueCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseOnlineCuponValueCondition));
            conditionFunctions.Add(typeof(AirportCodeToCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseAirportCodeToCondition));
            conditionFunctions.Add(typeof(QuantityArtFromReceiptCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseQuantityArtFromReceiptCondition));
            conditionFunctions.Add(typeof(DirectionToCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseDirectionToCondition));
            
            // Only these four condition types can appear in closed-loop bonus rules; any other
            // node there raises the unknown-condition error.
            closedLoopConditionFunctions = new Dictionary<Type, DiscParser.ExpessionParser.CalcExpressionObjectDelegate>();
            closedLoopConditionFunctions.Add(typeof(TotalSummaCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseClosedLoopTotalSummaCondition));
            closedLoopConditionFunctions.Add(typeof(ClientGroupCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseClosedLoopClientGroupCondition));
            closedLoopConditionFunctions.Add(typeof(HappyBirthdayCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseClosedLoopHappyBirthdayCondition));
            closedLoopConditionFunctions.Add(typeof(CashDeskCondition), new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.ParseClosedLoopCashDeskCondition));
        }


        #region Методы работы с DiscValues

        /// <summary>
        /// Describes what the cashier may enter for a manual discount, using the value type of the
        /// first parsed rule. An unlimited value carries no maximum.
        /// </summary>
        public DiscManualInputValue GetDiscManualInputValue(DiscValues disc)
        {
            try
            {
                DiscManualInputValue discManualInputValue = null;
                // The parser is cached on disc. Errors that surface as MPDiscountException are
                // logged and rethrown as MPDomainException in the catch below.
                DiscountParser parser = GetDiscountParser(disc);
                if (parser.DiscountList.Count == 0)
                    throw new MPDomainException(DiscountStrings.GetString("mesIncorrectDiscountFormat"));
                // Only the first rule decides the input type; the other rules matter only for
                // price levels.
                DiscValue discValue = parser.DiscountList[0].Value;
                switch (discValue.Type)
                {
                    // Money, absolute-sum and price inputs are all capped through MaxMoney, and
                    // percent input through MaxPercent.
                    case DiscValueType.Money:
                        discManualInputValue = new DiscManualInputValue(DiscountInputType.Money, discValue.IsUnlimited);
                        if (!discValue.IsUnlimited)
                            discManualInputValue.MaxMoney = discValue.MoneyValue;
                        break;
                    case DiscValueType.Percent:
                        discManualInputValue = new DiscManualInputValue(DiscountInputType.Percent, discValue.IsUnlimited);
                        if (!discValue.IsUnlimited)
                            discManualInputValue.MaxPercent = discValue.PercentValue;
                        break;
                    case DiscValueType.PrcLevel:
                        discManualInputValue = new DiscManualInputValue(DiscountInputType.PriceLevel, discValue.IsUnlimited);
                        if (!discValue.IsUnlimited)
                        {
                            // Price levels are gathered from every limited price-level rule, not
                            // only the first, so the cashier can pick among them; for example,
                            // rules for levels 2 and 3 give a two-element array.
                            List<DiscManualInputValue.PriceLevel> priceLevels = new List<DiscManualInputValue.PriceLevel>();
                            foreach (DiscInfo item in parser.DiscountList)
                                if (item.Value.Type == DiscValueType.PrcLevel && !item.Value.IsUnlimited)
                                    priceLevels.Add(new DiscManualInputValue.PriceLevel(item.Value.PrcLevel));
                            discManualInputValue.PriceLevelValues = priceLevels.ToArray();
                        }
                        break;
                    case DiscValueType.AbsSumma:
                        discManualInputValue = new DiscManualInputValue(DiscountInputType.AbsoluteSummaDiscount, discValue.IsUnlimited);
                        if (!discValue.IsUnlimited)
                            discManualInputValue.MaxMoney = discValue.MoneyValue;
                        break;
                    case DiscValueType.Price:
                        discManualInputValue = new DiscManualInputValue(DiscountInputType.Price, discValue.IsUnlimited);
                        if (!discValue.IsUnlimited)
                            discManualInputValue.MaxMoney = discValue.MoneyValue;
                        break;
                    default:
                        // A value type with no manual input form makes the rule unusable for
                        // manual entry.
                        throw new MPDomainException(DiscountStrings.GetString("mesIncorrectDiscountFormat"));
                }
                return discManualInputValue;
            }
            catch (MPDiscountException ex)
            {
                Log.Write(ex, this);
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns the value of the first receipt-bonus rule whose date, time and condition hold
        /// for this line. It returns null when no rule matches or when the coupon for the offer
        /// code is not on the receipt.
        /// </summary>
        public DiscValue GetBonusValue(DiscValues disc, Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            try
            {
                this.receipt = receipt;
                this.client = disc.Client;
                this.receiptItem = receiptItem;
                // The two mode flags steer the shared handlers. Bonus mode switches the set
                // handlers to the bonus consumption dictionaries, so bonus and discount evaluation
                // on the same receipt count set usage separately.
                this.isGetSalesValue = false;
                this.isGetBonusValue = true;

                DiscountParser parser = GetBonusParser(disc);
                // A rule tied to an offer code applies only while a coupon with that code is on
                // the receipt; an empty code needs no coupon.
                if (string.IsNullOrEmpty(disc.OfferCode) || receipt.ContainsCoupon(disc.OfferCode))
                {
                    foreach (DiscInfo item in parser.DiscountList)
                    {
                        // Rules of other value kinds in the same list are skipped. The first
                        // matching rule wins, so rule order is priority.
                        if (item.Value.IsReceiptBonusValue)
                        {
                            this.isSetArticle = false;
                            this.isMbyN = false;
                            // The && short-circuits, so the condition expression, which may record
                            // set consumption in the receipt, runs only after the date and time
                            // already match.
                            if (this.CheckDiscDate(item.Date, receipt.DiscountDateTime) &&
                                this.CheckDiscTime(item.Time, receipt.DiscountDateTime) &&
                                item.Condition.ExpessionParser.CalculateExpression(new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.CheckDiscCondition)))
                            {
                                return SetDiscValue(item.Value);
                            }
                        }
                    }
                }
                return null;
            }
            catch (MPDiscountException ex)
            {
                Log.Write(ex, this);
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Manual discounts skip date, time, offer code and conditions entirely. A non-zero manual
        /// amount, percent or price level becomes the value directly, and a zero entry falls
        /// through to the null result.
        /// </summary>
        public DiscValue GetDisconutValue(DiscValues disc, Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            try
            {
                this.receipt = receipt;
                this.client = disc.Client;
                this.receiptItem = receiptItem;
                this.isGetSalesValue = false;
                this.isGetBonusValue = false;

                if (disc.ManualInput)
                {
                    switch (disc.ManualInputType)
                    {
                        case DiscountInputType.Money:
                            if (disc.ManualMoney != new Money(0))
                                return new DiscValue(disc.ManualMoney, DiscValueType.Money);
                            break;
                        case DiscountInputType.AbsoluteSummaDiscount:
                            if (disc.ManualMoney != new Money(0))
                                return new DiscValue(disc.ManualMoney, DiscValueType.AbsSumma);
                            break;
                        case DiscountInputType.Price:
                            if (disc.ManualMoney != new Money(0))
                                return new DiscValue(disc.ManualMoney, DiscValueType.Price);
                            break;
                        case DiscountInputType.Percent:
                            if (disc.ManualPercent != new Percent(0))
                                return new DiscValue(disc.ManualPercent);
                            break;
                        case DiscountInputType.PriceLevel:
                            if (disc.ManualPriceLevel != 0)
                                return new DiscValue(disc.ManualPriceLevel);
                            break;
                    }
                }
                else
                {
                    // Here, unlike bonus and sale evaluation, the parser is built only after the
                    // coupon check passes.
                    if (string.IsNullOrEmpty(disc.OfferCode) || receipt.ContainsCoupon(disc.OfferCode))
                    {
                        DiscountParser parser = GetDiscountParser(disc);
                        foreach (DiscInfo item in parser.DiscountList)
                        {
                            if (item.Value.IsReceiptDiscountValue)
                            {
                                this.isSetArticle = false;
                                this.isMbyN = false;
                                if (this.CheckDiscDate(item.Date, receipt.DiscountDateTime) &&
                                    this.CheckDiscTime(item.Time, receipt.DiscountDateTime) &&
                                    item.Condition.ExpessionParser.CalculateExpression(new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.CheckDiscCondition)))
                                {
                                    return SetDiscValue(item.Value);
                                }
                            }
                        }
                    }
                }
                return null;
            }
            catch (MPDiscountException ex)
            {
                Log.Write(ex, this);
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Sale-permission mode. Handlers that total the receipt add the checked line's own cost or
        /// count on top of the receipt figures, and set handlers report a match without recording
        /// any consumption.
        /// </summary>
        public DiscValue GetSaleValue(DiscValues disc, Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            try
            {
                this.receipt = receipt;
                this.client = disc.Client;
                this.receiptItem = receiptItem;
                this.isGetSalesValue = true;
                this.isGetBonusValue = false;

                DiscountParser parser = GetSaleParser(disc);
                if (string.IsNullOrEmpty(disc.OfferCode) || receipt.ContainsCoupon(disc.OfferCode))
                {
                    foreach (DiscInfo item in parser.DiscountList)
                    {
                        if (item.Value.IsSalePermitValue)
                        {
                            this.isSetArticle = false;
                            this.isMbyN = false;
                            if (this.CheckDiscDate(item.Date, receipt.DiscountDateTime) &&
                                this.CheckDiscTime(item.Time, receipt.DiscountDateTime) &&
                                item.Condition.ExpessionParser.CalculateExpression(new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.CheckDiscCondition)))
                            {
                                return SetDiscValue(item.Value);
                            }
                        }
                    }
                }
                return null;
            }
            catch (MPDiscountException ex)
            {
                Log.Write(ex, this);
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Evaluates a client-level bonus against the current clock instead of a receipt time. The
        /// parser is rebuilt on each call, and the matched value is returned as parsed, without the
        /// article-set changes that SetDiscValue makes.
        /// </summary>
        public DiscValue GetClosedLoopBonusValue(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
        {
            try
            {
                this.closedLoopBonusData = closedLoopBonusData;

                DiscountParser parser = GetDiscountParser(bonus);
                foreach (DiscInfo item in parser.DiscountList)
                {
                    if (item.Value.IsClosedLoopBonusValue &&
                        this.CheckDiscDate(item.Date, DateTime.Now) &&
                        this.CheckDiscTime(item.Time, DateTime.Now) &&
                        item.Condition.ExpessionParser.CalculateExpression(new DiscParser.ExpessionParser.CalcExpressionObjectDelegate(this.CheckClosedLoopBonusCondition)))
                        return item.Value;
                }
                return null;
            }
            catch (MPDiscountException ex)
            {
                Log.Write(ex, this);
                throw new MPDomainException(ex.Message, ex);
            }
        }

        #endregion

        #region Методы работы с парсером

        /// <summary>
        /// An empty date accepts every day. Period bounds are inclusive and either one may be open,
        /// and the time of day is dropped before comparing. An unknown date type throws.
        /// </summary>
        private bool CheckDiscDate(DiscDate discDate, DateTime nowDate)
        {
            if (discDate.IsEmpty)
                return true;
            nowDate = nowDate.Date;

            switch (discDate.Type)
            {
                case DiscDateType.Period:
                    if ((!discDate.BeginPeriod.HasValue || discDate.BeginPeriod.Value <= nowDate) &&
                        (!discDate.EndPeriod.HasValue || discDate.EndPeriod.Value >= nowDate))
                        return true;
                    break;
                case DiscDateType.DaysOfWeek:
                    return discDate.CheckDayOfWeek(nowDate.DayOfWeek);
                default:
                    throw new MPDomainException(DiscountStrings.GetString("mesIncorrectDateOrTimeDiscountFormat"));
            }
            return false;
        }

        /// <summary>
        /// Inclusive window on the time of day: with BeginTime 09:00 and EndTime 18:00, 18:00
        /// itself still matches. No time matches unless Begin is at or before End.
        /// </summary>
        private bool CheckDiscTime(DiscTime discTime, DateTime nowDate)
        {
            if (discTime.IsEmpty)
                return true;
            else
            {
                TimeSpan time = nowDate.TimeOfDay;
                return time >= discTime.BeginTime && time <= discTime.EndTime;
            }
        }

        /// <summary>
        /// True when the receipt's discount client has an accumulated sum within the inclusive
        /// bounds. It is false when there is no discount client, and an open bound sets no limit.
        /// </summary>
        private bool ParseClientSummaCondition(ExpressionObject expressionObject)
        {
            ClientSummaCondition clientSumma = expressionObject as ClientSummaCondition;
            if (clientSumma == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            // The sum comes from the discount client attached to the receipt, not from the client
            // field set by the entry method.
            if (receipt.ReceiptDiscount?.Client == null)
                return false;

            Money clientCurrentSumma = receipt.ReceiptDiscount.Client.ClientSumma;
            if ((!clientSumma.BeginSumma.HasValue || clientCurrentSumma >= clientSumma.BeginSumma.Value) &&
                (!clientSumma.EndSumma.HasValue || clientCurrentSumma <= clientSumma.EndSumma.Value))
                return true;

            return false;
        }

        private bool ParseSummaCondition(ExpressionObject expressionObject)
        {
            SummaCondition summaCondition = expressionObject as SummaCondition;
            if (summaCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            // In sale mode the checked line's own cost is added to what GetReceiptItemsCost
            // returns for the line. For example, 900 plus a line costing 150 gives 1050, which
            // passes a BeginSumma of 1000.
            Money summa = receipt.GetReceiptItemsCost(this.receiptItem);
            if (this.isGetSalesValue)
                summa += this.receiptItem.Cost;

            if ((!summaCondition.BeginSumma.HasValue || summa >= summaCondition.BeginSumma.Value) &&
                (!summaCondition.EndSumma.HasValue || summa <= summaCondition.EndSumma.Value))
                return true;

            return false;
        }

        /// <summary>
        /// Checks a receipt total against inclusive bounds. With an article list, only
        /// non-cancelled lines are summed: the lines that match the list when IsInclude is true,
        /// and the lines that do not match it otherwise.
        /// </summary>
        private bool ParseTotalSummaCondition(ExpressionObject expressionObject)
        {
            TotalSummaCondition totalSummaCondition = expressionObject as TotalSummaCondition;
            if (totalSummaCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            Money totalSumma;
            if (totalSummaCondition.Arts.Count > 0)
            {
                totalSumma = new Money();
                foreach (Receipt.ReceiptItem currentItem in receipt.ReceiptItems)
                {
                    if (!currentItem.IsCancel)
                    {
                        bool containsArt = false;
                        // A line matches when its article code equals a listed article or, failing
                        // that, when its article belongs to any listed group.
                        if (totalSummaCondition.Arts.FindAll(delegate(ArticleOrGroupInfo a) { return !a.IsGroup; }).Exists(delegate(ArticleOrGroupInfo a) { return a.Code == currentItem.ArticleCode; }))
                            containsArt = true;
                        else
                        {
                            foreach (ArticleOrGroupInfo artInfo in totalSummaCondition.Arts.FindAll(delegate (ArticleOrGroupInfo a) { return a.IsGroup; }))
                            {
                                if (currentItem.GetArticle().ContainsGroup(artInfo.Code))
                                {
                                    containsArt = true;
                                    break;
                                }
                            }
                        }

                        // Example: Arts lists group 7 and IsInclude is false. Lines costing 100
                        // (in group 7) and 40 (not in it) sum to 40.
                        if (totalSummaCondition.IsInclude && containsArt ||
                            !totalSummaCondition.IsInclude && !containsArt)
                            totalSumma += currentItem.Cost;
                    }
                }
                // In sale mode the checked line is tested by the same rule and added to the total.
                if (this.isGetSalesValue)
                {
                    bool containsArt = false;
                    if (totalSummaCondition.Arts.FindAll(delegate(ArticleOrGroupInfo a) { return !a.IsGroup; }).Exists(delegate(ArticleOrGroupInfo a) { return a.Code == receiptItem.ArticleCode; }))
                        containsArt = true;
                    else
                    {
                        foreach (ArticleOrGroupInfo artInfo in totalSummaCondition.Arts.FindAll(delegate (ArticleOrGroupInfo a) { return a.IsGroup; }))
                        {
                            if (receiptItem.GetArticle().ContainsGroup(artInfo.Code))
                            {
                                containsArt = true;
                                break;
                            }
                        }
                    }

                    if (totalSummaCondition.IsInclude && containsArt ||
                        !totalSummaCondition.IsInclude && !containsArt)
                        totalSumma += receiptItem.Cost;
                }
            }
            else
            {
                // Without an article list the receipt sum without discount is used.
                totalSumma = receipt.ReceiptSumWithoutDiscount;
                if (this.isGetSalesValue)
                    totalSumma += this.receiptItem.Cost;
            }
            if ((!totalSummaCondition.BeginSumma.HasValue || totalSumma >= totalSummaCondition.BeginSumma.Value) &&
                (!totalSummaCondition.EndSumma.HasValue || totalSumma <= totalSummaCondition.EndSumma.Value))
                return true;

            return false;
        }

        /// <summary>
        /// Works like ParseTotalSummaCondition, but lines are selected by loyalty extension values
        /// instead of by articles.
        /// </summary>
        private bool ParseTotalSummaLoyExtCondition(ExpressionObject expressionObject)
        {
            TotalSummaLoyExtCondition totalSummaLoyExtCondition = expressionObject as TotalSummaLoyExtCondition;
            if (totalSummaLoyExtCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            Money totalSumma;
            if (totalSummaLoyExtCondition.LoyExtValues.Count > 0)
            {
                totalSumma = new Money();
                foreach (Receipt.ReceiptItem currentItem in receipt.ReceiptItems)
                {
                    if (!currentItem.IsCancel)
                    {
                        bool containsLoyExtValues = false;
                        // Each entry is a group of child values that must all be present on the
                        // line after trimming. The line matches when any one entry is fully
                        // present, and entries that are null or have no children are skipped. For
                        // example, entries {A,B} and {C} match a line carrying B and C, through
                        // the second entry.
                        foreach (var loyExt in totalSummaLoyExtCondition.LoyExtValues)
                        {
                            if (loyExt?.ChildValues == null || loyExt.ChildValues.Count == 0)
                                continue;

                            bool loyExtContains = true;
                            foreach (var childLoyExtVal in loyExt.ChildValues)
                            {
                                if (!currentItem.ExtValuesOfLoyalty.Contains(childLoyExtVal.Trim()))
                                {
                                    loyExtContains = false;
                                    break;
                                }
                            }
                            if (loyExtContains)
                            {
                                containsLoyExtValues = true;
                                break;
                            }
                        }
                        if (totalSummaLoyExtCondition.IsInclude && containsLoyExtValues ||
                            !totalSummaLoyExtCondition.IsInclude && !containsLoyExtValues)
                            totalSumma += currentItem.Cost;
                    }
                }
                if (this.isGetSalesValue)
                {
                    bool containsLoyExtValues = false;
                    foreach (var loyExt in totalSummaLoyExtCondition.LoyExtValues)
                    {
                        if (loyExt?.ChildValues == null || loyExt.ChildValues.Count == 0)
                            continue;

                        bool loyExtContains = true;
                        foreach (var childLoyExtVal in loyExt.ChildValues)
                        {
                            if (!receiptItem.ExtValuesOfLoyalty.Contains(childLoyExtVal.Trim()))
                            {
                                loyExtContains = false;
                                break;
                            }
                        }
                        if (loyExtContains)
                        {
                            containsLoyExtValues = true;
                            break;
                        }
                    }
                    if (totalSummaLoyExtCondition.IsInclude && containsLoyExtValues ||
                        !totalSummaLoyExtCondition.IsInclude && !containsLoyExtValues)
                        totalSumma += receiptItem.Cost;
                }
            }
            else
            {
                totalSumma = receipt.ReceiptSumWithoutDiscount;
                if (this.isGetSalesValue)
                    totalSumma += this.receiptItem.Cost;
            }
            if ((!totalSummaLoyExtCondition.BeginSumma.HasValue || totalSumma >= totalSummaLoyExtCondition.BeginSumma.Value) &&
                (!totalSummaLoyExtCondition.EndSumma.HasValue || totalSumma <= totalSummaLoyExtCondition.EndSumma.Value))
                return true;

            return false;
        }

        /// <summary>
        /// A missing ReceiptNumber accepts every receipt. Otherwise only receipts whose system
        /// number is a multiple of it pass, so 5 accepts 5, 10, 15 and so on.
        /// </summary>
        private bool ParseRandomCondition(ExpressionObject expressionObject)
        {
            RandomCondition randomCondition = expressionObject as RandomCondition;
            if (randomCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if (!randomCondition.ReceiptNumber.HasValue)
                return true;

            return receipt.SystemNumber % randomCondition.ReceiptNumber.Value == 0;
        }

        /// <summary>
        /// A discount client must be on the receipt; an empty group list then accepts any client.
        /// </summary>
        private bool ParseClientGroupCondition(ExpressionObject expressionObject)
        {
            ClientGroupCondition clientGroupCondition = expressionObject as ClientGroupCondition;
            if (clientGroupCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if (receipt.ReceiptDiscount?.Client == null)
                return false;

            return clientGroupCondition.Groups.Count == 0 || clientGroupCondition.Groups.Contains(receipt.ReceiptDiscount.Client.ClientGroupId);
        }

        /// <summary>
        /// Line-level test on an offer already applied. With an empty id list any positive offer id
        /// qualifies; otherwise the line's offer id must be listed. In both cases the line's offer
        /// sum must be above zero, and with no line the result is false.
        /// </summary>
        private bool ParseDiscountArtIdCondition(ExpressionObject expressionObject)
        {
            DiscountArtIdCondition discountArtId = expressionObject as DiscountArtIdCondition;
            if (discountArtId == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if (this.receiptItem == null)
                return false;

            return (discountArtId.DiscountsId.Count == 0 && this.receiptItem.OfferId > 0 && this.receiptItem.OfferSum > new Money(0)) || (discountArtId.DiscountsId.Contains(this.receiptItem.OfferId) && this.receiptItem.OfferSum > new Money(0));
        }

        /// <summary>
        /// Same shape as ParseDiscountArtIdCondition, but it uses the receipt-level discount id and
        /// the line's share of that discount, ReceiptDiscountSum.
        /// </summary>
        private bool ParseDiscountClientIdCondition(ExpressionObject expressionObject)
        {
            // Domain errors pass through unchanged and any other exception is wrapped, so callers
            // of this handler see only MPDomainException.
            try
            {
                DiscountClientIdCondition discountClientIdCondition = expressionObject as DiscountClientIdCondition;
                if (discountClientIdCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                if (this.receipt is null || this.receipt.ReceiptDiscount is null || this.receiptItem is null)
                    return false;

                return (discountClientIdCondition.DiscountsId.Count == 0 && this.receipt.ReceiptDiscount.DiscId > 0 && this.receiptItem.ReceiptDiscountSum > new Money(0)) || (discountClientIdCondition.DiscountsId.Contains(this.receipt.ReceiptDiscount.DiscId) && this.receiptItem.ReceiptDiscountSum > new Money(0));
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Every configured value must appear, after trimming, among the line's loyalty extension
        /// values, and an empty list gives false. For example, values A and B match a line carrying
        /// A, B and C, but not a line carrying only A.
        /// </summary>
        private bool ParseLoyExtValueCondition(ExpressionObject expressionObject)
        {
            try
            {
                LoyExtValueCondition loyExt = expressionObject as LoyExtValueCondition;
                if (loyExt == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                if (receiptItem == null)
                    return false;

                int itemCounter = 0;
                foreach (var item in loyExt.LoyExtValues)
                    if (receiptItem.ExtValuesOfLoyalty.Contains(item.Trim()))
                        itemCounter++;

                return loyExt.LoyExtValues.Count != 0 && itemCounter == loyExt.LoyExtValues.Count;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Looks for an online coupon list stored in the receipt environment and matches any coupon
        /// whose trimmed value equals a configured value. On a match, the coupon's code is written
        /// to receipt.TmpOnlineCupon before true is returned.
        /// </summary>
        private bool ParseOnlineCuponValueCondition(ExpressionObject expressionObject)
        {
            try
            {
                OnlineCuponValueCondition onlineCuponValueCondition = expressionObject as OnlineCuponValueCondition;
                if (onlineCuponValueCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                if (this.receiptItem == null)
                    return false;

                foreach (var item in onlineCuponValueCondition.OnlineCuponValues)
                {
                    // When the key is missing or its entry is of another type, every configured
                    // value is skipped and the result is false.
                    if (!this.receiptItem.Receipt.ReceiptEnvironment.ContainsKey(OnlineCuponHelper.KeyOnlineCuponSystem))
                        continue;

                    object onlineCuponObj = this.receiptItem.Receipt.ReceiptEnvironment[OnlineCuponHelper.KeyOnlineCuponSystem];
                    if (!(onlineCuponObj is List<OnlineCupon>))
                        continue;

                    List<OnlineCupon> onlineCupon = onlineCuponObj as List<OnlineCupon>;

                    foreach (var ole in onlineCupon)
                    {
                        if (ole.CuponValue.Trim() == item.Trim())
                        {
                            this.receipt.TmpOnlineCupon = ole.CuponCode;
                            return true;
                        }
                    }

                }
                return false;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Compares the destination airport code stored in the receipt's sales extension data with
        /// the list, ignoring surrounding spaces and letter case. A missing entry gives false.
        /// </summary>
        private bool ParseAirportCodeToCondition(ExpressionObject expressionObject)
        {
            try
            {
                AirportCodeToCondition airportCodeToCondition = expressionObject as AirportCodeToCondition;
                if (airportCodeToCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                if (this.receiptItem == null)
                    return false;

                if (this.receiptItem.Receipt.SalesExtData.ContainsKey(SalesExtKeys.AIRPORT_CODE_TO) == true)
                {
                    string airportCodeTo = this.receiptItem.Receipt.SalesExtData[SalesExtKeys.AIRPORT_CODE_TO];

                    if (airportCodeToCondition.AirportCodesTo.Exists((string obj) => { return obj.Trim().ToUpper() == airportCodeTo.Trim().ToUpper(); }))
                        return true;
                }

                return false;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same test as ParseAirportCodeToCondition, using the direction code entry of the sales
        /// extension data.
        /// </summary>
        private bool ParseDirectionToCondition(ExpressionObject expressionObject)
        {
            try
            {
                DirectionToCondition directionToCondition = expressionObject as DirectionToCondition;
                if (directionToCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                if (this.receiptItem == null)
                    return false;

                if (this.receiptItem.Receipt.SalesExtData.ContainsKey(SalesExtKeys.DIRECTION_CODE) == true)
                {
                    string airportCodeTo = this.receiptItem.Receipt.SalesExtData[SalesExtKeys.DIRECTION_CODE];

                    if (directionToCondition.DirectionCodesTo.Exists((string obj) => { return obj.Trim().ToUpper() == airportCodeTo.Trim().ToUpper(); }))
                        return true;
                }

                return false;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Counts units through GetReceiptItemsCount, adding the checked line in sale mode, and
        /// compares the count with inclusive bounds rebuilt as quantities of the same type and
        /// partial type as the count.
        /// </summary>
        private bool ParseQuantityCondition(ExpressionObject expressionObject)
        {
            try
            {
                QuantityCondition quantityCondition = expressionObject as QuantityCondition;
                if (quantityCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                Quantity? beginQuantity = null;
                Quantity? endQuantity = null;
                // The count's type sets the unit of both bounds built below.
                var rCount = receipt.GetReceiptItemsCount(receiptItem);
                if (this.isGetSalesValue)
                    rCount += this.receiptItem.Count;
                if (quantityCondition.BeginQuantity.HasValue)
                {
                    var quant = quantityCondition.BeginQuantity.Value;

                    // For weighed counts the configured bound is divided by 1000 before comparing,
                    // so a bound of 3000 becomes 3.
                    if (rCount.Type == Quantity.QuantityTypes.UnitsByKg)
                        quant = quant / 1000;
                    beginQuantity = new Quantity(quant, rCount.Type, rCount.PartialType);
                }
                if (quantityCondition.EndQuantity.HasValue)
                {
                    var quant = quantityCondition.EndQuantity.Value;
                    if (rCount.Type == Quantity.QuantityTypes.UnitsByKg)
                        quant = quant / 1000;
                    endQuantity = new Quantity(quant, rCount.Type, rCount.PartialType);
                }
                // Either bound may be open, and both are inclusive.
                return (!beginQuantity.HasValue || rCount >= beginQuantity.Value) && (!endQuantity.HasValue || rCount <= endQuantity.Value);
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Counts matching units across the receipt, weighted by each line's package coefficient,
        /// adds group counts kept from earlier receipt items, and checks that integer against
        /// inclusive bounds.
        /// </summary>
        private bool ParseQuantityArtFromReceiptCondition(ExpressionObject expressionObject)
        {
            try
            {
                QuantityArtFromReceiptCondition quantityArtFromReceiptCondition = expressionObject as QuantityArtFromReceiptCondition;
                if (quantityArtFromReceiptCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                int quantityArtFromReceipt = 0;

                foreach (Receipt.ReceiptItem currentItem in receipt.ReceiptItems)
                {
                    if (!currentItem.IsCancel)
                    {
                        bool containsArt = false;
                        // An empty article list matches every non-cancelled line.
                        if (quantityArtFromReceiptCondition.Arts.Count == 0 || quantityArtFromReceiptCondition.Arts.FindAll(delegate (ArticleOrGroupInfo a) { return !a.IsGroup; }).Exists(delegate (ArticleOrGroupInfo a) { return a.Code == currentItem.ArticleCode; }))
                            containsArt = true;
                        else
                        {
                            foreach (ArticleOrGroupInfo artInfo in quantityArtFromReceiptCondition.Arts.FindAll(delegate (ArticleOrGroupInfo a) { return a.IsGroup; }))
                            {
                                if (currentItem.GetArticle().ContainsGroup(artInfo.Code))
                                {
                                    containsArt = true;
                                    break;
                                }
                            }
                        }

                        // Weighed lines use their amount as it stands and other lines use their
                        // amount divided by 1000. Each is multiplied by the package coefficient
                        // and truncated to an integer per line; for example, coefficient 2 on a
                        // non-weighed line with amount 3000 adds 6.
                        if (containsArt)
                            quantityArtFromReceipt += (int)((decimal)currentItem.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.ARTB_COEFF) * (currentItem.Count.Type == Quantity.QuantityTypes.UnitsByKg ? (decimal)currentItem.Count.Amount : (decimal)currentItem.Count.Amount / 1000));
                    }
                }
                // The stored entries are keyed by group id. With a non-empty list, only keys equal
                // to a listed group code are added, and listed articles never match these entries.
                if (this.receipt.ReceiptTmpEnvironment.ContainsKey(_oldRecieptItems))
                {
                    var oldRecItemOper = (System.Collections.Hashtable)this.receipt.ReceiptTmpEnvironment[_oldRecieptItems];
                    foreach (DictionaryEntry entry in oldRecItemOper)
                    {
                        int grpId = Convert.ToInt32(entry.Key);
                        if (quantityArtFromReceiptCondition.Arts.Count != 0)
                        {
                            if (!quantityArtFromReceiptCondition.Arts.FindAll(delegate (ArticleOrGroupInfo a) { return a.IsGroup; }).Exists(delegate (ArticleOrGroupInfo a) { return a.Code == grpId; }))
                                continue;
                        }

                        quantityArtFromReceipt += Convert.ToInt32(entry.Value);
                    }
                }
                // In sale mode the checked line is counted by the same rule.
                if (isGetSalesValue)
                {
                    bool containsArt = false;
                    if (quantityArtFromReceiptCondition.Arts.Count == 0 || quantityArtFromReceiptCondition.Arts.FindAll(delegate (ArticleOrGroupInfo a) { return !a.IsGroup; }).Exists(delegate (ArticleOrGroupInfo a) { return a.Code == receiptItem.ArticleCode; }))
                        containsArt = true;
                    else
                    {
                        foreach (ArticleOrGroupInfo artInfo in quantityArtFromReceiptCondition.Arts.FindAll(delegate (ArticleOrGroupInfo a) { return a.IsGroup; }))
                        {
                            if (receiptItem.GetArticle().ContainsGroup(artInfo.Code))
                            {
                                containsArt = true;
                                break;
                            }
                        }
                    }

                    if (containsArt)
                        quantityArtFromReceipt += (int)((decimal)receiptItem.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.ARTB_COEFF) * (receiptItem.Count.Type == Quantity.QuantityTypes.UnitsByKg ? (decimal)receiptItem.Count.Amount : (decimal)receiptItem.Count.Amount / 1000));
                }
                if ((!quantityArtFromReceiptCondition.BeginCount.HasValue || quantityArtFromReceipt >= quantityArtFromReceiptCondition.BeginCount.Value) &&
                    (!quantityArtFromReceiptCondition.EndCount.HasValue || quantityArtFromReceipt <= quantityArtFromReceiptCondition.EndCount.Value))
                    return true;

                return false;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The client's birthday is moved into the receipt year, and the day is capped to the month
        /// length. A 29 February birthday becomes 28 February in a non-leap year. Then ±DayPeriod
        /// days are allowed around it. The same window one year earlier and one year later is also
        /// checked. For example, a 2 January birthday with 5 days matches 30 December, because the
        /// next-year window runs from 28 December to 7 January, and a 30 December birthday matches
        /// 2 January through the previous-year window. Clients without a birthday never match.
        /// </summary>
        private bool ParseHappyBirthdayCondition(ExpressionObject expressionObject)
        {
            HappyBirthdayCondition happyBirthday = expressionObject as HappyBirthdayCondition;
            if (happyBirthday == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if (this.receipt.ReceiptDiscount == null ||
                this.receipt.ReceiptDiscount.Client == null ||
                !this.receipt.ReceiptDiscount.Client.ClientBirthday.HasValue)
                return false;

            DateTime birthDay = this.receipt.ReceiptDiscount.Client.ClientBirthday.Value;
            // The reference day is the receipt's discount date, not the clock.
            DateTime today = this.receipt.DiscountDateTime.Date;

            int birthDayDay = birthDay.Day;
            if (birthDayDay > DateTime.DaysInMonth(today.Year, birthDay.Month))
                birthDayDay = DateTime.DaysInMonth(today.Year, birthDay.Month);
            DateTime birthDayMax = new DateTime(today.Year, birthDay.Month, birthDayDay).AddDays(happyBirthday.DayPeriod);
            DateTime birthDayMin = new DateTime(today.Year, birthDay.Month, birthDayDay).AddDays(-happyBirthday.DayPeriod);

            // The birthday window is combined with a group filter: an empty group list accepts any
            // client, and otherwise the client's group must be listed.
            return (happyBirthday.Groups.Count == 0 || happyBirthday.Groups.Contains(this.receipt.ReceiptDiscount.Client.ClientGroupId)) &&
                   ((today >= birthDayMin && today <= birthDayMax) ||
                    (today >= birthDayMin.AddYears(-1) && today <= birthDayMax.AddYears(-1)) ||
                    (today >= birthDayMin.AddYears(1) && today <= birthDayMax.AddYears(1)));
        }

        /// <summary>
        /// Counts how many sets the receipt holds, minus quantity already used by earlier lines,
        /// and turns that into an eligible quantity on this line. Every subset must be satisfied,
        /// so the set count is the minimum over subsets, while the articles within one subset add
        /// up. Outside sale mode, the quantity granted is charged back to the consumption
        /// dictionaries.
        /// </summary>
        private bool ParseArticleSetCondition(ExpressionObject expressionObject)
        {
            try
            {
                ArticleSetCondition articleSetCondition = expressionObject as ArticleSetCondition;
                if (articleSetCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                // These dictionaries live in the receipt's temporary environment and persist
                // between lines. Bonus mode uses its own keys, so bonus and discount evaluation do
                // not consume each other's sets.
                Dictionary<int, decimal> artSetCounts = (Dictionary<int, decimal>)this.receipt.ReceiptTmpEnvironment[this.isGetBonusValue ? ReceiptEnvironments.BonusArtSetCounts : ReceiptEnvironments.ArtSetCounts];
                Dictionary<int, decimal> artSetGroupCounts = (Dictionary<int, decimal>)this.receipt.ReceiptTmpEnvironment[this.isGetBonusValue ? ReceiptEnvironments.BonusArtSetGroupCounts : ReceiptEnvironments.ArtSetGroupCounts];
                Dictionary<string, decimal> artSetRest = (Dictionary<string, decimal>)this.receipt.ReceiptTmpEnvironment[this.isGetBonusValue ? ReceiptEnvironments.BonusArtSetRest : ReceiptEnvironments.ArtSetRest];

                List<List<ArtSetInfo>> artSetInfos = new List<List<ArtSetInfo>>();
                decimal setCount = 0;
                uint? allSetCount = null;
                foreach (ArticleSubSet subSet in articleSetCondition.SubSets)
                {
                    setCount = 0;

                    List<ArtSetInfo> artSetInfo = new List<ArtSetInfo>();
                    artSetInfos.Add(artSetInfo);

                    foreach (ArticleSubSetInfo setInfo in subSet.Articles)
                    {
                        Quantity count;
                        decimal countTmp = 0;
                        if (setInfo.CodeType == ArticleSubSetType.Article)
                        {
                            // Quantity already consumed for this article or group is read here and
                            // subtracted below.
                            count = receipt.GetReceiptItemsArtCodeCount(setInfo.Code);
                            if (artSetCounts.ContainsKey(setInfo.Code))
                                countTmp = artSetCounts[setInfo.Code];
                        }
                        else
                        {
                            count = receipt.GetReceiptItemsArtGrpCodeCount(setInfo.Code);
                            if (artSetGroupCounts.ContainsKey(setInfo.Code))
                                countTmp = artSetGroupCounts[setInfo.Code];
                        }

                        uint artCoeff = setInfo.ArtCoefficient;
                        // For weighed counts the coefficient is divided by 1000 with unsigned
                        // integer division, so 2500 becomes 2 and any value under 1000 becomes 0,
                        // which the next check rejects.
                        if (count.Type == Quantity.QuantityTypes.UnitsByKg)
                            artCoeff /= 1000;

                        if (artCoeff == 0)
                            throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                        decimal setCountTmp;

                        // Partial subsets allow fractional sets, and Full subsets truncate each
                        // article's share to a whole number. For example, 5 units left with
                        // coefficient 2 give 2.5 sets when Partial and 2 when Full.
                        if (subSet.Type == ArticleSetType.Partial)
                            setCountTmp = (count.Amount - countTmp) / artCoeff;
                        else
                            setCountTmp = (decimal)((int)(count.Amount - countTmp) / artCoeff);
                        setCount += setCountTmp;

                        artSetInfo.Add(new ArtSetInfo(setInfo.CodeType == ArticleSubSetType.Article, setInfo.Code, count, setCountTmp, artCoeff, subSet.Type));
                    }
                    // The subset total is rounded to three places and the minimum is kept as an
                    // unsigned integer, which drops fractions: subsets totalling 2.7 and 4 give 2.
                    // The first subset sets the initial minimum.
                    setCount = decimal.Round(setCount, 3);
                    if (allSetCount == null || setCount < allSetCount)
                        allSetCount = (uint)setCount;
                }

                // A condition with no subsets raises an error.
                if (allSetCount == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                // Leftover fractional sets recorded for this condition, keyed by its DBData text,
                // can still grant quantity when no whole set remains.
                decimal artSetRestCount = artSetRest.ContainsKey(expressionObject.DBData) ? artSetRest[expressionObject.DBData] : 0;
                // With no whole set and no leftover, the result is false before any quantity is
                // built.
                if (allSetCount == 0 && artSetRestCount == 0)
                    return false;

                // ArtCount is the quantity granted per set, scaled down for weighed lines in the
                // same way as the coefficients.
                uint artSetCount = articleSetCondition.ArtCount;

                if (this.receiptItem.Count.Type == Quantity.QuantityTypes.UnitsByKg)
                    artSetCount /= 1000;

                // Example: ArtCount 2, two whole sets and a leftover of 0.5 give 2 × 2.5 = 5, and
                // the product is truncated to an unsigned integer.
                this.articleSetQuantity = new Quantity((uint)((artSetCount * ((uint)(allSetCount) + artSetRestCount))), this.receiptItem.Count.Type, this.receiptItem.Count.PartialType);

                // Sale mode only asks whether any quantity is available, and it records nothing.
                if (this.isGetSalesValue)
                {
                    if (articleSetQuantity.IsEmpty)
                        return false;

                    this.isSetArticle = true;
                    return true;
                }

                // A zero quantity means there is nothing to apply and nothing is charged.
                if (articleSetQuantity.IsEmpty)
                    return false;

                // The grant cannot exceed the line's own count. Dividing it by ArtCount gives the
                // sets actually used, which SetArtSetCounts charges to the receipt; for example,
                // an amount of 2 capped to a line count of 1 with ArtCount 1 charges one set.
                if (articleSetQuantity > receiptItem.Count)
                    articleSetQuantity = receiptItem.Count;

                SetArtSetCounts((decimal)articleSetQuantity.Amount / artSetCount, artSetInfos, artSetCounts, artSetGroupCounts, expressionObject.DBData, artSetRest);

                this.isSetArticle = true;
                return true;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Charges consumed sets back to the per-article and per-group dictionaries. When a
        /// leftover dictionary and key are given, fractional sets are rounded up and the unused
        /// part is stored as leftover for later calls to draw on first. Example: 2.5 sets with no
        /// leftover store about 0.5 and charge 3 whole sets; a later request of 0.4 comes out of
        /// the leftover, which falls to about 0.1, and nothing is charged.
        /// </summary>
        private void SetArtSetCounts(decimal setCount, List<List<ArtSetInfo>> artSetCountsTmp, Dictionary<int, decimal> artSetCounts, Dictionary<int, decimal> artSetGroupCounts, string artSetName, Dictionary<string, decimal> artSetRest)
        {
            if (artSetRest != null && artSetName != null)
            {
                // Equals 1 × 10^-28, the smallest positive decimal step. Every leftover update
                // subtracts this much less than the exact amount, so the stored leftover stays
                // just above the exact remainder.
                decimal smallFractionalNumber = new decimal(1, 0, 0, false, 28);

                if (artSetRest.ContainsKey(artSetName))
                {
                    // A request within the leftover only shrinks the leftover; no article or group
                    // is charged.
                    if (setCount <= artSetRest[artSetName])
                    {
                        artSetRest[artSetName] -= (setCount - smallFractionalNumber);
                        return;
                    }
                    else
                    {
                        // A request larger than the leftover uses the leftover up, and the
                        // remainder is rounded up as a fresh charge whose unused fraction becomes
                        // the new leftover. For example, leftover 0.5 and request 1.2 charge
                        // ceiling(0.7) = 1 set and leave about 0.3.
                        setCount -= artSetRest[artSetName];
                        artSetRest[artSetName] = decimal.Ceiling(setCount) - (setCount - smallFractionalNumber);
                    }
                }
                else
                    artSetRest[artSetName] = decimal.Ceiling(setCount) - (setCount - smallFractionalNumber);
            }

            // Without leftover tracking, as in the M-by-N call, the request is simply rounded up.
            setCount = decimal.Ceiling(setCount);
            // Within each subset the charge is spread over its articles in order, each taking up
            // to the sets it could fill. For example, 3 sets over articles able to fill 2 and 4
            // charge 2 and 1, each multiplied by that article's coefficient.
            foreach (List<ArtSetInfo> subSetsInfo in artSetCountsTmp)
            {
                decimal setCountPrev = setCount;

                foreach (ArtSetInfo subSetInfo in subSetsInfo)
                {
                    decimal setCountTemp = subSetInfo.SetCount;

                    // An article is never charged more sets than remain of this subset's share.
                    if (setCountTemp > setCountPrev)
                        setCountTemp = setCountPrev;

                    // IsArticle picks the article-code dictionary or the group-code dictionary,
                    // matching the one ParseArticleSetCondition read the consumed count from.
                    Dictionary<int, decimal> tmpDict = subSetInfo.IsArticle ? artSetCounts : artSetGroupCounts;
                    if (tmpDict.ContainsKey(subSetInfo.Code))
                        tmpDict[subSetInfo.Code] += setCountTemp * subSetInfo.AtrCoeff;
                    else
                        tmpDict[subSetInfo.Code] = setCountTemp * subSetInfo.AtrCoeff;

                    setCountPrev -= setCountTemp;
                }
            }
        }

        /// <summary>
        /// Same algorithm as ParseArticleSetCondition, with subsets defined by loyalty extension
        /// values. Counts come from GetReceiptItemsLoyExtValueCount, and consumption is keyed by
        /// each value string instead of by article or group code.
        /// </summary>
        private bool ParseArticleSetLoyExtValueCondition(ExpressionObject expressionObject)
        {
            try
            {
                ArticleSetLoyExtValueCondition articleSetLoyExtValueCondition = expressionObject as ArticleSetLoyExtValueCondition;
                if (articleSetLoyExtValueCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                // Only two dictionaries are used here, consumption and leftover, each with a
                // separate key in bonus mode.
                Dictionary<string, decimal> artSetLoyExtValuesCounts = (Dictionary<string, decimal>)this.receipt.ReceiptTmpEnvironment[this.isGetBonusValue ? ReceiptEnvironments.BonusArtSetLoyExtValuesCounts : ReceiptEnvironments.ArtSetLoyExtValuesCounts];
                Dictionary<string, decimal> artSetLoyExtValuesRest = (Dictionary<string, decimal>)this.receipt.ReceiptTmpEnvironment[this.isGetBonusValue ? ReceiptEnvironments.BonusArtSetLoyExtValuesRest : ReceiptEnvironments.ArtSetLoyExtValuesRest];

                List<List<ArtSetLoyExtValueInfo>> artSetLoyExtValueInfos = new List<List<ArtSetLoyExtValueInfo>>();
                decimal setCount = 0;
                uint? allSetCount = null;
                foreach (ArticleSubSetLoyExtValue subSet in articleSetLoyExtValueCondition.SubSets)
                {
                    setCount = 0;

                    List<ArtSetLoyExtValueInfo> artSetInfo = new List<ArtSetLoyExtValueInfo>();
                    artSetLoyExtValueInfos.Add(artSetInfo);

                    foreach (ArticleSubSetLoyExtValueInfo setInfo in subSet.Articles)
                    {
                        decimal countTmp = 0;
                        var count = receipt.GetReceiptItemsLoyExtValueCount(setInfo.ExtValues);
                        // The consumed amount is keyed by ExtValueStr, and the same string is
                        // written back through ArtSetLoyExtValueInfo.Value when charging.
                        if (artSetLoyExtValuesCounts.ContainsKey(setInfo.ExtValueStr))
                            countTmp = artSetLoyExtValuesCounts[setInfo.ExtValueStr];

                        uint artCoeff = setInfo.ArtCoefficient;
                        if (count.Type == Quantity.QuantityTypes.UnitsByKg)
                            artCoeff /= 1000;

                        if (artCoeff == 0)
                            throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                        decimal setCountTmp;

                        if (subSet.Type == ArticleSetType.Partial)
                            setCountTmp = (count.Amount - countTmp) / artCoeff;
                        else
                            setCountTmp = (decimal)((int)(count.Amount - countTmp) / artCoeff);
                        setCount += setCountTmp;

                        artSetInfo.Add(new ArtSetLoyExtValueInfo(setInfo.ExtValueStr, count, setCountTmp, artCoeff, subSet.Type));
                    }
                    setCount = decimal.Round(setCount, 3);
                    if (allSetCount == null || setCount < allSetCount)
                        allSetCount = (uint)setCount;
                }

                if (allSetCount == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                decimal artSetLoyExtValuesRestCount = artSetLoyExtValuesRest.ContainsKey(expressionObject.DBData) ? artSetLoyExtValuesRest[expressionObject.DBData] : 0;
                if (allSetCount == 0 && artSetLoyExtValuesRestCount == 0)
                    return false;

                uint artSetCount = articleSetLoyExtValueCondition.ArtCount;

                if (this.receiptItem.Count.Type == Quantity.QuantityTypes.UnitsByKg)
                    artSetCount /= 1000;

                this.articleSetQuantity = new Quantity((uint)((artSetCount * ((uint)(allSetCount) + artSetLoyExtValuesRestCount))), this.receiptItem.Count.Type, this.receiptItem.Count.PartialType);

                if (this.isGetSalesValue)
                {
                    if (articleSetQuantity.IsEmpty)
                        return false;

                    this.isSetArticle = true;
                    return true;
                }

                if (articleSetQuantity.IsEmpty)
                    return false;

                if (articleSetQuantity > receiptItem.Count)
                    articleSetQuantity = receiptItem.Count;

                SetArtSetLoyExtValueCounts((decimal)articleSetQuantity.Amount / artSetCount, artSetLoyExtValueInfos, artSetLoyExtValuesCounts, expressionObject.DBData, artSetLoyExtValuesRest);

                this.isSetArticle = true;
                return true;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same charging and leftover rules as SetArtSetCounts, using one string-keyed consumption
        /// dictionary.
        /// </summary>
        private void SetArtSetLoyExtValueCounts(decimal setCount, List<List<ArtSetLoyExtValueInfo>> artSetCountsTmp, Dictionary<string, decimal> artSetCounts, string artSetName, Dictionary<string, decimal> artSetRest)
        {
            if (artSetRest != null && artSetName != null)
            {
                decimal smallFractionalNumber = new decimal(1, 0, 0, false, 28);

                if (artSetRest.ContainsKey(artSetName))
                {
                    if (setCount <= artSetRest[artSetName])
                    {
                        artSetRest[artSetName] -= (setCount - smallFractionalNumber);
                        return;
                    }
                    else
                    {
                        setCount -= artSetRest[artSetName];
                        artSetRest[artSetName] = decimal.Ceiling(setCount) - (setCount - smallFractionalNumber);
                    }
                }
                else
                    artSetRest[artSetName] = decimal.Ceiling(setCount) - (setCount - smallFractionalNumber);
            }

            setCount = decimal.Ceiling(setCount);
            foreach (List<ArtSetLoyExtValueInfo> subSetsInfo in artSetCountsTmp)
            {
                decimal setCountPrev = setCount;

                foreach (ArtSetLoyExtValueInfo subSetInfo in subSetsInfo)
                {
                    decimal setCountTemp = subSetInfo.SetCount;

                    if (setCountTemp > setCountPrev)
                        setCountTemp = setCountPrev;

                    Dictionary<string, decimal> tmpDict = artSetCounts;
                    if (tmpDict.ContainsKey(subSetInfo.Value))
                        tmpDict[subSetInfo.Value] += setCountTemp * subSetInfo.AtrCoeff;
                    else
                        tmpDict[subSetInfo.Value] = setCountTemp * subSetInfo.AtrCoeff;

                    setCountPrev -= setCountTemp;
                }
            }
        }

        /// <summary>
        /// An empty list accepts every cash desk; otherwise the receipt's current desk must be
        /// listed.
        /// </summary>
        private bool ParseCashDeskCondition(ExpressionObject expressionObject)
        {
            CashDeskCondition cashDesk = expressionObject as CashDeskCondition;
            if (cashDesk == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            return cashDesk.CashDesks.Count == 0 || cashDesk.CashDesks.Contains(receipt.CurrentCashDeskId);
        }

        /// <summary>
        /// Inclusive bounds on the line's games count; an open bound sets no limit.
        /// </summary>
        private bool ParseGamesCountCondition(ExpressionObject expressionObject)
        {
            GamesCountCondition gamesCount = expressionObject as GamesCountCondition;
            if (gamesCount == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if ((!gamesCount.BeginCount.HasValue || receiptItem.GamesCount >= gamesCount.BeginCount.Value) &&
                (!gamesCount.EndCount.HasValue || receiptItem.GamesCount <= gamesCount.EndCount.Value))
                return true;

            return false;
        }

        /// <summary>
        /// Reads a stored client form property value identified by form id and form item id, caches
        /// it in the receipt's temporary environment, and compares it through CompareDataValue.
        /// Without a discount client the result is false.
        /// </summary>
        private bool ParseClientFormPropertyCondition(ExpressionObject expressionObject)
        {
            ClientFormPropertyCondition formCondition = expressionObject as ClientFormPropertyCondition;
            if (formCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if (this.receipt.ReceiptDiscount == null ||
                this.receipt.ReceiptDiscount.Client == null)
                return false;

            int clientId = this.receipt.ReceiptDiscount.Client.ClientId;

            Guid keyFormCache = new Guid("{4283813E-CEA3-4925-B970-759D72E765C4}");
            Guid keyClientIdCache = new Guid("{1ECE5085-B7E8-43e4-B72C-6D69A075F34C}");
            // The cache belongs to one client. When the stored client id is absent or differs, the
            // cache is replaced by an empty one, so a change of client on the receipt forces new
            // reads.
            if (!this.receipt.ReceiptTmpEnvironment.ContainsKey(keyClientIdCache) ||
                (int)this.receipt.ReceiptTmpEnvironment[keyClientIdCache] != clientId)
            {
                this.receipt.ReceiptTmpEnvironment[keyClientIdCache] = clientId;
                this.receipt.ReceiptTmpEnvironment[keyFormCache] = new Dictionary<int, Dictionary<int, string>>();
            }

            string propertyValue = null;
            // The key can still be absent here when the stored client id matched but no cache was
            // stored; in that case a new cache is added.
            if (this.receipt.ReceiptTmpEnvironment.ContainsKey(keyFormCache))
            {
                var formCache = this.receipt.ReceiptTmpEnvironment[keyFormCache] as Dictionary<int, Dictionary<int, string>>;
                if (formCache != null && formCache.ContainsKey(formCondition.FormId) && formCache[formCondition.FormId].ContainsKey(formCondition.FormItemId))
                    propertyValue = formCache[formCondition.FormId][formCondition.FormItemId];
            }
            else
                this.receipt.ReceiptTmpEnvironment.Add(keyFormCache, new Dictionary<int, Dictionary<int, string>>());

            if (propertyValue == null)
            {
                // Builds "column=<prefix>column" three times joined by "and", so each query
                // parameter is named after its column.
                string queryString = string.Format("{1}={0}{1} and {2}={0}{2} and {3}={0}{3}", QueryParam.ParamsPref, ClntFormProperty.ClntID, ClntFormProperty.ClntFormID, ClntFormProperty.ClntFormItemID);

                QueryParamCollection queryParamCollection = new QueryParamCollection();
                queryParamCollection.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntID, ClntFormProperty.ClntID, receipt.ReceiptDiscount.Client.ClientId));
                queryParamCollection.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntFormID, ClntFormProperty.ClntFormID, formCondition.FormId));
                queryParamCollection.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntFormItemID, ClntFormProperty.ClntFormItemID, formCondition.FormItemId));

                DataSet resultSet = new DataSet();
                DataTable resultTable = new DataTable(ClntFormProperty.TableName);
                resultTable.Columns.Add(ClntFormProperty.ClntPropertyVal, typeof(string));

                resultSet.Tables.Add(resultTable);

                // Loads rows into resultSet's table; only the property value column of the first
                // row is read afterwards.
                this.receipt.DomainCommon.DataHolder.LoadData(ClntFormProperty.TableName, queryString, queryParamCollection, resultSet, true, true);
                
                // A missing row and a DBNull value both become an empty string. That string is
                // cached as well, so a missing value is not queried again for this client.
                if (resultSet.Tables[ClntFormProperty.TableName].Rows.Count > 0)
                {
                    object value = resultSet.Tables[ClntFormProperty.TableName].Rows[0][ClntFormProperty.ClntPropertyVal];
                    propertyValue = value is System.DBNull ? string.Empty : (string)value;
                }
                else
                    propertyValue = string.Empty;

                // If the entry under the key is of another type, it is replaced here by a new
                // cache.
                Dictionary<int, Dictionary<int, string>> formCache = this.receipt.ReceiptTmpEnvironment[keyFormCache] as Dictionary<int, Dictionary<int, string>>;
                if (formCache == null)
                {
                    formCache = new Dictionary<int, Dictionary<int, string>>();
                    this.receipt.ReceiptTmpEnvironment[keyFormCache] = formCache;
                }

                if (!formCache.ContainsKey(formCondition.FormId))
                    formCache[formCondition.FormId] = new Dictionary<int, string>();

                formCache[formCondition.FormId][formCondition.FormItemId] = propertyValue == null ? string.Empty : propertyValue;
            }

            // The newly read or cached value is compared; a stored empty string compares as empty,
            // not as null.
            return this.CompareDataValue(formCondition, propertyValue);
        }

        /// <summary>
        /// Compares the current line's barcode extension data with the condition's value or tag
        /// rule.
        /// </summary>
        private bool ParseBarcExtDataCondition(ExpressionObject expressionObject)
        {
            BarcExtDataCondition barcExtDataCondition = expressionObject as BarcExtDataCondition;
            if (barcExtDataCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            return this.CompareDataValue(barcExtDataCondition, this.receiptItem.BarcExtData);
        }

        /// <summary>
        /// For each whole group of M units of this line's article still unconsumed on the receipt,
        /// M minus N units become the set quantity that SetDiscValue attaches to the result.
        /// Outside sale mode, the groups used are charged to the article consumption dictionary.
        /// </summary>
        private bool ParseMbyNCondition(ExpressionObject expressionObject)
        {
            try
            {
                MbyNCondition mbyNCondition = expressionObject as MbyNCondition;
                if (mbyNCondition == null)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                // Only article consumption is used: M-by-N always charges the line's own article
                // code.
                Dictionary<int, decimal> artSetCounts = (Dictionary<int, decimal>)this.receipt.ReceiptTmpEnvironment[this.isGetBonusValue ? ReceiptEnvironments.BonusArtSetCounts : ReceiptEnvironments.ArtSetCounts];

                List<List<ArtSetInfo>> artSetInfos = new List<List<ArtSetInfo>>();
                List<ArtSetInfo> artSetInfo = new List<ArtSetInfo>();
                artSetInfos.Add(artSetInfo);

                int artCountN = mbyNCondition.N;
                int artCountM = mbyNCondition.M;

                // Non-weighed lines scale M and N by 1000 here; the set handlers instead divide
                // their coefficients by 1000 for weighed counts.
                if (this.receiptItem.Count.Type != Quantity.QuantityTypes.UnitsByKg)
                {
                    artCountN *= 1000;
                    artCountM *= 1000;
                }

                // This is the article's total across the receipt, so several lines of the same
                // article draw on the same groups.
                Quantity count = receipt.GetReceiptItemsArtCodeCount(this.receiptItem.ArticleCode);
                decimal countTmp = 0;
                if (artSetCounts.ContainsKey(this.receiptItem.ArticleCode))
                    countTmp = artSetCounts[this.receiptItem.ArticleCode];

                // An M of zero would divide by zero in the next step.
                if (artCountM == 0)
                    throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

                // Integer division, so only whole groups count. Example: M 3 and N 2 on a
                // non-weighed line with amount 7000 and nothing consumed give 7000 / 3000 = 2
                // groups, and a set quantity of (3000 − 2000) × 2 = 2000.
                int setCount = (int)decimal.Round((int)(count.Amount - countTmp) / artCountM, 3);

                // Fewer than M unconsumed units give no match.
                if (setCount == 0)
                    return false;

                // Recorded with coefficient M, so charging one group consumes M units.
                artSetInfo.Add(new ArtSetInfo(true, this.receiptItem.ArticleCode, count, setCount, (uint)artCountM, ArticleSetType.Full));

                this.articleSetQuantity = new Quantity((uint)((artCountM - artCountN) * setCount), this.receiptItem.Count.Type, this.receiptItem.Count.PartialType);

                if (this.isGetSalesValue)
                {
                    if (articleSetQuantity.IsEmpty)
                        return false;

                    this.isSetArticle = true;
                    this.isMbyN = true;
                    return true;
                }

                if (articleSetQuantity.IsEmpty)
                    return false;

                if (articleSetQuantity > receiptItem.Count)
                    articleSetQuantity = receiptItem.Count;

                // Charges whole groups of M. Continuing the example, 2000 / 1000 = 2 groups add 2
                // × 3000 to the article's consumed count, so a later line sees 1000 left and no
                // whole group. No leftover tracking is passed.
                SetArtSetCounts((decimal)articleSetQuantity.Amount / (artCountM - artCountN), artSetInfos, artSetCounts, null, null, null);

                this.isSetArticle = true;
                this.isMbyN = true;
                return true;
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Dispatches on the node's exact runtime type; a subclass of a registered type is not
        /// found and raises the unknown-condition error.
        /// </summary>
        private bool CheckDiscCondition(ExpressionObject expressionObject)
        {
            if (!this.conditionFunctions.ContainsKey(expressionObject.GetType()))
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            return this.conditionFunctions[expressionObject.GetType()](expressionObject);
        }

        /// <summary>
        /// Closed-loop version: it returns false unless the client has a birthday and a group, and
        /// an empty group list then accepts the client.
        /// </summary>
        private bool ParseClosedLoopClientGroupCondition(ExpressionObject expressionObject)
        {
            ClientGroupCondition clientGroupCondition = expressionObject as ClientGroupCondition;
            if (clientGroupCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if (this.closedLoopBonusData.Client == null || !this.closedLoopBonusData.Client.ClientBirthday.HasValue ||
                this.closedLoopBonusData.Client.ClientGroup == null)
                return false;

            return clientGroupCondition.Groups.Count == 0 || clientGroupCondition.Groups.Contains(closedLoopBonusData.Client.ClientGroup.ClientGroupID);
        }

        /// <summary>
        /// Same window rule as ParseHappyBirthdayCondition, with the client, birthday and group
        /// taken from the closed-loop data.
        /// </summary>
        private bool ParseClosedLoopHappyBirthdayCondition(ExpressionObject expressionObject)
        {
            HappyBirthdayCondition happyBirthday = expressionObject as HappyBirthdayCondition;
            if (happyBirthday == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if (this.closedLoopBonusData.Client == null || !this.closedLoopBonusData.Client.ClientBirthday.HasValue ||
                this.closedLoopBonusData.Client.ClientGroup == null)
                return false;

            DateTime birthDay = this.closedLoopBonusData.Client.ClientBirthday.Value;
            // The reference day here is the clock date, not a receipt date.
            DateTime today = DateTime.Today;

            int birthDayDay = birthDay.Day;
            if (birthDayDay > DateTime.DaysInMonth(today.Year, birthDay.Month))
                birthDayDay = DateTime.DaysInMonth(today.Year, birthDay.Month);
            DateTime birthDayMax = new DateTime(today.Year, birthDay.Month, birthDayDay).AddDays(happyBirthday.DayPeriod);
            DateTime birthDayMin = new DateTime(today.Year, birthDay.Month, birthDayDay).AddDays(-happyBirthday.DayPeriod);

            return (happyBirthday.Groups.Count == 0 || happyBirthday.Groups.Contains(this.closedLoopBonusData.Client.ClientGroup.ClientGroupID)) &&
                   ((today >= birthDayMin && today <= birthDayMax) ||
                    (today >= birthDayMin.AddYears(-1) && today <= birthDayMax.AddYears(-1)) ||
                    (today >= birthDayMin.AddYears(1) && today <= birthDayMax.AddYears(1)));
        }

        /// <summary>
        /// Compares the closed-loop sum with inclusive bounds. The condition's article list and
        /// include flag are not read here.
        /// </summary>
        private bool ParseClosedLoopTotalSummaCondition(ExpressionObject expressionObject)
        {
            TotalSummaCondition totalSummaCondition = expressionObject as TotalSummaCondition;
            if (totalSummaCondition == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            if ((!totalSummaCondition.BeginSumma.HasValue || this.closedLoopBonusData.Summa >= totalSummaCondition.BeginSumma.Value) &&
                (!totalSummaCondition.EndSumma.HasValue || this.closedLoopBonusData.Summa <= totalSummaCondition.EndSumma.Value))
                return true;

            return false;
        }

        /// <summary>
        /// Uses the cash desk id of the closed-loop data; an empty list accepts any desk.
        /// </summary>
        private bool ParseClosedLoopCashDeskCondition(ExpressionObject expressionObject)
        {
            CashDeskCondition cashDesk = expressionObject as CashDeskCondition;
            if (cashDesk == null)
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            return cashDesk.CashDesks.Count == 0 || cashDesk.CashDesks.Contains(closedLoopBonusData.CashDeskId);
        }

        /// <summary>
        /// Closed-loop counterpart of CheckDiscCondition, using the four-entry table.
        /// </summary>
        private bool CheckClosedLoopBonusCondition(ExpressionObject expressionObject)
        {
            if (!this.closedLoopConditionFunctions.ContainsKey(expressionObject.GetType()))
                throw new MPDomainException(DiscountStrings.GetString("mesOwnerTheConditionUnknown"));

            return this.closedLoopConditionFunctions[expressionObject.GetType()](expressionObject);
        }

        #endregion

        #region Вспомагательные методы

        /// <summary>
        /// Sets the article-set result on the value of the rule that matched. The flags are set by
        /// the set and M-by-N parsers while the condition was checked. For M-by-N, the configured
        /// value type is replaced with Percent(10000) on the free quantity. A copy of the DiscValue
        /// from the parser is changed and returned; the cached parser keeps the rule's own value.
        /// </summary>
        private DiscValue SetDiscValue(DiscValue discValue)
        {
            if (this.isSetArticle)
            {
                discValue = discValue.Clone();
                discValue.IsArticleSet = true;
                discValue.ArticleSetQuantity = this.articleSetQuantity;
                if (this.isMbyN)
                {
                    discValue.Type = DiscValueType.Percent;
                    discValue.PercentValue = new Percent(10000);
                }
            }
            return discValue;
        }

        /// <summary>
        /// Builds the parser from the discount fields once and caches it on the DiscValues. Later
        /// calls reuse it, so changes to those fields after the first call are not picked up.
        /// </summary>
        private DiscountParser GetDiscountParser(DiscValues discValues)
        {
            // The type test also rejects a cached object of another type, in which case a new
            // parser is built.
            if (discValues.TmpDiscoutParser != null && discValues.TmpDiscoutParser is DiscountParser)
                return (DiscountParser)discValues.TmpDiscoutParser;

            DiscountDBData discountDB = new DiscountDBData();
            discountDB.IsManualInput = discValues.ManualInput;
            discountDB.Time = discValues.DiscTime;
            discountDB.Date = discValues.DiscDate;
            discountDB.Condition = discValues.DiscCondition;
            discountDB.Value = discValues.DiscValue;

            DiscountParser parser = new DiscountParser(discountDB);
            discValues.TmpDiscoutParser = parser;
            return parser;
        }

        /// <summary>
        /// Same caching for the bonus fields, in a separate slot so that discount, bonus and sale
        /// rule lists stay apart.
        /// </summary>
        private DiscountParser GetBonusParser(DiscValues discValues)
        {
            if (discValues.TmpBonusParser != null && discValues.TmpBonusParser is DiscountParser)
                return (DiscountParser)discValues.TmpBonusParser;

            DiscountDBData discountDB = new DiscountDBData();
            discountDB.IsManualInput = false;
            discountDB.Time = discValues.BonusTime;
            discountDB.Date = discValues.BonusDate;
            discountDB.Condition = discValues.BonusCondition;
            discountDB.Value = discValues.BonusValue;

            DiscountParser parser = new DiscountParser(discountDB);
            discValues.TmpBonusParser = parser;
            return parser;
        }

        /// <summary>
        /// Same caching for the sale-permission fields, in their own slot.
        /// </summary>
        private DiscountParser GetSaleParser(DiscValues discValues)
        {
            if (discValues.TmpSaleParser != null && discValues.TmpSaleParser is DiscountParser)
                return (DiscountParser)discValues.TmpSaleParser;

            DiscountDBData discountDB = new DiscountDBData();
            discountDB.IsManualInput = false;
            discountDB.Time = discValues.SaleTime;
            discountDB.Date = discValues.SaleDate;
            discountDB.Condition = discValues.SaleCondition;
            discountDB.Value = discValues.SaleValue;

            DiscountParser parser = new DiscountParser(discountDB);
            discValues.TmpSaleParser = parser;
            return parser;
        }

        /// <summary>
        /// No cache here: each closed-loop call parses the bonus again.
        /// </summary>
        private DiscountParser GetDiscountParser(Bonus bonus)
        {
            DiscountDBData discountDB = new DiscountDBData();
            discountDB.IsManualInput = false;
            discountDB.Time = bonus.BonusTime;
            discountDB.Date = bonus.BonusDate;
            discountDB.Condition = bonus.BonusCond;
            discountDB.Value = bonus.BonusVal;

            return new DiscountParser(discountDB);
        }

        /// <summary>
        /// Without a tag, the condition's DataValue must equal the value exactly under ordinal
        /// string comparison, and null equals only null.
        /// </summary>
        private bool CompareDataValue(StringDataConditionBase dataObject, string value)
        {
            if (dataObject.DataTag == null)
                return dataObject.DataValue == value;

            switch (dataObject.DataTag.Value)
            {
                case (StringDataConditionTag.BarcExtData):
                    return receiptItem.BarcExtData == value;
                // DateNow parameters are, in order, a minimum day offset, a maximum day offset and
                // a date format; the maximum defaults to the minimum and the format to yyyyMMdd.
                // For example, offsets 0 and 7 accept today through seven days ahead, and a single
                // offset of -3 accepts only the day three days ago.
                case (StringDataConditionTag.DateNow):
                    {
                        string dateFormat = "yyyyMMdd";
                        int countDaysMin = 0, countDaysMax = 0;
                        // A non-empty first parameter that is not an integer fails the condition;
                        // an empty one leaves the minimum at 0.
                        if (dataObject.DataParameters.Length >= 1 && !string.IsNullOrEmpty(dataObject.DataParameters[0]) && !int.TryParse(dataObject.DataParameters[0], out countDaysMin))
                            return false;
                        if (dataObject.DataParameters.Length >= 2 && !string.IsNullOrEmpty(dataObject.DataParameters[1]))
                        {
                            if (!int.TryParse(dataObject.DataParameters[1], out countDaysMax))
                                return false;
                        }
                        else
                            countDaysMax = countDaysMin;
                        if (dataObject.DataParameters.Length >= 3 && !string.IsNullOrEmpty(dataObject.DataParameters[2]))
                            dateFormat = dataObject.DataParameters[2];

                        DateTime valueDate;
                        DateTime nowDate = DateTime.Today;
                        // A null provider means the current culture, and no style flags are set,
                        // so a value with surrounding spaces fails to parse and gives false.
                        if (!DateTime.TryParseExact(value, dateFormat, null, System.Globalization.DateTimeStyles.None, out valueDate))
                            return false;
                        valueDate = valueDate.Date;
                        return valueDate >= nowDate.AddDays(countDaysMin) && valueDate <= nowDate.AddDays(countDaysMax);
                    }

            }

            // Any other tag fails the condition.
            return false;
        }
        #endregion
    }
}
