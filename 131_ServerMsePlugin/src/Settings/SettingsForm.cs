/*
 * Modal dialog that edits the server, trading-area, cash-desk and cashier settings held by a
 * SettingsMain object. Execute stores that object, binds the cash profile list to the combo box,
 * copies current values into the text boxes and shows the dialog. When the dialog closes with OK,
 * the FormClosing handler validates the fields and either cancels the close so the user can
 * correct them, or writes every value back. In read-only mode the fields are disabled and OK is
 * hidden, so nothing is written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.Globals.Forms;

namespace ServerMsePlugin.Settings
{
    public class SettingsForm : Form
    {
        private List<CashProfileInfo> _cashProfileList = new List<CashProfileInfo>();
        /// <summary>
        /// Set by Execute and read by InitControls and the closing handler, so Execute must run
        /// before the form is shown.
        /// </summary>
        private SettingsMain _settingsMain;

        private IContainer components;
        private GroupBox groupBoxLocalCashProfile;
        private Label label9;
        private Label label1;
        private TextBox ctlServerPort;
        private TextBox ctlSareaId;
        private Label label2;
        private ComboBox ctlCashDeskProfile;
        private TextBox ctlSystemId;
        private Label label3;
        private Button buttonOk;
        private Button buttonCancel;
        private Label label6;
        private TextBox ctlCashierPsw;
        private Label label4;
        private TextBox ctlServerAddress;

        public SettingsForm()
        {
            InitializeComponent();
        }

        public DialogResult Execute(SettingsMain settingsMain, bool isReadonly)
        {
            _settingsMain = settingsMain;

            groupBoxLocalCashProfile.Enabled = !isReadonly;
            buttonOk.Visible = !isReadonly;

            _cashProfileList = settingsMain.GetCashProfileList();
            // The data source is bound before InitControls so that the saved profile can be
            // selected among the bound items.
            ctlCashDeskProfile.DataSource = _cashProfileList;

            InitControls();

            return ShowDialog();
        }

        private void InitControls()
        {
            var profile = _settingsMain.ReceiptProfileInfo;

            if (profile != null)
            {
                ctlCashDeskProfile.SelectedValue = profile.ProfileID;
            }

            ctlServerPort.Text = _settingsMain.ServerPort.ToString(System.Globalization.CultureInfo.InvariantCulture);
            ctlSareaId.Text = _settingsMain.SareaId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            ctlSystemId.Text = _settingsMain.SystemId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The "0" format writes plain integer digits, e.g. 1234 becomes "1234".
            ctlCashierPsw.Text = _settingsMain.CashierId.ToString("0");
            ctlServerAddress.Text = _settingsMain.ServerAddress;
        }

        /// <summary>
        /// Checks fields in a fixed order, warns only about the first one that fails, and returns
        /// false. Port, area and address are trimmed in place, so the trimmed text is what later
        /// gets saved.
        /// </summary>
        private bool ValidateSettings()
        {
            ctlServerPort.Text = ctlServerPort.Text.Trim();
            ctlSareaId.Text = ctlSareaId.Text.Trim();
            ctlServerAddress.Text = ctlServerAddress.Text.Trim();
            
            if (ctlCashDeskProfile.SelectedItem == null)
            {
                MPMessage.ShowWarning(CultureStrings.ProfileNotSelected);
                return false;
            }

            int serverPort;

            // Only text that parses to a positive number passes, e.g. "0", "-5" or "abc" are
            // rejected.
            if (!int.TryParse(ctlServerPort.Text, out serverPort) || serverPort <= 0)
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidServerPortNum);
                return false;
            }

            int sareaId;

            if (!int.TryParse(ctlSareaId.Text, out sareaId) || sareaId <= 0)
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidSareaId);
                return false;
            }

            int systemId;

            if (!int.TryParse(ctlSystemId.Text, out systemId) || systemId <= 0)
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidSystemId);
                return false;
            }

            int cashierPsw;

            // The length test runs on the raw text, so "0123" passes and is saved as 123, which
            // InitControls later shows as "123".
            if (string.IsNullOrEmpty(ctlCashierPsw.Text.Trim()) || ctlCashierPsw.Text.Length < 4 || !int.TryParse(ctlCashierPsw.Text, out cashierPsw))
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidCashierPsw);
                return false;
            }

            if (string.IsNullOrEmpty(ctlServerAddress.Text.Trim()))
            {
                MPMessage.YesNoWarning(CultureStrings.InvalidServerAddress);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs for every close, but only an OK result is validated; setting e.Cancel keeps the
        /// dialog open with the user's input.
        /// </summary>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                return;
            }

            if (!ValidateSettings())
            {
                e.Cancel = true;
                return;
            }

            // ValidateSettings has already rejected a missing selection, so the cast sees a
            // profile here.
            _settingsMain.CashProfileId = ((CashProfileInfo) ctlCashDeskProfile.SelectedItem)?.ProfileID;
            // These conversions reuse text that ValidateSettings already parsed, so they succeed.
            _settingsMain.ServerPort = Convert.ToInt32(ctlServerPort.Text);
            _settingsMain.SystemId = Convert.ToInt32(ctlSystemId.Text);
            _settingsMain.SareaId = Convert.ToInt32(ctlSareaId.Text);
            _settingsMain.CashierId = Convert.ToInt32(ctlCashierPsw.Text);
            _settingsMain.ServerAddress = ctlServerAddress.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of the controls; AcceptButton and CancelButton make Enter and Esc act as OK and
        /// Cancel, and the FormClosing handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            groupBoxLocalCashProfile = new GroupBox();
            ctlCashierPsw = new TextBox();
            label6 = new Label();
            ctlSystemId = new TextBox();
            label3 = new Label();
            ctlSareaId = new TextBox();
            label2 = new Label();
            ctlCashDeskProfile = new ComboBox();
            label1 = new Label();
            ctlServerPort = new TextBox();
            label9 = new Label();
            buttonOk = new Button();
            buttonCancel = new Button();
            label4 = new Label();
            ctlServerAddress = new TextBox();
            groupBoxLocalCashProfile.SuspendLayout();
            SuspendLayout();

            // groupBoxLocalCashProfile
            groupBoxLocalCashProfile.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            groupBoxLocalCashProfile.Controls.Add(label4);
            groupBoxLocalCashProfile.Controls.Add(ctlServerAddress);
            groupBoxLocalCashProfile.Controls.Add(ctlCashierPsw);
            groupBoxLocalCashProfile.Controls.Add(label6);
            groupBoxLocalCashProfile.Controls.Add(ctlSystemId);
            groupBoxLocalCashProfile.Controls.Add(label3);
            groupBoxLocalCashProfile.Controls.Add(ctlSareaId);
            groupBoxLocalCashProfile.Controls.Add(label2);
            groupBoxLocalCashProfile.Controls.Add(ctlCashDeskProfile);
            groupBoxLocalCashProfile.Controls.Add(label1);
            groupBoxLocalCashProfile.Controls.Add(ctlServerPort);
            groupBoxLocalCashProfile.Controls.Add(label9);
            groupBoxLocalCashProfile.Location = new Point(12, 12);
            groupBoxLocalCashProfile.Name = "groupBoxLocalCashProfile";
            groupBoxLocalCashProfile.Size = new Size(391, 170);
            groupBoxLocalCashProfile.TabIndex = 2;
            groupBoxLocalCashProfile.TabStop = false;

            // ctlCashierPsw
            ctlCashierPsw.Location = new Point(215, 142);
            ctlCashierPsw.Name = "ctlCashierPsw";
            ctlCashierPsw.PasswordChar = '*';
            ctlCashierPsw.Size = new Size(170, 20);
            ctlCashierPsw.TabIndex = 4;

            // label6
            label6.AutoSize = true;
            label6.Location = new Point(6, 145);
            label6.Name = "label6";
            label6.Size = new Size(93, 13);
            label6.TabIndex = 13;
            label6.Text = "Пароль кассира:";
            label6.TextAlign = ContentAlignment.TopRight;

            // ctlSystemId
            ctlSystemId.Location = new Point(215, 116);
            ctlSystemId.Name = "ctlSystemId";
            ctlSystemId.Size = new Size(170, 20);
            ctlSystemId.TabIndex = 3;

            // label3
            label3.AutoSize = true;
            label3.Location = new Point(6, 119);
            label3.Name = "label3";
            label3.Size = new Size(79, 13);
            label3.TabIndex = 7;
            label3.Text = "Номер кассы:";
            label3.TextAlign = ContentAlignment.TopRight;

            // ctlSareaId
            ctlSareaId.Location = new Point(215, 90);
            ctlSareaId.Name = "ctlSareaId";
            ctlSareaId.Size = new Size(170, 20);
            ctlSareaId.TabIndex = 2;

            // label2
            label2.AutoSize = true;
            label2.Location = new Point(6, 93);
            label2.Name = "label2";
            label2.Size = new Size(147, 13);
            label2.TabIndex = 5;
            label2.Text = "Номер торговой плащадки:";
            label2.TextAlign = ContentAlignment.TopRight;

            // ctlCashDeskProfile
            ctlCashDeskProfile.DisplayMember = "ProfileName";
            ctlCashDeskProfile.DropDownStyle = ComboBoxStyle.DropDownList;
            ctlCashDeskProfile.FormattingEnabled = true;
            ctlCashDeskProfile.Location = new Point(103, 63);
            ctlCashDeskProfile.Name = "ctlCashDeskProfile";
            ctlCashDeskProfile.Size = new Size(282, 21);
            ctlCashDeskProfile.TabIndex = 1;
            ctlCashDeskProfile.ValueMember = "ProfileId";

            // label1
            label1.AutoSize = true;
            label1.Location = new Point(6, 40);
            label1.Name = "label1";
            label1.Size = new Size(185, 13);
            label1.TabIndex = 3;
            label1.Text = "Порт взаимодействия с сервисом:";
            label1.TextAlign = ContentAlignment.TopRight;

            // ctlServerPort
            ctlServerPort.Location = new Point(215, 37);
            ctlServerPort.Name = "ctlServerPort";
            ctlServerPort.Size = new Size(170, 20);
            ctlServerPort.TabIndex = 0;

            // label9
            label9.AutoSize = true;
            label9.Location = new Point(6, 66);
            label9.Name = "label9";
            label9.Size = new Size(91, 13);
            label9.TabIndex = 0;
            label9.Text = "Профиль кассы:";
            label9.TextAlign = ContentAlignment.TopRight;

            // buttonOk
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.Location = new Point(188, 188);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(104, 26);
            buttonOk.TabIndex = 10;
            buttonOk.Text = "Принять";

            // buttonCancel
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(298, 188);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(104, 26);
            buttonCancel.TabIndex = 11;
            buttonCancel.Text = "Отменить";

            // label4
            label4.AutoSize = true;
            label4.Location = new Point(6, 14);
            label4.Name = "label4";
            label4.Size = new Size(191, 13);
            label4.TabIndex = 15;
            label4.Text = "Адрес взаимодействия с сервисом:";
            label4.TextAlign = ContentAlignment.TopRight;

            // ctlServerAddress
            ctlServerAddress.Location = new Point(215, 11);
            ctlServerAddress.Name = "ctlServerAddress";
            ctlServerAddress.Size = new Size(170, 20);
            ctlServerAddress.TabIndex = 14;

            // SettingsForm
            AcceptButton = buttonOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(414, 226);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(groupBoxLocalCashProfile);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Настройки сервера  POSBC";
            FormClosing += new FormClosingEventHandler(SettingsForm_FormClosing);
            groupBoxLocalCashProfile.ResumeLayout(false);
            groupBoxLocalCashProfile.PerformLayout();
            ResumeLayout(false);
        }
    }
}
