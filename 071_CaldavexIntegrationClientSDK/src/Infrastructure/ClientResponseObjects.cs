/*
 * Defines the XML shapes of response data read back from the service: balances, gift certificates,
 * loyalty programs, card details and per-line discount results. Each type exposes its values to
 * the rest of the SDK through read-only explicit interface members. Decimal attributes are stored
 * as typed XmlIgnore properties whose string twins format through DecimalConverter and parse with
 * the invariant culture.
 */
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.GiftCertificate;
using Caldavex.Integration.ClientSDK.Response;
using System;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    public class CurBalance
    {
        [XmlAttribute]
        public string Currency { get; set; }

        [XmlIgnore]
        public decimal Amount { get; set; }

        /// <summary>
        /// The serializer calls this setter only when the attribute is present. A missing Amount
        /// leaves 0, while non-numeric text throws FormatException during deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "Amount")]
        public string AmountFormatted
        {
            get { return DecimalConverter.ToFormattedAmount(Amount); }
            set { Amount = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }

        [XmlAttribute]
        public string Description { get; set; }
    }

    public class GiftCertificate : IGiftCertificate
    {
        [XmlAttribute]
        public string ChequeLinePosId { get; set; }
                
        [XmlElement("Data")]
        public ItemData[] Data { get; set; }

        private IItemDataList itemDataList;
        string IGiftCertificate.ChequeLinePosId => ChequeLinePosId;
        /// <summary>
        /// The list is built on first read and cached. A null or empty Data array yields null,
        /// which is not cached, so the check runs again on every read. Replacing Data after a list
        /// has been built does not refresh it.
        /// </summary>
        IItemDataList IGiftCertificate.Data => itemDataList ?? (itemDataList = Data == null || Data.Length == 0 ? null : new ItemDataList(Data));
    }

    public class ItemData : IItemData
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlText]
        public string Text { get; set; }

        string IItemData.Name => Name;
        string IItemData.Text => Text;
    }

    [XmlRoot("LoyaltyProgram")]
    public class LoyaltyProgramInfo : ILoyaltyProgram
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Description { get; set; }
        string ILoyaltyProgram.Name => Name;
        string ILoyaltyProgram.Description => Description;
    }

    public class ResponseCardInfo : IResponseCard
    {
        /// <summary>
        /// Ignored by the serializer, so it is never read from the response XML and holds a value
        /// only if code sets it. MaskedNumber is what comes from the message.
        /// </summary>
        [XmlIgnore]        
        public string CardNumber { get; set; }
        [XmlAttribute]        
        public string MaskedNumber { get; set; }
        [XmlAttribute]        
        public string Holder { get; set; }        
        [XmlAttribute]        
        public string CardType { get; set; }

        string IResponseCard.CardNumber => CardNumber;

        string IResponseCard.MaskedNumber => MaskedNumber;

        string IResponseCard.Holder => Holder;

        string IResponseCard.CardType => CardType;
    }

    [Serializable]
    public class ResponseChequeCalculateInfo
    {
        public readonly System.Collections.Generic.List<ResponseChequeCalculateLine> Lines;

        /// <summary>
        /// Lines is a readonly field created here, so it is never null and cannot be replaced by
        /// another list.
        /// </summary>
        public ResponseChequeCalculateInfo()
        {
            Lines = new System.Collections.Generic.List<ResponseChequeCalculateLine>();
        }
    }

    public class ResponseChequeCalculateLine
    {        
        [XmlAttribute]
        public int PosID { get; set; }

        [XmlIgnore]
        public decimal ItemDiscountAmount { get; set; }

        [XmlAttribute(AttributeName = "ItemDiscountAmount")]
        public string ItemDiscountAmountFormatted
        {
            get { return DecimalConverter.ToFormattedAmount(ItemDiscountAmount); }
            set { ItemDiscountAmount = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }

        [XmlIgnore]
        public decimal ItemDiscountPercent { get; set; }

        /// <summary>
        /// The percent goes through the same amount formatter as ItemDiscountAmount.
        /// </summary>
        [XmlAttribute(AttributeName = "ItemDiscountPercent")]
        public string ItemDiscountPercentFormatted
        {
            get { return DecimalConverter.ToFormattedAmount(ItemDiscountPercent); }
            set { ItemDiscountPercent = decimal.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }
        }

        [XmlAttribute]
        public string CalculateInfo { get; set; }
    }
}
