/*
 * Groups a department's name and id with an integer SalesRefund and decimal sum, discount and
 * count.
 */
namespace AlveTix.ReportInfo
{
    public class DepartmentSale
    {
        public DepartmentSale()
        {
        }

        public string Department { get; set; }

        public int DepartmentId { get; set; }

        public int SalesRefund { get; set; }

        public decimal SalesSum { get; set; }

        public decimal SalesDisc { get; set; }

        /// <summary>
        /// Decimal rather than integer, so it can hold fractional values.
        /// </summary>
        public decimal SalesCount { get; set; }
    }
}
