using QuaneRen.MP2003.MobileDataServer.Proxy;
namespace QuaneRen.MP2003.MobileDataServer
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.msMain = new System.Windows.Forms.MenuStrip();
            this.tsmiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNewLog = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiQuit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiService = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiStart = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiStop = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiLockStation = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsbtnStart = new System.Windows.Forms.ToolStripButton();
            this.tsbtnStop = new System.Windows.Forms.ToolStripButton();
            this.tsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnSettings = new System.Windows.Forms.ToolStripButton();
            this.tsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnNewLog = new System.Windows.Forms.ToolStripButton();
            this.tsbtnLockStation = new System.Windows.Forms.ToolStripButton();
            this.tsSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnAbout = new System.Windows.Forms.ToolStripButton();
            this.tbcMain = new System.Windows.Forms.TabControl();
            this.tbpConnections = new System.Windows.Forms.TabPage();
            this.dtgvConnections = new System.Windows.Forms.DataGridView();
            this.clmnNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clmnParameters = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmsConnections = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAddConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChangeConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiRemoveConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.bsConnections = new System.Windows.Forms.BindingSource(this.components);
            this.imglstTabs = new System.Windows.Forms.ImageList(this.components);
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.gbxConnectionsParameters = new System.Windows.Forms.GroupBox();
            this.lblRunningConnections = new System.Windows.Forms.Label();
            this.lblConnectionsAmount = new System.Windows.Forms.Label();
            this.chckbxBlockConnection = new System.Windows.Forms.CheckBox();
            this.btnRemoveConnection = new System.Windows.Forms.Button();
            this.btnChangeConnection = new System.Windows.Forms.Button();
            this.btnAddConnection = new System.Windows.Forms.Button();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsNotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiMinimize = new System.Windows.Forms.ToolStripMenuItem();
            this.msMain.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.tbcMain.SuspendLayout();
            this.tbpConnections.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dtgvConnections)).BeginInit();
            this.cmsConnections.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsConnections)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            this.gbxConnectionsParameters.SuspendLayout();
            this.cmsNotifyIcon.SuspendLayout();
            this.SuspendLayout();
            // 
            // msMain
            // 
            this.msMain.BackColor = System.Drawing.SystemColors.Control;
            this.msMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiFile,
            this.tsmiService,
            this.tsmiHelp});
            this.msMain.Location = new System.Drawing.Point(0, 0);
            this.msMain.Name = "msMain";
            this.msMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.msMain.Size = new System.Drawing.Size(762, 24);
            this.msMain.TabIndex = 0;
            this.msMain.Text = "menuStrip1";
            // 
            // tsmiFile
            // 
            this.tsmiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewLog,
            this.tsmiSeparator1,
            this.tsmiQuit});
            this.tsmiFile.Name = "tsmiFile";
            this.tsmiFile.Size = new System.Drawing.Size(45, 20);
            this.tsmiFile.Text = "Файл";
            // 
            // tsmiNewLog
            // 
            this.tsmiNewLog.Image = ((System.Drawing.Image)(resources.GetObject("tsmiNewLog.Image")));
            this.tsmiNewLog.Name = "tsmiNewLog";
            this.tsmiNewLog.Size = new System.Drawing.Size(254, 22);
            this.tsmiNewLog.Text = "Начать новый файл логирования";
            this.tsmiNewLog.Click += new System.EventHandler(this.tsmiNewLog_Click);
            // 
            // tsmiSeparator1
            // 
            this.tsmiSeparator1.Name = "tsmiSeparator1";
            this.tsmiSeparator1.Size = new System.Drawing.Size(251, 6);
            // 
            // tsmiQuit
            // 
            this.tsmiQuit.Name = "tsmiQuit";
            this.tsmiQuit.Size = new System.Drawing.Size(254, 22);
            this.tsmiQuit.Text = "Выход";
            this.tsmiQuit.Click += new System.EventHandler(this.tsmiQuit_Click);
            // 
            // tsmiService
            // 
            this.tsmiService.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiStart,
            this.tsmiStop,
            this.tsmiSeparator2,
            this.tsmiLockStation,
            this.tsmiSeparator4,
            this.tsmiSettings});
            this.tsmiService.Name = "tsmiService";
            this.tsmiService.Size = new System.Drawing.Size(55, 20);
            this.tsmiService.Text = "Сервис";
            // 
            // tsmiStart
            // 
            this.tsmiStart.Image = ((System.Drawing.Image)(resources.GetObject("tsmiStart.Image")));
            this.tsmiStart.Name = "tsmiStart";
            this.tsmiStart.Size = new System.Drawing.Size(204, 22);
            this.tsmiStart.Text = "Старт";
            this.tsmiStart.Click += new System.EventHandler(this.tsmiStart_Click);
            // 
            // tsmiStop
            // 
            this.tsmiStop.Image = ((System.Drawing.Image)(resources.GetObject("tsmiStop.Image")));
            this.tsmiStop.Name = "tsmiStop";
            this.tsmiStop.Size = new System.Drawing.Size(204, 22);
            this.tsmiStop.Text = "Стоп";
            this.tsmiStop.Click += new System.EventHandler(this.tsmiStop_Click);
            // 
            // tsmiSeparator2
            // 
            this.tsmiSeparator2.Name = "tsmiSeparator2";
            this.tsmiSeparator2.Size = new System.Drawing.Size(201, 6);
            // 
            // tsmiLockStation
            // 
            this.tsmiLockStation.Image = ((System.Drawing.Image)(resources.GetObject("tsmiLockStation.Image")));
            this.tsmiLockStation.Name = "tsmiLockStation";
            this.tsmiLockStation.Size = new System.Drawing.Size(204, 22);
            this.tsmiLockStation.Text = "Заблокировать";
            this.tsmiLockStation.Click += new System.EventHandler(this.tsmiLockStation_Click);
            // 
            // tsmiSeparator4
            // 
            this.tsmiSeparator4.Name = "tsmiSeparator4";
            this.tsmiSeparator4.Size = new System.Drawing.Size(201, 6);
            // 
            // tsmiSettings
            // 
            this.tsmiSettings.Image = ((System.Drawing.Image)(resources.GetObject("tsmiSettings.Image")));
            this.tsmiSettings.Name = "tsmiSettings";
            this.tsmiSettings.Size = new System.Drawing.Size(204, 22);
            this.tsmiSettings.Text = "Настройки приложения";
            this.tsmiSettings.Click += new System.EventHandler(this.tsmiSettings_Click);
            // 
            // tsmiHelp
            // 
            this.tsmiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAbout});
            this.tsmiHelp.Name = "tsmiHelp";
            this.tsmiHelp.Size = new System.Drawing.Size(62, 20);
            this.tsmiHelp.Text = "Справка";
            // 
            // tsmiAbout
            // 
            this.tsmiAbout.Image = ((System.Drawing.Image)(resources.GetObject("tsmiAbout.Image")));
            this.tsmiAbout.Name = "tsmiAbout";
            this.tsmiAbout.Size = new System.Drawing.Size(161, 22);
            this.tsmiAbout.Text = "О программе...";
            this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
            // 
            // tsMain
            // 
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnStart,
            this.tsbtnStop,
            this.tsSeparator1,
            this.tsbtnSettings,
            this.tsSeparator2,
            this.tsbtnNewLog,
            this.tsbtnLockStation,
            this.tsSeparator3,
            this.tsbtnAbout});
            this.tsMain.Location = new System.Drawing.Point(0, 24);
            this.tsMain.Name = "tsMain";
            this.tsMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.tsMain.Size = new System.Drawing.Size(762, 39);
            this.tsMain.TabIndex = 1;
            this.tsMain.Text = "toolStrip1";
            // 
            // tsbtnStart
            // 
            this.tsbtnStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnStart.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnStart.Image")));
            this.tsbtnStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnStart.Name = "tsbtnStart";
            this.tsbtnStart.Size = new System.Drawing.Size(36, 36);
            this.tsbtnStart.Text = "Запуск";
            this.tsbtnStart.Click += new System.EventHandler(this.tsbtnStart_Click);
            // 
            // tsbtnStop
            // 
            this.tsbtnStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnStop.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnStop.Image")));
            this.tsbtnStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnStop.Name = "tsbtnStop";
            this.tsbtnStop.Size = new System.Drawing.Size(36, 36);
            this.tsbtnStop.Text = "Останов";
            this.tsbtnStop.Click += new System.EventHandler(this.tsbtnStop_Click);
            // 
            // tsSeparator1
            // 
            this.tsSeparator1.Name = "tsSeparator1";
            this.tsSeparator1.Size = new System.Drawing.Size(6, 39);
            // 
            // tsbtnSettings
            // 
            this.tsbtnSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnSettings.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnSettings.Image")));
            this.tsbtnSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSettings.Name = "tsbtnSettings";
            this.tsbtnSettings.Size = new System.Drawing.Size(36, 36);
            this.tsbtnSettings.Text = "Натройки приложения";
            this.tsbtnSettings.Click += new System.EventHandler(this.tsbtnSettings_Click);
            // 
            // tsSeparator2
            // 
            this.tsSeparator2.Name = "tsSeparator2";
            this.tsSeparator2.Size = new System.Drawing.Size(6, 39);
            // 
            // tsbtnNewLog
            // 
            this.tsbtnNewLog.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnNewLog.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnNewLog.Image")));
            this.tsbtnNewLog.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnNewLog.Name = "tsbtnNewLog";
            this.tsbtnNewLog.Size = new System.Drawing.Size(36, 36);
            this.tsbtnNewLog.Text = "Начать новый файл логирования";
            this.tsbtnNewLog.Click += new System.EventHandler(this.tsbtnNewLog_Click);
            // 
            // tsbtnLockStation
            // 
            this.tsbtnLockStation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnLockStation.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnLockStation.Image")));
            this.tsbtnLockStation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnLockStation.Name = "tsbtnLockStation";
            this.tsbtnLockStation.Size = new System.Drawing.Size(36, 36);
            this.tsbtnLockStation.Text = "Заблокировать PDT порт";
            this.tsbtnLockStation.Click += new System.EventHandler(this.tsbtnLockStation_Click);
            // 
            // tsSeparator3
            // 
            this.tsSeparator3.Name = "tsSeparator3";
            this.tsSeparator3.Size = new System.Drawing.Size(6, 39);
            // 
            // tsbtnAbout
            // 
            this.tsbtnAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtnAbout.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnAbout.Image")));
            this.tsbtnAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnAbout.Name = "tsbtnAbout";
            this.tsbtnAbout.Size = new System.Drawing.Size(36, 36);
            this.tsbtnAbout.Text = "О программе...";
            this.tsbtnAbout.Click += new System.EventHandler(this.tsbtnAbout_Click);
            // 
            // tbcMain
            // 
            this.tbcMain.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tbcMain.Controls.Add(this.tbpConnections);
            this.tbcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbcMain.HotTrack = true;
            this.tbcMain.ImageList = this.imglstTabs;
            this.tbcMain.Location = new System.Drawing.Point(0, 0);
            this.tbcMain.Name = "tbcMain";
            this.tbcMain.SelectedIndex = 0;
            this.tbcMain.ShowToolTips = true;
            this.tbcMain.Size = new System.Drawing.Size(762, 268);
            this.tbcMain.TabIndex = 2;
            // 
            // tbpConnections
            // 
            this.tbpConnections.Controls.Add(this.dtgvConnections);
            this.tbpConnections.ImageIndex = 0;
            this.tbpConnections.Location = new System.Drawing.Point(4, 26);
            this.tbpConnections.Name = "tbpConnections";
            this.tbpConnections.Padding = new System.Windows.Forms.Padding(3);
            this.tbpConnections.Size = new System.Drawing.Size(754, 238);
            this.tbpConnections.TabIndex = 0;
            this.tbpConnections.Text = "Подключения";
            this.tbpConnections.ToolTipText = "Подключения";
            this.tbpConnections.UseVisualStyleBackColor = true;
            // 
            // dtgvConnections
            // 
            this.dtgvConnections.AllowUserToAddRows = false;
            this.dtgvConnections.AllowUserToDeleteRows = false;
            this.dtgvConnections.AllowUserToOrderColumns = true;
            this.dtgvConnections.AllowUserToResizeColumns = false;
            this.dtgvConnections.AllowUserToResizeRows = false;
            this.dtgvConnections.AutoGenerateColumns = false;
            this.dtgvConnections.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dtgvConnections.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmnNumber,
            this.clmnType,
            this.clmnState,
            this.clmnParameters});
            this.dtgvConnections.ContextMenuStrip = this.cmsConnections;
            this.dtgvConnections.DataSource = this.bsConnections;
            this.dtgvConnections.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtgvConnections.Location = new System.Drawing.Point(3, 3);
            this.dtgvConnections.MultiSelect = false;
            this.dtgvConnections.Name = "dtgvConnections";
            this.dtgvConnections.ReadOnly = true;
            this.dtgvConnections.RowHeadersVisible = false;
            this.dtgvConnections.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dtgvConnections.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dtgvConnections.Size = new System.Drawing.Size(748, 232);
            this.dtgvConnections.TabIndex = 0;
            this.dtgvConnections.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dtgvConnections_RowsAdded);
            this.dtgvConnections.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dtgvConnections_CellMouseDoubleClick);
            this.dtgvConnections.CurrentCellChanged += new System.EventHandler(this.dtgvConnections_CurrentCellChanged);
            this.dtgvConnections.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dtgvConnections_RowsRemoved);
            // 
            // clmnNumber
            // 
            this.clmnNumber.HeaderText = "№";
            this.clmnNumber.Name = "clmnNumber";
            this.clmnNumber.ReadOnly = true;
            this.clmnNumber.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clmnNumber.Visible = false;
            this.clmnNumber.Width = 50;
            // 
            // clmnType
            // 
            this.clmnType.HeaderText = "Тип подключения";
            this.clmnType.Name = "clmnType";
            this.clmnType.ReadOnly = true;
            this.clmnType.Width = 200;
            // 
            // clmnState
            // 
            this.clmnState.HeaderText = "Состояние";
            this.clmnState.Name = "clmnState";
            this.clmnState.ReadOnly = true;
            this.clmnState.Width = 300;
            // 
            // clmnParameters
            // 
            this.clmnParameters.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clmnParameters.HeaderText = "Параметры";
            this.clmnParameters.Name = "clmnParameters";
            this.clmnParameters.ReadOnly = true;
            // 
            // cmsConnections
            // 
            this.cmsConnections.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAddConnection,
            this.tsmiChangeConnection,
            this.tsmiSeparator3,
            this.tsmiRemoveConnection});
            this.cmsConnections.Name = "cmsConnections";
            this.cmsConnections.Size = new System.Drawing.Size(165, 76);
            // 
            // tsmiAddConnection
            // 
            this.tsmiAddConnection.Name = "tsmiAddConnection";
            this.tsmiAddConnection.Size = new System.Drawing.Size(164, 22);
            this.tsmiAddConnection.Text = "Добавить";
            this.tsmiAddConnection.Click += new System.EventHandler(this.tsmiAddConnection_Click);
            // 
            // tsmiChangeConnection
            // 
            this.tsmiChangeConnection.Name = "tsmiChangeConnection";
            this.tsmiChangeConnection.Size = new System.Drawing.Size(164, 22);
            this.tsmiChangeConnection.Text = "Редактировать";
            this.tsmiChangeConnection.Click += new System.EventHandler(this.tsmiChangeConnection_Click);
            // 
            // tsmiSeparator3
            // 
            this.tsmiSeparator3.Name = "tsmiSeparator3";
            this.tsmiSeparator3.Size = new System.Drawing.Size(161, 6);
            // 
            // tsmiRemoveConnection
            // 
            this.tsmiRemoveConnection.Name = "tsmiRemoveConnection";
            this.tsmiRemoveConnection.Size = new System.Drawing.Size(164, 22);
            this.tsmiRemoveConnection.Text = "Удалить";
            this.tsmiRemoveConnection.Click += new System.EventHandler(this.tsmiRemoveConnection_Click);
            // 
            // imglstTabs
            // 
            this.imglstTabs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstTabs.ImageStream")));
            this.imglstTabs.TransparentColor = System.Drawing.Color.Transparent;
            this.imglstTabs.Images.SetKeyName(0, "conn.ico");
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tbcMain);
            this.pnlMain.Controls.Add(this.pnlStatus);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 63);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(762, 390);
            this.pnlMain.TabIndex = 3;
            // 
            // pnlStatus
            // 
            this.pnlStatus.Controls.Add(this.gbxConnectionsParameters);
            this.pnlStatus.Controls.Add(this.btnRemoveConnection);
            this.pnlStatus.Controls.Add(this.btnChangeConnection);
            this.pnlStatus.Controls.Add(this.btnAddConnection);
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.Location = new System.Drawing.Point(0, 268);
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(762, 122);
            this.pnlStatus.TabIndex = 3;
            // 
            // gbxConnectionsParameters
            // 
            this.gbxConnectionsParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gbxConnectionsParameters.Controls.Add(this.lblRunningConnections);
            this.gbxConnectionsParameters.Controls.Add(this.lblConnectionsAmount);
            this.gbxConnectionsParameters.Controls.Add(this.chckbxBlockConnection);
            this.gbxConnectionsParameters.Location = new System.Drawing.Point(12, 1);
            this.gbxConnectionsParameters.Name = "gbxConnectionsParameters";
            this.gbxConnectionsParameters.Size = new System.Drawing.Size(200, 80);
            this.gbxConnectionsParameters.TabIndex = 6;
            this.gbxConnectionsParameters.TabStop = false;
            // 
            // lblRunningConnections
            // 
            this.lblRunningConnections.AutoSize = true;
            this.lblRunningConnections.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblRunningConnections.Location = new System.Drawing.Point(140, 56);
            this.lblRunningConnections.Name = "lblRunningConnections";
            this.lblRunningConnections.Size = new System.Drawing.Size(14, 13);
            this.lblRunningConnections.TabIndex = 2;
            this.lblRunningConnections.Text = "0";
            // 
            // lblConnectionsAmount
            // 
            this.lblConnectionsAmount.Location = new System.Drawing.Point(8, 56);
            this.lblConnectionsAmount.Name = "lblConnectionsAmount";
            this.lblConnectionsAmount.Size = new System.Drawing.Size(136, 16);
            this.lblConnectionsAmount.TabIndex = 1;
            this.lblConnectionsAmount.Text = "Запущено подключений:";
            // 
            // chckbxBlockConnection
            // 
            this.chckbxBlockConnection.AutoSize = true;
            this.chckbxBlockConnection.Location = new System.Drawing.Point(8, 16);
            this.chckbxBlockConnection.Name = "chckbxBlockConnection";
            this.chckbxBlockConnection.Size = new System.Drawing.Size(176, 17);
            this.chckbxBlockConnection.TabIndex = 0;
            this.chckbxBlockConnection.Text = "Подключение заблокировано";
            this.chckbxBlockConnection.CheckedChanged += new System.EventHandler(this.chckbxBlockConnection_CheckedChanged);
            // 
            // btnRemoveConnection
            // 
            this.btnRemoveConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemoveConnection.Location = new System.Drawing.Point(212, 87);
            this.btnRemoveConnection.Name = "btnRemoveConnection";
            this.btnRemoveConnection.Size = new System.Drawing.Size(80, 23);
            this.btnRemoveConnection.TabIndex = 9;
            this.btnRemoveConnection.Text = "Удалить";
            this.btnRemoveConnection.Click += new System.EventHandler(this.btnRemoveConnection_Click);
            // 
            // btnChangeConnection
            // 
            this.btnChangeConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnChangeConnection.Location = new System.Drawing.Point(100, 87);
            this.btnChangeConnection.Name = "btnChangeConnection";
            this.btnChangeConnection.Size = new System.Drawing.Size(104, 23);
            this.btnChangeConnection.TabIndex = 8;
            this.btnChangeConnection.Text = "Редактировать";
            this.btnChangeConnection.Click += new System.EventHandler(this.btnChangeConnection_Click);
            // 
            // btnAddConnection
            // 
            this.btnAddConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAddConnection.Location = new System.Drawing.Point(12, 87);
            this.btnAddConnection.Name = "btnAddConnection";
            this.btnAddConnection.Size = new System.Drawing.Size(80, 23);
            this.btnAddConnection.TabIndex = 7;
            this.btnAddConnection.Text = "Добавить";
            this.btnAddConnection.Click += new System.EventHandler(this.btnAddConnection_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyIcon.BalloonTipText = "PDT порт";
            this.notifyIcon.BalloonTipTitle = "Title";
            this.notifyIcon.ContextMenuStrip = this.cmsNotifyIcon;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "PDT порт";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // cmsNotifyIcon
            // 
            this.cmsNotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiRestore,
            this.tsmiMinimize});
            this.cmsNotifyIcon.Name = "ctxmsNotifyIcon";
            this.cmsNotifyIcon.Size = new System.Drawing.Size(151, 48);
            // 
            // tsmiRestore
            // 
            this.tsmiRestore.Name = "tsmiRestore";
            this.tsmiRestore.Size = new System.Drawing.Size(150, 22);
            this.tsmiRestore.Text = "Востановить";
            this.tsmiRestore.Click += new System.EventHandler(this.tsmiRestore_Click);
            // 
            // tsmiMinimize
            // 
            this.tsmiMinimize.Name = "tsmiMinimize";
            this.tsmiMinimize.Size = new System.Drawing.Size(150, 22);
            this.tsmiMinimize.Text = "Свернуть";
            this.tsmiMinimize.Click += new System.EventHandler(this.tsmiMinimize_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(762, 453);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.msMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msMain;
            this.MinimumSize = new System.Drawing.Size(770, 480);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PDT порт";
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.msMain.ResumeLayout(false);
            this.msMain.PerformLayout();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.tbcMain.ResumeLayout(false);
            this.tbpConnections.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dtgvConnections)).EndInit();
            this.cmsConnections.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bsConnections)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlStatus.ResumeLayout(false);
            this.gbxConnectionsParameters.ResumeLayout(false);
            this.gbxConnectionsParameters.PerformLayout();
            this.cmsNotifyIcon.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip msMain;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton tsbtnStart;
        private System.Windows.Forms.ToolStripButton tsbtnStop;
        private System.Windows.Forms.ToolStripSeparator tsSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtnSettings;
        private System.Windows.Forms.ToolStripSeparator tsSeparator2;
        private System.Windows.Forms.ToolStripButton tsbtnNewLog;
        private System.Windows.Forms.ToolStripButton tsbtnLockStation;
        private System.Windows.Forms.ToolStripSeparator tsSeparator3;
        private System.Windows.Forms.ToolStripButton tsbtnAbout;
        private System.Windows.Forms.ToolStripMenuItem tsmiFile;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewLog;
        private System.Windows.Forms.ToolStripSeparator tsmiSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiQuit;
        private System.Windows.Forms.ToolStripMenuItem tsmiService;
        private System.Windows.Forms.ToolStripMenuItem tsmiStart;
        private System.Windows.Forms.ToolStripMenuItem tsmiStop;
        private System.Windows.Forms.ToolStripSeparator tsmiSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmiLockStation;
        private System.Windows.Forms.ToolStripSeparator tsmiSeparator4;
        private System.Windows.Forms.ToolStripMenuItem tsmiHelp;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbout;
        private System.Windows.Forms.TabControl tbcMain;
        private System.Windows.Forms.TabPage tbpConnections;
        private System.Windows.Forms.ImageList imglstTabs;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlStatus;
        private System.Windows.Forms.DataGridView dtgvConnections;
        private System.Windows.Forms.Button btnRemoveConnection;
        private System.Windows.Forms.Button btnChangeConnection;
        private System.Windows.Forms.Button btnAddConnection;
        private System.Windows.Forms.GroupBox gbxConnectionsParameters;
        private System.Windows.Forms.Label lblRunningConnections;
        private System.Windows.Forms.Label lblConnectionsAmount;
        private System.Windows.Forms.CheckBox chckbxBlockConnection;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip cmsNotifyIcon;
        private System.Windows.Forms.ToolStripMenuItem tsmiRestore;
        private System.Windows.Forms.ToolStripMenuItem tsmiMinimize;
        private System.Windows.Forms.BindingSource bsConnections;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnType;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnState;
        private System.Windows.Forms.DataGridViewTextBoxColumn clmnParameters;
        private System.Windows.Forms.ContextMenuStrip cmsConnections;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddConnection;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeConnection;
        private System.Windows.Forms.ToolStripSeparator tsmiSeparator3;
        private System.Windows.Forms.ToolStripMenuItem tsmiRemoveConnection;
    }
}
