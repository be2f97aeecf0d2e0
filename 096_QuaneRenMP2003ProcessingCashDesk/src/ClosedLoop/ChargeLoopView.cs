/*
 * Reads a sum from one input box and charges it through ChargeLoopController. The box is created
 * once in the constructor and captured by the button handler. RefreshView shows the client and
 * basic account when the controller has an account.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Пополнение основного счёта клиента наличными.
    /// </summary>
    public class ChargeLoopView : ClosedLoopDialogView<ChargeLoopController, IChargeLoopPresenter>
    {
        public ChargeLoopView()
        {
            System.Windows.Forms.TextBox sum = AddInput(CultureStrings.ClosedLoopSum);
            AddButton(CultureStrings.ClosedLoopChargeAccount, delegate
            {
                Money summa;
                // Charge is called only when ReadMoney succeeds; otherwise the click does nothing
                // further here.
                if (ReadMoney(sum, out summa))
                {
                    Run(delegate { Controller.Charge(summa); });
                }
            });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            // Without a basic account the label keeps its previous text. A missing client shows an
            // empty name.
            if (Controller.BasicAccount != null)
            {
                textLabel.Text = string.Format(CultureStrings.ClosedLoopClientInfo,
                    Controller.Client == null ? string.Empty : Controller.Client.ClientName, System.Environment.NewLine,
                    Controller.BasicAccount.AccountNumber + " " + Controller.BasicAccount.AccountTypeName,
                    Controller.BasicAccount.AccountSum.ToString());
            }
        }
    }
}
