/*
 * Lets the cashier open credit accounts for the controller's client with a typed comment. The
 * client's name is shown in the text label.
 */
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Открытие кредита: комментарий счёта; лимит берётся из типа счёта.
    /// </summary>
    public class OpenCreditLoopView : ClosedLoopDialogView<OpenCreditLoopController, IOpenCreditLoopPresenter>
    {
        public OpenCreditLoopView()
        {
            System.Windows.Forms.TextBox comment = AddInput(CultureStrings.ClosedLoopComment);
            AddButton(CultureStrings.ClosedLoopOpenAccount, delegate
            {
                // The comment is read from the box when the button is pressed, not when the view
                // is built, so the latest typed text is sent.
                Run(delegate { Controller.OpenAccounts(comment.Text); });
            });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            // Without a client the label keeps whatever text it already had.
            if (Controller.Client != null)
            {
                textLabel.Text = Controller.Client.ClientName;
            }
        }
    }
}
