/*
 * Payment response deserialized from XML and read through IPaymentResponse30 and
 * IMessageResponseWithCheque. Amounts travel as formatted string attributes and are held as
 * nullable decimals, so a missing attribute means null rather than zero. Numeric fields are
 * exposed as wrappers whose lambdas read and write this object. Identifier data and gift
 * certificates are wrapped once and cached, while loyalty programs are wrapped again on each read.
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
    [XmlRoot("PaymentResponse")]
    public class PaymentResponse30 : PaymentResponse, IMessageResponseWithCheque, IPaymentResponse30, IMessageWithLoyaltyPrograms
    {
        /// <summary>
        /// Caches for the wrapped collections. Null means either not built yet or no data, so the
        /// emptiness check repeats until data exists.
        /// </summary>
        private IItemDataList identifierItemDataList = null;
        private IGiftCertificateList giftCertificateList = null;

        /// <summary>
        /// информация о чеке
        /// </summary>
        public ResponseChequeInfo Cheque { get; set; }

        /// <summary>
        /// Kept out of the XML directly; AmountFormatted carries it as the Amount attribute.
        /// </summary>
        [XmlIgnore]
        public decimal? Amount { get; set; }

        [XmlAttribute(AttributeName = "Amount")]
        public string AmountFormatted
        {
            get
            {
                // When the value is null no attribute is written, because XmlSerializer omits
                // attributes whose string is null. Otherwise DecimalConverter produces the text.
                return Amount == null ? null : DecimalConverter.ToFormattedAmount(Amount.Value);
            }
            set
            {
                // Parsing uses the invariant culture, so "12.50" becomes 12.50m whatever the
                // machine locale. Text that is not a number throws FormatException during
                // deserialization.
                Amount = (value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture));
            }
        }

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
                BonusAmount = (value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Both interfaces' Cheque members return this same public Cheque object.
        /// </summary>
        IResponseCheque IMessageResponseWithCheque.Cheque
        {
            get
            {
                return Cheque;
            }
        }

        /// <summary>
        /// Информация о заданиях лояльности
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        ILongRef IPaymentResponse30.TransactionID
        {
            get
            {
                // The wrapper gets delegates that read and write TransactionID on this response,
                // and a new one is made on each access.
                return new LongRef(() => TransactionID, (val) => TransactionID = val);
            }
        }

        IIntRef IPaymentResponse30.AuthCode
        {
            get
            {
                return new IntRef(() => AuthCode, (val) => AuthCode = val);
            }
        }

        IIntRef IPaymentResponse30.ElementId
        {
            get
            {
                return new IntRef(() => ElementId, (val) => ElementId = val);
            }
        }

        IResponseCard IPaymentResponse30.Card
        {
            get
            {
                return Card;
            }
        }

        IItemDataList IPaymentResponse30.IdentifierData
        {
            get
            {
                if (identifierItemDataList == null)
                    identifierItemDataList = (IdentifierData == null || IdentifierData.Length == 0) ? null : new ItemDataList(IdentifierData);
                return identifierItemDataList;
            }
        }

        IResponseCheque IPaymentResponse30.Cheque
        {
            get
            {
                return Cheque;
            }
        }

        ErrorCode IPaymentResponse30.ErrorCode
        {
            get { return ErrorCode; }
        }

        string IPaymentResponse30.ErrorMessage
        {
            get
            {
                return ErrorMessage;
            }
        }

        string IPaymentResponse30.DeviceLogicalID
        {
            get
            {
                return DeviceLogicalID;
            }
        }

        string IPaymentResponse30.OperationID
        {
            get
            {
                return OperationID;
            }
        }

        string IPaymentResponse30.CashierMessage
        {
            get
            {
                return CashierMessage;
            }
        }

        string IPaymentResponse30.ChequeMessage
        {
            get
            {
                return ChequeMessage;
            }
        }

        IDecimalRef IPaymentResponse30.Amount
        {
            get
            {
                // Each read builds a new wrapper. A write through it sets Amount, and so also the
                // attribute that AmountFormatted produces.
                return new DecimalRef(() => Amount, (val) => Amount = val);
            }
        }

        IDecimalRef IPaymentResponse30.BonusAmount
        {
            get
            {
                return new DecimalRef(() => BonusAmount, (val) => BonusAmount = val);
            }
        }

        ILoyaltyProgramList IPaymentResponse30.LoyaltyPrograms
        {
            get
            {
                return new LoyaltyProgramList(LoyaltyPrograms);
            }
        }

        IGiftCertificateList IPaymentResponse30.GiftCertificates
        {
            // Same caching as identifier data: a null or empty array gives null, and the first
            // wrapper built over a non-empty array is kept for later reads.
            get { return giftCertificateList ?? (giftCertificateList = (GiftCertificates == null || GiftCertificates.Length == 0) ? null : new GiftCertificateList(GiftCertificates)); }
        }
    }
}
