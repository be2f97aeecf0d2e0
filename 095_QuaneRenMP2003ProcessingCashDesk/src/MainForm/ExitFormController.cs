/*
 * Carries out the exit menu's choices: ending the work day or cashier session, locking the desk,
 * exiting, or restarting. Each action hides the menu first. Work day and session endings are
 * confirmed here and passed to WorkDayController. Lock, exit and restart are passed to the
 * application controller, with true as the confirm flag for exit and restart.
 */
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm
{
    public class ExitFormController : GuiController<IExitFormPresenter>
    {
        #region Construct
        public ExitFormController(ISession session)
            : base(session)
        {
            // One WorkDayController serves both EndWorkDay and EndSession for the life of this
            // menu.
            workDayController = new WorkDayController(session);
        }
        #endregion

        #region Public

        public void EndWorkDay()
        {
            Hide();
            // The menu is already hidden, so answering No just closes the menu without ending the
            // day.
            if (MessageService.ShowQuestion(CultureStrings.CloseWorkDay))
                workDayController.EndWorkDay();
        }

        public void Block()
        {
            Hide();
            ApplicationConroller.Block();
        }

        public void Exit()
        {
            // The permission is checked before Hide, so a cashier without exit rights stays on the
            // menu and nothing else happens.
            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.ApplicationExit)))
                return;
            Hide();
            ApplicationConroller.Exit(true);

        }

        public void Restart()
        {
            Hide();
            ApplicationConroller.Restart(true);
        }

        public void EndSession()
        {
            Hide();
            // As with EndWorkDay, a No answer leaves the session open with the menu closed.
            if (MessageService.ShowQuestion(CultureStrings.CloseCashierSmena))
            {
                workDayController.EndSession();
            }
        }

        #endregion

        #region Private
        private WorkDayController workDayController;
        #endregion
    }
}
