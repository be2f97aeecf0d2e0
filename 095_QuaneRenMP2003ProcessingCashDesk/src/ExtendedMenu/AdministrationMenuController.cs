/*
 * Shows an administration menu only when the session passes the PROFILE permission check, and
 * gives it two child controllers. Show reports each run through EventCenter as a started event,
 * followed either by a failure event with an error message or by the base display and a completed
 * event.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ExtendedMenu
{
    using System.Collections;
    using System.Collections.Generic;  
  	using QuaneRen.MP2003.CommonUnits.Permissions;
    using QuaneRen.MP2003.CommonUnits.SessionManagement;
    using QuaneRen.MP2003.CashDesk.CashDeskSys;    
    using QuaneRen.MP2003.Globals.CashDesk;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Profile;
	using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;	

    /// <summary>
    /// Администрирование
    /// </summary>
    public class AdministrationMenuController : MenuController<IAdministrationMenuPresenter>
	{
        #region Fields

        #endregion

        #region Properties

        #endregion Properties

        #region Construction
        public AdministrationMenuController(ISession session)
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
            // The same table goes to every event of one call, so on refusal the error entry is
            // added to the instance the started event already received.
            Hashtable hash = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.ADMINISTRATION_MENU_SHOW_STARTED, hash);

            if (!this.Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.PROFILE)))
            {
                hash.Add(CashDeskEventInfo.ERROR_MESSAGE, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ADMINISTRATION_MENU_SHOW_FAILED_PERMISSIONS, hash);
                // Returning here skips base.Show, so no menu appears and no completed event
                // follows a refusal.
                return;
            }
            base.Show();

            EventCenter.SendEvent(CashDeskEvents.ADMINISTRATION_MENU_SHOW_COMPLETED, hash);
		}

        /// <summary>
        /// Контроллеры меню.
        /// </summary>
        public override IGuiController[] MenuControllers
        {
            get
    		{
                // Each read builds new controllers on this session, in the order they are added.
                List<IGuiController> controllers = new List<IGuiController>();
            	controllers.Add(new PCashProfileController(this.Session));
				controllers.Add(new AboutFormController(this.Session));
				return controllers.ToArray();
			}
		}
		#endregion IMenuController Members
	}
}
