using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.Authentication
{
	/// <summary>
	/// Password dialog of the locked console. After too many wrong attempts it is shown with its
	/// input disabled for <see cref="SleepTime"/> milliseconds.
	/// </summary>
	internal class AuthenticationForm : Form
	{
		private	static	int					sleepTime;
		private	static	AuthenticationForm	currentForm;

		private	Label		promptLabel;
		private	TextBox		passwordTextBox;
		private	Button		okButton;
		private	Button		cancelButton;
		private	Timer		sleepTimer;

		private AuthenticationForm(bool needToSleep)
		{
			InitializeComponent();

			if (needToSleep && sleepTime > 0)
			{
				SetInputEnabled(false);
				sleepTimer = new Timer();
				sleepTimer.Interval = sleepTime;
				sleepTimer.Tick += new EventHandler(sleepTimer_Tick);
				sleepTimer.Start();
			}
		}

		/// <summary>
		/// Time (ms) the input stays disabled after too many wrong attempts
		/// </summary>
		public static int SleepTime
		{
			get { return sleepTime; }
			set { sleepTime = value; }
		}

		/// <summary>
		/// Asks the password
		/// </summary>
		/// <param name="password">Entered password</param>
		/// <param name="needToSleep">Disable the input for <see cref="SleepTime"/> first</param>
		/// <param name="ownerForm">Owner of the dialog</param>
		/// <returns><b>true</b> if the user confirmed the input, <b>false</b> if cancelled</returns>
		public static bool GetPassword(out string password, bool needToSleep, Form ownerForm)
		{
			using (AuthenticationForm form = new AuthenticationForm(needToSleep))
			{
				currentForm = form;
				try
				{
					DialogResult result = form.ShowDialog(ownerForm);
					password = form.passwordTextBox.Text;
					return result == DialogResult.OK;
				}
				finally
				{
					currentForm = null;
				}
			}
		}

		/// <summary>
		/// Brings the open dialog, if any, to the front
		/// </summary>
		public static void ShowForm()
		{
			AuthenticationForm form = currentForm;
			if (form != null && form.Visible)
			{
				form.Activate();
				form.passwordTextBox.Focus();
			}
		}

		private void SetInputEnabled(bool enabled)
		{
			passwordTextBox.Enabled = enabled;
			okButton.Enabled = enabled;
		}

		private void sleepTimer_Tick(object sender, EventArgs e)
		{
			sleepTimer.Stop();
			SetInputEnabled(true);
			passwordTextBox.Focus();
		}

		private void InitializeComponent()
		{
			promptLabel = new Label();
			passwordTextBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();

			promptLabel.Text = CultureStrings.AuthenticationFormPrompt;
			promptLabel.SetBounds(12, 12, 260, 20);

			passwordTextBox.Name = "passwordTextBox";
			passwordTextBox.UseSystemPasswordChar = true;
			passwordTextBox.SetBounds(12, 36, 260, 20);

			okButton.Name = "okButton";
			okButton.Text = CultureStrings.OkButtonText;
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(116, 68, 75, 25);

			cancelButton.Name = "cancelButton";
			cancelButton.Text = CultureStrings.CancelButtonText;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(197, 68, 75, 25);

			Text = CultureStrings.AuthenticationFormCaption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(284, 105);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.Add(promptLabel);
			Controls.Add(passwordTextBox);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && sleepTimer != null)
			{
				sleepTimer.Dispose();
				sleepTimer = null;
			}
			base.Dispose(disposing);
		}
	}
}
