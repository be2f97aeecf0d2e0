using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Оплата операции
    /// </summary>
    [XmlRoot(nameof(PaymentRequest))]
    public class PaymentRequest20 : PaymentRequest
    {
        /// <summary>
        /// Списываемая сумма
        /// </summary>
        [XmlAttribute]
        public decimal Amount { get; set; }
    }
}
