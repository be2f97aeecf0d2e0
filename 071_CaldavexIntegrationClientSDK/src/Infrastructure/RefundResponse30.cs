/*
 * Refund response deserialized from XML and used through IRefundResponse30. Only BonusAmount gets
 * its own formatted string attribute here; the other fields come from the inherited
 * RefundResponse. Numeric values are exposed as wrappers over getter and setter lambdas.
 * Identifier data and gift certificates are wrapped once and cached, loyalty programs are wrapped
 * again on each read, and the refund type string is parsed into an enum on each access.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.GiftCertificate;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable()]
    [XmlRoot("RefundResponse")]
    public class RefundResponse30 : RefundResponse, IRefundResponse30, IMessageWithLoyaltyPrograms
    {
        /// <summary>
        /// Caches in which null means absent. They stay null, and are checked again, while the
        /// underlying arrays are null or empty.
        /// </summary>
        private IItemDataList identifierItemDataList = null;
        private IGiftCertificateList giftCertificateList = null;

        [XmlIgnore]
        public decimal? BonusAmount { get; set; }

        [XmlAttribute(AttributeName = "BonusAmount")]
        public string BonusAmountFormatted
        {
            get
            {
                return BonusAmount == null ? null : DecimalConverter.ToFormattedAmount(BonusAmount.Value);
            }
            set
            {
                // Invariant-culture parse, so "3.5" reads as 3.5m on any locale. A missing
                // attribute leaves the value null, and non-numeric text throws FormatException.
                BonusAmount = (value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Информация о заданиях лояльности
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        ILongRef IRefundResponse30.TransactionID
        {
            get
            {
                return new LongRef(() => TransactionID, (val) => TransactionID = val);
            }
        }

        IIntRef IRefundResponse30.AuthCode
        {
            get
            {
                return new IntRef(() => AuthCode, (val) => AuthCode = val);
            }
        }

        IIntRef IRefundResponse30.ElementId
        {
            get
            {
                return new IntRef(() => ElementId, (val) => ElementId = val);
            }
        }

        ErrorCode IRefundResponse30.ErrorCode
        {
            get { return ErrorCode; }
        }

        string IRefundResponse30.ErrorMessage
        {
            get
            {
                return ErrorMessage;
            }
        }

        string IRefundResponse30.DeviceLogicalID
        {
            get
            {
                return DeviceLogicalID;
            }
        }

        string IRefundResponse30.OperationID
        {
            get
            {
                return OperationID;
            }
        }

        string IRefundResponse30.CashierMessage
        {
            get
            {
                return CashierMessage;
            }
        }

        string IRefundResponse30.ChequeMessage
        {
            get
            {
                return ChequeMessage;
            }
        }

        IResponseCard IRefundResponse30.Card
        {
            get
            {
                return Card;
            }
        }

        IItemDataList IRefundResponse30.IdentifierData
        {
            get
            {
                // Null or zero-length identifier data returns null instead of an empty list, and
                // the first wrapper built is reused afterwards.
                if (identifierItemDataList == null)
                    identifierItemDataList = (IdentifierData == null || IdentifierData.Length == 0) ? null : new ItemDataList(IdentifierData);
                return identifierItemDataList;
            }
        }

        IResponseCheque IRefundResponse30.Cheque
        {
            get
            {
                return Cheque;
            }
        }

        IDecimalRef IRefundResponse30.Amount
        {
            get
            {
                // Amount is an inherited property, and the wrapper reads and writes it on this
                // object each time it is used.
                return new DecimalRef(() => Amount, (val) => Amount = val);
            }
        }

        RefundOperationType IRefundResponse30.RefundOperationType
        {
            get
            {
                // Enum.Parse is case-sensitive here, so text that differs from a member name only
                // in case throws ArgumentException, and a null string throws
                // ArgumentNullException. The parse runs on every read and nothing is cached.
                return (RefundOperationType)Enum.Parse(typeof(RefundOperationType), RefundOperationType);
            }
        }

        IDecimalRef IRefundResponse30.BonusAmount
        {
            get
            {
                return new DecimalRef(() => BonusAmount, (val) => BonusAmount = val);
            }
        }

        bool IRefundResponse30.IsGiftCardRefund
        {
            get
            {
                // A missing flag, which is null, is reported as false.
                return (IsGiftCardRefund ?? false);
            }
        }

        ILoyaltyProgramList IRefundResponse30.LoyaltyPrograms
        {
            get
            {
                // Built again on each read, so it reflects the array assigned at that moment.
                return new LoyaltyProgramList(LoyaltyPrograms);
            }
        }
        IGiftCertificateList IRefundResponse30.GiftCertificates
        {
            // Gift certificates follow the same rule: null or empty gives null, and the first
            // wrapper built over a non-empty array is cached.
            get { return giftCertificateList ?? (giftCertificateList = (GiftCertificates == null || GiftCertificates.Length == 0) ? null : new GiftCertificateList(GiftCertificates)); }
        }
    }
}
