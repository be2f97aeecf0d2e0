/*
 * Declares an empty dialog form typed to the About controller and presenter, so all of its
 * behavior comes from DialogBoxBaseForm.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;

    public class AboutFormView1: QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms.DialogBoxBaseForm<AboutFormController, IAboutFormPresenter>
    {
        public AboutFormView1()
            : base()
        {
        }
    }
}
