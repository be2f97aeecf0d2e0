/*
 * A modal settings dialog that loads an MPSettings object, copies its values into five tabs of
 * controls, and writes edited values back when the user accepts. Execute takes the settings,
 * records the sales-area list and local database values as they were, fills the controls through
 * ShowSettings, then shows the form. Pressing OK closes the form with DialogResult.OK, and the
 * Closing handler runs OnOk. OnOk validates the input, copies the controls into appSettings and
 * saves everything in one DBAccessor transaction; if any step fails, the close is cancelled. Some
 * buttons write their dialog results straight into appSettings before OK is pressed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals;
using QuaneRen.Globals.DataGridStyles;

namespace QuaneRen.MP2003.ScaleManager
{
	internal class SettingsForm : System.Windows.Forms.Form
	{
		#region Fields

		/// <summary>
		/// Assigned only in Execute, and nearly every other method dereferences it, so Execute must
		/// run before the form is shown or any handler fires.
		/// </summary>
		private MPSettings appSettings = null;

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.TabControl ctlSDept;
		private System.Windows.Forms.TabPage tabCommon;
		private System.Windows.Forms.TextBox ctlLogMaxSize;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox ctlWaitBeforeConnect;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button changeSArea;
		private System.Windows.Forms.TextBox ctlSalesArea;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox ctlSystemID;
		private System.Windows.Forms.TextBox ctlSystemName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox ctlAutoRunSrv;
		
		private System.Windows.Forms.TabPage tabDatabase;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox ctlLogClearPeriod;
		private System.Windows.Forms.Button btnScheduler;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label ctlLocalDbVer;
		private System.Windows.Forms.TextBox ctlLogin;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox ctlBaseName;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox ctlSrvLocation;
		private System.Windows.Forms.Label lblSrvLocation;
		private System.Windows.Forms.TextBox ctlLocalDBType;
		private System.Windows.Forms.Button btnChangeLocalDB;
		private System.Windows.Forms.Label lblbase2;
		private System.Windows.Forms.TabPage tabSync;
		private System.Windows.Forms.TabPage tabPump;
		private System.Windows.Forms.ComboBox ctlPumpProfile;
		private System.Windows.Forms.Label lblPump13;
		private System.Windows.Forms.CheckBox ctlUseDataPump;
		private System.Windows.Forms.GroupBox groupBoxPump;
		private System.Windows.Forms.Button btnTestExtConn;
		private System.Windows.Forms.Button btnExtMore;
		private System.Windows.Forms.ComboBox ctlExtBaseType;
		private System.Windows.Forms.Label lblPump2;
		private System.Windows.Forms.DataGrid ctlPumpParams;
		private System.Windows.Forms.GroupBox groupBoxPumpTypeSync;
		private System.Windows.Forms.Label lblPump6;
		private System.Windows.Forms.TextBox ctlPumpDSConnParam;
		private System.Windows.Forms.Label lblPump12;
		private System.Windows.Forms.ComboBox ctlTransportTypePump;
		private System.Windows.Forms.GroupBox groupBoxPumpTypePump;
		private System.Windows.Forms.ComboBox ctlPumpExportType;
		private System.Windows.Forms.Label labelPump20;
		private System.Windows.Forms.ComboBox ctlPumpUpdateType;
		private System.Windows.Forms.Label lblPump4;
		private System.Windows.Forms.Button btnMaskPath;
		private System.Windows.Forms.TextBox ctlMaskPath;
		private System.Windows.Forms.Label lblPump3;
		private System.Windows.Forms.TabPage tabMsg;
		private System.Windows.Forms.GroupBox msgGroupBox;
		private System.Windows.Forms.TextBox ctlEMailFrom;
		private System.Windows.Forms.Label lblMsg3;
		private System.Windows.Forms.TextBox ctlEMailTo;
		private System.Windows.Forms.Label lblMsg2;
		private System.Windows.Forms.Button btnSendTestMail;
		private System.Windows.Forms.CheckBox ctlSendMailMsg;
		private System.Windows.Forms.DataGridTableStyle gridStylePumpParam;
		private System.Windows.Forms.OpenFileDialog maskFileBrowser;
		private System.Windows.Forms.CheckBox ctlClearIgnoredDirs;
		private System.Windows.Forms.RadioButton ctlManualSync;
		private System.Windows.Forms.RadioButton ctlAutoSync;
		private System.Windows.Forms.GroupBox groupBoxScaleSend;
		private System.Windows.Forms.CheckBox ctlSyncClient;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.ComboBox ctlSAreaList;

		private System.Windows.Forms.GroupBox groupBoxArtForceNum;
		private System.Windows.Forms.DataGridView ctlSDeptList;
		private System.Windows.Forms.CheckBox ctlShowSuppSArea;
		private System.Windows.Forms.DataGridViewTextBoxColumn ctlSDeptColName;
		private System.Windows.Forms.DataGridViewComboBoxColumn ctlSDeptColForceNum;
		private System.Windows.Forms.Button btnLockParam;
		private System.Windows.Forms.CheckBox ctlClearScales;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Column name shared by the department table and the numbering lookup table built in
		/// GetForceNumSource, so the combo column's ValueMember matches the bound data column.
		/// </summary>
		private string FORCEID = SyncConst.ScaleSDept.ArtForceNum;

		/// <summary>
		/// Display column that exists only in the local numbering lookup table.
		/// </summary>
		private string FORCENAME = "FORCENAME";

		/// <summary>
		/// Values captured in Execute right after LoadSettings, before the user edits anything.
		/// </summary>
		private DBType oldLocalDBType = DBType.SQLServer;
		private string oldLocalServerLocation = "";
		private string oldLocalBaseName = "";
		private string oldLocalLogin = "";
		private string oldLocalPsw = "";
		/// <summary>
		/// Sales-area list as it was when the dialog opened. OnOk compares it with the new list in
		/// HaveNewSArea and passes it to ProcessSAreaChanges.
		/// </summary>
		private string oldSAreasList = "";
		/// <summary>
		/// Replaced in ShowSettings by appSettings.ScaleSDept. Grid edits reach it through
		/// sdeptListBiSource, and OnOk saves it with SaveScaleSDept.
		/// </summary>
		private DataTable dirScaleSDept		= new DataTable();
		private DataTable oldScaleSDept		= new DataTable();
		/// <summary>
		/// Sits between the department grid and dirScaleSDept. UpdateScaleSDept sets its Filter so
		/// the grid shows only the departments of the selected sales area.
		/// </summary>
		private BindingSource sdeptListBiSource = new BindingSource();
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox ctlEMailMessageRepeatTime;
		private System.Windows.Forms.TextBox ctlScaleHaltReloadCycles;
		private System.Windows.Forms.Label lblScaleHaltReloadCycles;
		private System.Windows.Forms.CheckBox ctlSendScaleMailMsg;
		private System.Windows.Forms.GroupBox scaleMsgGroupBox;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox ctlScaleMailFrom;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox ctlScaleMailTo;
		private System.Windows.Forms.TextBox ctlScaleMailSubject;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox ctlScaleMailSendPeriod;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox ctlScaleMailSendPause;
		private System.Windows.Forms.TextBox ctlScaleMailPattern;
		private System.Windows.Forms.TextBox ctlSMTPServer;
		private System.Windows.Forms.Label lblMsg1;
		private CheckBox ctlCollectScaleStat;
		#endregion

		/// <summary>
		/// InitPumpParamGridStyle must run after InitializeComponent, because it fills
		/// gridStylePumpParam, which InitializeComponent creates and attaches to the grid.
		/// </summary>
		public SettingsForm()
		{
			InitializeComponent();

			InitPumpParamGridStyle();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.ctlSDept = new System.Windows.Forms.TabControl();
            this.tabCommon = new System.Windows.Forms.TabPage();
            this.btnLockParam = new System.Windows.Forms.Button();
            this.ctlWaitBeforeConnect = new System.Windows.Forms.TextBox();
            this.ctlLogMaxSize = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.changeSArea = new System.Windows.Forms.Button();
            this.ctlSalesArea = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.ctlSystemID = new System.Windows.Forms.TextBox();
            this.ctlSystemName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ctlAutoRunSrv = new System.Windows.Forms.CheckBox();
            this.tabDatabase = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ctlClearScales = new System.Windows.Forms.CheckBox();
            this.ctlClearIgnoredDirs = new System.Windows.Forms.CheckBox();
            this.ctlLogClearPeriod = new System.Windows.Forms.TextBox();
            this.btnScheduler = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ctlSrvLocation = new System.Windows.Forms.TextBox();
            this.ctlLocalDbVer = new System.Windows.Forms.Label();
            this.ctlLogin = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ctlBaseName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.lblSrvLocation = new System.Windows.Forms.Label();
            this.ctlLocalDBType = new System.Windows.Forms.TextBox();
            this.btnChangeLocalDB = new System.Windows.Forms.Button();
            this.lblbase2 = new System.Windows.Forms.Label();
            this.tabSync = new System.Windows.Forms.TabPage();
            this.groupBoxArtForceNum = new System.Windows.Forms.GroupBox();
            this.ctlShowSuppSArea = new System.Windows.Forms.CheckBox();
            this.ctlSDeptList = new System.Windows.Forms.DataGridView();
            this.ctlSDeptColName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ctlSDeptColForceNum = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ctlSAreaList = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBoxScaleSend = new System.Windows.Forms.GroupBox();
            this.ctlScaleHaltReloadCycles = new System.Windows.Forms.TextBox();
            this.lblScaleHaltReloadCycles = new System.Windows.Forms.Label();
            this.ctlAutoSync = new System.Windows.Forms.RadioButton();
            this.ctlManualSync = new System.Windows.Forms.RadioButton();
            this.ctlSyncClient = new System.Windows.Forms.CheckBox();
            this.tabPump = new System.Windows.Forms.TabPage();
            this.ctlPumpProfile = new System.Windows.Forms.ComboBox();
            this.lblPump13 = new System.Windows.Forms.Label();
            this.ctlUseDataPump = new System.Windows.Forms.CheckBox();
            this.groupBoxPump = new System.Windows.Forms.GroupBox();
            this.btnTestExtConn = new System.Windows.Forms.Button();
            this.btnExtMore = new System.Windows.Forms.Button();
            this.ctlExtBaseType = new System.Windows.Forms.ComboBox();
            this.lblPump2 = new System.Windows.Forms.Label();
            this.ctlPumpParams = new System.Windows.Forms.DataGrid();
            this.gridStylePumpParam = new System.Windows.Forms.DataGridTableStyle();
            this.groupBoxPumpTypePump = new System.Windows.Forms.GroupBox();
            this.ctlPumpExportType = new System.Windows.Forms.ComboBox();
            this.ctlPumpUpdateType = new System.Windows.Forms.ComboBox();
            this.labelPump20 = new System.Windows.Forms.Label();
            this.lblPump4 = new System.Windows.Forms.Label();
            this.btnMaskPath = new System.Windows.Forms.Button();
            this.ctlMaskPath = new System.Windows.Forms.TextBox();
            this.lblPump3 = new System.Windows.Forms.Label();
            this.groupBoxPumpTypeSync = new System.Windows.Forms.GroupBox();
            this.ctlPumpDSConnParam = new System.Windows.Forms.TextBox();
            this.lblPump6 = new System.Windows.Forms.Label();
            this.lblPump12 = new System.Windows.Forms.Label();
            this.ctlTransportTypePump = new System.Windows.Forms.ComboBox();
            this.tabMsg = new System.Windows.Forms.TabPage();
            this.ctlSMTPServer = new System.Windows.Forms.TextBox();
            this.lblMsg1 = new System.Windows.Forms.Label();
            this.scaleMsgGroupBox = new System.Windows.Forms.GroupBox();
            this.ctlScaleMailPattern = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.ctlScaleMailSendPause = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.ctlScaleMailSendPeriod = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ctlScaleMailFrom = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.ctlScaleMailTo = new System.Windows.Forms.TextBox();
            this.ctlScaleMailSubject = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.ctlSendScaleMailMsg = new System.Windows.Forms.CheckBox();
            this.msgGroupBox = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.ctlEMailMessageRepeatTime = new System.Windows.Forms.TextBox();
            this.ctlEMailFrom = new System.Windows.Forms.TextBox();
            this.lblMsg3 = new System.Windows.Forms.Label();
            this.ctlEMailTo = new System.Windows.Forms.TextBox();
            this.lblMsg2 = new System.Windows.Forms.Label();
            this.btnSendTestMail = new System.Windows.Forms.Button();
            this.ctlSendMailMsg = new System.Windows.Forms.CheckBox();
            this.maskFileBrowser = new System.Windows.Forms.OpenFileDialog();
            this.ctlCollectScaleStat = new System.Windows.Forms.CheckBox();
            this.ctlSDept.SuspendLayout();
            this.tabCommon.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabDatabase.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabSync.SuspendLayout();
            this.groupBoxArtForceNum.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlSDeptList)).BeginInit();
            this.groupBoxScaleSend.SuspendLayout();
            this.tabPump.SuspendLayout();
            this.groupBoxPump.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlPumpParams)).BeginInit();
            this.groupBoxPumpTypePump.SuspendLayout();
            this.groupBoxPumpTypeSync.SuspendLayout();
            this.tabMsg.SuspendLayout();
            this.scaleMsgGroupBox.SuspendLayout();
            this.msgGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(120, 518);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 26);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Отменить";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(8, 518);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(104, 26);
            this.btnOk.TabIndex = 0;
            this.btnOk.Tag = "";
            this.btnOk.Text = "Принять";
            // 
            // ctlSDept
            // 
            this.ctlSDept.Controls.Add(this.tabCommon);
            this.ctlSDept.Controls.Add(this.tabDatabase);
            this.ctlSDept.Controls.Add(this.tabSync);
            this.ctlSDept.Controls.Add(this.tabPump);
            this.ctlSDept.Controls.Add(this.tabMsg);
            this.ctlSDept.HotTrack = true;
            this.ctlSDept.Location = new System.Drawing.Point(0, 0);
            this.ctlSDept.Name = "ctlSDept";
            this.ctlSDept.SelectedIndex = 0;
            this.ctlSDept.Size = new System.Drawing.Size(432, 512);
            this.ctlSDept.TabIndex = 2;
            // 
            // tabCommon
            // 
            this.tabCommon.Controls.Add(this.btnLockParam);
            this.tabCommon.Controls.Add(this.ctlWaitBeforeConnect);
            this.tabCommon.Controls.Add(this.ctlLogMaxSize);
            this.tabCommon.Controls.Add(this.label10);
            this.tabCommon.Controls.Add(this.label9);
            this.tabCommon.Controls.Add(this.groupBox4);
            this.tabCommon.Controls.Add(this.groupBox3);
            this.tabCommon.Controls.Add(this.ctlAutoRunSrv);
            this.tabCommon.Location = new System.Drawing.Point(4, 22);
            this.tabCommon.Name = "tabCommon";
            this.tabCommon.Size = new System.Drawing.Size(424, 486);
            this.tabCommon.TabIndex = 0;
            this.tabCommon.Text = "Общие";
            // 
            // btnLockParam
            // 
            this.btnLockParam.Location = new System.Drawing.Point(12, 275);
            this.btnLockParam.Name = "btnLockParam";
            this.btnLockParam.Size = new System.Drawing.Size(166, 26);
            this.btnLockParam.TabIndex = 11;
            this.btnLockParam.Text = "Параметры блокировки...";
            this.btnLockParam.Click += new System.EventHandler(this.btnLockParam_Click);
            // 
            // ctlWaitBeforeConnect
            // 
            this.ctlWaitBeforeConnect.Location = new System.Drawing.Point(152, 200);
            this.ctlWaitBeforeConnect.MaxLength = 3;
            this.ctlWaitBeforeConnect.Name = "ctlWaitBeforeConnect";
            this.ctlWaitBeforeConnect.Size = new System.Drawing.Size(264, 20);
            this.ctlWaitBeforeConnect.TabIndex = 9;
            this.ctlWaitBeforeConnect.Text = "0";
            this.ctlWaitBeforeConnect.Validating += new System.ComponentModel.CancelEventHandler(this.ctlWaitBeforeConnect_Validating);
            // 
            // ctlLogMaxSize
            // 
            this.ctlLogMaxSize.Location = new System.Drawing.Point(152, 224);
            this.ctlLogMaxSize.MaxLength = 3;
            this.ctlLogMaxSize.Name = "ctlLogMaxSize";
            this.ctlLogMaxSize.Size = new System.Drawing.Size(264, 20);
            this.ctlLogMaxSize.TabIndex = 10;
            this.ctlLogMaxSize.Text = "10";
            this.ctlLogMaxSize.Validating += new System.ComponentModel.CancelEventHandler(this.ctlLogMaxSize_Validating);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(14, 225);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(136, 16);
            this.label10.TabIndex = 10;
            this.label10.Text = "Размер лога, МБ:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(6, 202);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(144, 16);
            this.label9.TabIndex = 8;
            this.label9.Text = "Ожидание соединения, с:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.changeSArea);
            this.groupBox4.Controls.Add(this.ctlSalesArea);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Location = new System.Drawing.Point(4, 104);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(416, 88);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            // 
            // changeSArea
            // 
            this.changeSArea.Location = new System.Drawing.Point(311, 49);
            this.changeSArea.Name = "changeSArea";
            this.changeSArea.Size = new System.Drawing.Size(96, 26);
            this.changeSArea.TabIndex = 8;
            this.changeSArea.Text = "Изменить...";
            this.changeSArea.Click += new System.EventHandler(this.changeSArea_Click);
            // 
            // ctlSalesArea
            // 
            this.ctlSalesArea.Location = new System.Drawing.Point(151, 25);
            this.ctlSalesArea.Name = "ctlSalesArea";
            this.ctlSalesArea.ReadOnly = true;
            this.ctlSalesArea.Size = new System.Drawing.Size(256, 20);
            this.ctlSalesArea.TabIndex = 7;
            this.ctlSalesArea.Text = "0";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(9, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(140, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Торговые площадки:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.ctlSystemID);
            this.groupBox3.Controls.Add(this.ctlSystemName);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Location = new System.Drawing.Point(4, 8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(416, 80);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            // 
            // ctlSystemID
            // 
            this.ctlSystemID.Location = new System.Drawing.Point(152, 40);
            this.ctlSystemID.MaxLength = 9;
            this.ctlSystemID.Name = "ctlSystemID";
            this.ctlSystemID.Size = new System.Drawing.Size(256, 20);
            this.ctlSystemID.TabIndex = 5;
            this.ctlSystemID.Text = "2000";
            this.ctlSystemID.Validating += new System.ComponentModel.CancelEventHandler(this.ctlSystemID_Validating);
            // 
            // ctlSystemName
            // 
            this.ctlSystemName.Location = new System.Drawing.Point(152, 16);
            this.ctlSystemName.MaxLength = 100;
            this.ctlSystemName.Name = "ctlSystemName";
            this.ctlSystemName.Size = new System.Drawing.Size(256, 20);
            this.ctlSystemName.TabIndex = 4;
            this.ctlSystemName.Text = "Менеджер весов";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(144, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Идентификатор системы:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(30, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Название системы:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlAutoRunSrv
            // 
            this.ctlAutoRunSrv.Location = new System.Drawing.Point(12, 459);
            this.ctlAutoRunSrv.Name = "ctlAutoRunSrv";
            this.ctlAutoRunSrv.Size = new System.Drawing.Size(392, 24);
            this.ctlAutoRunSrv.TabIndex = 12;
            this.ctlAutoRunSrv.Text = "запускать сервер автоматически при старте операционной системы";
            // 
            // tabDatabase
            // 
            this.tabDatabase.Controls.Add(this.groupBox2);
            this.tabDatabase.Controls.Add(this.groupBox1);
            this.tabDatabase.Location = new System.Drawing.Point(4, 22);
            this.tabDatabase.Name = "tabDatabase";
            this.tabDatabase.Size = new System.Drawing.Size(424, 486);
            this.tabDatabase.TabIndex = 3;
            this.tabDatabase.Text = "База данных";
            this.tabDatabase.Visible = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ctlClearScales);
            this.groupBox2.Controls.Add(this.ctlClearIgnoredDirs);
            this.groupBox2.Controls.Add(this.ctlLogClearPeriod);
            this.groupBox2.Controls.Add(this.btnScheduler);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Location = new System.Drawing.Point(4, 154);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(416, 329);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            // 
            // ctlClearScales
            // 
            this.ctlClearScales.Location = new System.Drawing.Point(6, 109);
            this.ctlClearScales.Name = "ctlClearScales";
            this.ctlClearScales.Size = new System.Drawing.Size(393, 20);
            this.ctlClearScales.TabIndex = 13;
            this.ctlClearScales.Text = "перезаписывать весы после очистки БД по расписанию";
            this.ctlClearScales.UseVisualStyleBackColor = true;
            // 
            // ctlClearIgnoredDirs
            // 
            this.ctlClearIgnoredDirs.Location = new System.Drawing.Point(6, 88);
            this.ctlClearIgnoredDirs.Name = "ctlClearIgnoredDirs";
            this.ctlClearIgnoredDirs.Size = new System.Drawing.Size(234, 20);
            this.ctlClearIgnoredDirs.TabIndex = 12;
            this.ctlClearIgnoredDirs.Text = "удалять игнорируемые данные";
            // 
            // ctlLogClearPeriod
            // 
            this.ctlLogClearPeriod.Location = new System.Drawing.Point(278, 19);
            this.ctlLogClearPeriod.MaxLength = 9;
            this.ctlLogClearPeriod.Name = "ctlLogClearPeriod";
            this.ctlLogClearPeriod.Size = new System.Drawing.Size(72, 20);
            this.ctlLogClearPeriod.TabIndex = 10;
            this.ctlLogClearPeriod.Text = "10";
            this.ctlLogClearPeriod.Validating += new System.ComponentModel.CancelEventHandler(this.ctlLogClearPeriod_Validating);
            // 
            // btnScheduler
            // 
            this.btnScheduler.Location = new System.Drawing.Point(8, 48);
            this.btnScheduler.Name = "btnScheduler";
            this.btnScheduler.Size = new System.Drawing.Size(296, 26);
            this.btnScheduler.TabIndex = 11;
            this.btnScheduler.Text = "Расписание удаления устаревших записей...";
            this.btnScheduler.Click += new System.EventHandler(this.btnScheduler_Click);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(356, 21);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 16);
            this.label5.TabIndex = 23;
            this.label5.Text = "суток";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(7, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(265, 16);
            this.label4.TabIndex = 22;
            this.label4.Text = "Сохранять отправленные записи на протяжении";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ctlSrvLocation);
            this.groupBox1.Controls.Add(this.ctlLocalDbVer);
            this.groupBox1.Controls.Add(this.ctlLogin);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.ctlBaseName);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.lblSrvLocation);
            this.groupBox1.Controls.Add(this.ctlLocalDBType);
            this.groupBox1.Controls.Add(this.btnChangeLocalDB);
            this.groupBox1.Controls.Add(this.lblbase2);
            this.groupBox1.Location = new System.Drawing.Point(4, 8);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(416, 140);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // ctlSrvLocation
            // 
            this.ctlSrvLocation.Location = new System.Drawing.Point(88, 56);
            this.ctlSrvLocation.Name = "ctlSrvLocation";
            this.ctlSrvLocation.ReadOnly = true;
            this.ctlSrvLocation.Size = new System.Drawing.Size(200, 20);
            this.ctlSrvLocation.TabIndex = 6;
            // 
            // ctlLocalDbVer
            // 
            this.ctlLocalDbVer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlLocalDbVer.Location = new System.Drawing.Point(296, 83);
            this.ctlLocalDbVer.Name = "ctlLocalDbVer";
            this.ctlLocalDbVer.Size = new System.Drawing.Size(112, 16);
            this.ctlLocalDbVer.TabIndex = 33;
            this.ctlLocalDbVer.Text = "Версия:";
            this.ctlLocalDbVer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlLogin
            // 
            this.ctlLogin.Location = new System.Drawing.Point(88, 104);
            this.ctlLogin.Name = "ctlLogin";
            this.ctlLogin.ReadOnly = true;
            this.ctlLogin.Size = new System.Drawing.Size(200, 20);
            this.ctlLogin.TabIndex = 8;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(45, 105);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(44, 16);
            this.label8.TabIndex = 32;
            this.label8.Text = "Логин:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlBaseName
            // 
            this.ctlBaseName.Location = new System.Drawing.Point(88, 80);
            this.ctlBaseName.Name = "ctlBaseName";
            this.ctlBaseName.ReadOnly = true;
            this.ctlBaseName.Size = new System.Drawing.Size(200, 20);
            this.ctlBaseName.TabIndex = 7;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 84);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 16);
            this.label7.TabIndex = 30;
            this.label7.Text = "Название БД:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSrvLocation
            // 
            this.lblSrvLocation.Location = new System.Drawing.Point(22, 60);
            this.lblSrvLocation.Name = "lblSrvLocation";
            this.lblSrvLocation.Size = new System.Drawing.Size(72, 16);
            this.lblSrvLocation.TabIndex = 28;
            this.lblSrvLocation.Text = "Сервер БД:";
            this.lblSrvLocation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlLocalDBType
            // 
            this.ctlLocalDBType.Location = new System.Drawing.Point(8, 32);
            this.ctlLocalDBType.Name = "ctlLocalDBType";
            this.ctlLocalDBType.ReadOnly = true;
            this.ctlLocalDBType.Size = new System.Drawing.Size(280, 20);
            this.ctlLocalDBType.TabIndex = 4;
            // 
            // btnChangeLocalDB
            // 
            this.btnChangeLocalDB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeLocalDB.Location = new System.Drawing.Point(294, 31);
            this.btnChangeLocalDB.Name = "btnChangeLocalDB";
            this.btnChangeLocalDB.Size = new System.Drawing.Size(112, 23);
            this.btnChangeLocalDB.TabIndex = 5;
            this.btnChangeLocalDB.Text = "Изменить БД...";
            this.btnChangeLocalDB.Click += new System.EventHandler(this.btnChangeLocalDB_Click);
            // 
            // lblbase2
            // 
            this.lblbase2.Location = new System.Drawing.Point(6, 15);
            this.lblbase2.Name = "lblbase2";
            this.lblbase2.Size = new System.Drawing.Size(186, 16);
            this.lblbase2.TabIndex = 24;
            this.lblbase2.Text = "Формат внутренней базы данных:";
            // 
            // tabSync
            // 
            this.tabSync.Controls.Add(this.groupBoxArtForceNum);
            this.tabSync.Controls.Add(this.groupBoxScaleSend);
            this.tabSync.Controls.Add(this.ctlSyncClient);
            this.tabSync.Location = new System.Drawing.Point(4, 22);
            this.tabSync.Name = "tabSync";
            this.tabSync.Size = new System.Drawing.Size(424, 486);
            this.tabSync.TabIndex = 1;
            this.tabSync.Text = "Синхронизация";
            this.tabSync.Visible = false;
            // 
            // groupBoxArtForceNum
            // 
            this.groupBoxArtForceNum.Controls.Add(this.ctlShowSuppSArea);
            this.groupBoxArtForceNum.Controls.Add(this.ctlSDeptList);
            this.groupBoxArtForceNum.Controls.Add(this.ctlSAreaList);
            this.groupBoxArtForceNum.Controls.Add(this.label11);
            this.groupBoxArtForceNum.Location = new System.Drawing.Point(8, 168);
            this.groupBoxArtForceNum.Name = "groupBoxArtForceNum";
            this.groupBoxArtForceNum.Size = new System.Drawing.Size(408, 312);
            this.groupBoxArtForceNum.TabIndex = 8;
            this.groupBoxArtForceNum.TabStop = false;
            // 
            // ctlShowSuppSArea
            // 
            this.ctlShowSuppSArea.AutoSize = true;
            this.ctlShowSuppSArea.Checked = true;
            this.ctlShowSuppSArea.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ctlShowSuppSArea.Location = new System.Drawing.Point(10, 15);
            this.ctlShowSuppSArea.Name = "ctlShowSuppSArea";
            this.ctlShowSuppSArea.Size = new System.Drawing.Size(271, 17);
            this.ctlShowSuppSArea.TabIndex = 9;
            this.ctlShowSuppSArea.Text = "отображать только поддерживаемые площадки";
            this.ctlShowSuppSArea.UseVisualStyleBackColor = true;
            this.ctlShowSuppSArea.CheckedChanged += new System.EventHandler(this.ctlShowSuppSArea_CheckedChanged);
            // 
            // ctlSDeptList
            // 
            this.ctlSDeptList.AllowUserToAddRows = false;
            this.ctlSDeptList.AllowUserToDeleteRows = false;
            this.ctlSDeptList.AllowUserToResizeRows = false;
            this.ctlSDeptList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlSDeptList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ctlSDeptColName,
            this.ctlSDeptColForceNum});
            this.ctlSDeptList.Location = new System.Drawing.Point(8, 73);
            this.ctlSDeptList.MultiSelect = false;
            this.ctlSDeptList.Name = "ctlSDeptList";
            this.ctlSDeptList.RowHeadersVisible = false;
            this.ctlSDeptList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.ctlSDeptList.Size = new System.Drawing.Size(392, 233);
            this.ctlSDeptList.TabIndex = 11;
            // 
            // ctlSDeptColName
            // 
            this.ctlSDeptColName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ctlSDeptColName.HeaderText = "Название отдела";
            this.ctlSDeptColName.Name = "ctlSDeptColName";
            this.ctlSDeptColName.ReadOnly = true;
            // 
            // ctlSDeptColForceNum
            // 
            this.ctlSDeptColForceNum.HeaderText = "Тип нумерации";
            this.ctlSDeptColForceNum.MaxDropDownItems = 3;
            this.ctlSDeptColForceNum.Name = "ctlSDeptColForceNum";
            this.ctlSDeptColForceNum.Width = 110;
            // 
            // ctlSAreaList
            // 
            this.ctlSAreaList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlSAreaList.Enabled = false;
            this.ctlSAreaList.Location = new System.Drawing.Point(120, 40);
            this.ctlSAreaList.Name = "ctlSAreaList";
            this.ctlSAreaList.Size = new System.Drawing.Size(280, 21);
            this.ctlSAreaList.TabIndex = 10;
            this.ctlSAreaList.SelectionChangeCommitted += new System.EventHandler(this.ctlSAreaList_SelectionChangeCommitted);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(5, 42);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(115, 16);
            this.label11.TabIndex = 3;
            this.label11.Text = "Торговая площадка:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBoxScaleSend
            // 
            this.groupBoxScaleSend.Controls.Add(this.ctlCollectScaleStat);
            this.groupBoxScaleSend.Controls.Add(this.ctlScaleHaltReloadCycles);
            this.groupBoxScaleSend.Controls.Add(this.lblScaleHaltReloadCycles);
            this.groupBoxScaleSend.Controls.Add(this.ctlAutoSync);
            this.groupBoxScaleSend.Controls.Add(this.ctlManualSync);
            this.groupBoxScaleSend.Location = new System.Drawing.Point(8, 31);
            this.groupBoxScaleSend.Name = "groupBoxScaleSend";
            this.groupBoxScaleSend.Size = new System.Drawing.Size(408, 132);
            this.groupBoxScaleSend.TabIndex = 3;
            this.groupBoxScaleSend.TabStop = false;
            this.groupBoxScaleSend.Text = "Передача данных на весы";
            // 
            // ctlScaleHaltReloadCycles
            // 
            this.ctlScaleHaltReloadCycles.Location = new System.Drawing.Point(340, 96);
            this.ctlScaleHaltReloadCycles.MaxLength = 8;
            this.ctlScaleHaltReloadCycles.Name = "ctlScaleHaltReloadCycles";
            this.ctlScaleHaltReloadCycles.Size = new System.Drawing.Size(60, 20);
            this.ctlScaleHaltReloadCycles.TabIndex = 7;
            this.ctlScaleHaltReloadCycles.Text = "0";
            this.ctlScaleHaltReloadCycles.Validating += new System.ComponentModel.CancelEventHandler(this.ctlScaleHaltReloadCycles_Validating);
            // 
            // lblScaleHaltReloadCycles
            // 
            this.lblScaleHaltReloadCycles.AutoSize = true;
            this.lblScaleHaltReloadCycles.Location = new System.Drawing.Point(24, 98);
            this.lblScaleHaltReloadCycles.Name = "lblScaleHaltReloadCycles";
            this.lblScaleHaltReloadCycles.Size = new System.Drawing.Size(310, 13);
            this.lblScaleHaltReloadCycles.TabIndex = 7;
            this.lblScaleHaltReloadCycles.Text = "Число попыток синхронизации с весами до их перезаписи:";
            // 
            // ctlAutoSync
            // 
            this.ctlAutoSync.Location = new System.Drawing.Point(8, 73);
            this.ctlAutoSync.Name = "ctlAutoSync";
            this.ctlAutoSync.Size = new System.Drawing.Size(304, 18);
            this.ctlAutoSync.TabIndex = 6;
            this.ctlAutoSync.Text = "запускать передачу данных на весы автоматически";
            this.ctlAutoSync.CheckedChanged += new System.EventHandler(this.ctlAutoSync_CheckedChanged);
            // 
            // ctlManualSync
            // 
            this.ctlManualSync.Location = new System.Drawing.Point(8, 49);
            this.ctlManualSync.Name = "ctlManualSync";
            this.ctlManualSync.Size = new System.Drawing.Size(304, 18);
            this.ctlManualSync.TabIndex = 5;
            this.ctlManualSync.Text = "запускать передачу данных на весы вручную";
            // 
            // ctlSyncClient
            // 
            this.ctlSyncClient.Checked = true;
            this.ctlSyncClient.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ctlSyncClient.Location = new System.Drawing.Point(8, 8);
            this.ctlSyncClient.Name = "ctlSyncClient";
            this.ctlSyncClient.Size = new System.Drawing.Size(264, 16);
            this.ctlSyncClient.TabIndex = 2;
            this.ctlSyncClient.Text = "запускать синхронизацию данных с весами";
            this.ctlSyncClient.CheckedChanged += new System.EventHandler(this.ctlSyncClient_CheckedChanged);
            // 
            // tabPump
            // 
            this.tabPump.Controls.Add(this.ctlPumpProfile);
            this.tabPump.Controls.Add(this.lblPump13);
            this.tabPump.Controls.Add(this.ctlUseDataPump);
            this.tabPump.Controls.Add(this.groupBoxPump);
            this.tabPump.Controls.Add(this.ctlPumpParams);
            this.tabPump.Controls.Add(this.groupBoxPumpTypePump);
            this.tabPump.Controls.Add(this.groupBoxPumpTypeSync);
            this.tabPump.Location = new System.Drawing.Point(4, 22);
            this.tabPump.Name = "tabPump";
            this.tabPump.Size = new System.Drawing.Size(424, 486);
            this.tabPump.TabIndex = 2;
            this.tabPump.Text = "Поставка данных";
            this.tabPump.Visible = false;
            // 
            // ctlPumpProfile
            // 
            this.ctlPumpProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlPumpProfile.Location = new System.Drawing.Point(144, 287);
            this.ctlPumpProfile.Name = "ctlPumpProfile";
            this.ctlPumpProfile.Size = new System.Drawing.Size(272, 21);
            this.ctlPumpProfile.TabIndex = 20;
            this.ctlPumpProfile.SelectionChangeCommitted += new System.EventHandler(this.ctlPumpProfile_SelectionChangeCommitted);
            // 
            // lblPump13
            // 
            this.lblPump13.Location = new System.Drawing.Point(64, 289);
            this.lblPump13.Name = "lblPump13";
            this.lblPump13.Size = new System.Drawing.Size(72, 16);
            this.lblPump13.TabIndex = 20;
            this.lblPump13.Text = "Профиль:";
            this.lblPump13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlUseDataPump
            // 
            this.ctlUseDataPump.Checked = true;
            this.ctlUseDataPump.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ctlUseDataPump.Location = new System.Drawing.Point(8, 8);
            this.ctlUseDataPump.Name = "ctlUseDataPump";
            this.ctlUseDataPump.Size = new System.Drawing.Size(320, 16);
            this.ctlUseDataPump.TabIndex = 3;
            this.ctlUseDataPump.Text = "запускать синхронизацию данных с внешней системой";
            this.ctlUseDataPump.CheckedChanged += new System.EventHandler(this.ctlUseDataPump_CheckedChanged);
            // 
            // groupBoxPump
            // 
            this.groupBoxPump.Controls.Add(this.btnTestExtConn);
            this.groupBoxPump.Controls.Add(this.btnExtMore);
            this.groupBoxPump.Controls.Add(this.ctlExtBaseType);
            this.groupBoxPump.Controls.Add(this.lblPump2);
            this.groupBoxPump.Location = new System.Drawing.Point(4, 32);
            this.groupBoxPump.Name = "groupBoxPump";
            this.groupBoxPump.Size = new System.Drawing.Size(416, 84);
            this.groupBoxPump.TabIndex = 4;
            this.groupBoxPump.TabStop = false;
            // 
            // btnTestExtConn
            // 
            this.btnTestExtConn.Location = new System.Drawing.Point(6, 52);
            this.btnTestExtConn.Name = "btnTestExtConn";
            this.btnTestExtConn.Size = new System.Drawing.Size(154, 26);
            this.btnTestExtConn.TabIndex = 7;
            this.btnTestExtConn.Text = "Тест соединения с  БД";
            this.btnTestExtConn.Click += new System.EventHandler(this.btnTestExtConn_Click);
            // 
            // btnExtMore
            // 
            this.btnExtMore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExtMore.Location = new System.Drawing.Point(296, 24);
            this.btnExtMore.Name = "btnExtMore";
            this.btnExtMore.Size = new System.Drawing.Size(112, 23);
            this.btnExtMore.TabIndex = 6;
            this.btnExtMore.Text = "Дополнительно...";
            this.btnExtMore.Click += new System.EventHandler(this.btnExtMore_Click);
            // 
            // ctlExtBaseType
            // 
            this.ctlExtBaseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlExtBaseType.Items.AddRange(new object[] {
            "MS SQL Server 2000/MSDE",
            "Firebird 1.5",
            "DBF dBASE IV",
            "Oracle",
            "Сервер данных"});
            this.ctlExtBaseType.Location = new System.Drawing.Point(6, 25);
            this.ctlExtBaseType.Name = "ctlExtBaseType";
            this.ctlExtBaseType.Size = new System.Drawing.Size(290, 21);
            this.ctlExtBaseType.TabIndex = 5;
            this.ctlExtBaseType.SelectionChangeCommitted += new System.EventHandler(this.ctlExtBaseType_SelectionChangeCommitted);
            // 
            // lblPump2
            // 
            this.lblPump2.Location = new System.Drawing.Point(6, 9);
            this.lblPump2.Name = "lblPump2";
            this.lblPump2.Size = new System.Drawing.Size(176, 16);
            this.lblPump2.TabIndex = 5;
            this.lblPump2.Text = "Формат внешней базы данных:";
            // 
            // ctlPumpParams
            // 
            this.ctlPumpParams.CaptionFont = new System.Drawing.Font("Arial", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlPumpParams.CaptionForeColor = System.Drawing.Color.White;
            this.ctlPumpParams.CaptionText = "Параметры синхронизации с внешней системой:";
            this.ctlPumpParams.ColumnHeadersVisible = false;
            this.ctlPumpParams.DataMember = "";
            this.ctlPumpParams.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlPumpParams.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.ctlPumpParams.Location = new System.Drawing.Point(4, 319);
            this.ctlPumpParams.Name = "ctlPumpParams";
            this.ctlPumpParams.PreferredRowHeight = 20;
            this.ctlPumpParams.Size = new System.Drawing.Size(416, 164);
            this.ctlPumpParams.TabIndex = 21;
            this.ctlPumpParams.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.gridStylePumpParam});
            this.ctlPumpParams.Validating += new System.ComponentModel.CancelEventHandler(this.ctlPumpParams_Validating);
            // 
            // gridStylePumpParam
            // 
            this.gridStylePumpParam.AllowSorting = false;
            this.gridStylePumpParam.DataGrid = this.ctlPumpParams;
            this.gridStylePumpParam.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.gridStylePumpParam.MappingName = "DATAPUMPCFG";
            this.gridStylePumpParam.PreferredRowHeight = 20;
            this.gridStylePumpParam.RowHeadersVisible = false;
            this.gridStylePumpParam.SelectionForeColor = System.Drawing.Color.Black;
            // 
            // groupBoxPumpTypePump
            // 
            this.groupBoxPumpTypePump.Controls.Add(this.ctlPumpExportType);
            this.groupBoxPumpTypePump.Controls.Add(this.ctlPumpUpdateType);
            this.groupBoxPumpTypePump.Controls.Add(this.labelPump20);
            this.groupBoxPumpTypePump.Controls.Add(this.lblPump4);
            this.groupBoxPumpTypePump.Controls.Add(this.btnMaskPath);
            this.groupBoxPumpTypePump.Controls.Add(this.ctlMaskPath);
            this.groupBoxPumpTypePump.Controls.Add(this.lblPump3);
            this.groupBoxPumpTypePump.Location = new System.Drawing.Point(4, 120);
            this.groupBoxPumpTypePump.Name = "groupBoxPumpTypePump";
            this.groupBoxPumpTypePump.Size = new System.Drawing.Size(416, 120);
            this.groupBoxPumpTypePump.TabIndex = 8;
            this.groupBoxPumpTypePump.TabStop = false;
            // 
            // ctlPumpExportType
            // 
            this.ctlPumpExportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlPumpExportType.Items.AddRange(new object[] {
            "Потоковый",
            "По требованию"});
            this.ctlPumpExportType.Location = new System.Drawing.Point(141, 48);
            this.ctlPumpExportType.Name = "ctlPumpExportType";
            this.ctlPumpExportType.Size = new System.Drawing.Size(268, 21);
            this.ctlPumpExportType.TabIndex = 10;
            // 
            // ctlPumpUpdateType
            // 
            this.ctlPumpUpdateType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlPumpUpdateType.Items.AddRange(new object[] {
            "На основе номера обновления",
            "Получать весь справочник"});
            this.ctlPumpUpdateType.Location = new System.Drawing.Point(141, 16);
            this.ctlPumpUpdateType.Name = "ctlPumpUpdateType";
            this.ctlPumpUpdateType.Size = new System.Drawing.Size(267, 21);
            this.ctlPumpUpdateType.TabIndex = 9;
            // 
            // labelPump20
            // 
            this.labelPump20.Location = new System.Drawing.Point(9, 48);
            this.labelPump20.Name = "labelPump20";
            this.labelPump20.Size = new System.Drawing.Size(128, 16);
            this.labelPump20.TabIndex = 34;
            this.labelPump20.Text = "Тип передачи данных:";
            this.labelPump20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPump4
            // 
            this.lblPump4.Location = new System.Drawing.Point(2, 16);
            this.lblPump4.Name = "lblPump4";
            this.lblPump4.Size = new System.Drawing.Size(134, 16);
            this.lblPump4.TabIndex = 33;
            this.lblPump4.Text = "Тип получения данных:";
            this.lblPump4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnMaskPath
            // 
            this.btnMaskPath.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMaskPath.Location = new System.Drawing.Point(372, 87);
            this.btnMaskPath.Name = "btnMaskPath";
            this.btnMaskPath.Size = new System.Drawing.Size(34, 23);
            this.btnMaskPath.TabIndex = 12;
            this.btnMaskPath.Text = "...";
            this.btnMaskPath.Click += new System.EventHandler(this.btnMaskPath_Click);
            // 
            // ctlMaskPath
            // 
            this.ctlMaskPath.Location = new System.Drawing.Point(11, 88);
            this.ctlMaskPath.Name = "ctlMaskPath";
            this.ctlMaskPath.Size = new System.Drawing.Size(361, 20);
            this.ctlMaskPath.TabIndex = 11;
            // 
            // lblPump3
            // 
            this.lblPump3.Location = new System.Drawing.Point(6, 72);
            this.lblPump3.Name = "lblPump3";
            this.lblPump3.Size = new System.Drawing.Size(112, 16);
            this.lblPump3.TabIndex = 32;
            this.lblPump3.Text = "Маска внешней БД:";
            this.lblPump3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBoxPumpTypeSync
            // 
            this.groupBoxPumpTypeSync.Controls.Add(this.ctlPumpDSConnParam);
            this.groupBoxPumpTypeSync.Controls.Add(this.lblPump6);
            this.groupBoxPumpTypeSync.Controls.Add(this.lblPump12);
            this.groupBoxPumpTypeSync.Controls.Add(this.ctlTransportTypePump);
            this.groupBoxPumpTypeSync.Location = new System.Drawing.Point(4, 120);
            this.groupBoxPumpTypeSync.Name = "groupBoxPumpTypeSync";
            this.groupBoxPumpTypeSync.Size = new System.Drawing.Size(416, 80);
            this.groupBoxPumpTypeSync.TabIndex = 8;
            this.groupBoxPumpTypeSync.TabStop = false;
            // 
            // ctlPumpDSConnParam
            // 
            this.ctlPumpDSConnParam.Location = new System.Drawing.Point(141, 48);
            this.ctlPumpDSConnParam.MaxLength = 100;
            this.ctlPumpDSConnParam.Name = "ctlPumpDSConnParam";
            this.ctlPumpDSConnParam.Size = new System.Drawing.Size(267, 20);
            this.ctlPumpDSConnParam.TabIndex = 10;
            // 
            // lblPump6
            // 
            this.lblPump6.Location = new System.Drawing.Point(63, 18);
            this.lblPump6.Name = "lblPump6";
            this.lblPump6.Size = new System.Drawing.Size(72, 16);
            this.lblPump6.TabIndex = 30;
            this.lblPump6.Text = "Транспорт:";
            this.lblPump6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPump12
            // 
            this.lblPump12.Location = new System.Drawing.Point(4, 49);
            this.lblPump12.Name = "lblPump12";
            this.lblPump12.Size = new System.Drawing.Size(132, 16);
            this.lblPump12.TabIndex = 31;
            this.lblPump12.Text = "Параметри соединения:";
            this.lblPump12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlTransportTypePump
            // 
            this.ctlTransportTypePump.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlTransportTypePump.Items.AddRange(new object[] {
            "TCP/IP"});
            this.ctlTransportTypePump.Location = new System.Drawing.Point(141, 16);
            this.ctlTransportTypePump.Name = "ctlTransportTypePump";
            this.ctlTransportTypePump.Size = new System.Drawing.Size(266, 21);
            this.ctlTransportTypePump.TabIndex = 9;
            // 
            // tabMsg
            // 
            this.tabMsg.Controls.Add(this.ctlSMTPServer);
            this.tabMsg.Controls.Add(this.lblMsg1);
            this.tabMsg.Controls.Add(this.scaleMsgGroupBox);
            this.tabMsg.Controls.Add(this.ctlSendScaleMailMsg);
            this.tabMsg.Controls.Add(this.msgGroupBox);
            this.tabMsg.Controls.Add(this.btnSendTestMail);
            this.tabMsg.Controls.Add(this.ctlSendMailMsg);
            this.tabMsg.Location = new System.Drawing.Point(4, 22);
            this.tabMsg.Name = "tabMsg";
            this.tabMsg.Size = new System.Drawing.Size(424, 486);
            this.tabMsg.TabIndex = 4;
            this.tabMsg.Text = "Сообщения";
            this.tabMsg.Visible = false;
            // 
            // ctlSMTPServer
            // 
            this.ctlSMTPServer.Location = new System.Drawing.Point(149, 30);
            this.ctlSMTPServer.MaxLength = 100;
            this.ctlSMTPServer.Name = "ctlSMTPServer";
            this.ctlSMTPServer.Size = new System.Drawing.Size(262, 20);
            this.ctlSMTPServer.TabIndex = 15;
            // 
            // lblMsg1
            // 
            this.lblMsg1.Location = new System.Drawing.Point(38, 31);
            this.lblMsg1.Name = "lblMsg1";
            this.lblMsg1.Size = new System.Drawing.Size(100, 16);
            this.lblMsg1.TabIndex = 16;
            this.lblMsg1.Text = "SMTP сервер:";
            this.lblMsg1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // scaleMsgGroupBox
            // 
            this.scaleMsgGroupBox.Controls.Add(this.ctlScaleMailPattern);
            this.scaleMsgGroupBox.Controls.Add(this.label17);
            this.scaleMsgGroupBox.Controls.Add(this.ctlScaleMailSendPause);
            this.scaleMsgGroupBox.Controls.Add(this.label16);
            this.scaleMsgGroupBox.Controls.Add(this.ctlScaleMailSendPeriod);
            this.scaleMsgGroupBox.Controls.Add(this.label6);
            this.scaleMsgGroupBox.Controls.Add(this.ctlScaleMailFrom);
            this.scaleMsgGroupBox.Controls.Add(this.label12);
            this.scaleMsgGroupBox.Controls.Add(this.ctlScaleMailTo);
            this.scaleMsgGroupBox.Controls.Add(this.ctlScaleMailSubject);
            this.scaleMsgGroupBox.Controls.Add(this.label13);
            this.scaleMsgGroupBox.Controls.Add(this.label15);
            this.scaleMsgGroupBox.Location = new System.Drawing.Point(8, 206);
            this.scaleMsgGroupBox.Name = "scaleMsgGroupBox";
            this.scaleMsgGroupBox.Size = new System.Drawing.Size(416, 277);
            this.scaleMsgGroupBox.TabIndex = 11;
            this.scaleMsgGroupBox.TabStop = false;
            // 
            // ctlScaleMailPattern
            // 
            this.ctlScaleMailPattern.Location = new System.Drawing.Point(8, 136);
            this.ctlScaleMailPattern.MaxLength = 1024;
            this.ctlScaleMailPattern.Multiline = true;
            this.ctlScaleMailPattern.Name = "ctlScaleMailPattern";
            this.ctlScaleMailPattern.Size = new System.Drawing.Size(400, 135);
            this.ctlScaleMailPattern.TabIndex = 17;
            // 
            // label17
            // 
            this.label17.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label17.Location = new System.Drawing.Point(193, 19);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(166, 16);
            this.label17.TabIndex = 27;
            this.label17.Text = "Ожидание 1-й отправки, мин:";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlScaleMailSendPause
            // 
            this.ctlScaleMailSendPause.Location = new System.Drawing.Point(363, 19);
            this.ctlScaleMailSendPause.MaxLength = 4;
            this.ctlScaleMailSendPause.Name = "ctlScaleMailSendPause";
            this.ctlScaleMailSendPause.Size = new System.Drawing.Size(45, 20);
            this.ctlScaleMailSendPause.TabIndex = 12;
            // 
            // label16
            // 
            this.label16.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label16.Location = new System.Drawing.Point(8, 20);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(133, 16);
            this.label16.TabIndex = 25;
            this.label16.Text = "Период отправки, мин:";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlScaleMailSendPeriod
            // 
            this.ctlScaleMailSendPeriod.Location = new System.Drawing.Point(146, 18);
            this.ctlScaleMailSendPeriod.MaxLength = 4;
            this.ctlScaleMailSendPeriod.Name = "ctlScaleMailSendPeriod";
            this.ctlScaleMailSendPeriod.Size = new System.Drawing.Size(45, 20);
            this.ctlScaleMailSendPeriod.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(10, 115);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(127, 16);
            this.label6.TabIndex = 23;
            this.label6.Text = "Шаблон сообщения:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlScaleMailFrom
            // 
            this.ctlScaleMailFrom.Location = new System.Drawing.Point(146, 70);
            this.ctlScaleMailFrom.MaxLength = 100;
            this.ctlScaleMailFrom.Name = "ctlScaleMailFrom";
            this.ctlScaleMailFrom.Size = new System.Drawing.Size(262, 20);
            this.ctlScaleMailFrom.TabIndex = 14;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(19, 70);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(120, 16);
            this.label12.TabIndex = 18;
            this.label12.Text = "Адрес отправителя:";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlScaleMailTo
            // 
            this.ctlScaleMailTo.Location = new System.Drawing.Point(146, 46);
            this.ctlScaleMailTo.MaxLength = 256;
            this.ctlScaleMailTo.Name = "ctlScaleMailTo";
            this.ctlScaleMailTo.Size = new System.Drawing.Size(262, 20);
            this.ctlScaleMailTo.TabIndex = 13;
            // 
            // ctlScaleMailSubject
            // 
            this.ctlScaleMailSubject.Location = new System.Drawing.Point(146, 94);
            this.ctlScaleMailSubject.MaxLength = 100;
            this.ctlScaleMailSubject.Name = "ctlScaleMailSubject";
            this.ctlScaleMailSubject.Size = new System.Drawing.Size(262, 20);
            this.ctlScaleMailSubject.TabIndex = 15;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(8, 46);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(129, 16);
            this.label13.TabIndex = 15;
            this.label13.Text = "Адреса получателей:";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(35, 95);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(100, 16);
            this.label15.TabIndex = 14;
            this.label15.Text = "Тема сообщения:";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlSendScaleMailMsg
            // 
            this.ctlSendScaleMailMsg.Location = new System.Drawing.Point(8, 184);
            this.ctlSendScaleMailMsg.Name = "ctlSendScaleMailMsg";
            this.ctlSendScaleMailMsg.Size = new System.Drawing.Size(392, 16);
            this.ctlSendScaleMailMsg.TabIndex = 10;
            this.ctlSendScaleMailMsg.Text = "отправлять сообщения о состоянии весов по электронной почте";
            this.ctlSendScaleMailMsg.CheckedChanged += new System.EventHandler(this.ctlSendScaleMailMsg_CheckedChanged);
            // 
            // msgGroupBox
            // 
            this.msgGroupBox.Controls.Add(this.label14);
            this.msgGroupBox.Controls.Add(this.ctlEMailMessageRepeatTime);
            this.msgGroupBox.Controls.Add(this.ctlEMailFrom);
            this.msgGroupBox.Controls.Add(this.lblMsg3);
            this.msgGroupBox.Controls.Add(this.ctlEMailTo);
            this.msgGroupBox.Controls.Add(this.lblMsg2);
            this.msgGroupBox.Location = new System.Drawing.Point(3, 53);
            this.msgGroupBox.Name = "msgGroupBox";
            this.msgGroupBox.Size = new System.Drawing.Size(416, 89);
            this.msgGroupBox.TabIndex = 4;
            this.msgGroupBox.TabStop = false;
            // 
            // label14
            // 
            this.label14.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label14.Location = new System.Drawing.Point(5, 60);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(136, 16);
            this.label14.TabIndex = 23;
            this.label14.Text = "Время блокировки, мин:";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlEMailMessageRepeatTime
            // 
            this.ctlEMailMessageRepeatTime.Location = new System.Drawing.Point(146, 61);
            this.ctlEMailMessageRepeatTime.MaxLength = 4;
            this.ctlEMailMessageRepeatTime.Name = "ctlEMailMessageRepeatTime";
            this.ctlEMailMessageRepeatTime.Size = new System.Drawing.Size(262, 20);
            this.ctlEMailMessageRepeatTime.TabIndex = 8;
            // 
            // ctlEMailFrom
            // 
            this.ctlEMailFrom.Location = new System.Drawing.Point(146, 37);
            this.ctlEMailFrom.MaxLength = 100;
            this.ctlEMailFrom.Name = "ctlEMailFrom";
            this.ctlEMailFrom.Size = new System.Drawing.Size(262, 20);
            this.ctlEMailFrom.TabIndex = 7;
            // 
            // lblMsg3
            // 
            this.lblMsg3.Location = new System.Drawing.Point(19, 37);
            this.lblMsg3.Name = "lblMsg3";
            this.lblMsg3.Size = new System.Drawing.Size(120, 16);
            this.lblMsg3.TabIndex = 18;
            this.lblMsg3.Text = "Адрес отправителя:";
            this.lblMsg3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlEMailTo
            // 
            this.ctlEMailTo.Location = new System.Drawing.Point(146, 13);
            this.ctlEMailTo.MaxLength = 100;
            this.ctlEMailTo.Name = "ctlEMailTo";
            this.ctlEMailTo.Size = new System.Drawing.Size(262, 20);
            this.ctlEMailTo.TabIndex = 6;
            // 
            // lblMsg2
            // 
            this.lblMsg2.Location = new System.Drawing.Point(25, 13);
            this.lblMsg2.Name = "lblMsg2";
            this.lblMsg2.Size = new System.Drawing.Size(112, 16);
            this.lblMsg2.TabIndex = 15;
            this.lblMsg2.Text = "Адрес получателя:";
            this.lblMsg2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSendTestMail
            // 
            this.btnSendTestMail.Location = new System.Drawing.Point(16, 148);
            this.btnSendTestMail.Name = "btnSendTestMail";
            this.btnSendTestMail.Size = new System.Drawing.Size(392, 26);
            this.btnSendTestMail.TabIndex = 9;
            this.btnSendTestMail.Text = "Отправить тестовое сообщение";
            this.btnSendTestMail.Visible = false;
            this.btnSendTestMail.Click += new System.EventHandler(this.btnSendTestMail_Click);
            // 
            // ctlSendMailMsg
            // 
            this.ctlSendMailMsg.Location = new System.Drawing.Point(8, 8);
            this.ctlSendMailMsg.Name = "ctlSendMailMsg";
            this.ctlSendMailMsg.Size = new System.Drawing.Size(392, 16);
            this.ctlSendMailMsg.TabIndex = 3;
            this.ctlSendMailMsg.Text = "отправлять сообщения о состоянии сервера по электронной почте";
            this.ctlSendMailMsg.CheckedChanged += new System.EventHandler(this.ctlSendMailMsg_CheckedChanged);
            // 
            // maskFileBrowser
            // 
            this.maskFileBrowser.DefaultExt = "msk";
            this.maskFileBrowser.Filter = "Файл маски (*.msk)|*.msk|Все файлы (*.*)|*.*";
            this.maskFileBrowser.RestoreDirectory = true;
            // 
            // ctlCollectScaleStat
            // 
            this.ctlCollectScaleStat.AutoSize = true;
            this.ctlCollectScaleStat.Location = new System.Drawing.Point(10, 22);
            this.ctlCollectScaleStat.Name = "ctlCollectScaleStat";
            this.ctlCollectScaleStat.Size = new System.Drawing.Size(183, 17);
            this.ctlCollectScaleStat.TabIndex = 4;
            this.ctlCollectScaleStat.Text = "Собирать статистику по весам";
            this.ctlCollectScaleStat.UseVisualStyleBackColor = true;
            // 
            // SettingsForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(434, 546);
            this.Controls.Add(this.ctlSDept);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Параметры";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SettingsForm_Closing);
            this.ctlSDept.ResumeLayout(false);
            this.tabCommon.ResumeLayout(false);
            this.tabCommon.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabDatabase.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabSync.ResumeLayout(false);
            this.groupBoxArtForceNum.ResumeLayout(false);
            this.groupBoxArtForceNum.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlSDeptList)).EndInit();
            this.groupBoxScaleSend.ResumeLayout(false);
            this.groupBoxScaleSend.PerformLayout();
            this.tabPump.ResumeLayout(false);
            this.groupBoxPump.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ctlPumpParams)).EndInit();
            this.groupBoxPumpTypePump.ResumeLayout(false);
            this.groupBoxPumpTypePump.PerformLayout();
            this.groupBoxPumpTypeSync.ResumeLayout(false);
            this.groupBoxPumpTypeSync.PerformLayout();
            this.tabMsg.ResumeLayout(false);
            this.tabMsg.PerformLayout();
            this.scaleMsgGroupBox.ResumeLayout(false);
            this.scaleMsgGroupBox.PerformLayout();
            this.msgGroupBox.ResumeLayout(false);
            this.msgGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

		#region Public methods
		/// <summary>
		/// Returns the ShowDialog result: OK after a successful save, Cancel, or Retry when
		/// btnChangeLocalDB_Click asks the caller to reopen the dialog against a different local
		/// database.
		/// </summary>
		public DialogResult Execute(MPSettings settings)
		{
			appSettings = settings;
			// Settings are loaded before the old values are copied, so the snapshot matches what
			// the form is about to display.
			appSettings.LoadSettings();

			oldLocalDBType = appSettings.LocalDBType;
			oldLocalServerLocation = appSettings.LocalDBServerLocation;
			oldLocalBaseName = appSettings.LocalDBName;
			oldLocalLogin = appSettings.LocalDBLogin;
			oldLocalPsw = appSettings.LocalDBPassword;

			oldSAreasList = appSettings.SalesArea;
			
			// The controls are filled before ShowDialog, so no handler sees an empty form.
			ShowSettings();
			return ShowDialog();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Copies every setting into its control. Each Show*Controls helper is called explicitly
		/// after its checkbox is set, because assigning Checked the value it already holds raises
		/// no CheckedChanged event.
		/// </summary>
		private void ShowSettings()
		{
			ctlSystemName.Text = appSettings.LocalSystemName;
			ctlSystemID.Text = appSettings.LocalSystemID.ToString();
			ctlSalesArea.Text = appSettings.SalesArea;
			
			ctlWaitBeforeConnect.Text = appSettings.LocalDBWaitConnect.ToString();
			// Autorun state is read from Autorun rather than from appSettings, and OnOk writes it
			// back separately.
			ctlAutoRunSrv.Checked = Autorun.IsAutorun(MPSettings.LocalSystemType);
			ctlClearScales.Checked = appSettings.RewriteScales;
			ctlLogMaxSize.Text = appSettings.FileLogSizeInMBytes.ToString();

			ctlSyncClient.Checked = appSettings.UseSync;
			ctlCollectScaleStat.Checked = appSettings.CollectScalesStat;
			ShowSyncControls(ctlSyncClient.Checked);
            // If ScaleSendType is neither value, both radio buttons stay unchecked, and OnOk then
            // saves ManualSend because ctlAutoSync is not checked.
            ctlManualSync.Checked = appSettings.ScaleSendType == ScaleSendType.ManualSend;
			ctlAutoSync.Checked = appSettings.ScaleSendType == ScaleSendType.AutoSend;
			ctlScaleHaltReloadCycles.Text = appSettings.ScaleHaltReloadCycles.ToString();
            ctlScaleHaltReloadCycles.Visible = appSettings.ScaleSendType == ScaleSendType.AutoSend;
            lblScaleHaltReloadCycles.Visible = appSettings.ScaleSendType == ScaleSendType.AutoSend;            

			ctlUseDataPump.Checked	   = appSettings.UsePump;
			ctlMaskPath.Text = appSettings.PumpMask;
			ctlPumpDSConnParam.Text	   = appSettings.PumpDSLocation;
			// TCP/IP is the only transport item, and OnOk always saves ChannelType.TcpIP.
			ctlTransportTypePump.SelectedIndex = 0;
			// ShowPumpControls decides between the two option groups from
			// appSettings.PumpSourceType, not from the combo, so it works before SelectPumpDbType
			// runs.
			ShowPumpControls(ctlUseDataPump.Checked);

			ctlClearIgnoredDirs.Checked = appSettings.ClearIgnoredDirs;

			// The server location row is hidden when the local database is Oracle.
			lblSrvLocation.Visible	  = (appSettings.LocalDBType != DBType.Oracle);
			ctlSrvLocation.Visible	  = (appSettings.LocalDBType != DBType.Oracle);

			ctlSrvLocation.Text		  = appSettings.LocalDBServerLocation;
			ctlBaseName.Text		  = appSettings.LocalDBName;
			ctlLogin.Text			  = appSettings.LocalDBLogin;
			ctlLocalDbVer.Text		  = String.Format(CultureStrings.Version, appSettings.LocalDBVersion.ToString());
			ctlLogClearPeriod.Text	  = appSettings.LogPeriod.ToString();

			ctlLocalDBType.Text		  = appSettings.DBAccessor.GetRDMSName();

			// Throws MPException for a source type with no combo item. The exception leaves
			// Execute before ShowDialog, so the form never opens.
			SelectPumpDbType(appSettings.PumpSourceType);

			// An unrecognised update or export type leaves that combo without a selection, and
			// OnOk later warns and falls back to index 0.
			SelectPumpDirUpdateType(appSettings.PumpDirUpdateType);
			SelectPumpDataExportType(appSettings.PumpDataExportType);

			ctlSendMailMsg.Checked = appSettings.SendMail;
			ShowMsgControls(appSettings.SendMail);
			ctlSMTPServer.Text = appSettings.SMTPSrv;
			ctlEMailTo.Text = appSettings.EMailAddressTo;
			ctlEMailFrom.Text = appSettings.EMailAddressFrom;
			ctlEMailMessageRepeatTime.Text = appSettings.EMailMessageRepeatTime.ToString();

			ctlSendScaleMailMsg.Checked = appSettings.SendScaleMail;
			ctlScaleMailSendPeriod.Text = appSettings.ScaleMailSendPeriod.ToString();
			ctlScaleMailSendPause.Text	= appSettings.ScaleMailSendPause.ToString();
			ShowScaleMsgControls(appSettings.SendScaleMail);
			ctlScaleMailTo.Text			= appSettings.ScaleMailReceivers;
			ctlScaleMailFrom.Text		= appSettings.ScaleMailSender;
			ctlScaleMailSubject.Text	= appSettings.ScaleMailSubject;
			ctlScaleMailPattern.Text	= appSettings.ScaleMailMessagePattern;

			// DataSource is set before DisplayMember and ValueMember, and the selection is
			// restored last, once the values can be matched.
			ctlPumpProfile.DataSource		= appSettings.DataPumpProfile;
			ctlPumpProfile.DisplayMember	= SyncConst.PumpProfile.ProfileName;
			ctlPumpProfile.ValueMember		= SyncConst.PumpProfile.ProfileID;
			ctlPumpProfile.SelectedValue	= appSettings.CurPumpProfileID;

			// A DataTable bound to a grid is exposed through the CurrencyManager as a DataView.
			// Filtering that view by profile restricts the grid to one profile's rows; for profile
			// 2 the filter is "<ProfileID column>=2". Adding and deleting rows is disabled.
			ctlPumpParams.DataSource = appSettings.PumpParam;
			CurrencyManager pumpParamDataManager = (CurrencyManager)this.BindingContext[ctlPumpParams.DataSource, 
			                                                                            ctlPumpParams.DataMember];
			DataView pumpParamData = (DataView)pumpParamDataManager.List;
			pumpParamData.RowFilter = GetPumpParamsFilter(Convert.ToInt32(ctlPumpProfile.SelectedValue));
			pumpParamData.AllowDelete = false;
			pumpParamData.AllowNew = false;

			// Fills the sales-area combo and applies the department filter on the binding source.
			UpdateSuppSAreaList();
			dirScaleSDept = appSettings.ScaleSDept;
			sdeptListBiSource.DataSource = dirScaleSDept;

			// The lookup keys are built with the data column's own type. The combo column matches
			// cell values against ValueMember, so a key of another numeric type would not match.
			FillForceNumSource(dirScaleSDept.Columns[FORCEID].DataType);

			// Without AutoGenerateColumns off, binding would add a column for every table field.
			// DataPropertyName is set before DataSource so the two designer columns bind on
			// attach.
			ctlSDeptList.AutoGenerateColumns = false;
			ctlSDeptList.Columns[0].DataPropertyName = SyncConst.ScaleSDept.SDeptName;
			ctlSDeptList.Columns[1].DataPropertyName = SyncConst.ScaleSDept.ArtForceNum;
			ctlSDeptList.DataSource  = sdeptListBiSource;
		}

		/// <summary>
		/// Returns false to keep the dialog open with the user's input. The order is: validate,
		/// copy controls into appSettings, save in one transaction, then apply autorun outside it.
		/// An autorun failure only shows an error and still returns true.
		/// </summary>
		private bool OnOk()
		{
			try
			{
				if(!VerifySettings())
					return false;
				appSettings.LocalSystemName = ctlSystemName.Text.Trim();
				// ctlSystemID is limited to 9 characters, so at most 999,999,999, which fits in
				// Int32 (max 2,147,483,647).
				appSettings.LocalSystemID = Convert.ToInt32(ctlSystemID.Text.Trim());
				appSettings.SalesArea = ctlSalesArea.Text.Trim();
				// MaxLength 3 keeps the value at 999 or less, within UInt16's 65,535.
				appSettings.LocalDBWaitConnect = Convert.ToUInt16(ctlWaitBeforeConnect.Text);
				appSettings.FileLogSizeInMBytes = Convert.ToInt32(ctlLogMaxSize.Text);
				appSettings.UseSync = ctlSyncClient.Checked;
				appSettings.CollectScalesStat = ctlCollectScaleStat.Checked;
				appSettings.ScaleSendType = ctlAutoSync.Checked ? ScaleSendType.AutoSend : ScaleSendType.ManualSend;
				appSettings.ScaleHaltReloadCycles = Convert.ToInt32(ctlScaleHaltReloadCycles.Text);
				appSettings.RewriteScales = ctlClearScales.Checked;
				appSettings.UsePump = ctlUseDataPump.Checked;
				appSettings.PumpMask = ctlMaskPath.Text;
				appSettings.PumpDSLocation = ctlPumpDSConnParam.Text;
				appSettings.ClearIgnoredDirs = ctlClearIgnoredDirs.Checked;
				appSettings.LogPeriod = Convert.ToInt32(ctlLogClearPeriod.Text);
			
				appSettings.SMTPSrv = ctlSMTPServer.Text.Trim();
				appSettings.SendMail = ctlSendMailMsg.Checked;
				// The address and repeat fields are copied only when mailing is enabled; otherwise
				// appSettings keeps its previous values.
				if(ctlSendMailMsg.Checked)
				{
					appSettings.EMailAddressTo = ctlEMailTo.Text.Trim();
					appSettings.EMailAddressFrom = ctlEMailFrom.Text.Trim();
					appSettings.EMailMessageRepeatTime = Convert.ToInt32(ctlEMailMessageRepeatTime.Text);
				}
				appSettings.SendScaleMail = ctlSendScaleMailMsg.Checked;
				if(ctlSendScaleMailMsg.Checked)
				{
					appSettings.ScaleMailSendPeriod		= Convert.ToInt32(ctlScaleMailSendPeriod.Text.Trim());
					appSettings.ScaleMailSendPause		= Convert.ToInt32(ctlScaleMailSendPause.Text.Trim());
					appSettings.ScaleMailReceivers		= ctlScaleMailTo.Text.Trim();
					appSettings.ScaleMailSender			= ctlScaleMailFrom.Text.Trim();
					appSettings.ScaleMailSubject		= ctlScaleMailSubject.Text.Trim();
					appSettings.ScaleMailMessagePattern = ctlScaleMailPattern.Text.Trim();
				}			

				appSettings.PumpSourceType		= GetPumpSelectedDbType();

				appSettings.PumpDirUpdateType	= GetPumpDirSelectedUpdateType();
				appSettings.PumpDataExportType	= GetPumpSelectedDataExportType();
				appSettings.PumpChannelType	    = ChannelType.TcpIP;
				// The grid is bound to this DataTable, so grid edits to every profile's rows are
				// stored, not only the rows of the filtered view.
				appSettings.PumpParam			= (DataTable)ctlPumpParams.DataSource;
				appSettings.CurPumpProfileID	= Convert.ToInt32(ctlPumpProfile.SelectedValue);

				// Other code that locks on the same DBAccessor cannot run while the transaction is
				// open.
				lock(appSettings.DBAccessor)
				{
				        try 
				        {
						appSettings.DBAccessor.BeginTransaction();
						appSettings.SaveSettings(false);
						// Dirs are reset only when the new list adds an ID and the old list was
						// neither empty nor "0", the designer's default text. With old IDs {1, 2}
						// and new {1, 3}, ID 3 is new and a reset happens; with new {2} there is
						// no reset.
						if(HaveNewSArea(appSettings.SalesArea) && oldSAreasList != "0" && oldSAreasList != "") 
						{
					   		// An MPOS pump source resets the sync dirs; any other source resets
					   		// the pump dirs.
					   		if(appSettings.PumpSourceType == DBType.MPOS)
						   		appSettings.ResetSyncDirs();
					   		else
						   		appSettings.ResetPumpDirs();
						}
						appSettings.SaveScaleSDept(dirScaleSDept);
						appSettings.ProcessSAreaChanges(oldSAreasList);
						// Commits only after the settings, department table and sales-area changes
						// are all saved. Any exception above rolls back everything and keeps the
						// dialog open.
						appSettings.DBAccessor.EndTransaction(true);
					}
					catch(Exception exc) 
					{
						appSettings.DBAccessor.EndTransaction(false);
						MPMessage.ShowErrorEx(CultureStrings.SettingsSaveError, exc);
						 return false;
					}
				}

				try 
				{
					Autorun.SetAutorun(MPSettings.LocalSystemType, ctlAutoRunSrv.Checked, false);
				}
				catch(Exception exc)
				{
					MPMessage.ShowErrorEx(CultureStrings.AutorunSaveError, exc);
				}

				
				return true;
			}
			catch(ScaleManagerException exc)
			{
				Log.Write(exc, this);
				MPMessage.ShowErrorEx(exc.Message, exc);
				return false;
			}
			catch(Exception exc)
			{
				Log.Write(exc, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
				return false;
			}
		}

		/// <summary>
		/// Checks run in a fixed order. The first failure shows one warning and returns false, so
		/// the user sees only one problem at a time.
		/// </summary>
		private bool VerifySettings()
		{
			if (!VerifyPumpParams())
			    return false;

			if(ctlSystemName.Text.Trim().Length == 0) 
			{
				MPMessage.ShowWarning(CultureStrings.SystemNameEmpty);
				return false;
			}
			if(ctlSystemID.Text.Trim().Length == 0) 
			{
				MPMessage.ShowWarning(CultureStrings.SystemIDEmpty);
				return false;
			}
			
			// Stops the pump from using the local database itself. It compares the local type,
			// server and name with the pump values that btnExtMore_Click stored in appSettings.
			if(ctlUseDataPump.Checked && appSettings.LocalDBType == GetPumpSelectedDbType() && appSettings.LocalDBServerLocation.Trim() == appSettings.PumpDBServerLocation.Trim() && appSettings.LocalDBName.Trim() == appSettings.PumpDBName.Trim())
			{
				MPMessage.ShowWarning(CultureStrings.PumpDBEqual);
				return false;
			}

			// An MPOS source needs connection parameters instead of a mask file, and every other
			// source needs a mask.
			if(ctlUseDataPump.Checked && GetPumpSelectedDbType() == DBType.MPOS && ctlPumpDSConnParam.Text.Trim().Length == 0) 
			{
				MPMessage.ShowWarning(CultureStrings.PumpParamEmpty);
				return false;
			}
			if(ctlUseDataPump.Checked && ctlMaskPath.Text.Trim().Length == 0 && GetPumpSelectedDbType() != DBType.MPOS) 
			{
				MPMessage.ShowWarning(CultureStrings.MaskEmpty);
				return false;
			}

			// Only emptiness is checked here; the field's Validating handler checks that the value
			// is numeric.
			if(ctlSyncClient.Checked && ctlScaleHaltReloadCycles.Text.Trim().Length == 0)
			{
				MPMessage.ShowWarning(CultureStrings.ScaleHaltReloadCyclesEmpty);
				return false;
			}

			if(!CheckMaxLocalDBConnection()) 
			    return false;


			if(ctlSendMailMsg.Checked || ctlSendScaleMailMsg.Checked)
			{
				if(ctlSMTPServer.Text.Trim().Length == 0) 
				{
					MPMessage.ShowWarning(CultureStrings.SMTPServerEmpty);
					return false;
				}
			}

			if(ctlSendMailMsg.Checked)
			{
				if(ctlEMailTo.Text.Trim().Length == 0) 	
				{
					MPMessage.ShowWarning(CultureStrings.MailToEmpty);
					return false;
				}
				if(ctlEMailFrom.Text.Trim().Length == 0) 
				{
					MPMessage.ShowWarning(CultureStrings.MailFromEmpty);
					return false;
				}
				// The trimmed text is written back into the box, so the value shown and the value
				// later converted by OnOk are the same.
				ctlEMailMessageRepeatTime.Text = ctlEMailMessageRepeatTime.Text.Trim();
				if(!StringHelper.IsNumeric(ctlEMailMessageRepeatTime.Text))
				{
					MPMessage.ShowWarning(CultureStrings.InvalidMessageRepeatTime);
					return false;
				}
			}
			if(ctlSendScaleMailMsg.Checked)
			{
				if(ctlScaleMailTo.Text.Trim().Length == 0) 	
				{
					MPMessage.ShowWarning(CultureStrings.MailToEmpty);
					return false;
				}
				if(ctlScaleMailFrom.Text.Trim().Length == 0) 
				{
					MPMessage.ShowWarning(CultureStrings.MailFromEmpty);
					return false;
				}
				if(ctlScaleMailPattern.Text.Trim().Length == 0) 
				{
					MPMessage.ShowWarning(CultureStrings.ScaleMailPatternIsEmpty);
					return false;
				}
				
				ctlScaleMailSendPeriod.Text = ctlScaleMailSendPeriod.Text.Trim();
				if(!StringHelper.IsNumeric(ctlScaleMailSendPeriod.Text))
				{
					MPMessage.ShowWarning(CultureStrings.InvalidScaleMailSendPeriod);
					return false;
				}
				ctlScaleMailSendPause.Text = ctlScaleMailSendPause.Text.Trim();
				if(!StringHelper.IsNumeric(ctlScaleMailSendPause.Text))
				{
					MPMessage.ShowWarning(CultureStrings.InvalidScaleMailSendPause);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Called both from the grid's Validating event and from VerifySettings. It walks only the
		/// rows of the filtered view, that is, the current profile.
		/// </summary>
		private bool VerifyPumpParams() 
		{
			CurrencyManager pumpParamDataManager = (CurrencyManager)this.BindingContext[ctlPumpParams.DataSource, 
			                                                                            ctlPumpParams.DataMember];
			DataView pumpParamData = (DataView)pumpParamDataManager.List;
			if(pumpParamData == null)
				throw new NullReferenceException(CultureStrings.DataPumpParamListEmpty);
			foreach (DataRowView row in pumpParamData)
			{
				string pumpParamValue = (string)row[SyncConst.DataPumpConfig.Value];
				if(!StringHelper.IsNumeric(pumpParamValue)) 
				{
					string msg = String.Format(CultureStrings.ValueMustBeNumeric2, 
					                           (string)row[SyncConst.DataPumpConfig.Description]);
					MPMessage.ShowWarning(msg);
					return false;
				}
				int pumpParamValueNum = Convert.ToInt32(row[SyncConst.DataPumpConfig.Value]);
				string pumpParamKey = Convert.ToString(row[SyncConst.DataPumpConfig.Key]);
				// These two keys accept zero; every other key needs a value of at least 1. A value
				// of "0" passes for DirMaxPackets but is rejected for any other key with
				// ValueMustBeMoreThanOne.
				if(pumpParamKey == SyncConst.DataPumpConfig.PacketsInterval || 
				   pumpParamKey == SyncConst.DataPumpConfig.DirMaxPackets)
				{
					if(pumpParamValueNum < 0)
					{
						string msg2 = String.Format(CultureStrings.ValueMustBePositive2, 
						                            (string)row[SyncConst.DataPumpConfig.Description]);
						MPMessage.ShowWarning(msg2);
						return false;
					}
				}
				else
				{
					if(pumpParamValueNum <= 0)
					{
						string msg3 = String.Format(CultureStrings.ValueMustBeMoreThanOne, 
						                            (string)row[SyncConst.DataPumpConfig.Description]);
						MPMessage.ShowWarning(msg3);
						return false;
					}
				}
			}
			return true;
		}

		private bool CheckMaxLocalDBConnection()
		{
			return true;
		}
		/// <summary>
		/// Returns true as soon as any trimmed ID in the new list is missing from the old list.
		/// Removing IDs alone gives false: old {1, 2, 3} and new {2, 1} returns false.
		/// </summary>
		private bool HaveNewSArea(string newSAreasList)
		{
			string[] old_Ids  = oldSAreasList.Split(DBConst.SAreaDelimiter);
			string[] new_Ids  = newSAreasList.Split(DBConst.SAreaDelimiter);

			foreach(string new_Id in new_Ids) 
			{
				bool foundFlag = false;
				foreach(string old_Id in old_Ids)
				{
					if(new_Id.Trim() == old_Id.Trim())
					{
						foundFlag = true;
						break;
					}
				}
				if(!foundFlag)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces the designer column styles with two custom columns. Their MappingNames must
		/// match the pump parameter table's column names. The value column must stay at index 1,
		/// because ctlPumpProfile_SelectionChangeCommitted casts column 1 to
		/// ColoredTextBoxColumnEx.
		/// </summary>
		private void InitPumpParamGridStyle()
		{
			gridStylePumpParam.GridColumnStyles.Clear();
			ColoredTextBoxColumn pumpParam= new ColoredTextBoxColumn();
			ColoredTextBoxColumnEx pumpParamVallue= new ColoredTextBoxColumnEx();

			pumpParam.Format				= "";
			pumpParam.FormatInfo			= null;
			pumpParam.HeaderText			= CultureStrings.ParamColumnName;
			pumpParam.MappingName			= "Description";
			pumpParam.ReadOnly				= true;
			pumpParam.Width					= 350;

			pumpParamVallue.Format			= "";
			pumpParamVallue.FormatInfo		= null;
			pumpParamVallue.HeaderText		= CultureStrings.ValueColumnName;
			pumpParamVallue.MappingName		= "CfgValue";
			pumpParamVallue.Width			= 60;
			
			gridStylePumpParam.GridColumnStyles.AddRange(new DataGridColumnStyle[]{pumpParam, pumpParamVallue});

		}

		#region Control events

		/// <summary>
		/// Setting Cancel keeps focus in the box until it holds a number. Selecting all the text
		/// lets the user retype it at once. The other numeric Validating handlers follow the same
		/// pattern.
		/// </summary>
		private void ctlSystemID_Validating(object sender, CancelEventArgs e)
		{
			if(!StringHelper.IsNumeric(ctlSystemID.Text.Trim()))
			{
				e.Cancel = true;
				ctlSystemID.Select(0, ctlSystemID.Text.Length);
				MPMessage.ShowWarning(CultureStrings.ValueMustBeNumeric);
			}
		}

		private void ctlWaitBeforeConnect_Validating(object sender, CancelEventArgs e)
		{
			if(!StringHelper.IsNumeric(ctlWaitBeforeConnect.Text.Trim()))
			{
				e.Cancel = true;
				ctlWaitBeforeConnect.Select(0, ctlWaitBeforeConnect.Text.Length);
				MPMessage.ShowWarning(CultureStrings.ValueMustBeNumeric);
			}
		}

		private void ctlLogMaxSize_Validating(object sender, CancelEventArgs e)
		{
			if(!StringHelper.IsNumeric(ctlLogMaxSize.Text.Trim()))
			{
				e.Cancel = true;
				ctlLogMaxSize.Select(0, ctlLogMaxSize.Text.Length);
				MPMessage.ShowWarning(CultureStrings.ValueMustBeNumeric);
			}
		}

		private void ctlMaxDBConn_Validating(object sender, CancelEventArgs e)
		{
		}

		private void ctlLogClearPeriod_Validating(object sender, CancelEventArgs e)
		{
			if(!StringHelper.IsNumeric(ctlLogClearPeriod.Text.Trim()))
			{
				e.Cancel = true;
				ctlLogClearPeriod.Select(0, ctlLogClearPeriod.Text.Length);
				MPMessage.ShowWarning(CultureStrings.ValueMustBeNumeric);
			}
		}

		/// <summary>
		/// Only after the area dialog returns OK is the text replaced and the area combo and
		/// department filter rebuilt.
		/// </summary>
		private void changeSArea_Click(object sender, System.EventArgs e)
		{
			SAreaIDsForm sAreaIdsForm = new SAreaIDsForm();
			if(sAreaIdsForm.Execute(ctlSalesArea.Text) != DialogResult.OK)
				return;
			ctlSalesArea.Text = sAreaIdsForm.SalesAreas;
			UpdateSuppSAreaList();
		}

		/// <summary>
		/// Drops every unsaved edit after a confirmation. It reloads the settings, reopens the
		/// DBAccessor with null, and closes with Retry. The Closing handler saves only on OK, so
		/// nothing here is saved.
		/// </summary>
		private void btnChangeLocalDB_Click(object sender, System.EventArgs e)
		{
			if(MPMessage.YesNoQuestion(CultureStrings.ChangesCancelConfirm) != DialogResult.Yes)
				return;

			appSettings.LoadSettings();
			if(appSettings.DBAccessor.IsOpened())
				appSettings.DBAccessor.Close();
			appSettings.DBAccessor.Open(null);
			DialogResult = DialogResult.Retry;
			Close();
		}

		private void ctlUseDataPump_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowPumpControls(ctlUseDataPump.Checked);
		}

		private void ShowSyncControls(bool showIt)
		{
			groupBoxScaleSend.Visible	= showIt;
			groupBoxArtForceNum.Visible	= showIt;
		}

		/// <summary>
		/// The two option groups share one location; which one is visible depends on
		/// appSettings.PumpSourceType. MPOS shows the transport group and hides the test and extra
		/// buttons; any other type shows the mask group.
		/// </summary>
		private void ShowPumpControls(bool showIt)
		{
			lblPump2.Visible		= showIt;
			ctlExtBaseType.Visible	= showIt;
			groupBoxPump.Visible	= showIt;
			lblPump13.Visible		= showIt;
			ctlPumpProfile.Visible  = showIt;
			ctlPumpParams.Visible   = showIt;

			if(appSettings.PumpSourceType == DBType.MPOS)
			{
				btnTestExtConn.Visible			= false;
				btnExtMore.Visible				= false;
				groupBoxPumpTypePump.Visible	= false;
				groupBoxPumpTypeSync.Visible	= showIt;
			}
			else
			{
				btnTestExtConn.Visible			= showIt;
				btnExtMore.Visible				= showIt;
				groupBoxPumpTypePump.Visible	= showIt;
				groupBoxPumpTypeSync.Visible	= false;
				}
		}

		/// <summary>
		/// The indexes follow the order of the designer's combo items. With no selection (index
		/// -1), it throws MPException.
		/// </summary>
		private DBType GetPumpSelectedDbType()
		{
			switch(ctlExtBaseType.SelectedIndex)
			{
				case 0:
					return DBType.SQLServer;
				case 1:
					return DBType.InterBase;
				case 2:
					return DBType.DBASEIV;
				case 3:
					return DBType.Oracle;
				case 4:
					return DBType.MPOS;
				default:
					throw new MPException(CultureStrings.UnknownDataPump);
			}
			
		}

		/// <summary>
		/// An index outside the two items warns, resets the combo to 0 and returns the matching
		/// default, so OnOk can still save.
		/// </summary>
		private PumpUpdateType GetPumpDirSelectedUpdateType()
		{
			switch(ctlPumpUpdateType.SelectedIndex)
			{
				case 0:
					return PumpUpdateType.UpdateByNum;
				case 1:
					return PumpUpdateType.UpdateAll;
				default:
					MPMessage.ShowWarning(CultureStrings.ReceiveDataTypeUnknown);
					ctlPumpUpdateType.SelectedIndex = 0;
					return PumpUpdateType.UpdateByNum;
			}
		}

		private PumpExportType GetPumpSelectedDataExportType()
		{
			switch(ctlPumpExportType.SelectedIndex)
			{
				case 0:
					return PumpExportType.Stream;
				case 1:
					return PumpExportType.OnRequest;
				default:
					MPMessage.ShowWarning(CultureStrings.ExportDataTypeUnknown);
					ctlPumpExportType.SelectedIndex = 0;
					return PumpExportType.Stream;
			}
		}

		/// <summary>
		/// Profile ID 3 gives "&lt;ProfileID column&gt;=3", used as a DataView RowFilter.
		/// </summary>
		private string GetPumpParamsFilter(int profileID) 
		{
			return String.Format("{0}={1}", SyncConst.DataPumpConfig.ProfileID, profileID);
		}

		/// <summary>
		/// The inverse of GetPumpSelectedDbType; both must change together if the combo items are
		/// reordered.
		/// </summary>
		private void SelectPumpDbType(DBType dbType)
		{
			switch(dbType)
			{
				case DBType.SQLServer:
					ctlExtBaseType.SelectedIndex = 0;
					break;
				case DBType.InterBase:
					ctlExtBaseType.SelectedIndex = 1;
					break;
				case DBType.DBASEIV:
					ctlExtBaseType.SelectedIndex = 2;
					break;
				case DBType.Oracle:
					ctlExtBaseType.SelectedIndex = 3;
					break;
				case DBType.MPOS:
					ctlExtBaseType.SelectedIndex = 4;
					break;
				default:
					throw new MPException(CultureStrings.UnknownDBType);
			}
			
		}

		/// <summary>
		/// A value with no case leaves the selection as it was.
		/// </summary>
		private void SelectPumpDirUpdateType(PumpUpdateType updateType)
		{
			switch(updateType)
			{
				case PumpUpdateType.UpdateByNum:
					ctlPumpUpdateType.SelectedIndex = 0;
					break;
				case PumpUpdateType.UpdateAll:
					ctlPumpUpdateType.SelectedIndex = 1;
					break;
			}
		}

		private void SelectPumpDataExportType(PumpExportType updateType)
		{
			switch (updateType)
			{
				case PumpExportType.Stream:
					ctlPumpExportType.SelectedIndex = 0;
					break;
				case PumpExportType.OnRequest:
					ctlPumpExportType.SelectedIndex = 1;
					break;
			}
		}

		/// <summary>
		/// Writes the new type straight into appSettings, without waiting for OK, because
		/// ShowPumpControls and btnExtMore_Click read it from there. Passing true is correct
		/// because this combo is visible only while the pump is enabled.
		/// </summary>
		private void ctlExtBaseType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			appSettings.PumpSourceType = GetPumpSelectedDbType();
			ShowPumpControls(true);
		}

		/// <summary>
		/// Refilters the parameter grid to the chosen profile. Values can be edited only for the
		/// user sync profile; other profiles are shown read-only.
		/// </summary>
		private void ctlPumpProfile_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			CurrencyManager pumpParamDataManager = (CurrencyManager)this.BindingContext[ctlPumpParams.DataSource, 
			                                                                            ctlPumpParams.DataMember];
			DataView pumpParamData = (DataView)pumpParamDataManager.List;
			pumpParamData.RowFilter = GetPumpParamsFilter(Convert.ToInt32(ctlPumpProfile.SelectedValue));
			pumpParamData.AllowDelete = false;
			pumpParamData.AllowNew = false;

			ColoredTextBoxColumnEx ctb = (ColoredTextBoxColumnEx)gridStylePumpParam.GridColumnStyles[1];
			if(Convert.ToInt32(ctlPumpProfile.SelectedValue) == SyncConst.UserSyncProfileID)
				ctb.ReadOnly = false;
			else
				ctb.ReadOnly = true;

		}

		/// <summary>
		/// DoEvents lets the wait cursor paint before the blocking connection attempt, and finally
		/// restores the cursor on every path.
		/// </summary>
		private void btnTestExtConn_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				Application.DoEvents();
				
				if(!TestPumpConnection())
				{
					MPMessage.ShowWarning(CultureStrings.ConnTestFailed);
					return;
				}
				
				MPMessage.ShowInfo(CultureStrings.ConnTestOK);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Opens a temporary database through MPBaseMediator with the pump parameters and closes it
		/// in finally, even if Open throws. Every failure shows its own error and returns false,
		/// after which the caller also shows ConnTestFailed.
		/// </summary>
		private bool TestPumpConnection()
		{
			IMPDataBase tmpBase  = null;
			try
			{
				tmpBase = new MPBaseMediator();
				tmpBase.Open(appSettings.PumpDBParam, false, false);
			}
			catch(MPDbException exc)
			{
				MPMessage.ShowErrorEx(CultureStrings.DBConnectionError, exc);
				return false;
			}
			catch(Exception exc)
			{
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, exc);
				return false;
			}
			finally
			{
				if(tmpBase != null)
					tmpBase.Close();
			}
			return true;
		}

		private void ctlSendMailMsg_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowMsgControls(ctlSendMailMsg.Checked);

		}

		private void ctlSendScaleMailMsg_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowScaleMsgControls(ctlSendScaleMailMsg.Checked);
		}

		private void ShowMsgControls(bool showIt)
		{
			msgGroupBox.Visible = showIt;
			btnSendTestMail.Visible = showIt;
		}

		private void ShowScaleMsgControls(bool showIt)
		{
			scaleMsgGroupBox.Visible = showIt;
		}

		/// <summary>
		/// Repeats the emptiness checks from VerifySettings so a test can be sent before OK. The
		/// checks trim the text, but the message and client are built from the text as typed. The
		/// subject text is also used as the body.
		/// </summary>
		private void btnSendTestMail_Click(object sender, System.EventArgs e)
		{
			if(ctlSMTPServer.Text.Trim().Length == 0)
			{
				MPMessage.ShowWarning(CultureStrings.SMTPServerEmpty);
				return;
			}
			if(ctlEMailTo.Text.Trim().Length == 0) 	
			{
				MPMessage.ShowWarning(CultureStrings.MailToEmpty);
				return;
			}
			if(ctlEMailFrom.Text.Trim().Length == 0) 
			{
				MPMessage.ShowWarning(CultureStrings.MailFromEmpty);
				return;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;
				System.Net.Mail.MailMessage testMsg = new System.Net.Mail.MailMessage(ctlEMailFrom.Text, ctlEMailTo.Text);
				testMsg.Subject = CultureStrings.MailTestSubject;
				testMsg.Body = CultureStrings.MailTestSubject;
				
				System.Net.Mail.SmtpClient sendMail = new System.Net.Mail.SmtpClient(ctlSMTPServer.Text);
				sendMail.Send(testMsg);
				MPMessage.ShowInfo(CultureStrings.MailTestSent);
				return;
			}
			catch(Exception exc)
			{
				MPMessage.ShowErrorEx(CultureStrings.MailTestSentFailed, exc);
				return;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			
		}

		private void btnMaskPath_Click(object sender, System.EventArgs e)
		{
			maskFileBrowser.RestoreDirectory = true;
			if (maskFileBrowser.ShowDialog() != DialogResult.OK)
				return;
			ctlMaskPath.Text = maskFileBrowser.FileName;
		}

		/// <summary>
		/// Runs when the form closes for any reason. Only an OK result triggers OnOk; a failed save
		/// sets Cancel, so the form stays open with its input. Cancel and Retry close without
		/// saving.
		/// </summary>
		private void SettingsForm_Closing(object sender, CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK && !OnOk())
				e.Cancel = true;
			return;
		}

		/// <summary>
		/// A dBASE IV source is a directory, chosen with DirPath and stored as PumpDBName. Other
		/// types open the full connection dialog. Either way the result goes into appSettings only
		/// on OK.
		/// </summary>
		private void btnExtMore_Click(object sender, System.EventArgs e)
		{
			if(appSettings.PumpSourceType == DBType.DBASEIV)
			{
				DirPath dirPathDlg = new DirPath();
				if(dirPathDlg.Execute(appSettings.PumpDBName) != DialogResult.OK)
					return;
				appSettings.PumpDBName = dirPathDlg.SelectedPath;
			}
			else
			{
				DBSettingsForm dbWindow = new DBSettingsForm();
				dbWindow.SrvLocation = appSettings.PumpDBServerLocation;
				dbWindow.BaseName = appSettings.PumpDBName;
				dbWindow.Login = appSettings.PumpDBLogin;
				dbWindow.Password = appSettings.PumpDBPassword;
				if(dbWindow.Execute(appSettings.PumpSourceType)!=DialogResult.OK)
					return;
				appSettings.PumpDBServerLocation = dbWindow.SrvLocation;
				appSettings.PumpDBName = dbWindow.BaseName;
				appSettings.PumpDBLogin = dbWindow.Login;
				appSettings.PumpDBPassword = dbWindow.Password;
			}
		}

		private void ctlPumpParams_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!VerifyPumpParams())
				e.Cancel = true;
		}

		private void ctlSyncClient_CheckedChanged(object sender, System.EventArgs e)
		{
			ShowSyncControls(ctlSyncClient.Checked);
		}

		private void ctlSAreaList_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			UpdateScaleSDept();
		}
		
		/// <summary>
		/// With no rows, the combo is cleared and disabled, so UpdateScaleSDept finds no selection.
		/// Otherwise the first area is selected, so departments are shown at once.
		/// </summary>
		private void FillSuppSArea(DataTable table)
		{
			ctlSAreaList.Items.Clear();
				
			if(table.Rows.Count == 0)	
			{
				ctlSAreaList.Enabled = false;
				return;
			}
			ctlSAreaList.Enabled = true;
			foreach (DataRow row in table.Rows)
	        {
				SalesArea sArea = new SalesArea(Convert.ToInt32(row[SyncConst.ScaleSArea.SAreaID]), 
				                                Convert.ToString(row[SyncConst.ScaleSArea.SAreaName]));
				ctlSAreaList.Items.Add(sArea);
			}
			ctlSAreaList.SelectedIndex = 0;
		}

		/// <summary>
		/// With area ID 5 selected, the filter is "&lt;SAreaID column&gt;=5". With nothing
		/// selected, the filter compares against NULL.
		/// </summary>
		private void UpdateScaleSDept()
		{
			string filter = "";
			if(ctlSAreaList.SelectedIndex < 0)
				filter = String.Format("{0}=NULL", SyncConst.ScaleSDept.SAreaID);
			else
			{
				SalesArea sArea = (SalesArea)ctlSAreaList.SelectedItem;
				filter = String.Format("{0}={1}", SyncConst.ScaleSDept.SAreaID, sArea.SAreaID);
			}
			sdeptListBiSource.Filter = filter;
		}


		#endregion

		#endregion

		private void ctlShowSuppSArea_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateSuppSAreaList();
		}

		/// <summary>
		/// When the checkbox is ticked, only the areas in the configured sales-area text are
		/// passed; otherwise an empty string is passed. Either way the department filter is
		/// reapplied afterwards.
		/// </summary>
		private void UpdateSuppSAreaList()
		{
			if(ctlShowSuppSArea.Checked)
				FillSuppSArea(appSettings.GetAliveSalesArea(ctlSalesArea.Text));
			else
				FillSuppSArea(appSettings.GetAliveSalesArea(""));
			UpdateScaleSDept();
		}

		/// <summary>
		/// Builds the fixed lookup for the numbering combo column with keys 1, 2 and 3. The key
		/// column uses the department column's type, so the int literals are converted to that
		/// type. It is the primary key, so keys cannot repeat.
		/// </summary>
		private DataTable GetForceNumSource(System.Type forceIDType)
		{
			DataTable source = new DataTable();
			source.Columns.Add(FORCEID, forceIDType);
			source.Columns.Add(FORCENAME, typeof(string));
			source.PrimaryKey = new DataColumn[]{source.Columns[FORCEID]};

			DataRow row = source.NewRow();
			row[FORCEID] = 1;
			row[FORCENAME] = "Код товара"; 
			source.Rows.Add(row);
		
			row = source.NewRow();
			row[FORCEID] = 2;
			row[FORCENAME] = "Номер товара"; 
			source.Rows.Add(row);
		
			row = source.NewRow();
			row[FORCEID] = 3;
			row[FORCENAME] = "Автоматически"; 
			source.Rows.Add(row);

			return source;
		}

		private void FillForceNumSource(System.Type forceIDType)
		{
			ctlSDeptColForceNum.DataSource = GetForceNumSource(forceIDType);
			ctlSDeptColForceNum.DisplayMember = FORCENAME;
			ctlSDeptColForceNum.ValueMember = FORCEID;
		}

		/// <summary>
		/// The schedule is replaced in appSettings only when the dialog returns OK.
		/// </summary>
		private void btnScheduler_Click(object sender, System.EventArgs e)
		{
			ScheduleForm dialog = new ScheduleForm();
			dialog.Param = appSettings.ArcScheduleParam;
			if(dialog.Execute() != DialogResult.OK)
				return;
			appSettings.ArcScheduleParam = dialog.Param;
		}

		private void btnLockParam_Click(object sender, System.EventArgs e)
		{
			LockParamForm pword = new LockParamForm();
			// The new lock password is stored in appSettings only on OK.
			if(pword.Execute(appSettings.LockPassword) != DialogResult.OK)
				return;
			appSettings.LockPassword = pword.Password;
		}

		private void ctlScaleHaltReloadCycles_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!StringHelper.IsNumeric(ctlScaleHaltReloadCycles.Text.Trim()))
			{
				e.Cancel = true;
				ctlScaleHaltReloadCycles.Select(0, ctlScaleHaltReloadCycles.Text.Length);
				MPMessage.ShowWarning(CultureStrings.ValueMustBeNumeric);
			}
		}

		/// <summary>
		/// The halt-reload cycle count is shown only for automatic sending, matching the visibility
		/// set in ShowSettings.
		/// </summary>
		private void ctlAutoSync_CheckedChanged(object sender, System.EventArgs e)
		{
			lblScaleHaltReloadCycles.Visible = ctlAutoSync.Checked;
			ctlScaleHaltReloadCycles.Visible = ctlAutoSync.Checked;
		}
	}
}
