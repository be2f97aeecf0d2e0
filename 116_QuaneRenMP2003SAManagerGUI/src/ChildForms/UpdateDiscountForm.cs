/*
 * Edits one discount record (name, value and condition pairs, time ranges, a date term and a
 * manual-input flag) in either Add or Update mode. The constructor chooses the mode and subscribes
 * to domain events. Load then starts _LoadData on a thread-pool thread, which uses Invoke to
 * create the two backing DataTables on the UI thread. In Update mode it then asks the show domain
 * to load the record, and that domain's SourceUpdatingWasFinished event marshals
 * ProcessEndingUpdatingDiscTable back to fill the tables and controls. OK validates on the UI
 * thread, then _SaveData runs asynchronously: it reads control values through Invoke-wrapped
 * getters, encodes them with DiscDataConverter, calls Add or Modify followed by mainDomain.Save,
 * and sets DialogResult through a marshalled call. Closing removes the constructor's subscriptions
 * and calls mainDomain.Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic; 
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

using aux = QuaneRen.MP2003.SAManager.Domain.DiscDataConverter;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Summary description for UpdateDiscForm.
	/// </summary>
	public class UpdateDiscForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Panel workWithTimePanel;
        private System.Windows.Forms.Button modifyTimeRangeButton;
        private System.Windows.Forms.Button deleteTimeRangeButton;
        private System.Windows.Forms.Button addTimeRangeButton;
        private System.Windows.Forms.DataGrid timeDataGrid;
        /// <summary>
        /// When checked, the time table is emptied and all three time buttons are disabled, and
        /// validation then accepts an empty time list.
        /// </summary>
        private System.Windows.Forms.CheckBox twentyFourHoursCheckBox;
        private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.DataGrid valCondDataGrid;
        private System.Windows.Forms.Button modifyValButton;
        private System.Windows.Forms.Button deleteValButton;
        private System.Windows.Forms.Button addValButton;
        /// <summary>
        /// Holds three radio modes (date range, weekdays, unlimited); _GetDiscDate encodes
        /// whichever one is checked, and PopulateGbTermElements restores it.
        /// </summary>
        private System.Windows.Forms.GroupBox gbTerm;
        private System.Windows.Forms.DateTimePicker tillDateTimePicker;
        private System.Windows.Forms.CheckBox sundayCheckBox;
        private System.Windows.Forms.CheckBox saturdayCheckBox;
        private System.Windows.Forms.CheckBox fridayCheckBox;
        private System.Windows.Forms.CheckBox thursdayCheckBox;
        private System.Windows.Forms.CheckBox wednesdayCheckBox;
        private System.Windows.Forms.CheckBox tuesdayCheckBox;
        private System.Windows.Forms.CheckBox mondayCheckBox;
        private System.Windows.Forms.CheckBox tillCheckBox;
        private System.Windows.Forms.CheckBox sinceCheckBox;
        private System.Windows.Forms.RadioButton dayRangeRadioButton;
        private System.Windows.Forms.RadioButton daysRadioButton;
        private System.Windows.Forms.RadioButton notLimitedRadioButton;
        private System.Windows.Forms.DateTimePicker sinceDateTimePicker;
        private TextBox tbDiscOfferName;
        /// <summary>
        /// Its Checked state is saved as DiscManualInp and restored from the loaded record.
        /// </summary>
        private CheckBox cbManualInput;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Form's member variables
		/// <summary>
		/// Root domain object. It supplies the disc domain, the value/condition dialog's domain,
		/// Save and Clear, and raises progress text for the splash.
		/// </summary>
		private IUpdateDiscFormDomain mainDomain;
		/// <summary>
		/// Source of the add, modify and show sub-domains, the duplicate-name lookup and the event
		/// that signals a loaded record.
		/// </summary>
		private IUpdateDiscFormDiscDomain discDomain;
		/// <summary>
		/// Loads a record by id and exposes it as Source, which ProcessEndingUpdatingDiscTable
		/// reads.
		/// </summary>
		private IUpdateDiscFormShowDiscDomain showDiscDomain;

		/// <summary>
		/// Set to -1 in Add mode, so VerificationValuesOfUIElements treats any found record whose
		/// id is not -1 as a name clash; in Update mode it lets the record keep its own name.
		/// </summary>
		private int currentDiscId;
		/// <summary>
		/// Chooses between loading or skipping the record, and between the Add and Modify save
		/// paths.
		/// </summary>
		private UserActionType userActionType;


		/// <summary>
		/// Progress window that is shown and hidden from the worker threads and fed text by both
		/// domain info events.
		/// </summary>
		private Splash splash;
		#endregion
        
		#region UI elements related member variables
        /// <summary>
        /// Each row holds one condition expression and one value expression as strings; the column
        /// names are assigned inside CreateDiscCondValdTable.
        /// </summary>
        private DataTable valCondTable;
        private String valCondConditionColumnName;
        private String valCondValueColumnName;

    
        /// <summary>
        /// One string column of encoded time ranges; rows are parsed with
        /// DiscDataConverter.ParseTime when saving.
        /// </summary>
        private DataTable timeTable;
        private String timeRangeColumnName;

        /// <summary>
        /// Counts are taken from these views rather than from Rows, because a view leaves out rows
        /// marked deleted; timeView also raises ListChanged to keep the time buttons in sync.
        /// </summary>
        private DataView valCondView;
        private DataView timeView;
        #endregion
        #region Constructor

    
        /// <summary>
        /// discId is used only in Update mode. The owner must be non-null because its PointToScreen
        /// fixes the initial location.
        /// </summary>
        public UpdateDiscForm(Form owner, IUpdateDiscFormDomain mainDomain,
                              UserActionType userAction, int discId) 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			Owner       = owner;
			// Places the form 30 pixels right of and below the owner's client origin, in screen
			// coordinates.
			Location    = Owner.PointToScreen(new Point(30,30));
			userActionType = userAction;
			splash = new Splash(this);
			
			// Any UserActionType other than Add or Update leaves the title as designed and
			// currentDiscId at 0.
			switch (userActionType)
			{
				case UserActionType.Add:
					this.Text = UIResourceManager.GetString(2200);
					currentDiscId = -1;
					break;
				case UserActionType.Update:
					this.Text = UIResourceManager.GetString(2201);
					currentDiscId = discId;
					break;
			}
		
			this.mainDomain = mainDomain;
			// These three subscriptions are removed in UpdateDiscForm_Closing. A new subscription
			// must be paired there too, or the domain keeps a reference to a closed form.
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			discDomain = mainDomain.IDiscDomain;
			discDomain.SourceUpdatingWasFinished += new MethodInvoker(discDomain_SourceUpdatingWasFinished);
			discDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(discDomain_NeedToUpdateDBOperationInformation);
			// showDiscDomain is only a shortcut to discDomain.IShow; both handlers and _LoadData
			// use it.
			showDiscDomain = discDomain.IShow;
		}
        #endregion
		#region Clean up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; domain event handlers are detached in
			// the Closing handler instead.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Form initialinzation code

    
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.cbManualInput = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.workWithTimePanel = new System.Windows.Forms.Panel();
            this.modifyTimeRangeButton = new System.Windows.Forms.Button();
            this.deleteTimeRangeButton = new System.Windows.Forms.Button();
            this.addTimeRangeButton = new System.Windows.Forms.Button();
            this.timeDataGrid = new System.Windows.Forms.DataGrid();
            this.twentyFourHoursCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.tbDiscOfferName = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.valCondDataGrid = new System.Windows.Forms.DataGrid();
            this.modifyValButton = new System.Windows.Forms.Button();
            this.deleteValButton = new System.Windows.Forms.Button();
            this.addValButton = new System.Windows.Forms.Button();
            this.gbTerm = new System.Windows.Forms.GroupBox();
            this.tillDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.sundayCheckBox = new System.Windows.Forms.CheckBox();
            this.saturdayCheckBox = new System.Windows.Forms.CheckBox();
            this.fridayCheckBox = new System.Windows.Forms.CheckBox();
            this.thursdayCheckBox = new System.Windows.Forms.CheckBox();
            this.wednesdayCheckBox = new System.Windows.Forms.CheckBox();
            this.tuesdayCheckBox = new System.Windows.Forms.CheckBox();
            this.mondayCheckBox = new System.Windows.Forms.CheckBox();
            this.tillCheckBox = new System.Windows.Forms.CheckBox();
            this.sinceCheckBox = new System.Windows.Forms.CheckBox();
            this.dayRangeRadioButton = new System.Windows.Forms.RadioButton();
            this.daysRadioButton = new System.Windows.Forms.RadioButton();
            this.notLimitedRadioButton = new System.Windows.Forms.RadioButton();
            this.sinceDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.workWithTimePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeDataGrid)).BeginInit();
            this.groupBox6.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.valCondDataGrid)).BeginInit();
            this.gbTerm.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Location = new System.Drawing.Point(3, 412);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(509, 40);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.Location = new System.Drawing.Point(340, 11);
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
            this.cancelButton.Location = new System.Drawing.Point(421, 11);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(79, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.cbManualInput);
            this.infoGroupBox.Controls.Add(this.groupBox5);
            this.infoGroupBox.Controls.Add(this.groupBox6);
            this.infoGroupBox.Controls.Add(this.groupBox4);
            this.infoGroupBox.Controls.Add(this.gbTerm);
            this.infoGroupBox.Location = new System.Drawing.Point(3, -1);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(509, 407);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // cbManualInput
            // 
            this.cbManualInput.AutoSize = true;
            this.cbManualInput.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbManualInput.Location = new System.Drawing.Point(8, 380);
            this.cbManualInput.Name = "cbManualInput";
            this.cbManualInput.Size = new System.Drawing.Size(277, 19);
            this.cbManualInput.TabIndex = 4;
            this.cbManualInput.Text = "Значение скидки может вводиться вручную";
            this.cbManualInput.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.workWithTimePanel);
            this.groupBox5.Controls.Add(this.timeDataGrid);
            this.groupBox5.Controls.Add(this.twentyFourHoursCheckBox);
            this.groupBox5.Location = new System.Drawing.Point(8, 225);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(254, 151);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Время действия";
            // 
            // workWithTimePanel
            // 
            this.workWithTimePanel.Controls.Add(this.modifyTimeRangeButton);
            this.workWithTimePanel.Controls.Add(this.deleteTimeRangeButton);
            this.workWithTimePanel.Controls.Add(this.addTimeRangeButton);
            this.workWithTimePanel.Location = new System.Drawing.Point(162, 11);
            this.workWithTimePanel.Name = "workWithTimePanel";
            this.workWithTimePanel.Size = new System.Drawing.Size(88, 100);
            this.workWithTimePanel.TabIndex = 1;
            // 
            // modifyTimeRangeButton
            // 
            this.modifyTimeRangeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyTimeRangeButton.Location = new System.Drawing.Point(6, 69);
            this.modifyTimeRangeButton.Name = "modifyTimeRangeButton";
            this.modifyTimeRangeButton.Size = new System.Drawing.Size(76, 23);
            this.modifyTimeRangeButton.TabIndex = 2;
            this.modifyTimeRangeButton.Text = "Изменить";
            this.modifyTimeRangeButton.Click += new System.EventHandler(this.modifyTimeRangeButton_Click);
            // 
            // deleteTimeRangeButton
            // 
            this.deleteTimeRangeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteTimeRangeButton.Location = new System.Drawing.Point(6, 37);
            this.deleteTimeRangeButton.Name = "deleteTimeRangeButton";
            this.deleteTimeRangeButton.Size = new System.Drawing.Size(75, 23);
            this.deleteTimeRangeButton.TabIndex = 1;
            this.deleteTimeRangeButton.Text = "Удалить";
            this.deleteTimeRangeButton.Click += new System.EventHandler(this.deleteTimeRangeButton_Click);
            // 
            // addTimeRangeButton
            // 
            this.addTimeRangeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addTimeRangeButton.Location = new System.Drawing.Point(6, 5);
            this.addTimeRangeButton.Name = "addTimeRangeButton";
            this.addTimeRangeButton.Size = new System.Drawing.Size(75, 23);
            this.addTimeRangeButton.TabIndex = 0;
            this.addTimeRangeButton.Text = "Добавить";
            this.addTimeRangeButton.Click += new System.EventHandler(this.addTimeRangeButton_Click);
            // 
            // timeDataGrid
            // 
            this.timeDataGrid.AllowNavigation = false;
            this.timeDataGrid.CaptionVisible = false;
            this.timeDataGrid.DataMember = "";
            this.timeDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.timeDataGrid.Location = new System.Drawing.Point(8, 16);
            this.timeDataGrid.Name = "timeDataGrid";
            this.timeDataGrid.ParentRowsVisible = false;
            this.timeDataGrid.ReadOnly = true;
            this.timeDataGrid.RowHeadersVisible = false;
            this.timeDataGrid.Size = new System.Drawing.Size(152, 88);
            this.timeDataGrid.TabIndex = 0;
            this.timeDataGrid.DoubleClick += new System.EventHandler(this.timeDataGrid_DoubleClick);
            // 
            // twentyFourHoursCheckBox
            // 
            this.twentyFourHoursCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.twentyFourHoursCheckBox.Location = new System.Drawing.Point(8, 112);
            this.twentyFourHoursCheckBox.Name = "twentyFourHoursCheckBox";
            this.twentyFourHoursCheckBox.Size = new System.Drawing.Size(242, 31);
            this.twentyFourHoursCheckBox.TabIndex = 2;
            this.twentyFourHoursCheckBox.Text = "Скидка действует круглосуточно";
            this.twentyFourHoursCheckBox.CheckedChanged += new System.EventHandler(this.twentyFourHoursCheckBox_CheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.tbDiscOfferName);
            this.groupBox6.Location = new System.Drawing.Point(268, 16);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(200, 48);
            this.groupBox6.TabIndex = 1;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Наименование";
            // 
            // tbDiscOfferName
            // 
            this.tbDiscOfferName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbDiscOfferName.Location = new System.Drawing.Point(11, 17);
            this.tbDiscOfferName.MaxLength = 30;
            this.tbDiscOfferName.Name = "tbDiscOfferName";
            this.tbDiscOfferName.Size = new System.Drawing.Size(181, 20);
            this.tbDiscOfferName.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.valCondDataGrid);
            this.groupBox4.Controls.Add(this.modifyValButton);
            this.groupBox4.Controls.Add(this.deleteValButton);
            this.groupBox4.Controls.Add(this.addValButton);
            this.groupBox4.Location = new System.Drawing.Point(8, 16);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.groupBox4.Size = new System.Drawing.Size(253, 206);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Значения";
            // 
            // valCondDataGrid
            // 
            this.valCondDataGrid.AllowNavigation = false;
            this.valCondDataGrid.CaptionVisible = false;
            this.valCondDataGrid.DataMember = "";
            this.valCondDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.valCondDataGrid.Location = new System.Drawing.Point(8, 16);
            this.valCondDataGrid.Name = "valCondDataGrid";
            this.valCondDataGrid.ParentRowsVisible = false;
            this.valCondDataGrid.ReadOnly = true;
            this.valCondDataGrid.RowHeadersVisible = false;
            this.valCondDataGrid.Size = new System.Drawing.Size(236, 151);
            this.valCondDataGrid.TabIndex = 0;
            this.valCondDataGrid.DoubleClick += new System.EventHandler(this.valCondDataGrid_DoubleClick);
            // 
            // modifyValButton
            // 
            this.modifyValButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyValButton.Location = new System.Drawing.Point(168, 174);
            this.modifyValButton.Name = "modifyValButton";
            this.modifyValButton.Size = new System.Drawing.Size(79, 23);
            this.modifyValButton.TabIndex = 3;
            this.modifyValButton.Text = "Изменить";
            this.modifyValButton.Click += new System.EventHandler(this.modifyValButton_Click);
            // 
            // deleteValButton
            // 
            this.deleteValButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteValButton.Location = new System.Drawing.Point(88, 174);
            this.deleteValButton.Name = "deleteValButton";
            this.deleteValButton.Size = new System.Drawing.Size(75, 23);
            this.deleteValButton.TabIndex = 2;
            this.deleteValButton.Text = "Удалить";
            this.deleteValButton.Click += new System.EventHandler(this.deleteValButton_Click);
            // 
            // addValButton
            // 
            this.addValButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addValButton.Location = new System.Drawing.Point(8, 174);
            this.addValButton.Name = "addValButton";
            this.addValButton.Size = new System.Drawing.Size(75, 23);
            this.addValButton.TabIndex = 1;
            this.addValButton.Text = "Добавить";
            this.addValButton.Click += new System.EventHandler(this.addValButton_Click);
            // 
            // gbTerm
            // 
            this.gbTerm.Controls.Add(this.tillDateTimePicker);
            this.gbTerm.Controls.Add(this.sundayCheckBox);
            this.gbTerm.Controls.Add(this.saturdayCheckBox);
            this.gbTerm.Controls.Add(this.fridayCheckBox);
            this.gbTerm.Controls.Add(this.thursdayCheckBox);
            this.gbTerm.Controls.Add(this.wednesdayCheckBox);
            this.gbTerm.Controls.Add(this.tuesdayCheckBox);
            this.gbTerm.Controls.Add(this.mondayCheckBox);
            this.gbTerm.Controls.Add(this.tillCheckBox);
            this.gbTerm.Controls.Add(this.sinceCheckBox);
            this.gbTerm.Controls.Add(this.dayRangeRadioButton);
            this.gbTerm.Controls.Add(this.daysRadioButton);
            this.gbTerm.Controls.Add(this.notLimitedRadioButton);
            this.gbTerm.Controls.Add(this.sinceDateTimePicker);
            this.gbTerm.Location = new System.Drawing.Point(268, 66);
            this.gbTerm.Name = "gbTerm";
            this.gbTerm.Size = new System.Drawing.Size(228, 310);
            this.gbTerm.TabIndex = 3;
            this.gbTerm.TabStop = false;
            this.gbTerm.Text = "Термин действия";
            // 
            // tillDateTimePicker
            // 
            this.tillDateTimePicker.Enabled = false;
            this.tillDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.tillDateTimePicker.Location = new System.Drawing.Point(72, 67);
            this.tillDateTimePicker.Name = "tillDateTimePicker";
            this.tillDateTimePicker.Size = new System.Drawing.Size(88, 20);
            this.tillDateTimePicker.TabIndex = 4;
            this.tillDateTimePicker.Value = new System.DateTime(2006, 6, 6, 0, 0, 0, 0);
            // 
            // sundayCheckBox
            // 
            this.sundayCheckBox.Enabled = false;
            this.sundayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sundayCheckBox.Location = new System.Drawing.Point(32, 255);
            this.sundayCheckBox.Name = "sundayCheckBox";
            this.sundayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.sundayCheckBox.TabIndex = 12;
            this.sundayCheckBox.Text = "Воскресенье";
            // 
            // saturdayCheckBox
            // 
            this.saturdayCheckBox.Enabled = false;
            this.saturdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.saturdayCheckBox.Location = new System.Drawing.Point(32, 231);
            this.saturdayCheckBox.Name = "saturdayCheckBox";
            this.saturdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.saturdayCheckBox.TabIndex = 11;
            this.saturdayCheckBox.Text = "Суббота";
            // 
            // fridayCheckBox
            // 
            this.fridayCheckBox.Enabled = false;
            this.fridayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.fridayCheckBox.Location = new System.Drawing.Point(32, 207);
            this.fridayCheckBox.Name = "fridayCheckBox";
            this.fridayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.fridayCheckBox.TabIndex = 10;
            this.fridayCheckBox.Text = "Пятница";
            // 
            // thursdayCheckBox
            // 
            this.thursdayCheckBox.Enabled = false;
            this.thursdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.thursdayCheckBox.Location = new System.Drawing.Point(32, 183);
            this.thursdayCheckBox.Name = "thursdayCheckBox";
            this.thursdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.thursdayCheckBox.TabIndex = 9;
            this.thursdayCheckBox.Text = "Четверг";
            // 
            // wednesdayCheckBox
            // 
            this.wednesdayCheckBox.Enabled = false;
            this.wednesdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.wednesdayCheckBox.Location = new System.Drawing.Point(32, 159);
            this.wednesdayCheckBox.Name = "wednesdayCheckBox";
            this.wednesdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.wednesdayCheckBox.TabIndex = 8;
            this.wednesdayCheckBox.Text = "Среда";
            // 
            // tuesdayCheckBox
            // 
            this.tuesdayCheckBox.Enabled = false;
            this.tuesdayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tuesdayCheckBox.Location = new System.Drawing.Point(32, 135);
            this.tuesdayCheckBox.Name = "tuesdayCheckBox";
            this.tuesdayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.tuesdayCheckBox.TabIndex = 7;
            this.tuesdayCheckBox.Text = "Вторник";
            // 
            // mondayCheckBox
            // 
            this.mondayCheckBox.Enabled = false;
            this.mondayCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mondayCheckBox.Location = new System.Drawing.Point(32, 111);
            this.mondayCheckBox.Name = "mondayCheckBox";
            this.mondayCheckBox.Size = new System.Drawing.Size(104, 24);
            this.mondayCheckBox.TabIndex = 6;
            this.mondayCheckBox.Text = "Понедельник";
            // 
            // tillCheckBox
            // 
            this.tillCheckBox.Enabled = false;
            this.tillCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.tillCheckBox.Location = new System.Drawing.Point(34, 66);
            this.tillCheckBox.Name = "tillCheckBox";
            this.tillCheckBox.Size = new System.Drawing.Size(40, 21);
            this.tillCheckBox.TabIndex = 3;
            this.tillCheckBox.Text = "по";
            this.tillCheckBox.CheckedChanged += new System.EventHandler(this.tillCheckBox_CheckedChanged);
            // 
            // sinceCheckBox
            // 
            this.sinceCheckBox.Enabled = false;
            this.sinceCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sinceCheckBox.Location = new System.Drawing.Point(34, 39);
            this.sinceCheckBox.Name = "sinceCheckBox";
            this.sinceCheckBox.Size = new System.Drawing.Size(32, 21);
            this.sinceCheckBox.TabIndex = 1;
            this.sinceCheckBox.Text = "с";
            this.sinceCheckBox.CheckedChanged += new System.EventHandler(this.sinceCheckBox_CheckedChanged);
            // 
            // dayRangeRadioButton
            // 
            this.dayRangeRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.dayRangeRadioButton.Location = new System.Drawing.Point(8, 17);
            this.dayRangeRadioButton.Name = "dayRangeRadioButton";
            this.dayRangeRadioButton.Size = new System.Drawing.Size(189, 23);
            this.dayRangeRadioButton.TabIndex = 0;
            this.dayRangeRadioButton.Text = "Действует на протяжении:";
            this.dayRangeRadioButton.CheckedChanged += new System.EventHandler(this.dayRangeRadioButton_CheckedChanged);
            // 
            // daysRadioButton
            // 
            this.daysRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.daysRadioButton.Location = new System.Drawing.Point(8, 89);
            this.daysRadioButton.Name = "daysRadioButton";
            this.daysRadioButton.Size = new System.Drawing.Size(205, 28);
            this.daysRadioButton.TabIndex = 5;
            this.daysRadioButton.Text = "Действует по указанным дням:";
            this.daysRadioButton.CheckedChanged += new System.EventHandler(this.daysRadioButton_CheckedChanged);
            // 
            // notLimitedRadioButton
            // 
            this.notLimitedRadioButton.Checked = true;
            this.notLimitedRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.notLimitedRadioButton.Location = new System.Drawing.Point(8, 280);
            this.notLimitedRadioButton.Name = "notLimitedRadioButton";
            this.notLimitedRadioButton.Size = new System.Drawing.Size(152, 22);
            this.notLimitedRadioButton.TabIndex = 13;
            this.notLimitedRadioButton.TabStop = true;
            this.notLimitedRadioButton.Text = "Не ограниченный";
            // 
            // sinceDateTimePicker
            // 
            this.sinceDateTimePicker.Enabled = false;
            this.sinceDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.sinceDateTimePicker.Location = new System.Drawing.Point(72, 40);
            this.sinceDateTimePicker.Name = "sinceDateTimePicker";
            this.sinceDateTimePicker.Size = new System.Drawing.Size(88, 20);
            this.sinceDateTimePicker.TabIndex = 2;
            this.sinceDateTimePicker.Value = new System.DateTime(2006, 6, 6, 0, 0, 0, 0);
            // 
            // UpdateDiscForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(515, 456);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateDiscForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.UpdateDiscForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateDiscForm_Closing);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            this.infoGroupBox.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.workWithTimePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeDataGrid)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.valCondDataGrid)).EndInit();
            this.gbTerm.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
		#endregion
        #region Main functionality
        #region Setting UI elements' values for remote scenario

    /// <summary>
    /// Runs on the UI thread through discDomain_SourceUpdatingWasFinished and copies the loaded
    /// record into the form. It writes into valCondTable and timeTable, so
    /// _InitialiseBeforeFormLoad must already have created them.
    /// </summary>
    private void ProcessEndingUpdatingDiscTable()
    {
        DiscInfo? discInfo = showDiscDomain.Source;
        // A lookup that found nothing leaves every control at its designer default.
        if (!discInfo.Value.RecordWasFound) return;
        tbDiscOfferName.Text = discInfo.Value.DiscName;
        // Null database fields become empty strings before being split, so the converters always
        // receive a string.
        String condField = discInfo.Value.IsDiscCondNull ? String.Empty : discInfo.Value.DiscCond;
        String valueField = discInfo.Value.DiscVal;
        PopulateDiscValTable(condField, valueField);

        
        String timeField = discInfo.Value.IsDiscTimeNull ? String.Empty : discInfo.Value.DiscTime;
        PopulateDateTimeTable(timeField);

        // The checkbox is set between the time table and the date term, but it does not depend on
        // either.
        cbManualInput.Checked = discInfo.Value.DiscManualInp;

        
        String dateField = discInfo.Value.IsDiscDateNull ? String.Empty : discInfo.Value.DiscDate;
        // Setting the radio buttons and checkboxes here fires their CheckedChanged handlers, which
        // enable the matching pickers and weekday boxes.
        PopulateGbTermElements(dateField);
    }
   
        #endregion

      
        #region Discount value and condition related functionality

    /// <summary>
    /// Gets a value/condition pair from the modal UpdateDiscValAndCondForm and appends it only if
    /// IsConditionAllowable accepts the condition for an addition; otherwise it shows a message and
    /// leaves the table unchanged.
    /// </summary>
    private void AddValCondRecord()
    {
        UpdateDiscValAndCondForm discValCondForm = new UpdateDiscValAndCondForm(mainDomain.IUpdateDiscValAndCondFormDomain, this);
        discValCondForm.ShowInTaskbar = false;

        String value = null;
        String condition = null;
        // A false return means the dialog was dismissed, and nothing happens.
        if (discValCondForm.AddDiscValCond(out value, out condition))
        {
            if (!IsConditionAllowable(condition, UserActionType.Add))
            {
                String message = UIResourceManager.GetString(2218);
                SAMessage.ShowInformation(message);
            }
            else
            {
                DataRow newRow = valCondTable.NewRow();
                newRow[valCondValueColumnName] = value;
                newRow[valCondConditionColumnName] = condition;

                valCondTable.Rows.Add(newRow);

                // Re-evaluated after every change, because a single row whose condition parses as
                // NONE disables further additions.
                TuneValCondButtonsState();
            }
        }
    }

    /// <summary>
    /// Edits the current grid row in place through the same dialog. The row is changed only when
    /// the dialog succeeds and the new condition passes the Update rule.
    /// </summary>
    private void ModifyValCondRecord()
    {
        UpdateDiscValAndCondForm discValCondForm = new UpdateDiscValAndCondForm(mainDomain.IUpdateDiscValAndCondFormDomain, this);
        discValCondForm.ShowInTaskbar = false;

        // Relies on a current row existing; the caller's buttons and the double-click handler
        // check for a non-empty table first.
        DataRow row = GetCurrentValCondRow();
        String value = (String)row[valCondValueColumnName];
        String condition = (String)row[valCondConditionColumnName];

        if (discValCondForm.ModifyDiscValCond(ref value, ref condition))
        {
            if (!IsConditionAllowable(condition, UserActionType.Update))
            {
                String message = UIResourceManager.GetString(2218);
                SAMessage.ShowInformation(message);
            }
            else
            {
                row[valCondValueColumnName] = value;
                row[valCondConditionColumnName] = condition;

                TuneValCondButtonsState();
            }
        }
    }

    /// <summary>
    /// Removes the row under the grid cursor. Rows here are never accepted, so Delete removes them
    /// from the table outright.
    /// </summary>
    private void DeleteCurrentValCondRecord()
    {
        DataRow row = GetCurrentValCondRow();
        row.Delete();

        TuneValCondButtonsState();
    }

    /// <summary>
    /// The new row stays detached while UpdateDiscTimeForm fills it and joins timeTable only on OK,
    /// so a cancelled dialog leaves no trace. Adding it raises timeView.ListChanged, which
    /// re-enables the delete and modify buttons.
    /// </summary>
    private void AddTimeRecord()
    {
        DataRow row = timeTable.NewRow();
        UpdateDiscTimeForm timeForm = new
                        UpdateDiscTimeForm(this, row, timeRangeColumnName, UserActionType.Add);
        timeForm.ShowInTaskbar = false;
        timeForm.Owner = this;

        if (timeForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            timeTable.Rows.Add(row);
        }
    }

    /// <summary>
    /// The dialog edits the current row in place. Its result is ignored here, so any rollback on
    /// cancel depends on UpdateDiscTimeForm.
    /// </summary>
    private void ModifyCurrentTimeRecord()
    {
        DataRow row = GetCurrentTimeRow();
        UpdateDiscTimeForm timeForm = new UpdateDiscTimeForm(this, row, timeRangeColumnName, UserActionType.Update);
        timeForm.ShowInTaskbar = false;
        timeForm.Owner = this;
        timeForm.ShowDialog();
    }

    /// <summary>
    /// Removing the row raises timeView.ListChanged, which disables delete and modify when the last
    /// row goes.
    /// </summary>
    private void DeleteCurrentTimeRecord()
    {
        DataRow row = GetCurrentTimeRow();
        row.Delete();
    }

    /// <summary>
    /// Runs on the UI thread before SaveData. It stops at the first failing rule after showing that
    /// rule's message, and returns true only when all rules pass.
    /// </summary>
    private Boolean VerificationValuesOfUIElements()
    {
        String message;
        
    
        String trimmedName = tbDiscOfferName.Text.Trim();
        if (trimmedName.Length == 0)
        {
            message = UIResourceManager.GetString(2209);
            SAMessage.ShowInformation(this, message);

            return false;
        }

        // Looks up the trimmed name; the same trimmed text is what GetDiscName later saves.
        DiscInfo discInfo = discDomain.GetDiscInfo(trimmedName);
        // A record that has the same name and a different id blocks saving; different messages are
        // used for live and delete-flagged matches.
        if (discInfo.RecordWasFound && discInfo.DiscId != currentDiscId)
        {
            if (!discInfo.Delflag)
            {
                message = UIResourceManager.GetString(2210);
                SAMessage.ShowInformation(this, message);

                return false;
            }
            else
            {
                message = UIResourceManager.GetString(2211);
                SAMessage.ShowInformation(this, message);

                return false;
            }
        }


        // At least one value row is required.
        if (valCondTable.Rows.Count == 0)
        {
            message = UIResourceManager.GetString(2212);
            SAMessage.ShowInformation(this, message);

            return false;
        }

    
        // Either at least one time range or the around-the-clock checkbox is required.
        if (timeTable.Rows.Count == 0 && twentyFourHoursCheckBox.Checked == false)
        {
            message = UIResourceManager.GetString(2213);
            SAMessage.ShowInformation(this, message);

            return false;
        }

        // Range mode needs at least one of its two bounds; an open-ended range with only a start
        // or only an end is accepted.
        if (dayRangeRadioButton.Checked)
        {
            if (sinceCheckBox.Checked == false && tillCheckBox.Checked == false)
            {
                message = UIResourceManager.GetString(2214);
                SAMessage.ShowInformation(this, message);

                return false;
            }
        }

        // ORs together all seven weekday boxes, so weekday mode needs at least one checked day. It
        // reuses the range rule's message.
        if (daysRadioButton.Checked)
        {
            bool checkBoxesCheckState = false;
            checkBoxesCheckState |= mondayCheckBox.Checked;
            checkBoxesCheckState |= tuesdayCheckBox.Checked;
            checkBoxesCheckState |= wednesdayCheckBox.Checked;
            checkBoxesCheckState |= thursdayCheckBox.Checked;
            checkBoxesCheckState |= fridayCheckBox.Checked;
            checkBoxesCheckState |= saturdayCheckBox.Checked;
            checkBoxesCheckState |= sundayCheckBox.Checked;

            if (!checkBoxesCheckState)
            {
                message = UIResourceManager.GetString(2214);
                SAMessage.ShowInformation(this, message);

                return false;
            }
        }

        return true;
    }
        #endregion
    #region Working with persintent store
    /// <summary>
    /// Returns immediately: BeginInvoke on the delegate runs _LoadData on a thread-pool thread so
    /// the splash can show while loading.
    /// </summary>
    private void LoadData()
    {
        MethodInvoker lmi = new MethodInvoker(_LoadData);
        lmi.BeginInvoke(null,null);
    }
    /// <summary>
    /// Runs on the worker thread; every control access is pushed to the UI thread by the Initialise
    /// wrappers.
    /// </summary>
    private void _LoadData()
    {
        try
        {
            splash.Show();
              #region Populating UI elements with the neccessary data
                    // Creates the tables first, because the record-loaded handler writes into
                    // them.
                    InitialiseBeforeFormLoad();
                    // We are needing to load something from the idata store only for scenario with updating disc
                    if (userActionType == UserActionType.Update)
                    {
                        // In Add mode nothing is loaded and the form starts empty.
                        showDiscDomain.LoadRecordIntoDataSet(currentDiscId);
                    }
                    // Runs after loading, so the button states and the around-the-clock box
                    // reflect the loaded rows. Binding the grids last means they show the
                    // populated tables.
                    InitialiseAfterFormLoad();
                    #endregion
        }
        catch (Exception ex)
        {
            // On failure the error is shown and logged. The dialog stays open with whatever was
            // initialised, and the finally block hides the splash again.
            splash.Hide();
            SAMessage.ShowAndLogApplicationError(this, ex);
        }
        finally
        {
            splash.Hide();
        }
    }
    
    /// <summary>
    /// Called only after validation has passed. It starts _SaveData on a thread-pool thread and
    /// returns at once.
    /// </summary>
    private void SaveData()
    {
        MethodInvoker smi = new MethodInvoker(_SaveData);
        smi.BeginInvoke(null,null);
    }
    /// <summary>
    /// Builds a DiscInfo from the controls, using Invoke-based getters because this runs off the UI
    /// thread, then sends it to the Add or Modify domain and persists it with mainDomain.Save.
    /// </summary>
    private void _SaveData()
    {
        try
        {
            splash.Show();
            // DiscId is -1 for an addition and the edited id for an update.
            DiscInfo discInfo  = new DiscInfo();
            discInfo.DiscId = currentDiscId;
            //disc Name
            discInfo.DiscName  = GetDiscName();
            //disc Val
            discInfo.DiscVal   = GetDiscValue();
            //disc Cond
            discInfo.DiscCond  = GetDiscCondition();
            //disc Time
            discInfo.DiscTime  = GetDiscTime();
            //disc Date
            discInfo.DiscDate  = GetDiscDate();
            //disc ManualInput
            discInfo.DiscManualInp= ControlHelper.GetPropertyValue<bool, CheckBox>(cbManualInput, "Checked");
            // Any other action type saves nothing, but the dialog result is still set to OK.
            switch (userActionType)
            {
                case UserActionType.Add:
                    IUpdateDiscFormAddDiscDomain domain = discDomain.IAdd;
                    domain.Add(discInfo);
                    // Save is called only after Add or Modify has succeeded; an exception from
                    // either skips it and the OK result.
                    mainDomain.Save();
                    break;
                case UserActionType.Update:
                    IUpdateDiscFormModifyDiscDomain domain2 = discDomain.IModify;
                    domain2.Modify(discInfo);
                    mainDomain.Save();
                    break;
            }

            // Reached only when no exception was thrown, so a failed save leaves the dialog open
            // for correction.
            SetFormOkDialogResult();
        }
        catch  (ServerPolicyException serverEx)
        {
	        // A server policy exception is reported as a warning, unlike other errors, and the
	        // form stays open.
	        splash.Hide();
            SAMessage.ShowAndLogServerPolicyWarning(this, serverEx);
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

    #region Thread-safe helpers
    /// <summary>
    /// StringDelegate lets the field getters return their string through Control.Invoke, whose
    /// object result is then cast back.
    /// </summary>
    private delegate int  Int32Delegate();
    private delegate string StringDelegate();
    
    /// <summary>
    /// Marshals onto the UI thread when needed. Setting DialogResult on a modally shown form closes
    /// it.
    /// </summary>
    private void SetFormOkDialogResult() 
    {
        if (InvokeRequired)
        {
        	MethodInvoker dul = new MethodInvoker(_SetFormOkDialogResult);
            Invoke(dul);
        }
        else _SetFormOkDialogResult();
    }
    private void _SetFormOkDialogResult() 
    {
        DialogResult = System.Windows.Forms.DialogResult.OK;
    }
    #endregion

    /// <summary>
    /// Builds custom table styles so each grid shows converter-formatted text through GetValue
    /// handlers instead of raw stored expressions. It must run after the tables exist, because the
    /// style mapping names come from their TableName.
    /// </summary>
    private void InitializeDataGridStiles()
    {
        DataGridTableStyle valCondTableStyle = new DataGridTableStyle();
        # region Condition column
        SaManagerColoredTextBoxColumn aColumn1 = new SaManagerColoredTextBoxColumn();
        aColumn1.HeaderText = UIResourceManager.GetString(2203);
        aColumn1.MappingName = valCondConditionColumnName;
        aColumn1.Width = 120;
        aColumn1.ShowSelect = true;
        aColumn1.GetValue += new GetValueEventHandler(conditionColumn_GetValue);

        valCondTableStyle.GridColumnStyles.Add(aColumn1);
        #endregion
        #region Value column
        SaManagerColoredTextBoxColumn aColumn2 = new SaManagerColoredTextBoxColumn();
        aColumn2.HeaderText = UIResourceManager.GetString(2204);
        aColumn2.MappingName = valCondValueColumnName;
        // Fills the rest of the grid. For example, with a 17-pixel scroll bar: 236 − 120 − 17 − 4
        // = 95 pixels.
        aColumn2.Width = valCondDataGrid.Width - aColumn1.Width - SystemInformation.VerticalScrollBarWidth - 4;
        aColumn2.ShowSelect = true;
        aColumn2.GetValue += new GetValueEventHandler(valNameColumn_GetValue);

        valCondTableStyle.GridColumnStyles.Add(aColumn2);
        #endregion

        // Adding Grid style
        valCondTableStyle.MappingName = valCondTable.TableName;
        valCondTableStyle.GridLineColor = Color.Black;
        valCondTableStyle.AllowSorting = true;
        valCondTableStyle.RowHeadersVisible = false;

        // Clears any existing styles so that only the style built here applies.
        valCondDataGrid.TableStyles.Clear(); // Remove auto generated table style
        valCondDataGrid.ReadOnly = true;
        valCondDataGrid.CaptionVisible = false;
        valCondDataGrid.TableStyles.Add(valCondTableStyle);

        //----------------------------------------------------//
        DataGridTableStyle timesTableStyle = new DataGridTableStyle();
        #region Time range column
        SaManagerColoredTextBoxColumn aColumn3 = new SaManagerColoredTextBoxColumn();
        aColumn3.HeaderText = UIResourceManager.GetString(2206);
        aColumn3.MappingName = timeRangeColumnName;
        // One column spans the grid less the scroll bar. For example, 152 − 17 − 4 = 131 pixels
        // with a 17-pixel scroll bar.
        aColumn3.Width = timeDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
        aColumn3.ShowSelect = true;
        aColumn3.GetValue += new GetValueEventHandler(timeRangeColumn_GetValue);

        timesTableStyle.GridColumnStyles.Add(aColumn3);
        #endregion

        //Adding Grid Styles
        timesTableStyle.MappingName = timeTable.TableName;
        timesTableStyle.GridLineColor = Color.Black;
        timesTableStyle.AllowSorting = true;
        timesTableStyle.RowHeadersVisible = false;

        timeDataGrid.TableStyles.Clear();
        timeDataGrid.ReadOnly = true;
        timeDataGrid.CaptionVisible = false;
        timeDataGrid.TableStyles.Add(timesTableStyle);
    }
    #region Shared manipulations

    /// <summary>
    /// Uses the form's currency manager for the table the grid is bound to, so the position follows
    /// the grid selection. Returns null when the table has no rows and Position is -1.
    /// </summary>
    private DataRow GetCurrentValCondRow()
    {
        BindingManagerBase bm = this.BindingContext[valCondTable];
        if (bm.Position == -1) return null;
        DataRow dataRow = ((DataRowView) bm.Current).Row;
        return dataRow;
    }

    private DataRow GetCurrentTimeRow()
    {
        // Same approach as for the value table, with a cast to CurrencyManager.
        BindingManagerBase bm = (CurrencyManager) this.BindingContext[timeTable];
        if (bm.Position == -1) return null;
        DataRow dataRow = ((DataRowView) bm.Current).Row;
        return dataRow;
    }

    #region Saving disc info --> Passing it to SaveData() method
    /// <summary>
    /// Returns name, entered by user
    /// Tread safe
    /// </summary>
    /// <returns></returns>
    private string GetDiscName()
    {
        // Always goes through Invoke because its only caller, _SaveData, runs on a worker thread.
        StringDelegate getDiscNameDel = new StringDelegate(_GetDiscName);
        return (String)this.Invoke(getDiscNameDel);
    }
    private string _GetDiscName()
    {
        return tbDiscOfferName.Text.Trim();
    }

    private string GetDiscValue()
    {
        StringDelegate getValueFieldDelegate = new StringDelegate(_GetDiscValue);
        return (String)this.Invoke(getValueFieldDelegate);
    }
    /// <summary>
    /// Collects the value column in table order and joins it into one field. The order matches
    /// _GetDiscCondition, so the i-th value pairs with the i-th condition when read back.
    /// </summary>
    private string _GetDiscValue()
    {
        List<String> valuesList = new List<string>();
        foreach (DataRow currRow in valCondTable.Rows)
        {
            String currValue = (String)currRow[valCondValueColumnName];
            valuesList.Add(currValue);
        }

        return DiscDataConverter.AssembleValueFieldFromClauses(valuesList.ToArray());
    }

    private string GetDiscCondition()
    {
        StringDelegate getConditionFieldDelegate = new StringDelegate(_GetDiscCondition);
        return (String)this.Invoke(getConditionFieldDelegate);
    }
    private string _GetDiscCondition()
    {
        List<String> conditionsList = new List<String>();
        foreach (DataRow currRow in valCondTable.Rows)
        {
            String currCondition = (String)currRow[valCondConditionColumnName];
            conditionsList.Add(currCondition);
        }
        return DiscDataConverter.AssembleConditionaFieldFromClauses(conditionsList.ToArray());
    }

    private string GetDiscTime()
    {
        StringDelegate getTimeFieldDelegate = new StringDelegate(_GetDiscTime);
        return (String)this.Invoke(getTimeFieldDelegate);
    }
    /// <summary>
    /// Each stored range string is parsed back into a DiscTime before all of them are re-encoded as
    /// one field. With around-the-clock checked the table is empty and an empty list is encoded.
    /// </summary>
    private string _GetDiscTime()
    {
        ArrayList timesList = new ArrayList();
        foreach (DataRow currRow in timeTable.Rows)
        {
            String currRange = (String)currRow[timeRangeColumnName];
            DiscTime currTime = DiscDataConverter.ParseTime(currRange);
            timesList.Add(currTime);
        }

        return DiscDataConverter.TimesToTimeField(timesList);
    }

    private string GetDiscDate()
    {
        StringDelegate getDateFieldDelegate = new StringDelegate(_GetDiscDate);
        return (String)this.Invoke(getDateFieldDelegate);
    }
    /// <summary>
    /// Encodes the checked term mode. If none of the three radios is checked, an empty string is
    /// returned.
    /// </summary>
    private string _GetDiscDate()
    {
        string result = "";
        if (dayRangeRadioButton.Checked)
        {
            DateTime? dateFrom = null;
            DateTime? dateTill = null;
            // An unchecked bound stays null. For example, with only the start checked the encoded
            // value is DiscDate(start, null).
            if (sinceCheckBox.Checked)
            {
                dateFrom = sinceDateTimePicker.Value;
            }

            if (tillCheckBox.Checked)
            {
                dateTill = tillDateTimePicker.Value;
            }

            var discDate = new DiscDate(dateFrom, dateTill);
            result = DiscDataConverter.DateToDateField(discDate);
        }
        else if (daysRadioButton.Checked)
        {
            // Builds the Days flag set from the checked boxes. For example, Monday and Friday give
            // MONDAY | FRIDAY.
            Days dayRange = Days.NONE;
            if (sundayCheckBox.Checked)
            {
                dayRange |= Days.SUNDAY;
            }

            if (mondayCheckBox.Checked)
            {
                dayRange |= Days.MONDAY;
            }

            if (tuesdayCheckBox.Checked)
            {
                dayRange |= Days.TUESDAY;
            }

            if (wednesdayCheckBox.Checked)
            {
                dayRange |= Days.WEDNESDAY;
            }

            if (thursdayCheckBox.Checked)
            {
                dayRange |= Days.THURSDAY;
            }

            if (fridayCheckBox.Checked)
            {
                dayRange |= Days.FRIDAY;
            }

            if (saturdayCheckBox.Checked)
            {
                dayRange |= Days.SATURDAY;
            }

            var discDate = new DiscDate(dayRange);
            result = DiscDataConverter.DateToDateField(discDate);
        }
        else if(notLimitedRadioButton.Checked)
        {
            // The parameterless DiscDate is the encoding for an unlimited term.
            var discDate = new DiscDate();
            result = DiscDataConverter.DateToDateField(discDate);
        }

        return result;
    }
    #endregion
    #region Setting UI elements' values for persistent store scenario 
    /// <summary>
    /// Action, that are needed to be done to populate UI elements with the neccessary data
    /// Need to be thread safe
    /// </summary>
    private void InitialiseBeforeFormLoad()
    {
        // Synchronous Invoke, so the worker thread continues only after the tables exist.
        MethodInvoker lbfl = new MethodInvoker(_InitialiseBeforeFormLoad);
        Invoke(lbfl);
    }

    /// <summary>
    /// Also sets the column-name fields as a side effect of the Create methods, and later code
    /// depends on them.
    /// </summary>
    private void _InitialiseBeforeFormLoad()
    {
        valCondTable = CreateDiscCondValdTable();
        timeTable = CreateDiscTimeTable();

        valCondView = new DataView(valCondTable);
        timeView = new DataView(timeTable);
    }

    private void InitialiseAfterFormLoad()
    {
        MethodInvoker laf=new MethodInvoker(_InitialiseAfterFormLoad);
        Invoke(laf);
    }

    private void _InitialiseAfterFormLoad()
    {
        // this will ensure that all data grid styles are set in proper values
        InitializeDataGridStiles();

        // this will tune value and condition buttons according to loaded data
        TuneValCondButtonsState();

        // this will ensure that TwentyFourHours checkbox is checked, according to loaded data
        TuneTwentyFourHoursCheckBoxState();

        // this will tune time buttons according to the twentyFourHoursCheckBox value
        TuneTimeButtonsState();
    

        // Both grids bind to the tables themselves; the separate views are used only for counts
        // and change notifications.
        valCondDataGrid.DataSource = valCondTable;
        timeDataGrid.DataSource = timeTable;
        // Subscribed last, so setting the around-the-clock box during initialisation does not run
        // this handler. UpdateDiscForm_Closing unsubscribes it.
        timeView.ListChanged += new ListChangedEventHandler(timeView_ListChanged);
    }

    /// <summary>
    /// Assigns the column-name fields before building the table; every other access to the value
    /// table uses those fields.
    /// </summary>
    private DataTable CreateDiscCondValdTable()
    {
        valCondConditionColumnName = "Condition";
        valCondValueColumnName = "Value";

        DataTable table = new DataTable("CondVal");
        table.Columns.Add(valCondConditionColumnName, typeof(String));
        table.Columns.Add(valCondValueColumnName, typeof(String));

        return table;
    }

    private DataTable CreateDiscTimeTable()
    {
        timeRangeColumnName = "Range";

        DataTable table = new DataTable("Times");
        table.Columns.Add(timeRangeColumnName, typeof(String));

        return table;
    }

        #region Populating tables for UI elements from persistent store

    /// <summary>
    /// Pairs split value clauses with condition clauses by index. A single condition clause that
    /// parses as NONE counts as no conditions. A mismatch shows a warning, but rows are still added
    /// for every value.
    /// </summary>
    private void PopulateDiscValTable(String conditionField, String valueField)
    {
        string[] conditionClauses = DiscDataConverter.SplitConditionFieldToClauses(conditionField);
        string[] valueClauses = DiscDataConverter.SplitValueFieldToClauses(valueField);

        if (valueClauses.Length != 0)
        {
            int valueClausesLength = valueClauses.Length;
            int conditionClausesLength;

            // For example, condition "none" with value "5" yields one row whose condition is
            // empty, and no warning.
            if (conditionClauses.Length == 1)
            {
                try
                {
                    DiscCondition cond = DiscDataConverter.ParseCondition(conditionClauses[0]);

                    conditionClausesLength = (cond.Type == DiscConditionType.NONE) ? 0 : conditionClauses.Length;
                }
                catch (DiscDataConverterException)
                {
                    // An unparseable single clause is kept as a real condition.
                    conditionClausesLength = conditionClauses.Length;
                }
            }
            else
            {
                conditionClausesLength = conditionClauses.Length;
            }

            // Warns when several values come with no conditions, or when the non-zero condition
            // count differs from the value count. For example, 2 conditions and 3 values warn, and
            // the third row gets an empty condition; 4 conditions and 3 values drop the fourth
            // condition.
            if ((conditionClausesLength == 0 && valueClausesLength > 1) || (conditionClausesLength != 0 && conditionClausesLength
                != valueClausesLength))
            {
                string message = UIResourceManager.GetString(2055);
                SAMessage.ShowInformation(this, message);
            }

            for (int i = 0; i < valueClausesLength; i++)
            {
                String value = valueClauses[i];
                // The i >= length guard covers condition lists shorter than value lists.
                String condition = (conditionClausesLength == 0 || i >= conditionClauses.Length) ? string.Empty : conditionClauses[i];

                DataRow dataRow = valCondTable.NewRow();
                dataRow[valCondValueColumnName] = value;
                dataRow[valCondConditionColumnName] = condition;


                valCondTable.Rows.Add(dataRow);
            }
        }
    }

    /// <summary>
    /// Parses the time field and adds one row per range, stopping at the first Absent entry; any
    /// entries after it are ignored.
    /// </summary>
    private void PopulateDateTimeTable(String timeField)
    {
        ArrayList times = DiscDataConverter.ParseTimeField(timeField);

        for (int i = 0; i < times.Count; ++i)
        {
            DiscTime time = (DiscTime)times[i];

            if (time.Type == DiscTimeType.Absent)
                break;

            DataRow timeRow = timeTable.NewRow();
            timeRow[timeRangeColumnName] = DiscDataConverter.TimeToTimeField(time);
            timeTable.Rows.Add(timeRow);
        }
    }

    /// <summary>
    /// Selects the radio button matching the stored term and sets its dependent controls. An
    /// unknown type throws SaManagerException, and it propagates to whoever invoked
    /// ProcessEndingUpdatingDiscTable.
    /// </summary>
    private void PopulateGbTermElements(String dateField)
    {
        DiscDate discDate = DiscDataConverter.ParseDateField(dateField);
        DiscDateType discDateType = discDate.Type;
        switch (discDateType)
        {
            case DiscDateType.DateRange:
                dayRangeRadioButton.Checked = true;

                if(discDate.StartDate == null)
                    sinceCheckBox.Checked = false;
                else 
                {
                    // The picker value is set before its checkbox, and the checkbox handler then
                    // enables the picker.
                    sinceDateTimePicker.Value = discDate.StartDate.Value;
                    sinceCheckBox.Checked = true;
                }

                if(discDate.EndDate == null)
                    tillCheckBox.Checked = false;
                else 
                {
                    tillDateTimePicker.Value = discDate.EndDate.Value;
                    tillCheckBox.Checked = true;
                }
                break;
            case DiscDateType.Days:
            {
                daysRadioButton.Checked = true;
                Days days = discDate.Days;

                // Each box is checked when its flag is present. For example, MONDAY | FRIDAY
                // checks only Monday and Friday.
                sundayCheckBox.Checked = ((days & Days.SUNDAY) != Days.NONE) ? true : false;
                mondayCheckBox.Checked = ((days & Days.MONDAY) != Days.NONE) ? true : false;
                tuesdayCheckBox.Checked = ((days & Days.TUESDAY) != Days.NONE) ? true : false;
                wednesdayCheckBox.Checked = ((days & Days.WEDNESDAY) != Days.NONE) ? true : false;
                thursdayCheckBox.Checked = ((days & Days.THURSDAY) != Days.NONE) ? true : false;
                fridayCheckBox.Checked = ((days & Days.FRIDAY) != Days.NONE) ? true : false;
                saturdayCheckBox.Checked = ((days & Days.SATURDAY) != Days.NONE) ? true : false;
                break;
            }
            case DiscDateType.NonupDebarred:
                notLimitedRadioButton.Checked = true;
                break;

            default:
                string message = UIResourceManager.GetString(2217);
                throw new SaManagerException(message);
        }
    }
    #endregion
    #region Tunning UI elements state methods
    /// <summary>
    /// Delete and modify are enabled whenever the view has rows. Add is disabled only when exactly
    /// one row exists and its condition parses as NONE, so a NONE condition always stands alone.
    /// </summary>
    private void TuneValCondButtonsState()
        {
            bool state = (valCondView.Count != 0) ? true : false;
            deleteValButton.Enabled = state;
            modifyValButton.Enabled = state;

            // If the single row cannot be resolved as current, the add button keeps its previous
            // state.
            if (valCondView.Count == 1)
            {
                DataRow dataRow = GetCurrentValCondRow();
                if (dataRow != null)
                {
                    String conditionExpr = (String)dataRow[valCondConditionColumnName];
                    try
                    {
                        DiscCondition discCond = DiscDataConverter.ParseCondition(conditionExpr);
                        addValButton.Enabled = discCond.Type == DiscConditionType.NONE ? false : true;
                    }
                    catch (DiscDataConverterException)
                    {
                        // An unparseable condition does not block further rows.
                        addValButton.Enabled = true;
                    }
                }
            }
            else addValButton.Enabled = true;
        }

    /// <summary>
    /// The checked around-the-clock box disables all time editing; otherwise adding is always
    /// allowed, and delete and modify need at least one visible row.
    /// </summary>
    private void TuneTimeButtonsState()
    {
        if (twentyFourHoursCheckBox.Checked == true)
        {
            addTimeRangeButton.Enabled     = false;
            deleteTimeRangeButton.Enabled  = false;
            modifyTimeRangeButton.Enabled  = false;
        }
        else
        {
            bool state = (timeView.Count != 0)? true : false;
            addTimeRangeButton.Enabled = true;
            deleteTimeRangeButton.Enabled = state;
            modifyTimeRangeButton.Enabled = state;
        }
    }

    /// <summary>
    /// Called after loading: an empty time list is shown as around the clock. Checking the box with
    /// no rows just re-tunes the buttons.
    /// </summary>
    private void TuneTwentyFourHoursCheckBoxState()
    {
        twentyFourHoursCheckBox.Checked = (timeView.Count == 0) ? true : false;
    }

    /// <summary>
    /// Decides whether a condition may enter the value table. An empty table accepts anything. An
    /// addition rejects a NONE condition once any row exists. An update with only one row accepts
    /// anything, because that row is the one being edited. Otherwise a NONE condition is rejected.
    /// </summary>
    private Boolean IsConditionAllowable(String condition,UserActionType userActionType)
    {
        int valCondRowsCount = valCondView.Count;
        if (valCondRowsCount == 0) return true;

        DiscConditionType currCondType;
        try
        {
            currCondType = DiscDataConverter.ParseCondition(condition).Type;
        }
        catch
        {
            // An unparseable condition is treated as a normal, non-NONE condition and is therefore
            // allowed.
            currCondType = DiscConditionType.DISJUNCTIVE;
        }

        if (userActionType == UserActionType.Add)
        {
            return currCondType == DiscConditionType.NONE ? false : true;
        }

        if (valCondRowsCount == 1) return true;

        return currCondType == DiscConditionType.NONE ? false : true;
    }

        #endregion
    #endregion
    #endregion
    #endregion
    #endregion
    #region Event handlers

/// <summary>
/// Undoes every subscription made in the constructor and InitialiseAfterFormLoad, then calls
/// mainDomain.Clear.
/// </summary>
private void UpdateDiscForm_Closing(object sender, CancelEventArgs e)
{
    timeView.ListChanged -= timeView_ListChanged;
    
    mainDomain.NeedToUpdateDBOperationInformation -= mainDomain_NeedToUpdateDBOperationInformation;
    discDomain.SourceUpdatingWasFinished -= discDomain_SourceUpdatingWasFinished;
    discDomain.NeedToUpdateDBOperationInformation -= discDomain_NeedToUpdateDBOperationInformation;
    mainDomain.Clear();
}


/// <summary>
/// Starts the asynchronous load; the form appears while data loads behind the splash.
/// </summary>
private void UpdateDiscForm_Load(object sender, EventArgs e)
{
    LoadData();
}

/// <summary>
/// Forwards progress text from the root domain to the splash.
/// </summary>
private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
{
    splash.SetText(info.message);
}

/// <summary>
/// Raised when the show domain has loaded a record. It is marshalled with Invoke so that
/// ProcessEndingUpdatingDiscTable touches controls only on the UI thread.
/// </summary>
private void discDomain_SourceUpdatingWasFinished()
{
    MethodInvoker pudt = new MethodInvoker(ProcessEndingUpdatingDiscTable);
    Invoke(pudt);
}

    private void discDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
{
    splash.SetText(info.message);
}

/// <summary>
/// Radio buttons in the group uncheck each other, so this handler runs when range mode is entered
/// and when it is left.
/// </summary>
private void dayRangeRadioButton_CheckedChanged(object sender, EventArgs e)
{
    RadioButton daysRange = (RadioButton)sender;
    // The bound checkboxes follow the radio; each picker is enabled only when both the mode and
    // its own checkbox are on.
    sinceCheckBox.Enabled = tillCheckBox.Enabled = daysRange.Checked;
    if (daysRange.Checked)
    {
        sinceDateTimePicker.Enabled = sinceCheckBox.Checked;
        tillDateTimePicker.Enabled  = tillCheckBox.Checked;
    }
    else
    {
        sinceDateTimePicker.Enabled = false;
        tillDateTimePicker.Enabled = false;
    }
}

/// <summary>
/// Enables or disables all seven weekday boxes together; their checked states are kept either way.
/// </summary>
private void daysRadioButton_CheckedChanged(object sender, EventArgs e)
{
    RadioButton daysType = (RadioButton)sender;
    Boolean state = daysType.Checked;

    mondayCheckBox.Enabled    = state;
    tuesdayCheckBox.Enabled   = state;
    wednesdayCheckBox.Enabled = state;
    thursdayCheckBox.Enabled  = state;
    fridayCheckBox.Enabled    = state;
    saturdayCheckBox.Enabled  = state;
    sundayCheckBox.Enabled    = state;
}

private void sinceCheckBox_CheckedChanged(object sender, EventArgs e)
{
    sinceDateTimePicker.Enabled = ((CheckBox)sender).Checked;
}

private void tillCheckBox_CheckedChanged(object sender, EventArgs e)
{
    tillDateTimePicker.Enabled = ((CheckBox)sender).Checked;
}

/// <summary>
/// Turning around-the-clock on with existing ranges asks for confirmation, with No as the default.
/// Yes clears the time table; No unchecks the box again. The uncheck re-enters this handler with
/// Checked false, which re-tunes the buttons.
/// </summary>
private void twentyFourHoursCheckBox_CheckedChanged(object sender, EventArgs e)
{
    CheckBox checkBox = (CheckBox)sender;
    if (checkBox.Checked == true)
    {
        // notification to user that all entered values will be deleted
        if (timeTable.Rows.Count != 0)
        {
            string message = UIResourceManager.GetString(2207);
            DialogResult result = MessageBox.Show(message, "",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Warning,
                                    MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                timeTable.Clear();
                TuneTimeButtonsState();
            }
            else
            {
                checkBox.Checked = false;
            }
        }
        else TuneTimeButtonsState();
    }

    else TuneTimeButtonsState();


}

    /// <summary>
    /// Fires on every add or delete in the time table and keeps delete and modify enabled only
    /// while rows remain. The add button is not touched here.
    /// </summary>
    private void timeView_ListChanged(object sender, ListChangedEventArgs e)
{
    DataView dataView = (DataView)sender;
    deleteTimeRangeButton.Enabled = modifyTimeRangeButton.Enabled = dataView.Count != 0 ? true : false;
}

    private void addValButton_Click(object sender, EventArgs e)
{
    AddValCondRecord();
}

private void deleteValButton_Click(object sender, EventArgs e)
{
    DeleteCurrentValCondRecord();
}

private void modifyValButton_Click(object sender, EventArgs e)
{
    ModifyValCondRecord();
}

private void addTimeRangeButton_Click(object sender, EventArgs e)
{
    AddTimeRecord();
}

private void deleteTimeRangeButton_Click(object sender, EventArgs e)
{
    DeleteCurrentTimeRecord();
}

private void modifyTimeRangeButton_Click(object sender, EventArgs e)
{
    ModifyCurrentTimeRecord();
}

/// <summary>
/// Saving starts only after every validation rule passes. The form closes later, from the worker,
/// if the save succeeds.
/// </summary>
private void okButton_Click(object sender, EventArgs e)
{
    if (!VerificationValuesOfUIElements()) return;

    SaveData();
}

/// <summary>
/// Double-clicking edits the current row only when the table has rows, so ModifyValCondRecord
/// always gets a row.
/// </summary>
private void valCondDataGrid_DoubleClick(object sender, EventArgs e)
{
    if (valCondTable.Rows.Count != 0)
    {
        ModifyValCondRecord();
    }
}

private void timeDataGrid_DoubleClick(object sender, EventArgs e)
{
    if (timeTable.Rows.Count != 0)
    {
        ModifyCurrentTimeRecord();
    }
}

    /// <summary>
    /// Computes the text shown in a condition cell from the stored expression. A conversion failure
    /// puts the exception message in the cell rather than breaking the grid paint.
    /// </summary>
    private void conditionColumn_GetValue(object sender, GetValueEventArgs e)
{
    String conditionExpr = (String)e.Row[valCondConditionColumnName];
   
    try
    {
        e.Value = DiscDataConverter.ConditionToInfoString(conditionExpr);
    }
    catch (Exception ex)
    {
        e.Value = ex.Message;
    }
}

/// <summary>
/// Same display rule for value cells: formatted text, or the exception message if conversion fails.
/// </summary>
private void valNameColumn_GetValue(object sender, GetValueEventArgs e)
{
    try
    {
        String valueExpr = (String)e.Row[valCondValueColumnName];
        e.Value = DiscDataConverter.ValueToInfoString(valueExpr);
    }
    catch (Exception ex)
    {
        e.Value = ex.Message;
    }
}

/// <summary>
/// Same display rule for time-range cells, using TimeToInfoString.
/// </summary>
private void timeRangeColumn_GetValue(object sender, GetValueEventArgs e)
{
    try
    {
        String timeExpr = (String)e.Row[timeRangeColumnName];
        e.Value = DiscDataConverter.TimeToInfoString(timeExpr);
    }
    catch (Exception ex)
    {
        e.Value = ex.Message;
    }
}
    #endregion
	}
}
