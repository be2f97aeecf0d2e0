using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Common;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Ответ на запрос об оплате или о предоставлении скидки и об оплате чека
    /// </summary>
    public class PaymentResponse : AuthOperationResponse,
        IMessageResponseWithAdditionalInfo,
        IMessageResponseWithCardInfo,
        IMessageResponseWithIdentifierData
    { 
        /// <inheritdoc />
        public ResponseCardInfo Card { get; set; }
        /// <inheritdoc />
        [XmlArrayItem("Item")]
        public ItemData[] IdentifierData { get; set; }

        /// <summary>
        /// Сообщение для кассира
        /// </summary>
        public string CashierMessage { get; set; }
        /// <summary>
        /// Сообщение для чека
        /// </summary>
        public string ChequeMessage { get; set; }
        /// <summary>
        /// Подарочные сертификаты
        /// </summary>
        [XmlArrayItem("GiftCertificate")]
        public GiftCertificate[] GiftCertificates { get; set; }
    }
}
