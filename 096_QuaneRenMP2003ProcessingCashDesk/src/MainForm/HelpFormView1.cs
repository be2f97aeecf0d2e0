/*
 * Declares an empty dialog form typed to the Help controller and presenter, so all of its behavior
 * comes from DialogBoxBaseForm.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;

    public class HelpFormView1: QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms.DialogBoxBaseForm<HelpFormController, IHelpFormPresenter>
    {
        public HelpFormView1()
            : base()
        {
        }
    }
}
