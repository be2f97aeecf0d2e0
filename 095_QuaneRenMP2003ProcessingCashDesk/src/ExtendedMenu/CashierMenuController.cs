/*
 * Shows the cashier operations menu only when the session holds the WORK_DAY_MANAGEMENT
 * permission, and gives it four child controllers built from the same session. Show brackets the
 * work with EventCenter events that share one table: started comes first, then either a failure
 * event carrying CultureStrings.LogPermissionsDenied, or base.Show followed by completed.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu
{
    using System.Collections;
    using System.Collections.Generic; 
    using QuaneRen.MP2003.CommonUnits.Permissions;
	using QuaneRen.MP2003.CommonUnits.SessionManagement;	
	using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using QuaneRen.MP2003.Globals.CashDesk;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;

    /// <summary>
    /// Операции кассира
    /// </summary>
    public class CashierMenuController : MenuController<ICashierMenuPresenter>
	{
        #region Fields

        #endregion

        #region Properties

        #endregion Properties

        #region Construction
        public CashierMenuController(ISession session)
            : base(session)
		{
        }
		#endregion Construction

        #region IMenuController Members

        /// <summary>
        /// Показывает представление меню.
        /// </summary>
        public override void Show()
        {
            // Nothing is added to this table on the success path, so the completed event gets it
            // with no entries from this method.
            Hashtable hash = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.CASHIER_MENU_SHOW_STARTED, hash);

            if (!this.Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.WORK_DAY_MANAGEMENT)))
            {
                hash.Add(CashDeskEventInfo.ERROR_MESSAGE, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CASHIER_MENU_SHOW_FAILED_PERMISSIONS, hash);
                // Leaving before base.Show means a refused cashier sees no menu, and listeners get
                // only the started and failed events.
                return;
            }
            base.Show();

            EventCenter.SendEvent(CashDeskEvents.CASHIER_MENU_SHOW_COMPLETED, hash);
		}

        /// <summary>
        /// Контроллеры меню.
        /// </summary>
        public override IGuiController[] MenuControllers
        {
            get
			{
                // The list is rebuilt on every read, so two reads give distinct controller
                // objects, and the array follows the Add order with CashIOController first.
                List<IGuiController> controllers = new List<IGuiController>();
            	controllers.Add(new CashIOController(this.Session));
				controllers.Add(new OpenCashBoxController(this.Session));
				controllers.Add(new CashCalculatorController(this.Session));
				controllers.Add(new ReceiptCopyController(this.Session));
				return controllers.ToArray();
			}
		}
		#endregion IMenuController Members
	}
}
