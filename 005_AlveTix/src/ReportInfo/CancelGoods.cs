/*
 * Carries a decimal SalesPrice with integer SalesCount, PackCount and SalesType, each zero until
 * set.
 */
namespace AlveTix.ReportInfo
{
    public class CancelGoods
    {
        public CancelGoods()
        {
        }

        public decimal SalesPrice { get; set; }

        public int SalesCount { get; set; }

        public int PackCount { get; set; }

        public int SalesType { get; set; }
    }
}
