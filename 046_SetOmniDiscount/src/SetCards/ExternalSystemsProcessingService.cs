/*
 * SOAP client for the card service, plus the XML types its reply is read into.
 * getCardInformationByNumber sends a single card number and gets back a cardInformationVO. That
 * object holds the card's state in cardVO and an array of bonus accounts. Every type is bound to
 * one namespace, but child elements are unqualified.
 */
namespace SetOmniDiscount.SetCards {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP-клиент сервиса дисконтных карт SetRetail для внешних систем: карта с её бонусными счетами
    /// (document/literal, ns http://processing.cards.crystals.ru/). Типы счетов - в Reference.cs.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ExternalSystemsProcessingServiceSoapBinding", Namespace = Ns)]
    public class ExternalSystemsProcessingService : SoapHttpClientProtocol {
        /// <summary>
        /// The binding and every XmlType below share this namespace, so a change here has to be
        /// made for all of them at once.
        /// </summary>
        internal const string Ns = "http://processing.cards.crystals.ru/";

        [SoapDocumentMethod("", RequestNamespace = Ns, ResponseNamespace = Ns, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public cardInformationVO getCardInformationByNumber([XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] string cardNumber) {
            // Invoke sends the wrapped request and returns the reply parts; element 0 is the part
            // mapped to "return", and the cast expects exactly this type.
            return (cardInformationVO)Invoke("getCardInformationByNumber", new object[] { cardNumber })[0];
        }
    }

    /// <summary>Карта и её бонусные счета.</summary>
    [XmlType(Namespace = ExternalSystemsProcessingService.Ns)]
    public class cardInformationVO {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public cardVO cardVO { get; set; }
        /// <summary>
        /// The array has no wrapper element: each account is its own repeated bonusAccounts
        /// element, and the array stays null when there is none.
        /// </summary>
        [XmlElement("bonusAccounts", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bonusAccountVO[] bonusAccounts { get; set; }
    }

    /// <summary>Состояние карты.</summary>
    [XmlType(Namespace = ExternalSystemsProcessingService.Ns)]
    public class cardVO {
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public string number { get; set; }
        /// <summary>
        /// Bool fields have no Specified partner, so they are always written, and a missing element
        /// reads as false.
        /// </summary>
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public bool blocked { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public bool deleted { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public cardStatus status { get; set; }
        [XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)] public string statusDescription { get; set; }
    }

    /// <summary>
    /// XmlSerializer matches these names to the XML text exactly, case included, and throws on a
    /// value that is not listed.
    /// </summary>
    [XmlType(Namespace = ExternalSystemsProcessingService.Ns)]
    public enum cardStatus {
        Create,
        Inactive,
        Active,
        Blocked,
        Used
    }

    [XmlType(Namespace = ExternalSystemsProcessingService.Ns)]
    public enum cardTypes {
        InternalCard,
        ExternalCard,
        PresentCard,
        BonusCard
    }

    /// <summary>
    /// The upper-case member names are the literal XML values, so renaming a member changes what is
    /// read or written.
    /// </summary>
    [XmlType(Namespace = ExternalSystemsProcessingService.Ns)]
    public enum bonusAccountsType {
        MONEY,
        BONUS_SR10,
        DISCOUNT
    }

    [XmlType(Namespace = ExternalSystemsProcessingService.Ns)]
    public enum accountOwnerType {
        CLIENT,
        CARD
    }
}
