/*
 * Defines the request objects that the SDK turns into XML with XmlSerializer: cheque headers and
 * lines, identifiers, and one MessageRequest subclass per operation. Numeric, date and optional
 * values sit in typed properties marked XmlIgnore. The serializer sees them through string twins
 * that format with the invariant culture and return null when the typed value is unset, so the
 * attribute is left out. Builders that fill a request through the SDK interfaces use write-only
 * explicit members that forward into the same public properties. Interface getters for child
 * objects such as Card or Identifier create and store the child on first access, so it ends up in
 * the serialized message.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Request;
using Caldavex.Integration.ClientSDK.Identifier;
using Caldavex.Integration.ClientSDK.Card;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Cheque header. ChequeNumber and ChequeDate are attributes, and each line is written as a
    /// repeated ChequeLine element directly under the cheque, with no wrapping list element.
    /// </summary>
    public class RequestChequeInfo : IRequestCheque
    {
        public RequestChequeInfo()
        {
            // Starts with an empty list so AddLine has a collection to append to before any line
            // exists.
            Lines = new List<RequestChequeLine>();
            // Goes through the ChequeDate setter, so ChequeDateValue holds the formatted default
            // DateTime (year 1, midnight) rather than null until a real date is set.
            ChequeDate = new DateTime();
        }

        [XmlAttribute]
        public string ChequeNumber { get; set; }

        [XmlElement("ChequeLine")]
        public List<RequestChequeLine> Lines { get; set; }


        [XmlIgnore]
        public DateTime ChequeDate
        {
            // Computed on every read from the stored string. Only ChequeDateValue is kept and
            // serialized.
            get { return LocalXsdDateTime.Parse(ChequeDateValue); }
            set { ChequeDateValue = LocalXsdDateTime.ToString(value); }
        }

        /// <summary>
        /// Raw attribute text. Assigning it directly bypasses LocalXsdDateTime.ToString, so
        /// whatever is written here goes into the XML as is and is what the ChequeDate getter must
        /// later parse.
        /// </summary>
        [XmlAttribute(AttributeName = "ChequeDate")]
        public string ChequeDateValue { get; set; }

        /// <summary>
        /// Write-only interface members route builder calls into the public properties, so both
        /// ways of filling the cheque end in the same serialized fields.
        /// </summary>
        string IRequestCheque.ChequeNumber
        {
            set { ChequeNumber = value; }
        }

        DateTime IRequestCheque.ChequeDate
        {
            set { ChequeDate = value; }
        }

        /// <summary>
        /// Recreates the list if it was set to null, appends a fresh line and returns it. The
        /// caller fills the returned line afterwards, which works because the list holds that same
        /// object.
        /// </summary>
        IRequestChequeLine IRequestCheque.AddLine()
        {
            if (Lines == null)
            {
                Lines = new List<RequestChequeLine>();
            }

            RequestChequeLine line = new RequestChequeLine();
            Lines.Add(line);
            return line;
        }        
    }

    /// <summary>
    /// Each numeric field is a pair: a nullable typed ...Val property that the serializer ignores,
    /// and a string attribute that formats it with the invariant culture. For example, AmountVal =
    /// 12.50m is written as Amount="12.50", and an unset AmountVal leaves the Amount attribute out
    /// entirely.
    /// </summary>
    public class RequestChequeLine : IRequestChequeLine
    {        
        [XmlAttribute]
        public string Discount
        {
            get
            {
                return DiscountVal == null ? null : DiscountVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // Parsing uses the invariant culture, so text that is not a valid decimal throws
                // FormatException. Null clears the typed value.
                if (value != null) DiscountVal = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else DiscountVal = null;
            }
        }

        [XmlAttribute]
        public string DiscountInfo { get; set; }

        [XmlIgnore]
        public decimal? CashbackVal { get; set; }
        [XmlAttribute]
        public string Cashback
        {
            get
            {
                return CashbackVal == null ? null : CashbackVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                if (value != null) CashbackVal = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else CashbackVal = null;
            }
        }

        [XmlIgnore]
        public decimal? DiscountVal { get; set; }
        

        [XmlAttribute]
        public string PosID
        {
            get
            {
                return PosIDVal == null ? null : PosIDVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // PosID is an integer, unlike the decimal fields around it, so text such as "1.5"
                // makes int.Parse throw.
                if (value != null) PosIDVal = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else PosIDVal = null;
            }
        }

        [XmlIgnore]
        public int? PosIDVal { get; set; }

        [XmlAttribute]
        public string Amount
        {
            get
            {
                return AmountVal == null ? null : AmountVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                if (value != null) AmountVal = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else AmountVal = null;
            }
        }

        [XmlIgnore]
        public decimal? AmountVal { get; set; }

        

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string GoodsId { get; set; }

        [XmlAttribute]
        public string Barcode { get; set; }
        
        [XmlAttribute]
        public string Price
        {
            get
            {
                return PriceVal == null ? null : PriceVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                if (value != null) PriceVal = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else PriceVal = null;
            }
        }

        [XmlIgnore]
        public decimal? PriceVal { get; set; }

        [XmlAttribute]
        public string Quantity
        {
            get
            {
                return QuantityVal == null ? null : QuantityVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                if (value != null) QuantityVal = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else QuantityVal = null;
            }
        }

        [XmlIgnore]
        public decimal? QuantityVal { get; set; }

        [XmlIgnore]
        public decimal? CorrectionVal { get; set; }

        [XmlAttribute]
        public string Correction
        {
            get
            {
                return CorrectionVal == null ? null : CorrectionVal.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                if (value != null) CorrectionVal = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else CorrectionVal = null;
            }
        }

        /// <summary>
        /// Written as a child element named Params. It stays null, and so absent from the XML,
        /// until AddParameter is first called.
        /// </summary>
        public RequestAdditionalParams Params { get; set; }

        string IRequestChequeLine.Name
        {
            set { Name = value; }
        }

        string IRequestChequeLine.GoodsId
        {
            set { GoodsId = value; }
        }

        string IRequestChequeLine.Barcode
        {
            set { Barcode = value; }
        }

        /// <summary>
        /// The interface setters take non-nullable values, so a field set through the interface is
        /// always present in the output. Only the public string or Val properties can clear it
        /// again.
        /// </summary>
        int IRequestChequeLine.PosId
        {
            set { PosIDVal = value; }
        }

        decimal IRequestChequeLine.Quantity
        {
            set { QuantityVal = value; }
        }

        decimal IRequestChequeLine.Price
        {
            set { PriceVal = value; }
        }

        decimal IRequestChequeLine.Amount
        {
            set { AmountVal = value; }
        }

        decimal IRequestChequeLine.Correction
        {
            set { CorrectionVal = value; }
        }

        decimal IRequestChequeLine.Discount
        {
            set { DiscountVal = value; }
        }

        decimal IRequestChequeLine.Cashback
        {
            set { CashbackVal = value; }
        }

        /// <summary>
        /// Creates the parameter container on first use, appends a new parameter to its ParamsList
        /// and returns it for the caller to fill.
        /// </summary>
        IRequestAdditionalParam IRequestChequeLine.AddParameter()
        {
            if (Params == null)
            {
                Params = new RequestAdditionalParams();
            }

            RequestAdditionalParam param = new RequestAdditionalParam();
            Params.ParamsList.Add(param);
            return param;
        }        
    }

    /// <summary>
    /// Type, Value and PIN are written as attributes, and LoyaltyProgram as an optional child
    /// element.
    /// </summary>
    public class RequestIdentifier : IRequestIdentifier
    {
        [XmlAttribute]
        public string Type { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        [XmlAttribute]
        public string PIN { get; set; }

        [XmlElement]
        public RequestLoyaltyProgram LoyaltyProgram { get; set; }

        string IRequestIdentifier.Type
        {
            set => Type = value;
        }

        string IRequestIdentifier.Value
        {
            set => Value = value;
        }

        string IRequestIdentifier.PIN
        {
            set => PIN = value;
        }
        
        /// <summary>
        /// The getter creates and stores the loyalty program the first time it is read. Even
        /// reading it without setting a name therefore adds an empty LoyaltyProgram element to the
        /// request.
        /// </summary>
        IRequestLoyaltyProgram IRequestIdentifier.LoyaltyProgram {
            get => LoyaltyProgram ?? (LoyaltyProgram = new RequestLoyaltyProgram());
        }
    }

    public class RequestLoyaltyProgram : IRequestLoyaltyProgram
    {
        [XmlAttribute]        
        public string Name { get; set; }
        string IRequestLoyaltyProgram.Name
        {
            set => Name = value;
        }
    }

    /// <summary>
    /// Base for every operation request. It carries the ElementID, OperationDate, OperationID and
    /// DeviceLogicalID attributes shared by all of them, while XmlText is a settable string the
    /// serializer skips.
    /// </summary>
    public abstract class MessageRequest : IMessageXmlText, ISecuredMessage
    {
        protected MessageRequest()
        {
            // Routes through the OperationDate setter, as the cheque date does, so
            // OperationDateValue starts as the formatted default date rather than null.
            OperationDate = new DateTime();
        }

        [XmlIgnore]
        public int? ElementId { get; set; }
        [XmlAttribute(AttributeName = "ElementID")]
        public string ElementIdValue
        {
            get
            {
                return ElementId == null ? null : ElementId.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // Uses int.Parse without a culture argument, so non-numeric text throws
                // FormatException. Null clears ElementId and the attribute is omitted.
                if (value != null) ElementId = int.Parse(value);
                else ElementId = null;
            }
        }

        [XmlIgnore]
        public string XmlText { get; set; }

        [XmlIgnore]
        public DateTime OperationDate
        {
            get { return LocalXsdDateTime.Parse(OperationDateValue); }
            set { OperationDateValue = LocalXsdDateTime.ToString(value); }
        }

        [XmlAttribute(AttributeName = "OperationDate")]
        public string OperationDateValue { get; set; }

        [XmlAttribute(AttributeName = "OperationID")]
        public string OperationId { get; set; }

        [XmlAttribute(AttributeName = "DeviceLogicalID")]
        public string DeviceLogicalId { get; set; }
    }

    /// <summary>
    /// Has no explicit interface members and no lazily created children. Cheque, Card and
    /// Identifier appear in the XML only if they are assigned directly.
    /// </summary>
    public class AvailableAmountRequest : MessageRequest, IMessageWithChequeInfo, IMessageWithCashier, IMessageWithPurchase, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier
    {
        public RequestChequeInfo Cheque { get; set; }
        [XmlAttribute]
        public string Cashier { get; set; }
        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }
    }

    /// <summary>
    /// Balance query that can be filled through IBalanceRequest. Its setters write into the
    /// inherited MessageRequest properties, and reading Card or Identifier through the interface
    /// creates the child, so it is serialized even if left empty.
    /// </summary>
    public class BalanceRequest : MessageRequest, IBalanceRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier, IMessageWithCashier
    {
        [XmlAttribute]
        public string Cashier { get; set; }
        [XmlElement(ElementName = "Card")]
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }

        int IBalanceRequest.ElementId
        {
            set { ElementId = value; }
        }

        System.DateTime IBalanceRequest.OperationDate
        {
            set { OperationDate = value; }
        }

        string IBalanceRequest.OperationId
        {
            set { OperationId = value; }
        }

        string IBalanceRequest.DeviceLogicalId
        {
            set { DeviceLogicalId = value; }
        }

        string IBalanceRequest.Cashier
        {
            set { Cashier = value; }
        }

        IRequestCard IBalanceRequest.Card =>  Card ?? (Card = new RequestCardInfo());

        IRequestIdentifier IBalanceRequest.Identifier {
            get => Identifier ?? (Identifier = new RequestIdentifier());
        }
    }

    /// <summary>
    /// Carries only the inherited MessageRequest attributes. ConfirmRequest below has the same
    /// shape.
    /// </summary>
    public class CancelRequest : MessageRequest
    {
    }

    /// <summary>
    /// Pairs the card or identifier being replaced (OldCard, OldIdentifier) with the new one (Card,
    /// Identifier). Each of the four is created on first interface access, so touching one through
    /// ICardReplaceRequest adds its element even if nothing is set on it.
    /// </summary>
    public class CardReplaceRequest : MessageRequest, ICardReplaceRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier, IMessageWithCashier, IMessageWithOldIdentifier
    {
        [XmlElement]
        public RequestCardInfo OldCard { get; set; }

        public RequestIdentifier OldIdentifier { get; set; }
        [XmlAttribute]
        public string Cashier { get; set; }
        [XmlElement(ElementName = "Card")]
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }

        int ICardReplaceRequest.ElementId
        {
            set { ElementId = value; }
        }

        System.DateTime ICardReplaceRequest.OperationDate
        {
            set { OperationDate = value; }
        }

        string ICardReplaceRequest.OperationId
        {
            set { OperationId = value; }
        }

        string ICardReplaceRequest.DeviceLogicalId
        {
            set { DeviceLogicalId = value; }
        }

        string ICardReplaceRequest.Cashier
        {
            set { Cashier = value; }
        }

        IRequestCard ICardReplaceRequest.OldCard => OldCard ?? (OldCard = new RequestCardInfo());

        IRequestCard ICardReplaceRequest.Card =>  Card ?? (Card = new RequestCardInfo());

        IRequestIdentifier ICardReplaceRequest.OldIdentifier => OldIdentifier ?? (OldIdentifier = new RequestIdentifier());

        IRequestIdentifier ICardReplaceRequest.Identifier =>  Identifier ?? (Identifier = new RequestIdentifier());
    }

    public class ConfirmRequest : MessageRequest
    {
    }

    /// <summary>
    /// Amount and IsRest are non-nullable, so they are always written, even when never set
    /// (Amount="0", IsRest="false"). Description is a child element rather than an attribute.
    /// </summary>
    public class DepositRequest : MessageRequest, IDepositRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier, IMessageWithCashier, IMessageWithPurchase
    {
        [XmlAttribute]
        public bool IsRest { get; set; }
        [XmlAttribute]
        public decimal Amount { get; set; }
        [XmlAttribute]
        public string Cashier { get; set; }
        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }
        [XmlElement(ElementName = "Card")]
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }
        [XmlElement(ElementName = "Description")]
        public string Description { get; set; }

        int IDepositRequest.ElementId
        {
            set { ElementId = value; }
        }

        System.DateTime IDepositRequest.OperationDate
        {
            set { OperationDate = value; }
        }

        string IDepositRequest.OperationId
        {
            set { OperationId = value; }
        }

        string IDepositRequest.DeviceLogicalId
        {
            set { DeviceLogicalId = value; }
        }

        bool IDepositRequest.IsRest
        {
            set { IsRest = value; }
        }

        decimal IDepositRequest.Amount
        {
            set { Amount = value; }
        }

        string IDepositRequest.Cashier
        {
            set { Cashier = value; }
        }

        string IDepositRequest.PurchaseId
        {
            set { PurchaseId = value; }
        }

        IRequestCard IDepositRequest.Card =>  Card ?? (Card = new RequestCardInfo());

        IRequestIdentifier IDepositRequest.Identifier =>  Identifier ?? (Identifier = new RequestIdentifier());

        string IDepositRequest.Description
        {
            set { Description = value; }
        }                
    }

    public class DirectDiscountRequest : MessageRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier,
        IMessageWithChequeInfo, IMessageWithCashier, IMessageWithPurchase
    {        
        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }
        [XmlAttribute]
        public string Cashier { get; set; }
        public RequestChequeInfo Cheque { get; set; }
        [XmlElement(ElementName = "Card")]
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }
    }

    /// <summary>
    /// Unlike the other cheque-carrying requests, it has no Cashier or PurchaseID. It adds a
    /// TotalAmount attribute that is omitted while TotalAmount is null.
    /// </summary>
    public class DiscountCalculateRequest : MessageRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier, IMessageWithChequeInfo
    {
        [XmlIgnore]
        public decimal? TotalAmount { get; set; }

        public RequestChequeInfo Cheque { get; set; }
        [XmlElement(ElementName = "Card")]
        public RequestCardInfo Card { get; set; }        
        public RequestIdentifier Identifier { get; set; }
        
        #region calculated fields

        [XmlAttribute(AttributeName = "TotalAmount")]
        public string TotalAmountValue
        {
            get
            {
                return TotalAmount == null ? null : TotalAmount.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                if (value != null) TotalAmount = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                else TotalAmount = null;
            }
        }
        #endregion
    }

    public class DiscountRequest : MessageRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier,
        IMessageWithChequeInfo, IMessageWithCashier, IMessageWithPurchase
    {

        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }
        [XmlAttribute]
        public string Cashier { get; set; }
        public RequestChequeInfo Cheque { get; set; }
        [XmlElement(ElementName = "Card")]        
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }
        /// <summary>
        /// Excluded from serialization, so anything stored here never reaches the XML message.
        /// </summary>
        [XmlIgnore]
        public List<RequestPay22> Pays { get; set; }        
    }

    [Serializable]
    public class PaymentRequest : MessageRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier,
        IMessageWithChequeInfo, IMessageWithCashier, IMessageWithPurchase
    {
        /// <summary>
        /// Plain string attribute, omitted when null and written next to the inherited OperationID.
        /// </summary>
        [XmlAttribute]
        public string OverrideOperationID { get; set; }        
        public RequestChequeInfo Cheque { get; set; }
        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }
        [XmlAttribute]
        public string Cashier { get; set; }
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }
    }

    [Serializable]
    public class RefundRequest : MessageRequest, IMessageWithAdditionalInfo, IMessageWithCardInfo, IMessageWithIdentifier,
        IMessageWithChequeInfo, IMessageWithCashier, IMessageWithPurchase
    {
        /// <summary>
        /// Optional 64-bit transaction id. The string twin below is what gets written as the
        /// RefundTransactionID attribute.
        /// </summary>
        [XmlIgnore]
        public long? RefundTransactionID { get; set; }
        [XmlAttribute(AttributeName = "RefundTransactionID")]
        public string RefundTransactionIDValue
        {
            // The pattern match unwraps the nullable: a value of 123 gives "123", while null gives
            // null and omits the attribute. The setter parses without a culture argument and
            // throws on non-numeric text.
            get => RefundTransactionID is long rt ? rt.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;
            set
            {
                if (value != null) RefundTransactionID = long.Parse(value);
                else RefundTransactionID = null;
            }
        }

        [XmlAttribute(AttributeName = "PurchaseID")]
        public string PurchaseId { get; set; }
        [XmlAttribute]
        public string Cashier { get; set; }
        public RequestCardInfo Card { get; set; }
        public RequestIdentifier Identifier { get; set; }
        public RequestChequeInfo Cheque { get; set; }
    }

    /// <summary>
    /// Only passes the protocol version string on to XmlProtocolMessage.
    /// </summary>
    public abstract class XMLRequest : XmlProtocolMessage
    {
        protected XMLRequest(string version) : base(version)
        {
        }
    }

    public abstract class XmlRequestSecured : XMLRequest, IXmlSecured
    {
        protected XmlRequestSecured(string version) : base(version)
        {
        }

        /// <summary>
        /// Serialized as a Signatures wrapper element holding one Signature element per entry. It
        /// stays null, and is omitted, until AddSignature is first called.
        /// </summary>
        [XmlArray("Signatures"), XmlArrayItem("Signature")]
        public List<OperationSignature> Signatures { get; set; }

        /// <summary>
        /// Exposes the same list, so it returns null when no signature has been added.
        /// </summary>
        IEnumerable<OperationSignature> IXmlSecured.Signatures => Signatures;

        /// <summary>
        /// Creates the list on first use and appends entries in call order. Duplicates are not
        /// checked.
        /// </summary>
        public void AddSignature(OperationSignature signature)
        {
            if (Signatures == null)
            {
                Signatures = new List<OperationSignature>();
            }
            Signatures.Add(signature);
        }        
    }    
}
