using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals;
using CultureStrings = QuaneRen.MP2003.CashDesk.Discount.CultureStrings;


namespace QuaneRen.MP2003.CashDesk.Discount
{
    public class ReceiptEnvironments
    {
        public ReceiptEnvironments()
        {
        }

        #region Ключи переменных среды чека для регуляторов логических условий скидок

        /// <summary>
        /// Количество чеков реализации по одну и более статей раздела "без правила и без сработавших скидок"
        /// </summary>
        public static readonly Guid ArtSetCounts = new Guid("{3A732C2D-025D-43ea-B462-8C8B08D825FE}");

        /// <summary>
        /// Количество чеков реализации только по одной статье раздела "без правила и без сработавших скидок"
        /// </summary>
        public static readonly Guid ArtSetGroupCounts = new Guid("{553E2334-CE66-4cae-9786-322774E43785}");

        /// <summary>
        /// Количество чеков реализации по одну и более статей раздела "сработавшие скидки"
        /// </summary>
        public static readonly Guid BonusArtSetCounts = new Guid("{05FDC763-F96A-4c3d-A499-6E6C73905305}");

        /// <summary>
        /// Количество чеков реализации только по одной статье раздела "сработавшие скидки"
        /// </summary>
        public static readonly Guid BonusArtSetGroupCounts = new Guid("{72859914-9B24-40d7-A337-F4D4707515AE}");

        /// <summary>
        /// Остаток от входящего множества, не попавший в группу
        /// </summary>
        public static readonly Guid ArtSetRest = new Guid("{43B48B37-523A-41cc-8F48-79FB21A68532}");

        /// <summary>
        /// Остаток от множества бонусов, не попавший в группу
        /// </summary>
        public static readonly Guid BonusArtSetRest = new Guid("{71127159-3112-4830-995F-BFD99AE959DE}");

        #endregion

        #region Ключи переменных среды чека для регуляторов логических условий скидок с использованием расширенных доп. данных
        /// <summary>
        /// Количество чеков реализации по одну и более статей раздела "без правила и без сработавших скидок"
        /// </summary>
        public static readonly Guid ArtSetLoyExtValuesCounts = new Guid("{1A732C2D-025D-43ea-B462-8C8B08D825FE}");

        /// <summary>
        /// Количество чеков реализации по одну и более статей раздела "сработавшие скидки"
        /// </summary>
        public static readonly Guid BonusArtSetLoyExtValuesCounts = new Guid("{25FDC763-F96A-4c3d-A499-6E6C73905305}");

        /// <summary>
        /// Остаток от входящего множества, не попавший в группу
        /// </summary>
        public static readonly Guid ArtSetLoyExtValuesRest = new Guid("{33B48B37-523A-41cc-8F48-79FB21A68532}");

        /// <summary>
        /// Остаток от множества бонусов, не попавший в группу
        /// </summary>
        public static readonly Guid BonusArtSetLoyExtValuesRest = new Guid("{11127159-3112-4830-995F-BFD99AE959DE}");
        #endregion
    }

    #region Строки ресурсов искл. ситуаций

    internal class DiscountStrings
    {
        private static System.Resources.ResourceManager LocRM;

        static DiscountStrings()
        {
            string resourceFileName = "QuaneRen.MP2003.CashDesk.Discount.CashDeskStrings";
            LocRM = new System.Resources.ResourceManager(resourceFileName, System.Reflection.Assembly.GetExecutingAssembly());
        }

        public static string GetString(string msg)
        {
            return LocRM.GetString(msg.ToString());
        }
    }
    #endregion

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class CultureStrings
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.CashDesk.Discount.CultureStrings", typeof(QuaneRen.MP2003.CashDesk.Discount.CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Код aэропорта.
        /// </summary>
        internal static string AirportCodeToConditionName
        {
            get
            {
                return ResourceManager.GetString("AirportCodeToConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Кол-во - Набор артикулов.
        /// </summary>
        internal static string ArticleSetConditionName
        {
            get
            {
                return ResourceManager.GetString("ArticleSetConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное выражение Товарного набора в узле {0}.
        /// </summary>
        internal static string ArticleSetCorrupt
        {
            get
            {
                return ResourceManager.GetString("ArticleSetCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Товарный набор с использованием расширенных доп. данных.
        /// </summary>
        internal static string ArticleSetLoyExtValueConditionName
        {
            get
            {
                return ResourceManager.GetString("ArticleSetLoyExtValueConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на полное соответствие.
        /// </summary>
        internal static string ArticleSetTypeFull
        {
            get
            {
                return ResourceManager.GetString("ArticleSetTypeFull", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на неполное соответствие.
        /// </summary>
        internal static string ArticleSetTypePartial
        {
            get
            {
                return ResourceManager.GetString("ArticleSetTypePartial", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Множество артикулов.
        /// </summary>
        internal static string ArticleSubSetName
        {
            get
            {
                return ResourceManager.GetString("ArticleSubSetName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Доп. данные штрихкода.
        /// </summary>
        internal static string BarcExtDataName
        {
            get
            {
                return ResourceManager.GetString("BarcExtDataName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Касса.
        /// </summary>
        internal static string CashDeskConditionName
        {
            get
            {
                return ResourceManager.GetString("CashDeskConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Значение.
        /// </summary>
        internal static string ClientFormPropertyName
        {
            get
            {
                return ResourceManager.GetString("ClientFormPropertyName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Категория клиента.
        /// </summary>
        internal static string ClientGroupConditionName
        {
            get
            {
                return ResourceManager.GetString("ClientGroupConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Сумма с эл. карты.
        /// </summary>
        internal static string ClientSummaConditionName
        {
            get
            {
                return ResourceManager.GetString("ClientSummaConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное выражение узла {0}.
        /// </summary>
        internal static string CorruptDiscConditionExpression
        {
            get
            {
                return ResourceManager.GetString("CorruptDiscConditionExpression", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Системная скидка.
        /// </summary>
        internal static string DefaultDiscName
        {
            get
            {
                return ResourceManager.GetString("DefaultDiscName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Направление.
        /// </summary>
        internal static string DirectionToConditionName
        {
            get
            {
                return ResourceManager.GetString("DirectionToConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Ид. артикула.
        /// </summary>
        internal static string DiscountArtIdConditionName
        {
            get
            {
                return ResourceManager.GetString("DiscountArtIdConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Ид. клиента.
        /// </summary>
        internal static string DiscountClientIdConditionName
        {
            get
            {
                return ResourceManager.GetString("DiscountClientIdConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверная дата в {0}.
        /// </summary>
        internal static string DiscountDateCorrupt
        {
            get
            {
                return ResourceManager.GetString("DiscountDateCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное время в {0}.
        /// </summary>
        internal static string DiscountTimeCorrupt
        {
            get
            {
                return ResourceManager.GetString("DiscountTimeCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Тип скидки {0} не определен.
        /// </summary>
        internal static string DiscountTypeNoDefine
        {
            get
            {
                return ResourceManager.GetString("DiscountTypeNoDefine", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожий на Абсолютная сумма.
        /// </summary>
        internal static string DiscValueTypeAbsSumma
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypeAbsSumma", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожий на Абсолютная сумма.
        /// </summary>
        internal static string DiscValueTypeBonusAbsSumma
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypeBonusAbsSumma", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожий на Процент.
        /// </summary>
        internal static string DiscValueTypeBonusPercent
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypeBonusPercent", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверный формат размера автоматической скидки в {0}.
        /// </summary>
        internal static string DiscValueTypeCorrupt
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypeCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Денежное значение.
        /// </summary>
        internal static string DiscValueTypeMoney
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypeMoney", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Запрет продажи (по всему чеку).
        /// </summary>
        internal static string DiscValueTypeNoSale
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypeNoSale", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Процент.
        /// </summary>
        internal static string DiscValueTypePercent
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypePercent", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Процент (по уровням).
        /// </summary>
        internal static string DiscValueTypePrcLevel
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypePrcLevel", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Фиксированная цена.
        /// </summary>
        internal static string DiscValueTypePrice
        {
            get
            {
                return ResourceManager.GetString("DiscValueTypePrice", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное выражение {0}.
        /// </summary>
        internal static string ExpessionCorrupt
        {
            get
            {
                return ResourceManager.GetString("ExpessionCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Выражение для узла {0} не верно.
        /// </summary>
        internal static string ExpressionStringCorrupt
        {
            get
            {
                return ResourceManager.GetString("ExpressionStringCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Кол-во дней до Дня рождения клиента.
        /// </summary>
        internal static string GamesCountConditionName
        {
            get
            {
                return ResourceManager.GetString("GamesCountConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на День рождения.
        /// </summary>
        internal static string HappyBirthdayConditionName
        {
            get
            {
                return ResourceManager.GetString("HappyBirthdayConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Не найден коммерческий период для определения дня рождения клиента.
        /// </summary>
        internal static string HappyBirthdayDayPeriodNotFound
        {
            get
            {
                return ResourceManager.GetString("HappyBirthdayDayPeriodNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Доп. данные лояльности.
        /// </summary>
        internal static string LoyExtValueConditionName
        {
            get
            {
                return ResourceManager.GetString("LoyExtValueConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на M по N.
        /// </summary>
        internal static string MbyNConditionName
        {
            get
            {
                return ResourceManager.GetString("MbyNConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное выражение Денежной величины в узле {0}.
        /// </summary>
        internal static string MoneyValueCorrupt
        {
            get
            {
                return ResourceManager.GetString("MoneyValueCorrupt", resourceCulture);
            }
        }

        /// <summary>
        /// Поиск локализованной строки, похожей на Не найдено множество артикулов, которое необходимо.
        /// </summary>
        internal static string NotFoundArtSubSet
        {
            get
            {
                return ResourceManager.GetString("NotFoundArtSubSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на WEB-купон.
        /// </summary>
        internal static string OnlineCuponValueConditionName
        {
            get
            {
                return ResourceManager.GetString("OnlineCuponValueConditionName", resourceCulture);
            }
        }

        internal static string QuantityArtFromReceiptConditionName
        {
            get
            {
                return ResourceManager.GetString("QuantityArtFromReceiptConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Кол-во.
        /// </summary>
        internal static string QuantityConditionName
        {
            get
            {
                return ResourceManager.GetString("QuantityConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное выражение Количества в узле {0}.
        /// </summary>
        internal static string QuantityValueCorrupt
        {
            get
            {
                return ResourceManager.GetString("QuantityValueCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Случайное значение.
        /// </summary>
        internal static string RandomConditionName
        {
            get
            {
                return ResourceManager.GetString("RandomConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Неверное выражение Случайной величины в узле {0}.
        /// </summary>
        internal static string RandomValueCorrupt
        {
            get
            {
                return ResourceManager.GetString("RandomValueCorrupt", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Cтоимость артикулов.
        /// </summary>
        internal static string SummaConditionName
        {
            get
            {
                return ResourceManager.GetString("SummaConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Сумма чека.
        /// </summary>
        internal static string TotalSummaConditionName
        {
            get
            {
                return ResourceManager.GetString("TotalSummaConditionName", resourceCulture);
            }
        }

        /// <summary>
        ///   Поиск локализованной строки, похожей на Чек с использованием расширенных доп. данных.
        /// </summary>
        internal static string TotalSummaLoyExtConditionName
        {
            get
            {
                return ResourceManager.GetString("TotalSummaLoyExtConditionName", resourceCulture);
            }
        }
    }

    #region Скидка на деньги и артикулы
    /// <summary>
    /// Аналог старого типа скидок - скидка на деньги и артикулы
    /// </summary>
    public abstract class CustomDiscountBase : IDiscount
    {
        private StdDiscount stdDiscount = new StdDiscount();

        #region IDiscount Members

        /// <summary>
        /// Наименование скидки
        /// </summary>
        public abstract string DiscountName
        {
            get;
        }

        protected StdDiscount StdDiscount
        {
            get { return stdDiscount; }
        }


        /// <summary>
        /// Инициализация скидки. Вызывается при запуске кассы после инициализации базовых сущностей.
        /// </summary>
        public void Init()
        {
            StdDiscount.Init();
        }

        /// <summary>
        /// Расчет Базовой переменной среды чека Базовой переменной среды чека ReceiptEnvironments.ArtSetCounts,
        /// ReceiptEnvironments.ArtSetGroupCounts, ReceiptEnvironments.ArtSetRest, ReceiptEnvironments.BonusArtSetCounts,
        /// ReceiptEnvironments.BonusArtSetGroupCounts, ReceiptEnvironments.BonusArtSetRest 
        /// </summary>
        /// <param name="receipt">чек</param>
        /// <param name="isPaymentMode">true - режим до промежуточной выдачи суммы сдачи (расчет до переоценки чека и расчета бонусов)</param>
        public virtual void CalcDiscount(Receipt receipt, bool isPaymentMode)
        {
            StdDiscount.CalcDiscount(receipt, isPaymentMode);
        }

        /// <summary>
        /// Расчет Бонусов. 
        /// </summary>
        public virtual void CalcBonus(Receipt receipt)
        {
            StdDiscount.CalcBonus(receipt);
        }

        /// <summary>
        /// Получить значения ручного ввода значений процента и цены
        /// </summary>
        public virtual DiscManualInputValue GetDiscManualInputValue(DiscValues discValues)
        {
            return StdDiscount.GetDiscManualInputValue(discValues);
        }

        /// <summary>
        /// Является ли возможной продажа позиции чека.
        /// </summary>
        /// <param name="receipt">Текущий чек</param>
        /// <param name="receiptItem">Позиции для которой необходимо проверить возможность продажи</param>
        /// <returns>Возможность продажи</returns>
        public virtual CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            return StdDiscount.IsCanSale(receipt, receiptItem);
        }

        /// <summary>
        /// Расчет суммы клиентского бонуса для бонусов, которые редактируются в соотв. окне
        /// </summary>
        public virtual QuaneRen.Globals.Units.Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
        {
            return StdDiscount.CalcClosedLoopBonus(bonus, closedLoopBonusData);
        }

        /// <summary>
        /// Получение сущности ТАСС "Клиент" по коду карты лояльно т.
        /// </summary>
        public virtual Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
        {
            return StdDiscount.GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
        }

        /// <summary>
        /// Чек удален.
        /// </summary>
        public virtual void ReceiptCanceled(Receipt receipt)
        {
            StdDiscount.ReceiptCanceled(receipt);
        }

        /// <summary>
        /// Чек печатается - вызывается непосредственно перед печатью.
        /// </summary>
        public virtual void ReceiptPrinting(Receipt receipt)
        {
            StdDiscount.ReceiptPrinting(receipt);
        }

        /// <summary>
        /// Чек закрывается.
        /// </summary>
        public virtual void ReceiptClosing(Receipt receipt)
        {
            StdDiscount.ReceiptClosing(receipt);
        }
        #endregion
    }
    #endregion

    #region Работа с онлайн купонами
    public class OnlineCuponHelper
    {
        public static Guid KeyOnlineCuponSystem = new Guid("{A650D856-F322-4ebf-9167-FA7C514BF23B}");

        private string OnlineCuponLocalDirectory = "OnlineCupon";
        private char SeparatorValue = '|';
        private readonly string _serverPath = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.OnlineCuponServerUrl);

        private int _timeout = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.AppServerTimeOut * 1000;
        private bool IsUseCupon { get { return !String.IsNullOrEmpty(Mask); } }
        private bool IsNotSendCupon { get { return CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.OnlineCuponNotSendFiscalPrintCount]; } }
        private bool IsSendNotUsedCupon { get { return CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters[CashPvg.OnlineCuponSendNotUsedCupon]; } }
        private string Mask { get { return CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.Parameters.GetStringParameter(CashSPvg.OnlineCuponMask); } }
        private string ServerFulPath { get { return "http://" + _serverPath + "/18BC649B-5C23-4cac-BF2A-096F1AAAE206"; } }
        private string UrlGetCuponDiscount { get { return "{0}/GetCuponDiscount?key={1}"; } }
        private string UrlCloseCupon { get { return "{0}/CloseCupon?key={1}&time_extinguish={2}"; } }
        public OnlineCuponHelper()
        {
            try
            {
                if (!System.IO.Directory.Exists(OnlineCuponLocalDirectory))
                {
                    System.IO.Directory.CreateDirectory(OnlineCuponLocalDirectory);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
            }
        }
        public Client SetCupon(string cuponCode, Receipt receipt)
        {
            Client result = null;
            try
            {
                if (receipt != null)
                {
                    cuponCode = cuponCode.Trim();
                    if (IsUseCupon && ValidateMask(cuponCode))
                    {
                        string cuponValue;
                        try
                        {
                            try
                            {
                                SendNotSendedCupon();
                            }
                            catch (Exception sendEx)
                            {
                                Log.Write(sendEx, this);
                            }
                            cuponValue = GetCuponValue(cuponCode).Trim();
                        }
                        catch (Exception ex)
                        {
                            Log.Write(ex, this);
                            CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Error, "Нет связи с сервером онлайн купонов! Попробуйте позже!");
                            return new Client();
                        }
                        if (!string.IsNullOrEmpty(cuponValue))
                        {
                            if (!receipt.IsOpen)
                            {
                                receipt.Open();
                            }
                            if (!receipt.ReceiptEnvironment.ContainsKey(KeyOnlineCuponSystem))
                            {
                                receipt.ReceiptEnvironment.Add(KeyOnlineCuponSystem, new List<OnlineCupon>());
                            }
                            List<OnlineCupon> _onlineCupons = receipt.ReceiptEnvironment[KeyOnlineCuponSystem] as List<OnlineCupon>;
                            if (_onlineCupons != null)
                            {
                                if (_onlineCupons.Exists(obj => obj.CuponValue == cuponValue))
                                {
                                    CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Error, "В чек уже добавлен купон с таким же значением!");
                                }
                                else
                                {
                                    _onlineCupons.Add(new OnlineCupon() { CuponCode = cuponCode, CuponValue = cuponValue });
                                }
                                result = CashDeskDomainService.GetUniqueInstance().Slots.CurrentReceipt.ReceiptDiscount?.Client ?? new Client();
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
            }
            return result;
        }
        public void SaveCuponFromSend(Receipt receipt)
        {
            try
            {
                if (IsUseCupon && !IsNotSendCupon
                    && receipt.ReceiptEnvironment.ContainsKey(KeyOnlineCuponSystem))
                {
                    object val = receipt.ReceiptEnvironment[KeyOnlineCuponSystem];
                    if (val is List<OnlineCupon>)
                    {
                        List<OnlineCupon> _onlineCupons = val as List<OnlineCupon>;

                        string strWriteValue = DateTime.Now.ToString("yyyyMMddHHmmss");
                        foreach (OnlineCupon cupon in _onlineCupons)
                        {
                            if (IsSendNotUsedCupon || cupon.IsUsed(receipt))
                            {
                                strWriteValue += SeparatorValue + cupon.CuponCode;
                            }
                        }
                        if (strWriteValue.Length > 14)
                        {
                            System.IO.File.WriteAllText(
                                this.GetFileName,
                                strWriteValue);
                        }
                    }
                    SendNotSendedCupon();
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
            }
        }
        private void SendNotSendedCupon()
        {
            string[] fileNames = System.IO.Directory.GetFiles(OnlineCuponLocalDirectory, "*.cup");
            foreach (string fileName in fileNames)
            {
                string val = System.IO.File.ReadAllText(fileName);
                string[] vals = val.Split(new[] { SeparatorValue }, StringSplitOptions.RemoveEmptyEntries);
                if (vals.Length > 1)
                {
                    for (int i = 1; i < vals.Length; i++)
                    {
                        System.Net.HttpWebRequest request =
                            (System.Net.HttpWebRequest)
                            System.Net.HttpWebRequest.Create(String.Format(UrlCloseCupon, this.ServerFulPath, vals[i], vals[0]));
                        request.Timeout = _timeout;
                        using (System.Net.WebResponse response = request.GetResponse())
                        {
                            using (System.IO.Stream stream = response.GetResponseStream())
                            {
                                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                                document.XmlResolver = null;
                                if (stream != null)
                                {
                                    document.Load(stream);

                                    System.Xml.XmlNodeList nodes = document.GetElementsByTagName("AffectedRowsCount");
                                    if (nodes.Count == 0)
                                    {
                                        throw new MPDiscountException(String.Format("Не удается погасить онлайн купон {0}!", vals[i]));
                                    }
                                }
                                else
                                {
                                    throw new MPDiscountException(String.Format("Не удается погасить онлайн купон {0}!", vals[i]));
                                }
                            }
                        }
                    }
                }
                System.IO.File.Delete(fileName);
            }
        }
        private string GetCuponValue(string cuponCode)
        {
            System.Net.HttpWebRequest request =
                        (System.Net.HttpWebRequest)
                        System.Net.HttpWebRequest.Create(String.Format(UrlGetCuponDiscount, this.ServerFulPath, cuponCode));
            request.Timeout = _timeout;
            using (System.Net.WebResponse response = request.GetResponse())
            {
                using (System.IO.Stream stream = response.GetResponseStream())
                {
                    System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                    document.XmlResolver = null;
                    if (stream != null)
                    {
                        document.Load(stream);

                        System.Xml.XmlNodeList nodes = document.GetElementsByTagName("value");
                        if (nodes.Count > 0)
                        {
                            return nodes[0].InnerText;
                        }
                    }
                }
            }
            return String.Empty;
        }
        private bool ValidateMask(string cuponCode)
        {
            if (Mask.Length > 0 && Mask.Length == cuponCode.Length)
            {
                for (int i = 0; i < Mask.Length; i++)
                {
                    if (Mask[i] != 'A' && Mask[i] != cuponCode[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        private string GetFileName { get { return String.Format("{0}{1}{2:yyyyMMddHHmmssfff}.cup", OnlineCuponLocalDirectory, System.IO.Path.DirectorySeparatorChar, DateTime.Now); } }
    }
    [Serializable]
    public class OnlineCupon
    {
        public string CuponCode { get; set; }
        public string CuponValue { get; set; }

        public bool IsUsed(Receipt receipt)
        {
            foreach (Receipt.ReceiptItem item in receipt.ReceiptItems)
            {
                if (!item.IsCancel && !item.IsAddition
                    && (item.DiscOnlineCupon == CuponCode
                    || item.BonusOnlineCupon == CuponCode
                    || item.DiscOfferOnlineCupon == CuponCode
                    || item.BonusOfferOnlineCupon == CuponCode
                    || item.SalesOfferOnlineCupon == CuponCode)
                    )
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion
}
