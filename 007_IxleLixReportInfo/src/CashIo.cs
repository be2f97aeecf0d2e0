/*
 * Plain data holder of a decimal sum and two integers, no logic.
 */
namespace IxleLix.ReportInfo
{
    public class CashIo
    {
        public decimal Sum { get; set; }
        public int IsIn { get; set; }
        public int Count { get; set; }
    }
}
