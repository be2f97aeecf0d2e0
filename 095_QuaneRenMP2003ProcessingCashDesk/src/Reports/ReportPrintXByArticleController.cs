using System;

using QuaneRen.Globals.Print;

using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.Globals.CashDesk;

using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Controller for report "X report by articles": the goods sold in the open work day (from the
    /// start of today when no day is open), printed at once by the menu button.
    /// </summary>
    public class ReportPrintXByArticleController : ReportPrintController<IReportPrintXByArticlePresenter>
    {
        /// <summary>
        /// Controller constructor.
        /// </summary>
        /// <param name="session">Session</param>
        public ReportPrintXByArticleController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// The report has no window: showing the controller prints it.
        /// </summary>
        public override void Show()
        {
            Print();
        }

        /// <summary>
        /// Start of the report's period: the open work day's start, else today.
        /// </summary>
        public DateTime PeriodStart
        {
            get
            {
                WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();
                return workDayManager.IsWorkDayOpen ? workDayManager.WorkDay.WorkDayStart : DateTime.Today;
            }
        }

        /// <summary>
        /// Print report.
        /// </summary>
        public bool Print()
        {
            DateTime dateFrom = PeriodStart;
            DateTime dateTo = DateTime.Now;
            return PrintReport(ReportType.XByArticle, CashierPermissions.PrintShiftReport, CultureStrings.XByArticleReportPrinting,
                delegate()
                {
                    DeviceManager.PrintManager.PrintExtReport(ExtReportType.ReportGoods, dateFrom, dateTo);
                });
        }
    }
}
