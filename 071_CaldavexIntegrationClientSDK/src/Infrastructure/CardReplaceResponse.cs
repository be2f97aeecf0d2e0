/*
 * Represents the answer to a card replacement in two forms: public properties that the XML
 * serializer fills, and an explicit ICardReplaceResponse implementation that adapts those
 * properties to the SDK's interface types.
 */
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public class CardReplaceResponse : MessageResponse,
        ICardReplaceResponse,
        IMessageResponseWithCardInfo,
        IMessageResponseWithIdentifierData,
        IMessageWithLoyaltyPrograms,
        IMessageResponseWithAdditionalInfo
    {
        /// <inheritdoc />
        public ResponseCardInfo Card { get; set; }

        /// <summary>
        /// Сообщение для кассира
        /// </summary>
        public string CashierMessage { get; set; }

        /// <summary>
        /// Сообщение для чека
        /// </summary>
        public string ChequeMessage { get; set; }

        /// <inheritdoc />
        [XmlArrayItem("Item")]
        public ItemData[] IdentifierData { get; set; }

        /// <inheritdoc />
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        #region ICardReplaceResponse Members

        /// <summary>
        /// Each read builds a new IntRef whose getter and setter close over this instance, so
        /// writing through it changes ElementId and the ElementID attribute.
        /// </summary>
        IIntRef ICardReplaceResponse.ElementId => new IntRef(() => ElementId, val => ElementId = val);
        ErrorCode ICardReplaceResponse.ErrorCode => ErrorCode;
        string ICardReplaceResponse.ErrorMessage => ErrorMessage;
        string ICardReplaceResponse.DeviceLogicalID => DeviceLogicalID;
        string ICardReplaceResponse.OperationID => OperationID;
        string ICardReplaceResponse.CashierMessage => CashierMessage;
        string ICardReplaceResponse.ChequeMessage => ChequeMessage;
        IResponseCard ICardReplaceResponse.Card => Card;

        /// <summary>
        /// Built on the first read that finds items, then cached. A missing or empty array yields
        /// null, which is not cached, so the check repeats on every read. Replacing IdentifierData
        /// after caching does not refresh the list.
        /// </summary>
        IItemDataList ICardReplaceResponse.IdentifierData =>
            identifierItemDataList ?? (identifierItemDataList = IdentifierData == null || IdentifierData.Length == 0 ? null : new ItemDataList(IdentifierData));

        private IItemDataList identifierItemDataList;
        /// <summary>
        /// Unlike IdentifierData, a new wrapper is created on every read, even when LoyaltyPrograms
        /// is null.
        /// </summary>
        ILoyaltyProgramList ICardReplaceResponse.LoyaltyPrograms => new LoyaltyProgramList(LoyaltyPrograms);

        #endregion
    }
}
