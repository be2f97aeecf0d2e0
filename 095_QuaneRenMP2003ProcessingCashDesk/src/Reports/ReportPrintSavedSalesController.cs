using System;

using System.Collections;

using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.CommonUnits.Permissions;

using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Controller for report "Print saved sales".
    /// </summary>
    public class ReportPrintSavedSalesController : GuiController<IReportPrintSavedSalesPresenter>
    {
        /// <summary>
        /// Controller constructor.
        /// </summary>
        /// <param name="session">Session</param>
        public ReportPrintSavedSalesController(ISession session)
            : base(session)
        {

        }

        /// <summary>
        /// Shows presenter.
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Print report.
        /// </summary>
        /// <param name="dateFrom">Start date</param>
        /// <param name="dateTo">End date</param>
        public void Print(DateTime dateFrom, DateTime dateTo)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add(CashDeskEventInfo.ReportType, ReportType.SavedSales);
            EventCenter.SendEvent(CashDeskEvents.BeginPrintReport, hashtable);

            // The begin event is sent before the permission check, so a refused print still logs a
            // begin and then a fail.
            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.PrintSavedSalesReport)))
            {
                hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.FailPrintReport, hashtable);

                return;
            }

            // Printer errors are shown and logged here and sent as a failed print event, not
            // passed on to the caller.
            try
            {
                Presenter.ShowWait(CultureStrings.SavedSalesReportPrinting,
                    delegate()
                    {
                        // The dates are passed to the printer exactly as given; this method does
                        // not check their order.
                        DeviceManager.PrintManager.PrintSavedSalesReport(dateFrom, dateTo);
                    }
                );

                EventCenter.SendEvent(CashDeskEvents.SuccessPrintReport, hashtable);
            }
            catch (Exception exception)
            {
                MessageService.ShowAndLogException(exception);
                hashtable.Add(CashDeskEventInfo.Message, exception.Message);
                EventCenter.SendEvent(CashDeskEvents.FailPrintReport, hashtable);
            }
        }
    }
}
