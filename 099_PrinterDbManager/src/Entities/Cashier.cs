/*
 * One cashier's id and name, as listed by GetCashiers.
 */
namespace PrinterDbManager.Entities
{
    public class Cashier
    {
        public int CashierId
        {
            get; set;
        }
        public string CashierName
        {
            get; set;
        }
    }
}
