/*
 * A Windows Forms child window that lists binary records from a domain layer in a one-column grid,
 * previews the current record's bytes as an image, and lets the user add, modify, delete, restore
 * and filter records. Loading, deleting and restoring run on thread-pool threads through delegate
 * BeginInvoke while a splash is shown. Domain events are marshalled back with Invoke to detach the
 * grid from its source and rebind it. The grid's current row drives the picture through the
 * CurrencyManager. Closing the form unsubscribes from the domain, clears it and releases the image
 * converter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms {

  public class BinaryDataForm : Form {
    #region DESIGNER-GENERATED CODE
    private System.ComponentModel.IContainer components = null;
    private GroupBox actionGroupBox;
    private Button modifyButton;
    private Button restoreButton;
    private Button showHideDeletedButton;
    private Button deleteButton;
    private Button addButton;
    private GroupBox infoGroupBox;
    private DataGrid binaryDataDataGrid;
    private ContextMenu contextMenu;
    private MenuItem addMenuItem;
    private MenuItem deleteMenuItem;
    private MenuItem modifyMenuItem;
    private MenuItem separatorMenuItem;
    private MenuItem showHideDeletedRecordsMenuItem;
    private MenuItem restoreMenuItem;
    private Panel infoQuantityPanel;
    private TextBox tbTotalQuantity;
    private Label label3;
    private Label label1;
    private TextBox tbLoadedRecords;
    private Label label2;
    private Button lookForButton;
    private Label codeLabel;
    private TextBox tbStringName;
    private PictureBox lblPicture;

    /// <summary>
    /// Disposes the designer container only on an explicit dispose, then lets the base form release
    /// its controls.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The quantity panel starts hidden; only _LoadData shows it. The context menu is built here
    /// but attached to the grid later, by TuneDataGrid.
    /// </summary>
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BinaryDataForm));
      this.actionGroupBox = new System.Windows.Forms.GroupBox();
      this.modifyButton = new System.Windows.Forms.Button();
      this.restoreButton = new System.Windows.Forms.Button();
      this.showHideDeletedButton = new System.Windows.Forms.Button();
      this.deleteButton = new System.Windows.Forms.Button();
      this.addButton = new System.Windows.Forms.Button();
      this.infoGroupBox = new System.Windows.Forms.GroupBox();
      this.lblPicture = new System.Windows.Forms.PictureBox();
      this.binaryDataDataGrid = new System.Windows.Forms.DataGrid();
      this.contextMenu = new System.Windows.Forms.ContextMenu();
      this.addMenuItem = new System.Windows.Forms.MenuItem();
      this.deleteMenuItem = new System.Windows.Forms.MenuItem();
      this.modifyMenuItem = new System.Windows.Forms.MenuItem();
      this.separatorMenuItem = new System.Windows.Forms.MenuItem();
      this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
      this.restoreMenuItem = new System.Windows.Forms.MenuItem();
      this.infoQuantityPanel = new System.Windows.Forms.Panel();
      this.tbTotalQuantity = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.tbLoadedRecords = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.lookForButton = new System.Windows.Forms.Button();
      this.codeLabel = new System.Windows.Forms.Label();
      this.tbStringName = new System.Windows.Forms.TextBox();
      this.actionGroupBox.SuspendLayout();
      this.infoGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lblPicture)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.binaryDataDataGrid)).BeginInit();
      this.infoQuantityPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // actionGroupBox
      // 
      this.actionGroupBox.Controls.Add(this.modifyButton);
      this.actionGroupBox.Controls.Add(this.restoreButton);
      this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
      this.actionGroupBox.Controls.Add(this.deleteButton);
      this.actionGroupBox.Controls.Add(this.addButton);
      this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.actionGroupBox.Location = new System.Drawing.Point(4, 478);
      this.actionGroupBox.Name = "actionGroupBox";
      this.actionGroupBox.Size = new System.Drawing.Size(744, 59);
      this.actionGroupBox.TabIndex = 5;
      this.actionGroupBox.TabStop = false;
      this.actionGroupBox.Text = "Действие";
      // 
      // modifyButton
      // 
      this.modifyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.modifyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.modifyButton.Location = new System.Drawing.Point(173, 24);
      this.modifyButton.Name = "modifyButton";
      this.modifyButton.Size = new System.Drawing.Size(80, 23);
      this.modifyButton.TabIndex = 2;
      this.modifyButton.Text = "Изменить";
      this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
      // 
      // restoreButton
      // 
      this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.restoreButton.Location = new System.Drawing.Point(636, 24);
      this.restoreButton.Name = "restoreButton";
      this.restoreButton.Size = new System.Drawing.Size(103, 23);
      this.restoreButton.TabIndex = 4;
      this.restoreButton.Text = "Восстановить";
      this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
      // 
      // showHideDeletedButton
      // 
      this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.showHideDeletedButton.Location = new System.Drawing.Point(500, 24);
      this.showHideDeletedButton.Name = "showHideDeletedButton";
      this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
      this.showHideDeletedButton.TabIndex = 3;
      this.showHideDeletedButton.Text = "Показать удалённые";
      this.showHideDeletedButton.Click += new System.EventHandler(this.showHideDeletedButton_Click);
      // 
      // deleteButton
      // 
      this.deleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.deleteButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.deleteButton.Location = new System.Drawing.Point(93, 24);
      this.deleteButton.Name = "deleteButton";
      this.deleteButton.Size = new System.Drawing.Size(75, 23);
      this.deleteButton.TabIndex = 1;
      this.deleteButton.Text = "Удалить";
      this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
      // 
      // addButton
      // 
      this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.addButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.addButton.Location = new System.Drawing.Point(13, 24);
      this.addButton.Name = "addButton";
      this.addButton.Size = new System.Drawing.Size(75, 23);
      this.addButton.TabIndex = 0;
      this.addButton.Text = "Добавить";
      this.addButton.Click += new System.EventHandler(this.addButton_Click);
      // 
      // infoGroupBox
      // 
      this.infoGroupBox.Controls.Add(this.lblPicture);
      this.infoGroupBox.Controls.Add(this.binaryDataDataGrid);
      this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.infoGroupBox.Location = new System.Drawing.Point(4, 1);
      this.infoGroupBox.Name = "infoGroupBox";
      this.infoGroupBox.Size = new System.Drawing.Size(744, 417);
      this.infoGroupBox.TabIndex = 0;
      this.infoGroupBox.TabStop = false;
      this.infoGroupBox.Text = "Информация";
      // 
      // lblPicture
      // 
      this.lblPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lblPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
      this.lblPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lblPicture.Location = new System.Drawing.Point(490, 16);
      this.lblPicture.Name = "lblPicture";
      this.lblPicture.Size = new System.Drawing.Size(249, 398);
      this.lblPicture.TabIndex = 23;
      this.lblPicture.TabStop = false;
      // 
      // binaryDataDataGrid
      // 
      this.binaryDataDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.binaryDataDataGrid.CaptionVisible = false;
      this.binaryDataDataGrid.DataMember = "";
      this.binaryDataDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.binaryDataDataGrid.Location = new System.Drawing.Point(3, 16);
      this.binaryDataDataGrid.Name = "binaryDataDataGrid";
      this.binaryDataDataGrid.Size = new System.Drawing.Size(481, 398);
      this.binaryDataDataGrid.TabIndex = 0;
      this.binaryDataDataGrid.Resize += new System.EventHandler(this.binaryDataDataGrid_Resize);
      this.binaryDataDataGrid.DoubleClick += new System.EventHandler(this.binaryDataDataGrid_DoubleClick);
      this.binaryDataDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.binaryDataDataGrid_MouseDown);
      // 
      // contextMenu
      // 
      this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addMenuItem,
            this.deleteMenuItem,
            this.modifyMenuItem,
            this.separatorMenuItem,
            this.showHideDeletedRecordsMenuItem,
            this.restoreMenuItem});
      // 
      // addMenuItem
      // 
      this.addMenuItem.Index = 0;
      this.addMenuItem.Text = "Добавить";
      this.addMenuItem.Click += new System.EventHandler(this.addMenuItem_Click);
      // 
      // deleteMenuItem
      // 
      this.deleteMenuItem.Index = 1;
      this.deleteMenuItem.Text = "Удалить";
      this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
      // 
      // modifyMenuItem
      // 
      this.modifyMenuItem.Index = 2;
      this.modifyMenuItem.Text = "Изменить";
      this.modifyMenuItem.Click += new System.EventHandler(this.modifyMenuItem_Click);
      // 
      // separatorMenuItem
      // 
      this.separatorMenuItem.Index = 3;
      this.separatorMenuItem.Text = "-";
      // 
      // showHideDeletedRecordsMenuItem
      // 
      this.showHideDeletedRecordsMenuItem.Index = 4;
      this.showHideDeletedRecordsMenuItem.Text = "Показать удалённые";
      this.showHideDeletedRecordsMenuItem.Click += new System.EventHandler(this.showHideDeletedRecordsMenuItem_Click);
      // 
      // restoreMenuItem
      // 
      this.restoreMenuItem.Index = 5;
      this.restoreMenuItem.Text = "Восстановить";
      this.restoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
      // 
      // infoQuantityPanel
      // 
      this.infoQuantityPanel.Controls.Add(this.tbTotalQuantity);
      this.infoQuantityPanel.Controls.Add(this.label3);
      this.infoQuantityPanel.Controls.Add(this.label1);
      this.infoQuantityPanel.Controls.Add(this.tbLoadedRecords);
      this.infoQuantityPanel.Controls.Add(this.label2);
      this.infoQuantityPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.infoQuantityPanel.Location = new System.Drawing.Point(304, 434);
      this.infoQuantityPanel.Name = "infoQuantityPanel";
      this.infoQuantityPanel.Size = new System.Drawing.Size(439, 32);
      this.infoQuantityPanel.TabIndex = 4;
      this.infoQuantityPanel.Visible = false;
      // 
      // tbTotalQuantity
      // 
      this.tbTotalQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tbTotalQuantity.Enabled = false;
      this.tbTotalQuantity.Location = new System.Drawing.Point(259, 6);
      this.tbTotalQuantity.Name = "tbTotalQuantity";
      this.tbTotalQuantity.Size = new System.Drawing.Size(88, 20);
      this.tbTotalQuantity.TabIndex = 3;
      // 
      // label3
      // 
      this.label3.ForeColor = System.Drawing.Color.Red;
      this.label3.Location = new System.Drawing.Point(351, 8);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(73, 14);
      this.label3.TabIndex = 4;
      this.label3.Text = "доступных";
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.label1.ForeColor = System.Drawing.Color.Red;
      this.label1.Location = new System.Drawing.Point(4, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(76, 19);
      this.label1.TabIndex = 0;
      this.label1.Text = "Выведенно";
      // 
      // tbLoadedRecords
      // 
      this.tbLoadedRecords.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.tbLoadedRecords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tbLoadedRecords.Enabled = false;
      this.tbLoadedRecords.Location = new System.Drawing.Point(80, 6);
      this.tbLoadedRecords.MaxLength = 8;
      this.tbLoadedRecords.Name = "tbLoadedRecords";
      this.tbLoadedRecords.Size = new System.Drawing.Size(88, 20);
      this.tbLoadedRecords.TabIndex = 1;
      // 
      // label2
      // 
      this.label2.ForeColor = System.Drawing.Color.Red;
      this.label2.Location = new System.Drawing.Point(172, 8);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(82, 17);
      this.label2.TabIndex = 2;
      this.label2.Text = "констант из ";
      // 
      // lookForButton
      // 
      this.lookForButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lookForButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.lookForButton.Location = new System.Drawing.Point(207, 435);
      this.lookForButton.Name = "lookForButton";
      this.lookForButton.Size = new System.Drawing.Size(72, 27);
      this.lookForButton.TabIndex = 3;
      this.lookForButton.Text = "Искать";
      this.lookForButton.Click += new System.EventHandler(this.lookForButton_Click);
      // 
      // codeLabel
      // 
      this.codeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.codeLabel.Location = new System.Drawing.Point(4, 435);
      this.codeLabel.Name = "codeLabel";
      this.codeLabel.Size = new System.Drawing.Size(75, 40);
      this.codeLabel.TabIndex = 1;
      this.codeLabel.Text = "Имя константы:";
      // 
      // tbStringName
      // 
      this.tbStringName.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
      this.tbStringName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.tbStringName.Location = new System.Drawing.Point(85, 439);
      this.tbStringName.MaxLength = 50;
      this.tbStringName.Name = "tbStringName";
      this.tbStringName.Size = new System.Drawing.Size(116, 20);
      this.tbStringName.TabIndex = 2;
      this.tbStringName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filterTextBox_KeyDown);
      // 
      // BinaryDataForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(752, 541);
      this.Controls.Add(this.infoQuantityPanel);
      this.Controls.Add(this.lookForButton);
      this.Controls.Add(this.codeLabel);
      this.Controls.Add(this.tbStringName);
      this.Controls.Add(this.actionGroupBox);
      this.Controls.Add(this.infoGroupBox);
      this.DoubleBuffered = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(726, 295);
      this.Name = "BinaryDataForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Бинарные константы";
      this.Load += new System.EventHandler(this.BinaryDataForm_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BinaryDataForm_FormClosing);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BinaryDataForm_KeyDown);
      this.actionGroupBox.ResumeLayout(false);
      this.infoGroupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.lblPicture)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.binaryDataDataGrid)).EndInit();
      this.infoQuantityPanel.ResumeLayout(false);
      this.infoQuantityPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// All three domains come from one chain in the constructor: mainDomain, then its
    /// IBinaryDataDomain, then that one's IShowDomain. The last one owns the Source table the grid
    /// is bound to.
    /// </summary>
    IBinaryDataFormDomain mainDomain;
    IBinaryDataFormBinaryDataDomain binaryDataDomain;
    IBinaryDataFormShowBinaryDataDomain showBinaryDataDomain;

    /// <summary>
    /// Chooses which set LoadData requests and how buttons are enabled. It is read on worker
    /// threads too.
    /// </summary>
    bool deletedRecordsAreShown;
    /// <summary>
    /// Decodes stored bytes into images for the preview. Its resources are released when the form
    /// closes.
    /// </summary>
    readonly ImageConverter imageConverter;

    /// <summary>
    /// Shown and hidden by the background workers. Its text is fed by the domains' information
    /// events.
    /// </summary>
    Splash splash;

    /// <summary>
    /// The order matters here. InitializeComponent must run first so the controls exist. The
    /// domains must be set before TuneDataGrid, which reads column and table names from
    /// showBinaryDataDomain. ApplyRights must come after TuneDataGrid, because TuneDataGrid
    /// attaches the context menu and ApplyRights may remove it again.
    /// </summary>
    public BinaryDataForm(IBinaryDataFormDomain mainDomain) {
      InitializeComponent();

      this.mainDomain = mainDomain;
      // These subscriptions are undone in BinaryDataForm_FormClosing. A fresh delegate with the
      // same target and method compares equal, so the later -= removes them.
      mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

      binaryDataDomain = mainDomain.IBinaryDataDomain;
      binaryDataDomain.SourceUpdatingWasStarted += new MethodInvoker(binaryDataDomain_SourceUpdatingWasStarted);
      binaryDataDomain.SourceUpdatingWasFinished += new MethodInvoker(binaryDataDomain_SourceUpdatingWasFinished);
      binaryDataDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(binaryDataDomain_NeedToUpdateDBOperationInformation);
      binaryDataDomain.InterfaceNeedToUpdateSource += new MethodInvoker(binaryDataDomain_InterfaceNeedToUpdateSource);

      showBinaryDataDomain = binaryDataDomain.IShowDomain;

      imageConverter = new ImageConverter();

      splash = new Splash(this);

      deletedRecordsAreShown = false;
            
      TuneDataGrid();
      ApplyRights();
    } // BinaryDataForm


    /// <summary>
    /// Opens the editor modally in adding mode with id -1. Any failure is shown and logged rather
    /// than thrown to the caller. The list is not reloaded here.
    /// </summary>
    void AddRecord() {
      try {
        UpdateBinaryDataForm
          updateForm = new UpdateBinaryDataForm(this, mainDomain.IUpdateBinaryDataFormDomain, UserActionType.Adding, -1);

        updateForm.ShowInTaskbar = false;
        updateForm.ShowDialog();
      }
      catch (Exception e) {
        String msgText = UIResourceManager.GetString("AddDataItemError");

        SAMessage.ShowAndLogApplicationErrorEx(this, msgText, e);
      }
    } // AddRecord

    /// <summary>
    /// Runs on the UI thread. It refuses to delete while the domain reports non-deleted property
    /// records for the current id. Otherwise it hands the work to _DeleteRecord on a thread-pool
    /// thread and returns at once.
    /// </summary>
    void DeleteRecord() {
      int curDataStorageId = GetCurrentBinaryDataId();

      int quantityOfRestrictingRecords =
        binaryDataDomain.GetQuantityNotDeletedBinPropertyRecords(curDataStorageId);

      if (quantityOfRestrictingRecords > 0) {
        String warningText = UIResourceManager.GetString("DeletingWarning");

        SAMessage.ShowInformation(this, warningText);

        return;
      }

      // start updating
      MethodInvoker worker = _DeleteRecord;
      worker.BeginInvoke(null, null);
    } // DeleteRecord
    /// <summary>
    /// Runs on a worker thread, so the id is read again through GetCurrentBinaryDataId, which
    /// marshals to the UI thread. Save persists the deletion after Delete. A ServerPolicyException
    /// gets a warning, while other errors get an application error. In each catch the splash is
    /// hidden before the message so it does not cover the dialog, and finally hides it on every
    /// path.
    /// </summary>
    void _DeleteRecord() {
      try {
        splash.Show();
        int curDataStorageId = GetCurrentBinaryDataId();

        IBinaryDataFormDeleteBinaryDataDomain deleteDomain = binaryDataDomain.IDeleteDomain;
        deleteDomain.Delete(curDataStorageId);
        mainDomain.Save();
      }
      catch (ServerPolicyException se) {
        splash.Hide();
        SAMessage.ShowAndLogServerPolicyWarning(this, se);
      }
      catch (Exception e) {
        splash.Hide();

        String msgText = UIResourceManager.GetString("DeletingDataItemError");
        SAMessage.ShowAndLogApplicationErrorEx(this, msgText, e);
      }
      finally {
        splash.Hide();
      }
    } // _DeleteRecord

    /// <summary>
    /// Returns silently when no row is current (id -1). Otherwise it opens the editor modally on
    /// the current id.
    /// </summary>
    void ModifyRecord() {
      try {
        int curDataStorageId = GetCurrentBinaryDataId();

        if (curDataStorageId < 0) {
          return;
        }

        UpdateBinaryDataForm
          updateForm = new UpdateBinaryDataForm(this, mainDomain.IUpdateBinaryDataFormDomain, UserActionType.Modifing, curDataStorageId);

        updateForm.ShowInTaskbar = false;
        updateForm.ShowDialog();
      }
      catch (Exception e) {
        String msgText = UIResourceManager.GetString("ModifyDataItemError");

        SAMessage.ShowAndLogApplicationErrorEx(this, msgText, e);
      }
    } // ModifyRecord

    /// <summary>
    /// The flag is flipped before reloading so that _LoadData reads the new value. The button
    /// captions follow after the load, in _UpdateMenuAndButtonsState.
    /// </summary>
    void ShowHideDeletedRecords() {
      deletedRecordsAreShown = !deletedRecordsAreShown;
      LoadData();
    } // ShowHideDeletedRecords

    /// <summary>
    /// Follows the same background pattern as DeleteRecord, but with no precondition check.
    /// </summary>
    void RestoreRecord() {
      // start updating
      MethodInvoker worker = _RestoreRecord;
      worker.BeginInvoke(null, null);
    } // RestoreRecord
    /// <summary>
    /// Unlike _DeleteRecord, there is no separate ServerPolicyException branch, so every failure is
    /// reported as an application error.
    /// </summary>
    void _RestoreRecord() {
      try {
        splash.Show();

        int curDataStorageId = GetCurrentBinaryDataId();

        IBinaryDataFormRestoreBinaryDataDomain restoreDomain = binaryDataDomain.IRestoreDoamin;

        restoreDomain.Restore(curDataStorageId);
        mainDomain.Save();
      }
      catch (Exception e) {
        splash.Hide();

        String msgText = UIResourceManager.GetString("RestoringDataItemError");
        SAMessage.ShowAndLogApplicationErrorEx(this, msgText, e);
      }
      finally {
        splash.Hide();
      }
    } // _RestoreRecord

    /// <summary>
    /// Called on the UI thread when the domain asks for a refresh. Buttons are re-evaluated only if
    /// the domain reports that the source actually changed.
    /// </summary>
    void UpdateBinaryDataSource() {
      bool wasUpdated = showBinaryDataDomain.UpdateSource();

      if (wasUpdated) {
        UpdateMenuAndButtonsState();
      }
    } // UpdateBinaryDataSource

    /// <summary>
    /// Unbinding while the domain rebuilds its table keeps the grid from reading rows mid-update.
    /// </summary>
    void ProcessBeginningUpdatingBinaryDataSource() {
      binaryDataDataGrid.DataSource = null;
    } // ProcessBeginningUpdatingBinaryDataSource
    /// <summary>
    /// Rebinds to the domain's table, routes row changes to the preview, and shows the picture for
    /// whichever row is current after the rebuild.
    /// </summary>
    void ProcessEndingUpdatingBinaryDataSource() {
      binaryDataDataGrid.DataSource = showBinaryDataDomain.Source;

      CurrencyManager cm = (CurrencyManager)BindingContext[binaryDataDataGrid.DataSource];
      cm.CurrentChanged += new EventHandler(currencyManager_CurrentChanged);

      UpdatePicture();
    } // ProcessEndingUpdatingBinaryDataSource

    /// <summary>
    /// Shows nothing new when Position is below 0 (an empty list). A null value clears the preview.
    /// Bytes that fail to decode with ArgumentException are logged and also clear it.
    /// </summary>
    void UpdatePicture() {
      CurrencyManager cm = (CurrencyManager)BindingContext[binaryDataDataGrid.DataSource];

      if (cm.Position >= 0) {
        DataRowView drv = (DataRowView)cm.Current;
        DataRow dr = drv.Row;

        // display picture
        if (dr.IsNull(showBinaryDataDomain.BinaryDataValueColumnName)) {
          lblPicture.BackgroundImage = null;
          return;
        }

        byte[] sourceBytes = (byte[])dr[showBinaryDataDomain.BinaryDataValueColumnName];

        Image sourceImage;
        try {
          sourceImage = imageConverter.BytesToImage(sourceBytes);
        } catch(ArgumentException e) {
          Log.Write(e, this);
          lblPicture.BackgroundImage = null;
          return;
        }

        // Zoom is used only when the image exceeds the box in either dimension. For example, a
        // 300x200 image in the 249x398 box zooms because 300 > 249, while a 100x100 image is
        // centered at its own size.
        if (sourceImage.Height > lblPicture.Height || sourceImage.Width > lblPicture.Width) {
          lblPicture.BackgroundImageLayout = ImageLayout.Zoom;
        } else {
          lblPicture.BackgroundImageLayout = ImageLayout.Center;
        }

        lblPicture.BackgroundImage = sourceImage;
      }
    } // UpdatePicture

    private void currencyManager_CurrentChanged(object sender, EventArgs e) {
      UpdatePicture();
    }
    
    /// <summary>
    /// Each button and its menu item share one permission. With no rights at all, the whole action
    /// group and the grid's context menu are removed.
    /// </summary>
    void ApplyRights() {
      IPermissions permissions = binaryDataDomain.IPermissions;

      bool mayCreate = permissions.MayCreate;
      bool mayModify = permissions.MayModify;
      bool mayDelete = permissions.MayDelete;
      bool mayBrowseDeleted = permissions.MayBrowseDeleted;
      bool mayRestore = permissions.MayRestore;

      addMenuItem.Visible = mayCreate;
      addButton.Visible = mayCreate;

      modifyMenuItem.Visible = mayModify;
      modifyButton.Visible = mayModify;

      deleteMenuItem.Visible = mayDelete;
      deleteButton.Visible = mayDelete;

      showHideDeletedRecordsMenuItem.Visible = mayBrowseDeleted;
      showHideDeletedButton.Visible = mayBrowseDeleted;

      restoreMenuItem.Visible = mayRestore;
      restoreButton.Visible = mayRestore;

      if (!(mayCreate || mayModify || mayDelete || mayBrowseDeleted || mayRestore)) {
        binaryDataDataGrid.ContextMenu = null;
        actionGroupBox.Visible = false;
      }

      // The separator appears only when both an editing action and a deleted-records action are
      // visible. Create-only rights, for example, hide it.
      if ((mayCreate || mayModify || mayDelete) && (mayBrowseDeleted || mayRestore)) {
        separatorMenuItem.Visible = true;
      } else {
        separatorMenuItem.Visible = false;
      }
    } // ApplyRights

    /// <summary>
    /// Starts _LoadData on a thread-pool thread so the UI stays responsive under the splash.
    /// </summary>
    void LoadData() {
      MethodInvoker worker = _LoadData;
      worker.BeginInvoke(null, null);
    } // LoadData
    void _LoadData() {
      try {
        splash.Show();

        // ControlHelper is used to touch controls because this code runs off the UI thread.
        string filterText = ControlHelper.GetPropertyValue<string, TextBox>(tbStringName, "Text");

        int hardwareId = 
          SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.CoreFunctionsNumber];

        // The loaded count comes from the domain load, while the total comes from a separate count
        // query with the same flags and filter.
        int loadedRecords = showBinaryDataDomain.LoadData(hardwareId, deletedRecordsAreShown, filterText);

        int quantityBinaryDataRecords = binaryDataDomain.GetQuantityBinaryDataRecords(deletedRecordsAreShown, filterText);

        // A partial load shows "loaded of total" in the panel. For example, 500 loaded of 1200
        // shows both numbers; 1200 of 1200 hides the panel.
        if (loadedRecords < quantityBinaryDataRecords) {
          ControlHelper.SetPropertyValue<TextBox, string>(tbLoadedRecords, "Text", loadedRecords.ToString());
          ControlHelper.SetPropertyValue<TextBox, string>(tbTotalQuantity, "Text", quantityBinaryDataRecords.ToString());
          ControlHelper.CallMethod<Panel>(infoQuantityPanel, "Show", null);
        } else {
          ControlHelper.CallMethod<Panel>(infoQuantityPanel, "Hide", null);
        }

        UpdateMenuAndButtonsState();
      }
      catch (Exception e) {
        splash.Hide();
        SAMessage.ShowAndLogApplicationError(this, e); 
      }
      finally {
        splash.Hide();
      }
    } // _LoadData

    /// <summary>
    /// Builds a single column bound to the name column. Its width is the grid width minus the
    /// vertical scroll bar and 4 pixels. The style's MappingName must equal Source.TableName,
    /// because both the grid and binaryDataDataGrid_Resize look the style up by that name.
    /// </summary>
    void TuneDataGrid() {
      // форматируем DataGrid
      DataGridTableStyle dgts = new DataGridTableStyle();
      SaManagerColoredTextBoxColumn nameColumn = new SaManagerColoredTextBoxColumn();

      nameColumn.HeaderText = 
        UIResourceManager.GetString("BinaryDataValueColumnHeaderText");

      nameColumn.MappingName = showBinaryDataDomain.BinaryDataNameColumnName;

      nameColumn.Width = binaryDataDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
      nameColumn.ShowSelect = true;

      dgts.GridColumnStyles.Add(nameColumn);

      dgts.MappingName = showBinaryDataDomain.Source.TableName;
      dgts.GridLineColor = Color.Black;
      dgts.AllowSorting = true;
      dgts.RowHeadersVisible = false;

      binaryDataDataGrid.TableStyles.Clear();

      binaryDataDataGrid.ReadOnly = true;
      binaryDataDataGrid.CaptionVisible = false;
      binaryDataDataGrid.TableStyles.Add(dgts);
      binaryDataDataGrid.ContextMenu = contextMenu;
    } // TuneDataGrid

    /// <summary>
    /// Can be called from worker threads. Invoke runs the update synchronously on the UI thread.
    /// </summary>
    void UpdateMenuAndButtonsState() {
      if (InvokeRequired) {
        MethodInvoker worker = _UpdateMenuAndButtonsState;
        Invoke(worker);
        return;
      }

      _UpdateMenuAndButtonsState();
    } // UpdateMenuAndButtonsState
    /// <summary>
    /// Only Enabled and Text change here; visibility stays as ApplyRights set it. In the deleted
    /// view, only restore can be enabled, and only when rows exist. In the normal view, add is
    /// always enabled, while delete and modify need at least one row.
    /// </summary>
    void _UpdateMenuAndButtonsState() {
      // enable-disable menus
      bool exist = showBinaryDataDomain.Source.Rows.Count != 0;

      if (deletedRecordsAreShown) {
        addButton.Enabled = false;
        addMenuItem.Enabled = false;

        deleteButton.Enabled = false;
        deleteMenuItem.Enabled = false;

        modifyButton.Enabled = false;
        modifyMenuItem.Enabled = false;

        string buttonText;
        buttonText = UIResourceManager.GetString("ButtonHideDeletedRecordsText");
        showHideDeletedButton.Text = buttonText;
        showHideDeletedRecordsMenuItem.Text = buttonText;

        restoreButton.Enabled = exist;
        restoreMenuItem.Enabled = exist;
      } else {
        addButton.Enabled = true;
        addMenuItem.Enabled = true;

        deleteButton.Enabled = exist;
        deleteMenuItem.Enabled = exist;

        modifyButton.Enabled = exist;
        modifyMenuItem.Enabled = exist;

        string buttonText;
        buttonText = UIResourceManager.GetString("ButtonShowDeletedRecordsText");
        showHideDeletedButton.Text = buttonText;
        showHideDeletedRecordsMenuItem.Text = buttonText;

        restoreButton.Enabled = false;
        restoreMenuItem.Enabled = false;
      }
    } // _UpdateMenuAndButtonsState

    /// <summary>
    /// Invoke returns object, so Convert.ToInt32 turns the marshalled result back into an int.
    /// </summary>
    int GetCurrentBinaryDataId() {
      if (InvokeRequired) {
        Int32Delegate worker = _GetCurrentBinaryDataId;
        return Convert.ToInt32(Invoke(worker));
      }

      return _GetCurrentBinaryDataId();
    }
    /// <summary>
    /// Returns -1 when there is no current position or row. The (int) cast unboxes, so the id
    /// column must hold Int32 values exactly.
    /// </summary>
    int _GetCurrentBinaryDataId() {
      CurrencyManager cm = (CurrencyManager)BindingContext[showBinaryDataDomain.Source];

      if (cm == null || cm.Position == -1) {
        return -1;
      }

      DataRowView drv = (DataRowView)cm.Current;

      if (drv != null) {
        return (int)drv[showBinaryDataDomain.BinaryDataIdColumnName];
      } else {
        return -1;
      }
    } // _GetCurrentBinaryDataId

    /// <summary>
    /// The first load starts only once the form is loading, after the constructor has tuned the
    /// grid.
    /// </summary>
    void BinaryDataForm_Load(object sender, EventArgs e) {
      LoadData();
    } // BinaryDataForm_Load

    /// <summary>
    /// Unsubscribing first stops the domain from calling Invoke on a closing form. The domain is
    /// cleared and the converter freed afterwards.
    /// </summary>
    void BinaryDataForm_FormClosing(object sender, FormClosingEventArgs e) {
      mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

      binaryDataDomain.SourceUpdatingWasStarted -= new MethodInvoker(binaryDataDomain_SourceUpdatingWasStarted);
      binaryDataDomain.SourceUpdatingWasFinished -= new MethodInvoker(binaryDataDomain_SourceUpdatingWasFinished);
      binaryDataDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(binaryDataDomain_NeedToUpdateDBOperationInformation);
      binaryDataDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(binaryDataDomain_InterfaceNeedToUpdateSource);

      mainDomain.Clear();
      imageConverter.ReleaseAllResources();
    } // BinaryDataForm_FormClosing

    /// <summary>
    /// Enter edits only in the normal view and only with modify rights, which matches the
    /// double-click rule.
    /// </summary>
    private void BinaryDataForm_KeyDown(object sender, KeyEventArgs e) {
      if (!deletedRecordsAreShown && binaryDataDomain.IPermissions.MayModify) {
        if (e.KeyCode == Keys.Enter) {
          ModifyRecord();
        }
      }
    }
   

    /// <summary>
    /// Gives the last column whatever width the earlier columns leave. After the loop, i is the
    /// index of the last column. For example, with one column, a 481-wide grid and a 17-pixel
    /// scroll bar, the width is 481 - 17 - 0 - 4 = 460.
    /// </summary>
    void binaryDataDataGrid_Resize(object sender, EventArgs e) {
      int i;
      int width;

      DataGrid sourceGrid = binaryDataDataGrid;
      // Under Mono the form autoscales inside InitializeComponent, before the domain is set.
      if (showBinaryDataDomain == null) return;

      for (width = 0, i = 0; i < sourceGrid.TableStyles[showBinaryDataDomain.Source.TableName].GridColumnStyles.Count - 1; i++)
        width += sourceGrid.TableStyles[showBinaryDataDomain.Source.TableName].GridColumnStyles[i].Width;

      sourceGrid.TableStyles[showBinaryDataDomain.Source.TableName].GridColumnStyles[i].Width =
        sourceGrid.Width - SystemInformation.VerticalScrollBarWidth - width - 4;
    } // binaryDataDataGrid_Resize

    /// <summary>
    /// Moves the current row to the clicked row, so right-click menu actions apply to it. A click
    /// outside any row (-1) leaves the selection unchanged.
    /// </summary>
    void binaryDataDataGrid_MouseDown(object sender, MouseEventArgs e) {
      DataGrid grid = (DataGrid)sender;

      DataGrid.HitTestInfo hitInfo = grid.HitTest(e.X, e.Y);

      if (hitInfo.Row != -1) {
        grid.CurrentRowIndex = hitInfo.Row;
      }
    } // binaryDataDataGrid_MouseDown

    void binaryDataDataGrid_DoubleClick(object sender, EventArgs e) {
      if (!deletedRecordsAreShown && binaryDataDomain.IPermissions.MayModify) {
        ModifyRecord();
      }
    } // binaryDataDataGrid_DoubleClick

    /// <summary>
    /// Each button and its context menu twin call the same action method, so both paths behave
    /// identically.
    /// </summary>
    void addButton_Click(object sender, EventArgs e) {
      AddRecord();
    } // addButton_Click

    void deleteButton_Click(object sender, EventArgs e) {
      DeleteRecord();
    } // deleteButton_Click

    void modifyButton_Click(object sender, EventArgs e) {
      ModifyRecord();
    } // modifyButton_Click

    void showHideDeletedButton_Click(object sender, EventArgs e) {
      ShowHideDeletedRecords();
    } // showHideDeletedButton_Click

    void restoreButton_Click(object sender, EventArgs e) {
      RestoreRecord();
    } // restoreButton_Click

    void lookForButton_Click(object sender, EventArgs e) {
      LoadData();
    } // lookForButton_Click

    void addMenuItem_Click(object sender, EventArgs e) {
      AddRecord();
    } // addMenuItem_Click

    void deleteMenuItem_Click(object sender, EventArgs e) {
      DeleteRecord();
    } // deleteMenuItem_Click

    void modifyMenuItem_Click(object sender, EventArgs e) {
      ModifyRecord();
    } // modifyMenuItem_Click

    void showHideDeletedRecordsMenuItem_Click(object sender, EventArgs e) {
      ShowHideDeletedRecords();
    } // showHideDeletedRecordsMenuItem_Click

    void restoreMenuItem_Click(object sender, EventArgs e) {
      RestoreRecord();
    } // restoreMenuItem_Click

    /// <summary>
    /// Relays the domain's progress text to the splash.
    /// </summary>
    void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
      splash.SetText(info.message);
    } // mainDomain_NeedToUpdateDBOperationInformation

    /// <summary>
    /// Invoke blocks the raising thread until the grid has been detached on the UI thread, so the
    /// domain's rebuild starts only after that.
    /// </summary>
    void binaryDataDomain_SourceUpdatingWasStarted() {
      MethodInvoker worker = ProcessBeginningUpdatingBinaryDataSource;
      Invoke(worker);
    } // binaryDataDomain_SourceUpdatingWasStarted

    void binaryDataDomain_SourceUpdatingWasFinished() {
      MethodInvoker worker = ProcessEndingUpdatingBinaryDataSource;
      Invoke(worker);
    } // binaryDataDomain_SourceUpdatingWasFinished

    void binaryDataDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
      splash.SetText(info.message);
    } // binaryDataDomain_NeedToUpdateDBOperationInformation

    /// <summary>
    /// Marshals the refresh request to the UI thread and waits for it to finish.
    /// </summary>
    void binaryDataDomain_InterfaceNeedToUpdateSource() {
      MethodInvoker worker = UpdateBinaryDataSource;
      Invoke(worker);
    }

    /// <summary>
    /// Replaces a null value with empty text and leaves every other value as the column produced
    /// it.
    /// </summary>
    void stringValueColumn_GetValue(object sender, GetValueEventArgs e) {
      if (e.Row.IsNull(showBinaryDataDomain.BinaryDataValueColumnName)) {
        e.Value = "";
      }
    } // stringValueColumn_GetValue

    /// <summary>
    /// Pressing Enter in the filter box reloads with the typed text, just like the search button.
    /// </summary>
    private void filterTextBox_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Enter) {
        LoadData();
      }
    }

    /// <summary>
    /// Lets GetCurrentBinaryDataId pass an int-returning method to Invoke.
    /// </summary>
    private delegate Int32 Int32Delegate();
  } // BinaryDataForm
}
