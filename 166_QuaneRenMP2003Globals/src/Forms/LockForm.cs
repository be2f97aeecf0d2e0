/*
 * Locks an owner window behind a topmost password prompt until the matching password is typed.
 * Lock stores the owner and password, disables the owner and shows the prompt. The OK button, also
 * triggered by Enter through AcceptButton, compares the typed text with the stored password. A
 * match hides the prompt, re-enables the owner and raises Unlocked; a mismatch clears the text and
 * shows an error.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Блокировка приложения: окно поверх главного окна, которое снимается только вводом пароля.
	/// Пока приложение заблокировано, главное окно недоступно.
	/// </summary>
	public class LockForm : Form
	{
		#region Members

		private readonly Label lblPrompt;
		private readonly Label lblError;
		private readonly TextBox tbPassword;
		private Form lockedForm;
		/// <summary>
		/// Text that unlocks; a null password passed to Lock becomes empty, so an empty entry then
		/// unlocks.
		/// </summary>
		private string password;
		private bool isLocked;

		#endregion

		#region Events

		/// <summary>
		/// Блокировка снята верным паролем.
		/// </summary>
		public event EventHandler Unlocked;

		#endregion

		#region Constructor

		public LockForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			TopMost = true;
			ClientSize = new Size(300, 110);

			lblPrompt = new Label();
			lblPrompt.SetBounds(12, 12, 276, 20);
			lblPrompt.Text = "Пароль:";

			tbPassword = new TextBox();
			tbPassword.SetBounds(12, 34, 276, 20);
			tbPassword.UseSystemPasswordChar = true;

			lblError = new Label();
			lblError.SetBounds(12, 58, 180, 40);
			lblError.ForeColor = Color.Red;

			Button btnUnlock = new Button();
			btnUnlock.Text = "OK";
			btnUnlock.SetBounds(213, 74, 75, 25);
			btnUnlock.Click += new EventHandler(btnUnlock_Click);

			Controls.Add(lblPrompt);
			Controls.Add(tbPassword);
			Controls.Add(lblError);
			Controls.Add(btnUnlock);
			AcceptButton = btnUnlock;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Заблокировано ли приложение.
		/// </summary>
		public bool IsLocked
		{
			get { return isLocked; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Блокирует окно owner: делает его недоступным и показывает окно ввода пароля с
		/// заголовком caption. Снять блокировку можно только паролем password.
		/// </summary>
		public void Lock(Form owner, string caption, string password)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");

			this.password = password ?? string.Empty;
			this.lockedForm = owner;
			this.isLocked = true;

			Text = caption;
			tbPassword.Text = string.Empty;
			lblError.Text = string.Empty;

			// The owner is disabled instead of showing this form modally, so Lock returns at once
			// and the caller keeps running.
			owner.Enabled = false;
			Show();
			Activate();
			tbPassword.Focus();
		}

		#endregion

		#region Control event handling

		private void btnUnlock_Click(object sender, EventArgs e)
		{
			// Ignores clicks once unlocked, so Unlocked is raised at most once per Lock.
			if (!isLocked)
				return;

			// Ordinal string comparison; a wrong entry leaves the owner disabled.
			if (tbPassword.Text != password)
			{
				lblError.Text = "Неверный пароль";
				tbPassword.Text = string.Empty;
				tbPassword.Focus();
				return;
			}

			isLocked = false;
			tbPassword.Text = string.Empty;
			Hide();
			if (lockedForm != null)
				lockedForm.Enabled = true;
			lockedForm = null;

			// The delegate is copied first so that a handler unsubscribing between the check and
			// the call cannot cause a null call.
			EventHandler handler = Unlocked;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion
	}
}
