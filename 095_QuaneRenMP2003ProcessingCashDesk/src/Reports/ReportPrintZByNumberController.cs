using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Controller for report "Z reports by number": the window asks the first and the last number,
    /// the fiscal memory's Z reports between them are printed.
    /// </summary>
    public class ReportPrintZByNumberController : ReportPrintController<IReportPrintZByNumberPresenter>
    {
        /// <summary>
        /// Controller constructor.
        /// </summary>
        /// <param name="session">Session</param>
        public ReportPrintZByNumberController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Print report; numbers below 1 or a first number after the last are refused with a
        /// warning.
        /// </summary>
        /// <param name="numberFrom">First Z report number</param>
        /// <param name="numberTo">Last Z report number</param>
        public bool Print(int numberFrom, int numberTo)
        {
            if (numberFrom < 1 || numberFrom > numberTo)
            {
                MessageService.ShowWarning(CultureStrings.ReportNumbersWrong);
                return false;
            }

            return PrintReport(ReportType.ZByNumber, CashierPermissions.PrintFiscalReport, CultureStrings.ZReportsByNumberPrinting,
                delegate()
                {
                    DeviceManager.PrintManager.PrintZReports(numberFrom, numberTo);
                });
        }
    }
}
