/*
 * Pairs an integer CashierId with a CashierName, zero and null until set.
 */
namespace AlveTix.ReportInfo
{
    public class Cashier
    {
        public Cashier()
        {
        }

        public int CashierId { get; set; }

        public string CashierName { get; set; }
    }
}
