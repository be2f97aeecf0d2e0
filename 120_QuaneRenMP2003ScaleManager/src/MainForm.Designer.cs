using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DBManager;
using System.Collections.Generic;


namespace QuaneRen.MP2003.ScaleManager
{
    public partial class MainForm : System.Windows.Forms.Form
    {
		#region Windows Form Designer generated code

        /// <summary>
        /// Log grid styles apply only if the bound table is named "SYSLOG". panel3 is added first
        /// so it docks last, filling the space left by the menu, toolbar and status panel.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.panel2 = new System.Windows.Forms.Panel();
			this.statusIcon = new System.Windows.Forms.PictureBox();
			this.ctlPumpInfo = new System.Windows.Forms.Label();
			this.ctlSyncInfo = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.tabControlMain = new System.Windows.Forms.TabControl();
			this.tabScales = new System.Windows.Forms.TabPage();
			this.panel5 = new System.Windows.Forms.Panel();
			this.splitMain = new System.Windows.Forms.SplitContainer();
			this.ctlSDeptList = new System.Windows.Forms.TreeView();
			this.sdeptImageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnScalesViewData = new System.Windows.Forms.Button();
			this.btnScaleSyncClear = new System.Windows.Forms.Button();
			this.btnScaleSync = new System.Windows.Forms.Button();
			this.btnScalesDel = new System.Windows.Forms.Button();
			this.btnScalesEdit = new System.Windows.Forms.Button();
			this.btnScalesNew = new System.Windows.Forms.Button();
			this.ctlScaleError = new System.Windows.Forms.TextBox();
			this.ctlScalesList = new System.Windows.Forms.DataGridView();
			this.scalesMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuItemScalesNew = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemScalesEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemScalesDel = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemScalesSync = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemScalesSyncClear = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemScalesViewData = new System.Windows.Forms.ToolStripMenuItem();
			this.tabScalesLog = new System.Windows.Forms.TabPage();
			this.panel7 = new System.Windows.Forms.Panel();
			this.ctlSyncLog = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyleSync = new System.Windows.Forms.DataGridTableStyle();
			this.panel6 = new System.Windows.Forms.Panel();
			this.ctlSyncLogMsg = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.ctlScaleSyncLogPeriod = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btnUpdateLogScaleSync = new System.Windows.Forms.Button();
			this.tabPumpLog = new System.Windows.Forms.TabPage();
			this.panel9 = new System.Windows.Forms.Panel();
			this.ctlPumpLog = new System.Windows.Forms.DataGrid();
			this.dataGridTableStylePump = new System.Windows.Forms.DataGridTableStyle();
			this.panel8 = new System.Windows.Forms.Panel();
			this.ctlPumpLogMsg = new System.Windows.Forms.TextBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.ctlPumpLogPeriod = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.btnUpdateLogPump = new System.Windows.Forms.Button();
			this.tabScaleMgrLog = new System.Windows.Forms.TabPage();
			this.panel11 = new System.Windows.Forms.Panel();
			this.ctlScaleMgrLog = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyleScaleMgr = new System.Windows.Forms.DataGridTableStyle();
			this.panel10 = new System.Windows.Forms.Panel();
			this.ctlScaleMgrLogMsg = new System.Windows.Forms.TextBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.ctlScaleMgrLogPeriod = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.btnUpdateLogScaleMgr = new System.Windows.Forms.Button();
			this.tabImageList = new System.Windows.Forms.ImageList(this.components);
			this.notifyIconMain = new System.Windows.Forms.NotifyIcon(this.components);
			this.trayMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.trayMenuItemMaximize = new System.Windows.Forms.ToolStripMenuItem();
			this.trayMenuItemMinimize = new System.Windows.Forms.ToolStripMenuItem();
			this.trayImageList = new System.Windows.Forms.ImageList(this.components);
			this.infoImageList = new System.Windows.Forms.ImageList(this.components);
			this.logInfoToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
			this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemBeginNewLog = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemScalesImport = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemScalesExport = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemExit = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemView = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemScalesList = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemDataSyncLog = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemDataPumpLog = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemScaleMgrLog = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemScaleColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemUpdateCurLog = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemService = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemStart = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemStop = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemClearOldRec = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemLock = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemLicense = new System.Windows.Forms.ToolStripMenuItem();
			this.mainToolStrip = new System.Windows.Forms.ToolStrip();
			this.btnStart = new System.Windows.Forms.ToolStripButton();
			this.btnStop = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnSettings = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.btnNewLog = new System.Windows.Forms.ToolStripButton();
			this.btnLock = new System.Windows.Forms.ToolStripButton();
			this.btnClearOldRec = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.btnAbout = new System.Windows.Forms.ToolStripButton();
			this.sdeptMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.sdeptMenuItemNewScales = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.sdeptMenuItemDeptSync = new System.Windows.Forms.ToolStripMenuItem();
			this.sdeptMenuItemDeptSyncClear = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
			this.sdeptMenuItemSAreaSync = new System.Windows.Forms.ToolStripMenuItem();
			this.sdeptMenuItemSAreaSyncClear = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.sdeptMenuItemSDeptReloadData = new System.Windows.Forms.ToolStripMenuItem();
			this.sareaMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.sareaMenuItemNewScales = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.sareaMenuItemAreaSyncScales = new System.Windows.Forms.ToolStripMenuItem();
			this.sareaMenuItemAreaSyncScalesClear = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
			this.sareaMenuItemSAreaReloadData = new System.Windows.Forms.ToolStripMenuItem();
			this.sareaMenuStripShort = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.sareaShortMenuItemNewScales = new System.Windows.Forms.ToolStripMenuItem();
			this.logInfoMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.logInfoMenuItemClearMsg = new System.Windows.Forms.ToolStripMenuItem();
			this.logInfoMenuItemCopyMsg = new System.Windows.Forms.ToolStripMenuItem();
			this.scalesSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.scalesOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusIcon)).BeginInit();
			this.panel3.SuspendLayout();
			this.tabControlMain.SuspendLayout();
			this.tabScales.SuspendLayout();
			this.panel5.SuspendLayout();
			this.splitMain.Panel1.SuspendLayout();
			this.splitMain.Panel2.SuspendLayout();
			this.splitMain.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlScalesList)).BeginInit();
			this.scalesMenuStrip.SuspendLayout();
			this.tabScalesLog.SuspendLayout();
			this.panel7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlSyncLog)).BeginInit();
			this.panel6.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabPumpLog.SuspendLayout();
			this.panel9.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlPumpLog)).BeginInit();
			this.panel8.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tabScaleMgrLog.SuspendLayout();
			this.panel11.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlScaleMgrLog)).BeginInit();
			this.panel10.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.trayMenuStrip.SuspendLayout();
			this.mainMenuStrip.SuspendLayout();
			this.mainToolStrip.SuspendLayout();
			this.sdeptMenuStrip.SuspendLayout();
			this.sareaMenuStrip.SuspendLayout();
			this.sareaMenuStripShort.SuspendLayout();
			this.logInfoMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolbarImageList
			// 
			this.toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbarImageList.ImageStream")));
			this.toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.toolbarImageList.Images.SetKeyName(0, "");
			this.toolbarImageList.Images.SetKeyName(1, "");
			this.toolbarImageList.Images.SetKeyName(2, "");
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.statusIcon);
			this.panel2.Controls.Add(this.ctlPumpInfo);
			this.panel2.Controls.Add(this.ctlSyncInfo);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 492);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(792, 41);
			this.panel2.TabIndex = 2;
			// 
			// statusIcon
			// 
			this.statusIcon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.statusIcon.Cursor = System.Windows.Forms.Cursors.Hand;
			this.statusIcon.Dock = System.Windows.Forms.DockStyle.Right;
			this.statusIcon.Image = ((System.Drawing.Image)(resources.GetObject("statusIcon.Image")));
			this.statusIcon.Location = new System.Drawing.Point(750, 0);
			this.statusIcon.Name = "statusIcon";
			this.statusIcon.Size = new System.Drawing.Size(40, 39);
			this.statusIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.statusIcon.TabIndex = 5;
			this.statusIcon.TabStop = false;
			this.statusIcon.DoubleClick += new System.EventHandler(this.statusIcon_DoubleClick);
			// 
			// ctlPumpInfo
			// 
			this.ctlPumpInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.ctlPumpInfo.BackColor = System.Drawing.SystemColors.Info;
			this.ctlPumpInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlPumpInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.ctlPumpInfo.ForeColor = System.Drawing.Color.DarkBlue;
			this.ctlPumpInfo.Location = new System.Drawing.Point(0, 19);
			this.ctlPumpInfo.Name = "ctlPumpInfo";
			this.ctlPumpInfo.Size = new System.Drawing.Size(752, 20);
			this.ctlPumpInfo.TabIndex = 4;
			this.ctlPumpInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ctlSyncInfo
			// 
			this.ctlSyncInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.ctlSyncInfo.BackColor = System.Drawing.SystemColors.Info;
			this.ctlSyncInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlSyncInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.ctlSyncInfo.ForeColor = System.Drawing.Color.DarkBlue;
			this.ctlSyncInfo.Location = new System.Drawing.Point(0, 0);
			this.ctlSyncInfo.Name = "ctlSyncInfo";
			this.ctlSyncInfo.Size = new System.Drawing.Size(752, 20);
			this.ctlSyncInfo.TabIndex = 3;
			this.ctlSyncInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.tabControlMain);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point(0, 63);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(792, 429);
			this.panel3.TabIndex = 3;
			// 
			// tabControlMain
			// 
			this.tabControlMain.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControlMain.Controls.Add(this.tabScales);
			this.tabControlMain.Controls.Add(this.tabScalesLog);
			this.tabControlMain.Controls.Add(this.tabPumpLog);
			this.tabControlMain.Controls.Add(this.tabScaleMgrLog);
			this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlMain.ImageList = this.tabImageList;
			this.tabControlMain.Location = new System.Drawing.Point(0, 0);
			this.tabControlMain.Name = "tabControlMain";
			this.tabControlMain.SelectedIndex = 0;
			this.tabControlMain.Size = new System.Drawing.Size(792, 429);
			this.tabControlMain.TabIndex = 0;
			this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
			// 
			// tabScales
			// 
			this.tabScales.Controls.Add(this.panel5);
			this.tabScales.ImageIndex = 0;
			this.tabScales.Location = new System.Drawing.Point(4, 26);
			this.tabScales.Name = "tabScales";
			this.tabScales.Size = new System.Drawing.Size(784, 399);
			this.tabScales.TabIndex = 0;
			this.tabScales.Text = "Весы";
			this.tabScales.UseVisualStyleBackColor = true;
			// 
			// panel5
			// 
			this.panel5.Controls.Add(this.splitMain);
			this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel5.Location = new System.Drawing.Point(0, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(784, 399);
			this.panel5.TabIndex = 1;
			// 
			// splitMain
			// 
			this.splitMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitMain.Location = new System.Drawing.Point(0, 0);
			this.splitMain.Name = "splitMain";
			// 
			// splitMain.Panel1
			// 
			this.splitMain.Panel1.Controls.Add(this.ctlSDeptList);
			// 
			// splitMain.Panel2
			// 
			this.splitMain.Panel2.Controls.Add(this.groupBox1);
			this.splitMain.Panel2.Controls.Add(this.ctlScaleError);
			this.splitMain.Panel2.Controls.Add(this.ctlScalesList);
			this.splitMain.Size = new System.Drawing.Size(784, 399);
			this.splitMain.SplitterDistance = 188;
			this.splitMain.TabIndex = 0;
			// 
			// ctlSDeptList
			// 
			this.ctlSDeptList.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ctlSDeptList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlSDeptList.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.ctlSDeptList.FullRowSelect = true;
			this.ctlSDeptList.HideSelection = false;
			this.ctlSDeptList.HotTracking = true;
			this.ctlSDeptList.ImageIndex = 0;
			this.ctlSDeptList.ImageList = this.sdeptImageList;
			this.ctlSDeptList.Location = new System.Drawing.Point(0, 0);
			this.ctlSDeptList.Name = "ctlSDeptList";
			this.ctlSDeptList.SelectedImageIndex = 0;
			this.ctlSDeptList.Size = new System.Drawing.Size(188, 399);
			this.ctlSDeptList.TabIndex = 0;
			this.ctlSDeptList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ctlSDeptList_AfterSelect);
			this.ctlSDeptList.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.ctlSDeptList_NodeMouseClick);
			// 
			// sdeptImageList
			// 
			this.sdeptImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("sdeptImageList.ImageStream")));
			this.sdeptImageList.TransparentColor = System.Drawing.Color.White;
			this.sdeptImageList.Images.SetKeyName(0, "errScales_16x16.bmp");
			this.sdeptImageList.Images.SetKeyName(1, "wrnScales_16x16.bmp");
			this.sdeptImageList.Images.SetKeyName(2, "zerroScales_16x16.bmp");
			this.sdeptImageList.Images.SetKeyName(3, "folder.bmp");
			this.sdeptImageList.Images.SetKeyName(4, "file.bmp");
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this.btnScalesViewData);
			this.groupBox1.Controls.Add(this.btnScaleSyncClear);
			this.groupBox1.Controls.Add(this.btnScaleSync);
			this.groupBox1.Controls.Add(this.btnScalesDel);
			this.groupBox1.Controls.Add(this.btnScalesEdit);
			this.groupBox1.Controls.Add(this.btnScalesNew);
			this.groupBox1.Location = new System.Drawing.Point(3, 288);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(294, 108);
			this.groupBox1.TabIndex = 21;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Операции с весами";
			// 
			// btnScalesViewData
			// 
			this.btnScalesViewData.Enabled = false;
			this.btnScalesViewData.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScalesViewData.Location = new System.Drawing.Point(150, 73);
			this.btnScalesViewData.Name = "btnScalesViewData";
			this.btnScalesViewData.Size = new System.Drawing.Size(132, 30);
			this.btnScalesViewData.TabIndex = 17;
			this.btnScalesViewData.Text = "Просмотр товаров";
			this.btnScalesViewData.Click += new System.EventHandler(this.btnScalesViewData_Click);
			// 
			// btnScaleSyncClear
			// 
			this.btnScaleSyncClear.Enabled = false;
			this.btnScaleSyncClear.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScaleSyncClear.Location = new System.Drawing.Point(150, 44);
			this.btnScaleSyncClear.Name = "btnScaleSyncClear";
			this.btnScaleSyncClear.Size = new System.Drawing.Size(132, 30);
			this.btnScaleSyncClear.TabIndex = 16;
			this.btnScaleSyncClear.Text = "Перезаписать...";
			this.btnScaleSyncClear.Click += new System.EventHandler(this.btnScaleSyncClear_Click);
			// 
			// btnScaleSync
			// 
			this.btnScaleSync.Enabled = false;
			this.btnScaleSync.Location = new System.Drawing.Point(150, 15);
			this.btnScaleSync.Name = "btnScaleSync";
			this.btnScaleSync.Size = new System.Drawing.Size(132, 30);
			this.btnScaleSync.TabIndex = 15;
			this.btnScaleSync.Text = "Синхронизировать";
			this.btnScaleSync.Click += new System.EventHandler(this.btnScaleSync_Click);
			// 
			// btnScalesDel
			// 
			this.btnScalesDel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScalesDel.Location = new System.Drawing.Point(9, 73);
			this.btnScalesDel.Name = "btnScalesDel";
			this.btnScalesDel.Size = new System.Drawing.Size(132, 30);
			this.btnScalesDel.TabIndex = 14;
			this.btnScalesDel.Text = "Удалить...";
			this.btnScalesDel.Click += new System.EventHandler(this.btnScalesDel_Click);
			// 
			// btnScalesEdit
			// 
			this.btnScalesEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScalesEdit.Location = new System.Drawing.Point(9, 44);
			this.btnScalesEdit.Name = "btnScalesEdit";
			this.btnScalesEdit.Size = new System.Drawing.Size(132, 30);
			this.btnScalesEdit.TabIndex = 13;
			this.btnScalesEdit.Text = "Редактировать...";
			this.btnScalesEdit.Click += new System.EventHandler(this.btnScalesEdit_Click);
			// 
			// btnScalesNew
			// 
			this.btnScalesNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnScalesNew.Location = new System.Drawing.Point(9, 15);
			this.btnScalesNew.Name = "btnScalesNew";
			this.btnScalesNew.Size = new System.Drawing.Size(132, 30);
			this.btnScalesNew.TabIndex = 12;
			this.btnScalesNew.Text = "Новые весы...";
			this.btnScalesNew.Click += new System.EventHandler(this.btnScalesNew_Click);
			// 
			// ctlScaleError
			// 
			this.ctlScaleError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlScaleError.Location = new System.Drawing.Point(303, 292);
			this.ctlScaleError.Multiline = true;
			this.ctlScaleError.Name = "ctlScaleError";
			this.ctlScaleError.ReadOnly = true;
			this.ctlScaleError.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ctlScaleError.Size = new System.Drawing.Size(286, 104);
			this.ctlScaleError.TabIndex = 20;
			// 
			// ctlScalesList
			// 
			this.ctlScalesList.AllowUserToAddRows = false;
			this.ctlScalesList.AllowUserToDeleteRows = false;
			this.ctlScalesList.AllowUserToOrderColumns = true;
			this.ctlScalesList.AllowUserToResizeRows = false;
			this.ctlScalesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
							| System.Windows.Forms.AnchorStyles.Left) 
							| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlScalesList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.ctlScalesList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.ctlScalesList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ctlScalesList.ContextMenuStrip = this.scalesMenuStrip;
			this.ctlScalesList.Location = new System.Drawing.Point(0, 0);
			this.ctlScalesList.MultiSelect = false;
			this.ctlScalesList.Name = "ctlScalesList";
			this.ctlScalesList.ReadOnly = true;
			this.ctlScalesList.RowHeadersVisible = false;
			this.ctlScalesList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.ctlScalesList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.ctlScalesList.Size = new System.Drawing.Size(592, 282);
			this.ctlScalesList.TabIndex = 0;
			this.ctlScalesList.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.ctlScalesList_RowEnter);
			this.ctlScalesList.ColumnDisplayIndexChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.ctlScalesList_ColumnDisplayIndexChanged);
			this.ctlScalesList.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ctlScalesList_CellFormatting);
			this.ctlScalesList.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.ctlScalesList_CellMouseDoubleClick);
			this.ctlScalesList.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.ctlScalesList_ColumnWidthChanged);
			// 
			// scalesMenuStrip
			// 
			this.scalesMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemScalesNew,
            this.menuItemScalesEdit,
            this.menuItemScalesDel,
            this.toolStripMenuItem5,
            this.menuItemScalesSync,
            this.menuItemScalesSyncClear,
            this.toolStripMenuItem6,
            this.menuItemScalesViewData});
			this.scalesMenuStrip.Name = "scalesGridMenu";
			this.scalesMenuStrip.Size = new System.Drawing.Size(226, 148);
			// 
			// menuItemScalesNew
			// 
			this.menuItemScalesNew.Name = "menuItemScalesNew";
			this.menuItemScalesNew.Size = new System.Drawing.Size(225, 22);
			this.menuItemScalesNew.Text = "Новые весы...";
			this.menuItemScalesNew.Click += new System.EventHandler(this.menuItemScalesNew_Click);
			// 
			// menuItemScalesEdit
			// 
			this.menuItemScalesEdit.Name = "menuItemScalesEdit";
			this.menuItemScalesEdit.Size = new System.Drawing.Size(225, 22);
			this.menuItemScalesEdit.Text = "Редактировать...";
			this.menuItemScalesEdit.Click += new System.EventHandler(this.menuItemScalesEdit_Click);
			// 
			// menuItemScalesDel
			// 
			this.menuItemScalesDel.Name = "menuItemScalesDel";
			this.menuItemScalesDel.Size = new System.Drawing.Size(225, 22);
			this.menuItemScalesDel.Text = "Удалить...";
			this.menuItemScalesDel.Click += new System.EventHandler(this.menuItemScalesDel_Click);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(222, 6);
			// 
			// menuItemScalesSync
			// 
			this.menuItemScalesSync.Name = "menuItemScalesSync";
			this.menuItemScalesSync.Size = new System.Drawing.Size(225, 22);
			this.menuItemScalesSync.Text = "Синхронизировать весы";
			this.menuItemScalesSync.Click += new System.EventHandler(this.menuItemScalesSync_Click);
			// 
			// menuItemScalesSyncClear
			// 
			this.menuItemScalesSyncClear.Name = "menuItemScalesSyncClear";
			this.menuItemScalesSyncClear.Size = new System.Drawing.Size(225, 22);
			this.menuItemScalesSyncClear.Text = "Перезаписать весы";
			this.menuItemScalesSyncClear.Click += new System.EventHandler(this.menuItemScalesSyncClear_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(222, 6);
			// 
			// menuItemScalesViewData
			// 
			this.menuItemScalesViewData.Name = "menuItemScalesViewData";
			this.menuItemScalesViewData.Size = new System.Drawing.Size(225, 22);
			this.menuItemScalesViewData.Text = "Просмотр товаров на весах";
			this.menuItemScalesViewData.Click += new System.EventHandler(this.menuItemScalesViewData_Click);
			// 
			// tabScalesLog
			// 
			this.tabScalesLog.Controls.Add(this.panel7);
			this.tabScalesLog.Controls.Add(this.panel6);
			this.tabScalesLog.ImageIndex = 1;
			this.tabScalesLog.Location = new System.Drawing.Point(4, 26);
			this.tabScalesLog.Name = "tabScalesLog";
			this.tabScalesLog.Size = new System.Drawing.Size(784, 399);
			this.tabScalesLog.TabIndex = 1;
			this.tabScalesLog.Text = "Синхронизация с весами";
			this.tabScalesLog.UseVisualStyleBackColor = true;
			// 
			// panel7
			// 
			this.panel7.Controls.Add(this.ctlSyncLog);
			this.panel7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel7.Location = new System.Drawing.Point(0, 0);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(784, 279);
			this.panel7.TabIndex = 1;
			// 
			// ctlSyncLog
			// 
			this.ctlSyncLog.CaptionVisible = false;
			this.ctlSyncLog.DataMember = "";
			this.ctlSyncLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlSyncLog.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ctlSyncLog.Location = new System.Drawing.Point(0, 0);
			this.ctlSyncLog.Name = "ctlSyncLog";
			this.ctlSyncLog.ReadOnly = true;
			this.ctlSyncLog.Size = new System.Drawing.Size(784, 279);
			this.ctlSyncLog.TabIndex = 1;
			this.ctlSyncLog.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyleSync});
			this.ctlSyncLog.Resize += new System.EventHandler(this.ctlSyncLog_Resize);
			this.ctlSyncLog.CurrentCellChanged += new System.EventHandler(this.ctlSyncLog_CurrentCellChanged);
			// 
			// dataGridTableStyleSync
			// 
			this.dataGridTableStyleSync.AllowSorting = false;
			this.dataGridTableStyleSync.DataGrid = this.ctlSyncLog;
			this.dataGridTableStyleSync.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyleSync.MappingName = "SYSLOG";
			this.dataGridTableStyleSync.PreferredRowHeight = 20;
			this.dataGridTableStyleSync.ReadOnly = true;
			this.dataGridTableStyleSync.RowHeadersVisible = false;
			this.dataGridTableStyleSync.SelectionForeColor = System.Drawing.Color.Black;
			// 
			// panel6
			// 
			this.panel6.Controls.Add(this.ctlSyncLogMsg);
			this.panel6.Controls.Add(this.groupBox2);
			this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel6.Location = new System.Drawing.Point(0, 279);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(784, 120);
			this.panel6.TabIndex = 0;
			// 
			// ctlSyncLogMsg
			// 
			this.ctlSyncLogMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlSyncLogMsg.Location = new System.Drawing.Point(264, 11);
			this.ctlSyncLogMsg.Multiline = true;
			this.ctlSyncLogMsg.Name = "ctlSyncLogMsg";
			this.ctlSyncLogMsg.ReadOnly = true;
			this.ctlSyncLogMsg.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ctlSyncLogMsg.Size = new System.Drawing.Size(520, 104);
			this.ctlSyncLogMsg.TabIndex = 17;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.ctlScaleSyncLogPeriod);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.btnUpdateLogScaleSync);
			this.groupBox2.Location = new System.Drawing.Point(8, 32);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(248, 84);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			// 
			// ctlScaleSyncLogPeriod
			// 
			this.ctlScaleSyncLogPeriod.Location = new System.Drawing.Point(128, 17);
			this.ctlScaleSyncLogPeriod.MaxLength = 5;
			this.ctlScaleSyncLogPeriod.Name = "ctlScaleSyncLogPeriod";
			this.ctlScaleSyncLogPeriod.Size = new System.Drawing.Size(69, 20);
			this.ctlScaleSyncLogPeriod.TabIndex = 15;
			this.ctlScaleSyncLogPeriod.Text = "60";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(200, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(39, 16);
			this.label1.TabIndex = 14;
			this.label1.Text = "мин.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(9, 19);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(124, 16);
			this.label3.TabIndex = 13;
			this.label3.Text = "Показать последние";
			// 
			// btnUpdateLogScaleSync
			// 
			this.btnUpdateLogScaleSync.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnUpdateLogScaleSync.Location = new System.Drawing.Point(8, 41);
			this.btnUpdateLogScaleSync.Name = "btnUpdateLogScaleSync";
			this.btnUpdateLogScaleSync.Size = new System.Drawing.Size(189, 30);
			this.btnUpdateLogScaleSync.TabIndex = 11;
			this.btnUpdateLogScaleSync.Text = "Обновить";
			this.btnUpdateLogScaleSync.Click += new System.EventHandler(this.btnUpdateLogScaleSync_Click);
			// 
			// tabPumpLog
			// 
			this.tabPumpLog.Controls.Add(this.panel9);
			this.tabPumpLog.Controls.Add(this.panel8);
			this.tabPumpLog.ImageIndex = 1;
			this.tabPumpLog.Location = new System.Drawing.Point(4, 26);
			this.tabPumpLog.Name = "tabPumpLog";
			this.tabPumpLog.Size = new System.Drawing.Size(784, 399);
			this.tabPumpLog.TabIndex = 2;
			this.tabPumpLog.Text = "Синхронизация с бек-офисом";
			this.tabPumpLog.UseVisualStyleBackColor = true;
			// 
			// panel9
			// 
			this.panel9.Controls.Add(this.ctlPumpLog);
			this.panel9.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel9.Location = new System.Drawing.Point(0, 0);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(784, 279);
			this.panel9.TabIndex = 1;
			// 
			// ctlPumpLog
			// 
			this.ctlPumpLog.CaptionVisible = false;
			this.ctlPumpLog.DataMember = "";
			this.ctlPumpLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlPumpLog.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ctlPumpLog.Location = new System.Drawing.Point(0, 0);
			this.ctlPumpLog.Name = "ctlPumpLog";
			this.ctlPumpLog.ReadOnly = true;
			this.ctlPumpLog.Size = new System.Drawing.Size(784, 279);
			this.ctlPumpLog.TabIndex = 1;
			this.ctlPumpLog.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStylePump});
			this.ctlPumpLog.Resize += new System.EventHandler(this.ctlPumpLog_Resize);
			this.ctlPumpLog.CurrentCellChanged += new System.EventHandler(this.ctlPumpLog_CurrentCellChanged);
			// 
			// dataGridTableStylePump
			// 
			this.dataGridTableStylePump.AllowSorting = false;
			this.dataGridTableStylePump.DataGrid = this.ctlPumpLog;
			this.dataGridTableStylePump.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStylePump.MappingName = "SYSLOG";
			this.dataGridTableStylePump.PreferredRowHeight = 20;
			this.dataGridTableStylePump.ReadOnly = true;
			this.dataGridTableStylePump.RowHeadersVisible = false;
			this.dataGridTableStylePump.SelectionForeColor = System.Drawing.Color.Black;
			// 
			// panel8
			// 
			this.panel8.Controls.Add(this.ctlPumpLogMsg);
			this.panel8.Controls.Add(this.groupBox3);
			this.panel8.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel8.Location = new System.Drawing.Point(0, 279);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(784, 120);
			this.panel8.TabIndex = 0;
			// 
			// ctlPumpLogMsg
			// 
			this.ctlPumpLogMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlPumpLogMsg.Location = new System.Drawing.Point(264, 11);
			this.ctlPumpLogMsg.Multiline = true;
			this.ctlPumpLogMsg.Name = "ctlPumpLogMsg";
			this.ctlPumpLogMsg.ReadOnly = true;
			this.ctlPumpLogMsg.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ctlPumpLogMsg.Size = new System.Drawing.Size(520, 104);
			this.ctlPumpLogMsg.TabIndex = 18;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.ctlPumpLogPeriod);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.label5);
			this.groupBox3.Controls.Add(this.btnUpdateLogPump);
			this.groupBox3.Location = new System.Drawing.Point(8, 32);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(248, 84);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			// 
			// ctlPumpLogPeriod
			// 
			this.ctlPumpLogPeriod.Location = new System.Drawing.Point(128, 17);
			this.ctlPumpLogPeriod.MaxLength = 5;
			this.ctlPumpLogPeriod.Name = "ctlPumpLogPeriod";
			this.ctlPumpLogPeriod.Size = new System.Drawing.Size(69, 20);
			this.ctlPumpLogPeriod.TabIndex = 15;
			this.ctlPumpLogPeriod.Text = "60";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(200, 19);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(39, 16);
			this.label4.TabIndex = 14;
			this.label4.Text = "мин.";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(9, 19);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(124, 16);
			this.label5.TabIndex = 13;
			this.label5.Text = "Показать последние";
			// 
			// btnUpdateLogPump
			// 
			this.btnUpdateLogPump.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnUpdateLogPump.Location = new System.Drawing.Point(8, 41);
			this.btnUpdateLogPump.Name = "btnUpdateLogPump";
			this.btnUpdateLogPump.Size = new System.Drawing.Size(189, 30);
			this.btnUpdateLogPump.TabIndex = 11;
			this.btnUpdateLogPump.Text = "Обновить";
			this.btnUpdateLogPump.Click += new System.EventHandler(this.btnUpdateLogPump_Click);
			// 
			// tabScaleMgrLog
			// 
			this.tabScaleMgrLog.Controls.Add(this.panel11);
			this.tabScaleMgrLog.Controls.Add(this.panel10);
			this.tabScaleMgrLog.ImageIndex = 1;
			this.tabScaleMgrLog.Location = new System.Drawing.Point(4, 26);
			this.tabScaleMgrLog.Name = "tabScaleMgrLog";
			this.tabScaleMgrLog.Size = new System.Drawing.Size(784, 399);
			this.tabScaleMgrLog.TabIndex = 3;
			this.tabScaleMgrLog.Text = "Журнал менеджера весов";
			this.tabScaleMgrLog.UseVisualStyleBackColor = true;
			// 
			// panel11
			// 
			this.panel11.Controls.Add(this.ctlScaleMgrLog);
			this.panel11.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel11.Location = new System.Drawing.Point(0, 0);
			this.panel11.Name = "panel11";
			this.panel11.Size = new System.Drawing.Size(784, 279);
			this.panel11.TabIndex = 1;
			// 
			// ctlScaleMgrLog
			// 
			this.ctlScaleMgrLog.CaptionVisible = false;
			this.ctlScaleMgrLog.DataMember = "";
			this.ctlScaleMgrLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlScaleMgrLog.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ctlScaleMgrLog.Location = new System.Drawing.Point(0, 0);
			this.ctlScaleMgrLog.Name = "ctlScaleMgrLog";
			this.ctlScaleMgrLog.ReadOnly = true;
			this.ctlScaleMgrLog.Size = new System.Drawing.Size(784, 279);
			this.ctlScaleMgrLog.TabIndex = 1;
			this.ctlScaleMgrLog.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyleScaleMgr});
			this.ctlScaleMgrLog.Resize += new System.EventHandler(this.ctlScaleMgrLog_Resize);
			this.ctlScaleMgrLog.CurrentCellChanged += new System.EventHandler(this.ctlScaleMgrLog_CurrentCellChanged);
			// 
			// dataGridTableStyleScaleMgr
			// 
			this.dataGridTableStyleScaleMgr.AllowSorting = false;
			this.dataGridTableStyleScaleMgr.DataGrid = this.ctlScaleMgrLog;
			this.dataGridTableStyleScaleMgr.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyleScaleMgr.MappingName = "SYSLOG";
			this.dataGridTableStyleScaleMgr.PreferredRowHeight = 20;
			this.dataGridTableStyleScaleMgr.ReadOnly = true;
			this.dataGridTableStyleScaleMgr.RowHeadersVisible = false;
			this.dataGridTableStyleScaleMgr.SelectionForeColor = System.Drawing.Color.Black;
			// 
			// panel10
			// 
			this.panel10.Controls.Add(this.ctlScaleMgrLogMsg);
			this.panel10.Controls.Add(this.groupBox4);
			this.panel10.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel10.Location = new System.Drawing.Point(0, 279);
			this.panel10.Name = "panel10";
			this.panel10.Size = new System.Drawing.Size(784, 120);
			this.panel10.TabIndex = 0;
			// 
			// ctlScaleMgrLogMsg
			// 
			this.ctlScaleMgrLogMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlScaleMgrLogMsg.Location = new System.Drawing.Point(264, 11);
			this.ctlScaleMgrLogMsg.Multiline = true;
			this.ctlScaleMgrLogMsg.Name = "ctlScaleMgrLogMsg";
			this.ctlScaleMgrLogMsg.ReadOnly = true;
			this.ctlScaleMgrLogMsg.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ctlScaleMgrLogMsg.Size = new System.Drawing.Size(520, 104);
			this.ctlScaleMgrLogMsg.TabIndex = 19;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.ctlScaleMgrLogPeriod);
			this.groupBox4.Controls.Add(this.label6);
			this.groupBox4.Controls.Add(this.label7);
			this.groupBox4.Controls.Add(this.btnUpdateLogScaleMgr);
			this.groupBox4.Location = new System.Drawing.Point(8, 32);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(248, 84);
			this.groupBox4.TabIndex = 3;
			this.groupBox4.TabStop = false;
			// 
			// ctlScaleMgrLogPeriod
			// 
			this.ctlScaleMgrLogPeriod.Location = new System.Drawing.Point(128, 17);
			this.ctlScaleMgrLogPeriod.MaxLength = 5;
			this.ctlScaleMgrLogPeriod.Name = "ctlScaleMgrLogPeriod";
			this.ctlScaleMgrLogPeriod.Size = new System.Drawing.Size(69, 20);
			this.ctlScaleMgrLogPeriod.TabIndex = 15;
			this.ctlScaleMgrLogPeriod.Text = "60";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(200, 19);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(39, 16);
			this.label6.TabIndex = 14;
			this.label6.Text = "мин.";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(9, 19);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(124, 16);
			this.label7.TabIndex = 13;
			this.label7.Text = "Показать последние";
			// 
			// btnUpdateLogScaleMgr
			// 
			this.btnUpdateLogScaleMgr.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnUpdateLogScaleMgr.Location = new System.Drawing.Point(8, 41);
			this.btnUpdateLogScaleMgr.Name = "btnUpdateLogScaleMgr";
			this.btnUpdateLogScaleMgr.Size = new System.Drawing.Size(189, 30);
			this.btnUpdateLogScaleMgr.TabIndex = 11;
			this.btnUpdateLogScaleMgr.Text = "Обновить";
			this.btnUpdateLogScaleMgr.Click += new System.EventHandler(this.btnUpdateLogScaleMgr_Click);
			// 
			// tabImageList
			// 
			this.tabImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("tabImageList.ImageStream")));
			this.tabImageList.TransparentColor = System.Drawing.Color.Black;
			this.tabImageList.Images.SetKeyName(0, "");
			this.tabImageList.Images.SetKeyName(1, "paste.bmp");
			// 
			// notifyIconMain
			// 
			this.notifyIconMain.ContextMenuStrip = this.trayMenuStrip;
			this.notifyIconMain.Text = "Менеджер весов остановлен";
			this.notifyIconMain.DoubleClick += new System.EventHandler(this.notifyIconMain_DoubleClick);
			// 
			// trayMenuStrip
			// 
			this.trayMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trayMenuItemMaximize,
            this.trayMenuItemMinimize});
			this.trayMenuStrip.Name = "trayMenuStrip";
			this.trayMenuStrip.Size = new System.Drawing.Size(156, 48);
			// 
			// trayMenuItemMaximize
			// 
			this.trayMenuItemMaximize.Name = "trayMenuItemMaximize";
			this.trayMenuItemMaximize.Size = new System.Drawing.Size(155, 22);
			this.trayMenuItemMaximize.Text = "Восстановить";
			this.trayMenuItemMaximize.Click += new System.EventHandler(this.trayMenuMaximize_Click);
			// 
			// trayMenuItemMinimize
			// 
			this.trayMenuItemMinimize.Name = "trayMenuItemMinimize";
			this.trayMenuItemMinimize.Size = new System.Drawing.Size(155, 22);
			this.trayMenuItemMinimize.Text = "Свернуть";
			this.trayMenuItemMinimize.Click += new System.EventHandler(this.trayMenuItemMinimize_Click);
			// 
			// trayImageList
			// 
			this.trayImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("trayImageList.ImageStream")));
			this.trayImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.trayImageList.Images.SetKeyName(0, "");
			this.trayImageList.Images.SetKeyName(1, "");
			this.trayImageList.Images.SetKeyName(2, "");
			// 
			// infoImageList
			// 
			this.infoImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("infoImageList.ImageStream")));
			this.infoImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.infoImageList.Images.SetKeyName(0, "");
			this.infoImageList.Images.SetKeyName(1, "");
			this.infoImageList.Images.SetKeyName(2, "");
			// 
			// mainMenuStrip
			// 
			this.mainMenuStrip.BackColor = System.Drawing.SystemColors.Control;
			this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile,
            this.menuItemView,
            this.menuItemService,
            this.menuItemHelp});
			this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.mainMenuStrip.Name = "mainMenuStrip";
			this.mainMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.mainMenuStrip.Size = new System.Drawing.Size(792, 24);
			this.mainMenuStrip.TabIndex = 4;
			this.mainMenuStrip.Text = "menuStrip1";
			// 
			// menuItemFile
			// 
			this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemBeginNewLog,
            this.toolStripMenuItem4,
            this.menuItemScalesImport,
            this.menuItemScalesExport,
            this.toolStripMenuItem10,
            this.menuItemExit});
			this.menuItemFile.Name = "menuItemFile";
			this.menuItemFile.Size = new System.Drawing.Size(45, 20);
			this.menuItemFile.Text = "Файл";
			// 
			// menuItemBeginNewLog
			// 
			this.menuItemBeginNewLog.Image = ((System.Drawing.Image)(resources.GetObject("menuItemBeginNewLog.Image")));
			this.menuItemBeginNewLog.Name = "menuItemBeginNewLog";
			this.menuItemBeginNewLog.Size = new System.Drawing.Size(215, 22);
			this.menuItemBeginNewLog.Text = "Начать новый лог-файл";
			this.menuItemBeginNewLog.Click += new System.EventHandler(this.menuItemBeginNewLog_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(212, 6);
			// 
			// menuItemScalesImport
			// 
			this.menuItemScalesImport.Name = "menuItemScalesImport";
			this.menuItemScalesImport.Size = new System.Drawing.Size(215, 22);
			this.menuItemScalesImport.Text = "Импорт весов из файла...";
			this.menuItemScalesImport.Click += new System.EventHandler(this.menuItemScalesImport_Click);
			// 
			// menuItemScalesExport
			// 
			this.menuItemScalesExport.Name = "menuItemScalesExport";
			this.menuItemScalesExport.Size = new System.Drawing.Size(215, 22);
			this.menuItemScalesExport.Text = "Экспорт весов в файл...";
			this.menuItemScalesExport.Click += new System.EventHandler(this.menuItemScalesExport_Click);
			// 
			// toolStripMenuItem10
			// 
			this.toolStripMenuItem10.Name = "toolStripMenuItem10";
			this.toolStripMenuItem10.Size = new System.Drawing.Size(212, 6);
			// 
			// menuItemExit
			// 
			this.menuItemExit.Name = "menuItemExit";
			this.menuItemExit.Size = new System.Drawing.Size(215, 22);
			this.menuItemExit.Text = "Выход";
			this.menuItemExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemScalesList,
            this.menuItemDataSyncLog,
            this.menuItemDataPumpLog,
            this.menuItemScaleMgrLog,
            this.toolStripMenuItem1,
            this.menuItemScaleColumns,
            this.toolStripMenuItem11,
            this.menuItemUpdateCurLog});
			this.menuItemView.Name = "menuItemView";
			this.menuItemView.Size = new System.Drawing.Size(38, 20);
			this.menuItemView.Text = "Вид";
			// 
			// menuItemScalesList
			// 
			this.menuItemScalesList.Image = ((System.Drawing.Image)(resources.GetObject("menuItemScalesList.Image")));
			this.menuItemScalesList.Name = "menuItemScalesList";
			this.menuItemScalesList.Size = new System.Drawing.Size(254, 22);
			this.menuItemScalesList.Text = "Весы";
			this.menuItemScalesList.Click += new System.EventHandler(this.menuScalesList_Click);
			// 
			// menuItemDataSyncLog
			// 
			this.menuItemDataSyncLog.Image = ((System.Drawing.Image)(resources.GetObject("menuItemDataSyncLog.Image")));
			this.menuItemDataSyncLog.ImageTransparentColor = System.Drawing.Color.Black;
			this.menuItemDataSyncLog.Name = "menuItemDataSyncLog";
			this.menuItemDataSyncLog.Size = new System.Drawing.Size(254, 22);
			this.menuItemDataSyncLog.Text = "Синхронизация с весами";
			this.menuItemDataSyncLog.Click += new System.EventHandler(this.menuDataSyncLog_Click);
			// 
			// menuItemDataPumpLog
			// 
			this.menuItemDataPumpLog.Image = ((System.Drawing.Image)(resources.GetObject("menuItemDataPumpLog.Image")));
			this.menuItemDataPumpLog.ImageTransparentColor = System.Drawing.Color.Black;
			this.menuItemDataPumpLog.Name = "menuItemDataPumpLog";
			this.menuItemDataPumpLog.Size = new System.Drawing.Size(254, 22);
			this.menuItemDataPumpLog.Text = "Синхронизация с бек-офисом";
			this.menuItemDataPumpLog.Click += new System.EventHandler(this.menuDataPumpLog_Click);
			// 
			// menuItemScaleMgrLog
			// 
			this.menuItemScaleMgrLog.Image = ((System.Drawing.Image)(resources.GetObject("menuItemScaleMgrLog.Image")));
			this.menuItemScaleMgrLog.ImageTransparentColor = System.Drawing.Color.Black;
			this.menuItemScaleMgrLog.Name = "menuItemScaleMgrLog";
			this.menuItemScaleMgrLog.Size = new System.Drawing.Size(254, 22);
			this.menuItemScaleMgrLog.Text = "Журнал менеджера весов";
			this.menuItemScaleMgrLog.Click += new System.EventHandler(this.menuScaleMgrLog_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(251, 6);
			// 
			// menuItemScaleColumns
			// 
			this.menuItemScaleColumns.Name = "menuItemScaleColumns";
			this.menuItemScaleColumns.Size = new System.Drawing.Size(254, 22);
			this.menuItemScaleColumns.Text = "Настройки отображения весов...";
			this.menuItemScaleColumns.Click += new System.EventHandler(this.menuItemScaleColumns_Click);
			// 
			// toolStripMenuItem11
			// 
			this.toolStripMenuItem11.Name = "toolStripMenuItem11";
			this.toolStripMenuItem11.Size = new System.Drawing.Size(251, 6);
			// 
			// menuItemUpdateCurLog
			// 
			this.menuItemUpdateCurLog.Name = "menuItemUpdateCurLog";
			this.menuItemUpdateCurLog.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.menuItemUpdateCurLog.Size = new System.Drawing.Size(254, 22);
			this.menuItemUpdateCurLog.Text = "Обновить журнал сообщений";
			this.menuItemUpdateCurLog.Click += new System.EventHandler(this.menuUpdateCurLog_Click);
			// 
			// menuItemService
			// 
			this.menuItemService.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemStart,
            this.menuItemStop,
            this.toolStripMenuItem2,
            this.menuItemClearOldRec,
            this.menuItemLock,
            this.toolStripMenuItem3,
            this.menuItemSettings});
			this.menuItemService.Name = "menuItemService";
			this.menuItemService.Size = new System.Drawing.Size(55, 20);
			this.menuItemService.Text = "Сервис";
			// 
			// menuItemStart
			// 
			this.menuItemStart.Image = ((System.Drawing.Image)(resources.GetObject("menuItemStart.Image")));
			this.menuItemStart.Name = "menuItemStart";
			this.menuItemStart.Size = new System.Drawing.Size(252, 22);
			this.menuItemStart.Text = "Старт";
			this.menuItemStart.Click += new System.EventHandler(this.menuItemStart_Click);
			// 
			// menuItemStop
			// 
			this.menuItemStop.Image = ((System.Drawing.Image)(resources.GetObject("menuItemStop.Image")));
			this.menuItemStop.Name = "menuItemStop";
			this.menuItemStop.Size = new System.Drawing.Size(252, 22);
			this.menuItemStop.Text = "Стоп";
			this.menuItemStop.Click += new System.EventHandler(this.menuItemStop_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(249, 6);
			// 
			// menuItemClearOldRec
			// 
			this.menuItemClearOldRec.Image = ((System.Drawing.Image)(resources.GetObject("menuItemClearOldRec.Image")));
			this.menuItemClearOldRec.Name = "menuItemClearOldRec";
			this.menuItemClearOldRec.Size = new System.Drawing.Size(252, 22);
			this.menuItemClearOldRec.Text = "Очистить устаревшие данные...";
			this.menuItemClearOldRec.Click += new System.EventHandler(this.menuItemClearOldRec_Click);
			// 
			// menuItemLock
			// 
			this.menuItemLock.Image = ((System.Drawing.Image)(resources.GetObject("menuItemLock.Image")));
			this.menuItemLock.Name = "menuItemLock";
			this.menuItemLock.Size = new System.Drawing.Size(252, 22);
			this.menuItemLock.Text = "Заблокировать";
			this.menuItemLock.Click += new System.EventHandler(this.menuItemLock_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(249, 6);
			// 
			// menuItemSettings
			// 
			this.menuItemSettings.Image = ((System.Drawing.Image)(resources.GetObject("menuItemSettings.Image")));
			this.menuItemSettings.Name = "menuItemSettings";
			this.menuItemSettings.Size = new System.Drawing.Size(252, 22);
			this.menuItemSettings.Text = "Параметры...";
			this.menuItemSettings.Click += new System.EventHandler(this.menuItemSettings_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemAbout,
            this.menuItemLicense});
			this.menuItemHelp.Name = "menuItemHelp";
			this.menuItemHelp.Size = new System.Drawing.Size(62, 20);
			this.menuItemHelp.Text = "Справка";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Image = ((System.Drawing.Image)(resources.GetObject("menuItemAbout.Image")));
			this.menuItemAbout.Name = "menuItemAbout";
			this.menuItemAbout.Size = new System.Drawing.Size(161, 22);
			this.menuItemAbout.Text = "О программе...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// menuItemLicense
			// 
			this.menuItemLicense.Name = "menuItemLicense";
			this.menuItemLicense.Size = new System.Drawing.Size(161, 22);
			this.menuItemLicense.Text = "Лицензия...";
			this.menuItemLicense.Click += new System.EventHandler(this.menuLicense_Click);
			// 
			// mainToolStrip
			// 
			this.mainToolStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnStart,
            this.btnStop,
            this.toolStripSeparator2,
            this.btnSettings,
            this.toolStripSeparator3,
            this.btnNewLog,
            this.btnLock,
            this.btnClearOldRec,
            this.toolStripSeparator6,
            this.btnAbout});
			this.mainToolStrip.Location = new System.Drawing.Point(0, 24);
			this.mainToolStrip.Name = "mainToolStrip";
			this.mainToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.mainToolStrip.Size = new System.Drawing.Size(792, 39);
			this.mainToolStrip.TabIndex = 5;
			this.mainToolStrip.Text = "toolStrip1";
			// 
			// btnStart
			// 
			this.btnStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
			this.btnStart.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(36, 36);
			this.btnStart.Text = "toolStripButton1";
			this.btnStart.ToolTipText = "Запустить сервис синхронизации";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnStop
			// 
			this.btnStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnStop.Enabled = false;
			this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
			this.btnStop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(36, 36);
			this.btnStop.Text = "toolStripButton2";
			this.btnStop.ToolTipText = "Остановить сервис синхронизации";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
			// 
			// btnSettings
			// 
			this.btnSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnSettings.Image = ((System.Drawing.Image)(resources.GetObject("btnSettings.Image")));
			this.btnSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Size = new System.Drawing.Size(36, 36);
			this.btnSettings.Text = "toolStripButton3";
			this.btnSettings.ToolTipText = "Настройки приложения";
			this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 39);
			// 
			// btnNewLog
			// 
			this.btnNewLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnNewLog.Image = ((System.Drawing.Image)(resources.GetObject("btnNewLog.Image")));
			this.btnNewLog.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnNewLog.Name = "btnNewLog";
			this.btnNewLog.Size = new System.Drawing.Size(36, 36);
			this.btnNewLog.Text = "toolStripButton4";
			this.btnNewLog.ToolTipText = "Начать новый файл логирования";
			this.btnNewLog.Click += new System.EventHandler(this.btnNewLog_Click);
			// 
			// btnLock
			// 
			this.btnLock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnLock.Image = ((System.Drawing.Image)(resources.GetObject("btnLock.Image")));
			this.btnLock.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnLock.Name = "btnLock";
			this.btnLock.Size = new System.Drawing.Size(36, 36);
			this.btnLock.Text = "toolStripButton1";
			this.btnLock.ToolTipText = "Заблокировать менеджер весов";
			this.btnLock.Click += new System.EventHandler(this.btnLock_Click);
			// 
			// btnClearOldRec
			// 
			this.btnClearOldRec.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnClearOldRec.Image = ((System.Drawing.Image)(resources.GetObject("btnClearOldRec.Image")));
			this.btnClearOldRec.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnClearOldRec.Name = "btnClearOldRec";
			this.btnClearOldRec.Size = new System.Drawing.Size(36, 36);
			this.btnClearOldRec.Text = "toolStripButton1";
			this.btnClearOldRec.ToolTipText = "Очистить устаревшие данные";
			this.btnClearOldRec.Click += new System.EventHandler(this.btnClearOldRec_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 39);
			// 
			// btnAbout
			// 
			this.btnAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnAbout.Image = ((System.Drawing.Image)(resources.GetObject("btnAbout.Image")));
			this.btnAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAbout.Name = "btnAbout";
			this.btnAbout.Size = new System.Drawing.Size(36, 36);
			this.btnAbout.Text = "toolStripButton1";
			this.btnAbout.ToolTipText = "О программе...";
			this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
			// 
			// sdeptMenuStrip
			// 
			this.sdeptMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sdeptMenuItemNewScales,
            this.toolStripSeparator4,
            this.sdeptMenuItemDeptSync,
            this.sdeptMenuItemDeptSyncClear,
            this.toolStripMenuItem8,
            this.sdeptMenuItemSAreaSync,
            this.sdeptMenuItemSAreaSyncClear,
            this.toolStripMenuItem7,
            this.sdeptMenuItemSDeptReloadData});
			this.sdeptMenuStrip.Name = "scalesGridMenu";
			this.sdeptMenuStrip.Size = new System.Drawing.Size(295, 154);
			// 
			// sdeptMenuItemNewScales
			// 
			this.sdeptMenuItemNewScales.Name = "sdeptMenuItemNewScales";
			this.sdeptMenuItemNewScales.Size = new System.Drawing.Size(294, 22);
			this.sdeptMenuItemNewScales.Text = "Новые весы...";
			this.sdeptMenuItemNewScales.Click += new System.EventHandler(this.sdeptMenuItemNewScales_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(291, 6);
			// 
			// sdeptMenuItemDeptSync
			// 
			this.sdeptMenuItemDeptSync.Name = "sdeptMenuItemDeptSync";
			this.sdeptMenuItemDeptSync.Size = new System.Drawing.Size(294, 22);
			this.sdeptMenuItemDeptSync.Text = "Синхронизировать весы отдела";
			this.sdeptMenuItemDeptSync.Click += new System.EventHandler(this.sdeptMenuItemDeptSync_Click);
			// 
			// sdeptMenuItemDeptSyncClear
			// 
			this.sdeptMenuItemDeptSyncClear.Name = "sdeptMenuItemDeptSyncClear";
			this.sdeptMenuItemDeptSyncClear.Size = new System.Drawing.Size(294, 22);
			this.sdeptMenuItemDeptSyncClear.Text = "Перезаписать весы отдела...";
			this.sdeptMenuItemDeptSyncClear.Click += new System.EventHandler(this.sdeptMenuItemDeptSyncClear_Click);
			// 
			// toolStripMenuItem8
			// 
			this.toolStripMenuItem8.Name = "toolStripMenuItem8";
			this.toolStripMenuItem8.Size = new System.Drawing.Size(291, 6);
			// 
			// sdeptMenuItemSAreaSync
			// 
			this.sdeptMenuItemSAreaSync.Name = "sdeptMenuItemSAreaSync";
			this.sdeptMenuItemSAreaSync.Size = new System.Drawing.Size(294, 22);
			this.sdeptMenuItemSAreaSync.Text = "Синхронизировать весы торг. площадки";
			this.sdeptMenuItemSAreaSync.Click += new System.EventHandler(this.sdeptMenuItemSAreaSync_Click);
			// 
			// sdeptMenuItemSAreaSyncClear
			// 
			this.sdeptMenuItemSAreaSyncClear.Name = "sdeptMenuItemSAreaSyncClear";
			this.sdeptMenuItemSAreaSyncClear.Size = new System.Drawing.Size(294, 22);
			this.sdeptMenuItemSAreaSyncClear.Text = "Перезаписать весы торг. площадки ...";
			this.sdeptMenuItemSAreaSyncClear.Click += new System.EventHandler(this.sdeptMenuItemSAreaSyncClear_Click);
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(291, 6);
			// 
			// sdeptMenuItemSDeptReloadData
			// 
			this.sdeptMenuItemSDeptReloadData.Name = "sdeptMenuItemSDeptReloadData";
			this.sdeptMenuItemSDeptReloadData.Size = new System.Drawing.Size(294, 22);
			this.sdeptMenuItemSDeptReloadData.Text = "Переподготовить данные отдела...";
			this.sdeptMenuItemSDeptReloadData.Click += new System.EventHandler(this.sdeptMenuItemSDeptReloadData_Click);
			// 
			// sareaMenuStrip
			// 
			this.sareaMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sareaMenuItemNewScales,
            this.toolStripSeparator5,
            this.sareaMenuItemAreaSyncScales,
            this.sareaMenuItemAreaSyncScalesClear,
            this.toolStripMenuItem9,
            this.sareaMenuItemSAreaReloadData});
			this.sareaMenuStrip.Name = "scalesGridMenu";
			this.sareaMenuStrip.Size = new System.Drawing.Size(316, 104);
			// 
			// sareaMenuItemNewScales
			// 
			this.sareaMenuItemNewScales.Name = "sareaMenuItemNewScales";
			this.sareaMenuItemNewScales.Size = new System.Drawing.Size(315, 22);
			this.sareaMenuItemNewScales.Text = "Новые весы...";
			this.sareaMenuItemNewScales.Click += new System.EventHandler(this.sareaMenuItemNewScales_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(312, 6);
			// 
			// sareaMenuItemAreaSyncScales
			// 
			this.sareaMenuItemAreaSyncScales.Name = "sareaMenuItemAreaSyncScales";
			this.sareaMenuItemAreaSyncScales.Size = new System.Drawing.Size(315, 22);
			this.sareaMenuItemAreaSyncScales.Text = "Синхронизировать весы торг. площадки";
			this.sareaMenuItemAreaSyncScales.Click += new System.EventHandler(this.sareaMenuItemAreaSyncScales_Click);
			// 
			// sareaMenuItemAreaSyncScalesClear
			// 
			this.sareaMenuItemAreaSyncScalesClear.Name = "sareaMenuItemAreaSyncScalesClear";
			this.sareaMenuItemAreaSyncScalesClear.Size = new System.Drawing.Size(315, 22);
			this.sareaMenuItemAreaSyncScalesClear.Text = "Перезаписать весы торг. площадки ...";
			this.sareaMenuItemAreaSyncScalesClear.Click += new System.EventHandler(this.sareaMenuItemAreaSyncScalesClear_Click);
			// 
			// toolStripMenuItem9
			// 
			this.toolStripMenuItem9.Name = "toolStripMenuItem9";
			this.toolStripMenuItem9.Size = new System.Drawing.Size(312, 6);
			// 
			// sareaMenuItemSAreaReloadData
			// 
			this.sareaMenuItemSAreaReloadData.Name = "sareaMenuItemSAreaReloadData";
			this.sareaMenuItemSAreaReloadData.Size = new System.Drawing.Size(315, 22);
			this.sareaMenuItemSAreaReloadData.Text = "Переподготовить данные торг. площадки...";
			this.sareaMenuItemSAreaReloadData.Click += new System.EventHandler(this.sareaMenuItemSAreaReloadData_Click);
			// 
			// sareaMenuStripShort
			// 
			this.sareaMenuStripShort.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sareaShortMenuItemNewScales});
			this.sareaMenuStripShort.Name = "scalesGridMenu";
			this.sareaMenuStripShort.Size = new System.Drawing.Size(159, 26);
			// 
			// sareaShortMenuItemNewScales
			// 
			this.sareaShortMenuItemNewScales.Name = "sareaShortMenuItemNewScales";
			this.sareaShortMenuItemNewScales.Size = new System.Drawing.Size(158, 22);
			this.sareaShortMenuItemNewScales.Text = "Новые весы...";
			this.sareaShortMenuItemNewScales.Click += new System.EventHandler(this.sareaShortMenuItemNewScales_Click);
			// 
			// logInfoMenuStrip
			// 
			this.logInfoMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logInfoMenuItemClearMsg,
            this.logInfoMenuItemCopyMsg});
			this.logInfoMenuStrip.Name = "logInfoMenuStrip";
			this.logInfoMenuStrip.Size = new System.Drawing.Size(212, 48);
			// 
			// logInfoMenuItemClearMsg
			// 
			this.logInfoMenuItemClearMsg.Name = "logInfoMenuItemClearMsg";
			this.logInfoMenuItemClearMsg.Size = new System.Drawing.Size(211, 22);
			this.logInfoMenuItemClearMsg.Text = "Очистить сообщения";
			this.logInfoMenuItemClearMsg.Click += new System.EventHandler(this.logInfoMenuItemClearMsg_Click);
			// 
			// logInfoMenuItemCopyMsg
			// 
			this.logInfoMenuItemCopyMsg.Name = "logInfoMenuItemCopyMsg";
			this.logInfoMenuItemCopyMsg.Size = new System.Drawing.Size(211, 22);
			this.logInfoMenuItemCopyMsg.Text = "Скопировать сообщения";
			this.logInfoMenuItemCopyMsg.Click += new System.EventHandler(this.logInfoMenuItemCopyMsg_Click);
			// 
			// scalesSaveFileDialog
			// 
			this.scalesSaveFileDialog.FileName = "Scales";
			this.scalesSaveFileDialog.Filter = "Файл весов (*.scl)|*.scl|Все файлы (*.*)|*.*";
			this.scalesSaveFileDialog.Title = "Экспорт весов";
			// 
			// scalesOpenFileDialog
			// 
			this.scalesOpenFileDialog.Filter = "Файл весов (*.scl)|*.scl|Все файлы (*.*)|*.*";
			this.scalesOpenFileDialog.Title = "Импорт весов";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 533);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.mainToolStrip);
			this.Controls.Add(this.mainMenuStrip);
			this.Controls.Add(this.panel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(640, 460);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Менеджер весов";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			this.Click += new System.EventHandler(this.btnScalesNew_Click);
			this.Move += new System.EventHandler(this.MainForm_Move);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusIcon)).EndInit();
			this.panel3.ResumeLayout(false);
			this.tabControlMain.ResumeLayout(false);
			this.tabScales.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.splitMain.Panel1.ResumeLayout(false);
			this.splitMain.Panel2.ResumeLayout(false);
			this.splitMain.Panel2.PerformLayout();
			this.splitMain.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctlScalesList)).EndInit();
			this.scalesMenuStrip.ResumeLayout(false);
			this.tabScalesLog.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctlSyncLog)).EndInit();
			this.panel6.ResumeLayout(false);
			this.panel6.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tabPumpLog.ResumeLayout(false);
			this.panel9.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctlPumpLog)).EndInit();
			this.panel8.ResumeLayout(false);
			this.panel8.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.tabScaleMgrLog.ResumeLayout(false);
			this.panel11.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctlScaleMgrLog)).EndInit();
			this.panel10.ResumeLayout(false);
			this.panel10.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.trayMenuStrip.ResumeLayout(false);
			this.mainMenuStrip.ResumeLayout(false);
			this.mainMenuStrip.PerformLayout();
			this.mainToolStrip.ResumeLayout(false);
			this.mainToolStrip.PerformLayout();
			this.sdeptMenuStrip.ResumeLayout(false);
			this.sareaMenuStrip.ResumeLayout(false);
			this.sareaMenuStripShort.ResumeLayout(false);
			this.logInfoMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion
    }
}
