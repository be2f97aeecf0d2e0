/*
 * Dialog that edits a SettingsMain: Execute loads the cash profile list, copies the current
 * receipt profile and server port into the controls, optionally locks editing and shows the form
 * modally. The profile picker stores the chosen CashProfileInfo in ctlCashProfile.Tag. On OK, the
 * closing handler validates the input and writes the profile id and port back; invalid input keeps
 * the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Wrappers;
namespace ServerAndroidScannerService {
	internal class SettingsForm : Form {
		private SettingsMain _settingsMain;
		private IContainer components;
		private Panel panel1;
		private Button buttonOk;
		private Button buttonCancel;
		private Panel panel2;
		private Label label1;
		private TextBox ctlServerPortNum;
		private Panel panel3;
		private ParametersPanel parametersPanel;
		private GroupBox groupBoxLocalCashProfile;
		private Button btnSelectCashProfile;
		private Label label9;
		private TextBox ctlCashProfile;
		private string _yes = "Да";
		private string _no = "Нет";
		private List<CashProfileInfo> _cashProfileList = new List<CashProfileInfo>();

		public SettingsForm() {
			InitializeComponent();
		}

		public DialogResult Execute(SettingsMain settingsMain, bool isReadonly) {
			_settingsMain = settingsMain;
			// Disabling the edit panels blocks edits in every child control.
			panel2.Enabled = !isReadonly;
			panel3.Enabled = !isReadonly;
			buttonOk.Visible = !isReadonly;
			// Fetched once per Execute; the picker works only from this list.
			_cashProfileList = settingsMain.GetCashProfileList();
			InitControls();

			return ShowDialog();
		}

		private void InitControls() {
			ctlCashProfile.Text = "";
			// Tag holds the selected CashProfileInfo; null means no profile is selected, which
			// ValidateSettings rejects.
			ctlCashProfile.Tag = null;

			CashProfileInfo cashProfile = _settingsMain.ReceiptProfileInfo;
			if (cashProfile != null) {
				ctlCashProfile.Text = cashProfile.ProfileName;
				ctlCashProfile.Tag = cashProfile;
			}

			ctlServerPortNum.Text = _settingsMain.ServerPort.ToString(CultureInfo.InvariantCulture);
		}

		private bool ValidateSettings() {

			ctlServerPortNum.Text = ctlServerPortNum.Text.Trim();

			if (ctlCashProfile.Tag == null) {
				MPMessage.ShowWarning(CultureStrings.ProfileIsNotSelected);
				return false;
			}

			int portNum;
			// Accepts only 1–65535, so "0" or "70000" fail while "8080" passes.
			if ( !int.TryParse(ctlServerPortNum.Text, out portNum) || portNum <= 0 || portNum > 65535 ) {
				MPMessage.YesNoWarning(string.Format(CultureStrings.InvaidServerPortNum, ctlServerPortNum.Text));
				return false;
			}

			return true;
		}

		private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e) {
			// Cancel or closing the window skips validation and leaves SettingsMain unchanged.
			if (DialogResult != DialogResult.OK) {
				return;
			}

			if (!ValidateSettings()) {
				// Cancelling the close keeps the dialog open so the user can correct the input.
				e.Cancel = true;
				return;
			}

			var cashProfileInfo = (CashProfileInfo)ctlCashProfile.Tag;

			_settingsMain.CashProfileId = cashProfileInfo.ProfileID;
			// The text was already trimmed and parsed in ValidateSettings, so this conversion
			// gives the same validated value.
			_settingsMain.ServerPort = Convert.ToInt32(ctlServerPortNum.Text);
		}

		/// <summary>
		/// Выбрать профиль для работы с кассой
		/// </summary>
		private void btnSelectCashProfile_Click(object sender, EventArgs e) {
			if (_cashProfileList.Count == 0) {
				MPMessage.ShowInfo(CultureStrings.ProfileListIsEmpty);
				return;
			}

			var cashProfile = (CashProfileInfo)ctlCashProfile.Tag;

			// Null is passed when no profile is selected yet.
			int? NId = null;
			if (cashProfile != null) {
				NId = cashProfile.ProfileID;
			}

			CashProfileForm form = new CashProfileForm();
			if (form.Execute(NId, _cashProfileList) == DialogResult.OK) {
				ctlCashProfile.Text = form.CashProfile.ProfileName;
				ctlCashProfile.Tag = form.CashProfile;
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new Container();
			this.panel1 = new Panel();
			this.buttonOk = new Button();
			this.buttonCancel = new Button();
			this.panel2 = new Panel();
			this.groupBoxLocalCashProfile = new GroupBox();
			this.btnSelectCashProfile = new Button();
			this.label9 = new Label();
			this.ctlCashProfile = new TextBox();
			this.ctlServerPortNum = new TextBox();
			this.label1 = new Label();
			this.panel3 = new Panel();
			this.parametersPanel = new ParametersPanel(this.components);
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.groupBoxLocalCashProfile.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			//
			// panel1
			//
			this.panel1.BorderStyle = BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.buttonOk);
			this.panel1.Controls.Add(this.buttonCancel);
			this.panel1.Dock = DockStyle.Bottom;
			this.panel1.Location = new Point(0, 291);
			this.panel1.Margin = new Padding(4);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(525, 60);
			this.panel1.TabIndex = 2;
			//
			// buttonOk
			//
			this.buttonOk.Anchor = AnchorStyles.Bottom;
			this.buttonOk.DialogResult = DialogResult.OK;
			this.buttonOk.Location = new Point(77, 15);
			this.buttonOk.Margin = new Padding(4);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(139, 32);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "Принять";
			//
			// buttonCancel
			//
			this.buttonCancel.Anchor = AnchorStyles.Bottom;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(307, 15);
			this.buttonCancel.Margin = new Padding(4);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(139, 32);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Отменить";
			//
			// panel2
			//
			this.panel2.BorderStyle = BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.groupBoxLocalCashProfile);
			this.panel2.Controls.Add(this.ctlServerPortNum);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Dock = DockStyle.Top;
			this.panel2.Location = new Point(0, 0);
			this.panel2.Margin = new Padding(4);
			this.panel2.Name = "panel2";
			this.panel2.Size = new Size(525, 119);
			this.panel2.TabIndex = 3;
			//
			// groupBoxLocalCashProfile
			//
			this.groupBoxLocalCashProfile.Controls.Add(this.btnSelectCashProfile);
			this.groupBoxLocalCashProfile.Controls.Add(this.label9);
			this.groupBoxLocalCashProfile.Controls.Add(this.ctlCashProfile);
			this.groupBoxLocalCashProfile.Location = new Point(3, 5);
			this.groupBoxLocalCashProfile.Margin = new Padding(4);
			this.groupBoxLocalCashProfile.Name = "groupBoxLocalCashProfile";
			this.groupBoxLocalCashProfile.Padding = new Padding(4);
			this.groupBoxLocalCashProfile.Size = new Size(704, 68);
			this.groupBoxLocalCashProfile.TabIndex = 1;
			this.groupBoxLocalCashProfile.TabStop = false;
			this.groupBoxLocalCashProfile.Text = "Локальный профиль:";
			//
			// btnSelectCashProfile
			//
			this.btnSelectCashProfile.Location = new Point(378, 20);
			this.btnSelectCashProfile.Margin = new Padding(4);
			this.btnSelectCashProfile.Name = "btnSelectCashProfile";
			this.btnSelectCashProfile.Size = new Size(136, 28);
			this.btnSelectCashProfile.TabIndex = 1;
			this.btnSelectCashProfile.Text = "Выбрать...";
			this.btnSelectCashProfile.UseVisualStyleBackColor = true;
			this.btnSelectCashProfile.Click += new EventHandler(this.btnSelectCashProfile_Click);
			//
			// label9
			//
			this.label9.AutoSize = true;
			this.label9.Location = new Point(13, 27);
			this.label9.Margin = new Padding(4, 0, 4, 0);
			this.label9.Name = "label9";
			this.label9.Size = new Size(72, 17);
			this.label9.TabIndex = 0;
			this.label9.Text = "Профиль:";
			this.label9.TextAlign = ContentAlignment.TopRight;
			//
			// ctlCashProfile
			//
			this.ctlCashProfile.Enabled = false;
			this.ctlCashProfile.Location = new Point(95, 23);
			this.ctlCashProfile.Margin = new Padding(4);
			this.ctlCashProfile.Name = "ctlCashProfile";
			this.ctlCashProfile.Size = new Size(275, 22);
			this.ctlCashProfile.TabIndex = 0;
			//
			// ctlServerPortNum
			//
			this.ctlServerPortNum.Location = new Point(57, 82);
			this.ctlServerPortNum.Margin = new Padding(4);
			this.ctlServerPortNum.MaxLength = 5;
			this.ctlServerPortNum.Name = "ctlServerPortNum";
			this.ctlServerPortNum.Size = new Size(132, 22);
			this.ctlServerPortNum.TabIndex = 0;
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new Point(4, 86);
			this.label1.Margin = new Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(45, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "Порт:";
			//
			// panel3
			//
			this.panel3.BorderStyle = BorderStyle.FixedSingle;
			this.panel3.Controls.Add(this.parametersPanel);
			this.panel3.Dock = DockStyle.Fill;
			this.panel3.Location = new Point(0, 119);
			this.panel3.Margin = new Padding(4);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(525, 172);
			this.panel3.TabIndex = 4;
			//
			// parametersPanel
			//
			this.parametersPanel.AutoScroll = true;
			this.parametersPanel.ContlolBorderStyle = BorderStyle.FixedSingle;
			this.parametersPanel.InputLeght = 250;
			this.parametersPanel.IsReadonly = false;
			this.parametersPanel.Location = new Point(3, 0);
			this.parametersPanel.Margin = new Padding(4);
			this.parametersPanel.Name = "parametersPanel";
			this.parametersPanel.Parameters = new Parameter[0];
			this.parametersPanel.Size = new Size(521, 161);
			this.parametersPanel.TabIndex = 1;
			//
			// SettingsForm
			//
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(525, 351);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Margin = new Padding(4);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Настройки сервера кисоков Android";
			this.FormClosing += new FormClosingEventHandler(this.SettingsForm_FormClosing);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.groupBoxLocalCashProfile.ResumeLayout(false);
			this.groupBoxLocalCashProfile.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
