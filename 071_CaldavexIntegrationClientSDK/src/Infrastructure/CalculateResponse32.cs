/*
 * Deserializes one CalculateResponse element of protocol 3.2 and exposes it through
 * ICalculateResponse32. Two amounts are kept as nullable decimals and mirrored by string XML
 * attributes. Interface members either forward base-class values or wrap scalar fields in small
 * reference objects built from getter and setter lambdas. They also wrap collections, and only the
 * identifier data wrapper is cached.
 */
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Response;
using Caldavex.Integration.ClientSDK.Card;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("CalculateResponse")]
    public class CalculateResponse32 : CalculateResponse30, ICalculateResponse32
    {
        /// <summary>
        /// Cache for the IdentifierData wrapper; it stays null while the array is null or empty.
        /// </summary>
        private IItemDataList identifierItemDataList;

        [XmlIgnore]
        public decimal? AvailableBonusAmount { get; set; }

        /// <summary>
        /// XmlSerializer reads and writes this string rather than the decimal, and a null getter
        /// result leaves the attribute out. Parsing uses the invariant culture, so "12.50" reads as
        /// 12.50 whatever the machine locale.
        /// </summary>
        [XmlAttribute(AttributeName = "AvailableBonusAmount")]
        public string AvailableBonusAmountFormatted
        {
            get => AvailableBonusAmount != null ? DecimalConverter.ToFormattedAmount(AvailableBonusAmount.Value) : null;
            set => AvailableBonusAmount = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        [XmlIgnore]
        public decimal? AvailableAmount { get; set; }

        [XmlAttribute(AttributeName = "AvailableAmount")]
        public string AvailableAmountFormatted
        {
            get => AvailableAmount != null ? DecimalConverter.ToFormattedAmount(AvailableAmount.Value) : null;
            set => AvailableAmount = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        ErrorCode ICalculateResponse32.ErrorCode => ErrorCode;

        string ICalculateResponse32.ErrorMessage => ErrorMessage;

        string ICalculateResponse32.DeviceLogicalID => DeviceLogicalID;

        string ICalculateResponse32.OperationID => OperationID;

        string ICalculateResponse32.CashierMessage => CashierMessage;
        string ICalculateResponse32.ChequeMessage => ChequeMessage;

        /// <summary>
        /// A new wrapper is made on each access, and its lambdas read and assign the
        /// AvailableBonusAmount property itself.
        /// </summary>
        IDecimalRef ICalculateResponse32.AvailableBonusAmount
            => new DecimalRef(() => AvailableBonusAmount, val => AvailableBonusAmount = val);

        IDecimalRef ICalculateResponse32.AvailableAmount
            => new DecimalRef(() => AvailableAmount, val => AvailableAmount = val);
        IDecimalRef ICalculateResponse32.Balance
            => new DecimalRef(() => Balance, val => Balance = val);

        IResponseCard ICalculateResponse32.Card => Card;

        /// <summary>
        /// Built on the first access that finds a non-empty array and reused after that; a null or
        /// empty array yields null and is checked again next time. Reassigning IdentifierData later
        /// leaves the list built from the earlier array.
        /// </summary>
        IItemDataList ICalculateResponse32.IdentifierData
            => identifierItemDataList
               ?? (identifierItemDataList = IdentifierData == null || IdentifierData.Length == 0
                   ? null
                   : new ItemDataList(IdentifierData))
            ;

        IResponseCheque ICalculateResponse32.Cheque => Cheque;

        ILongRef ICalculateResponse32.TransactionID => new LongRef(() => TransactionID, val => TransactionID = val);

        IIntRef ICalculateResponse32.AuthCode => new IntRef(() => AuthCode, val => AuthCode = val);

        IIntRef ICalculateResponse32.ElementId => new IntRef(() => ElementId, val => ElementId = val);

        /// <summary>
        /// Unlike IdentifierData, a fresh list wrapper is built on every access.
        /// </summary>
        ILoyaltyProgramList ICalculateResponse32.LoyaltyPrograms => new LoyaltyProgramList(LoyaltyPrograms);
    }
}
