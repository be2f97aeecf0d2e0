/*
 * Modal password dialog. Execute clears and focuses the masked box and shows the form; the caller
 * reads Password afterwards. Enter and Escape act as OK and Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Вход пользователя: пароль SAUSER.
	/// </summary>
	internal class LogonForm : Form
	{
		private Label lblPassword;
		private TextBox ctlPassword;
		private Button btnOK;
		private Button btnCancel;

		public LogonForm()
		{
			InitializeComponent();
		}

		public string Password
		{
			// The text stays readable after the dialog closes until the next Execute clears it.
			get { return ctlPassword.Text; }
		}

		public DialogResult Execute()
		{
			ctlPassword.Text = "";
			ctlPassword.Select();
			return ShowDialog();
		}

		private void InitializeComponent()
		{
			this.lblPassword = new Label();
			this.ctlPassword = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblPassword.Location = new Point(12, 15);
			this.lblPassword.Size = new Size(60, 20);
			this.lblPassword.Text = "Пароль:";
			this.ctlPassword.Location = new Point(80, 12);
			this.ctlPassword.Name = "ctlPassword";
			this.ctlPassword.Size = new Size(190, 20);
			this.ctlPassword.UseSystemPasswordChar = true;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(110, 45);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(195, 45);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Отмена";
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(284, 80);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.ctlPassword);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LogonForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Вход в систему";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
