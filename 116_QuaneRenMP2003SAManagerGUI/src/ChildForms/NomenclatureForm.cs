/*
 * Runs a catalogue browser window: a tree of groups, a grid of arts in the selected group and a
 * grid of packs for the selected art and price level, with commands to add, modify, delete and
 * restore groups and arts and to switch to deleted records. The nested DataLoader keeps the three
 * views in step. On each request it asks the form for the current sarea, group, price level, art
 * and display flags, compares them with the last loaded values in its StateHolder, and raises load
 * or clear events only for the parts that changed. The form answers those events by reading its
 * controls and calling the show domains. The domains' own events rebind grids on the UI thread
 * through Invoke, and UpdateUserInterface then recomputes which buttons and menu items are
 * enabled. The constructor wires every handler, Load starts the first full load, each selection
 * change calls Track, and Closing unwires everything before clearing the main domain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
  /// <summary>
  /// Child window built on BaseView. InputBarCodeSubsystemMessageReceived, which the constructor
  /// subscribes to, is not declared in this class, so it is inherited from the base.
  /// </summary>
  public class NomenclatureForm : BaseView
  {
    /// <summary>
    /// Builds the control tree, applies the localized layout from the form's resources and attaches
    /// every event handler used below. artContextMenu is attached to the art grid here, but
    /// groupContextMenu is attached to the tree only later, in InitializeUIElements.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NomenclatureForm));
      this.infoGroupBox = new System.Windows.Forms.GroupBox();
      this.packDataGrid = new System.Windows.Forms.DataGrid();
      this.splitter2 = new System.Windows.Forms.Splitter();
      this.artDataGrid = new QuaneRen.MP2003.SAManager.Domain.KeyPreviewDataGrid();
      this.artContextMenu = new System.Windows.Forms.ContextMenu();
      this.addArtMenuItem = new System.Windows.Forms.MenuItem();
      this.deleteArtMenuItem = new System.Windows.Forms.MenuItem();
      this.modifyArtMenuItem = new System.Windows.Forms.MenuItem();
      this.artActionsSeparatorMenuItem = new System.Windows.Forms.MenuItem();
      this.showHideDletedArtMenuItem = new System.Windows.Forms.MenuItem();
      this.restoreArtMenuItem = new System.Windows.Forms.MenuItem();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this.panel1 = new System.Windows.Forms.Panel();
      this.groupTree = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.GroupTreeControlEx();
      this.panel3 = new System.Windows.Forms.Panel();
      this.lbGrpId = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.groupContextMenu = new System.Windows.Forms.ContextMenu();
      this.addGroupMenuItem = new System.Windows.Forms.MenuItem();
      this.deleteGroupMenuItem = new System.Windows.Forms.MenuItem();
      this.modifyGroupMenuItem = new System.Windows.Forms.MenuItem();
      this.groupSeparatorMenuItem = new System.Windows.Forms.MenuItem();
      this.showHideDeletedGroupMenuItem = new System.Windows.Forms.MenuItem();
      this.restoreGroupMenuItem = new System.Windows.Forms.MenuItem();
      this.treeViewImageList = new System.Windows.Forms.ImageList(this.components);
      this.actionGroupBox = new System.Windows.Forms.GroupBox();
      this.showHideDeletedArtButton = new System.Windows.Forms.Button();
      this.restoreArtButton = new System.Windows.Forms.Button();
      this.modifyArtButton = new System.Windows.Forms.Button();
      this.deleteArtButton = new System.Windows.Forms.Button();
      this.addArtButton = new System.Windows.Forms.Button();
      this.filterCheckBox = new System.Windows.Forms.CheckBox();
      this.prcLevelComboBox = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.toolStrip = new System.Windows.Forms.ToolStrip();
      this.tSBtnAddGroup = new System.Windows.Forms.ToolStripButton();
      this.tSBtnModifyGroup = new System.Windows.Forms.ToolStripButton();
      this.tSBtnDeleteGroup = new System.Windows.Forms.ToolStripButton();
      this.tSBtnRestoreGroup = new System.Windows.Forms.ToolStripButton();
      this.tSBtnShowHideGroup = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.tSBtnLookForArt = new System.Windows.Forms.ToolStripButton();
      this.infoGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.packDataGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.artDataGrid)).BeginInit();
      this.panel1.SuspendLayout();
      this.panel3.SuspendLayout();
      this.actionGroupBox.SuspendLayout();
      this.panel2.SuspendLayout();
      this.toolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // infoGroupBox
      // 
      resources.ApplyResources(this.infoGroupBox, "infoGroupBox");
      this.infoGroupBox.Controls.Add(this.packDataGrid);
      this.infoGroupBox.Controls.Add(this.splitter2);
      this.infoGroupBox.Controls.Add(this.artDataGrid);
      this.infoGroupBox.Controls.Add(this.splitter1);
      this.infoGroupBox.Controls.Add(this.panel1);
      this.infoGroupBox.Name = "infoGroupBox";
      this.infoGroupBox.TabStop = false;
      this.infoGroupBox.Resize += new System.EventHandler(this.infoGroupBox_Resize);
      // 
      // packDataGrid
      // 
      this.packDataGrid.AllowNavigation = false;
      packDataGrid.BorderStyle = BorderStyle.FixedSingle;
      packDataGrid.CaptionVisible = false;
      packDataGrid.DataMember = "";
      resources.ApplyResources(packDataGrid, "packDataGrid");
      packDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      packDataGrid.Name = "packDataGrid";
      packDataGrid.ParentRowsVisible = false;
      packDataGrid.ReadOnly = true;
      packDataGrid.RowHeadersVisible = false;
      packDataGrid.Resize += new EventHandler(this.PackDataGrid_Resize);
      // 
      // splitter2
      // 
      resources.ApplyResources(this.splitter2, "splitter2");
      this.splitter2.Name = "splitter2";
      this.splitter2.TabStop = false;
      // 
      // artDataGrid
      // 
      this.artDataGrid.AllowNavigation = false;
      this.artDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.artDataGrid.CaptionVisible = false;
      this.artDataGrid.ContextMenu = this.artContextMenu;
      this.artDataGrid.DataMember = "";
      resources.ApplyResources(this.artDataGrid, "artDataGrid");
      this.artDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.artDataGrid.Name = "artDataGrid";
      this.artDataGrid.ParentRowsVisible = false;
      this.artDataGrid.ReadOnly = true;
      this.artDataGrid.RowHeadersVisible = false;
      this.artDataGrid.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.artDataGrid_QueryContinueDrag);
      this.artDataGrid.Resize += new System.EventHandler(this.ArtDataGrid_Resize);
      this.artDataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.artDataGrid_MouseUp);
      this.artDataGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.artDataGrid_MouseMove);
      this.artDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.artDataGrid_MouseDown);
      this.artDataGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.artDataGrid_KeyUp);
      // 
      // artContextMenu
      // 
      this.artContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addArtMenuItem,
            this.deleteArtMenuItem,
            this.modifyArtMenuItem,
            this.artActionsSeparatorMenuItem,
            this.showHideDletedArtMenuItem,
            this.restoreArtMenuItem});
      // 
      // addArtMenuItem
      // 
      this.addArtMenuItem.Index = 0;
      resources.ApplyResources(this.addArtMenuItem, "addArtMenuItem");
      this.addArtMenuItem.Click += new System.EventHandler(this.addArtMenuItem_Click);
      // 
      // deleteArtMenuItem
      // 
      this.deleteArtMenuItem.Index = 1;
      resources.ApplyResources(this.deleteArtMenuItem, "deleteArtMenuItem");
      this.deleteArtMenuItem.Click += new System.EventHandler(this.deleteArtMenuItem_Click);
      // 
      // modifyArtMenuItem
      // 
      this.modifyArtMenuItem.Index = 2;
      resources.ApplyResources(this.modifyArtMenuItem, "modifyArtMenuItem");
      this.modifyArtMenuItem.Click += new System.EventHandler(this.modifyArtMenuItem_Click);
      // 
      // artActionsSeparatorMenuItem
      // 
      this.artActionsSeparatorMenuItem.Index = 3;
      resources.ApplyResources(this.artActionsSeparatorMenuItem, "artActionsSeparatorMenuItem");
      // 
      // showHideDletedArtMenuItem
      // 
      this.showHideDletedArtMenuItem.Index = 4;
      resources.ApplyResources(this.showHideDletedArtMenuItem, "showHideDletedArtMenuItem");
      this.showHideDletedArtMenuItem.Click += new System.EventHandler(this.showHideDletedArtMenuItem_Click);
      // 
      // restoreArtMenuItem
      // 
      this.restoreArtMenuItem.Index = 5;
      resources.ApplyResources(this.restoreArtMenuItem, "restoreArtMenuItem");
      this.restoreArtMenuItem.Click += new System.EventHandler(this.restoreArtMenuItem_Click);
      // 
      // splitter1
      // 
      resources.ApplyResources(this.splitter1, "splitter1");
      this.splitter1.Name = "splitter1";
      this.splitter1.TabStop = false;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.groupTree);
      this.panel1.Controls.Add(this.panel3);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // groupTree
      // 
      this.groupTree.AllowDrop = true;
      resources.ApplyResources(this.groupTree, "groupTree");
      this.groupTree.Name = "groupTree";
      this.groupTree.DoubleClick += new System.EventHandler(this.groupTree_DoubleClick);
      this.groupTree.DragOver += new System.Windows.Forms.DragEventHandler(this.groupTree_DragOver);
      this.groupTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.groupTree_AfterSelect);
      this.groupTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.groupTree_DragDrop);
      this.groupTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.groupTree_MouseDown);
      // 
      // panel3
      // 
      this.panel3.BackColor = System.Drawing.Color.White;
      this.panel3.BorderStyle = BorderStyle.FixedSingle;
      this.panel3.Controls.Add(this.lbGrpId);
      this.panel3.Controls.Add(this.label2);
      resources.ApplyResources(this.panel3, "panel3");
      this.panel3.Name = "panel3";
      // 
      // lbGrpId
      // 
      resources.ApplyResources(this.lbGrpId, "lbGrpId");
      this.lbGrpId.Name = "lbGrpId";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // groupContextMenu
      // 
      this.groupContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addGroupMenuItem,
            this.deleteGroupMenuItem,
            this.modifyGroupMenuItem,
            this.groupSeparatorMenuItem,
            this.showHideDeletedGroupMenuItem,
            this.restoreGroupMenuItem});
      // 
      // addGroupMenuItem
      // 
      this.addGroupMenuItem.Index = 0;
      resources.ApplyResources(this.addGroupMenuItem, "addGroupMenuItem");
      this.addGroupMenuItem.Click += new System.EventHandler(this.addGroupMenuItem_Click);
      // 
      // deleteGroupMenuItem
      // 
      this.deleteGroupMenuItem.Index = 1;
      resources.ApplyResources(this.deleteGroupMenuItem, "deleteGroupMenuItem");
      this.deleteGroupMenuItem.Click += new System.EventHandler(this.deleteGroupMenuItem_Click);
      // 
      // modifyGroupMenuItem
      // 
      this.modifyGroupMenuItem.Index = 2;
      resources.ApplyResources(this.modifyGroupMenuItem, "modifyGroupMenuItem");
      this.modifyGroupMenuItem.Click += new System.EventHandler(this.modifyGroupMenuItem_Click);
      // 
      // groupSeparatorMenuItem
      // 
      this.groupSeparatorMenuItem.Index = 3;
      resources.ApplyResources(this.groupSeparatorMenuItem, "groupSeparatorMenuItem");
      // 
      // showHideDeletedGroupMenuItem
      // 
      this.showHideDeletedGroupMenuItem.Index = 4;
      resources.ApplyResources(this.showHideDeletedGroupMenuItem, "showHideDeletedGroupMenuItem");
      this.showHideDeletedGroupMenuItem.Click += new System.EventHandler(this.showHideDeletedGroupMenuItem_Click);
      // 
      // restoreGroupMenuItem
      // 
      this.restoreGroupMenuItem.Index = 5;
      resources.ApplyResources(this.restoreGroupMenuItem, "restoreGroupMenuItem");
      this.restoreGroupMenuItem.Click += new System.EventHandler(this.restoreGroupMenuItem_Click);
      // 
      // treeViewImageList
      // 
      this.treeViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeViewImageList.ImageStream")));
      this.treeViewImageList.TransparentColor = System.Drawing.Color.White;
      this.treeViewImageList.Images.SetKeyName(0, "");
      this.treeViewImageList.Images.SetKeyName(1, "");
      this.treeViewImageList.Images.SetKeyName(2, "");
      // 
      // actionGroupBox
      // 
      resources.ApplyResources(this.actionGroupBox, "actionGroupBox");
      this.actionGroupBox.Controls.Add(this.showHideDeletedArtButton);
      this.actionGroupBox.Controls.Add(this.restoreArtButton);
      this.actionGroupBox.Controls.Add(this.modifyArtButton);
      this.actionGroupBox.Controls.Add(this.deleteArtButton);
      this.actionGroupBox.Controls.Add(this.addArtButton);
      this.actionGroupBox.Name = "actionGroupBox";
      this.actionGroupBox.TabStop = false;
      // 
      // showHideDeletedArtButton
      // 
      resources.ApplyResources(this.showHideDeletedArtButton, "showHideDeletedArtButton");
      this.showHideDeletedArtButton.Name = "showHideDeletedArtButton";
      this.showHideDeletedArtButton.Click += new System.EventHandler(this.showHideButton_Click);
      // 
      // restoreArtButton
      // 
      resources.ApplyResources(this.restoreArtButton, "restoreArtButton");
      this.restoreArtButton.Name = "restoreArtButton";
      this.restoreArtButton.Click += new System.EventHandler(this.restoreButton_Click);
      // 
      // modifyArtButton
      // 
      resources.ApplyResources(this.modifyArtButton, "modifyArtButton");
      this.modifyArtButton.Name = "modifyArtButton";
      this.modifyArtButton.Click += new System.EventHandler(this.modifyButton_Click);
      // 
      // deleteArtButton
      // 
      resources.ApplyResources(this.deleteArtButton, "deleteArtButton");
      this.deleteArtButton.Name = "deleteArtButton";
      this.deleteArtButton.Click += new System.EventHandler(this.deleteButton_Click);
      // 
      // addArtButton
      // 
      resources.ApplyResources(this.addArtButton, "addArtButton");
      this.addArtButton.Name = "addArtButton";
      this.addArtButton.Click += new System.EventHandler(this.addButton_Click);
      // 
      // filterCheckBox
      // 
      resources.ApplyResources(this.filterCheckBox, "filterCheckBox");
      this.filterCheckBox.MinimumSize = new System.Drawing.Size(700, 25);
      this.filterCheckBox.Name = "filterCheckBox";
      this.filterCheckBox.CheckStateChanged += new System.EventHandler(this.filterCheckBox_CheckStateChanged);
      // 
      // prcLevelComboBox
      // 
      resources.ApplyResources(this.prcLevelComboBox, "prcLevelComboBox");
      this.prcLevelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.prcLevelComboBox.Name = "prcLevelComboBox";
      this.prcLevelComboBox.SelectionChangeCommitted += new System.EventHandler(this.prcLevelComboBox_SelectionChangeCommitted);
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // panel2
      // 
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Controls.Add(this.infoGroupBox);
      this.panel2.Controls.Add(this.filterCheckBox);
      this.panel2.Controls.Add(this.label1);
      this.panel2.Controls.Add(this.prcLevelComboBox);
      this.panel2.Name = "panel2";
      this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
      // 
      // toolStrip
      // 
      resources.ApplyResources(this.toolStrip, "toolStrip");
      this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tSBtnAddGroup,
            this.tSBtnModifyGroup,
            this.tSBtnDeleteGroup,
            this.tSBtnRestoreGroup,
            this.tSBtnShowHideGroup,
            this.toolStripSeparator1,
            this.tSBtnLookForArt});
      this.toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
      this.toolStrip.Name = "toolStrip";
      this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
      // 
      // tSBtnAddGroup
      // 
      this.tSBtnAddGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.tSBtnAddGroup, "tSBtnAddGroup");
      this.tSBtnAddGroup.Name = "tSBtnAddGroup";
      this.tSBtnAddGroup.Click += new System.EventHandler(this.tSBtnAddGroup_Click);
      // 
      // tSBtnModifyGroup
      // 
      this.tSBtnModifyGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.tSBtnModifyGroup, "tSBtnModifyGroup");
      this.tSBtnModifyGroup.Name = "tSBtnModifyGroup";
      this.tSBtnModifyGroup.Click += new System.EventHandler(this.tSBtnModifyGroup_Click);
      // 
      // tSBtnDeleteGroup
      // 
      this.tSBtnDeleteGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.tSBtnDeleteGroup, "tSBtnDeleteGroup");
      this.tSBtnDeleteGroup.Name = "tSBtnDeleteGroup";
      this.tSBtnDeleteGroup.Click += new System.EventHandler(this.tSBtnDeleteGroup_Click);
      // 
      // tSBtnRestoreGroup
      // 
      this.tSBtnRestoreGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.tSBtnRestoreGroup, "tSBtnRestoreGroup");
      this.tSBtnRestoreGroup.Name = "tSBtnRestoreGroup";
      this.tSBtnRestoreGroup.Click += new System.EventHandler(this.tSBtnRestoreGroup_Click);
      // 
      // tSBtnShowHideGroup
      // 
      this.tSBtnShowHideGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.tSBtnShowHideGroup, "tSBtnShowHideGroup");
      this.tSBtnShowHideGroup.Name = "tSBtnShowHideGroup";
      this.tSBtnShowHideGroup.Click += new System.EventHandler(this.tSBtnShowHideGroup_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // tSBtnLookForArt
      // 
      this.tSBtnLookForArt.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.tSBtnLookForArt, "tSBtnLookForArt");
      this.tSBtnLookForArt.Name = "tSBtnLookForArt";
      this.tSBtnLookForArt.Click += new System.EventHandler(this.tSBtnLookForArt_Click);
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.toolStrip);
      this.Controls.Add(this.actionGroupBox);
      this.DoubleBuffered = true;
      this.Name = "NomenclatureForm";
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.NomenclatureForm_Load);
      this.Closing += new System.ComponentModel.CancelEventHandler(this.NomenclatureForm_Closing);
      this.Resize += new System.EventHandler(this.NomenclatureForm_Resize);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NomenclatureForm_KeyDown);
      this.infoGroupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.packDataGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.artDataGrid)).EndInit();
      this.panel1.ResumeLayout(false);
      this.panel3.ResumeLayout(false);
      this.panel3.PerformLayout();
      this.actionGroupBox.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.toolStrip.ResumeLayout(false);
      this.toolStrip.PerformLayout();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Disposes the designer container, which owns treeViewImageList because that list was created
    /// with this.components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components stays null if InitializeComponent never ran, and disposal is skipped when
      // called from a finalizer.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Private stuff
    private GroupBox infoGroupBox;
    private GroupBox actionGroupBox;
    private ImageList treeViewImageList;
    private Panel panel1;
    private ContextMenu groupContextMenu;
    private MenuItem modifyGroupMenuItem;
    private MenuItem deleteGroupMenuItem;
    private MenuItem showHideDeletedGroupMenuItem;
    private MenuItem restoreGroupMenuItem;
    private ContextMenu artContextMenu;
    private MenuItem deleteArtMenuItem;
    private MenuItem modifyArtMenuItem;
    private MenuItem showHideDletedArtMenuItem;
    private MenuItem restoreArtMenuItem;
    private CheckBox filterCheckBox;
    /// <summary>
    /// Price level selector. GetCurrentPrcLevelId reads its SelectedValue as the price level id,
    /// which depends on ValueMember being set to the id column before binding.
    /// </summary>
    private FixedSingleComboBox prcLevelComboBox;
    private Label label1;
    private Splitter splitter1;
    /// <summary>
    /// Art grid. Its selection drives the pack grid, and it is the source of art drag operations
    /// onto the group tree.
    /// </summary>
    private KeyPreviewDataGrid artDataGrid;
    private System.ComponentModel.IContainer components;		
    private Splitter splitter2;
    private DataGrid packDataGrid;
    private MenuItem addArtMenuItem;
    private MenuItem addGroupMenuItem;
    private Button showHideDeletedArtButton;
    private Button modifyArtButton;
    private Button deleteArtButton;
    private Button addArtButton;
    private Button restoreArtButton;
    private MenuItem artActionsSeparatorMenuItem;
    private Panel panel2;
    private MenuItem groupSeparatorMenuItem;
    private ToolStrip toolStrip;
    private ToolStripButton tSBtnAddGroup;
    private ToolStripButton tSBtnModifyGroup;
    private ToolStripButton tSBtnDeleteGroup;
    private ToolStripButton tSBtnRestoreGroup;
    private ToolStripButton tSBtnShowHideGroup;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripButton tSBtnLookForArt;  
  
    /// <summary>
    /// Root domain. Every sub-domain is taken from it in the constructor, and its Save commits
    /// worker-thread edits. Its Clear is the last step of Closing.
    /// </summary>
    private INomenclatureFormDomain mainDomain;
    private INomenclatureFormGroupDomain groupDomain;
    private INomenclatureFormShowGroupDomain showGroupDomain;
    private INomenclatureFormArtDomain artDomain;
    private INomenclatureFormShowArtDomain showArtDomain;
    private INomenclatureFormDeleteArtDomain deleteArtDomain;
    private INomenclatureFormModifyArtDomain modifyArtDomain;
    private INomenclatureFormPrclevelDomain prcLevelDomain;
    private INomenclatureFormShowPrclevelDomain showPrcLevelDomain;
    private INomenclatureFormPackDomain packDomain;
    private INomenclatureFormShowPackDomain showPackDomain;

    private Splash splash;
    /// <summary>
    /// True while the tree lists deleted groups. In that mode the art grid is cleared by _Track and
    /// group editing commands are disabled.
    /// </summary>
    private Boolean deletedGroupsAreShown;
    /// <summary>
    /// True while the art grid lists deleted arts. It is read by the loader through
    /// CheckIfDeletedArtRecordsAreShown and passed to the art loads.
    /// </summary>
    private Boolean deletedArtsAreShown;
    /// <summary>
    /// Sales area whose price levels fill the combo box. null makes the loader clear the combo box
    /// instead of loading it.
    /// </summary>
    private int? currentSareaId;
    /// <summary>
    /// At most one search window at a time. It is set on first open and reset to null by its
    /// FormClosed handler.
    /// </summary>
    private ArtSearchingForm artSearchingForm;
    /// <summary>
    /// Area around the last left-click on an art row. Rectangle.Empty means no drag is pending, and
    /// MouseMove starts a drag only after the pointer leaves this box.
    /// </summary>
    private Rectangle dragBoxFromMouseDown;
    /// <summary>
    /// Working-area origin captured when a drag starts. QueryContinueDrag subtracts it from the
    /// screen pointer position before comparing with the form bounds.
    /// </summary>
    private Point screenOffset;
    /// <summary>
    /// Group under the pointer during the latest DragOver. DragDrop moves the art into this group.
    /// </summary>
    private int? dropGroupId;
    /// <summary>
    /// Group that was selected when the drag began. DragOver refuses drops onto it, so an art
    /// cannot be moved into the group it is already in.
    /// </summary>
    private int dropCurrentGroupId;
    private GroupTreeControlEx groupTree;
    private Label lbGrpId;
    private Label label2;
    private Panel panel3;
    /// <summary>
    /// Loader that decides what to reload. Its handlers answering queries run on its own worker
    /// thread when it is started asynchronously.
    /// </summary>
    private DataLoader dataLoader;
    #endregion

    #region Public stuff
    #region Constructors

    /// <summary>
    /// The sequence matters: controls must exist before InitializeUIElements reads grid widths, and
    /// handlers must be wired before Load calls dataLoader.LoadData. Rights are applied last so
    /// that their Visible settings override the designer defaults.
    /// </summary>
    public NomenclatureForm(INomenclatureFormDomain mainDomain, int? sareaId)
    {
      InitializeComponent();

      this.mainDomain = mainDomain;

      groupDomain = mainDomain.IGroupDomain;

      // Only the finished, need-update and info events of the group domain are handled. The tree
      // is not detached when a group update starts, unlike the art, price level and pack views.
      groupDomain.SourceUpdatingWasFinished +=
        new MethodInvoker(groupDomain_SourceUpdatingWasFinished);
      groupDomain.InterfaceNeedToUpdateSource +=
        new MethodInvoker(groupDomain_InterfaceNeedToUpdateSource);
      groupDomain.NeedToUpdateDBOperationInformation +=
        new InfoEventHandler(groupDomain_NeedToUpdateDBOperationInformation);

      showGroupDomain = groupDomain.IShowDomain;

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
      deleteArtDomain = artDomain.IDeleteDomain;
      modifyArtDomain = artDomain.IModifyDomain;

      prcLevelDomain = mainDomain.IPrcLevelDomain;

      prcLevelDomain.SourceUpdatingWasStarted +=
        new MethodInvoker(prcLevelDomain_SourceUpdatingWasStarted);
      prcLevelDomain.SourceUpdatingWasFinished +=
        new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
      prcLevelDomain.InterfaceNeedToUpdateSource +=
        new MethodInvoker(prcLevelDomain_InterfaceNeedToUpdateSource);
      prcLevelDomain.NeedToUpdateDBOperationInformation +=
        new InfoEventHandler(prcLevelDomain_NeedToUpdateDBOperationInformation);

      showPrcLevelDomain = prcLevelDomain.IShowDomain;

      packDomain = mainDomain.IPackDomain;

      packDomain.SourceUpdatingWasStarted +=
        new MethodInvoker(packDomain_SourceUpdatingWasStarted);
      packDomain.SourceUpdatingWasFinished +=
        new MethodInvoker(packDomain_SourceUpdatingWasFinished);
      packDomain.InterfaceNeedToUpdateSource +=
        new MethodInvoker(packDomain_InterfaceNeedToUpdateSource);
      packDomain.NeedToUpdateDBOperationInformation +=
        new InfoEventHandler(packDomain_NeedToUpdateDBOperationInformation);

      showPackDomain = packDomain.IShowDomain;

      // Barcode scans look up an art and select it through LoadAndEmphasizeArt.
      InputBarCodeSubsystemMessageReceived += NomenclatureForm_InputBarCodeSubsystemMessageReceived;

      // Each handler attached below either feeds the loader a value it asks for (ids, flags) or
      // carries out a load, clear or splash request it makes.
      dataLoader = new DataLoader();
      dataLoader.LoadArtDir +=
        new ArtDirLoader(dataLoader_LoadArtDir);
      dataLoader.LoadCutArtDir +=
        new CutArtDirLoader(dataLoader_LoadCutArtDir);
      dataLoader.LoadGroupDir +=
        new System.EventHandler(dataLoader_LoadGroupDir);
      dataLoader.LoadPackDir +=
        new PackDirLoader(dataLoader_LoadPackDir);
      dataLoader.LoadPrcLevelDir +=
        new PrcLevelDirLoader(dataLoader_LoadPrcLevelDir);
      dataLoader.ShowSplash +=
        new MethodInvoker(dataLoader_ShowSplash);
      dataLoader.HideSplash +=
        new MethodInvoker(dataLoader_HideSplash);
      dataLoader.UpdateMenuAndButtonState +=
        new MethodInvoker(dataLoader_UpdateMenuAndButtonState);
      dataLoader.GetSareaId +=
        new IdRecipient(dataLoader_GetSareaId);
      dataLoader.GetPrcLevelId +=
        new IdRecipient(dataLoader_GetPrcLevelId);
      dataLoader.GetGroupId +=
        new IdRecipient(dataLoader_GetGroupId);
      dataLoader.GetArtId +=
        new IdRecipient(dataLoader_GetArtId);
      dataLoader.ClearPackGrid +=
        new System.EventHandler(dataLoader_ClearPackGrid);
      dataLoader.ClearArtGrid +=
        new System.EventHandler(dataLoader_ClearArtGrid);
      dataLoader.CheckIfDeletedGroupRecordsAreShown +=
        new DeletedRecordsAreShownChecker(dataLoader_CheckIfDeletedGroupRecordsAreShown);
      dataLoader.CheckIfDeletedArtRecordsAreShown +=
        new DeletedRecordsAreShownChecker(dataLoader_CheckIfDeletedArtRecordsAreShown);
      dataLoader.CheckIfCutArtDirFlagSet +=
        new LoadCutArtDirFlagStateChecker(dataLoader_CheckIfCutArtDirFlagSet);
      dataLoader.ClearParcLevelComboBox +=
        new EventHandler(dataLoader_ClearParcLevelComboBox);

      // Shared by the loader, the domain info events and the worker-thread edit methods. Several
      // of them may call Show and Hide in overlapping sequences.
      splash = new Splash(this);

      deletedGroupsAreShown = false;
      deletedArtsAreShown = false;

      currentSareaId = sareaId;

      artSearchingForm = null;

      // Binds tree column names and grid table styles. This needs the show domains assigned above,
      // because column and table names come from them.
      InitializeUIElements();

      ApplyArtRights();
      ApplyGrpRights();
    }
    #endregion

    #region Public functions
    /// <summary>
    /// Track(true) blocks until the comparison pass finishes, so the price level list has been
    /// reloaded or cleared for the new area when this returns.
    /// </summary>
    public void SetSareaId(int? sareaId)
    {
      currentSareaId = sareaId;

      dataLoader.Track(true);
    }
    #endregion
    #endregion

    #region Private UI helpers
    #region Public UI methods
    /// <summary>
    /// Runs on the UI thread through Invoke from groupDomain_InterfaceNeedToUpdateSource. It
    /// refreshes the domain table and then rebinds the tree to it.
    /// </summary>
    private void UpdateGroupSource()
    {
      showGroupDomain.UpdateSource();

      groupTree.DataSource = showGroupDomain.Source;
    }

    /// <summary>
    /// Rebinds the tree when the domain finishes an update and shows the selected group's id. When
    /// nothing is selected, the label keeps its previous text.
    /// </summary>
    private void ProcessEndingUpdatingGroupSource()
    {
      groupTree.DataSource = showGroupDomain.Source;

      int? grpId = GetCurrentGrpId();
      if (grpId != null)
      {
        lbGrpId.Text = grpId.Value.ToString();
      }
    }

    /// <summary>
    /// Passes the current deleted-arts mode, so a domain-initiated refresh keeps the list type the
    /// user chose.
    /// </summary>
    private void UpdateArtSource()
    {
      showArtDomain.UpdateSource(deletedArtsAreShown);
    }

    /// <summary>
    /// Detaching the grid when an update starts keeps it from showing or reading the table while it
    /// is being refilled. ProcessEndingUpdatingArtSource rebinds it afterwards.
    /// </summary>
    private void ProcessBeginningUpdatingArtSource()
    {
      artDataGrid.DataSource = null;
    }

    /// <summary>
    /// Rebinding resets the grid to the refreshed table. Focus returns to the grid so keyboard
    /// navigation, which drives Track through KeyUp, keeps working.
    /// </summary>
    private void ProcessEndingUpdatingArtSource()
    {
      artDataGrid.DataSource = showArtDomain.Source;
      artDataGrid.Focus();
    }

    /// <summary>
    /// A null area is passed on unchanged. What the domain does with it is decided there.
    /// </summary>
    private void UpdatePrcLevelSource()
    {
      showPrcLevelDomain.UpdateSource(currentSareaId);
    }

    private void ProcessBeginningUpdatingPrcLevelSource()
    {
      prcLevelComboBox.DataSource = null;
    }

    private void ProcessEndingUpdatingPrcLevelSource()
    {
      // этот блок операторов необходим именно в таком порядке

      prcLevelComboBox.ValueMember = showPrcLevelDomain.PrclevelIdColumnName;
      prcLevelComboBox.DisplayMember = showPrcLevelDomain.PrclevelNameColumnName;

      // Binding last means the members already name the id and name columns when the list is
      // attached. Otherwise SelectedValue would not yet map to the price level id.
      prcLevelComboBox.DataSource = showPrcLevelDomain.Source;
    }

    /// <summary>
    /// The pack list is refreshed only for a live art with a price level. In deleted-arts mode, or
    /// with either id missing, the grid keeps whatever it last showed.
    /// </summary>
    private void UpdatePackSource()
    {
      int? prcLevelId = GetCurrentPrcLevelId();
      int? artId = GetCurrentArtId();
      if (!deletedArtsAreShown && artId != null && prcLevelId != null)
      {
        showPackDomain.UpdateSource(artId.Value, prcLevelId.Value);
      }
    }

    private void ProcessBeginningUpdatingPackSource()
    {
      packDataGrid.DataSource = null;
    }

    /// <summary>
    /// Reattaches the pack grid that ProcessBeginningUpdatingPackSource detached at the start of
    /// the domain update.
    /// </summary>
    private void ProcessEndingUpdatingPackSource()
    {
      packDataGrid.DataSource = showPackDomain.Source;
    }

    /// <summary>
    /// Recomputes enabled state, checked state and captions for every group and art command from
    /// the two display flags and the current data. For example, with normal groups shown, three
    /// groups in the tree, an empty art table and two undeleted groups in the source: add art is
    /// enabled, modify and delete art are disabled, and restore art is disabled.
    /// </summary>
    private void UpdateUserInterface()
    {
      // A separate view over the group table. The row filter applied below does not affect the
      // table the tree is bound to.
      DataView dwShowGrpSrc = new DataView(showGroupDomain.Source);

      if (deletedGroupsAreShown)
      {
        tSBtnShowHideGroup.Checked = true;
        tSBtnShowHideGroup.Text = UIResourceManager.GetString("DeviseDeletedGroups");
        showHideDeletedGroupMenuItem.Text = UIResourceManager.GetString("DeviseDeletedGroups");

        tSBtnAddGroup.Enabled = false;
        addGroupMenuItem.Enabled = false;
        tSBtnModifyGroup.Enabled = false;
        modifyGroupMenuItem.Enabled = false;
        tSBtnDeleteGroup.Enabled = false;
        deleteGroupMenuItem.Enabled = false;

        // In deleted-groups mode only restore can be enabled, and only when the tree currently
        // lists at least one group.
        bool groupsCountNotEqualsZero = (groupTree.CountGroups() != 0);

        tSBtnRestoreGroup.Enabled = groupsCountNotEqualsZero;
        restoreGroupMenuItem.Enabled = groupsCountNotEqualsZero;
      }
      else
      {
        tSBtnShowHideGroup.Checked = false;
        tSBtnShowHideGroup.Text = UIResourceManager.GetString("DeviseUndeletedGroups");
        showHideDeletedGroupMenuItem.Text = UIResourceManager.GetString("DeviseUndeletedGroups");

        tSBtnAddGroup.Enabled = true;
        addGroupMenuItem.Enabled = true;

        bool groupsCountNotEqualsZero = (groupTree.CountGroups() != 0);

        tSBtnModifyGroup.Enabled = groupsCountNotEqualsZero;
        modifyGroupMenuItem.Enabled = groupsCountNotEqualsZero;
        tSBtnDeleteGroup.Enabled = groupsCountNotEqualsZero;
        deleteGroupMenuItem.Enabled = groupsCountNotEqualsZero;

        tSBtnRestoreGroup.Enabled = false;
        restoreGroupMenuItem.Enabled = false;
      }

      // In deleted-arts mode add, modify and delete are off, and restore requires at least one row
      // in the art table.
      if (deletedArtsAreShown)
      {
        bool notEmpty = (showArtDomain.Source.Rows.Count != 0);

        addArtButton.Enabled = false;
        addArtMenuItem.Enabled = false;
        deleteArtButton.Enabled = false;
        deleteArtMenuItem.Enabled = false;
        modifyArtButton.Enabled = false;
        modifyArtMenuItem.Enabled = false;
        showHideDeletedArtButton.Text = UIResourceManager.GetString("DeviseDeletedArts");
        showHideDletedArtMenuItem.Text = UIResourceManager.GetString("DeviseDeletedArts");

        restoreArtButton.Enabled = notEmpty;
        restoreArtMenuItem.Enabled = notEmpty;
      }
      else
      {
        // Counts groups whose delete flag column equals 0. Adding an art needs at least one such
        // group, and it is also blocked while deleted groups are shown.
        dwShowGrpSrc.RowFilter = string.Format(
          "{0} = 0",
          showGroupDomain.GrpDelflagColumnName);
        bool grpViewNotEmpty = (dwShowGrpSrc.Count != 0);

        bool artTableNotEmpty = (showArtDomain.Source.Rows.Count != 0);

        addArtButton.Enabled = grpViewNotEmpty && !deletedGroupsAreShown;
        addArtMenuItem.Enabled = grpViewNotEmpty && !deletedGroupsAreShown;
        deleteArtButton.Enabled = artTableNotEmpty && !deletedGroupsAreShown;
        deleteArtMenuItem.Enabled = artTableNotEmpty && !deletedGroupsAreShown;
        modifyArtButton.Enabled = artTableNotEmpty && !deletedGroupsAreShown;
        modifyArtMenuItem.Enabled = artTableNotEmpty && !deletedGroupsAreShown;

        showHideDeletedArtButton.Text = UIResourceManager.GetString("DeviseUndeletedArts");
        showHideDletedArtMenuItem.Text = UIResourceManager.GetString("DeviseUndeletedArts");

        restoreArtButton.Enabled = false;
        restoreArtMenuItem.Enabled = false;
      }
      // Focus goes back to the art grid after every state refresh, including refreshes started
      // from the tree.
      artDataGrid.Focus();
    }

    /// <summary>
    /// BeginUpdate and EndUpdate wrap the property changes so the tree is not redrawn once per
    /// assignment. With TreeIsOneLevel false, the parent id column is used to build a hierarchy.
    /// </summary>
    private void InitializeUIElements()
    {
      groupTree.BeginUpdate();
      groupTree.GroupDelflagNameColumnName =
        showGroupDomain.GrpDelflagColumnName;
      groupTree.GroupIdColumnName =
        showGroupDomain.GrpIdColumnName;
      groupTree.GroupNameColumnName =
        showGroupDomain.GrpNameColumnName;
      groupTree.ParentGroupIdColumnName =
        showGroupDomain.ParentGrpIdColumnName;
      groupTree.TreeIsOneLevel = false;
      groupTree.ContextMenu = groupContextMenu;
      groupTree.EndUpdate();

      InitializeDataGridStiles();
    }

    /// <summary>
    /// A table style applies only when its MappingName equals the name of the bound list, which is
    /// why both styles use the domain's SourceName. The last column of each grid takes the width
    /// left after the fixed columns, and the resize handlers below keep that rule.
    /// </summary>
    private void InitializeDataGridStiles()
    {
      DataGridTableStyle artDataGridTableStyle = new DataGridTableStyle();

      SaManagerColoredTextBoxColumn colArtCode = new SaManagerColoredTextBoxColumn();
      colArtCode.HeaderText = UIResourceManager.GetString("Art");
      colArtCode.MappingName = showArtDomain.ArtCodeColumnName;
      colArtCode.Width = 60;
      colArtCode.ShowSelect = true;
      artDataGridTableStyle.GridColumnStyles.Add(colArtCode);

      SaManagerColoredTextBoxColumn colArtName = new SaManagerColoredTextBoxColumn();
      colArtName.HeaderText = UIResourceManager.GetString("ArtName");
      colArtName.MappingName = showArtDomain.ArtNameColumnName;
      // For example, a 400-pixel grid with a 17-pixel scroll bar gives the name column 400 - 60 -
      // 17 - 4 = 319 pixels.
      colArtName.Width = artDataGrid.Width - colArtCode.Width - SystemInformation.VerticalScrollBarWidth - 4;
      colArtName.ShowSelect = true;
      artDataGridTableStyle.GridColumnStyles.Add(colArtName);

      artDataGridTableStyle.MappingName = showArtDomain.SourceName;
      artDataGridTableStyle.GridLineColor = Color.Black;
      artDataGridTableStyle.AllowSorting = true;
      artDataGridTableStyle.RowHeadersVisible = false;

      // Existing styles are cleared first so that calling this again does not add a second style
      // with the same mapping name.
      artDataGrid.TableStyles.Clear();
      artDataGrid.ReadOnly = true;
      artDataGrid.CaptionVisible = false;
      artDataGrid.TableStyles.Add(artDataGridTableStyle);

      DataGridTableStyle packDataGridTableStyle = new DataGridTableStyle();

      // Pack columns format their values through GetValue handlers, and all three share
      // table_PaintRow to tint the default pack row.
      SaManagerColoredTextBoxColumn colPackName = new SaManagerColoredTextBoxColumn();
      colPackName.GetValue += this.packName_GetValue;
      colPackName.PaintRow += this.table_PaintRow;
      colPackName.HeaderText = UIResourceManager.GetString("PackName");
      colPackName.MappingName = showPackDomain.PackPackNameColumnName;
      colPackName.Width = 60;
      colPackName.ShowSelect = true;
      packDataGridTableStyle.GridColumnStyles.Add(colPackName);

      SaManagerColoredTextBoxColumn colPackPrice = new SaManagerColoredTextBoxColumn();
      colPackPrice.GetValue += this.packPriceColumn_GetValue;
      colPackPrice.PaintRow += this.table_PaintRow;
      colPackPrice.HeaderText = UIResourceManager.GetString("PrcPackPrice");
      colPackPrice.MappingName = showPackDomain.PackPrcPackPriceColumnName;
      colPackPrice.Width = 60;
      colPackPrice.ShowSelect = true;
      packDataGridTableStyle.GridColumnStyles.Add(colPackPrice);

      SaManagerColoredTextBoxColumn colPackIsDefault = new SaManagerColoredTextBoxColumn();
      colPackIsDefault.GetValue += this.isDefaultColumn_GetValue;
      colPackIsDefault.PaintRow += this.table_PaintRow;
      colPackIsDefault.HeaderText = UIResourceManager.GetString("DefaultPack");
      colPackIsDefault.MappingName = showPackDomain.PackIsDefaultColumnName;
      // For example, a 300-pixel pack grid with a 17-pixel scroll bar leaves 300 - 60 - 60 - 17 -
      // 4 = 159 pixels for the default column.
      colPackIsDefault.Width = this.packDataGrid.Width - colPackName.Width - colPackPrice.Width - SystemInformation.VerticalScrollBarWidth - 4;
      colPackIsDefault.ShowSelect = true;
      packDataGridTableStyle.GridColumnStyles.Add(colPackIsDefault);

      packDataGridTableStyle.MappingName = showPackDomain.SourceName;
      packDataGridTableStyle.GridLineColor = Color.Black;
      packDataGridTableStyle.AllowSorting = true;
      packDataGridTableStyle.RowHeadersVisible = false;

      packDataGrid.TableStyles.Clear();
      packDataGrid.ReadOnly = true;
      packDataGrid.CaptionVisible = false;
      packDataGrid.TableStyles.Add(packDataGridTableStyle);
    }

    /// <summary>
    /// Adding needs a selected group and a price level. If either is missing, an information
    /// message is shown and no dialog opens. The dialog is modal, and this method does not reload
    /// any list after it closes.
    /// </summary>
    private void AddArt()
    {
      string msg;

      int? grpId = GetCurrentGrpId();
      if (grpId == null)
      {
        msg = UIResourceManager.GetString("GrpNotSet");

        SAMessage.ShowInformation(this, msg);

        return;
      }

      int? prcLevelId = GetCurrentPrcLevelId();
      if (prcLevelId == null)
      {
        msg = UIResourceManager.GetString("PrcLevelWasntSet");

        SAMessage.ShowInformation(this, msg);

        return;
      }

      try
      {
        // -1 is passed as the art id because the record does not exist yet.
        UpdateNomenclatureForm updateNomenclatureForm = new UpdateNomenclatureForm(
          this,
          UserActionType.Add,
          mainDomain.IUpdateNomenclatureFormDomain,
          -1,
          grpId.Value,
          prcLevelId.Value);

        updateNomenclatureForm.ShowInTaskbar = false;
        updateNomenclatureForm.ShowDialog();
      }
      catch (Exception ex)
      {
        msg = UIResourceManager.GetString("CantAddArtRecord");

        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
    }

    /// <summary>
    /// Returns at once. ResetGroup first clears the loader's stored group id, so the next Track
    /// sees a group change and reloads the art list even though the tree selection did not change.
    /// </summary>
    private void SetArtGroup(int artId, int groupId)
    {
      dataLoader.ResetGroup();

      SetArtGroupDelegate setterDelegate = new SetArtGroupDelegate(_SetArtGroup);
      setterDelegate.BeginInvoke(artId, groupId, null, null);
    }

    /// <summary>
    /// Runs on a thread-pool thread. The group change and the save happen together, and a policy
    /// refusal is reported as a warning rather than an error. The splash is hidden in each catch
    /// before the message box appears, and again in finally for the success path.
    /// </summary>
    private void _SetArtGroup(int artId, int groupId)
    {
      try
      {
        splash.Show();

        modifyArtDomain.SetGroup(artId, groupId);
        mainDomain.Save();
      }
      catch (ServerPolicyException serverPolicyException)
      {
        splash.Hide();

        SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
      }
      catch (Exception ex)
      {
        splash.Hide();

        string msg = UIResourceManager.GetString("CantModifyArtRecord");

        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
      finally
      {
        splash.Hide();
      }
    }

    /// <summary>
    /// Confirmation comes before the selection check, so the user is asked even when no art is
    /// selected. The deletion itself runs on a thread-pool thread, so this returns before the
    /// record is removed.
    /// </summary>
    private void DeleteArt()
    {
      string msg = UIResourceManager.GetString("ConfirmArtForDeleting");

      DialogResult dr = MessageBox.Show(
          this,
          msg,
          "",
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Asterisk
        );

      if (dr != DialogResult.Yes)
      {
        return;
      }

      if (GetCurrentArtId() == null)
      {
        msg = UIResourceManager.GetString("ArtRecordWasntSelectedForDeleting");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      MethodInvoker deleter = new MethodInvoker(_DeleteArt);
      deleter.BeginInvoke(null, null);
    }

    /// <summary>
    /// Re-reads the selection on the worker thread. GetCurrentArtId marshals that read to the UI
    /// thread, and a null result ends the method without deleting or saving.
    /// </summary>
    private void _DeleteArt()
    {
      int? artId = GetCurrentArtId();
      {
        if (artId != null)
        {
          int currentArtId = artId.Value;

          try
          {
            splash.Show();

            deleteArtDomain.Delete(currentArtId);
            mainDomain.Save();

          }
          catch (ServerPolicyException serverPolicyException)
          {
            splash.Hide();

            SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
          }
          catch (Exception ex)
          {
            splash.Hide();

            string msg = UIResourceManager.GetString("CantModifyArtRecord");

            SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
          }
          finally
          {
            splash.Hide();
          }
        }
      }
    }

    /// <summary>
    /// Silently ignored in deleted-arts mode. Otherwise it needs a group, an art and a price level,
    /// checked in that order, and stops at the first one missing with a message.
    /// </summary>
    private void ModifyArt()
    {
      if (deletedArtsAreShown)
      {
        return;
      }

      string msg;

      int? grpId = GetCurrentGrpId();
      if (grpId == null)
      {
        msg = UIResourceManager.GetString("GrpNotSet");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      int? artId = GetCurrentArtId();
      if (artId == null)
      {
        msg = UIResourceManager.GetString("ArtRecordWasntSelectedForDeleting");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      int? prcLevelId = GetCurrentPrcLevelId();
      if (prcLevelId == null)
      {
        msg = UIResourceManager.GetString("PrcLevelWasntSet");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      try
      {
        UpdateNomenclatureForm updateNomenclatureForm = new UpdateNomenclatureForm(
          this,
          UserActionType.Modify,
          mainDomain.IUpdateNomenclatureFormDomain,
          artId.Value,
          grpId.Value,
          prcLevelId.Value);

        updateNomenclatureForm.ShowInTaskbar = false;
        updateNomenclatureForm.ShowDialog();
      }
      catch (Exception ex)
      {
        msg = UIResourceManager.GetString("CantModifyArtRecord");

        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
    }

    /// <summary>
    /// Only flips the flag. Track(false) then reloads the art list asynchronously, because the
    /// changed flag differs from the value stored in the loader's StateHolder. An open search
    /// window is switched to the same mode.
    /// </summary>
    private void ShowHideDeletedArts()
    {
      deletedArtsAreShown = !deletedArtsAreShown;

      dataLoader.Track(false);

      if (artSearchingForm != null)
      {
        artSearchingForm.LookForDeleted = deletedArtsAreShown;
      }
    }

    /// <summary>
    /// Uses the same three guards as ModifyArt but has no deleted-mode check. The dialog receives
    /// UserActionType.Restore.
    /// </summary>
    private void RestoreArt()
    {
      string msg;

      int? grpId = GetCurrentGrpId();
      if (grpId == null)
      {
        msg = UIResourceManager.GetString("GrpNotSet");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      int? artId = GetCurrentArtId();
      if (artId == null)
      {
        msg = UIResourceManager.GetString("ArtRecordWasntSelectedForDeleting");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      int? prcLevelId = GetCurrentPrcLevelId();
      if (prcLevelId == null)
      {
        msg = UIResourceManager.GetString("PrcLevelWasntSet");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      try
      {
        UpdateNomenclatureForm updateNomenclatureForm = new UpdateNomenclatureForm(
          this,
          UserActionType.Restore,
          mainDomain.IUpdateNomenclatureFormDomain,
          artId.Value,
          grpId.Value,
          prcLevelId.Value);

        updateNomenclatureForm.ShowInTaskbar = false;
        updateNomenclatureForm.ShowDialog();
      }
      catch (Exception ex)
      {
        msg = UIResourceManager.GetString("CantRestoreArtRecord");

        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
    }

    /// <summary>
    /// The selected group, which may be null, is passed in the parent position and null as the
    /// group being edited, so the new group is created under the current selection.
    /// </summary>
    private void AddGroup()
    {
      try
      {
        int? grpId = GetCurrentGrpId();

        UpdateGroupForm updateGroupForm = new UpdateGroupForm(
            this,
            mainDomain.IUpdateGroupFormDomain,
            UserActionType.Add,
            grpId,
            null
          );
        updateGroupForm.ShowDialog();
      }
      catch (Exception ex)
      {
        string msg = UIResourceManager.GetString("CantAddGrpRecord");

        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
    }

    /// <summary>
    /// Ignored while deleted groups are shown. Otherwise it opens the dialog with the selected
    /// group and its parent looked up from the tree.
    /// </summary>
    private void ModifyGroup()
    {
      if (deletedGroupsAreShown)
      {
        return;
      }

      int? grpId = GetCurrentGrpId();
      if (grpId == null)
      {
        string msg = UIResourceManager.GetString("GrpNotSet");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      try
      {
        int? parentGrpId = GetParentGrpId(grpId.Value);

        UpdateGroupForm updateGroupForm = new UpdateGroupForm(
            this,
            mainDomain.IUpdateGroupFormDomain,
            UserActionType.Modify,
            parentGrpId,
            grpId
          );
        updateGroupForm.ShowDialog();
      }
      catch (Exception ex)
      {
        string msg = UIResourceManager.GetString("CantModifyGrpRecord");
        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
    }

    /// <summary>
    /// A group can be deleted only when it has no undeleted arts and no undeleted child groups. For
    /// example, 2 arts gives the art message and stops, while 0 arts and 1 child group gives the
    /// group message. Confirmation is asked only after both counts are zero, and the deletion then
    /// runs on a thread-pool thread.
    /// </summary>
    private void DeleteGroup()
    {
      int? grpId = GetCurrentGrpId();
      if (grpId == null)
      {
        string msg = UIResourceManager.GetString("GrpNotSet");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      int numberOfNotDeletedArtRecords = artDomain.GetNumberNotDeletedArtRecords(grpId.Value);
      // Both counts come from the art domain, including the child group count.
      int numberOfNotDeletedGrpRecords = artDomain.GetNumberNotDeletedGrpRecords(grpId.Value);

      if (numberOfNotDeletedArtRecords > 0)
      {
        string msg = UIResourceManager.GetString("ArtInfoBlockNotNullCountDeletingError");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      if (numberOfNotDeletedGrpRecords > 0)
      {
        string msg = UIResourceManager.GetString("GrpInfoBlockNotNullCountDeletingError");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      string confirmMsg = UIResourceManager.GetString("ConfirmGrpForDeleting");

      DialogResult dr = MessageBox.Show(
          this,
          confirmMsg,
          "",
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Asterisk
        );
      if (dr == DialogResult.Yes)
      {
        MethodInvoker deleter = new MethodInvoker(_DeleteGroup);
        deleter.BeginInvoke(null, null);
      }
    }

    /// <summary>
    /// Runs on a thread-pool thread. The selection is read again here, and mainDomain.Save is
    /// called even when no group is selected at that point.
    /// </summary>
    private void _DeleteGroup()
    {
      try
      {
        splash.Show();

        int? grpId = GetCurrentGrpId();
        if (grpId != null)
        {
          int currentGrpId = grpId.Value;

          INomenclatureFormDeleteGroupDomain deleteGroupDomain = groupDomain.IDeleteDomain;

          deleteGroupDomain.Delete(currentGrpId);
        }
        mainDomain.Save();
      }
      catch (ServerPolicyException serverPolicyException)
      {
        splash.Hide();

        SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
      }
      catch (Exception ex)
      {
        splash.Hide();

        string msg = UIResourceManager.GetString("CantDeleteGrpRecord");

        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
      finally
      {
        splash.Hide();
      }
    }

    /// <summary>
    /// Inverts both flags, so switching the tree to deleted groups also switches the art grid to
    /// deleted arts, and switching back reverses both. Because both are inverted rather than set,
    /// their relation stays whatever it was before the call.
    /// </summary>
    private void ShowHideDeletedGroups()
    {
      deletedGroupsAreShown = !deletedGroupsAreShown;

      deletedArtsAreShown = !deletedArtsAreShown;

      if (deletedGroupsAreShown)
      {
        groupTree.ShowDeletedGroups();
      }
      else
      {
        groupTree.HideDeletedGroups();
      }

      dataLoader.Track(false);
    }

    private void RestoreGroup()
    {
      int? grpId = GetCurrentGrpId();
      if (grpId == null)
      {
        string msg = UIResourceManager.GetString("GrpNotSet");
        SAMessage.ShowInformation(this, msg);
        return;
      }

      try
      {
        int? parentGrpId = GetParentGrpId(grpId.Value);

        UpdateGroupForm updateGroupForm = new UpdateGroupForm(
            this,
            mainDomain.IUpdateGroupFormDomain,
            UserActionType.Restore,
            parentGrpId,
            grpId);
        updateGroupForm.ShowDialog();
      }
      catch (Exception ex)
      {
        string msg = UIResourceManager.GetString("CantRestoreGrpRecord");

        SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
      }
    }

    private int? GetCurrentGrpId()
    {
      return groupTree.GetCurrentGrpId();
    }

    private int? GetParentGrpId(int grpId)
    {
      return groupTree.GetParentGrpId(grpId);
    }

    /// <summary>
    /// SelectedIndex -1 means nothing is chosen, including an empty or detached list, and gives
    /// null. Otherwise SelectedValue is read as an int, which holds only while ValueMember names
    /// the id column.
    /// </summary>
    private int? GetCurrentPrcLevelId()
    {
      int index = ControlHelper.GetPropertyValue<int, ComboBox>(prcLevelComboBox, "SelectedIndex");

      if (index != -1)
      {
        return ControlHelper.GetPropertyValue<int, ComboBox>(prcLevelComboBox, "SelectedValue");
      }

      return null;
    }

    /// <summary>
    /// Called both from the UI thread and from the loader's worker thread. Off the UI thread the
    /// read is marshalled with Invoke, which blocks until the UI thread runs it.
    /// </summary>
    private int? GetCurrentArtId()
    {
      if (InvokeRequired)
      {
        NullableIdDelegate idDelegate = new NullableIdDelegate(_GetCurrentArtId);

        return (int?)Invoke(idDelegate);
      }

      return _GetCurrentArtId();
    }

    /// <summary>
    /// Uses the form's binding manager for the art table, so the result follows the grid's current
    /// row. Position -1, for an empty or unbound list, gives null. Otherwise the id column is cast
    /// directly to int.
    /// </summary>
    private int? _GetCurrentArtId()
    {
      BindingManagerBase bmbArt = BindingContext[showArtDomain.Source];
      if (bmbArt.Position == -1)
      {
        return null;
      }

      DataRowView currentArtDataView = (DataRowView)bmbArt.Current;

      DataRow artDataRow = currentArtDataView.Row;

      int artId = (int)artDataRow[showArtDomain.ArtIdColumnName];

      return artId;
    }

    /// <summary>
    /// Searches the grid's current view, which reflects its sort order, for the given row object.
    /// For example, a row stored third in the table but shown fifth after sorting returns 4. A null
    /// row or a row not in the view gives -1.
    /// </summary>
    private int GetDataGridCurrentRowIndex(DataGrid grid, DataRow row)
    {
      if (row != null)
      {
        CurrencyManager cm = (CurrencyManager)BindingContext[grid.DataSource];

        // A grid bound to a DataTable is listed through a DataView, so the currency manager's list
        // is cast to that.
        DataView artDataView = (DataView)cm.List;

        for (int i = 0; i < artDataView.Count; ++i)
        {
          if (artDataView[i].Row == row)
          {
            return i;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// When the target row is already current, the grid first jumps to row 0. That makes the final
    /// assignment a real change of position. For example, current 4 and target 4 becomes 0 and then
    /// 4.
    /// </summary>
    private void SetDataGridCurrentRow(DataGrid grid, int currentRowIndex)
    {
      if (grid.CurrentRowIndex == currentRowIndex)
      {
        grid.CurrentRowIndex = 0;
      }
      grid.CurrentRowIndex = currentRowIndex;
    }

    /// <summary>
    /// Selects the art's group in the tree, waits for the art list to reload, puts the art's row in
    /// view, waits again so the pack list follows the new art row, then highlights the art's pack.
    /// It returns true when both the art id and its group id are positive, even if the row is not
    /// found in the grid afterwards.
    /// </summary>
    private Boolean LoadAndEmphasizeArt(int artId)
    {
      Boolean result = false;

      if (artId > 0)
      {
        int grpId = groupDomain.GetGrpIdByArtId(artId);

        if (grpId > 0)
        {
          result = true;

          groupTree.SelectNode(grpId);
          
          // Waiting is required here: the art table is searched right after this call, and
          // SelectNode does not trigger a tracked reload because AfterSelect ignores programmatic
          // selections.
          dataLoader.Track(true);

          // Rows.Find searches by the table's primary key and returns null when the id is absent.
          // GetDataGridCurrentRowIndex then yields -1 and no row is selected.
          DataRow artRow = showArtDomain.Source.Rows.Find(artId);
          int currentRowIndex = GetDataGridCurrentRowIndex(artDataGrid, artRow);
          if (currentRowIndex != -1)
          {
            SetDataGrigCurrentRowDelegate setter = new SetDataGrigCurrentRowDelegate(SetDataGridCurrentRow);
            Invoke(setter, new object[] { artDataGrid, currentRowIndex });
          }

          // The second wait lets the loader see the art row just selected and reload the packs
          // before the pack table is searched.
          dataLoader.Track(true);

          int packId = packDomain.GetPackIdByArtId(artId);

          if (packId > 0)
          {
            DataRow packRow = showPackDomain.Source.Rows.Find(packId);
            currentRowIndex = GetDataGridCurrentRowIndex(packDataGrid, packRow);
            if (currentRowIndex != -1)
            {
              SetDataGrigCurrentRowDelegate setter = new SetDataGrigCurrentRowDelegate(SetDataGridCurrentRow);
              Invoke(setter, new object[] { packDataGrid, currentRowIndex });
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Shows or hides each art command according to the art domain's permissions. The buttons and
    /// menu items for one action always share the same visibility.
    /// </summary>
    private void ApplyArtRights()
    {
      IPermissions artDomainPermissions = artDomain.IPermissions;

      Boolean mayCreate = artDomainPermissions.MayCreate;
      Boolean mayModify = artDomainPermissions.MayModify;
      Boolean mayDelete = artDomainPermissions.MayDelete;
      Boolean mayBrowseDeleted = artDomainPermissions.MayBrowseDeleted;
      Boolean mayRestore = artDomainPermissions.MayRestore;
      Boolean mayRefine = true;

      addArtMenuItem.Visible = mayCreate;
      addArtButton.Visible = mayCreate;

      modifyArtMenuItem.Visible = mayModify;
      modifyArtButton.Visible = mayModify;

      deleteArtMenuItem.Visible = mayDelete;
      deleteArtButton.Visible = mayDelete;

      showHideDletedArtMenuItem.Visible = mayBrowseDeleted;
      showHideDeletedArtButton.Visible = mayBrowseDeleted;

      restoreArtMenuItem.Visible = mayRestore;
      restoreArtButton.Visible = mayRestore;

      filterCheckBox.Visible = mayRefine;

      // With no art rights at all, the art grid loses its context menu and the whole button box is
      // hidden.
      if (!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore)
      {
        artDataGrid.ContextMenu = null;
        actionGroupBox.Visible = false;
      }

      // The separator appears only when at least one edit item and at least one deleted-records
      // item are both visible. For example, create plus restore shows it, while create alone hides
      // it.
      if ((mayCreate || mayModify || mayDelete) && 
        (mayBrowseDeleted || mayRestore))
      {
        artActionsSeparatorMenuItem.Visible = true;
      }
      else
      {
        artActionsSeparatorMenuItem.Visible = false;
      }

      if (!mayRefine)
      {
        infoGroupBox.Height =
          filterCheckBox.Location.Y + filterCheckBox.Height + 3;
      }
    }

    /// <summary>
    /// Mirrors ApplyArtRights for groups. When no group right is granted, the group toolbar buttons
    /// and their separator are removed from the strip rather than hidden, leaving only the art
    /// search button. panel2 is then moved up to the strip's top and shortened by the strip's
    /// height.
    /// </summary>
    private void ApplyGrpRights()
    {
      IPermissions grpDomainPermissions = groupDomain.IPermissions;

      Boolean mayCreate = grpDomainPermissions.MayCreate;
      Boolean mayModify = grpDomainPermissions.MayModify;
      Boolean mayDelete = grpDomainPermissions.MayDelete;
      Boolean mayBrowseDeleted = grpDomainPermissions.MayBrowseDeleted;
      Boolean mayRestore = grpDomainPermissions.MayRestore;

      tSBtnAddGroup.Visible = mayCreate;
      addGroupMenuItem.Visible = mayCreate;

      tSBtnModifyGroup.Visible = mayModify;
      modifyGroupMenuItem.Visible = mayModify;

      tSBtnDeleteGroup.Visible = mayDelete;
      deleteGroupMenuItem.Visible = mayDelete;

      tSBtnShowHideGroup.Visible = mayBrowseDeleted;
      showHideDeletedGroupMenuItem.Visible = mayBrowseDeleted;

      tSBtnRestoreGroup.Visible = mayRestore;
      restoreGroupMenuItem.Visible = mayRestore;

      if ((mayCreate || mayModify || mayDelete) &&
        (mayBrowseDeleted || mayRestore))
      {
        groupSeparatorMenuItem.Visible = true;
      }
      else
      {
        groupSeparatorMenuItem.Visible = false;
      }
      
      if (!mayCreate && !mayModify && 
        !mayDelete && !mayBrowseDeleted && !mayRestore)
      {
        toolStrip.Items.Remove(tSBtnAddGroup);
        toolStrip.Items.Remove(tSBtnModifyGroup);
        toolStrip.Items.Remove(tSBtnDeleteGroup);
        toolStrip.Items.Remove(tSBtnShowHideGroup);
        toolStrip.Items.Remove(tSBtnRestoreGroup);
        toolStrip.Items.Remove(toolStripSeparator1);

        groupTree.ContextMenu = null;
      }
      
      if (!mayCreate && !mayModify &&
        !mayDelete && !mayBrowseDeleted && !mayRestore)
      {
        panel2.Location = new Point(panel2.Location.X, toolStrip.Location.Y);
        panel2.Height -= toolStrip.Height;
      }
    }
    #endregion

    #region Form events handlers
    /// <summary>
    /// Every delegate added in the constructor is removed. Removal with a new delegate instance
    /// works because delegates compare equal by target and method. Unsubscribing first means any
    /// events the domains or loader raise later no longer reach this form. The controls are then
    /// detached from their tables before the main domain is cleared.
    /// </summary>
    private void NomenclatureForm_Closing(object sender, CancelEventArgs e)
    {
      InputBarCodeSubsystemMessageReceived -= this.NomenclatureForm_InputBarCodeSubsystemMessageReceived;

      groupDomain.SourceUpdatingWasFinished -=
        new MethodInvoker(groupDomain_SourceUpdatingWasFinished);
      groupDomain.InterfaceNeedToUpdateSource -=
        new MethodInvoker(groupDomain_InterfaceNeedToUpdateSource);
      groupDomain.NeedToUpdateDBOperationInformation -=
        new InfoEventHandler(groupDomain_NeedToUpdateDBOperationInformation);

      artDomain.SourceUpdatingWasStarted -=
        new MethodInvoker(artDomain_SourceUpdatingWasStarted);
      artDomain.SourceUpdatingWasFinished -=
        new MethodInvoker(artDomain_SourceUpdatingWasFinished);
      artDomain.InterfaceNeedToUpdateSource -=
        new MethodInvoker(artDomain_InterfaceNeedToUpdateSource);
      artDomain.NeedToUpdateDBOperationInformation -=
        new InfoEventHandler(artDomain_NeedToUpdateDBOperationInformation);

      prcLevelDomain.SourceUpdatingWasStarted -=
        new MethodInvoker(prcLevelDomain_SourceUpdatingWasStarted);
      prcLevelDomain.SourceUpdatingWasFinished -=
        new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
      prcLevelDomain.InterfaceNeedToUpdateSource -=
        new MethodInvoker(prcLevelDomain_InterfaceNeedToUpdateSource);
      prcLevelDomain.NeedToUpdateDBOperationInformation -=
        new InfoEventHandler(prcLevelDomain_NeedToUpdateDBOperationInformation);

      packDomain.SourceUpdatingWasStarted -=
        new MethodInvoker(packDomain_SourceUpdatingWasStarted);
      packDomain.SourceUpdatingWasFinished -=
        new MethodInvoker(packDomain_SourceUpdatingWasFinished);
      packDomain.InterfaceNeedToUpdateSource -=
        new MethodInvoker(packDomain_InterfaceNeedToUpdateSource);
      packDomain.NeedToUpdateDBOperationInformation -=
        new InfoEventHandler(packDomain_NeedToUpdateDBOperationInformation);

      dataLoader.LoadArtDir -=
        new ArtDirLoader(dataLoader_LoadArtDir);
      dataLoader.LoadCutArtDir -=
        new CutArtDirLoader(dataLoader_LoadCutArtDir);
      dataLoader.LoadGroupDir -=
        new System.EventHandler(dataLoader_LoadGroupDir);
      dataLoader.LoadPackDir -=
        new PackDirLoader(dataLoader_LoadPackDir);
      dataLoader.LoadPrcLevelDir -=
        new PrcLevelDirLoader(dataLoader_LoadPrcLevelDir);
      dataLoader.ShowSplash -=
        new MethodInvoker(dataLoader_ShowSplash);
      dataLoader.HideSplash -=
        new MethodInvoker(dataLoader_HideSplash);
      dataLoader.UpdateMenuAndButtonState -=
        new MethodInvoker(dataLoader_UpdateMenuAndButtonState);
      dataLoader.GetSareaId -=
        new IdRecipient(dataLoader_GetSareaId);
      dataLoader.GetPrcLevelId -=
        new IdRecipient(dataLoader_GetPrcLevelId);
      dataLoader.GetGroupId -=
        new IdRecipient(dataLoader_GetGroupId);
      dataLoader.GetArtId -=
        new IdRecipient(dataLoader_GetArtId);
      dataLoader.ClearPackGrid -=
        new System.EventHandler(dataLoader_ClearPackGrid);
      dataLoader.ClearArtGrid -=
        new System.EventHandler(dataLoader_ClearArtGrid);
      dataLoader.CheckIfDeletedGroupRecordsAreShown -=
        new DeletedRecordsAreShownChecker(dataLoader_CheckIfDeletedGroupRecordsAreShown);
      dataLoader.CheckIfDeletedArtRecordsAreShown -=
        new DeletedRecordsAreShownChecker(dataLoader_CheckIfDeletedArtRecordsAreShown);
      dataLoader.CheckIfCutArtDirFlagSet -=
        new LoadCutArtDirFlagStateChecker(dataLoader_CheckIfCutArtDirFlagSet);
      dataLoader.ClearParcLevelComboBox -=
        new EventHandler(dataLoader_ClearParcLevelComboBox);

      prcLevelComboBox.DataSource = null;
      artDataGrid.DataSource = null;
      packDataGrid.DataSource = null;

      mainDomain.Clear();
    }

    /// <summary>
    /// Load runs after the window handle exists. The loader's handlers depend on that, because they
    /// call Invoke on this form.
    /// </summary>
    private void NomenclatureForm_Load(object sender, EventArgs e)
    {
      dataLoader.LoadData();
    }

    /// <summary>
    /// Enter opens the modify dialog only when an art is selected, live arts are shown and the user
    /// may modify arts.
    /// </summary>
    private void NomenclatureForm_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        if (GetCurrentArtId() != null)
          if (!deletedArtsAreShown)
            if (artDomain.IPermissions.MayModify)
              ModifyArt();
      }
    }

    /// <summary>
    /// Keeps an open search window across the bottom of the pack grid, inset by 5 pixels, in screen
    /// coordinates. For example, a pack client area 300 by 200 and a search window 40 high give a
    /// width of 290 and a client point (5, 155).
    /// </summary>
    private void NomenclatureForm_Resize(object sender, EventArgs e)
    {
      if (artSearchingForm != null)
      {
        Rectangle rect = packDataGrid.ClientRectangle;

        artSearchingForm.Size = new Size(
          rect.Width - 10,
          artSearchingForm.Height);

        artSearchingForm.Location = packDataGrid.PointToScreen(
          new Point(
            rect.X + 5,
            rect.Y - 5 + (rect.Height - artSearchingForm.Height)));
      }
    }
    #endregion

    #region UI events handlers
    private void tSBtnAddGroup_Click(object sender, EventArgs e)
    {
      AddGroup();
    }

    private void tSBtnModifyGroup_Click(object sender, EventArgs e)
    {
      ModifyGroup();
    }

    private void tSBtnDeleteGroup_Click(object sender, EventArgs e)
    {
      DeleteGroup();
    }

    private void tSBtnRestoreGroup_Click(object sender, EventArgs e)
    {
      RestoreGroup();
    }

    private void tSBtnShowHideGroup_Click(object sender, EventArgs e)
    {
      ShowHideDeletedGroups();
    }

    /// <summary>
    /// Only one search window exists. A second click activates it instead of opening another. Owner
    /// keeps it above this form, and it starts in the current deleted-arts mode.
    /// </summary>
    private void tSBtnLookForArt_Click(object sender, EventArgs e)
    {
      if (artSearchingForm == null)
      {
        artSearchingForm =
          new ArtSearchingForm(
            mainDomain.IArtSearchingFormDomain);

        artSearchingForm.ShowInTaskbar = false;
        artSearchingForm.Owner = this;
        artSearchingForm.LookForDeleted = deletedArtsAreShown;
        artSearchingForm.FormClosed +=
          new FormClosedEventHandler(artSearchingForm_FormClosed);
        artSearchingForm.ArtWasChosen +=
          new ArtSearchingForm.ArtIdEventHandler(artSearchingForm_ArtWasChosen);
        artSearchingForm.Show();
        return;
      }
      artSearchingForm.Activate();
    }

    /// <summary>
    /// Unwiring and clearing the field lets the next toolbar click create a fresh window.
    /// </summary>
    private void artSearchingForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      artSearchingForm.FormClosed -=
        new FormClosedEventHandler(artSearchingForm_FormClosed);
      artSearchingForm.ArtWasChosen -=
        new ArtSearchingForm.ArtIdEventHandler(artSearchingForm_ArtWasChosen);
      artSearchingForm = null;
    }

    /// <summary>
    /// Sums the widths of all columns except the last, then gives the last column the remaining
    /// space. For example, a 500-pixel grid with a 60-pixel code column and a 17-pixel scroll bar
    /// gives 500 - 17 - 60 - 4 = 419.
    /// </summary>
    private void ArtDataGrid_Resize(object sender, EventArgs e)
    {
      int i = 0; int sum = 0;
      string tableName = showArtDomain.SourceName;
      for (; i < artDataGrid.TableStyles[tableName].GridColumnStyles.Count - 1; ++i)
      {
        sum += artDataGrid.TableStyles[tableName].GridColumnStyles[i].Width;
      }
      artDataGrid.TableStyles[tableName].GridColumnStyles[i].Width =
        artDataGrid.Width - SystemInformation.VerticalScrollBarWidth - sum - 4;
    }

    private void PackDataGrid_Resize(object sender, EventArgs e)
    {
      int i = 0; int sum = 0;
      string tableName = showPackDomain.SourceName;
      for (; i < packDataGrid.TableStyles[tableName].GridColumnStyles.Count - 1; ++i)
      {
        sum += packDataGrid.TableStyles[tableName].GridColumnStyles[i].Width;
      }
      packDataGrid.TableStyles[tableName].GridColumnStyles[i].Width =
        packDataGrid.Width - SystemInformation.VerticalScrollBarWidth - sum - 4;
    }

    /// <summary>
    /// Handled on key up, after the grid has moved its current row, so Track sees the new art and
    /// reloads its packs.
    /// </summary>
    private void artDataGrid_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Up)
        dataLoader.Track(false);

      if (e.KeyCode == Keys.Down)
        dataLoader.Track(false);

      if (e.KeyCode == Keys.Left)
        dataLoader.Track(false);

      if (e.KeyCode == Keys.Right)
        dataLoader.Track(false);

      if (e.KeyCode == Keys.PageUp)
        dataLoader.Track(false);

      if (e.KeyCode == Keys.PageDown)
        dataLoader.Track(false);

      if (e.KeyCode == Keys.Tab)
        dataLoader.Track(false);
    }

    /// <summary>
    /// Double-click restores in deleted-groups mode and edits otherwise, each only when the
    /// matching group right is granted.
    /// </summary>
    private void groupTree_DoubleClick(object sender, EventArgs e)
    {
      if (deletedGroupsAreShown)
      {
        if (groupDomain.IPermissions.MayRestore)
        {
          RestoreGroup();
        }
      }
      else
      {
        if (groupDomain.IPermissions.MayModify)
        {
          ModifyGroup();
        }
      }
    }

    /// <summary>
    /// A right click, which precedes the group context menu, triggers an asynchronous comparison
    /// pass.
    /// </summary>
    private void groupTree_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right) {
        dataLoader.Track(false);
      }
    }

    /// <summary>
    /// Only user selections start a comparison. Programmatic selections such as SelectNode in
    /// LoadAndEmphasizeArt are skipped, and that caller runs Track itself.
    /// </summary>
    private void groupTree_AfterSelect(object sender, TreeViewEventArgs e)
    {
      if ((e.Action == TreeViewAction.ByKeyboard) || (e.Action == TreeViewAction.ByMouse))
      {
        dataLoader.Track(false);

        int? groupId = GetCurrentGrpId();
        if (groupId != null)
        {
          lbGrpId.Text = groupId.Value.ToString();
        }
      }
    }

    private void addGroupMenuItem_Click(object sender, EventArgs e)
    {
      AddGroup();
    }

    private void modifyGroupMenuItem_Click(object sender, EventArgs e)
    {
      ModifyGroup();
    }

    private void deleteGroupMenuItem_Click(object sender, EventArgs e)
    {
      DeleteGroup();
    }

    private void showHideDeletedGroupMenuItem_Click(object sender, EventArgs e)
    {
      ShowHideDeletedGroups();
    }

    private void restoreGroupMenuItem_Click(object sender, EventArgs e)
    {
      RestoreGroup();
    }

    private void addArtMenuItem_Click(object sender, EventArgs e)
    {
      AddArt();
    }

    private void deleteArtMenuItem_Click(object sender, EventArgs e)
    {
      DeleteArt();
    }

    private void modifyArtMenuItem_Click(object sender, EventArgs e)
    {
      ModifyArt();
    }

    private void showHideDletedArtMenuItem_Click(object sender, EventArgs e)
    {
      ShowHideDeletedArts();
    }

    private void restoreArtMenuItem_Click(object sender, EventArgs e)
    {
      RestoreArt();
    }

    private void showHideButton_Click(object sender, EventArgs e)
    {
      ShowHideDeletedArts();
    }

    private void addButton_Click(object sender, EventArgs e)
    {
      AddArt();
    }

    private void deleteButton_Click(object sender, EventArgs e)
    {
      DeleteArt();
    }

    private void modifyButton_Click(object sender, EventArgs e)
    {
      ModifyArt();
    }

    private void restoreButton_Click(object sender, EventArgs e)
    {
      RestoreArt();
    }

    private void panel2_Paint(object sender, PaintEventArgs e)
    {
    }
    #endregion

    #region Drag and drop handlers
    /// <summary>
    /// A drag starts only with the left button held, after a row press set the drag box, once the
    /// pointer leaves that box. The source group is recorded for DragOver. The nullable art id is
    /// boxed as a plain int, which is why the drop handlers test for typeof(int).
    /// </summary>
    private void artDataGrid_MouseMove(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left &&
        dragBoxFromMouseDown != Rectangle.Empty &&
        !dragBoxFromMouseDown.Contains(e.X, e.Y))
      {
        screenOffset = SystemInformation.WorkingArea.Location;

        int? grpId = groupTree.GetCurrentGrpId();
        if (grpId != null)
        {
          dropCurrentGroupId = grpId.Value;

          int? artId = GetCurrentArtId();
          if (artId != null)
          {
            artDataGrid.DoDragDrop(artId, DragDropEffects.All);
          }
        }
      }
    }

    /// <summary>
    /// Clearing the box on release stops later moves from starting a drag without a fresh press.
    /// </summary>
    private void artDataGrid_MouseUp(object sender, MouseEventArgs e)
    {
      dragBoxFromMouseDown = Rectangle.Empty;
    }

    /// <summary>
    /// Selects the row under the pointer first. A single press then tracks the new row and records
    /// a drag box centered on the press point; for example, a 4 by 4 drag size at (100, 50) gives
    /// the box (98, 48, 4, 4). The second press of a double-click opens the modify dialog. A press
    /// outside any row clears the drag box.
    /// </summary>
    private void artDataGrid_MouseDown(object sender, MouseEventArgs e)
    {
      DataGrid grid = (DataGrid)sender;

      int rowIndex = grid.HitTest(e.X, e.Y).Row;
      if (rowIndex != -1)
      {
        grid.CurrentRowIndex = rowIndex;

        switch (e.Clicks)
        {
          case 1:
            dataLoader.Track(false);

            Size dragSize = SystemInformation.DragSize;
            dragBoxFromMouseDown = new Rectangle(
              new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2),
              dragSize);
            break;
          case 2:
            if (artDomain.IPermissions.MayModify)
            {
              ModifyArt();
            }
            break;
        }
      }
      else
      {
        dragBoxFromMouseDown = Rectangle.Empty;
      }
    }

    /// <summary>
    /// Cancels the drag once the pointer, corrected by the working-area offset, leaves this form's
    /// desktop bounds.
    /// </summary>
    private void artDataGrid_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
      DataGrid grid = sender as DataGrid;

      if (grid != null)
      {
        Form form = grid.FindForm();

        if ((Control.MousePosition.X - screenOffset.X < form.DesktopBounds.Left) ||
          (Control.MousePosition.X - screenOffset.X > form.DesktopBounds.Right) ||
          (Control.MousePosition.Y - screenOffset.Y < form.DesktopBounds.Top) ||
          (Control.MousePosition.Y - screenOffset.Y > form.DesktopBounds.Bottom))
        {
          e.Action = DragAction.Cancel;
        }
      }
    }

    /// <summary>
    /// Acts only on a move over a group that DragOver accepted. The art's new group is the one
    /// recorded during the last DragOver.
    /// </summary>
    private void groupTree_DragDrop(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(typeof(int)))
      {
        int artId = (int)e.Data.GetData(typeof(int));

        if (e.Effect == DragDropEffects.Move && dropGroupId != null)
        {
          SetArtGroup(artId, dropGroupId.Value);
        }
      }
    }

    /// <summary>
    /// Resolves the group under the pointer from screen coordinates. Drops are refused when there
    /// is no group there or when it is the group the art came from.
    /// </summary>
    private void groupTree_DragOver(object sender, DragEventArgs e)
    {
      if (!e.Data.GetDataPresent(typeof(int)))
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      dropGroupId = groupTree.GetCurrentGrpIdAt(groupTree.PointToClient(new Point(e.X, e.Y)));

      if (dropGroupId == null || dropCurrentGroupId == dropGroupId.Value)
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      e.Effect = DragDropEffects.Move;
    }
    #endregion

    #region Domains events handlers
    /// <summary>
    /// Domain events may be raised on a worker thread, so tree rebinding is marshalled. Invoke
    /// blocks until the UI thread has run it.
    /// </summary>
    private void groupDomain_SourceUpdatingWasFinished()
    {
      MethodInvoker handler = new MethodInvoker(ProcessEndingUpdatingGroupSource);

      this.Invoke(handler);
    }

    /// <summary>
    /// After the group table is reloaded on the UI thread, Track(true) waits for the art and pack
    /// lists to follow the possibly different selection.
    /// </summary>
    private void groupDomain_InterfaceNeedToUpdateSource()
    {
      MethodInvoker handler = new MethodInvoker(UpdateGroupSource);

      this.Invoke(handler);

      dataLoader.Track(true);
    }

    private void groupDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }

    private void artDomain_SourceUpdatingWasStarted()
    {
      MethodInvoker handler = new MethodInvoker(ProcessBeginningUpdatingArtSource);

      this.Invoke(handler);
    }

    private void artDomain_SourceUpdatingWasFinished()
    {
      MethodInvoker handler = new MethodInvoker(ProcessEndingUpdatingArtSource);

      this.Invoke(handler);
    }

    /// <summary>
    /// After refreshing the art table, the comparison pass makes the pack grid follow the art row
    /// that is now current.
    /// </summary>
    private void artDomain_InterfaceNeedToUpdateSource()
    {
      MethodInvoker handler = new MethodInvoker(UpdateArtSource);

      this.Invoke(handler);

      dataLoader.Track(true);
    }

    private void artDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }

    private void prcLevelDomain_SourceUpdatingWasStarted()
    {
      MethodInvoker handler = new MethodInvoker(ProcessBeginningUpdatingPrcLevelSource);

      this.Invoke(handler);
    }

    private void prcLevelDomain_SourceUpdatingWasFinished()
    {
      MethodInvoker handler = new MethodInvoker(ProcessEndingUpdatingPrcLevelSource);

      this.Invoke(handler);
    }

    /// <summary>
    /// After the price level list is refreshed, the comparison pass reloads arts in filter mode and
    /// packs if the selected price level changed.
    /// </summary>
    private void prcLevelDomain_InterfaceNeedToUpdateSource()
    {
      MethodInvoker handler = new MethodInvoker(UpdatePrcLevelSource);

      this.Invoke(handler);

      dataLoader.Track(true);
    }

    private void prcLevelDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }

    private void packDomain_SourceUpdatingWasStarted()
    {
      MethodInvoker handler = new MethodInvoker(ProcessBeginningUpdatingPackSource);

      this.Invoke(handler);
    }

    private void packDomain_SourceUpdatingWasFinished()
    {
      MethodInvoker handler = new MethodInvoker(ProcessEndingUpdatingPackSource);

      this.Invoke(handler);
    }

    /// <summary>
    /// Unlike the other need-update handlers, this one runs no comparison pass afterwards, because
    /// packs have no dependent view.
    /// </summary>
    private void packDomain_InterfaceNeedToUpdateSource()
    {
      MethodInvoker handler = new MethodInvoker(UpdatePackSource);

      this.Invoke(handler);
    }

    private void packDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
    {
      splash.SetText(info.message);
    }
    #endregion

    #region Data loader events handlers
    /// <summary>
    /// When the filter box is checked, the loader loads arts for the selected price level as well
    /// as the group, and clears the art grid while no price level is chosen.
    /// </summary>
    private void dataLoader_CheckIfCutArtDirFlagSet(object sender, LoadCutArtDirFlagStateCheckerEventArgs args)
    {
      args.Set = ControlHelper.GetPropertyValue<bool, CheckBox>(filterCheckBox, "Checked");
    }

    private void dataLoader_CheckIfDeletedArtRecordsAreShown(object sender, DeletedRecordsAreShownCheckerEventArgs args)
    {
      args.Shown = deletedArtsAreShown;
    }

    private void dataLoader_CheckIfDeletedGroupRecordsAreShown(object sender, DeletedRecordsAreShownCheckerEventArgs args)
    {
      args.Shown = deletedGroupsAreShown;
    }

    /// <summary>
    /// Clearing happens on the UI thread because the grids are bound to these tables.
    /// </summary>
    private void dataLoader_ClearArtGrid(object sender, EventArgs e)
    {
      MethodInvoker handler = new MethodInvoker(() => showArtDomain.Source.Clear());

      this.Invoke(handler);
    }

    private void dataLoader_ClearPackGrid(object sender, EventArgs e)
    {
      MethodInvoker handler = new MethodInvoker(() => showPackDomain.Source.Clear());

      this.Invoke(handler);
    }

    private void dataLoader_ClearParcLevelComboBox(object sender, EventArgs e)
    {
      MethodInvoker handler = new MethodInvoker(() => showPrcLevelDomain.Source.Clear());

      this.Invoke(handler);
    }

    /// <summary>
    /// These query handlers run on the loader's thread. Art id reads are marshalled inside
    /// GetCurrentArtId, while the sarea id comes from a field.
    /// </summary>
    private void dataLoader_GetArtId(object sender, IdRecipientEventArgs args)
    {
      args.Id = GetCurrentArtId();
    }

    private void dataLoader_GetGroupId(object sender, IdRecipientEventArgs args)
    {
      args.Id = GetCurrentGrpId();
    }

    private void dataLoader_GetPrcLevelId(object sender, IdRecipientEventArgs args)
    {
      args.Id = GetCurrentPrcLevelId();
    }

    private void dataLoader_GetSareaId(object sender, IdRecipientEventArgs args)
    {
      args.Id = currentSareaId;
    }

    /// <summary>
    /// Marshals the enable and caption refresh to the UI thread. The loader raises it at the end of
    /// a pass that changed something, and at the end of every full load.
    /// </summary>
    private void dataLoader_UpdateMenuAndButtonState()
    {
      MethodInvoker handler = new MethodInvoker(UpdateUserInterface);

      this.Invoke(handler);
    }

    private void dataLoader_HideSplash()
    {
      splash.Hide();
    }

    private void dataLoader_ShowSplash()
    {
      splash.Show();
    }

    /// <summary>
    /// The load handlers call the show domains directly on the loader's thread, with the values the
    /// loader collected for this pass.
    /// </summary>
    private void dataLoader_LoadPrcLevelDir(object sender, PrcLevelDirLoaderEventArgs args)
    {
      showPrcLevelDomain.LoadData(args.SareaId);
    }

    private void dataLoader_LoadPackDir(object sender, PackDirLoaderEventArgs args)
    {
      showPackDomain.LoadData(args.ArtId, args.PrcLevelId);
    }

    private void dataLoader_LoadGroupDir(object sender, EventArgs e)
    {
      showGroupDomain.LoadData();
    }

    private void dataLoader_LoadCutArtDir(object sender, CutArtDirLoaderEventArgs args)
    {
      showArtDomain.LoadData(args.PrcLevelId, args.GroupId, args.ShowDeletedRecords);
    }

    private void dataLoader_LoadArtDir(object sender, ArtDirLoaderEventArgs args)
    {
      showArtDomain.LoadData(args.GroupId, args.ShowDeletedRecords);
    }
    #endregion

    #region UI resize events handlers
    /// <summary>
    /// Splits the width left of the group panel equally between the two grids. For example, an
    /// 800-pixel client area with splitter1 at 200 puts splitter2 at 300.
    /// </summary>
    private void infoGroupBox_Resize(object sender, EventArgs e)
    {
      GroupBox ob = (GroupBox)sender;

      Size clientSize = ob.ClientSize;

      int dataGridsWidth = Convert.ToInt32((clientSize.Width - splitter1.SplitPosition) / 2);

      splitter2.SplitPosition = dataGridsWidth;
    }
    #endregion

    #region UI call this methods
    /// <summary>
    /// Switching the filter changes how the art list is loaded, and the next comparison notices the
    /// changed flag.
    /// </summary>
    private void filterCheckBox_CheckStateChanged(object sender, EventArgs e)
    {
      dataLoader.Track(false);
    }

    private void prcLevelComboBox_SelectionChangeCommitted(object sender, EventArgs e)
    {
      dataLoader.Track(false);
    }
    #endregion

    #region Bound methods for the controls to which special handlers were set
    /// <summary>
    /// A null pack name is shown as an empty cell.
    /// </summary>
    private void packName_GetValue(object sender, GetValueEventArgs e)
    {
      DataRow row = e.Row;

      if (row.IsNull(showPackDomain.PackPackNameColumnName))
      {
        e.Value = "";
        return;
      }

      e.Value = row[showPackDomain.PackPackNameColumnName];
    }

    /// <summary>
    /// A null price is shown as a dash. Otherwise the column must hold a decimal, which Money
    /// formats for display.
    /// </summary>
    private void packPriceColumn_GetValue(object sender, GetValueEventArgs e)
    {
      DataRow row = e.Row;

      if (row.IsNull(showPackDomain.PackPrcPackPriceColumnName))
      {
        e.Value = "-";
        return;
      }

      e.Value = new Money((decimal)row[showPackDomain.PackPrcPackPriceColumnName]).ToString();
    }

    /// <summary>
    /// The flag column must hold a non-null short. Only 1 shows the localized yes text, and every
    /// other value shows an empty cell.
    /// </summary>
    private void isDefaultColumn_GetValue(object sender, GetValueEventArgs e)
    {
      DataRow row = e.Row;

      bool flag = ((short)row[showPackDomain.PackIsDefaultColumnName] == 1);

      if (flag)
      {
        e.Value = UIResourceManager.GetString("YesIsDefault");

        return;
      }

      e.Value = "";
    }

    /// <summary>
    /// Rows whose default flag is 1 get a tinted background. Rows with a null flag, or no row, keep
    /// the default brush.
    /// </summary>
    private void table_PaintRow(object sender, PaintRowEventArgs e)
    {
      DataRow row = e.Row;

      if ((row != null) && !row.IsNull(showPackDomain.PackIsDefaultColumnName))
      {
        bool flag = ((short)row[showPackDomain.PackIsDefaultColumnName] == 1);

        if (flag)
        {
          e.Brush = new SolidBrush(Color.FromArgb(230, 197, 147));
        }
      }
    }

    /// <summary>
    /// Looks up the scanned code and selects the matching art behind the splash. The splash is
    /// hidden in finally before any message appears. When the lookup throws, the exception
    /// propagates and no not-found message is shown.
    /// </summary>
    void NomenclatureForm_InputBarCodeSubsystemMessageReceived(object sender, InputBarCodeSubsystemMessageEventArgs e)
    {
      bool artToFocusWasFound;

      try
      {
        splash.Show();
        splash.SetText(UIResourceManager.GetString("ForData"));

        int artId = artDomain.GetArtIdByExBarcCode(e.Message);

        // False when the returned art id or its group id is not positive, which then produces the
        // not-found message.
        artToFocusWasFound = LoadAndEmphasizeArt(artId);
      }
      finally
      {
        splash.Hide();
      }

      if (!artToFocusWasFound)
      {
        string msg = UIResourceManager.GetString("ArtCodeWasntFounded");

        SAMessage.ShowInformation(this, msg);
      }
    }

    /// <summary>
    /// Same selection path as a barcode scan, but a result of false is ignored, so no message is
    /// shown.
    /// </summary>
    void artSearchingForm_ArtWasChosen(int artId)
    {
      try
      {
        splash.Show();
        splash.SetText(UIResourceManager.GetString("ForData"));

        LoadAndEmphasizeArt(artId);
      }
      finally
      {
        splash.Hide();
      }
    }
    #endregion
    #endregion

    #region Data loader
    private delegate void ArtDirLoader(object sender, ArtDirLoaderEventArgs args); //load based on group id
    private delegate void CutArtDirLoader(object sender, CutArtDirLoaderEventArgs args); //load based on pricelevel, group and delflag show state
    private delegate void DeletedRecordsAreShownChecker(object sender, DeletedRecordsAreShownCheckerEventArgs args);
    private delegate void IdRecipient(object sender, IdRecipientEventArgs args);
    private delegate void LoadCutArtDirFlagStateChecker(object sender, LoadCutArtDirFlagStateCheckerEventArgs args);
    private delegate int NotNullableIdDelegate();
    /// <summary>
    /// Used by GetCurrentArtId to marshal the art id read to the UI thread.
    /// </summary>
    private delegate int? NullableIdDelegate();
    private delegate void PackDirLoader(object sender, PackDirLoaderEventArgs args); //load based on the pricelevel-art pair 
    private delegate void PrcLevelDirLoader(object sender, PrcLevelDirLoaderEventArgs args); //load based on depends-on sarea

    /// <summary>
    /// Lets SetArtGroup run _SetArtGroup on a thread-pool thread through BeginInvoke.
    /// </summary>
    private delegate void SetArtGroupDelegate(int artId, int groupId);
    private delegate void SetDataGrigCurrentRowDelegate(DataGrid grid, int rowIndex);

    private class PrcLevelDirLoaderEventArgs : EventArgs
    {
      private int sareaId;

      public PrcLevelDirLoaderEventArgs(int sareaId)
      {
        this.sareaId = sareaId;
      }

      public int SareaId
      {
        get
        {
          return sareaId;
        }
      }
    }

    private class ArtDirLoaderEventArgs : EventArgs
    {
      private int groupId;
      private Boolean showDeletedRecords;

      public ArtDirLoaderEventArgs(int groupId, Boolean showDeletedRecords)
      {
        this.groupId = groupId;
        this.showDeletedRecords = showDeletedRecords;
      }

      public int GroupId
      {
        get
        {
          return groupId;
        }
      }

      public Boolean ShowDeletedRecords
      {
        get
        {
          return showDeletedRecords;
        }
      }
    }

    private class CutArtDirLoaderEventArgs : EventArgs
    {
      private int prcLevelId;
      private int groupId;
      private Boolean showDeletedRecords;

      public CutArtDirLoaderEventArgs(int prcLevelId, int groupId, Boolean showDeletedRecords)
      {
        this.prcLevelId = prcLevelId;
        this.groupId = groupId;
        this.showDeletedRecords = showDeletedRecords;
      }

      public int PrcLevelId
      {
        get
        {
          return prcLevelId;
        }
      }

      public int GroupId
      {
        get
        {
          return groupId;
        }
      }

      public Boolean ShowDeletedRecords
      {
        get
        {
          return showDeletedRecords;
        }
      }
    }

    /// <summary>
    /// The price level may be null. _LoadData passes it through even when no price level is
    /// selected.
    /// </summary>
    private class PackDirLoaderEventArgs : EventArgs
    {
      private int artId;
      private int? prcLevelId;

      public PackDirLoaderEventArgs(int artId, int? prcLevelId)
      {
        this.artId = artId;
        this.prcLevelId = prcLevelId;
      }

      public int ArtId
      {
        get
        {
          return artId;
        }
      }

      public int? PrcLevelId
      {
        get
        {
          return prcLevelId;
        }
      }
    }

    /// <summary>
    /// Mutable reply carrier for the loader's id queries. It stays null when no handler is
    /// attached.
    /// </summary>
    private class IdRecipientEventArgs : EventArgs
    {
      private int? id;

      public IdRecipientEventArgs()
      {
        id = null;
      }

      public int? Id
      {
        get
        {
          return id;
        }
        set
        {
          id = value;
        }
      }
    }
    
    /// <summary>
    /// Reply carrier for the deleted-mode queries. It defaults to false when nobody answers.
    /// </summary>
    private class DeletedRecordsAreShownCheckerEventArgs : EventArgs
    {
      private Boolean shown;

      public DeletedRecordsAreShownCheckerEventArgs()
      {
        shown = false;
      }

      public Boolean Shown
      {
        get
        {
          return shown;
        }
        set
        {
          shown = value;
        }
      }
    }

    /// <summary>
    /// Reply carrier for the filter checkbox query. It defaults to false, meaning arts load by
    /// group only.
    /// </summary>
    private class LoadCutArtDirFlagStateCheckerEventArgs : EventArgs
    {
      private Boolean set;

      public LoadCutArtDirFlagStateCheckerEventArgs()
      {
        set = false;
      }

      public Boolean Set
      {
        get
        {
          return set;
        }
        set
        {
          set = value;
        }
      }
    }

    /// <summary>
    /// Both the full load and the comparison pass take objLock, so overlapping requests from
    /// clicks, keys and domain events run one after another. Each pass raises its events
    /// synchronously on the thread running it.
    /// </summary>
    private class DataLoader
    {
      private StateHolder stateHolder;
      private Object objLock;

      public DataLoader()
      {
        stateHolder = new StateHolder();

        objLock = new Object();
      }

      /// <summary>
      /// Remembers the values used for the last load. Its setters are write-only, and the
      /// Is*Changed methods compare a candidate with the stored value.
      /// </summary>
      private class StateHolder
      {
        private int? sareaId;
        private int? groupId;
        private int? prcLevelId;
        private int? artId;
        private Boolean deletedArtRecordsAreShown;
        private Boolean deletedGroupRecordsAreShown;
        private Boolean showCutArtDir;

        public StateHolder()
        {
          sareaId = null;
          groupId = null;
          prcLevelId = null;
          artId = null;
          deletedArtRecordsAreShown = false;
          deletedGroupRecordsAreShown = false;
          showCutArtDir = false;
        }

        public int? SareaId
        {
          set
          {
            sareaId = value;
          }
        }

        public int? GroupId
        {
          set
          {
            groupId = value;
          }
        }

        public int? PrcLevelId
        {
          set
          {
            prcLevelId = value;
          }
        }

        public int? ArtId
        {
          set
          {
            artId = value;
          }
        }

        public Boolean DeletedArtRecordsAreShown
        {
          set
          {
            deletedArtRecordsAreShown = value;
          }
        }

        public Boolean DeletedGroupRecordsAreShown
        {
          set
          {
            deletedGroupRecordsAreShown = value;
          }
        }

        public Boolean ShowCutArtDir
        {
          set
          {
            showCutArtDir = value;
          }
        }

        public Boolean IsSareaIdChanged(int? newSareaId)
        {
          // Nullable comparison: null and null count as unchanged, while null and 5, or 3 and 5,
          // count as changed.
          return sareaId != newSareaId;
        }

        public Boolean IsGroupIdChanged(int? newGroupId)
        {
          return groupId != newGroupId;
        }

        public Boolean IsPrcLevelIdChanged(int? newPrcLevelId)
        {
          return prcLevelId != newPrcLevelId;
        }

        public Boolean IsArtIdChanged(int? newArtId)
        {
          return artId != newArtId;
        }

        public Boolean IsDeletedArtRecordsAreShownChanged(Boolean newDeletedArtRecordsAreShown)
        {
          return deletedArtRecordsAreShown != newDeletedArtRecordsAreShown;
        }

        public Boolean IsDeletedGroupRecordsAreShownChanged(Boolean newDeletedGroupRecordsAreShown)
        {
          return deletedGroupRecordsAreShown != newDeletedGroupRecordsAreShown;
        }

        public Boolean IsShowCutArtChanged(Boolean newIsShowCutArtChanged)
        {
          return showCutArtDir != newIsShowCutArtChanged;
        }
      }

      public event EventHandler LoadGroupDir;
      public event PrcLevelDirLoader LoadPrcLevelDir;
      public event ArtDirLoader LoadArtDir;
      public event CutArtDirLoader LoadCutArtDir;
      public event PackDirLoader LoadPackDir;
      public event EventHandler ClearArtGrid;
      public event EventHandler ClearPackGrid;
      public event EventHandler ClearParcLevelComboBox;
      public event MethodInvoker UpdateMenuAndButtonState;
      public event MethodInvoker ShowSplash;
      public event MethodInvoker HideSplash;
      public event IdRecipient GetGroupId;
      public event IdRecipient GetSareaId;
      public event IdRecipient GetPrcLevelId;
      public event IdRecipient GetArtId;
      public event DeletedRecordsAreShownChecker CheckIfDeletedArtRecordsAreShown;
      public event DeletedRecordsAreShownChecker CheckIfDeletedGroupRecordsAreShown;
      public event LoadCutArtDirFlagStateChecker CheckIfCutArtDirFlagSet;

      public void LoadData()
      {
        MethodInvoker loader = new MethodInvoker(_LoadData);

        loader.BeginInvoke(null, null);
      }
      /// <summary>
      /// Unlike _Track, this loads every view unconditionally and then records what it loaded. The
      /// deleted-groups flag is not recorded here, so it keeps its initial false.
      /// </summary>
      private void _LoadData()
      {
        try
        {
          lock (objLock)
          {
            // для плавности интерфейса
            Thread.Sleep(150);

            RaiseShowSplashEvent();

            int? sareaId = RaiseGetSareaIdEvent(); // loaded during the application start

            // With no sales area, the price level list is emptied instead of loaded.
            if (sareaId == null)
            {
              RaiseClearParcLevelComboBoxEvent();
            } else {
              RaiseLoadPrcLevelDirEvent(sareaId.Value);
            }
            stateHolder.SareaId = sareaId;

            // The group tree is loaded on every full load, before the group selection is read, so
            // the id comes from the freshly loaded tree.
            RaiseLoadGroupTableEvent();

            int? grpId = RaiseGetGroupIdEvent(); // loaded during the first data loading

            if (grpId == null)
            {
              RaiseClearArtGridEvent();
              RaiseClearPackGridEvent();
            }
            else
            {
              Boolean deletedArtRecordsAreShown = RaiseCheckIfDeletedArtRecordsAreShownEvent();

              int? prcLevelId = RaiseGetPrcLevelIdEvent();

              Boolean showCutArtDir = RaiseCheckIfShowCutArtDirFlagSetEvent();

              // In filter mode an art list needs a price level. Without one, both grids are
              // cleared.
              if (showCutArtDir)
              {
                if (prcLevelId == null)
                {
                  RaiseClearArtGridEvent();
                  RaiseClearPackGridEvent();
                } else {
                  RaiseLoadCutArtDirEvent(prcLevelId.Value, grpId.Value, deletedArtRecordsAreShown);
                }
              }
              else
              {
                RaiseLoadArtDirEvent(grpId.Value, deletedArtRecordsAreShown);
              }

              // Read after the art list load, so it reflects the row that is current in the
              // refreshed grid.
              int? artId = RaiseGetArtIdEvent();

              if (artId == null)
              {
                RaiseClearPackGridEvent();
              } else {
                RaiseLoadPackDirEvent(artId.Value, prcLevelId);
              }
              // These values are stored only when a group exists. Without a group they keep their
              // earlier values, while the group id is always stored.
              stateHolder.ArtId = artId;
              stateHolder.PrcLevelId = prcLevelId;
              stateHolder.ShowCutArtDir = showCutArtDir;
              stateHolder.DeletedArtRecordsAreShown = deletedArtRecordsAreShown;
            }
            stateHolder.GroupId = grpId;

            RaiseUpdateMenuAndButtonStateEvent();
          }
        }
        finally
        {
          // Runs even when a handler throws, so a failed load does not leave the splash on screen.
          RaiseHideSplashEvent();
        }
      }

      /// <summary>
      /// Pass true to return only after the comparison finishes; a thread with a message loop keeps
      /// pumping messages while it waits, so Invoke calls from the worker can complete. Pass
      /// false to queue it on a thread-pool thread and return at once. Callers that read the grids
      /// right afterwards, such as LoadAndEmphasizeArt, pass true.
      /// </summary>
      public void Track(Boolean wait)
      {
        MethodInvoker tracker = new MethodInvoker(_Track);

        if (wait)
        {
          if (Application.MessageLoop)
          {
            IAsyncResult result = tracker.BeginInvoke(null, null);
            // Polls every 10 ms and pumps messages in between. Without pumping, the worker's
            // Invoke calls would wait for a UI thread that is itself waiting for the worker.
            while (!result.AsyncWaitHandle.WaitOne(10, false))
            {
              Application.DoEvents();
            }
            // EndInvoke rethrows any exception from _Track to the waiting caller.
            tracker.EndInvoke(result);
            return;
          }
          // Without a message loop, the pass runs synchronously on the calling thread.
          tracker();
          return;
        }

        tracker.BeginInvoke(null, null);
      }
      /// <summary>
      /// Reloads only what the current selection makes stale, in dependency order: price levels,
      /// then arts, then packs. Each stage reads its inputs after the previous stage has run, so a
      /// reload can change the values that later stages see.
      /// </summary>
      private void _Track()
      {
        try
        {
          lock (objLock)
          {
            Boolean flag = false;
            int? sareaId = RaiseGetSareaIdEvent();

            // A different area reloads or clears the price level list. Doing this before the price
            // level id is read lets that read see the refreshed combo box.
            if (stateHolder.IsSareaIdChanged(sareaId))
            {
              if (sareaId == null)
              {
                RaiseClearParcLevelComboBoxEvent();
              }
              else
              {
                RaiseShowSplashEvent();

                RaiseLoadPrcLevelDirEvent(sareaId.Value);
              }
              stateHolder.SareaId = sareaId;
              flag = true;
            }

            Boolean deletedGroupRecordsAreShown = RaiseCheckIfDeletedGroupRecordsAreShownEvent();
            Boolean deletedArtRecordsAreShown = RaiseCheckIfDeletedArtRecordsAreShownEvent();
            int? grpId = RaiseGetGroupIdEvent();
            int? prcLevelId = RaiseGetPrcLevelIdEvent();
            Boolean showCutArtDir = RaiseCheckIfShowCutArtDirFlagSetEvent();

            // The art list is reloaded when a display flag, the group or the filter mode changed,
            // and on a price level change only in filter mode. For example, with the filter off, a
            // new price level leaves arts alone but still reloads packs below.
            Boolean artDirInterfaceNeedUpdate =
              stateHolder.IsDeletedArtRecordsAreShownChanged(deletedArtRecordsAreShown) ||
                stateHolder.IsDeletedGroupRecordsAreShownChanged(deletedGroupRecordsAreShown) ||
                stateHolder.IsGroupIdChanged(grpId) ||
                stateHolder.IsShowCutArtChanged(showCutArtDir) ||
                (showCutArtDir && stateHolder.IsPrcLevelIdChanged(prcLevelId));

            if (artDirInterfaceNeedUpdate)
            {
              // While deleted groups are shown, the art grid is cleared whatever the group
              // selection.
              if (deletedGroupRecordsAreShown)
              {
                RaiseClearArtGridEvent();
              } else {
                if (grpId == null)
                {
                  RaiseClearArtGridEvent();
                } else {
                  if (showCutArtDir)
                  {
                    if (prcLevelId == null)
                    {
                      RaiseClearArtGridEvent();
                    }
                    else
                    {
                      RaiseShowSplashEvent();
                      RaiseLoadCutArtDirEvent(prcLevelId.Value, grpId.Value, deletedArtRecordsAreShown);
                    }
                  } else {
                    RaiseShowSplashEvent();
                    RaiseLoadArtDirEvent(grpId.Value, deletedArtRecordsAreShown);
                  }
                }              
              }
              flag = true;
            }

            // Read after any art reload, so a refreshed list's current row decides the pack list.
            int? artId = RaiseGetArtIdEvent();
            Boolean packDirInterfaceNeedUpdate =
              stateHolder.IsArtIdChanged(artId) ||
                stateHolder.IsPrcLevelIdChanged(prcLevelId);
            
            // A changed art or price level reloads packs. A null art clears the pack grid instead.
            if (packDirInterfaceNeedUpdate)
            {
              if (artId == null)
              {
                RaiseClearPackGridEvent();
              }
              else
              {
                RaiseShowSplashEvent();
                RaiseLoadPackDirEvent(artId.Value, prcLevelId);
              }
              flag = true;
            }

            // Everything read in this pass is stored, whether or not it triggered a reload, so the
            // next pass compares against it.
            stateHolder.DeletedArtRecordsAreShown = deletedArtRecordsAreShown;
            stateHolder.DeletedGroupRecordsAreShown = deletedGroupRecordsAreShown;
            stateHolder.GroupId = grpId;
            stateHolder.PrcLevelId = prcLevelId;
            stateHolder.ShowCutArtDir = showCutArtDir;
            stateHolder.ArtId = artId;

            // Button states are refreshed only when this pass reloaded or cleared something.
            if (flag)
            {
              RaiseUpdateMenuAndButtonStateEvent();
            }
          }
        }
        finally
        {
          RaiseHideSplashEvent();
        }
      }

      /// <summary>
      /// Forgets the stored group, so the next pass treats the current group as new and reloads its
      /// arts.
      /// </summary>
      public void ResetGroup()
      {
        stateHolder.GroupId = null;
      }

      /// <summary>
      /// Each Raise helper checks for subscribers first. With none attached, load and clear
      /// requests do nothing.
      /// </summary>
      private void RaiseLoadGroupTableEvent()
      {
        if (LoadGroupDir != null)
        {
          LoadGroupDir(this, EventArgs.Empty);
        }
      }

      private void RaiseLoadPrcLevelDirEvent(int sareaId)
      {
        if (LoadPrcLevelDir != null)
        {
          PrcLevelDirLoaderEventArgs args = new PrcLevelDirLoaderEventArgs(sareaId);

          LoadPrcLevelDir(this, args);
        }
      }

      private void RaiseLoadArtDirEvent(int groupId, Boolean showDeletedRecords)
      {
        if (LoadArtDir != null)
        {
          ArtDirLoaderEventArgs args = new ArtDirLoaderEventArgs(groupId, showDeletedRecords);

          LoadArtDir(this, args);
        }
      }

      private void RaiseLoadCutArtDirEvent(int prcLevelId, int groupId, Boolean showDeletedRecords)
      {
        if (LoadCutArtDir != null)
        {
          CutArtDirLoaderEventArgs args = new CutArtDirLoaderEventArgs(prcLevelId, groupId, showDeletedRecords);

          LoadCutArtDir(this, args);
        }
      }

      private void RaiseLoadPackDirEvent(int artId, int? prcLevelId)
      {
        if (LoadPackDir != null)
        {
          PackDirLoaderEventArgs args = new PackDirLoaderEventArgs(artId, prcLevelId);

          LoadPackDir(this, args);
        }
      }

      private void RaiseClearArtGridEvent()
      {
        if (ClearArtGrid != null)
        {
          ClearArtGrid(this, EventArgs.Empty);
        }
      }

      private void RaiseClearPackGridEvent()
      {
        if (ClearPackGrid != null)
        {
          ClearPackGrid(this, EventArgs.Empty);
        }
      }

      private void RaiseClearParcLevelComboBoxEvent()
      {
        if (ClearParcLevelComboBox != null)
        {
          ClearParcLevelComboBox(this, EventArgs.Empty);
        }
      }
      
      /// <summary>
      /// Query helpers return the carrier's default (null or false) when no handler is attached.
      /// With several handlers, the last one to write wins.
      /// </summary>
      private int? RaiseGetArtIdEvent()
      {
        IdRecipientEventArgs args = new IdRecipientEventArgs();

        if (GetArtId != null)
        {
          GetArtId(this, args);
        }
        
        return args.Id;
      }

      private int? RaiseGetPrcLevelIdEvent()
      {
        IdRecipientEventArgs args = new IdRecipientEventArgs();

        if (GetPrcLevelId != null)
        {
          GetPrcLevelId(this, args);
        }

        return args.Id;
      }

      private int? RaiseGetSareaIdEvent()
      {
        IdRecipientEventArgs args = new IdRecipientEventArgs();

        if (GetSareaId != null)
        {
          GetSareaId(this, args);
        }

        return args.Id;
      }

      private int? RaiseGetGroupIdEvent()
      {
        IdRecipientEventArgs args = new IdRecipientEventArgs();

        if (GetGroupId != null)
        {
          GetGroupId(this, args);
        }

        return args.Id;
      }

      private Boolean RaiseCheckIfShowCutArtDirFlagSetEvent()
      {
        LoadCutArtDirFlagStateCheckerEventArgs args = new LoadCutArtDirFlagStateCheckerEventArgs();

        if (CheckIfCutArtDirFlagSet != null)
        {
          CheckIfCutArtDirFlagSet(this, args);
        }

        return args.Set;
      }

      private Boolean RaiseCheckIfDeletedArtRecordsAreShownEvent()
      {
        DeletedRecordsAreShownCheckerEventArgs args = new DeletedRecordsAreShownCheckerEventArgs();

        if (CheckIfDeletedArtRecordsAreShown != null)
        {
          CheckIfDeletedArtRecordsAreShown(this, args);
        }

        return args.Shown;
      }

      private Boolean RaiseCheckIfDeletedGroupRecordsAreShownEvent()
      {
        DeletedRecordsAreShownCheckerEventArgs args = new DeletedRecordsAreShownCheckerEventArgs();

        if (CheckIfDeletedGroupRecordsAreShown != null)
        {
          CheckIfDeletedGroupRecordsAreShown(this, args);
        }
        
        return args.Shown;
      }

      private void RaiseShowSplashEvent()
      {
        if (ShowSplash != null)
        {
          ShowSplash();
        }
      }

      private void RaiseHideSplashEvent()
      {
        if (HideSplash != null)
        {
          HideSplash();
        }
      }

      private void RaiseUpdateMenuAndButtonStateEvent()
      {
        if (UpdateMenuAndButtonState != null)
        {
          UpdateMenuAndButtonState();
        }
      }
    }
    #endregion
    
  }
}
