/*
 * Pairs an integer identifier with a name string; holds no logic.
 */
namespace IxleLix.ReportInfo
{
    public class Cashier
    {
        public int CashierId { get; set; }
        public string CashierName { get; set; }
    }
}
