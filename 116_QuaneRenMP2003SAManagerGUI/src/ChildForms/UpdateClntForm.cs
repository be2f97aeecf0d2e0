/*
 * Dialog for adding, modifying or restoring a client record. The constructor centres the form over
 * its owner, picks the title and client id from the action, and subscribes to events on the main
 * domain and its client, client-group and company sub-domains. On Load, the lookup lists and, for
 * Modify or Restore, the client record are loaded on a thread-pool thread while a splash shows
 * progress text. Each domain's SourceUpdatingWasFinished handler uses Invoke to move back to the
 * UI thread, where it binds a combo box or fills the fields. Accept validates the fields, then
 * saves on a background thread and sets DialogResult to OK only if the save succeeds; Closing
 * unsubscribes every handler and clears the main domain.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Modal client editor; the caller supplies the action and, for Modify or Restore, the id of an
	/// existing client.
	/// </summary>
	public class UpdateClntForm : System.Windows.Forms.Form
	{
        // Controls
        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button acceptButton;
        private System.Windows.Forms.TextBox clntNameTextBox;
        private System.Windows.Forms.Label label1;
        private FixedSingleComboBox clntGrpComboBox;
        private System.Windows.Forms.DateTimePicker clntBirthdayTimePicker;
        private System.Windows.Forms.Label label2;
        private FixedSingleComboBox companyComboBox;
        private CheckBox cbUseCompany;
        private System.Windows.Forms.CheckBox cbLocked;
        private System.Windows.Forms.Button btnClientForms;
        private System.Windows.Forms.TextBox tbPhone;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private CheckBox usePropertyGrpCheckBox;
        private Button choosePropertyGrpButton;
        private TextBox propertyGrpNameTextBox;

        private System.ComponentModel.Container components = null;

        // Data
        private int? currentPropertyGrpId;

        // Domain
        private IUpdateClntFormDomain mainDomain;

        /// <summary>
        /// Each sub-domain raises its own finished and progress events; its IShowDomain exposes the
        /// loaded Source that the UI reads.
        /// </summary>
        private IUpdateClntFormClntDomain clntDomain;
        private IUpdateClntFormShowClntDomain showClntDomain;

        private IUpdateClntFormClntGrpDomain clntGrpDomain;
        private IUpdateClntFormShowClntGrpDomain showClntGrpDomain;

        private IUpdateClntFormCompanyDomain companyDomain;
        private IUpdateClntFormShowCompanyDomain showCompanyDomain;

        // Data
        private UserActionType userAction;
        /// <summary>
        /// Shown and hidden from the background load and save methods; every progress handler
        /// writes domain messages into it.
        /// </summary>
        private Splash splash = null;
        /// <summary>
        /// Set to -1 for Add. It is used to exclude the edited client from the duplicate-name
        /// check, and it is passed to Modify, Restore and the client-forms dialog.
        /// </summary>
        private int currentClntId;

        public UpdateClntForm(Form owner,
            IUpdateClntFormDomain mainDomain, UserActionType userAction, int clntId)
		{
			InitializeComponent();

            // Set location and owner
            Owner = owner;
            // Centres the dialog over the owner's client area. For example, an 800-pixel-wide
            // owner gives x = 400, and a 420-pixel-wide form gives x2 = 190. PointToScreen
            // converts that owner-relative point to screen coordinates. StartPosition is Manual,
            // so this Location is honoured.
            int x = Owner.ClientRectangle.Width / 2;
            int y = Owner.ClientRectangle.Height / 2;

            int x2 = x - this.Width / 2;
            int y2 = y - this.Height / 2;
            
            Location = Owner.PointToScreen(new System.Drawing.Point(x2, y2)); 

            // Init data
            this.userAction = userAction;
            // Any other action leaves currentClntId at 0 and the title unchanged.
            switch (userAction)
            {
                case UserActionType.Add:
                    {
                        Text = UIResourceManager.GetString(2350);
                        currentClntId = -1;
                        // In Add mode there is no stored client yet, so the client-forms dialog
                        // cannot be opened.
                        this.btnClientForms.Enabled = false;
                    }
                    break;
                case UserActionType.Modify:
                    {
                        Text = UIResourceManager.GetString(2351);
                        currentClntId = clntId;
                        this.btnClientForms.Enabled = true;
                    }
                    break;
                case UserActionType.Restore:
                    {
                        Text = UIResourceManager.GetString(2357);
                        currentClntId = clntId;
                        this.btnClientForms.Enabled = true;
                    }
                    break;
                default: break;
            }

            // Init splash instance
            this.splash = new Splash(this);

            // Init aggregation domain objects
            this.mainDomain = mainDomain;
            // Every subscription made here is removed in UpdateClntForm_Closing with an equal
            // delegate (same target and method); otherwise the domains would keep referencing this
            // form.
            mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            // Init aggregation domain objects: Clnt Domain
            this.clntDomain = mainDomain.IClntDomain;
            // Loading runs off the UI thread, so the finished handlers use Invoke before they
            // touch controls.
            clntDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(clntDomain_SourceUpdatingWasFinished);
            clntDomain.NeedToUpdateDBOperationInformation += 
                new InfoEventHandler(clntDomain_NeedToUpdateDBOperationInformation);

            showClntDomain = clntDomain.IShowDomain;

            // Init aggregation domain objects: Clnt Grp Domain
            clntGrpDomain = mainDomain.IClntGrpDomain;
            clntGrpDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(clntGrpDomain_SourceUpdatingWasFinished);
            clntGrpDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(clntGrpDomain_NeedToUpdateDBOperationInformation);

            showClntGrpDomain = clntGrpDomain.IShowDomain;

            // Init aggregation domain objects: Company Domain
            companyDomain = mainDomain.ICompanyDomain;
            companyDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(companyDomain_SourceUpdatingWasFinished);
            companyDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(companyDomain_NeedToUpdateDBOperationInformation);
            
            showCompanyDomain = companyDomain.IShowDomain;
		}

		/// <summary>
        /// Clean up any resources being used
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Designer layout. The company combo, the property-group name box and its "..." button
		/// start disabled and are enabled by their check boxes. The birthday picker starts
		/// unchecked, which means no birthday. AcceptButton and CancelButton map Enter and Esc to
		/// the two action buttons.
		/// </summary>
		private void InitializeComponent()
		{
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.usePropertyGrpCheckBox = new System.Windows.Forms.CheckBox();
            this.choosePropertyGrpButton = new System.Windows.Forms.Button();
            this.propertyGrpNameTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbPhone = new System.Windows.Forms.TextBox();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.btnClientForms = new System.Windows.Forms.Button();
            this.cbLocked = new System.Windows.Forms.CheckBox();
            this.cbUseCompany = new System.Windows.Forms.CheckBox();
            this.companyComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.clntBirthdayTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.clntGrpComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.clntNameTextBox = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.infoGroupBox.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.usePropertyGrpCheckBox);
            this.infoGroupBox.Controls.Add(this.choosePropertyGrpButton);
            this.infoGroupBox.Controls.Add(this.propertyGrpNameTextBox);
            this.infoGroupBox.Controls.Add(this.label4);
            this.infoGroupBox.Controls.Add(this.label3);
            this.infoGroupBox.Controls.Add(this.tbPhone);
            this.infoGroupBox.Controls.Add(this.tbEmail);
            this.infoGroupBox.Controls.Add(this.btnClientForms);
            this.infoGroupBox.Controls.Add(this.cbLocked);
            this.infoGroupBox.Controls.Add(this.cbUseCompany);
            this.infoGroupBox.Controls.Add(this.companyComboBox);
            this.infoGroupBox.Controls.Add(this.clntBirthdayTimePicker);
            this.infoGroupBox.Controls.Add(this.label2);
            this.infoGroupBox.Controls.Add(this.clntGrpComboBox);
            this.infoGroupBox.Controls.Add(this.label1);
            this.infoGroupBox.Controls.Add(this.nameLabel);
            this.infoGroupBox.Controls.Add(this.clntNameTextBox);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(412, 310);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // usePropertyGrpCheckBox
            // 
            this.usePropertyGrpCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.usePropertyGrpCheckBox.Location = new System.Drawing.Point(11, 238);
            this.usePropertyGrpCheckBox.Name = "usePropertyGrpCheckBox";
            this.usePropertyGrpCheckBox.Size = new System.Drawing.Size(148, 28);
            this.usePropertyGrpCheckBox.TabIndex = 12;
            this.usePropertyGrpCheckBox.Text = "Группа доп. свойств";
            this.usePropertyGrpCheckBox.CheckedChanged += new System.EventHandler(this.usePropertyGrpCheckBox_CheckedChanged);
            // 
            // choosePropertyGrpButton
            // 
            this.choosePropertyGrpButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.choosePropertyGrpButton.Enabled = false;
            this.choosePropertyGrpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePropertyGrpButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.choosePropertyGrpButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.choosePropertyGrpButton.Location = new System.Drawing.Point(372, 242);
            this.choosePropertyGrpButton.Name = "choosePropertyGrpButton";
            this.choosePropertyGrpButton.Size = new System.Drawing.Size(30, 20);
            this.choosePropertyGrpButton.TabIndex = 14;
            this.choosePropertyGrpButton.Text = "...";
            this.choosePropertyGrpButton.Click += new System.EventHandler(this.choosePropertyGrpButton_Click);
            // 
            // propertyGrpNameTextBox
            // 
            this.propertyGrpNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrpNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.propertyGrpNameTextBox.Enabled = false;
            this.propertyGrpNameTextBox.Location = new System.Drawing.Point(165, 242);
            this.propertyGrpNameTextBox.Name = "propertyGrpNameTextBox";
            this.propertyGrpNameTextBox.Size = new System.Drawing.Size(201, 20);
            this.propertyGrpNameTextBox.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(6, 207);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(96, 20);
            this.label4.TabIndex = 10;
            this.label4.Text = "Телефон:";
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(8, 178);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "EMail:";
            // 
            // tbPhone
            // 
            this.tbPhone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbPhone.Location = new System.Drawing.Point(112, 207);
            this.tbPhone.MaxLength = 50;
            this.tbPhone.Name = "tbPhone";
            this.tbPhone.Size = new System.Drawing.Size(290, 20);
            this.tbPhone.TabIndex = 11;
            // 
            // tbEmail
            // 
            this.tbEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbEmail.Location = new System.Drawing.Point(112, 171);
            this.tbEmail.MaxLength = 50;
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new System.Drawing.Size(290, 20);
            this.tbEmail.TabIndex = 9;
            // 
            // btnClientForms
            // 
            this.btnClientForms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClientForms.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClientForms.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnClientForms.Location = new System.Drawing.Point(244, 279);
            this.btnClientForms.Name = "btnClientForms";
            this.btnClientForms.Size = new System.Drawing.Size(158, 23);
            this.btnClientForms.TabIndex = 16;
            this.btnClientForms.Text = "Анкеты...";
            this.btnClientForms.Click += new System.EventHandler(this.bntClientForms_Click);
            // 
            // cbLocked
            // 
            this.cbLocked.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbLocked.Location = new System.Drawing.Point(11, 278);
            this.cbLocked.Name = "cbLocked";
            this.cbLocked.Size = new System.Drawing.Size(110, 24);
            this.cbLocked.TabIndex = 15;
            this.cbLocked.Text = "Заблокирован";
            // 
            // cbUseCompany
            // 
            this.cbUseCompany.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbUseCompany.Location = new System.Drawing.Point(11, 99);
            this.cbUseCompany.Name = "cbUseCompany";
            this.cbUseCompany.Size = new System.Drawing.Size(93, 24);
            this.cbUseCompany.TabIndex = 4;
            this.cbUseCompany.Text = "Контрагент:";
            this.cbUseCompany.CheckedChanged += new System.EventHandler(this.cbUseCompany_CheckedChanged);
            // 
            // companyComboBox
            // 
            this.companyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.companyComboBox.Enabled = false;
            this.companyComboBox.Location = new System.Drawing.Point(112, 99);
            this.companyComboBox.Name = "companyComboBox";
            this.companyComboBox.Size = new System.Drawing.Size(261, 21);
            this.companyComboBox.TabIndex = 5;
            // 
            // clntBirthdayTimePicker
            // 
            this.clntBirthdayTimePicker.Checked = false;
            this.clntBirthdayTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.clntBirthdayTimePicker.Location = new System.Drawing.Point(112, 136);
            this.clntBirthdayTimePicker.Name = "clntBirthdayTimePicker";
            this.clntBirthdayTimePicker.ShowCheckBox = true;
            this.clntBirthdayTimePicker.Size = new System.Drawing.Size(261, 20);
            this.clntBirthdayTimePicker.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(8, 139);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "День рождения:";
            // 
            // clntGrpComboBox
            // 
            this.clntGrpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.clntGrpComboBox.Location = new System.Drawing.Point(112, 61);
            this.clntGrpComboBox.Name = "clntGrpComboBox";
            this.clntGrpComboBox.Size = new System.Drawing.Size(261, 21);
            this.clntGrpComboBox.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 64);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Группа клиента:";
            // 
            // nameLabel
            // 
            this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.nameLabel.Location = new System.Drawing.Point(8, 28);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(80, 13);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Имя клиента:";
            // 
            // clntNameTextBox
            // 
            this.clntNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.clntNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.clntNameTextBox.Location = new System.Drawing.Point(112, 25);
            this.clntNameTextBox.MaxLength = 50;
            this.clntNameTextBox.Name = "clntNameTextBox";
            this.clntNameTextBox.Size = new System.Drawing.Size(290, 20);
            this.clntNameTextBox.TabIndex = 1;
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Controls.Add(this.acceptButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 312);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(412, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(313, 20);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(89, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.acceptButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.acceptButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.acceptButton.Location = new System.Drawing.Point(232, 20);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(75, 23);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.Text = "Принять";
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // UpdateClntForm
            // 
            this.AcceptButton = this.acceptButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(420, 373);
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateClntForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Load += new System.EventHandler(this.UpdateClntForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateClntForm_Closing);
            this.infoGroupBox.ResumeLayout(false);
            this.infoGroupBox.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        // Show Clnt Updating
        private void ProcessEndingUpdatingClntSource()
        {
            // Runs on the UI thread through Invoke. If the record was not found, the fields keep
            // whatever they held.
            ClntInfo clntInfo = showClntDomain.Source;
            if (clntInfo.RecordWasFound) // домен нашел запись
            {
                clntNameTextBox.Text = clntInfo.ClntName;
                cbLocked.Checked = clntInfo.Locked;
                // SelectedValue only matches once the combo is bound; _LoadData loads the group
                // and company lookups before the client record for this reason.
                clntGrpComboBox.SelectedValue = clntInfo.ClntGrpId;
                clntBirthdayTimePicker.Checked = clntInfo.ClntBirthday.HasValue;
                tbEmail.Text = clntInfo.ClntEMail;
                tbPhone.Text = clntInfo.ClntPhone;

                // The picker Value is set only when a birthday exists; otherwise the unchecked box
                // marks the date as absent.
                if (clntInfo.ClntBirthday.HasValue)
                {
                    clntBirthdayTimePicker.Value
                        = clntInfo.ClntBirthday.Value;
                }

                // Setting Checked raises cbUseCompany_CheckedChanged, which enables or disables
                // the company combo to match.
                cbUseCompany.Checked = clntInfo.CompanyId.HasValue;
                if (clntInfo.CompanyId.HasValue)
                {
                    companyComboBox.SelectedValue
                        = clntInfo.CompanyId.Value;
                }

                // The group id is kept in a field because the text box holds only the name.
                // Checking the box enables the "..." button through its handler.
                if (clntInfo.PropertyGrpInfo.HasValue)
                {
                    currentPropertyGrpId = clntInfo.PropertyGrpInfo.Value.PropertyGrpId;
                    propertyGrpNameTextBox.Text = clntInfo.PropertyGrpInfo.Value.PropertyGrpName;
                    usePropertyGrpCheckBox.Checked = true;
                }
                else
                {
                    currentPropertyGrpId = null;
                    propertyGrpNameTextBox.Text = null;
                    usePropertyGrpCheckBox.Checked = false;
                }
            }
        }

        // Show Clnt Grp Updating
        private void ProcessEndingUpdatingClntGrpSource()
        {
            // The value and display columns are set before DataSource, so the list binds with the
            // domain's column names rather than the defaults.
            clntGrpComboBox.ValueMember = showClntGrpDomain.ClntGrpIdColumnName;
            clntGrpComboBox.DisplayMember = showClntGrpDomain.ClntGrpNameColumnName;
            clntGrpComboBox.DataSource = showClntGrpDomain.Source;
        }

        // Show Company Updating
        private void ProcessEndingUpdatingCompanySource()
        {
            companyComboBox.ValueMember = showCompanyDomain.CompanyIdColumnName;
            companyComboBox.DisplayMember = showCompanyDomain.CompanyNameColumnName;
            companyComboBox.DataSource = showCompanyDomain.Source;
        }

        // Support
        private bool VerificationValuesOfUIElements()
        {
            // Runs on the UI thread before any save. It shows the first problem it finds and
            // returns false, so the save is skipped.
            string clntName = clntNameTextBox.Text.Trim();
            string str;
            if (clntName.Length == 0) // имя клиента - пусто
            {
                str = UIResourceManager.GetString(2352);
                SAMessage.ShowInformation(this, str);
                return false;
            }

            // Another record with the same name blocks the save even if that record is deleted;
            // only the message differs, chosen by Delflag. For example, when client 7 is modified
            // and keeps its name, the lookup returns id 7, so the check passes.
            ClntInfo clntInfo = clntDomain.GetClntInfo(clntName);
            if (clntInfo.RecordWasFound // такой клиент присутствует
                && (clntInfo.ClntId != currentClntId)) // не текущий
            {
                if (!clntInfo.Delflag) // клиент - активная запись
                {
                    str = UIResourceManager.GetString(2353);
                    SAMessage.ShowInformation(this, str);
                    return false;
                }

                str = UIResourceManager.GetString(2354);
                SAMessage.ShowInformation(this, str);
                return false;
            }

            // группа клиента должна быть выбрана
            int? currentClntGrpId = ControlHelper.GetComboBoxSelectedValue(clntGrpComboBox);
            // Null means no group is selected in the combo.
            if (currentClntGrpId == null)
            {
                str = UIResourceManager.GetString(2356);
                SAMessage.ShowInformation(this, str);
                return false;
            }

            // контрагент должен быть выбран
            if (cbUseCompany.Checked)
            {
                // Checked only when the company box is ticked; with the box cleared, a missing
                // company is allowed and null is saved.
                int? currentCompanyId = GetCurrentCompanyId();
                if (currentCompanyId == null)
                {
                    str = UIResourceManager.GetString(2358);
                    SAMessage.ShowInformation(this, str);
                    return false;
                }
            }
            return true;
        }
        
        private void LoadData()
        {
            // Delegate BeginInvoke runs _LoadData on a thread-pool thread, so the dialog appears
            // and stays responsive while data loads.
            MethodInvoker loadDataMethodInvoker = new MethodInvoker(_LoadData);
            loadDataMethodInvoker.BeginInvoke(null, null);
        }

        private void _LoadData()
        {
            try
            {
                splash.Show();
                System.Threading.Thread.Sleep(100);

                // The enterprise number from the profile scopes both lookup lists to non-deleted
                // rows of that enterprise.
                int currentEnterpriseNumber = (int)SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.EnterpriseNumber];

                // Load Clnt Grp lookup data
                showClntGrpDomain.LoadNotDeletedData(currentEnterpriseNumber);

                // Load Company lookup data
                showCompanyDomain.LoadNotDeletedData(currentEnterpriseNumber);

                // Load source about current clnt
                switch (userAction)
                {
                    // Add loads no record, so the fields stay blank for new input.
                    case UserActionType.Modify:
                    case UserActionType.Restore:
                        {
                            showClntDomain.LoadRecordIntoDataSet(currentClntId);
                        }
                        break;
                    default: break;
                }
            }
            catch (Exception ex)
            {
                // The error is shown and logged, and the form stays open without the lookups it
                // failed to load.
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, ex);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Returns null when the company box is cleared; otherwise it returns the combo's selected
        /// value, which may itself be null.
        /// </summary>
        private int? GetCurrentCompanyId()
        {
            if (cbUseCompany.Checked)
            {
                return ControlHelper.GetComboBoxSelectedValue(companyComboBox);
            }
            return null;
        }

        /// <summary>
        /// Returns at once. The form closes only when _SaveData succeeds and calls
        /// SetFormOkDialogResult.
        /// </summary>
        private void SaveData()
        {
            MethodInvoker saveDataMethodInvoker = new MethodInvoker(_SaveData);
            saveDataMethodInvoker.BeginInvoke(null, null);
        }
        
        private void _SaveData()
        {
            try
            {
                splash.Show();

                // Values are trimmed; an empty e-mail or phone is stored as null rather than as an
                // empty string.
                string clntName = clntNameTextBox.Text.Trim();
                string clntEMail = tbEmail.Text.Trim();
                clntEMail = clntEMail.Length == 0 ? null : clntEMail;
                string clntPhone = tbPhone.Text.Trim();
                clntPhone = clntPhone.Length == 0 ? null : clntPhone;
                // The cast cannot fail for a null group, because validation has already rejected
                // that case.
                int clntGrpId = (int)ControlHelper.GetComboBoxSelectedValue(clntGrpComboBox);
                int? currentCompanyId = GetCurrentCompanyId();
                DateTime? clntBirthday = null;
                // The birthday is sent only when the picker's check box is ticked; otherwise null
                // is saved.
                if (ControlHelper.GetPropertyValue<bool, DateTimePicker>(clntBirthdayTimePicker,
                    "Checked"))
                {
                    clntBirthday = clntBirthdayTimePicker.Value;
                }
                bool clntLocked = ControlHelper.GetPropertyValue<bool, CheckBox>(cbLocked,
                    "Checked");
                // This local shadows the field. The group id is sent only while the box is ticked,
                // even if the field still holds an earlier choice.
                int? currentPropertyGrpId = null;
                if (ControlHelper.GetPropertyValue<bool, CheckBox>(usePropertyGrpCheckBox,
                    "Checked"))
                {
                    currentPropertyGrpId = this.currentPropertyGrpId;
                }
                // The action chosen in the constructor selects the matching sub-domain. Add passes
                // no client id; Modify and Restore pass currentClntId.
                switch (userAction)
                {
                    case UserActionType.Add:
                        {
                            IUpdateClntFormAddClntDomain addClntDomain = clntDomain.IAddDomain;
                            addClntDomain.Add(clntName, clntGrpId, currentCompanyId, clntBirthday,
                                clntLocked, clntEMail, clntPhone, currentPropertyGrpId);
                        }
                        break;
                    case UserActionType.Modify:
                        {
                            IUpdateClntFormModifyClntDomain modifyClntDomain = clntDomain.IModifyDomain;
                            modifyClntDomain.Modify(currentClntId, clntName, clntGrpId, currentCompanyId, clntBirthday,
                                clntLocked, clntEMail, clntPhone, currentPropertyGrpId);
                        }
                        break;
                    case UserActionType.Restore:
                        {
                            IUpdateClntFormRestoreClntDomain restoreClntDomain = clntDomain.IRestoreDomain;
                            restoreClntDomain.Restore(currentClntId, clntName, clntGrpId, currentCompanyId, clntBirthday,
                                clntLocked, clntEMail, clntPhone, currentPropertyGrpId);
                        }
                        break;
                }
                // Changes are committed through the main domain, and the dialog is marked OK only
                // after the commit returns without throwing.
                mainDomain.Save();
                SetFormOkDialogResult();
            }
            catch (ServerPolicyException policyEx)
            {
                splash.Hide();
                // Server policy failures are shown as warnings and logged. DialogResult is not
                // set, so the user can correct the input and accept again.
                SAMessage.ShowAndLogServerPolicyWarning(this, policyEx);
            }
            catch (Exception ex)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, ex);
            }
            finally
            {
                splash.Hide();
            }
        }

        private void SetFormOkDialogResult()
        {
            // Called from the save thread, so the call is marshalled with Invoke. Setting
            // DialogResult on a modal form closes it.
            if (InvokeRequired)
            {
                MethodInvoker setFormOkDialogResultMethodInvoker
                    = new MethodInvoker(_SetFormOkDialogResult);
                Invoke(setFormOkDialogResultMethodInvoker);
                return;
            }
            _SetFormOkDialogResult();
        }

        private void _SetFormOkDialogResult()
        {
            DialogResult = DialogResult.OK;
        }

        #region Control Event Handlers
        /// <summary>
        /// Both validation and the start of the save happen on the UI thread; only the save itself
        /// moves off it.
        /// </summary>
        private void acceptButton_Click(object sender, System.EventArgs e)
        {
            // Check values of ui elements
            if (!VerificationValuesOfUIElements()) return;
            // Save data
            SaveData();
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region Domain Event Handlers
        /// <summary>
        /// Forwards domain progress messages to the splash text. The other progress handlers below
        /// do the same for their sub-domains.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }
        #endregion

        #region Clnt Domain Event Handlers
        /// <summary>
        /// Invoke blocks the raising thread until the fields are filled on the UI thread.
        /// </summary>
        private void clntDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker methodInvoker = new MethodInvoker(ProcessEndingUpdatingClntSource);
            Invoke(methodInvoker);
        }

        private void clntDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }
        #endregion

        private void UpdateClntForm_Load(object sender, System.EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Runs for both OK and Cancel. It detaches every handler added in the constructor so that
        /// later domain events cannot reach a closed form.
        /// </summary>
        private void UpdateClntForm_Closing(object sender, CancelEventArgs e)
        {
            // Relase domain event handlers

            // Domain
            mainDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            // Clnt Domain
            clntDomain.SourceUpdatingWasFinished -=
                    new MethodInvoker(clntDomain_SourceUpdatingWasFinished);
            clntDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(clntDomain_NeedToUpdateDBOperationInformation);

            // Clnt Grp Domain
            clntGrpDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(clntGrpDomain_SourceUpdatingWasFinished);
            clntGrpDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(clntGrpDomain_NeedToUpdateDBOperationInformation);
            // Unbinding releases the combo's hold on the domain's data before mainDomain.Clear
            // runs.
            clntGrpComboBox.DataSource = null;

            // Company Domain
            companyDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(companyDomain_SourceUpdatingWasFinished);
            companyDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(companyDomain_NeedToUpdateDBOperationInformation);
            companyComboBox.DataSource = null;

            mainDomain.Clear();
        }

        // Clnt Grp Domain
        private void clntGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker methodInvoker = new MethodInvoker(ProcessEndingUpdatingClntGrpSource);
            Invoke(methodInvoker);
        }

        private void clntGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        // Company Domain
        private void companyDomain_SourceUpdatingWasFinished()
        {
            // Binds the company list on the UI thread once the company source has loaded.
            MethodInvoker methodInvoker = new MethodInvoker(ProcessEndingUpdatingCompanySource);
            Invoke(methodInvoker);
        }

        private void companyDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        private void cbUseCompany_CheckedChanged(object sender, EventArgs e)
        {
            companyComboBox.Enabled = this.cbUseCompany.Checked;
        }

        /// <summary>
        /// Opens the client-forms dialog for the current client id; the button is disabled in Add
        /// mode.
        /// </summary>
        private void bntClientForms_Click(object sender, EventArgs e)
        {
            ModifyClientFormResultesView form = new ModifyClientFormResultesView(this);
            ModifyClientFormResultesPresenter presenter = new ModifyClientFormResultesPresenter(form, this.currentClntId);
            form.ShowDialog();
        }

        private void usePropertyGrpCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // Clearing the box does not reset currentPropertyGrpId, but _SaveData ignores the
            // field while the box is cleared.
            choosePropertyGrpButton.Enabled = checkBox.Checked;
        }

        private void choosePropertyGrpButton_Click(object sender, EventArgs e)
        {
            ChoosePropertyGrpForm choosePropertyGrpForm = new ChoosePropertyGrpForm(this.mainDomain.IChoosePropertyGrpFormDomain);
            choosePropertyGrpForm.Owner = this;
            choosePropertyGrpForm.ShowInTaskbar = false;
            Button button = (Button)sender;
            // Places the chooser at the button's lower-right corner. For example, a button at
            // (372, 242) sized 30x20 gives (402, 262). That point is converted from form client
            // coordinates to screen coordinates.
            Point ownerPoint = new Point(button.Location.X + button.Width, button.Location.Y + button.Height);

            choosePropertyGrpForm.Location = this.PointToScreen(ownerPoint);
            PropertyGrpInfo result;
            // Only an OK result replaces the current group; cancelling keeps the previous id and
            // name.
            if (choosePropertyGrpForm.ChoosePropertyGrp(out result) == DialogResult.OK)
            {
                currentPropertyGrpId = result.PropertyGrpId;
                propertyGrpNameTextBox.Text = result.PropertyGrpName;
            }
        }

    }
}
