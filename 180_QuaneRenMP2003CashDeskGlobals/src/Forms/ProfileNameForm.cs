/*
 * Modal dialog that asks for a local profile name. Execute pre-fills the box with the given name,
 * shows the form and returns true only when OK closed it and the trimmed text is not empty.
 * ProfileName then gives that trimmed text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.CashDesk.Globals.Forms
{
	/// <summary>
	/// Ввод имени локального профиля.
	/// </summary>
	public class ProfileNameForm : LocalizableForm
	{
		private Label promptLabel;
		private TextBox nameBox;
		private Button okButton;
		private Button cancelButton;

		public ProfileNameForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			promptLabel = new Label();
			nameBox = new TextBox();
			okButton = new FlatButton();
			cancelButton = new FlatButton();
			SuspendLayout();

			promptLabel.Location = new Point(12, 12);
			promptLabel.Size = new Size(276, 20);
			promptLabel.Text = GetString(CashDeskStings.ProfileName);

			nameBox.Location = new Point(12, 36);
			nameBox.Size = new Size(276, 22);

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
			Controls.Add(nameBox);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			Text = GetString(CashDeskStings.ProfileName);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ResumeLayout(false);
		}

		/// <summary>
		/// Введённое имя.
		/// </summary>
		public string ProfileName
		{
			get { return nameBox.Text.Trim(); }
		}

		/// <summary>
		/// Показывает окно с именем name: true - введено непустое имя и нажат OK.
		/// </summary>
		public bool Execute(string name)
		{
			nameBox.Text = name;
			return ShowDialog() == DialogResult.OK && ProfileName.Length > 0;
		}
	}
}
