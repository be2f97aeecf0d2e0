/*
 * Represents one cheque line returned by the server. Amount, Cashback, Discount and PayAmount are
 * nullable decimals kept out of XML and mirrored by string attribute facades that leave the
 * attribute out when the value is null. Quantity is required and always written. The explicit
 * IResponseChequeLine members expose the identity values read-only and wrap each money value in a
 * DecimalRef whose getter and setter reach back into this line, so interface callers can change
 * values that later totals and serialization see.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Cheque;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Позиция чека, возвращаемая сервером в ответ
    /// </summary>
    [Serializable]
    public class ResponseChequeLine : IResponseChequeLine
    {
        /// <summary>
        /// Порядковый номер позиции в чеке
        /// </summary>
        [XmlAttribute]
        public int PosID { get; set; }

        /// <summary>
        /// Сумма по позиции с учетом скидок
        /// </summary>
        [XmlIgnore]
        public decimal? Amount { get; set; }

        [XmlAttribute(AttributeName = "Amount")]
        public string AmountFormatted
        {
            // A null Amount leaves the attribute out; 7.5 is written as "7.50".
            get { return Amount == null ? null : DecimalConverter.ToFormattedAmount(Amount.Value); }
            // The invariant culture treats a comma as a group separator, so "7.50" reads as 7.5
            // but "7,50" reads as 750.
            set { Amount = value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Размер кэшбэка по позиции
        /// </summary>
        [XmlIgnore]
        public decimal? Cashback { get; set; }

        [XmlAttribute(AttributeName = "Cashback")]
        public string CashbackFormatted
        {
            // Same rule as Amount: a null value is left out, and otherwise two decimals with a dot
            // are written.
            get { return Cashback == null ? null : DecimalConverter.ToFormattedAmount(Cashback.Value); }
            set { Cashback = value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Размер скидки по данной позиции, рассчитанный с учетом указанного количества
        /// </summary>
        [XmlIgnore]
        public decimal? Discount { get; set; }

        [XmlAttribute(AttributeName = "Discount")]
        public string DiscountFormatted
        {
            // A discount of 3 is written as "3.00".
            get { return Discount == null ? null : DecimalConverter.ToFormattedAmount(Discount.Value); }
            set { Discount = value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Количество товаров по позиции (в штуках)
        /// </summary>
        [XmlIgnore]
        public decimal Quantity { get; set; }

        [XmlAttribute(AttributeName = "Quantity")]
        public string QuantityFormatted
        {
            // Quantity is not nullable, so the attribute is always written, and 2 becomes "2.000".
            get { return DecimalConverter.ToFormattedQuantity(Quantity); }
            // If the attribute is missing, Quantity stays 0, but an empty string throws instead of
            // reading as zero.
            set { Quantity = decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Сумма оплаты по позиции
        /// </summary>
        [XmlIgnore]
        public decimal? PayAmount { get; set; }

        [XmlAttribute(AttributeName = "PayAmount")]
        public string PayAmountFormatted
        {
            // PayAmount follows the same null and two-decimal rules as the other money values.
            get { return PayAmount == null ? null : DecimalConverter.ToFormattedAmount(PayAmount.Value); }
            set { PayAmount = value == null ? (decimal?)null : decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Идентификатор товара из MMG
        /// </summary>
        [XmlAttribute]
        public string GoodsId { get; set; }

        /// <summary>
        /// Штрихкод товара
        /// </summary>
        [XmlAttribute]
        public string Barcode { get; set; }

        /// <summary>
        /// Сообщение для кассира / чека
        /// </summary>
        [XmlAttribute]
        public string Message { get; set; }

        #region IResponseChequeLine Members

        int IResponseChequeLine.PosID => PosID;
        decimal IResponseChequeLine.Quantity => Quantity;
        string IResponseChequeLine.GoodsId => GoodsId;
        string IResponseChequeLine.Barcode => Barcode;

        /// <summary>
        /// Message is the only value that interface callers can write directly as text; the other
        /// plain values are read-only.
        /// </summary>
        string IResponseChequeLine.Message
        {
            get { return Message; }
            set { Message = value; }
        }

        /// <summary>
        /// A new DecimalRef on every read. Setting it assigns Amount, so
        /// ResponseChequeInfo.TotalAmount computed afterwards includes the change.
        /// </summary>
        IDecimalRef IResponseChequeLine.Amount => new DecimalRef(() => Amount, val => Amount = val);
        IDecimalRef IResponseChequeLine.Cashback => new DecimalRef(() => Cashback, val => Cashback = val);
        IDecimalRef IResponseChequeLine.Discount => new DecimalRef(() => Discount, val => Discount = val);
        /// <summary>
        /// Writing null through this reference removes the PayAmount attribute from later
        /// serialization.
        /// </summary>
        IDecimalRef IResponseChequeLine.PayAmount => new DecimalRef(() => PayAmount, val => PayAmount = val);

        #endregion
    }
}
