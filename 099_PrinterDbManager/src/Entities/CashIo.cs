/*
 * Row shape shared by GetCashIo and GetReturnDepartmentSales, carrying a sum, an int IsIn flag and
 * a count.
 */
namespace PrinterDbManager.Entities
{
    public class CashIo
    {
        public decimal Sum
        {
            get; set;
        }
        public int IsIn
        {
            get; set;
        }
        public int Count
        {
            get; set;
        }
    }
}
