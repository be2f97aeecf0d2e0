/*
 * Edits one LoyaltyClub in a modal dialog whose rows are built in code on the template's panel2.
 * The constructor fills the currency box and fills both account-type boxes from one list.
 * AddModifyLoyaltyClubParameters copies the club into the controls, shows the dialog and writes
 * the values back only when it returns OK. DataIsValid overrides the base check with the required
 * fields.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.LoyaltyClubManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.LoyaltyClubManagement
{
    /// <summary>
    /// Loyalty club dialog: name, currency, accumulation and bonus account types, whether the PIN
    /// code is asked.
    /// </summary>
    public sealed class AddModifyLoyaltyClubParametersForm : AddModifyTemplateForm
    {
        private TextBox tbName;
        private ComboBox cbCurrency;
        private ComboBox cbAccumAccountType;
        private ComboBox cbBonusAccountType;
        private CheckBox chbAskPinCode;

        /// <summary>
        /// captionText becomes the window title. The lists are copied item by item, so adding to
        /// them later does not change the boxes.
        /// </summary>
        public AddModifyLoyaltyClubParametersForm(Form owner, string captionText, List<Currency> currencies, List<AccountType> accountTypes)
            : base(owner)
        {
            InitializeComponent();
            Text = captionText;
            foreach (Currency currency in currencies)
                cbCurrency.Items.Add(currency);
            foreach (AccountType accountType in accountTypes)
            {
                // The same AccountType objects go into both boxes, so one type can be chosen for
                // both accumulation and bonus.
                cbAccumAccountType.Items.Add(accountType);
                cbBonusAccountType.Items.Add(accountType);
            }
        }

        public DialogResult AddModifyLoyaltyClubParameters(LoyaltyClub loyaltyClub)
        {
            tbName.Text = loyaltyClub.Name;
            // If the club's currency is not among the items, for example null on a new club, the
            // box shows no selection and DataIsValid makes the user pick one.
            cbCurrency.SelectedItem = loyaltyClub.Currency;
            cbAccumAccountType.SelectedItem = loyaltyClub.AccumAccountType;
            cbBonusAccountType.SelectedItem = loyaltyClub.BonusAccountType;
            chbAskPinCode.Checked = loyaltyClub.AskPinCode;

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // Saved trimmed, matching the trimmed emptiness check in DataIsValid.
                loyaltyClub.Name = tbName.Text.Trim();
                loyaltyClub.Currency = (Currency)cbCurrency.SelectedItem;
                loyaltyClub.AccumAccountType = (AccountType)cbAccumAccountType.SelectedItem;
                loyaltyClub.BonusAccountType = (AccountType)cbBonusAccountType.SelectedItem;
                loyaltyClub.AskPinCode = chbAskPinCode.Checked;
            }
            // On any result other than OK the club is left exactly as it came in.
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            // A name of only spaces counts as empty. The checks run in order, so only the first
            // missing field is reported.
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterLoyaltyClubNameMessage));
                return false;
            }
            if (cbCurrency.SelectedItem == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterCurrencyMessage));
                return false;
            }
            if (cbAccumAccountType.SelectedItem == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterAccumAccountTypeMessage));
                return false;
            }
            if (cbBonusAccountType.SelectedItem == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterBonusAccountTypeMessage));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Layout of panel2 and the form is suspended while the five rows are added, then resumed
        /// without forcing an immediate layout.
        /// </summary>
        private void InitializeComponent()
        {
            tbName = new TextBox();
            cbCurrency = new ComboBox();
            cbAccumAccountType = new ComboBox();
            cbBonusAccountType = new ComboBox();
            chbAskPinCode = new CheckBox();
            panel2.SuspendLayout();
            SuspendLayout();
            tbName.MaxLength = 255;
            cbCurrency.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAccumAccountType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbBonusAccountType.DropDownStyle = ComboBoxStyle.DropDownList;
            chbAskPinCode.Text = "Запрашивать PIN-код";
            AddRow("Наименование:", tbName, "tbName", 20);
            AddRow("Валюта:", cbCurrency, "cbCurrency", 48);
            AddRow("Счёт накопления:", cbAccumAccountType, "cbAccumAccountType", 76);
            AddRow("Бонусный счёт:", cbBonusAccountType, "cbBonusAccountType", 104);
            AddRow(string.Empty, chbAskPinCode, "chbAskPinCode", 132);
            ClientSize = new Size(360, 215);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Labels start at x 10 and fields at x 116. Each label sits 3 pixels lower than its field
        /// to line up the text, and callers space rows 28 pixels apart (20, 48, 76, 104, 132). An
        /// empty caption still adds a blank label.
        /// </summary>
        private void AddRow(string caption, Control control, string name, int y)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Size = new Size(100, 16);
            control.Name = name;
            control.Location = new Point(116, y);
            control.Size = new Size(226, 20);
            panel2.Controls.Add(label);
            panel2.Controls.Add(control);
        }
    }
}
