/*
 * Dialog for the profile's ShowDocItemNum flag. Execute loads the flag into the check box and
 * shows the dialog. Only on OK does it write the flag back and save the profile; Retry and Cancel
 * return without saving.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.DocManager.Enviroment;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Настройки рабочего места. OK - настройки сохранены (нужен перезапуск), Retry - изменить
	/// подключение к базе данных, Cancel - без изменений.
	/// </summary>
	internal class SettingsForm : Form
	{
		private CheckBox ctlShowDocItemNum;
		private Button btnConnection, btnOK, btnCancel;

		public SettingsForm()
		{
			InitializeComponent();
		}

		public DialogResult Execute()
		{
			ctlShowDocItemNum.Checked = ProfileSettings.GetUniqueInstance().ShowDocItemNum;
			DialogResult result = ShowDialog();
			if (result == DialogResult.OK)
			{
				ProfileSettings.GetUniqueInstance().ShowDocItemNum = ctlShowDocItemNum.Checked;
				// The flag is written to the profile first, then the whole profile is saved.
				ProfileSettings.GetUniqueInstance().SaveProfile();
			}
			return result;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ctlShowDocItemNum = new CheckBox();
			this.ctlShowDocItemNum.Location = new Point(12, 12);
			this.ctlShowDocItemNum.Size = new Size(300, 20);
			this.ctlShowDocItemNum.Text = "Показывать номера позиций документа";
			this.ctlShowDocItemNum.Name = "ctlShowDocItemNum";
			this.btnConnection = new Button();
			this.btnConnection.DialogResult = DialogResult.Retry;
			this.btnConnection.Location = new Point(12, 48);
			this.btnConnection.Size = new Size(120, 23);
			this.btnConnection.Text = "Подключение...";
			this.btnConnection.Name = "btnConnection";
			this.btnOK = new Button();
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(156, 48);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Name = "btnOK";
			this.btnCancel = new Button();
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(237, 48);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Отмена";
			this.btnCancel.Name = "btnCancel";
			this.Controls.Add(this.ctlShowDocItemNum);
			this.Controls.Add(this.btnConnection);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(324, 83);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Настройки";
			this.ResumeLayout(false);
		}
	}
}
