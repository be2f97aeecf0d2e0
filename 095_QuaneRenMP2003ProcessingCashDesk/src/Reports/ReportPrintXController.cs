using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Controller for report "X report": the menu button prints it at once.
    /// </summary>
    public class ReportPrintXController : ReportPrintController<IReportPrintXPresenter>
    {
        /// <summary>
        /// Controller constructor.
        /// </summary>
        /// <param name="session">Session</param>
        public ReportPrintXController(ISession session)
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
        /// Print report.
        /// </summary>
        public bool Print()
        {
            return PrintReport(ReportType.X, CashierPermissions.XReport, CultureStrings.PrintXReport,
                delegate()
                {
                    DeviceManager.PrintManager.PrintXReport();
                });
        }
    }
}
