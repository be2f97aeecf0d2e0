/*
 * Describes the answer to a direct discount: authorization data from AuthOperationResponse, card
 * and identifier data, cashier and cheque texts, and a ResponseChequeInfo cheque. The explicit
 * IMessageResponseWithCheque member returns that same cheque object as IResponseCheque, so every
 * holder of this response walks its lines through the cheque's single cached enumerator.
 */
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public class DirectDiscountResponse : AuthOperationResponse,
        IMessageResponseWithAdditionalInfo,
        IMessageResponseWithCardInfo,
        IMessageResponseWithIdentifierData,
        IMessageResponseWithCheque
    { 
        /// <inheritdoc />
        public ResponseCardInfo Card { get; set; }

        /// <inheritdoc />
        [XmlArrayItem("Item")]
        public ItemData[] IdentifierData { get; set; }

        /// <summary>
        /// Чек
        /// </summary>
        public ResponseChequeInfo Cheque { get; set; }

        /// <inheritdoc />
        IResponseCheque IMessageResponseWithCheque.Cheque => Cheque;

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
