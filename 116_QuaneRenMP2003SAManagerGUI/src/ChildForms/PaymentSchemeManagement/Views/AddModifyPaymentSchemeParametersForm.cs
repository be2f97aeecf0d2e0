/*
 * Edits a payment scheme in a modal dialog. AddModifyPaymentSchemeParameters loads the name and
 * items into a private list. The add and remove buttons change that list, and ShowItems mirrors it
 * into the list box. On OK the trimmed name and the list replace the scheme's own, and Cancel
 * leaves the scheme untouched. The constructor fills the currency and account type boxes from the
 * presenter's lists, so only those can be chosen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.PaymentSchemeManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Views
{
    /// <summary>
    /// Payment scheme dialog: name and its items (charge-off order, currency, account type), added
    /// and removed by the buttons under the list.
    /// </summary>
    public sealed class AddModifyPaymentSchemeParametersForm : AddModifyTemplateForm
    {
        /// <summary>
        /// Working list, kept sorted by Order after each add; the list box shows the same objects
        /// in the same order.
        /// </summary>
        private readonly List<PaymentSchemeItem> items = new List<PaymentSchemeItem>();

        private TextBox tbName;
        private ListBox lbItems;
        private TextBox tbOrder;
        private ComboBox cbCurrency;
        private ComboBox cbAccountType;
        private Button btnAddItem;
        private Button btnRemoveItem;

        public AddModifyPaymentSchemeParametersForm(Form owner, string captionText, List<Currency> currencies, List<AccountType> accountTypes)
            : base(owner)
        {
            InitializeComponent();
            Text = captionText;
            foreach (Currency currency in currencies)
                cbCurrency.Items.Add(currency);
            foreach (AccountType accountType in accountTypes)
                cbAccountType.Items.Add(accountType);
        }

        public DialogResult AddModifyPaymentSchemeParameters(PaymentScheme paymentScheme)
        {
            tbName.Text = paymentScheme.Name;
            // Items loaded from the scheme keep their stored order; sorting happens only when one
            // is added.
            foreach (PaymentSchemeItem item in paymentScheme.Items)
                items.Add(new PaymentSchemeItem(item));
            ShowItems();

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                paymentScheme.Name = tbName.Text.Trim();
                paymentScheme.Items.Clear();
                paymentScheme.Items.AddRange(items);
            }
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterPaymentSchemeNameMessage));
                return false;
            }
            // A scheme needs at least one item; the message shown for an empty list is the one
            // asking for an account type.
            if (items.Count == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterPaymentSchemeItemAccountTypeMessage));
                return false;
            }
            return true;
        }

        private void btnAddItem_Click(object sender, EventArgs e)
        {
            int order;
            // Order must be a whole number in int range; a sign is accepted, so zero and negative
            // orders pass.
            if (!int.TryParse(tbOrder.Text.Trim(), out order))
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterPaymentSchemeItemOrderKeyMessage));
                return;
            }
            Currency currency = cbCurrency.SelectedItem as Currency;
            if (currency == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterPaymentSchemeItemCurrencyMessage));
                return;
            }
            AccountType accountType = cbAccountType.SelectedItem as AccountType;
            if (accountType == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterPaymentSchemeItemAccountTypeMessage));
                return;
            }
            // An item is refused if its order is taken, or if its currency and account type pair,
            // compared by Id, already exists. With an item at order 1 for currency A and type B,
            // order 1 with anything, or order 2 with A and B, is refused. Order 2 with A and
            // another type is accepted.
            if (items.Exists(delegate(PaymentSchemeItem i) { return i.Order == order || (i.AccountType.Id == accountType.Id && i.Currency.Id == currency.Id); }))
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.PaymentSchemeItemAlreadyExist));
                return;
            }
            PaymentSchemeItem item = new PaymentSchemeItem();
            item.Order = order;
            item.Currency = currency;
            item.AccountType = accountType;
            items.Add(item);
            // Keeps the list ascending: adding 3 and then 1 gives 1, 3 in the list box and in the
            // saved scheme.
            items.Sort(delegate(PaymentSchemeItem a, PaymentSchemeItem b) { return a.Order.CompareTo(b.Order); });
            ShowItems();
            // Only the order box is cleared; the currency and account type stay selected for the
            // next item.
            tbOrder.Text = string.Empty;
        }

        private void btnRemoveItem_Click(object sender, EventArgs e)
        {
            if (lbItems.SelectedIndex >= 0)
            {
                // The list box index is used on items directly because ShowItems keeps both in the
                // same order.
                items.RemoveAt(lbItems.SelectedIndex);
                ShowItems();
            }
        }

        private void ShowItems()
        {
            lbItems.Items.Clear();
            foreach (PaymentSchemeItem item in items)
                lbItems.Items.Add(item);
        }

        private void InitializeComponent()
        {
            tbName = new TextBox();
            lbItems = new ListBox();
            tbOrder = new TextBox();
            cbCurrency = new ComboBox();
            cbAccountType = new ComboBox();
            btnAddItem = new Button();
            btnRemoveItem = new Button();
            panel2.SuspendLayout();
            SuspendLayout();
            tbName.MaxLength = 255;
            cbCurrency.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAccountType.DropDownStyle = ComboBoxStyle.DropDownList;
            AddRow("Наименование:", tbName, "tbName", 20, 20);
            AddRow("Элементы:", lbItems, "lbItems", 48, 95);
            AddRow("Порядок:", tbOrder, "tbOrder", 150, 20);
            AddRow("Валюта:", cbCurrency, "cbCurrency", 178, 20);
            AddRow("Тип счёта:", cbAccountType, "cbAccountType", 206, 20);
            btnAddItem.Name = "btnAddItem";
            btnAddItem.Text = "Добавить";
            btnAddItem.Location = new Point(116, 234);
            btnAddItem.Size = new Size(110, 24);
            btnAddItem.Click += btnAddItem_Click;
            btnRemoveItem.Name = "btnRemoveItem";
            btnRemoveItem.Text = "Удалить";
            btnRemoveItem.Location = new Point(232, 234);
            btnRemoveItem.Size = new Size(110, 24);
            btnRemoveItem.Click += btnRemoveItem_Click;
            panel2.Controls.Add(btnAddItem);
            panel2.Controls.Add(btnRemoveItem);
            ClientSize = new Size(360, 340);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Caption at x 10, 3 px below its control's top; control at x 116, 226 wide; both in
        /// panel2.
        /// </summary>
        private void AddRow(string caption, Control control, string name, int y, int height)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Size = new Size(100, 16);
            control.Name = name;
            control.Location = new Point(116, y);
            control.Size = new Size(226, height);
            panel2.Controls.Add(label);
            panel2.Controls.Add(control);
        }
    }
}
