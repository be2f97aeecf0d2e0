 
/*
 * Plain data row for one session, returned by GetSession and GetSessionFromCashIo.
 */
namespace AlveTix.ReportInfo
{
    public class Session
    {
        public int SessId { get; set; }
        public int CashierId { get; set; } 
        public bool IsEnd { get; set; } 
        public string ZrepFiscNum { get; set; } 
        public decimal SessCashIn{ get; set; } 
    }
}
