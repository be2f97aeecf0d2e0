/*
 * Data holder for one department: name, id, one integer field and three decimal amounts.
 */
namespace IxleLix.ReportInfo
{
    public class DepartmentSale
    {
        public string Department { get; set; }
        public int DepartmentId { get; set; }
        public int SalesRefund { get; set; }
        public decimal SalesSum { get; set; }
        public decimal SalesDisc { get; set; }
        /// <summary>
        /// Decimal, unlike the integer counts elsewhere, so fractional counts fit.
        /// </summary>
        public decimal SalesCount { get; set; }
    }
}
