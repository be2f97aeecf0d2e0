/*
 * Lets the cashier open deposit accounts for the controller's client, sending a first payment read
 * as Money together with a typed comment. The client's name is shown in the text label.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Открытие депозита: первый взнос и комментарий счёта.
    /// </summary>
    public class OpenDepositLoopView : ClosedLoopDialogView<OpenDepositLoopController, IOpenDepositLoopPresenter>
    {
        public OpenDepositLoopView()
        {
            System.Windows.Forms.TextBox comment = AddInput(CultureStrings.ClosedLoopComment);
            System.Windows.Forms.TextBox sum = AddInput(CultureStrings.ClosedLoopSum);
            AddButton(CultureStrings.ClosedLoopOpenAccount, delegate
            {
                Money summa;
                // The sum box is parsed by ReadMoney. If ReadMoney returns false, the controller
                // is not called at all, so no account is opened from an unreadable sum.
                if (ReadMoney(sum, out summa))
                {
                    Run(delegate { Controller.OpenAccounts(summa, comment.Text); });
                }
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
