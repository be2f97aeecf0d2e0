/*
 * A modal dialog that adds, modifies or restores one group: its name, an optional offer, an
 * optional picture and whether it is a root group. The constructor centers the dialog on its
 * owner, sets the title from the action type and subscribes to domain events. On Load, for
 * non-Added actions, a background delegate asks the show domain to load the record. The domain's
 * SourceUpdatingWasFinished event is marshaled to the UI thread, where the controls are filled.
 * Accept validates on the UI thread, then a second background delegate builds a GroupInfo, hands
 * it to the add, modify or restore domain and calls mainDomain.Save; Closing removes the
 * subscriptions and clears the main domain.
 */
using System ;
using System.Drawing ;
using System.ComponentModel ;
using System.Windows.Forms ;
using System.Data;

using QuaneRen.MP2003.SAManager.Domain ;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms 
{
	public class UpdateGroupForm : Form
	{
		#region Components of form 
		private System.Windows.Forms.CheckBox cbUseOffer;
		private System.Windows.Forms.TextBox groupNameTextBox;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.CheckBox rootGroupCheckBox;
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox offerNameTextBox;
		private System.Windows.Forms.Button chooseButton;
        private System.Windows.Forms.CheckBox cbUsePicture;
        private System.Windows.Forms.Button btnChoosePicture;
        private System.Windows.Forms.Label lblPicture;
        private System.Windows.Forms.TextBox tbGrpId;
        private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;
		#endregion

		#region Variable declarations 

		private IUpdateGroupFormDomain mainDomain;
		private IUpdateGroupFormGroupDomain groupDomain;
		private IUpdateGroupFormShowGroupDomain showGroupDomain;
        private ImageConverter imageConverter;
		private Splash splash;
		
		private UserActionType actionType;
		/// <summary>
		/// When null in Added mode, the new group can only be a root group; at save time it becomes
		/// the ParentGroupId unless the root box is checked.
		/// </summary>
		private int? parentGroupId;
		private int? groupId;
		/// <summary>
		/// Set only by the offer chooser or by a loaded record; validation requires it whenever
		/// cbUseOffer is checked.
		/// </summary>
		private int? offerId;

		#endregion

		public UpdateGroupForm(
			Form owner,
			IUpdateGroupFormDomain mainDomain,
			UserActionType actionType,
			int? parentGroupId,
			int? groupId)
		{
			InitializeComponent();

			Owner = owner;
			ShowInTaskbar = false;
			// calculate dialog position
			int width = (Owner.ClientRectangle.Width / 2);
			int height = (Owner.ClientRectangle.Height / 2);
			int x =  width - (this.Width / 2);
			int y = height - (this.Height / 2);
			Location = Owner.PointToScreen(new Point(x, y));

			this.actionType = actionType;
			this.groupId = groupId;
			this.parentGroupId = parentGroupId;
			offerId = null;

			switch (actionType)
			{
				case UserActionType.Added :
					// Without a parent, the group cannot be a child, so the root box is forced on
					// and locked.
					if (!parentGroupId.HasValue) 
					{
						rootGroupCheckBox.Checked = true;
						rootGroupCheckBox.Enabled = false;
					}
                    Text = UIResourceManager.GetString(150);
					break;
				case UserActionType.Modified :
                    Text = UIResourceManager.GetString(153);
					break;
				case UserActionType.Refreshed :
                    Text = UIResourceManager.GetString(154);
					break;
			}

			// splash
			splash = new Splash(owner);

			// sub domains
			this.mainDomain = mainDomain;
			// Each of these three subscriptions is removed in UpdateGroupForm_Closing; a new
			// delegate instance still unsubscribes, because delegate equality compares target and
			// method.
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			groupDomain = mainDomain.IGroupDomain;
			groupDomain.SourceUpdatingWasFinished += new MethodInvoker(groupDomain_SourceUpdatingWasFinished);
			groupDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(groupDomain_NeedToUpdateDBOperationInformation);

			showGroupDomain = groupDomain.IShowDomain;
            imageConverter=new ImageConverter();
        }

        #region Disposing 

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateGroupForm));
            this.cbUseOffer = new System.Windows.Forms.CheckBox();
            this.groupNameTextBox = new System.Windows.Forms.TextBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.rootGroupCheckBox = new System.Windows.Forms.CheckBox();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.lblPicture = new System.Windows.Forms.Label();
            this.btnChoosePicture = new System.Windows.Forms.Button();
            this.cbUsePicture = new System.Windows.Forms.CheckBox();
            this.chooseButton = new System.Windows.Forms.Button();
            this.offerNameTextBox = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbGrpId = new System.Windows.Forms.TextBox();
            this.infoGroupBox.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbUseOffer
            // 
            resources.ApplyResources(this.cbUseOffer, "cbUseOffer");
            this.cbUseOffer.Name = "cbUseOffer";
            this.cbUseOffer.CheckedChanged += new System.EventHandler(this.noOfferCheckBox_CheckedChanged);
            // 
            // groupNameTextBox
            // 
            resources.ApplyResources(this.groupNameTextBox, "groupNameTextBox");
            this.groupNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.groupNameTextBox.Name = "groupNameTextBox";
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // rootGroupCheckBox
            // 
            resources.ApplyResources(this.rootGroupCheckBox, "rootGroupCheckBox");
            this.rootGroupCheckBox.Name = "rootGroupCheckBox";
            // 
            // infoGroupBox
            // 
            resources.ApplyResources(this.infoGroupBox, "infoGroupBox");
            this.infoGroupBox.Controls.Add(this.tbGrpId);
            this.infoGroupBox.Controls.Add(this.label1);
            this.infoGroupBox.Controls.Add(this.lblPicture);
            this.infoGroupBox.Controls.Add(this.btnChoosePicture);
            this.infoGroupBox.Controls.Add(this.cbUsePicture);
            this.infoGroupBox.Controls.Add(this.chooseButton);
            this.infoGroupBox.Controls.Add(this.offerNameTextBox);
            this.infoGroupBox.Controls.Add(this.cbUseOffer);
            this.infoGroupBox.Controls.Add(this.nameLabel);
            this.infoGroupBox.Controls.Add(this.rootGroupCheckBox);
            this.infoGroupBox.Controls.Add(this.groupNameTextBox);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.TabStop = false;
            // 
            // lblPicture
            // 
            this.lblPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.lblPicture, "lblPicture");
            this.lblPicture.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblPicture.Name = "lblPicture";
            // 
            // btnChoosePicture
            // 
            resources.ApplyResources(this.btnChoosePicture, "btnChoosePicture");
            this.btnChoosePicture.Name = "btnChoosePicture";
            this.btnChoosePicture.Click += new System.EventHandler(this.btnChoosePicture_Click);
            // 
            // cbUsePicture
            // 
            resources.ApplyResources(this.cbUsePicture, "cbUsePicture");
            this.cbUsePicture.Name = "cbUsePicture";
            this.cbUsePicture.UseVisualStyleBackColor = true;
            this.cbUsePicture.CheckedChanged += new System.EventHandler(this.cbUsePivture_CheckedChanged);
            // 
            // chooseButton
            // 
            resources.ApplyResources(this.chooseButton, "chooseButton");
            this.chooseButton.Name = "chooseButton";
            this.chooseButton.Click += new System.EventHandler(this.chooseButton_Click);
            // 
            // offerNameTextBox
            // 
            resources.ApplyResources(this.offerNameTextBox, "offerNameTextBox");
            this.offerNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.offerNameTextBox.Name = "offerNameTextBox";
            // 
            // actionGroupBox
            // 
            resources.ApplyResources(this.actionGroupBox, "actionGroupBox");
            this.actionGroupBox.Controls.Add(this.button1);
            this.actionGroupBox.Controls.Add(this.button2);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.TabStop = false;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Name = "button1";
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbGrpId
            // 
            resources.ApplyResources(this.tbGrpId, "tbGrpId");
            this.tbGrpId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbGrpId.Name = "tbGrpId";
            // 
            // UpdateGroupForm
            // 
            this.AcceptButton = this.button2;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.button1;
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateGroupForm";
            this.button1.Click += new System.EventHandler(this.cancelButton_Click);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateGroupForm_Closing);
            this.Load += new System.EventHandler(this.UpdateGroupForm_Load);
            this.infoGroupBox.ResumeLayout(false);
            this.infoGroupBox.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Form event handlers

		private void UpdateGroupForm_Load(object sender, EventArgs e)
		{
			// Returns at once; the record is loaded on a background thread and shown later through
			// groupDomain_SourceUpdatingWasFinished.
			LoadData(false);
		}

		private void UpdateGroupForm_Closing(object sender, CancelEventArgs e)
		{
			groupDomain.SourceUpdatingWasFinished -= new MethodInvoker(groupDomain_SourceUpdatingWasFinished);
			groupDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(groupDomain_NeedToUpdateDBOperationInformation);
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            // Releases the converter's resources and the picture label before the main domain is
            // cleared.
            imageConverter.ReleaseAllResources();
            lblPicture.Dispose();
            
            mainDomain.Clear();
		}

		private void acceptButton_Click(object sender, EventArgs e)
		{
			// Validation reads the controls on the UI thread; only a passing check starts the
			// background save.
			if (!VerificationValuesOfUIElements()) return;
			SaveData();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void chooseButton_Click(object sender, EventArgs e)
		{
			try
			{
				Button owner = (Button)sender;
				ChooseOfferForm frm = new ChooseOfferForm(mainDomain.IChooseOfferFormDomain);
				frm.ShowInTaskbar = false;
				frm.Owner = this;
				Point p = new Point(owner.Location.X + owner.Width, owner.Location.Y + owner.Height);
				frm.Location = PointToScreen(p);
				OfferInfo info;
				// Only an OK result replaces offerId and the shown name, so cancelling keeps any
				// earlier choice.
				if (frm.ChooseOffer(out info) == DialogResult.OK)
				{
					offerId = info.OfferId;
					offerNameTextBox.Text = info.OfferName;
				}
			}
			catch (Exception ex)
			{
                string message = UIResourceManager.GetString(156);
				SAMessage.ShowAndLogApplicationErrorEx(this, message, ex);
			}
		}

        private void btnChoosePicture_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Image files(*.gif;*.jpg;*.jpeg;*.bmp;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.png";
            ofd.FilterIndex = 1;

            ofd.InitialDirectory = Consts.FoodPicPath;

            ofd.RestoreDirectory = true;
            // The file is only loaded here; it becomes bytes in _SaveData, and only if
            // cbUsePicture is checked then.
            if (ofd.ShowDialog() == DialogResult.OK)
                lblPicture.Image = Image.FromFile(ofd.FileName);
        }

        private void noOfferCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox owner = (CheckBox)sender;
			// Unchecking leaves offerId as it is, but _SaveData drops the offer whenever this box
			// is unchecked.
			chooseButton.Enabled = owner.Checked;
		}

        private void cbUsePivture_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chbox = (CheckBox)sender;
            lblPicture.Enabled = btnChoosePicture.Enabled = chbox.Checked;
        }

		#endregion

		#region Groups event handlers
		private void groupDomain_SourceUpdatingWasFinished()
		{		
			// The event can arrive from the background load, so Invoke runs the control updates on
			// the UI thread and waits until they finish.
			MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingGroupSource); 
			Invoke(method);
		}

		private void groupDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
		#endregion

		#region Main domain event handlers
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
		#endregion

		#region Private methods 

		private void ProcessEndingUpdatingGroupSource()
		{
			GroupInfo info = showGroupDomain.Source;

			if (info != null)
			{
				groupNameTextBox.Text = info.GroupName;
                tbGrpId.Text=info.GroupId.ToString();
                if (info.OfferId.HasValue)
				{
					// offerId is kept even when the offer record is missing, but the box stays
					// unchecked, so _SaveData then stores no offer.
					OfferInfo offer = groupDomain.GetOfferInfo(info.OfferId.Value);
					offerId = offer.OfferId;
					if (offer.RecordWasFound)
					{
						offerNameTextBox.Text = offer.OfferName;
						cbUseOffer.Checked = true;
					}
				}

                if (info.GroupPicture!=null)
                {
                    cbUsePicture.Checked = true;
                    lblPicture.Image = imageConverter.BytesToImage(info.GroupPicture);
                }

                // A loaded root group keeps its box checked and locked; a child group's box stays
                // enabled so it can be made root.
                bool isRootGroup = !info.ParentGroupId.HasValue;
				rootGroupCheckBox.Checked = isRootGroup;
				rootGroupCheckBox.Enabled = !isRootGroup;
			}
		}

        private bool VerificationValuesOfUIElements()
        {
            // With AllowWhitespaces set, the name is taken as typed, so "  " passes the length
            // check; otherwise it is trimmed to "" and rejected.
            string groupName = (SAManagerProfile.GetInstance().Flags[ApplicationFlags.AllowWhitespaces]) ? groupNameTextBox.Text : groupNameTextBox.Text.Trim();

            if (groupName.Length == 0)
            {
                string message = UIResourceManager.GetString(151);
                SAMessage.ShowInformation(this, message);
                return false;
            }

            // A group with the same name blocks saving unless it has this dialog's groupId, so
            // renaming a group to its own name passes; in Added mode groupId is null and any match
            // blocks. Active and deleted matches get different messages.
            if (!SAManagerProfile.GetInstance().Flags[ApplicationFlags.AllowDublicateRows])
            {
                // checking group name for availability 
                GroupInfo info = groupDomain.GetGroupInfo(groupName);

                if (info != null)
                {
                    if (info.GroupId != groupId)
                    {
                        if (!info.Delflag)
                        {
                            string message = UIResourceManager.GetString(157);
                            SAMessage.ShowInformation(this, message);
                            return false;
                        }
                        else
                        {
                            string message = UIResourceManager.GetString(158);
                            SAMessage.ShowInformation(this, message);
                            return false;
                        }
                    }
                }
            }

            if (cbUseOffer.Checked && !offerId.HasValue)
            {
                string message = UIResourceManager.GetString(152);
                SAMessage.ShowInformation(this, message);
                return false;
            }

            // Read through ControlHelper, the same way _SaveData reads the controls.
            bool pictureMode = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUsePicture, "Checked");

            if (pictureMode && lblPicture.Image == null)
            {
                string message = UIResourceManager.GetString(159);
                SAMessage.ShowInformation(this, message);
                return false;
            }

            return true;
        }

		private void LoadData(bool sync)
		{
			MethodInvoker method = new MethodInvoker(_LoadData);
			// The delegate runs on a thread-pool thread and this method returns immediately.
			method.BeginInvoke(null, null);
		}

		private void _LoadData()
		{
			try
			{
				// Added has nothing to load, so the splash is never shown; the finally block still
				// hides it.
				if (actionType == UserActionType.Added) return;

				splash.Show();
				// groupId.Value throws if the caller passed null for Modified or Refreshed; the
				// catch below reports that error.
				showGroupDomain.LoadRecordIntoDataSet(groupId.Value);
			}
			catch(Exception ex)
			{
				// Hidden before the error message so the splash does not cover it; finally hides
				// it again harmlessly.
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
			finally
			{
				splash.Hide();
			}
		}

		private void SaveData()
		{
			MethodInvoker method = new MethodInvoker(_SaveData);
			method.BeginInvoke(null, null);
		}

		private void _SaveData()
		{
			try
			{
				splash.Show();
				GroupInfo group = new GroupInfo();
                group.GroupName = ControlHelper.GetPropertyValue<string, TextBox>(groupNameTextBox, "Text");
                // Trimming follows the same flag as validation, so the saved name matches the name
                // that was checked.
                group.GroupName = (SAManagerProfile.GetInstance().Flags[ApplicationFlags.AllowWhitespaces]) ? group.GroupName : group.GroupName.Trim();
                bool checkedUseOffer = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUseOffer, "Checked");
                // An offer is stored only when the box is checked and an id exists; the parent is
                // dropped when the root box is checked or there is no parent id.
                group.OfferId = (checkedUseOffer && offerId.HasValue) ? offerId : null;
                bool checkedRootGroup = ControlHelper.GetPropertyValue<bool, CheckBox>(rootGroupCheckBox, "Checked");
                group.ParentGroupId = (!checkedRootGroup && parentGroupId.HasValue) ? parentGroupId : null;
                bool pictureMode = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUsePicture, "Checked");
                group.GroupPicture = (pictureMode) ? imageConverter.ImageToBytes(lblPicture.Image) : null;

				// Added leaves GroupId unset for the domain to handle; Modified and Refreshed copy
				// the dialog's groupId.
				switch (actionType)
				{
					case UserActionType.Added :
						IUpdateGroupFormAddGroupDomain add = groupDomain.IAddDomain;
						add.Add(group);
						break;
					case UserActionType.Modified :
						group.GroupId = groupId.Value;
						IUpdateGroupFormModifyGroupDomain mod = groupDomain.IModifyDomain;
						mod.Modify(group);
						break;
					case UserActionType.Refreshed :
						group.GroupId = groupId.Value;
						IUpdateGroupFormRestoreGroupDomain ref_ = groupDomain.IRestoreDomain;
						ref_.Restore(group);
						break;
				}

				// save changes
				mainDomain.Save();

				// Setting DialogResult on a modal form closes it with OK.
				ControlHelper.SetPropertyValue<Form, DialogResult>(this, "DialogResult", DialogResult.OK);
			}
			catch (ServerPolicyException exc)
			{
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch(Exception ex)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
			finally
			{
				splash.Hide();
			}
		}

		#endregion
	}
}
