/*
 * Root XMLResponse that passes "2.2" to XmlResponseSecured. Its lists and item types match the 2.0
 * response, so only the version string differs. Each list is written with XmlElement, giving
 * repeated elements named after the list directly under the root, and a null list writes nothing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(XMLResponse))]
    public class XMLResponse22 : XmlResponseSecured
    {
        public XMLResponse22() : base("2.2") { }

        [XmlElement("Deposits")]
        public List<DepositResponse> DepositResponses { get; set; }

        [XmlElement("Refunds")]
        public List<RefundResponse> RefundResponses { get; set; }

        [XmlElement("Payments")]
        public List<PaymentResponse> PaymentResponses { get; set; }

        /// <summary>
        /// Plain DiscountResponse, although the matching 2.2 request uses DiscountRequest22.
        /// </summary>
        [XmlElement("Discounts")]
        public List<DiscountResponse> DiscountResponses { get; set; }

        [XmlElement("DirectDiscounts")]
        public List<DirectDiscountResponse> DirectDiscountResponses { get; set; }

        [XmlElement("Confirms")]
        public List<ConfirmResponse> ConfirmResponses { get; set; }

        [XmlElement("Cancels")]
        public List<CancelResponse> CancelResponses { get; set; }

        [XmlElement("CardReplaces")]
        public List<CardReplaceResponse> CardReplaceResponses { get; set; }

        /// <summary>
        /// Uses BalanceResponse20, so balances carry their Balance list in this version too.
        /// </summary>
        [XmlElement("Balances")]
        public List<BalanceResponse20> BalanceResponses { get; set; }

        [XmlElement("AvailableAmounts")]
        public List<AvailableAmountResponse> AvailableAmountResponses { get; set; }

        [XmlElement("DiscountCalculates")]
        public List<DiscountCalculateResponse> DiscountCalculateResponses { get; set; }
    }
}
