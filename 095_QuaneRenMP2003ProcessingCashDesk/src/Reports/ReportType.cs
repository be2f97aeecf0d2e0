namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Report printed by the processing cash desk; passed with CashDeskEventInfo.ReportType in the
    /// print report events. X and Z keep the values of the cash desk's report kinds.
    /// </summary>
    public enum ReportType
    {
        /// <summary>X report (no clearing).</summary>
        X = 0,
        /// <summary>Z report (work day close).</summary>
        Z = 1,
        /// <summary>Z reports of the fiscal memory between two dates.</summary>
        ZByDate = 2,
        /// <summary>Z reports of the fiscal memory between two numbers.</summary>
        ZByNumber = 3,
        /// <summary>X report by articles (goods of the work day).</summary>
        XByArticle = 4,
        /// <summary>Saved sales between two dates.</summary>
        SavedSales = 5,
        /// <summary>A report chosen from the fast reports.</summary>
        FastReport = 6
    }
}
