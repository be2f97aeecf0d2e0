/*
 * Dialog for the name of one modifier group in add, modify or restore mode. For modify and
 * restore, Load reads the record into the group domain and shows its name. On OK, the name is
 * checked against other groups, the matching domain operation runs and mainDomain.Save writes it.
 * Closing the form by any route clears mainDomain.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;

	/// <summary>
	/// Окно добавления, изменения и восстановления группы модификаторов (открывается окном
	/// ModGrpForm): имя группы.
	/// </summary>
	public class UpdateModGrpForm : Form
	{
		private TextBox modGrpNameTextBox;
		private IUpdateModGrpFormDomain mainDomain;
		private IUpdateModGrpFormModGrpDomain modGrpDomain;
		private UserActionType userAction;
		private int currentModGrpId;

		public UpdateModGrpForm(Form owner, IUpdateModGrpFormDomain mainDomain, UserActionType userAction, int modGrpId)
		{
			Owner = owner;
			StartPosition = FormStartPosition.CenterParent;
			this.mainDomain = mainDomain;
			// The group-level domain is taken from mainDomain, whose Save commits the operation
			// and whose Clear runs when the form closes.
			this.modGrpDomain = mainDomain.IModGrpDomain;
			this.userAction = userAction;
			this.currentModGrpId = modGrpId;
			InitializeComponent();
			// Any other action leaves the caption empty.
			switch (userAction)
			{
				case UserActionType.Add:
					Text = UIResourceManager.GetString(6200);
					break;
				case UserActionType.Modify:
					Text = UIResourceManager.GetString(6201);
					break;
				case UserActionType.Restore:
					Text = UIResourceManager.GetString(6202);
					break;
			}
		}

		private void InitializeComponent()
		{
			Label nameLabel = new Label();
			nameLabel.Text = "Название";
			nameLabel.Location = new Point(10, 15);
			nameLabel.AutoSize = true;
			modGrpNameTextBox = new TextBox();
			modGrpNameTextBox.Location = new Point(90, 12);
			modGrpNameTextBox.Width = 240;
			modGrpNameTextBox.MaxLength = 255;
			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.Location = new Point(174, 46);
			okButton.Click += new EventHandler(okButton_Click);
			Button cancelButton = new Button();
			cancelButton.Text = "Отмена";
			cancelButton.Location = new Point(255, 46);
			cancelButton.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { nameLabel, modGrpNameTextBox, okButton, cancelButton });
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(342, 80);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Load += new EventHandler(UpdateModGrpForm_Load);
			Closed += delegate { mainDomain.Clear(); };
		}

		private void UpdateModGrpForm_Load(object sender, EventArgs e)
		{
			// Add skips loading, so the text box starts empty.
			if (userAction == UserActionType.Add)
				return;
			try
			{
				modGrpDomain.LoadRecordIntoDataSet(currentModGrpId);
				modGrpNameTextBox.Text = modGrpDomain.Source.ModGrpName;
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
				// Setting DialogResult on a modal form closes it, so a failed load ends the dialog
				// as cancelled.
				DialogResult = DialogResult.Cancel;
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			string name = modGrpNameTextBox.Text.Trim();
			if (name.Length == 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(6203));
				return;
			}
			try
			{
				ModGrpInfo other = modGrpDomain.GetModGrpInfo(name);
				// For Add, any existing group with this name blocks the entry. For modify and
				// restore, only a group with a different id blocks it. A clash with a deleted
				// group and a clash with a live group show different messages.
				if (other.RecordWasFound && (userAction == UserActionType.Add || other.ModGrpId != currentModGrpId))
				{
					SAMessage.ShowInformation(this, UIResourceManager.GetString(other.Delflag ? 6205 : 6204));
					return;
				}
				switch (userAction)
				{
					case UserActionType.Add:
						modGrpDomain.Add(name);
						break;
					case UserActionType.Modify:
						modGrpDomain.Modify(currentModGrpId, name);
						break;
					case UserActionType.Restore:
						modGrpDomain.Restore(currentModGrpId, name);
						break;
				}
				// OK is set only after Save succeeds; on an exception the dialog stays open.
				mainDomain.Save();
				DialogResult = DialogResult.OK;
			}
			catch (ServerPolicyException ex)
			{
				SAMessage.ShowAndLogServerPolicyWarning(this, ex);
			}
			catch (Exception ex)
			{
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
		}
	}
}
