/*
 * Gives the help window its presenter and session; all its behaviour comes from GuiController.
 */
using QuaneRen.MP2003.CommonUnits.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm
{
    public class HelpFormController : GuiController<IHelpFormPresenter>
    {
        #region Construct
        public HelpFormController(ISession session)
            : base(session)
        {
        }


        #endregion
    }
}
