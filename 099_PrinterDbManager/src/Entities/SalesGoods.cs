/*
 * One sold-goods line from GetSalesGoods; its isReturn argument picks sales or returns, so both
 * use this shape.
 */
namespace PrinterDbManager.Entities
{
    public class SalesGoods
    {
        public int SalesCode
        {
            get; set;
        }
        public string SalesBarc
        {
            get; set;
        }
        public string ArtName
        {
            get; set;
        }
        public decimal SalesPrice
        {
            get; set;
        }
        public decimal SalesCount
        {
            get; set;
        }
        public decimal SalesDisc
        {
            get; set;
        }
        public decimal SalesSum
        {
            get; set;
        }
        public int PackCount
        {
            get; set;
        }
        public int SaleType
        {
            // Named SaleType here, while the other entities use SalesType.
            get; set;
        }
    }
}
