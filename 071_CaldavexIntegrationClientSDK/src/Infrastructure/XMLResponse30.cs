/*
 * Response envelope that collects the per-operation responses of one reply, with one list per kind
 * of operation.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("XMLResponse")]
    public class XMLResponse30 : XmlResponseSecured
    {
        /// <summary>
        /// Hands the fixed string "3.0" to the base constructor, matching the 30 suffix on most
        /// element types below.
        /// </summary>
        public XMLResponse30() : base("3.0") { }


        /// <summary>
        /// XmlElement on a list writes its items inline as repeated Deposits elements with no
        /// wrapper, and a null list writes none. The other lists follow the same pattern under
        /// their own names.
        /// </summary>
        [XmlElement("Deposits")]
        public List<DepositResponse30> DepositResponses { get; set; }

        [XmlElement("Refunds")]
        public List<RefundResponse30> RefundResponses { get; set; }

        [XmlElement("Payments")]
        public List<PaymentResponse30> PaymentResponses { get; set; }

        /// <summary>
        /// Discount and card-replace entries use unversioned response types, unlike most other
        /// lists.
        /// </summary>
        [XmlElement("Discounts")]
        public List<DiscountResponse> DiscountResponses { get; set; }

        [XmlElement("Calculates")]
        public List<CalculateResponse30> CalculateResponses { get; set; }

        [XmlElement("ConfirmPurchases")]
        public List<ConfirmPurchaseResponse30> ConfirmPurchaseResponses { get; set; }

        [XmlElement("CancelPurchases")]
        public List<CancelPurchaseResponse30> CancelPurchaseResponses { get; set; }

        [XmlElement("CardReplaces")]
        public List<CardReplaceResponse> CardReplaceResponses { get; set; }

        [XmlElement("Balances")]
        public List<BalanceResponse30> BalanceResponses { get; set; }

        [XmlElement("AvailableAmounts")]
        public List<AvailableAmountResponse30> AvailableAmountResponses { get; set; }

        [XmlElement("CancelOperations")]
        public List<CancelOperationResponse30> CancelOperationResponses { get; set; }
    }
}
