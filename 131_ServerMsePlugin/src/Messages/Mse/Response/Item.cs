using System.Collections.Generic;
using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// Item details returned to the device. Unset numbers and flags are still written as 0 or
    /// false, while string members left null are omitted.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Item"/>.
        /// </summary>
        public Item()
        {
            // The list starts empty, so lines can be added without a null check. Each entry is
            // written as its own DisplayLine element directly under Item, and an empty list writes
            // none.
            DisplayLines = new List<DisplayLine>();
        }

        /// <summary>
        /// Reference number assigned to the item in the database. Unique for each item.
        /// </summary>
        [XmlElement("ItemReference")]
        public int ItemReference { get; set; }

        /// <summary>
        /// Необработанный штрих-код.
        /// </summary>
        [XmlElement("RawBarcode")]
        public string RawBarcode { get; set; }

        /// <summary>
        /// Barcode of the article item. The barcode can contain identifiers (Data application identifiers).
        /// </summary>
        [XmlElement("Barcode")]
        public string Barcode { get; set; }

        /// <summary>
        /// Barcode type.
        /// </summary>
        [XmlElement("BarcodeType")]
        public BarcodeType BarcodeType { get; set; }

        /// <summary>
        /// An integer defining the ordinal number of the item among all the barcodes in the request
        /// </summary>
        [XmlElement("Count")]
        public int Count { get; set; }

        /// <summary>
        /// Quantity of the item.
        /// </summary>
        [XmlElement("Quantity")]
        public decimal Quantity { get; set; }

        /// <summary>
        /// Тип количества
        /// </summary>
        [XmlElement("QuantityType")]
        public QuantityType QuantityType { get; set; }
        
        /// <summary>
        /// Normal item description dependent on localization.
        /// </summary>
        [XmlElement("Description")]
        public string Description { get; set; }

        /// <summary>
        /// This field indicates the summarised unit price of the item, which means the unit price combined with
        /// a possible addition on a department. The amount will be calculated for multiple selling units.
        /// </summary>
        [XmlElement("UnitAmount")]
        public decimal UnitAmount { get; set; }

        /// <summary>
        /// This field indicates the price including all regular discounts and additions,
        /// excluding the (cancellable) promotion.
        /// The value is a result of item unit price * count added withPromotionAmount.
        /// The amount does not include promotion discount.
        /// The amount does include price addition or discount.
        /// This amount should ignore serving size.
        /// </summary>
        [XmlElement("NormalUnitAmount")]
        public decimal NormalUnitAmount { get; set; }

        /// <summary>
        /// This field indicates the price for selected count of the item, includes all regular discounts (and additions).
        /// Updated and added separately for each sale line that has been scanned.
        /// </summary>
        [XmlElement("ItemAmount")]
        public decimal ItemAmount { get; set; }

        /// <summary>
        /// This field indicates the price for selected count of the item, includes all regular discounts (and additions).
        /// This field is added withItemAmount.
        /// </summary>
        [XmlElement("LinkAmount")]
        public decimal LinkAmount { get; set; }
        
        /// <summary>
        /// This field is a boolean value indicating whether the item is allowed to have a promotion associated withit.
        /// </summary>
        [XmlElement("PromotionAllowed")]
        public bool PromotionAllowed { get; set; }

        /// <summary>
        /// This field indicates the current discount/surcharge amount for the current transaction.
        /// The value includes also other additions than item's own addition.
        /// This amount may be difference when the system calculates the amount for all sales lines.
        /// </summary>
        [XmlElement("DiscountAmount")]
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// This field indicates whether the item requires an approval for selling.
        /// </summary>
        [XmlElement("AgeRestriction")]
        public int AgeRestriction { get; set; }

        /// <summary>
        /// This field indicates the description on the size of the selling unit.
        /// </summary>
        [XmlElement("ConsumerContent")]
        public int ConsumerContent { get; set; }

        /// <summary>
        /// The name of the selling unit.
        /// </summary>
        [XmlElement("ConsumerunitName")]
        public string ConsumerunitName { get; set; }

        /// <summary>
        /// Identifier of the unit of measure as used in Global Commerce Initiative messages.
        /// </summary>
        [XmlElement("ConsumerunitOfMeasureId")]
        public string ConsumerunitOfMeasureId { get; set; }

        /// <summary>
        /// Unit of measurement in a human recognisable form.
        /// </summary>
        [XmlElement("ConsumerunitOfMeasureName")]
        public string ConsumerunitOfMeasureName { get; set; }

        /// <summary>
        /// Product group of the item.
        /// </summary>
        [XmlElement("CategoryReference")]
        public string CategoryReference { get; set; }

        /// <summary>
        /// Brand name of the item.
        /// </summary>
        [XmlElement("BrandName")]
        public string BrandName { get; set; }

        /// <summary>
        /// Brand description of the item.
        /// </summary>
        [XmlElement("BrandDescription")]
        public string BrandDescription { get; set; }

        /// <summary>
        /// This field indicates whether this items can be repeated in the whole transanction.
        /// </summary>
        [XmlElement("IsRepeatAllowed")]
        public bool IsRepeatAllowed { get; set; }

        /// <summary>
        /// This field indicates whether this items can be repeated one after another starting from
        /// the previous added item.
        /// </summary>
        [XmlElement("IsReceiptCombiningAllowed")]
        public bool IsReceiptCombiningAllowed { get; set; }

        /// <summary>
        /// This field indicates the type of the article item.
        /// </summary>
        [XmlElement("ItemType")]
        public ItemType ItemType { get; set; }

        /// <summary>
        /// Details about each display line for the item in this sale
        /// </summary>
        [XmlElement("DisplayLine")]
        public List<DisplayLine> DisplayLines { get; set; }

        /// <summary>
        /// This field indicates the whether the item is likely aimed for promotion.
        /// </summary>
        [XmlElement("IsPromotionItem")]
        public bool IsPromotionItem { get; set; }
    }
}
