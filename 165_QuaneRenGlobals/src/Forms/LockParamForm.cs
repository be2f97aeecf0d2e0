/*
 * A dialog for a lock password typed twice. Execute puts the current password into both boxes, so
 * OK without edits succeeds, then shows the form modally. The OK button carries no DialogResult:
 * okButton_Click sets DialogResult.OK, which closes the form, only when PasswordsMatch holds;
 * otherwise it warns and leaves the form open with the confirmation selected. Callers read
 * Password after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Окно задания пароля блокировки приложения. Пароль вводится дважды; окно
	/// закрывается по OK только если оба ввода совпадают.
	/// </summary>
	public class LockParamForm : Form
	{
		private Label passwordLabel;
		private TextBox passwordTextBox;
		private Label confirmLabel;
		private TextBox confirmTextBox;
		private Button okButton;
		private Button cancelButton;

		public LockParamForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.passwordLabel = new Label();
			this.passwordTextBox = new TextBox();
			this.confirmLabel = new Label();
			this.confirmTextBox = new TextBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			//
			// passwordLabel
			//
			this.passwordLabel.Location = new Point(12, 15);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new Size(110, 20);
			this.passwordLabel.Text = "Пароль:";
			this.passwordLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// passwordTextBox
			//
			this.passwordTextBox.Location = new Point(128, 15);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new Size(170, 20);
			this.passwordTextBox.TabIndex = 0;
			//
			// confirmLabel
			//
			this.confirmLabel.Location = new Point(12, 45);
			this.confirmLabel.Name = "confirmLabel";
			this.confirmLabel.Size = new Size(110, 20);
			this.confirmLabel.Text = "Подтверждение:";
			this.confirmLabel.TextAlign = ContentAlignment.MiddleLeft;
			//
			// confirmTextBox
			//
			this.confirmTextBox.Location = new Point(128, 45);
			this.confirmTextBox.Name = "confirmTextBox";
			this.confirmTextBox.PasswordChar = '*';
			this.confirmTextBox.Size = new Size(170, 20);
			this.confirmTextBox.TabIndex = 1;
			//
			// okButton
			//
			this.okButton.Location = new Point(142, 80);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler(this.okButton_Click);
			//
			// cancelButton
			//
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new Point(223, 80);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Отмена";
			//
			// LockParamForm
			//
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(310, 115);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.confirmTextBox);
			this.Controls.Add(this.confirmLabel);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.passwordLabel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LockParamForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Пароль блокировки";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// Введённый пароль (после закрытия по OK - подтверждённый).
		/// </summary>
		public string Password
		{
			get { return passwordTextBox.Text; }
		}

		/// <summary>
		/// Показывает окно с текущим паролем в обоих полях.
		/// </summary>
		/// <param name="password">Текущий пароль блокировки (может быть null)</param>
		public DialogResult Execute(string password)
		{
			// A null password shows as empty boxes, so OK then yields an empty Password, not null.
			passwordTextBox.Text = password == null ? String.Empty : password;
			confirmTextBox.Text = passwordTextBox.Text;
			return ShowDialog();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (!PasswordsMatch(passwordTextBox.Text, confirmTextBox.Text))
			{
				MPMessage.ShowWarning(this, "Пароль и подтверждение не совпадают.");
				confirmTextBox.Focus();
				confirmTextBox.SelectAll();
				return;
			}
			this.DialogResult = DialogResult.OK;
		}

		internal static bool PasswordsMatch(string password, string confirmation)
		{
			// Ordinal comparison: case and culture count, so "Abc" and "abc" differ, and two nulls
			// are equal.
			return String.Equals(password, confirmation, StringComparison.Ordinal);
		}
	}
}
