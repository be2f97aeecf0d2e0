using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms {
	/// <summary>
	/// Форма для просмотра и корректировки групп модификаторов товаров
	/// </summary>
	public partial class ModGrpForm : Form {

		#region Controls
		private GroupBox actionGroupBox;
		private Button restoreButton;
		private Button showHideButton;
		private Button deleteButton;
		private Button modifyButton;
		private Button addButton;
		private Panel buttonsPanel;
		private Panel modGrpPanel;		
		private ContextMenu modeGrpContextMenu;
		private MenuItem deleteModGrpMenuItem;
		private MenuItem modifyModGrpMenuItem;
		private MenuItem showHideDeletedModGrpMenuItem;
		private MenuItem restoreModGrpMenuItem;
		private MenuItem addModGrpMenuItem;
		private Panel panel1;
		private MenuItem modGrpActionSeparatorMenuItem;
		private GroupBox infoGroupBox;
		private CheckBox filterCheckBox;
		private GroupTreeControlEx modGroupsTree;
		private GroupTreeControlEx groupsTree;
		private EnhancedDataGridView dgvArts;
		private Splitter splitter4;
		private Panel panel3;
		private EnhancedDataGridView dgvArtModGroups;
		private Splitter splitter1;
		private Button btnDeleteSelected;
		private Button btnCopySelected;
		private DataGridViewTextBoxColumn ArtArtIdColumn;
		private DataGridViewTextBoxColumn ArtArtCodeColumn;
		private DataGridViewTextBoxColumn ArtArtNameColumn;
		private Button btnDeleteAll;
		private Button btnCopyAll;
		private DataGridViewTextBoxColumn ArtModGrpArtIdColumn;
		private DataGridViewTextBoxColumn ArtModGrpArtCodeColumn;
		private DataGridViewTextBoxColumn ArtModGrpArtNameColumn;
		#endregion

		#region Member variables
		private IModGrpFormDomain mainDomain;
		private IModGrpFormModGrpDomain modGrpDomain;
		private IModGrpFormShowModGrpDomain showModGrpDomain;
		private IModGrpFormGrpDomain grpDomain;
		private IModGrpFormShowGrpDomain showGrpDomain;
		private IModGrpFormArtDomain artDomain;
		private IModGrpFormShowArtDomain showArtDomain;
		private IModGrpFormArtModGrpDomain artModGrpDomain;
		private IModGrpFormShowArtModGrpDomain showArtModGrpDomain;
		
		private Splash splash;
		private bool deletedGroupsAreShown;
		private DataLoader dataLoader;
		#endregion

		#region Constructors.Initialization.Disposing
		

		/// <exclude />
		public ModGrpForm(IModGrpFormDomain mainDomain) {
			InitializeComponent();	

			//Получение доменов
			this.mainDomain = mainDomain;
			// подписываемся на события
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			modGrpDomain = mainDomain.IModGrpDomain;
			// подписываемся на события
			modGrpDomain.SourceUpdatingWasStarted += new MethodInvoker(modGrpDomain_SourceUpdatingWasStarted);
			modGrpDomain.SourceUpdatingWasFinished += new MethodInvoker(modGrpDomain_SourceUpdatingWasFinished);
			modGrpDomain.InterfaceNeedToUpdateSource += new MethodInvoker(modGrpDomain_InterfaceNeedToUpdateSource);
			modGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(modGrpDomain_NeedToUpdateDBOperationInformation);

			showModGrpDomain = modGrpDomain.IShowDomain;

			grpDomain = mainDomain.IGrpDomain;
			// подписываемся на события
			grpDomain.SourceUpdatingWasStarted += new MethodInvoker(grpDomain_SourceUpdatingWasStarted);
			grpDomain.SourceUpdatingWasFinished += new MethodInvoker(grpDomain_SourceUpdatingWasFinished);
			grpDomain.InterfaceNeedToUpdateSource += new MethodInvoker(grpDomain_InterfaceNeedToUpdateSource);
			grpDomain.NeedToUpdateDBOperationInformation += 
				new InfoEventHandler(grpDomain_NeedToUpdateDBOperationInformation);

			showGrpDomain = grpDomain.IShowDomain;

			artDomain = mainDomain.IArtDomain;
			// подписываемся на события
			artDomain.SourceUpdatingWasStarted += new MethodInvoker(artDomain_SourceUpdatingWasStarted);
			artDomain.SourceUpdatingWasFinished += new MethodInvoker(artDomain_SourceUpdatingWasFinished);
			artDomain.InterfaceNeedToUpdateSource += new MethodInvoker(artDomain_InterfaceNeedToUpdateSource);
			artDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(artDomain_NeedToUpdateDBOperationInformation);

			showArtDomain = artDomain.IShowDomain;

			artModGrpDomain = mainDomain.IArtModGrpDomain;
			// подписываемся на события
			artModGrpDomain.SourceUpdatingWasStarted += new MethodInvoker(artModGrpDomain_SourceUpdatingWasStarted);
			artModGrpDomain.SourceUpdatingWasFinished += new MethodInvoker(artModGrpDomain_SourceUpdatingWasFinished);
			artModGrpDomain.InterfaceNeedToUpdateSource += new MethodInvoker(artModGrpDomain_InterfaceNeedToUpdateSource);
			artModGrpDomain.NeedToUpdateDBOperationInformation += 
				new InfoEventHandler(artModGrpDomain_NeedToUpdateDBOperationInformation);

			showArtModGrpDomain = artModGrpDomain.IShowDomain;

			dataLoader = new DataLoader();
			// подписываемся на публичные события обработчика
			dataLoader.LoadGrpTable += new GrpDirLoader(
				dataLoader_LoadGrpTable);
			dataLoader.LoadModGrpTable += new ModGrpDirLoader(
				dataLoader_LoadModGrpTable);
			dataLoader.LoadArtModGrpTable += new ArtModGrpDirLoader(
				dataLoader_LoadArtModGrpTable);
			dataLoader.LoadArtTable += new ArtDirLoader(
				dataLoader_LoadArtTable);
			dataLoader.LoadCutArtTable += new CutArtDirLoader(
				dataLoader_LoadCutArtTable);
			dataLoader.CheckAreDeletedRecordShown += new DeletedRecordAreShownChecker(
				dataLoader_CheckAreDeletedRecordShown);
			dataLoader.GetCutArtFilterState += new CutArtFilterStateRecipient(
				dataLoader_GetCutArtFilterState);
			dataLoader.GetGrpId += new GrpIdRecipient(
				dataLoader_GetGrpId);
			dataLoader.GetModGrpId += new ModGrpIdRecipient(
				dataLoader_GetModGrpId);
			dataLoader.ClearArtGrid += new EventHandler(
				dataLoader_ClearArtGrid);
			dataLoader.ClearArtModGrpGrid += new EventHandler(
				dataLoader_ClearArtModGrpGrid);
			dataLoader.UpdateMenuAndButtonState += new MethodInvoker(
				dataLoader_UpdateMenuAndButtonState);
			dataLoader.ShowSplash += new MethodInvoker(
				dataLoader_ShowSplash);
			dataLoader.HideSplash += new MethodInvoker(
				dataLoader_HideSplash);

			// Инициализация переменных
			deletedGroupsAreShown	= false;		// По умолчанию не показываем удаленные группы

			// Splash
			splash = new Splash(this);

			// Настройка и проверка прав пользователя
			ApplyModGrpRights();

			// Инициализация элементов пользовательского интерфейса, зависящих от доменов
			InitializeUIElements();
		}

		/// <exclude />
		protected override void Dispose( bool disposing ) {			
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.modGrpPanel = new Panel();
			this.modGroupsTree = new GroupTreeControlEx();
			this.modeGrpContextMenu = new ContextMenu();
			this.addModGrpMenuItem = new MenuItem();
			this.deleteModGrpMenuItem = new MenuItem();
			this.modifyModGrpMenuItem = new MenuItem();
			this.modGrpActionSeparatorMenuItem = new MenuItem();
			this.showHideDeletedModGrpMenuItem = new MenuItem();
			this.restoreModGrpMenuItem = new MenuItem();
			this.actionGroupBox = new GroupBox();
			this.buttonsPanel = new Panel();
			this.addButton = new Button();
			this.modifyButton = new Button();
			this.deleteButton = new Button();
			this.showHideButton = new Button();
			this.restoreButton = new Button();
			this.filterCheckBox = new CheckBox();
			this.panel1 = new Panel();
			this.infoGroupBox = new GroupBox();
			this.dgvArts = new EnhancedDataGridView();
			this.ArtArtIdColumn = new DataGridViewTextBoxColumn();
			this.ArtArtCodeColumn = new DataGridViewTextBoxColumn();
			this.ArtArtNameColumn = new DataGridViewTextBoxColumn();
			this.splitter4 = new Splitter();
			this.groupsTree = new GroupTreeControlEx();
			this.panel3 = new Panel();
			this.btnDeleteAll = new Button();
			this.btnCopyAll = new Button();
			this.btnDeleteSelected = new Button();
			this.btnCopySelected = new Button();
			this.dgvArtModGroups = new EnhancedDataGridView();
			this.ArtModGrpArtIdColumn = new DataGridViewTextBoxColumn();
			this.ArtModGrpArtCodeColumn = new DataGridViewTextBoxColumn();
			this.ArtModGrpArtNameColumn = new DataGridViewTextBoxColumn();
			this.splitter1 = new Splitter();
			this.modGrpPanel.SuspendLayout();
			this.actionGroupBox.SuspendLayout();
			this.buttonsPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((ISupportInitialize)(this.dgvArts)).BeginInit();
			this.panel3.SuspendLayout();
			((ISupportInitialize)(this.dgvArtModGroups)).BeginInit();
			this.SuspendLayout();
			// 
			// modGrpPanel
			// 
			this.modGrpPanel.Controls.Add(this.modGroupsTree);
			this.modGrpPanel.Dock = DockStyle.Left;
			this.modGrpPanel.Location = new Point(3, 16);
			this.modGrpPanel.Name = "modGrpPanel";
			this.modGrpPanel.Size = new Size(141, 372);
			this.modGrpPanel.TabIndex = 0;
			// 
			// modGroupsTree
			// 
			this.modGroupsTree.BorderStyle = BorderStyle.FixedSingle;
			this.modGroupsTree.Dock = DockStyle.Fill;
			this.modGroupsTree.Location = new Point(0, 0);
			this.modGroupsTree.Name = "modGroupsTree";
			this.modGroupsTree.Size = new Size(141, 372);
			this.modGroupsTree.TabIndex = 0;
			this.modGroupsTree.DoubleClick += new EventHandler(this.modGroupsTree_DoubleClick);
			this.modGroupsTree.AfterSelect += new TreeViewEventHandler(this.modGroupsTree_AfterSelect);
			this.modGroupsTree.MouseDown += new MouseEventHandler(this.modGroupsTree_MouseDown);
			// 
			// modeGrpContextMenu
			// 
			this.modeGrpContextMenu.MenuItems.AddRange(new MenuItem[] {
				this.addModGrpMenuItem,
				this.deleteModGrpMenuItem,
				this.modifyModGrpMenuItem,
				this.modGrpActionSeparatorMenuItem,
				this.showHideDeletedModGrpMenuItem,
				this.restoreModGrpMenuItem});
			// 
			// addModGrpMenuItem
			// 
			this.addModGrpMenuItem.Index = 0;
			this.addModGrpMenuItem.Text = "Добавить";
			this.addModGrpMenuItem.Click += new EventHandler(this.addModGrpMenuItem_Click);
			// 
			// deleteModGrpMenuItem
			// 
			this.deleteModGrpMenuItem.Index = 1;
			this.deleteModGrpMenuItem.Text = "Удалить";
			this.deleteModGrpMenuItem.Click += new EventHandler(this.deleteModGrpMenuItem_Click);
			// 
			// modifyModGrpMenuItem
			// 
			this.modifyModGrpMenuItem.Index = 2;
			this.modifyModGrpMenuItem.Text = "Изменить";
			this.modifyModGrpMenuItem.Click += new EventHandler(this.modifyModGrpMenuItem_Click);
			// 
			// modGrpActionSeparatorMenuItem
			// 
			this.modGrpActionSeparatorMenuItem.Index = 3;
			this.modGrpActionSeparatorMenuItem.Text = "-";
			// 
			// showHideDeletedModGrpMenuItem
			// 
			this.showHideDeletedModGrpMenuItem.Index = 4;
			this.showHideDeletedModGrpMenuItem.Text = "Показать удалённые";
			this.showHideDeletedModGrpMenuItem.Click += new EventHandler(this.showHideDeletedModGrpMenuItem_Click);
			// 
			// restoreModGrpMenuItem
			// 
			this.restoreModGrpMenuItem.Index = 5;
			this.restoreModGrpMenuItem.Text = "Восстановить";
			this.restoreModGrpMenuItem.Click += new EventHandler(this.restoreModGrpMenuItem_Click);
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.actionGroupBox.Controls.Add(this.buttonsPanel);
			this.actionGroupBox.Location = new Point(4, 415);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new Size(741, 56);
			this.actionGroupBox.TabIndex = 1;
			this.actionGroupBox.TabStop = false;
			this.actionGroupBox.Text = "Действия";
			// 
			// buttonsPanel
			// 
			this.buttonsPanel.AllowDrop = true;
			this.buttonsPanel.Controls.Add(this.addButton);
			this.buttonsPanel.Controls.Add(this.modifyButton);
			this.buttonsPanel.Controls.Add(this.deleteButton);
			this.buttonsPanel.Controls.Add(this.showHideButton);
			this.buttonsPanel.Controls.Add(this.restoreButton);
			this.buttonsPanel.Dock = DockStyle.Fill;
			this.buttonsPanel.Location = new Point(3, 16);
			this.buttonsPanel.Name = "buttonsPanel";
			this.buttonsPanel.Size = new Size(735, 37);
			this.buttonsPanel.TabIndex = 0;
			// 
			// addButton
			// 
			this.addButton.FlatStyle = FlatStyle.Flat;
			this.addButton.Location = new Point(8, 4);
			this.addButton.Name = "addButton";
			this.addButton.Size = new Size(75, 23);
			this.addButton.TabIndex = 0;
			this.addButton.Text = "Добавить";
			this.addButton.Click += new EventHandler(this.addButton_Click);
			// 
			// modifyButton
			// 
			this.modifyButton.FlatStyle = FlatStyle.Flat;
			this.modifyButton.Location = new Point(168, 4);
			this.modifyButton.Name = "modifyButton";
			this.modifyButton.Size = new Size(89, 23);
			this.modifyButton.TabIndex = 2;
			this.modifyButton.Text = "Изменить";
			this.modifyButton.Click += new EventHandler(this.modifyButton_Click);
			// 
			// deleteButton
			// 
			this.deleteButton.FlatStyle = FlatStyle.Flat;
			this.deleteButton.Location = new Point(88, 4);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Size = new Size(75, 23);
			this.deleteButton.TabIndex = 1;
			this.deleteButton.Text = "Удалить";
			this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
			// 
			// showHideButton
			// 
			this.showHideButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.showHideButton.FlatStyle = FlatStyle.Flat;
			this.showHideButton.Location = new Point(444, 7);
			this.showHideButton.Name = "showHideButton";
			this.showHideButton.Size = new Size(167, 23);
			this.showHideButton.TabIndex = 3;
			this.showHideButton.Text = "Показать удалённые";
			this.showHideButton.Click += new EventHandler(this.showHideButton_Click);
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.restoreButton.FlatStyle = FlatStyle.Flat;
			this.restoreButton.Location = new Point(617, 7);
			this.restoreButton.Name = "restoreButton";
			this.restoreButton.Size = new Size(103, 23);
			this.restoreButton.TabIndex = 4;
			this.restoreButton.Text = "Восстановить";
			this.restoreButton.Click += new EventHandler(this.restoreButton_Click);
			// 
			// filterCheckBox
			// 
			this.filterCheckBox.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.filterCheckBox.FlatStyle = FlatStyle.Flat;
			this.filterCheckBox.Location = new Point(3, 391);
			this.filterCheckBox.Name = "filterCheckBox";
			this.filterCheckBox.Size = new Size(312, 18);
			this.filterCheckBox.TabIndex = 1;
			this.filterCheckBox.Text = "Скрыть товары входящие в группу модификаторов.";
			this.filterCheckBox.CheckedChanged += new EventHandler(this.filterCheckBox_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.panel1.Controls.Add(this.infoGroupBox);
			this.panel1.Controls.Add(this.filterCheckBox);
			this.panel1.Location = new Point(4, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(741, 415);
			this.panel1.TabIndex = 0;
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.infoGroupBox.Controls.Add(this.dgvArts);
			this.infoGroupBox.Controls.Add(this.splitter4);
			this.infoGroupBox.Controls.Add(this.groupsTree);
			this.infoGroupBox.Controls.Add(this.panel3);
			this.infoGroupBox.Controls.Add(this.dgvArtModGroups);
			this.infoGroupBox.Controls.Add(this.splitter1);
			this.infoGroupBox.Controls.Add(this.modGrpPanel);
			this.infoGroupBox.Location = new Point(0, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new Size(733, 391);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			this.infoGroupBox.Resize += new EventHandler(this.infoGroupBox_Resize);
			// 
			// dgvArts
			// 
			this.dgvArts.AllowDrop = true;
			this.dgvArts.AllowUserToAddRows = false;
			this.dgvArts.AllowUserToDeleteRows = false;
			this.dgvArts.AllowUserToResizeRows = false;
			this.dgvArts.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this.dgvArts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvArts.Columns.AddRange(new DataGridViewColumn[] {
				this.ArtArtIdColumn,
				this.ArtArtCodeColumn,
				this.ArtArtNameColumn});
			this.dgvArts.Dock = DockStyle.Fill;
			this.dgvArts.Location = new Point(386, 16);
			this.dgvArts.Name = "dgvArts";
			this.dgvArts.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this.dgvArts.RowHeadersVisible = false;
			this.dgvArts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvArts.ShowCellErrors = false;
			this.dgvArts.ShowCellToolTips = false;
			this.dgvArts.ShowEditingIcon = false;
			this.dgvArts.ShowRowErrors = false;
			this.dgvArts.Size = new Size(197, 372);
			this.dgvArts.TabIndex = 4;
			// 
			// ArtArtIdColumn
			// 
			this.ArtArtIdColumn.HeaderText = "";
			this.ArtArtIdColumn.Name = "ArtArtIdColumn";
			this.ArtArtIdColumn.ReadOnly = true;
			this.ArtArtIdColumn.Visible = false;
			// 
			// ArtArtCodeColumn
			// 
			this.ArtArtCodeColumn.FillWeight = 55.83756F;
			this.ArtArtCodeColumn.HeaderText = "Код";
			this.ArtArtCodeColumn.Name = "ArtArtCodeColumn";
			this.ArtArtCodeColumn.ReadOnly = true;
			this.ArtArtCodeColumn.Width = 56;
			// 
			// ArtArtNameColumn
			// 
			this.ArtArtNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.ArtArtNameColumn.FillWeight = 144.1624F;
			this.ArtArtNameColumn.HeaderText = "Наименование";
			this.ArtArtNameColumn.Name = "ArtArtNameColumn";
			this.ArtArtNameColumn.ReadOnly = true;
			// 
			// splitter4
			// 
			this.splitter4.Dock = DockStyle.Right;
			this.splitter4.Location = new Point(583, 16);
			this.splitter4.Name = "splitter4";
			this.splitter4.Size = new Size(3, 372);
			this.splitter4.TabIndex = 5;
			this.splitter4.TabStop = false;
			// 
			// groupsTree
			// 
			this.groupsTree.BorderStyle = BorderStyle.FixedSingle;
			this.groupsTree.Dock = DockStyle.Right;
			this.groupsTree.Location = new Point(586, 16);
			this.groupsTree.Name = "groupsTree";
			this.groupsTree.Size = new Size(144, 372);
			this.groupsTree.TabIndex = 6;
			this.groupsTree.AfterSelect += new TreeViewEventHandler(this.groupsTree_AfterSelect);
			this.groupsTree.MouseDown += new MouseEventHandler(this.groupsTree_MouseDown);
			// 
			// panel3
			// 
			this.panel3.BorderStyle = BorderStyle.FixedSingle;
			this.panel3.Controls.Add(this.btnDeleteAll);
			this.panel3.Controls.Add(this.btnCopyAll);
			this.panel3.Controls.Add(this.btnDeleteSelected);
			this.panel3.Controls.Add(this.btnCopySelected);
			this.panel3.Dock = DockStyle.Left;
			this.panel3.Location = new Point(326, 16);
			this.panel3.Name = "panel3";
			this.panel3.Size = new Size(60, 372);
			this.panel3.TabIndex = 3;
			// 
			// btnDeleteAll
			// 
			this.btnDeleteAll.Anchor = AnchorStyles.None;
			this.btnDeleteAll.FlatStyle = FlatStyle.Flat;
			this.btnDeleteAll.Location = new Point(10, 270);
			this.btnDeleteAll.Name = "btnDeleteAll";
			this.btnDeleteAll.Size = new Size(38, 40);
			this.btnDeleteAll.TabIndex = 3;
			this.btnDeleteAll.Text = ">>";
			this.btnDeleteAll.UseVisualStyleBackColor = true;
			this.btnDeleteAll.Click += new EventHandler(this.btnDeleteAll_Click);
			// 
			// btnCopyAll
			// 
			this.btnCopyAll.Anchor = AnchorStyles.None;
			this.btnCopyAll.FlatStyle = FlatStyle.Flat;
			this.btnCopyAll.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.btnCopyAll.Location = new Point(10, 122);
			this.btnCopyAll.Name = "btnCopyAll";
			this.btnCopyAll.Size = new Size(38, 40);
			this.btnCopyAll.TabIndex = 0;
			this.btnCopyAll.Text = "<<";
			this.btnCopyAll.UseVisualStyleBackColor = true;
			this.btnCopyAll.Click += new EventHandler(this.btnCopyAll_Click);
			// 
			// btnDeleteSelected
			// 
			this.btnDeleteSelected.Anchor = AnchorStyles.None;
			this.btnDeleteSelected.FlatStyle = FlatStyle.Flat;
			this.btnDeleteSelected.Location = new Point(10, 224);
			this.btnDeleteSelected.Name = "btnDeleteSelected";
			this.btnDeleteSelected.Size = new Size(38, 40);
			this.btnDeleteSelected.TabIndex = 2;
			this.btnDeleteSelected.Text = ">";
			this.btnDeleteSelected.UseVisualStyleBackColor = true;
			this.btnDeleteSelected.Click += new EventHandler(this.btnDeleteSelected_Click);
			// 
			// btnCopySelected
			// 
			this.btnCopySelected.Anchor = AnchorStyles.None;
			this.btnCopySelected.FlatStyle = FlatStyle.Flat;
			this.btnCopySelected.Location = new Point(10, 168);
			this.btnCopySelected.Name = "btnCopySelected";
			this.btnCopySelected.Size = new Size(38, 40);
			this.btnCopySelected.TabIndex = 1;
			this.btnCopySelected.Text = "<";
			this.btnCopySelected.UseVisualStyleBackColor = true;
			this.btnCopySelected.Click += new EventHandler(this.btnCopySelected_Click);
			// 
			// dgvArtModGroups
			// 
			this.dgvArtModGroups.AllowDrop = true;
			this.dgvArtModGroups.AllowUserToAddRows = false;
			this.dgvArtModGroups.AllowUserToDeleteRows = false;
			this.dgvArtModGroups.AllowUserToResizeRows = false;
			this.dgvArtModGroups.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this.dgvArtModGroups.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvArtModGroups.Columns.AddRange(new DataGridViewColumn[] {
				this.ArtModGrpArtIdColumn,
				this.ArtModGrpArtCodeColumn,
				this.ArtModGrpArtNameColumn});
			this.dgvArtModGroups.Dock = DockStyle.Left;
			this.dgvArtModGroups.Location = new Point(147, 16);
			this.dgvArtModGroups.Name = "dgvArtModGroups";
			this.dgvArtModGroups.ReadOnly = true;
			this.dgvArtModGroups.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			this.dgvArtModGroups.RowHeadersVisible = false;
			this.dgvArtModGroups.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvArtModGroups.ShowCellErrors = false;
			this.dgvArtModGroups.ShowCellToolTips = false;
			this.dgvArtModGroups.ShowEditingIcon = false;
			this.dgvArtModGroups.ShowRowErrors = false;
			this.dgvArtModGroups.Size = new Size(179, 372);
			this.dgvArtModGroups.TabIndex = 2;
			// 
			// ArtModGrpArtIdColumn
			// 
			this.ArtModGrpArtIdColumn.HeaderText = "";
			this.ArtModGrpArtIdColumn.Name = "ArtModGrpArtIdColumn";
			this.ArtModGrpArtIdColumn.ReadOnly = true;
			this.ArtModGrpArtIdColumn.Visible = false;
			// 
			// ArtModGrpArtCodeColumn
			// 
			this.ArtModGrpArtCodeColumn.HeaderText = "Код";
			this.ArtModGrpArtCodeColumn.Name = "ArtModGrpArtCodeColumn";
			this.ArtModGrpArtCodeColumn.ReadOnly = true;
			this.ArtModGrpArtCodeColumn.Width = 56;
			// 
			// ArtModGrpArtNameColumn
			// 
			this.ArtModGrpArtNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.ArtModGrpArtNameColumn.HeaderText = "Наименование";
			this.ArtModGrpArtNameColumn.Name = "ArtModGrpArtNameColumn";
			this.ArtModGrpArtNameColumn.ReadOnly = true;
			// 
			// splitter1
			// 
			this.splitter1.Location = new Point(144, 16);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new Size(3, 372);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// ModGrpForm
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(749, 476);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.actionGroupBox);
			this.DoubleBuffered = true;
			this.MinimumSize = new Size(650, 450);
			this.Name = "ModGrpForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Группы модификаторов товара";
			this.Load += new EventHandler(this.ModGrpForm_Load);
			this.FormClosing += new FormClosingEventHandler(this.ModGrpForm_Closing);
			this.modGrpPanel.ResumeLayout(false);
			this.actionGroupBox.ResumeLayout(false);
			this.buttonsPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			((ISupportInitialize)(this.dgvArts)).EndInit();
			this.panel3.ResumeLayout(false);
			((ISupportInitialize)(this.dgvArtModGroups)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Обновление Source для combobox'a
		/// </summary>
		private void UpdateModGrpSource() {													
			// Rebinds only when the domain reports that the source was replaced, so the tree keeps
			// its selection otherwise.
			bool refresh = showModGrpDomain.UpdateSource();
			if(refresh) {				
				// Обновляем comboBox				
				modGroupsTree.DataSource = showModGrpDomain.Source;
			}				
		}

		private void UpdatingModGrpTableWasStarted() {
		}

		private void UpdatingModGrpTableWasFinished() {
			// Привязываем к комбобоксу
			modGroupsTree.DataSource = showModGrpDomain.Source;			
		}

		/// <summary>
		/// Обновление Source для combobox'a
		/// </summary>
		private void UpdateGrpSource() {													
			bool refresh = showGrpDomain.UpdateSource();
			if(refresh) {				
				// Обновляем comboBox			
				groupsTree.DataSource = showGrpDomain.Source;

				// A new product-group source can change which group is selected, so tracking
				// recomputes the product grid.
				dataLoader.Track(false);
			}				
		}

		private void UpdatingGrpTableWasStarted() {
		}

		private void UpdatingGrpTableWasFinished() {
			// Привязываем к комбобоксу
			groupsTree.DataSource = showGrpDomain.Source;			
		}
		
		/// <summary>
		/// Обновление Source для грида товаров группы
		/// </summary>
		private void UpdateArtSource() {													
			bool refresh = showArtDomain.UpdateSource();
			if(refresh) {
				// Вызываем обновление таблицы модификаторов группы
				dataLoader.Track(false);
			}
		}

		private void UpdatingArtTableWasStarted() {
			// Очищаем все контролы, чтобы не было каких нибудь коллизий при отображении
			// Таблица товаров
			dgvArts.DataSource = null;
		}

		private void UpdatingArtTableWasFinished() {
			// Привязываем к гриду
			dgvArts.DataSource = showArtDomain.Source;			
		}

		/// <summary>
		/// Обновление Source для грида модификаторов группы товаров
		/// </summary>
		private void UpdateArtModGrpSource() {													
			showArtModGrpDomain.UpdateSource();
		}

		private void UpdatingArtModGrpTableWasStarted() {
			// Очищаем все контролы, чтобы не было каких нибудь коллизий при отображении
			// Таблица групп модификаторов товаров
			dgvArtModGroups.DataSource = null;
		}

		private void UpdatingArtModGrpTableWasFinished() {
			// Привязываем к гриду
			dgvArtModGroups.DataSource = showArtModGrpDomain.Source;			
		}

		/// <summary>
		/// Добавление новой группы модификаторов и их подгрупп
		/// </summary>
		private void AddModGrp() {
			try {
				UpdateModGrpForm updateModGrpForm = new UpdateModGrpForm(this,
					mainDomain.IUpdateModGrpFormDomain,
					UserActionType.Add,
					-1);						
				updateModGrpForm.ShowInTaskbar = false;				
				// A cancelled dialog returns without reloading; the tree is refreshed only after
				// OK.
				if(updateModGrpForm.ShowDialog() != DialogResult.OK) {
					return;
				}
				// Non-blocking, because this runs on the UI thread, and a blocking Track would
				// deadlock when its handlers call Invoke back to the UI thread.
				dataLoader.Track(false);
			}
			catch(Exception exception) {
				string caption = UIResourceManager.GetString("ModGrpAddTopLevelError");
				SAMessage.ShowAndLogApplicationErrorEx(this, caption, exception);
			}		
		}

		/// <summary>
		/// Удаление выделенной группы
		/// </summary>
		private void DeleteModGrp() {
			string message = UIResourceManager.GetString("ModGrpDeleteConfirmation");
			DialogResult d =
				MessageBox.Show(this, message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
			
			if(d != DialogResult.Yes) {
				return;
			}

			if(!modGroupsTree.GetCurrentGrpId().HasValue) {
				message = UIResourceManager.GetString("ModGrpNoItemSelected");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// Запускаем операцию в отдельном потоке.
			// При выходе окна может возникнуть проблема с доступом к БД
			MethodInvoker method = new MethodInvoker(_DeleteModGrp);
			// Delete runs on a thread-pool thread; the confirmation and the selection check above
			// stay on the UI thread because they show dialogs.
			method.BeginInvoke(null, null);
		}

		/// <summary>
		/// Удалить определённую группу товаров
		/// </summary>
		private void _DeleteModGrp() {
			IModGrpFormUpdateModGrpDomain modGrpUDomain;
			
			try {
				splash.Show();

				modGrpUDomain = modGrpDomain.IUpdateDomain;
				
				// Удаляем
				int grpId = modGroupsTree.GetCurrentGrpId().Value;
				modGrpUDomain.Delete(grpId);

				// Сохраняем изменения
				mainDomain.Save();			

				// Non-blocking Track: the finally hides the splash at once, and the loader shows
				// its own splash while reloading.
				dataLoader.Track(false);
			} catch(ServerPolicyException serverPolicyException) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
			} catch(Exception exception) {
				// Закроем спэлэш
				splash.Hide();

				string caption = UIResourceManager.GetString("ModGrpDeleteError");
				SAMessage.ShowAndLogApplicationErrorEx(this, caption, exception);
			} finally {
				// Закроем спэлэш
				splash.Hide();
			}
		}

		private void ModifyModGrp() {
			try {
				int? grpId = modGroupsTree.GetCurrentGrpId();
				if(!grpId.HasValue) {
					string message = UIResourceManager.GetString("ModGrpNoItemSelected");
					SAMessage.ShowInformation(this, message);
					return;
				}

				UpdateModGrpForm updateModGrpForm = new UpdateModGrpForm(this,
					mainDomain.IUpdateModGrpFormDomain,
					UserActionType.Change,
					grpId.Value);						

				updateModGrpForm.ShowInTaskbar = false;

				if(updateModGrpForm.ShowDialog() != DialogResult.OK) {
					return;
				}
				dataLoader.Track(false);
			}
			catch(Exception exception) {
				string caption = UIResourceManager.GetString("ModGrpModifyEntityError");
				SAMessage.ShowAndLogApplicationErrorEx(this, caption, exception);
			}		
		}

		/// <summary>
		/// Показать/скрыть удалённые группы
		/// </summary>
		private void ShowHideDeletedModGrps() {
			deletedGroupsAreShown = !deletedGroupsAreShown;
			if(deletedGroupsAreShown) {
				modGroupsTree.ShowDeletedGroups();
			} else {
				modGroupsTree.HideDeletedGroups();
			}			

			dataLoader.Track(false);
		}
		
		/// <summary>
		/// Восстановление выделенной группы
		/// </summary>
		private void RestoreModGrp() {
			try {
				int? grpId = modGroupsTree.GetCurrentGrpId();
				if(!grpId.HasValue) {
					string message = UIResourceManager.GetString("ModGrpNoItemSelected");
					SAMessage.ShowInformation(this, message);
					return;
				}

				UpdateModGrpForm updateModGrpForm = new UpdateModGrpForm(this,
					mainDomain.IUpdateModGrpFormDomain,
					UserActionType.Restore,
					grpId.Value);						

				updateModGrpForm.ShowInTaskbar = false;

				// Восстановление группы
				if(updateModGrpForm.ShowDialog() != DialogResult.OK) {
					return;
				}
				dataLoader.Track(false);
			}
			catch(Exception exception) {
				string caption = UIResourceManager.GetString("ModGrpRestoreEntityError");
				SAMessage.ShowAndLogApplicationErrorEx(this, caption, exception);
			}		
		}

		/// <summary>
		/// Скопировать выделенные
		/// </summary>
		private void CopySelectedRecords() {
			// Проверка наличия выбранной группы модификаторов
			if(!modGroupsTree.GetCurrentGrpId().HasValue) {
				string message = UIResourceManager.GetString("ModGrpNoItemSelected");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// Проверка наличия выделения выделенных или невыделенных товаров
			bool areAllArtsSelected = dgvArts.AreAllCellsSelected(true) || dgvArts.AreThereSelectedRows;

			if(!areAllArtsSelected) {
				string message = UIResourceManager.GetString("ModGrpNoArtSelected");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// Запускаем операцию в отдельном потоке.
			// При выходе окна может возникнуть проблема с доступом к БД
			MethodInvoker method = new MethodInvoker(_CopySelectedRecords);
			method.BeginInvoke(null, null);
		}

		private void _CopySelectedRecords() {
			IModGrpFormUpdateArtModGrpDomain artModGrpUDomain = 
				artModGrpDomain.IUpdateDomain;
			
			try {
				splash.Show();

				// Информируем пользователя о том что происходит создание записи в таблице			
				string message = UIResourceManager.GetString("SaveChangesInModGrpArt");
				splash.SetText(message);

				bool needToRestore;				

				// Получаем id товаров из гридов
				int[] artIds = ConvertListToArray(dgvArts.SelectedRows, ArtArtIdColumn.Name);
				int modGrpId = modGroupsTree.GetCurrentGrpId().Value;

				// Обновляем или добавляем новую запись
				artModGrpUDomain.Add(modGrpId, artIds, out needToRestore);
			
				if(needToRestore) {
					// Сохраняем изменения
					mainDomain.Save();

					// SetSignOfModGrp is called on this worker thread after saving, and before the
					// blocking Track so that the reload sees the marks.
					SetSignOfModGrp(artIds, true);

					// Обновляем sources
					dataLoader.Track(true);
					dataLoader.ReloadArtAndModArtGrp(true);
				} else
				{
					// Blocking reload for the same reason: the finally must not hide the splash
					// before the grids are refreshed.
					dataLoader.ReloadArtAndModArtGrp(true);

				}
			} catch(ServerPolicyException serverPolicyException) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
			} catch(Exception exception) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogApplicationError(this, exception);
			} finally {
				// Закроем спэлэш
				splash.Hide();
			}
		}

		/// <summary>
		/// Скопировать все
		/// </summary>
		private void CopyAllRecords() {
			// Проверка наличия выбранной группы модификаторов
			if(!modGroupsTree.GetCurrentGrpId().HasValue) {
				string message = UIResourceManager.GetString("ModGrpNoItemSelected");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// Проверка наличия товаров в списке
			if(dgvArts.Rows.Count == 0) {
				string message = UIResourceManager.GetString("ModGrpNoArt");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// Запускаем операцию в отдельном потоке.
			// При выходе окна может возникнуть проблема с доступом к БД
			MethodInvoker method = new MethodInvoker(_CopyAllRecords);
			method.BeginInvoke(null, null);
		}

		private void _CopyAllRecords() {
			IModGrpFormUpdateArtModGrpDomain artModGrpUDomain =
				artModGrpDomain.IUpdateDomain;
			
			try {
				splash.Show();

				// Информируем пользователя о том что происходит создание записи в таблице			
				string message = UIResourceManager.GetString("SaveChangesInModGrpArt");
				splash.SetText(message);

				// Получаем id товаров из гридов
				int[] artIds = ConvertListToArray(dgvArts.Rows, ArtArtIdColumn.Name);				
				int modGrpId = modGroupsTree.GetCurrentGrpId().Value;
				bool needToRestore;				

				// Обновляем или добавляем новую запись
				artModGrpUDomain.Add(modGrpId, artIds, out needToRestore);

				if(needToRestore) {
					// Сохраняем изменения
					mainDomain.Save();

					SetSignOfModGrp(artIds, true);

					// Обновляем sources
					dataLoader.Track(true);
					dataLoader.ReloadArtAndModArtGrp(true);
				}
				else
				{
					dataLoader.ReloadArtAndModArtGrp(true);

				}
			} catch(ServerPolicyException serverPolicyException) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
			} catch(Exception exception) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogApplicationError(this, exception);
			} finally {
				// Закроем спэлэш
				splash.Hide();
			}
		}

		/// <summary>
		/// Удалить выделенные
		/// </summary>
		private void DeleteSelectedRecords() {
			// Проверки выбраны ли товары
			bool areThereSelectedArts = dgvArtModGroups.AreAllCellsSelected(true);
			areThereSelectedArts |= dgvArtModGroups.AreThereSelectedRows;

			if(!areThereSelectedArts) {
				string message = UIResourceManager.GetString("ModGrpNoArtSelected");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// Запускаем операцию в отдельном потоке.
			// При выходе окна может возникнуть проблема с доступом к БД
			MethodInvoker method = new MethodInvoker(_DeleteSelectedRecords);
			method.BeginInvoke(null, null);
		}

		/// <summary>
		/// Удалить определённую выбранные записи в таблице связи товаров с модификаторами
		/// </summary>
		private void _DeleteSelectedRecords() {
			IModGrpFormUpdateArtModGrpDomain artModGrpUDomain = 
				artModGrpDomain.IUpdateDomain;

			try {
				splash.Show();

				// Инфлармируем пользователя о том что удаляются модификаторы с товаров				
				string message = UIResourceManager.GetString("DeleteSelectedModGrpArt");
				splash.SetText(message);

				bool needToRestore;

				// Получаем id товаров из гридов
				int[] artIds = ConvertListToArray(dgvArtModGroups.SelectedRows, ArtModGrpArtIdColumn.Name);
				// Assumes a modifier group is still selected; with none, .Value throws and the
				// error is shown by the general catch.
				int modGrpId = modGroupsTree.GetCurrentGrpId().Value;
				
				// Обновляем или добавляем новую запись
				artModGrpUDomain.Delete(modGrpId, artIds, out needToRestore);
				
				if(needToRestore) {
					// Сохраняем изменения
					mainDomain.Save();

					// false removes the mark that the copy methods set with true.
					SetSignOfModGrp(artIds, false);

					// Обновляем sources
					dataLoader.Track(true);
					dataLoader.ReloadArtAndModArtGrp(true);
				} else {
					dataLoader.ReloadArtAndModArtGrp(true);
				}
			} catch(ServerPolicyException serverPolicyException) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
			} catch(Exception exception) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogApplicationError(this, exception);
			} finally {
				// Закроем спэлэш
				splash.Hide();
			}
		}

		/// <summary>
		/// Удалить все
		/// </summary>
		private void DeleteAllRecords() {
			// Проверки наличия товаров
			if(dgvArtModGroups.Rows.Count == 0) {
				string message = UIResourceManager.GetString("ModGrpNoArtInModGrp");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// Запускаем операцию в отдельном потоке.
			// При выходе окна может возникнуть проблема с доступом к БД
			MethodInvoker method = new MethodInvoker(_DeleteAllRecords);
			method.BeginInvoke(null, null);
		}

		/// <summary>
		/// Удалить определённую ассоциативную запись
		/// </summary>
		private void _DeleteAllRecords() {
			IModGrpFormUpdateArtModGrpDomain artModGrpUDomain =
				artModGrpDomain.IUpdateDomain;

			try {
				splash.Show();

				// Инфлармируем пользователя о том что удаляются модификаторы с товаров				
				string message = UIResourceManager.GetString("DeleteSelectedModGrpArt");
				splash.SetText(message);

				// Получаем id товаров из гридов
				int[] artIds = ConvertListToArray(dgvArtModGroups.Rows, ArtModGrpArtIdColumn.Name);
				int modGrpId = modGroupsTree.GetCurrentGrpId().Value;
				bool needToRestore;

				// Обновляем или добавляем новую запись
				artModGrpUDomain.Delete(modGrpId, artIds, out needToRestore);

				if(needToRestore) {
					// Сохраняем изменения
					mainDomain.Save();

					SetSignOfModGrp(artIds, false);

					// Обновляем sources
					dataLoader.Track(true);
					dataLoader.ReloadArtAndModArtGrp(true);
				}
				else
				{
					dataLoader.ReloadArtAndModArtGrp(true);

				}
			} catch(ServerPolicyException serverPolicyException) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
			} catch(Exception exception) {
				// Закроем спэлэш
				splash.Hide();

				SAMessage.ShowAndLogApplicationError(this, exception);
			} finally {
				// Закроем спэлэш
				splash.Hide();
			}
		}

		/// <summary>
		/// Применение прав пользователя на работу
		/// </summary>
		private void ApplyModGrpRights() {
			IPermissions permissions = modGrpDomain.IPermissions;

			// Получим права пользователя
			bool userMayAdd = permissions.MayCreate;
			bool userMayModify = permissions.MayModify;
			bool userMayDelete = permissions.MayDelete;
			bool userMayBrowseDeleted = permissions.MayBrowseDeleted;
			bool userMayRestore = permissions.MayRestore;
			bool mayFilter = true;

			// Меню
			addModGrpMenuItem.Visible = userMayAdd;

			// Кнопка
			addButton.Visible = userMayAdd;

			// Меню
			modifyModGrpMenuItem.Visible = userMayModify;
			// Кнопка
			modifyButton.Visible = userMayModify;

			// Меню
			deleteModGrpMenuItem.Visible = userMayDelete;			
			// Кнопка
			deleteButton.Visible = userMayDelete;

			// Show/Hide(Deleted)
			
			// Меню
			showHideDeletedModGrpMenuItem.Visible = userMayBrowseDeleted;
			// Кнопка
			showHideButton.Visible = userMayBrowseDeleted;

			// Restore
			// Меню
			restoreModGrpMenuItem.Visible = userMayRestore;			
			// Кнопка
			restoreButton.Visible = userMayRestore;

			// Фильтр товаров, находящихся в группе
			filterCheckBox.Visible = mayFilter;
			
			// Если нет вообще ни каких прав, делаем невидимой панель действий
			if(!userMayAdd && !userMayModify 
				&& !userMayDelete && !userMayBrowseDeleted && !userMayRestore) 
			{
				actionGroupBox.Visible = false;
			}

			// Делаем видимым разделитель
			if((userMayAdd || userMayModify || userMayDelete)
				&& (userMayBrowseDeleted || userMayRestore)) {

				modGrpActionSeparatorMenuItem.Visible = true;
			} else {
				modGrpActionSeparatorMenuItem.Visible = false;
			}

			// Если нет доступа к фильтру, то растягиваем панель 
			// с гридами товаров и модификаторов до CheckBox'a и уменьшаем размер формы 
			if(!mayFilter) {
				// mayFilter is always true here, so this branch and the height change never run.
				infoGroupBox.Height = filterCheckBox.Location.Y + filterCheckBox.Height;
			}			
			
			// Если нет вообще ни каких прав, делаем невидимой панель действий
			if(!userMayAdd && !userMayModify 
				&& !userMayDelete && !userMayBrowseDeleted && !userMayRestore) 
			{
				// Grows panel1 down over the gap and the hidden action box. Example: panel at Y 0
				// with height 415, box at Y 415 with height 56 gives 415 + 0 + 56 = 471.
				panel1.Height = panel1.Height 
					+ (actionGroupBox.Location.Y - (panel1.Location.Y + panel1.Height))
					+ actionGroupBox.Height;
			}
		}

		/// <summary>
		/// Обновление состояния пунктов меню и кнопок
		/// </summary>
		private void UpdateMenuAndButtonsState() {
			// The DataLoader raises this from a worker thread, and with wait set also from the
			// copy and delete workers, so the update is marshalled to the UI thread; Invoke blocks
			// until the controls are updated.
			if(InvokeRequired) {
				MethodInvoker method = new MethodInvoker(_UpdateMenuAndButtonsState);
				Invoke(method);

				return;
			}

			_UpdateMenuAndButtonsState();
		}

		private void _UpdateMenuAndButtonsState() {
			// In deleted-groups mode only restore and the show/hide toggle stay active; add,
			// modify, delete and all four assignment buttons are disabled, because the product
			// list of the modifier group is cleared in this mode.
			if(deletedGroupsAreShown) {
				// Действия при режиме "Удалённые"
				addButton.Enabled = false;
				addModGrpMenuItem.Enabled = false;
				deleteButton.Enabled = false;
				deleteModGrpMenuItem.Enabled = false;
				modifyButton.Enabled = false;
				modifyModGrpMenuItem.Enabled = false;

				// Сменим текст у кнопки и пункта меню
				string caption = UIResourceManager.GetString("ModGrpHideDeleted");
				showHideButton.Text = caption;
				showHideDeletedModGrpMenuItem.Text = caption;
				
				// Если в гриде есть записи, то разрешеть восстановление, иначе запретить
				bool enabledState = modGroupsTree.CountGroups() != 0;
				restoreButton.Enabled = enabledState;
				restoreModGrpMenuItem.Enabled = enabledState;

				btnCopySelected.Enabled = false;
				btnCopyAll.Enabled = false;
				btnDeleteSelected.Enabled = false;
				btnDeleteAll.Enabled = false;
			} else {
				// Иначе разрешаем выполнение действий 
				addButton.Enabled = true;
				addModGrpMenuItem.Enabled = true;

				// Если в гриде есть записи, то разрешеть удаление, иначе запретить
				bool enabledState = modGroupsTree.CountGroups() != 0;
				deleteButton.Enabled = enabledState;
				deleteModGrpMenuItem.Enabled = enabledState;
				modifyButton.Enabled = enabledState;				
				modifyModGrpMenuItem.Enabled  = enabledState;

				// Сменим текст у кнопки и пункта меню
				string caption = UIResourceManager.GetString("ModGrpShowDeleted");
				showHideButton.Text = caption;
				showHideDeletedModGrpMenuItem.Text = caption;

				// Запрещаем восстановление, так как расскрыты только не удаленные
				restoreButton.Enabled = false;
				restoreModGrpMenuItem.Enabled = false;

				// Активация импорта и экспорта зависят от того выбрана ли группа в дереве групп
				// и выделены ли какие нибудь товары или верхний угол(выделены все товары в таблице)
				// либо в таблице товаров нет записи.
				int? grpId = modGroupsTree.GetCurrentGrpId();
				// The ternary applies to the whole && expression, so the result is simply "rows
				// selected and a modifier group chosen".
				btnCopySelected.Enabled = dgvArts.AreThereSelectedRows 
					&& grpId.HasValue ? true : false;
				btnCopyAll.Enabled = dgvArts.Rows.Count != 0
					&& grpId.HasValue ? true : false;

				// Активация удаления зависит от того выбрана ли группа в дереве групп
				// и выделены ли какие нибудь товары или верхний угол(выделены все товары в таблице)
				// либо в таблице товаров нет записи.
				btnDeleteSelected.Enabled = dgvArtModGroups.AreThereSelectedRows
					? true : false;
				btnDeleteAll.Enabled = dgvArtModGroups.Rows.Count != 0 ? true : false;
			}			

			// Позиционирование первой записи в таблицах если они есть

			// Выделение записи в таблице групп если записи группы существуют
			if(dgvArtModGroups.CurrentRow == null || !dgvArtModGroups.AreThereSelectedRows) {
				if(dgvArtModGroups.Rows.Count != 0) {
					dgvArtModGroups.Rows[0].Selected = true;
				}
			}

			// Выделение записи в таблице товаров если записи товаров существуют
			if(dgvArts.CurrentRow == null || !dgvArts.AreThereSelectedRows) {
				if(dgvArts.Rows.Count != 0) {
					dgvArts.Rows[0].Selected = true;
				}
			}
		}

		/// <summary>
		/// Инициализация элементов пользовательского интерфейса, зависящих от доменов
		/// </summary>
		private void InitializeUIElements() {
			// ModGrpDomain
			modGroupsTree.BeginUpdate();
			// The column names must be set between BeginUpdate and EndUpdate, before any data is
			// bound, because the tree builds its nodes from them.
			modGroupsTree.GroupDelflagNameColumnName = showModGrpDomain.ModGrpDelflagColumnName;
			modGroupsTree.GroupIdColumnName = showModGrpDomain.ModGrpModGrpIdColumnName;
			modGroupsTree.GroupNameColumnName = showModGrpDomain.ModGrpModGrpNameColumnName;
			// The modifier tree is flat; the product-group tree below is built from parent ids.
			modGroupsTree.TreeIsOneLevel = true;
			modGroupsTree.ContextMenu = modeGrpContextMenu;
			modGroupsTree.EndUpdate();

			// GrpDomain
			groupsTree.BeginUpdate();

			groupsTree.GroupDelflagNameColumnName = showGrpDomain.GrpDelflagColumnName;
			groupsTree.GroupIdColumnName = showGrpDomain.GrpIdColumnName;
			groupsTree.ParentGroupIdColumnName = showGrpDomain.ParentGrpIdColumnName;
			groupsTree.GroupNameColumnName = showGrpDomain.GrpNameColumnName;
			groupsTree.TreeIsOneLevel = false;

			groupsTree.EndUpdate();

			// ArtDomain
			dgvArts.AutoGenerateColumns = false;

			ArtArtNameColumn.DataPropertyName = showArtDomain.ArtNameColumnName;
			ArtArtCodeColumn.DataPropertyName = showArtDomain.ArtCodeColumnName;
			ArtArtIdColumn.DataPropertyName = showArtDomain.ArtIdColumnName;

			dgvArts.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			dgvArts.RowTemplate.Height = 18;

			// ArtModGrpDomain
			dgvArtModGroups.AutoGenerateColumns = false;

			ArtModGrpArtNameColumn.DataPropertyName = showArtModGrpDomain.ArtNameColumnName;
			ArtModGrpArtCodeColumn.DataPropertyName = showArtModGrpDomain.ArtCodeColumnName;
			ArtModGrpArtIdColumn.DataPropertyName = showArtModGrpDomain.ArtIdColumnName;

			dgvArtModGroups.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
			dgvArtModGroups.RowTemplate.Height = 18;
		}

		/// <summary>
		/// Вспомогательные методы по работе с элементами управлениями
		/// </summary>
		private int[] ConvertListToArray(System.Collections.IList list, string idColumnName) {
			// Works for both SelectedRows and Rows, since both implement IList; an empty list
			// gives an empty array.
			int count = list.Count;
			int[] ids = new int[count];
			
			for(int i = 0; i < count; i++) {
				DataGridViewRow row = (DataGridViewRow)(list[i]);
				
				// The cast requires the hidden id column to hold a boxed int; a null or any other
				// numeric type throws InvalidCastException, which the calling worker reports as an
				// error.
				int id = (int)row.Cells[idColumnName].Value;
				ids[i] = id;
			}
			return ids;
		}
		#endregion

		#region Event handlers

		#region Main form

		private void ModGrpForm_Load(object sender, EventArgs e) {
			// Загружаем данные
			dataLoader.LoadData();
		}

		/// <summary>
		/// Every subscription made in the constructor is removed here, so the domains, which
		/// outlive the form, hold no references to it and do not raise Invoke on a closed form.
		/// </summary>
		private void ModGrpForm_Closing(object sender, FormClosingEventArgs e) {
			// отписываемся от события
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(
				mainDomain_NeedToUpdateDBOperationInformation);

			// отписываемся от события
			modGrpDomain.SourceUpdatingWasStarted -= new MethodInvoker(modGrpDomain_SourceUpdatingWasStarted);
			modGrpDomain.SourceUpdatingWasFinished -= new MethodInvoker(modGrpDomain_SourceUpdatingWasFinished);
			modGrpDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(modGrpDomain_InterfaceNeedToUpdateSource);
			modGrpDomain.NeedToUpdateDBOperationInformation -= 
				new InfoEventHandler(modGrpDomain_NeedToUpdateDBOperationInformation);

			// отписываемся от события
			grpDomain.SourceUpdatingWasStarted -= new MethodInvoker(grpDomain_SourceUpdatingWasStarted);
			grpDomain.SourceUpdatingWasFinished -= new MethodInvoker(grpDomain_SourceUpdatingWasFinished);
			grpDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(grpDomain_InterfaceNeedToUpdateSource);
			grpDomain.NeedToUpdateDBOperationInformation -=
				new InfoEventHandler(grpDomain_NeedToUpdateDBOperationInformation);

			// отписываемся от события
			artDomain.SourceUpdatingWasStarted -= new MethodInvoker(artDomain_SourceUpdatingWasStarted);
			artDomain.SourceUpdatingWasFinished -= new MethodInvoker(artDomain_SourceUpdatingWasFinished);
			artDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(artDomain_InterfaceNeedToUpdateSource);
			artDomain.NeedToUpdateDBOperationInformation -=
				new InfoEventHandler(artDomain_NeedToUpdateDBOperationInformation);

			// отписываемся от события
			artModGrpDomain.SourceUpdatingWasStarted -= new MethodInvoker(artModGrpDomain_SourceUpdatingWasStarted);
			artModGrpDomain.SourceUpdatingWasFinished -= new MethodInvoker(artModGrpDomain_SourceUpdatingWasFinished);
			artModGrpDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(artModGrpDomain_InterfaceNeedToUpdateSource);
			artModGrpDomain.NeedToUpdateDBOperationInformation -= 
				new InfoEventHandler(artModGrpDomain_NeedToUpdateDBOperationInformation);

			// Отписываемся от обработчика
			dataLoader.LoadGrpTable -= new GrpDirLoader(
				dataLoader_LoadGrpTable);
			dataLoader.LoadModGrpTable -= new ModGrpDirLoader(
				dataLoader_LoadModGrpTable);
			dataLoader.LoadArtModGrpTable -= new ArtModGrpDirLoader(
				dataLoader_LoadArtModGrpTable);
			dataLoader.LoadArtTable -= new ArtDirLoader(
				dataLoader_LoadArtTable);
			dataLoader.LoadCutArtTable -= new CutArtDirLoader(
				dataLoader_LoadCutArtTable);
			dataLoader.CheckAreDeletedRecordShown -= new DeletedRecordAreShownChecker(
				dataLoader_CheckAreDeletedRecordShown);
			dataLoader.GetCutArtFilterState -= new CutArtFilterStateRecipient(
				dataLoader_GetCutArtFilterState);
			dataLoader.GetGrpId -= new GrpIdRecipient(
				dataLoader_GetGrpId);
			dataLoader.GetModGrpId -= new ModGrpIdRecipient(
				dataLoader_GetModGrpId);
			dataLoader.ClearArtGrid -= new EventHandler(
				dataLoader_ClearArtGrid);
			dataLoader.ClearArtModGrpGrid -= new EventHandler(
				dataLoader_ClearArtModGrpGrid);
			dataLoader.UpdateMenuAndButtonState -= new MethodInvoker(
				dataLoader_UpdateMenuAndButtonState);
			dataLoader.ShowSplash -= new MethodInvoker(
				dataLoader_ShowSplash);
			dataLoader.HideSplash -= new MethodInvoker(
				dataLoader_HideSplash);

			// Сбрасываем связывания
			dgvArtModGroups.DataSource = null;
			dgvArts.DataSource = null;

			// Очищаем все домены
			mainDomain.Clear();
		}

		private void infoGroupBox_Resize(object sender, EventArgs e) {
			GroupBox grBox = (GroupBox)sender;
			Size size = grBox.ClientSize;
			// Tree panels get one sixth and each grid one third of the client width: 1/6 + 1/3 +
			// 1/3 + 1/6 = 1. Example: a width of 727 gives 121, 242, 242 and 121; the 1 pixel left
			// over goes to the docked Fill grid. Integer division already truncates, so
			// Convert.ToInt32 does not change the value.
			int width = System.Convert.ToInt32(size.Width / 6);

			// Размер берется кратным 6 для Дерева групп, 
			// для двух таблиц кратным 3 для того чтобы при распахивании на всю ширину дисплея 
			// все было равномерно распределенно по ширине и не оставались пустоты.
			modGrpPanel.Width = width;

			width = System.Convert.ToInt32(size.Width / 3);
			// dgvArts is docked Fill, so its width is recomputed by layout; setting it has effect
			// only for dgvArtModGroups.
			dgvArts.Width = dgvArtModGroups.Width = width;
						
			width = System.Convert.ToInt32(size.Width / 6);
			groupsTree.Width = width;
		}

		#endregion

		#region Handle domain events

		#region Main domain
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}
		#endregion

		#region ModGrp domain
		private void modGrpDomain_SourceUpdatingWasStarted() {
			MethodInvoker method = new MethodInvoker(UpdatingModGrpTableWasStarted);
			// Domain events arrive on the loading thread; Invoke blocks it until the UI has
			// reacted, so the binding happens before loading goes on.
			Invoke(method);
		}

		private void modGrpDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = new MethodInvoker(UpdatingModGrpTableWasFinished);
			Invoke(method);
		}

		private void modGrpDomain_NeedToUpdateDBOperationInformation(object sender, 
			InfoEventArgs info) {
			
			splash.SetText(info.message);
		}

		private void modGrpDomain_InterfaceNeedToUpdateSource() {
			MethodInvoker method = new MethodInvoker(UpdateModGrpSource);
			Invoke(method);
		}
		#endregion

		#region Grp domain
		private void grpDomain_SourceUpdatingWasStarted() {
			MethodInvoker method = new MethodInvoker(UpdatingGrpTableWasStarted);
			Invoke(method);
		}

		private void grpDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = new MethodInvoker(UpdatingGrpTableWasFinished);
			Invoke(method);
		}

		private void grpDomain_InterfaceNeedToUpdateSource() {
			MethodInvoker method = new MethodInvoker(UpdateGrpSource);
			Invoke(method);
		}

		private void grpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}
		#endregion

		#region Art domain
		private void artDomain_SourceUpdatingWasStarted() {
			MethodInvoker method = new MethodInvoker(UpdatingArtTableWasStarted);
			Invoke(method);
		}

		private void artDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = new MethodInvoker(UpdatingArtTableWasFinished);
			Invoke(method);
		}

		private void artDomain_InterfaceNeedToUpdateSource() {
			MethodInvoker method = new MethodInvoker(UpdateArtSource);
			Invoke(method);
		}

		private void artDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}
		#endregion

		#region ArtModGrp domain
		private void artModGrpDomain_SourceUpdatingWasStarted() {
			MethodInvoker method = new MethodInvoker(UpdatingArtModGrpTableWasStarted);
			Invoke(method);
		}

		private void artModGrpDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = new MethodInvoker(UpdatingArtModGrpTableWasFinished);
			Invoke(method);
		}

		private void artModGrpDomain_InterfaceNeedToUpdateSource() {
			MethodInvoker method = new MethodInvoker(UpdateArtModGrpSource);
			Invoke(method);
		}

		private void artModGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}
		#endregion		
		#endregion

		#region Handle tree control events
		/// <summary>
		/// Handling event of selection changed in modifier groups tree
		/// </summary>		
		private void modGroupsTree_AfterSelect(object sender, TreeViewEventArgs e) {
			// Новая версия treeView сама устанавливает selected в тех нодах
			// на котоые мы нажимаем. Следовательно, вызов только при нажатии клавиш 
			// или мыши
			if(e.Action == TreeViewAction.ByKeyboard ||
				e.Action == TreeViewAction.ByMouse) {

				dataLoader.Track(false);
			}
		}

		/// <summary>
		/// Обработка нажатия мыши на дереве групп модификаторов.
		/// Позиционирование на ноду на которую нажали правой кнопкой мыши
		/// </summary>		
		private void modGroupsTree_MouseDown(object sender, MouseEventArgs e) {
			if(e.Button == MouseButtons.Right) {
				TreeView tree = (TreeView)sender;
				
				TreeNode selectedNode = tree.GetNodeAt(e.X, e.Y);
				if(selectedNode != null) {
					// Setting SelectedNode in code raises AfterSelect with Action Unknown, which
					// the handler above ignores, so Track is started only once here.
					tree.SelectedNode = selectedNode;

					dataLoader.Track(false);
				} 
			}
		}

		private void modGroupsTree_DoubleClick(object sender, EventArgs e) {
			// Double-click repeats the checks that hide or disable the Modify button, because it
			// bypasses those controls.
			if(modGrpDomain.IPermissions.MayModify && !deletedGroupsAreShown) {
				ModifyModGrp();
			}
		}

		private void groupsTree_AfterSelect(object sender, TreeViewEventArgs e) {
			// Новая версия treeView сама устанавливает selected в тех нодах
			// на котоые мы нажимаем. Следовательно, вызов только при нажатии клавиш 
			// или мыши
			if(e.Action == TreeViewAction.ByKeyboard ||
				e.Action == TreeViewAction.ByMouse) {

				dataLoader.Track(false);
			}
		}

		/// <summary>
		/// Обработка нажатия мыши на дереве групп товаров.
		/// Позиционирование на ноду на которую нажали правой кнопкой мыши
		/// </summary>		
		private void groupsTree_MouseDown(object sender, MouseEventArgs e) {
			if(e.Button == MouseButtons.Right) {
				TreeView tree = (TreeView)sender;

				TreeNode selectedNode = tree.GetNodeAt(e.X, e.Y);
				if(selectedNode != null) {
					tree.SelectedNode = selectedNode;

					dataLoader.Track(false);
				}
			}
		}

		#endregion

		#region Handle buttons control events
		/// <summary>
		/// Добавление группы модификаторов. Показывается акивная форма в
		/// диалоговом режиме. Если пользователь закрыл форму с результатом
		/// DialogResult.OK, тогда обновляем данные.
		/// </summary>
		private void addButton_Click(object sender, EventArgs e) {
			AddModGrp();
		}
		
		private void deleteButton_Click(object sender, EventArgs e) {
			DeleteModGrp();
		}

		private void modifyButton_Click(object sender, EventArgs e) {
			ModifyModGrp();
		}

		private void showHideButton_Click(object sender, EventArgs e) {
			ShowHideDeletedModGrps();
		}

		private void restoreButton_Click(object sender, EventArgs e) {
			RestoreModGrp();
		}

		/// <summary>
		/// Добавление новой группы модификаторов.
		/// </summary>
		private void addModGrpMenuItem_Click(object sender, EventArgs e) {
			AddModGrp();
		}

		private void deleteModGrpMenuItem_Click(object sender, EventArgs e) {
			DeleteModGrp();
		}

		private void modifyModGrpMenuItem_Click(object sender, EventArgs e) {
			ModifyModGrp();
		}

		private void showHideDeletedModGrpMenuItem_Click(object sender, EventArgs e) {
			ShowHideDeletedModGrps();
		}

		private void restoreModGrpMenuItem_Click(object sender, EventArgs e) {
			RestoreModGrp();
		}   
		
		private void btnCopySelected_Click(object sender, EventArgs e) {
			CopySelectedRecords();
		}

		private void btnDeleteSelected_Click(object sender, EventArgs e) {
			DeleteSelectedRecords();
		}

		private void btnCopyAll_Click(object sender, EventArgs e) {
			CopyAllRecords();
		}

		private void btnDeleteAll_Click(object sender, EventArgs e) {
			DeleteAllRecords();
		}
		#endregion

		private void filterCheckBox_CheckedChanged(object sender, EventArgs e) {
			CheckBox checkBox = (CheckBox)sender;

			// Any filter toggle retracks; Track reloads products only if the recorded filter state
			// differs.
			dataLoader.Track(false);
		}

		#region DataLoader events

		private void dataLoader_LoadGrpTable(object sender) {
			showGrpDomain.LoadData();
		}

		private void dataLoader_LoadModGrpTable(object sender) {
			// Загружаем группы модификаторов
			showModGrpDomain.LoadData();
		}

		private void dataLoader_LoadArtModGrpTable(object sender, ArtModGrpDirLoaderEventArgs args) {
			// Инициализируем грид модификаторов группы товаров
			showArtModGrpDomain.LoadData(args.ModGrpId);
		}

		private void dataLoader_LoadArtTable(object sender, ArtDirLoaderEventArgs args) {
			// Инициализируем грид товаров группы товаров
			showArtDomain.LoadData(args.GroupId);
		}

		private void dataLoader_LoadCutArtTable(object sender, CutArtDirLoaderEventArgs args) {
			showArtDomain.LoadDataAndSightDataFromModGrp(
				args.GroupId, args.ModGrpId
				);
		}

		private void dataLoader_CheckAreDeletedRecordShown(object sender, DeletedRecordAreShownCheckerArgs args) {
			args.Shown = deletedGroupsAreShown;
		}

		private void dataLoader_GetCutArtFilterState(object sender, CutArtFilterStateRecipientArgs args) {
			// Reads Checked through ControlHelper because this handler is called from the
			// DataLoader's worker thread, not the UI thread.
			args.Checked = ControlHelper.GetPropertyValue<bool, CheckBox>(filterCheckBox,
				"Checked");
		}

		private void dataLoader_GetGrpId(object sender, GrpIdRecipientArgs args) {
			args.GrpId = groupsTree.GetCurrentGrpId();
		}

		private void dataLoader_GetModGrpId(object sender, ModGrpIdRecipientArgs args) {
			args.ModGrpId = modGroupsTree.GetCurrentGrpId();
		}

		private void dataLoader_ClearArtModGrpGrid(object sender, EventArgs e) {
			// Clears the grid through ControlHelper because ClearArtModGrpGrid is raised from a
			// DataLoader worker thread.
			ControlHelper.SetPropertyValue<DataGridView, Object>(dgvArtModGroups,
				"DataSource", null);
		}

		private void dataLoader_ClearArtGrid(object sender, EventArgs e) {
			// Same as above, for the product grid, which is also cleared from a worker thread.
			ControlHelper.SetPropertyValue<DataGridView, Object>(dgvArts,
				"DataSource", null);
		}

		private void dataLoader_UpdateMenuAndButtonState() {
			UpdateMenuAndButtonsState();
		}

		private void dataLoader_ShowSplash() {
			splash.Show();
		}

		private void dataLoader_HideSplash() {
			splash.Hide();
		}

		/// <summary>
		/// Представляет собой делегат, содержащий алгоритм загрузки данных в
		/// грид групп.
		/// </summary>
		private delegate void GrpDirLoader(object sender);
		/// <summary>
		/// Представляет собой делегат, содержащий алгоритм загрузки данных в
		/// грид групп модификаторов.
		/// </summary>
		private delegate void ModGrpDirLoader(object sender);
		/// <summary>
		/// Представляет собой делегат, содержащий алгоритм загрузки данных в
		/// грид модификаторов группы.
		/// </summary>
		private delegate void ArtModGrpDirLoader(object sender, ArtModGrpDirLoaderEventArgs args);
		/// <summary>
		/// Представляет собой делегат, содержащий алгоритм загрузки данных в
		/// грид товаров.
		/// </summary>
		private delegate void ArtDirLoader(object sender, ArtDirLoaderEventArgs args);
		/// <summary>
		/// Представляет собой делегат, содержащий алгоритм загрузки данных в
		/// грид товаров с помеченными товарами из группы модификаторов.
		/// </summary>
		private delegate void CutArtDirLoader(object sender, CutArtDirLoaderEventArgs args);
		/// <summary>
		/// Представляет собой делегат, содержащий алгоритм проверки того, видиы
		/// ли провалившиеся записи.
		/// </summary>
		private delegate void DeletedRecordAreShownChecker(object sender, DeletedRecordAreShownCheckerArgs args);
		private delegate int? GetIdDelegate();
		/// <summary>
		/// Представляет собой делегат, содержащий алгоритм определения состояния
		/// чекбокса с фильтром товаров.
		/// </summary>
		private delegate void CutArtFilterStateRecipient(object sender, 
			CutArtFilterStateRecipientArgs args);
		private delegate void ModGrpIdRecipient(object sender, ModGrpIdRecipientArgs args);
		private delegate void GrpIdRecipient(object sender, GrpIdRecipientArgs args);
		private delegate void SetSignOfModGrpDlegate(int[] artIds, bool sign);

		/// <summary>
		/// Представляет класс, обеспечивающйи асинхронную загрузку данных в
		/// элементы управления формы ModGrpForm.
		/// </summary>
		private class DataLoader {
			
			#region Вложенный тип: ModGrpFormElementStateHolder
			/// <summary>
			/// Представляет класс, хранящий состояние отображаемых в данле 
			/// данных элементов управления.
			/// </summary>
			private class ModGrpFormElementStateHolder {

				#region Закрытые поля данных
				/// <summary>
				/// Содержит id модификатора.
				/// </summary>
				private int? modGrpId;
				/// <summary>
				/// Содержит id группы товаров.
				/// </summary>
				private int? grpId;
				/// <summary>
				/// Содержит состояние элмента управления, который указывает,
				/// отображаются ли скрытые записи в гриде с модификаторами.
				/// </summary>
				private bool deletedRecordsAreShown;
				/// <summary>
				/// Содержит состояние элмента управления, который указывает,
				/// отображаются ли товары, находящиеся в группе модификаторов, в
				/// гриде товаров.
				/// </summary>
				private bool modGrpArtsAreHiddenInArtList;
				#endregion

				/// <summary>
				/// Инициализирует экземпляр класса ModGrpFormElementStateHolder.
				/// </summary>
				public ModGrpFormElementStateHolder() {
					modGrpId = null;
					grpId = null;
					deletedRecordsAreShown = false;
					modGrpArtsAreHiddenInArtList = false;
				}

				#region Открытые свойства
				/// <summary>
				/// Устанавливает id модификатора.
				/// </summary>
				public int? ModGrpId {
					set { modGrpId = value; }
				}

				/// <summary>
				/// Устанавливает id группы товаров.
				/// </summary>
				public int? GrpId {
					set { grpId = value; }
				}

				/// <summary>
				/// Устанавливает состояние элмента управления, который указывает,
				/// отображаются ли скрытые записи в гриде с модификаторами.
				/// </summary>
				public bool DeletedRecordsAreShown {
					set { deletedRecordsAreShown = value; }
				}

				/// <summary>
				/// Устанавливает состояние элмента управления, который указывает,
				/// отображаются ли товары, находящиеся в группе модификаторов, в
				/// гриде товаров.
				/// </summary>
				public bool ModGrpArtsAreHiddenInArtList {
					set { modGrpArtsAreHiddenInArtList = value; }
				}

				#endregion                

				#region Открытые методы

				/// <summary>
				/// Указывает, был ли сменен id модификатора.
				/// </summary>
				/// <param name="newModGrpId">Id модификатора.</param>
				/// <returns>true - id модификатора сменен; false - id не
				/// изменился.</returns>
				public bool IsModGrpIdChanged(int? newModGrpId) {
					// Nullable comparison: null equals null, and null differs from any value, so
					// moving from no selection to a selection counts as a change.
					return !(modGrpId == newModGrpId);
				}

				/// <summary>
				/// Указывает, был ли сменен id группы товаров.
				/// </summary>
				/// <param name="newGrpId">Id группы товаров.</param>
				/// <returns>true - id группы товаров сменен; false - id не
				/// изменился.</returns>
				public bool IsGrpIdChanged(int? newGrpId) {
					return !(grpId == newGrpId);
				}

				/// <summary>
				/// Указывает, был ли сменен checked смешанного чекбокса.
				/// </summary>
				/// <param name="newDeletedRecordsAreShown">checked смешанного
				/// чекбокса.</param>
				/// <returns>true - checked смешанного чекбокса сменен; false - 
				/// checked не изменился.</returns>
				public bool IsDeletedRecordsAreShownChanged(
					bool newDeletedRecordsAreShown)
				{
					return !(deletedRecordsAreShown == newDeletedRecordsAreShown);
				}
				
				/// <summary>
				/// Указывает, был ли сменен checked чекбокса фильтра.
				/// </summary>
				/// <param name="newModGrpArtsAreHiddenInArtList">checked чекбокса
				/// фильтра.</param>
				/// <returns>true - checked чекбокса фильтра сменен; false - 
				/// checked не изменился.</returns>
				public bool IsModGrpArtsAreHiddenInArtListChanged(
					bool newModGrpArtsAreHiddenInArtList)
				{
					return !(modGrpArtsAreHiddenInArtList == 
						newModGrpArtsAreHiddenInArtList);
				}
				#endregion
			}
			#endregion

			#region Делегаты и события
			/// <summary>
			/// Возникает при необходимости заполнить грид групп.
			/// </summary>
			public event GrpDirLoader LoadGrpTable;
			/// <summary>
			/// Возникает при необходимости заполнить грид групп модификаторов.
			/// </summary>
			public event ModGrpDirLoader LoadModGrpTable;
			/// <summary>
			/// Возникает при необходимости заполнить грид модификаторов.
			/// </summary>
			public event ArtModGrpDirLoader LoadArtModGrpTable;
			/// <summary>
			/// Возникает при необходимости заполнить грид товаров.
			/// </summary>
			public event ArtDirLoader LoadArtTable;
			/// <summary>
			/// Возникает при необходимости заполнить грид товаров с помеченными
			/// товарами из группы модификаторов.
			/// </summary>
			public event CutArtDirLoader LoadCutArtTable;
			/// <summary>
			/// Возникает при необходимости очистить грид товаров.
			/// </summary>
			public event EventHandler ClearArtGrid;
			/// <summary>
			/// Возникает при необходимости очистить грид модификаторов.
			/// </summary>
			public event EventHandler ClearArtModGrpGrid;
			/// <summary>
			/// Возникает при необходимости получить текущий id модификатора.
			/// </summary>
			public event ModGrpIdRecipient GetModGrpId;
			/// <summary>
			/// Возникает при необходимости получить текущий id группы товаров.
			/// </summary>
			public event GrpIdRecipient GetGrpId;
			/// <summary>
			/// Возникает при необходимости получить состоия смешанного чекбокса.
			/// </summary>
			public event CutArtFilterStateRecipient GetCutArtFilterState;
			/// <summary>
			/// Возникает при необходимости получить состояние элемента
			/// управления, определяющего, отображаются ли скрытые записи.
			/// </summary>
			public event DeletedRecordAreShownChecker CheckAreDeletedRecordShown;
			/// <summary>
			/// Возникает при необходимости обновить состояние элементов
			/// управления, относящихся к меню и к кнопкам.
			/// </summary>
			public event MethodInvoker UpdateMenuAndButtonState;
			/// <summary>
			/// Возникает при необходимости показать Spash.
			/// </summary>
			public event MethodInvoker ShowSplash;
			/// <summary>
			/// Возникает при необходимости скрыть Splash.
			/// </summary>
			public event MethodInvoker HideSplash;
			#endregion

			#region Закрытые поля данных
			/// <summary>
			/// Содержит ссылку на объект, хранящий состояние отображаемых в
			/// данный момент элементов управления.
			/// </summary>
			private ModGrpFormElementStateHolder formPrevStateHolder;
			/// <summary>
			/// Содержит блокировочный объект.
			/// </summary>
			private object objLock;
			#endregion

			#region Конструкторы

			/// <summary>
			/// Инициализирует экземпляр класса DataLoader.
			/// </summary>
			public DataLoader() {
				// One lock and one state holder per loader, shared by LoadData, Track and
				// ReloadArtAndModArtGrp.
				formPrevStateHolder = new ModGrpFormElementStateHolder();
				objLock = new object();
			}
			#endregion

			#region Открытые методы
			/// <summary>
			/// Инициализирует элемент управления данными.
			/// </summary>
			public void LoadData() {
				// Loading runs on a thread pool thread so the form can appear; every handler
				// marshals to the UI thread itself.
				MethodInvoker method = _LoadData;
				method.BeginInvoke(null, null);
			}

			/// <summary>
			/// Инициализирует элемент управления данными.
			/// </summary>
			private void _LoadData() {
				
				try {
					lock(objLock) {
						// Обеспечиваем нормальное отображения данных
						Thread.Sleep(150);

						OnShowSplash();					
						
						OnLoadGrpTable();
						OnLoadModGrpTable();
						int? modGrpId = OnGetModGrpId();
						if(modGrpId != null) {
							// The initial load always asks for records that are not deleted,
							// because deleted groups start hidden.
							OnLoadArtModGrpTable(modGrpId.Value,
								false);
						}
                        int? grpId = OnGetGrpId();
						if(grpId != null) {
							OnLoadArtTable(grpId.Value);
						}						

						// Фиксируем состояние элемента управления
						formPrevStateHolder.ModGrpId = modGrpId;
						formPrevStateHolder.GrpId = grpId;
						// The initial load does not record the filter state, so it keeps its
						// constructor value of false; if the checkbox were already checked, the
						// first Track would see a change and reload the products.
						formPrevStateHolder.DeletedRecordsAreShown = OnCheckAreDeletedRecordShown();

						OnUpdateMenuAndButtonState();
					}
				} finally {
					OnHideSplash();
				}
			}

			/// <summary>
			/// Отслеживает состояние элемента управления.
			/// </summary>
			/// <param name="wait">Указывает, использовать ли отслеживание с
			/// блокировкой потока.</param>
			public void Track(bool wait) {
				MethodInvoker method = _Track;

				// Вызываем метод с блоировкой потока!
				if(wait) {
					// With wait set, the pass runs on the calling thread and returns only after
					// the reload; the copy and delete workers use this so their splash is hidden
					// after the grids are refreshed, not before.
					method();
					return;
				}

				// Вызываем метод без блокировки потока
				method.BeginInvoke(null, null);
			}

			/// <summary>
			/// Содержит алгоритм отслеживания состояния элемента управления.
			/// </summary>
			private void _Track() {
				
				try {
					// The whole pass runs under objLock, so a Track, LoadData or
					// ReloadArtAndModArtGrp started while another is running waits and then
					// compares against the state the first one recorded; the previous-state holder
					// is only read and written inside this lock.
					lock(objLock) {
						// Получаем состояние смешанного чекбокса
						bool deletedRecordsAreShown =
							OnCheckAreDeletedRecordShown();

						// Если смешанный чекбокс сменлся
						if(formPrevStateHolder.IsDeletedRecordsAreShownChanged(
							deletedRecordsAreShown))
						{
							// Инициализируем грид модификаторов

							OnShowSplash();
							OnLoadModGrpTable();
						}

						int? modGrpId = OnGetModGrpId();
						// Если модификатор не выбран или показаны удалённые
						if(!modGrpId.HasValue || deletedRecordsAreShown) {
							// Грид модификаторов очищается
							OnClearArtModGrpGrid();
						} else {
							// Reloads when the selected modifier group id differs from the
							// one recorded at the end of the previous pass, or when the grid was
							// cleared because deleted groups were shown.
							if(formPrevStateHolder.IsModGrpIdChanged(modGrpId)
								|| formPrevStateHolder.IsDeletedRecordsAreShownChanged(deletedRecordsAreShown)) {
								// Инициализируем грид модификаторов группы товаров

								OnShowSplash();
								OnLoadArtModGrpTable(modGrpId.Value,
									deletedRecordsAreShown);
							}
						}
						
						int? grpId = OnGetGrpId();
						bool modGrpArtsAreHiddenInArtList = OnGetCutArtFilterState();
						// Если группа товаров не выбрана
						if(!grpId.HasValue) {							
							// Грид товаров очищается
							OnClearArtGrid();
						} else {
							bool shouldReload = formPrevStateHolder.IsGrpIdChanged(grpId);														
							shouldReload |= formPrevStateHolder
								.IsModGrpArtsAreHiddenInArtListChanged(modGrpArtsAreHiddenInArtList);																
							// A change of modifier group forces a product reload only while the
							// filter is on, because only the filtered list depends on which
							// modifier group is current; with the filter off the plain product
							// list does not change.
							shouldReload |= formPrevStateHolder.IsModGrpIdChanged(modGrpId)
								? modGrpArtsAreHiddenInArtList
								: false;

							// Если id или состояние указателя фильтра были сменены
							if(shouldReload)
							{
								// Инициализируем грид товаров группы товаров

								OnShowSplash();
								if(modGrpArtsAreHiddenInArtList)
								{
									OnLoadCutArtTable(grpId.Value, modGrpId);
								}
								else
								{
									OnLoadArtTable(grpId.Value);
								}
							}
						}
						
						// Фиксируем состояние элемента управления
						formPrevStateHolder.ModGrpId = modGrpId;
						formPrevStateHolder.GrpId = grpId;
						formPrevStateHolder.ModGrpArtsAreHiddenInArtList =
							modGrpArtsAreHiddenInArtList;
						formPrevStateHolder.DeletedRecordsAreShown = 
							deletedRecordsAreShown;

						OnUpdateMenuAndButtonState();
					}
				} finally {
					OnHideSplash();
				}
			}

			/// <summary>
			/// Перезагружает грид группы модификаторов товаров и грид товаров не из
			/// группы модификаторов, если выбраны, соответственно, группа
			/// модификаторов и группа товаров.
			/// </summary>
			/// <param name="wait">Указывает, использовать ли отслеживание с
			/// блокировкой потока.</param>
			public void ReloadArtAndModArtGrp(bool wait) {
				MethodInvoker method = _ReloadArtAndModArtGrp;

				// Вызываем метод с блоировкой потока!
				if(wait) {
					method();
					return;
				}

				// Вызываем метод без блокировки потока
				method.BeginInvoke(null, null);
			}

			/// <summary>
			/// Перезагружает грид группы модификаторов товаров и грид товаров не из
			/// группы модификаторов, если выбраны, соответственно, группа
			/// модификаторов и группа товаров.
			/// Блокирует доступ к гриду.
			/// </summary>
			public void _ReloadArtAndModArtGrp()
			{
				try {
					lock(objLock) {
						int? modGrpId = OnGetModGrpId();
						// With no modifier group selected, the product list of the group is
						// cleared rather than kept from the previous group.
						if(!modGrpId.HasValue)  {
							OnClearArtModGrpGrid();
						} else {
							OnShowSplash();

							bool shouldLoadDeletedValues =
								OnCheckAreDeletedRecordShown();

							OnLoadArtModGrpTable(modGrpId.Value,
								shouldLoadDeletedValues);
						}

						int? grpId = OnGetGrpId();
						if(!grpId.HasValue) {							
							OnClearArtGrid();
						} else {
							bool modGrpArtsAreHiddenInArtList = OnGetCutArtFilterState();
							// With the filter off the product grid is not reloaded here, because
							// assigning or removing products changes only the filtered list.
							if(modGrpArtsAreHiddenInArtList) {
							    OnShowSplash();					
								OnLoadCutArtTable(grpId.Value, modGrpId);
							}
						}

						OnUpdateMenuAndButtonState();
					}
				} finally {
					OnHideSplash();
				}
			}
			#endregion

			#region Закрытые методы
			/// <summary>
			/// Вызывает событие LoadGrpTable.
			/// </summary>
			private void OnLoadGrpTable() {
				if(LoadGrpTable != null) {
					LoadGrpTable(this);
				}
			}

			/// <summary>
			/// Вызывает событие LoadModGrpTable.
			/// </summary>
			private void OnLoadModGrpTable() {
				if(LoadModGrpTable != null) {
					LoadModGrpTable(this);
				}
			}

			/// <summary>
			/// Вызывает событие LoadArtModGrpTable.
			/// </summary>
			/// <param name="modGrpId">Id группы модификаторов.</param>
			/// <param name="deletedRecordsAreShown">Признак того, видимы ли
			/// удаленные(скрытые) записи.</param>
			private void OnLoadArtModGrpTable(int modGrpId, 
				bool deletedRecordsAreShown)
			{
				// Checks the LoadModGrpTable subscriber but raises LoadArtModGrpTable; the form
				// subscribes to both, so in this form both are set or both are null together.
				if(LoadModGrpTable != null) {
					ArtModGrpDirLoaderEventArgs args;
					args = new ArtModGrpDirLoaderEventArgs(modGrpId,
						deletedRecordsAreShown);

					LoadArtModGrpTable(this, args);
				}
			}

			/// <summary>
			/// Вызывает событие LoadArtTable.
			/// </summary>
			/// <param name="groupId">Id группы товаров.</param>
			private void OnLoadArtTable(int groupId) {
				if(LoadArtTable != null) {
					ArtDirLoaderEventArgs args;
					args = new ArtDirLoaderEventArgs(groupId);

					LoadArtTable(this, args);
				}
			}

			/// <summary>
			/// Вызывает событие LoadCutArtTable.
			/// </summary>
			/// <param name="groupId">Id группы товаров.</param>
			/// <param name="modGrpId">Id модификатора.</param>
			private void OnLoadCutArtTable(int groupId, int? modGrpId) {
				if(LoadCutArtTable != null) {
					CutArtDirLoaderEventArgs args;
					args = new CutArtDirLoaderEventArgs(groupId, modGrpId);
					
					LoadCutArtTable(this, args);
				}
			}

			/// <summary>
			/// Вызывает событие ClearArtGrid.
			/// </summary>
			private void OnClearArtGrid() {
				if(ClearArtGrid != null) {
					ClearArtGrid(this, EventArgs.Empty);
				}
			}

			/// <summary>
			/// Вызывает событие ClearArtModGrpGrid.
			/// </summary>
			private void OnClearArtModGrpGrid() {
				if(ClearArtModGrpGrid != null) {
					ClearArtModGrpGrid(this, EventArgs.Empty);
				}
			}

			/// <summary>
			/// Вызывает событие GetModGrpId.
			/// </summary>
			/// <returns>Id модификатора.</returns>
			private int? OnGetModGrpId() {
				// When nobody is subscribed the id stays null, which the callers treat as "nothing
				// selected".
				ModGrpIdRecipientArgs args = new ModGrpIdRecipientArgs();
                
				if(GetModGrpId != null) {
					GetModGrpId(this, args);
				}

				return args.ModGrpId;
			}

			/// <summary>
			/// Вызывает событие GetGrpId.
			/// </summary>
			/// <returns>Id группы товаров.</returns>
			private int? OnGetGrpId() {
				GrpIdRecipientArgs args = new GrpIdRecipientArgs();

				if(GetGrpId != null) {
					GetGrpId(this, args);
				}

				return args.GrpId;
			}

			/// <summary>
			/// Вызывает событие GetCutArtFilterState.
			/// </summary>
			/// <returns>Checked.</returns>
			private bool OnGetCutArtFilterState() {
				// Without a subscriber the filter counts as off.
				CutArtFilterStateRecipientArgs args =
					new CutArtFilterStateRecipientArgs(false);

				if(GetCutArtFilterState != null) {
					GetCutArtFilterState(this, args);
				}

				return args.Checked;
			}

			/// <summary>
			/// Вызывает событие CheckAreDeletedRecordShown.
			/// </summary>
			/// <returns>Состояние элемета управления, отображающего текущее
			/// состояние.</returns>
			private bool OnCheckAreDeletedRecordShown() {
				// Without a subscriber deleted records count as hidden.
				DeletedRecordAreShownCheckerArgs args =
					new DeletedRecordAreShownCheckerArgs(false);

				if(CheckAreDeletedRecordShown != null) {
					CheckAreDeletedRecordShown(this, args);
				}

				return args.Shown;
			}

			/// <summary>
			/// Вызывает событие ShowSplash.
			/// </summary>
			private void OnShowSplash() {
				if(ShowSplash != null) {
					ShowSplash();
				}
			}

			/// <summary>
			/// Вызывает событие HideSplash.
			/// </summary>
			private void OnHideSplash() {
				if(HideSplash != null) {
					HideSplash();
				}
			}

			/// <summary>
			/// Вызывает событие UpdateMenuAndButtonState.
			/// </summary>
			private void OnUpdateMenuAndButtonState() {
				if(UpdateMenuAndButtonState != null) {
					UpdateMenuAndButtonState();
				}
			}
			#endregion
		}
		#endregion

		#region Делегаты аргументов событий
		/// <summary>
		/// Представляет класс, содержащий состояние источника
		/// события, который вызывает событие, относящееся к группе
		/// модификаторов.
		/// </summary>
		private class ArtModGrpDirLoaderEventArgs : EventArgs {
			/// <summary>
			/// Содержит id группы модификаторов.
			/// </summary>
			private readonly int modGrpId;
			/// <summary>
			/// Содержит признак того, видимы ли удаленные(скрытые) записи.
			/// </summary>
			private readonly bool deletedRecordsAreShown;

			/// <summary>
			/// Инициализирует экземпляр класса ArtModGrpDirLoaderEventArgs.
			/// </summary>
			public ArtModGrpDirLoaderEventArgs(int modGrpId, 
				bool deletedRecordsAreShown)
			{
				this.modGrpId = modGrpId;
				this.deletedRecordsAreShown = deletedRecordsAreShown;
			}

			/// <summary>
			/// Хранит id модификатора.
			/// </summary>
			public int ModGrpId {
				get { return modGrpId; }
			}

			/// <summary>
			/// Хранит признак того, видимы ли удаленные (скрытые) записи.
			/// </summary>
			public bool DeletedRecordsAreShown {
				get { return deletedRecordsAreShown; }
			}
		}

		/// <summary>
		/// Представляет класс, содержащий состояние источника
		/// события, который вызывает событие, относящееся к группе
		/// товаров.
		/// </summary>
		private class ArtDirLoaderEventArgs : EventArgs {
			/// <summary>
			/// Содержит id группы товаров.
			/// </summary>
			private readonly int groupId;
			
			/// <summary>
			/// Инициализирует экземпляр класса ArtDirLoaderEventArgs.
			/// </summary>
			public ArtDirLoaderEventArgs(int groupId) {
				this.groupId = groupId;
			}

			/// <summary>
			/// Хранит id группы товаров.
			/// </summary>
			public int GroupId {
				get { return groupId; }
			}
		}

		/// <summary>
		/// Представляет класс, содержащий состояние источника
		/// события, который вызывает событие, относящееся к товарам,
		/// находящимся / не находящимся в одной группе с определенным
		/// модификатором.
		/// </summary>
		private class CutArtDirLoaderEventArgs : EventArgs {
			/// <summary>
			/// Содержит id группы товаров.
			/// </summary>
			private readonly int groupId;
			/// <summary>
			/// Содержит id модификатора.
			/// </summary>
			private readonly int? modGrpId;
			
			/// <summary>
			/// Инициализирует экземпляр класса CutArtDirLoaderEventArgs.
			/// </summary>
			public CutArtDirLoaderEventArgs(int groupId, int? modGrpId) {
				this.groupId = groupId;
				this.modGrpId = modGrpId;
			}

			/// <summary>
			/// Хранит id группы товаров.
			/// </summary>
			public int GroupId {
				get { return groupId; }
			}

			/// <summary>
			/// Хранит id модификатора.
			/// </summary>
			public int? ModGrpId {
				get { return modGrpId; }
			}
		}

		/// <summary>
		/// Представляет класс, передающий id модификатора
		/// обработчику, с которым было вызвано событие.
		/// </summary>
		private class ModGrpIdRecipientArgs : EventArgs {
			/// <summary>
			/// Хранит id модификатора.
			/// </summary>
			private int? modGrpId;

			/// <summary>
			/// Инициализирует экземпляр класса ModGrpIdRecipientArgs.
			/// </summary>
			public ModGrpIdRecipientArgs() {
				modGrpId = null;
			}

			/// <summary>
			/// Хранит id модификатора.
			/// </summary>
			public int? ModGrpId {
				get { return modGrpId; }
				set { modGrpId = value; }
			}
		}

		/// <summary>
		/// Представляет класс, передающий id группы товаров
		/// обработчику, с которым было вызвано событие.
		/// </summary>
		private class GrpIdRecipientArgs : EventArgs {
			/// <summary>
			/// Хранит id группы товаров.
			/// </summary>
			private int? grpId;
			
			/// <summary>
			/// Инициализирует экземпляр класса GrpIdRecipientArgs.
			/// </summary>
			public GrpIdRecipientArgs() {
				grpId = null;
			}

			/// <summary>
			/// Хранит id группы товаров.
			/// </summary>
			public int? GrpId {
				get { return grpId; }
				set { grpId = value; }
			}
		}

		/// <summary>
		/// Представляет класс, передающий checked чекбокса
		/// обработчику, с которым было вызвано событие.
		/// </summary>
		private class CutArtFilterStateRecipientArgs : EventArgs {
			/// <summary>
			/// Хранит checked чекбокса.
			/// </summary>
			private bool _checked;

			/// <summary>
			/// Инициализирует экземпляр класса CutArtFilterStateRecipientArgs.
			/// </summary>
			public CutArtFilterStateRecipientArgs(bool _checked) {
				this._checked = _checked;
			}

			/// <summary>
			/// Хранит checked чекбокса.
			/// </summary>
			public bool Checked {
				get { return _checked; }
				set { _checked = value; }
			}
		}

		/// <summary>
		/// Представляет класс, передающий состояние смешанного чекбокса
		/// обработчику, с которым было вызвано событие.
		/// </summary>
		private class DeletedRecordAreShownCheckerArgs : EventArgs {
			/// <summary>
			/// Хранит состояние смешанного чекбокса.
			/// </summary>
			private bool shown;

			/// <summary>
			/// Инициализирует экземпляр класса DeletedRecordAreShownCheckerArgs.
			/// </summary>
			public DeletedRecordAreShownCheckerArgs(bool shown) {
				this.shown = shown;
			}

			/// <summary>
			/// Хранит состояние смешанного чекбокса.
			/// </summary>
			public bool Shown {
				get { return shown; }
				set { shown = value; }
			}
		}
		#endregion

		#endregion
	}
}
