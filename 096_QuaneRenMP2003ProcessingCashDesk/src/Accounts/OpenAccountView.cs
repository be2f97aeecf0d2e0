/*
 * Form that opens a new account for the client. InitView fills the currency and type lists from
 * the controller and adds the sum, limit, locked and comment fields. Picking a type asks
 * GetViewParams which of sum and limit may be edited and what values they hold. Save collects
 * every field into AccountParams for Controller.Save, and Back cancels through the controller.
 */
using System;
using System.Windows.Forms;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Accounts
{
    /// <summary>
    /// Открытие счёта клиента: валюта, тип счёта (по типу - доступность суммы и лимита, GetViewParams), сумма,
    /// лимит, блокировка, комментарий; «Сохранить» - OpenAccountController.Save.
    /// </summary>
    public class OpenAccountView : ClientEditView<OpenAccountController, IOpenAccountPresenter>
    {
        private ComboBox currencyBox;
        private ComboBox typeBox;
        private TextBox sumBox;
        private TextBox limitBox;
        private ComboBox lockedBox;
        private TextBox commentBox;

        public OpenAccountView()
        {
            AddButton(CultureStrings.Save, delegate
            {
                // typeBox is assigned partway through InitView's Run. While it is null, the fields
                // were not built and Save does nothing.
                if (typeBox == null)
                {
                    return;
                }
                Money sum;
                Money limit;
                // Both amounts must read back as money; if either one fails, the click ends
                // without saving.
                if (!ReadMoney(sumBox, out sum) || !ReadMoney(limitBox, out limit))
                {
                    return;
                }
                AccountParams entered = new AccountParams();
                Currency currency = currencyBox.SelectedItem as Currency;
                AccountType type = typeBox.SelectedItem as AccountType;
                // A list with nothing selected gives a null ID rather than a default.
                entered.CurrencyID = (currency == null) ? (int?)null : currency.CurrencyID;
                entered.AccountTypeID = (type == null) ? (int?)null : type.AccountTypeID;
                entered.SumValue = sum;
                entered.LimitValue = limit;
                entered.Locked = CheckValue(lockedBox);
                entered.Comment = commentBox.Text;
                Run(delegate { Controller.Save(entered); });
            });
        }

        protected override void InitView()
        {
            base.InitView();
            Run(delegate
            {
                currencyBox = AddField(CultureStrings.Currency, "currencyBox", new ComboBox());
                currencyBox.DropDownStyle = ComboBoxStyle.DropDownList;
                currencyBox.DisplayMember = "CurrencyName";
                foreach (Currency currency in Controller.Currencies)
                {
                    currencyBox.Items.Add(currency);
                }
                typeBox = AddField(CultureStrings.AccountType, "typeBox", new ComboBox());
                typeBox.DropDownStyle = ComboBoxStyle.DropDownList;
                typeBox.DisplayMember = "AccountTypeName";
                foreach (AccountType type in Controller.AccountTypes)
                {
                    typeBox.Items.Add(type);
                }
                sumBox = AddText(CultureStrings.ClosedLoopSum, "sumBox", string.Empty);
                limitBox = AddText(CultureStrings.AccountLimit, "limitBox", string.Empty);
                lockedBox = AddCheck(CultureStrings.Locked, "lockedBox", Controller.GetCheckProperties(), false);
                commentBox = AddText(CultureStrings.ClosedLoopComment, "commentBox", string.Empty);
                // Attached last, after sumBox and limitBox exist, because the handler reads and
                // writes them.
                typeBox.SelectedIndexChanged += new EventHandler(typeBox_SelectedIndexChanged);
            });
        }

        /// <summary>
        /// Тип счёта выбран: его описание, доступность и значения суммы и лимита.
        /// </summary>
        private void typeBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            AccountType type = typeBox.SelectedItem as AccountType;
            if (type == null)
            {
                return;
            }
            Money sum;
            if (!ReadMoney(sumBox, out sum))
            {
                // An empty or unreadable sum is sent as zero, so a type can be chosen before any
                // sum is typed.
                sum = new Money(0);
            }
            Run(delegate
            {
                // The returned parameters overwrite both boxes, so a sum typed earlier may be
                // replaced by the type's value. The label shows the type description and the kind
                // description on two lines.
                ViewParams view = Controller.GetViewParams(type.AccountTypeID, sum);
                sumBox.Enabled = view.SumValueEnabled;
                sumBox.Text = MoneyText(view.SumValue);
                limitBox.Enabled = view.LimitValueEnabled;
                limitBox.Text = MoneyText(view.LimitValue);
                textLabel.Text = view.AccountTypeDescription + Environment.NewLine + view.AccountKindDescription;
            });
        }

        private static string MoneyText(Money value)
        {
            // A null amount shows as an empty box; otherwise the pattern 0.00 is passed to Money's
            // ToString.
            return (value == null) ? string.Empty : value.ToString("0.00");
        }

        protected override void Back()
        {
            Controller.Cancel();
        }
    }
}
