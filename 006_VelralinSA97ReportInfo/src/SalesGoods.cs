/*
 * Holds one sale line as settable properties with no logic, so nothing keeps SalesSum consistent
 * with SalesPrice, SalesCount and SalesDisc.
 */
namespace VelralinSA97.ReportInfo
{
    public class SalesGoods
    {
        #region Глобальные переменные

        public int SalesCode { get; set; }
        public string SalesBarc { get; set; }
        public string ArtName { get; set; }
        public decimal SalesPrice { get; set; }
        public decimal SalesCount { get; set; }
        public decimal SalesDisc { get; set; }
        public decimal SalesSum { get; set; }
        public int PackCount { get; set; }
        public int SaleType { get; set; }
        #endregion
    }
}
