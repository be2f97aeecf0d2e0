/*
 * Shift data returned by GetSession and GetSessionFromCashIo.
 */
namespace PrinterDbManager.Entities
{
    public class Session
    {
        public int SessId
        {
            get; set;
        }
        public int CashierId
        {
            get; set;
        }
        /// <summary>
        /// IsEnd is a bool, unlike int flags such as CashIo.IsIn.
        /// </summary>
        public bool IsEnd
        {
            get; set;
        }
        public string ZrepFiscNum
        {
            get; set;
        }
        public decimal SessCashIn
        {
            get; set;
        }
    }
}
