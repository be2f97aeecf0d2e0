using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// One sale line of a transaction. A null PromotionReference leaves its element out, while
    /// unset amounts are still written as 0.
    /// </summary>
    public class SaleLine
    {
        /// <summary>
        /// Item sequence number to be added.
        /// If the AddSaleItem is a speculatable approved repeat,
        /// an incremented counter in respect to previous sale line should be used.
        /// </summary>
        [XmlElement("SequenceNumber")]
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Raw barcode. Separates application data from raw barcode data.
        /// </summary>
        [XmlElement("RawBarcode")]
        public string RawBarcode { get; set; }

        /// <summary>
        /// an integer defining the ordinal number of the item among all the barcodes in the request
        /// </summary>
        [XmlElement("Count")]
        public int Count { get; set; }

        /// <summary>
        /// unique identifier for each promotion
        /// </summary>
        [XmlElement("PromotionReference")]
        public int? PromotionReference { get; set; }

        /// <summary>
        /// the total sales amount for the line
        /// </summary>
        [XmlElement("ExtendedSalesAmount")]
        public decimal ExtendedSalesAmount { get; set; }

        /// <summary>
        /// these values are the total sale line discounts for the line
        /// </summary>
        [XmlElement("ExtendedDiscountAmount")]
        public decimal ExtendedDiscountAmount { get; set; }
    }
}
