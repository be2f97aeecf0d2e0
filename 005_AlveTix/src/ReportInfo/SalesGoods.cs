/*
 * Plain data row from GetSalesGoods for a date range, with a code, barcode and name, decimal
 * price, count, discount and sum, and integer pack count and sale type.
 */
namespace AlveTix.ReportInfo
{
    public class SalesGoods
    {
        public int SalesCode { get; set; }
        public string SalesBarc { get; set; }
        public string ArtName { get; set; }
        public decimal SalesPrice { get; set; }
        public decimal SalesCount { get; set; }
        public decimal SalesDisc { get; set; }
        public decimal SalesSum { get; set; }
        public int PackCount { get; set; }
        public int SaleType { get; set; }
    }
}
