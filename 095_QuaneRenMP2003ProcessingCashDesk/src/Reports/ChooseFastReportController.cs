using System.Collections;

using QuaneRen.MP2003.CashDesk.CashDeskSys;

using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.CommonUnits.Permissions;

using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports
{
    /// <summary>
    /// Controller for the fast reports window (main form's extra report key and the report menu).
    /// </summary>
    public class ChooseFastReportController : GuiController<IChooseFastReportPresenter>
    {
        /// <summary>
        /// Controller constructor.
        /// </summary>
        /// <param name="session">Session</param>
        public ChooseFastReportController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Shows the window when the cashier may print reports.
        /// </summary>
        public override void Show()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add(CashDeskEventInfo.ReportType, ReportType.FastReport);

            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.REPORT)))
            {
                hashtable.Add(CashDeskEventInfo.Message, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.FailPrintReport, hashtable);
                return;
            }

            base.Show();
        }
    }
}
