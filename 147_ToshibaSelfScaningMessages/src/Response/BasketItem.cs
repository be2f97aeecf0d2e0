/*
 * One basket line of a claim response. Barcode may carry a pack type after a colon, and
 * LoadReceipt splits the line amounts across Count and multiplies them by 100 for Money.
 */
namespace ToshibaSelfScaning.Messages.Response
{
    public class BasketItem
    {
        public string Barcode { get; set; }

        public string RawBarcode { get; set; }

        public int LineNumber { get; set; }

        public string ItemStatus { get; set; }

        public string Description { get; set; }

        public bool Voided { get; set; }

        public decimal Amount { get; set; }

        public decimal UnitAmount { get; set; }

        public int Count { get; set; }

        public int TripCount { get; set; }

        public int RescanCount { get; set; }

        public decimal Quantity { get; set; }

        public int TaxGroupId { get; set; }

        public decimal ManualDiscountAmount { get; set; }

        public string MarkdownAI { get; set; }

        public string ApplicationIdentifiers { get; set; }
    }
}
