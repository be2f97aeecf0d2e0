/*
 * One receipt row from GetReceipts, identified by the string FRecNum together with SessId, SRecNum
 * and SalesType.
 */
namespace PrinterDbManager.Entities
{
    public class Receipt
    {
        public string FRecNum
        {
            get; set;
        }
        public int SessId
        {
            get; set;
        }
        public int SRecNum
        {
            get; set;
        }
        public int SalesType
        {
            get; set;
        }
    }
}
