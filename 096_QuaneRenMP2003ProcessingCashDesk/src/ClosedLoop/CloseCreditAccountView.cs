/*
 * A dialog that shows the client's debt and offers a button that closes the credit account, while
 * Back cancels through the controller.
 */
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Закрытие кредита: долг клиента, «Закрыть счёт» гасит его и закрывает счёт, «Назад» - отказ.
    /// </summary>
    public class CloseCreditAccountView : ClosedLoopDialogView<CloseCreditAccountController, ICloseCreditAccountPresenter>
    {
        public CloseCreditAccountView()
        {
            // The button's handler passes the controller call through the base view's Run.
            AddButton(CultureStrings.ClosedLoopCloseAccount, delegate { Run(delegate { Controller.CloseAccount(); }); });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            // Debt is the only value passed to the ClosedLoopDebt format.
            textLabel.Text = string.Format(CultureStrings.ClosedLoopDebt, Controller.Debt);
        }
    }
}
