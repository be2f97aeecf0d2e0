/*
 * Form for one money operation on the current account. InitView builds a sum field with a caption
 * from the controller and, when the controller asks for it, a list of target accounts. Execute
 * reads the sum and passes it, with the selected target or null, to ExecuteOperation. Back cancels
 * through the controller.
 */
using System.Windows.Forms;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Accounts
{
    /// <summary>
    /// Пополнение, снятие или перевод: сумма и, для перевода, счёт, на который переводится; «Провести» -
    /// MovementAccountController.ExecuteOperation.
    /// </summary>
    public class MovementAccountView : ClientEditView<MovementAccountController, IMovementAccountPresenter>
    {
        private TextBox sumBox;
        private ComboBox accountBox;

        public MovementAccountView()
        {
            AddButton(CultureStrings.CashIOExecute, delegate
            {
                Money sum;
                // The fields exist only after InitView has built them. With no sum field, or a sum
                // that cannot be read, the click does nothing.
                if (sumBox == null || !ReadMoney(sumBox, out sum))
                {
                    return;
                }
                Run(delegate
                {
                    // Without the account list, or with nothing selected in it, the target passed
                    // on is null.
                    Account target = (accountBox == null) ? null : accountBox.SelectedItem as Account;
                    Controller.ExecuteOperation(sum, target);
                });
            });
        }

        protected override void InitView()
        {
            base.InitView();
            Run(delegate
            {
                sumBox = AddText(Controller.SumLabelCaption, "sumBox", string.Empty);
                if (Controller.IsAccountListVisibled)
                {
                    accountBox = AddField(CultureStrings.ShiftingAccount, "accountBox", new ComboBox());
                    accountBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Accounts are shown by number. The selected item is the Account itself, which
                    // the execute handler casts back.
                    accountBox.DisplayMember = "AccountNumber";
                    Account[] accounts = Controller.Accounts;
                    if (accounts != null)
                    {
                        foreach (Account account in accounts)
                        {
                            accountBox.Items.Add(account);
                        }
                    }
                    if (accountBox.Items.Count > 0)
                    {
                        // The first account is preselected, so a transfer has a target by default.
                        accountBox.SelectedIndex = 0;
                    }
                }
            });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            try
            {
                textLabel.Text = Controller.FormCaption;
            }
            catch (System.Exception exception)
            {
                // Счёт не пришёл с сервера (AccountsController.RefreshAccountData): заголовка нет.
                QuaneRen.Globals.Log.Write(exception, this);
                textLabel.Text = string.Empty;
            }
        }
    }
}
