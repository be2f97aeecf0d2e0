/*
 * Modal dialog that edits a SettingsMain object: the selected cash profile, the server port and a
 * yes/no flag for check digits in barcodes. Execute loads the profile list, copies current values
 * into the controls and shows the form. When it closes with OK, ValidateSettings runs; a failure
 * cancels the close, otherwise the values are written back to SettingsMain. The chosen profile
 * lives in ctlCashProfile.Tag between the picker and the close handler.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ServerNewlandService
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using QuaneRen.MP2003.Wrappers;
	using QuaneRen.Globals;
	using QuaneRen.Globals.Forms;

	internal class SettingsForm : Form
	{
		#region Components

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
		#endregion

		#region Fields

		/// <summary>
		/// The two option strings for the check-digit parameter; the value saved at close is true
		/// only when the selected text equals _yes.
		/// </summary>
		private readonly string _yes = "Да";
		private readonly string _no = "Нет";
		private SettingsMain _settingsMain;
		/// <summary>
		/// Filled in Execute; while it is empty the profile picker refuses to open.
		/// </summary>
		private List<CashProfileInfo> _cashProfileList = new List<CashProfileInfo>();

		#endregion Fields

		#region Constructors

		public SettingsForm()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Methods

		public DialogResult Execute(SettingsMain settingsMain, bool isReadonly)
		{
			_settingsMain = settingsMain;
			// Disabling the input panels disables their controls, and OK is hidden, so nothing is
			// saved.
			panel2.Enabled = !isReadonly;
			panel3.Enabled = !isReadonly;
			buttonOk.Visible = !isReadonly;

			_cashProfileList = settingsMain.GetCashProfileList();
			InitControls();

			return ShowDialog();
		}

		private void InitControls()
		{
			ctlCashProfile.Text = "";
			// A null Tag means no profile is chosen, which ValidateSettings rejects.
			ctlCashProfile.Tag = null;
			var profileInfo = _settingsMain.ReceiptProfileInfo;
			if (profileInfo != null)
			{
				ctlCashProfile.Text = profileInfo.ProfileName;
				ctlCashProfile.Tag = profileInfo;
			}

			//Настройки
			ctlServerPortNum.Text = _settingsMain.ServerPort.ToString(CultureInfo.InvariantCulture);
			parametersPanel.Parameters = new[] { 
				new Parameter(0, _settingsMain.IsCheckDigit? _yes : _no, new[] {_yes, _no}, "Штрихкод в БД с контрольным символом")
			};
		}

		private bool ValidateSettings()
		{
			// The trimmed text is written back, so the Convert.ToInt32 at close parses the same
			// text that was checked.
			ctlServerPortNum.Text = ctlServerPortNum.Text.Trim();

			if (ctlCashProfile.Tag == null)
			{
				MPMessage.ShowWarning(CultureStrings.ProfileIsNotSelected);
				return false;
			}

			int serverPortNum;
			// Accepts 1 to 65535: " 8080 " passes after trimming, while "0" or "70000" fail.
			if (!Int32.TryParse(ctlServerPortNum.Text, out serverPortNum)
				|| serverPortNum <= 0 || serverPortNum > 65535)
			{
				MPMessage.YesNoWarning(CultureStrings.InvaidServerPortNum);
				return false;
			}

			return true;
		}

		#endregion Methods

		#region Events
		private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel or any other non-OK close skips validation and leaves SettingsMain untouched.
			if (DialogResult != DialogResult.OK)
				return;

			if (!ValidateSettings())
			{
				// Keeps the dialog open so the user can correct the input.
				e.Cancel = true;
				return;
			}

			var profileInfo = (CashProfileInfo)ctlCashProfile.Tag;
			_settingsMain.CashProfileId = profileInfo.ProfileID;

			_settingsMain.ServerPort = Convert.ToInt32(ctlServerPortNum.Text);
			// Index 0 is the single parameter created in InitControls.
			_settingsMain.IsCheckDigit = parametersPanel.Parameters[0].StringValue == _yes;
		}
		#endregion Events

		#region Ctls Events

		private void btnSelectCashProfile_Click(object sender, EventArgs e)
		{
			if (_cashProfileList.Count == 0)
			{
				MPMessage.ShowInfo(CultureStrings.ProfileListIsEmpty);
				return;
			}

			var profileInfo = (CashProfileInfo)ctlCashProfile.Tag;
			// The current profile's ID, or null when none is chosen, goes to the picker along with
			// the list.
			int? profileId = null;
			if (profileInfo != null)
				profileId = profileInfo.ProfileID;

			var form = new CashProfileForm();
			if (form.Execute(profileId, _cashProfileList) != DialogResult.OK)
				return;

			ctlCashProfile.Text = form.CashProfile.ProfileName;
			ctlCashProfile.Tag = form.CashProfile;
		}

		#endregion Ctls Events

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			panel1 = new Panel();
			buttonOk = new Button();
			buttonCancel = new Button();
			panel2 = new Panel();
			groupBoxLocalCashProfile = new GroupBox();
			btnSelectCashProfile = new Button();
			label9 = new Label();
			ctlCashProfile = new TextBox();
			ctlServerPortNum = new TextBox();
			label1 = new Label();
			panel3 = new Panel();
			parametersPanel = new ParametersPanel(components);
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			groupBoxLocalCashProfile.SuspendLayout();
			panel3.SuspendLayout();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.BorderStyle = BorderStyle.FixedSingle;
			panel1.Controls.Add(buttonOk);
			panel1.Controls.Add(buttonCancel);
			panel1.Dock = DockStyle.Bottom;
			panel1.Location = new System.Drawing.Point(0, 236);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(397, 49);
			panel1.TabIndex = 2;
			// 
			// buttonOk
			// 
			buttonOk.Anchor = AnchorStyles.Bottom;
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new System.Drawing.Point(59, 12);
			buttonOk.Name = "buttonOk";
			buttonOk.Size = new System.Drawing.Size(104, 26);
			buttonOk.TabIndex = 0;
			buttonOk.Text = "Принять";
			// 
			// buttonCancel
			// 
			buttonCancel.Anchor = AnchorStyles.Bottom;
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(232, 12);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new System.Drawing.Size(104, 26);
			buttonCancel.TabIndex = 1;
			buttonCancel.Text = "Отменить";
			// 
			// panel2
			// 
			panel2.BorderStyle = BorderStyle.FixedSingle;
			panel2.Controls.Add(groupBoxLocalCashProfile);
			panel2.Controls.Add(ctlServerPortNum);
			panel2.Controls.Add(label1);
			panel2.Dock = DockStyle.Top;
			panel2.Location = new System.Drawing.Point(0, 0);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(397, 97);
			panel2.TabIndex = 3;
			// 
			// groupBoxLocalCashProfile
			// 
			groupBoxLocalCashProfile.Controls.Add(btnSelectCashProfile);
			groupBoxLocalCashProfile.Controls.Add(label9);
			groupBoxLocalCashProfile.Controls.Add(ctlCashProfile);
			groupBoxLocalCashProfile.Location = new System.Drawing.Point(2, 4);
			groupBoxLocalCashProfile.Name = "groupBoxLocalCashProfile";
			groupBoxLocalCashProfile.Size = new System.Drawing.Size(391, 55);
			groupBoxLocalCashProfile.TabIndex = 1;
			groupBoxLocalCashProfile.TabStop = false;
			groupBoxLocalCashProfile.Text = "Локальный профиль:";
			// 
			// btnSelectCashProfile
			// 
			btnSelectCashProfile.Location = new System.Drawing.Point(283, 17);
			btnSelectCashProfile.Name = "btnSelectCashProfile";
			btnSelectCashProfile.Size = new System.Drawing.Size(102, 23);
			btnSelectCashProfile.TabIndex = 1;
			btnSelectCashProfile.Text = "Выбрать...";
			btnSelectCashProfile.UseVisualStyleBackColor = true;
			btnSelectCashProfile.Click += new EventHandler(btnSelectCashProfile_Click);
			// 
			// label9
			// 
			label9.AutoSize = true;
			label9.Location = new System.Drawing.Point(10, 22);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(56, 13);
			label9.TabIndex = 0;
			label9.Text = "Профиль:";
			label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// ctlCashProfile
			// 
			ctlCashProfile.Enabled = false;
			ctlCashProfile.Location = new System.Drawing.Point(71, 19);
			ctlCashProfile.Name = "ctlCashProfile";
			ctlCashProfile.Size = new System.Drawing.Size(206, 20);
			ctlCashProfile.TabIndex = 0;
			// 
			// ctlServerPortNum
			// 
			ctlServerPortNum.Location = new System.Drawing.Point(43, 67);
			ctlServerPortNum.MaxLength = 5;
			ctlServerPortNum.Name = "ctlServerPortNum";
			ctlServerPortNum.Size = new System.Drawing.Size(100, 20);
			ctlServerPortNum.TabIndex = 0;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(3, 70);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(35, 13);
			label1.TabIndex = 0;
			label1.Text = "Порт:";
			// 
			// panel3
			// 
			panel3.BorderStyle = BorderStyle.FixedSingle;
			panel3.Controls.Add(parametersPanel);
			panel3.Dock = DockStyle.Fill;
			panel3.Location = new System.Drawing.Point(0, 97);
			panel3.Name = "panel3";
			panel3.Size = new System.Drawing.Size(397, 139);
			panel3.TabIndex = 4;
			// 
			// parametersPanel
			// 
			parametersPanel.AutoScroll = true;
			parametersPanel.ContlolBorderStyle = BorderStyle.FixedSingle;
			parametersPanel.InputLeght = 250;
			parametersPanel.IsReadonly = false;
			parametersPanel.Location = new System.Drawing.Point(2, 0);
			parametersPanel.Name = "parametersPanel";
			parametersPanel.Parameters = new Parameter[] {
        };
			parametersPanel.Size = new System.Drawing.Size(390, 131);
			parametersPanel.TabIndex = 1;
			// 
			// SettingsForm
			// 
			AcceptButton = buttonOk;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = buttonCancel;
			ClientSize = new System.Drawing.Size(397, 285);
			Controls.Add(panel3);
			Controls.Add(panel2);
			Controls.Add(panel1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SettingsForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Настройки сервера киосков NewLand";
			FormClosing += new FormClosingEventHandler(SettingsForm_FormClosing);
			panel1.ResumeLayout(false);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			groupBoxLocalCashProfile.ResumeLayout(false);
			groupBoxLocalCashProfile.PerformLayout();
			panel3.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code
	}
}
