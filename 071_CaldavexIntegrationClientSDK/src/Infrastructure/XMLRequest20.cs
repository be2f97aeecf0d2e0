/*
 * Root XMLRequest that passes "2.0" to the XmlRequestSecured constructor. Each list property is
 * written with XmlElement, so its items appear as repeated elements named Deposits, Refunds and so
 * on, directly under the root with no wrapper element. A null or empty list produces no elements.
 * Discounts hold plain DiscountRequest items here, unlike the 2.2 root.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(XMLRequest))]
    public class XMLRequest20 : XmlRequestSecured
    {
        public XMLRequest20() : base("2.0") { }

        [XmlElement("Deposits")]
        public List<DepositRequest> DepositRequests { get; set; }

        [XmlElement("Refunds")]
        public List<RefundRequest> RefundRequests { get; set; }

        [XmlElement("Payments")]
        public List<PaymentRequest20> PaymentRequests { get; set; }

        [XmlElement("Discounts")]
        public List<DiscountRequest> DiscountRequests { get; set; }

        [XmlElement("DirectDiscounts")]
        public List<DirectDiscountRequest> DirectDiscountRequests { get; set; }

        [XmlElement("Confirms")]
        public List<ConfirmRequest> ConfirmRequests { get; set; }

        [XmlElement("Cancels")]
        public List<CancelRequest> CancelRequests { get; set; }

        [XmlElement("CardReplaces")]
        public List<CardReplaceRequest> CardReplaceRequests { get; set; }

        [XmlElement("Balances")]
        public List<BalanceRequest> BalanceRequests { get; set; }

        [XmlElement("AvailableAmounts")]
        public List<AvailableAmountRequest> AvailableAmountRequests { get; set; }

        [XmlElement("DiscountCalculates")]
        public List<DiscountCalculateRequest> DiscountCalculateRequests { get; set; }
    }
}
