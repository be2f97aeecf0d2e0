/*
 * Plain data record for one session, returned in GetSession lists and by GetSessionFromCashIo of
 * the report interface.
 */
namespace EvnoDor.ReportInfo
{
    /// <summary>
    /// Sessiya hisoboti
    /// </summary>
    public class Session
    {
        public int SessId { get; set; }
        public int CashierId { get; set; }
        public bool IsEnd { get; set; }
        public string ZrepFiscNum { get; set; }
        public decimal SessCashIn { get; set; }
    }
}
