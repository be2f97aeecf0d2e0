/*
 * Plain data record for one goods line, returned in lists by GetSalesGoods of the report database
 * interface.
 */
namespace EvnoDor.ReportInfo
{
    /// <summary>
    /// Chek ichidagi tovarlar ro'yatida
    /// keladigan elementlar ko'rinishi
    /// </summary>
    public class SalesGoods
    {
        public int SalesCode { get; set; }
        public string SalesBarc { get; set; }
        public string ArtName { get; set; }
        public decimal SalesPrice { get; set; }
        /// <summary>
        /// Count is decimal rather than int, so fractional quantities can be stored alongside
        /// decimal money fields.
        /// </summary>
        public decimal SalesCount { get; set; }
        public decimal SalesDisc { get; set; }
        public decimal SalesSum { get; set; }
        public int PackCount { get; set; }
        public int SaleType { get; set; }
    }
}
