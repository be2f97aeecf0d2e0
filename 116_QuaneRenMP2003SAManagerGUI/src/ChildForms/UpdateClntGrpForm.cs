/*
 * Lets a user add, modify or restore a client group: its name, client type, manual-discount flag,
 * default discount and bonus, and one discount and/or bonus per trading area. Loading and saving
 * run on a thread-pool thread through delegate BeginInvoke, while the domain objects raise
 * SourceUpdatingWasFinished events whose handlers marshal back to the UI thread to bind combo
 * boxes and build DataViews. Discount and bonus tables are copied with an extra integer sign
 * column: rows marked 1 are hidden from the "available" grids because they are already assigned to
 * the selected area. Area assignments are edited in a local DataTable, and the changed rows are
 * sent to the domain only when OK is pressed.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms {
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using System.Data;
	using QuaneRen.MP2003.SAManager.Domain;
	using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
    using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

	/// <summary>
	/// Modal-style editor whose mode (add, modify or restore) is fixed at construction and selects
	/// the title, how data is loaded and which domain call saves it.
	/// </summary>
	public class UpdateClntGrpForm: System.Windows.Forms.Form {
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage firstTabPage;
		private System.Windows.Forms.TabPage secondTabPage;
		private FixedSingleComboBox defaultDiscComboBox;
		private System.Windows.Forms.CheckBox defaultDiscCheckBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TextBox clntGrpNameTextBox;
		private FixedSingleComboBox sareaComboBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.DataGrid allDiscsDataGrid;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.CheckBox cbManual;
		private FixedSingleComboBox defaultBonusComboBox;
		private System.Windows.Forms.CheckBox defaultBonusCheckBox;
		private System.Windows.Forms.DataGrid allBonusesDataGrid;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblCurrentSareaBonus;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblCurrentSareaDisc;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Button btnClearCurrentSareaDisc;
		private System.Windows.Forms.Button btnSetCurrentSareaDisc;
		private System.Windows.Forms.Button btnClearCurrentSareaBonus;
		private System.Windows.Forms.Button btnSetCurrentSareaBonus;
        private System.Windows.Forms.Label label1;
        private FixedSingleComboBox cbClntType;
		private System.ComponentModel.Container components = null;

		#region Declarations
		/// <summary>
		/// Typed delegates let the thread-marshalling getters return a value from Control.Invoke,
		/// which returns object and is then cast or converted.
		/// </summary>
		private delegate DataRow DataRowDelegate();
		private delegate int Int32Delegate();
		private delegate string StringDelegate();
		private IUpdateClntGrpFormDomain mainDomain;
		private IUpdateClntGrpFormClntGrpDomain clntGrpDomain;
		private IUpdateClntGrpFormShowClntGrpDomain showClntGrpDomain;
		private IUpdateClntGrpFormDiscDomain discDomain;
		private IUpdateClntGrpFormShowDiscDomain showDiscDomain;
		private IUpdateClntGrpFormBonusDomain bonusDomain;
		private IUpdateClntGrpFormShowBonusDomain showBonusDomain;
		private IUpdateClntGrpFormSareaClntGrpDomain sareaClntGrpDomain;
		private IUpdateClntGrpFormShowSareaClntGrpDomain showSareaClntGrpDomain;
		private IUpdateClntGrpFormSareaDomain sareaDomain;
		private IUpdateClntGrpFormShowSareaDomain showSareaDomain;
		/// <summary>
		/// Fixed for the life of the form; _LoadData, _SaveData, AddDisc/AddBonus and
		/// cbManual_Click all branch on it.
		/// </summary>
		private UserActionType userAction;
		/// <summary>
		/// Id of the group being edited; in add mode the area rows use -1 instead, and AddClntGrp
		/// asks the domain for a new id.
		/// </summary>
		private int currentClntGrpId;
		private Splash splash;
		/// <summary>
		/// View over a local copy of the area-assignment table; after
		/// _ExcludeActiveFromSareaClntGrp it shows only the non-deleted rows of the selected
		/// trading area.
		/// </summary>
		private System.Data.DataView sareaClntGrpDataView;
		private System.Data.DataView discDataView;
		private System.Data.DataView bonusDataView;
		#endregion

		/// <summary>
		/// Name of the integer column added to the copied discount and bonus tables: 0 means the
		/// row is offered in the "available" grid, 1 means it is already used for the current area.
		/// </summary>
		private string signColumnName;

		/// <summary>
		/// Subscribes to every domain object before any data is loaded, because the
		/// SourceUpdatingWasFinished handlers are what bind the combo boxes and create discDataView
		/// and bonusDataView during _LoadData.
		/// </summary>
		public UpdateClntGrpForm(System.Windows.Forms.Form owner, UserActionType userAction, IUpdateClntGrpFormDomain mainDomain, int clntGrpId) {
			InitializeComponent();
			Owner = owner;
			// Centres the form over the owner's client area. For example, with an 800×600 client
			// area and a 440×430 form, the point (400−220, 300−215) = (180, 85) is converted to
			// screen coordinates.
			int OwnerCenterX = Owner.ClientRectangle.Width / 2;
			int OwnerCenterY = Owner.ClientRectangle.Height / 2;
			int locationX = OwnerCenterX - this.Width / 2;
			int locationY = OwnerCenterY - this.Height / 2;
			Location = Owner.PointToScreen(new Point(locationX, locationY));

			switch(userAction) {
				case UserActionType.Add:
					this.Text = UIResourceManager.GetString(4050);
					break;
				case UserActionType.Modify:
					this.Text = UIResourceManager.GetString(4051);
					break;
				case UserActionType.Restore:
					this.Text = UIResourceManager.GetString(4052);
					break;
			}
			// Created here so the domain's progress messages can be shown on it while loading and
			// saving.
			splash = new Splash(this);

			this.userAction = userAction;
			this.currentClntGrpId = clntGrpId;
			this.sareaClntGrpDataView = null;
			this.discDataView = null;
			this.bonusDataView = null;
			this.signColumnName = "Sign";

			this.mainDomain = mainDomain;
			// Each subscription added here has a matching removal in UpdateClntGrpForm_Closing, so
			// handlers added here must also be removed there.
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			this.clntGrpDomain = mainDomain.IClntGrpDomain;
			clntGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(clntGrpDomain_NeedToUpdateDBOperationInformation);
			clntGrpDomain.SourceUpdatingWasFinished += new MethodInvoker(clntGrpDomain_SourceUpdatingWasFinished);
			this.showClntGrpDomain = clntGrpDomain.IShowDomain;

			this.discDomain = mainDomain.IDiscDomain;
			discDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(discDomain_NeedToUpdateDBOperationInformation);
			discDomain.SourceUpdatingWasFinished += new MethodInvoker(discDomain_SourceUpdatingWasFinished);
			this.showDiscDomain = discDomain.IShowDomain;

			this.bonusDomain = mainDomain.IBonusDomain;
			bonusDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(bonusDomain_NeedToUpdateDBOperationInformation);
			bonusDomain.SourceUpdatingWasFinished += new MethodInvoker(bonusDomain_SourceUpdatingWasFinished);
			this.showBonusDomain = bonusDomain.IShowDomain;

			this.sareaClntGrpDomain = mainDomain.ISareaClntGrpDomain;
			sareaClntGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(sareaClntGrpDomain_NeedToUpdateDBOperationInformation);
			this.showSareaClntGrpDomain = sareaClntGrpDomain.IShowDomain;

			this.sareaDomain = mainDomain.ISareaDomain;
			sareaDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);
			sareaDomain.SourceUpdatingWasFinished += new MethodInvoker(sareaDomain_SourceUpdatingWasFinished);
			this.showSareaDomain = sareaDomain.IShowDomain;

            // Selects the second client type item as the default for a new group;
            // ProcessEndingUpdatingClntGrpSource overwrites it when an existing group is loaded.
            cbClntType.SelectedIndex = 1;
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds the two tabs (general data and per-area assignments) and wires events: Load
		/// starts the background load, Closing releases subscriptions and bindings, and the area
		/// combo box reacts only to user-committed selection changes.
		/// </summary>
		private void InitializeComponent() {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.firstTabPage = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.cbClntType = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.defaultBonusComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.defaultBonusCheckBox = new System.Windows.Forms.CheckBox();
            this.cbManual = new System.Windows.Forms.CheckBox();
            this.defaultDiscComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.defaultDiscCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.clntGrpNameTextBox = new System.Windows.Forms.TextBox();
            this.secondTabPage = new System.Windows.Forms.TabPage();
            this.allBonusesDataGrid = new System.Windows.Forms.DataGrid();
            this.allDiscsDataGrid = new System.Windows.Forms.DataGrid();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.lblCurrentSareaDisc = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblCurrentSareaBonus = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.sareaComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnClearCurrentSareaDisc = new System.Windows.Forms.Button();
            this.btnSetCurrentSareaDisc = new System.Windows.Forms.Button();
            this.btnClearCurrentSareaBonus = new System.Windows.Forms.Button();
            this.btnSetCurrentSareaBonus = new System.Windows.Forms.Button();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.firstTabPage.SuspendLayout();
            this.secondTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.allBonusesDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.allDiscsDataGrid)).BeginInit();
            this.panel3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.tabControl);
            this.groupBox1.Location = new System.Drawing.Point(4, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(425, 343);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Информация";
            // 
            // tabControl
            // 
            this.tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl.Controls.Add(this.firstTabPage);
            this.tabControl.Controls.Add(this.secondTabPage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(3, 16);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(419, 324);
            this.tabControl.TabIndex = 0;
            // 
            // firstTabPage
            // 
            this.firstTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.firstTabPage.Controls.Add(this.label1);
            this.firstTabPage.Controls.Add(this.cbClntType);
            this.firstTabPage.Controls.Add(this.defaultBonusComboBox);
            this.firstTabPage.Controls.Add(this.defaultBonusCheckBox);
            this.firstTabPage.Controls.Add(this.cbManual);
            this.firstTabPage.Controls.Add(this.defaultDiscComboBox);
            this.firstTabPage.Controls.Add(this.defaultDiscCheckBox);
            this.firstTabPage.Controls.Add(this.label3);
            this.firstTabPage.Controls.Add(this.clntGrpNameTextBox);
            this.firstTabPage.Location = new System.Drawing.Point(4, 25);
            this.firstTabPage.Name = "firstTabPage";
            this.firstTabPage.Size = new System.Drawing.Size(411, 295);
            this.firstTabPage.TabIndex = 0;
            this.firstTabPage.Text = "Общие";
            this.firstTabPage.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Тип клиента:";
            // 
            // cbClntType
            // 
            this.cbClntType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbClntType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbClntType.DropDownWidth = 211;
            this.cbClntType.Items.AddRange(new object[] {
            "Анонимный",
            "Обычный"});
            this.cbClntType.Location = new System.Drawing.Point(169, 41);
            this.cbClntType.Name = "cbClntType";
            this.cbClntType.Size = new System.Drawing.Size(230, 21);
            this.cbClntType.TabIndex = 3;
            // 
            // defaultBonusComboBox
            // 
            this.defaultBonusComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.defaultBonusComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.defaultBonusComboBox.DropDownWidth = 211;
            this.defaultBonusComboBox.Enabled = false;
            this.defaultBonusComboBox.Location = new System.Drawing.Point(169, 105);
            this.defaultBonusComboBox.Name = "defaultBonusComboBox";
            this.defaultBonusComboBox.Size = new System.Drawing.Size(230, 21);
            this.defaultBonusComboBox.TabIndex = 7;
            // 
            // defaultBonusCheckBox
            // 
            this.defaultBonusCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.defaultBonusCheckBox.Location = new System.Drawing.Point(11, 108);
            this.defaultBonusCheckBox.Name = "defaultBonusCheckBox";
            this.defaultBonusCheckBox.Size = new System.Drawing.Size(144, 18);
            this.defaultBonusCheckBox.TabIndex = 6;
            this.defaultBonusCheckBox.Text = "Бонус по умолчанию";
            this.defaultBonusCheckBox.CheckedChanged += new System.EventHandler(this.defaultBonusCheckBox_CheckedChanged);
            // 
            // cbManual
            // 
            this.cbManual.AutoSize = true;
            this.cbManual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbManual.Location = new System.Drawing.Point(11, 141);
            this.cbManual.Name = "cbManual";
            this.cbManual.Size = new System.Drawing.Size(250, 19);
            this.cbManual.TabIndex = 8;
            this.cbManual.Text = "Использовать как ручную скидку на чек";
            this.cbManual.UseVisualStyleBackColor = true;
            this.cbManual.Click += new System.EventHandler(this.cbManual_Click);
            // 
            // defaultDiscComboBox
            // 
            this.defaultDiscComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.defaultDiscComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.defaultDiscComboBox.DropDownWidth = 211;
            this.defaultDiscComboBox.Enabled = false;
            this.defaultDiscComboBox.Location = new System.Drawing.Point(169, 72);
            this.defaultDiscComboBox.Name = "defaultDiscComboBox";
            this.defaultDiscComboBox.Size = new System.Drawing.Size(230, 21);
            this.defaultDiscComboBox.TabIndex = 5;
            // 
            // defaultDiscCheckBox
            // 
            this.defaultDiscCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.defaultDiscCheckBox.Location = new System.Drawing.Point(11, 75);
            this.defaultDiscCheckBox.Name = "defaultDiscCheckBox";
            this.defaultDiscCheckBox.Size = new System.Drawing.Size(152, 18);
            this.defaultDiscCheckBox.TabIndex = 4;
            this.defaultDiscCheckBox.Text = "Скидка по умолчанию";
            this.defaultDiscCheckBox.CheckedChanged += new System.EventHandler(this.defaultDiscCheckBox_CheckedChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 18);
            this.label3.TabIndex = 0;
            this.label3.Text = "Наименование:";
            // 
            // clntGrpNameTextBox
            // 
            this.clntGrpNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.clntGrpNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.clntGrpNameTextBox.Location = new System.Drawing.Point(169, 11);
            this.clntGrpNameTextBox.MaxLength = 30;
            this.clntGrpNameTextBox.Name = "clntGrpNameTextBox";
            this.clntGrpNameTextBox.Size = new System.Drawing.Size(230, 20);
            this.clntGrpNameTextBox.TabIndex = 1;
            // 
            // secondTabPage
            // 
            this.secondTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.secondTabPage.Controls.Add(this.allBonusesDataGrid);
            this.secondTabPage.Controls.Add(this.allDiscsDataGrid);
            this.secondTabPage.Controls.Add(this.panel3);
            this.secondTabPage.Controls.Add(this.panel1);
            this.secondTabPage.Controls.Add(this.panel4);
            this.secondTabPage.Location = new System.Drawing.Point(4, 25);
            this.secondTabPage.Name = "secondTabPage";
            this.secondTabPage.Size = new System.Drawing.Size(411, 295);
            this.secondTabPage.TabIndex = 1;
            this.secondTabPage.Text = "Скидки по торговым площадкам";
            this.secondTabPage.UseVisualStyleBackColor = true;
            // 
            // allBonusesDataGrid
            // 
            this.allBonusesDataGrid.CaptionText = "Существующие бонусы";
            this.allBonusesDataGrid.ColumnHeadersVisible = false;
            this.allBonusesDataGrid.DataMember = "";
            this.allBonusesDataGrid.Dock = System.Windows.Forms.DockStyle.Left;
            this.allBonusesDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.allBonusesDataGrid.Location = new System.Drawing.Point(0, 88);
            this.allBonusesDataGrid.Name = "allBonusesDataGrid";
            this.allBonusesDataGrid.ParentRowsVisible = false;
            this.allBonusesDataGrid.RowHeadersVisible = false;
            this.allBonusesDataGrid.Size = new System.Drawing.Size(183, 171);
            this.allBonusesDataGrid.TabIndex = 2;
            this.allBonusesDataGrid.DoubleClick += new System.EventHandler(this.allBonusesDataGrid_DoubleClick);
            // 
            // allDiscsDataGrid
            // 
            this.allDiscsDataGrid.CaptionText = "Существующие скидки";
            this.allDiscsDataGrid.ColumnHeadersVisible = false;
            this.allDiscsDataGrid.DataMember = "";
            this.allDiscsDataGrid.Dock = System.Windows.Forms.DockStyle.Right;
            this.allDiscsDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.allDiscsDataGrid.Location = new System.Drawing.Point(219, 88);
            this.allDiscsDataGrid.Name = "allDiscsDataGrid";
            this.allDiscsDataGrid.ParentRowsVisible = false;
            this.allDiscsDataGrid.RowHeadersVisible = false;
            this.allDiscsDataGrid.Size = new System.Drawing.Size(190, 171);
            this.allDiscsDataGrid.TabIndex = 3;
            this.allDiscsDataGrid.DoubleClick += new System.EventHandler(this.allDiscsDataGrid_DoubleClick);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.lblCurrentSareaDisc);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.lblCurrentSareaBonus);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 37);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(409, 51);
            this.panel3.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(202, 3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(129, 15);
            this.label5.TabIndex = 1;
            this.label5.Text = "Действующая скидка";
            // 
            // lblCurrentSareaDisc
            // 
            this.lblCurrentSareaDisc.BackColor = System.Drawing.Color.White;
            this.lblCurrentSareaDisc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurrentSareaDisc.Location = new System.Drawing.Point(205, 21);
            this.lblCurrentSareaDisc.Name = "lblCurrentSareaDisc";
            this.lblCurrentSareaDisc.Size = new System.Drawing.Size(187, 23);
            this.lblCurrentSareaDisc.TabIndex = 3;
            this.lblCurrentSareaDisc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(2, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 15);
            this.label2.TabIndex = 0;
            this.label2.Text = "Действующий бонус";
            // 
            // lblCurrentSareaBonus
            // 
            this.lblCurrentSareaBonus.BackColor = System.Drawing.Color.White;
            this.lblCurrentSareaBonus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCurrentSareaBonus.Location = new System.Drawing.Point(3, 21);
            this.lblCurrentSareaBonus.Name = "lblCurrentSareaBonus";
            this.lblCurrentSareaBonus.Size = new System.Drawing.Size(180, 23);
            this.lblCurrentSareaBonus.TabIndex = 2;
            this.lblCurrentSareaBonus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.sareaComboBox);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(409, 37);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 36);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(409, 1);
            this.panel2.TabIndex = 2;
            // 
            // sareaComboBox
            // 
            this.sareaComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sareaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sareaComboBox.Location = new System.Drawing.Point(162, 7);
            this.sareaComboBox.Name = "sareaComboBox";
            this.sareaComboBox.Size = new System.Drawing.Size(240, 21);
            this.sareaComboBox.TabIndex = 1;
            this.sareaComboBox.SelectionChangeCommitted += new System.EventHandler(this.sareaComboBox_SelectionChangeCommitted);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(132, 18);
            this.label4.TabIndex = 0;
            this.label4.Text = "Торговые площадки:";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnClearCurrentSareaDisc);
            this.panel4.Controls.Add(this.btnSetCurrentSareaDisc);
            this.panel4.Controls.Add(this.btnClearCurrentSareaBonus);
            this.panel4.Controls.Add(this.btnSetCurrentSareaBonus);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 259);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(409, 34);
            this.panel4.TabIndex = 4;
            // 
            // btnClearCurrentSareaDisc
            // 
            this.btnClearCurrentSareaDisc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearCurrentSareaDisc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearCurrentSareaDisc.Location = new System.Drawing.Point(329, 6);
            this.btnClearCurrentSareaDisc.Name = "btnClearCurrentSareaDisc";
            this.btnClearCurrentSareaDisc.Size = new System.Drawing.Size(75, 23);
            this.btnClearCurrentSareaDisc.TabIndex = 3;
            this.btnClearCurrentSareaDisc.Text = "Сбросить";
            this.btnClearCurrentSareaDisc.Click += new System.EventHandler(this.btnClearCurrentSareaDisc_Click);
            // 
            // btnSetCurrentSareaDisc
            // 
            this.btnSetCurrentSareaDisc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetCurrentSareaDisc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetCurrentSareaDisc.Location = new System.Drawing.Point(219, 6);
            this.btnSetCurrentSareaDisc.Name = "btnSetCurrentSareaDisc";
            this.btnSetCurrentSareaDisc.Size = new System.Drawing.Size(85, 23);
            this.btnSetCurrentSareaDisc.TabIndex = 2;
            this.btnSetCurrentSareaDisc.Text = "Применить";
            this.btnSetCurrentSareaDisc.Click += new System.EventHandler(this.btnSetCurrentSareaDisc_Click);
            // 
            // btnClearCurrentSareaBonus
            // 
            this.btnClearCurrentSareaBonus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearCurrentSareaBonus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearCurrentSareaBonus.Location = new System.Drawing.Point(118, 6);
            this.btnClearCurrentSareaBonus.Name = "btnClearCurrentSareaBonus";
            this.btnClearCurrentSareaBonus.Size = new System.Drawing.Size(75, 23);
            this.btnClearCurrentSareaBonus.TabIndex = 1;
            this.btnClearCurrentSareaBonus.Text = "Сбросить";
            this.btnClearCurrentSareaBonus.Click += new System.EventHandler(this.btnClearCurrentSareaBonus_Click);
            // 
            // btnSetCurrentSareaBonus
            // 
            this.btnSetCurrentSareaBonus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSetCurrentSareaBonus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetCurrentSareaBonus.Location = new System.Drawing.Point(12, 6);
            this.btnSetCurrentSareaBonus.Name = "btnSetCurrentSareaBonus";
            this.btnSetCurrentSareaBonus.Size = new System.Drawing.Size(84, 23);
            this.btnSetCurrentSareaBonus.TabIndex = 0;
            this.btnSetCurrentSareaBonus.Text = "Применить";
            this.btnSetCurrentSareaBonus.Click += new System.EventHandler(this.btnSetCurrentSareaBonus_Click);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 344);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(425, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(243, 19);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Принять";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Location = new System.Drawing.Point(332, 19);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(85, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // UpdateClntGrpForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(433, 404);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateClntGrpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.UpdateClntGrpForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateClntGrpForm_Closing);
            this.groupBox1.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.firstTabPage.ResumeLayout(false);
            this.firstTabPage.PerformLayout();
            this.secondTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.allBonusesDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.allDiscsDataGrid)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs on the UI thread after the group record is loaded, and copies it into the controls;
		/// if no record was found, the controls keep their defaults.
		/// </summary>
		private void ProcessEndingUpdatingClntGrpSource() {
			ClntGrpInfo clntGrpInfo = showClntGrpDomain.Source;
			if(clntGrpInfo.RecordWasFound) {
				clntGrpNameTextBox.Text = clntGrpInfo.ClntGrpName;
				// A null default id clears the check box and sets SelectedValue to -1 so no item
				// stays selected; otherwise the value is selected first and then the check box is
				// ticked, which also enables the combo box through its CheckedChanged handler.
				if(clntGrpInfo.IsDiscIdNull) {
					defaultDiscCheckBox.Checked = false;
					defaultDiscComboBox.SelectedValue = -1;
				}
				else {
					defaultDiscComboBox.SelectedValue = clntGrpInfo.DiscId;
					defaultDiscCheckBox.Checked = true;
				}
				if(clntGrpInfo.IsBonusIdNull) {
					defaultBonusCheckBox.Checked = false;
					defaultBonusComboBox.SelectedValue = -1;
				}
				else {
					defaultBonusComboBox.SelectedValue = clntGrpInfo.BonusId;
					defaultBonusCheckBox.Checked = true;
				}
                cbManual.Checked = clntGrpInfo.ClntGrpManual;
                // The enum value is used directly as the item index, so only values 0 and 1 match
                // the two items in cbClntType.
                cbClntType.SelectedIndex = (int)clntGrpInfo.ClntGrpType;
			}
		}

		/// <summary>
		/// Binds the default-discount combo box to the domain's table, then builds a separate copy
		/// with the sign column for the "available discounts" grid, so marking rows there never
		/// affects the combo box.
		/// </summary>
		private void ProcessEndingUpdatingDiscSource() {
			defaultDiscComboBox.ValueMember = showDiscDomain.DiscIdColumnName;
			defaultDiscComboBox.DisplayMember = showDiscDomain.DiscNameColumnName;
			defaultDiscComboBox.DataSource = showDiscDomain.Source;

			// DataTable.Copy copies both schema and data, so changes to the sign column stay in
			// this form's table.
			DataTable dataTable = showDiscDomain.Source.Copy();
			DataColumn column = new DataColumn();
			column.ReadOnly = false;
			column.ColumnName = signColumnName;
			column.DataType = System.Type.GetType("System.Int32");
			column.Unique = false;
			column.AllowDBNull = false;
			column.DefaultValue = 0;
			dataTable.Columns.Add(column);
			// Accepting changes makes sign 0 the original value of every row, so the later
			// RejectChanges in _ExcludeActiveFromSareaClntGrp resets all signs back to 0 in one
			// call.
			dataTable.AcceptChanges();

			discDataView = new System.Data.DataView(dataTable);
			// Only rows with sign 0 appear; for example, a discount assigned to the selected area
			// gets sign 1 and vanishes from the grid until it is cleared.
			discDataView.RowFilter = string.Format("{0} = 0", signColumnName);
			discDataView.ListChanged += new System.ComponentModel.ListChangedEventHandler(discDataView_ListChanged);

			// The Apply button is enabled only while at least one discount is still offered;
			// discDataView_ListChanged keeps it current afterwards.
			btnSetCurrentSareaDisc.Enabled = discDataView.Count > 0;
		}

		/// <summary>
		/// Same steps as ProcessEndingUpdatingDiscSource, applied to bonuses and the bonus Apply
		/// button.
		/// </summary>
		private void ProcessEndingUpdatingBonusSource() {
			defaultBonusComboBox.ValueMember = showBonusDomain.BonusIdColumnName;
			defaultBonusComboBox.DisplayMember = showBonusDomain.BonusNameColumnName;
			defaultBonusComboBox.DataSource = showBonusDomain.Source;

			DataTable dataTable = showBonusDomain.Source.Copy();
			DataColumn column = new DataColumn();
			column.ReadOnly = false;
			column.ColumnName = signColumnName;
			column.DataType = System.Type.GetType("System.Int32");
			column.Unique = false;
			column.AllowDBNull = false;
			column.DefaultValue = 0;
			dataTable.Columns.Add(column);
			dataTable.AcceptChanges();

			bonusDataView = new System.Data.DataView(dataTable);
			bonusDataView.RowFilter = string.Format("{0} = 0", signColumnName);
			bonusDataView.ListChanged += new System.ComponentModel.ListChangedEventHandler(bonusDataView_ListChanged);

			btnSetCurrentSareaBonus.Enabled = bonusDataView.Count > 0;
		}

		/// <summary>
		/// The area list has no sign copy; its selected value drives the filter in
		/// _ExcludeActiveFromSareaClntGrp and the row keys in AddDisc and AddBonus.
		/// </summary>
		private void ProcessEndingUpdatingSareaSource() {
			sareaComboBox.ValueMember = showSareaDomain.SareaIdColumnName;
			sareaComboBox.DisplayMember = showSareaDomain.SareaNameColumnName;
			sareaComboBox.DataSource = showSareaDomain.Source;
		}

		/// <summary>
		/// Starts _LoadData on a thread-pool thread so the form can paint and show the splash while
		/// the domain loads data.
		/// </summary>
		private void LoadData() {
			MethodInvoker invoker = new MethodInvoker(_LoadData);
			invoker.BeginInvoke(null, null);
		}

		/// <summary>
		/// Runs off the UI thread, so every control access is marshalled through Invoke, either by
		/// the domain-event handlers or by the wrapper methods below.
		/// </summary>
		private void _LoadData() {
			try {
				// The discount and bonus lists are loaded using this profile number as an
				// argument.
				int defSareaClntGrpId = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.DefSareaClntGrp];

				splash.Show();
				showDiscDomain.LoadNotDeletedData(defSareaClntGrpId);
				showBonusDomain.LoadNotDeletedData(defSareaClntGrpId);
				showSareaDomain.LoadNotDeletedData();

				// In add mode the assignment table is an empty clone of the domain's structure;
				// for modify and restore, the group and its area rows are loaded first and their
				// table is copied so edits stay local until saving.
				System.Data.DataTable sareaClntGrpDataTable = null;
				switch(userAction) {
					case UserActionType.Add:
						sareaClntGrpDataTable = sareaClntGrpDomain.Clone();
						break;
					case UserActionType.Modify:
					case UserActionType.Restore:
						showClntGrpDomain.LoadDataIntoDataSet(currentClntGrpId);
						showSareaClntGrpDomain.LoadDataIntoDataSet(currentClntGrpId);
						sareaClntGrpDataTable = showSareaClntGrpDomain.Source.Copy();
						break;
				}
				// Created only after the discount and bonus views exist, since
				// ExcludeActiveFromSareaClntGrp writes to their tables.
				sareaClntGrpDataView = new System.Data.DataView(sareaClntGrpDataTable);
				sareaClntGrpDataView.ListChanged += new System.ComponentModel.ListChangedEventHandler(sareaClntGrpDataView_ListChanged);
				// Filters the area rows to the selected area and marks their discount and bonus as
				// used before the grids are bound.
				ExcludeActiveFromSareaClntGrp();
				InitializeDataGridStiles();
			}
			catch(Exception exc) {
				// The finally block hides the splash as well, so it is hidden on both paths.
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally {
				splash.Hide();
			}
		}

		/// <summary>
		/// Runs on the UI thread from okButton_Click; it stops at the first failed check, shows a
		/// resource message and returns false so nothing is saved.
		/// </summary>
		private bool VerifyValuesOfUIElements() {
			string message;

			bool discIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultDiscCheckBox, "Checked");
			bool bonusIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultBonusCheckBox, "Checked");

			// A ticked default check box with no selected item (index -1) is rejected.
			if(discIdAssigned) {
				int discId = GetDefaultDiscID();
				if(discId < 0) {
					message = UIResourceManager.GetString(4053);
					SAMessage.ShowInformation(this, message);
					return false;
				}
			}

			if(bonusIdAssigned) {
				int defaultBonusId = GetDefaultBonusID();
				if(defaultBonusId < 0) {
					message = UIResourceManager.GetString(4058);
					SAMessage.ShowInformation(this, message);
					return false;
				}
			}

			// Names consisting only of spaces count as empty because GetClntGrpName trims the
			// text.
			string clntGrpName = GetClntGrpName();
			if(clntGrpName.Length == 0) {
				message = UIResourceManager.GetString(4055);
				SAMessage.ShowInformation(this, message);
				return false;
			}

			// существует ли клиентская группа с таким же наименованием?
			ClntGrpInfo tempClntGrpInfo = clntGrpDomain.GetClntGrpInfo(clntGrpName);
			// A name match with the group's own id is allowed, so a group being modified or
			// restored can keep its name.
			if(tempClntGrpInfo.RecordWasFound && currentClntGrpId != tempClntGrpInfo.ClntGrpId) {
				message = UIResourceManager.GetString(4056);
				SAMessage.ShowInformation(this, message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Saves on a thread-pool thread; the form closes only when _SaveData finishes without an
		/// exception.
		/// </summary>
		private void SaveData() {
			MethodInvoker invoker = new MethodInvoker(_SaveData);
			invoker.BeginInvoke(null, null);
		}

		/// <summary>
		/// Calls the action-specific method, then commits through mainDomain.Save; server-policy
		/// failures are shown as warnings and every other exception as an application error, and
		/// the dialog stays open in both cases.
		/// </summary>
		private void _SaveData() {
			try {
				splash.Show();
				switch(userAction) {
					case UserActionType.Add:
						AddClntGrp();
						break;
					case UserActionType.Modify:
						ModifyClntGrp();
						break;
					case UserActionType.Restore:
						RestoreClntGrp();
						break;
				}
				// Runs after the group and its area rows have been passed to the sub-domains, so a
				// single Save commits the whole set.
				mainDomain.Save();
				// Setting DialogResult.OK on the UI thread closes the form when it is shown as a
				// dialog.
				SetFormOkDialogResult();
			}
			catch(QuaneRen.MP2003.SAManager.Domain.ServerPolicyException exc) {
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch(Exception exc) {
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally {
				splash.Hide();
			}
		}

		/// <summary>
		/// Called from the worker thread in _LoadData, so it marshals to the UI thread when needed.
		/// </summary>
		private void InitializeDataGridStiles() {
			if(this.InvokeRequired) {
				MethodInvoker invoker = new MethodInvoker(_InitializeDataGridStiles);
				this.Invoke(invoker);
			}
			else {
				_InitializeDataGridStiles();
			}
		}

		/// <summary>
		/// Binds each "available" grid to its sign-filtered view and shows a single name column.
		/// </summary>
		private void _InitializeDataGridStiles() {
			allDiscsDataGrid.DataSource = discDataView;

			DataGridTableStyle tableStyle = new GUI.DataGridTableStyle();
			SaManagerColoredTextBoxColumn nameBoxColumn = new SaManagerColoredTextBoxColumn();
			nameBoxColumn.MappingName = showDiscDomain.DiscNameColumnName;
			// The column fills the grid's width minus the vertical scrollbar and a small margin,
			// so no horizontal scrollbar appears; for example, 183 − 17 − 4 = 162 pixels when the
			// scrollbar is 17 pixels wide.
			nameBoxColumn.Width = allDiscsDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
			nameBoxColumn.ShowSelect = true;
			tableStyle.GridColumnStyles.Add(nameBoxColumn);
			// The table style applies only when its MappingName equals the bound table's name, so
			// the name is taken from the copied table itself.
			tableStyle.MappingName = discDataView.Table.TableName;
			tableStyle.GridLineColor = Color.Black;
			tableStyle.AllowSorting = true;
			tableStyle.RowHeadersVisible = false;

			allDiscsDataGrid.TableStyles.Clear();
			allDiscsDataGrid.ReadOnly = true;
			allDiscsDataGrid.CaptionVisible = true;
			allDiscsDataGrid.RowHeadersVisible = false;
			allDiscsDataGrid.TableStyles.Add(tableStyle);

			allBonusesDataGrid.DataSource = bonusDataView;
			tableStyle = new GUI.DataGridTableStyle();
			nameBoxColumn = new SaManagerColoredTextBoxColumn();
			nameBoxColumn.MappingName = showBonusDomain.BonusNameColumnName;
			nameBoxColumn.Width = allBonusesDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
			nameBoxColumn.ShowSelect = true;
			tableStyle.GridColumnStyles.Add(nameBoxColumn);
			tableStyle.MappingName = bonusDataView.Table.TableName;
			tableStyle.GridLineColor = Color.Black;
			tableStyle.AllowSorting = true;
			tableStyle.RowHeadersVisible = false;

			allBonusesDataGrid.TableStyles.Clear();
			allBonusesDataGrid.ReadOnly = true;
			allBonusesDataGrid.CaptionVisible = true;
			allBonusesDataGrid.RowHeadersVisible = false;
			allBonusesDataGrid.TableStyles.Add(tableStyle);
		}

		/// <summary>
		/// Like the getters below, it calls Invoke from a non-UI thread and reads the control
		/// directly otherwise; it returns -1 when nothing is selected.
		/// </summary>
		private int GetCurrentSareaID() {
			if(this.InvokeRequired) {
				Int32Delegate invoker = new Int32Delegate(_GetCurrentSareaID);
				return Convert.ToInt32(this.Invoke(invoker));
			}
			return _GetCurrentSareaID();
		}

		private int _GetCurrentSareaID() {
			if(sareaComboBox.SelectedIndex == -1) {
				return -1;
			}
			return Convert.ToInt32(sareaComboBox.SelectedValue);
		}

		private int GetDefaultDiscID() {
			if(this.InvokeRequired) {
				Int32Delegate invoker = new Int32Delegate(_GetDefaultDiscID);
				return Convert.ToInt32(this.Invoke(invoker));
			}
			return _GetDefaultDiscID();
		}

		private int _GetDefaultDiscID() {
			if(defaultDiscComboBox.SelectedIndex == -1) {
				return -1;
			}
			return Convert.ToInt32(defaultDiscComboBox.SelectedValue);
		}

		private int GetDefaultBonusID() {
			if(this.InvokeRequired) {
				Int32Delegate invoker = new Int32Delegate(_GetDefaultBonusID);
				return Convert.ToInt32(this.Invoke(invoker));
			}
			return _GetDefaultBonusID();
		}

		private int _GetDefaultBonusID() {
			if(defaultBonusComboBox.SelectedIndex == -1) {
				return -1;
			}
			return Convert.ToInt32(defaultBonusComboBox.SelectedValue);
		}

		private string GetClntGrpName() {
			if(this.InvokeRequired) {
				StringDelegate invoker = new StringDelegate(_GetClntGrpName);
				return Convert.ToString(this.Invoke(invoker));
			}
			return _GetClntGrpName();
		}

		/// <summary>
		/// Trimmed, so the length check in VerifyValuesOfUIElements and the saved name both ignore
		/// leading and trailing spaces.
		/// </summary>
		private string _GetClntGrpName() {
			return clntGrpNameTextBox.Text.Trim();
		}

		/// <summary>
		/// Reads the discount of the current area's assignment row, not a grid selection; it
		/// returns -1 when there is no row or its discount is null.
		/// </summary>
		private int GetCurrentDiscIdFromActiveDiscDataGrid() {
			DataRow row = GetCurrentSareaClntGrpRow();
			if(row == null) {
				return -1;
			}
			if(!row.IsNull(showSareaClntGrpDomain.DiscIdColumnName)) {
				return (int)row[showSareaClntGrpDomain.DiscIdColumnName];
			}
			return -1;
		}

		private int GetCurrentBonusIdFromActiveBonusDataGrid() {
			DataRow row = GetCurrentSareaClntGrpRow();
			if(row == null) {
				return -1;
			}
			if(!row.IsNull(showSareaClntGrpDomain.BonusIdColumnName)) {
				return (int)row[showSareaClntGrpDomain.BonusIdColumnName];
			}
			return -1;
		}

		private int GetCurrentDiscIdFromAllDiscsDataGrid() {
			if(this.InvokeRequired) {
				Int32Delegate invoker = new Int32Delegate(_GetCurrentDiscIdFromAllDiscsDataGrid);
				return (int)this.Invoke(invoker);
			}
			return _GetCurrentDiscIdFromAllDiscsDataGrid();
		}

		/// <summary>
		/// The CurrencyManager for the bound view holds the grid's current row; position -1 means
		/// the grid has no current row and the method returns -1.
		/// </summary>
		private int _GetCurrentDiscIdFromAllDiscsDataGrid() {
			CurrencyManager manager = (CurrencyManager)this.BindingContext[discDataView];
			if(manager == null || manager.Position == -1) {
				return -1;
			}
			DataRow dataRow = ((DataRowView)manager.Current).Row;
			if(dataRow == null) {
				return -1;
			}
			return (int)dataRow[showDiscDomain.DiscIdColumnName];
		}

		private int GetCurrentBonusIdFromAllBonusDataGrid() {
			if(this.InvokeRequired) {
				Int32Delegate invoker = new Int32Delegate(_GetCurrentBonusIdFromAllBonussDataGrid);
				return (int)this.Invoke(invoker);
			}
			return _GetCurrentBonusIdFromAllBonussDataGrid();
		}

		private int _GetCurrentBonusIdFromAllBonussDataGrid() {
			CurrencyManager manager = (CurrencyManager)this.BindingContext[bonusDataView];
			if(manager == null || manager.Position == -1) {
				return -1;
			}
			DataRow dataRow = ((DataRowView)manager.Current).Row;
			if(dataRow == null) {
				return -1;
			}
			return (int)dataRow[showBonusDomain.BonusIdColumnName];
		}

		/// <summary>
		/// Used by both the area-label refresh and the delete methods to get the single row they
		/// act on.
		/// </summary>
		private DataRow GetCurrentSareaClntGrpRow() {
			if(this.InvokeRequired) {
				DataRowDelegate invoker = new DataRowDelegate(_GetCurrentSareaClntGrpRow);
				return (DataRow)this.Invoke(invoker);
			}
			return _GetCurrentSareaClntGrpRow();
		}

		/// <summary>
		/// When the filtered view has rows but no current position, the first visible row is used,
		/// so the labels and Clear buttons still reflect the area's assignment.
		/// </summary>
		private DataRow _GetCurrentSareaClntGrpRow() {
			CurrencyManager manager = (CurrencyManager)this.BindingContext[sareaClntGrpDataView];
			if(manager == null || manager.Count == 0) {
				return null;
			}
			if(manager.Position == -1) {
				return ((DataView)manager.List)[0].Row;
			}
			return ((DataRowView)manager.Current).Row;
		}

		/// <summary>
		/// Finds the row by the table's primary key; "?" is shown when the id is not in the loaded
		/// list.
		/// </summary>
		private string GetDiscName(int discId) {
			DataRow dataRow = discDataView.Table.Rows.Find(discId);
			if(dataRow == null) {
				return "?";
			}
			return (string)dataRow[showDiscDomain.DiscNameColumnName];
		}

		private string GetBonusName(int bonusId) {
			DataRow dataRow = bonusDataView.Table.Rows.Find(bonusId);
			if(dataRow == null) {
				return "?";
			}
			return (string)dataRow[showBonusDomain.BonusNameColumnName];
		}

		/// <summary>
		/// Silently does nothing when the id is not in the table, so ids that are no longer listed
		/// do not raise an error.
		/// </summary>
		private void AssignDiscTableSignColumn(int discId, int value) {
			DataRow dataRow = discDataView.Table.Rows.Find(discId);
			if(dataRow != null) {
				dataRow[this.signColumnName] = value;
			}
		}

		private void AssignBonusTableSignColumn(int bonusId, int value) {
			DataRow dataRow = bonusDataView.Table.Rows.Find(bonusId);
			if(dataRow != null) {
				dataRow[this.signColumnName] = value;
			}
		}

		/// <summary>
		/// Marshals to the UI thread because _SaveData calls it from the worker thread.
		/// </summary>
		private void SetFormOkDialogResult() {
			if(this.InvokeRequired) {
				MethodInvoker invoker = new MethodInvoker(_SetFormOkDialogResult);
				this.Invoke(invoker);
			}
			else {
				_SetFormOkDialogResult();
			}
		}

		private void _SetFormOkDialogResult() {
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Убирает из DataView-а активные записи (записи, которые были для данной площадки и использовались при расчете
		/// скидок на чеке последний раз).
		/// </summary>
		private void ExcludeActiveFromSareaClntGrp() {
			// Called from the worker thread during loading and from the UI thread when the area
			// changes; both cases end up running on the UI thread.
			if(this.InvokeRequired) {
				MethodInvoker invoker = new MethodInvoker(_ExcludeActiveFromSareaClntGrp);
				this.Invoke(invoker);
			}
			else {
				_ExcludeActiveFromSareaClntGrp();
			}
		}

		private void _ExcludeActiveFromSareaClntGrp() {
			// With no area selected the id is -1, and the filter then matches no rows.
			int currentSareaId = GetCurrentSareaID();
			// Из DataViewSareaClntGrp берем активные записи для текущей площадки.
			sareaClntGrpDataView.RowFilter = string.Format("{0} = {1} AND {2} = 0",
				showSareaClntGrpDomain.SareaIdColumnName,
				currentSareaId.ToString(),
				showSareaClntGrpDomain.DelflagColumnName);

			// На данный момент обнуляем все проставленные записи в DataView-ах скидки и бонуса.
			discDataView.Table.RejectChanges();
			bonusDataView.Table.RejectChanges();

			// Вычеркиваем из DataView-ов скидки и бонуса соответствующие выбранные скидки и бонусы, проставляем
			// им пометки ( 1 - вычеркнутая запись, 0 - активная запись ).
			for(int i=0; i<sareaClntGrpDataView.Count; i++) {
				DataRow row = sareaClntGrpDataView[i].Row;
				if(!row.IsNull(showSareaClntGrpDomain.DiscIdColumnName)) {
					AssignDiscTableSignColumn((int)row[showSareaClntGrpDomain.DiscIdColumnName], 1);
				}
				if(!row.IsNull(showSareaClntGrpDomain.BonusIdColumnName)) {
					AssignBonusTableSignColumn((int)row[showSareaClntGrpDomain.BonusIdColumnName], 1);
				}
			}
		}

		/// <summary>
		/// Добавляет скидку в соответствии с выбранной строкой в DataGrid-е.
		/// </summary>
		private void AddDisc() {
			// Assigns the discount selected in the available grid to the current area, creating or
			// reusing that area's assignment row.
			int currentDiscId;
			currentDiscId = GetCurrentDiscIdFromAllDiscsDataGrid();
			if(currentDiscId < 0) {
				return;
			}

			// New groups have no id yet, so their rows use -1 until AddClntGrp stores them under
			// the new id.
			int clntGrpId = userAction == UserActionType.Add ? -1 : currentClntGrpId;
			int sareaId = GetCurrentSareaID();
			string filter = string.Format("{0} = {1} AND {2} = {3}", showSareaClntGrpDomain.ClntGrpIdColumnName,
				clntGrpId.ToString(), showSareaClntGrpDomain.SareaIdColumnName, sareaId.ToString());
			// Searches the whole table rather than the filtered view, so a row flagged as deleted
			// for this area is found and revived instead of being duplicated.
			DataRow[] rows = sareaClntGrpDataView.Table.Select(filter);
			if(rows == null || rows.Length == 0) {
				DataRow newRow = sareaClntGrpDataView.Table.NewRow();
				newRow[showSareaClntGrpDomain.ClntGrpIdColumnName] = clntGrpId;
				newRow[showSareaClntGrpDomain.SareaIdColumnName] = sareaId;
				newRow[showSareaClntGrpDomain.DiscIdColumnName] = currentDiscId;
				newRow[showSareaClntGrpDomain.DelflagColumnName] = 0;
				newRow[showSareaClntGrpDomain.UpdateNumColumnName] = 0;
				sareaClntGrpDataView.Table.Rows.Add(newRow);
			}
			else {
				// Reusing the row replaces its discount and clears the delete flag. The previous
				// discount, if any, gets sign 0 so it returns to the available grid; "as int?"
				// yields null when the cell is DBNull.
				DataRow foundRow = rows[0];
				int? oldDiscId = foundRow[showSareaClntGrpDomain.DiscIdColumnName] as int?;
				foundRow.BeginEdit();
				foundRow[showSareaClntGrpDomain.DiscIdColumnName] = currentDiscId;
				foundRow[showSareaClntGrpDomain.DelflagColumnName] = 0;
				foundRow.EndEdit();
				if(oldDiscId != null) {
					AssignDiscTableSignColumn((int)oldDiscId, 0);
				}
			}
			// Marking the chosen discount with sign 1 removes it from the filtered grid, whose
			// ListChanged handler then updates the Apply button.
			AssignDiscTableSignColumn(currentDiscId, 1);
		}

		/// <summary>
		/// Добавляет бонус в соответствии с выбранной строкой в DataGrid-е.
		/// </summary>
		private void AddBonus() {
			// Same steps as AddDisc, applied to the bonus column and the bonus sign column.
			int currentBonusId;;
			currentBonusId = GetCurrentBonusIdFromAllBonusDataGrid();
			if(currentBonusId < 0) {
				return;
			}

			int clntGrpId = userAction == UserActionType.Add ? -1 : currentClntGrpId;
			int sareaId = GetCurrentSareaID();
			string filter = string.Format("{0} = {1} AND {2} = {3}", showSareaClntGrpDomain.ClntGrpIdColumnName,
				clntGrpId.ToString(), showSareaClntGrpDomain.SareaIdColumnName, sareaId.ToString());
			DataRow[] rows = sareaClntGrpDataView.Table.Select(filter);
			if(rows == null || rows.Length == 0) {
				DataRow newRow = sareaClntGrpDataView.Table.NewRow();
				newRow[showSareaClntGrpDomain.ClntGrpIdColumnName] = clntGrpId;
				newRow[showSareaClntGrpDomain.SareaIdColumnName] = sareaId;
				newRow[showSareaClntGrpDomain.BonusIdColumnName] = currentBonusId;
				newRow[showSareaClntGrpDomain.DelflagColumnName] = 0;
				newRow[showSareaClntGrpDomain.UpdateNumColumnName] = 0;
				sareaClntGrpDataView.Table.Rows.Add(newRow);
			}
			else {
				DataRow foundRow = rows[0];
				int? oldBonusId = foundRow[showSareaClntGrpDomain.BonusIdColumnName] as int?;
				foundRow.BeginEdit();
				foundRow[showSareaClntGrpDomain.BonusIdColumnName] = currentBonusId;
				foundRow[showSareaClntGrpDomain.DelflagColumnName] = 0;
				foundRow.EndEdit();
				if(oldBonusId != null) {
					AssignBonusTableSignColumn((int)oldBonusId, 0);
				}
			}
			AssignBonusTableSignColumn(currentBonusId, 1);
		}

		/// <summary>
		/// Удаляет скидку в активном (текущем) DataGrid-е.
		/// </summary>
		private void DeleteDisc() {
			// The id is read before the row is changed, because clearing the cell would lose it;
			// it is then used to make the discount available again.
			int currentDiscId = GetCurrentDiscIdFromActiveDiscDataGrid();
			DataRow sareaClntGrpRow = GetCurrentSareaClntGrpRow();
			if(sareaClntGrpRow == null) {
				return;
			}

			// If the row has no bonus, removing the discount leaves it empty. A row added in this
			// session is removed outright, while a loaded row is flagged deleted so the save step
			// issues a delete for this area. Both changes drop the row from the filtered view.
			if(sareaClntGrpRow.IsNull(showSareaClntGrpDomain.BonusIdColumnName)) {
				if(sareaClntGrpRow.RowState == DataRowState.Added) {
					sareaClntGrpRow.Delete();
				}
				else {
					sareaClntGrpRow.BeginEdit();
					sareaClntGrpRow[showSareaClntGrpDomain.DelflagColumnName] = 1;
					sareaClntGrpRow[showSareaClntGrpDomain.DiscIdColumnName] = DBNull.Value;
					sareaClntGrpRow.EndEdit();
				}
			}
			else {
				// If the row still has a bonus, only the discount cell is cleared and the row
				// stays active.
				sareaClntGrpRow.BeginEdit();
				sareaClntGrpRow[showSareaClntGrpDomain.DiscIdColumnName] = DBNull.Value;
				sareaClntGrpRow.EndEdit();
			}
			AssignDiscTableSignColumn(currentDiscId, 0);
		}

		/// <summary>
		/// Удаляет бонус в активном (текущем) DataGrid-е.
		/// </summary>
		private void DeleteBonus() {
			// Mirror of DeleteDisc: the row is removed or flagged only when it no longer has a
			// discount either.
			int currentBonusId = GetCurrentBonusIdFromActiveBonusDataGrid();
			DataRow sareaClntGrpRow = GetCurrentSareaClntGrpRow();
			if(sareaClntGrpRow == null) {
				return;
			}

			if(sareaClntGrpRow.IsNull(showSareaClntGrpDomain.DiscIdColumnName)) {
				if(sareaClntGrpRow.RowState == DataRowState.Added) {
					sareaClntGrpRow.Delete();
				}
				else {
					sareaClntGrpRow.BeginEdit();
					sareaClntGrpRow[showSareaClntGrpDomain.DelflagColumnName] = 1;
					sareaClntGrpRow[showSareaClntGrpDomain.BonusIdColumnName] = DBNull.Value;
					sareaClntGrpRow.EndEdit();
				}
			}
			else {
				sareaClntGrpRow.BeginEdit();
				sareaClntGrpRow[showSareaClntGrpDomain.BonusIdColumnName] = DBNull.Value;
				sareaClntGrpRow.EndEdit();
			}
			AssignBonusTableSignColumn(currentBonusId, 0);
		}

		/// <summary>
		/// Runs on the save worker thread: it creates the group under a new id from the domain,
		/// then adds one area assignment per row of the local table.
		/// </summary>
		private void AddClntGrp() {
			int newClntGrpId = clntGrpDomain.GetNewClntGrpId();
			ClntGrpInfo clntGrpInfo = new ClntGrpInfo();

			clntGrpInfo.ClntGrpId = newClntGrpId;

			// Check box state is read through ControlHelper because this code runs off the UI
			// thread; the id getters marshal themselves.
			bool discIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultDiscCheckBox, "Checked");
			if(discIdAssigned) {
				clntGrpInfo.DiscId = GetDefaultDiscID();
			}
			else {
				clntGrpInfo.SetDiscIdNull();
			}

			bool bonusIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultBonusCheckBox, "Checked");
			if(bonusIdAssigned) {
				clntGrpInfo.BonusId = GetDefaultBonusID();
			}
			else {
				clntGrpInfo.SetBonusIdNull();
			}

			clntGrpInfo.ClntGrpName = GetClntGrpName();
			clntGrpInfo.ClntGrpManual = cbManual.Checked;
            clntGrpInfo.ClntGrpType = (ClntGrpType)ControlHelper.GetPropertyValue<int, FixedSingleComboBox>(cbClntType, "SelectedIndex");

			IUpdateClntGrpFormAddClntGrpDomain addClntGrpDomain = clntGrpDomain.IAddDomain;
			addClntGrpDomain.Add(clntGrpInfo);

			// In add mode every row was created in this session. Rows removed by DeleteDisc or
			// DeleteBonus were deleted outright, so every row left in the table is a live
			// assignment to store under the new id.
			foreach(DataRow row in sareaClntGrpDataView.Table.Rows) {
				int sareaId = (int)row[showSareaClntGrpDomain.SareaIdColumnName];
				int? discId = (row.IsNull(showSareaClntGrpDomain.DiscIdColumnName)) ? (int?)null : (int)row[showSareaClntGrpDomain.DiscIdColumnName];
				int? bonusId = (row.IsNull(showSareaClntGrpDomain.BonusIdColumnName)) ? (int?)null : (int)row[showSareaClntGrpDomain.BonusIdColumnName];
				IUpdateClntGrpFormAddSareaClntGrpDomain addSareaClntGrpDomain = sareaClntGrpDomain.IAddDomain;
				addSareaClntGrpDomain.Add(newClntGrpId, sareaId, discId, bonusId);
			}
		}

		/// <summary>
		/// Updates the group and then sends only the changed assignment rows. Rows flagged deleted
		/// become deletes, and new or edited rows all go through the same Add call.
		/// </summary>
		private void ModifyClntGrp() {
			ClntGrpInfo clntGrpInfo = new ClntGrpInfo();
			clntGrpInfo.ClntGrpId = currentClntGrpId;

			bool discIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultDiscCheckBox, "Checked");
			if(discIdAssigned) {
				clntGrpInfo.DiscId = GetDefaultDiscID();
			}
			else {
				clntGrpInfo.SetDiscIdNull();
			}

			bool bonusIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultBonusCheckBox, "Checked");
			if(bonusIdAssigned) {
				clntGrpInfo.BonusId = GetDefaultBonusID();
			}
			else {
				clntGrpInfo.SetBonusIdNull();
			}

			clntGrpInfo.ClntGrpName = GetClntGrpName();
			clntGrpInfo.ClntGrpManual = cbManual.Checked;
            clntGrpInfo.ClntGrpType = (ClntGrpType)ControlHelper.GetPropertyValue<int, FixedSingleComboBox>(cbClntType, "SelectedIndex");

			IUpdateClntGrpFormModifyClntGrpDomain modifyClntGrpDomain = clntGrpDomain.IModifyDomain;
			modifyClntGrpDomain.Modify(clntGrpInfo);

			// GetChanges returns null when no row changed, which ends the method after the group
			// update.
			DataTable changesTable = sareaClntGrpDataView.Table.GetChanges();
			if(changesTable == null) {
				return;
			}

			// No row here is in the Deleted state, because Delete() is only called on rows added
			// in this session, and those rows are removed outright.
			foreach(DataRow row in changesTable.Rows) {
				int sareaId = (int)row[showSareaClntGrpDomain.SareaIdColumnName];
				// The short cast requires the flag column to be Int16; the int values written by
				// the add and delete methods are converted to the column type when assigned.
				bool delete = ((short)row[showSareaClntGrpDomain.DelflagColumnName] == 1);
				if(delete) {
					IUpdateClntGrpFormDeleteSareaClntGrpDomain deleteSareaClntGrpDomain = sareaClntGrpDomain.IDeleteDomain;
					deleteSareaClntGrpDomain.Delete(currentClntGrpId, sareaId);
				}
				else {
					int? discId = (row.IsNull(showSareaClntGrpDomain.DiscIdColumnName)) ? (int?)null : (int)row[showSareaClntGrpDomain.DiscIdColumnName];
					int? bonusId = (row.IsNull(showSareaClntGrpDomain.BonusIdColumnName)) ? (int?)null : (int)row[showSareaClntGrpDomain.BonusIdColumnName];
					IUpdateClntGrpFormAddSareaClntGrpDomain modifySareaClntGrpDomain = sareaClntGrpDomain.IAddDomain;
					modifySareaClntGrpDomain.Add(currentClntGrpId, sareaId, discId, bonusId);
				}
			}
		}

		/// <summary>
		/// Same steps as ModifyClntGrp, except that the group record goes through the restore
		/// domain.
		/// </summary>
		private void RestoreClntGrp() {
			ClntGrpInfo clntGrpInfo = new ClntGrpInfo();
			clntGrpInfo.ClntGrpId = currentClntGrpId;
            
			bool discIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultDiscCheckBox, "Checked");
			if(discIdAssigned) {
				clntGrpInfo.DiscId = GetDefaultDiscID();
			}
			else {
				clntGrpInfo.SetDiscIdNull();
			}

			bool bonusIdAssigned = ControlHelper.GetPropertyValue<bool, CheckBox>(defaultBonusCheckBox, "Checked");
			if(bonusIdAssigned) {
				clntGrpInfo.BonusId = GetDefaultBonusID();
			}
			else {
				clntGrpInfo.SetBonusIdNull();
			}

			clntGrpInfo.ClntGrpName = GetClntGrpName();
            clntGrpInfo.ClntGrpManual = cbManual.Checked;
            clntGrpInfo.ClntGrpType = (ClntGrpType)ControlHelper.GetPropertyValue<int, FixedSingleComboBox>(cbClntType, "SelectedIndex");

			IUpdateClntGrpFormRestoreClntGrpDomain restoreClntGrpDomain = clntGrpDomain.IRestoreDomain;
			restoreClntGrpDomain.Restore(clntGrpInfo);

			DataTable changesTable = sareaClntGrpDataView.Table.GetChanges();
			if(changesTable == null) {
				return;
			}

			foreach(DataRow row in changesTable.Rows) {
				int sareaId = (int)row[showSareaClntGrpDomain.SareaIdColumnName];
				bool delete = ((short)row[showSareaClntGrpDomain.DelflagColumnName] == 1);
				if(delete) {
					IUpdateClntGrpFormDeleteSareaClntGrpDomain deleteSareaClntGrpDomain = sareaClntGrpDomain.IDeleteDomain;
					deleteSareaClntGrpDomain.Delete(currentClntGrpId, sareaId);
				}
				else {
					int? discId = (row.IsNull(showSareaClntGrpDomain.DiscIdColumnName)) ? (int?)null : (int)row[showSareaClntGrpDomain.DiscIdColumnName];
					int? bonusId = (row.IsNull(showSareaClntGrpDomain.BonusIdColumnName)) ? (int?)null : (int)row[showSareaClntGrpDomain.BonusIdColumnName];
					IUpdateClntGrpFormAddSareaClntGrpDomain restoreSareaClntGrpDomain = sareaClntGrpDomain.IAddDomain;
					restoreSareaClntGrpDomain.Add(currentClntGrpId, sareaId, discId, bonusId);
				}
			}
		}

		private void defaultDiscCheckBox_CheckedChanged(object sender, System.EventArgs e) {
			CheckBox checkBox = (CheckBox)sender;
			defaultDiscComboBox.Enabled = checkBox.Checked;
		}

		private void defaultBonusCheckBox_CheckedChanged(object sender, System.EventArgs e) {
			CheckBox checkBox = (CheckBox)sender;
			defaultBonusComboBox.Enabled = checkBox.Checked;
		}

		/// <summary>
		/// Undoes every subscription made in the constructor and unbinds controls before clearing
		/// the shared main domain, so later domain events or data changes do not reach this closed
		/// form.
		/// </summary>
		private void UpdateClntGrpForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			if(sareaClntGrpDataView != null) {
				sareaClntGrpDataView.ListChanged -= new System.ComponentModel.ListChangedEventHandler(sareaClntGrpDataView_ListChanged);
			}

			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			clntGrpDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(clntGrpDomain_NeedToUpdateDBOperationInformation);
			clntGrpDomain.SourceUpdatingWasFinished -= new MethodInvoker(clntGrpDomain_SourceUpdatingWasFinished);

			discDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(discDomain_NeedToUpdateDBOperationInformation);
			discDomain.SourceUpdatingWasFinished -= new MethodInvoker(discDomain_SourceUpdatingWasFinished);

			bonusDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(bonusDomain_NeedToUpdateDBOperationInformation);
			bonusDomain.SourceUpdatingWasFinished -= new MethodInvoker(bonusDomain_SourceUpdatingWasFinished);

			sareaClntGrpDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(sareaClntGrpDomain_NeedToUpdateDBOperationInformation);

			sareaDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);
			sareaDomain.SourceUpdatingWasFinished -= new MethodInvoker(sareaDomain_SourceUpdatingWasFinished);

			defaultDiscComboBox.DataSource = null;
			defaultBonusComboBox.DataSource = null;
			sareaComboBox.DataSource = null;
			allDiscsDataGrid.DataSource = null;
			allBonusesDataGrid.DataSource = null;

			mainDomain.Clear();
		}

		private void UpdateClntGrpForm_Load(object sender, System.EventArgs e) {
			LoadData();
		}

		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		private void clntGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		/// <summary>
		/// The domain raises this from the loading thread; Invoke blocks until the UI thread has
		/// copied the data into the controls. The disc, bonus and area handlers below follow the
		/// same pattern.
		/// </summary>
		private void clntGrpDomain_SourceUpdatingWasFinished() {
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingClntGrpSource);
			this.Invoke(invoker);
		}

		private void discDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		private void discDomain_SourceUpdatingWasFinished() {
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingDiscSource);
			this.Invoke(invoker);
		}

		private void bonusDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		private void bonusDomain_SourceUpdatingWasFinished() {
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingBonusSource);
			this.Invoke(invoker);
		}

		private void sareaClntGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		private void sareaDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		private void sareaDomain_SourceUpdatingWasFinished() {
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingSareaSource);
			this.Invoke(invoker);
		}

		private void addDiscButton_Click(object sender, System.EventArgs e) {
			AddDisc();
		}

		private void deleteDiscButton_Click(object sender, System.EventArgs e) {
			DeleteDisc();
		}

		/// <summary>
		/// Fires on edits and on every change of the filter. It clears the current-area labels and
		/// disables the Clear buttons, then refills them from the current row, so an area with no
		/// active row shows blanks.
		/// </summary>
		private void sareaClntGrpDataView_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) {
			DataRow row = GetCurrentSareaClntGrpRow();
			lblCurrentSareaDisc.Text = "";
			lblCurrentSareaBonus.Text = "";
			btnClearCurrentSareaBonus.Enabled = false;
			btnClearCurrentSareaDisc.Enabled = false;

			if(row == null) {
				return;
			}
			lblCurrentSareaBonus.Text = row.IsNull(showSareaClntGrpDomain.BonusIdColumnName) ? "":
				GetBonusName((int)row[showSareaClntGrpDomain.BonusIdColumnName]);
			lblCurrentSareaDisc.Text = row.IsNull(showSareaClntGrpDomain.DiscIdColumnName) ? "":
				GetDiscName((int)row[showSareaClntGrpDomain.DiscIdColumnName]);

			btnClearCurrentSareaBonus.Enabled = !row.IsNull(showSareaClntGrpDomain.BonusIdColumnName);
			btnClearCurrentSareaDisc.Enabled = !row.IsNull(showSareaClntGrpDomain.DiscIdColumnName);
		}

		/// <summary>
		/// Keeps the discount Apply button enabled only while the filtered grid still offers a
		/// discount.
		/// </summary>
		private void discDataView_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) {
			DataView view = (DataView)sender;
			bool discsAreAvailable = view.Count > 0;
			btnSetCurrentSareaDisc.Enabled = discsAreAvailable;
		}

		private void bonusDataView_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) {
			DataView view = (DataView)sender;
			bool bonusesAreAvailable = view.Count > 0;
			btnSetCurrentSareaBonus.Enabled = bonusesAreAvailable;
		}

		/// <summary>
		/// Fires only on user-committed changes, not on programmatic binding, and recomputes the
		/// filter and the sign marks for the newly chosen area.
		/// </summary>
		private void sareaComboBox_SelectionChangeCommitted(object sender, System.EventArgs e) {
			ExcludeActiveFromSareaClntGrp();
		}

		/// <summary>
		/// Nothing is saved unless every check passes; the form then stays open until the
		/// background save succeeds.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e) {
			if(!VerifyValuesOfUIElements()) {
				return;
			}
			SaveData();
		}

		private void cancelButton_Click(object sender, System.EventArgs e) {
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// In modify mode, ticking the manual-discount box shows a warning but does not block the
		/// change.
		/// </summary>
		private void cbManual_Click(object sender, System.EventArgs e) {
			CheckBox check = (CheckBox)sender;
			if(this.userAction == UserActionType.Modify && check.Checked) {
				string message = UIResourceManager.GetString(4057);
				SAMessage.ShowWarning(this, message);
			}
		}

		/// <summary>
		/// The Apply buttons and a double-click in the available grids all assign the selected item
		/// to the current area.
		/// </summary>
		private void btnSetCurrentSareaDisc_Click(object sender, System.EventArgs e) {
			AddDisc();
		}

		private void btnSetCurrentSareaBonus_Click(object sender, System.EventArgs e) {
			AddBonus();
		}

		/// <summary>
		/// The Clear buttons remove the current area's discount or bonus; each is enabled only when
		/// that value is set.
		/// </summary>
		private void btnClearCurrentSareaDisc_Click(object sender, System.EventArgs e) {
			DeleteDisc();
		}

		private void btnClearCurrentSareaBonus_Click(object sender, System.EventArgs e) {
			DeleteBonus();
		}

		private void allDiscsDataGrid_DoubleClick(object sender, System.EventArgs e) {
			AddDisc();
		}

		private void allBonusesDataGrid_DoubleClick(object sender, System.EventArgs e) {
			AddBonus();
		}
	}
}
