/*
 * Modal dialog that returns a password entered twice, handing it back through an out argument. OK
 * accepts only when both boxes hold exactly the same text; otherwise it warns and stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport
{
	/// <summary>
	/// Sets the console password: the password and its confirmation must match.
	/// </summary>
	internal class PasswordSettingsForm : Form
	{
		private Label passwordLabel;
		private TextBox passwordTextBox;
		private Label confirmationLabel;
		private TextBox confirmationTextBox;
		private Button okButton;
		private Button cancelButton;

		private PasswordSettingsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the dialog
		/// </summary>
		/// <param name="password">Entered password</param>
		/// <returns><b>true</b> if the password is set</returns>
		public static bool SetPassword(out string password)
		{
			// Stays null unless the dialog ends with OK. An empty password is accepted when both
			// boxes are empty.
			password = null;
			using (PasswordSettingsForm form = new PasswordSettingsForm())
			{
				if (ConsoleBaseServicesHelper.Instance.ModalFormController.ShowModalForm(form) != DialogResult.OK)
					return false;

				// Read inside the using block, before the form is disposed.
				password = form.passwordTextBox.Text;
				return true;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// The comparison is ordinal and case-sensitive.
			if (passwordTextBox.Text != confirmationTextBox.Text)
			{
				MPMessage.ShowWarning(this, CultureStrings.PasswordsAreDifferent);
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Both boxes mask their input, and only Cancel or Escape close the dialog without the
		/// match check.
		/// </summary>
		private void InitializeComponent()
		{
			passwordLabel = new Label();
			passwordTextBox = new TextBox();
			confirmationLabel = new Label();
			confirmationTextBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();

			passwordLabel.Text = "Пароль:";
			passwordLabel.SetBounds(12, 15, 110, 20);
			passwordTextBox.UseSystemPasswordChar = true;
			passwordTextBox.SetBounds(128, 12, 180, 20);

			confirmationLabel.Text = "Подтверждение:";
			confirmationLabel.SetBounds(12, 44, 110, 20);
			confirmationTextBox.UseSystemPasswordChar = true;
			confirmationTextBox.SetBounds(128, 41, 180, 20);

			okButton.Text = "OK";
			okButton.SetBounds(152, 76, 75, 25);
			okButton.Click += new EventHandler(okButton_Click);

			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(233, 76, 75, 25);

			Text = "Пароль консоли";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 113);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] {
				passwordLabel, passwordTextBox, confirmationLabel, confirmationTextBox, okButton, cancelButton });
		}
	}
}
