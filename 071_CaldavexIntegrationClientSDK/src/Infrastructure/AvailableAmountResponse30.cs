/*
 * Extends the shared AvailableAmountResponse with a bonus amount and loyalty programs, and exposes
 * the received values read-only through IAvailableAmountResponse30. The decimal BonusAmount is
 * hidden from the serializer and written as a string attribute through BonusAmountFormatted. Most
 * interface members pass fields straight through.
 */
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Response;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot(nameof(AvailableAmountResponse))]
    public class AvailableAmountResponse30 : AvailableAmountResponse, IAvailableAmountResponse30, IMessageWithLoyaltyPrograms
    {
        private IItemDataList identifierItemDataList;

        [XmlIgnore]
        public decimal BonusAmount { get; set; }


        /// <summary>
        /// Денежный эквивалент бонусной оплаты
        /// </summary>
        [XmlAttribute(AttributeName = nameof(BonusAmount))]
        public string BonusAmountFormatted
        {
            get { return DecimalConverter.ToFormattedAmount(BonusAmount); }
            // Parsed with the invariant culture, so a dot is the decimal separator on any machine;
            // null or non-numeric text throws.
            set { BonusAmount = decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Картсчета-платежные средства
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        /// <summary>
        /// A new IntRef is built on each access; its lambdas read and write ElementId on this
        /// response.
        /// </summary>
        IIntRef IAvailableAmountResponse30.ElementId => new IntRef(() => ElementId, val => ElementId = val);
        ClientSDK.ErrorCode IAvailableAmountResponse30.ErrorCode => ErrorCode;
        string IAvailableAmountResponse30.ErrorMessage => ErrorMessage;
        string IAvailableAmountResponse30.DeviceLogicalID => DeviceLogicalID;
        string IAvailableAmountResponse30.OperationID => OperationID;
        string IAvailableAmountResponse30.CashierMessage => CashierMessage;
        string IAvailableAmountResponse30.ChequeMessage => ChequeMessage;
        decimal IAvailableAmountResponse30.Amount => Amount;
        ClientSDK.Card.IResponseCard IAvailableAmountResponse30.Card => Card;
        /// <summary>
        /// Built once and then cached. A null or empty IdentifierData gives null, which is not
        /// cached, so the check repeats on each access.
        /// </summary>
        IItemDataList IAvailableAmountResponse30.IdentifierData => identifierItemDataList ?? (identifierItemDataList = (IdentifierData == null || IdentifierData.Length == 0) ? null : new ItemDataList(IdentifierData));
        decimal IAvailableAmountResponse30.BonusAmount => BonusAmount;
        /// <summary>
        /// Each access wraps the array in a new list positioned before the first item.
        /// </summary>
        ILoyaltyProgramList IAvailableAmountResponse30.LoyaltyPrograms => new Infrastructure.LoyaltyProgramList(LoyaltyPrograms);

    }
}
