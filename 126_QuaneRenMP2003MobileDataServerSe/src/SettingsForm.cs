/*
 * Shows a fixed-size modal dialog for editing a document-service settings object: the MDS prefix
 * flag, the prefix text and the currency name. Execute copies the settings into the controls and
 * shows the dialog. The OK handler validates the input and writes it back only when every check
 * passes. The checkbox handler keeps the prefix box enabled only while the checkbox is ticked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents
{
	/// <summary>
	/// Настройки сервиса документов: префикс номера документа МДС и название валюты (MDSDOCMANAGERCFG).
	/// </summary>
	internal class SettingsForm : Form
	{
		private CheckBox useMDSPrefixCheckBox;
		private TextBox mdsPrefixTextBox;
		private TextBox currencyNameTextBox;
		private Button okButton;
		private Button cancelButton;
		private SettingsMain settings;

		public SettingsForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.useMDSPrefixCheckBox = new CheckBox();
			this.mdsPrefixTextBox = new TextBox();
			this.currencyNameTextBox = new TextBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			Label prefixLabel = new Label();
			Label currencyLabel = new Label();

			this.useMDSPrefixCheckBox.Text = "Префикс номера документа МДС";
			this.useMDSPrefixCheckBox.Location = new Point(12, 12);
			this.useMDSPrefixCheckBox.Size = new Size(300, 20);
			this.useMDSPrefixCheckBox.CheckedChanged += new EventHandler(this.useMDSPrefixCheckBox_CheckedChanged);
			prefixLabel.Text = "Префикс:";
			prefixLabel.Location = new Point(12, 42);
			prefixLabel.Size = new Size(120, 20);
			this.mdsPrefixTextBox.Location = new Point(140, 40);
			this.mdsPrefixTextBox.Size = new Size(170, 20);
			currencyLabel.Text = "Валюта:";
			currencyLabel.Location = new Point(12, 72);
			currencyLabel.Size = new Size(120, 20);
			this.currencyNameTextBox.Location = new Point(140, 70);
			this.currencyNameTextBox.Size = new Size(170, 20);
			this.okButton.Text = "OK";
			this.okButton.Location = new Point(154, 104);
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.Text = "Отмена";
			this.cancelButton.Location = new Point(235, 104);
			this.cancelButton.DialogResult = DialogResult.Cancel;

			this.Text = "Сервис документов";
			this.ClientSize = new Size(324, 140);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.Controls.AddRange(new Control[] { this.useMDSPrefixCheckBox, prefixLabel, this.mdsPrefixTextBox,
				currencyLabel, this.currencyNameTextBox, this.okButton, this.cancelButton });
		}

		/// <summary>
		/// Call Execute instead of ShowDialog, because it stores the settings object that the OK
		/// handler writes into. When isReadonly is true, OK is disabled, so the dialog can only end
		/// as Cancel.
		/// </summary>
		public DialogResult Execute(SettingsMain settings, bool isReadonly)
		{
			this.settings = settings;
			this.useMDSPrefixCheckBox.Checked = settings.UseMDSPrefix;
			this.mdsPrefixTextBox.Text = settings.MDSPrefix;
			this.currencyNameTextBox.Text = settings.CurrencyName;
			this.mdsPrefixTextBox.Enabled = settings.UseMDSPrefix;
			this.useMDSPrefixCheckBox.Enabled = !isReadonly;
			this.mdsPrefixTextBox.ReadOnly = isReadonly;
			this.currencyNameTextBox.ReadOnly = isReadonly;
			this.okButton.Enabled = !isReadonly;
			return this.ShowDialog();
		}

		private void useMDSPrefixCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.mdsPrefixTextBox.Enabled = this.useMDSPrefixCheckBox.Checked;
		}

		/// <summary>
		/// The OK button has no DialogResult, so each early return keeps the dialog open. Setting
		/// DialogResult to OK at the end is what closes the dialog.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			// A prefix is required only when the checkbox is ticked, and whitespace counts as
			// empty: "  " trims to length 0 and is rejected.
			if (this.useMDSPrefixCheckBox.Checked && this.mdsPrefixTextBox.Text.Trim().Length == 0)
			{
				MessageBox.Show(CultureStrings.DocNumPrefixisEmpty, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			try
			{
				// Currency name is assigned first, so if its setter throws
				// ArgumentOutOfRangeException, neither prefix setting has been changed yet.
				this.settings.CurrencyName = this.currencyNameTextBox.Text;
			}
			catch (ArgumentOutOfRangeException)
			{
				MessageBox.Show(CultureStrings.CurrencyNameIsEmpty, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			this.settings.UseMDSPrefix = this.useMDSPrefixCheckBox.Checked;
			// The prefix is stored trimmed, so " A1 " becomes "A1". It is written even when the
			// checkbox is unticked.
			this.settings.MDSPrefix = this.mdsPrefixTextBox.Text.Trim();
			this.DialogResult = DialogResult.OK;
		}
	}
}
