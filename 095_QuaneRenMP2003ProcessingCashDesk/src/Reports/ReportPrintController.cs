using System;

using System.Collections;

using QuaneRen.MP2003.CashDesk.CashDeskSys;

using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.CommonUnits.Permissions;

using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Base of the report controllers: a report prints as ReportPrintSavedSalesController prints
    /// its one (begin event, permission, wait window, success or fail event).
    /// </summary>
    public abstract class ReportPrintController<TPresenter> : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        /// <summary>
        /// Controller constructor.
        /// </summary>
        /// <param name="session">Session</param>
        protected ReportPrintController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Prints a report: false when the permission is missing or the printer failed (the error
        /// is shown and logged, not passed on).
        /// </summary>
        /// <param name="reportType">Report</param>
        /// <param name="permission">Permission the report needs</param>
        /// <param name="waitText">Text of the wait window</param>
        /// <param name="print">Printing itself</param>
        protected bool PrintReport(ReportType reportType, CashierPermissions permission, string waitText, WaitMethodInvoker print)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add(CashDeskEventInfo.ReportType, reportType);
            EventCenter.SendEvent(CashDeskEvents.BeginPrintReport, hashtable);

            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(permission)))
            {
                hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.FailPrintReport, hashtable);

                return false;
            }

            try
            {
                Presenter.ShowWait(waitText, print);

                EventCenter.SendEvent(CashDeskEvents.SuccessPrintReport, hashtable);
                return true;
            }
            catch (Exception exception)
            {
                MessageService.ShowAndLogException(exception);
                hashtable.Add(CashDeskEventInfo.Message, exception.Message);
                EventCenter.SendEvent(CashDeskEvents.FailPrintReport, hashtable);
                return false;
            }
        }
    }
}
