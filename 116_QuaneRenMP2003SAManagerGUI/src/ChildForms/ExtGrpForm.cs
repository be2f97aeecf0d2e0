/*
 * Shows and edits alternative product groups for one trading area. The window has an alternative
 * group tree, the products of the selected alternative group, arrow buttons, the products of a
 * selected ordinary group and an ordinary group tree. Four domains taken from the main domain
 * build the data and raise events from their own threads, which the form marshals to the GUI
 * thread with Invoke before rebinding a tree or grid. The nested DataLoader pulls back selections,
 * filter and trading area through request events and compares them with the state it last applied.
 * It reloads only what changed, under one lock. Database-writing actions run on thread-pool
 * threads behind a splash, save through the main domain, then ask DataLoader to refresh.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.ControlHelpers;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class ExtGrpForm : Form
    {
        #region Fields
        /// <summary>
        /// Родительский домен
        /// </summary>
        private readonly IExtGrpFormDomain mainDomain;
        /// <summary>
        /// Домен работы с группами в описании и отображении альтернативных групп
        /// </summary>
        private readonly IExtGrpFormExtGrpDomain extGrpDomain;
        /// <summary>
        /// Домен отвечающий за отображение альтернативных групп
        /// </summary>
        private readonly IExtGrpFormShowExtGrpDomain showExtGrpDomain;
        /// <summary>
        /// Домен содержащий группы на которые можно изменить альтернативные группы
        /// </summary>
        private readonly IExtGrpFormGrpDomain grpDomain;
        /// <summary>
        /// Домен отвечающий за отображение информации о группах на которые можно
        /// изменить альтернативные группы
        /// </summary>
        private readonly IExtGrpFormShowGrpDomain showGrpDomain;
        /// <summary>
        /// Домен содержащий товары находящиеся в выбранной группе на которые можно
        /// изменить альтернативные группы
        /// </summary>
        private readonly IExtGrpFormArtDomain artDomain;
        /// <summary>
        /// Домен отвечающий за отображение информации о товарах находящихся в выбранной
        /// группе на которые можно изменить альтернативные группы
        /// </summary>
        private readonly IExtGrpFormShowArtDomain showArtDomain;
        /// <summary>
        /// Домен содержащий товары находящиеся в выбранной альтернативной группе
        /// </summary>
        private readonly IExtGrpFormArtExtGrpDomain artExtGrpDomain;
        /// <summary>
        /// Домен отвечающий за отображение информации о товарах находящихся в
        /// выбранной альтернативной группе
        /// </summary>
        private readonly IExtGrpFormShowArtExtGrpDomain showArtExtGrpDomain;
        /// <summary>
        /// Id текущей торговой площадки
        /// </summary>
        private int? currentSareaId;
        /// <summary>
        /// Показывается удалённые альтернативные группы?
        /// </summary>
        private bool deletedGroupsAreShown;
        /// <summary>
        /// Сплэш прогресса обработки действий формы
        /// </summary>
        private readonly Splash splash;

        /// <summary>
        /// Control fields created in InitializeComponent. The constructor's rights check changes
        /// their visibility, and _UpdateUIElementsState changes their enabled state after each
        /// DataLoader pass.
        /// </summary>
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button restoreButton;
        private System.Windows.Forms.Button showHideButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Panel buttonsPanel;
        private System.Windows.Forms.Panel extGrpPanel;
        private System.Windows.Forms.Button modifyButton;
        /// <summary>
        /// Context menu attached only to extGrpTree in InitializeUIElements. Its items call the
        /// same methods as the buttons in actionGroupBox, and ApplyExtGrpRights hides each pair
        /// together.
        /// </summary>
        private System.Windows.Forms.ContextMenu modeGrpContextMenu;
        private MenuItem deleteExtGrpMenuItem;
        private MenuItem modifyExtGrpMenuItem;
        private MenuItem showHideDeletedExtGrpMenuItem;
        private MenuItem restoreExtGrpMenuItem;
        private Button addButton;
        private MenuItem addExtGrpMenuItem;
        private Panel panel1;
        private MenuItem extGrpActionSeparatorMenuItem;
        private GroupBox infoGroupBox;
        private CheckBox filterCheckBox;
        /// <summary>
        /// Tree of alternative groups. Its current node supplies the alternative group id for add,
        /// modify, delete, restore and every product copy or removal. It is also the drag source
        /// and drop target for moving a group under another parent.
        /// </summary>
        private GroupTreeControlEx extGrpTree;
        /// <summary>
        /// Tree of ordinary groups. Its selected node decides which group's products DataLoader
        /// loads into dgvArts.
        /// </summary>
        private GroupTreeControlEx grpTree;
        /// <summary>
        /// Products of the selected ordinary group. When filterCheckBox is checked, DataLoader
        /// loads them through the cut load, which also receives the current alternative group id.
        /// The copy arrows take their ids from this grid.
        /// </summary>
        private EnhancedDataGridView dgvArts;
        private Splitter splitter4;
        private Panel panel3;
        /// <summary>
        /// Products already in the selected alternative group. It is read-only, and the removal
        /// arrows take their ids from it.
        /// </summary>
        private EnhancedDataGridView dgvArtExtGrp;
        private Splitter splitter1;
        private Button btnDeleteSelected;
        private Button btnCopySelected;
        /// <summary>
        /// Hidden column holding the product id. InitializeUIElements binds it to the id column of
        /// the product source, and ConvertListToArray reads cells by its Name.
        /// </summary>
        private DataGridViewTextBoxColumn ArtArtIdColumn;
        private DataGridViewTextBoxColumn ArtArtCodeColumn;
        private DataGridViewTextBoxColumn ArtArtNameColumn;
        private Button btnDeleteAll;
        private Button btnCopyAll;
        /// <summary>
        /// Hidden id column of dgvArtExtGrp, used the same way by the removal methods.
        /// </summary>
        private DataGridViewTextBoxColumn ArtExtGrpArtIdColumn;
        private DataGridViewTextBoxColumn ArtExtGrpArtCodeColumn;
        private DataGridViewTextBoxColumn ArtExtGrpArtNameColumn;
        private Panel panel2;
        /// <summary>
        /// Shows the id of the current alternative group, or nothing when no node is selected. It
        /// is refreshed at the end of every _UpdateUIElementsState.
        /// </summary>
        private Label lblExtGrpId;
        private Label label1;

        /// <summary>
        /// Класс, который отвечает за построение списка групп
        /// </summary>
        private readonly DataLoader dataLoader;
        #endregion

        #region Constructors
        /// <summary>
        /// Создаёт экземпляр класса <see cref="ExtGrpForm"/>.
        /// </summary>
        /// <param name="mainDomain">Домен для форми альтернативных групп.</param>
        public ExtGrpForm(IExtGrpFormDomain mainDomain, Int32? sareaId)
        {
            // InitializeComponent must run first. Every control field is null until it does, and
            // the rights check and column setup at the end of the constructor write to those
            // controls.
            InitializeComponent();

            this.mainDomain = mainDomain;
            // Progress messages from the main domain go to the splash text. The same handler shape
            // is used for each sub-domain below.
            mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);


            // Each sub-domain raises started and finished events around a rebuild of its source,
            // and InterfaceNeedToUpdateSource when its shown data should be refreshed.
            // ExtGrpForm_Closing detaches every handler added here one by one, so both lists have
            // to be edited together.
            extGrpDomain = mainDomain.IExtGrpDomain;
            extGrpDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(extGrpDomain_SourceUpdatingWasStarted);
            extGrpDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(extGrpDomain_SourceUpdatingWasFinished);
            extGrpDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(extGrpDomain_InterfaceNeedToUpdateSource);
            extGrpDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(extGrpDomain_NeedToUpdateDBOperationInformation);
            // The Show domain behind each sub-domain holds the Source that is bound to a control,
            // and the column names that InitializeUIElements gives to the trees and grids.
            showExtGrpDomain = extGrpDomain.IShowDomain;


            grpDomain = mainDomain.IGrpDomain;
            grpDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(grpDomain_SourceUpdatingWasStarted);
            grpDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(grpDomain_SourceUpdatingWasFinished);
            grpDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(grpDomain_InterfaceNeedToUpdateSource);
            grpDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(grpDomain_NeedToUpdateDBOperationInformation);
            showGrpDomain = grpDomain.IShowDomain;


            artDomain = mainDomain.IArtDomain;
            artDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(artDomain_SourceUpdatingWasStarted);
            artDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(artDomain_SourceUpdatingWasFinished);
            artDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(artDomain_InterfaceNeedToUpdateSource);
            artDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(artDomain_NeedToUpdateDBOperationInformation);
            showArtDomain = artDomain.IShowDomain;


            artExtGrpDomain = mainDomain.IArtExtGrpDomain;
            artExtGrpDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(artExtGrpDomain_SourceUpdatingWasStarted);
            artExtGrpDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(artExtGrpDomain_SourceUpdatingWasFinished);
            artExtGrpDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(artExtGrpDomain_InterfaceNeedToUpdateSource);
            artExtGrpDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(artExtGrpDomain_NeedToUpdateDBOperationInformation);
            showArtExtGrpDomain = artExtGrpDomain.IShowDomain;


            // DataLoader holds no reference to the form. The Load events forward to the Show
            // domains, and the Get and Check events let it read the form's selections, filter,
            // flag and trading area. ClearArtGrid and ClearArtExtGrpGrid unbind the grids, while
            // UpdateUIElementsState, ShowSplash and HideSplash drive the UI.
            dataLoader = new DataLoader();
            dataLoader.LoadGrpTable += 
                new GrpDirLoader(dataLoader_LoadGrpTable);
            dataLoader.LoadExtGrpTable += 
                new ExtGrpDirLoader(dataLoader_LoadExtGrpTable);
            dataLoader.LoadArtExtGrpTable += 
                new ArtExtGrpDirLoader(dataLoader_LoadArtExtGrpTable);
            dataLoader.LoadArtTable += 
                new ArtDirLoader(dataLoader_LoadArtTable);
            dataLoader.LoadCutArtTable += 
                new CutArtDirLoader(dataLoader_LoadCutArtTable);
            dataLoader.CheckAreDeletedRecordShown += 
                new DeletedRecordAreShownChecker(dataLoader_CheckAreDeletedRecordShown);
            dataLoader.GetCutArtFilterState +=
                new CutArtFilterStateRecipient(dataLoader_GetCutArtFilterState);
            dataLoader.GetGrpId += 
                new GrpIdRecipient(dataLoader_GetGrpId);
            dataLoader.GetExtGrpId += 
                new ExtGrpIdRecipient(dataLoader_GetExtGrpId);
            dataLoader.ClearArtGrid += 
                new EventHandler(dataLoader_ClearArtGrid);
            dataLoader.ClearArtExtGrpGrid += 
                new EventHandler(dataLoader_ClearArtExtGrpGrid);
            dataLoader.UpdateUIElementsState += 
                new MethodInvoker(dataLoader_UpdateUIElementsState);
            dataLoader.GetSAreaId +=
                new SAreaIdRecipient(dataLoader_GetSAreaId);
            dataLoader.ShowSplash +=
                new MethodInvoker(dataLoader_ShowSplash);
            dataLoader.HideSplash +=
                new MethodInvoker(dataLoader_HideSplash);


            // Starts false, the same value DataLoader's state holder starts with. A later Track
            // therefore sees this flag as changed only after ShowHideDeletedExtGrps toggles it.
            deletedGroupsAreShown = false;
            splash = new Splash(this);

            // currentSareaId may be null. AddExtGrp checks it and shows a message instead of
            // opening the editor.
            currentSareaId = sareaId;

            // Rights are applied before the trees and grids are configured. Neither step loads
            // data; the first load starts from the Load event.
            ApplyExtGrpRights();
            InitializeUIElements();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only forwards to Form.Dispose, which also disposes the controls held in Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Code generated by WindowsFormsDesigner
        /// <summary>
        /// Designer-built layout. Docking inside infoGroupBox places, from left to right, the
        /// alternative group panel, a splitter, dgvArtExtGrp, the arrow panel, dgvArts filling the
        /// middle, a splitter and grpTree. Docking is processed from the last added control to the
        /// first, which is why the additions appear in reverse order. The action buttons sit in
        /// actionGroupBox below, and all event wiring is done here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtGrpForm));
            this.extGrpPanel = new System.Windows.Forms.Panel();
            this.extGrpTree = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.GroupTreeControlEx();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblExtGrpId = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.modeGrpContextMenu = new System.Windows.Forms.ContextMenu();
            this.addExtGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteExtGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyExtGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.extGrpActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedExtGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreExtGrpMenuItem = new System.Windows.Forms.MenuItem();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonsPanel = new System.Windows.Forms.Panel();
            this.addButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.showHideButton = new System.Windows.Forms.Button();
            this.restoreButton = new System.Windows.Forms.Button();
            this.filterCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.dgvArts = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnhancedDataGridView();
            this.ArtArtIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtArtCodeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtArtNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.splitter4 = new System.Windows.Forms.Splitter();
            this.grpTree = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.GroupTreeControlEx();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.btnCopyAll = new System.Windows.Forms.Button();
            this.btnDeleteSelected = new System.Windows.Forms.Button();
            this.btnCopySelected = new System.Windows.Forms.Button();
            this.dgvArtExtGrp = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnhancedDataGridView();
            this.ArtExtGrpArtIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtExtGrpArtCodeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ArtExtGrpArtNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.extGrpPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.buttonsPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvArts)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvArtExtGrp)).BeginInit();
            this.SuspendLayout();
            // 
            // extGrpPanel
            // 
            this.extGrpPanel.Controls.Add(this.extGrpTree);
            this.extGrpPanel.Controls.Add(this.panel2);
            this.extGrpPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.extGrpPanel.Location = new System.Drawing.Point(3, 16);
            this.extGrpPanel.Name = "extGrpPanel";
            this.extGrpPanel.Size = new System.Drawing.Size(141, 421);
            this.extGrpPanel.TabIndex = 0;
            // 
            // extGrpTree
            // 
            this.extGrpTree.AllowDrop = true;
            this.extGrpTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.extGrpTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.extGrpTree.Location = new System.Drawing.Point(0, 0);
            this.extGrpTree.Name = "extGrpTree";
            this.extGrpTree.Size = new System.Drawing.Size(141, 396);
            this.extGrpTree.TabIndex = 0;
            this.extGrpTree.DoubleClick += new System.EventHandler(this.extGrpTree_DoubleClick);
            this.extGrpTree.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.extGrpTree_QueryContinueDrag);
            this.extGrpTree.DragOver += new System.Windows.Forms.DragEventHandler(this.extGrpTree_DragOver);
            this.extGrpTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.extGrpTree_MouseMove);
            this.extGrpTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.extGrpTree_AfterSelect);
            this.extGrpTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.extGrpTree_DragDrop);
            this.extGrpTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.extGrpTree_MouseUp);
            this.extGrpTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.extGrpTree_MouseDown);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.lblExtGrpId);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 396);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(141, 25);
            this.panel2.TabIndex = 1;
            // 
            // lblExtGrpId
            // 
            this.lblExtGrpId.AutoSize = true;
            this.lblExtGrpId.Location = new System.Drawing.Point(70, 5);
            this.lblExtGrpId.Name = "lblExtGrpId";
            this.lblExtGrpId.Size = new System.Drawing.Size(0, 15);
            this.lblExtGrpId.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Код группы:";
            // 
            // modeGrpContextMenu
            // 
            this.modeGrpContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addExtGrpMenuItem,
            this.deleteExtGrpMenuItem,
            this.modifyExtGrpMenuItem,
            this.extGrpActionSeparatorMenuItem,
            this.showHideDeletedExtGrpMenuItem,
            this.restoreExtGrpMenuItem});
            // 
            // addExtGrpMenuItem
            // 
            this.addExtGrpMenuItem.Index = 0;
            this.addExtGrpMenuItem.Text = "Добавить";
            this.addExtGrpMenuItem.Click += new System.EventHandler(this.addExtGrpMenuItem_Click);
            // 
            // deleteExtGrpMenuItem
            // 
            this.deleteExtGrpMenuItem.Index = 1;
            this.deleteExtGrpMenuItem.Text = "Удалить";
            this.deleteExtGrpMenuItem.Click += new System.EventHandler(this.deleteExtGrpMenuItem_Click);
            // 
            // modifyExtGrpMenuItem
            // 
            this.modifyExtGrpMenuItem.Index = 2;
            this.modifyExtGrpMenuItem.Text = "Изменить";
            this.modifyExtGrpMenuItem.Click += new System.EventHandler(this.modifyExtGrpMenuItem_Click);
            // 
            // extGrpActionSeparatorMenuItem
            // 
            this.extGrpActionSeparatorMenuItem.Index = 3;
            this.extGrpActionSeparatorMenuItem.Text = "-";
            // 
            // showHideDeletedExtGrpMenuItem
            // 
            this.showHideDeletedExtGrpMenuItem.Index = 4;
            this.showHideDeletedExtGrpMenuItem.Text = "Показать удалённые";
            this.showHideDeletedExtGrpMenuItem.Click += new System.EventHandler(this.showHideDeletedExtGrpMenuItem_Click);
            // 
            // restoreExtGrpMenuItem
            // 
            this.restoreExtGrpMenuItem.Index = 5;
            this.restoreExtGrpMenuItem.Text = "Восстановить";
            this.restoreExtGrpMenuItem.Click += new System.EventHandler(this.restoreExtGrpMenuItem_Click);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.buttonsPanel);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 464);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(712, 56);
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
            this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonsPanel.Location = new System.Drawing.Point(3, 16);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new System.Drawing.Size(706, 37);
            this.buttonsPanel.TabIndex = 0;
            // 
            // addButton
            // 
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(8, 4);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // modifyButton
            // 
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.Location = new System.Drawing.Point(168, 4);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(78, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteButton.Location = new System.Drawing.Point(88, 4);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // showHideButton
            // 
            this.showHideButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showHideButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideButton.Location = new System.Drawing.Point(453, 4);
            this.showHideButton.Name = "showHideButton";
            this.showHideButton.Size = new System.Drawing.Size(128, 23);
            this.showHideButton.TabIndex = 3;
            this.showHideButton.Text = "Показать удалённые";
            this.showHideButton.Click += new System.EventHandler(this.showHideButton_Click);
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.Location = new System.Drawing.Point(587, 4);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(101, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
            // 
            // filterCheckBox
            // 
            this.filterCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.filterCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterCheckBox.Location = new System.Drawing.Point(0, 446);
            this.filterCheckBox.Name = "filterCheckBox";
            this.filterCheckBox.Size = new System.Drawing.Size(335, 18);
            this.filterCheckBox.TabIndex = 1;
            this.filterCheckBox.Text = "Скрыть товары входящие в группу альтернативных";
            this.filterCheckBox.CheckedChanged += new System.EventHandler(this.filterCheckBox_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.infoGroupBox);
            this.panel1.Controls.Add(this.filterCheckBox);
            this.panel1.Location = new System.Drawing.Point(4, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(712, 464);
            this.panel1.TabIndex = 0;
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.dgvArts);
            this.infoGroupBox.Controls.Add(this.splitter4);
            this.infoGroupBox.Controls.Add(this.grpTree);
            this.infoGroupBox.Controls.Add(this.panel3);
            this.infoGroupBox.Controls.Add(this.dgvArtExtGrp);
            this.infoGroupBox.Controls.Add(this.splitter1);
            this.infoGroupBox.Controls.Add(this.extGrpPanel);
            this.infoGroupBox.Location = new System.Drawing.Point(0, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(712, 440);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            this.infoGroupBox.Resize += new System.EventHandler(this.infoGroupBox_Resize);
            // 
            // dgvArts
            // 
            this.dgvArts.AllowDrop = true;
            this.dgvArts.AllowUserToAddRows = false;
            this.dgvArts.AllowUserToDeleteRows = false;
            this.dgvArts.AllowUserToResizeRows = false;
            this.dgvArts.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvArts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvArts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ArtArtIdColumn,
            this.ArtArtCodeColumn,
            this.ArtArtNameColumn});
            this.dgvArts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvArts.Location = new System.Drawing.Point(386, 16);
            this.dgvArts.Name = "dgvArts";
            this.dgvArts.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvArts.RowHeadersVisible = false;
            this.dgvArts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvArts.ShowCellErrors = false;
            this.dgvArts.ShowCellToolTips = false;
            this.dgvArts.ShowEditingIcon = false;
            this.dgvArts.ShowRowErrors = false;
            this.dgvArts.Size = new System.Drawing.Size(179, 421);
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
            this.ArtArtNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ArtArtNameColumn.FillWeight = 144.1624F;
            this.ArtArtNameColumn.HeaderText = "Наименование";
            this.ArtArtNameColumn.Name = "ArtArtNameColumn";
            this.ArtArtNameColumn.ReadOnly = true;
            // 
            // splitter4
            // 
            this.splitter4.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter4.Location = new System.Drawing.Point(565, 16);
            this.splitter4.Name = "splitter4";
            this.splitter4.Size = new System.Drawing.Size(3, 421);
            this.splitter4.TabIndex = 5;
            this.splitter4.TabStop = false;
            // 
            // grpTree
            // 
            this.grpTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.grpTree.Dock = System.Windows.Forms.DockStyle.Right;
            this.grpTree.Location = new System.Drawing.Point(568, 16);
            this.grpTree.Name = "grpTree";
            this.grpTree.Size = new System.Drawing.Size(141, 421);
            this.grpTree.TabIndex = 6;
            this.grpTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.grpTree_AfterSelect);
            this.grpTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grpTree_MouseDown);
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.btnDeleteAll);
            this.panel3.Controls.Add(this.btnCopyAll);
            this.panel3.Controls.Add(this.btnDeleteSelected);
            this.panel3.Controls.Add(this.btnCopySelected);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(326, 16);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(60, 421);
            this.panel3.TabIndex = 3;
            // 
            // btnDeleteAll
            // 
            this.btnDeleteAll.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnDeleteAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteAll.Location = new System.Drawing.Point(10, 262);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(38, 40);
            this.btnDeleteAll.TabIndex = 3;
            this.btnDeleteAll.Text = ">>";
            this.btnDeleteAll.UseVisualStyleBackColor = true;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            // 
            // btnCopyAll
            // 
            this.btnCopyAll.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCopyAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCopyAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btnCopyAll.Location = new System.Drawing.Point(10, 114);
            this.btnCopyAll.Name = "btnCopyAll";
            this.btnCopyAll.Size = new System.Drawing.Size(38, 40);
            this.btnCopyAll.TabIndex = 0;
            this.btnCopyAll.Text = "<<";
            this.btnCopyAll.UseVisualStyleBackColor = true;
            this.btnCopyAll.Click += new System.EventHandler(this.btnCopyAll_Click);
            // 
            // btnDeleteSelected
            // 
            this.btnDeleteSelected.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnDeleteSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSelected.Location = new System.Drawing.Point(10, 216);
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
            this.btnCopySelected.Location = new System.Drawing.Point(10, 160);
            this.btnCopySelected.Name = "btnCopySelected";
            this.btnCopySelected.Size = new System.Drawing.Size(38, 40);
            this.btnCopySelected.TabIndex = 1;
            this.btnCopySelected.Text = "<";
            this.btnCopySelected.UseVisualStyleBackColor = true;
            this.btnCopySelected.Click += new System.EventHandler(this.btnCopySelected_Click);
            // 
            // dgvArtExtGrp
            // 
            this.dgvArtExtGrp.AllowDrop = true;
            this.dgvArtExtGrp.AllowUserToAddRows = false;
            this.dgvArtExtGrp.AllowUserToDeleteRows = false;
            this.dgvArtExtGrp.AllowUserToResizeRows = false;
            this.dgvArtExtGrp.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvArtExtGrp.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvArtExtGrp.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ArtExtGrpArtIdColumn,
            this.ArtExtGrpArtCodeColumn,
            this.ArtExtGrpArtNameColumn});
            this.dgvArtExtGrp.Dock = System.Windows.Forms.DockStyle.Left;
            this.dgvArtExtGrp.Location = new System.Drawing.Point(147, 16);
            this.dgvArtExtGrp.Name = "dgvArtExtGrp";
            this.dgvArtExtGrp.ReadOnly = true;
            this.dgvArtExtGrp.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvArtExtGrp.RowHeadersVisible = false;
            this.dgvArtExtGrp.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvArtExtGrp.ShowCellErrors = false;
            this.dgvArtExtGrp.ShowCellToolTips = false;
            this.dgvArtExtGrp.ShowEditingIcon = false;
            this.dgvArtExtGrp.ShowRowErrors = false;
            this.dgvArtExtGrp.Size = new System.Drawing.Size(179, 421);
            this.dgvArtExtGrp.TabIndex = 2;
            // 
            // ArtExtGrpArtIdColumn
            // 
            this.ArtExtGrpArtIdColumn.HeaderText = "";
            this.ArtExtGrpArtIdColumn.Name = "ArtExtGrpArtIdColumn";
            this.ArtExtGrpArtIdColumn.ReadOnly = true;
            this.ArtExtGrpArtIdColumn.Visible = false;
            // 
            // ArtExtGrpArtCodeColumn
            // 
            this.ArtExtGrpArtCodeColumn.HeaderText = "Код";
            this.ArtExtGrpArtCodeColumn.Name = "ArtExtGrpArtCodeColumn";
            this.ArtExtGrpArtCodeColumn.ReadOnly = true;
            this.ArtExtGrpArtCodeColumn.Width = 56;
            // 
            // ArtExtGrpArtNameColumn
            // 
            this.ArtExtGrpArtNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ArtExtGrpArtNameColumn.HeaderText = "Наименование";
            this.ArtExtGrpArtNameColumn.Name = "ArtExtGrpArtNameColumn";
            this.ArtExtGrpArtNameColumn.ReadOnly = true;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(144, 16);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 421);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // ExtGrpForm
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(720, 525);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.actionGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(650, 450);
            this.Name = "ExtGrpForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Альтернативные группы";
            this.Load += new System.EventHandler(this.ExtGrpForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExtGrpForm_Closing);
            this.extGrpPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.buttonsPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvArts)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvArtExtGrp)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        
        /// <summary>
        /// Обновляет торговую площадку просматриваемых альтернативных групп
        /// </summary>
        public void SetSareaId(Int32? sAreaId)
        {
            // The field and the tree's own SareaId are set first. Track(true) then runs on the
            // calling thread, so by the time this returns DataLoader has compared the new id with
            // the stored one and reloaded the alternative group table if they differ.
            currentSareaId = sAreaId;
            extGrpTree.SareaId = sAreaId;
            dataLoader.Track(true);
        }

        /// <summary>
        /// Обновляет исходные данные (которые показываются на форме) для 
        /// альтернативных групп.
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdateExtGrpSource()
        {
            // UpdateSource reports whether the source changed, and the tree is rebound only in
            // that case, so refreshes that change nothing leave the tree as it is.
            Boolean needUpdateUIElements = showExtGrpDomain.UpdateSource();

            if (needUpdateUIElements)
            {
                extGrpTree.DataSource = showExtGrpDomain.Source;
            }
        }

        /// <summary>
        /// Действия которые необходимо произвести в начале
        /// обновления исходных данных о альтернативных группах
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingExtGrpTableWasStarted()
        {
        }

        /// <summary>
        /// Действия которые необходимо произвести в конце
        /// обновления исходных данных о товарах в альтернативной
        /// группе из БД
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingExtGrpTableWasFinished()
        {
            // BeginUpdate and EndUpdate hold off redrawing while both properties are set. SareaId
            // is assigned before DataSource so the tree is built from the new rows with the
            // current trading area already in place.
            extGrpTree.BeginUpdate();
            extGrpTree.SareaId = currentSareaId;
            extGrpTree.DataSource = showExtGrpDomain.Source;
            extGrpTree.EndUpdate();
        }

        /// <summary>
        /// Обновляет исходные данные (которые показываются на форме) для 
        /// информации о группах в которые можно добавить в альтернативную.
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdateGrpSource()
        {
            // Unlike the alternative group tree, a changed group source also starts Track(false)
            // on a pool thread after rebinding. DataLoader then compares the group selection with
            // its stored state again.
            Boolean needUpdateUIElements = showGrpDomain.UpdateSource();

            if (needUpdateUIElements)
            {
                grpTree.DataSource = showGrpDomain.Source;
                dataLoader.Track(false);
            }
        }

        /// <summary>
        /// Действия которые необходимо произвести в начале
        /// обновления исходных данных о группах в которые можно добавить в 
        /// альтернативную
        /// из БД
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingGrpTableWasStarted()
        {
        }

        /// <summary>
        /// Действия которые необходимо произвести в конце
        /// обновления исходных данных о группах в которые можно добавить в 
        /// альтернативную
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingGrpTableWasFinished()
        {
            // Rebinds unconditionally, without the UpdateSource check used in UpdateGrpSource.
            grpTree.DataSource = showGrpDomain.Source;
        }

        /// <summary>
        /// Обновляет исходные данные (которые показываются на форме) для 
        /// информации о товарах в группе.
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdateArtSource()
        {
            // The grid itself is bound only in UpdatingArtTableWasFinished. A changed source here
            // only starts a background Track, which may reload dgvArts if the selection or filter
            // moved.
            Boolean needUpdateUIElements = showArtDomain.UpdateSource();

            if (needUpdateUIElements)
            {
                dataLoader.Track(false);
            }
        }

        /// <summary>
        /// Действия которые необходимо произвести в начале
        /// обновления исходных данных о товарах в группе в которую можно добавить 
        /// альтернативную
        /// из БД
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingArtTableWasStarted()
        {
            // The grid is unbound while the domain rebuilds Source and rebound when the finished
            // event arrives. Both steps run on the GUI thread through Invoke from the domain's
            // start and finish handlers.
            dgvArts.DataSource = null;
        }

        /// <summary>
        /// Действия которые необходимо произвести в конце
        /// обновления исходных данных о товарах в группе в которую можно добавить 
        /// альтернативную
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingArtTableWasFinished()
        {
            dgvArts.DataSource = showArtDomain.Source;
        }

        /// <summary>
        /// Обновляет исходные данные (которые показываются на форме) для 
        /// информации о товарах в альтернативной группе.
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdateArtExtGrpSource()
        {
            // The result of UpdateSource is not used here and no Track is started. dgvArtExtGrp is
            // rebound only by the finished event.
            showArtExtGrpDomain.UpdateSource();
        }

        /// <summary>
        /// Действия которые необходимо произвести в начале
        /// обновления исходных данных о товарах в группе в которую можно добавить 
        /// альтернативную
        /// из БД
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingArtExtGrpTableWasStarted()
        {
            // Same unbind-then-rebind pairing as the product grid, for the alternative group's
            // products.
            dgvArtExtGrp.DataSource = null;
        }

        /// <summary>
        /// Действия которые необходимо произвести в конце
        /// обновления исходных данных о товарах в группе в которую можно добавить 
        /// альтернативную
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void UpdatingArtExtGrpTableWasFinished()
        {
            dgvArtExtGrp.DataSource = showArtExtGrpDomain.Source;
        }

        /// <summary>
        /// Добавляет альтернативную группу
        /// </summary>
        private void AddExtGrp()
        {
            // The selected alternative group, or null when none is selected, goes in the parent
            // slot of the editor; Modify uses that slot for the parent id. ShowDialog blocks the
            // GUI thread until the editor closes, and only an OK result starts a refresh with
            // Track(false) on a pool thread.
            try
            {
                if (currentSareaId.HasValue)
                {
                    Int32? curGrpId = extGrpTree.GetCurrentGrpId();
                    UpdateExtGrpForm frm = new UpdateExtGrpForm(this,
                        mainDomain.IUpdateExtGrpFormDomain, UserActionType.Add,
                        curGrpId, null, currentSareaId.Value);

                    frm.ShowInTaskbar = false;

                    //обновляем события по завершению
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        dataLoader.Track(false);
                    }
                }
                else
                {
                    MessageBox.Show("Торговая площадка не выюрана!");
                }
            }
            catch (Exception err)
            {
                //сообщаем об ошибке
                String errorInfo = UIResourceManager.GetString(ConstantDeliver.AddExtGrpErrorInfo);
                // Exceptions from building or showing the editor are logged and shown with the
                // add-error resource text, and the form stays open.
                SAMessage.ShowAndLogApplicationErrorEx(this, errorInfo, err);
            }
        }

        /// <summary>
        /// Dropping a group onto itself is ignored. Otherwise the change goes to _SetGroupParent on
        /// a thread-pool thread through the delegate's BeginInvoke, so the drag-and-drop handler
        /// returns at once. No EndInvoke is called, and the worker catches its own exceptions.
        /// </summary>
        private void SetGroupParent(Int32 grpId, Int32 parentGrpId)
        {
            if (grpId == parentGrpId)
            {
                return;
            }
            SetGroupParentDelegate sgpd = new SetGroupParentDelegate(_SetGroupParent);
            sgpd.BeginInvoke(grpId, parentGrpId, null, null);
        }

        /// <summary>
        /// Установка родительской группы для альтернативной группы
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void _SetGroupParent(Int32 grpId, Int32 parentGrpId)
        {
            // MethodImplOptions.Synchronized makes the whole method hold the lock on this form
            // instance, so two quick drops run one after the other rather than at once. The steps
            // are: change the parent through the update domain, persist with mainDomain.Save, then
            // queue a refresh. The splash is hidden in finally whether or not a catch ran.
            try
            {
                //показываем сплэш
                splash.Show();
                IExtGrpFormUpdateExtGrpDomain exgfugd =
                    extGrpDomain.IUpdateDomain;
                //изменяем родительскую группу
                exgfugd.SetGroupParent(grpId, parentGrpId);
                //сохраняем изменения
                mainDomain.Save();
                //обновляем таблицы и элементы UI
                dataLoader.Track(false);
            }
            catch (ServerPolicyException spex)
            {
                //скрываем сплэш
                splash.Hide();
                //выводим сообщение
                SAMessage.ShowAndLogServerPolicyWarning(this, spex);
            }
            catch (Exception err)
            {
                //скрываем сплэш
                splash.Hide();
                string errorInfo = UIResourceManager.GetString(ConstantDeliver.ExtGrpDeleteErrorInfo);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorInfo, err);
            }
            finally
            {
                //скрываем сплэш
                splash.Hide();
            }
        }

        /// <summary>
        /// Удаляет выбранную альтернативную группу
        /// </summary>
        private void DeleteExtGrp()
        {
            // Confirmation comes first and the selection check second. Any answer other than Yes
            // ends the method with no message.
            String questForDel = UIResourceManager.GetString(ConstantDeliver.ExtGrpQuestForDel);
            //спрашиваем надо ли удалить группу
            DialogResult dr = MessageBox.Show(this, questForDel,
                "", MessageBoxButtons.YesNo,
                MessageBoxIcon.Asterisk);
            //если нет выходим из процедуры
            if (dr != DialogResult.Yes) return;

            //группа не выбрана - выходим
            if (extGrpTree.GetCurrentGrpId() == null)
            {
                questForDel = UIResourceManager.GetString(ConstantDeliver.ExtGrpDelNoSelectExtGrp);
                SAMessage.ShowInformation(this, questForDel);
                return;
            }

            // The delete itself runs on a pool thread so the GUI stays responsive behind the
            // splash.
            MethodInvoker mi = new MethodInvoker(_DeleteExtGrp);
            mi.BeginInvoke(null, null);
        }

        /// <summary>
        /// Внутренний метод обработки команды удаления альтернативной группы
        /// </summary>
        private void _DeleteExtGrp()
        {
            try
            {
                //показываем сплэш
                splash.Show();
                // This runs on the pool thread and reads the tree's current group again here, then
                // takes its Value.
                IExtGrpFormUpdateExtGrpDomain exfugd = extGrpDomain.IUpdateDomain;
                int grpId = extGrpTree.GetCurrentGrpId().Value;
                // The domain delete only becomes permanent through mainDomain.Save. Track(false)
                // then queues the refresh on another pool thread and returns, so finally hides the
                // splash without waiting. DataLoader shows its own splash if it reloads anything.
                exfugd.Delete(grpId);
                //сохраняем изменения
                mainDomain.Save();
                //обновляем таблицы и элементы UI
                dataLoader.Track(false);
            }
            catch (ServerPolicyException spex)
            {
                //скрываем сплэш
                splash.Hide();
                //выводим сообщение
                SAMessage.ShowAndLogServerPolicyWarning(this, spex);
            }
            catch (Exception err)
            {
                //скрываем сплэш
                splash.Hide();
                //сообщаем об ошибке
                String errorInfo = UIResourceManager.GetString(ConstantDeliver.ExtGrpDeleteErrorInfo);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorInfo, err);
            }
            finally
            {
                //скрываем сплэш
                splash.Hide();
            }
        }

        /// <summary>
        /// Изменяет выбранную альтернативную группу
        /// </summary>
        private void ModifyExtGrp()
        {
            try
            {
                // Modify needs a selected group. With none, a notice is shown and nothing else
                // happens.
                Int32? currentGrpId = extGrpTree.GetCurrentGrpId();

                if (currentGrpId == null)
                {
                    String questForMove = UIResourceManager.GetString(ConstantDeliver.ExtGrpDelNoSelectExtGrp);
                    SAMessage.ShowInformation(this, questForMove);
                    return;
                }

                // GetValueOrDefault yields the real id here because the null case returned just
                // above. The parent found in the tree and the group id both go to the editor, so
                // it opens with the group's current placement.
                Int32? parentGrpId = extGrpTree.GetParentGrpId(currentGrpId.GetValueOrDefault());
                UpdateExtGrpForm frm = new UpdateExtGrpForm(this,
                    mainDomain.IUpdateExtGrpFormDomain, UserActionType.Modify,
                    parentGrpId, currentGrpId, currentSareaId.Value);

                frm.ShowInTaskbar = false;

                //обновляем события по завершению
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // As with add, only an OK result from the editor starts a background refresh.
                    dataLoader.Track(false);
                }
            }
            catch (Exception err)
            {
                //сообщаем об ошибке
                string errorInfo = UIResourceManager.GetString(ConstantDeliver.ExtGrpModifyErrorInfo);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorInfo, err);
            }
        }

        /// <summary>
        /// Показывает/скрывает удалённые альтернативные группы
        /// </summary>
        private void ShowHideDeletedExtGrps()
        {
            // The flag is toggled first, then the tree view is switched, then Track(false) runs.
            // DataLoader reads the new flag through CheckAreDeletedRecordShown, sees it differ
            // from the stored value and reloads the alternative group table. With the flag on it
            // also clears dgvArtExtGrp. The button captions and enabled states follow from
            // _UpdateUIElementsState at the end of that pass.
            deletedGroupsAreShown = !deletedGroupsAreShown;
            if (deletedGroupsAreShown)
            {
                extGrpTree.ShowDeletedGroups();
            }
            else
            {
                extGrpTree.HideDeletedGroups();
            }
            dataLoader.Track(false);
        }

        /// <summary>
        /// Востанавливает выбранную альтернативную группу
        /// </summary>
        private void RestoreExtGrp()
        {
            try
            {
                // Restore follows the same path as ModifyExtGrp, including the parent lookup. It
                // opens the editor in Restore mode for the selected group, which at this point is
                // one of the deleted groups shown in the tree.
                Int32? currentGrpId = extGrpTree.GetCurrentGrpId();

                if (currentGrpId == null)
                {
                    String questForMove = UIResourceManager.GetString(ConstantDeliver.ExtGrpDelNoSelectExtGrp);
                    SAMessage.ShowInformation(this, questForMove);
                    return;
                }

                Int32? parentGrpId = extGrpTree.GetParentGrpId(currentGrpId.GetValueOrDefault());
                UpdateExtGrpForm frm = new UpdateExtGrpForm(this,
                    mainDomain.IUpdateExtGrpFormDomain, UserActionType.Restore,
                    parentGrpId, currentGrpId, currentSareaId.Value);

                frm.ShowInTaskbar = false;

                //обновляем события по завершению
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    dataLoader.Track(false);
                }
            }
            catch (Exception err)
            {
                //сообщаем об ошибке
                string errorInfo = UIResourceManager.GetString(ConstantDeliver.ExtGrpRestoreErrorInfo);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorInfo, err);
            }
        }

        /// <summary>
        /// Копирует выделенные записи из списка товаров
        /// </summary>
        private void CopySelectedRecords()
        {
            // Проверяем, что в списке альтернативных групп есть выделенная группа
            if (extGrpTree.GetCurrentGrpId() == null)
            {
                //сообщаем пользователю, что не выбрана альтернативная группа
                String errMessage = UIResourceManager.GetString(ConstantDeliver.ExtGrpDelNoSelectExtGrp);
                // Both checks run on the GUI thread before the hand-off. An alternative group must
                // be selected as the target, and dgvArts must have a selection.
                // AreAllCellsSelected(true) counts invisible cells too, so a whole-grid selection
                // passes even with the hidden id column.
                SAMessage.ShowInformation(this, errMessage);
                return;
            }

            Boolean dgvArtsAreSelected = dgvArts.AreAllCellsSelected(true) || dgvArts.AreThereSelectedRows;

            if (!dgvArtsAreSelected)
            {
                //сообщаем пользователю, что не выбраны товары
                String errMessage = UIResourceManager.GetString(ConstantDeliver.ExtGrpCopyRecordNoSelectArt);
                SAMessage.ShowInformation(this, errMessage);
                return;
            }

            // The copy runs on a pool thread behind the splash, and this method returns
            // immediately.
            MethodInvoker mi = new MethodInvoker(_CopySelectedRecords);
            mi.BeginInvoke(null,null);
        }

        /// <summary>
        /// Runs on a pool thread. The ids come from the hidden id column of each selected row of
        /// dgvArts, and the update domain adds them to the current alternative group. The out flag
        /// decides which refresh path follows.
        /// </summary>
        private void _CopySelectedRecords()
        {
            IExtGrpFormUpdateArtExtGrpDomain eguaeFD = artExtGrpDomain.IUpdateDomain;
            try
            {
                //показываем сплэш
                splash.Show();

                Boolean needReloadArtAndModArtGrp;
                // Формируем список id выделенных товаров
                String text = UIResourceManager.GetString(ConstantDeliver.ExtGrpCopyRecordSplashLabel);
                splash.SetText(text);
                // SelectedRows is passed as an IList. The ids come out in the order the grid lists
                // its selected rows, for example rows with ids 5, 9 and 12 give 5, 9 and 12.
                Int32[] selectedArtIds = ConvertListToArray(dgvArts.SelectedRows, ArtArtIdColumn.Name);
                Int32 extGrpId = extGrpTree.GetCurrentGrpId().Value;
                
                eguaeFD.Add(extGrpId, selectedArtIds, out needReloadArtAndModArtGrp);

                // When the flag is true, the change is saved, SetSignOfExtGrp is called with the
                // ids and true, and Track(true) runs on this same worker thread, so the splash
                // stays up until that refresh ends. When the flag is false, nothing is saved here
                // and both product grids are reloaded synchronously through ReloadArtAndModArtGrp.
                if (needReloadArtAndModArtGrp)
                {
                    mainDomain.Save();
                    SetSignOfExtGrp(selectedArtIds, true);
                    dataLoader.Track(true);
                }
                else
                {
                    dataLoader.ReloadArtAndModArtGrp(true);
                }
            }
            catch (ServerPolicyException spex)
            {
                //скрываем сплэш
                splash.Hide();
                //выводим сообщение
                SAMessage.ShowAndLogServerPolicyWarning(this, spex);
            }
            catch (Exception err)
            {
                //скрываем сплэш
                splash.Hide();
                // Any other failure, including a cell value that is not an int in
                // ConvertListToArray, is logged and shown with the generic application error text.
                SAMessage.ShowAndLogApplicationError(this, err);
            }
            finally
            {
                //скрываем сплэш
                splash.Hide();
            }
        }

        /// <summary>
        /// Копирует все записи из списка товаров
        /// </summary>
        private void CopyAllRecords()
        {
            // Проверяем, что в списке альтернативных групп есть выделенная группа
            if (extGrpTree.GetCurrentGrpId() == null)
            {
                //сообщаем пользователю, что не выбрана альтернативная группа
                String errMessage = UIResourceManager.GetString(ConstantDeliver.ExtGrpDelNoSelectExtGrp);
                // Without a target alternative group the copy stops with the same notice that
                // delete and modify use.
                SAMessage.ShowInformation(this, errMessage);
                return;
            }

            // Проверяем, что список товаров не пуст
            if (dgvArts.Rows.Count == 0)
            {
                //сообщаем пользователю, что не выбраны товары
                String errMessage = UIResourceManager.GetString(ConstantDeliver.ExtGrpCopyAllArtNoSelectArt);
                SAMessage.ShowInformation(this, errMessage);
                return;
            }

            // Unlike the selected variant, every row of dgvArts is sent, so no selection is
            // needed. Only an empty grid is rejected above.
            MethodInvoker mi = new MethodInvoker(_CopyAllRecords);
            mi.BeginInvoke(null, null);
        }

        /// <summary>
        /// Внутренний метод добавления всех записей для альтернативной группы
        /// </summary>
        private void _CopyAllRecords()
        {
            IExtGrpFormUpdateArtExtGrpDomain eguaeFD = artExtGrpDomain.IUpdateDomain;
            try
            {
                //показываем сплэш
                splash.Show();

                Boolean needReloadArtAndModArtGrp;
                // Формируем список id товаров
                String text = UIResourceManager.GetString(ConstantDeliver.ExtGrpCopyRecordSplashLabel);
                splash.SetText(text);
                // Rows is passed as the list, so every visible row's id is sent in grid order. If
                // filterCheckBox is checked, the rows are the ones DataLoader loaded through the
                // cut load.
                Int32[] selectedArtIds = ConvertListToArray(dgvArts.Rows, ArtArtIdColumn.Name);
                Int32 extGrpId = extGrpTree.GetCurrentGrpId().Value;

                eguaeFD.Add(extGrpId, selectedArtIds, out needReloadArtAndModArtGrp);

                // Same branching as _CopySelectedRecords: save, mark and Track(true) when the flag
                // is true, and a direct reload of both grids otherwise.
                if (needReloadArtAndModArtGrp)
                {
                    mainDomain.Save();
                    SetSignOfExtGrp(selectedArtIds, true);
                    dataLoader.Track(true);
                }
                else
                {
                    dataLoader.ReloadArtAndModArtGrp(true);
                }
            }
            catch (ServerPolicyException spex)
            {
                //скрываем сплэш
                splash.Hide();
                //выводим сообщение
                SAMessage.ShowAndLogServerPolicyWarning(this, spex);
            }
            catch (Exception err)
            {
                //скрываем сплэш
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, err);
            }
            finally
            {
                //скрываем сплэш
                splash.Hide();
            }
        }

        /// <summary>
        /// Удаляет выделенные записи из списка товаров альтернативной группы
        /// </summary>
        private void DeleteSelectedRecords()
        {
            // Only the selection in dgvArtExtGrp is checked here. DataLoader fills that grid only
            // for a selected alternative group and clears it when none is selected or deleted
            // groups are shown.
            Boolean dgvArtExtGrpAreSelected = dgvArtExtGrp.AreAllCellsSelected(true) || 
                                              dgvArtExtGrp.AreThereSelectedRows;
            if (!dgvArtExtGrpAreSelected)
            {
                //сообщаем пользователю, что не выбраны товары
                String errMessage = UIResourceManager.GetString(ConstantDeliver.ExtGrpDeleteNoSelectArt);
                SAMessage.ShowInformation(this, errMessage);
                return;
            }

            // The removal runs on a pool thread behind the splash.
            MethodInvoker mi = new MethodInvoker(_DeleteSelectedRecords);
            mi.BeginInvoke(null, null);
        }

        /// <summary>
        /// Внутренний метод удаления выделенных записей альтернативной группы
        /// </summary>
        private void _DeleteSelectedRecords()
        {
            IExtGrpFormUpdateArtExtGrpDomain eguaeFD = artExtGrpDomain.IUpdateDomain;
            try
            {
                //показываем сплэш
                splash.Show();

                Boolean needReloadWholeTableAndModArtGrp;
                // Формируем список id выделенных товаров
                String text = UIResourceManager.GetString(ConstantDeliver.ExtGrpDeleteSplashLabel);
                splash.SetText(text);
                // The ids come from dgvArtExtGrp's own hidden id column, not from the product
                // grid, so only products already in the alternative group are sent for removal.
                Int32[] selectedArtIds = ConvertListToArray(dgvArtExtGrp.SelectedRows, ArtExtGrpArtIdColumn.Name);
                Int32 extGrpId = extGrpTree.GetCurrentGrpId().Value;

                eguaeFD.Delete(extGrpId, selectedArtIds, out needReloadWholeTableAndModArtGrp);

                // Mirrors the copy path, with SetSignOfExtGrp called with false. A true flag saves
                // and then runs a full Track on this thread, and a false flag reloads both grids
                // through ReloadArtAndModArtGrp.
                if (needReloadWholeTableAndModArtGrp)
                {
                    mainDomain.Save();
                    SetSignOfExtGrp(selectedArtIds, false);
                    dataLoader.Track(true);
                }
                else
                {
                    dataLoader.ReloadArtAndModArtGrp(true);
                }
            }
            catch (ServerPolicyException spex)
            {
                //скрываем сплэш
                splash.Hide();
                //выводим сообщение
                SAMessage.ShowAndLogServerPolicyWarning(this, spex);
            }
            catch (Exception err)
            {
                //скрываем сплэш
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, err);
            }
            finally
            {
                //скрываем сплэш
                splash.Hide();
            }
        }

        /// <summary>
        /// Удаляет все записи из списка товаров альтернативной группы
        /// </summary>
        private void DeleteAllRecords()
        {
            // Проверяем, что список товаров не пуст
            if (dgvArtExtGrp.Rows.Count == 0)
            {
                //сообщаем пользователю, что не выбраны товары
                String errMessage = UIResourceManager.GetString(ConstantDeliver.ExtGrpDeleteAllNoSelectArt);
                // An empty alternative group product grid ends the method with a notice, so the
                // worker is never started with an empty id list.
                SAMessage.ShowInformation(this, errMessage);
                return;
            }

            MethodInvoker mi = new MethodInvoker(_DeleteAllRecords);
            mi.BeginInvoke(null, null);
        }

        /// <summary>
        /// Внутренний метод удаления всех записей альтернативной группы
        /// </summary>
        private void _DeleteAllRecords()
        {
            IExtGrpFormUpdateArtExtGrpDomain eguaeFD = artExtGrpDomain.IUpdateDomain;
            try
            {
                //показываем сплэш
                splash.Show();

                Boolean needReloadWholeTableAndModArtGrp;
                // Формируем список id товаров
                String text = UIResourceManager.GetString(ConstantDeliver.ExtGrpDeleteSplashLabel);
                splash.SetText(text);
                // Every row of dgvArtExtGrp is sent, so the whole content of the alternative group
                // as loaded in the grid is removed in one domain call.
                Int32[] selectedArtIds = ConvertListToArray(dgvArtExtGrp.Rows, ArtExtGrpArtIdColumn.Name);
                Int32 extGrpId = extGrpTree.GetCurrentGrpId().Value;

                eguaeFD.Delete(extGrpId, selectedArtIds, out needReloadWholeTableAndModArtGrp);

                if (needReloadWholeTableAndModArtGrp)
                {
                    mainDomain.Save();
                    SetSignOfExtGrp(selectedArtIds, false);
                    dataLoader.Track(true);
                }
                else
                {
                    dataLoader.ReloadArtAndModArtGrp(true);
                }
            }
            catch (ServerPolicyException spex)
            {
                //скрываем сплэш
                splash.Hide();
                //выводим сообщение
                SAMessage.ShowAndLogServerPolicyWarning(this, spex);
            }
            catch (Exception err)
            {
                //скрываем сплэш
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, err);
            }
            finally
            {
                //скрываем сплэш
                splash.Hide();
            }
        }
        
        /// <summary>
        /// Подготавливает содержимое формы согласно текущих прав доступа
        /// </summary>
        private void ApplyExtGrpRights()
        {
            // Each right controls both the button and the matching context menu item, so the two
            // ways of starting an action are always shown or hidden together.
            IPermissions perms = extGrpDomain.IPermissions;

            bool mayCreate = perms.MayCreate;
            bool mayModify = perms.MayModify;
            bool mayDelete = perms.MayDelete;
            bool mayBrowseDeleted = perms.MayBrowseDeleted;
            bool mayRestore = perms.MayRestore;
            // The filter checkbox has no permission of its own and is set visible here.
            bool mayFilter = true;

            addExtGrpMenuItem.Visible = mayCreate;
            addButton.Visible = mayCreate;
            modifyExtGrpMenuItem.Visible = mayModify;
            modifyButton.Visible = mayModify;
            deleteExtGrpMenuItem.Visible = mayDelete;
            deleteButton.Visible = mayDelete;
            showHideDeletedExtGrpMenuItem.Visible = mayBrowseDeleted;
            showHideButton.Visible = mayBrowseDeleted;
            restoreExtGrpMenuItem.Visible = mayRestore;
            restoreButton.Visible = mayRestore;
            filterCheckBox.Visible = mayFilter;

            // With no action right at all, the whole action box is hidden. The last block below
            // then grows panel1 over the space it leaves.
            if (!(mayCreate || mayModify || mayDelete || mayBrowseDeleted || mayRestore))
            {
                actionGroupBox.Visible = false;
            }

            // The menu separator is shown only when at least one item above it and one below it
            // are visible. MayCreate alone leaves it hidden, while MayCreate together with
            // MayRestore shows it.
            if ((((mayCreate || mayModify) || mayDelete) && (mayBrowseDeleted || mayRestore)))
            {
                extGrpActionSeparatorMenuItem.Visible = true;
            }
            else
            {
                extGrpActionSeparatorMenuItem.Visible = false;
            }

            if (!mayFilter)
            {
                // This would shrink infoGroupBox to end at the bottom of the filter checkbox.
                infoGroupBox.Height = filterCheckBox.Location.Y + filterCheckBox.Height;
            }

            if (!(mayCreate || mayModify || mayDelete || mayBrowseDeleted || mayRestore))
            {
                // panel1 is extended to the bottom of the hidden action box. With the designer
                // sizes this adds 464 − (0 + 464) + 56 = 56, taking the height from 464 to 520.
                // Its four-sided anchoring then keeps that extent when the form is resized.
                panel1.Height += actionGroupBox.Location.Y - (panel1.Location.Y + panel1.Height) + actionGroupBox.Height;
            }
        }

        /// <summary>
        /// Обновляет доступность управляющих элементов на форме.
        /// Внимание вызывать из других потоков
        /// </summary>
        private void UpdateUIElementsState()
        {
            // DataLoader raises its UpdateUIElementsState event from whatever thread runs the
            // load, often a pool thread. Invoke runs the real update on the GUI thread and blocks
            // the caller until it returns, so DataLoader still holds its lock while the controls
            // change.
            if (InvokeRequired)
            {
                MethodInvoker mi = new MethodInvoker(_UpdateUIElementsState);
                Invoke(mi);
                return;
            }
            _UpdateUIElementsState();
        }

        /// <summary>
        /// Обновляет доступность управляющих элементов на форме.
        /// Внимание вызывать из контекста GUI-потока
        /// </summary>
        private void _UpdateUIElementsState()
        {
            // Deleted groups are for viewing and restoring only. Every editing command and all
            // four arrow buttons are disabled, and restore is enabled only when the tree holds at
            // least one group.
            if (deletedGroupsAreShown)
            {
                addButton.Enabled = false;
                addExtGrpMenuItem.Enabled = false;

                deleteButton.Enabled = false;
                deleteExtGrpMenuItem.Enabled = false;

                modifyButton.Enabled = false;
                modifyExtGrpMenuItem.Enabled = false;

                // The same resource text labels the button and the menu item, so both switch
                // together between the show and hide captions.
                String text = UIResourceManager.GetString(ConstantDeliver.ExtGrpUpdateShowDelButtonHideText);
                showHideButton.Text = text;
                showHideDeletedExtGrpMenuItem.Text = text;

                Boolean exthsit = extGrpTree.CountGroups() != 0;
                restoreButton.Enabled = exthsit;
                restoreExtGrpMenuItem.Enabled = exthsit;

                btnCopySelected.Enabled = false;
                btnCopyAll.Enabled = false;

                btnDeleteSelected.Enabled = false;
                btnDeleteAll.Enabled = false;
            }
            else
            {
                // The negated flag is true in this branch, so add is enabled whenever deleted
                // groups are hidden. Modify and delete also need at least one group in the tree.
                addButton.Enabled = !deletedGroupsAreShown;
                addExtGrpMenuItem.Enabled = !deletedGroupsAreShown;

                bool haveGroups = extGrpTree.CountGroups() != 0;
                deleteButton.Enabled = haveGroups;
                deleteExtGrpMenuItem.Enabled = haveGroups;

                modifyButton.Enabled = haveGroups;
                modifyExtGrpMenuItem.Enabled = haveGroups;

                String text = UIResourceManager.GetString(ConstantDeliver.ExtGrpUpdateShowDelButtonShowText);
                showHideButton.Text = text;
                showHideDeletedExtGrpMenuItem.Text = text;

                restoreButton.Enabled = false;
                restoreExtGrpMenuItem.Enabled = false;

                int? extGrpId = extGrpTree.GetCurrentGrpId();

                // The copy arrows need a target alternative group and either a selection (copy
                // selected) or any rows (copy all) in dgvArts. The removal arrows look only at
                // dgvArtExtGrp.
                btnCopySelected.Enabled = dgvArts.AreThereSelectedRows && extGrpId.HasValue;
                btnCopyAll.Enabled = dgvArts.Rows.Count != 0 && extGrpId.HasValue;

                btnDeleteSelected.Enabled = dgvArtExtGrp.AreThereSelectedRows ?
                                                    true : false;
                btnDeleteAll.Enabled = dgvArtExtGrp.Rows.Count != 0;
            }

            // After a rebind a grid can have rows but no current or selected row. The first row is
            // then selected so the grid shows a selection for the arrow buttons to act on. This
            // runs in both modes.
            if (dgvArtExtGrp.CurrentRow == null || !dgvArtExtGrp.AreThereSelectedRows)
            {
                if (dgvArtExtGrp.Rows.Count != 0)
                {
                    dgvArtExtGrp.Rows[0].Selected = true;
                }
            }

            if (dgvArts.CurrentRow == null || !dgvArts.AreThereSelectedRows)
            {
                if (dgvArts.Rows.Count != 0)
                {
                    dgvArts.Rows[0].Selected = true;
                }
            }

            Int32? curExtGrpId = extGrpTree.GetCurrentGrpId();
            // The label shows the current alternative group id as a number, and is emptied when no
            // node is selected.
            lblExtGrpId.Text = curExtGrpId.HasValue ? curExtGrpId.Value.ToString() : string.Empty;
        }

        /// <summary>
        /// Инициализирует компоненты формы с данными которые использует доменная
        /// модель
        /// </summary>
        private void InitializeUIElements()
        {
            // The trees are told which source columns hold the id, parent id, name and delete
            // flag, and on this tree also the trading area. The names come from the Show domains.
            // The constructor calls this before Load, so the columns are set before any DataSource
            // arrives.
            extGrpTree.BeginUpdate();

            extGrpTree.SareaIdColumnName = showExtGrpDomain.ExtGrpSareaIdColumnName;
            extGrpTree.GroupDelflagNameColumnName = showExtGrpDomain.ExtGrpDelflagColumnName;
            extGrpTree.GroupIdColumnName = showExtGrpDomain.ExtGrpExtGrpIdColumnName;
            extGrpTree.GroupNameColumnName = showExtGrpDomain.ExtGrpExtGrpNameColumnName;
            extGrpTree.ParentGroupIdColumnName = showExtGrpDomain.ExtGrpParentGrpIdColumnName;
            extGrpTree.TreeIsOneLevel = false;
            // Only the alternative group tree gets the action menu. grpTree has no context menu
            // and uses right clicks only to select.
            extGrpTree.ContextMenu = modeGrpContextMenu;

            extGrpTree.EndUpdate();

            grpTree.BeginUpdate();

            grpTree.GroupDelflagNameColumnName = showGrpDomain.GrpDelflagColumnName;
            grpTree.GroupIdColumnName = showGrpDomain.GrpIdColumnName;
            grpTree.ParentGroupIdColumnName = showGrpDomain.ParentGrpIdColumnName;
            grpTree.GroupNameColumnName = showGrpDomain.GrpNameColumnName;
            // grpTree is given no trading-area column and no SareaId, unlike extGrpTree.
            grpTree.TreeIsOneLevel = false;

            grpTree.EndUpdate();


            ArtArtNameColumn.DataPropertyName = showArtDomain.ArtNameColumnName;
            ArtArtCodeColumn.DataPropertyName = showArtDomain.ArtCodeColumnName;
            ArtArtIdColumn.DataPropertyName = showArtDomain.ArtIdColumnName;
            // With AutoGenerateColumns off, binding a Source keeps only the three designer
            // columns, matched by DataPropertyName, instead of adding a column for every source
            // field.
            dgvArts.AutoGenerateColumns = false;

            // Both grids use the same selection colour from Consts and a row height of 18 pixels,
            // set on the row template so rows created by later bindings get it.
            dgvArts.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
            dgvArts.RowTemplate.Height = 18;


            ArtExtGrpArtNameColumn.DataPropertyName = showArtExtGrpDomain.ArtNameColumnName;
            ArtExtGrpArtCodeColumn.DataPropertyName = showArtExtGrpDomain.ArtCodeColumnName;
            ArtExtGrpArtIdColumn.DataPropertyName = showArtExtGrpDomain.ArtIdColumnName;
            dgvArtExtGrp.AutoGenerateColumns = false;
            dgvArtExtGrp.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
            dgvArtExtGrp.RowTemplate.Height = 18;
        }

        /// <summary>
        /// Конвертирует список DataGridViewRows в массив int[] для указанного столбца
        /// </summary>
        private int[] ConvertListToArray(System.Collections.IList list, string idColumnName)
        {
            // Builds one id per row in list order. An empty list gives an empty array, and ids 5,
            // 9 and 12 give [5, 9, 12]. Each element must be a DataGridViewRow and each cell value
            // a boxed int, otherwise the casts throw and the caller's catch reports the error.
            int listCount = list.Count;
            int[] result = new int[listCount];

            for (int i = 0; i < listCount; i++)
            {
                DataGridViewRow row = (DataGridViewRow)list[i];
                int id = (int)row.Cells[idColumnName].Value;
                result[i] = id;
            }

            return result;
        }
        #endregion

        #region Events
        /// <summary>
        /// Обработчик события загрузки формы
        /// </summary>
        private void ExtGrpForm_Load(object sender, EventArgs e)
        {
            // Starts the first full load on a pool thread and returns, so the form appears at once
            // while DataLoader shows the splash.
            dataLoader.LoadData();
        }

        /// <summary>
        /// Detaches every handler the constructor attached. Each -= builds a new delegate to the
        /// same method on this instance, which removes the matching subscription because delegates
        /// compare by target and method. The grids are then unbound before mainDomain.Clear so
        /// neither grid is still bound to a domain Source when it is cleared.
        /// </summary>
        private void ExtGrpForm_Closing(object sender, FormClosingEventArgs e)
        {
            #region События домена
            mainDomain.NeedToUpdateDBOperationInformation -= new
                InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            extGrpDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(extGrpDomain_SourceUpdatingWasStarted);
            extGrpDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(extGrpDomain_SourceUpdatingWasFinished);
            extGrpDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(extGrpDomain_InterfaceNeedToUpdateSource);
            extGrpDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(extGrpDomain_NeedToUpdateDBOperationInformation);

            grpDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(grpDomain_SourceUpdatingWasStarted);
            grpDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(grpDomain_SourceUpdatingWasFinished);
            grpDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(grpDomain_InterfaceNeedToUpdateSource);
            grpDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(grpDomain_NeedToUpdateDBOperationInformation);

            artDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(artDomain_SourceUpdatingWasStarted);
            artDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(artDomain_SourceUpdatingWasFinished);
            artDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(artDomain_InterfaceNeedToUpdateSource);
            artDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(artDomain_NeedToUpdateDBOperationInformation);

            artExtGrpDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(artExtGrpDomain_SourceUpdatingWasStarted);
            artExtGrpDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(artExtGrpDomain_SourceUpdatingWasFinished);
            artExtGrpDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(artExtGrpDomain_InterfaceNeedToUpdateSource);
            artExtGrpDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(artExtGrpDomain_NeedToUpdateDBOperationInformation);
            #endregion

            #region События вспомогательных классов
            dataLoader.LoadGrpTable -= new GrpDirLoader(dataLoader_LoadGrpTable);
            dataLoader.LoadExtGrpTable -= new ExtGrpDirLoader(dataLoader_LoadExtGrpTable);
            dataLoader.LoadArtExtGrpTable -= new ArtExtGrpDirLoader(dataLoader_LoadArtExtGrpTable);
            dataLoader.LoadArtTable -= new ArtDirLoader(dataLoader_LoadArtTable);
            dataLoader.LoadCutArtTable -= new CutArtDirLoader(dataLoader_LoadCutArtTable);
            dataLoader.CheckAreDeletedRecordShown -= new DeletedRecordAreShownChecker(dataLoader_CheckAreDeletedRecordShown);
            dataLoader.GetCutArtFilterState -= new CutArtFilterStateRecipient(dataLoader_GetCutArtFilterState);
            dataLoader.GetGrpId -= new GrpIdRecipient(dataLoader_GetGrpId);
            dataLoader.GetExtGrpId -= new ExtGrpIdRecipient(dataLoader_GetExtGrpId);
            dataLoader.ClearArtGrid -= new EventHandler(dataLoader_ClearArtGrid);
            dataLoader.ClearArtExtGrpGrid -= new EventHandler(dataLoader_ClearArtExtGrpGrid);
            dataLoader.UpdateUIElementsState -= new MethodInvoker(dataLoader_UpdateUIElementsState);
            dataLoader.GetSAreaId -= new SAreaIdRecipient(dataLoader_GetSAreaId);
            dataLoader.ShowSplash -= new MethodInvoker(dataLoader_ShowSplash);
            dataLoader.HideSplash -= new MethodInvoker(dataLoader_HideSplash);
            #endregion

            dgvArtExtGrp.DataSource = null;
            dgvArts.DataSource = null;

            mainDomain.Clear();
        }

        /// <summary>
        /// Divides the box's client width between the panes with integer division before
        /// Convert.ToInt32. A width of 712 gives 712 / 6 = 118 for each tree and 712 / 3 = 237 for
        /// each product grid.
        /// </summary>
        private void infoGroupBox_Resize(object sender, EventArgs e)
        {
            GroupBox sender_ = (GroupBox)sender;
            Size size = sender_.ClientSize;

            int width = Convert.ToInt32(size.Width / 6);
            extGrpPanel.Width = width;
            width = Convert.ToInt32(size.Width / 3);
            dgvArts.Width = dgvArtExtGrp.Width = width;
            width = Convert.ToInt32(size.Width / 6);
            grpTree.Width = width;
        }

        /// <summary>
        /// Progress texts from any domain go straight to the splash label, from the thread that
        /// raises them.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        #region Обработчики событий интерфейса extGrpDomain
        private void extGrpDomain_SourceUpdatingWasStarted()
        {
            // Domain events arrive on the domain's own thread. Invoke runs the GUI-side method on
            // the GUI thread and blocks the domain until it returns, so started, finished and
            // refresh steps cannot overlap on the controls.
            MethodInvoker mi = UpdatingExtGrpTableWasStarted;
            Invoke(mi);
        }

        private void extGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker mi = UpdatingExtGrpTableWasFinished;
            Invoke(mi);
        }

        private void extGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        private void extGrpDomain_InterfaceNeedToUpdateSource()
        {
            // The domain asks for its shown data to be refreshed. UpdateExtGrpSource rebinds the
            // tree only when UpdateSource reports a change.
            MethodInvoker mi = UpdateExtGrpSource;
            Invoke(mi);
        }
        #endregion //Обработчики событий интерфейса extGrpDomain

        #region Обработчики событий интерфейса grpDomain
        private void grpDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker mi = UpdatingGrpTableWasStarted;
            Invoke(mi);
        }

        private void grpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker mi = UpdatingGrpTableWasFinished;
            Invoke(mi);
        }

        private void grpDomain_InterfaceNeedToUpdateSource()
        {
            // The group-domain refresh. UpdateGrpSource may also start a background Track after
            // rebinding.
            MethodInvoker mi = UpdateGrpSource;
            Invoke(mi);
        }

        private void grpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }
        #endregion //Обработчики событий интерфейса grpDomain

        #region Обработчики событий интерфейса artDomain
        private void artDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker mi = UpdatingArtTableWasStarted;
            // Unbinds dgvArts on the GUI thread before the product source is rebuilt.
            Invoke(mi);
        }

        private void artDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker mi = UpdatingArtTableWasFinished;
            Invoke(mi);
        }

        private void artDomain_InterfaceNeedToUpdateSource()
        {
            // The product-domain refresh, which starts a Track when the source changed.
            MethodInvoker mi = UpdateArtSource;
            Invoke(mi);
        }

        private void artDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }
        #endregion //Обработчики событий интерфейса artDomain

        #region Обработчики событий интерфейса artExtGrpDomain
        private void artExtGrpDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker mi = UpdatingArtExtGrpTableWasStarted;
            Invoke(mi);
        }

        private void artExtGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker mi = UpdatingArtExtGrpTableWasFinished;
            // Binds dgvArtExtGrp to the rebuilt source on the GUI thread.
            Invoke(mi);
        }

        private void artExtGrpDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker mi = UpdateArtExtGrpSource;
            Invoke(mi);
        }

        private void artExtGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }
        #endregion //Обработчики событий интерфейса artExtGrpDomain

        private void extGrpTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only selections made by keyboard or mouse trigger a Track. Selections set in code,
            // for example while a tree is rebound to a new DataSource, arrive with another
            // TreeViewAction and are ignored, so rebinding does not start a reload.
            if ((e.Action == TreeViewAction.ByKeyboard) || (e.Action == TreeViewAction.ByMouse))
            {
                dataLoader.Track(false);
            }
        }

        private void extGrpTree_DoubleClick(object sender, EventArgs e)
        {
            // A double click follows the current mode. In deleted view it restores, otherwise it
            // modifies, and in each case only with the matching permission.
            if (deletedGroupsAreShown)
            {
                if (extGrpDomain.IPermissions.MayRestore)
                {
                    RestoreExtGrp();
                }
            }
            else
            {
                if (extGrpDomain.IPermissions.MayModify)
                {
                    ModifyExtGrp();
                }
            }
        }

        private void grpTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if ((e.Action == TreeViewAction.ByKeyboard) || (e.Action == TreeViewAction.ByMouse))
            {
                dataLoader.Track(false);
            }
        }

        private void grpTree_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click first selects the node under the cursor and starts a Track. The
            // products and buttons then match the node that was clicked, not the one that was
            // selected before.
            if (e.Button == MouseButtons.Right)
            {
                TreeView sender_ = (TreeView)sender;
                TreeNode node = sender_.GetNodeAt(e.X, e.Y);
                if (node != null)
                {
                    sender_.SelectedNode = node;
                    dataLoader.Track(false);
                }
            }
        }

        /// <summary>
        /// The buttons and the context menu items call the same methods. Checks, confirmation and
        /// background work live only in those methods.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            AddExtGrp();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteExtGrp();
        }

        private void modifyButton_Click(object sender, EventArgs e)
        {
            ModifyExtGrp();
        }

        private void showHideButton_Click(object sender, EventArgs e)
        {
            ShowHideDeletedExtGrps();
        }

        private void restoreButton_Click(object sender, EventArgs e)
        {
            RestoreExtGrp();
        }

        private void addExtGrpMenuItem_Click(object sender, EventArgs e)
        {
            AddExtGrp();
        }

        private void deleteExtGrpMenuItem_Click(object sender, EventArgs e)
        {
            DeleteExtGrp();
        }

        private void modifyExtGrpMenuItem_Click(object sender, EventArgs e)
        {
            ModifyExtGrp();
        }

        private void showHideDeletedExtGrpMenuItem_Click(object sender, EventArgs e)
        {
            ShowHideDeletedExtGrps();
        }

        private void restoreExtGrpMenuItem_Click(object sender, EventArgs e)
        {
            RestoreExtGrp();
        }

        /// <summary>
        /// The arrow buttons: "&lt;" and "&lt;&lt;" copy selected or all products into the
        /// alternative group, and "&gt;" and "&gt;&gt;" remove selected or all products from it.
        /// </summary>
        private void btnCopySelected_Click(object sender, EventArgs e)
        {
            CopySelectedRecords();
        }

        private void btnDeleteSelected_Click(object sender, EventArgs e)
        {
            DeleteSelectedRecords();
        }

        private void btnCopyAll_Click(object sender, EventArgs e)
        {
            CopyAllRecords();
        }

        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            DeleteAllRecords();
        }

        private void filterCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox sender_ = (CheckBox)sender;
            // Toggling the filter only starts a Track. DataLoader reads the new state itself and,
            // when it differs from the stored one, rebuilds dgvArts either cut by the current
            // alternative group or in full.
            dataLoader.Track(false);
        }
        #endregion

        #region Обработчики событий вспомогательных классов

        #region Обработчики событий класса dataLoader
        private void dataLoader_LoadGrpTable(object sender)
        {
            // Each load request from DataLoader is forwarded to the matching Show domain. The
            // domain then raises its start, finish and refresh events, which the handlers above
            // marshal to the GUI thread.
            showGrpDomain.LoadData();
        }

        private void dataLoader_LoadExtGrpTable(object sender)
        {
            showExtGrpDomain.LoadData();
        }

        private void dataLoader_LoadArtExtGrpTable(object sender, ArtExtGrpDirLoaderEventArgs args)
        {
            // ArtExtGrpDirLoaderEventArgs also carries the deleted flag, but only the alternative
            // group id is passed to the domain here.
            showArtExtGrpDomain.LoadData(args.ExtGrpId);
        }

        private void dataLoader_LoadArtTable(object sender, ArtDirLoaderEventArgs args)
        {
            showArtDomain.LoadData(args.GroupId);
        }

        private void dataLoader_LoadCutArtTable(object sender, CutArtDirLoaderEventArgs args)
        {
            // The cut load receives the ordinary group and the current alternative group id, which
            // may be null when no alternative group is selected.
            showArtDomain.LoadDataAndSightData(args.GroupId, args.ExtGrpId);
        }

        private void dataLoader_CheckAreDeletedRecordShown(object sender, DeletedRecordAreShownCheckerArgs args)
        {
            // The request handlers fill the args object DataLoader passes in. DataLoader reads the
            // value back after the call, keeping its default when no handler is attached.
            args.Shown = deletedGroupsAreShown;
        }

        private void dataLoader_GetCutArtFilterState(object sender, CutArtFilterStateRecipientArgs args)
        {
            // The Checked value is read through ControlHelper.GetPropertyValue rather than the
            // property itself. This handler runs on whichever thread DataLoader is on, often a
            // pool thread.
            args.Checked = ControlHelper.GetPropertyValue<Boolean, CheckBox>(filterCheckBox, "Checked");
        }

        private void dataLoader_GetSAreaId(object sender, SAreaIdRecipientArgs args)
        {
            args.SAreaId = currentSareaId;
        }

        private void dataLoader_GetGrpId(object sender, GrpIdRecipientArgs args)
        {
            // Both id requests read the current node of the corresponding tree. The result is null
            // when no node is selected, which makes DataLoader clear the matching grid.
            args.GrpId = grpTree.GetCurrentGrpId();
        }

        private void dataLoader_GetExtGrpId(object sender, ExtGrpIdRecipientArgs args)
        {
            args.ExtGrpId = extGrpTree.GetCurrentGrpId();
        }

        private void dataLoader_ClearArtExtGrpGrid(object sender, EventArgs e)
        {
            // The grids are unbound through ControlHelper.SetPropertyValue, since ClearArtGrid and
            // ClearArtExtGrpGrid are raised from DataLoader's thread.
            ControlHelper.SetPropertyValue<DataGridView, object>(dgvArtExtGrp, "DataSource", null);
        }

        private void dataLoader_ClearArtGrid(object sender, EventArgs e)
        {
            ControlHelper.SetPropertyValue<DataGridView, object>(dgvArts, "DataSource", null);
        }

        private void dataLoader_UpdateUIElementsState()
        {
            UpdateUIElementsState();
        }

        private void dataLoader_ShowSplash()
        {
            // DataLoader shows and hides the same splash the action workers use, so a refresh
            // queued by an action can show it again after that action's finally has hidden it.
            splash.Show();
        }

        private void dataLoader_HideSplash()
        {
            splash.Hide();
        }
        #endregion //Обработчики событий класса dataLoader
        #endregion

        #region DragDrop
        /// <summary>
        /// Drag state for moving alternative groups. These fields are set on mouse down and drag
        /// over, and reset on mouse up.
        /// </summary>
        private Rectangle dragBoxFromMouseDown;
        private Point screenOffset;
        private Int32? dragGroupId;
        private Int32? dropGroupId;

        private void extGrpTree_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click selects the node under the cursor and refreshes, so the context menu
            // acts on that node. This mirrors the same code on grpTree.
            if (e.Button == MouseButtons.Right)
            {
                TreeView sender_ = (TreeView)sender;
                TreeNode node = sender_.GetNodeAt(e.X, e.Y);
                if (node != null)
                {
                    sender_.SelectedNode = node;
                    dataLoader.Track(false);
                }
            }

            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // A left press remembers the group under the cursor as a drag candidate. When the
                // press is not on a group, the empty rectangle keeps MouseMove from starting a
                // drag.
                dragGroupId = extGrpTree.GetCurrentGrpIdAt(new Point(e.X, e.Y));

                if (dragGroupId.HasValue)
                {
                    Size dragSize = SystemInformation.DragSize;
                    // The drag box is centred on the press point. With a 4×4 DragSize and a press
                    // at (50, 30) it spans (48, 28) to (52, 32), and a drag starts only once the
                    // mouse leaves it.
                    dragBoxFromMouseDown = new Rectangle(
                        new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                }
                else
                {
                    dragBoxFromMouseDown = Rectangle.Empty;
                }
            }
        }

        private void extGrpTree_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held, a candidate exists and the pointer
            // has left the drag box, so ordinary clicks and small jitters still just select.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left &&
                dragBoxFromMouseDown != Rectangle.Empty &&
                !dragBoxFromMouseDown.Contains(e.X, e.Y) && dragGroupId.HasValue)
            {
                // The working-area origin is stored for QueryContinueDrag. DoDragDrop carries the
                // group id as a boxed Int32 and does not return until the drag ends.
                screenOffset = SystemInformation.WorkingArea.Location;
                extGrpTree.DoDragDrop(dragGroupId.Value, DragDropEffects.All);
            }
        }

        private void extGrpTree_DragOver(object sender, DragEventArgs e)
        {
            // Only Int32 payloads are accepted, which is what extGrpTree_MouseMove sends. Anything
            // else shows the no-drop cursor.
            if (!e.Data.GetDataPresent(typeof(Int32)))
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // DragEventArgs gives screen coordinates, so they are converted to tree client
            // coordinates before looking up the group under the pointer.
            dropGroupId = extGrpTree.GetCurrentGrpIdAt(extGrpTree.PointToClient(new Point(e.X, e.Y)));

            // A drop is refused on empty space, on the dragged group itself, or on any group that
            // has the dragged group among its parents. For example, dragging A onto C whose
            // parents are B and A is refused, because A cannot become a child of its own
            // descendant.
            if (!(dropGroupId.HasValue && dragGroupId.HasValue && (dropGroupId != dragGroupId) && !extGrpTree.GetParentGroups(dropGroupId.Value).Contains(dragGroupId.Value)))
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            e.Effect = DragDropEffects.Move;
        }

        private void extGrpTree_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(Int32)))
            {
                Int32 grpId = (Int32)e.Data.GetData(typeof(Int32));
                // Move is set in DragOver only for a valid target, and dropGroupId holds the last
                // target checked there. The payload id is compared with it once more before the
                // parent change is queued.
                if ((e.Effect == DragDropEffects.Move) && dropGroupId.HasValue && (grpId != dropGroupId))
                {
                    SetGroupParent(grpId, dropGroupId.Value);
                }
            }
        }

        private void extGrpTree_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse clears all drag state, so the next press starts fresh and a
            // stale target cannot be reused.
            dragBoxFromMouseDown = Rectangle.Empty;
            dragGroupId = null;
            dropGroupId = null;
        }

        private void extGrpTree_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            GroupTreeControlEx gtc = sender as GroupTreeControlEx;
            if (gtc != null)
            {
                Form form = gtc.FindForm();
                // The drag is cancelled once the pointer, shifted by the working-area origin
                // stored when the drag began, moves outside the form's desktop bounds. A group can
                // only be dropped inside this window.
                if ((Control.MousePosition.X - screenOffset.X < form.DesktopBounds.Left) ||
                    (Control.MousePosition.X - screenOffset.X > form.DesktopBounds.Right) ||
                    (Control.MousePosition.Y - screenOffset.Y < form.DesktopBounds.Top) ||
                    (Control.MousePosition.Y - screenOffset.Y > form.DesktopBounds.Bottom))
                {
                    e.Action = DragAction.Cancel;
                }
            }
        }
        #endregion

        #region Nested types
        /// <summary>
        /// Signature of _SetGroupParent, used for its asynchronous BeginInvoke in SetGroupParent.
        /// </summary>
        private delegate void SetGroupParentDelegate(Int32 grpId, Int32 parentGrpId);
        private delegate Int32? GetIdDelegate();
        private delegate void SetSignOfExtGrpDlegate(int[] artIds, Boolean sign);

        #region Вспомогательный класс для группового построения списка записей
        /// <summary>
        /// Event signatures for DataLoader. The Loader delegates ask the form to load a table, and
        /// the Recipient and Checker delegates pass a mutable args object the form fills with a
        /// value.
        /// </summary>
        private delegate void GrpDirLoader(Object sender);
        private delegate void ExtGrpDirLoader(Object sender);
        private delegate void ArtExtGrpDirLoader(Object sender, ArtExtGrpDirLoaderEventArgs args);
        private delegate void ArtDirLoader(Object sender, ArtDirLoaderEventArgs args);
        private delegate void CutArtDirLoader(Object sender, CutArtDirLoaderEventArgs args);
        private delegate void CutArtFilterStateRecipient(object sender, CutArtFilterStateRecipientArgs args);
        private delegate void DeletedRecordAreShownChecker(object sender, DeletedRecordAreShownCheckerArgs args);
        private delegate void SAreaIdRecipient(Object sender, SAreaIdRecipientArgs args);
        private delegate void GrpIdRecipient(object sender, GrpIdRecipientArgs args);
        private delegate void ExtGrpIdRecipient(object sender, ExtGrpIdRecipientArgs args);

        /// <summary>
        /// Immutable arguments for a load request. The values are fixed in the constructor and
        /// exposed read-only.
        /// </summary>
        private class ArtExtGrpDirLoaderEventArgs : EventArgs
        {
            private readonly Int32 extGrpId;
            private readonly Boolean deletedRecordsAreShown;

            public ArtExtGrpDirLoaderEventArgs(Int32 extGrpId, Boolean deletedRecordsAreShown)
            {
                this.extGrpId = extGrpId;
                this.deletedRecordsAreShown = deletedRecordsAreShown;
            }
            public int ExtGrpId
            {
                get { return extGrpId; }
            }
            public Boolean DeletedRecordsAreShown
            {
                get { return deletedRecordsAreShown; }
            }
        }

        private class ArtDirLoaderEventArgs : EventArgs
        {
            private readonly Int32 groupId;

            public ArtDirLoaderEventArgs(Int32 groupId)
            {
                this.groupId = groupId;
            }
            public int GroupId
            {
                get { return groupId; }
            }
        }

        private class CutArtDirLoaderEventArgs : EventArgs
        {
            private readonly Int32 groupId;
            private readonly Int32? extGrpId;

            /// <summary>
            /// ExtGrpId is nullable because the cut load may be requested while no alternative
            /// group is selected.
            /// </summary>
            public CutArtDirLoaderEventArgs(Int32 groupId, Int32? extGrpId)
            {
                this.groupId = groupId;
                this.extGrpId = extGrpId;
            }
            public int GroupId
            {
                get { return groupId; }
            }
            public Int32? ExtGrpId
            {
                get { return extGrpId; }
            }
        }

        private class CutArtFilterStateRecipientArgs : EventArgs
        {
            /// <summary>
            /// Mutable reply object. DataLoader creates it with false, and the form's handler
            /// writes the checkbox state into Checked.
            /// </summary>
            private Boolean _checked;
            public CutArtFilterStateRecipientArgs(Boolean _checked)
            {
                this._checked = _checked;
            }
            public Boolean Checked
            {
                get { return _checked; }
                set { _checked = value; }
            }
        }

        private class DeletedRecordAreShownCheckerArgs : EventArgs
        {
            /// <summary>
            /// Reply object for the deleted-groups flag, defaulting to false when no handler
            /// answers.
            /// </summary>
            private Boolean shown;

            public DeletedRecordAreShownCheckerArgs(Boolean shown)
            {
                this.shown = shown;
            }
            public Boolean Shown
            {
                get { return shown; }
                set { shown = value; }
            }
        }

        private class SAreaIdRecipientArgs : EventArgs
        {
            /// <summary>
            /// Reply objects for ids start as null, so an unanswered request reads as no trading
            /// area or no selection.
            /// </summary>
            private Int32? sAreaId;
            public SAreaIdRecipientArgs()
            {
                sAreaId = null; 
            }
            public Int32? SAreaId
            {
                get { return sAreaId; }
                set { sAreaId = value; }
            }
        }

        private class GrpIdRecipientArgs : EventArgs
        {
            private Int32? grpId;
            public GrpIdRecipientArgs()
            {
                grpId = null; 
            }
            public Int32? GrpId
            {
                get { return grpId; }
                set { grpId = value; }
            }
        }

        private class ExtGrpIdRecipientArgs : EventArgs
        {
            private Int32? extGrpId;
            public ExtGrpIdRecipientArgs()
            {
                extGrpId = null; 
            }
            public Int32? ExtGrpId
            {
                get { return extGrpId; }
                set { extGrpId = value; }
            }
        }

        /// <summary>
        /// Класс, отвечающий за построение списка групп при их обновлении.
        /// В обязанности класса также входит сохранение и проверка состояния
        /// последних настроек формы.
        /// </summary>
        private class DataLoader
        {
            /// <summary>
            /// Remembers what the last load or Track applied: trading area, alternative group,
            /// ordinary group, deleted flag and filter state. The properties are write-only, and
            /// comparison happens through the Is...Changed methods.
            /// </summary>
            private class ExtGrpFormElementStateHolder
            {
                private Int32? sareaId;
                private Int32? extGrpId;
                private Int32? grpId;
                private Boolean deletedRecordsAreShown;
                private Boolean extGrpArtsAreHiddenInArtList;

                public ExtGrpFormElementStateHolder()
                {
                    sareaId = null;
                    extGrpId = null;
                    grpId = null;
                    deletedRecordsAreShown = false;
                    extGrpArtsAreHiddenInArtList = false;
                }

                #region SetMethods
                public Int32? SareaId 
                {
                    set { this.sareaId = value; } 
                }
                public Int32? ExtGrpId 
                {
                    set { this.extGrpId = value; } 
                }
                public Int32? GrpId
                {
                    set { this.grpId = value; }
                }
                public Boolean DeletedRecordsAreShown
                {
                    set { this.deletedRecordsAreShown = value; }
                }
                public Boolean ExtGrpArtsAreHiddenInArtList
                {
                    set { this.extGrpArtsAreHiddenInArtList = value; }
                }
                #endregion

                #region IsMethods
                public Boolean IsSareaIdChanged(Int32? newSareaId)
                {
                    // Lifted nullable equality: null against null counts as unchanged, null
                    // against a value counts as changed, and two values compare by number.
                    return !(this.sareaId == newSareaId);
                }
                public Boolean IsExtGrpIdChanged(Int32? newExtGrpId)
                {
                    return !(this.extGrpId == newExtGrpId);
                }
                public Boolean IsGrpIdChanged(Int32? newGrpId)
                {
                    return !(this.grpId == newGrpId);
                }
                public Boolean IsDeletedRecordsAreShownChanged(Boolean newDeletedRecordsAreShown)
                {
                    return !(this.deletedRecordsAreShown == newDeletedRecordsAreShown);
                }
                public Boolean IsExtGrpArtsAreHiddenInArtListChanged(Boolean newExtGrpArtsAreHiddenInArtList)
                {
                    return !(this.extGrpArtsAreHiddenInArtList == newExtGrpArtsAreHiddenInArtList);
                }
                #endregion
            }

            /// <summary>
            /// The state holder is read and written only inside lock(objLock), so overlapping
            /// Track, LoadData and Reload calls from several pool threads are applied one at a
            /// time.
            /// </summary>
            private ExtGrpFormElementStateHolder formPrevStateHolder;
            private readonly Object objLock;


            /// <summary>
            /// Создаёт экземпляр класса <see cref="DataLoader"/>.
            /// </summary>
            public DataLoader()
            {
                formPrevStateHolder = new ExtGrpFormElementStateHolder();
                objLock = new Object();
            }

            #region Events
            /// <summary>
            /// Load events ask the form to fill tables, Clear events unbind grids, and Get and
            /// Check events pull current UI state. The splash and UI-state events drive the form
            /// around each pass.
            /// </summary>
            public event GrpDirLoader LoadGrpTable;
            public event ExtGrpDirLoader LoadExtGrpTable;
            public event ArtExtGrpDirLoader LoadArtExtGrpTable;
            public event ArtDirLoader LoadArtTable;
            public event CutArtDirLoader LoadCutArtTable;

            public event EventHandler ClearArtGrid;
            public event EventHandler ClearArtExtGrpGrid;

            public event SAreaIdRecipient GetSAreaId;
            public event ExtGrpIdRecipient GetExtGrpId;
            public event GrpIdRecipient GetGrpId;
            public event CutArtFilterStateRecipient GetCutArtFilterState;
            public event DeletedRecordAreShownChecker CheckAreDeletedRecordShown;

            public event MethodInvoker UpdateUIElementsState;

            public event MethodInvoker ShowSplash;
            public event MethodInvoker HideSplash;
            #endregion

            #region Нестатические методы

            public void LoadData()
            {
                // Runs the full initial load on a pool thread through BeginInvoke, without
                // EndInvoke.
                MethodInvoker mi = new MethodInvoker(_LoadData);
                mi.BeginInvoke(null, null);
            }
            private void _LoadData()
            {
                try
                {
                    lock (objLock)
                    {
                        Thread.Sleep(150);

                        //показываем сплэш
                        OnShowSplash();

                        // Both group tables load first. The product loads below depend on the
                        // selections the trees hold after that load.
                        OnLoadGrpTable();
                        OnLoadExtGrpTable();

                        Int32? extGrpId = OnGetExtGrpId();

                        if (extGrpId.HasValue)
                        {
                            // At initial load the alternative group products are requested with
                            // the deleted flag false, and the ordinary group products always load
                            // unfiltered, never through the cut load.
                            OnLoadArtExtGrpTable(extGrpId.Value, false);
                        }

                        Int32? grpId = OnGetGrpId();

                        if (grpId.HasValue)
                        {
                            OnLoadArtTable(grpId.Value);
                        }

                        // The applied state is recorded so the next Track compares against it. The
                        // trading area, flag and filter are read from the form only at this point,
                        // after the loads.
                        formPrevStateHolder.SareaId = OnGetSAreaId();
                        formPrevStateHolder.ExtGrpId = extGrpId;
                        formPrevStateHolder.GrpId = grpId;
                        formPrevStateHolder.DeletedRecordsAreShown = OnCheckAreDeletedRecordShown();
                        formPrevStateHolder.ExtGrpArtsAreHiddenInArtList = OnGetCutArtFilterState();

                        //обновляем доступность элементов на форме
                        OnUpdateUIElementsState();
                    }
                }
                finally
                {
                    //скрываем сплэш                                                          
                    OnHideSplash();
                }
            }


            /// <summary>
            /// With wait true the pass runs on the calling thread and returns when it is done. With
            /// wait false it is queued to a pool thread. In both cases the pass blocks on objLock
            /// while another pass is running.
            /// </summary>
            public void Track(Boolean wait)
            {
                MethodInvoker mi = new MethodInvoker(_Track);
                if (wait)
                {
                    mi();
                }
                else
                {
                    mi.BeginInvoke(null, null);
                }
            }
            private void _Track()
            {
                try
                {
                    lock (objLock)
                    {
                        Boolean newDelRecsAreShown = OnCheckAreDeletedRecordShown();
                        Int32? newSareaId = OnGetSAreaId();
                        // A change of trading area or of the deleted flag is the only reason to
                        // reload the alternative group table. For example, toggling the flag from
                        // false to true makes this true and triggers one alternative group reload.
                        Boolean sareaIdOrDelRecAreShownPropertyHaveChanged =
                            formPrevStateHolder.IsDeletedRecordsAreShownChanged(newDelRecsAreShown) ||
                            formPrevStateHolder.IsSareaIdChanged(newSareaId);
                        //если изменились значения флага отображения удалённых записей
                        //                          или кода торговой площадки
                        //надо произвести перезагрузку таблицы альтернативных групп и 
                        //                                объединённых групп
                        if (sareaIdOrDelRecAreShownPropertyHaveChanged)
                        {
                            //показываем сплэш
                            OnShowSplash();
                            OnLoadExtGrpTable();
                        }


                        // The alternative group is read after that possible reload, so the id
                        // reflects the tree after rebinding.
                        Int32? newExtGrpId = OnGetExtGrpId();
                        //если не выбрана альтернативная группа или
                        //                          поменялся флаг отображения
                        //                                                     удалённых записей
                        //таблица артикулов объединённой группы очищается
                        if (!newExtGrpId.HasValue || newDelRecsAreShown)
                        {
                            // With no alternative group, or while deleted groups are shown, the
                            // alternative group's product grid is cleared whether or not the
                            // selection changed.
                            OnClearArtExtGrpGrid();
                        }
                        //если была выбрана другая альтернативная группа
                        //                          или
                        //                   чекбокс который запрещает отображать товары
                        //                           входящие в альтернативную группу поменял состояние
                        //перезагружаем таблицу артикулов (и грида)
                        else if (formPrevStateHolder.IsExtGrpIdChanged(newExtGrpId))
                        {
                            //показываем сплэш
                            OnShowSplash();
                            // Otherwise the grid reloads only when the selected alternative group
                            // differs from the stored one. Reselecting the same group reloads
                            // nothing here.
                            OnLoadArtExtGrpTable(newExtGrpId.Value, newDelRecsAreShown);
                        }


                        Int32? newGrpId = OnGetGrpId();
                        Boolean newExtGrpArtsAreHiddenInArtList = OnGetCutArtFilterState();

                        //если не выбрана группа, очищаем таблицу товаров
                        if (!newGrpId.HasValue)
                        {
                            // Without a selected ordinary group the product grid is cleared.
                            OnClearArtGrid();
                        }
                        //если была выбрана другая группа,
                        //   выделен другой альтернативная группа  или
                        //   чекбокс который запрещает отображать товары
                        //    входящие в альтернативную группу поменял состояние
                        else
                        {
                            // The product list is rebuilt when the ordinary group changed or the
                            // filter changed. A change of alternative group also counts, but only
                            // while the filter is on. With the filter off, picking another
                            // alternative group leaves dgvArts untouched; with it on, the cut list
                            // is rebuilt against the new group.
                            Boolean needRebuildArtList = formPrevStateHolder.IsGrpIdChanged(newGrpId) ||
                                                         formPrevStateHolder.IsExtGrpArtsAreHiddenInArtListChanged(newExtGrpArtsAreHiddenInArtList) ||
                                                         (formPrevStateHolder.IsExtGrpIdChanged(newExtGrpId) && newExtGrpArtsAreHiddenInArtList);

                            //перезагружаем таблицу артикулов (и грида)
                            if (needRebuildArtList)
                            {
                                OnShowSplash();

                                // Если чекбокс, который запрещает отображать товары
                                //                входящие в текущую альтернативную группу,
                                //                установлен - загружаем товары с фильтром
                                //в противном случае загружаем все товары текущей группы
                                if (newExtGrpArtsAreHiddenInArtList)
                                {
                                    // The cut load passes the alternative group id, which may be
                                    // null. Otherwise the full product list of the group is
                                    // loaded.
                                    OnLoadCutArtTable(newGrpId.Value, newExtGrpId);
                                }
                                else
                                {
                                    OnLoadArtTable(newGrpId.Value);
                                }
                            }
                        }

                        // Every value read in this pass is stored, including ids that led to a
                        // clear, so the next pass compares against what is now shown.
                        formPrevStateHolder.SareaId = newSareaId;
                        formPrevStateHolder.ExtGrpId = newExtGrpId;
                        formPrevStateHolder.GrpId = newGrpId;
                        formPrevStateHolder.ExtGrpArtsAreHiddenInArtList = newExtGrpArtsAreHiddenInArtList;
                        formPrevStateHolder.DeletedRecordsAreShown = newDelRecsAreShown;

                        //обновляем доступность элементов на форме
                        OnUpdateUIElementsState();
                    }
                }
                finally
                {
                    //скрываем сплэш                                                          
                    OnHideSplash();
                }
            }

            /// <summary>
            /// Перезагружает таблицу (и грид) товаров в текущей объединённой группе
            /// и товаров в текущей альтернативной группе
            /// </summary>
            /// <param name="wait"></param>
            public void ReloadArtAndModArtGrp(Boolean wait)
            {
                // Same wait and queue choice as Track. The action workers call it with true so the
                // reload finishes before their splash is hidden.
                MethodInvoker mi = new MethodInvoker(_ReloadArtAndModArtGrp);
                if (wait)
                {
                    mi();
                }
                else
                {
                    mi.BeginInvoke(null, null);
                }
            }
            public void _ReloadArtAndModArtGrp()
            {
                try
                {
                    lock (objLock)
                    {
                        // Unlike Track, this pass does not compare with the stored state. A
                        // selected alternative group always has its product grid reloaded, with
                        // the current deleted flag.
                        Int32? newExtGrpId = OnGetExtGrpId();
                        Boolean newDelRecsAreShown = OnCheckAreDeletedRecordShown();

                        //если таблица альтернативных групп не пуста,
                        //перезагружаем таблицу показывающую
                        //      входящие альтернативную группу товары
                        if (!newExtGrpId.HasValue)
                        {
                            OnClearArtExtGrpGrid();
                        }
                        else
                        {
                            //показываем сплэш
                            OnShowSplash();
                            OnLoadArtExtGrpTable(newExtGrpId.Value, newDelRecsAreShown);
                        }


                        Int32? newGrpId = OnGetGrpId();
                        Boolean newExtGrpArtsAreHiddenInArtList = OnGetCutArtFilterState();

                        //если есть выделенная группа, перезагружаем
                        // таблицу товаров которые могут входить в выделенную объединённую
                        //и альтернативную группа
                        if (!newGrpId.HasValue)
                        {
                            OnClearArtGrid();
                        }
                        else if (newExtGrpArtsAreHiddenInArtList)
                        {
                            //показываем сплэш
                            OnShowSplash();
                            OnLoadCutArtTable(newGrpId.Value, newExtGrpId);
                        }

                        // The trading area is not stored here, so the next Track still compares
                        // against the value stored by the last Track or LoadData.
                        formPrevStateHolder.ExtGrpId = newExtGrpId;
                        formPrevStateHolder.GrpId = newGrpId;
                        formPrevStateHolder.ExtGrpArtsAreHiddenInArtList = newExtGrpArtsAreHiddenInArtList;
                        formPrevStateHolder.DeletedRecordsAreShown = newDelRecsAreShown;

                        //обновляем доступность элементов на форме
                        OnUpdateUIElementsState();
                    }
                }
                finally
                {
                    //скрываем сплэш                                                          
                    OnHideSplash();
                }
            }

            #region Методы дёргания событий
            private void OnLoadGrpTable()
            {
                // Each raiser checks for subscribers first, so a DataLoader with no handlers does
                // nothing instead of throwing on a null event.
                if (LoadGrpTable != null)
                {
                    LoadGrpTable(this);
                }
            }
            private void OnLoadExtGrpTable()
            {
                if (LoadExtGrpTable != null)
                {
                    LoadExtGrpTable(this);
                }
            }
            private void OnLoadArtExtGrpTable(int extGrpId, Boolean deletedRecordsAreShown)
            {
                if (LoadExtGrpTable != null)
                {
                    // The args carry the alternative group id and the deleted flag for the
                    // handler.
                    ArtExtGrpDirLoaderEventArgs args =
                        new ArtExtGrpDirLoaderEventArgs(extGrpId, deletedRecordsAreShown);
                    LoadArtExtGrpTable(this, args);
                }
            }
            private void OnLoadArtTable(int groupId)
            {
                if (LoadArtTable != null)
                {
                    ArtDirLoaderEventArgs args = new ArtDirLoaderEventArgs(groupId);
                    LoadArtTable(this, args);
                }
            }
            private void OnLoadCutArtTable(int groupId, Int32? extGrpId)
            {
                if (LoadCutArtTable != null)
                {
                    CutArtDirLoaderEventArgs args =
                        new CutArtDirLoaderEventArgs(groupId, extGrpId);
                    LoadCutArtTable(this, args);
                }
            }

            private void OnClearArtGrid()
            {
                if (ClearArtGrid != null)
                {
                    ClearArtGrid(this, EventArgs.Empty);
                }
            }
            private void OnClearArtExtGrpGrid()
            {
                if (ClearArtExtGrpGrid != null)
                {
                    ClearArtExtGrpGrid(this, EventArgs.Empty);
                }
            }


            private Int32? OnGetSAreaId()
            {
                // Request raisers create a default args object, let the subscriber fill it and
                // return its value. With no subscriber the default comes back: null for ids, false
                // for flags.
                SAreaIdRecipientArgs args = new SAreaIdRecipientArgs();
                if (GetSAreaId != null)
                {
                    GetSAreaId(this, args);
                }
                return args.SAreaId;
            }
            private Int32? OnGetExtGrpId()
            {
                ExtGrpIdRecipientArgs args = new ExtGrpIdRecipientArgs();
                if (GetExtGrpId != null)
                {
                    GetExtGrpId(this, args);
                }
                return args.ExtGrpId;
            }
            private Int32? OnGetGrpId()
            {
                GrpIdRecipientArgs args = new GrpIdRecipientArgs();
                if (GetGrpId != null)
                {
                    GetGrpId(this, args);
                }
                return args.GrpId;
            }
            private Boolean OnGetCutArtFilterState()
            {
                CutArtFilterStateRecipientArgs args = new CutArtFilterStateRecipientArgs(false);
                if (GetCutArtFilterState != null)
                {
                    GetCutArtFilterState(this, args);
                }
                return args.Checked;
            }
            private Boolean OnCheckAreDeletedRecordShown()
            {
                DeletedRecordAreShownCheckerArgs args = new DeletedRecordAreShownCheckerArgs(false);
                if (CheckAreDeletedRecordShown != null)
                {
                    CheckAreDeletedRecordShown(this, args);
                }
                return args.Shown;
            }

            private void OnShowSplash()
            {
                // Splash events are raised from the loader's thread; the form's handlers call Show
                // and Hide on the splash directly.
                if (ShowSplash != null)
                {
                    ShowSplash();
                }
            }
            private void OnHideSplash()
            {
                if (HideSplash != null)
                {
                    HideSplash();
                }
            }

            private void OnUpdateUIElementsState()
            {
                // Raised at the end of every pass while the lock is held, so the enabled state
                // always follows the data that pass loaded.
                if (UpdateUIElementsState != null)
                {
                    UpdateUIElementsState();
                }
            }
            #endregion
            #endregion
        }
        #endregion
        #endregion
    }
}
