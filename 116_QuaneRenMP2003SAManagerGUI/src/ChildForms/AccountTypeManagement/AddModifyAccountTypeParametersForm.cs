/*
 * Edits an AccountType in a modal dialog. AddModifyAccountTypeParameters copies the object's name,
 * type, kind and maximum credit into four controls, shows the dialog, and writes the values back
 * only when it returns OK. The two static value arrays map combo-box indexes to stored type and
 * kind codes, so their order sets both the list order and the mapping. DataIsValid rejects an
 * empty name and any credit that ParseAmount cannot read or that is negative, and ParseAmount is
 * used again when the credit is written back.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.AccountTypeManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.AccountTypeManagement
{
    /// <summary>
    /// Account type dialog: name, type (active/passive), kind (cashless current/bonus) and the
    /// maximum credit.
    /// </summary>
    public sealed class AddModifyAccountTypeParametersForm : AddModifyTemplateForm
    {
        /// <summary>
        /// Index i of cbType stands for typeValues[i]. The constructor fills the combo in this
        /// order, and reading and writing go through the same array.
        /// </summary>
        private static readonly int[] typeValues = { AccountType.TypeActive, AccountType.TypePassive };
        private static readonly int[] kindValues = { AccountType.KindCashlessCurrent, AccountType.KindBonus };

        private TextBox tbName;
        private ComboBox cbType;
        private ComboBox cbKind;
        private TextBox tbMaxCredit;

        public AddModifyAccountTypeParametersForm(Form owner, string captionText)
            : base(owner)
        {
            InitializeComponent();
            Text = captionText;
            // The items are added in array order, so SelectedIndex lines up with typeValues and
            // kindValues.
            foreach (int value in typeValues)
                cbType.Items.Add(AccountType.GetTypeDescription(value));
            foreach (int value in kindValues)
                cbKind.Items.Add(AccountType.GetKindDescription(value));
        }

        public DialogResult AddModifyAccountTypeParameters(AccountType accountType)
        {
            tbName.Text = accountType.Name;
            // An unknown TypeValue gives IndexOf -1, which Max turns into 0, so the first entry is
            // preselected instead of leaving no selection.
            cbType.SelectedIndex = System.Math.Max(0, System.Array.IndexOf(typeValues, accountType.TypeValue));
            cbKind.SelectedIndex = System.Math.Max(0, System.Array.IndexOf(kindValues, accountType.KindValue));
            // The credit is shown in the current culture, which is the first culture ParseAmount
            // tries when reading it back.
            tbMaxCredit.Text = accountType.MaxCredit.ToString(CultureInfo.CurrentCulture);

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                accountType.Name = tbName.Text.Trim();
                // Both combos are DropDownList and are always preselected, so SelectedIndex here
                // is a valid array index.
                accountType.TypeValue = typeValues[cbType.SelectedIndex];
                accountType.KindValue = kindValues[cbKind.SelectedIndex];
                // ParseAmount returns null only for text it cannot read, and DataIsValid refuses
                // such text with a message.
                accountType.MaxCredit = ParseAmount(tbMaxCredit.Text).Value;
            }
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterAccountTypeNameMessage));
                return false;
            }
            decimal? maxCredit = ParseAmount(tbMaxCredit.Text);
            // The check is HasValue first, then the sign. An empty box reads as 0 and passes,
            // while "-5" parses and is refused.
            if (!maxCredit.HasValue || maxCredit.Value < 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.MaxCreditIncorrectMessage));
                return false;
            }
            return true;
        }

        /// <summary>An amount is read with the current culture's separator or with a point.</summary>
        private static decimal? ParseAmount(string text)
        {
            decimal amount;
            text = text.Trim();
            // Blank input counts as zero credit, not as an error.
            if (text.Length == 0)
                return 0m;
            // The current culture is tried first and the invariant culture only if that fails.
            // With a comma-decimal culture, "12,5" is read by the first call and "12.5" by the
            // second, and both give 12.5.
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out amount) ||
                decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
                return amount;
            return null;
        }

        private void InitializeComponent()
        {
            tbName = new TextBox();
            cbType = new ComboBox();
            cbKind = new ComboBox();
            tbMaxCredit = new TextBox();
            panel2.SuspendLayout();
            SuspendLayout();
            tbName.MaxLength = 40;
            cbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbKind.DropDownStyle = ComboBoxStyle.DropDownList;
            AddRow("Наименование:", tbName, "tbName", 20);
            AddRow("Тип:", cbType, "cbType", 48);
            AddRow("Вид:", cbKind, "cbKind", 76);
            AddRow("Макс. кредит:", tbMaxCredit, "tbMaxCredit", 104);
            ClientSize = new Size(360, 180);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void AddRow(string caption, Control control, string name, int y)
        {
            Label label = new Label();
            label.Text = caption;
            // The label sits 3 px lower than its control so the caption lines up with the text
            // inside the box.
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
