/*
 * A window that lists cashier groups in a read-only grid and lets the user add, modify, delete and
 * restore them, and switch between the deleted and not-deleted lists. The constructor wires domain
 * events and hides actions the user's permissions forbid, and Load starts the first data load.
 * Loading, deleting and restoring run on thread-pool delegates behind a splash, whose text comes
 * from the domain's operation-information events. The domain raises started and finished events
 * around a source update, which the form marshals to the UI thread to unbind and rebind the grid.
 * The deletedRecordsAreShown flag decides both which list is loaded and which actions are enabled.
 * Closing detaches every handler and clears the main domain.
 */
#pragma warning disable RCS1036
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
#pragma warning restore RCS1036
    public class CashierGrp : Form
    {
        private GroupBox actionGroupBox;
        private GroupBox infoGroupBox;

        private ContextMenu contextMenu;

        private MenuItem addMenuItem;
        private MenuItem deleteMenuItem;
        private MenuItem modifyMenuItem;
        private MenuItem sDeptActionSeparatorMenuItem;
        private MenuItem showHideDeletedRecordsMenuItem;
        private MenuItem restoreMenuItem;

        private Button modifyButton;
        private Button restoreButton;
        private Button showHideDeletedButton;
        private Button deleteButton;
        private Button addButton;

        private ImageList imageList;

        private DataGrid cashierGrpDataGrid;

        private IContainer components;

        /// <summary>
        /// Root domain for this window; the cashier group domain and the editor's domain are both
        /// obtained from it.
        /// </summary>
        private ICashierGrpFormDomain mainDomain;
        private ICashierGrpFormCashierGrpDomain cashierGrpDomain;
        /// <summary>
        /// Holds the bound Source table and the column names used by the grid, the id lookup and
        /// the row painter.
        /// </summary>
        private ICashierGrpFormShowCashierGrpDomain showCashierGrpDomain;
        /// <summary>
        /// True while the grid shows deleted records; it selects LoadDeletedData over
        /// LoadNotDeletedData and switches the form into the restore-only button layout.
        /// </summary>
        private Boolean deletedRecordsAreShown;

        /// <summary>
        /// Shown while background work runs; its text is replaced whenever either domain raises
        /// NeedToUpdateDBOperationInformation.
        /// </summary>
        private Splash splash;

        /// <summary>
        /// InitializeComponent runs first so the controls exist before ApplyRights touches them,
        /// and showCashierGrpDomain must be assigned before InitializeDataGridStile, which reads
        /// its column names and Source.TableName.
        /// </summary>
        public CashierGrp(ICashierGrpFormDomain mainDomain)
        {
            this.InitializeComponent();
            this.mainDomain = mainDomain;
            this.mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(this.mainDomain_NeedToUpdateDBOperationInformation);
            this.cashierGrpDomain = this.mainDomain.ICashierGrpDomain;
            this.cashierGrpDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(this.cashierGrpDomain_SourceUpdatingWasStarted);
            this.cashierGrpDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(this.cashierGrpDomain_SourceUpdatingWasFinished);
            this.cashierGrpDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(this.cashierGrpDomain_NeedToUpdateDBOperationInformation);
            this.cashierGrpDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(this.cashierGrpDomain_InterfaceNeedToUpdateSource);

            this.showCashierGrpDomain = this.cashierGrpDomain.IShowDomain;
            this.splash = new Splash(this);

            this.deletedRecordsAreShown = false;

            this.InitializeDataGridStile();

            this.ApplyRights();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(CashierGrp));
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.modifyButton = new System.Windows.Forms.Button();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.cashierGrpDataGrid = new System.Windows.Forms.DataGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cashierGrpDataGrid)).BeginInit();
            this.SuspendLayout();
            //
            // actionGroupBox
            //
            this.actionGroupBox.Anchor =
                (System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left) |
                System.Windows.Forms.AnchorStyles.Right;
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 326);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(609, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            //
            // modifyButton
            //
            this.modifyButton.Anchor =
                (System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left);
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.modifyButton.Location = new System.Drawing.Point(173, 21);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(81, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click +=
                new System.EventHandler(this.modifyButton_Click);
            //
            // restoreButton
            //
            this.restoreButton.Anchor =
                (System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Right);
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.restoreButton.Location = new System.Drawing.Point(505, 21);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(104, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click +=
                new System.EventHandler(this.restoreButton_Click);
            //
            // showHideDeletedButton
            //
            this.showHideDeletedButton.Anchor =
                (System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Right);
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.showHideDeletedButton.Location = new System.Drawing.Point(362, 21);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new System.Drawing.Size(139, 23);
            this.showHideDeletedButton.TabIndex = 3;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click +=
                new System.EventHandler(this.showHideDeletedButton_Click);
            //
            // deleteButton
            //
            this.deleteButton.Anchor =
                (System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left);
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deleteButton.Location = new System.Drawing.Point(93, 21);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click +=
                new System.EventHandler(this.deleteButton_Click);
            //
            // addButton
            //
            this.addButton.Anchor =
                (System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left);
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.addButton.Location = new System.Drawing.Point(13, 21);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click +=
                new System.EventHandler(this.addButton_Click);
            //
            // infoGroupBox
            //
            this.infoGroupBox.Anchor =
                ((System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Left) |
                System.Windows.Forms.AnchorStyles.Right);
            this.infoGroupBox.Controls.Add(this.cashierGrpDataGrid);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(609, 326);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            //
            // cashierGrpDataGrid
            //
            this.cashierGrpDataGrid.CaptionVisible = false;
            this.cashierGrpDataGrid.ContextMenu = this.contextMenu;
            this.cashierGrpDataGrid.DataMember = "";
            this.cashierGrpDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cashierGrpDataGrid.HeaderForeColor =
                System.Drawing.SystemColors.ControlText;
            this.cashierGrpDataGrid.Location = new System.Drawing.Point(3, 16);
            this.cashierGrpDataGrid.Name = "cashierGrpDataGrid";
            this.cashierGrpDataGrid.Size = new System.Drawing.Size(603, 307);
            this.cashierGrpDataGrid.TabIndex = 0;
            this.cashierGrpDataGrid.Resize +=
                 new System.EventHandler(this.сashierGrpDataGrid_Resize);
            this.cashierGrpDataGrid.DoubleClick +=
                new System.EventHandler(this.сashierGrpDataGrid_DoubleClick);
            this.cashierGrpDataGrid.MouseDown +=
                new System.Windows.Forms.MouseEventHandler(this.сashierGrpDataGrid_MouseDown);
            //
            // contextMenu
            //
            this.contextMenu.MenuItems.AddRange(
                new System.Windows.Forms.MenuItem[] {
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
            this.addMenuItem.Click +=
                new System.EventHandler(this.addMenuItem_Click);
            //
            // deleteMenuItem
            //
            this.deleteMenuItem.Index = 1;
            this.deleteMenuItem.Text = "Удалить";
            this.deleteMenuItem.Click +=
                new System.EventHandler(this.deleteMenuItem_Click);
            //
            // modifyMenuItem
            //
            this.modifyMenuItem.Index = 2;
            this.modifyMenuItem.Text = "Изменить";
            this.modifyMenuItem.Click +=
                new System.EventHandler(this.modifyMenuItem_Click);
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
            this.showHideDeletedRecordsMenuItem.Click +=
                new System.EventHandler(this.showHideDeletedRecordsMenuItem_Click);
            //
            // restoreMenuItem
            //
            this.restoreMenuItem.Index = 5;
            this.restoreMenuItem.Text = "Восстановить";
            this.restoreMenuItem.Click +=
                new System.EventHandler(this.restoreMenuItem_Click);
            //
            // imageList
            //
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            //
            // CashierGrp
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(617, 387);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(530, 420);
            this.Name = "CashierGrp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Профили кассиров";
            this.Load += new System.EventHandler(this.CashierGrpForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CashierGrpForm_Closing);
            this.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.CashierGrpForm_KeyDown);

            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cashierGrpDataGrid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Opens the editor modally in Add mode with id -1, since no existing record is targeted;
        /// any failure is shown and logged under message 1407.
        /// </summary>
        private void AddRecord()
        {
            try
            {
                var updateCashierGrpForm = new UpdateCashierGrpForm(this,
                    this.mainDomain.IUpdateCashierGrpFormDomain,
                    UserActionType.Add,
                    -1);
                updateCashierGrpForm.ShowInTaskbar = false;
                updateCashierGrpForm.ShowDialog();
            }
            catch (Exception applicationError)
            {
                String errorMessage =
                    UIResourceManager.GetString(1407);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, applicationError);
            }
        }

        /// <summary>
        /// Refuses to delete a group that still has not-deleted cashiers and only informs the user;
        /// otherwise the deletion runs on a thread-pool thread via BeginInvoke so the UI stays
        /// responsive.
        /// </summary>
        private void DeleteRecord()
        {
            Int32 id = this.GetCurrentCashierGrpId();
            Int32 numberNotDeletedCashierRecords =
                this.cashierGrpDomain.GetNumberNotDeletedCashierRecords(id);
            if (numberNotDeletedCashierRecords > 0)
            {
                String message =
                    UIResourceManager.GetString(1404);
                SAMessage.ShowInformation(this, message);
            }
            else
            {
                MethodInvoker deleteRecord = new MethodInvoker(this._DeleteRecord);
                deleteRecord.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// Runs off the UI thread, so the current id is read through the Invoke-marshalled
        /// GetCurrentCashierGrpId; Save persists the deletion through the main domain. The catch
        /// blocks hide the splash before showing their message so it does not cover the dialog, and
        /// finally hides it again on success.
        /// </summary>
        private void _DeleteRecord()
        {
            try
            {
                this.splash.Show();
                Int32 id = this.GetCurrentCashierGrpId();
                ICashierGrpFormDeleteCashierGrpDomain deleteDomain = this.cashierGrpDomain.IDeleteDomain;
                deleteDomain.Delete(id);
                this.mainDomain.Save();
            }
            catch (ServerPolicyException serverPolicyException)
            {
                this.splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
            }
            catch (Exception applicationError)
            {
                this.splash.Hide();
                String errorMessage =
                    UIResourceManager.GetString(1405);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, applicationError);
            }
            finally
            {
                this.splash.Hide();
            }
        }

        /// <summary>
        /// Returns without a dialog when no row is current (id -1); otherwise opens the editor in
        /// Modify mode for that id, reporting failures under message 1408.
        /// </summary>
        private void ModifyRecord()
        {
            try
            {
                Int32 id = this.GetCurrentCashierGrpId();
                if (id < 0)
                {
                    return;
                }
                var updateCashierGrpForm = new UpdateCashierGrpForm(this,
                    this.mainDomain.IUpdateCashierGrpFormDomain,
                    UserActionType.Modify,
                    id);
                updateCashierGrpForm.ShowInTaskbar = false;
                updateCashierGrpForm.ShowDialog();
            }
            catch (Exception applicationError)
            {
                String errorMessage =
                    UIResourceManager.GetString(1408);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, applicationError);
            }
        }

        /// <summary>
        /// Flips the view and reloads; the button and menu captions follow from the new flag in
        /// _UpdateMenuAndButtonsState once loading finishes.
        /// </summary>
        private void ShowHideDeletedRecords()
        {
            this.deletedRecordsAreShown = !this.deletedRecordsAreShown;
            this.LoadData();
        }

        /// <summary>
        /// Restoration is started on a thread-pool thread, matching the delete path.
        /// </summary>
        private void RestoreRecord()
        {
            MethodInvoker restoreRecord = new MethodInvoker(this._RestoreRecord);
            restoreRecord.BeginInvoke(null, null);
        }

        /// <summary>
        /// Same shape as _DeleteRecord: Restore then Save, hiding the splash before any message and
        /// again in finally; failures use message 1406.
        /// </summary>
        private void _RestoreRecord()
        {
            try
            {
                this.splash.Show();
                Int32 id = this.GetCurrentCashierGrpId();
                ICashierGrpFormRestoreCashierGrpDomain restoreDomain = this.cashierGrpDomain.IRestoreDomain;
                restoreDomain.Restore(id);
                this.mainDomain.Save();
            }
            catch (ServerPolicyException serverPolicyException)
            {
                this.splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, serverPolicyException);
            }
            catch (Exception applicationError)
            {
                this.splash.Hide();
                String errorMessage =
                    UIResourceManager.GetString(1406);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, applicationError);
            }
            finally
            {
                this.splash.Hide();
            }
        }

        /// <summary>
        /// Runs on the UI thread via Invoke from the InterfaceNeedToUpdateSource event; button
        /// state is recomputed only when UpdateSource reports that the source changed.
        /// </summary>
        private void UpdateCashierGrpSource()
        {
            Boolean sourceWasUpdated = this.showCashierGrpDomain.UpdateSource();
            if (sourceWasUpdated)
            {
                this.UpdateMenuAndButtonsState();
            }
        }

        /// <summary>
        /// Unbinds the grid while the domain rewrites Source, so the grid does not redraw
        /// half-updated data.
        /// </summary>
        private void ProcessBeginningUpdatingCashierGrpSource()
        {
            this.cashierGrpDataGrid.DataSource = null;
        }

        /// <summary>
        /// Rebinds the grid to the updated Source once the domain signals the update is finished.
        /// </summary>
        private void ProcessEndingUpdatingCashierGrpSource()
        {
            this.cashierGrpDataGrid.DataSource = this.showCashierGrpDomain.Source;
        }

        /// <summary>
        /// Each permission controls the visibility of one button and its matching menu item. With
        /// no permission at all, the context menu is removed and the whole action box hidden. The
        /// separator shows only when an item from the add, modify or delete group and one from the
        /// browse-deleted or restore group are both possible; for example mayCreate true with
        /// mayBrowseDeleted and mayRestore false hides it.
        /// </summary>
        private void ApplyRights()
        {
            IPermissions permissions = this.cashierGrpDomain.IPermissions;

            Boolean mayCreate = permissions.MayCreate;
            Boolean mayModify = permissions.MayModify;
            Boolean mayDelete = permissions.MayDelete;
            Boolean mayBrowseDeleted = permissions.MayBrowseDeleted;
            Boolean mayRestore = permissions.MayRestore;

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

            if (!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore)
            {
                this.cashierGrpDataGrid.ContextMenu = null;
                this.actionGroupBox.Visible = false;
            }

            if ((mayCreate || mayModify || mayDelete) && (mayBrowseDeleted || mayRestore))
            {
                this.sDeptActionSeparatorMenuItem.Visible = true;
            }
            else
            {
                this.sDeptActionSeparatorMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Returns at once; _LoadData runs on a thread-pool thread.
        /// </summary>
        private void LoadData()
        {
            MethodInvoker loadData = new MethodInvoker(this._LoadData);
            loadData.BeginInvoke(null, null);
        }

        /// <summary>
        /// Loads the list chosen by deletedRecordsAreShown, then refreshes the buttons through the
        /// Invoke-aware wrapper, because this method is not on the UI thread.
        /// </summary>
        private void _LoadData()
        {
            try
            {
                this.splash.Show();
                if (this.deletedRecordsAreShown)
                {
                    this.showCashierGrpDomain.LoadDeletedData();
                }
                else
                {
                    this.showCashierGrpDomain.LoadNotDeletedData();
                }
                this.UpdateMenuAndButtonsState();
            }
            catch (Exception ex)
            {
                this.splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, ex);
            }
            finally
            {
                this.splash.Hide();
            }
        }

        /// <summary>
        /// Builds a single-column table style. Its MappingName equals Source.TableName, which is
        /// how the DataGrid picks the style for the bound table. The column starts as wide as the
        /// grid minus the vertical scrollbar and 4 pixels, and the Resize handler keeps it that
        /// way.
        /// </summary>
        private void InitializeDataGridStile()
        {
            DataGridTableStyle grdTableStyle = new DataGridTableStyle();

            SaManagerColoredTextBoxColumn сashierGrpNameColumn = new SaManagerColoredTextBoxColumn();
            сashierGrpNameColumn.HeaderText =
                UIResourceManager.GetString(1403);
            сashierGrpNameColumn.MappingName =
                this.showCashierGrpDomain.CashierGrpNameColumnName;
            сashierGrpNameColumn.Width =
                this.cashierGrpDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
            сashierGrpNameColumn.ShowSelect = true;
            сashierGrpNameColumn.PaintRow +=
                new PaintRowEventHandler(this.сashierGrpNameColumn_PaintRow);
            grdTableStyle.GridColumnStyles.Add(сashierGrpNameColumn);

            grdTableStyle.MappingName =
                this.showCashierGrpDomain.Source.TableName;
            grdTableStyle.GridLineColor = Color.Black;
            grdTableStyle.AllowSorting = true;
            grdTableStyle.RowHeadersVisible = false;
            this.cashierGrpDataGrid.TableStyles.Clear();
            this.cashierGrpDataGrid.ReadOnly = true;
            this.cashierGrpDataGrid.CaptionVisible = false;
            this.cashierGrpDataGrid.TableStyles.Add(grdTableStyle);
        }

        /// <summary>
        /// May be called from a worker thread, so the work is marshalled with Invoke when needed.
        /// </summary>
        private void UpdateMenuAndButtonsState()
        {
            if (this.InvokeRequired)
            {
                MethodInvoker updateMenuAndButtonsState = new MethodInvoker(this._UpdateMenuAndButtonsState);
                this.Invoke(updateMenuAndButtonsState);
            }
            else
            {
                this._UpdateMenuAndButtonsState();
            }
        }

        /// <summary>
        /// In the deleted view, add, modify and delete are disabled, and restore is enabled only
        /// when rows exist, so an empty deleted list leaves every action off. In the normal view,
        /// add is always on, delete and modify require rows, and restore is off. The toggle caption
        /// comes from resource 1401 or 1402 depending on the view.
        /// </summary>
        private void _UpdateMenuAndButtonsState()
        {
            Boolean sourceIsNotEmpty = this.showCashierGrpDomain.Source.Rows.Count != 0;
            if (this.deletedRecordsAreShown)
            {
                this.addButton.Enabled = false;
                this.addMenuItem.Enabled = false;
                this.deleteButton.Enabled = false;
                this.deleteMenuItem.Enabled = false;
                this.modifyButton.Enabled = false;
                this.modifyMenuItem.Enabled = false;

                String str1 =
                    UIResourceManager.GetString(1401);
                this.showHideDeletedButton.Text = str1;
                this.showHideDeletedRecordsMenuItem.Text = str1;

                this.restoreButton.Enabled = sourceIsNotEmpty;
                this.restoreMenuItem.Enabled = sourceIsNotEmpty;
            }
            else
            {
                this.addButton.Enabled = true;
                this.addMenuItem.Enabled = true;
                this.deleteButton.Enabled = sourceIsNotEmpty;
                this.deleteMenuItem.Enabled = sourceIsNotEmpty;
                this.modifyButton.Enabled = sourceIsNotEmpty;
                this.modifyMenuItem.Enabled = sourceIsNotEmpty;

                String str2 =
                    UIResourceManager.GetString(1402);
                this.showHideDeletedButton.Text = str2;
                this.showHideDeletedRecordsMenuItem.Text = str2;

                this.restoreButton.Enabled = false;
                this.restoreMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Lets worker threads read the grid position; Invoke returns an object, so the result is
        /// converted back to Int32.
        /// </summary>
        private Int32 GetCurrentCashierGrpId()
        {
            if (this.InvokeRequired)
            {
                Int32Delegate getCurrentCashierGrpId = new Int32Delegate(this._GetCurrentCashierGrpId);
                return Convert.ToInt32(this.Invoke(getCurrentCashierGrpId));
            }
            else
            {
                return this._GetCurrentCashierGrpId();
            }
        }

        /// <summary>
        /// The CurrencyManager for Source shares its position with the grid bound to that same
        /// source, so it yields the row the user selected. Returns -1 when there is no manager, no
        /// position or no current row view.
        /// </summary>
        private Int32 _GetCurrentCashierGrpId()
        {
            CurrencyManager currencyManager =
                (CurrencyManager)this.BindingContext[this.showCashierGrpDomain.Source];
            if (currencyManager == null || currencyManager.Position == -1)
            {
                return -1;
            }
            DataRowView row = (DataRowView)currencyManager.Current;
            Int32 id =
                row == null ?
                    -1 : Convert.ToInt32(row[this.showCashierGrpDomain.CashierGrpIdColumnName]);
            return id;
        }

        /// <summary>
        /// Each removal uses a new delegate, which matches the subscribed one because delegates
        /// compare by target and method. Clear runs after the handlers are detached.
        /// </summary>
        private void CashierGrpForm_Closing(Object sender, CancelEventArgs e)
        {
            this.mainDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(this.mainDomain_NeedToUpdateDBOperationInformation);
            this.cashierGrpDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(this.cashierGrpDomain_SourceUpdatingWasStarted);
            this.cashierGrpDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(this.cashierGrpDomain_SourceUpdatingWasFinished);
            this.cashierGrpDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(this.cashierGrpDomain_NeedToUpdateDBOperationInformation);
            this.cashierGrpDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(this.cashierGrpDomain_InterfaceNeedToUpdateSource);
            this.mainDomain.Clear();
        }

        private void CashierGrpForm_Load(Object sender, EventArgs e)
        {
            this.LoadData();
        }

        /// <summary>
        /// Double-click edits only in the not-deleted view and only for users who may modify.
        /// </summary>
        private void сashierGrpDataGrid_DoubleClick(Object sender, EventArgs e)
        {
            if (!this.deletedRecordsAreShown && this.cashierGrpDomain.IPermissions.MayModify)
            {
                this.ModifyRecord();
            }
        }

        /// <summary>
        /// Sums the widths of every column except the last, then sets the last column to the
        /// remaining width. For example, with one column, a grid 603 wide and a 17-pixel scrollbar,
        /// the loop adds nothing, index stays 0 and the width becomes 603 - 17 - 0 - 4 = 582.
        /// </summary>
        private void сashierGrpDataGrid_Resize(Object sender, EventArgs e)
        {
            Int32 index = 0;
            Int32 summaryWidth = 0;
            String tableName = this.showCashierGrpDomain.Source.TableName;
            for (; index < this.cashierGrpDataGrid.TableStyles[tableName].GridColumnStyles.Count - 1; index++)
            {
                summaryWidth +=
                    this.cashierGrpDataGrid.TableStyles[tableName].GridColumnStyles[index].Width;
            }
            this.cashierGrpDataGrid.TableStyles[tableName].GridColumnStyles[index].Width =
                this.cashierGrpDataGrid.Width - SystemInformation.VerticalScrollBarWidth - summaryWidth - 4;
        }

        /// <summary>
        /// Moves the current row to the row under the cursor, so context-menu actions apply to the
        /// clicked row; hits outside any row return -1 and leave the selection unchanged.
        /// </summary>
        private void сashierGrpDataGrid_MouseDown(Object sender, MouseEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            Int32 row = dataGrid.HitTest(e.X, e.Y).Row;
            if (row != -1)
            {
                dataGrid.CurrentRowIndex = row;
            }
        }

        /// <summary>
        /// The buttons and the context-menu items share the same action methods, so both paths
        /// behave identically.
        /// </summary>
        private void addButton_Click(Object sender, EventArgs e)
        {
            this.AddRecord();
        }

        private void deleteButton_Click(Object sender, EventArgs e)
        {
            this.DeleteRecord();
        }

        private void modifyButton_Click(Object sender, EventArgs e)
        {
            this.ModifyRecord();
        }

        private void showHideDeletedButton_Click(Object sender, EventArgs e)
        {
            this.ShowHideDeletedRecords();
        }

        private void restoreButton_Click(Object sender, EventArgs e)
        {
            this.RestoreRecord();
        }

        private void addMenuItem_Click(Object sender, EventArgs e)
        {
            this.AddRecord();
        }

        private void deleteMenuItem_Click(Object sender, EventArgs e)
        {
            this.DeleteRecord();
        }

        private void modifyMenuItem_Click(Object sender, EventArgs e)
        {
            this.ModifyRecord();
        }

        private void showHideDeletedRecordsMenuItem_Click(Object sender, EventArgs e)
        {
            this.ShowHideDeletedRecords();
        }

        private void restoreMenuItem_Click(Object sender, EventArgs e)
        {
            this.RestoreRecord();
        }

        /// <summary>
        /// Forwards the main domain's progress message to the splash.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation
            (Object sender, InfoEventArgs info)
        {
            this.splash.SetText(info.message);
        }

        /// <summary>
        /// The domain may raise this event from a worker thread, so the grid is unbound through a
        /// blocking Invoke on the UI thread.
        /// </summary>
        private void cashierGrpDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker processBeginningUpdatingCashierGrpSource =
                new MethodInvoker(this.ProcessBeginningUpdatingCashierGrpSource);
            this.Invoke(processBeginningUpdatingCashierGrpSource);
        }

        private void cashierGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker processEndingUpdatingCashierGrpSource =
                new MethodInvoker(this.ProcessEndingUpdatingCashierGrpSource);
            this.Invoke(processEndingUpdatingCashierGrpSource);
        }

        /// <summary>
        /// UpdateCashierGrpSource touches controls, so it is marshalled to the UI thread.
        /// </summary>
        private void cashierGrpDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker updateCashierGrpSource =
                new MethodInvoker(this.UpdateCashierGrpSource);
            this.Invoke(updateCashierGrpSource);
        }

        private void cashierGrpDomain_NeedToUpdateDBOperationInformation
            (Object sender, InfoEventArgs info)
        {
            this.splash.SetText(info.message);
        }

        /// <summary>
        /// KeyPreview is on, so Enter anywhere in the form opens the editor, under the same view
        /// and permission conditions as a double-click.
        /// </summary>
        private void CashierGrpForm_KeyDown(Object sender, KeyEventArgs e)
        {
            if (!this.deletedRecordsAreShown &&
                this.cashierGrpDomain.IPermissions.MayModify &&
                e.KeyCode == Keys.Return)
            {
                this.ModifyRecord();
            }
        }

        /// <summary>
        /// A disabled-column value of exactly 1 gives the row image 1; any other value, such as 0,
        /// gives image 0.
        /// </summary>
        private void сashierGrpNameColumn_PaintRow(Object sender, PaintRowEventArgs e)
        {
            DataRow currentRow = e.Row;
            Boolean rowIsDisabled =
                Convert.ToInt32(currentRow[this.showCashierGrpDomain.CashierGrpDisabledColumnName]) == 1;
            Image image = rowIsDisabled ? this.imageList.Images[1] : this.imageList.Images[0];
            e.Icon = image;
        }

        /// <summary>
        /// Delegate type that lets Invoke return the current id from the UI thread.
        /// </summary>
        private delegate Int32 Int32Delegate();
    }
}
