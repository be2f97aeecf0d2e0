/*
 * Lists the halls for an optional area id in a read-only grid and lets the user add, modify,
 * delete and restore halls or switch to viewing deleted ones, with each action shown or hidden by
 * the hall domain's permissions. Loading and deleting run on thread-pool threads through
 * MethodInvoker.BeginInvoke while a splash is shown, and anything that touches controls from there
 * is marshalled back with Invoke. Domain events detach the BindingSource before a source refresh
 * and reattach it afterwards. The deletedRecordsAreShown flag and currentSareaId are shared state
 * that decide which data is loaded and which actions are enabled. Handlers subscribed in the
 * constructor are removed on Closing, and mainDomain.Clear is called after that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Form that talks to the data only through the three domain interfaces taken in the
    /// constructor; add, modify and restore go through the modal UpdateHallForm dialog, delete goes
    /// straight to the update domain.
    /// </summary>
    public class HallForm : Form
    {
        IContainer components = null;
        GroupBox actionGroupBox = null;
        Button modifyButton = null;
        Button restoreButton = null;
        Button showHideDeletedButton = null;
        Button deleteButton = null;
        Button addButton = null;
        GroupBox infoGroupBox = null;
        ContextMenu contextMenu = null;
        MenuItem addMenuItem = null;
        MenuItem deleteMenuItem = null;
        MenuItem modifyMenuItem = null;
        MenuItem sDeptActionSeparatorMenuItem = null;
        MenuItem showHideDeletedRecordsMenuItem = null;
        DataGridView dgvHalls = null;
        BindingSource bsHall = null;
        DataGridViewTextBoxColumn HallIdColumn = null;
        DataGridViewTextBoxColumn HallNameColumn = null;
        MenuItem restoreMenuItem = null;
        IHallFormDomain mainDomain = null;
        IHallFormHallDomain hallDomain = null;
        IHallFormShowHallDomain showHallDomain = null;
        /// <summary>
        /// Passed unchanged, including null, to every load and UpdateSource call; SetSareaId is the
        /// only way to change it after construction.
        /// </summary>
        int? currentSareaId;
        /// <summary>
        /// Selects LoadDeletedData or LoadNotDeletedData and which actions are enabled; also blocks
        /// Enter and double-click from opening the modify dialog.
        /// </summary>
        private bool deletedRecordsAreShown;
        Splash splash = null;

        /// <summary>
        /// Lets a worker thread run _GetCurrentHallId on the UI thread through Control.Invoke and
        /// get back its nullable result.
        /// </summary>
        delegate int? GetIdDelegate();

        /// <summary>
        /// InitializeComponent must run first because TuneUIControls and ApplyRights work on the
        /// created controls, and TuneUIControls also needs showHallDomain for the column names; no
        /// data is loaded until the Load event.
        /// </summary>
        public HallForm(IHallFormDomain mainDomain, int? sareaId)
        {
            InitializeComponent();

            this.mainDomain = mainDomain;
            mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
            
            this.hallDomain = mainDomain.IHallDomain;
            hallDomain.SourceUpdatingWasStarted += new MethodInvoker(hallDomain_SourceUpdatingWasStarted);
            hallDomain.SourceUpdatingWasFinished += new MethodInvoker(hallDomain_SourceUpdatingWasFinished);
            hallDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(hallDomain_NeedToUpdateDBOperationInformation);
            hallDomain.InterfaceNeedToUpdateSource += new MethodInvoker(hallDomain_InterfaceNeedToUpdateSource);

            this.showHallDomain = hallDomain.IShowDomain;

            splash = new Splash(this);
            deletedRecordsAreShown = false;

            this.currentSareaId = sareaId;

            TuneUIControls();
            ApplyRights();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Required method for Designer support.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.modifyButton = new System.Windows.Forms.Button();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.dgvHalls = new System.Windows.Forms.DataGridView();
            this.HallIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.HallNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.bsHall = new System.Windows.Forms.BindingSource(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHalls)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsHall)).BeginInit();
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
            this.actionGroupBox.Size = new System.Drawing.Size(574, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            // 
            // modifyButton
            // 
            this.modifyButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.modifyButton.Location = new System.Drawing.Point(173, 21);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(78, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new System.EventHandler(modifyButton_Click);
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.restoreButton.Location = new System.Drawing.Point(431, 21);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(135, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.showHideDeletedButton.Location = new System.Drawing.Point(273, 21);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new System.Drawing.Size(152, 23);
            this.showHideDeletedButton.TabIndex = 3;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click += new System.EventHandler(showHideDeletedButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deleteButton.Location = new System.Drawing.Point(93, 21);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(75, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new System.EventHandler(deleteButton_Click);
            // 
            // addButton
            // 
            this.addButton.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.addButton.Location = new System.Drawing.Point(13, 21);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(addButton_Click);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.dgvHalls);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(574, 319);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // dgvHalls
            // 
            this.dgvHalls.AllowUserToAddRows = false;
            this.dgvHalls.AllowUserToDeleteRows = false;
            this.dgvHalls.AllowUserToOrderColumns = true;
            this.dgvHalls.AllowUserToResizeRows = false;
            this.dgvHalls.AutoGenerateColumns = false;
            this.dgvHalls.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvHalls.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.HallIdColumn,
            this.HallNameColumn});
            this.dgvHalls.DataSource = this.bsHall;
            this.dgvHalls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvHalls.Location = new System.Drawing.Point(3, 16);
            this.dgvHalls.MultiSelect = false;
            this.dgvHalls.Name = "dgvHalls";
            this.dgvHalls.ReadOnly = true;
            this.dgvHalls.RowHeadersVisible = false;
            this.dgvHalls.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvHalls.ShowCellErrors = false;
            this.dgvHalls.ShowCellToolTips = false;
            this.dgvHalls.ShowEditingIcon = false;
            this.dgvHalls.ShowRowErrors = false;
            this.dgvHalls.Size = new System.Drawing.Size(568, 300);
            this.dgvHalls.TabIndex = 0;
            this.dgvHalls.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgvHalls_MouseDoubleClick);
            // 
            // HallIdColumn
            // 
            this.HallIdColumn.HeaderText = "Номер зала";
            this.HallIdColumn.Name = "HallIdColumn";
            this.HallIdColumn.ReadOnly = true;
            this.HallIdColumn.Width = 150;
            // 
            // HallNameColumn
            // 
            this.HallNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.HallNameColumn.HeaderText = "Название зала";
            this.HallNameColumn.Name = "HallNameColumn";
            this.HallNameColumn.ReadOnly = true;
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
            this.deleteMenuItem.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // modifyMenuItem
            // 
            this.modifyMenuItem.Index = 2;
            this.modifyMenuItem.Text = "Изменить";
            this.modifyMenuItem.Click += new System.EventHandler(this.modifyButton_Click);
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
            // HallForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(582, 380);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(580, 200);
            this.Name = "HallForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Залы";
            this.Load += new System.EventHandler(this.HallForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.HallForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HallForm_KeyDown);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvHalls)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsHall)).EndInit();
            this.ResumeLayout(false);

        }

        #region private callback methods

        /// <summary>
        /// Runs on the UI thread because hallDomain_InterfaceNeedToUpdateSource invokes it; button
        /// states are refreshed only when UpdateSource reports true.
        /// </summary>
        void UpdateHallSource()
        {
            if (showHallDomain.UpdateSource(currentSareaId))
            {
                UpdateMenuAndButtonsState();
            }
        }

        /// <summary>
        /// Unbinds the grid while the domain rebuilds its source, so the grid does not read the
        /// table mid-change; while unbound, _GetCurrentHallId returns null.
        /// </summary>
        void ProcessBeginningUpdatingHallSource()
        {
            bsHall.DataSource = null;
        }

        /// <summary>
        /// Rebinds to whatever table showHallDomain.Source holds once the refresh is done.
        /// </summary>
        void ProcessEndingUpdatingHallSource()
        {
            bsHall.DataSource = showHallDomain.Source;
        }

        #endregion

        #region private UI-independent methods

        /// <summary>
        /// Opens the dialog in Add mode with no hall id; the dialog result is not used here and the
        /// grid is not reloaded by this method.
        /// </summary>
        void AddRecord()
        {
            try
            {
                UpdateHallForm dlg = new UpdateHallForm(this, mainDomain.IUpdateHallFormDomain, UserActionType.Add, null);
                dlg.ShowInTaskbar = false;
                DialogResult result = dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                string msg = UIResourceManager.GetString("FailedToAddHall");
                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
        }

        /// <summary>
        /// The selection check runs on the calling thread so the information message appears before
        /// any background work; the delete itself then runs asynchronously so the splash can update
        /// while the UI stays responsive.
        /// </summary>
        void DeleteRecord()
        {
            if (!GetCurrentHallId().HasValue)
            {
                string msg = UIResourceManager.GetString("SelectHall");
                SAMessage.ShowInformation(this, msg);
                return;
            }

            MethodInvoker del = new MethodInvoker(_DeleteRecord);
            del.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so GetCurrentHallId marshals the read of the selected row
        /// to the UI thread; Delete is followed by mainDomain.Save, and no confirmation is asked.
        /// Server policy rejections are shown as warnings, any other failure as an error.
        /// </summary>
        void _DeleteRecord()
        {
            try
            {
                splash.Show();
                int hallId = (int)GetCurrentHallId();
                IHallFormUpdateHallDomain updateDomain = hallDomain.IUpdateDomain;
                updateDomain.Delete(hallId);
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
                string msg = UIResourceManager.GetString("FailedToDeleteHall");
                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Runs on the UI thread and opens the dialog modally in Modify mode for the selected id;
        /// with nothing selected only the SelectHall message is shown.
        /// </summary>
        void ModifyRecord()
        {
            try
            {
                int? hallId = GetCurrentHallId();
                if (!hallId.HasValue)
                {
                    string msg = UIResourceManager.GetString("SelectHall");
                    SAMessage.ShowInformation(this, msg);
                    return;
                }

                UpdateHallForm dlg = new UpdateHallForm(this, mainDomain.IUpdateHallFormDomain,
                    UserActionType.Modify, hallId.Value);
                dlg.ShowInTaskbar = false;
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                string msg = UIResourceManager.GetString("FailedToModifyHallData");
                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
        }

        /// <summary>
        /// The flag is flipped before the reload so _LoadData picks the matching query; button
        /// texts change only after the load calls UpdateMenuAndButtonsState.
        /// </summary>
        void ShowHideDeletedRecords()
        {
            deletedRecordsAreShown = !deletedRecordsAreShown;
            LoadData();
        }

        /// <summary>
        /// Same flow as ModifyRecord but in Restore mode; it is reachable only while deleted
        /// records are shown, because restore is enabled only in that view.
        /// </summary>
        void RestoreRecord()
        {
            try
            {
                int? hallId = GetCurrentHallId();
                if (!hallId.HasValue)
                {
                    string msg = UIResourceManager.GetString("SelectHall");
                    SAMessage.ShowInformation(this, msg);
                    return;
                }

                UpdateHallForm dlg = new UpdateHallForm(this, mainDomain.IUpdateHallFormDomain,
                    UserActionType.Restore, hallId.Value);
                dlg.ShowInTaskbar = false;
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                string msg = UIResourceManager.GetString("FailedToRestoreHall");
                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
        }

        /// <summary>
        /// Lets the owner switch the form to another area; the reload is asynchronous, so the grid
        /// changes after this returns.
        /// </summary>
        public void SetSareaId(int? sareaId)
        {
            currentSareaId = sareaId;
            LoadData();
        }

        /// <summary>
        /// _LoadData calls this from a worker thread, so it has to marshal; UpdateHallSource
        /// already runs on the UI thread and takes the direct path.
        /// </summary>
        void UpdateMenuAndButtonsState()
        {
            if (InvokeRequired)
            {
                MethodInvoker del = new MethodInvoker(_UpdateMenuAndButtonsState);
                Invoke(del);
                return;
            }

            _UpdateMenuAndButtonsState();
        }

        /// <summary>
        /// enableAll is true when the current source has rows. For example, the deleted view with 0
        /// rows disables everything but the toggle, and the normal view with 3 rows enables add,
        /// delete and modify and disables restore. This only sets Enabled; Visible comes from
        /// ApplyRights.
        /// </summary>
        void _UpdateMenuAndButtonsState()
        {
            bool enableAll = showHallDomain.Source.Rows.Count > 0;
            string strMsg;
            if (deletedRecordsAreShown)
            {
                addButton.Enabled = false;
                addMenuItem.Enabled = false;

                deleteButton.Enabled = false;
                deleteMenuItem.Enabled = false;

                modifyButton.Enabled = false;
                modifyMenuItem.Enabled = false;

                strMsg = UIResourceManager.GetString("HideDeletedPosts");
                showHideDeletedButton.Text = strMsg;
                showHideDeletedRecordsMenuItem.Text = strMsg;

                restoreButton.Enabled = enableAll;
                restoreMenuItem.Enabled = enableAll;
            }
            else
            {
                addButton.Enabled = true;
                addMenuItem.Enabled = true;

                deleteButton.Enabled = enableAll;
                deleteMenuItem.Enabled = enableAll;

                modifyButton.Enabled = enableAll;
                modifyMenuItem.Enabled = enableAll;

                strMsg = UIResourceManager.GetString("ShowDeletedPosts");
                showHideDeletedButton.Text = strMsg;
                showHideDeletedRecordsMenuItem.Text = strMsg;

                restoreButton.Enabled = false;
                restoreMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Binds the two designer columns to the domain's column names; with AutoGenerateColumns
        /// off, other columns in the source stay hidden.
        /// </summary>
        void TuneUIControls()
        {
            HallIdColumn.DataPropertyName = showHallDomain.HallIdColumnName;
            HallNameColumn.DataPropertyName = showHallDomain.HallNameColumnName;

            dgvHalls.AutoGenerateColumns = false;
            dgvHalls.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
            dgvHalls.RowTemplate.Height = 18;

            dgvHalls.ContextMenu = contextMenu;
        }

        /// <summary>
        /// Sets visibility, not enablement. For example, with only MayCreate the add items show and
        /// the separator is hidden because there is nothing from the browse/restore group after it.
        /// With no rights at all the context menu is removed and the whole action group hidden.
        /// </summary>
        void ApplyRights()
        {
            IPermissions permissions = hallDomain.IPermissions;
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

            if (!(mayCreate || mayModify || mayDelete || mayBrowseDeleted || mayRestore))
            {
                dgvHalls.ContextMenu = null;
                actionGroupBox.Visible = false;
            }

            if ((mayCreate | mayModify | mayDelete) && (mayBrowseDeleted | mayRestore))
            {
                sDeptActionSeparatorMenuItem.Visible = true;
            }
            else
            {
                sDeptActionSeparatorMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Returns at once; the query, the splash and the button refresh happen on a thread-pool
        /// thread.
        /// </summary>
        void LoadData()
        {
            MethodInvoker del = new MethodInvoker(_LoadData);
            del.BeginInvoke(null, null);
        }

        /// <summary>
        /// Any exception from either load is shown and logged with the default message, and the
        /// splash is hidden in every case.
        /// </summary>
        void _LoadData()
        {
            try
            {
                splash.Show();
                if (deletedRecordsAreShown)
                {
                    showHallDomain.LoadDeletedData(currentSareaId);
                }
                else
                {
                    showHallDomain.LoadNotDeletedData(currentSareaId);
                }
                UpdateMenuAndButtonsState();
            }
            catch (Exception ex)
            {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, ex);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Safe to call from either thread: a worker thread is routed through Invoke so the
        /// BindingSource is read only on the UI thread.
        /// </summary>
        int? GetCurrentHallId()
        {
            if (InvokeRequired)
            {
                GetIdDelegate del = new GetIdDelegate(_GetCurrentHallId);
                return (int?)Invoke(del);
            }

            return _GetCurrentHallId();
        }

        /// <summary>
        /// Returns null when there is no current row, for example with an empty source or while the
        /// source is unbound during a refresh; otherwise the id column is unboxed as int.
        /// </summary>
        int? _GetCurrentHallId()
        {
            if (bsHall.Current == null)
            {
                return null;
            }

            DataRowView row = (DataRowView)bsHall.Current;
            int hallId = (int)row[showHallDomain.HallIdColumnName];
            return hallId;
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Starts the first asynchronous load once the form is shown.
        /// </summary>
        void HallForm_Load(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Removing a new delegate instance works because delegates compare equal by target and
        /// method; unsubscribing first keeps the domains from calling back into this form during or
        /// after Clear.
        /// </summary>
        void HallForm_Closing(object sender, CancelEventArgs e)
        {
            mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
            hallDomain.SourceUpdatingWasStarted -= new MethodInvoker(hallDomain_SourceUpdatingWasStarted);
            hallDomain.SourceUpdatingWasFinished -= new MethodInvoker(hallDomain_SourceUpdatingWasFinished);
            hallDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(hallDomain_NeedToUpdateDBOperationInformation);
            hallDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(hallDomain_InterfaceNeedToUpdateSource);
            mainDomain.Clear();
        }

        /// <summary>
        /// KeyPreview is on, so Enter reaches this handler even when the grid has focus; the checks
        /// match the double-click path.
        /// </summary>
        void HallForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (!deletedRecordsAreShown && hallDomain.IPermissions.MayModify && e.KeyCode == Keys.Enter)
            {
                ModifyRecord();
            }
        }

        void dgvHalls_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!deletedRecordsAreShown && hallDomain.IPermissions.MayModify)
            {
                ModifyRecord();
            }
        }

        void addButton_Click(object sender, EventArgs e)
        {
            AddRecord();
        }

        void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteRecord();
        }

        void modifyButton_Click(object sender, EventArgs e)
        {
            ModifyRecord();
        }

        void showHideDeletedButton_Click(object sender, EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        void restoreButton_Click(object sender, EventArgs e)
        {
            RestoreRecord();
        }

        void addMenuItem_Click(object sender, EventArgs e)
        {
            AddRecord();
        }

        void deleteMenuItem_Click(object sender, EventArgs e)
        {
            DeleteRecord();
        }

        void modifyMenuItem_Click(object sender, EventArgs e)
        {
            ModifyRecord();
        }

        void showHideDeletedRecordsMenuItem_Click(object sender, EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        void restoreMenuItem_Click(object sender, EventArgs e)
        {
            RestoreRecord();
        }

        /// <summary>
        /// Both DB-information handlers only pass the message on to the splash.
        /// </summary>
        void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Invoke blocks the raising thread until the grid is unbound, so the domain cannot change
        /// the source while the grid still reads it.
        /// </summary>
        void hallDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker del = new MethodInvoker(ProcessBeginningUpdatingHallSource);
            Invoke(del);
        }

        void hallDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker del = new MethodInvoker(ProcessEndingUpdatingHallSource);
            Invoke(del);
        }

        void hallDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Marshals the refresh request to the UI thread, where UpdateHallSource calls into the
        /// domain and updates the buttons.
        /// </summary>
        void hallDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker del = new MethodInvoker(UpdateHallSource);
            Invoke(del);
        }

        #endregion
    }
}
