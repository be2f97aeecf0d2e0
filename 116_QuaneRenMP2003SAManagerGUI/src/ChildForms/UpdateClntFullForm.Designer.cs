using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    partial class UpdateClntFullForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox infoClientGroupBox;
        private System.Windows.Forms.CheckBox usePropertyGrpCheckBox;
        private System.Windows.Forms.Button choosePropertyGrpButton;
        private System.Windows.Forms.TextBox propertyGrpNameTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbPhone;
        private System.Windows.Forms.TextBox tbEmail;
        private System.Windows.Forms.CheckBox cbLocked;
        private System.Windows.Forms.CheckBox cbUseCompany;
        private FixedSingleComboBox companyComboBox;
        private System.Windows.Forms.DateTimePicker clntBirthdayTimePicker;
        private System.Windows.Forms.Label label2;
        private FixedSingleComboBox clntGrpComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox clntNameTextBox;
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button acceptButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbCardName;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbCardCode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbCardPinCode;
        private System.Windows.Forms.CheckBox cbCardLocked;
        private System.Windows.Forms.CheckBox cbCardIsPayment;
        private System.Windows.Forms.GroupBox groupBox2;
        private FixedSingleComboBox cbForms;
        private System.Windows.Forms.DataGridView dgClientForms;
        private FixedSingleComboBox cbCards;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.BindingSource clientFormBindingSource;
        private System.Windows.Forms.BindingSource clientFormItemsBindingSource;
        private System.Windows.Forms.BindingSource dcardBindingSource;
        private System.Windows.Forms.TextBox tbCompanySearch;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgtbcItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgtbcResultValue;

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        /// <param name="disposing">True, если управляемые ресурсы должны быть освобождены.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.infoClientGroupBox = new System.Windows.Forms.GroupBox();
            this.tbCompanySearch = new System.Windows.Forms.TextBox();
            this.usePropertyGrpCheckBox = new System.Windows.Forms.CheckBox();
            this.choosePropertyGrpButton = new System.Windows.Forms.Button();
            this.propertyGrpNameTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbPhone = new System.Windows.Forms.TextBox();
            this.tbEmail = new System.Windows.Forms.TextBox();
            this.cbLocked = new System.Windows.Forms.CheckBox();
            this.cbUseCompany = new System.Windows.Forms.CheckBox();
            this.companyComboBox = new FixedSingleComboBox();
            this.clntBirthdayTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.clntGrpComboBox = new FixedSingleComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nameLabel = new System.Windows.Forms.Label();
            this.clntNameTextBox = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.acceptButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbCards = new FixedSingleComboBox();
            this.dcardBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.cbCardLocked = new System.Windows.Forms.CheckBox();
            this.cbCardIsPayment = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbCardPinCode = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbCardName = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbCardCode = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbForms = new FixedSingleComboBox();
            this.clientFormBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dgClientForms = new System.Windows.Forms.DataGridView();
            this.clientFormItemsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgtbcItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgtbcResultValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.infoClientGroupBox.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dcardBindingSource)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clientFormBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgClientForms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientFormItemsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // infoClientGroupBox
            // 
            this.infoClientGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.infoClientGroupBox.Controls.Add(this.tbCompanySearch);
            this.infoClientGroupBox.Controls.Add(this.usePropertyGrpCheckBox);
            this.infoClientGroupBox.Controls.Add(this.choosePropertyGrpButton);
            this.infoClientGroupBox.Controls.Add(this.propertyGrpNameTextBox);
            this.infoClientGroupBox.Controls.Add(this.label4);
            this.infoClientGroupBox.Controls.Add(this.label3);
            this.infoClientGroupBox.Controls.Add(this.tbPhone);
            this.infoClientGroupBox.Controls.Add(this.tbEmail);
            this.infoClientGroupBox.Controls.Add(this.cbLocked);
            this.infoClientGroupBox.Controls.Add(this.cbUseCompany);
            this.infoClientGroupBox.Controls.Add(this.companyComboBox);
            this.infoClientGroupBox.Controls.Add(this.clntBirthdayTimePicker);
            this.infoClientGroupBox.Controls.Add(this.label2);
            this.infoClientGroupBox.Controls.Add(this.clntGrpComboBox);
            this.infoClientGroupBox.Controls.Add(this.label1);
            this.infoClientGroupBox.Controls.Add(this.nameLabel);
            this.infoClientGroupBox.Controls.Add(this.clntNameTextBox);
            this.infoClientGroupBox.Location = new System.Drawing.Point(3, 2);
            this.infoClientGroupBox.Name = "infoClientGroupBox";
            this.infoClientGroupBox.Size = new System.Drawing.Size(495, 243);
            this.infoClientGroupBox.TabIndex = 0;
            this.infoClientGroupBox.TabStop = false;
            this.infoClientGroupBox.Text = "Клиент";
            // 
            // tbCompanySearch
            // 
            this.tbCompanySearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbCompanySearch.Enabled = false;
            this.tbCompanySearch.Location = new System.Drawing.Point(112, 78);
            this.tbCompanySearch.Multiline = true;
            this.tbCompanySearch.Name = "tbCompanySearch";
            this.tbCompanySearch.Size = new System.Drawing.Size(355, 21);
            this.tbCompanySearch.TabIndex = 10;
            this.tbCompanySearch.TextChanged += new System.EventHandler(this.tbCompanySearch_TextChanged);
            this.tbCompanySearch.GotFocus += new System.EventHandler(this.tbCompanySearch_GotFocus);
            this.tbCompanySearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbCompanySearch_KeyDown);
            this.tbCompanySearch.Leave += new System.EventHandler(this.tbCompanySearch_Leave);
            this.tbCompanySearch.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbCompanySearch_MouseUp);
            // 
            // usePropertyGrpCheckBox
            // 
            this.usePropertyGrpCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.usePropertyGrpCheckBox.Location = new System.Drawing.Point(11, 183);
            this.usePropertyGrpCheckBox.Name = "usePropertyGrpCheckBox";
            this.usePropertyGrpCheckBox.Size = new System.Drawing.Size(148, 28);
            this.usePropertyGrpCheckBox.TabIndex = 9;
            this.usePropertyGrpCheckBox.Text = "Группа доп. свойств";
            this.usePropertyGrpCheckBox.CheckedChanged += new System.EventHandler(this.usePropertyGrpCheckBox_CheckedChanged);
            // 
            // choosePropertyGrpButton
            // 
            this.choosePropertyGrpButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.choosePropertyGrpButton.Enabled = false;
            this.choosePropertyGrpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.choosePropertyGrpButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.choosePropertyGrpButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.choosePropertyGrpButton.Location = new System.Drawing.Point(455, 187);
            this.choosePropertyGrpButton.Name = "choosePropertyGrpButton";
            this.choosePropertyGrpButton.Size = new System.Drawing.Size(30, 20);
            this.choosePropertyGrpButton.TabIndex = 11;
            this.choosePropertyGrpButton.Text = "...";
            this.choosePropertyGrpButton.Click += new System.EventHandler(this.choosePropertyGrpButton_Click);
            // 
            // propertyGrpNameTextBox
            // 
            this.propertyGrpNameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.propertyGrpNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.propertyGrpNameTextBox.Enabled = false;
            this.propertyGrpNameTextBox.Location = new System.Drawing.Point(165, 187);
            this.propertyGrpNameTextBox.Name = "propertyGrpNameTextBox";
            this.propertyGrpNameTextBox.Size = new System.Drawing.Size(284, 20);
            this.propertyGrpNameTextBox.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(6, 157);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(96, 20);
            this.label4.TabIndex = 10;
            this.label4.Text = "Телефон:";
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(8, 138);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "EMail:";
            // 
            // tbPhone
            // 
            this.tbPhone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbPhone.Location = new System.Drawing.Point(112, 157);
            this.tbPhone.MaxLength = 50;
            this.tbPhone.Name = "tbPhone";
            this.tbPhone.Size = new System.Drawing.Size(373, 20);
            this.tbPhone.TabIndex = 8;
            // 
            // tbEmail
            // 
            this.tbEmail.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbEmail.Location = new System.Drawing.Point(112, 131);
            this.tbEmail.MaxLength = 50;
            this.tbEmail.Name = "tbEmail";
            this.tbEmail.Size = new System.Drawing.Size(373, 20);
            this.tbEmail.TabIndex = 7;
            // 
            // cbLocked
            // 
            this.cbLocked.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbLocked.Location = new System.Drawing.Point(11, 213);
            this.cbLocked.Name = "cbLocked";
            this.cbLocked.Size = new System.Drawing.Size(110, 24);
            this.cbLocked.TabIndex = 12;
            this.cbLocked.Text = "Заблокирован";
            // 
            // cbUseCompany
            // 
            this.cbUseCompany.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbUseCompany.Location = new System.Drawing.Point(11, 78);
            this.cbUseCompany.Name = "cbUseCompany";
            this.cbUseCompany.Size = new System.Drawing.Size(93, 24);
            this.cbUseCompany.TabIndex = 4;
            this.cbUseCompany.Text = "Контрагент:";
            this.cbUseCompany.CheckedChanged += new System.EventHandler(this.cbUseCompany_CheckedChanged);
            // 
            // companyComboBox
            // 
            this.companyComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.companyComboBox.Enabled = false;
            this.companyComboBox.FormattingEnabled = true;
            this.companyComboBox.Location = new System.Drawing.Point(112, 78);
            this.companyComboBox.Name = "companyComboBox";
            this.companyComboBox.Size = new System.Drawing.Size(373, 21);
            this.companyComboBox.TabIndex = 5;
            this.companyComboBox.DropDownClosed += new System.EventHandler(this.companyComboBox_DropDownClosed);
            this.companyComboBox.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.companyComboBox_Format);
            this.companyComboBox.SelectedValueChanged += new System.EventHandler(this.companyComboBox_SelectedValueChanged);
            // 
            // clntBirthdayTimePicker
            // 
            this.clntBirthdayTimePicker.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.clntBirthdayTimePicker.Checked = false;
            this.clntBirthdayTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.clntBirthdayTimePicker.Location = new System.Drawing.Point(112, 105);
            this.clntBirthdayTimePicker.Name = "clntBirthdayTimePicker";
            this.clntBirthdayTimePicker.ShowCheckBox = true;
            this.clntBirthdayTimePicker.Size = new System.Drawing.Size(373, 20);
            this.clntBirthdayTimePicker.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(8, 108);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "День рождения:";
            // 
            // clntGrpComboBox
            // 
            this.clntGrpComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.clntGrpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.clntGrpComboBox.Location = new System.Drawing.Point(112, 51);
            this.clntGrpComboBox.Name = "clntGrpComboBox";
            this.clntGrpComboBox.Size = new System.Drawing.Size(373, 21);
            this.clntGrpComboBox.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 54);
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
            this.clntNameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.clntNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.clntNameTextBox.Location = new System.Drawing.Point(112, 25);
            this.clntNameTextBox.MaxLength = 50;
            this.clntNameTextBox.Name = "clntNameTextBox";
            this.clntNameTextBox.Size = new System.Drawing.Size(373, 20);
            this.clntNameTextBox.TabIndex = 2;
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Controls.Add(this.acceptButton);
            this.actionGroupBox.Location = new System.Drawing.Point(3, 613);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(495, 56);
            this.actionGroupBox.TabIndex = 3;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(396, 20);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(89, 23);
            this.cancelButton.TabIndex = 22;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.acceptButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.acceptButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.acceptButton.Location = new System.Drawing.Point(315, 20);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(75, 23);
            this.acceptButton.TabIndex = 21;
            this.acceptButton.Text = "Принять";
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.cbCards);
            this.groupBox1.Controls.Add(this.cbCardLocked);
            this.groupBox1.Controls.Add(this.cbCardIsPayment);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.tbCardPinCode);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.tbCardName);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.tbCardCode);
            this.groupBox1.Location = new System.Drawing.Point(3, 251);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(495, 172);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Карты";
            // 
            // cbCards
            // 
            this.cbCards.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbCards.DataSource = this.dcardBindingSource;
            this.cbCards.DisplayMember = "Name";
            this.cbCards.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCards.FormattingEnabled = true;
            this.cbCards.Location = new System.Drawing.Point(13, 19);
            this.cbCards.Name = "cbCards";
            this.cbCards.Size = new System.Drawing.Size(476, 21);
            this.cbCards.TabIndex = 13;
            // 
            // dcardBindingSource
            // 
            this.dcardBindingSource.DataSource = typeof(DCard);
            // 
            // cbCardLocked
            // 
            this.cbCardLocked.AutoSize = true;
            this.cbCardLocked.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbCardLocked.Location = new System.Drawing.Point(11, 147);
            this.cbCardLocked.Name = "cbCardLocked";
            this.cbCardLocked.Size = new System.Drawing.Size(102, 17);
            this.cbCardLocked.TabIndex = 18;
            this.cbCardLocked.Text = "Заблокирована";
            this.cbCardLocked.UseVisualStyleBackColor = true;
            // 
            // cbCardIsPayment
            // 
            this.cbCardIsPayment.AutoSize = true;
            this.cbCardIsPayment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbCardIsPayment.Location = new System.Drawing.Point(11, 123);
            this.cbCardIsPayment.Name = "cbCardIsPayment";
            this.cbCardIsPayment.Size = new System.Drawing.Size(129, 17);
            this.cbCardIsPayment.TabIndex = 17;
            this.cbCardIsPayment.Text = "Платежная карточка";
            this.cbCardIsPayment.UseVisualStyleBackColor = true;
            this.cbCardIsPayment.CheckedChanged += new System.EventHandler(this.cbCardIsPayment_CheckedChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(10, 100);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(88, 16);
            this.label5.TabIndex = 10;
            this.label5.Text = "ПИН код:";
            // 
            // tbCardPinCode
            // 
            this.tbCardPinCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbCardPinCode.Enabled = false;
            this.tbCardPinCode.Location = new System.Drawing.Point(112, 97);
            this.tbCardPinCode.MaxLength = 30;
            this.tbCardPinCode.Name = "tbCardPinCode";
            this.tbCardPinCode.Size = new System.Drawing.Size(373, 20);
            this.tbCardPinCode.TabIndex = 16;
            // 
            // label6
            // 
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(10, 74);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(96, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "Наименование:";
            // 
            // tbCardName
            // 
            this.tbCardName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbCardName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbCardName.Location = new System.Drawing.Point(112, 72);
            this.tbCardName.MaxLength = 50;
            this.tbCardName.Name = "tbCardName";
            this.tbCardName.Size = new System.Drawing.Size(373, 20);
            this.tbCardName.TabIndex = 15;
            // 
            // label9
            // 
            this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label9.Location = new System.Drawing.Point(8, 49);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(96, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Код карты:";
            // 
            // tbCardCode
            // 
            this.tbCardCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbCardCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbCardCode.Location = new System.Drawing.Point(112, 46);
            this.tbCardCode.MaxLength = 50;
            this.tbCardCode.Name = "tbCardCode";
            this.tbCardCode.Size = new System.Drawing.Size(373, 20);
            this.tbCardCode.TabIndex = 14;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.cbForms);
            this.groupBox2.Controls.Add(this.dgClientForms);
            this.groupBox2.Location = new System.Drawing.Point(3, 432);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(495, 175);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Анкеты";
            // 
            // cbForms
            // 
            this.cbForms.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbForms.DataSource = this.clientFormBindingSource;
            this.cbForms.DisplayMember = "Name";
            this.cbForms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbForms.FormattingEnabled = true;
            this.cbForms.Location = new System.Drawing.Point(9, 15);
            this.cbForms.Name = "cbForms";
            this.cbForms.Size = new System.Drawing.Size(476, 21);
            this.cbForms.TabIndex = 19;
            // 
            // clientFormBindingSource
            // 
            this.clientFormBindingSource.DataSource = typeof(ClientForm);
            // 
            // dgClientForms
            // 
            this.dgClientForms.AllowUserToAddRows = false;
            this.dgClientForms.AllowUserToDeleteRows = false;
            this.dgClientForms.AllowUserToResizeRows = false;
            this.dgClientForms.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dgClientForms.AutoGenerateColumns = false;
            this.dgClientForms.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgClientForms.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgtbcItem,
            this.dgtbcResultValue});
            this.dgClientForms.DataSource = this.clientFormItemsBindingSource;
            this.dgClientForms.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dgClientForms.Location = new System.Drawing.Point(9, 41);
            this.dgClientForms.MultiSelect = false;
            this.dgClientForms.Name = "dgClientForms";
            this.dgClientForms.RowHeadersVisible = false;
            this.dgClientForms.Size = new System.Drawing.Size(476, 128);
            this.dgClientForms.TabIndex = 20;
            // 
            // clientFormItemsBindingSource
            // 
            this.clientFormItemsBindingSource.DataMember = "ClientFormItems";
            this.clientFormItemsBindingSource.DataSource = this.clientFormBindingSource;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Item";
            this.dataGridViewTextBoxColumn1.FillWeight = 150F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Вопрос";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridViewTextBoxColumn1.Width = 150;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "ResultValue";
            this.dataGridViewTextBoxColumn2.HeaderText = "Ответ";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgtbcItem
            // 
            this.dgtbcItem.DataPropertyName = "Item";
            this.dgtbcItem.FillWeight = 150F;
            this.dgtbcItem.HeaderText = "Вопрос";
            this.dgtbcItem.Name = "dgtbcItem";
            this.dgtbcItem.ReadOnly = true;
            this.dgtbcItem.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dgtbcItem.Width = 150;
            // 
            // dgtbcResultValue
            // 
            this.dgtbcResultValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dgtbcResultValue.DataPropertyName = "ResultValue";
            this.dgtbcResultValue.HeaderText = "Ответ";
            this.dgtbcResultValue.Name = "dgtbcResultValue";
            this.dgtbcResultValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // UpdateClntFullForm
            // 
            this.AcceptButton = this.acceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(503, 677);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.infoClientGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateClntFullForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "UpdateClntFullForm";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateClntForm_Closing);
            this.Load += new System.EventHandler(this.UpdateClntForm_Load);
            this.infoClientGroupBox.ResumeLayout(false);
            this.infoClientGroupBox.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dcardBindingSource)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.clientFormBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgClientForms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientFormItemsBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
