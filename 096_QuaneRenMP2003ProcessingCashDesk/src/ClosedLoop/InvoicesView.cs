/*
 * Shows an invoice's receipts on the left and the chosen receipt's lines on the right. Each change
 * of selection or check goes to the controller, and the refund sum and button state are then read
 * back from it. RefreshView rebuilds the receipt list and reselects the controller's current
 * receipt. FillItems then rebuilds the lines, and RefreshSum updates the label and the button. The
 * filling flag is raised while the lists are rebuilt from code, so the SelectedIndexChanged and
 * ItemCheck events this raises are not sent back to the controller.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Возврат по накладной: слева чеки накладной, справа строки выбранного чека (отмеченные возвращаются
    /// полностью), внизу сумма возврата; «Вернуть» выплачивает её и закрывает чек.
    /// </summary>
    public class InvoicesView : ClosedLoopDialogView<InvoicesController, IInvoicesPresenter>
    {
        private readonly ListBox receipts;
        private readonly CheckedListBox items;
        private readonly FlatButton refundButton;
        /// <summary>
        /// True only while FillItems or RefreshView is loading the lists. Both event handlers check
        /// it, so a check or selection set from code does not call SelectItem or SelectReceipt.
        /// </summary>
        private bool filling;

        public InvoicesView()
        {
            textLabel.Dock = DockStyle.Bottom;
            textLabel.Height = 40;

            items = new CheckedListBox();
            items.Dock = DockStyle.Fill;
            items.Font = textLabel.Font;
            items.CheckOnClick = true;
            items.FormattingEnabled = true;
            // Line text is code, name, count, price and their product. For example, count 2 and
            // price 10 show "2 x 10 = 20".
            items.Format += delegate(object sender, ListControlConvertEventArgs e)
            {
                Receipt.OfflineReceiptItem item = (Receipt.OfflineReceiptItem)e.ListItem;
                e.Value = string.Format("{0} {1}  {2} x {3} = {4}", item.ArticleCode, item.ArticleName, item.Count, item.Price, item.Price * item.Count);
            };
            // WinForms raises ItemCheck before the box changes state. For that reason the
            // controller gets e.NewValue rather than the item's current state, and RefreshSum is
            // posted with BeginInvoke so it runs after the event has finished.
            items.ItemCheck += delegate(object sender, ItemCheckEventArgs e)
            {
                if (!filling)
                {
                    // A checked line passes true and an unchecked one passes false. The item is
                    // taken by index from the list, which FillItems filled from
                    // CurrentReceipt.RefundReceiptItems.
                    Controller.SelectItem((Receipt.OfflineReceiptItem)items.Items[e.Index], e.NewValue == CheckState.Checked);
                    BeginInvoke(new MethodInvoker(RefreshSum));
                }
            };
            Controls.Add(items);
            items.BringToFront();

            receipts = new ListBox();
            receipts.Dock = DockStyle.Left;
            receipts.Width = 360;
            receipts.Font = textLabel.Font;
            receipts.SelectedIndexChanged += delegate
            {
                if (!filling)
                {
                    // With no selection, or an item that is not a RefundReceiptCaption, the
                    // controller gets null. FillItems then shows the lines of whatever receipt the
                    // controller now holds as current.
                    Controller.SelectReceipt(receipts.SelectedItem as RefundReceiptCaption);
                    FillItems();
                }
            };
            Controls.Add(receipts);
            receipts.BringToFront();
            // строки чека заполняют место справа от списка чеков, а не лежат под ним (Fill - последним)
            items.BringToFront();

            // The button is kept in a field so RefreshSum can enable or disable it. The refund
            // call itself goes through Run.
            refundButton = AddButton(CultureStrings.ClosedLoopRefund, delegate { Run(delegate { Controller.Refund(); }); });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            // Clearing and refilling the list changes its selection. Without the flag this would
            // call SelectReceipt with null or with the first caption.
            filling = true;
            try
            {
                receipts.Items.Clear();
                foreach (RefundReceiptCaption caption in Controller.Receipts)
                {
                    receipts.Items.Add(caption);
                }
                // A second pass selects the caption whose receipt is the current receipt, compared
                // by reference. Captions with a null receipt never match. If none matches, the
                // list is left with no selection.
                foreach (RefundReceiptCaption caption in Controller.Receipts)
                {
                    if (caption.Receipt != null && caption.Receipt == Controller.CurrentReceipt)
                    {
                        receipts.SelectedItem = caption;
                    }
                }
            }
            finally
            {
                filling = false;
            }
            // FillItems is called after the flag is reset because it sets and resets the flag
            // itself.
            FillItems();
        }

        private void FillItems()
        {
            filling = true;
            try
            {
                items.Items.Clear();
                if (Controller.CurrentReceipt != null)
                {
                    foreach (Receipt.OfflineReceiptItem item in Controller.CurrentReceipt.RefundReceiptItems)
                    {
                        // A line starts checked when its SelectedCount is not empty. Adding it
                        // checked raises ItemCheck, which the filling flag suppresses.
                        items.Items.Add(item, !item.SelectedCount.IsEmpty);
                    }
                }
            }
            finally
            {
                filling = false;
            }
            RefreshSum();
        }

        private void RefreshSum()
        {
            // The button is enabled only when the controller allows a refund and a receipt is
            // chosen. With no receipt, the label is empty.
            refundButton.Enabled = Controller.RefundAllowed && Controller.CurrentReceipt != null;
            textLabel.Text = Controller.CurrentReceipt == null
                ? string.Empty
                : string.Format(CultureStrings.ClosedLoopRefundSum, Controller.CurrentReceipt.ReceiptSum);
        }
    }
}
