/*
 * Holds one session's data with no logic; until a caller sets them, IsEnd starts false,
 * ZrepFiscNum null and the numeric fields zero.
 */
namespace VelralinSA97.ReportInfo
{
    public class Session
    {
        #region Глобальные переменные

        public int SessId { get; set; }
        public int CashierId { get; set; }
        public bool IsEnd { get; set; }
        public string ZrepFiscNum { get; set; }
        public decimal SessCashIn { get; set; }

        #endregion
    }
}
