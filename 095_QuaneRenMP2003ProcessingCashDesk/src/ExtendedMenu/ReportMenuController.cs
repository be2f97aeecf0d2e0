/*
 * Shows the reporting menu only when the session holds the REPORT permission, and offers six
 * report controllers built on the same session. Show sends REPORT_MENU events through EventCenter:
 * started before the check, then either failed with the permission-denied message or completed
 * after base.Show. The table passed to the started event is the one that later carries the error
 * entry.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu
{
    using System.Collections;
	using System.Collections.Generic;
	using QuaneRen.MP2003.CommonUnits.Permissions;
    using QuaneRen.MP2003.CommonUnits.SessionManagement;
	using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using QuaneRen.MP2003.Globals.CashDesk;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;

    /// <summary>
    /// Отчетность
    /// </summary>
    public class ReportMenuController : MenuController<IReportMenuPresenter>
	{
        #region Fields

        #endregion

        #region Properties

        #endregion Properties

        #region Construction
        public ReportMenuController(ISession session) : base(session)
		{
        }
		#endregion Construction

        #region IMenuController Members

        /// <summary>
        /// Показывает представление меню.
        /// </summary>
        public override void Show()
        {
            Hashtable hash = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.REPORT_MENU_SHOW_STARTED, hash);

            // The check runs on every Show call, before base.Show, so whether the menu opens is
            // decided anew each time.
            if (!this.Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.REPORT)))
            {
                hash.Add(CashDeskEventInfo.ERROR_MESSAGE, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.REPORT_MENU_SHOW_FAILED_PERMISSIONS, hash);
                return;
            }
            base.Show();

            EventCenter.SendEvent(CashDeskEvents.REPORT_MENU_SHOW_COMPLETED, hash);
		}

        /// <summary>
        /// Контроллеры меню.
        /// </summary>
        public override IGuiController[] MenuControllers
        {
            get
			{
                // Every read makes a new list of six controllers in Add order, from
                // ReportPrintXController to ChooseFastReportController, and none are cached
                // between reads.
                List<IGuiController> controllers = new List<IGuiController>();
            	controllers.Add(new ReportPrintXController(this.Session));
            	controllers.Add(new ReportPrintZByDateController(this.Session));
            	controllers.Add(new ReportPrintZByNumberController(this.Session));
            	controllers.Add(new ReportPrintXByArticleController(this.Session));
				controllers.Add(new ReportPrintSavedSalesController(this.Session));
				controllers.Add(new ChooseFastReportController(this.Session));
				return controllers.ToArray();
			}
		}
		#endregion IMenuController Members
	}
}
