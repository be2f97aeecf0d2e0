/*
 * Main accounts window: the cashier picks a client by card or from the client list, then starts
 * account operations from a button panel. Every click goes through Run to a controller method. The
 * controller's FindClient, FindAccount and ChildFormClosed events lead back to RefreshView, which
 * rewrites the text and enables each operation button by its controller check. The events are
 * subscribed in InitView and dropped in OnChildHided, guarded by one flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Accounts
{
    /// <summary>
    /// Окно счетов: текущий клиент и его счёт, поиск клиента по карте или по списку, операции со счётом
    /// (доступность кнопок - по AccountsController.Is...Accessible).
    /// </summary>
    public class AccountsView : ClosedLoopDialogView<AccountsController, IAccountsPresenter>
    {
        private readonly TextBox cardBox;
        private readonly FlowLayoutPanel operationPanel;
        private readonly FlatButton findAccountButton;
        private readonly FlatButton openButton;
        private readonly FlatButton chargeButton;
        private readonly FlatButton withdrawButton;
        private readonly FlatButton shiftingButton;
        private readonly FlatButton closeButton;
        /// <summary>
        /// True while the three controller events are subscribed. It keeps repeated InitView calls
        /// from adding the handler twice, which would refresh the view twice per event.
        /// </summary>
        private bool subscribed;

        public AccountsView()
        {
            cardBox = AddInput(CultureStrings.AccountsCard);
            cardBox.Name = "cardBox";
            // The card number is trimmed before the search, so leading or trailing spaces do not
            // change the lookup.
            AddButton(CultureStrings.AccountsFindCard, delegate { Run(delegate { Controller.SearchCard(cardBox.Text.Trim()); }); });
            AddButton(CultureStrings.AccountsClientList, delegate { Run(Controller.ShowClientList); });

            operationPanel = new FlowLayoutPanel();
            operationPanel.Dock = DockStyle.Bottom;
            // 84 pixels fits two rows of the 36-pixel operation buttons, assuming default 3-pixel
            // margins (2 × 42).
            operationPanel.Height = 84;
            Controls.Add(operationPanel);
            // Поле карты - под заголовком окна, операции - над кнопками окна, текст - между ними.
            cardBox.Parent.BringToFront();
            // Docking is laid out from the back of the z-order to the front. Bringing textLabel to
            // front last lets it take whatever space the card field and the operation panel leave.
            operationPanel.BringToFront();
            textLabel.BringToFront();
            findAccountButton = AddOperation(CultureStrings.AccountsFindAccount, delegate { Run(Controller.ShowFindAccountForm); });
            openButton = AddOperation(CultureStrings.AccountsOpen, delegate { Run(Controller.ShowOpenAccountForm); });
            chargeButton = AddOperation(CultureStrings.AccountsCharge, delegate { Run(Controller.ShowChargeAccountForm); });
            withdrawButton = AddOperation(CultureStrings.AccountsWithdraw, delegate { Run(Controller.ShowWithdrawAccountForm); });
            shiftingButton = AddOperation(CultureStrings.AccountsShifting, delegate { Run(Controller.ShowShiftingAccountForm); });
            // CurrentAccount is read at click time, so the account closed is the one shown at that
            // moment.
            closeButton = AddOperation(CultureStrings.AccountsClose, delegate { Run(delegate { Controller.CloseAccount(Controller.CurrentAccount); }); });
        }

        private FlatButton AddOperation(string text, EventHandler action)
        {
            FlatButton button = new FlatButton();
            button.Size = new Size(180, 36);
            button.Text = text;
            button.Click += action;
            operationPanel.Controls.Add(button);
            return button;
        }

        protected override void Back()
        {
            Controller.Exit();
        }

        protected override void InitView()
        {
            base.InitView();
            if (!subscribed)
            {
                subscribed = true;
                Controller.FindClient += Controller_Changed;
                Controller.FindAccount += Controller_Changed;
                Controller.ChildFormClosed += Controller_Changed;
            }
        }

        /// <summary>
        /// Unsubscribing here stops a hidden view from refreshing on controller events. The next
        /// InitView subscribes again.
        /// </summary>
        protected override void OnChildHided()
        {
            if (subscribed)
            {
                subscribed = false;
                Controller.FindClient -= Controller_Changed;
                Controller.FindAccount -= Controller_Changed;
                Controller.ChildFormClosed -= Controller_Changed;
            }
            base.OnChildHided();
        }

        private void Controller_Changed(object sender, EventArgs e)
        {
            // An event raised after the form is disposed is ignored, since its controls can no
            // longer be updated.
            if (!IsDisposed)
            {
                DoOperationTheViewThread(new MethodInvoker(RefreshView));
            }
        }

        protected override void RefreshView()
        {
            Client client = Controller.CurrentClient;
            Account account = Controller.CurrentAccount;
            // There are three texts: no client selected; a client with no account (the name, a
            // line break, then the no-account message); or the client name with the account's
            // number, type and balance filled into the ClosedLoopClientInfo pattern.
            if (client == null)
            {
                textLabel.Text = CultureStrings.ClientNotSelected;
            }
            else if (account == null)
            {
                textLabel.Text = client.ClientName + Environment.NewLine + CultureStrings.AccountsNoAccount;
            }
            else
            {
                textLabel.Text = string.Format(CultureStrings.ClosedLoopClientInfo, client.ClientName, Environment.NewLine,
                    account.AccountNumber + " " + account.AccountTypeName, account.AccountSum.ToString());
            }
            // Finding an account needs only a selected client. The other five buttons follow the
            // controller's access checks.
            findAccountButton.Enabled = client != null;
            SetEnabled(openButton, Controller.IsOpenAccountAccessible);
            SetEnabled(chargeButton, Controller.IsAddToAccountAccessible);
            SetEnabled(withdrawButton, Controller.IsSubFromAccountAccessible);
            SetEnabled(shiftingButton, Controller.IsMoveToAccountAccessible);
            SetEnabled(closeButton, Controller.IsCloseAccountAccessible);
        }

        /// <summary>
        /// Matches the controller's parameterless bool checks, so they can be passed as method
        /// groups and evaluated inside SetEnabled's try block.
        /// </summary>
        private delegate bool Accessible();

        /// <summary>
        /// Кнопка доступна, если проверка контроллера разрешает; параметр профиля, которого нет, - недоступна.
        /// </summary>
        private void SetEnabled(FlatButton button, Accessible accessible)
        {
            // Each check runs in its own try, so a check that throws disables only its own button
            // and the remaining buttons are still set.
            try
            {
                button.Enabled = accessible();
            }
            catch (Exception exception)
            {
                QuaneRen.Globals.Log.Write(exception, this);
                button.Enabled = false;
            }
        }
    }
}
