/*
 * Builds a modal password prompt entirely in code. The constructor lays out a prompt label, a
 * masked text box, a red error label and OK and Cancel buttons. Execute stores the expected
 * password, clears any earlier input and error text, then shows the dialog. The OK handler
 * compares the typed text with the stored password and sets DialogResult.OK only on a match; a
 * mismatch keeps the dialog open. Because Execute resets the fields on each call, one instance can
 * be shown again and again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Вход в приложение: модальное окно ввода пароля. Закрывается с OK только верным паролем,
	/// с Cancel - кнопкой отмены.
	/// </summary>
	public class PasswordForm : Form
	{
		#region Members

		private readonly Label lblPrompt;
		private readonly Label lblError;
		private readonly TextBox tbPassword;
		/// <summary>
		/// Expected password for the current Execute call; it is never null, because Execute
		/// replaces null with an empty string.
		/// </summary>
		private string password;

		#endregion

		#region Constructor

		public PasswordForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(300, 110);

			lblPrompt = new Label();
			lblPrompt.SetBounds(12, 12, 276, 20);
			lblPrompt.Text = "Пароль:";

			tbPassword = new TextBox();
			tbPassword.SetBounds(12, 34, 276, 20);
			tbPassword.UseSystemPasswordChar = true;

			lblError = new Label();
			lblError.SetBounds(12, 58, 120, 40);
			lblError.ForeColor = Color.Red;

			Button btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.SetBounds(132, 74, 75, 25);
			// OK has no DialogResult of its own, so clicking it or pressing Enter closes the
			// dialog only when btnOk_Click sets one.
			btnOk.Click += new EventHandler(btnOk_Click);

			Button btnCancel = new Button();
			btnCancel.Text = "Отмена";
			btnCancel.SetBounds(213, 74, 75, 25);
			// Cancel closes the dialog directly with DialogResult.Cancel, and Escape does the same
			// through CancelButton.
			btnCancel.DialogResult = DialogResult.Cancel;

			Controls.Add(lblPrompt);
			Controls.Add(tbPassword);
			Controls.Add(lblError);
			Controls.Add(btnOk);
			Controls.Add(btnCancel);
			AcceptButton = btnOk;
			CancelButton = btnCancel;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Показывает окно с заголовком caption и ждёт пароля password: OK - введён верный
		/// пароль, Cancel - вход отменён.
		/// </summary>
		public DialogResult Execute(string caption, string password)
		{
			// With a null or empty password, an empty entry is accepted.
			this.password = password ?? string.Empty;
			Text = caption;
			tbPassword.Text = string.Empty;
			lblError.Text = string.Empty;
			return ShowDialog();
		}

		#endregion

		#region Control event handling

		private void btnOk_Click(object sender, EventArgs e)
		{
			// This is an exact, case-sensitive string comparison. On a mismatch the field is
			// cleared and focused so the user can retry inside the same dialog.
			if (tbPassword.Text != password)
			{
				lblError.Text = "Неверный пароль";
				tbPassword.Text = string.Empty;
				tbPassword.Focus();
				return;
			}

			DialogResult = DialogResult.OK;
		}

		#endregion
	}
}
