/*
 * Edits a CommonSettings object in place. The constructor copies its values into the controls, and
 * only the OK handler writes them back, so Cancel leaves the object untouched and an OK result
 * means it has been changed.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.PrintServer.Settings;
using QuaneRen.PrintService.Globals;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.SettingsManagment
{
    /// <summary>
    /// Настройки сервера печати. По OK изменения записываются в переданный объект настроек.
    /// </summary>
    internal class SettingsForm : Form
    {
        private CommonSettings settings;
        private CheckBox runOnStartupCheckBox;
        private Label portLabel;
        private NumericUpDown portNumericUpDown;
        private Label lifetimeLabel;
        private NumericUpDown lifetimeNumericUpDown;
        private Label cultureLabel;
        private ComboBox cultureComboBox;
        private Button okButton;
        private Button cancelButton;

        public SettingsForm(CommonSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            this.settings = settings;
            InitializeComponent();

            runOnStartupCheckBox.Checked = settings.RunOnStartup;
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum and Maximum,
            // which InitializeComponent has already set. A stored port outside 1 to 65535 or a
            // lifetime outside 0 to 100000 therefore makes the constructor fail.
            portNumericUpDown.Value = settings.PortNumber;
            lifetimeNumericUpDown.Value = settings.TaskLifetimeMinutes;
            cultureComboBox.Items.AddRange(new object[] {
                CultureSettingsHelper.Russian, CultureSettingsHelper.Ukrainian, CultureSettingsHelper.Romanian,
                CultureSettingsHelper.Armenian, CultureSettingsHelper.Olbanian });
            // A stored culture name that is not in the fixed list is appended, so it can be
            // selected and is written back unchanged if the user leaves it.
            if (!cultureComboBox.Items.Contains(settings.CultureInfoName))
            {
                cultureComboBox.Items.Add(settings.CultureInfoName);
            }
            cultureComboBox.SelectedItem = settings.CultureInfoName;
        }

        /// <summary>
        /// Copies every control back into the shared settings object. The decimal values are cast
        /// to int, which cannot overflow within the controls' ranges.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            settings.RunOnStartup = runOnStartupCheckBox.Checked;
            settings.PortNumber = (int)portNumericUpDown.Value;
            settings.TaskLifetimeMinutes = (int)lifetimeNumericUpDown.Value;
            settings.CultureInfoName = (string)cultureComboBox.SelectedItem;
            // okButton has no DialogResult of its own, so the dialog closes here, only after the
            // values have been stored.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.runOnStartupCheckBox = new CheckBox();
            this.portLabel = new Label();
            this.portNumericUpDown = new NumericUpDown();
            this.lifetimeLabel = new Label();
            this.lifetimeNumericUpDown = new NumericUpDown();
            this.cultureLabel = new Label();
            this.cultureComboBox = new ComboBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.runOnStartupCheckBox.Text = "Запускать печать при старте службы";
            this.runOnStartupCheckBox.SetBounds(12, 12, 300, 22);

            this.portLabel.Text = "Порт службы печати:";
            this.portLabel.SetBounds(12, 44, 180, 20);
            this.portNumericUpDown.Minimum = 1;
            this.portNumericUpDown.Maximum = 65535;
            this.portNumericUpDown.SetBounds(200, 42, 112, 22);

            this.lifetimeLabel.Text = "Время жизни задания, мин:";
            this.lifetimeLabel.SetBounds(12, 74, 180, 20);
            this.lifetimeNumericUpDown.Minimum = 0;
            this.lifetimeNumericUpDown.Maximum = 100000;
            this.lifetimeNumericUpDown.SetBounds(200, 72, 112, 22);

            this.cultureLabel.Text = "Язык:";
            this.cultureLabel.SetBounds(12, 104, 180, 20);
            this.cultureComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cultureComboBox.SetBounds(200, 102, 112, 22);

            this.okButton.Text = "OK";
            this.okButton.SetBounds(156, 140, 75, 25);
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.SetBounds(237, 140, 75, 25);

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(324, 177);
            this.Controls.AddRange(new Control[] {
                this.runOnStartupCheckBox, this.portLabel, this.portNumericUpDown, this.lifetimeLabel,
                this.lifetimeNumericUpDown, this.cultureLabel, this.cultureComboBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Настройки сервера печати";
            this.ResumeLayout(false);
        }
    }
}
