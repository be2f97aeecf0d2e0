/*
 * Plain data holder for one row returned by GetCancelGoods, carrying a cancelled item's price,
 * counts and sales type.
 */
namespace PrinterDbManager.Entities
{
    public class CancelGoods
    {
        public decimal SalesPrice
        {
            get; set;
        }
        public int SalesCount
        {
            get; set;
        }
        public int PackCount
        {
            get; set;
        }
        public int SalesType
        {
            get; set;
        }
    }
}
