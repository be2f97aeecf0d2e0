/*
 * Represents the answer to a discount request in two forms: public properties and arrays that the
 * XML serializer fills, and explicit IDiscountResponse members that adapt them to SDK interfaces.
 * Nullable numbers are handed out as reference objects that read and write the underlying
 * properties, so changes made through the interface show up in later serialization. Identifier
 * data and gift certificates are wrapped into lists cached in private fields.
 */
using System;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.GiftCertificate;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Ответ на запрос о предоставлении скидки
    /// </summary>
    [Serializable]
    public class DiscountResponse : AuthOperationResponse, 
        IMessageResponseWithCardInfo,
        IMessageResponseWithIdentifierData,
        IMessageResponseWithCheque,
        IMessageWithLoyaltyPrograms,
        IDiscountResponse,
        IMessageResponseWithAdditionalInfo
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

        /// <inheritdoc />
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        /// <summary>
        /// Подарочные сертификаты
        /// </summary>
        [XmlArrayItem("GiftCertificate")]
        public GiftCertificate[] GiftCertificates { get; set; }

        #region IDiscountResponse Members

        /// <summary>
        /// A new LongRef on every read. Setting its value assigns TransactionID, which also changes
        /// the TransactionID attribute text that would be serialized.
        /// </summary>
        ILongRef IDiscountResponse.TransactionID => new LongRef(() => TransactionID, val => TransactionID = val);
        IIntRef IDiscountResponse.AuthCode => new IntRef(() => AuthCode, val => AuthCode = val);
        IIntRef IDiscountResponse.ElementId => new IntRef(() => ElementId, val => ElementId = val);
        IResponseCard IDiscountResponse.Card => Card;

        /// <summary>
        /// Built on the first read that finds items, then cached. A missing or empty array gives
        /// null and is checked again on each read, while an array replaced after caching goes
        /// unseen.
        /// </summary>
        IItemDataList IDiscountResponse.IdentifierData =>
            identifierItemDataList ?? (identifierItemDataList = IdentifierData == null || IdentifierData.Length == 0 ? null : new ItemDataList(IdentifierData));

        private IItemDataList identifierItemDataList;
        IResponseCheque IDiscountResponse.Cheque => Cheque;
        ErrorCode IDiscountResponse.ErrorCode => ErrorCode;
        string IDiscountResponse.ErrorMessage => ErrorMessage;
        string IDiscountResponse.DeviceLogicalID => DeviceLogicalID;
        string IDiscountResponse.OperationID => OperationID;
        string IDiscountResponse.CashierMessage => CashierMessage;
        string IDiscountResponse.ChequeMessage => ChequeMessage;
        /// <summary>
        /// No caching here: a new LoyaltyProgramList wraps the current array on every read, even
        /// when the array is null.
        /// </summary>
        ILoyaltyProgramList IDiscountResponse.LoyaltyPrograms => new LoyaltyProgramList(LoyaltyPrograms);
        /// <summary>
        /// Same rule as IdentifierData: null for a missing or empty array, otherwise one
        /// GiftCertificateList kept for the life of the instance.
        /// </summary>
        IGiftCertificateList IDiscountResponse.GiftCertificates => giftCertificateList ?? (giftCertificateList = GiftCertificates == null || GiftCertificates.Length == 0 ? null : new GiftCertificateList(GiftCertificates));
        private IGiftCertificateList giftCertificateList;

        #endregion
        }
}
