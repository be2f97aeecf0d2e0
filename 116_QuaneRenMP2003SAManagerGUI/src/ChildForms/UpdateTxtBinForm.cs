/*
 * Runs a dialog that adds, edits or restores one TxtBin record together with its set of linked
 * sareas. The constructor subscribes to the domain events and fills both combo boxes. Load then
 * starts _LoadData on a background delegate, and the domain's SourceUpdatingWasFinished events are
 * marshalled back to the UI thread to fill the controls and flag the linked sarea rows. The sarea
 * tab binds lazily to two filtered views of one shared sarea table, and the arrow buttons only
 * flip a flag in that table. On Accept the input is validated, and then _SaveData writes the
 * record and the link changes, worked out from the difference between the original and current
 * flags.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Data;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager;
	using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
	using QuaneRen.MP2003.SAManager.Domain;

    public class UpdateTxtBinForm : Form
    {
		private IUpdateTxtBinFormDomain mainDomain;
		private IUpdateTxtBinFormTxtBinDomain txtBinDomain;
		private IUpdateTxtBinFormShowTxtBinDomain showTxtBinDomain;
		private IUpdateTxtBinFormSareaDomain sareaDomain;
		private IUpdateTxtBinFormShowSareaDomain showSareaDomain;
		private IUpdateTxtBinFormSareaTxtBinDomain sareaTxtBinDomain;
		private IUpdateTxtBinFormShowSareaTxtBinDomain showSareaTxtBinDomain;
		/// <summary>
		/// Set once InitializeSareaTabPage has bound the grids, so that later visits to the tab
		/// reuse the same DataViews.
		/// </summary>
		private bool sareaTabPageHasBeenInitialized;
		/// <summary>
		/// Picks the window title, which data _LoadData loads, and whether SaveTxtBinData calls
		/// Add, Modify or Restore.
		/// </summary>
		private UserActionType userAction;
		/// <summary>
		/// Id of the record being edited or restored; for AddingNew, _SaveData ignores it and asks
		/// the update domain for an id instead.
		/// </summary>
		private int currentTxtBinId;
		/// <summary>
		/// Progress overlay shown while loading and saving; the domains' progress events set its
		/// text.
		/// </summary>
		private Splash splash;

		#region Designes

		private GroupBox infoGroupBox;
		private Label nameLabel;
		private GroupBox actionGroupBox;
		private Button cancelButton;
		private Button acceptButton;
		private TextBox tbTxtBinText;
		private TabControl tabControl1;
		private TabPage tpTotal;
		private TabPage tpSareas;
		private FixedSingleComboBox cbTxtBinCls;
		private Label label1;
		private Button btnDeleteSelected;
		private Button btnCopySelected;
		private Panel panel1;
		private DataGridView dgvLeft;
		private Label label2;
		private Panel panel2;
		private DataGridView dgvRight;
		private Label label3;
		private Label label4;
		private TextBox tbTxtBinKey;
		private DataGridViewTextBoxColumn RightGridSareaIdColumn;
		private DataGridViewTextBoxColumn RightGridSareaNameColumn;
		private DataGridViewTextBoxColumn LeftGridSareaIdColumn;
		private DataGridViewTextBoxColumn LeftGridSareaNameColumn;
		private Panel panel3;
		private Panel extParamPanel;
		private Panel printOnlinePanel;
		private Label label5;
		private FixedSingleComboBox cbTxtBinKeyOnlinePrint;

		#endregion

		/// <summary>
		/// Centres the dialog over the owner's client area. For example, an 800x600 owner client
		/// and a 440x340 form give (400-220, 300-170) = (180, 130), which is converted to screen
		/// coordinates.
		/// </summary>
		public UpdateTxtBinForm(Form owner, IUpdateTxtBinFormDomain mainDomain, UserActionType userAction, int txtBinId)
		{
			InitializeComponent();

			this.Owner = owner;
			this.userAction = userAction;
			this.currentTxtBinId = txtBinId;

			Int32 ownerHalfWidth = Owner.ClientRectangle.Width / 2;
			Int32 ownerHalfHeight = Owner.ClientRectangle.Height / 2;

			Int32 xFormLocation = ownerHalfWidth - this.Width / 2;
			Int32 yFormLocation = ownerHalfHeight - this.Height / 2;
			this.Location = Owner.PointToScreen(new Point(xFormLocation, yFormLocation));

			this.splash = new Splash(this);

			// No default branch, so any other action keeps the designer's title.
			switch (userAction)
			{
				case UserActionType.AddingNew:
					this.Text = UIResourceManager.GetString(UIResource.UpdateTxtBinFormAddingNewTitle);
					break;
				case UserActionType.Editing:
					this.Text = UIResourceManager.GetString(UIResource.UpdateTxtBinFormOnEditingTitle);
					break;
				case UserActionType.Restoring:
					this.Text = UIResourceManager.GetString(UIResource.UpdateTxtBinFormRestoringTitle);
					break;
			}

			this.mainDomain = mainDomain;
			// Every handler attached here is detached in UpdateTxtBinForm_FormClosing; add a
			// matching removal there for any new subscription.
			this.mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			this.txtBinDomain = mainDomain.ITxtBinDomain;
			this.txtBinDomain.SourceUpdatingWasFinished += new MethodInvoker(txtBinDomain_SourceUpdatingWasFinished);
			this.txtBinDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(txtBinDomain_NeedToUpdateDBOperationInformation);
			this.showTxtBinDomain = txtBinDomain.IShowDomain;

			this.sareaDomain = mainDomain.ISareaDomain;
			this.sareaDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);
			this.showSareaDomain = sareaDomain.IShowDomain;

			this.sareaTxtBinDomain = mainDomain.ISareaTxtBinDomain;
			this.sareaTxtBinDomain.SourceUpdatingWasFinished += new MethodInvoker(sareaTxtBinDomain_SourceUpdatingWasFinished);
			this.sareaTxtBinDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(sareaTxtBinDomain_NeedToUpdateDBOperationInformation);
			this.showSareaTxtBinDomain = sareaTxtBinDomain.IShowDomain; 

			this.sareaTabPageHasBeenInitialized = false;

			// Runs before Load, so the combo keys already exist when
			// ProcessEndingUpdatingTxtBinSource assigns SelectedValue.
			PopulateTextBinClsComboBox();
			PopulateTxtBinKeyOnlinePrintComboBox();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpTotal = new System.Windows.Forms.TabPage();
			this.panel3 = new System.Windows.Forms.Panel();
			this.printOnlinePanel = new System.Windows.Forms.Panel();
			this.cbTxtBinKeyOnlinePrint = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.extParamPanel = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.tbTxtBinKey = new System.Windows.Forms.TextBox();
			this.cbTxtBinCls = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.tbTxtBinText = new System.Windows.Forms.TextBox();
			this.tpSareas = new System.Windows.Forms.TabPage();
			this.panel2 = new System.Windows.Forms.Panel();
			this.dgvRight = new System.Windows.Forms.DataGridView();
			this.RightGridSareaIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.RightGridSareaNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.dgvLeft = new System.Windows.Forms.DataGridView();
			this.LeftGridSareaIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.LeftGridSareaNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label2 = new System.Windows.Forms.Label();
			this.btnDeleteSelected = new System.Windows.Forms.Button();
			this.btnCopySelected = new System.Windows.Forms.Button();
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.acceptButton = new System.Windows.Forms.Button();
			this.infoGroupBox.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tpTotal.SuspendLayout();
			this.panel3.SuspendLayout();
			this.printOnlinePanel.SuspendLayout();
			this.extParamPanel.SuspendLayout();
			this.tpSareas.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvRight)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvLeft)).BeginInit();
			this.actionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.infoGroupBox.Controls.Add(this.tabControl1);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(421, 242);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// tabControl1
			// 
			this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl1.Controls.Add(this.tpTotal);
			this.tabControl1.Controls.Add(this.tpSareas);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(3, 16);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(415, 223);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tpTotal
			// 
			this.tpTotal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tpTotal.Controls.Add(this.panel3);
			this.tpTotal.Controls.Add(this.cbTxtBinCls);
			this.tpTotal.Controls.Add(this.label1);
			this.tpTotal.Controls.Add(this.nameLabel);
			this.tpTotal.Controls.Add(this.tbTxtBinText);
			this.tpTotal.Location = new System.Drawing.Point(4, 25);
			this.tpTotal.Name = "tpTotal";
			this.tpTotal.Padding = new System.Windows.Forms.Padding(3);
			this.tpTotal.Size = new System.Drawing.Size(407, 194);
			this.tpTotal.TabIndex = 0;
			this.tpTotal.Text = "Общие";
			this.tpTotal.UseVisualStyleBackColor = true;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.printOnlinePanel);
			this.panel3.Controls.Add(this.extParamPanel);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(3, 69);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(399, 120);
			this.panel3.TabIndex = 4;
			// 
			// printOnlinePanel
			// 
			this.printOnlinePanel.Controls.Add(this.cbTxtBinKeyOnlinePrint);
			this.printOnlinePanel.Controls.Add(this.label5);
			this.printOnlinePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.printOnlinePanel.Location = new System.Drawing.Point(0, 36);
			this.printOnlinePanel.Name = "printOnlinePanel";
			this.printOnlinePanel.Size = new System.Drawing.Size(399, 36);
			this.printOnlinePanel.TabIndex = 1;
			this.printOnlinePanel.Visible = false;
			// 
			// cbTxtBinKeyOnlinePrint
			// 
			this.cbTxtBinKeyOnlinePrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbTxtBinKeyOnlinePrint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTxtBinKeyOnlinePrint.FormattingEnabled = true;
			this.cbTxtBinKeyOnlinePrint.Location = new System.Drawing.Point(130, 8);
			this.cbTxtBinKeyOnlinePrint.Name = "cbTxtBinKeyOnlinePrint";
			this.cbTxtBinKeyOnlinePrint.Size = new System.Drawing.Size(261, 21);
			this.cbTxtBinKeyOnlinePrint.TabIndex = 1;
			// 
			// label5
			// 
			this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label5.Location = new System.Drawing.Point(12, 13);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(114, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "Дополнительно:";
			// 
			// extParamPanel
			// 
			this.extParamPanel.Controls.Add(this.label4);
			this.extParamPanel.Controls.Add(this.tbTxtBinKey);
			this.extParamPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.extParamPanel.Location = new System.Drawing.Point(0, 0);
			this.extParamPanel.Name = "extParamPanel";
			this.extParamPanel.Size = new System.Drawing.Size(399, 36);
			this.extParamPanel.TabIndex = 0;
			this.extParamPanel.Visible = false;
			// 
			// label4
			// 
			this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label4.Location = new System.Drawing.Point(12, 13);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(114, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Дополнительно:";
			// 
			// tbTxtBinKey
			// 
			this.tbTxtBinKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbTxtBinKey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTxtBinKey.Location = new System.Drawing.Point(130, 9);
			this.tbTxtBinKey.MaxLength = 50;
			this.tbTxtBinKey.Name = "tbTxtBinKey";
			this.tbTxtBinKey.Size = new System.Drawing.Size(261, 20);
			this.tbTxtBinKey.TabIndex = 1;
			this.tbTxtBinKey.Text = "0";
			this.tbTxtBinKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbTxtBinKey_KeyPress);
			// 
			// cbTxtBinCls
			// 
			this.cbTxtBinCls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbTxtBinCls.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTxtBinCls.FormattingEnabled = true;
			this.cbTxtBinCls.Location = new System.Drawing.Point(133, 42);
			this.cbTxtBinCls.Name = "cbTxtBinCls";
			this.cbTxtBinCls.Size = new System.Drawing.Size(261, 21);
			this.cbTxtBinCls.TabIndex = 3;
			this.cbTxtBinCls.SelectedIndexChanged += new System.EventHandler(this.cbTxtBinCls_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(15, 45);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(90, 15);
			this.label1.TabIndex = 2;
			this.label1.Text = "Тип операции:";
			// 
			// nameLabel
			// 
			this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.nameLabel.Location = new System.Drawing.Point(15, 13);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(69, 13);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Основание:";
			// 
			// tbTxtBinText
			// 
			this.tbTxtBinText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbTxtBinText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTxtBinText.Location = new System.Drawing.Point(133, 11);
			this.tbTxtBinText.MaxLength = 100;
			this.tbTxtBinText.Name = "tbTxtBinText";
			this.tbTxtBinText.Size = new System.Drawing.Size(261, 20);
			this.tbTxtBinText.TabIndex = 1;
			// 
			// tpSareas
			// 
			this.tpSareas.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tpSareas.Controls.Add(this.panel2);
			this.tpSareas.Controls.Add(this.panel1);
			this.tpSareas.Controls.Add(this.btnDeleteSelected);
			this.tpSareas.Controls.Add(this.btnCopySelected);
			this.tpSareas.Location = new System.Drawing.Point(4, 25);
			this.tpSareas.Name = "tpSareas";
			this.tpSareas.Padding = new System.Windows.Forms.Padding(3);
			this.tpSareas.Size = new System.Drawing.Size(407, 194);
			this.tpSareas.TabIndex = 1;
			this.tpSareas.Text = "Торговые площадки";
			this.tpSareas.UseVisualStyleBackColor = true;
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.dgvRight);
			this.panel2.Controls.Add(this.label3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(230, 3);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(172, 186);
			this.panel2.TabIndex = 3;
			// 
			// dgvRight
			// 
			this.dgvRight.AllowUserToAddRows = false;
			this.dgvRight.AllowUserToDeleteRows = false;
			this.dgvRight.AllowUserToResizeRows = false;
			this.dgvRight.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvRight.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvRight.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.RightGridSareaIdColumn,
            this.RightGridSareaNameColumn});
			this.dgvRight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvRight.Location = new System.Drawing.Point(0, 20);
			this.dgvRight.Name = "dgvRight";
			this.dgvRight.ReadOnly = true;
			this.dgvRight.RowHeadersVisible = false;
			this.dgvRight.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvRight.ShowCellToolTips = false;
			this.dgvRight.ShowEditingIcon = false;
			this.dgvRight.Size = new System.Drawing.Size(170, 164);
			this.dgvRight.TabIndex = 1;
			// 
			// RightGridSareaIdColumn
			// 
			this.RightGridSareaIdColumn.Name = "RightGridSareaIdColumn";
			this.RightGridSareaIdColumn.ReadOnly = true;
			this.RightGridSareaIdColumn.Visible = false;
			// 
			// RightGridSareaNameColumn
			// 
			this.RightGridSareaNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.RightGridSareaNameColumn.HeaderText = "Имя";
			this.RightGridSareaNameColumn.Name = "RightGridSareaNameColumn";
			this.RightGridSareaNameColumn.ReadOnly = true;
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Top;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label3.Location = new System.Drawing.Point(0, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(170, 20);
			this.label3.TabIndex = 0;
			this.label3.Text = "Существующие";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.dgvLeft);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(172, 186);
			this.panel1.TabIndex = 0;
			// 
			// dgvLeft
			// 
			this.dgvLeft.AllowUserToAddRows = false;
			this.dgvLeft.AllowUserToDeleteRows = false;
			this.dgvLeft.AllowUserToResizeRows = false;
			this.dgvLeft.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dgvLeft.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvLeft.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LeftGridSareaIdColumn,
            this.LeftGridSareaNameColumn});
			this.dgvLeft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvLeft.Location = new System.Drawing.Point(0, 20);
			this.dgvLeft.Name = "dgvLeft";
			this.dgvLeft.ReadOnly = true;
			this.dgvLeft.RowHeadersVisible = false;
			this.dgvLeft.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvLeft.ShowCellToolTips = false;
			this.dgvLeft.ShowEditingIcon = false;
			this.dgvLeft.Size = new System.Drawing.Size(170, 164);
			this.dgvLeft.TabIndex = 1;
			// 
			// LeftGridSareaIdColumn
			// 
			this.LeftGridSareaIdColumn.HeaderText = "Id";
			this.LeftGridSareaIdColumn.Name = "LeftGridSareaIdColumn";
			this.LeftGridSareaIdColumn.ReadOnly = true;
			this.LeftGridSareaIdColumn.Visible = false;
			// 
			// LeftGridSareaNameColumn
			// 
			this.LeftGridSareaNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.LeftGridSareaNameColumn.HeaderText = "Имя";
			this.LeftGridSareaNameColumn.Name = "LeftGridSareaNameColumn";
			this.LeftGridSareaNameColumn.ReadOnly = true;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(170, 20);
			this.label2.TabIndex = 0;
			this.label2.Text = "Выбранные";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnDeleteSelected
			// 
			this.btnDeleteSelected.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnDeleteSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDeleteSelected.Location = new System.Drawing.Point(184, 101);
			this.btnDeleteSelected.Name = "btnDeleteSelected";
			this.btnDeleteSelected.Size = new System.Drawing.Size(38, 40);
			this.btnDeleteSelected.TabIndex = 2;
			this.btnDeleteSelected.Text = ">";
			this.btnDeleteSelected.UseVisualStyleBackColor = true;
			this.btnDeleteSelected.Click += new System.EventHandler(this.btnDeleteSelected_Click);
			// 
			// btnCopySelected
			// 
			this.btnCopySelected.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnCopySelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCopySelected.Location = new System.Drawing.Point(184, 45);
			this.btnCopySelected.Name = "btnCopySelected";
			this.btnCopySelected.Size = new System.Drawing.Size(38, 40);
			this.btnCopySelected.TabIndex = 1;
			this.btnCopySelected.Text = "<";
			this.btnCopySelected.UseVisualStyleBackColor = true;
			this.btnCopySelected.Click += new System.EventHandler(this.btnCopySelected_Click);
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.actionGroupBox.Controls.Add(this.cancelButton);
			this.actionGroupBox.Controls.Add(this.acceptButton);
			this.actionGroupBox.Location = new System.Drawing.Point(4, 243);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(421, 56);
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
			this.cancelButton.Location = new System.Drawing.Point(333, 20);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(77, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отменить";
			// 
			// acceptButton
			// 
			this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.acceptButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.acceptButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.acceptButton.Location = new System.Drawing.Point(253, 20);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(75, 23);
			this.acceptButton.TabIndex = 0;
			this.acceptButton.Text = "Принять";
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// UpdateTxtBinForm
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(429, 304);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.actionGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateTxtBinForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.UpdateTxtBinForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UpdateTxtBinForm_FormClosing);
			this.infoGroupBox.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tpTotal.ResumeLayout(false);
			this.tpTotal.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.printOnlinePanel.ResumeLayout(false);
			this.extParamPanel.ResumeLayout(false);
			this.extParamPanel.PerformLayout();
			this.tpSareas.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvRight)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvLeft)).EndInit();
			this.actionGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs on the UI thread through txtBinDomain_SourceUpdatingWasFinished. A null Source
		/// leaves the controls at their defaults.
		/// </summary>
		private void ProcessEndingUpdatingTxtBinSource()
		{
			TxtBinInfo info = showTxtBinDomain.Source;
			if (info != null)
			{
				tbTxtBinText.Text = info.TxtBinText;
				tbTxtBinKey.Text = info.TxtBinKey.ToString();
				// The same TxtBinKey fills both the text box and the online-print combo;
				// SaveTxtBinData later reads whichever one matches the chosen class.
				cbTxtBinKeyOnlinePrint.SelectedValue = info.TxtBinKey;
				cbTxtBinCls.SelectedValue = info.TxtBinCls;
			}
		}

		/// <summary>
		/// Sets both flags to 1 for every sarea already linked to this record. WasUsed then stays
		/// fixed as the baseline that SaveSareaTxtBinData compares IsUsed against. Rows.Find needs
		/// the sarea table to have a primary key, and ids with no matching row are skipped.
		/// </summary>
		private void ProcessEndingUpdatingSareaTxtBinSource()
		{
			// выбранные торговые площадки 
			DataTable sareaRecords = showSareaDomain.Source;

			foreach (DataRow sareaTxtBinRecord in showSareaTxtBinDomain.Source.Rows)
			{
				int sareaId = (Int32)sareaTxtBinRecord[showSareaTxtBinDomain.SareaId];
				DataRow sareaRecord = sareaRecords.Rows.Find(sareaId);
				if (sareaRecord != null)
				{
					sareaRecord[showSareaDomain.SareaWasUsedColumnName] = 1;
					sareaRecord[showSareaDomain.SareaIsUsedColumnName] = 1;
				}
			}
		}

		/// <summary>
		/// Invoking the delegate with BeginInvoke runs _LoadData on a thread-pool thread, so the
		/// dialog stays responsive while the data loads.
		/// </summary>
		private void LoadData()
		{
			MethodInvoker mi = new MethodInvoker(_LoadData);
			mi.BeginInvoke(null, null);
		}

		/// <summary>
		/// Sareas are loaded first, so their table exists when the link records finish loading and
		/// get marked. AddingNew has no existing record, so it loads only the sareas. Errors are
		/// shown to the user and logged, and the form stays open.
		/// </summary>
		private void _LoadData()
		{
			try
			{
				splash.Show();
				showSareaDomain.LoadNotDeletedRecords();
				switch (userAction)
				{
					case UserActionType.Restoring:
					case UserActionType.Editing:
						showTxtBinDomain.LoadRecordIntoDataSet(currentTxtBinId);
						showSareaTxtBinDomain.LoadNotDeletedRecords(currentTxtBinId);
						break;
				}
			}
			catch (Exception error)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, error);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Checks the fields in order and stops at the first failure, showing a message and
		/// returning false.
		/// </summary>
		private Boolean VerifyValuesOfUIElements()
		{
			#region Проверка содержимого TextBox-а 'TxtBinText'

			// Text made only of whitespace trims to length 0 and counts as empty.
			String value = ControlHelper.GetPropertyValue<String, TextBox>(tbTxtBinText, "Text").Trim();

			if (value.Length == 0)
			{
				String msg = UIResourceManager.GetString(UIResource.UpdateTxtBinFormEmptyNameOfTxtBin);
				SAMessage.ShowInformation(this, msg);
				return false;
			}
			#endregion

			#region Проверка выбранного значения ComboBox-а 'SelectedIndex'

			// SelectedIndex is -1 when no class is selected.
			int ind = ControlHelper.GetPropertyValue<int, ComboBox>(cbTxtBinCls, "SelectedIndex");

			if (ind < 0)
			{
				String msg = UIResourceManager.GetString(UIResource.UpdateTxtBinFormEmptyTxtBinTypeSelection);
				SAMessage.ShowInformation(this, msg);
				return false;
			}
			#endregion

			#region Проверка содержимого TextBox-а 'TxtBinKey'

			value = ControlHelper.GetPropertyValue<string, TextBox>(tbTxtBinKey, "Text").Trim();

			Int32 trigger;
			// The KeyPress filter does not stop pasted text. An empty box or a value such as
			// 9999999999, which is above Int32.MaxValue (2147483647), fails here. The box is
			// checked even when the chosen class takes its key from the combo.
			if (!Int32.TryParse(value, out trigger))
			{
				String msg = UIResourceManager.GetString(UIResource.UpdateTxtBinFormIncorrectValueForTxtBinKey);
				msg = String.Format(msg, 0, Int32.MaxValue);
				SAMessage.ShowInformation(this, msg);
				return false;
			}
			#endregion

			return true;
		}

		/// <summary>
		/// Same background pattern as LoadData: _SaveData runs off the UI thread.
		/// </summary>
		private void SaveData()
		{
			MethodInvoker mi = new MethodInvoker(_SaveData);
			mi.BeginInvoke(null, null);
		}

		/// <summary>
		/// Writes the record first, then its sarea links, then commits through mainDomain.Save().
		/// DialogResult is set to OK only if all three succeed; otherwise the error is shown and
		/// the dialog stays open for another try.
		/// </summary>
		private void _SaveData()
		{
			try
			{
				splash.Show();
				Int32 txtBinId = userAction == UserActionType.AddingNew 
					? txtBinDomain.IUpdateDomain.GetLatestTxtBinId()
					: currentTxtBinId;
				SaveTxtBinData(txtBinId);
				SaveSareaTxtBinData(txtBinId);
				mainDomain.Save();

				ControlHelper.SetPropertyValue<Form, DialogResult>(this, "DialogResult", DialogResult.OK);
			}
			catch (ServerPolicyException policyEx)
			{
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, policyEx);
			}
			catch (Exception error)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, error);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// The key source depends on the class: classes 3 and 4 take it from
		/// cbTxtBinKeyOnlinePrint, and all others from tbTxtBinKey, whose designer default is "0".
		/// </summary>
		private void SaveTxtBinData(Int32 txtBinId)
		{
			TxtBinInfo info = new TxtBinInfo();
			info.TxtBinId = txtBinId;
			// SelectedValue is the integer key of the chosen DictionaryEntry from
			// PopulateTextBinClsComboBox.
			info.TxtBinCls = Convert.ToInt32(ControlHelper.GetPropertyValue<Int32, ComboBox>(cbTxtBinCls, "SelectedValue"));
			info.TxtBinText = ControlHelper.GetPropertyValue<String, TextBox>(tbTxtBinText, "Text").Trim();

			if (info.TxtBinCls == 3 || info.TxtBinCls == 4) // Автоматическая печать
			{
				info.TxtBinKey = Convert.ToInt32(cbTxtBinKeyOnlinePrint.SelectedValue);
			}
			else
				info.TxtBinKey = Convert.ToInt32(ControlHelper.GetPropertyValue<String, TextBox>(tbTxtBinKey, "Text").Trim());

			IUpdateTxtBinFormUpdateTxtBinDomain updateDomain = txtBinDomain.IUpdateDomain;

			switch (userAction)
			{
				case UserActionType.AddingNew:
					updateDomain.Add(info);
					break;
				case UserActionType.Editing:
					updateDomain.Modify(info);
					break;
				case UserActionType.Restoring:
					updateDomain.Restore(info);
					break;
			}
		}

		/// <summary>
		/// Compares each sarea's WasUsed and IsUsed flags. For example, sarea 5 with was=1 and is=0
		/// is queued for Delete, sarea 7 with was=0 and is=1 is queued for Add, and rows whose
		/// flags are equal are left alone. An empty list causes no call.
		/// </summary>
		private void SaveSareaTxtBinData(Int32 txtBinId)
		{
			List<int> deletingRecords = new List<int>();
			List<int> addingRecord = new List<int>();

			foreach (DataRow sareaRecord in showSareaDomain.Source.Rows)
			{
				int sareaId = (Int32)sareaRecord[showSareaDomain.SareaIdColumnName];
				Boolean wasUsed = (Int32)sareaRecord[showSareaDomain.SareaWasUsedColumnName] == 1;
				Boolean isUsed = (int)sareaRecord[showSareaDomain.SareaIsUsedColumnName] == 1;

				if (wasUsed && !isUsed)
					deletingRecords.Add(sareaId);
				if (!wasUsed && isUsed)
					addingRecord.Add(sareaId);
			}

			IUpdateTxtBinFormUpdateSareaTxtBinDomain updateDomain = sareaTxtBinDomain.IUpdateDomain;

			if (deletingRecords.Count != 0)
				updateDomain.Delete(txtBinId, deletingRecords.ToArray());
			if (addingRecord.Count != 0)
				updateDomain.Add(txtBinId, addingRecord.ToArray());
		}
	
		/// <summary>
		/// The list order sets the drop-down order; each key is the enum's integer value and each
		/// display text comes from the resource manager.
		/// </summary>
		private void PopulateTextBinClsComboBox()
		{
			var source = new List<DictionaryEntry>();

			var clsName = UIResourceManager.GetString(UIResource.TxtBinClsIncomeKey);
			source.Add(new DictionaryEntry((int)TxtBinCls.Income, clsName));

			clsName = UIResourceManager.GetString(UIResource.TxtBinClsAccountReceivableReplenishmentKey);
			source.Add(new DictionaryEntry((int)TxtBinCls.AccountReceivableReplenishment, clsName));

			clsName = UIResourceManager.GetString(UIResource.TxtBinClsAccountPayableReplenishmentKey);
			source.Add(new DictionaryEntry((int)TxtBinCls.AccountPayableReplenishment, clsName));

			clsName = UIResourceManager.GetString(UIResource.TxtBinClsOnlinePrintKey);
			source.Add(new DictionaryEntry((int)TxtBinCls.OnlinePrint, clsName));

			clsName = UIResourceManager.GetString(UIResource.TxtBinClsInKey);
			source.Add(new DictionaryEntry((int)TxtBinCls.In, clsName));

			clsName = UIResourceManager.GetString(UIResource.TxtBinClsOutKey);
			source.Add(new DictionaryEntry((int)TxtBinCls.Out, clsName));

			// ValueMember is set before DataSource, so when binding selects the first item and
			// raises SelectedIndexChanged, SelectedValue is already the int key that
			// cbTxtBinCls_SelectedIndexChanged casts.
			this.cbTxtBinCls.ValueMember = "key";
			this.cbTxtBinCls.DisplayMember = "value";
			this.cbTxtBinCls.DataSource = source;
		}

		/// <summary>
		/// Lists the two online-print schedules, storing their enum integers as the values that
		/// SaveTxtBinData later writes as TxtBinKey.
		/// </summary>
		private void PopulateTxtBinKeyOnlinePrintComboBox()
		{
			var source = new List<DictionaryEntry>();

			var clsName = UIResourceManager.GetString(UIResource.TxtBinOnlinePrintOnWorkDays);
			source.Add(new DictionaryEntry((int)TxtBinKeyOnlinePrint.OnWorkDays, clsName));

			clsName = UIResourceManager.GetString(UIResource.TxtBinOnlinePrintOnAnyDays);
			source.Add(new DictionaryEntry((int)TxtBinKeyOnlinePrint.OnAnyDays, clsName));

			this.cbTxtBinKeyOnlinePrint.ValueMember = "key";
			this.cbTxtBinKeyOnlinePrint.DisplayMember = "value";
			this.cbTxtBinKeyOnlinePrint.DataSource = source;
		}

		/// <summary>
		/// Both grids view the same sarea table through DataViews filtered on the IsUsed flag: the
		/// left grid shows rows equal to 1 and the right grid rows equal to 0. Changing the flag in
		/// MarkSareaRecords therefore moves a row from one grid to the other without any rebinding.
		/// </summary>
		private void InitializeSareaTabPage()
		{
			LeftGridSareaIdColumn.DataPropertyName = showSareaDomain.SareaIdColumnName;
			LeftGridSareaNameColumn.DataPropertyName = showSareaDomain.SareaNameColumnName;
			dgvLeft.AutoGenerateColumns = false;
			dgvLeft.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			dgvLeft.RowTemplate.Height = 18;

			RightGridSareaIdColumn.DataPropertyName = showSareaDomain.SareaIdColumnName;
			RightGridSareaNameColumn.DataPropertyName = showSareaDomain.SareaNameColumnName;
			dgvRight.AutoGenerateColumns = false;
			dgvRight.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			dgvRight.RowTemplate.Height = 18;

			DataTable sareaRecords = showSareaDomain.Source;
			DataView leftGridSourceView = new DataView(sareaRecords);
			DataView rightGridSourceView = new DataView(sareaRecords);

			leftGridSourceView.RowFilter = String.Format("{0} = 1", showSareaDomain.SareaIsUsedColumnName);
			rightGridSourceView.RowFilter = String.Format("{0} = 0", showSareaDomain.SareaIsUsedColumnName);
			dgvLeft.DataSource = leftGridSourceView;
			dgvRight.DataSource = rightGridSourceView;
			UpdateButtonsState();
		}

		/// <summary>
		/// Each arrow is enabled only when its source grid has rows. If the current row has lost
		/// its selection, the first row is reselected, so the next click still has rows to move.
		/// </summary>
		private void UpdateButtonsState()
		{
			btnCopySelected.Enabled = (dgvRight.Rows.Count != 0);
			btnDeleteSelected.Enabled = (dgvLeft.Rows.Count != 0);

			if (dgvRight.CurrentRow == null || !dgvRight.CurrentRow.Selected)
				if (dgvRight.Rows.Count != 0)
					dgvRight.Rows[0].Selected = true;

			if (dgvLeft.CurrentRow == null || !dgvLeft.CurrentRow.Selected)
				if (dgvLeft.Rows.Count != 0)
					dgvLeft.Rows[0].Selected = true;
		}

		/// <summary>
		/// Changes only IsUsed and never WasUsed, so the baseline for saving is kept. Ids with no
		/// matching row are ignored.
		/// </summary>
		public void MarkSareaRecords(int[] recordIds, Boolean addSareaRecords)
		{
			DataTable sareaRecords = showSareaDomain.Source;
			for (int i=0; i<recordIds.Length; i++)
			{
				Int32 recordId = recordIds[i];
				DataRow row = sareaRecords.Rows.Find(recordId);
				if (row != null)
					row[showSareaDomain.SareaIsUsedColumnName] = addSareaRecords ? 1 : 0;
			}
		}

		/// <summary>
		/// Reads the hidden id column by its Name; the column is bound through DataPropertyName, so
		/// its cells hold the sarea ids. An empty selection gives an empty array.
		/// </summary>
		private Int32[] GetRecordIds(IList list, String idColumnName)
		{
			Int32 count = list.Count;
			Int32[] recordIds = new Int32[count];
			for (Int32 i = 0; i < count; i++)
			{
				DataGridViewRow selectedRow = (DataGridViewRow)list[i];
				Int32 recordId = (Int32)selectedRow.Cells[idColumnName].Value;
				recordIds[i] = recordId;
			}
			
			return recordIds;
		}

		/// <summary>
		/// Saving starts only after every check in VerifyValuesOfUIElements passes.
		/// </summary>
		private void acceptButton_Click(object sender, EventArgs e)
		{
			Boolean verificationResult = VerifyValuesOfUIElements();
			if(!verificationResult)
				return;
			SaveData();
		}

		/// <summary>
		/// Lets only digits and control characters such as Backspace through. Pasted text is not
		/// filtered here, which is why VerifyValuesOfUIElements parses the value again.
		/// </summary>
		private void tbTxtBinKey_KeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar);
		}

		/// <summary>
		/// Loading starts from Load so that the form's handle exists before the event handlers call
		/// this.Invoke.
		/// </summary>
		private void UpdateTxtBinForm_Load(object sender, EventArgs e)
		{
			LoadData();
		}

		/// <summary>
		/// Removing a new delegate instance still detaches the handler, because delegates compare
		/// equal by target and method. mainDomain.Clear() runs after every handler has been
		/// removed.
		/// </summary>
		private void UpdateTxtBinForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// отписка от событий
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			txtBinDomain.SourceUpdatingWasFinished -= new MethodInvoker(txtBinDomain_SourceUpdatingWasFinished);
			txtBinDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(txtBinDomain_NeedToUpdateDBOperationInformation);

			sareaDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(sareaDomain_NeedToUpdateDBOperationInformation);

			sareaTxtBinDomain.SourceUpdatingWasFinished -= new MethodInvoker(sareaTxtBinDomain_SourceUpdatingWasFinished);
			sareaTxtBinDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(sareaTxtBinDomain_NeedToUpdateDBOperationInformation);

			mainDomain.Clear();
		}

		/// <summary>
		/// Passes the domain's progress message to the splash; this may be raised while _LoadData
		/// or _SaveData is running.
		/// </summary>
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		/// <summary>
		/// Invoke runs the update on the UI thread and blocks the raising thread until it has
		/// finished.
		/// </summary>
		private void txtBinDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(ProcessEndingUpdatingTxtBinSource);
			this.Invoke(mi);
		}

		private void txtBinDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		private void sareaDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void sareaTxtBinDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs e)
		{
			splash.SetText(e.message);
		}

		private void sareaTxtBinDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker(ProcessEndingUpdatingSareaTxtBinSource);
			this.Invoke(mi);
		}

		/// <summary>
		/// The "&lt;" button moves the selected available sareas into the chosen list on the left.
		/// </summary>
		private void btnCopySelected_Click(object sender, EventArgs e)
		{
			Int32[] recordIds = GetRecordIds(dgvRight.SelectedRows , RightGridSareaIdColumn.Name);
			MarkSareaRecords(recordIds, true);
			UpdateButtonsState();
		}

		/// <summary>
		/// The "&gt;" button moves the selected chosen sareas back to the available list on the
		/// right.
		/// </summary>
		private void btnDeleteSelected_Click(object sender, EventArgs e)
		{
			Int32[] recordIds = GetRecordIds(dgvLeft.SelectedRows, LeftGridSareaIdColumn.Name);
			MarkSareaRecords(recordIds, false);
			UpdateButtonsState();
		}

		/// <summary>
		/// Binds the sarea grids the first time their tab is selected, after loading has had the
		/// chance to fill the table.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			TabControl ctrl = (TabControl) sender;
			if (!sareaTabPageHasBeenInitialized && ctrl.SelectedTab == tpSareas)
			{
				InitializeSareaTabPage();
				sareaTabPageHasBeenInitialized = true;
			}
		}

		/// <summary>
		/// Shows the online-print panel for classes 3 and 4, the same classes for which
		/// SaveTxtBinData reads the key from that panel's combo.
		/// </summary>
		private void cbTxtBinCls_SelectedIndexChanged(object sender, EventArgs e)
		{
			Int32 val = (int)cbTxtBinCls.SelectedValue;
			this.printOnlinePanel.Visible = val == 3 || val == 4;
		}


	}
}
