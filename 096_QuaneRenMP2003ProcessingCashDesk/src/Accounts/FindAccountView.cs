/*
 * Lists the current client's accounts and lets the cashier pick one. InitView loads them through
 * the controller into a list box, and a double click or the Choose button passes the selected
 * account to SetSelectedAccount. RefreshView only shows a message when the list is empty.
 */
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Accounts
{
    /// <summary>
    /// Счета клиента с процессингового сервера; «Выбрать» делает выбранный счёт текущим (SetSelectedAccount).
    /// </summary>
    public class FindAccountView : ClosedLoopDialogView<FindAccountController, IFindAccountPresenter>
    {
        private readonly ListBox accountList;

        public FindAccountView()
        {
            textLabel.Dock = DockStyle.Bottom;
            textLabel.Height = 40;
            accountList = new ListBox();
            accountList.Name = "accounts";
            accountList.Dock = DockStyle.Fill;
            accountList.Font = new Font("Arial", 14F);
            accountList.DoubleClick += delegate { Choose(); };
            Controls.Add(accountList);
            // Brought to front so the filling list is docked last and takes the space above the
            // bottom text label.
            accountList.BringToFront();
            AddButton(CultureStrings.Choose, delegate { Choose(); });
        }

        private void Choose()
        {
            // With nothing selected the cast gives null, and choosing does nothing.
            AccountItem item = accountList.SelectedItem as AccountItem;
            if (item != null)
            {
                Run(delegate { Controller.SetSelectedAccount(item.Account); });
            }
        }

        protected override void InitView()
        {
            base.InitView();
            Run(delegate
            {
                Account[] accounts = Controller.LoadClientAccounts();
                // A null result is treated like an empty list.
                if (accounts != null)
                {
                    foreach (Account account in accounts)
                    {
                        accountList.Items.Add(new AccountItem(account));
                    }
                }
                if (accountList.Items.Count > 0)
                {
                    // The first account is preselected, so Choose works without a click in the
                    // list.
                    accountList.SelectedIndex = 0;
                }
            });
        }

        protected override void RefreshView()
        {
            textLabel.Text = accountList.Items.Count == 0 ? CultureStrings.AccountsNoAccount : string.Empty;
        }

        /// <summary>
        /// Строка списка: номер, тип и остаток счёта.
        /// </summary>
        private class AccountItem
        {
            public readonly Account Account;

            public AccountItem(Account account)
            {
                Account = account;
            }

            public override string ToString()
            {
                // The list box has no DisplayMember, so this text is what each row shows: number,
                // type, sum and currency, separated by two, two and one spaces.
                return Account.AccountNumber + "  " + Account.AccountTypeName + "  " + Account.AccountSum + " " + Account.CurrencyName;
            }
        }
    }
}
