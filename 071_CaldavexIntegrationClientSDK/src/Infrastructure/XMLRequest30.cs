/*
 * Root XMLRequest that passes "3.0" to XmlRequestSecured. Compared with 2.2, refunds, payments,
 * discounts and available amounts use their 3.0 types. DirectDiscounts, Confirms, Cancels and
 * DiscountCalculates give way to Calculates, ConfirmPurchases, CancelPurchases and
 * CancelOperations. Lists are written with XmlElement, so items appear as repeated elements
 * directly under the root, and null lists are omitted.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(XMLRequest))]
    public class XMLRequest30 : XmlRequestSecured
    {
        public XMLRequest30() : base("3.0") { }

        [XmlElement("Deposits")]
        public List<DepositRequest> DepositRequests { get; set; }

        [XmlElement("Refunds")]
        public List<RefundRequest30> RefundRequests { get; set; }

        [XmlElement("Payments")]
        public List<PaymentRequest30> PaymentRequests { get; set; }

        [XmlElement("Discounts")]
        public List<DiscountRequest30> DiscountRequests { get; set; }

        /// <summary>
        /// Items are CalculateRequest30, which carries DirectDiscountRequest content under a
        /// different element name.
        /// </summary>
        [XmlElement("Calculates")]
        public List<CalculateRequest30> CalculateRequests { get; set; }

        [XmlElement("ConfirmPurchases")]
        public List<ConfirmPurchaseRequest30> ConfirmPurchaseRequests { get; set; }

        [XmlElement("CancelPurchases")]
        public List<CancelPurchaseRequest30> CancelPurchaseRequests { get; set; }

        [XmlElement("CardReplaces")]
        public List<CardReplaceRequest> CardReplaceRequests { get; set; }

        [XmlElement("Balances")]
        public List<BalanceRequest> BalanceRequests { get; set; }

        [XmlElement("AvailableAmounts")]
        public List<AvailableAmountRequest30> AvailableAmountRequests { get; set; }

        [XmlElement("CancelOperations")]
        public List<CancelOperationRequest30> CancelOperationRequests { get; set; }
    }
}
