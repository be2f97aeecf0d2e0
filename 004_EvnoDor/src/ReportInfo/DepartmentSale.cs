/*
 * Holds one department's sales figures: name, identifier, refunds, sum, discount and count.
 */
namespace EvnoDor.ReportInfo
{
    public class DepartmentSale
    {
        public string Department { get; set; }
        public int DepartmentId { get; set; }
        public int SalesRefund { get; set; }
        public decimal SalesSum { get; set; }
        public decimal SalesDisc { get; set; }
        /// <summary>
        /// Decimal, unlike the int SalesRefund, so fractional quantities fit.
        /// </summary>
        public decimal SalesCount { get; set; }
    }
}
