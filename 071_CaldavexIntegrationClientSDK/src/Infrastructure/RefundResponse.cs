/*
 * Describes the answer to a refund: authorization data from AuthOperationResponse, card,
 * identifier and cheque data, cashier and cheque texts, gift certificates, and three optional
 * attributes for refund type, amount and gift card flag. Optional numbers and flags are nullable
 * typed properties hidden from the serializer behind string facades, so a null value leaves its
 * attribute out.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public class RefundResponse : AuthOperationResponse, 
        IMessageResponseWithAdditionalInfo,
        IMessageResponseWithCardInfo,
        IMessageResponseWithIdentifierData,
        IMessageResponseWithCheque

    {
        [XmlAttribute(AttributeName = "RefundOperationType")]
        public string RefundOperationType { get; set; }

        [XmlIgnore]
        public decimal? Amount { get; set; }
        /// <inheritdoc />
        public ResponseCardInfo Card { get; set; }
        /// <inheritdoc />
        [XmlArrayItem("Item")]
        public ItemData[] IdentifierData { get; set; }
        /// <summary>
        /// Чек
        /// </summary>
        public ResponseChequeInfo Cheque { get; set; }

        /// <summary>
        /// Сообщение для кассира
        /// </summary>
        public string CashierMessage { get; set; }
        /// <summary>
        /// Сообщение для чека
        /// </summary>
        public string ChequeMessage { get; set; }

        [XmlAttribute(AttributeName = "Amount")]
        public string AmountFormatted
        {
            // Two decimals with a dot, so 99.9 is sent as "99.90".
            get { return Amount == null ? null : DecimalConverter.ToFormattedAmount(Amount.Value); }
            set { Amount = value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        [XmlIgnore]
        public bool? IsGiftCardRefund { get; set; }
        [XmlAttribute]
        public string GiftCardRefund
        {
            // bool.ToString gives "True" or "False", so the text is lowercased to "true" or
            // "false". bool.Parse reads either case back, but it rejects "1" and "0".
            get { return IsGiftCardRefund.HasValue ? IsGiftCardRefund.ToString().ToLower() : null; }
            set { IsGiftCardRefund = value == null ? (bool?)null : bool.Parse(value); }
        }

        /// <summary>
        /// Returns the same ResponseChequeInfo object, so all callers share its single cached
        /// enumerator.
        /// </summary>
        IResponseCheque IMessageResponseWithCheque.Cheque => Cheque;
        /// <summary>
        /// Подарочные сертификаты
        /// </summary>
        [XmlArrayItem("GiftCertificate")]
        public GiftCertificate[] GiftCertificates { get; set; }
    }
}
