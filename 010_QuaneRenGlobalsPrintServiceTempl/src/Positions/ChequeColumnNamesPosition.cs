/*
 * Header row of the receipt table that fills the five column strings with localized captions
 * instead of item data; only the quantity caption gets a leading space.
 */
using System;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    [Serializable]
    class ChequeColumnNamesPosition : ChequeBaseReceiptPosition {
        protected override string NameString { get { return CultureStrings.NameColumn; } }
        protected override string PriceName { get { return CultureStrings.PriceColumn; } }
        protected override string QuantityName { get { return " " + CultureStrings.QuantityColumn; } }
        protected override string WorthName { get { return CultureStrings.WorthColumn; } }
        protected override string DiscountName { get { return CultureStrings.DiscountColumn; } }
    }
}
