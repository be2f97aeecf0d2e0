/*
 * Modal dialog for a currency's code, name and rate. The caller fills the boxes from a Currency
 * and shows the dialog; on OK the trimmed, parsed values are written back into that same object.
 * DataIsValid checks the fields in order and shows a message for the first one that fails.
 * ParseRate is shared by validation and write-back, so both read a rate the same way.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.CurrencyManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.CurrencyManagement
{
    /// <summary>
    /// Currency dialog: code (editable only when adding), name and rate.
    /// </summary>
    public sealed class AddModifyCurrencyParametersForm : AddModifyTemplateForm
    {
        private TextBox tbId;
        private TextBox tbName;
        private TextBox tbRate;

        public AddModifyCurrencyParametersForm(Form owner, string captionText, bool isEnabledId)
            : base(owner)
        {
            InitializeComponent();
            Text = captionText;
            tbId.Enabled = isEnabledId;
        }

        public DialogResult AddModifyCurrencyParameters(Currency currency)
        {
            // A new currency (Id 0) with an editable code shows an empty box instead of 0.
            // Otherwise the code is shown, so a disabled box parses back to the same Id.
            tbId.Text = currency.Id == 0 && tbId.Enabled ? "" : currency.Id.ToString(CultureInfo.CurrentCulture);
            tbName.Text = currency.Name;
            tbRate.Text = currency.Rate.ToString(CultureInfo.CurrentCulture);

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                currency.Id = int.Parse(tbId.Text.Trim(), CultureInfo.CurrentCulture);
                currency.Name = tbName.Text.Trim();
                // Value throws on text that ParseRate rejects; DataIsValid turns such text away
                // with a message.
                currency.Rate = ParseRate(tbRate.Text).Value;
            }
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            int id;
            // The code is checked only while it can be edited, and it must be a whole number above
            // zero; for example 0, -3 or 12a are refused.
            if (tbId.Enabled && (!int.TryParse(tbId.Text.Trim(), NumberStyles.Integer, CultureInfo.CurrentCulture, out id) || id <= 0))
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterCurrencyIdMessage));
                return false;
            }
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterCurrencyNameMessage));
                return false;
            }
            decimal? rate = ParseRate(tbRate.Text);
            // A missing, unparsable, zero or negative rate is refused.
            if (!rate.HasValue || rate.Value <= 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterCurrencyRateMessage));
                return false;
            }
            return true;
        }

        /// <summary>A rate is read with the current culture's separator or with a point.</summary>
        private static decimal? ParseRate(string text)
        {
            decimal rate;
            text = text.Trim();
            // The current culture is tried first and wins whenever it accepts the text. Only text
            // it rejects is read with the invariant culture, whose decimal separator is the point.
            // Blank or non-numeric text gives null.
            if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out rate) ||
                decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out rate))
                return rate;
            return null;
        }

        private void InitializeComponent()
        {
            tbId = new TextBox();
            tbName = new TextBox();
            tbRate = new TextBox();
            panel2.SuspendLayout();
            SuspendLayout();
            AddRow("Код:", tbId, "tbId", 20);
            AddRow("Наименование:", tbName, "tbName", 48);
            AddRow("Курс:", tbRate, "tbRate", 76);
            ClientSize = new Size(360, 190);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Places a caption at x 10 and its box at x 116 on the same row. InitializeComponent
        /// spaces rows 28 pixels apart, and each label sits 3 pixels lower to line up with its box
        /// text.
        /// </summary>
        private void AddRow(string caption, TextBox textBox, string name, int y)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Size = new Size(100, 16);
            textBox.Name = name;
            textBox.Location = new Point(116, y);
            textBox.Size = new Size(226, 20);
            panel2.Controls.Add(label);
            panel2.Controls.Add(textBox);
        }
    }
}
