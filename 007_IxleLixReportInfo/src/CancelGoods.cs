/*
 * Plain data holder: decimal price plus integer counts and type, no logic.
 */
namespace IxleLix.ReportInfo
{
    public class CancelGoods
    {
        public decimal SalesPrice { get; set; }
        public int SalesCount { get; set; }
        public int PackCount { get; set; }
        public int SalesType { get; set; }
    }
}
