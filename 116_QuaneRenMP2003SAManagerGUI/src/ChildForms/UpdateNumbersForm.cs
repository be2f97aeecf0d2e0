/*
 * Dialog for one NUMBERS entry: a name and a decimal value. For modify, Load reads the record
 * through numbersDomain.IShowDomain and fills both boxes. OK runs Verify, then Add or Modify on
 * numbersDomain and mainDomain.Save, and closes with OK only on success. Two profile flags change
 * the checks: AllowWhitespaces keeps the name untrimmed, and AllowDublicateRows skips the name
 * clash lookup. OnClosed clears mainDomain however the dialog ends.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;

	/// <summary>
	/// Окно добавления и изменения числового значения свойств (NUMBERS): имя и значение.
	/// Открывается окном NumbersForm.
	/// </summary>
	public class UpdateNumbersForm : Form
	{
		private GroupBox infoGroupBox;
		private Label nameLabel;
		private TextBox numberNameTextBox;
		private Label valueLabel;
		private TextBox numberValueTextBox;
		private Button okButton;
		private Button cancelButton;

		private IUpdateNumbersFormDomain mainDomain;
		private IUpdateNumbersFormNumbersDomain numbersDomain;
		private UserActionType userAction;
		private int currentNumberId;

		public UpdateNumbersForm(Form owner, IUpdateNumbersFormDomain mainDomain, UserActionType userAction, int numberId)
		{
			InitializeComponent();
			Owner = owner;
			StartPosition = FormStartPosition.CenterParent;
			this.userAction = userAction;
			this.currentNumberId = numberId;
			this.mainDomain = mainDomain;
			this.numbersDomain = mainDomain.INumbersDomain;

			// Every action other than Add gets the modify caption.
			Text = UIResourceManager.GetString(userAction == UserActionType.Add ? 4700 : 4701);
		}

		private void InitializeComponent()
		{
			infoGroupBox = new GroupBox();
			nameLabel = new Label();
			numberNameTextBox = new TextBox();
			valueLabel = new Label();
			numberValueTextBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();
			infoGroupBox.SuspendLayout();
			SuspendLayout();

			nameLabel.Location = new Point(8, 20);
			nameLabel.Size = new Size(80, 20);
			nameLabel.Text = "Имя";
			numberNameTextBox.Location = new Point(96, 18);
			numberNameTextBox.Size = new Size(240, 20);
			numberNameTextBox.MaxLength = 255;
			valueLabel.Location = new Point(8, 50);
			valueLabel.Size = new Size(80, 20);
			valueLabel.Text = "Значение";
			numberValueTextBox.Location = new Point(96, 48);
			numberValueTextBox.Size = new Size(120, 20);
			infoGroupBox.Controls.Add(nameLabel);
			infoGroupBox.Controls.Add(numberNameTextBox);
			infoGroupBox.Controls.Add(valueLabel);
			infoGroupBox.Controls.Add(numberValueTextBox);
			infoGroupBox.Location = new Point(8, 4);
			infoGroupBox.Size = new Size(348, 80);

			okButton.Location = new Point(196, 92);
			okButton.Size = new Size(75, 23);
			okButton.Text = "OK";
			okButton.Click += new EventHandler(okButton_Click);
			cancelButton.Location = new Point(281, 92);
			cancelButton.Size = new Size(75, 23);
			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;

			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(364, 124);
			Controls.Add(infoGroupBox);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Load += new EventHandler(UpdateNumbersForm_Load);
			infoGroupBox.ResumeLayout(false);
			infoGroupBox.PerformLayout();
			ResumeLayout(false);
		}

		private void UpdateNumbersForm_Load(object sender, EventArgs e)
		{
			if (userAction == UserActionType.Add)
				return;
			try
			{
				numbersDomain.IShowDomain.LoadRecordIntoDataSet(currentNumberId);
				NumberInfo info = numbersDomain.IShowDomain.Source;
				numberNameTextBox.Text = info.NumberName;
				numberValueTextBox.Text = DecimalHelper.TrimDecimal(info.NumberValue);
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
				// Setting DialogResult closes the modal dialog as cancelled after a failed load.
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>Значение — число (запятая или точка); имя не пустое и не занято другой записью.</summary>
		private bool Verify(out string name, out decimal value)
		{
			// With AllowWhitespaces set, the name is kept exactly as typed, so " a" and "a" count
			// as different names.
			name = SAManagerProfile.GetInstance().Flags[ApplicationFlags.AllowWhitespaces]
				? numberNameTextBox.Text : numberNameTextBox.Text.Trim();
			value = 0m;
			// Each failed check shows its message, moves focus to the offending box and stops.
			if (name.Length == 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(4704));
				numberNameTextBox.Focus();
				return false;
			}
			string text = numberValueTextBox.Text.Trim();
			if (text.Length == 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(4702));
				numberValueTextBox.Focus();
				return false;
			}
			// Commas become dots and parsing uses the invariant culture, so "12,5" and "12.5" both
			// give 12.5. Input containing both, such as "1,234.5", becomes "1.234.5" and is
			// refused.
			if (!decimal.TryParse(text.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out value))
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(4703));
				numberValueTextBox.Focus();
				return false;
			}
			if (!SAManagerProfile.GetInstance().Flags[ApplicationFlags.AllowDublicateRows])
			{
				NumberInfo other = numbersDomain.GetNumberInfo(name);
				// For Add, any record with this name blocks the entry; when modifying, only a
				// record with a different id does.
				if (other.RecordWasFound && (userAction == UserActionType.Add || other.NumberId != currentNumberId))
				{
					SAMessage.ShowInformation(this, UIResourceManager.GetString(4705));
					numberNameTextBox.Focus();
					return false;
				}
			}
			return true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			string name;
			decimal value;
			if (!Verify(out name, out value))
				return;
			try
			{
				if (userAction == UserActionType.Add)
					numbersDomain.Add(name, value);
				else
					numbersDomain.Modify(currentNumberId, name, value);
				mainDomain.Save();
				DialogResult = DialogResult.OK;
			}
			catch (ServerPolicyException ex)
			{
				// A policy refusal is shown with its own message text and the dialog stays open.
				// Other exceptions go through the logged application-error path.
				SAMessage.ShowInformation(this, ex.Message);
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			// Runs on every close, after OK as well as after cancel or a failed load.
			mainDomain.Clear();
			base.OnClosed(e);
		}
	}
}
