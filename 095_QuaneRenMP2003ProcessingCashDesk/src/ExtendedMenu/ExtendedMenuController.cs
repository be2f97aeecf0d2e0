/*
 * Builds the top-level extended menu, whose entries are the cashier, printer, report and
 * administration menu controllers. Showing it needs the OPERATION permission, and each nested menu
 * applies its own permission check when its Show runs, so holding OPERATION alone does not get
 * past a child's check. Progress is reported through EventCenter with the EXTENDED_MENU events,
 * which all carry one shared table.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu
{
    using System.Collections;
    using System.Collections.Generic;  
  	using QuaneRen.MP2003.CommonUnits.Permissions;
    using QuaneRen.MP2003.CommonUnits.SessionManagement;
    using QuaneRen.MP2003.CashDesk.CashDeskSys;    
    using QuaneRen.MP2003.Globals.CashDesk;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu;	

    /// <summary>
    /// Расширенное меню
    /// </summary>
    public class ExtendedMenuController : MenuController<IExtendedMenuPresenter>
	{
        #region Fields

        #endregion

        #region Properties

        #endregion Properties

        #region Construction
        public ExtendedMenuController(ISession session) : base(session)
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
            EventCenter.SendEvent(CashDeskEvents.EXTENDED_MENU_SHOW_STARTED, hash);

            // On refusal the error message is added to the table before the failure event is sent,
            // and the method stops, so base.Show and the completed event are skipped.
            if (!this.Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.OPERATION)))
            {
                hash.Add(CashDeskEventInfo.ERROR_MESSAGE, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.EXTENDED_MENU_SHOW_FAILED_PERMISSIONS, hash);
                return;
            }
            base.Show();

            EventCenter.SendEvent(CashDeskEvents.EXTENDED_MENU_SHOW_COMPLETED, hash);
		}

        /// <summary>
        /// Контроллеры меню.
        /// </summary>
        public override IGuiController[] MenuControllers
        {
            get
    		{
                // Each read creates four new menu controllers on this session, and the array order
                // matches the Add calls.
                List<IGuiController> controllers = new List<IGuiController>();
            	controllers.Add(new CashierMenuController(this.Session));     
				controllers.Add(new PrinterMenuController(this.Session));                 
               	controllers.Add(new ReportMenuController(this.Session));      
               	controllers.Add(new AdministrationMenuController(this.Session));                    
				return controllers.ToArray();
			}
		}
		#endregion IMenuController Members
	}
}
