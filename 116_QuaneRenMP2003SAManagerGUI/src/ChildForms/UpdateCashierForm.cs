/*
 * Adds, modifies or restores one cashier record and the set of sarea rows linked to that cashier.
 * Loading and saving run on a background delegate while a splash shows progress text sent by the
 * domain events. Control access from that work goes through InvokeRequired wrappers, each paired
 * with an underscore-prefixed method that does the real work on the UI thread. The sarea tab is
 * fed by two views: sareaView lists sarea rows whose sign column is 0 (not yet linked), and
 * sareaCashierView lists link rows whose delflag is 0. Adding or removing a link flips the sign on
 * the matching sarea row, which moves it between the two grids. Closing the form detaches the
 * domain subscriptions and grid bindings, then clears the main domain.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class UpdateCashierForm : Form
	{
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage firstTabPage;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox cashierNameTextBox;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cashierGrpComboBox;
		private System.Windows.Forms.CheckBox cashierDisabledCheckBox;
		private System.Windows.Forms.CheckBox cashierSareaControlCheckBox;
		private System.Windows.Forms.Button btnGetPassword;
		private System.Windows.Forms.TabPage secondTabPage;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button searchButton;
		private System.Windows.Forms.TextBox searchByCodeAndNameTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button deleteSareaButton;
		private System.Windows.Forms.Button addSareaButton;
		private System.Windows.Forms.DataGrid sareaDataGrid;
		private System.Windows.Forms.DataGrid sareaCashierDataGrid;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Domain facades taken from mainDomain in the constructor. The Show interfaces expose the
		/// loaded tables and their column names; the others carry the add, modify, restore and
		/// delete operations.
		/// </summary>
		private IUpdateCashierFormDomain mainDomain;
		private IUpdateCashierFormSareaDomain sareaDomain;
		private IUpdateCashierFormShowSareaDomain showSareaDomain;
		private IUpdateCashierFormCashierGrpDomain cashierGrpDomain;
		private IUpdateCashierFormShowCashierGrpDomain showCashierGrpDomain;
		private IUpdateCashierFormCashierDomain cashierDomain;
		private IUpdateCashierFormShowCashierDomain showCashierDomain;
		private IUpdateCashierFormSareaCashierDomain sareaCashierDomain;
		private IUpdateCashierFormShowSareaCashierDomain showSareaCashierDomain;
		/// <summary>
		/// Both views are created only in _LoadData, so they stay null until loading reaches that
		/// step; the Closing handler checks for that. sareaView is the unfiltered source of the
		/// available-sarea grid.
		/// </summary>
		private DataView sareaView;
		private DataView sareaCashierView;

		private UserActionType userAction;
		/// <summary>
		/// Set to -1 for Add in the constructor and replaced by the domain's new id in _LoadData.
		/// For Modify and Restore it is the id passed in. Link operations and both uniqueness
		/// checks compare against it.
		/// </summary>
		private int currentCashierId;
		/// <summary>
		/// Starts empty and is filled either from the loaded record or by the password dialog. An
		/// empty value blocks saving in VerificationValuesOfUIElements.
		/// </summary>
		private string currentCashierPassword;

		private Splash splash;

		/// <summary>
		/// Non-null only while a search text is applied. In that state this view, not sareaView, is
		/// the grid's data source and carries the ListChanged subscription.
		/// </summary>
		private DataView _filteredValuesView;

		public UpdateCashierForm(Form owner, IUpdateCashierFormDomain mainDomain, UserActionType userAction, int cashierId)
		{
			InitializeComponent();

			Owner = owner;
			// определим координаты левого верхнего угла для диалога
			int xCenter = Owner.ClientRectangle.Width / 2;
			int yCenter = Owner.ClientRectangle.Height / 2;
			int x = xCenter - this.Width / 2; //форму по центру родительской
			int y = yCenter - this.Height / 2; //формы
			Location = Owner.PointToScreen(new Point (x,y));
			// set user action with form
			this.userAction = userAction;

			splash = new Splash(this);
			
			// Any action outside these three cases leaves currentCashierId at its default of 0 and
			// the caption unchanged.
			switch (userAction)
			{
				case UserActionType.Add:
				{
					// -1 is only a placeholder; the real id is requested from the domain on the
					// loader thread.
					currentCashierId = -1;
					this.Text = UIResourceManager.GetString("AddCashierFormAddUserActionTypeCaption");
					break;
				}
				case UserActionType.Modify:
				{
					currentCashierId = cashierId;
					this.Text = UIResourceManager.GetString("AddCashierFormModifyUserActionTypeCaption");
					break;
				}
				case UserActionType.Restore:
				{
					currentCashierId = cashierId;
					this.Text = UIResourceManager.GetString("AddCashierFormRestoreUserActionTypeCaption");
					break;
				}
			}

			currentCashierPassword = "";

			this.mainDomain = mainDomain;
			// Each subscription made here has a matching removal in UpdateCashierForm_Closing. A
			// handler added here without a removal there would leave the form referenced by the
			// domain after it closes.
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			// open sarea domain
			sareaDomain = this.mainDomain.ISareaDomain;
			sareaDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);
			showSareaDomain = sareaDomain.IShow;
			// open cashier grp domain
			cashierGrpDomain = this.mainDomain.ICashierGrpDomain;
			// The handler for this event calls Invoke, so the combo box is filled on the UI thread
			// whichever thread raises the event.
			cashierGrpDomain.SourceUpdatingWasFinished += new System.Windows.Forms.MethodInvoker(cashierGrpDomain_SourceUpdatingWasFinished);
			cashierGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(cashierGrpDomain_NeedToUpdateDBOperationInformation);
			showCashierGrpDomain = cashierGrpDomain.IShowDomain;
			// open cashier domain
			cashierDomain = this.mainDomain.ICashierDomain;
			cashierDomain.SourceUpdatingWasFinished += new System.Windows.Forms.MethodInvoker(cashierDomain_SourceUpdatingWasFinished);
			cashierDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(cashierDomain_NeedToUpdateDBOperationInformation);
			showCashierDomain = cashierDomain.IShowDomain;
			// open sarea cashier domain
			sareaCashierDomain = this.mainDomain.ISareaCashierDomain;
			sareaCashierDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(sareaCashierDomain_NeedToUpdateDBOperationInformation);
			showSareaCashierDomain = sareaCashierDomain.IShow; 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region UI initialize
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.firstTabPage = new System.Windows.Forms.TabPage();
            this.btnGetPassword = new System.Windows.Forms.Button();
            this.cashierSareaControlCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cashierDisabledCheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cashierNameTextBox = new System.Windows.Forms.TextBox();
            this.cashierGrpComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
            this.sareaCashierDataGrid = new System.Windows.Forms.DataGrid();
            this.sareaDataGrid = new System.Windows.Forms.DataGrid();
            this.addSareaButton = new System.Windows.Forms.Button();
            this.deleteSareaButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.searchByCodeAndNameTextBox = new System.Windows.Forms.TextBox();
            this.searchButton = new System.Windows.Forms.Button();
            this.secondTabPage = new System.Windows.Forms.TabPage();
            this.actionGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.firstTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sareaCashierDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sareaDataGrid)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.secondTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 410);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(409, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(229, 19);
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
            this.cancelButton.Location = new System.Drawing.Point(310, 19);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(83, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.tabControl);
            this.groupBox1.Location = new System.Drawing.Point(4, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(409, 404);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Информация";
            // 
            // tabControl
            // 
            this.tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl.Controls.Add(this.firstTabPage);
            this.tabControl.Controls.Add(this.secondTabPage);
            this.tabControl.Location = new System.Drawing.Point(3, 16);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(403, 388);
            this.tabControl.TabIndex = 0;
            // 
            // firstTabPage
            // 
            this.firstTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.firstTabPage.Controls.Add(this.btnGetPassword);
            this.firstTabPage.Controls.Add(this.cashierSareaControlCheckBox);
            this.firstTabPage.Controls.Add(this.label2);
            this.firstTabPage.Controls.Add(this.label1);
            this.firstTabPage.Controls.Add(this.cashierGrpComboBox);
            this.firstTabPage.Controls.Add(this.cashierDisabledCheckBox);
            this.firstTabPage.Controls.Add(this.label3);
            this.firstTabPage.Controls.Add(this.cashierNameTextBox);
            this.firstTabPage.Location = new System.Drawing.Point(4, 25);
            this.firstTabPage.Name = "firstTabPage";
            this.firstTabPage.Size = new System.Drawing.Size(395, 359);
            this.firstTabPage.TabIndex = 0;
            this.firstTabPage.Text = "Общие";
            // 
            // btnGetPassword
            // 
            this.btnGetPassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGetPassword.Location = new System.Drawing.Point(158, 70);
            this.btnGetPassword.Name = "btnGetPassword";
            this.btnGetPassword.Size = new System.Drawing.Size(75, 23);
            this.btnGetPassword.TabIndex = 5;
            this.btnGetPassword.Text = "Задать";
            this.btnGetPassword.UseVisualStyleBackColor = true;
            this.btnGetPassword.Click += new System.EventHandler(this.btnGetPassword_Click);
            // 
            // cashierSareaControlCheckBox
            // 
            this.cashierSareaControlCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cashierSareaControlCheckBox.Location = new System.Drawing.Point(11, 104);
            this.cashierSareaControlCheckBox.Name = "cashierSareaControlCheckBox";
            this.cashierSareaControlCheckBox.Size = new System.Drawing.Size(353, 25);
            this.cashierSareaControlCheckBox.TabIndex = 6;
            this.cashierSareaControlCheckBox.Text = "Кассир может работать на всех торговых площадках";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(116, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "Профиль кассира:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 18);
            this.label1.TabIndex = 4;
            this.label1.Text = "Пароль кассира:";
            // 
            // cashierDisabledCheckBox
            // 
            this.cashierDisabledCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cashierDisabledCheckBox.Location = new System.Drawing.Point(11, 135);
            this.cashierDisabledCheckBox.Name = "cashierDisabledCheckBox";
            this.cashierDisabledCheckBox.Size = new System.Drawing.Size(146, 21);
            this.cashierDisabledCheckBox.TabIndex = 7;
            this.cashierDisabledCheckBox.Text = "Запись не активна";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 11);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(102, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "Имя кассира:";
            // 
            // cashierNameTextBox
            // 
            this.cashierNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cashierNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cashierNameTextBox.Location = new System.Drawing.Point(158, 8);
            this.cashierNameTextBox.MaxLength = 30;
            this.cashierNameTextBox.Name = "cashierNameTextBox";
            this.cashierNameTextBox.Size = new System.Drawing.Size(227, 20);
            this.cashierNameTextBox.TabIndex = 1;
            // 
            // cashierGrpComboBox
            // 
            this.cashierGrpComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cashierGrpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cashierGrpComboBox.DropDownWidth = 228;
            this.cashierGrpComboBox.Location = new System.Drawing.Point(158, 38);
            this.cashierGrpComboBox.Name = "cashierGrpComboBox";
            this.cashierGrpComboBox.Size = new System.Drawing.Size(227, 21);
            this.cashierGrpComboBox.TabIndex = 3;
            // 
            // sareaCashierDataGrid
            // 
            this.sareaCashierDataGrid.CaptionText = "Действующие ТП";
            this.sareaCashierDataGrid.ColumnHeadersVisible = false;
            this.sareaCashierDataGrid.DataMember = "";
            this.sareaCashierDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.sareaCashierDataGrid.Location = new System.Drawing.Point(0, 0);
            this.sareaCashierDataGrid.Name = "sareaCashierDataGrid";
            this.sareaCashierDataGrid.ParentRowsVisible = false;
            this.sareaCashierDataGrid.RowHeadersVisible = false;
            this.sareaCashierDataGrid.Size = new System.Drawing.Size(172, 294);
            this.sareaCashierDataGrid.TabIndex = 0;
            // 
            // sareaDataGrid
            // 
            this.sareaDataGrid.CaptionText = "Существующие ТП";
            this.sareaDataGrid.ColumnHeadersVisible = false;
            this.sareaDataGrid.DataMember = "";
            this.sareaDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.sareaDataGrid.Location = new System.Drawing.Point(221, 0);
            this.sareaDataGrid.Name = "sareaDataGrid";
            this.sareaDataGrid.ParentRowsVisible = false;
            this.sareaDataGrid.RowHeadersVisible = false;
            this.sareaDataGrid.Size = new System.Drawing.Size(172, 294);
            this.sareaDataGrid.TabIndex = 3;
            // 
            // addSareaButton
            // 
            this.addSareaButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addSareaButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addSareaButton.Location = new System.Drawing.Point(177, 49);
            this.addSareaButton.Name = "addSareaButton";
            this.addSareaButton.Size = new System.Drawing.Size(38, 40);
            this.addSareaButton.TabIndex = 1;
            this.addSareaButton.Text = "<";
            this.addSareaButton.UseVisualStyleBackColor = true;
            this.addSareaButton.Click += new System.EventHandler(this.addSareaButton_Click);
            // 
            // deleteSareaButton
            // 
            this.deleteSareaButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.deleteSareaButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteSareaButton.Location = new System.Drawing.Point(177, 95);
            this.deleteSareaButton.Name = "deleteSareaButton";
            this.deleteSareaButton.Size = new System.Drawing.Size(38, 40);
            this.deleteSareaButton.TabIndex = 2;
            this.deleteSareaButton.Text = ">";
            this.deleteSareaButton.Click += new System.EventHandler(this.deleteSareaButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.searchButton);
            this.groupBox2.Controls.Add(this.searchByCodeAndNameTextBox);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(3, 300);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(387, 54);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Поиск";
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(57, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Поиск ТП";
            // 
            // searchByCodeAndNameTextBox
            // 
            this.searchByCodeAndNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchByCodeAndNameTextBox.Location = new System.Drawing.Point(69, 22);
            this.searchByCodeAndNameTextBox.Name = "searchByCodeAndNameTextBox";
            this.searchByCodeAndNameTextBox.Size = new System.Drawing.Size(224, 20);
            this.searchByCodeAndNameTextBox.TabIndex = 1;
            this.searchByCodeAndNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchByCodeAndNameTextBox_KeyDown);
            // 
            // searchButton
            // 
            this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.searchButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.searchButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.searchButton.Location = new System.Drawing.Point(299, 20);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new System.Drawing.Size(76, 23);
            this.searchButton.TabIndex = 5;
            this.searchButton.Text = "Искать";
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            // 
            // secondTabPage
            // 
            this.secondTabPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.secondTabPage.Controls.Add(this.groupBox2);
            this.secondTabPage.Controls.Add(this.deleteSareaButton);
            this.secondTabPage.Controls.Add(this.addSareaButton);
            this.secondTabPage.Controls.Add(this.sareaDataGrid);
            this.secondTabPage.Controls.Add(this.sareaCashierDataGrid);
            this.secondTabPage.Location = new System.Drawing.Point(4, 25);
            this.secondTabPage.Name = "secondTabPage";
            this.secondTabPage.Size = new System.Drawing.Size(395, 359);
            this.secondTabPage.TabIndex = 1;
            this.secondTabPage.Text = "Торговые площадки";
            this.secondTabPage.Visible = false;
            // 
            // UpdateCashierForm
            // 
            this.AcceptButton = this.searchButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(417, 470);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateCashierForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateCashierForm_Closing);
            this.Load += new System.EventHandler(this.UpdateCashierForm_Load);
            this.actionGroupBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.firstTabPage.ResumeLayout(false);
            this.firstTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sareaCashierDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sareaDataGrid)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.secondTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

		#region Supporting methods
		#region DCM: Data controller methods
		/// <summary>
		/// Copies a loaded cashier record into the general tab; when RecordWasFound is false
		/// nothing changes. The sarea-control check box shows the negation of the stored flag: a
		/// stored true leaves the box unchecked, and _SaveData negates it back.
		/// </summary>
		private void ProcessEndingUpdatingCashierSource()
		{
			CashierInfo source = showCashierDomain.Source;
			if (source.RecordWasFound)
			{
				cashierNameTextBox.Text = source.CashierName;
				currentCashierPassword = source.CashierKey;
				cashierDisabledCheckBox.Checked = source.CashierDisabled;
				cashierSareaControlCheckBox.Checked = !source.CashierSareaControl;
				// The value is matched against the ValueMember set in
				// ProcessEndingUpdatingCashierGrpSource. _LoadData loads the group list before the
				// cashier record.
				cashierGrpComboBox.SelectedValue = source.CashierGrpId;
			}
		}

		private void ProcessEndingUpdatingCashierGrpSource()
		{
			// ValueMember and DisplayMember are set before DataSource, so the binding picks up the
			// right columns as soon as it is attached.
			cashierGrpComboBox.ValueMember = showCashierGrpDomain.CashierGrpIdColumnName;
			cashierGrpComboBox.DisplayMember = showCashierGrpDomain.CashierGrpNameColumnName;
			cashierGrpComboBox.DataSource = showCashierGrpDomain.Source;
		}

		private void InitSareaCashierDataTable()
		{
			// Called from the loader thread, so the view and grid work is marshalled to the UI
			// thread. The other wrappers below follow the same pattern.
			if (InvokeRequired)
			{
				MethodInvoker callSetter = new MethodInvoker(_InitSareaCashierDataTable);
                this.Invoke(callSetter);
			}
			else
			{
				_InitSareaCashierDataTable();
			}
		}

		private void _InitSareaCashierDataTable()
		{
			// A new view is built on each call and replaces any earlier one along with its
			// ListChanged subscription target.
			sareaCashierView = new DataView(showSareaCashierDomain.Source);
			// рабочий срез в представлении
			// если он не задан, то представление отображает все записи таблицы,
			// включая те, которые имеют метку удаления,
			// а это нам не нужно, нужно чтобы они не отображались
			sareaCashierView.RowFilter = string.Format("{0} = {1}", showSareaCashierDomain.DelflagColumnName, 0); // обязательно условие
			// события при изменении представления данных
			sareaCashierView.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.sareaCashierView_ListChanged);
			// устранение рассинхронизации представлений и гридов
			sareaCashierDataGrid.DataSource = sareaCashierView;

			// отключить кнопку если таблица пуста, например, равна null
			bool enable = (sareaCashierView.Count != 0);
			// Delete starts disabled when no active link exists; after that,
			// sareaCashierView_ListChanged keeps it in step.
			EnableDisableButton(deleteSareaButton, enable);
		}

		private void InitSareaDataTable()
		{
			if (InvokeRequired)
			{
				MethodInvoker callSetter = new MethodInvoker(_InitSareaDataTable);
				Invoke(callSetter); 
			}
			else
			{
				_InitSareaDataTable();
			}
		}

		private void _InitSareaDataTable()
		{
			sareaView = new DataView(showSareaDomain.Source);
			// Only rows with sign 0 are listed as available. _LoadData and the add and delete
			// handlers set sign to 1 or 0 to move a row in or out of this view.
			sareaView.RowFilter = string.Format("{0} = {1}", showSareaDomain.SignColumnName, 0);
			sareaView.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.sareaView_ListChanged);
			sareaDataGrid.DataSource = sareaView;

			// отключить кнопку если таблица пуста, например, равна null
			bool enable = (sareaView.Count != 0);
			// Add is enabled only when at least one available row exists.
			EnableDisableButton(addSareaButton, enable);
		}

		private void SetSareaSign(int sareaId, int sign)
		{
			if (InvokeRequired)
			{
				SetSignDelegate callSetter = new SetSignDelegate(_SetSareaSign);
				Invoke(callSetter, new object[]{sareaId, sign});
			}
			else
			{
				_SetSareaSign(sareaId, sign);
			}
		}

		private void _SetSareaSign(int sareaId, int sign)
		{
			DataTable source = sareaView.Table;
			// Rows.Find looks up by the table's primary key, so the sarea table must have one. An
			// id not present in the table leaves the data unchanged.
			DataRow row = source.Rows.Find(sareaId);
			if (row == null)
			{
				return;
			}
			// Changing sign moves the row into or out of sareaView and any search view, and the
			// resulting ListChanged re-evaluates the Add button.
			row[showSareaDomain.SignColumnName] = sign;
		}

		private void AddSarea(int sareaId)
		{
			if (InvokeRequired)
			{
				AddSareaDelegate callSetter = new AddSareaDelegate(_AddSarea);
				Invoke(callSetter, new object[]{sareaId});
			}
			else
			{
				_AddSarea(sareaId);
			}
		}

		private void _AddSarea(int sareaId)
		{
			DataTable source = sareaCashierView.Table;
			// Select runs on the underlying table, not the view, so it also finds link rows hidden
			// by the delflag filter. If a row for this sarea exists the link is restored;
			// otherwise a new one is added. For example, a link removed earlier that is still held
			// with a nonzero delflag is found here and restored rather than added a second time.
			string strFilter = string.Format("{0} = {1}", showSareaCashierDomain.SareaIdColumnName, sareaId.ToString());
			DataRow[] result = source.Select(strFilter);
			if (result.Length == 0)
			{
				IUpdateCashierFormAddSareaCashierDomain dom = sareaCashierDomain.IAdd;
				dom.Add(sareaId, currentCashierId);
			}
			else
			{
				IUpdateCashierFormRestoreSareaCashierDomain dom = sareaCashierDomain.IRestore;
				dom.Restore(sareaId, currentCashierId);
			}
		}

		private void DeleteSarea(int sareaId)
		{
			if (InvokeRequired)
			{
				DeleteSareaDelegate callSetter = new DeleteSareaDelegate(_DeleteSarea);
				Invoke(callSetter, new object[]{sareaId});
			}
			else
			{
				_DeleteSarea(sareaId);
			}
		}

		private void _DeleteSarea(int sareaId)
		{
			IUpdateCashierFormDeleteSareaCashierDomain dom = sareaCashierDomain.IDelete;
			dom.Delete(sareaId, currentCashierId);
		}

		private int GetCurrentSareaIdFromSareaTable()
		{
			if (InvokeRequired)
			{
				Int32Delegate caller = new Int32Delegate(this._GetCurrentSareaIdFromSareaTable);
				// Invoke returns object, so the result is converted back to int.
				return Convert.ToInt32(this.Invoke(caller));
			}
			else
			{
				return _GetCurrentSareaIdFromSareaTable();
			}
		}

		private int _GetCurrentSareaIdFromSareaTable()
		{
			// The current row comes from the binding context of whichever view the grid shows, so
			// after a search this reads the filtered view, not sareaView. Position -1 means no
			// current row and yields -1.
			CurrencyManager cm = (CurrencyManager)this.BindingContext[this._dataGridSareaSource];
			if (cm == null || cm.Position == -1)
			{
				return -1;
			}
			DataRowView curRow = (DataRowView)cm.Current;
			int result = (curRow == null ? -1 : Convert.ToInt32(curRow[showSareaDomain.SareaIdColumnName]));
			return result;
		}

		private int GetCurrentSareaIdFromSareaCashierTable()
		{
			if (InvokeRequired)
			{
				Int32Delegate caller = new Int32Delegate(this._GetCurrentSareaIdFromSareaCashierTable);
				return Convert.ToInt32(this.Invoke(caller));
			}
			else
			{
				return _GetCurrentSareaIdFromSareaCashierTable();
			}
		}

		private int _GetCurrentSareaIdFromSareaCashierTable()
		{
			// Same lookup, run against sareaCashierView, the view the link grid is bound to.
			CurrencyManager cm = (CurrencyManager)this.BindingContext[sareaCashierView];
			if (cm == null || cm.Position == -1)
			{
				return -1;
			}
			DataRowView curRow = (DataRowView)cm.Current;
			int result = (curRow == null ? -1 : Convert.ToInt32(curRow[showSareaCashierDomain.SareaIdColumnName]));
			return result;
		}

		private void InitializeDataGridsStiles()
		{
			if (InvokeRequired)
			{
				MethodInvoker callSetter = new MethodInvoker(_InitializeDataGridsStiles);
                this.Invoke(callSetter);
			}
			else
			{
				_InitializeDataGridsStiles();
			}
		}

		/// <summary>
		/// Builds one table style per grid. A style applies only when its MappingName equals the
		/// bound table's name, which is why both views must exist before this runs. _LoadData
		/// therefore calls it after the two Init methods.
		/// </summary>
		private void _InitializeDataGridsStiles()
		{
			// стиль для SareaDataGrid
			DataGridTableStyle dgtsSarea = new DataGridTableStyle();

			// Колонка индекс
			SaManagerColoredTextBoxColumn sareaIdColumn = new SaManagerColoredTextBoxColumn();
			sareaIdColumn.HeaderText = UIResourceManager.GetString("IdentifierName"); // Код
			sareaIdColumn.MappingName = showSareaCashierDomain.SareaIdColumnName;
			sareaIdColumn.Width = 60;
			sareaIdColumn.ShowSelect = true;
			dgtsSarea.GridColumnStyles.Add(sareaIdColumn);

			// Колонка имя
			SaManagerColoredTextBoxColumn sareaNameColumn = new SaManagerColoredTextBoxColumn();
			sareaNameColumn.MappingName = showSareaDomain.SareaNameColumnName;
			// The name column fills the remaining width: grid width 172, minus the system
			// scrollbar width, a 4-pixel margin and the 60-pixel id column. With a 17-pixel
			// scrollbar that gives 91.
			sareaNameColumn.Width = sareaDataGrid.Width 
				- SystemInformation.VerticalScrollBarWidth 
				- 4 
				- sareaIdColumn.Width; 
			sareaNameColumn.ShowSelect = true;
			dgtsSarea.GridColumnStyles.Add(sareaNameColumn);

			dgtsSarea.MappingName = sareaView.Table.TableName;
			dgtsSarea.GridLineColor = Color.Black;
			dgtsSarea.AllowSorting = true;
			dgtsSarea.RowHeadersVisible = false;

			// вставляем стиль
			sareaDataGrid.TableStyles.Clear();
			sareaDataGrid.ReadOnly = true;
			sareaDataGrid.CaptionVisible = true;
			sareaDataGrid.TableStyles.Add(dgtsSarea);

			// стиль для SareaCashierDataGrid
			dgtsSarea = new DataGridTableStyle();
			
			// Колонка индекс
			SaManagerColoredTextBoxColumn sareaCashierSareaIdColumn = new SaManagerColoredTextBoxColumn();
			sareaCashierSareaIdColumn.MappingName = showSareaCashierDomain.SareaIdColumnName;
			// The link grid has one column mapped to the sarea id, spanning 172 - scrollbar - 4
			// pixels (151 with a 17-pixel scrollbar). Its GetValue handler sets the value from the
			// sarea name instead of the id.
			sareaCashierSareaIdColumn.Width = sareaCashierDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
			sareaCashierSareaIdColumn.ShowSelect = true;
			sareaCashierSareaIdColumn.GetValue += new GetValueEventHandler(this.sareaCashierSareaNameColumn_GetValue);
			dgtsSarea.GridColumnStyles.Add(sareaCashierSareaIdColumn);

			dgtsSarea.MappingName = sareaCashierView.Table.TableName;
			dgtsSarea.GridLineColor = Color.Black;
			dgtsSarea.AllowSorting = true;
			dgtsSarea.RowHeadersVisible = false;

			// вставляем стиль
			sareaCashierDataGrid.TableStyles.Clear();
			sareaCashierDataGrid.ReadOnly = true;
			sareaCashierDataGrid.CaptionVisible = true;
			sareaCashierDataGrid.TableStyles.Add(dgtsSarea);
		}
		#endregion
		#region DCM: Main logic methods
		/// <summary>
		/// Simple way of running threads. Not so safely parameter interaction.
		/// </summary>
		private void LoadData()
		{
			// BeginInvoke on a delegate runs _LoadData on a thread-pool thread and returns at
			// once, so the form is shown while data loads. Exceptions are caught inside _LoadData
			// itself.
			MethodInvoker loader = new MethodInvoker(_LoadData);
			loader.BeginInvoke(null, null);
		}

		private void _LoadData()
		{
			try
			{
				splash.Show();
				// Order matters here: sareas and groups load first, then either the new id or the
				// existing cashier and its links. Views and grid styles are built only after that,
				// over the loaded tables.
				showSareaDomain.LoadNotDeletedData();
				showCashierGrpDomain.LoadNotDeletedData();
				if (userAction == UserActionType.Add)
				{
					IUpdateCashierFormAddCashierDomain dom = cashierDomain.IAddDomain;
					// Replaces the -1 placeholder so links added in this session reference the new
					// cashier's id.
					currentCashierId = dom.GetNewCashierId();
				}
				if (userAction == UserActionType.Modify ||
					userAction == UserActionType.Restore)
				{
					showCashierDomain.LoadRecordIntoDataSet(currentCashierId);
					showSareaCashierDomain.LoadRecordsIntoDataSet(currentCashierId);
				}
				// init tables
				InitSareaDataTable();
				InitSareaCashierDataTable();
				// init data grids
				InitializeDataGridsStiles();

				// изменим состояние галочек
				for (int i = 0; i < sareaCashierView.Count; i++)
				{
					DataRow curRow = sareaCashierView[i].Row;
					int sareaId = (int) curRow[showSareaCashierDomain.SareaIdColumnName];
					SetSareaSign(sareaId, 1);
				}
			}
			catch (Exception exc)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally
			{
				splash.Hide();
			}
		}

		private string GetCashierName()
		{
			if (InvokeRequired)
			{
				StringDelegate caller = new StringDelegate(this._GetCashierName);
				return Convert.ToString(this.Invoke(caller));
			}
			else
			{
				return _GetCashierName();
			}
		}

		private string _GetCashierName()
		{
			return cashierNameTextBox.Text;
		}
		/// <summary>
		/// Summary: Проверка на корректность введенных значений
		/// </summary>
		/// <returns>Результат успешности операции</returns>
		private bool VerificationValuesOfUIElements()
		{
			// Runs on the UI thread from okButton_Click and stops at the first failed check. The
			// checks run in this order: password present, password unique, group selected, name
			// present, name unique.
			string txtMsg;

			// code for check cashierKey
			if (string.IsNullOrEmpty(currentCashierPassword))
			{
				txtMsg = UIResourceManager.GetString("AddCashierFormBadCashierKey");
				SAMessage.ShowInformation(this, txtMsg);
				return false;
			}

			// code for check unique cashierKey
			CashierInfo curCashier = cashierDomain.GetCashierInfoByCashierKey(currentCashierPassword);
			// Another cashier holding the same key blocks saving whether that record is active or
			// deleted; only the message differs. The current cashier's own record is excluded by
			// comparing ids.
			if ((curCashier.RecordWasFound) &&
				(curCashier.CashierId != currentCashierId))
			{
				if (curCashier.Delflag == false)
				{
					txtMsg = UIResourceManager.GetString("AddCashierFormNotUniqueCashierKey2");
					SAMessage.ShowInformation(this, string.Format(txtMsg, curCashier.CashierName));
					return false;
				}
				else
				{
					txtMsg = UIResourceManager.GetString("AddCashierFormNotUniqueCashierKey1");
					SAMessage.ShowInformation(this, string.Format(txtMsg, curCashier.CashierName));
					return false;
				}
			}

			// A null here means no group is selected. _SaveData later casts this value to int,
			// which relies on this check having passed.
			int? tempValue = ControlHelper.GetComboBoxSelectedValue(cashierGrpComboBox);
			if (!tempValue.HasValue)
			{
				txtMsg = UIResourceManager.GetString("AddCashierFormNotSelectedCashierGrp");
				SAMessage.ShowInformation(this, txtMsg);
				return false;
			}

			string cashierName = GetCashierName();
			// The trim only affects the emptiness and uniqueness checks; _SaveData reads the text
			// box again and stores the text as entered.
			cashierName = cashierName.Trim();
			if (cashierName.Length == 0)
			{
				txtMsg = UIResourceManager.GetString("AddCashierFormBadCashierName");
				SAMessage.ShowInformation(this, txtMsg);
				return false;
			}
			curCashier = cashierDomain.GetCashierInfoByCashierName(cashierName);
			// Unlike the key, a duplicate name only warns. Answering Yes to either warning lets
			// the save go ahead.
			if ((curCashier.RecordWasFound) &&
				(curCashier.CashierId != currentCashierId))
			{
				if (curCashier.Delflag == false)
				{
					txtMsg = UIResourceManager.GetString("AddCashierFormNotUniqueCashierName2");
					if (SAMessage.YesNoWarning(txtMsg) != DialogResult.Yes)
					{
						return false;
					}
				}
				else
				{
					txtMsg = UIResourceManager.GetString("AddCashierFormNotUniqueCashierName1");
					if (SAMessage.YesNoWarning(txtMsg) != DialogResult.Yes)
					{
						return false;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Simple way of running threads. Not so safely parameter interaction.
		/// Save data from forms to database.
		/// </summary>
		private void SaveData()
		{
			// Saving runs on a thread-pool thread like loading does. The dialog closes only when
			// _SaveData reaches SetFormOkDialogResult.
			MethodInvoker loader = new MethodInvoker(_SaveData);
			loader.BeginInvoke(null, null);
		}

		private void _SaveData()
		{
			try
			{
				splash.Show();
				string cashierName = GetCashierName();
				int cashierGrpId = (int)ControlHelper.GetComboBoxSelectedValue(cashierGrpComboBox);
				bool cashierDisabled = ControlHelper.GetPropertyValue<bool, CheckBox>(cashierDisabledCheckBox, "Checked");
				// Stored as the negation of the check box, mirroring
				// ProcessEndingUpdatingCashierSource.
				bool cashierSareaControl = !ControlHelper.GetPropertyValue<bool, CheckBox>(cashierSareaControlCheckBox, "Checked");
				// Each branch writes the cashier through the matching domain interface and then
				// calls mainDomain.Save. An action outside the three cases saves nothing, but
				// still sets DialogResult to OK.
				switch (userAction)
				{
					case UserActionType.Add : 
					{
						IUpdateCashierFormAddCashierDomain dom = cashierDomain.IAddDomain;
						dom.Add(currentCashierId, 
							cashierGrpId, 
							currentCashierPassword, 
							cashierName, 
							cashierDisabled, 
							cashierSareaControl);
						mainDomain.Save();
						break;
					}
					case UserActionType.Modify :
					{
						IUpdateCashierFormModifyCashierDomain dom = cashierDomain.IModifyDomain;
						dom.Modify(currentCashierId, 
							cashierGrpId, 
							currentCashierPassword, 
							cashierName, 
							cashierDisabled, 
							cashierSareaControl);
						mainDomain.Save();
						break;
					}
					case UserActionType.Restore :
					{
						IUpdateCashierFormRestoreCashierDomain dom = cashierDomain.IRestoreDomain;
						dom.Restore(currentCashierId, 
							cashierGrpId, 
							currentCashierPassword, 
							cashierName, 
							cashierDisabled, 
							cashierSareaControl);
						mainDomain.Save();
						break;
					}
				}
				// Reached only if no exception was thrown. On failure the dialog stays open with
				// the entered values, so the user can correct them and retry.
				SetFormOkDialogResult();
			}
			catch (ServerPolicyException exc1)
			{
				// Server policy exceptions are shown as warnings rather than as application
				// errors.
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, exc1);
			}
			catch (Exception exc)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, exc);
			}
			finally
			{
				splash.Hide();
			}
		}

		private void SetFormOkDialogResult()
		{
			if (InvokeRequired)
			{
				MethodInvoker caller = new MethodInvoker(this._SetFormOkDialogResult);
				Invoke(caller);
			}
			else
			{
				_SetFormOkDialogResult();
			}
		}
		private void _SetFormOkDialogResult()
		{
			// A DialogResult other than None closes a form shown with ShowDialog.
			DialogResult = DialogResult.OK;
		}
		#endregion
		#region DDM: Disable and Enable Methods
		private void EnableDisableButton(Button btn, bool enable)
		{
			if (InvokeRequired)
			{
				EnableDisableButtonDelegate caller = new EnableDisableButtonDelegate(this._EnableDisableButton);
				Invoke(caller, new object[]{btn, enable});
			}
			else
			{
				_EnableDisableButton(btn, enable);
			}
		}

		private void _EnableDisableButton(Button btn, bool enable)
		{
			btn.Enabled = enable;
		}
		#endregion
		#endregion

		#region Event handler methods
		// visual object closing methods
		private void UpdateCashierForm_Closing(object sender, CancelEventArgs e)
		{
			// The views can still be null if the form closes before _LoadData built them.
			if (sareaCashierView != null)
			{
				sareaCashierView.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.sareaCashierView_ListChanged);
			}
			if (sareaView != null)
			{
				sareaView.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.sareaView_ListChanged);
			}

			// Each domain subscription made in the constructor is removed here, one delegate for
			// each.
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			sareaDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);
			cashierGrpDomain.SourceUpdatingWasFinished -= new System.Windows.Forms.MethodInvoker(this.cashierGrpDomain_SourceUpdatingWasFinished);
			cashierGrpDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(cashierGrpDomain_NeedToUpdateDBOperationInformation);
			cashierDomain.SourceUpdatingWasFinished -= new System.Windows.Forms.MethodInvoker(this.cashierDomain_SourceUpdatingWasFinished);
			cashierDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(cashierDomain_NeedToUpdateDBOperationInformation);
			sareaCashierDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(sareaCashierDomain_NeedToUpdateDBOperationInformation);

			// The controls are detached from their data sources before mainDomain.Clear runs.
			cashierGrpComboBox.DataSource = null;
			sareaDataGrid.DataSource = null;
			sareaCashierDataGrid.DataSource = null;

			mainDomain.Clear();
		}
		// visual object loading methods
		private void UpdateCashierForm_Load(object sender, EventArgs e)
		{
			LoadData();
		}
		// domain events
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			// Progress messages from each domain are shown as the splash text.
			splash.SetText(info.message);
		}

		private void cashierDomain_SourceUpdatingWasFinished()
		{
			// Invoke blocks the raising thread until the fields are filled on the UI thread.
			System.Windows.Forms.MethodInvoker caller = new System.Windows.Forms.MethodInvoker(this.ProcessEndingUpdatingCashierSource);
			Invoke(caller);
		}

		private void cashierDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		private void cashierGrpDomain_SourceUpdatingWasFinished()
		{
			System.Windows.Forms.MethodInvoker caller = new System.Windows.Forms.MethodInvoker(this.ProcessEndingUpdatingCashierGrpSource);
			Invoke(caller);
		}

		private void cashierGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		private void sareaDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		private void sareaCashierDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		private void sareaView_ListChanged(object sender, ListChangedEventArgs e)
		{
			// sender is whichever view raised the event, so one handler serves both sareaView and
			// a search view. searchButton_Click also calls it directly with null event args.
			DataView curView = (DataView)sender;
			// отключить кнопку если таблица пуста, например, равна null
			bool enable = (curView.Count != 0);
			EnableDisableButton(addSareaButton, enable);
		}

		private void sareaCashierView_ListChanged(object sender, ListChangedEventArgs e)
		{
			DataView curView = (DataView)sender;
			// отключить кнопку если таблица пуста, например, равна null
			bool enable = (curView.Count != 0);
			EnableDisableButton(deleteSareaButton, enable);
		}

		// visual add sarea cashier button (add)
		private void addSareaButton_Click(object sender, EventArgs e)
		{
			// The id comes from the grid's current row, which after a search belongs to the
			// filtered view. The link is added or restored first, then sign is set to 1 so the row
			// leaves the available list.
			int sareaId = GetCurrentSareaIdFromSareaTable();
			AddSarea(sareaId);
			SetSareaSign(sareaId, 1);
		}

		// visual delete sarea cashier button (delete)
		private void deleteSareaButton_Click(object sender, EventArgs e)
		{
			// The reverse of add: remove the link, then reset sign to 0 so the sarea reappears
			// among the available rows.
			int sareaId = GetCurrentSareaIdFromSareaCashierTable();
			DeleteSarea(sareaId);
			SetSareaSign(sareaId, 0);
		}

		// set password
		private void btnGetPassword_Click(object sender, EventArgs e)
		{
			Button curButton = (Button)sender;
			PasswordForm passwordForm = new PasswordForm();
			passwordForm.ShowInTaskbar = false;
			// Places the password dialog at the button's bottom-right corner, converting from
			// tab-page coordinates to screen coordinates.
			passwordForm.Location = firstTabPage.PointToScreen(new Point(curButton.Location.X + curButton.Width, curButton.Location.Y + curButton.Height));
			// The field is passed by ref, so GetPassword can write the new password straight into
			// currentCashierPassword.
			passwordForm.GetPassword(ref currentCashierPassword); // запрашиваем пароль
		}

		// visual control accept changing UI elements of form 
		private void okButton_Click(object sender, EventArgs e)
		{
			// Validation runs synchronously on the UI thread before the background save starts.
			if (!VerificationValuesOfUIElements())
			{
				return;
			}
			SaveData(); // Сохраняем данные в БД
		}
		// visual control canceling changing UI elements of form 
		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void sareaCashierSareaNameColumn_GetValue(object sender, GetValueEventArgs e)
		{
			DataRow cashierSareaRow = e.Row;
			// The link row carries only the sarea id. Its name is looked up by primary key in the
			// table behind the current grid source, which is the same table whether or not a
			// search is active. A missing id displays "?".
			int sareaId = (int)cashierSareaRow[showSareaCashierDomain.SareaIdColumnName];
			DataTable sareaTable = _dataGridSareaSource.Table;
			DataRow row = sareaTable.Rows.Find(sareaId);
			if (row == null)
			{
				e.Value = "?";
				return;
			}
			e.Value = (string)row[showSareaDomain.SareaNameColumnName];
		}

		private void searchButton_Click(object sender, EventArgs e)
		{
			// убрать события
			if (_filteredValuesView != null)
			{
				// Both possible sources are unhooked first, so the handler is never attached twice
				// to the same view.
				_filteredValuesView.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.sareaView_ListChanged);
			}
			sareaView.ListChanged -= new System.ComponentModel.ListChangedEventHandler(this.sareaView_ListChanged);
			string searchValue = searchByCodeAndNameTextBox.Text;
			if (string.IsNullOrEmpty(searchValue))
			{
				// Empty search text restores the plain view and its subscription.
				sareaDataGrid.DataSource = sareaView;
				// установить события
				sareaView.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.sareaView_ListChanged);
				_filteredValuesView = null;
			}
			else
			{
				// A new view over the same table. The escaped text is matched against the name and
				// against the id converted to a string, and sign = 0 keeps linked sareas out. For
				// example, text 12 matches id 120 or any name containing 12.
				_filteredValuesView = new DataView(sareaView.Table);
				_filteredValuesView.RowFilter =
					"(" + showSareaDomain.SareaNameColumnName + " like '%" + FilterDataView.EscapeLikeValue(searchValue) + "%' OR " + 
					"Convert([" + showSareaDomain.SareaIdColumnName + "], System.String) like '%" + FilterDataView.EscapeLikeValue(searchValue) + "%') AND " +
					string.Format("{0} = {1}", showSareaDomain.SignColumnName, 0);
				// установить события
				_filteredValuesView.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.sareaView_ListChanged);
				sareaDataGrid.DataSource = _filteredValuesView;
			}
			// Sets the Add button state for the newly bound view directly.
			sareaView_ListChanged(_dataGridSareaSource, null);
		}

		private DataView _dataGridSareaSource
		{
			get
			{
				// Returns either sareaView or _filteredValuesView, depending on the last search.
				// The cast assumes the grid is bound to a DataView.
				return (DataView)sareaDataGrid.DataSource;
			}
		}

		private void searchByCodeAndNameTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Pressing Enter in the search box runs the same search as the button.
			if (e.KeyCode == Keys.Return)
			{
				searchButton_Click(sender, e);
			}
		}
		#endregion

		#region Delegates for threading methods
		/// <summary>
		/// Delegate types used with Control.Invoke to run the matching underscore methods on the UI
		/// thread.
		/// </summary>
		private delegate void AddSareaDelegate(int sareaId);
		private delegate void DeleteSareaDelegate(int sareaId);
		private delegate void EnableDisableButtonDelegate(System.Windows.Forms.Button btn, bool enable);
		private delegate int Int32Delegate();
		private delegate void SetSignDelegate(int sareaId, int sign);
		private delegate string StringDelegate();
		#endregion
	}
}
