/*
 * Shows the printer menu only when the session holds the PRINTER_MANEGEMENT permission, and gives
 * it a single child, TestReceiptController. Show sends a PRINTER_MENU started event, then either
 * adds the permission-denied message to the same table and sends the failure event, or calls
 * base.Show and sends the completed event.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu
{
    using System.Collections;
	using System.Collections.Generic;
	using QuaneRen.MP2003.CommonUnits.Permissions;
    using QuaneRen.MP2003.CommonUnits.SessionManagement;
	using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using QuaneRen.MP2003.Globals.CashDesk;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Printer;

    /// <summary>
    /// Печатающее устройство
    /// </summary>
    public class PrinterMenuController : MenuController<IPrinterMenuPresenter>
	{
        #region Fields

        #endregion

        #region Properties

        #endregion Properties

        #region Construction
        public PrinterMenuController(ISession session)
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
            Hashtable hash = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.PRINTER_MENU_SHOW_STARTED, hash);

            if (!this.Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.PRINTER_MANEGEMENT)))
            {
                hash.Add(CashDeskEventInfo.ERROR_MESSAGE, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.PRINTER_MENU_SHOW_FAILED_PERMISSIONS, hash);
                // This return keeps base.Show from running, so without the permission no menu is
                // shown and no completed event is raised.
                return;
            }
            base.Show();

            EventCenter.SendEvent(CashDeskEvents.PRINTER_MENU_SHOW_COMPLETED, hash);
		}

        /// <summary>
        /// Контроллеры меню.
        /// </summary>
        public override IGuiController[] MenuControllers
        {
            get
			{
                // A one-item array is built anew on every read, with a fresh controller that
                // shares this session.
                List<IGuiController> controllers = new List<IGuiController>();
            	controllers.Add(new TestReceiptController(this.Session));
				return controllers.ToArray();
			}
		}
		#endregion IMenuController Members
	}
}
