/*
 * Presenter for CommonController that adds nothing to the generic base, passing the main form and
 * controller straight through.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.CommonUnits.PresenterManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    [PresenterCreateType(PresenterCreateType.Create)]
    public class CommonPresenter : Presenter<CommonController, ICommonPresenter>, ICommonPresenter
    {
        /// <summary>
        /// Both arguments are stored by the base constructor.
        /// </summary>
        public CommonPresenter(MainFormView mainForm, CommonController controller)
            : base(mainForm, controller)
        {
        }
    }
}
