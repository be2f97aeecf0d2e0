/*
 * Drives the closed-loop window for one client at a time. A card code confirmed with Enter, or one
 * read through DiscountMessage, goes to SearchCard. A ClientChange from the controller triggers
 * RefreshView, which redraws the client and account text and enables each button by asking the
 * controller. Handlers are attached to whichever controller RefreshView sees and detached when the
 * child is hidden. A child form closed with Ok resets the controller's state before the refresh.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Окно замкнутого контура: клиент (по карте или из списка), его основной счёт и действия над ним;
    /// кнопки доступны, когда контроллер их разрешает.
    /// </summary>
    public class ClosedLoopView : ClosedLoopDialogView<ClosedLoopController, IClosedLoopPresenter>
    {
        private readonly TextBox cardCode;
        private readonly FlatButton btnOpen;
        private readonly FlatButton btnCharge;
        private readonly FlatButton btnClose;
        private readonly FlatButton btnServices;
        private readonly FlatButton btnInvoice;
        private readonly FlatButton btnInvoices;
        /// <summary>
        /// Holds the controller whose events are attached now, so they are attached only once and
        /// can be detached from that same instance.
        /// </summary>
        private ClosedLoopController subscribed;

        public ClosedLoopView()
        {
            btnInvoices = AddButton(CultureStrings.InvoicesControllerName, delegate { Run(delegate { Controller.ShowInvoices(); }); });
            btnInvoice = AddButton(CultureStrings.ClosedLoopPrintInvoice, delegate { Run(delegate { Controller.PrintInvoice(); }); });
            btnServices = AddButton(CultureStrings.AdditionalServicesControllerName, delegate { Run(delegate { Controller.ShowAdditionalServices(); }); });
            btnClose = AddButton(CultureStrings.ClosedLoopCloseAccount, delegate { Run(delegate { Controller.ShowCloseLoopForm(); }); });
            btnCharge = AddButton(CultureStrings.ClosedLoopChargeAccount, delegate { Run(delegate { Controller.ShowChargeLoopForm(); }); });
            btnOpen = AddButton(CultureStrings.ClosedLoopOpenAccount, delegate { Run(delegate { Controller.ShowOpenLoopForm(); }); });
            AddButton(CultureStrings.ClosedLoopClient, delegate { Run(delegate { Controller.ShowClientList(); }); });
            cardCode = AddInput(CultureStrings.ClosedLoopFindCard);
            cardCode.KeyDown += new KeyEventHandler(cardCode_KeyDown);
            // Карта клиента со считывателя карт.
            DiscountMessage += new EventHandler<StringMessageEventArgs>(ClosedLoopView_DiscountMessage);
            ChildHided += delegate { Unsubscribe(); };
        }

        protected override void RefreshView()
        {
            // Comparing with the current Controller keeps the handlers from being added again on
            // every refresh, which would make each event redraw the view several times. A new
            // controller first has the old one's handlers removed.
            if (subscribed != Controller)
            {
                Unsubscribe();
                subscribed = Controller;
                subscribed.ClientChange += Controller_ClientChange;
                subscribed.ChildFormClosed += Controller_ChildFormClosed;
            }
            Client client = Controller.CurrentClient;
            if (client == null)
            {
                textLabel.Text = CultureStrings.ClosedLoopNoClient;
            }
            else
            {
                Account account = Controller.BasicAccount;
                // Without a basic account, the account line shows the no-account text and the sum
                // is empty.
                textLabel.Text = string.Format(CultureStrings.ClosedLoopClientInfo, client.ClientName, Environment.NewLine,
                    account == null ? CultureStrings.ClosedLoopNoAccount : account.AccountNumber + " " + account.AccountTypeName,
                    account == null ? string.Empty : account.AccountSum.ToString());
            }
            // Button states are recomputed on every refresh, so they follow each client change and
            // each closed child form.
            btnOpen.Enabled = Controller.IsOpenAccountsAccessible();
            btnCharge.Enabled = Controller.IsChargeAccountAccessible();
            btnClose.Enabled = Controller.IsCloseAccountsAccessible();
            btnServices.Enabled = Controller.IsServicesAccessible();
            btnInvoice.Enabled = Controller.IsPrintReportAccessible();
            // Счета-фактуры - чеки, оплаченные с основного счёта клиента.
            btnInvoices.Enabled = Controller.BasicAccount != null;
        }

        private void Unsubscribe()
        {
            if (subscribed != null)
            {
                subscribed.ClientChange -= Controller_ClientChange;
                subscribed.ChildFormClosed -= Controller_ChildFormClosed;
                subscribed = null;
            }
        }

        private void cardCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            // The code is taken and the box emptied before the search, so the next card can be
            // entered at once whatever the search does.
            string code = cardCode.Text.Trim();
            cardCode.Text = string.Empty;
            Run(delegate { Controller.SearchCard(code); });
        }

        private void ClosedLoopView_DiscountMessage(object sender, StringMessageEventArgs e)
        {
            // Reader input takes the same path as typed input, trimmed, but leaves the card box
            // untouched.
            string code = e.Message.Trim();
            Run(delegate { Controller.SearchCard(code); });
        }

        private void Controller_ClientChange(object sender, FindClientEventArgs e)
        {
            // This only redraws; RefreshView reads the client again from the controller.
            DoOperationTheViewThread(new MethodInvoker(RefreshView));
        }

        private void Controller_ChildFormClosed(object sender, FormResultEventArgs e)
        {
            // После выполненной операции окно готово к следующему клиенту; после отказа клиент остаётся.
            DoOperationTheViewThread(new MethodInvoker(delegate
            {
                if (e.FormResult == FormResult.Ok)
                {
                    Controller.ResetState();
                }
                // RefreshView runs in both cases, after ResetState when there was one, so the
                // label and buttons show the state the child form left.
                RefreshView();
            }));
        }
    }
}
