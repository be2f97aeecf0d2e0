/*
 * SOAP client for the purchase service, plus the request and reply types it uses.
 * doProcessPurchase sends a purchase with its positions and discount cards and returns a
 * purchaseResult. That result carries a transaction id, the positions renumbered by the service,
 * and a decision with per-position bonuses. rollbackPendingTransaction and doReturnPurchase each
 * take a long transaction id. Most numeric and date fields have a Specified partner that decides
 * whether the element is written.
 */
namespace SetOmniDiscount.SetOmni {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP-клиент сервиса покупок SetOmni (бонусы): расчёт покупки со списанием, откат неподтверждённой
    /// транзакции, возврат покупки (document/literal, ns http://processing.cards.crystals.ru/).
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ProcessingPurchaseWSServiceSoapBinding", Namespace = Ns)]
    public class ProcessingPurchaseWSService : SoapHttpClientProtocol {
        internal const string Ns = "http://processing.cards.crystals.ru/";

        /// <summary>Начало работы с сервисом (сессия клиента).</summary>
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void init() {
            // init sends an empty wrapped request and reads nothing from the reply.
            Invoke("init", new object[0]);
        }

        /// <summary>Расчёт покупки; pending - транзакция ждёт подтверждения или отката.</summary>
        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public purchaseResult doProcessPurchase(
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] doProcessPurchasePurchase purchase,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] bool pending) {
            // The id in the returned purchaseResult is a long, the same type that
            // rollbackPendingTransaction and doReturnPurchaseReturnPurchase take.
            return (purchaseResult)Invoke("doProcessPurchase", new object[] { purchase, pending })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool rollbackPendingTransaction([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] long id) {
            // The id is sent as-is; the bool that comes back is element 0 of the reply parts.
            return (bool)Invoke("rollbackPendingTransaction", new object[] { id })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool doReturnPurchase([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] doReturnPurchaseReturnPurchase returnPurchase) {
            return (bool)Invoke("doReturnPurchase", new object[] { returnPurchase })[0];
        }
    }

    /// <summary>Покупка: магазин, касса, чек, смена, время, сумма (рубли), позиции и карты.</summary>
    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class doProcessPurchasePurchase {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long shop { get; set; }
        /// <summary>
        /// XmlSerializer writes shop only when shopSpecified is true, so setting shop alone leaves
        /// it out of the request. The same holds for every XxxSpecified pair here.
        /// </summary>
        [XmlIgnore] public bool shopSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long cash { get; set; }
        [XmlIgnore] public bool cashSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long number { get; set; }
        [XmlIgnore] public bool numberSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long shift { get; set; }
        [XmlIgnore] public bool shiftSpecified { get; set; }
        /// <summary>
        /// saletime is written as an xs:dateTime, and only when saletimeSpecified is set.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public DateTime saletime { get; set; }
        [XmlIgnore] public bool saletimeSpecified { get; set; }
        /// <summary>
        /// Ruble amounts are doubles, so a value such as 0.1 is not held exactly.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public double amount { get; set; }
        [XmlIgnore] public bool amountSpecified { get; set; }
        /// <summary>
        /// Each position is a repeated position element with no wrapper; a null array writes none.
        /// </summary>
        [XmlElement("position", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public positionType[] position { get; set; }
        [XmlElement("discountCard", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public discountCardType[] discountCard { get; set; }
    }

    /// <summary>Позиция покупки; order - номер, который кассa дала позиции, id - номер в ответе сервиса.</summary>
    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class positionType {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long id { get; set; }
        [XmlIgnore] public bool idSpecified { get; set; }
        /// <summary>
        /// goodsCode has no Specified partner: a null string is simply left out.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public string goodsCode { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public double cost { get; set; }
        [XmlIgnore] public bool costSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public double count { get; set; }
        [XmlIgnore] public bool countSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long departNumber { get; set; }
        [XmlIgnore] public bool departNumberSpecified { get; set; }
        /// <summary>
        /// order is the number the till gave the position, while id is the service's number, which
        /// bonusPosition.posID refers to.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long order { get; set; }
        [XmlIgnore] public bool orderSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public bool discountable { get; set; }
        [XmlIgnore] public bool discountableSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public double amount { get; set; }
        [XmlIgnore] public bool amountSpecified { get; set; }
    }

    /// <summary>Дисконтная карта покупки и сумма, которую списать с неё бонусами (рубли).</summary>
    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class discountCardType {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public string cardNumber { get; set; }
        /// <summary>
        /// The write-off sum is sent only with amountToWriteoffSpecified set; cardNumber alone is
        /// written whenever it is not null.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public double amountToWriteoff { get; set; }
        [XmlIgnore] public bool amountToWriteoffSpecified { get; set; }
    }

    /// <summary>Ответ на покупку: транзакция, позиции с номерами сервиса, решение и бонусы.</summary>
    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class purchaseResult {
        /// <summary>
        /// When the reply has no id, idSpecified is false and id reads as 0.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long id { get; set; }
        [XmlIgnore] public bool idSpecified { get; set; }
        [XmlElement("position", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public positionType[] position { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public advertiseType advertise { get; set; }
    }

    /// <summary>Решение сервиса: operation accept или отказ с причиной reason; бонусы по позициям.</summary>
    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class advertiseType {
        /// <summary>
        /// operation and reason come back as plain strings, so callers compare the text themselves.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public string operation { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public string reason { get; set; }
        [XmlElement("bonus", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bonusType[] bonus { get; set; }
    }

    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class bonusType {
        /// <summary>
        /// Each bonus element holds any number of bonusPosition elements, not a single value.
        /// </summary>
        [XmlElement("bonusPosition", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bonusPositionType[] bonusPosition { get; set; }
    }

    /// <summary>Бонус позиции posID (номер сервиса); отрицательный - списание (рубли).</summary>
    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class bonusPositionType {
        /// <summary>
        /// posID has no Specified partner: it is always written and reads as 0 when missing.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long posID { get; set; }
        /// <summary>
        /// A negative value is a write-off; for example, -50 means 50 rubles taken from the card
        /// for that position.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public double bonusValue { get; set; }
        [XmlIgnore] public bool bonusValueSpecified { get; set; }
    }

    /// <summary>Возврат покупки по её транзакции.</summary>
    [XmlType(Namespace = ProcessingPurchaseWSService.Ns)]
    public class doReturnPurchaseReturnPurchase {
        /// <summary>
        /// Without idSpecified set the id is not sent, and the request then names no transaction.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public long id { get; set; }
        [XmlIgnore] public bool idSpecified { get; set; }
    }
}
