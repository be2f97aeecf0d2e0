using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Text;

using QuaneRen.Globals;
using QuaneRen.Globals.DataGridStyles;
using QuaneRen.Globals.Forms;

using QuaneRen.MP2003.DBManager.SyncProfile;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Mask;

namespace QuaneRen.MP2003.ProfileMaker
{
	/// <summary>
	/// Главная форма программы
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.MenuItem menuItemCreateSQL;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button btnDelAll;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.ListView ctlProfile;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGrid ctlTableFields;
		private System.Windows.Forms.DataGrid ctlProfileFields;
		private System.Windows.Forms.Button btnAddField;
		private System.Windows.Forms.Button btnRemoveField;
		private System.Windows.Forms.ImageList imageListMain;
		private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.ToolBar toolBarMain;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton btnAbout;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.ImageList imageListButtons;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.DataGrid ctlTableList;
		private System.Windows.Forms.DataGridTableStyle dataGridStyleDirs;
		private System.Windows.Forms.DataGridTableStyle dataGridStyleTableFields;
		private System.Windows.Forms.DataGridTableStyle dataGridStyleProfFields;
		private System.Windows.Forms.MenuItem menuItemCreateCfgFile;
		private System.Windows.Forms.MenuItem menuItemProfileOpen;
		private System.Windows.Forms.ToolBarButton btnOpenProf;
		private System.Windows.Forms.ToolBarButton btnCreateSQL;
		private System.Windows.Forms.SaveFileDialog scriptFileDialog;
		private ToolBarButton btnCreateProfFile;
		private ContextMenu profileMenu;
		private MenuItem menuItemProfAdd;
		private MenuItem menuItem4;
		private MenuItem menuItemProfEdit;
		private MenuItem menuItemProfDel;
		private MenuItem menuItemProfDelAll;

        private QuaneRen.MP2003.DataProviders.IMPDataBase mpDatabase = new QuaneRen.MP2003.DataProviders.MPBaseMediator();

		/// <summary>
		/// Конструктор
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			SplashForm oSplash = new SplashForm();
			oSplash.Execute();
			oSplash.StatusText = CultureStrings.GetString(2);
			Application.DoEvents();

			// отрисовываем внешний вид и настраиваем визуальный интерфейс
			InitDirsGridStyle();
			InitFieldsGridStyle();
			InitProfFieldsGridStyle();
			InitView();

			System.Threading.Thread.Sleep(1500);
			oSplash.Close();

			// если нет файла с настройками, то создаем его
			if (!FileSettings.IsSettingsExist())
			{
				CreateDefaultSettings();
			}
			// меняем GUI в зависимости от текущего состояния
			UpdateGUI();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemProfileOpen = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItemCreateSQL = new System.Windows.Forms.MenuItem();
			this.menuItemCreateCfgFile = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.toolBarMain = new System.Windows.Forms.ToolBar();
			this.btnOpenProf = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.btnCreateSQL = new System.Windows.Forms.ToolBarButton();
			this.btnCreateProfFile = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.btnAbout = new System.Windows.Forms.ToolBarButton();
			this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.ctlProfile = new System.Windows.Forms.ListView();
			this.profileMenu = new System.Windows.Forms.ContextMenu();
			this.menuItemProfAdd = new System.Windows.Forms.MenuItem();
			this.menuItemProfEdit = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemProfDel = new System.Windows.Forms.MenuItem();
			this.menuItemProfDelAll = new System.Windows.Forms.MenuItem();
			this.btnDelAll = new System.Windows.Forms.Button();
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.btnDel = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.btnRemoveField = new System.Windows.Forms.Button();
			this.imageListMain = new System.Windows.Forms.ImageList(this.components);
			this.btnAddField = new System.Windows.Forms.Button();
			this.ctlProfileFields = new System.Windows.Forms.DataGrid();
			this.dataGridStyleProfFields = new System.Windows.Forms.DataGridTableStyle();
			this.ctlTableFields = new System.Windows.Forms.DataGrid();
			this.dataGridStyleTableFields = new System.Windows.Forms.DataGridTableStyle();
			this.ctlTableList = new System.Windows.Forms.DataGrid();
			this.dataGridStyleDirs = new System.Windows.Forms.DataGridTableStyle();
			this.scriptFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctlProfileFields)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctlTableFields)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctlTableList)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem5});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemProfileOpen,
																					   this.menuItem8,
																					   this.menuItemCreateSQL,
																					   this.menuItemCreateCfgFile,
																					   this.menuItem9,
																					   this.menuItemExit});
			this.menuItem1.Text = "Файл";
			// 
			// menuItemProfileOpen
			// 
			this.menuItemProfileOpen.Index = 0;
			this.menuItemProfileOpen.Text = "Открыть конфигурацию...";
			this.menuItemProfileOpen.Click += new System.EventHandler(this.menuItemOpenProfile_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 1;
			this.menuItem8.Text = "-";
			// 
			// menuItemCreateSQL
			// 
			this.menuItemCreateSQL.Enabled = false;
			this.menuItemCreateSQL.Index = 2;
			this.menuItemCreateSQL.Text = "Создать SQL-скрипт...";
			this.menuItemCreateSQL.Click += new System.EventHandler(this.menuItemCreateSQL_Click);
			// 
			// menuItemCreateCfgFile
			// 
			this.menuItemCreateCfgFile.Enabled = false;
			this.menuItemCreateCfgFile.Index = 3;
			this.menuItemCreateCfgFile.Text = "Создать файл конфигурации...";
			this.menuItemCreateCfgFile.Click += new System.EventHandler(this.menuItemCreateCfgFile_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 4;
			this.menuItem9.Text = "-";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 5;
			this.menuItemExit.Text = "Выход";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItemAbout});
			this.menuItem5.Text = "Справка";
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 0;
			this.menuItemAbout.Text = "О программе...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// toolBarMain
			// 
			this.toolBarMain.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.btnOpenProf,
																						   this.toolBarButton2,
																						   this.btnCreateSQL,
																						   this.btnCreateProfFile,
																						   this.toolBarButton1,
																						   this.btnAbout});
			this.toolBarMain.ButtonSize = new System.Drawing.Size(32, 32);
			this.toolBarMain.DropDownArrows = true;
			this.toolBarMain.ImageList = this.imageListToolbar;
			this.toolBarMain.Location = new System.Drawing.Point(0, 0);
			this.toolBarMain.Name = "toolBarMain";
			this.toolBarMain.ShowToolTips = true;
			this.toolBarMain.Size = new System.Drawing.Size(760, 44);
			this.toolBarMain.TabIndex = 0;
			this.toolBarMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarMain_ButtonClick);
			// 
			// btnOpenProf
			// 
			this.btnOpenProf.ImageIndex = 0;
			this.btnOpenProf.Tag = "btnOpenProf";
			this.btnOpenProf.ToolTipText = "Открыть конфигурацию";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnCreateSQL
			// 
			this.btnCreateSQL.Enabled = false;
			this.btnCreateSQL.ImageIndex = 2;
			this.btnCreateSQL.Tag = "btnCreateSQL";
			this.btnCreateSQL.ToolTipText = "Создать SQL-скрипт";
			// 
			// btnCreateProfFile
			// 
			this.btnCreateProfFile.Enabled = false;
			this.btnCreateProfFile.ImageIndex = 4;
			this.btnCreateProfFile.Tag = "btnCreateProfFile";
			this.btnCreateProfFile.ToolTipText = "Создать файл конфигурации";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnAbout
			// 
			this.btnAbout.ImageIndex = 3;
			this.btnAbout.Tag = "btnAbout";
			this.btnAbout.ToolTipText = "О программе";
			// 
			// imageListToolbar
			// 
			this.imageListToolbar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListToolbar.ImageSize = new System.Drawing.Size(32, 32);
			this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
			this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.ctlProfile);
			this.panel1.Controls.Add(this.btnDelAll);
			this.panel1.Controls.Add(this.btnDel);
			this.panel1.Controls.Add(this.btnEdit);
			this.panel1.Controls.Add(this.btnAdd);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 44);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(256, 439);
			this.panel1.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.label1.Location = new System.Drawing.Point(1, 100);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(231, 16);
			this.label1.TabIndex = 10;
			this.label1.Text = "Список профилей Менеджера Т.П.";
			// 
			// ctlProfile
			// 
			this.ctlProfile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlProfile.CheckBoxes = true;
			this.ctlProfile.ContextMenu = this.profileMenu;
			this.ctlProfile.FullRowSelect = true;
			this.ctlProfile.GridLines = true;
			this.ctlProfile.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.ctlProfile.HideSelection = false;
			this.ctlProfile.LabelWrap = false;
			this.ctlProfile.Location = new System.Drawing.Point(0, 120);
			this.ctlProfile.MultiSelect = false;
			this.ctlProfile.Name = "ctlProfile";
			this.ctlProfile.Size = new System.Drawing.Size(256, 320);
			this.ctlProfile.TabIndex = 9;
			this.ctlProfile.View = System.Windows.Forms.View.Details;
			this.ctlProfile.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ctlProfile_MouseUp);
			this.ctlProfile.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ctlProfile_KeyUp);
			this.ctlProfile.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ctlProfile_ItemCheck);
			// 
			// profileMenu
			// 
			this.profileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItemProfAdd,
																						this.menuItemProfEdit,
																						this.menuItem4,
																						this.menuItemProfDel,
																						this.menuItemProfDelAll});
			// 
			// menuItemProfAdd
			// 
			this.menuItemProfAdd.Index = 0;
			this.menuItemProfAdd.Text = "Добавить...";
			this.menuItemProfAdd.Click += new System.EventHandler(this.menuItemProfAdd_Click);
			// 
			// menuItemProfEdit
			// 
			this.menuItemProfEdit.Enabled = false;
			this.menuItemProfEdit.Index = 1;
			this.menuItemProfEdit.Text = "Изменить...";
			this.menuItemProfEdit.Click += new System.EventHandler(this.menuItemProfEdit_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// menuItemProfDel
			// 
			this.menuItemProfDel.Enabled = false;
			this.menuItemProfDel.Index = 3;
			this.menuItemProfDel.Text = "Удалить...";
			this.menuItemProfDel.Click += new System.EventHandler(this.menuItemProfDel_Click);
			// 
			// menuItemProfDelAll
			// 
			this.menuItemProfDelAll.Enabled = false;
			this.menuItemProfDelAll.Index = 4;
			this.menuItemProfDelAll.Text = "Удалить все...";
			this.menuItemProfDelAll.Click += new System.EventHandler(this.menuItemProfDelAll_Click);
			// 
			// btnDelAll
			// 
			this.btnDelAll.Enabled = false;
			this.btnDelAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDelAll.ImageIndex = 3;
			this.btnDelAll.ImageList = this.imageListButtons;
			this.btnDelAll.Location = new System.Drawing.Point(128, 48);
			this.btnDelAll.Name = "btnDelAll";
			this.btnDelAll.Size = new System.Drawing.Size(120, 40);
			this.btnDelAll.TabIndex = 8;
			this.btnDelAll.Text = "Удалить все";
			this.btnDelAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDelAll.Click += new System.EventHandler(this.btnDelAll_Click);
			// 
			// imageListButtons
			// 
			this.imageListButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListButtons.ImageSize = new System.Drawing.Size(32, 32);
			this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
			this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnDel
			// 
			this.btnDel.Enabled = false;
			this.btnDel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDel.ImageIndex = 2;
			this.btnDel.ImageList = this.imageListButtons;
			this.btnDel.Location = new System.Drawing.Point(128, 8);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(120, 40);
			this.btnDel.TabIndex = 7;
			this.btnDel.Text = "Удалить...";
			this.btnDel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Enabled = false;
			this.btnEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnEdit.ImageIndex = 1;
			this.btnEdit.ImageList = this.imageListButtons;
			this.btnEdit.Location = new System.Drawing.Point(3, 48);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(117, 40);
			this.btnEdit.TabIndex = 6;
			this.btnEdit.Text = "Изменить...";
			this.btnEdit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Enabled = false;
			this.btnAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAdd.ImageIndex = 0;
			this.btnAdd.ImageList = this.imageListButtons;
			this.btnAdd.Location = new System.Drawing.Point(3, 8);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(117, 40);
			this.btnAdd.TabIndex = 5;
			this.btnAdd.Text = "Добавить...";
			this.btnAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// panel2
			// 
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel2.Controls.Add(this.btnRemoveField);
			this.panel2.Controls.Add(this.btnAddField);
			this.panel2.Controls.Add(this.ctlProfileFields);
			this.panel2.Controls.Add(this.ctlTableFields);
			this.panel2.Controls.Add(this.ctlTableList);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(256, 44);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(504, 439);
			this.panel2.TabIndex = 2;
			// 
			// btnRemoveField
			// 
			this.btnRemoveField.Enabled = false;
			this.btnRemoveField.ImageIndex = 0;
			this.btnRemoveField.ImageList = this.imageListMain;
			this.btnRemoveField.Location = new System.Drawing.Point(352, 208);
			this.btnRemoveField.Name = "btnRemoveField";
			this.btnRemoveField.Size = new System.Drawing.Size(48, 56);
			this.btnRemoveField.TabIndex = 4;
			this.btnRemoveField.Click += new System.EventHandler(this.btnRemoveField_Click);
			// 
			// imageListMain
			// 
			this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListMain.ImageSize = new System.Drawing.Size(48, 48);
			this.imageListMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMain.ImageStream")));
			this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnAddField
			// 
			this.btnAddField.Enabled = false;
			this.btnAddField.ImageIndex = 1;
			this.btnAddField.ImageList = this.imageListMain;
			this.btnAddField.Location = new System.Drawing.Point(288, 208);
			this.btnAddField.Name = "btnAddField";
			this.btnAddField.Size = new System.Drawing.Size(48, 56);
			this.btnAddField.TabIndex = 3;
			this.btnAddField.Click += new System.EventHandler(this.btnAddField_Click);
			// 
			// ctlProfileFields
			// 
			this.ctlProfileFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlProfileFields.CaptionText = "Поля профиля";
			this.ctlProfileFields.ColumnHeadersVisible = false;
			this.ctlProfileFields.DataMember = "";
			this.ctlProfileFields.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ctlProfileFields.Location = new System.Drawing.Point(192, 278);
			this.ctlProfileFields.Name = "ctlProfileFields";
			this.ctlProfileFields.Size = new System.Drawing.Size(308, 198);
			this.ctlProfileFields.TabIndex = 2;
			this.ctlProfileFields.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																										  this.dataGridStyleProfFields});
			this.ctlProfileFields.SizeChanged += new System.EventHandler(this.ctlProfileFields_SizeChanged);
			this.ctlProfileFields.DoubleClick += new System.EventHandler(this.ctlProfileFields_DoubleClick);
			// 
			// dataGridStyleProfFields
			// 
			this.dataGridStyleProfFields.AllowSorting = false;
			this.dataGridStyleProfFields.ColumnHeadersVisible = false;
			this.dataGridStyleProfFields.DataGrid = this.ctlProfileFields;
			this.dataGridStyleProfFields.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridStyleProfFields.MappingName = "SAMGRACTIONFIELDS";
			this.dataGridStyleProfFields.PreferredRowHeight = 20;
			this.dataGridStyleProfFields.ReadOnly = true;
			this.dataGridStyleProfFields.RowHeadersVisible = false;
			this.dataGridStyleProfFields.SelectionForeColor = System.Drawing.Color.Black;
			// 
			// ctlTableFields
			// 
			this.ctlTableFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlTableFields.CaptionText = "Поля таблицы";
			this.ctlTableFields.ColumnHeadersVisible = false;
			this.ctlTableFields.DataMember = "";
			this.ctlTableFields.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ctlTableFields.Location = new System.Drawing.Point(192, 0);
			this.ctlTableFields.Name = "ctlTableFields";
			this.ctlTableFields.Size = new System.Drawing.Size(308, 200);
			this.ctlTableFields.TabIndex = 1;
			this.ctlTableFields.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									   this.dataGridStyleTableFields});
			this.ctlTableFields.SizeChanged += new System.EventHandler(this.ctlTableFields_SizeChanged);
			this.ctlTableFields.DoubleClick += new System.EventHandler(this.ctlTableFields_DoubleClick);
			// 
			// dataGridStyleTableFields
			// 
			this.dataGridStyleTableFields.AllowSorting = false;
			this.dataGridStyleTableFields.ColumnHeadersVisible = false;
			this.dataGridStyleTableFields.DataGrid = this.ctlTableFields;
			this.dataGridStyleTableFields.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridStyleTableFields.MappingName = "DBFIELDS";
			this.dataGridStyleTableFields.PreferredRowHeight = 20;
			this.dataGridStyleTableFields.ReadOnly = true;
			this.dataGridStyleTableFields.RowHeadersVisible = false;
			this.dataGridStyleTableFields.SelectionForeColor = System.Drawing.Color.Black;
			// 
			// ctlTableList
			// 
			this.ctlTableList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.ctlTableList.CaptionText = "Таблицы БД";
			this.ctlTableList.ColumnHeadersVisible = false;
			this.ctlTableList.DataMember = "";
			this.ctlTableList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ctlTableList.Location = new System.Drawing.Point(0, 0);
			this.ctlTableList.Name = "ctlTableList";
			this.ctlTableList.Size = new System.Drawing.Size(192, 435);
			this.ctlTableList.TabIndex = 0;
			this.ctlTableList.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									  this.dataGridStyleDirs});
			this.ctlTableList.DoubleClick += new System.EventHandler(this.ctlTableList_DoubleClick);
			this.ctlTableList.CurrentCellChanged += new System.EventHandler(this.ctlTableList_CurrentCellChanged);
			// 
			// dataGridStyleDirs
			// 
			this.dataGridStyleDirs.AllowSorting = false;
			this.dataGridStyleDirs.ColumnHeadersVisible = false;
			this.dataGridStyleDirs.DataGrid = this.ctlTableList;
			this.dataGridStyleDirs.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridStyleDirs.MappingName = "DATAPUMPDIRS";
			this.dataGridStyleDirs.PreferredRowHeight = 20;
			this.dataGridStyleDirs.ReadOnly = true;
			this.dataGridStyleDirs.RowHeadersVisible = false;
			this.dataGridStyleDirs.SelectionForeColor = System.Drawing.Color.Black;
			// 
			// scriptFileDialog
			// 
			this.scriptFileDialog.Filter = "Файл скрипта (*.sql)|*.sql";
			this.scriptFileDialog.Title = "Укажите путь к файлу";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(760, 483);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolBarMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(768, 510);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Редактор профилей";
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ctlProfileFields)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctlTableFields)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctlTableList)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			string strFileName = Application.StartupPath;
			if (!strFileName.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				strFileName += Path.DirectorySeparatorChar.ToString();
			}
			strFileName += "ProfileMaker.xml";
			try
			{
				// читаем файл с настройками
				FileSettings.Init(strFileName);
			}
			catch (Exception E)
			{
				MPMessage.ShowErrorEx(CultureStrings.GetString(8), E);
				return;
			}

			Application.Run(new MainForm());
		}

		/// <summary>
		/// Отображаем список таблиц
		/// </summary>
		private void InitView()
		{
			ctlProfile.Columns.Add(CultureStrings.GetString(20), - 2, HorizontalAlignment.Left);
			ctlProfile.Columns.Add(CultureStrings.GetString(21), - 2, HorizontalAlignment.Left);
		}

		/// <summary>
		/// Инициализируем внешний вид списка источников данных
		/// </summary>
		private void InitDirsGridStyle()
		{
			dataGridStyleDirs.GridColumnStyles.Clear();

			ColoredTextBoxColumn aColumnDirName = new ColoredTextBoxColumn();
			aColumnDirName.Format = "";
			aColumnDirName.FormatInfo = null;
			aColumnDirName.MappingName = SyncConst.DataPumpDirs.DirName;
			aColumnDirName.Width = 80;
			aColumnDirName.ShowSelect = true;

			dataGridStyleDirs.GridColumnStyles.AddRange(new DataGridColumnStyle[] {aColumnDirName});

			DirsListGridResize();
		}

		/// <summary>
		/// Инициализируем внешний вид списка полей
		/// </summary>
		private void InitFieldsGridStyle()
		{
			dataGridStyleTableFields.GridColumnStyles.Clear();

			ColoredTextBoxColumn aColumnFieldName = new ColoredTextBoxColumn();
			aColumnFieldName.Format = "";
			aColumnFieldName.FormatInfo = null;
			aColumnFieldName.MappingName = SyncConst.SAMgrActionFields.FieldName;
			aColumnFieldName.Width = 80;
			aColumnFieldName.ShowSelect = true;

			dataGridStyleTableFields.GridColumnStyles.AddRange(new DataGridColumnStyle[] {aColumnFieldName});

			FieldsListGridResize();
		}

		/// <summary>
		/// Инициализируем внешний вид списка полей профиля
		/// </summary>
		private void InitProfFieldsGridStyle()
		{
			dataGridStyleProfFields.GridColumnStyles.Clear();

			ColoredTextBoxColumn aColumnFieldName = new ColoredTextBoxColumn();
			aColumnFieldName.Format = "";
			aColumnFieldName.FormatInfo = null;
			aColumnFieldName.MappingName = SyncConst.SAMgrActionFields.FieldName;
			aColumnFieldName.Width = 80;
			aColumnFieldName.ShowSelect = true;

			dataGridStyleProfFields.GridColumnStyles.AddRange(new DataGridColumnStyle[] {aColumnFieldName});

			ProfFieldsListGridResize();
		}

		/// <summary>
		/// Ресайзим грид для директорий.
		/// </summary>
		private void DirsListGridResize()
		{
			ctlTableList.TableStyles[0].GridColumnStyles[0].Width = ctlTableList.Width - 5;
		}

		/// <summary>
		/// Ресайзим грид для полей.
		/// </summary>
		private void FieldsListGridResize()
		{
			ctlTableFields.TableStyles[0].GridColumnStyles[0].Width = ctlTableFields.Width - 5;
		}

		/// <summary>
		/// Ресайзим грид для полей профиля.
		/// </summary>
		private void ProfFieldsListGridResize()
		{
			ctlProfileFields.TableStyles[0].GridColumnStyles[0].Width = ctlProfileFields.Width - 5;
		}

		#region События элементов формы

		private void menuItemOpenProfile_Click(object sender, System.EventArgs e)
		{
			OnOpenProfile();
		}

		private void menuItemCreateSQL_Click(object sender, System.EventArgs e)
		{
			OnCreateSQLScript();
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			OnAbout();
		}

		#endregion


		/// <summary>
		/// Создаем файл с локальными настройками
		/// </summary>
		private void CreateDefaultSettings()
		{
			Settings.BaseType = DBType.dbTypeSqlSrv;
			Settings.SrvLocation = "127.0.0.1";
			Settings.BaseName = "DataServer";
			Settings.Login = "sa";
			Settings.Psw = "";
		}

		private void btnAddField_Click(object sender, System.EventArgs e)
		{
			OnAddFieldToProfile();
		}

		private void btnRemoveField_Click(object sender, System.EventArgs e)
		{
			OnRemoveFieldFromProfile();
		}

		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			ctlTableFields.Height = (panel2.Height - 80) / 2;
			ctlProfileFields.Top = (panel2.Height + 80) / 2;
			ctlProfileFields.Height = ctlTableFields.Height;

			btnAddField.Top = (panel2.Height - btnAddField.Height) / 2;
			btnAddField.Left = ctlProfileFields.Left + ctlProfileFields.Width/2 - btnAddField.Width;

			btnRemoveField.Top = panel2.Height/2 - btnAddField.Height/2;
			btnRemoveField.Left = ctlProfileFields.Left + ctlProfileFields.Width/2 + btnRemoveField.Width/2;
		}

		/// <summary>
		/// Обрабатывем кнопки в тулбаре
		/// </summary>
		private void toolBarMain_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button.Tag == btnOpenProf.Tag)
			{
				OnOpenProfile();
			}
			if (e.Button.Tag == btnCreateSQL.Tag)
			{
				OnCreateSQLScript();
			}
			if (e.Button.Tag == btnCreateProfFile.Tag)
			{
				OnCreateConfigFile();
			}
			if (e.Button.Tag == btnAbout.Tag)
			{
				OnAbout();
			}
		}

		/// <summary>
		/// Открытие конфигурации через диалог или импорт
		/// </summary>
		private void OnOpenProfile()
		{
			try
			{
				ProfileForm oForm = new ProfileForm();
				oForm.BaseType = Settings.BaseType;
				oForm.SrvLocation = Settings.SrvLocation;
				oForm.BaseName = Settings.BaseName;
				oForm.Login = Settings.Login;
				oForm.Password = Settings.Psw;

				if (oForm.Execute() != DialogResult.OK)
				{
					return;
				}

				Settings.BaseType = oForm.BaseType;
				Settings.SrvLocation = oForm.SrvLocation;
				Settings.BaseName = oForm.BaseName;
				Settings.Login = oForm.Login;
				Settings.Psw = oForm.Password;

				// закрываем текущую базу данных (если была открыта)
				CloseProfile();

				// открываем указанную базу данных
				try
				{
					mpDatabase.Open(null, false);
				}
				catch (Exception e1)
				{
					MPMessage.ShowErrorEx(CultureStrings.GetString(13), e1);
					return;
				}

				if (oForm.SelectedImportType == ProfImportType.tpMask)
				{
					if (!LoadMaskProfile(oForm.ImportPath, oForm.ReplaceCurrent))
					{
						return;
					}
				}

				if (oForm.SelectedImportType == ProfImportType.tpCfgFile)
				{
					if (!LoadCfgFileProfile(oForm.ImportPath))
					{
						return;
					}
				}

				string strFilter = String.Format("{0}=1 and {1}=1", SyncConst.DataPumpDirs.PumpDir, SyncConst.DataPumpDirs.SourceType);
				ctlTableList.DataSource = mpDatabase.GetDir(SyncConst.DataPumpDirs.TableName, strFilter, SyncConst.DataPumpDirs.DirName, "", false);

				CurrencyManager aManager = (CurrencyManager)BindingContext[ctlTableList.DataSource, ctlTableList.DataMember];
				DataView aDataView = (DataView)aManager.List;
				aDataView.AllowDelete = false;
				aDataView.AllowNew = false;

				FillProfList();
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				MPMessage.ShowErrorEx(CultureStrings.GetString(32), E);
			}
			finally
			{
				UpdateGUI();
			}
		}

		/// <summary>
		/// Открываем профиль из файла маски
		/// </summary>
		private bool LoadMaskProfile(string path, bool replace)
		{
			try
			{
				if (!File.Exists(path))
				{
					return false;
				}

				MaskParser aMask = new MaskParser();
				aMask.Open(path);

				int nActionID = GetNextActionID();
				int nUpdateNum1 = GetNextUpdateNum(SyncConst.SAMgrAction.TableName);
				int nUpdateNum2 = GetNextUpdateNum(SyncConst.SAMgrActionFields.TableName);

				DataTable aSchema1 = mpDatabase.GetDirSchema(SyncConst.SAMgrAction.TableName);
				DataTable aSchema2 = mpDatabase.GetDirSchema(SyncConst.SAMgrActionFields.TableName);

				DataRow aRow1 = aSchema1.NewRow();
				aRow1[SyncConst.SAMgrAction.ActionID] = nActionID;
				aRow1[SyncConst.SAMgrAction.ActionName] = CultureStrings.GetString(29) + DateTimeHelper.ToLogDate(DateTime.Now);
				aRow1[SyncConst.DelFlagField] = 0;
				aRow1[SyncConst.SAMgrAction.IsActive] = 1;
				aRow1[SyncConst.UpdateNumField] = nUpdateNum1;
				aSchema1.Rows.Add(aRow1);

				// берем только те директории, которые синхронизируются через магазин
				string strFilter = String.Format("{0}=1 and {1}=1", SyncConst.DataPumpDirs.PumpDir, SyncConst.DataPumpDirs.SourceType);
				DataTable aDataPumps = mpDatabase.GetDir(SyncConst.DataPumpDirs.TableName, strFilter, SyncConst.DataPumpDirs.DirName, "", false);

				foreach (DataRow aRow in aDataPumps.Rows)
				{
					string strDir = (string)aRow[SyncConst.DataPumpDirs.DirName];

					// проверяем, что в маске содержatтся какие-либо жесткие условия на имя торговой точки
					bool bIfFixedValue = aMask.IsContainFixedValues(strDir);

					// получаем список полей, которые идут вперед (для торговой точки)
					ArrayList aFields = aMask.GetFrontDirFields(strDir);
					foreach (string strField in aFields)
					{
						if (String.Compare(strField, SyncConst.UpdateNumField, true) == 0)
						{
							continue;
						}

						if (bIfFixedValue || aMask.IsUseDefaultField(strDir, strField))
						{
							aRow1 = aSchema2.NewRow();
							aRow1[SyncConst.SAMgrActionFields.ActionID] = nActionID;
							aRow1[SyncConst.SAMgrActionFields.DirName] = strDir;
							aRow1[SyncConst.SAMgrActionFields.FieldName] = strField;
							aRow1[SyncConst.DelFlagField] = 0;
							aRow1[SyncConst.UpdateNumField] = nUpdateNum2;
							aSchema2.Rows.Add(aRow1);
						}
					}
				}

				mpDatabase.BeginTransaction();
				if (replace)
				{
					DeleteAllProfiles();
				}
				mpDatabase.UpdateDir(aSchema1);
				mpDatabase.UpdateDir(aSchema2);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrAction.TableName, nUpdateNum1);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrActionFields.TableName, nUpdateNum2);
				mpDatabase.EndTransaction(true);
				return true;
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(33), E);
				return false;
			}
		}

		/// <summary>
		/// Открываем профиль из конфигурационного файла
		/// </summary>
		private bool LoadCfgFileProfile(string path)
		{
			try
			{
				if (!File.Exists(path))
				{
					return false;
				}

				// DataTable с профилями
				DataTable aTable1 = new DataTable();
				// DataTable с полями профилей
				DataTable aTable2 = new DataTable();
				// загружается хеш-таблица с дополнительными параметрами профиля (название и описание)
				Hashtable aParams = new Hashtable();
				ActionProfile.Load(path, out aParams, out aTable1, out aTable2);

				// очишаем UpdateNum для таблиц и проставляем актуальное значение
				int nUpdateNum1 = GetNextUpdateNum(SyncConst.SAMgrAction.TableName);
				int nUpdateNum2 = GetNextUpdateNum(SyncConst.SAMgrActionFields.TableName);

				string strFilter = String.Format("{0}={1}", SyncConst.DataPumpDirs.PumpDir, SyncConst.DataPumpDirs.SourceType);

				foreach (DataRow aRow in aTable1.Rows)
				{
					aRow[SyncConst.UpdateNumField] = nUpdateNum1;
				}

				foreach (DataRow aRow in aTable2.Rows)
				{
					aRow[SyncConst.UpdateNumField] = nUpdateNum2;
				}

				mpDatabase.BeginTransaction();
				DeleteAllProfiles(); 
				mpDatabase.UpdateDir(aTable1);
				mpDatabase.UpdateDir(aTable2);
				mpDatabase.EndTransaction(true);
				return true;
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(33), E);
				return false;
			}
		}

		private void OnCreateSQLScript()
		{
			scriptFileDialog.Filter = CultureStrings.GetString(30);
			if (scriptFileDialog.ShowDialog() != DialogResult.OK) 
			{
				return;
			}

			StreamWriter aStreamWriter = null;
			try
			{
				string strFilter = String.Format("{0}=0", SyncConst.DelFlagField);
				int nUpdateNum = 2;

				aStreamWriter = new StreamWriter(File.Open(scriptFileDialog.FileName, FileMode.Create, 
					FileAccess.ReadWrite, FileShare.None), Encoding.GetEncoding(1251));
				
				// профили
				DataTable aTable = mpDatabase.GetDir(SyncConst.SAMgrAction.TableName, strFilter, "", "", false);
				foreach (DataRow aRow in aTable.Rows)
				{
					string strInsert = String.Format("insert into {0}({1},{2},{3},{4},{5}) values({6},'{7}',{8},{9},{10});{11}", 
						SyncConst.SAMgrAction.TableName, SyncConst.SAMgrAction.ActionID, SyncConst.SAMgrAction.ActionName, 
						SyncConst.SAMgrAction.IsActive, SyncConst.DelFlagField, SyncConst.UpdateNumField,
						Convert.ToString(aRow[SyncConst.SAMgrAction.ActionID]), Convert.ToString(aRow[SyncConst.SAMgrAction.ActionName]).Replace("'", "''"),
						Convert.ToString(aRow[SyncConst.SAMgrAction.IsActive]), 0,  nUpdateNum, Environment.NewLine);

					aStreamWriter.Write(strInsert);
				}
				aStreamWriter.Write(Environment.NewLine);

				// поля профилей
				aTable = mpDatabase.GetDir(SyncConst.SAMgrActionFields.TableName, strFilter, "", "", false);
				foreach (DataRow aRow in aTable.Rows)
				{
					string strInsert = String.Format("insert into {0}({1},{2},{3},{4},{5}) values({6},'{7}','{8}',{9},{10});{11}",
						SyncConst.SAMgrActionFields.TableName, SyncConst.SAMgrActionFields.ActionID, SyncConst.SAMgrActionFields.DirName, SyncConst.SAMgrActionFields.FieldName,
						SyncConst.DelFlagField, SyncConst.UpdateNumField, Convert.ToString(aRow[SyncConst.SAMgrActionFields.ActionID]), Convert.ToString(aRow[SyncConst.SAMgrActionFields.DirName]).Replace("'", "''"), 
						Convert.ToString(aRow[SyncConst.SAMgrActionFields.FieldName]).Replace("'", "''"), 0, nUpdateNum, Environment.NewLine);

					aStreamWriter.Write(strInsert);
				}

				aStreamWriter.Flush();

				MPMessage.ShowInfo(CultureStrings.GetString(38));
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				MPMessage.ShowErrorEx(CultureStrings.GetString(31), E);
			}
			finally
			{
				if (aStreamWriter != null)
				{
					aStreamWriter.Close();
				}
			}
		}

		private void OnCreateConfigFile()
		{
			scriptFileDialog.Filter = CultureStrings.GetString(39);
			if (scriptFileDialog.ShowDialog() != DialogResult.OK) 
			{
				return;
			}

			try
			{
				string strFilter = String.Format("{0}=0", SyncConst.DelFlagField);

				DataTable aTable1 = mpDatabase.GetDir(SyncConst.SAMgrAction.TableName, strFilter, "", "", false);
				DataTable aTable2 = mpDatabase.GetDir(SyncConst.SAMgrActionFields.TableName, strFilter, "", "", false);
				Hashtable aParams = new Hashtable();

				aParams[SyncConst.SAMgrActionProf.ProfDescrKey] = "";
				ActionProfile.Save(scriptFileDialog.FileName, aParams, aTable1, aTable2);

				MPMessage.ShowInfo(CultureStrings.GetString(40));
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				MPMessage.ShowErrorEx(CultureStrings.GetString(41), E);
			}
		}

		private void OnAbout()
		{
			try
			{
				AboutForm oAboutDlg = new AboutForm();
				oAboutDlg.Execute();
			}
			catch (Exception E)
			{
				MPMessage.ShowErrorEx(CultureStrings.GetString(1), E);
			}
		}

		/// <summary>
		/// Закрываем базу данных и очищаем список профилей
		/// </summary>
		private void CloseProfile()
		{
			// закрываем базу данных
			mpDatabase.Close();

			// очищаем профили
			ctlTableList.DataSource = null;
			ctlTableFields.DataSource = null;
			ctlProfileFields.DataSource = null;
			ctlProfile.Items.Clear();

			UpdateGUI();
		}

		/// <summary>
		/// Меняем доступность элементов формы в зависимости от текущего состояния
		/// </summary>
		private void UpdateGUI()
		{
			int nCurrentActionID = CurActionID;

			// панель с профилем
			btnAddField.Enabled = ctlTableFields.DataSource != null && ((DataTable)ctlTableFields.DataSource).Rows.Count > 0 && nCurrentActionID > -1;
			btnRemoveField.Enabled = ctlProfileFields.DataSource != null && ((DataTable)ctlProfileFields.DataSource).Rows.Count > 0 && nCurrentActionID > -1;

			btnAdd.Enabled = mpDatabase.IsOpened();
			btnEdit.Enabled = ctlProfile.Items.Count > 0 && nCurrentActionID > -1;
			btnDel.Enabled = ctlProfile.Items.Count > 0 && nCurrentActionID > -1;
			btnDelAll.Enabled = ctlProfile.Items.Count > 0;

			menuItemProfAdd.Enabled = mpDatabase.IsOpened();
			menuItemProfEdit.Enabled = ctlProfile.Items.Count > 0 && nCurrentActionID > -1;
			menuItemProfDel.Enabled = ctlProfile.Items.Count > 0 && nCurrentActionID > -1;
			menuItemProfDelAll.Enabled = ctlProfile.Items.Count > 0;

			menuItemCreateCfgFile.Enabled = ctlProfile.Items.Count > 0;
			menuItemCreateSQL.Enabled = ctlProfile.Items.Count > 0;
			btnCreateProfFile.Enabled = ctlProfile.Items.Count > 0;
			btnCreateSQL.Enabled = ctlProfile.Items.Count > 0;

			ctlTableList.Enabled = ctlProfile.Items.Count > 0;
			ctlTableFields.Enabled = ctlProfile.Items.Count > 0;
			ctlProfileFields.Enabled = ctlProfile.Items.Count > 0;
		}

		/// <summary>
		/// Заполняем список профилей
		/// </summary>
		private void FillProfList()
		{
			// отменяем обработки события сейчас, иначе будет идти накрутка Update-номеров
			this.ctlProfile.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.ctlProfile_ItemCheck);
			try
			{
				ctlProfile.Items.Clear();

				DataTable aTable = mpDatabase.GetDir(SyncConst.SAMgrAction.TableName, 
					String.Format("{0}=0", SyncConst.DelFlagField), SyncConst.SAMgrAction.ActionID, "", false);

				foreach (DataRow aRow in aTable.Rows)
				{
					AddProfItem(aRow);
				}

				if (ctlProfile.Items.Count > 0)
				{
					ctlProfile.Items[0].Selected = true;
					ctlProfile.Items[0].Focused = true;

					UpdateProfile();
				}
			}
			finally
			{
				this.UpdateGUI();
				this.ctlProfile.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ctlProfile_ItemCheck);
			}
		}

		/// <summary>
		/// Создаем файл конфигурации
		/// </summary>
		private void menuItemCreateCfgFile_Click(object sender, System.EventArgs e)
		{
			OnCreateConfigFile();
		}

		/// <summary>
		/// Добавляем профиль в список
		/// </summary>
		/// <param name="row">Строка с профилем из БД</param>
		private void AddProfItem(DataRow row)
		{
			ListViewItem aItem = new ListViewItem();
			int nChecked = Convert.ToInt32(row[SyncConst.SAMgrAction.IsActive]);
			if (nChecked > 0)
			{
				aItem.Checked = true;
			}
			aItem.SubItems.Add(Convert.ToString(row[SyncConst.SAMgrAction.ActionName]));
			aItem.Tag = row[SyncConst.SAMgrAction.ActionID]; 
			ctlProfile.Items.Add(aItem);
		}

		#region События для кнопок
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			OnProfAdd();
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			OnProfEdit();
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			OnProfDel();
		}

		/// <summary>
		/// Удаляем все профили
		/// </summary>
		private void DeleteAllProfiles()
		{
			bool bTransaction = false;
			try
			{
				int nUpdateNum1 = GetNextUpdateNum(SyncConst.SAMgrAction.TableName);
				int nUpdateNum2 = GetNextUpdateNum(SyncConst.SAMgrActionFields.TableName);

				if (!mpDatabase.InTransaction())
				{
					mpDatabase.BeginTransaction();
					bTransaction = true;
				}

				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrAction.TableName, nUpdateNum1);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrActionFields.TableName, nUpdateNum2);

				Hashtable aParams = new Hashtable();
				aParams[SyncConst.UpdateNumField] = nUpdateNum1.ToString();
				aParams[SyncConst.DelFlagField] = "1";

				mpDatabase.ModifyDir(SyncConst.SAMgrAction.TableName, aParams, "");
				aParams[SyncConst.UpdateNumField] = nUpdateNum2.ToString();
				mpDatabase.ModifyDir(SyncConst.SAMgrActionFields.TableName, aParams, "");

				if (bTransaction)
				{
					mpDatabase.EndTransaction(true);
				}
			}
			catch (Exception)
			{
				if (bTransaction)
				{
					mpDatabase.EndTransaction(false);
				}
				throw;
			}
		}

		private void btnDelAll_Click(object sender, System.EventArgs e)
		{
			OnProfDelAll();
		}
		#endregion

		/// <summary>
		/// Меняем UpdateNum у записи в DataSyncDirs для переданной директории
		/// </summary>
		/// <param name="dirName">Директория</param>
		/// <param name="updateNum">Update-номер</param>
		private void SetUpdateNumForDataSyncDirs(string dirName, int updateNum)
		{
			string strFilter = String.Format("{0}='{1}'", SyncConst.DataSyncDirs.DirName, dirName);
			Hashtable aParams = new Hashtable();
			aParams[SyncConst.DataSyncDirs.UpdateNum] = updateNum.ToString();
			mpDatabase.ModifyDir(SyncConst.DataSyncDirs.TableName, aParams, strFilter);
		}

		/// <summary>
		/// Получаем имяя значение для нового действия
		/// </summary>
		/// <returns></returns>
		private int GetNextActionID()
		{
			string strSql = String.Format("select max({1}) from {0}", SyncConst.SAMgrAction.TableName, 
				SyncConst.SAMgrAction.ActionID);

			DataProviders.IMPDbCommandExecuter aExecuter = (DataProviders.IMPDbCommandExecuter)mpDatabase;
			object objResult = aExecuter.GetScalar(strSql);
			int nResult = 1;
			if (!(objResult is DBNull))
			{
				nResult += Convert.ToInt32(objResult);
			}
			return nResult;
		}

		/// <summary>
		/// Получаем следующее значение Update-номера для указанной директории
		/// </summary>
		/// <param name="dirName">Директория</param>
		/// <returns>Следующее значение Update-номера</returns>
		private int GetNextUpdateNum(string dirName)
		{
			string strSql = String.Format("select max({1}) from {0} where {2}='{3}'", SyncConst.DataSyncDirs.TableName, 
				SyncConst.DataSyncDirs.UpdateNum, SyncConst.DataSyncDirs.DirName, dirName);

			DataProviders.IMPDbCommandExecuter aExecuter = (DataProviders.IMPDbCommandExecuter) mpDatabase;
			object objResult = aExecuter.GetScalar(strSql);
			int nResult = 2;
			if (!(objResult is DBNull))
			{
				nResult = Convert.ToInt32(objResult) + 1;
			}
			return nResult;
		}

		/// <summary>
		/// Изменился список источников данных
		/// </summary>
		private void ctlTableList_CurrentCellChanged(object sender, System.EventArgs e)
		{
			try
			{
				ctlTableFields.DataSource = null;
				ctlProfileFields.DataSource = null;
				btnAddField.Enabled = false;
				btnRemoveField.Enabled = false;

				if (ctlTableList.CurrentCell.ColumnNumber < 0 || ctlTableList.CurrentCell.RowNumber < 0)
				{
					return;
				}

				CurrencyManager aManager = (CurrencyManager)BindingContext[ctlTableList.DataSource, ctlTableList.DataMember];
				DataView aDataView = (DataView)aManager.List;
				if (aDataView == null)
				{
					return;
				}
                
				if (ctlTableList.CurrentCell.RowNumber > aDataView.Count - 1)
				{
					return;
				}

				DataRowView aCurView = aDataView[ctlTableList.CurrentCell.RowNumber];

				if (aCurView == null)
				{
					return;
				}

				string strDirName = aCurView[SyncConst.DataSyncDirs.DirName] as String;
				if (strDirName == null)
				{
					return;
				}

				UpdateFields(strDirName);
			}
			catch (Exception E)
			{
				Log.Write(E, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SqlQueryError));
				MPMessage.ShowErrorEx(CultureStrings.GetString(28), E);
			}
			finally
			{
				UpdateGUI();
			}
		}

		/// <summary>
		/// Обновляем список полей доступных для указанной директории
		/// </summary>
		/// <param name="dirName">Имя директории</param>
		private void UpdateFields(string dirName)
		{
			try
			{
				DataTable aSchema = mpDatabase.GetDirSchema(dirName);
				aSchema.Columns.Remove(SyncConst.UpdateNumField);

				int nActionID = CurActionID;

				// список полей текущего действия для указанной директории
				string strFilter = String.Format("{0}='{1}' and {2}={3} and {4}=0", SyncConst.SAMgrActionFields.DirName, dirName, 
					SyncConst.SAMgrActionFields.ActionID, nActionID, SyncConst.DelFlagField);
				DataTable aPFields = CreateDirFieldTable();
				DataTable aCFields = mpDatabase.GetDir(SyncConst.SAMgrActionFields.TableName, strFilter, "", "", false);

				// в DataView помещаем все поля текущей таблицы, кроме тех, что уже есть в профиле
				foreach (DataColumn aColumn in aSchema.Columns)
				{
					bool bAdd = false;
					foreach(DataRow aRow in aCFields.Rows)
					{
						string strFieldName = (string)aRow[SyncConst.SAMgrActionFields.FieldName];
						if (String.Compare(aColumn.ColumnName, strFieldName, true) == 0)
						{
							bAdd = true;
							break;
						}
					}

					if (!bAdd)
					{
						DataRow aRow = aPFields.NewRow();
						aRow[SyncConst.SAMgrActionFields.FieldName] = aColumn.ColumnName;
						aPFields.Rows.Add(aRow);
					}
				}

				ctlTableFields.DataSource = aPFields;
				ctlProfileFields.DataSource = aCFields;

				btnAddField.Enabled = aPFields.Rows.Count > 0 && nActionID > -1;
				btnRemoveField.Enabled = aCFields.Rows.Count > 0 && nActionID > -1;

				// отменяем возможность создавать, удалять и редактировать данные в гридах
				CurrencyManager aManager = (CurrencyManager)BindingContext[ctlTableFields.DataSource, ctlTableFields.DataMember];
				DataView aDataView = (DataView)aManager.List;
				aDataView.AllowDelete = false;
				aDataView.AllowNew = false;

				aManager = (CurrencyManager)BindingContext[ctlProfileFields.DataSource, ctlProfileFields.DataMember];
				aDataView = (DataView)aManager.List;
				aDataView.AllowDelete = false;
				aDataView.AllowNew = false;
			}
			finally
			{
				UpdateGUI();
			}
		}

		/// <summary>
		/// Возвращаем ActionID профиля, выбранного в списке
		/// </summary>
		private int CurActionID
		{
			get
			{
				ListView.SelectedListViewItemCollection aColl = ctlProfile.SelectedItems;
				if (aColl.Count == 0)
				{
					return - 1;
				}

				ListViewItem aItem = aColl[0];
				return Convert.ToInt32(aItem.Tag);
			}
		}

		/// <summary>
		/// Создаем схему таблицы с полями для таблиц SAMgrActionFields и DBFields
		/// </summary>
		/// <returns></returns>
		private System.Data.DataTable CreateDirFieldTable()
		{
			DataTable aTable = new DataTable("DBFIELDS");

			DataColumn aColumn = new DataColumn(SyncConst.SAMgrActionFields.FieldName, typeof(string));
			aTable.Columns.Add(aColumn);
			aTable.PrimaryKey = new DataColumn[] {aColumn};

			return aTable;
		}

		private void ctlTableFields_SizeChanged(object sender, System.EventArgs e)
		{
			FieldsListGridResize();
		}

		private void ctlProfileFields_SizeChanged(object sender, System.EventArgs e)
		{
			ProfFieldsListGridResize();
		}

		/// <summary>
		/// Пользователь выбрал профиль в списке
		/// </summary>
		private void ctlProfile_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnProfSelected();
		}

		/// <summary>
		/// Выбран профиль из списка профилей
		/// </summary>
		private void OnProfSelected()
		{
			if (ctlProfile.Items.Count == 0)
			{
				return;
			}

			try
			{
				ListView.SelectedIndexCollection aSel = ctlProfile.SelectedIndices;
				if (aSel.Count == 0)
				{
					ctlProfile.Items[0].Selected = true;
					ctlProfile.Items[0].Focused = true;
				}

				UpdateProfile();
			}
			finally
			{
				UpdateGUI();
			}
		}

		private void ctlProfile_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnProfSelected();
		}

		#region Добавление, изменение и удаление профиля
		private void OnProfAdd()
		{
			// сбрасываем обработку события переключения чекбокса, иначе возникнут проблемы
			// с апдейтом Update-номеров
			this.ctlProfile.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.ctlProfile_ItemCheck);			

			try
			{
				ProfileItemForm aForm = new ProfileItemForm();
				if (aForm.Execute(true) != DialogResult.OK)
				{
					return;
				}

				DataProviders.IMPDbCommandExecuter aExecuter = (DataProviders.IMPDbCommandExecuter)mpDatabase;

				string strSql = String.Format("select count(*) from {0} where {1}='{2}' and {3}=0", 
					SyncConst.SAMgrAction.TableName, SyncConst.SAMgrAction.ActionName, (aForm.ProfName ?? "").Replace("'", "''"), SyncConst.DelFlagField);

				object objResult = aExecuter.GetScalar(strSql);
				if (!(objResult is DBNull) && Convert.ToInt32(objResult) != 0)
				{
					MPMessage.ShowError(String.Format(CultureStrings.GetString(22), aForm.ProfName));
					return;
				}

				// генерим новый ActionID и Update-номер
				int nActionID = GetNextActionID();
				int nUpdateNum = GetNextUpdateNum(SyncConst.SAMgrAction.TableName);

				mpDatabase.BeginTransaction();

				DataTable aTable = mpDatabase.GetDirSchema(SyncConst.SAMgrAction.TableName);
				DataRow aRow = aTable.NewRow();

				aRow[SyncConst.SAMgrAction.ActionID] = nActionID;
				aRow[SyncConst.SAMgrAction.ActionName] = aForm.ProfName;
				aRow[SyncConst.SAMgrAction.IsActive] = aForm.IsProfActive ? 1 : 0;
				aRow[SyncConst.UpdateNumField] = nUpdateNum;
				aRow[SyncConst.DelFlagField] = 0;
				aTable.Rows.Add(aRow);

				mpDatabase.UpdateDir(aTable);

				AddProfItem(aRow);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrAction.TableName, nUpdateNum);

				mpDatabase.EndTransaction(true);

				ctlProfile.Items[ctlProfile.Items.Count - 1].Selected = true;
				UpdateProfile();
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(23), E);
			}
			finally
			{
				// вновь восстанавливаем обработку события
				this.ctlProfile.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ctlProfile_ItemCheck);			

				UpdateGUI();
			}
		}

		private void OnProfEdit()
		{
			// сбрасываем обработку события переключения чекбокса, иначе возникнут проблемы
			// с апдейтом Update-номеров
			this.ctlProfile.ItemCheck -= new System.Windows.Forms.ItemCheckEventHandler(this.ctlProfile_ItemCheck);			

			try
			{
				// проверяем, что выбран профиль и получаем его ActionID
				ListView.SelectedListViewItemCollection aSel = ctlProfile.SelectedItems;
				if (aSel.Count == 0)
				{
					return;
				}
				ListViewItem aLastItem = aSel[0];
				int nLastActionID = Convert.ToInt32(aLastItem.Tag);

				ProfileItemForm aForm = new ProfileItemForm();
				aForm.IsProfActive = aLastItem.Checked;
				aForm.ProfName = aLastItem.SubItems[1].Text;

				if (aForm.Execute(true) != DialogResult.OK)
				{
					return;
				}

				// проверяем, что не существует профиля с таким же именем, но другим ActionID
				string strFilter = String.Format("{0}='{1}' and {2}=0", SyncConst.SAMgrAction.ActionName, (aForm.ProfName ?? "").Replace("'", "''"), SyncConst.DelFlagField);
				DataTable aDT = mpDatabase.GetDir(SyncConst.SAMgrAction.TableName, strFilter, "", "", false);

				if (aDT.Rows.Count > 0)
				{
					int nChkActionID = Convert.ToInt32(aDT.Rows[0][SyncConst.SAMgrAction.ActionID]);
					if (nChkActionID != nLastActionID)
					{
						MPMessage.ShowError(String.Format(CultureStrings.GetString(22), aForm.ProfName));
						return;
					}
				}

				int nUpdateNum = GetNextUpdateNum(SyncConst.SAMgrAction.TableName);

				// выбираем нужную запись по профилю
				strFilter = String.Format("{0}={1}", SyncConst.SAMgrAction.ActionID, nLastActionID);
				aDT = mpDatabase.GetDir(SyncConst.SAMgrAction.TableName, strFilter, "", "", false);
				if (aDT.Rows.Count == 0)
				{
					MPMessage.ShowError(String.Format(CultureStrings.GetString(25), nLastActionID));
					return;
				}

				aDT.Rows[0][SyncConst.SAMgrAction.ActionName] = aForm.ProfName;
				aDT.Rows[0][SyncConst.SAMgrAction.IsActive] = aForm.IsProfActive ? 1 : 0;
				aDT.Rows[0][SyncConst.UpdateNumField] = nUpdateNum;
                aDT.Rows[0][SyncConst.DelFlagField] = 0;

				mpDatabase.BeginTransaction();

				mpDatabase.UpdateDir(aDT);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrAction.TableName, nUpdateNum);

				mpDatabase.EndTransaction(true);

				// меняем представление
				aLastItem.Checked = aForm.IsProfActive;
				aLastItem.SubItems[1].Text = aForm.ProfName;
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(34), E);
			}
			finally
			{
				// вновь восстанавливаем обработку события
				this.ctlProfile.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ctlProfile_ItemCheck);			

				UpdateGUI();
			}
		}

		private void OnProfDel()
		{
			try
			{
				// проверяем, что выбран профиль и получаем его ActionID
				ListView.SelectedListViewItemCollection aSel = ctlProfile.SelectedItems;
				if (aSel.Count == 0)
				{
					return;
				}

				ListViewItem aLastItem = aSel[0];
				int nLastActionID = Convert.ToInt32(aLastItem.Tag);

				string strQuery = String.Format(CultureStrings.GetString(26), 
					aLastItem.SubItems[1].Text);
				if (MPMessage.YesNoQuestion(strQuery) != DialogResult.Yes)
				{
					return;
				}

				int nUpdateNum1 = GetNextUpdateNum(SyncConst.SAMgrAction.TableName);
				int nUpdateNum2 = GetNextUpdateNum(SyncConst.SAMgrActionFields.TableName);

				mpDatabase.BeginTransaction();

				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrAction.TableName, nUpdateNum1);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrActionFields.TableName, nUpdateNum2);

				string strFilter = String.Format("{0}={1}", SyncConst.SAMgrAction.ActionID, nLastActionID);
				Hashtable aParams = new Hashtable();

				aParams[SyncConst.UpdateNumField] = nUpdateNum1.ToString();
				aParams[SyncConst.DelFlagField] = "1";
				mpDatabase.ModifyDir(SyncConst.SAMgrAction.TableName, aParams, strFilter);

				strFilter = String.Format("{0}={1}", SyncConst.SAMgrActionFields.ActionID, nLastActionID);
				aParams[SyncConst.UpdateNumField] = nUpdateNum2.ToString();
				mpDatabase.ModifyDir(SyncConst.SAMgrActionFields.TableName, aParams, strFilter);

				mpDatabase.EndTransaction(true);

				// удаляем
				ctlProfile.Items.Remove(aLastItem);

				if (ctlProfile.Items.Count > 0)
				{
					ctlProfile.Items[0].Selected = true;
				}

				UpdateProfile();
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(35), E);
			}
			finally
			{
				UpdateGUI();
			}
		}

		/// <summary>
		/// Удаляем все профили
		/// </summary>
		private void OnProfDelAll()
		{
			try
			{
				// проверяем, что выбран профиль и получаем его ActionID
				ListView.SelectedListViewItemCollection aSel = ctlProfile.SelectedItems;
				if (aSel.Count == 0)
				{
					return;
				}

				if (MPMessage.YesNoQuestion(CultureStrings.GetString(27)) != DialogResult.Yes)
				{
					return;
				}

				DeleteAllProfiles();

				ctlProfile.Items.Clear();
				UpdateProfile();
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(35), E);
			}
			finally
			{
				UpdateGUI();
			}
		}

		/// <summary>
		/// Обновляем профиль для отображения
		/// </summary>
		private void UpdateProfile()
		{
			ctlProfileFields.DataSource = null;
            
			// проверяем, что выбран профиль и получаем его ActionID
			int actionID = CurActionID;
			if (actionID < 0)
			{
				return;
			}

			if (ctlTableList.DataSource == null || ((DataTable)ctlTableList.DataSource).Rows.Count == 0)
			{
				return;
			}

			ctlTableList.CurrentRowIndex = 0;
			ctlTableList.Select(ctlTableList.CurrentRowIndex);
			CurrencyManager aManager = (CurrencyManager)BindingContext[ctlTableList.DataSource, ctlTableList.DataMember];
			if (aManager.Position < 0)
			{
				return;
			}

			DataView aDataView = (DataView)aManager.List;
			DataRowView aRowView = aDataView[aManager.Position];
			if (aRowView == null)
			{
				return;
			}

			string dirName = aRowView[SyncConst.DataSyncDirs.DirName] as String;
			if (dirName == null)
			{
				return;
			}
			
			UpdateFields(dirName);
		}

		/// <summary>
		/// Пользователь выбрал профиль для синхронизации
		/// </summary>
		private void ctlProfile_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			try
			{
				ListViewItem aLastItem = ctlProfile.Items[e.Index];
				int nLastActionID = Convert.ToInt32(aLastItem.Tag);
				int nUpdateNum = GetNextUpdateNum(SyncConst.SAMgrAction.TableName);

				string strFilter = String.Format("{0}={1}", SyncConst.SAMgrAction.ActionID, nLastActionID);
				Hashtable aParams = new Hashtable();
				aParams[SyncConst.UpdateNumField] = nUpdateNum.ToString();
				aParams[SyncConst.SAMgrAction.IsActive] = aLastItem.Checked ? "0" : "1";

				mpDatabase.BeginTransaction();

				mpDatabase.ModifyDir(SyncConst.SAMgrAction.TableName, aParams, strFilter);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrAction.TableName, nUpdateNum);

				mpDatabase.EndTransaction(true);

				aLastItem.Selected = true;
				aLastItem.Focused = true;

				UpdateProfile();
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(34), E);
			}
		}

		#endregion

		#region Удаление и добавление полей

		private void ctlTableList_DoubleClick(object sender, System.EventArgs e)
		{
			OnAddFieldToProfile();
		}

		private void OnAddFieldToProfile()
		{
			try
			{
				// проверяем, что выбран профиль и получаем его ActionID
				int actionID = CurActionID;
				if (actionID < 0)
				{
					return;
				}

				// проверяем, что выбрана директория
				CurrencyManager aManager = (CurrencyManager)BindingContext[ctlTableList.DataSource, ctlTableList.DataMember];
				if (aManager.Position < 0)
				{
					return;
				}

				DataView aDataView = (DataView)aManager.List;
				DataRowView aRowView = aDataView[aManager.Position];
				if (aRowView == null)
				{
					return;
				}
				string dirName = (string) aRowView[SyncConst.DataSyncDirs.DirName];

				// проверяем, что выбрано имя поля
				aManager = (CurrencyManager)BindingContext[ctlTableFields.DataSource, ctlTableFields.DataMember];
				if (aManager.Position < 0)
				{
					return;
				}

				aDataView = (DataView)aManager.List;
				aRowView = aDataView[aManager.Position];
				if (aRowView == null)
				{
					return;
				}
				string strField = (string)aRowView[SyncConst.SAMgrActionFields.FieldName];

				// получаем Update-номер
				int nUpdateNum = GetNextUpdateNum(SyncConst.SAMgrActionFields.TableName);

				// вставляем новое поле
				DataTable aSchema = mpDatabase.GetDirSchema(SyncConst.SAMgrActionFields.TableName);

				DataRow aRow = aSchema.NewRow();
				aRow[SyncConst.UpdateNumField] = nUpdateNum;
				aRow[SyncConst.DelFlagField] = 0;
				aRow[SyncConst.SAMgrActionFields.FieldName] = strField;
				aRow[SyncConst.SAMgrActionFields.DirName] = dirName;
				aRow[SyncConst.SAMgrActionFields.ActionID] = actionID;

				aSchema.Rows.Add(aRow);

				mpDatabase.BeginTransaction();

				mpDatabase.UpdateDir(aSchema);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrActionFields.TableName, nUpdateNum);
				mpDatabase.EndTransaction(true);

				int old = aManager.Position;
				UpdateFields(dirName);

				int count = ((DataTable) ctlTableFields.DataSource).Rows.Count;
				if (old > count - 1)
				{
					old = 0;
				}

				if (count > 0)
				{
					ctlTableFields.CurrentRowIndex = old;
					aManager.Refresh();
				}
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(36), E);
			}
			finally
			{
				UpdateGUI();
			}
		}

		private void OnRemoveFieldFromProfile()
		{
			try
			{
				// проверяем, что выбран профиль и получаем его ActionID
				int actionID = CurActionID;
				if (actionID < 0)
				{
					return;
				}

				// проверяем, что выбрана директория
				CurrencyManager aManager = (CurrencyManager)BindingContext[ctlTableList.DataSource, ctlTableList.DataMember];
				if (aManager.Position < 0)
				{
					return;
				}

				DataView aDataView = (DataView)aManager.List;
				DataRowView aRowView = aDataView[aManager.Position];
				if (aRowView == null)
				{
					return;
				}
				string dirName = (string) aRowView[SyncConst.DataSyncDirs.DirName];

				// проверяем, что выбрано имя поля
				aManager = (CurrencyManager) BindingContext[ctlProfileFields.DataSource, ctlProfileFields.DataMember];
				if (aManager.Position < 0)
				{
					return;
				}

				aDataView = (DataView)aManager.List;
				aRowView = aDataView[aManager.Position];
				if (aRowView == null)
				{
					return;
				}
				string fieldName = (string)aRowView[SyncConst.SAMgrActionFields.FieldName];

				int nUpdateNum = GetNextUpdateNum(SyncConst.SAMgrActionFields.TableName);

				string strFilter = String.Format("{0}={1} and {2}='{3}' and {4}='{5}'", SyncConst.SAMgrActionFields.ActionID, actionID, 
					SyncConst.SAMgrActionFields.DirName, dirName, SyncConst.SAMgrActionFields.FieldName, fieldName);

				Hashtable aParams = new Hashtable();
				aParams[SyncConst.UpdateNumField] = nUpdateNum.ToString();
				aParams[SyncConst.DelFlagField] = "1";

				mpDatabase.BeginTransaction();

				mpDatabase.ModifyDir(SyncConst.SAMgrActionFields.TableName, aParams, strFilter);
				SetUpdateNumForDataSyncDirs(SyncConst.SAMgrActionFields.TableName, nUpdateNum);
				mpDatabase.EndTransaction(true);

				int old = aManager.Position;
				UpdateFields(dirName);

				int count = ((DataTable) ctlProfileFields.DataSource).Rows.Count;
				if (old > count - 1)
				{
					old = 0;
				}

				if (count > 0)
				{
					ctlProfileFields.CurrentRowIndex = old;
					aManager.Refresh();
				}
			}
			catch (Exception E)
			{
				Log.Write(E, null);
				mpDatabase.EndTransaction(false);
				MPMessage.ShowErrorEx(CultureStrings.GetString(37), E);
				return;
			}
			finally
			{
				UpdateGUI();
			}
		}

		private void ctlProfileFields_DoubleClick(object sender, System.EventArgs e)
		{
			OnRemoveFieldFromProfile();
		}

		private void ctlTableFields_DoubleClick(object sender, System.EventArgs e)
		{
			OnAddFieldToProfile();
		}

		#endregion

        #region Контектстное меню профилей
        private void menuItemProfAdd_Click(object sender, System.EventArgs e)
        {
            OnProfAdd();
        }

        private void menuItemProfEdit_Click(object sender, System.EventArgs e)
        {
            OnProfEdit();
        }

        private void menuItemProfDel_Click(object sender, System.EventArgs e)
        {
            OnProfDel();
        }

        private void menuItemProfDelAll_Click(object sender, System.EventArgs e)
        {
            OnProfDelAll();
        }
        #endregion
    }
}
