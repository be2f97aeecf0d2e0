/*
 * Adds, modifies or restores one Sarea record in a modal dialog, chosen by the UserActionType
 * passed to the constructor. Loading and saving run as delegates started with BeginInvoke, so they
 * leave the UI thread; the domains report progress through NeedToUpdateDBOperationInformation,
 * which is shown on the Splash, and raise SourceUpdatingWasFinished, whose handlers return to the
 * UI thread with Invoke to bind the combo boxes or fill the fields. Price levels live in one
 * DataTable, showPrcLevelDomain.Source, whose integer flag columns (was in the Sarea, is in the
 * Sarea, is the default) drive two filtered DataViews shown side by side. On save those flags are
 * compared to decide which Sarea price-level links to add or delete. OK runs
 * VerificationValuesOfUIElements on the UI thread before saving, and closing unsubscribes every
 * handler and calls mainDomain.Clear().
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Each sub-domain is held twice: the domain itself, for events and add/modify/delete calls,
	/// and its IShowDomain, for the Source data and column names that the combos and grids bind to.
	/// </summary>
	public class UpdateSareaForm : Form
	{
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPage1;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cashProfileComboBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox cbUseArtHotKeySet;
		private System.Windows.Forms.TextBox sareaAddrTextBox;
		private System.Windows.Forms.Label label4;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox artHotKeySetComboBox;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox firmComboBox;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Label offerLabel;
		private System.Windows.Forms.TextBox sareaNameTextBox;
		private System.Windows.Forms.TabPage tabPage2;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox defaultPrcLevelComboBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGrid allPrcLevelsDataGrid;
		private System.Windows.Forms.Button deletePrcLevelButton;
		private System.Windows.Forms.Button addPrcLevelButton;
		private System.Windows.Forms.DataGrid usedPrcLevelsDataGrid;
		private System.Windows.Forms.Panel leftBindingContextPanel;
		private System.Windows.Forms.Panel rightBindingContextPanel;
		private System.Windows.Forms.CheckBox cbUsePrnScheme;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbPrnScheme;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbWarehouse;
		private System.Windows.Forms.CheckBox cbUseWarehouse;
		private System.Windows.Forms.CheckBox cbAskPinCode;
		private System.Windows.Forms.CheckBox cbUseCurrency;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TextBox receiptEndFooterTextBox;
		private System.Windows.Forms.TextBox receiptFirstHeaderTextBox;
		private System.Windows.Forms.TextBox receiptFooterTextBox;
		private System.Windows.Forms.TextBox receiptHeaderTextBox;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbCurrency;
		/// <summary>
		/// Root domain that hands out every sub-domain below; its Save persists the whole edit and
		/// its Clear is called when the form closes.
		/// </summary>
		private IUpdateSareaFormDomain mainDomain;
		private IUpdateSareaFormSareaDomain sareaDomain;
		private IUpdateSareaFormShowSareaDomain showSareaDomain;
		private IUpdateSareaFormArtHotKeySetDomain artHotKeySetDomain;
		private IUpdateSareaFormShowArtHotKeySetDomain showArtHotKeySetDomain;
		private IUpdateSareaFormFirmDomain firmDomain;
		private IUpdateSareaFormShowFirmDomain showFirmDomain;
		private IUpdateSareaFormWarehouseDomain warehouseDomain;
		private IUpdateSareaFormShowWarehouseDomain showWarehouseDomain;
		private IUpdateSareaFormCashProfileDomain cashProfileDomain;
		private IUpdateSareaFormShowCashProfileDomain showCashProfileDomain;
		private IUpdateSareaFormPrclevelDomain prcLevelDomain;
		private IUpdateSareaFormShowPrclevelDomain showPrcLevelDomain;
		private IUpdateSareaFormSareaPrcDomain sareaPrcDomain;
		private IUpdateSareaFormShowSareaPrcDomain showSareaPrcDomain;
		private IUpdateSareaFormPrnSchemeDomain prnSchemeDomain;
		private IUpdateSareaFormShowPrnSchemeDomain showPrnSchemeDomain;
		/// <summary>
		/// Left grid's view of the price-level table, filtered to rows whose IsInSarea flag is 1.
		/// </summary>
		private DataView usedPrcLevelsDataView;
		/// <summary>
		/// Right grid's view of the same table, filtered to rows whose IsInSarea flag is 0, so
		/// every row with a 0 or 1 flag appears in exactly one grid.
		/// </summary>
		private DataView allPrcLevelsDataView;
		/// <summary>
		/// Chooses the window caption, whether the record is loaded, and which of Add, Modify or
		/// Restore runs on save.
		/// </summary>
		private UserActionType userAction;
		/// <summary>
		/// Id of the edited Sarea: -1 for Add until _SaveData replaces it with the id from
		/// GetLatestSareaId, otherwise the id passed in. The duplicate-name check compares found
		/// records against it.
		/// </summary>
		private int currentSareaId;
		/// <summary>
		/// Progress overlay shown for the duration of load and save; every
		/// NeedToUpdateDBOperationInformation handler writes its message here.
		/// </summary>
		private Splash splash;

		/// <summary>
		/// sareaId is ignored for Add. Each sub-domain is fetched from mainDomain and subscribed
		/// here, and the same pairs are unsubscribed in UpdateSareaForm_Closing, so adding a domain
		/// means editing both places.
		/// </summary>
		public UpdateSareaForm(Form owner, UserActionType userAction, IUpdateSareaFormDomain	mainDomain, int sareaId)
		{
			InitializeComponent();

			Owner = owner;
			// Centres the dialog over the owner's client area. With a client area of 800x600 and a
			// form of 460x510, the top-left corner is (400-230, 300-255) = (170, 45), converted to
			// screen coordinates. StartPosition is Manual in the designer, so this Location is
			// kept.
			int x = Owner.ClientRectangle.Width /2;
			int y= Owner.ClientRectangle.Height /2;
			int winFormStartLocX = x - this.Width/2;
			int winFormStartLocY = y - this.Height/2;
			Location = Owner.PointToScreen(new Point (winFormStartLocX, winFormStartLocY));

			this.userAction = userAction;

			// A value outside the three cases leaves currentSareaId at 0 and the caption unset.
			switch (userAction)
			{
				case UserActionType.Add:
					currentSareaId = -1;
					this.Text = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_AddWindowCaption);
					break;
				case UserActionType.Modify:
					currentSareaId = sareaId;
					this.Text = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_EditWindowCaption);
					break;
				case UserActionType.Restore:
					currentSareaId = sareaId;
					this.Text = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_RestoreWindowCaption);
					break;
			}

			// Created before the domains are wired, because their progress handlers write to it.
			splash = new Splash(this);

			this.mainDomain = mainDomain;
			// Every domain gets a progress handler; every domain except mainDomain also gets a
			// completion handler that binds its data on the UI thread.
			mainDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(  mainDomain_NeedToUpdateDBOperationInformation);
			sareaDomain = mainDomain.ISareaDomain;
			sareaDomain.SourceUpdatingWasFinished +=new MethodInvoker(sareaDomain_SourceUpdatingWasFinished);
			sareaDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(       sareaDomain_NeedToUpdateDBOperationInformation);
			showSareaDomain = sareaDomain.IShowDomain;

			artHotKeySetDomain = mainDomain.IArtHotKeySetDomain;
			artHotKeySetDomain.SourceUpdatingWasFinished +=new MethodInvoker(artHotKeySetDomain_SourceUpdatingWasFinished);
			artHotKeySetDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(        artHotKeySetDomain_NeedToUpdateDBOperationInformation);
			showArtHotKeySetDomain = artHotKeySetDomain.IShowDomain;

			firmDomain = mainDomain.IFirmDomain;
			firmDomain.SourceUpdatingWasFinished +=new MethodInvoker(firmDomain_SourceUpdatingWasFinished);
			firmDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(        firmDomain_NeedToUpdateDBOperationInformation);
			showFirmDomain = firmDomain.IShowDomain;

			warehouseDomain = mainDomain.IWarehouseDomain;
			warehouseDomain.SourceUpdatingWasFinished +=new MethodInvoker(warehouseDomain_SourceUpdatingWasFinished);
			warehouseDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(        warehouseDomain_NeedToUpdateDBOperationInformation);
			showWarehouseDomain = warehouseDomain.IShowDomain;

			cashProfileDomain = mainDomain.ICashProfileDomain;
			cashProfileDomain.SourceUpdatingWasFinished +=new MethodInvoker(cashProfileDomain_SourceUpdatingWasFinished);
			cashProfileDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(        cashProfileDomain_NeedToUpdateDBOperationInformation);
			showCashProfileDomain = cashProfileDomain.IShowDomain;

			prcLevelDomain = mainDomain.IPrclevelDomain;
			prcLevelDomain.SourceUpdatingWasFinished +=new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
			prcLevelDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(        prcLevelDomain_NeedToUpdateDBOperationInformation);
			showPrcLevelDomain = prcLevelDomain.IShowDomain;

			sareaPrcDomain = mainDomain.ISareaPrcDomain;
			sareaPrcDomain.SourceUpdatingWasFinished +=new MethodInvoker(sareaPrcDomain_SourceUpdatingWasFinished);
			sareaPrcDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler(        sareaPrcDomain_NeedToUpdateDBOperationInformation);
			showSareaPrcDomain = sareaPrcDomain.IShowDomain;

			prnSchemeDomain = mainDomain.IPrnSchemeDomain;
			prnSchemeDomain.SourceUpdatingWasFinished += new MethodInvoker(prnSchemeDomain_SourceUpdatingWasFinished);
			prnSchemeDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(prnSchemeDomain_NeedToUpdateDBOperationInformation);
			showPrnSchemeDomain = prnSchemeDomain.IShowDomain;
	
			// Gives each grid's panel its own BindingContext. The grids inherit it, so the
			// CurrencyManager read in _GetCurrentPrcLevelIdFromLeftPanel and
			// _GetCurrentPrcLevelIdFromRightPanel is the one that tracks that grid's selected row.
			rightBindingContextPanel.BindingContext = new BindingContext();
			leftBindingContextPanel.BindingContext = new BindingContext();

			// Both views start on the Source present now. _Initialise later points them at the
			// Source present after loading and sets their filters. TuneDataGrids below reads
			// Table.TableName, so Source must already exist here.
			usedPrcLevelsDataView = new DataView(showPrcLevelDomain.Source);
			allPrcLevelsDataView = new DataView(showPrcLevelDomain.Source);

			// Currencies are bound once here rather than in a completion handler;
			// ProcessEndingUpdatingSareaSource later selects one by object, through SelectedItem.
			cbCurrency.DisplayMember = "Name";
			cbCurrency.DataSource = showSareaDomain.CurrencySource;

			// Runs after the DataViews exist, because it binds the grids to them and maps their
			// table name.
			TuneDataGrids();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Builds three tabs: general settings, the two price-level grids with the &lt; and &gt;
		/// buttons between them, and the receipt text lines. The warehouse, print scheme, hot key
		/// set and currency combos start disabled until their checkbox is ticked, and cbAskPinCode
		/// is three-state and starts Indeterminate.
		/// </summary>
		private void InitializeComponent()
		{
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.cbAskPinCode = new System.Windows.Forms.CheckBox();
			this.cbUseCurrency = new System.Windows.Forms.CheckBox();
			this.cbCurrency = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.cbUseWarehouse = new System.Windows.Forms.CheckBox();
			this.cbWarehouse = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.cbUsePrnScheme = new System.Windows.Forms.CheckBox();
			this.cbPrnScheme = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.defaultPrcLevelComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cashProfileComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbUseArtHotKeySet = new System.Windows.Forms.CheckBox();
			this.sareaAddrTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.artHotKeySetComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.firmComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.offerLabel = new System.Windows.Forms.Label();
			this.sareaNameTextBox = new System.Windows.Forms.TextBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.leftBindingContextPanel = new System.Windows.Forms.Panel();
			this.usedPrcLevelsDataGrid = new System.Windows.Forms.DataGrid();
			this.deletePrcLevelButton = new System.Windows.Forms.Button();
			this.addPrcLevelButton = new System.Windows.Forms.Button();
			this.rightBindingContextPanel = new System.Windows.Forms.Panel();
			this.allPrcLevelsDataGrid = new System.Windows.Forms.DataGrid();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.receiptEndFooterTextBox = new System.Windows.Forms.TextBox();
			this.receiptFirstHeaderTextBox = new System.Windows.Forms.TextBox();
			this.receiptFooterTextBox = new System.Windows.Forms.TextBox();
			this.receiptHeaderTextBox = new System.Windows.Forms.TextBox();
			this.label30 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.infoGroupBox.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.leftBindingContextPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.usedPrcLevelsDataGrid)).BeginInit();
			this.rightBindingContextPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.allPrcLevelsDataGrid)).BeginInit();
			this.tabPage3.SuspendLayout();
			this.actionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.infoGroupBox.Controls.Add(this.tabControl);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(449, 420);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// tabControl
			// 
			this.tabControl.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Controls.Add(this.tabPage2);
			this.tabControl.Controls.Add(this.tabPage3);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(3, 16);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(443, 401);
			this.tabControl.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage1.Controls.Add(this.cbAskPinCode);
			this.tabPage1.Controls.Add(this.cbUseCurrency);
			this.tabPage1.Controls.Add(this.cbCurrency);
			this.tabPage1.Controls.Add(this.cbUseWarehouse);
			this.tabPage1.Controls.Add(this.cbWarehouse);
			this.tabPage1.Controls.Add(this.cbUsePrnScheme);
			this.tabPage1.Controls.Add(this.cbPrnScheme);
			this.tabPage1.Controls.Add(this.defaultPrcLevelComboBox);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.cashProfileComboBox);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Controls.Add(this.cbUseArtHotKeySet);
			this.tabPage1.Controls.Add(this.sareaAddrTextBox);
			this.tabPage1.Controls.Add(this.label4);
			this.tabPage1.Controls.Add(this.artHotKeySetComboBox);
			this.tabPage1.Controls.Add(this.firmComboBox);
			this.tabPage1.Controls.Add(this.nameLabel);
			this.tabPage1.Controls.Add(this.offerLabel);
			this.tabPage1.Controls.Add(this.sareaNameTextBox);
			this.tabPage1.Location = new System.Drawing.Point(4, 25);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(435, 372);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Общие";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// cbAskPinCode
			// 
			this.cbAskPinCode.Checked = true;
			this.cbAskPinCode.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			this.cbAskPinCode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbAskPinCode.Location = new System.Drawing.Point(15, 344);
			this.cbAskPinCode.Name = "cbAskPinCode";
			this.cbAskPinCode.Size = new System.Drawing.Size(152, 20);
			this.cbAskPinCode.TabIndex = 18;
			this.cbAskPinCode.Text = "Запрашивать ПИН код";
			this.cbAskPinCode.ThreeState = true;
			// 
			// cbUseCurrency
			// 
			this.cbUseCurrency.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbUseCurrency.Location = new System.Drawing.Point(16, 318);
			this.cbUseCurrency.Name = "cbUseCurrency";
			this.cbUseCurrency.Size = new System.Drawing.Size(152, 20);
			this.cbUseCurrency.TabIndex = 16;
			this.cbUseCurrency.Text = "Валюта";
			this.cbUseCurrency.CheckedChanged += new System.EventHandler(this.cbUseCurrency_CheckedChanged);
			// 
			// cbCurrency
			// 
			this.cbCurrency.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbCurrency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCurrency.Enabled = false;
			this.cbCurrency.Location = new System.Drawing.Point(181, 317);
			this.cbCurrency.Name = "cbCurrency";
			this.cbCurrency.Size = new System.Drawing.Size(245, 21);
			this.cbCurrency.TabIndex = 17;
			// 
			// cbUseWarehouse
			// 
			this.cbUseWarehouse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbUseWarehouse.Location = new System.Drawing.Point(16, 195);
			this.cbUseWarehouse.Name = "cbUseWarehouse";
			this.cbUseWarehouse.Size = new System.Drawing.Size(63, 19);
			this.cbUseWarehouse.TabIndex = 8;
			this.cbUseWarehouse.Text = "Склад:";
			this.cbUseWarehouse.CheckedChanged += new System.EventHandler(this.cbUseWarehouse_CheckedChanged);
			// 
			// cbWarehouse
			// 
			this.cbWarehouse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbWarehouse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbWarehouse.Enabled = false;
			this.cbWarehouse.Location = new System.Drawing.Point(117, 195);
			this.cbWarehouse.Name = "cbWarehouse";
			this.cbWarehouse.Size = new System.Drawing.Size(310, 21);
			this.cbWarehouse.TabIndex = 9;
			// 
			// cbUsePrnScheme
			// 
			this.cbUsePrnScheme.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbUsePrnScheme.Location = new System.Drawing.Point(16, 226);
			this.cbUsePrnScheme.Name = "cbUsePrnScheme";
			this.cbUsePrnScheme.Size = new System.Drawing.Size(95, 19);
			this.cbUsePrnScheme.TabIndex = 10;
			this.cbUsePrnScheme.Text = "Схема печати:";
			this.cbUsePrnScheme.CheckedChanged += new System.EventHandler(this.cbUsePrnScheme_CheckedChanged);
			// 
			// cbPrnScheme
			// 
			this.cbPrnScheme.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbPrnScheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPrnScheme.Enabled = false;
			this.cbPrnScheme.Location = new System.Drawing.Point(117, 226);
			this.cbPrnScheme.Name = "cbPrnScheme";
			this.cbPrnScheme.Size = new System.Drawing.Size(310, 21);
			this.cbPrnScheme.TabIndex = 11;
			// 
			// defaultPrcLevelComboBox
			// 
			this.defaultPrcLevelComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.defaultPrcLevelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.defaultPrcLevelComboBox.Location = new System.Drawing.Point(181, 290);
			this.defaultPrcLevelComboBox.Name = "defaultPrcLevelComboBox";
			this.defaultPrcLevelComboBox.Size = new System.Drawing.Size(246, 21);
			this.defaultPrcLevelComboBox.TabIndex = 15;
			this.defaultPrcLevelComboBox.SelectionChangeCommitted += new System.EventHandler(this.defaultPrcLevelComboBox_SelectionChangeCommitted);
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(13, 293);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(162, 18);
			this.label1.TabIndex = 14;
			this.label1.Text = "Уровень цен по умолчанию:";
			// 
			// cashProfileComboBox
			// 
			this.cashProfileComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cashProfileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cashProfileComboBox.Location = new System.Drawing.Point(117, 160);
			this.cashProfileComboBox.Name = "cashProfileComboBox";
			this.cashProfileComboBox.Size = new System.Drawing.Size(309, 21);
			this.cashProfileComboBox.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(12, 163);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(103, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Профиль кассы:";
			// 
			// cbUseArtHotKeySet
			// 
			this.cbUseArtHotKeySet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbUseArtHotKeySet.Location = new System.Drawing.Point(15, 258);
			this.cbUseArtHotKeySet.Name = "cbUseArtHotKeySet";
			this.cbUseArtHotKeySet.Size = new System.Drawing.Size(198, 19);
			this.cbUseArtHotKeySet.TabIndex = 12;
			this.cbUseArtHotKeySet.Text = "Набор клавиш быстрого вызова:";
			this.cbUseArtHotKeySet.CheckedChanged += new System.EventHandler(this.noArtHotKeySetCheckBox_CheckedChanged);
			// 
			// sareaAddrTextBox
			// 
			this.sareaAddrTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sareaAddrTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sareaAddrTextBox.Location = new System.Drawing.Point(84, 74);
			this.sareaAddrTextBox.MaxLength = 100;
			this.sareaAddrTextBox.Multiline = true;
			this.sareaAddrTextBox.Name = "sareaAddrTextBox";
			this.sareaAddrTextBox.Size = new System.Drawing.Size(342, 74);
			this.sareaAddrTextBox.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(12, 74);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(48, 16);
			this.label4.TabIndex = 4;
			this.label4.Text = "Адрес:";
			// 
			// artHotKeySetComboBox
			// 
			this.artHotKeySetComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.artHotKeySetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.artHotKeySetComboBox.Enabled = false;
			this.artHotKeySetComboBox.Location = new System.Drawing.Point(214, 258);
			this.artHotKeySetComboBox.Name = "artHotKeySetComboBox";
			this.artHotKeySetComboBox.Size = new System.Drawing.Size(212, 21);
			this.artHotKeySetComboBox.TabIndex = 13;
			// 
			// firmComboBox
			// 
			this.firmComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.firmComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.firmComboBox.Location = new System.Drawing.Point(84, 41);
			this.firmComboBox.Name = "firmComboBox";
			this.firmComboBox.Size = new System.Drawing.Size(342, 21);
			this.firmComboBox.TabIndex = 3;
			// 
			// nameLabel
			// 
			this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.nameLabel.Location = new System.Drawing.Point(12, 13);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(62, 16);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Название:";
			// 
			// offerLabel
			// 
			this.offerLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.offerLabel.Location = new System.Drawing.Point(12, 44);
			this.offerLabel.Name = "offerLabel";
			this.offerLabel.Size = new System.Drawing.Size(48, 16);
			this.offerLabel.TabIndex = 2;
			this.offerLabel.Text = "Фирма:";
			// 
			// sareaNameTextBox
			// 
			this.sareaNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sareaNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sareaNameTextBox.Location = new System.Drawing.Point(84, 10);
			this.sareaNameTextBox.MaxLength = 50;
			this.sareaNameTextBox.Name = "sareaNameTextBox";
			this.sareaNameTextBox.Size = new System.Drawing.Size(342, 20);
			this.sareaNameTextBox.TabIndex = 1;
			// 
			// tabPage2
			// 
			this.tabPage2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage2.Controls.Add(this.leftBindingContextPanel);
			this.tabPage2.Controls.Add(this.deletePrcLevelButton);
			this.tabPage2.Controls.Add(this.addPrcLevelButton);
			this.tabPage2.Controls.Add(this.rightBindingContextPanel);
			this.tabPage2.Location = new System.Drawing.Point(4, 25);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(435, 372);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Уровни цен";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// leftBindingContextPanel
			// 
			this.leftBindingContextPanel.Controls.Add(this.usedPrcLevelsDataGrid);
			this.leftBindingContextPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftBindingContextPanel.Location = new System.Drawing.Point(3, 3);
			this.leftBindingContextPanel.Name = "leftBindingContextPanel";
			this.leftBindingContextPanel.Size = new System.Drawing.Size(187, 364);
			this.leftBindingContextPanel.TabIndex = 0;
			// 
			// usedPrcLevelsDataGrid
			// 
			this.usedPrcLevelsDataGrid.CaptionText = "Используемые уровни цен";
			this.usedPrcLevelsDataGrid.ColumnHeadersVisible = false;
			this.usedPrcLevelsDataGrid.DataMember = "";
			this.usedPrcLevelsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.usedPrcLevelsDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.usedPrcLevelsDataGrid.Location = new System.Drawing.Point(0, 0);
			this.usedPrcLevelsDataGrid.Name = "usedPrcLevelsDataGrid";
			this.usedPrcLevelsDataGrid.ParentRowsVisible = false;
			this.usedPrcLevelsDataGrid.RowHeadersVisible = false;
			this.usedPrcLevelsDataGrid.Size = new System.Drawing.Size(187, 364);
			this.usedPrcLevelsDataGrid.TabIndex = 0;
			// 
			// deletePrcLevelButton
			// 
			this.deletePrcLevelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.deletePrcLevelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.deletePrcLevelButton.Location = new System.Drawing.Point(197, 132);
			this.deletePrcLevelButton.Name = "deletePrcLevelButton";
			this.deletePrcLevelButton.Size = new System.Drawing.Size(38, 40);
			this.deletePrcLevelButton.TabIndex = 2;
			this.deletePrcLevelButton.Text = ">";
			this.deletePrcLevelButton.Click += new System.EventHandler(this.deletePrcLevelButton_Click);
			// 
			// addPrcLevelButton
			// 
			this.addPrcLevelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.addPrcLevelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.addPrcLevelButton.Location = new System.Drawing.Point(196, 86);
			this.addPrcLevelButton.Name = "addPrcLevelButton";
			this.addPrcLevelButton.Size = new System.Drawing.Size(38, 40);
			this.addPrcLevelButton.TabIndex = 1;
			this.addPrcLevelButton.Text = "<";
			this.addPrcLevelButton.UseVisualStyleBackColor = true;
			this.addPrcLevelButton.Click += new System.EventHandler(this.addPrcLevelButton_Click);
			// 
			// rightBindingContextPanel
			// 
			this.rightBindingContextPanel.Controls.Add(this.allPrcLevelsDataGrid);
			this.rightBindingContextPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightBindingContextPanel.Location = new System.Drawing.Point(243, 3);
			this.rightBindingContextPanel.Name = "rightBindingContextPanel";
			this.rightBindingContextPanel.Size = new System.Drawing.Size(187, 364);
			this.rightBindingContextPanel.TabIndex = 3;
			// 
			// allPrcLevelsDataGrid
			// 
			this.allPrcLevelsDataGrid.CaptionText = "Существующие уровни цен";
			this.allPrcLevelsDataGrid.ColumnHeadersVisible = false;
			this.allPrcLevelsDataGrid.DataMember = "";
			this.allPrcLevelsDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.allPrcLevelsDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.allPrcLevelsDataGrid.Location = new System.Drawing.Point(0, 0);
			this.allPrcLevelsDataGrid.Name = "allPrcLevelsDataGrid";
			this.allPrcLevelsDataGrid.ParentRowsVisible = false;
			this.allPrcLevelsDataGrid.RowHeadersVisible = false;
			this.allPrcLevelsDataGrid.Size = new System.Drawing.Size(187, 364);
			this.allPrcLevelsDataGrid.TabIndex = 0;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.receiptEndFooterTextBox);
			this.tabPage3.Controls.Add(this.receiptFirstHeaderTextBox);
			this.tabPage3.Controls.Add(this.receiptFooterTextBox);
			this.tabPage3.Controls.Add(this.receiptHeaderTextBox);
			this.tabPage3.Controls.Add(this.label30);
			this.tabPage3.Controls.Add(this.label31);
			this.tabPage3.Controls.Add(this.label3);
			this.tabPage3.Controls.Add(this.label5);
			this.tabPage3.Location = new System.Drawing.Point(4, 25);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(435, 372);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Надписи на чеке";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// receiptEndFooterTextBox
			// 
			this.receiptEndFooterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.receiptEndFooterTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.receiptEndFooterTextBox.Location = new System.Drawing.Point(3, 190);
			this.receiptEndFooterTextBox.MaxLength = 100;
			this.receiptEndFooterTextBox.Name = "receiptEndFooterTextBox";
			this.receiptEndFooterTextBox.Size = new System.Drawing.Size(420, 20);
			this.receiptEndFooterTextBox.TabIndex = 7;
			// 
			// receiptFirstHeaderTextBox
			// 
			this.receiptFirstHeaderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.receiptFirstHeaderTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.receiptFirstHeaderTextBox.Location = new System.Drawing.Point(3, 35);
			this.receiptFirstHeaderTextBox.MaxLength = 100;
			this.receiptFirstHeaderTextBox.Name = "receiptFirstHeaderTextBox";
			this.receiptFirstHeaderTextBox.Size = new System.Drawing.Size(420, 20);
			this.receiptFirstHeaderTextBox.TabIndex = 1;
			// 
			// receiptFooterTextBox
			// 
			this.receiptFooterTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.receiptFooterTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.receiptFooterTextBox.Location = new System.Drawing.Point(3, 136);
			this.receiptFooterTextBox.MaxLength = 100;
			this.receiptFooterTextBox.Name = "receiptFooterTextBox";
			this.receiptFooterTextBox.Size = new System.Drawing.Size(420, 20);
			this.receiptFooterTextBox.TabIndex = 5;
			// 
			// receiptHeaderTextBox
			// 
			this.receiptHeaderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.receiptHeaderTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.receiptHeaderTextBox.Location = new System.Drawing.Point(3, 83);
			this.receiptHeaderTextBox.MaxLength = 100;
			this.receiptHeaderTextBox.Name = "receiptHeaderTextBox";
			this.receiptHeaderTextBox.Size = new System.Drawing.Size(420, 20);
			this.receiptHeaderTextBox.TabIndex = 3;
			// 
			// label30
			// 
			this.label30.Location = new System.Drawing.Point(3, 168);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(210, 19);
			this.label30.TabIndex = 6;
			this.label30.Text = "Дно чека, строки разделяются (;) :";
			// 
			// label31
			// 
			this.label31.Location = new System.Drawing.Point(3, 13);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(210, 19);
			this.label31.TabIndex = 0;
			this.label31.Text = "Шапка чека, строки разделяются (;) :";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(3, 114);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(210, 19);
			this.label3.TabIndex = 4;
			this.label3.Text = "Нижние строки чека разделяемые (;) :";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(3, 61);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(210, 19);
			this.label5.TabIndex = 2;
			this.label5.Text = "Верхние строки чека разделяемые (;) :";
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.actionGroupBox.Controls.Add(this.cancelButton);
			this.actionGroupBox.Controls.Add(this.okButton);
			this.actionGroupBox.Location = new System.Drawing.Point(4, 421);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(449, 56);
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
			this.cancelButton.Location = new System.Drawing.Point(359, 20);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(82, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отменить";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.okButton.Location = new System.Drawing.Point(280, 20);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Принять";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// UpdateSareaForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(457, 481);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.actionGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateSareaForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateSareaForm_Closing);
			this.Load += new System.EventHandler(this.UpdateSareaForm_Load);
			this.infoGroupBox.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.leftBindingContextPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.usedPrcLevelsDataGrid)).EndInit();
			this.rightBindingContextPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.allPrcLevelsDataGrid)).EndInit();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.actionGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region HelperMethods

		/// <summary>
		/// Runs on the UI thread through Invoke once the Sarea record has loaded, which happens
		/// only for Modify and Restore. SelectedValue can match only after the combos are bound,
		/// which is why _LoadData loads the reference lists before the record.
		/// </summary>
		private void ProcessEndingUpdatingSareaSource()
		{
			SareaInfo sareaInfo = showSareaDomain.Source;
			sareaNameTextBox.Text = sareaInfo.SareaName;
			// A null address becomes an empty box; _SaveData turns an empty box back into null.
			sareaAddrTextBox.Text = ( sareaInfo.SareaAddr == null ? "" : sareaInfo.SareaAddr.ToString());
			receiptHeaderTextBox.Text = sareaInfo.ReceiptHeader;
			receiptFirstHeaderTextBox.Text = sareaInfo.ReceiptFirstHeader;
			receiptFooterTextBox.Text = sareaInfo.ReceiptFooter;
			receiptEndFooterTextBox.Text = sareaInfo.ReceiptEndFooter;
			if (sareaInfo.ArtHotKeySetId == null)
			{
				cbUseArtHotKeySet.Checked = false;
			}
			else
			{
				// Ticking the box raises its CheckedChanged handler, which enables the combo
				// before its value is set.
				cbUseArtHotKeySet.Checked = true;
				artHotKeySetComboBox.SelectedValue = sareaInfo.ArtHotKeySetId;
			}
			firmComboBox.SelectedValue = sareaInfo.FirmId;
			cashProfileComboBox.SelectedValue = sareaInfo.CashierProfileId;
			// Setting this selection programmatically does not raise SelectionChangeCommitted, so
			// SetDefaultPrcLevel does not run here; _Initialise flags the default row instead.
			defaultPrcLevelComboBox.SelectedValue = sareaInfo.PrcLevelId;

			if (sareaInfo.PrnSchemeId == null)
			{
				cbUsePrnScheme.Checked = false;
			}
			else
			{
				cbUsePrnScheme.Checked = true;
				cbPrnScheme.SelectedValue = sareaInfo.PrnSchemeId;
			}

			if (sareaInfo.WarehouseId == null)
			{
				cbUseWarehouse.Checked = false;
			}
			else
			{
				cbUseWarehouse.Checked = true;
				cbWarehouse.SelectedValue = sareaInfo.WarehouseId;
			}

			// SelectedItem is set even when Currency is null, which clears the selection. A
			// non-null Currency is selected only if it equals an item of CurrencySource.
			cbUseCurrency.Checked = (sareaInfo.Currency != null);
			cbCurrency.SelectedItem = sareaInfo.Currency;
			// The three CheckBox states mirror the nullable AskPinCode: null is Indeterminate,
			// true is Checked and false is Unchecked. _SaveData maps them back the same way.
			if (sareaInfo.AskPinCode == null)
			{
				cbAskPinCode.CheckState = CheckState.Indeterminate;
			}
			else
			{
				cbAskPinCode.CheckState = Convert.ToBoolean(sareaInfo.AskPinCode) ? CheckState.Checked : CheckState.Unchecked;
			}
		}

		/// <summary>
		/// ValueMember and DisplayMember are set before DataSource so the combo binds with the
		/// right columns at once. The same order is used in the other ProcessEndingUpdating
		/// methods.
		/// </summary>
		private void ProcessEndingUpdatingArtHotKeySetSource()
		{
			artHotKeySetComboBox.ValueMember = showArtHotKeySetDomain.ArtHotKeySetIdColumnName;
			artHotKeySetComboBox.DisplayMember = showArtHotKeySetDomain.ArtHotKeySetNameColumnName;
			artHotKeySetComboBox.DataSource = showArtHotKeySetDomain.Source;
		}

		private void ProcessEndingUpdatingFirmSource()
		{
			firmComboBox.ValueMember = showFirmDomain.FirmIdColumnName;
			firmComboBox.DisplayMember = showFirmDomain.FirmNameColumnName;
			firmComboBox.DataSource = showFirmDomain.Source;
		}

		private void ProcessEndingUpdatingWarehouseSource()
		{
			cbWarehouse.ValueMember = showWarehouseDomain.WarehouseIdColumnName;
			cbWarehouse.DisplayMember = showWarehouseDomain.WarehouseNameColumnName;
			cbWarehouse.DataSource = showWarehouseDomain.Source;
		}

		private void ProcessEndingUpdatingCashProfileSource()
		{
			cashProfileComboBox.ValueMember = showCashProfileDomain.CashProfileIdColumnName;
			cashProfileComboBox.DisplayMember = showCashProfileDomain.CashProfileNameColumnName;
			cashProfileComboBox.DataSource = showCashProfileDomain.Source;
		}

		private void ProcessEndingUpdatingPrcLevelSource()
		{
			defaultPrcLevelComboBox.ValueMember = showPrcLevelDomain.PrclevelIdColumnName;
			defaultPrcLevelComboBox.DisplayMember = showPrcLevelDomain.PrclevelNameColumnName;
			defaultPrcLevelComboBox.DataSource = showPrcLevelDomain.Source;
		}
	
		/// <summary>
		/// Nothing is bound here; the Sarea price-level rows are read later by _Initialise.
		/// </summary>
		private void ProcessEndingUpdatingSareaPrcSource()
		{
		}

		private void ProcessEndingUpdatingPrnSchemeSource()
		{
			cbPrnScheme.ValueMember = showPrnSchemeDomain.PrnSchemeIdColumnName;
			cbPrnScheme.DisplayMember = showPrnSchemeDomain.PrnSchemeNameColumnName;
			cbPrnScheme.DataSource = showPrnSchemeDomain.Source;
		}

		/// <summary>
		/// Проверяет корректность ввода данных в форму
		/// </summary>
		/// <returns></returns>
		private bool VerificationValuesOfUIElements()
		{
			// Checks run in order and stop at the first failure, each showing one message and
			// returning false. The order is: non-empty name, name not used by another Sarea, firm,
			// warehouse if ticked, cash profile, print scheme if ticked, default price level, hot
			// key set if ticked, currency if ticked.
			string messageCaption;
			// The name is trimmed before both checks, so "  " counts as empty and " A " is looked
			// up as "A", the same value _SaveData stores.
			string curName = ControlHelper.GetPropertyValue<string, TextBox>(this.sareaNameTextBox, "Text").Trim();
			if (curName.Length == 0)
			{
				messageCaption = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_NoSareaName);
				SAMessage.ShowInformation(this, messageCaption);
				return false;
			}

			SareaInfo sareaInfo = sareaDomain.GetSareaInfo(curName);
			// A record with the same name is accepted only if it is the record being edited. For
			// Add, currentSareaId is -1, so any match is rejected. The message differs depending
			// on whether the clashing record has Delflag set.
			if (sareaInfo != null && sareaInfo.SareaId != currentSareaId)
			{
				if (!sareaInfo.Delflag)
				{
					messageCaption = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_ExistsSareaName);
					SAMessage.ShowInformation(this, messageCaption);
					return false;
				}
				else
				{
					messageCaption = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_AlreadyExistsBlockedSarea);
					SAMessage.ShowInformation(this, messageCaption);
					return false;
				}
			}		
				
			int? firmId = GetCurrentFirmId();
			if (firmId == null)
			{
				messageCaption = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_NoFirm);
				SAMessage.ShowInformation(this, messageCaption);
				return false;			
			}

			int? warehouseId = GetCurrentWarehouseId();
			// An optional reference is required only when its checkbox is ticked; an unticked box
			// lets a null id through, and _SaveData then stores null.
			bool warehouseIsSet = ControlHelper.GetPropertyValue<bool, CheckBox>(this.cbUseWarehouse, "Checked");
			if (warehouseIsSet && warehouseId == null)
			{
				messageCaption =UIResourceManager.GetString(  UIResourceStringName.UpdateSareaForm_NoSareaWarehouse);
				SAMessage.ShowInformation(this, messageCaption);
				return false;
			}

			int? cashpId = GetCurrentCashProfileId();
			if (cashpId == null) 
			{
				messageCaption =UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_NoCashProfile);
				SAMessage.ShowInformation(this, messageCaption);
				return false;
			}

			int? prnId = GetCurrentPrnSchemeId();
			bool prnIdIsSet = ControlHelper.GetPropertyValue<bool, CheckBox>(this.cbUsePrnScheme, "Checked");
			if (prnIdIsSet && prnId == null)
			{
				messageCaption = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_NoSareaPrn);
				SAMessage.ShowInformation(this, messageCaption);
				return false;
			}
			
			int? prcLevelId = GetCurrentDefaultPrcLevelId();
			if (prcLevelId == null)
			{
				messageCaption =UIResourceManager.GetString(  UIResourceStringName.UpdateSareaForm_NoSareaPrcLevel);
				SAMessage.ShowInformation(this, messageCaption);
				return false;			
			}
			
			int? artHotKeySetId = GetCurrentArtHotKeySetId();
			bool artHotKeySetIsSet = ControlHelper.GetPropertyValue<bool, CheckBox>(this.cbUseArtHotKeySet, "Checked");			
			if (artHotKeySetIsSet && artHotKeySetId == null)
			{
				messageCaption =UIResourceManager.GetString(  UIResourceStringName.UpdateSareaForm_NoSareaArtSet);
				SAMessage.ShowInformation(this, messageCaption);
				return false;			
			}

			// Read directly from the controls, unlike the checks above.
			if (cbUseCurrency.Checked && cbCurrency.SelectedItem == null)
			{
				messageCaption = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_NoCurrency);
				SAMessage.ShowInformation(this, messageCaption);
				return false;
			}

			return true;
		}

		/// <summary>
		///	Возращает id фирмы, если таковая выбрана, в противном случае <code>null</code>
		/// </summary>
		/// <returns></returns>
		private int? GetCurrentFirmId()
		{
			// An index of -1, meaning no item is selected, gives null. Otherwise SelectedValue,
			// the ValueMember column of the selected row, is read as an int. The next four methods
			// follow the same pattern.
			int firmIndex = ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.firmComboBox, "SelectedIndex");
			if (firmIndex >= 0)
			{
				return
					ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.firmComboBox, "SelectedValue");
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		///	Возращает id склада, если таковой выбран, в противном случае <code>null</code>
		/// </summary>
		/// <returns></returns>
		private int? GetCurrentWarehouseId()
		{
			int index = ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.cbWarehouse, "SelectedIndex");
			if (index >= 0)
			{
				return ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.cbWarehouse, "SelectedValue");
			}
			
			return null;
		}

		/// <summary>
		///	Возращает id профиля кассы , если таковой выбран, в противном случае <code>null</code>
		/// </summary>
		/// <returns></returns>
		private int? GetCurrentCashProfileId()
		{
			int cashProfIndex = ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.cashProfileComboBox, "SelectedIndex");
			if (cashProfIndex >= 0)
			{
				return
					ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.cashProfileComboBox, "SelectedValue");
			}
			
			return null;			
		}

		/// <summary>
		///	Возращает id набора горячих клавиш , если таковой выбран, в противном случае <code>null</code>
		/// </summary>
		/// <returns></returns>
		private int? GetCurrentArtHotKeySetId()
		{
			int artHotKeySetIndex = ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.artHotKeySetComboBox, "SelectedIndex");
			if (artHotKeySetIndex >= 0)
			{
				return
					ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.artHotKeySetComboBox, "SelectedValue");
			}
			return null;
		}

		/// <summary>
		///	Возращает id схемы печати , если таковая выбрана, в противном случае <code>null</code>
		/// </summary>
		/// <returns></returns>
		private int? GetCurrentPrnSchemeId()
		{
			int index = ControlHelper.GetPropertyValue<int, ComboBox>(this.cbPrnScheme, "SelectedIndex");
			if (index >= 0)
			{
				return ControlHelper.GetPropertyValue<int, ComboBox>(cbPrnScheme, "SelectedValue");
			}

			return null;
		}

		/// <summary>
		///	Возращает id уровня цен по умолчанию, если таковой выбран, в противном случае <code>null</code>
		/// </summary>
		/// <returns></returns>
		private int? GetCurrentDefaultPrcLevelId()
		{
			int curIndex = ControlHelper.GetPropertyValue<int, System.Windows.Forms.ComboBox>(this.defaultPrcLevelComboBox, "SelectedIndex");
			if (curIndex >= 0)
			{
				return ControlHelper.GetPropertyValue<int ,  System.Windows.Forms.ComboBox>(this.defaultPrcLevelComboBox, "SelectedValue");
			}
			return null;
		}

		/// <summary>
		/// Возращает активный уровень из правого отображенного списка
		/// </summary>
		/// <returns></returns>
		private int GetCurrentPrcLevelIdFromRightPanel()
		{
			// Called from a button click on the UI thread, but when called from another thread it
			// marshals through Invoke. Invoke returns object, hence Convert.ToInt32.
			if (InvokeRequired)
			{
				Int32Delegate invokedMethod = new Int32Delegate(this._GetCurrentPrcLevelIdFromRightPanel);
				return Convert.ToInt32(Invoke(invokedMethod));
			}
			else
			{
				return _GetCurrentPrcLevelIdFromRightPanel();
			}
		}
		private int _GetCurrentPrcLevelIdFromRightPanel()
		{
			// The panel's own BindingContext is indexed by the same DataView the grid uses, giving
			// the CurrencyManager whose Current is the grid's highlighted row. No current row
			// gives -1, which matches no key in Rows.Find, so the add is a no-op.
			CurrencyManager cm = (CurrencyManager)rightBindingContextPanel.BindingContext[allPrcLevelsDataView];
			if ( cm == null || cm.Current == null)
			{
				return -1;
			}

			DataRow dr = ((DataRowView)cm.Current).Row;
			// The id column must hold a value convertible to int; this is the key later passed to
			// Rows.Find.
			int prcLevel = dr == null ? -1 : Convert.ToInt32(dr[showPrcLevelDomain.PrclevelIdColumnName]);
			return prcLevel;
		}

		/// <summary>
		/// Возращает активный уровень из левого отображенного списка
		/// </summary>
		/// <returns></returns>
		private int GetCurrentPrcLevelIdFromLeftPanel()
		{
			if (InvokeRequired)
			{
				Int32Delegate invokedMethod = new Int32Delegate(this._GetCurrentPrcLevelIdFromLeftPanel);
				return Convert.ToInt32(Invoke(invokedMethod));
			}
			else
			{
				return _GetCurrentPrcLevelIdFromLeftPanel();
			}
		}

		private int _GetCurrentPrcLevelIdFromLeftPanel()
		{
			// Same lookup as the right panel, against usedPrcLevelsDataView and the left panel's
			// BindingContext.
			CurrencyManager cm = (CurrencyManager)leftBindingContextPanel.BindingContext[usedPrcLevelsDataView];
			if (cm == null ||  cm.Current == null)
			{
				return -1;
			}

			DataRow dr = ((DataRowView)cm.Current).Row;
			int prcLevel = dr == null ? -1 : Convert.ToInt32(dr[showPrcLevelDomain.PrclevelIdColumnName]);
			return prcLevel;		
		}

		/// <summary>
		/// Для прежнего уровня цен по умолчанию устанавливает DefaultColumnName и IsInSareaPrcColumnName равными 0.
		/// Для указанного уровня цен, если он не используется, устанавливает DefaultColumnName и IsInSareaPrcColumnName равными 1.
		/// </summary>
		/// <param name="prcLevelId"></param>
		private void SetDefaultPrcLevel(int prcLevelId)
		{
			// Rows.Find below needs the table to have a primary key on the price-level id, and the
			// (int) casts need the flag columns to hold Int32 values rather than DBNull.
			DataTable dt = showPrcLevelDomain.Source;
			DataRow dr = null;

			// Clears the first row flagged as default and stops there. Clearing IsInSarea as well
			// moves the old default from the left grid to the right one through the view filters.
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				dr = dt.Rows[i];
				bool defaultRow = (((int)dr[showPrcLevelDomain.DefaultColumnName])== 1);
				if (defaultRow)
				{
					dr.BeginEdit();
					dr[showPrcLevelDomain.DefaultColumnName]	 = 0;
					dr[showPrcLevelDomain.IsInSareaPrcColumnName] = 0;
					dr.EndEdit();
					break;
				}
			}

			// Example: old default 3 (Default 1, IsInSarea 1), new choice 5 (IsInSarea 0). Row 3
			// becomes 0/0 and row 5 becomes 1/1, so 3 moves right and 5 moves left. If 5 was
			// already in use, only the clearing of 3 happens.
			dr = dt.Rows.Find(prcLevelId);
			if (dr != null && (((int)dr[showPrcLevelDomain.IsInSareaPrcColumnName]) == 0))
			{
				dr.BeginEdit();
				dr[showPrcLevelDomain.DefaultColumnName] = 1;
				dr[showPrcLevelDomain.IsInSareaPrcColumnName] = 1;
				dr.EndEdit();
			}
		}

		/// <summary>
		/// Устанавливает указанный уровень цен в активное состояние.
		/// </summary>
		/// <param name="prcLevelId"></param>
		private void AddPrcLevelIntoList(int prcLevelId)
		{
			// Changing the flag from 0 to 1 drops the row out of the right view and into the left
			// one. Both views then raise ListChanged, which updates the buttons' enabled state.
			DataTable dt = showPrcLevelDomain.Source;
			DataRow dr		= dt.Rows.Find(prcLevelId);
			if (dr != null ) 
			{
				dr[showPrcLevelDomain.IsInSareaPrcColumnName] = 1;
			}
		}

		/// <summary>
		/// Устанавливает указанный уровень цен в неактивное состояние.  Уровень цен 
		/// по умолчанию не может быть переведен в неактивное состояние.
		/// </summary>
		/// <param name="prcLevelId"></param>
		private void DeletPrcLevelFromList(int prcLevelId)
		{
			// Compared as int? so a missing default (null) never equals a real id. The default
			// level must stay in the used list.
			int? defaultLevelId = GetCurrentDefaultPrcLevelId();
			if (prcLevelId == defaultLevelId)
			{
				string messageCaption = UIResourceManager.GetString(UIResourceStringName.UpdateSareaForm_CanNotDeletDefultPrcLevel);
				SAMessage.ShowInformation(this, messageCaption);
				return;
			}
			
			DataTable dt = showPrcLevelDomain.Source;
			DataRow dr = dt.Rows.Find(prcLevelId);
			if (dr != null ) 
			{
				// The WasInSarea flag is left as loaded, so _SaveData can see this row was
				// removed.
				dr[showPrcLevelDomain.IsInSareaPrcColumnName] = 0;
			}
		}

		/// <summary>
		/// Метод производит окончательную инициализацию формы, после обновления.
		/// 1.  Для уровней цен, используемых торговой площадкой, устанавливает WasInSareaPrcColumnName = 1 и IsInSareaPrcColumnName = 1,
		///  для уровня цен по умолчанию устанавливает DefaultColumnName = 1 и IsInSareaPrcColumnName = 1.
		/// 2. Устанавливает фильтры для allPrcLevelsDataView и usedPrcLevelsDataView
		/// 3. Устанавливает обработчиков событий для вышуказанных DataView.
		/// </summary>
		private void Initialise()
		{
			// _LoadData calls this from a worker thread, so the work is marshalled to the UI
			// thread, where the DataViews and buttons can be touched.
			if (InvokeRequired)
			{
				MethodInvoker mi = new MethodInvoker(this._Initialise);
				Invoke(mi);
			}
			else
			{
				_Initialise();
			}
		}

		private void _Initialise()
		{
			DataTable dt = showPrcLevelDomain.Source;
			// Both flags are set to 1 for every level already linked to the Sarea. WasInSarea then
			// holds the state at load time, and IsInSarea the state the user edits. Nothing is
			// done for Add, where no links are loaded.
			foreach (DataRow drDest in showSareaPrcDomain.Source.Rows)
			{
				int id = (int)drDest[showSareaPrcDomain.PrcLevelId];
				DataRow drSource = dt.Rows.Find(id);
				if (drSource != null ) 
				{
					drSource[showPrcLevelDomain.WasInSareaPrcColumnName] = 1;
					drSource[showPrcLevelDomain.IsInSareaPrcColumnName]  = 1;
				}
			}

			// Reads the default from the combo, which for Modify and Restore was set from the
			// record by ProcessEndingUpdatingSareaSource. The default is then flagged and forced
			// into the used list even if no link row existed.
			int? defId = GetCurrentDefaultPrcLevelId();
			if (defId != null)
			{
				DataRow drSource = dt.Rows.Find(defId);
				if (drSource != null) 
				{
					drSource[showPrcLevelDomain.DefaultColumnName] = 1;
					drSource[showPrcLevelDomain.IsInSareaPrcColumnName]  = 1;
				}
			}

			// Re-pointed at Source, which may be a different table object after loading than the
			// one the views were built on.
			usedPrcLevelsDataView.Table = showPrcLevelDomain.Source;
			allPrcLevelsDataView.Table = showPrcLevelDomain.Source;

			// Produces "<column> = 1" for the left view and "<column> = 0" for the right view, so
			// changing a row's flag moves it between grids with no other code.
			usedPrcLevelsDataView.RowFilter = string.Format("{0} = 1", showPrcLevelDomain.IsInSareaPrcColumnName);
			// Subscribed only after the filters are set. From here on every flag change keeps the
			// < and > buttons in step with whether their source list is empty.
			usedPrcLevelsDataView.ListChanged +=new ListChangedEventHandler(usedPrcLevelsDataView_ListChanged);

			allPrcLevelsDataView.RowFilter = string.Format("{0} = 0", showPrcLevelDomain.IsInSareaPrcColumnName);
			allPrcLevelsDataView.ListChanged +=new ListChangedEventHandler(allPrcLevelsDataView_ListChanged);

			// ListChanged has not fired yet for the initial state, so the buttons are set once
			// here.
			if (allPrcLevelsDataView.Count == 0)
			{
				addPrcLevelButton.Enabled = false;
			}
			if (usedPrcLevelsDataView.Count == 0)
			{
				deletePrcLevelButton.Enabled = false;
			}
		}

		/// <summary>
		/// Gives each grid one read-only column showing the price-level name. Both grids wrap views
		/// of the same table, so its TableName is the mapping name for both table styles.
		/// </summary>
		private void TuneDataGrids()
		{
			#region usedPrcLevelsDataView
			usedPrcLevelsDataGrid.DataSource = usedPrcLevelsDataView;

			DataGridTableStyle dgtsUsedItems = new DataGridTableStyle();
			SaManagerColoredTextBoxColumn usedTbcStyle = new SaManagerColoredTextBoxColumn();

			usedTbcStyle.MappingName = showPrcLevelDomain.PrclevelNameColumnName;		
			// Fills the grid width minus room for a vertical scroll bar and a 4-pixel margin: with
			// a 187-pixel grid and a 17-pixel scroll bar, the column is 166 pixels wide.
			usedTbcStyle.Width = usedPrcLevelsDataGrid.Width	 - 
				SystemInformation.VerticalScrollBarWidth - 4;
			usedTbcStyle.ShowSelect = true;
	
			dgtsUsedItems.GridColumnStyles.Add(usedTbcStyle);
			dgtsUsedItems.MappingName = usedPrcLevelsDataView.Table.TableName;

			dgtsUsedItems.GridLineColor = Color.Black;
			dgtsUsedItems.AllowSorting = true;
			dgtsUsedItems.RowHeadersVisible = false;

			// Styles are cleared before the new one is added, so only this mapping is used.
			usedPrcLevelsDataGrid.TableStyles.Clear();
			usedPrcLevelsDataGrid.ReadOnly = true;
			usedPrcLevelsDataGrid.CaptionVisible = true;
			usedPrcLevelsDataGrid.RowHeadersVisible = false;
			usedPrcLevelsDataGrid.TableStyles.Add(dgtsUsedItems);
		
#endregion
			
			#region allPrcLevelsDataVIew
			allPrcLevelsDataGrid.DataSource = allPrcLevelsDataView;

			DataGridTableStyle dgtsAllItems = new DataGridTableStyle();
			SaManagerColoredTextBoxColumn allTbcStyle = new SaManagerColoredTextBoxColumn();

			allTbcStyle.MappingName = showPrcLevelDomain.PrclevelNameColumnName;
			allTbcStyle.Width = allPrcLevelsDataGrid.Width		 -
				SystemInformation.VerticalScrollBarWidth - 4;
			allTbcStyle.ShowSelect = true;

			dgtsAllItems.GridColumnStyles.Add(allTbcStyle);
			dgtsAllItems.MappingName = usedPrcLevelsDataView.Table.TableName;

			dgtsAllItems.GridLineColor = Color.Black;
			dgtsAllItems.AllowSorting = true;
			dgtsAllItems.RowHeadersVisible = false;

			allPrcLevelsDataGrid.TableStyles.Clear();
			allPrcLevelsDataGrid.ReadOnly = true;
			allPrcLevelsDataGrid.CaptionVisible = true;
			allPrcLevelsDataGrid.RowHeadersVisible = false;
			allPrcLevelsDataGrid.TableStyles.Add(dgtsAllItems);

#endregion

		}

		#region Async
		/// <summary>
		/// Started from the Load handler. BeginInvoke runs _LoadData on a thread-pool thread and
		/// returns at once, so the dialog shows while data loads.
		/// </summary>
		private void LoadData()
		{
            MethodInvoker loadData = new MethodInvoker(this._LoadData);
			loadData.BeginInvoke(null, null);
		}

		/// <summary>
		/// Lists are loaded first and the Sarea record after, so the combos are already bound when
		/// the record's ids are selected. Initialise runs last because it needs both the price
		/// levels and the Sarea's links.
		/// </summary>
		private void _LoadData()
		{
			try
			{
				this.splash.Show();

				showFirmDomain.LoadNotDeletedData();
				showWarehouseDomain.LoadNotDeletedData();
				showCashProfileDomain.LoadNotDeletedData();
				showArtHotKeySetDomain.LoadNotDeletedData();
				showPrcLevelDomain.LoadNotDeletedData();
				showPrnSchemeDomain.LoadNotDeletedData();

				// For Add there is no record to load. The fields stay empty and the combos keep
				// whatever selection binding gave them.
				if (userAction == UserActionType.Modify || userAction == UserActionType.Restore)
				{
					showSareaDomain.LoadRecordIntoDataSet(currentSareaId);
					showSareaPrcDomain.LoadDataIntoDataSet(currentSareaId);					
				}
				
	
				Initialise();
			}
			catch(Exception ex)
			{
				splash.Hide();
				// An error is shown and logged, and the form stays open with whatever was bound
				// before the failure.
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Runs _SaveData on a thread-pool thread so the Splash can show progress; okButton_Click
		/// calls it only after VerificationValuesOfUIElements returns true.
		/// </summary>
		private void SaveData()
		{
			MethodInvoker saveData = new MethodInvoker(this._SaveData);
			saveData.BeginInvoke(null, null);
		}

		/// <summary>
		/// The .Value reads below depend on that verification: firm, cash profile and default price
		/// level were each checked to be non-null.
		/// </summary>
		private void _SaveData()
		{
			try
			{
				this.splash.Show();
				SareaInfo sai = new SareaInfo();
				sai.SareaId = currentSareaId;

				bool prnIdIsSet;
				string tmpString;
				bool warehouseIsSet;
				bool? askPinCode;
				Currency currency;

				sai.PrcLevelId = GetCurrentDefaultPrcLevelId().Value;
				sai.CashierProfileId = GetCurrentCashProfileId().Value;
				bool artUsedArtSetId = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUseArtHotKeySet, "Checked");
				// An unticked box stores null even if the disabled combo still has a selection.
				// The same pattern is used for the print scheme and warehouse.
				sai.ArtHotKeySetId = artUsedArtSetId == false ? null : GetCurrentArtHotKeySetId();
				sai.FirmId = GetCurrentFirmId().Value;
				sai.SareaName = ControlHelper.GetPropertyValue<string, TextBox>(sareaNameTextBox, "Text").Trim();
				tmpString = ControlHelper.GetPropertyValue<string, TextBox>(sareaAddrTextBox, "Text");					
				// Only the address is turned into null when empty. The name is trimmed, and the
				// receipt lines are stored exactly as typed.
				sai.SareaAddr = tmpString.Length == 0? null : tmpString;
				
				prnIdIsSet = ControlHelper.GetPropertyValue<bool, CheckBox>(cbUsePrnScheme, "Checked");
				sai.PrnSchemeId = prnIdIsSet == false ? null : GetCurrentPrnSchemeId();
				// ************************************Warehouse********************************************************
				warehouseIsSet =	ControlHelper.GetPropertyValue<bool, CheckBox>(cbUseWarehouse, "Checked");
				sai.WarehouseId =	warehouseIsSet == false ? null : GetCurrentWarehouseId();
				// ************************************Warehouse********************************************************

				//***********************************Receipts***********************************************************
				sai.ReceiptHeader = ControlHelper.GetPropertyValue<string, TextBox>(receiptHeaderTextBox, "Text");
				sai.ReceiptFooter = ControlHelper.GetPropertyValue<string, TextBox>(receiptFooterTextBox, "Text");
				sai.ReceiptEndFooter = ControlHelper.GetPropertyValue<string, TextBox>(receiptEndFooterTextBox, "Text");
				sai.ReceiptFirstHeader = ControlHelper.GetPropertyValue<string, TextBox>(receiptFirstHeaderTextBox, "Text");
				//***********************************Receipts***********************************************************
				//***********************************Currency***********************************************************
				askPinCode = null;
				if( cbAskPinCode.CheckState == CheckState.Checked) 
				{
					askPinCode = true;
				}
				else if (cbAskPinCode.CheckState == CheckState.Unchecked)
				{
					askPinCode = false;
				}

				currency = null;
				if (cbUseCurrency.Checked)
				{
					currency = ControlHelper.GetPropertyValue<Currency, QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox>(cbCurrency, "SelectedItem");
				}
				sai.Currency = currency;
				//***********************************Currency***********************************************************

				sai.AskPinCode = askPinCode;

				switch (userAction)
				{
					case UserActionType.Add:
						IUpdateSareaFormAddSareaDomain iaDomain = sareaDomain.IAddDomain;
						// The new id is stored both in the record and in currentSareaId before
						// Add, because the price-level link calls below use currentSareaId.
						currentSareaId = sai.SareaId = iaDomain.GetLatestSareaId();
						iaDomain.Add(sai);
						break;
					case UserActionType.Modify:
							IUpdateSareaFormModifySareaDomain imDomain = sareaDomain.IModifyDomain;
							imDomain.Modify(sai);
							break;
					case UserActionType.Restore:
							IUpdateSareaFormRestoreSareaDomain irDomain = sareaDomain.IRestoreDomain;
							irDomain.Restore(sai);
							break;
				}
				
				// Each price level is reconciled by comparing WasInSarea with IsInSarea: 0 then 1
				// adds a link, 1 then 0 deletes one, and equal flags need no call. For example,
				// was {1,2} and is {2,4} adds 4 and deletes 1.
				foreach (DataRow dr in showPrcLevelDomain.Source.Rows)
				{
					bool selectedForSareaBeforeEditing = ((int)dr[showPrcLevelDomain.WasInSareaPrcColumnName]) == 1;
					bool selectedForSareaAfterEditing = ((int)dr[showPrcLevelDomain.IsInSareaPrcColumnName]) == 1;
					int prcLevelId = (int)dr[showPrcLevelDomain.PrclevelIdColumnName];

					if (selectedForSareaAfterEditing)
					{
						if (!selectedForSareaBeforeEditing)
						{
							IUpdateSareaFormAddSareaPrcDomain sazpAddDomain = sareaPrcDomain.IAddDomain;
							sazpAddDomain.Add(currentSareaId, prcLevelId);
						}
					}
					else
					{
						if (selectedForSareaBeforeEditing)
						{
							IUpdateSareaFormDeleteSareaPrcDomain sazpDeleteDomain = sareaPrcDomain.IDeleteDomain;
							sazpDeleteDomain.Delete(currentSareaId, prcLevelId);
						}
					}
				}

				// The link changes are staged in the calls above; mainDomain.Save is the last step
				// before the dialog closes. Any exception skips it and leaves the form open.
				mainDomain.Save();
				// Assigning DialogResult to a modal form closes it, and that has to happen on the
				// UI thread.
				SetFormOkDialogResult();
			}
			catch(Domain.ServerPolicyException sre)
			{
				// Policy refusals are shown as a warning, separate from unexpected errors, and the
				// form stays open for correction.
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, sre);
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

		private void SetFormOkDialogResult()
		{
			if (InvokeRequired)
			{
				MethodInvoker mi = new MethodInvoker(this._SetFormOkDialogResult);
				Invoke(mi);
			}
			else
			{
				_SetFormOkDialogResult();
			}
		}
		private void _SetFormOkDialogResult()
		{
			this.DialogResult = DialogResult.OK;		
		}
		#endregion
		#endregion

		#region EventHandlers

		/// <summary>
		/// Verification runs here on the UI thread; saving starts only when every check passes.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			if ( !VerificationValuesOfUIElements())
				return;
			
			SaveData();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{		
			this.DialogResult = DialogResult.OK;		
		}

		/// <summary>
		/// Loading starts once the form is created and shown, so the Invoke calls from the
		/// completion handlers have a window handle to marshal to.
		/// </summary>
		private void UpdateSareaForm_Load(object sender, EventArgs e)
		{			
			LoadData();
		}

		/// <summary>
		/// Each -= builds a new delegate for the same instance method, which removes the one added
		/// in the constructor. mainDomain.Clear runs last, after the form has stopped listening.
		/// </summary>
		private void UpdateSareaForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			sareaDomain.SourceUpdatingWasFinished -=new MethodInvoker(sareaDomain_SourceUpdatingWasFinished);
			sareaDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);

			artHotKeySetDomain.SourceUpdatingWasFinished  -=new MethodInvoker(artHotKeySetDomain_SourceUpdatingWasFinished);
			artHotKeySetDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(artHotKeySetDomain_NeedToUpdateDBOperationInformation);

			firmDomain.SourceUpdatingWasFinished 	-=new MethodInvoker(firmDomain_SourceUpdatingWasFinished);
			firmDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(firmDomain_NeedToUpdateDBOperationInformation);

			warehouseDomain.SourceUpdatingWasFinished -=new MethodInvoker(warehouseDomain_SourceUpdatingWasFinished);
			warehouseDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(warehouseDomain_NeedToUpdateDBOperationInformation);

			cashProfileDomain.SourceUpdatingWasFinished	-=new MethodInvoker(cashProfileDomain_SourceUpdatingWasFinished);
			cashProfileDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(cashProfileDomain_NeedToUpdateDBOperationInformation);

			prcLevelDomain.SourceUpdatingWasFinished -=new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
			prcLevelDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(prcLevelDomain_NeedToUpdateDBOperationInformation);

			sareaPrcDomain.SourceUpdatingWasFinished -=new MethodInvoker(sareaPrcDomain_SourceUpdatingWasFinished);
			sareaPrcDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(sareaPrcDomain_NeedToUpdateDBOperationInformation);

			prnSchemeDomain.SourceUpdatingWasFinished -=new MethodInvoker(prnSchemeDomain_SourceUpdatingWasFinished);
			prnSchemeDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler(prnSchemeDomain_NeedToUpdateDBOperationInformation);

			mainDomain.Clear();
		}

		private  void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			// Every progress handler in this region just forwards its message to the Splash.
			splash.SetText(info.message);
		}
		
		private void sareaDomain_SourceUpdatingWasFinished()
		{
			// The event can arrive on the loading thread, so Invoke runs the binding on the UI
			// thread and waits until it finishes. This keeps the bindings in the same order as
			// _LoadData's calls.
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingSareaSource);
			Invoke(mi);
		}

		private void sareaDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void artHotKeySetDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingArtHotKeySetSource);
			Invoke(mi);
		}

		private void artHotKeySetDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void firmDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingFirmSource);
			Invoke(mi);
		}

		private void firmDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void warehouseDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingWarehouseSource);
			Invoke(mi);
		}

		private void warehouseDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void cashProfileDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingCashProfileSource);
			Invoke(mi);
		}

		private void cashProfileDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			this.splash.SetText(info.message);
		}

		private void prcLevelDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingPrcLevelSource);
			Invoke(mi);
		}

		private void prcLevelDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void sareaPrcDomain_SourceUpdatingWasFinished()
		{
			// Invokes an empty method; the Sarea price-level rows are used later by _Initialise.
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingSareaPrcSource);
			Invoke(mi);
		}

		private void sareaPrcDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void prnSchemeDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void prnSchemeDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(this.ProcessEndingUpdatingPrnSchemeSource);
			Invoke(mi);
		}

		private void noArtHotKeySetCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;
			// Only enables or disables the combo. The selection is kept and ignored on save while
			// the box is unticked.
			artHotKeySetComboBox.Enabled = cb.Checked;
		}

		private void cbUsePrnScheme_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;
			cbPrnScheme.Enabled = cb.Checked;
		}

		private void cbUseWarehouse_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox cb = (CheckBox)sender;
			cbWarehouse.Enabled = cb.Checked;
		}

		private void addPrcLevelButton_Click(object sender, EventArgs e)
		{
			// Takes the highlighted row of the right grid (all levels not in use) and flags it as
			// used. The button is disabled while that list is empty.
			int prcLevelId = GetCurrentPrcLevelIdFromRightPanel();
			AddPrcLevelIntoList(prcLevelId);
		}

		private void deletePrcLevelButton_Click(object sender, EventArgs e)
		{
			// Takes the highlighted row of the left grid; DeletPrcLevelFromList refuses the
			// default level.
			int prcLevelId = GetCurrentPrcLevelIdFromLeftPanel();
			DeletPrcLevelFromList(prcLevelId);
		}

		private void allPrcLevelsDataView_ListChanged(object sender, ListChangedEventArgs e)
		{
			DataView dataView = (DataView)sender;
			addPrcLevelButton.Enabled = (dataView.Count != 0);
		}

		private void usedPrcLevelsDataView_ListChanged(object sender, ListChangedEventArgs e)
		{
			// While DialogResult is Cancel, changes to the used list do not touch the delete
			// button.
			if (DialogResult == DialogResult.Cancel)  return;

			DataView dataView = (DataView)sender;
			
			deletePrcLevelButton.Enabled = (dataView.Count != 0);
		}

		private void defaultPrcLevelComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// Raised only by a user choice, so an item is selected and .Value is non-null.
			// SetDefaultPrcLevel then moves the old default out and the new one into the used
			// list.
			int id =  GetCurrentDefaultPrcLevelId().Value;
			SetDefaultPrcLevel(id);
		}
		
		private void cbUseCurrency_CheckedChanged(object sender, EventArgs e)
		{
			bool check = ((CheckBox)sender).Checked;
			cbCurrency.Enabled = check;		
		}
		#endregion

		private delegate string StringDelegate();
		/// <summary>
		/// Lets the price-level lookups return their int through Control.Invoke when called from
		/// another thread.
		/// </summary>
		private delegate int Int32Delegate();
		private delegate int GetPrcLevelIdDelegate(BindingContext bc);
	}
}
