/*
 * Carries the amount the server reports as available for a card, with card details, identifier
 * items and texts for the cashier and the cheque. Callers use the decimal Amount, while
 * AmountFormatted is the attribute text the XML serializer reads and writes.
 */
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public class AvailableAmountResponse : MessageResponse, 
        IMessageResponseWithAdditionalInfo,
        IMessageResponseWithCardInfo,
        IMessageResponseWithIdentifierData
    {
        /// <summary>
        /// Свойство доступа к Amount в сообщении
        /// </summary>
        [XmlIgnore]
        public decimal Amount { get; set; }
        [XmlAttribute(AttributeName = "Amount")]
        public string AmountFormatted
        {
            // Always writes two decimals with a dot, so 12.5 goes out as "12.50".
            get => DecimalConverter.ToFormattedAmount(Amount);
            set => Amount = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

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
