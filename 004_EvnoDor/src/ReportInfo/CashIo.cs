/*
 * Holds one cash-movement row: a sum, a count and an integer IsIn flag.
 */
using EvnoDor;

namespace EvnoDor.ReportInfo
{
    public class CashIo
    {
        public decimal Sum { get; set; }
        public int IsIn { get; set; }
        public int Count { get; set; }
    }
}
