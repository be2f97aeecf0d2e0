/*
 * Per-department sales row returned by GetDepartmentSales for a time range.
 */
namespace PrinterDbManager.Entities
{
    public class DepartmentSale
    {
        public string Department
        {
            get; set;
        }
        public int DepartmentId
        {
            get; set;
        }
        public int SalesRefund
        {
            get; set;
        }
        public decimal SalesSum
        {
            get; set;
        }
        public decimal SalesDisc
        {
            get; set;
        }
        /// <summary>
        /// SalesCount is decimal here, unlike the int counts in CancelGoods and CashIo, so
        /// fractional quantities fit.
        /// </summary>
        public decimal SalesCount
        {
            get; set;
        }
    }
}
