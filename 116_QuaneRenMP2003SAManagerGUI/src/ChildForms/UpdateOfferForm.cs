/*
 * Dialog for one offer in add, modify or restore mode, working on an OfferInfo object. Add uses a
 * fresh one; the other modes use the one returned by mainDomain.GetOffer, whose values fill the
 * controls at construction. OK runs DataIsValid, copies the controls into offerInfo, passes it to
 * Add, Restore or Modify and then calls Save. The discount picker is bound to
 * mainDomain.GetDiscOffers, with Key as its value and Value as its caption. Closing the form
 * clears mainDomain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Добавление, изменение и восстановление акции (окно акций): название, код, ручная, акционная
	/// скидка по умолчанию.
	/// </summary>
	public class UpdateOfferForm : Form
	{
		private Label nameLabel;
		private TextBox nameTextBox;
		private Label codeLabel;
		private TextBox codeTextBox;
		private CheckBox manualCheckBox;
		private Label discOfferLabel;
		private ComboBox discOfferComboBox;
		private Button okButton;
		private Button cancelButton;

		private readonly UserActionType userActionType;
		private readonly IUpdateOfferFormDomain mainDomain;
		/// <summary>
		/// Kept for the whole dialog; its OfferId is what DataIsValid compares against when
		/// checking the name.
		/// </summary>
		private OfferInfo offerInfo;

		public UpdateOfferForm(Form owner, UserActionType userAction, IUpdateOfferFormDomain mainDomain, int offerId)
		{
			InitializeComponent();
			Owner = owner;
			Location = Owner.PointToScreen(new Point(30, 30));
			userActionType = userAction;
			this.mainDomain = mainDomain;

			discOfferComboBox.DisplayMember = "Value";
			discOfferComboBox.ValueMember = "Key";
			discOfferComboBox.DataSource = mainDomain.GetDiscOffers();
			// Starts with no selection, so a new offer must pick a discount explicitly.
			discOfferComboBox.SelectedIndex = -1;

			switch (userActionType)
			{
				case UserActionType.Add:
					Text = UIResourceManager.GetString(801);
					offerInfo = new OfferInfo();
					break;
				// Modify and every other action other than Add take this branch; only Restore gets
				// its own caption.
				default:
					Text = UIResourceManager.GetString(userActionType == UserActionType.Restore ? 803 : 802);
					offerInfo = mainDomain.GetOffer(offerId);
					nameTextBox.Text = offerInfo.OfferName;
					codeTextBox.Text = offerInfo.OfferCode.ToString();
					manualCheckBox.Checked = offerInfo.OfferManual;
					// An offer without a discount leaves the picker empty, and DataIsValid refuses
					// it until one is chosen.
					if (offerInfo.DiscOfferId.HasValue)
						discOfferComboBox.SelectedValue = offerInfo.DiscOfferId.Value;
					break;
			}
			Closed += new EventHandler(UpdateOfferForm_Closed);
		}

		private bool DataIsValid()
		{
			string name = nameTextBox.Text.Trim();
			if (name.Length == 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(804));
				return false;
			}
			// A name found on another offer is refused; an offer keeping its own name passes
			// because the ids match.
			OfferInfo other = mainDomain.GetOfferInfo(name);
			if (other.RecordWasFound && other.OfferId != offerInfo.OfferId)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(805));
				return false;
			}
			int code;
			// Non-numeric or negative codes are refused. MaxLength 9 limits typed codes to at most
			// 999999999, which stays within int range.
			if (!int.TryParse(codeTextBox.Text.Trim(), out code) || code < 0)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(809));
				return false;
			}
			// SelectedValue is null when nothing is selected, which fails the int test.
			if (!(discOfferComboBox.SelectedValue is int))
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(806));
				return false;
			}
			return true;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (!DataIsValid())
				return;
			// Values are copied only after validation, so int.Parse cannot fail here. If saving
			// fails they stay in offerInfo, and a second OK sends the edited object again.
			offerInfo.OfferName = nameTextBox.Text.Trim();
			offerInfo.OfferCode = int.Parse(codeTextBox.Text.Trim());
			offerInfo.OfferManual = manualCheckBox.Checked;
			offerInfo.DiscOfferId = (int)discOfferComboBox.SelectedValue;
			try
			{
				switch (userActionType)
				{
					case UserActionType.Add:
						mainDomain.Add(offerInfo);
						break;
					case UserActionType.Restore:
						mainDomain.Restore(offerInfo);
						break;
					// Modify and every other action.
					default:
						mainDomain.Modify(offerInfo);
						break;
				}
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

		private void UpdateOfferForm_Closed(object sender, EventArgs e)
		{
			mainDomain.Clear();
		}

		private void InitializeComponent()
		{
			nameLabel = new Label();
			nameTextBox = new TextBox();
			codeLabel = new Label();
			codeTextBox = new TextBox();
			manualCheckBox = new CheckBox();
			discOfferLabel = new Label();
			discOfferComboBox = new ComboBox();
			okButton = new Button();
			cancelButton = new Button();
			SuspendLayout();
			// 
			// nameLabel
			// 
			nameLabel.Location = new Point(8, 12);
			nameLabel.Size = new Size(110, 20);
			nameLabel.Text = "Наименование:";
			// 
			// nameTextBox
			// 
			nameTextBox.Location = new Point(122, 10);
			nameTextBox.Size = new Size(250, 20);
			nameTextBox.MaxLength = 255;
			nameTextBox.TabIndex = 0;
			// 
			// codeLabel
			// 
			codeLabel.Location = new Point(8, 40);
			codeLabel.Size = new Size(110, 20);
			codeLabel.Text = "Код:";
			// 
			// codeTextBox
			// 
			codeTextBox.Location = new Point(122, 38);
			codeTextBox.Size = new Size(100, 20);
			codeTextBox.MaxLength = 9;
			codeTextBox.TabIndex = 1;
			// 
			// manualCheckBox
			// 
			manualCheckBox.Location = new Point(236, 38);
			manualCheckBox.Size = new Size(136, 20);
			manualCheckBox.Text = "Ручная";
			manualCheckBox.TabIndex = 2;
			// 
			// discOfferLabel
			// 
			discOfferLabel.Location = new Point(8, 68);
			discOfferLabel.Size = new Size(110, 20);
			discOfferLabel.Text = "Скидка:";
			// 
			// discOfferComboBox
			// 
			discOfferComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			discOfferComboBox.Location = new Point(122, 66);
			discOfferComboBox.Size = new Size(250, 21);
			discOfferComboBox.TabIndex = 3;
			// 
			// okButton
			// 
			okButton.Location = new Point(216, 100);
			okButton.Size = new Size(75, 25);
			okButton.Text = "OK";
			okButton.TabIndex = 4;
			okButton.Click += new EventHandler(okButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(297, 100);
			cancelButton.Size = new Size(75, 25);
			cancelButton.Text = "Отмена";
			cancelButton.TabIndex = 5;
			// 
			// UpdateOfferForm
			// 
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(382, 134);
			Controls.Add(nameLabel);
			Controls.Add(nameTextBox);
			Controls.Add(codeLabel);
			Controls.Add(codeTextBox);
			Controls.Add(manualCheckBox);
			Controls.Add(discOfferLabel);
			Controls.Add(discOfferComboBox);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "UpdateOfferForm";
			StartPosition = FormStartPosition.Manual;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
