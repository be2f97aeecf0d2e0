/*
 * Runs a Windows Forms front end for a tree of report folders and report files, using FastReport
 * COM objects to view and design the reports. Main reads the command line for the small-edition
 * switch and then builds the form. The constructor's Init shows a splash screen, checks the
 * licence, loads the database connection string and the tree dataset from XML, builds the tree
 * nodes, prepares the report engine and sets which commands are visible. Every tree node's Tag
 * holds the dataset row it displays, so each edit changes that row and then SaveReportsTree
 * rewrites the whole XML file. Alt+Shift+F7 toggles an admin mode that shows the design commands,
 * while small edition hides every editing command.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.Globals.License;
using FastReport;
using QuaneRen.MP2003.Globals.License;
using System.IO;
namespace QuaneRen.ReportBuilder
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TreeView reportsTreeView;
		/// <summary>
		/// Dataset with the Group and Report tables. It is the only store the tree nodes point
		/// into, and the one that SaveReportsTree writes back to disk.
		/// </summary>
		private ReportsDataset reportsTree;
		private System.Windows.Forms.ImageList treeImages;
		private System.Windows.Forms.ImageList toolBarImages;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.ContextMenu contextMenuTreeView;
		private System.Windows.Forms.MenuItem ShowTreeView;
		private System.Windows.Forms.MenuItem EditTreeView;
		private System.Windows.Forms.MenuItem DeleteTreeView;
		private System.Windows.Forms.MenuItem AddFolderTreeView;
		private System.Windows.Forms.MenuItem CreateReportTreeView;
		private System.Windows.Forms.MenuItem AddReportTreeView;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem miExec;
		private System.Windows.Forms.MenuItem ShowMain;
		private System.Windows.Forms.MenuItem EditMain;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem AddFolderMain;
		private System.Windows.Forms.MenuItem NewReportMain;
		private System.Windows.Forms.MenuItem AddReportMain;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem DeleteMain;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem DBSettings;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem LicMain;
		private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem about;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton runButton;
		private System.Windows.Forms.ToolStripButton editButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton addFolderButton;
		private System.Windows.Forms.ToolStripButton newRepButton;
		private System.Windows.Forms.ToolStripButton addRepButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton deleteItemButton;
		private IContainer components;

		/// <summary>
		/// View-only menus, visible only in small edition. UpdateMenu swaps them in place of the
		/// full Actions menu and the full tree context menu.
		/// </summary>
		private System.Windows.Forms.MenuItem miExecSe;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.ContextMenu contextMenuTreeViewSe;
		private System.Windows.Forms.MenuItem menuItem8;
		/// <summary>
		/// Static because Main sets it before the form exists, and Init reads it while the form is
		/// still being constructed.
		/// </summary>
		private static bool smallEdition = false;
		/// <summary>
		/// Created by the field initializer, so it already exists when Init shows it. CheckLicense
		/// and LoadSettings hide it and show it again around their dialogs.
		/// </summary>
		private SplashForm splash = new SplashForm();

		/// <summary>
		/// Starts false, and only MainForm_KeyDown changes it.
		/// </summary>
		private bool adminMode = false;
		/// <summary>
		/// One engine instance shared by ShowReport and DesignReport. Each load replaces the report
		/// held before, and NewReport copies its connection name.
		/// </summary>
		private TfrxReportClass mainReport; // Готовый отчет.
		private TfrxUserDataSetClass DataSet;
		private TfrxADOTableClass ado_table;
		private TfrxADOQuery ado_query;
		private TfrxADODatabaseClass ado_database;


		/// <summary>
		/// InitializeComponent must run before Init, because Init uses the controls and the window
		/// handle. Init can throw MPReportBuilderAbortException out of this constructor, and Main
		/// catches it.
		/// </summary>
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Init();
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

		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.miExec = new System.Windows.Forms.MenuItem();
			this.ShowMain = new System.Windows.Forms.MenuItem();
			this.EditMain = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.AddFolderMain = new System.Windows.Forms.MenuItem();
			this.NewReportMain = new System.Windows.Forms.MenuItem();
			this.AddReportMain = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.DeleteMain = new System.Windows.Forms.MenuItem();
			this.miExecSe = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.DBSettings = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.LicMain = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.about = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.runButton = new System.Windows.Forms.ToolStripButton();
			this.editButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.newRepButton = new System.Windows.Forms.ToolStripButton();
			this.addRepButton = new System.Windows.Forms.ToolStripButton();
			this.addFolderButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteItemButton = new System.Windows.Forms.ToolStripButton();
			this.toolBarImages = new System.Windows.Forms.ImageList(this.components);
			this.reportsTreeView = new System.Windows.Forms.TreeView();
			this.contextMenuTreeView = new System.Windows.Forms.ContextMenu();
			this.ShowTreeView = new System.Windows.Forms.MenuItem();
			this.EditTreeView = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.AddFolderTreeView = new System.Windows.Forms.MenuItem();
			this.CreateReportTreeView = new System.Windows.Forms.MenuItem();
			this.AddReportTreeView = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.DeleteTreeView = new System.Windows.Forms.MenuItem();
			this.treeImages = new System.Windows.Forms.ImageList(this.components);
			this.reportsTree = new ReportsDataset();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.contextMenuTreeViewSe = new System.Windows.Forms.ContextMenu();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.reportsTree)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.miExec,
            this.miExecSe,
            this.menuItem2,
            this.menuItem6});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem3});
			this.menuItem1.Text = "Файл";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "Выход";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// miExec
			// 
			this.miExec.Index = 1;
			this.miExec.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ShowMain,
            this.EditMain,
            this.menuItem7,
            this.AddFolderMain,
            this.NewReportMain,
            this.AddReportMain,
            this.menuItem13,
            this.DeleteMain});
			this.miExec.Text = "Действия";
			// 
			// ShowMain
			// 
			this.ShowMain.Index = 0;
			this.ShowMain.Text = "Просмотр";
			this.ShowMain.Click += new System.EventHandler(this.ShowTreeView_Click);
			// 
			// EditMain
			// 
			this.EditMain.Index = 1;
			this.EditMain.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
			this.EditMain.Text = "Редактирование";
			this.EditMain.Click += new System.EventHandler(this.EditTreeView_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 2;
			this.menuItem7.Text = "-";
			// 
			// AddFolderMain
			// 
			this.AddFolderMain.Index = 3;
			this.AddFolderMain.Text = "Создать новую папку";
			this.AddFolderMain.Click += new System.EventHandler(this.AddFolderTreeView_Click);
			// 
			// NewReportMain
			// 
			this.NewReportMain.Index = 4;
			this.NewReportMain.Text = "Создать новый отчет";
			this.NewReportMain.Click += new System.EventHandler(this.CreateReportTreeView_Click);
			// 
			// AddReportMain
			// 
			this.AddReportMain.Index = 5;
			this.AddReportMain.Shortcut = System.Windows.Forms.Shortcut.Ins;
			this.AddReportMain.Text = "Добавить существующий отчет";
			this.AddReportMain.Click += new System.EventHandler(this.AddReportTreeView_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 6;
			this.menuItem13.Text = "-";
			// 
			// DeleteMain
			// 
			this.DeleteMain.Index = 7;
			this.DeleteMain.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.DeleteMain.Text = "Удалить";
			this.DeleteMain.Click += new System.EventHandler(this.DeleteTreeView_Click);
			// 
			// miExecSe
			// 
			this.miExecSe.Index = 2;
			this.miExecSe.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem4});
			this.miExecSe.Text = "Действия";
			this.miExecSe.Visible = false;
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 0;
			this.menuItem4.Text = "Просмотр";
			this.menuItem4.Click += new System.EventHandler(this.ShowTreeView_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 3;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.DBSettings,
            this.menuItem5,
            this.LicMain});
			this.menuItem2.Text = "Сервис";
			// 
			// DBSettings
			// 
			this.DBSettings.Index = 0;
			this.DBSettings.Text = "Настройки базы";
			this.DBSettings.Click += new System.EventHandler(this.DBSettings_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 1;
			this.menuItem5.Text = "-";
			// 
			// LicMain
			// 
			this.LicMain.Index = 2;
			this.LicMain.Text = "Лицензия";
			this.LicMain.Click += new System.EventHandler(this.LicMain_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 4;
			this.menuItem6.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.about});
			this.menuItem6.Text = "?";
			// 
			// about
			// 
			this.about.Index = 0;
			this.about.Text = "О программе...";
			this.about.Click += new System.EventHandler(this.about_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.toolStrip1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(792, 46);
			this.panel1.TabIndex = 0;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runButton,
            this.editButton,
            this.toolStripSeparator1,
            this.newRepButton,
            this.addRepButton,
            this.addFolderButton,
            this.toolStripSeparator2,
            this.deleteItemButton});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(792, 46);
			this.toolStrip1.TabIndex = 2;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// runButton
			// 
			this.runButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.runButton.Image = ((System.Drawing.Image)(resources.GetObject("runButton.Image")));
			this.runButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.runButton.Name = "runButton";
			this.runButton.Size = new System.Drawing.Size(36, 43);
			this.runButton.Text = "Просмотр отчета";
			this.runButton.Click += new System.EventHandler(this.runButton_Click);
			// 
			// editButton
			// 
			this.editButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.editButton.Image = ((System.Drawing.Image)(resources.GetObject("editButton.Image")));
			this.editButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.editButton.Name = "editButton";
			this.editButton.Size = new System.Drawing.Size(36, 43);
			this.editButton.Text = "Редактирование отчета";
			this.editButton.Click += new System.EventHandler(this.editButton_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 46);
			// 
			// newRepButton
			// 
			this.newRepButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.newRepButton.Image = ((System.Drawing.Image)(resources.GetObject("newRepButton.Image")));
			this.newRepButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.newRepButton.Name = "newRepButton";
			this.newRepButton.Size = new System.Drawing.Size(36, 43);
			this.newRepButton.Text = "Создание нового отчета";
			this.newRepButton.Click += new System.EventHandler(this.newRepButton_Click);
			// 
			// addRepButton
			// 
			this.addRepButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.addRepButton.Image = ((System.Drawing.Image)(resources.GetObject("addRepButton.Image")));
			this.addRepButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addRepButton.Name = "addRepButton";
			this.addRepButton.Size = new System.Drawing.Size(36, 43);
			this.addRepButton.Text = "Добавить существующий отчет";
			this.addRepButton.Click += new System.EventHandler(this.addRepButton_Click);
			// 
			// addFolderButton
			// 
			this.addFolderButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.addFolderButton.Image = ((System.Drawing.Image)(resources.GetObject("addFolderButton.Image")));
			this.addFolderButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addFolderButton.Name = "addFolderButton";
			this.addFolderButton.Size = new System.Drawing.Size(36, 43);
			this.addFolderButton.Text = "Создать новую папку";
			this.addFolderButton.Click += new System.EventHandler(this.addFolderButton_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 46);
			// 
			// deleteItemButton
			// 
			this.deleteItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.deleteItemButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteItemButton.Image")));
			this.deleteItemButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.deleteItemButton.Name = "deleteItemButton";
			this.deleteItemButton.Size = new System.Drawing.Size(36, 43);
			this.deleteItemButton.Text = "Удалить";
			this.deleteItemButton.Click += new System.EventHandler(this.deleteItemButton_Click);
			// 
			// toolBarImages
			// 
			this.toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarImages.ImageStream")));
			this.toolBarImages.TransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(254)))));
			this.toolBarImages.Images.SetKeyName(0, "file_edit.bmp");
			this.toolBarImages.Images.SetKeyName(1, "flag green.bmp");
			this.toolBarImages.Images.SetKeyName(2, "folder.bmp");
			this.toolBarImages.Images.SetKeyName(3, "remove file.bmp");
			this.toolBarImages.Images.SetKeyName(4, "file.bmp");
			this.toolBarImages.Images.SetKeyName(5, "add file.bmp");
			// 
			// reportsTreeView
			// 
			this.reportsTreeView.ContextMenu = this.contextMenuTreeView;
			this.reportsTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportsTreeView.ImageIndex = 0;
			this.reportsTreeView.ImageList = this.treeImages;
			this.reportsTreeView.LabelEdit = true;
			this.reportsTreeView.Location = new System.Drawing.Point(0, 46);
			this.reportsTreeView.Name = "reportsTreeView";
			this.reportsTreeView.Scrollable = false;
			this.reportsTreeView.SelectedImageIndex = 0;
			this.reportsTreeView.Size = new System.Drawing.Size(792, 499);
			this.reportsTreeView.TabIndex = 1;
			this.reportsTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.reportsTreeView_AfterLabelEdit);
			this.reportsTreeView.DoubleClick += new System.EventHandler(this.reportsTreeView_DoubleClick);
			this.reportsTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.reportsTreeView_KeyDown);
			// 
			// contextMenuTreeView
			// 
			this.contextMenuTreeView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ShowTreeView,
            this.EditTreeView,
            this.menuItem10,
            this.AddFolderTreeView,
            this.CreateReportTreeView,
            this.AddReportTreeView,
            this.menuItem11,
            this.DeleteTreeView});
			// 
			// ShowTreeView
			// 
			this.ShowTreeView.Index = 0;
			this.ShowTreeView.Text = "Просмотр";
			this.ShowTreeView.Click += new System.EventHandler(this.ShowTreeView_Click);
			// 
			// EditTreeView
			// 
			this.EditTreeView.Index = 1;
			this.EditTreeView.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
			this.EditTreeView.Text = "Редактирование";
			this.EditTreeView.Click += new System.EventHandler(this.EditTreeView_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 2;
			this.menuItem10.Text = "-";
			// 
			// AddFolderTreeView
			// 
			this.AddFolderTreeView.Index = 3;
			this.AddFolderTreeView.Text = "Создать новую папку";
			this.AddFolderTreeView.Click += new System.EventHandler(this.AddFolderTreeView_Click);
			// 
			// CreateReportTreeView
			// 
			this.CreateReportTreeView.Index = 4;
			this.CreateReportTreeView.Text = "Создать новый отчет";
			this.CreateReportTreeView.Click += new System.EventHandler(this.CreateReportTreeView_Click);
			// 
			// AddReportTreeView
			// 
			this.AddReportTreeView.Index = 5;
			this.AddReportTreeView.Shortcut = System.Windows.Forms.Shortcut.Ins;
			this.AddReportTreeView.Text = "Добавить существующий отчет";
			this.AddReportTreeView.Click += new System.EventHandler(this.AddReportTreeView_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 6;
			this.menuItem11.Text = "-";
			// 
			// DeleteTreeView
			// 
			this.DeleteTreeView.Index = 7;
			this.DeleteTreeView.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.DeleteTreeView.Text = "Удаление";
			this.DeleteTreeView.Click += new System.EventHandler(this.DeleteTreeView_Click);
			// 
			// treeImages
			// 
			this.treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImages.ImageStream")));
			this.treeImages.TransparentColor = System.Drawing.Color.Transparent;
			this.treeImages.Images.SetKeyName(0, "");
			this.treeImages.Images.SetKeyName(1, "");
			this.treeImages.Images.SetKeyName(2, "");
			this.treeImages.Images.SetKeyName(3, "");
			// 
			// reportsTree
			// 
			this.reportsTree.DataSetName = "ReportsDataset";
			this.reportsTree.Locale = new System.Globalization.CultureInfo("en-US");
			this.reportsTree.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Файлы отчетов|*.fr3";
			this.openFileDialog.Title = "Выбор файла отчета";
			// 
			// contextMenuTreeViewSe
			// 
			this.contextMenuTreeViewSe.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem8});
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 0;
			this.menuItem8.Text = "Просмотр";
			this.menuItem8.Click += new System.EventHandler(this.ShowTreeView_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 545);
			this.Controls.Add(this.reportsTreeView);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(328, 299);
			this.Name = "MainForm";
			this.Text = "Генератор отчетов";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.reportsTree)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The try also covers the form's construction, so an abort thrown from Init ends the
			// program without a message.
			try
			{
				// Проверка параметров запуска.
				string[] args = Environment.GetCommandLineArgs();
				// The argument list also holds the program path, which never matches. The match
				// ignores case and accepts the bare switch or the switch with a "/" or "-" prefix,
				// so for a switch named X, the values x, /X and -x all set small edition.
				foreach(string arg in args)
				{
					if (arg.ToLower() == Const.CommandLineSmallEdition.ToLower()
						|| arg.ToLower() == ("/" + Const.CommandLineSmallEdition).ToLower()
						|| arg.ToLower() == ("-" + Const.CommandLineSmallEdition).ToLower())
					{
						smallEdition = true;
					}
				}

				Application.Run(new MainForm());
			}
			catch(MPReportBuilderAbortException)
			{
			}
			catch(Exception ex)
			{
				// Any other failure, at startup or escaping the message loop, is logged and shown,
				// and then Main returns and the process ends.
				Log.Write(ex);
				MessageBoxExForm dlg = new MessageBoxExForm();
				dlg.Show("Ошибка", "Сбой приложения", ex, MessageBoxIcon.Error);
			}
		}

		#region Проверка лицензии.

		/// <summary>Проверка наличия лицензии. При необходимости, делает запрос пользователю о вводе лицензии.</summary>
		/// <returns>True - при обнаружении лицензии для текущего зарегистрированного провайдера или после ввода лицензии.</returns>
		private bool CheckLicense()
		{
			// The loop repeats until a valid licence provider is found, which returns true, or
			// until the user declines installing one, which returns false. After the licence
			// manager closes, the check runs again, so the user can retry as often as needed.
			while(true)
			{
				// Проверка на наличие лицензии.
				MPLicenseEx license = new MPLicenseEx();
				ReportBuilderLicProvider licProvider = new ReportBuilderLicProvider();
                
                // Licences are looked up by this provider's SystemID; an empty result means no
                // usable licence.
                if(license.GetValidLicProviders(licProvider.SystemID).Length == 0)
				{
                    if(MPMessage.YesNoQuestion(CultureStrings.LicInstallQuestion) == DialogResult.Yes)
					{
						// Скрыть приветственную заставку.
						splash.Hide();

						// Управление лицензиями.
						LicManagerExForm lmf = new LicManagerExForm();
						// The splash is hidden while the licence manager is open and shown again
						// afterwards.
						lmf.Execute();
							
						// Показать приветственную заставку.
						splash.Show();
					}
					else
					{
						break;
					}
				}
				else
				{
					return true;
				}
			}

			return false;
		}

		#endregion

		/// <summary>Инициализация приложения.</summary>
		private void Init()
		{
            // Загрузка приложения.
            splash.StatusText = CultureStrings.LoadReportBuilder;
            // Execute displays the splash, and the two-second sleep below blocks the UI thread
            // while it stays up.
            splash.Execute(CultureStrings.ReportBuilderName);
            
            Thread.Sleep(2000);

			// Проверка наличия лицензии.
			if(!smallEdition && !this.CheckLicense())
			{
				throw new MPReportBuilderAbortException();
			}

			// Установка надписи.
            this.Text = QuaneRen.MP2003.Globals.AppInfo.CaptionTrademark + "  " + CultureStrings.ReportBuilderName 
				+ (smallEdition ? CultureStrings.SmallEdition : string.Empty);

			// LoadSettings must come first, because LoadTree builds nodes from the dataset it
			// fills. InitReport reads this.Handle, and UpdateMenu needs the controls already in
			// place.
			this.LoadSettings();
			this.LoadTree();
			this.InitReport();
			this.UpdateMenu();

			// Закрыть приветственную заставку.
			splash.Close();
		}

		#region Настройки

		/// <summary>
		/// Ensures a connection string exists, then fills reportsTree from the tree XML file.
		/// Declining to set up the database aborts the whole program. A missing tree file only
		/// gives a warning and leaves the dataset empty, so the tree shows nothing.
		/// </summary>
		private void LoadSettings()
		{
			FileStream fsData = null;
			try
			{
				FileSettings.Init(Const.SettingsFileName);

				if(!FileSettings.IsSettingsExist())
				{
					// Writes an empty value so that the loop below asks for a connection.
					FileSettings.SetParameter(Const.Settings.DBConnection, "", true);
				}

				// Repeats while the value is still empty: if the user leaves the data link dialog
				// without setting a string, the question is asked again.
				while(FileSettings.GetString(Const.Settings.DBConnection, "") == "")
				{
					if(MessageBox.Show("Не указан путь к базе данных. Настроить?", 
						"База данных", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						// Скрытие заставки.
						splash.Hide();

						this.SetDatabase();

						// Отображение заставки.
						this.splash.Show();
					}
					else
					{
                        throw new MPReportBuilderAbortException();
					}
				}

				// Clearing first makes the dataset hold only the file's contents, because ReadXml
				// merges into any rows already present.
				this.reportsTree.Clear();
				fsData = System.IO.File.OpenRead(ReportPath + Const.SettingsTreeFileName);
				this.reportsTree.ReadXml(fsData);
			}
			catch (FileNotFoundException ex)
			{
				// Only FileNotFoundException is handled here. Any other exception leaves the
				// constructor and reaches Main, which ends the program.
				Log.Write(ex, this);
				MessageBox.Show("Не удалось загрузить настройки.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				// The stream is closed whether or not ReadXml succeeded.
				if(fsData != null)
				{
					fsData.Close();
				}
			}
		}

		#endregion

		#region Дерево отчетов

		/// <summary>Загрузка дерева отчетов.</summary>
		private void LoadTree()
		{
			// Загружаем дерево.
			reportsTreeView.BeginUpdate();
			// With a null node, GrpId is ignored and the root groups are those whose ParentGroupId
			// is null.
			LoadNodes(0, null);
			reportsTreeView.EndUpdate();

			// Раскрывем первый уровень.
			foreach(TreeNode node in reportsTreeView.Nodes)
			{
				// Only the top level is expanded; deeper folders start collapsed.
				node.Expand();
			}
		}

		/// <summary>
		/// Builds the tree depth first from the Group table. Under each group node its reports are
		/// added first, then the call recurses to add its subgroups, so reports are listed before
		/// subfolders. Reports are reached only through group rows, so a report row without a group
		/// is never shown. Image pairs 0/1 (groups) and 2/3 (reports) give the normal and selected
		/// icons.
		/// </summary>
		private void LoadNodes(int GrpId, TreeNode node)
		{
			DataView view = new DataView(reportsTree.Group);

			if(node == null)
			{
				view.RowFilter = "ParentGroupId is null";
			}
			else
			{
				// The filter text is built from the integer id; for example, id 5 gives
				// "ParentGroupId = 5".
				view.RowFilter = "ParentGroupId = " + GrpId.ToString();
			}

			// Добавляем группы отчетов.
			for(int i = 0; i < view.Count; i++)
			{
				ReportsDataset.GroupRow groupRow = (ReportsDataset.GroupRow)view[i].Row;
				TreeNode gNode = new TreeNode(groupRow.GroupName, 0, 1);
				gNode.Tag = groupRow;

				if(node == null)
				{
					this.reportsTreeView.Nodes.Add(gNode);
				}
				else
				{
					node.Nodes.Add(gNode);
				}

				// Добавляем отчеты.
				ReportsDataset.ReportRow[] repRows = groupRow.GetReportRows();
				foreach(ReportsDataset.ReportRow repRow in repRows)
				{
					TreeNode tnNode = new TreeNode(repRow.ReportName, 2, 3);
					tnNode.Tag = repRow;
					gNode.Nodes.Add(tnNode);
				}

				// Загружаем вложения.
				this.LoadNodes(groupRow.GroupId, gNode);
			}
		}

		#endregion

		#region Отчеты

		private void InitReport()
		{
			mainReport = new TfrxReportClass();
			// simReThrow makes engine errors surface as .NET exceptions, which the catch blocks in
			// ShowReport, DesignReport and NewReport log and display.
			mainReport.EngineOptions.SilentMode = frxSilentMode.simReThrow;
			// Gives the engine this form's window as its main window; reading Handle creates the
			// form's handle here if it does not exist yet.
			mainReport.MainWindowHandle = this.Handle.ToInt32();
			mainReport.Resources.LoadLanguageResourcesFromFile(Const.LanguageFileName);
		}

		#endregion

		#region Действия

		/// <summary>
		/// Design and new-report commands need admin mode in the full edition. Add, folder and
		/// delete commands need only the full edition. For example, in the full edition with admin
		/// mode off, Edit is hidden but Add stays visible; in small edition only viewing remains.
		/// </summary>
		private void UpdateMenu()
		{
			EditMain.Visible = adminMode && !smallEdition;
			NewReportMain.Visible = adminMode && !smallEdition;
			EditTreeView.Visible = adminMode && !smallEdition;
			CreateReportTreeView.Visible = adminMode && !smallEdition;

			editButton.Visible = adminMode && !smallEdition;
			newRepButton.Visible = adminMode && !smallEdition;
			addRepButton.Visible = !smallEdition;
			addFolderButton.Visible = !smallEdition;
			deleteItemButton.Visible = !smallEdition;

			miExec.Visible = !smallEdition;
			miExecSe.Visible = smallEdition;

			toolStripSeparator1.Visible = !smallEdition;
			toolStripSeparator2.Visible = !smallEdition;

			reportsTreeView.ContextMenu = smallEdition ? contextMenuTreeViewSe : contextMenuTreeView;
		}

		/// <summary>Вывод отчета.</summary>
		private void ShowReport()
		{
			try
			{
				// Acts only when a report node is selected; with a folder selected, or nothing
				// selected, it does nothing.
				if(reportsTreeView.SelectedNode != null && reportsTreeView.SelectedNode.Tag is ReportsDataset.ReportRow)
				{
					// FileName is stored relative to the Reports folder.
					string report_file = ReportPath + ((ReportsDataset.ReportRow)reportsTreeView.SelectedNode.Tag).FileName;

					if(report_file == "" || !System.IO.File.Exists(report_file))
					{
						MessageBox.Show(string.Format("Отчет {0} не найден", report_file), "Ошибка",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					mainReport.LoadReportFromFile(report_file);
					// Runs after loading, so the default connection alias replaces the connection
					// name saved in the report file whenever a connection string is configured.
					this.SetDefaultConnection();

					mainReport.ShowReport();
				}
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				MessageBoxExForm dlg = new MessageBoxExForm();
				dlg.Show("Ошибка", ex.Message, ex, MessageBoxIcon.Error);
			}
		}

		/// <summary>Редактирование отчета.</summary>
		private void DesignReport()
		{
			// This check repeats the one in UpdateMenu, so the method does nothing outside admin
			// mode in the full edition, whatever calls it.
			if(!adminMode || smallEdition) return;
			try
			{
				if(reportsTreeView.SelectedNode != null && reportsTreeView.SelectedNode.Tag is ReportsDataset.ReportRow)
				{
					string report_file = ReportPath + ((ReportsDataset.ReportRow)reportsTreeView.SelectedNode.Tag).FileName;
					if(report_file == "") return;
					mainReport.LoadReportFromFile(report_file);
					this.SetDefaultConnection();

					mainReport.DesignReport();
				}
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				MessageBoxExForm dlg = new MessageBoxExForm();
				dlg.Show("Ошибка", ex.Message, ex, MessageBoxIcon.Error);
			}
		}

		/// <summary>Создание новой папки.</summary>
		private void CreateFolder()
		{
			if(smallEdition) return;
			TreeNode node = null;
			// The target folder is the parent of a selected report, or else the selected node.
			// With nothing selected it is null, and the folder is created at root level.
			if (reportsTreeView.SelectedNode != null && reportsTreeView.SelectedNode.Tag is ReportsDataset.ReportRow)
			{
				node = reportsTreeView.SelectedNode.Parent;
			}
			else
			{
				node = reportsTreeView.SelectedNode;
			}

			ReportsDataset.GroupRow newRow = (ReportsDataset.GroupRow)reportsTree.Group.NewGroupRow();
			// Starts with an empty name; BeginEdit below lets the user type one, and
			// reportsTreeView_AfterLabelEdit stores it. If the edit is cancelled, the name stays
			// empty.
			newRow.GroupName = "";

			if(node != null && node.Tag is ReportsDataset.GroupRow)
			{
				newRow.GroupRowParent = (ReportsDataset.GroupRow)node.Tag;
			}

			reportsTree.Group.AddGroupRow(newRow);

			TreeNode newNode = new TreeNode(newRow.GroupName, 0, 1);
			newNode.Tag = newRow;
			if(node == null)
			{
				reportsTreeView.Nodes.Add(newNode);
			}
			else
			{
				node.Nodes.Add(newNode);
			}

			if(newNode.Parent != null) newNode.Parent.Expand();
			newNode.BeginEdit();
			// This save runs while the label is still being edited, so the file holds the empty
			// name until AfterLabelEdit saves again.
			this.SaveReportsTree();
		}

		/// <summary>Удаление папки или отчета.</summary>
		private void Delete()
		{
			if(smallEdition) return;

			if (reportsTreeView.SelectedNode != null)
			{
				// Deleting a report removes only its row; the .fr3 file stays in the Reports
				// folder.
				if (reportsTreeView.SelectedNode.Tag is ReportsDataset.ReportRow)
				{
					if(MessageBox.Show("Удалить отчет?", "Удаление", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
					((ReportsDataset.ReportRow)reportsTreeView.SelectedNode.Tag).Delete();
				}

				if (reportsTreeView.SelectedNode.Tag is ReportsDataset.GroupRow)
				{
					ReportsDataset.GroupRow tag = (ReportsDataset.GroupRow)reportsTreeView.SelectedNode.Tag;

					// A folder is deleted only when it has no reports and no subfolders, so no
					// rows are ever left orphaned.
					if(tag.GetReportRows().Length > 0 || tag.GetGroupRows().Length > 0)
					{
						MessageBox.Show("Невозможно удалить папку, так как она содержит дочерние папки или отчеты.", "Удаление",
							MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return;
					}

					if(MessageBox.Show("Удалить папку?", "Удаление", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
					tag.Delete();
				}

				// Runs only after a confirmed deletion, since each refusal or "No" answer returns
				// before reaching it.
				reportsTreeView.SelectedNode.Remove();
				this.SaveReportsTree();
			}
		}

		/// <summary>Создание нового отчета.</summary>
		private void NewReport()
		{
			if(!adminMode || smallEdition) return;

			// Определение группы.
			TreeNode node = null;
			if (reportsTreeView.SelectedNode != null && reportsTreeView.SelectedNode.Tag is ReportsDataset.ReportRow)
			{
				node = reportsTreeView.SelectedNode.Parent;
			}
			else
			{
				node = reportsTreeView.SelectedNode;
			}
			// A target folder is required; with nothing selected the method returns before opening
			// the designer.
			if(node == null) return;

			try
			{
				// Окно дизайнера.
				TfrxReportClass report = new TfrxReportClass();
				// Sets the alias on mainReport and then copies it to the new report. With no
				// connection string configured, the name copied is whatever mainReport already
				// had.
				this.SetDefaultConnection();
				report.ReportOptions.ConnectionName = this.mainReport.ReportOptions.ConnectionName;
				report.DesignReport();
			}
			catch(Exception ex)
			{
				Log.Write(ex);
				MessageBoxExForm dlg = new MessageBoxExForm();
				dlg.Show("Ошибка", ex.Message, ex, MessageBoxIcon.Error);
			}
		}

		/// <summary>Добавление существующего отчета.</summary>
		private void AddReport()
		{
			if(smallEdition) return;

			// Определение группы.
			TreeNode node = null;
			if (reportsTreeView.SelectedNode != null && reportsTreeView.SelectedNode.Tag is ReportsDataset.ReportRow)
			{
				node = reportsTreeView.SelectedNode.Parent;
			}
			else
			{
				node = reportsTreeView.SelectedNode;
			}
			if(node == null) return;

			// Выбираем файл.
			openFileDialog.InitialDirectory = ReportPath;
			// The dialog opens in the Reports folder.
			if (openFileDialog.ShowDialog() != DialogResult.OK) return;
			ReportsDataset.ReportRow newRow = (ReportsDataset.ReportRow)reportsTree.Report.NewReportRow();
			string strName = new FileInfo(openFileDialog.FileName).Name;

			// A file outside the Reports folder is copied into it under the same name, and the
			// copy is refused if that name already exists. A file already in the folder is
			// referenced where it is. For example, C:\tmp\sales.fr3 becomes
			// <startup>\Reports\sales.fr3 with the display name "sales".
			if(openFileDialog.FileName != ReportPath + strName)
			{
				if(System.IO.File.Exists(ReportPath + strName))
				{
					MessageBox.Show("Такой отчет уже существует.", "Ошибка", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				System.IO.File.Copy(openFileDialog.FileName, ReportPath + strName);
			}
			newRow.ReportName = strName.Substring(0, strName.LastIndexOf("."));
			newRow.FileName = strName;
			// node is always a group here, because a selected report was replaced by its parent
			// above.
			newRow.GroupRow = (ReportsDataset.GroupRow)node.Tag;

			reportsTree.Report.AddReportRow(newRow);

			TreeNode newNode = new TreeNode(newRow.ReportName, 2, 3);
			newNode.Tag = newRow;
			if(node == null)
			{
				reportsTreeView.Nodes.Add(newNode);
			}
			else
			{
				node.Nodes.Add(newNode);
			}

			if(newNode.Parent != null) newNode.Parent.Expand();
			newNode.BeginEdit();
			this.SaveReportsTree();
		}

		private void SaveReportsTree()
		{
			// Rewrites the whole tree file from the dataset on every change.
			reportsTree.WriteXml(this.ReportPath + Const.SettingsTreeFileName);
		}

		#endregion

		/// <summary>Настройка подключения к БД.</summary>
		private void SetDatabase()
		{
			// Выбор строки подключения.
			ADODB.Connection cmain = new ADODB.ConnectionClass();
			// The ADO connection is preloaded with the stored string so the data link dialog opens
			// with the current settings.
			cmain.ConnectionString = FileSettings.GetString(Const.Settings.DBConnection, "");
			object dummy = cmain;
			MSDASC.DataLinks crConns = new MSDASC.DataLinksClass();
			// The string is saved below without checking the dialog's result, so after a cancel
			// the value loaded above is written back.
			crConns.PromptEdit(ref dummy);

			// Сохранить строку подключения.
			FileSettings.SetParameter(Const.Settings.DBConnection, cmain.ConnectionString, true);
		}

		/// <summary>Установка подключения к БД.</summary>
		private void SetDefaultConnection()
		{
			// With no connection configured, the report keeps its own connection name.
			string conn = FileSettings.GetString(Const.Settings.DBConnection, "");
			if(conn == "")
			{
				return;
			}

			// Передача подключения в FastReport.
			string subKey = "SOFTWARE\\Fast Reports\\Connections";
			// FastReport looks up named connections under this registry key; the alias value holds
			// the connection string, and the report refers to it by alias.
			Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey);
			// The machine-wide key is written only when it lacks this connection: a user without
			// administrator rights may read it but not write it.
			if(rk == null || !conn.Equals(rk.GetValue(Const.DefaultConnectionAlias)))
			{
				rk = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(subKey);
				rk.SetValue(Const.DefaultConnectionAlias, conn);
			}
			this.mainReport.ReportOptions.ConnectionName = Const.DefaultConnectionAlias;
		}

		private string ReportPath
		{
			get
			{
				// Each read resets the current directory to the program folder, so relative file
				// names used elsewhere resolve there even after a file dialog has moved it. The
				// result ends with a backslash, so file names are appended directly.
				System.Environment.CurrentDirectory = Application.StartupPath;
				return Application.StartupPath + "\\Reports\\";
			}
		}

		#region Events

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void reportsTreeView_DoubleClick(object sender, System.EventArgs e)
		{
			this.ShowReport();
		}

		private void ShowTreeView_Click(object sender, System.EventArgs e)
		{
			this.ShowReport();
		}

		private void EditTreeView_Click(object sender, System.EventArgs e)
		{
			this.DesignReport();
		}

		private void AddFolderTreeView_Click(object sender, System.EventArgs e)
		{
			this.CreateFolder();
		}

		private void CreateReportTreeView_Click(object sender, System.EventArgs e)
		{
			this.NewReport();
		}

		private void AddReportTreeView_Click(object sender, System.EventArgs e)
		{
			this.AddReport();
		}

		private void DeleteTreeView_Click(object sender, System.EventArgs e)
		{
			this.Delete();
		}

		private void reportsTreeView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter opens the selected report for viewing, the same as a double-click.
			if(e.KeyData == Keys.Return)
			{
				this.ShowReport();
			}
		}

		private void DBSettings_Click(object sender, System.EventArgs e)
		{
			this.SetDatabase();
		}

		private void LicMain_Click(object sender, System.EventArgs e)
		{
			LicManagerExForm lmf = new LicManagerExForm();
			lmf.Execute();
		}

		private void reportsTreeView_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Label is null when the edit is cancelled, and then nothing is changed. Renaming a
			// report changes only its display name, never its FileName.
			if(e.Node != null && e.Node.Tag is ReportsDataset.ReportRow && e.Label != null)
			{
				((ReportsDataset.ReportRow)e.Node.Tag).ReportName = e.Label;
				SaveReportsTree();
			}
			if(e.Node != null && e.Node.Tag is ReportsDataset.GroupRow && e.Label != null)
			{
				((ReportsDataset.GroupRow)e.Node.Tag).GroupName = e.Label;
				SaveReportsTree();
			}
		}

		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so this shortcut works even while the tree has focus. Admin mode
			// can never be turned on in small edition.
			if(e.KeyCode == Keys.F7 && e.Alt && e.Shift && !smallEdition)
			{
				adminMode = !adminMode;
				UpdateMenu();
			}
		}

		private void about_Click(object sender, System.EventArgs e)
		{
            QuaneRen.MP2003.Globals.Forms.AboutForm f = new QuaneRen.MP2003.Globals.Forms.AboutForm();
			f.Execute(CultureStrings.ReportBuilderName);
			// The form is closed once Execute returns.
			f.Close();
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			
		}

		private void runButton_Click(object sender, System.EventArgs e)
		{
			this.ShowReport();
		}

		private void editButton_Click(object sender, System.EventArgs e)
		{
			this.DesignReport();
		}

		private void addFolderButton_Click(object sender, System.EventArgs e)
		{
			this.CreateFolder();
		}

		private void newRepButton_Click(object sender, System.EventArgs e)
		{
			this.NewReport();
		}

		private void addRepButton_Click(object sender, System.EventArgs e)
		{
			this.AddReport();
		}

		private void deleteItemButton_Click(object sender, System.EventArgs e)
		{
			this.Delete();
		}

		#endregion

	}
}
