/*
 * A modal dialog that asks for a password and compares the entry with the Password property.
 * Execute clears the box, shows the dialog and reports success only when OK was pressed and the
 * text matches.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.CashDesk.Globals.Forms
{
	/// <summary>
	/// Запрос пароля администратора: Execute - введён ли пароль Password (пароль профиля).
	/// </summary>
	public class AdminPasswordForm : LocalizableForm
	{
		private Label promptLabel;
		private TextBox passwordBox;
		private Button okButton;
		private Button cancelButton;
		private string password = string.Empty;

		public AdminPasswordForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			promptLabel = new Label();
			passwordBox = new TextBox();
			okButton = new FlatButton();
			cancelButton = new FlatButton();
			SuspendLayout();

			promptLabel.Location = new Point(12, 12);
			promptLabel.Size = new Size(276, 20);
			promptLabel.Text = GetString(CashDeskStings.AdminPassword);

			passwordBox.Location = new Point(12, 36);
			passwordBox.Size = new Size(276, 22);
			passwordBox.PasswordChar = '*';

			okButton.Location = new Point(104, 68);
			okButton.Size = new Size(88, 28);
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;

			cancelButton.Location = new Point(200, 68);
			cancelButton.Size = new Size(88, 28);
			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;

			ClientSize = new Size(300, 108);
			Controls.Add(promptLabel);
			Controls.Add(passwordBox);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			Text = GetString(CashDeskStings.CashDesk);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			TopMost = true;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ResumeLayout(false);
		}

		/// <summary>
		/// Пароль, который надо ввести.
		/// </summary>
		public string Password
		{
			get { return password; }
			// Null is stored as an empty string, so the comparison in IsPasswordValid never sees
			// null.
			set { password = value == null ? string.Empty : value; }
		}

		/// <summary>
		/// Пароль, введённый в окне.
		/// </summary>
		public string EnteredPassword
		{
			get { return passwordBox.Text; }
			set { passwordBox.Text = value; }
		}

		/// <summary>
		/// Введённый пароль совпадает с Password.
		/// </summary>
		public bool IsPasswordValid
		{
			// The comparison is ordinal, so it is case-sensitive and character-exact.
			get { return string.Equals(passwordBox.Text, password, StringComparison.Ordinal); }
		}

		/// <summary>
		/// Показывает окно: true - нажат OK и пароль верен.
		/// </summary>
		public bool Execute()
		{
			// The box is cleared first, so text from an earlier call is not submitted again.
			passwordBox.Text = string.Empty;
			if (ShowDialog() != DialogResult.OK)
			{
				return false;
			}
			// A wrong entry shows an error once and returns false. Asking again is up to the
			// caller.
			if (!IsPasswordValid)
			{
				MessageForm msgForm = new MessageForm();
				msgForm.ShowError(GetString(CashDeskStings.WrongPassword));
				msgForm.Close();
				return false;
			}
			return true;
		}
	}
}
