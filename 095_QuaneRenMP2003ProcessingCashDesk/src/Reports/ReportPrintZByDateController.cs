using System;

using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Controller for report "Z reports by date": the window asks the period, the fiscal memory's
    /// Z reports of its days are printed.
    /// </summary>
    public class ReportPrintZByDateController : ReportPrintController<IReportPrintZByDatePresenter>
    {
        /// <summary>
        /// Controller constructor.
        /// </summary>
        /// <param name="session">Session</param>
        public ReportPrintZByDateController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Print report; a period that ends before it begins is refused with a warning.
        /// </summary>
        /// <param name="dateFrom">Start date</param>
        /// <param name="dateTo">End date</param>
        public bool Print(DateTime dateFrom, DateTime dateTo)
        {
            if (dateFrom.Date > dateTo.Date)
            {
                MessageService.ShowWarning(CultureStrings.ReportPeriodWrong);
                return false;
            }

            return PrintReport(ReportType.ZByDate, CashierPermissions.PrintFiscalReport, CultureStrings.ZReportsByDatePrinting,
                delegate()
                {
                    DeviceManager.PrintManager.PrintZReports(dateFrom.Date, dateTo.Date);
                });
        }
    }
}
