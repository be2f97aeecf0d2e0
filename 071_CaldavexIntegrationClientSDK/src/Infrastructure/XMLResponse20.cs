/*
 * Root XMLResponse that passes "2.0" to the XmlResponseSecured constructor and holds one list per
 * operation kind. Each list is written with XmlElement, so its items appear as repeated elements
 * named Deposits, Refunds and so on under the root with no wrapper, and a null list produces none.
 * Balances use BalanceResponse20, which adds a Balance list to the shared balance response.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot(nameof(XMLResponse))]
    public class XMLResponse20 : XmlResponseSecured
    {
        public XMLResponse20() : base("2.0") { }

        [XmlElement("Deposits")]
        public List<DepositResponse> DepositResponses { get; set; }

        [XmlElement("Refunds")]
        public List<RefundResponse> RefundResponses { get; set; }

        [XmlElement("Payments")]
        public List<PaymentResponse> PaymentResponses { get; set; }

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
        /// Typed as BalanceResponse20 rather than the base type, so the Balance list is read and
        /// written.
        /// </summary>
        [XmlElement("Balances")]
        public List<BalanceResponse20> BalanceResponses { get; set; }

        [XmlElement("AvailableAmounts")]
        public List<AvailableAmountResponse> AvailableAmountResponses { get; set; }

        [XmlElement("DiscountCalculates")]
        public List<DiscountCalculateResponse> DiscountCalculateResponses { get; set; }
    }
}
