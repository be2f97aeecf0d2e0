/*
 * SOAP client for the gift-card service. getPresentCardInformation returns the card's status,
 * dates and balance. redeemPresentCard and undoUsePresentCard both tie the card to a purchaseUid
 * and the cashier, and the redeem call also carries an amount. Optional values travel with a
 * Specified flag, and an element is written only when its flag is true.
 */
namespace SetOmniDiscount.SetProcessing {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP-клиент сервиса подарочных карт SetRetail (document/literal, ns http://processing.cards.crystals.ru/).
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "PresentCardsProcessingManagerServiceSoapBinding", Namespace = Ns)]
    public class PresentCardsProcessingManagerService : SoapHttpClientProtocol {
        /// <summary>
        /// The namespace string equals the other clients', but the types here are separate: this
        /// cardStatus is a different enum from the one under SetCards.
        /// </summary>
        internal const string Ns = "http://processing.cards.crystals.ru/";

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public presentCardInformationVO getPresentCardInformation(
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string cardNumber) {
            // The cast takes element 0 of the reply parts, which is the part mapped to "return".
            return (presentCardInformationVO)Invoke("getPresentCardInformation", new object[] { cardNumber })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void redeemPresentCard(
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string cardNumber,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] long amount,
            [XmlIgnore] bool amountSpecified,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] purchaseUid purchase,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string cashierName,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] int cashierTabNum,
            [XmlIgnore] bool cashierTabNumSpecified) {
            // amountSpecified and cashierTabNumSpecified go into the parameter array so the
            // serializer can tell whether to write amount and cashierTabNum; with a false flag the
            // value is left out.
            Invoke("redeemPresentCard", new object[] { cardNumber, amount, amountSpecified, purchase, cashierName, cashierTabNum, cashierTabNumSpecified });
        }

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void undoUsePresentCard(
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string cardNumber,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] purchaseUid purchase,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string cashierName,
            [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] int cashierTabNum,
            [XmlIgnore] bool cashierTabNumSpecified) {
            // The undo call carries no amount, only the card, the purchase and the cashier.
            Invoke("undoUsePresentCard", new object[] { cardNumber, purchase, cashierName, cashierTabNum, cashierTabNumSpecified });
        }
    }

    /// <summary>
    /// The same member names as SetCards.cardStatus, but a separate type, so values do not convert
    /// between the two without a cast.
    /// </summary>
    [XmlType(Namespace = PresentCardsProcessingManagerService.Ns)]
    public enum cardStatus {
        Create,
        Inactive,
        Active,
        Blocked,
        Used
    }

    /// <summary>Подарочная карта: состояние, срок действия и остаток (в копейках).</summary>
    [XmlType(Namespace = PresentCardsProcessingManagerService.Ns)]
    public class presentCardInformationVO {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public cardStatus status { get; set; }
        [XmlIgnore]
        public bool statusSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DateTime expirationDate { get; set; }
        [XmlIgnore]
        public bool expirationDateSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DateTime activationDate { get; set; }
        [XmlIgnore]
        public bool activationDateSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long balance { get; set; }
        [XmlIgnore]
        public bool balanceSpecified { get; set; }
    }

    /// <summary>Покупка, которой списана карта: магазин, касса, смена, чек, время открытия чека.</summary>
    [XmlType(Namespace = PresentCardsProcessingManagerService.Ns)]
    public class purchaseUid {
        /// <summary>
        /// Every field has a Specified partner, and a field whose flag is not set is not sent.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long cashNum { get; set; }
        [XmlIgnore]
        public bool cashNumSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long shopNum { get; set; }
        [XmlIgnore]
        public bool shopNumSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long shiftNum { get; set; }
        [XmlIgnore]
        public bool shiftNumSpecified { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long checkNum { get; set; }
        [XmlIgnore]
        public bool checkNumSpecified { get; set; }
        /// <summary>
        /// createDate is the time the receipt was opened and is written only when
        /// createDateSpecified is true.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DateTime createDate { get; set; }
        [XmlIgnore]
        public bool createDateSpecified { get; set; }
    }
}
