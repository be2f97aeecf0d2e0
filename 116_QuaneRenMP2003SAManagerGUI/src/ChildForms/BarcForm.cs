/*
 * Shows barcode masks in a read-only grid bound to the show domain's source table, and lets the
 * user add, modify, delete and restore them or switch between deleted and not-deleted records, as
 * the permissions allow. Add and modify open a modal UpdateBarcForm on the UI thread, while
 * loading, deleting and restoring start on a thread-pool thread via MethodInvoker.BeginInvoke with
 * the splash shown. Those workers reach the controls only through GetCurrentBarcId and
 * UpdateMenuAndButtonsState, which marshal to the UI thread with Invoke. Domain events bracket
 * every source rewrite: the started event detaches the grid and the finished event rebinds it. The
 * deletedRecordsAreShown flag decides which record set is loaded and which commands are enabled.
 * Every handler subscribed in the constructor is removed again in BarcForm_Closing.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Data;
    using QuaneRen.MP2003.SAManager.Domain;

    public class BarcForm : System.Windows.Forms.Form {
        
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button modifyButton;
        private System.Windows.Forms.Button restoreButton;
        private System.Windows.Forms.Button showHideDeletedButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.DataGrid barcDataGrid;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem addMenuItem;
        private System.Windows.Forms.MenuItem deleteMenuItem;
        private System.Windows.Forms.MenuItem modifyMenuItem;
        private System.Windows.Forms.MenuItem sDeptActionSeparatorMenuItem;
        private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
        private System.Windows.Forms.MenuItem restoreMenuItem;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The three domains are fixed at construction: barcDomain is taken from mainDomain.IBarc,
        /// and showBarcDomain is taken from barcDomain.IShow.
        /// </summary>
        private IBarcFormDomain mainDomain;
        private IBarcFormBarcDomain barcDomain;
        private IBarcFormShowBarcDomain showBarcDomain;
        /// <summary>
        /// False means not-deleted records are loaded. ShowHideDeletedRecords toggles it.
        /// _LoadData, _UpdateMenuAndButtonsState, the Enter key and double-click all read it.
        /// </summary>
        private bool deletedRecordsAreShown;
        /// <summary>
        /// Shown for the length of each background operation. Its text is replaced by the info
        /// events of both domains.
        /// </summary>
        private Splash splash;

        /// <summary>
        /// The order matters. InitializeComponent must run first, because the later steps touch the
        /// grid and the buttons. showBarcDomain must be set before InitializeDataGridStile, which
        /// reads its column names and Source.TableName. Data is not loaded here but in
        /// BarcForm_Load.
        /// </summary>
        public BarcForm(IBarcFormDomain mainDomain) {
            InitializeComponent();
            this.mainDomain = mainDomain;
            // Each subscription is undone in BarcForm_Closing. Removing a new delegate instance
            // works because delegates compare equal by target and method.
            this.mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(this.mainDomain_NeedToUpdateDBOperationInformation);
            this.barcDomain = this.mainDomain.IBarc;
            this.barcDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(this.barcDomain_SourceUpdatingWasStarted);
            this.barcDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(this.barcDomain_SourceUpdatingWasFinished);
            this.barcDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(this.barcDomain_InterfaceNeedToUpdateSource);
            this.barcDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(this.barcDomain_NeedToUpdateDBOperationInformation);
            this.showBarcDomain = this.barcDomain.IShow;
            this.splash = new Splash(this);
            deletedRecordsAreShown = false;
            InitializeDataGridStile();
            ApplyRights();
        }

        protected override void Dispose(bool disposing) {
            
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarcForm));
            
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.modifyButton = new System.Windows.Forms.Button();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.barcDataGrid = new System.Windows.Forms.DataGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barcDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 319);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(516, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            // 
            // modifyButton
            // 
            this.modifyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.modifyButton.Location = new System.Drawing.Point(173, 21);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(83,  23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.restoreButton.Location = new System.Drawing.Point(410, 21);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(104, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.showHideDeletedButton.Location = new System.Drawing.Point(276, 21);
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
            this.deleteButton.Location = new System.Drawing.Point(93, 21);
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
            this.addButton.Location = new System.Drawing.Point(13, 21);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.barcDataGrid);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(516, 319);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // barcDataGrid
            // 
            this.barcDataGrid.CaptionVisible = false;
            this.barcDataGrid.ContextMenu = this.contextMenu;
            this.barcDataGrid.DataMember = "";
            this.barcDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.barcDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.barcDataGrid.Location = new System.Drawing.Point(3, 16);
            this.barcDataGrid.Name = "barcDataGrid";
            this.barcDataGrid.ParentRowsVisible = false;
            this.barcDataGrid.RowHeadersVisible = false;
            this.barcDataGrid.Size = new System.Drawing.Size(510, 300);
            this.barcDataGrid.TabIndex = 0;
            this.barcDataGrid.Resize += new System.EventHandler(this.barcDataGrid_Resize);
            this.barcDataGrid.DoubleClick += new System.EventHandler(this.barcDataGrid_DoubleClick);
            this.barcDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.barcDataGrid_MouseDown);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                         this.addMenuItem,
                                                                                         this.deleteMenuItem,
                                                                                         this.modifyMenuItem,
                                                                                         this.sDeptActionSeparatorMenuItem,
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
            // sDeptActionSeparatorMenuItem
            // 
            this.sDeptActionSeparatorMenuItem.Index = 3;
            this.sDeptActionSeparatorMenuItem.Text = "-";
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
            // BarcForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(524, 380);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(530, 200);
            this.Name = "BarcForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Маски штрих кодов";
            this.Load += new System.EventHandler(this.BarcForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.BarcForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BarcForm_KeyDown);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barcDataGrid)).EndInit();
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// Passes -1 as the id because an added record has none yet. The dialog is modal, and this
        /// method does not reload the grid. Any exception is shown and logged under the add-error
        /// title.
        /// </summary>
        private void AddBarc() {
            try {
                UpdateBarcForm updateBarcForm =
                    new UpdateBarcForm(this, this.mainDomain.IUpdateBarcFormDomain, UserActionType.Add, -1);
                updateBarcForm.ShowInTaskbar = false;
                updateBarcForm.ShowDialog();
            } catch (Exception exception) {
                string exceptionTitle = UIResourceManager.GetString("BarcFormAddBarcErrorMessage");
                SAMessage.ShowAndLogApplicationErrorEx(this,
                    exceptionTitle,
                    exception);
            }
        }
        
        /// <summary>
        /// Checks on the UI thread before any work starts. An id of -1 means no row is selected, so
        /// the user only gets a message. A mask that still has not-deleted pack records is refused.
        /// Only after both checks does the delete run in the background.
        /// </summary>
        private void DeleteBarc() {
            int barcId = this.GetCurrentBarcId();
            if (barcId == -1) {
                string message = UIResourceManager.GetString("BarcFormNoSelectedBarcMessage");
                SAMessage.ShowInformation(this, message);
                return;
            }
            int numberNotDeletedPackRecords = this.
                barcDomain.GetNumberNotDeletedPackRecords(barcId);
            if (numberNotDeletedPackRecords > 0) {
                string message = UIResourceManager.GetString("BarcFormCantDeleteBarcMessage");
                SAMessage.ShowInformation(this, message);
                return;
            }
            // BeginInvoke runs _DeleteBarc on a thread-pool thread, so this method returns at
            // once. The worker catches its own exceptions.
            MethodInvoker methodInvoker = new MethodInvoker(this._DeleteBarc);
            methodInvoker.BeginInvoke(null, null);
        }
        
        /// <summary>
        /// Runs off the UI thread. Delete marks the record, and mainDomain.Save persists the
        /// change. A ServerPolicyException is shown as a warning, and any other exception as an
        /// error. The splash is hidden before either message is shown, and finally hides it on the
        /// success path too.
        /// </summary>
        private void _DeleteBarc() {
            try {
                this.splash.Show();
                // The id is read again here through the marshalling wrapper, because the grid's
                // binding may only be touched from the UI thread.
                int barcId = this.GetCurrentBarcId();
                IBarcFormDeleteBarcDomain deleteDomain = 
                    this.barcDomain.IDelete;
                deleteDomain.Delete(barcId);
                this.mainDomain.Save();
            } catch (ServerPolicyException exception) {
                this.splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this,
                    exception);
            } catch (Exception exception) {
                this.splash.Hide();
                string exceptionTitle =
                    UIResourceManager.GetString("BarcFormDeleteBarcErrorMessage");
                SAMessage.ShowAndLogApplicationErrorEx(this,
                    exceptionTitle,
                    exception);
            } finally {
                this.splash.Hide();
            }
        }
        
        /// <summary>
        /// Unlike DeleteBarc, a missing selection (any negative id) returns silently. Otherwise the
        /// selected id goes to the dialog with UserActionType.Modify.
        /// </summary>
        private void ModifyBarc() {
            try {
                int barcId = this.GetCurrentBarcId();
                if (barcId < 0) {
                    return;
                }
                UpdateBarcForm updateBarcForm = new UpdateBarcForm(this,
                    this.mainDomain.IUpdateBarcFormDomain, 
                    UserActionType.Modify, barcId);
                updateBarcForm.ShowInTaskbar = false;
                updateBarcForm.ShowDialog();
            } catch (Exception exception) {
                string exceptionTitle = UIResourceManager.GetString("BarcFormModifyBarcErrorMessage");
                SAMessage.ShowAndLogApplicationErrorEx(this,
                    exceptionTitle,
                    exception);
            }
        }
        
        /// <summary>
        /// The flag is flipped before LoadData so that _LoadData picks the other set. The toggle
        /// text and the enabled states follow after loading.
        /// </summary>
        private void ShowHideDeletedRecords() {
            deletedRecordsAreShown = !deletedRecordsAreShown;
            this.LoadData();
        }
        
        /// <summary>
        /// Follows the same pattern as DeleteBarc but has no pack-record check. It needs only a
        /// selected row.
        /// </summary>
        private void RestoreBarc() {
            int barcId = this.GetCurrentBarcId();
            if (barcId == -1) {
                string message = UIResourceManager.GetString("BarcFormNoSelectedBarcMessage");
                SAMessage.ShowInformation(this, message);
                return;
            }
            // Runs _RestoreBarc on a thread-pool thread. That worker mirrors _DeleteBarc, with
            // Restore instead of Delete and its own error title.
            MethodInvoker methodInvoker = new MethodInvoker(this._RestoreBarc);
            methodInvoker.BeginInvoke(null, null);
        }
        
        private void _RestoreBarc() {
            try {
                this.splash.Show();
                int barcId = this.GetCurrentBarcId();
                IBarcFormRestoreBarcDomain restoreDomain =
                    this.barcDomain.IRestore;
                restoreDomain.Restore(barcId);
                this.mainDomain.Save();
            } catch (ServerPolicyException exception) {
                this.splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this,
                    exception);
            } catch (Exception exception) {
                this.splash.Hide();
                string exceptionTitle = UIResourceManager.GetString("BarcFormRestorePackErrorMessage");
                SAMessage.ShowAndLogApplicationErrorEx(this,
                    exceptionTitle,
                    exception);
            } finally {
                this.splash.Hide();
            }
        }
        
        /// <summary>
        /// Runs on the UI thread via barcDomain_InterfaceNeedToUpdateSource. Menus and buttons are
        /// refreshed only when UpdateSource reports that the source actually changed.
        /// </summary>
        private void UpdateBarcSource() {
            bool sourceUpdated = this.showBarcDomain.UpdateSource();
            if (sourceUpdated) {
                this.UpdateMenuAndButtonsState();
            }
        }
        
        /// <summary>
        /// Detaches the grid while the domain rewrites the table, so the grid does not read rows
        /// mid-update. ProcessEndingUpdatingBarcTable rebinds it afterwards.
        /// </summary>
        private void ProcessBeginningUpdatingBarcTable() {
            barcDataGrid.DataSource = null;
        }
        
        private void ProcessEndingUpdatingBarcTable() {
            this.barcDataGrid.DataSource = this.showBarcDomain.Source;
        }
        
        /// <summary>
        /// Each permission shows or hides both the button and the matching menu item. With no
        /// permission at all, the grid loses its context menu and the action group is hidden.
        /// </summary>
        private void ApplyRights() {
            IPermissions permissions = this.barcDomain.IPermissions;
            
            bool mayCreate = permissions.MayCreate;
            bool mayModify = permissions.MayModify;
            bool mayDelete = permissions.MayDelete;
            bool mayBrowseDeleted = permissions.MayBrowseDeleted;
            bool mayRestore = permissions.MayRestore;

            this.addMenuItem.Visible = mayCreate;
            this.addButton.Visible = mayCreate;
            this.modifyMenuItem.Visible = mayModify;
            this.modifyButton.Visible = mayModify;
            this.deleteMenuItem.Visible = mayDelete;
            this.deleteButton.Visible = mayDelete;
            this.showHideDeletedRecordsMenuItem.Visible = mayBrowseDeleted;
            this.showHideDeletedButton.Visible = mayBrowseDeleted;
            this.restoreMenuItem.Visible = mayRestore;
            this.restoreButton.Visible = mayRestore;

            if (!(mayCreate || mayModify || mayDelete || mayBrowseDeleted || mayRestore)) {
                this.barcDataGrid.ContextMenu = null;
                this.actionGroupBox.Visible = false;
            }
            // The separator appears only when it divides two visible groups. For example,
            // MayCreate with MayRestore shows it, while MayCreate alone or MayRestore alone hides
            // it.
            if ((mayCreate || mayModify || mayDelete) && (mayBrowseDeleted || mayRestore)) {
                this.sDeptActionSeparatorMenuItem.Visible = true;
            } else {
                this.sDeptActionSeparatorMenuItem.Visible = false;
            }
        }
        
        /// <summary>
        /// Called from the form's Load handler and from the deleted-records toggle. The actual load
        /// runs on a thread-pool thread.
        /// </summary>
        private void LoadData() {
            MethodInvoker methodInvoker = new MethodInvoker(this._LoadData);
            methodInvoker.BeginInvoke(null, null);
        }
        
        /// <summary>
        /// The flag selects which set the domain loads. Enabled states are then recomputed through
        /// the marshalling wrapper, because this runs off the UI thread.
        /// </summary>
        private void _LoadData() {
            try {
                this.splash.Show();
                if (deletedRecordsAreShown) {
                    this.showBarcDomain.LoadDeletedData();
                } else {
                    this.showBarcDomain.LoadNotDeletedData();
                }
                this.UpdateMenuAndButtonsState();
            } catch (Exception exception) {
                this.splash.Hide();
                SAMessage.ShowAndLogApplicationError(this,
                    exception);
            } finally {
                this.splash.Hide();
            }
        }

        /// <summary>
        /// Defines two columns. The name column is fixed at 120 pixels, and the mask column takes
        /// the rest of the grid width minus the scrollbar and a 4-pixel margin. For example, a
        /// 510-pixel grid with a 17-pixel scrollbar gives 510 - 120 - 17 - 4 = 369.
        /// </summary>
        private void InitializeDataGridStile() {
            DataGridTableStyle tableStyle = new GUI.DataGridTableStyle();

            SaManagerColoredTextBoxColumn barcNameColumn = new SaManagerColoredTextBoxColumn();
            barcNameColumn.HeaderText = UIResourceManager.GetString("BarcNameHeaderText");
            barcNameColumn.MappingName = this.showBarcDomain.BarcNameColumnName;
            barcNameColumn.Width = 120;
            barcNameColumn.ShowSelect = true;
            tableStyle.GridColumnStyles.Add(barcNameColumn);

            SaManagerColoredTextBoxColumn barcMaskColumn = new SaManagerColoredTextBoxColumn();
            barcMaskColumn.HeaderText = UIResourceManager.GetString("BarcMaskHeaderText");
            barcMaskColumn.MappingName = this.showBarcDomain.BarcMaskColumnName;
            barcMaskColumn.Width = (this.barcDataGrid.Width - barcNameColumn.Width) -
                SystemInformation.VerticalScrollBarWidth - 4;
            barcMaskColumn.ShowSelect = true;
            tableStyle.GridColumnStyles.Add(barcMaskColumn);

            // DataGrid applies a table style only when its MappingName equals the bound table's
            // name, so this must match Source.TableName.
            tableStyle.MappingName = this.showBarcDomain.Source.TableName;
            tableStyle.GridLineColor = Color.Black;
            tableStyle.AllowSorting = true;
            tableStyle.RowHeadersVisible = false;
            
            this.barcDataGrid.TableStyles.Clear();
            this.barcDataGrid.ReadOnly = true;
            this.barcDataGrid.CaptionVisible = false;
            this.barcDataGrid.TableStyles.Add(tableStyle);
        }

        /// <summary>
        /// Can be called from any thread. Invoke blocks the caller until the update has run on the
        /// UI thread.
        /// </summary>
        private void UpdateMenuAndButtonsState() {
            if (this.InvokeRequired) {
                MethodInvoker invokeMethod = new MethodInvoker(this._UpdateMenuAndButtonsState);
                this.Invoke(invokeMethod);
            } else {
                this._UpdateMenuAndButtonsState();
            }
        }

        /// <summary>
        /// Sets only Enabled and never Visible, so commands hidden by ApplyRights stay hidden. In
        /// deleted mode only restore can be enabled, and only if rows exist. In normal mode add is
        /// always enabled, delete and modify need at least one row, and restore is off. The toggle
        /// text names the set the next click will show.
        /// </summary>
        private void _UpdateMenuAndButtonsState() {
            if (deletedRecordsAreShown) {
                bool enabled = (this.showBarcDomain.Source.Rows.Count != 0);
                addButton.Enabled = false;
                addMenuItem.Enabled = false;
                deleteButton.Enabled = false;
                deleteMenuItem.Enabled = false;
                modifyButton.Enabled = false;
                modifyMenuItem.Enabled = false;
                string text = UIResourceManager.GetString("BarcFormShowNotDeletedText");
                showHideDeletedButton.Text = text;
                showHideDeletedRecordsMenuItem.Text = text;
                restoreButton.Enabled = enabled;
                restoreMenuItem.Enabled = enabled;
            } else {
                bool enabled = (this.showBarcDomain.Source.Rows.Count != 0);
                addButton.Enabled = true;
                addMenuItem.Enabled = true;
                deleteButton.Enabled = enabled;
                deleteMenuItem.Enabled = enabled;
                modifyButton.Enabled = enabled;
                modifyMenuItem.Enabled = enabled;
                string text = UIResourceManager.GetString("BarcFormShowDeletedText");
                showHideDeletedButton.Text = text;
                showHideDeletedRecordsMenuItem.Text = text;
                restoreButton.Enabled = false;
                restoreMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Marshals to the UI thread when needed. Invoke returns an object, which Convert.ToInt32
        /// turns back into the id.
        /// </summary>
        private int GetCurrentBarcId() {
            if (this.InvokeRequired) {
                Int32Delegate invokeDelegate = new Int32Delegate(this._GetCurrentBarcId);
                return Convert.ToInt32(this.Invoke(invokeDelegate));
            } else {
                return this._GetCurrentBarcId();
            }
        }

        /// <summary>
        /// Reads the current position from the form's BindingContext for the same source table the
        /// grid shows. The grid inherits that context, so both see one CurrencyManager. The value
        /// -1 is the no-selection sentinel that callers test for.
        /// </summary>
        private int _GetCurrentBarcId() {
            CurrencyManager currencyManager =
                (CurrencyManager)this.BindingContext[this.showBarcDomain.Source];
            if (currencyManager == null || currencyManager.Position == -1) {
                return -1;
            } 
            DataRowView currentRow = 
                (DataRowView)currencyManager.Current;
            if (currentRow != null) {
                // Current is a DataRowView of the grid's view, so the id is correct even after the
                // user sorts a column.
                return Convert.ToInt32(currentRow[this.showBarcDomain.BarcIdColumnName]);
            }
            return -1;
        }

        private void BarcForm_Load(object sender, System.EventArgs e) {
            this.LoadData();
        }

        /// <summary>
        /// Unsubscribes all five handlers, so domain events raised after closing no longer reach
        /// this form. Only then is the main domain cleared.
        /// </summary>
        private void BarcForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            this.mainDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(this.mainDomain_NeedToUpdateDBOperationInformation);
            barcDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(this.barcDomain_SourceUpdatingWasStarted);
            this.barcDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(this.barcDomain_SourceUpdatingWasFinished);
            this.barcDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(barcDomain_InterfaceNeedToUpdateSource);
            this.barcDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(this.barcDomain_NeedToUpdateDBOperationInformation);
            this.mainDomain.Clear();
        }

        private void BarcForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            // Enter acts like a double-click: it opens modify only for not-deleted records and
            // only with modify rights. KeyPreview, set in InitializeComponent, lets the form see
            // the key before the grid does.
            if ((!deletedRecordsAreShown) && (this.barcDomain.IPermissions.MayModify) && (e.KeyCode == Keys.Return)) {
                this.ModifyBarc();
            }
        }

        private void addButton_Click(object sender, System.EventArgs e) {
            this.AddBarc();
        }

        private void modifyButton_Click(object sender, System.EventArgs e) {
            this.ModifyBarc();
        }

        private void deleteButton_Click(object sender, System.EventArgs e) {
            this.DeleteBarc();
        }

        private void showHideDeletedButton_Click(object sender, System.EventArgs e) {
            this.ShowHideDeletedRecords();
        }

        private void restoreButton_Click(object sender, System.EventArgs e) {
            this.RestoreBarc();
        }

        private void addMenuItem_Click(object sender, System.EventArgs e) {
            this.AddBarc();
        }

        private void deleteMenuItem_Click(object sender, System.EventArgs e) {
            this.DeleteBarc();
        }

        private void modifyMenuItem_Click(object sender, System.EventArgs e) {
            this.ModifyBarc();
        }

        private void showHideDeletedRecordsMenuItem_Click(object sender, System.EventArgs e) {
            this.ShowHideDeletedRecords();
        }

        private void restoreMenuItem_Click(object sender, System.EventArgs e) {
            this.RestoreBarc();
        }

        /// <summary>
        /// Raised on whatever thread the domain is running, and passed to the splash without
        /// Invoke.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
            this.splash.SetText(info.message);
        }

        /// <summary>
        /// The domain raises this from a worker thread. Invoke is synchronous, so the domain
        /// continues only after the grid is detached.
        /// </summary>
        private void barcDomain_SourceUpdatingWasStarted() {
            MethodInvoker methodInvoker = new MethodInvoker(this.ProcessBeginningUpdatingBarcTable);
            this.Invoke(methodInvoker);
        }
       
        private void barcDomain_SourceUpdatingWasFinished() {
            MethodInvoker methodInvoker = new MethodInvoker(this.ProcessEndingUpdatingBarcTable);
            this.Invoke(methodInvoker);
        }

        private void barcDomain_InterfaceNeedToUpdateSource() {
            MethodInvoker methodInvoker = new MethodInvoker(this.UpdateBarcSource);
            this.Invoke(methodInvoker);
        }

        private void barcDomain_NeedToUpdateDBOperationInformation(object sender,
            InfoEventArgs info) {
            this.splash.SetText(info.message);
        }

        /// <summary>
        /// Keeps the grid filled. It sums the widths of every column except the last, then gives
        /// the last column the remainder minus the scrollbar and 4 pixels. For example, a 600-pixel
        /// grid with a 120-pixel first column and a 17-pixel scrollbar gives 600 - 17 - 120 - 4 =
        /// 459.
        /// </summary>
        private void barcDataGrid_Resize(object sender, EventArgs e) {
            int index = 0;
            int width = 0;
            string tableName = this.showBarcDomain.Source.TableName;
            while (index < barcDataGrid.TableStyles[tableName].GridColumnStyles.Count -	1) {
                width = width + barcDataGrid.TableStyles[tableName].GridColumnStyles[index].Width;
                index ++;
            }
            barcDataGrid.TableStyles[tableName].GridColumnStyles[index].Width =
                barcDataGrid.Width - SystemInformation.VerticalScrollBarWidth - width - 4;
        }

        private void barcDataGrid_DoubleClick(object sender, System.EventArgs e) {
            if ((!deletedRecordsAreShown) && (this.barcDomain.IPermissions.MayModify)) {
                this.ModifyBarc();
            }
        }

        /// <summary>
        /// Moves the current row to the row under the pointer on any button press. This lets a
        /// right-click menu command act on that row. HitTest returns -1 over headers or empty
        /// space, and the selection is then left unchanged.
        /// </summary>
        private void barcDataGrid_MouseDown(object sender, MouseEventArgs e) {
            DataGrid localDataGrid = (DataGrid)sender;
            int row = localDataGrid.HitTest(e.X, e.Y).Row;
            if (row != -1) {
                localDataGrid.CurrentRowIndex = row;
            }
        }

        /// <summary>
        /// Lets GetCurrentBarcId call _GetCurrentBarcId through Invoke and get its int back.
        /// </summary>
        private delegate int Int32Delegate();
    }
}
