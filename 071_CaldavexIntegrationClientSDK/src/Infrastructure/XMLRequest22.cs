/*
 * Same layout as the 2.0 XMLRequest, but it passes "2.2" to XmlRequestSecured and types Discounts
 * as DiscountRequest22, so each discount also writes its Pays list. Every list is written with
 * XmlElement, giving repeated elements named after the list directly under the root; null lists
 * produce nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(XMLRequest))]
    public class XMLRequest22 : XmlRequestSecured
    {
        public XMLRequest22() : base("2.2") { }

        [XmlElement("Deposits")]
        public List<DepositRequest> DepositRequests { get; set; }

        [XmlElement("Refunds")]
        public List<RefundRequest> RefundRequests { get; set; }

        [XmlElement("Payments")]
        public List<PaymentRequest20> PaymentRequests { get; set; }

        /// <summary>
        /// The only list whose item type differs from the 2.0 root.
        /// </summary>
        [XmlElement("Discounts")]
        public List<DiscountRequest22> DiscountRequests { get; set; }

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
