/*
 * Describes the answer to a deposit. It inherits the transaction number and authorization code
 * from AuthOperationResponse and the error and identity attributes from MessageResponse, and adds
 * card information, identifier items and texts for the cashier and the cheque.
 */
using System.Xml.Serialization;
namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public class DepositResponse : AuthOperationResponse, 
        IMessageResponseWithCardInfo,
        IMessageResponseWithIdentifierData,
        IMessageResponseWithAdditionalInfo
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
    }
}
