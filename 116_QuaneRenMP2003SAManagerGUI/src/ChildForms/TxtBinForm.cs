/*
 * Lists records from a domain-supplied table in a read-only grid and lets the user add, edit,
 * delete and restore records, or switch between deleted and non-deleted records. The constructor
 * takes three domain interfaces from the one it is given, subscribes to their events, binds the
 * grid columns and applies permissions; the Load event starts the first background load. Loading
 * and deletion run on thread-pool threads. The domain's source-update events are marshalled back
 * to the UI thread to detach and reattach the BindingSource. Add, edit and restore open a modal
 * UpdateTxtBinForm. The deletedRecordsAreShown flag decides which data set is loaded and which
 * actions are enabled.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public class TxtBinForm : Form
    {
        #region Nested Types

        /// <summary>
        /// Returns the selected id or null; it is needed because Control.Invoke takes a delegate,
        /// and MethodInvoker cannot return a value.
        /// </summary>
        delegate Int32? GetIdDelegate();

        #endregion

        #region Designer Fields

        private System.ComponentModel.IContainer components;
        private GroupBox actionGroupBox;
        private Button modifyButton;
        private Button restoreButton;
        private Button showHideDeletedButton;
        private Button deleteButton;
        private Button addButton;
        private GroupBox infoGroupBox;
        private ContextMenu contextMenu;
        private MenuItem addMenuItem;
        private MenuItem deleteMenuItem;
        private MenuItem modifyMenuItem;
        private MenuItem sDeptActionSeparatorMenuItem;
        private MenuItem showHideDeletedRecordsMenuItem;
        private DataGridView dgvTxtBin;
        private BindingSource bsTxtBin;
        private DataGridViewTextBoxColumn TxtBinIdColumn;
        private DataGridViewTextBoxColumn TxtBinTextColumn;
        private DataGridViewTextBoxColumn TxtBinClsColumn;
        private MenuItem restoreMenuItem;

        #endregion

        #region Private Fields

        /// <summary>
        /// Root domain given to the constructor; it supplies the other two domain objects and the
        /// update-form domain, and its Save and Clear are called after a delete and on closing.
        /// </summary>
        private ITxtBinFormDomain mainDomain;
        /// <summary>
        /// Raises the source-update and progress-message events, and exposes the permissions and
        /// the update domain used for deletion.
        /// </summary>
        private ITxtBinFormTxtBinDomain txtBinDomain;
        /// <summary>
        /// Holds the table the grid shows (Source) and the column names used both to bind columns
        /// and to read the id from a row.
        /// </summary>
        private ITxtBinFormShowTxtBinDomain showTxtBinDomain;

        /// <summary>
        /// True while the grid lists deleted records; only ShowHideDeletedRecords flips it, and it
        /// picks the load method in _LoadData and the enabled actions.
        /// </summary>
        private Boolean deletedRecordsAreShown;
        /// <summary>
        /// Progress overlay shown from background threads during load and delete; the domains'
        /// operation-information events replace its text.
        /// </summary>
        private Splash splash;
        #endregion

        #region Constructors and Destructors

        public TxtBinForm(ITxtBinFormDomain mainDomain)
        {
            InitializeComponent();

            this.mainDomain = mainDomain;
            // Subscriptions are made before anything loads, so the first load's start and finish
            // events already reach the form; TxtBinForm_Closing removes each of them.
            this.mainDomain.NeedToUpdateDBOperationInformation
                += this.mainDomain_NeedToUpdateDBOperationInformation;
            this.txtBinDomain = this.mainDomain.ITxtBinDomain;
            this.txtBinDomain.SourceUpdatingWasStarted
                += this.txtBinDomain_SourceUpdatingWasStarted;
            this.txtBinDomain.SourceUpdatingWasFinished
                += this.txtBinDomain_SourceUpdatingWasFinished;
            this.txtBinDomain.NeedToUpdateDBOperationInformation
                += this.txtBinDomain_NeedToUpdateDBOperationInformation;
            this.txtBinDomain.InterfaceNeedToUpdateSource
                += this.txtBinDomain_InterfaceNeedToUpdateSource;
            this.showTxtBinDomain = this.txtBinDomain.IShowDomain;

            this.splash = new Splash(this);
            this.deletedRecordsAreShown = false;
            // TuneUIControls reads column names from showTxtBinDomain, so it must run after that
            // field is assigned.
            TuneUIControls();
            ApplyRights();
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TxtBinForm));
            this.actionGroupBox = new GroupBox();
            this.modifyButton = new Button();
            this.restoreButton = new Button();
            this.showHideDeletedButton = new Button();
            this.deleteButton = new Button();
            this.addButton = new Button();
            this.infoGroupBox = new GroupBox();
            this.dgvTxtBin = new DataGridView();
            this.TxtBinIdColumn = new DataGridViewTextBoxColumn();
            this.TxtBinTextColumn = new DataGridViewTextBoxColumn();
            this.TxtBinClsColumn = new DataGridViewTextBoxColumn();
            this.bsTxtBin = new BindingSource(this.components);
            this.contextMenu = new ContextMenu();
            this.addMenuItem = new MenuItem();
            this.deleteMenuItem = new MenuItem();
            this.modifyMenuItem = new MenuItem();
            this.sDeptActionSeparatorMenuItem = new MenuItem();
            this.showHideDeletedRecordsMenuItem = new MenuItem();
            this.restoreMenuItem = new MenuItem();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTxtBin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsTxtBin)).BeginInit();
            this.SuspendLayout();
            //
            // actionGroupBox
            //
            this.actionGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new Point(4, 319);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new Size(556, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            //
            // modifyButton
            //
            this.modifyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.modifyButton.FlatStyle = FlatStyle.Flat;
            this.modifyButton.ImeMode = ImeMode.NoControl;
            this.modifyButton.Location = new Point(173, 21);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new Size(78, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new EventHandler(this.modifyButton_Click);
            //
            // restoreButton
            //
            this.restoreButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.restoreButton.FlatStyle = FlatStyle.Flat;
            this.restoreButton.ImeMode = ImeMode.NoControl;
            this.restoreButton.Location = new Point(433, 21);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new Size(102, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new EventHandler(this.restoreButton_Click);
            //
            // showHideDeletedButton
            //
            this.showHideDeletedButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.showHideDeletedButton.FlatStyle = FlatStyle.Flat;
            this.showHideDeletedButton.ImeMode = ImeMode.NoControl;
            this.showHideDeletedButton.Location = new Point(299, 21);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new Size(128, 23);
            this.showHideDeletedButton.TabIndex = 3;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click += new EventHandler(this.showHideDeletedButton_Click);
            //
            // deleteButton
            //
            this.deleteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.deleteButton.FlatStyle = FlatStyle.Flat;
            this.deleteButton.ImeMode = ImeMode.NoControl;
            this.deleteButton.Location = new Point(93, 21);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new Size(75, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            //
            // addButton
            //
            this.addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.addButton.FlatStyle = FlatStyle.Flat;
            this.addButton.ImeMode = ImeMode.NoControl;
            this.addButton.Location = new Point(13, 21);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new EventHandler(this.addButton_Click);
            //
            // infoGroupBox
            //
            this.infoGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.infoGroupBox.Controls.Add(this.dgvTxtBin);
            this.infoGroupBox.Location = new Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new Size(556, 319);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            //
            // dgvTxtBin
            //
            this.dgvTxtBin.AllowUserToAddRows = false;
            this.dgvTxtBin.AllowUserToDeleteRows = false;
            this.dgvTxtBin.AllowUserToOrderColumns = true;
            this.dgvTxtBin.AllowUserToResizeRows = false;
            this.dgvTxtBin.AutoGenerateColumns = false;
            this.dgvTxtBin.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTxtBin.Columns.AddRange(new DataGridViewColumn[] {
                this.TxtBinIdColumn,
                this.TxtBinTextColumn,
                this.TxtBinClsColumn});
            this.dgvTxtBin.DataSource = this.bsTxtBin;
            this.dgvTxtBin.Dock = DockStyle.Fill;
            this.dgvTxtBin.Location = new Point(3, 16);
            this.dgvTxtBin.MultiSelect = false;
            this.dgvTxtBin.Name = "dgvTxtBin";
            this.dgvTxtBin.ReadOnly = true;
            this.dgvTxtBin.RowHeadersVisible = false;
            this.dgvTxtBin.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvTxtBin.ShowCellErrors = false;
            this.dgvTxtBin.ShowCellToolTips = false;
            this.dgvTxtBin.ShowEditingIcon = false;
            this.dgvTxtBin.ShowRowErrors = false;
            this.dgvTxtBin.Size = new Size(550, 300);
            this.dgvTxtBin.TabIndex = 0;
            this.dgvTxtBin.MouseDoubleClick += new MouseEventHandler(this.dgvTxtBin_MouseDoubleClick);
            this.dgvTxtBin.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvTxtBin_CellFormatting);
            //
            // TxtBinIdColumn
            //
            this.TxtBinIdColumn.HeaderText = "Код";
            this.TxtBinIdColumn.Name = "TxtBinIdColumn";
            this.TxtBinIdColumn.ReadOnly = true;
            this.TxtBinIdColumn.Width = 30;
            //
            // TxtBinTextColumn
            //
            this.TxtBinTextColumn.HeaderText = "Текст основания";
            this.TxtBinTextColumn.Name = "TxtBinTextColumn";
            this.TxtBinTextColumn.ReadOnly = true;
            this.TxtBinTextColumn.Width = 200;
            //
            // TxtBinClsColumn
            //
            this.TxtBinClsColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.TxtBinClsColumn.HeaderText = "Тип операции";
            this.TxtBinClsColumn.Name = "TxtBinClsColumn";
            this.TxtBinClsColumn.ReadOnly = true;
            //
            // contextMenu
            //
            this.contextMenu.MenuItems.AddRange(new MenuItem[] {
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
            this.addMenuItem.Click += new EventHandler(this.addMenuItem_Click);
            //
            // deleteMenuItem
            //
            this.deleteMenuItem.Index = 1;
            this.deleteMenuItem.Text = "Удалить";
            this.deleteMenuItem.Click += new EventHandler(this.deleteButton_Click);
            //
            // modifyMenuItem
            //
            this.modifyMenuItem.Index = 2;
            this.modifyMenuItem.Text = "Изменить";
            this.modifyMenuItem.Click += new EventHandler(this.modifyButton_Click);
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
            this.showHideDeletedRecordsMenuItem.Click += new EventHandler(this.showHideDeletedRecordsMenuItem_Click);
            //
            // restoreMenuItem
            //
            this.restoreMenuItem.Index = 5;
            this.restoreMenuItem.Text = "Восстановить";
            this.restoreMenuItem.Click += new EventHandler(this.restoreMenuItem_Click);
            //
            // TxtBinForm
            //
            this.AutoScaleBaseSize = new Size(5, 13);
            this.ClientSize = new Size(564, 380);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new Size(535, 200);
            this.Name = "TxtBinForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Основания операций";
            this.Load += new EventHandler(this.TxtBinForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TxtBinForm_Closing);
            this.KeyDown += new KeyEventHandler(this.TxtBinForm_KeyDown);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTxtBin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsTxtBin)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on the UI thread when the domain asks for it; button and menu states are recomputed
        /// only when UpdateSource reports a change.
        /// </summary>
        private void UpdateTxtBinSource()
        {
            Boolean txtBinSourceChanged = this.showTxtBinDomain.UpdateSource();
            if (txtBinSourceChanged) {
                UpdateMenuAndButtonsState();
            }
        }

        private void ProcessBeginningUpdatingTxtBinSource()
        {
            // Detaching the source before the domain rewrites the table keeps the grid from
            // reading it mid-change; ProcessEndingUpdatingTxtBinSource reattaches it.
            this.bsTxtBin.DataSource = null;
        }

        private void ProcessEndingUpdatingTxtBinSource()
        {
            this.bsTxtBin.DataSource = this.showTxtBinDomain.Source;
        }

        private void AddRecord()
        {
            try {
                // The id -1 is passed because an added record has no existing id yet.
                UpdateTxtBinForm form = new UpdateTxtBinForm(
                    this,
                    this.mainDomain.IUpdateTxtBinFormDomain,
                    UserActionType.Add,
                    -1);
                form.ShowInTaskbar = false;
                form.ShowDialog();
            }
            catch (Exception exc) {
                String errorMessage = UIResourceManager.GetString(6552);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, exc);
            }
        }

        private void DeleteRecord()
        {
            // Checked on the UI thread before going asynchronous, so an empty selection shows a
            // message instead of starting a background delete.
            if (!this.GetCurrentTxtBinId().HasValue) {
                String info = UIResourceManager.GetString(6553);
                SAMessage.ShowInformation(this, info);
                return;
            }

            // BeginInvoke on the delegate runs _DeleteRecord on a thread-pool thread, so the form
            // stays responsive while the splash is shown.
            MethodInvoker method = new MethodInvoker(this._DeleteRecord);
            method.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs off the UI thread: it reads the id through the marshalling GetCurrentTxtBinId,
        /// deletes through the update domain, then persists with mainDomain.Save. A
        /// ServerPolicyException is shown as a policy warning, and any other exception as an
        /// application error.
        /// </summary>
        private void _DeleteRecord()
        {
            try {
                this.splash.Show();
                Int32 currentTxtBinId = this.GetCurrentTxtBinId().Value;
                ITxtBinFormUpdateTxtBinDomain updateTxtBinDomain = this.txtBinDomain.IUpdateDomain;
                updateTxtBinDomain.Delete(currentTxtBinId);

                this.mainDomain.Save();
            }
            catch (ServerPolicyException spe) {
                this.splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, spe);
            }
            catch (Exception exc) {
                this.splash.Hide();
                String errorMessage = UIResourceManager.GetString(6554);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, exc);
            }
            finally {
                this.splash.Hide();
            }
        }

        /// <summary>
        /// Opens the edit dialog for the selected id; with no selection it shows a message and
        /// returns. Exceptions from creating or showing the dialog are reported and not rethrown.
        /// </summary>
        private void ModifyRecord()
        {
            try {
                Int32? currentClientId = this.GetCurrentTxtBinId();
                if (!currentClientId.HasValue) {
                    String info = UIResourceManager.GetString(6553);
                    SAMessage.ShowInformation(this, info);
                    return;
                }

                UpdateTxtBinForm form = new UpdateTxtBinForm(
                    this,
                    this.mainDomain.IUpdateTxtBinFormDomain,
                    UserActionType.Edit,
                    currentClientId.Value);
                form.ShowInTaskbar = false;
                form.ShowDialog();
            }
            catch (Exception exc) {
                String errorMessage = UIResourceManager.GetString(6555);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, exc);
            }
        }

        private void ShowHideDeletedRecords()
        {
            this.deletedRecordsAreShown = !this.deletedRecordsAreShown;
            // Button texts and enablement follow in _LoadData through UpdateMenuAndButtonsState
            // once the new set has been loaded.
            LoadData();
        }

        /// <summary>
        /// Same flow as ModifyRecord but with UserActionType.Restore; the restore actions are
        /// enabled only while deleted records are shown.
        /// </summary>
        private void RestoreRecord()
        {
            try {
                Int32? currentClientId = this.GetCurrentTxtBinId();
                if (!currentClientId.HasValue) {
                    String info = UIResourceManager.GetString(6553);
                    SAMessage.ShowInformation(this, info);
                    return;
                }

                UpdateTxtBinForm form = new UpdateTxtBinForm(
                    this,
                    this.mainDomain.IUpdateTxtBinFormDomain,
                    UserActionType.Restore,
                    currentClientId.Value);
                form.ShowInTaskbar = false;
                form.ShowDialog();
            }
            catch (Exception exc) {
                String errorMessage = UIResourceManager.GetString(6556);
                SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, exc);
            }
        }

        /// <summary>
        /// Called both from the UI thread (UpdateTxtBinSource) and from the load thread
        /// (_LoadData). Invoke blocks the calling thread until the controls have been updated.
        /// </summary>
        private void UpdateMenuAndButtonsState()
        {
            if (this.InvokeRequired) {
                MethodInvoker method = new MethodInvoker(this._UpdateMenuAndButtonsState);
                this.Invoke(method);
            }
            else {
                this._UpdateMenuAndButtonsState();
            }
        }

        private void _UpdateMenuAndButtonsState()
        {
            // Editing actions need at least one row. With zero rows, restore stays off in the
            // deleted view, and only add stays on in the normal view.
            Boolean showEditingButtons = (this.showTxtBinDomain.Source.Rows.Count != 0);

            // These Enabled values are separate from the Visible values set by ApplyRights, so an
            // action hidden for lack of rights stays hidden whichever view is shown.
            if (this.deletedRecordsAreShown) {
                this.addButton.Enabled = false;
                this.addMenuItem.Enabled = false;
                this.deleteButton.Enabled = false;
                this.deleteMenuItem.Enabled = false;
                this.modifyButton.Enabled = false;
                this.modifyMenuItem.Enabled = false;

                String hideText = UIResourceManager.GetString(6550);
                this.showHideDeletedButton.Text = hideText;
                this.showHideDeletedRecordsMenuItem.Text = hideText;
                this.restoreButton.Enabled = showEditingButtons;
                this.restoreMenuItem.Enabled = showEditingButtons;

            }
            else {
                this.addButton.Enabled = true;
                this.addMenuItem.Enabled = true;
                this.deleteButton.Enabled = showEditingButtons;
                this.deleteMenuItem.Enabled = showEditingButtons;
                this.modifyButton.Enabled = showEditingButtons;
                this.modifyMenuItem.Enabled = showEditingButtons;

                String showText = UIResourceManager.GetString(6551);
                this.showHideDeletedButton.Text = showText;
                this.showHideDeletedRecordsMenuItem.Text = showText;
                this.restoreButton.Enabled = false;
                this.restoreMenuItem.Enabled = false;
            }
        }
        /// <summary>Установливает дополнительные настройки контролов
        /// </summary>
        private void TuneUIControls()
        {
            // DataPropertyName maps each designer column to a table column named by the domain;
            // with AutoGenerateColumns false, only these three columns appear.
            this.TxtBinIdColumn.DataPropertyName = this.showTxtBinDomain.TxtBinIdColumnName;
            this.TxtBinTextColumn.DataPropertyName = this.showTxtBinDomain.TxtBinTextColumnName;
            this.TxtBinClsColumn.DataPropertyName = this.showTxtBinDomain.TxtBinClsColumnName;

            this.dgvTxtBin.AutoGenerateColumns = false;
            this.dgvTxtBin.RowsDefaultCellStyle.SelectionBackColor = Consts.DataGridRowColor;
            this.dgvTxtBin.RowTemplate.Height = 18;
            this.dgvTxtBin.ContextMenu = this.contextMenu;
        }

        /// <summary>Применяет права пользователя на форму
        /// </summary>
        private void ApplyRights()
        {
            // Rights set only the visibility of actions, and only once, at construction;
            // enablement is handled separately by _UpdateMenuAndButtonsState.
            IPermissions permissions = this.txtBinDomain.IPermissions;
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

            // With no rights at all, both the context menu and the whole action box are removed.
            if (!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore) {
                this.dgvTxtBin.ContextMenu = null;
                this.actionGroupBox.Visible = false;
            }

            // The separator shows only when an item from each side of it can be visible; for
            // example, create rights alone leave it hidden.
            if ((mayCreate || mayModify || mayDelete) && (mayBrowseDeleted || mayRestore)) {
                this.sDeptActionSeparatorMenuItem.Visible = true;
            }
            else {
                this.sDeptActionSeparatorMenuItem.Visible = false;
            }
        }

        // async method
        private void LoadData()
        {
            // Returns at once; _LoadData runs on a thread-pool thread.
            MethodInvoker method = new MethodInvoker(this._LoadData);
            method.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs off the UI thread and calls the domain's load directly. The grid is rebound only
        /// through the domain's source-update events, whose handlers Invoke back to the UI thread.
        /// </summary>
        private void _LoadData()
        {
            try {
                this.splash.Show();
                if (this.deletedRecordsAreShown) {
                    this.showTxtBinDomain.LoadDeletedData();
                }
                else {
                    this.showTxtBinDomain.LoadNotDeletedData();
                }

                UpdateMenuAndButtonsState();
            }
            catch (Exception exc) {
                this.splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, exc);
            }
            finally {
                this.splash.Hide();
            }
        }

        /// <summary>
        /// Callable from any thread; off the UI thread it runs _GetCurrentTxtBinId through Invoke
        /// and unboxes the result as Int32?.
        /// </summary>
        private Int32? GetCurrentTxtBinId()
        {
            if (this.InvokeRequired) {
                GetIdDelegate method = new GetIdDelegate(this._GetCurrentTxtBinId);
                return (Int32?)this.Invoke(method);
            }
            else {
                return this._GetCurrentTxtBinId();
            }
        }

        /// <summary>Возвращает текущий идентификатор основания</summary>        
        /// <returns>Идентификатор основания</returns>
        private Int32? _GetCurrentTxtBinId()
        {
            // Current is null when the list is empty or unbound, for example between the start and
            // finish source-update events.
            if (this.bsTxtBin.Current == null) {
                return null;
            }

            // The cast requires Current to be a DataRowView, and the id column to hold an Int32;
            // otherwise the cast throws.
            DataRowView drv = (DataRowView)this.bsTxtBin.Current;
            Int32 clientId =
                (Int32)drv[this.showTxtBinDomain.TxtBinIdColumnName];
            return clientId;
        }

        #endregion

        #region Event Handling

        private void TxtBinForm_Load(Object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Removing every handler before Clear means domain events raised later no longer reach
        /// this closing form.
        /// </summary>
        private void TxtBinForm_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.mainDomain.NeedToUpdateDBOperationInformation
                -= this.mainDomain_NeedToUpdateDBOperationInformation;
            this.txtBinDomain.SourceUpdatingWasStarted
                -= this.txtBinDomain_SourceUpdatingWasStarted;
            this.txtBinDomain.SourceUpdatingWasFinished
                -= this.txtBinDomain_SourceUpdatingWasFinished;
            this.txtBinDomain.NeedToUpdateDBOperationInformation
                -= this.txtBinDomain_NeedToUpdateDBOperationInformation;
            this.txtBinDomain.InterfaceNeedToUpdateSource
                -= this.txtBinDomain_InterfaceNeedToUpdateSource;
            this.mainDomain.Clear();
        }

        /// <summary>
        /// KeyPreview is set in the designer, so Enter anywhere on the form opens the editor. As
        /// with double-click, this works only in the normal view and with modify rights.
        /// </summary>
        private void TxtBinForm_KeyDown(Object sender, KeyEventArgs e)
        {
            if (!this.deletedRecordsAreShown && this.txtBinDomain.IPermissions.MayModify) {
                if (e.KeyCode == Keys.Enter) {
                    ModifyRecord();
                }
            }
        }

        private void dgvTxtBin_MouseDoubleClick(Object sender, MouseEventArgs e)
        {
            if (!this.deletedRecordsAreShown && this.txtBinDomain.IPermissions.MayModify) {
                ModifyRecord();
            }
        }

        private void dgvTxtBin_CellFormatting(Object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Replaces integer codes 1 to 6 in the operation-type column with texts from
            // resources; any other value, and any non-integer, is shown unchanged.
            if (e.ColumnIndex == this.TxtBinClsColumn.Index && e.Value is Int32) {
                switch ((Int32)e.Value) {
                    case 1:
                        e.Value = UIResourceManager.GetString(6557);
                        break;
                    case 2:
                        e.Value = UIResourceManager.GetString(6558);
                        break;
                    case 3:
                        e.Value = UIResourceManager.GetString(6559);
                        break;
                    case 4:
                        e.Value = UIResourceManager.GetString(6560);
                        break;
                    case 5:
                        e.Value = UIResourceManager.GetString(6561);
                        break;
                    case 6:
                        e.Value = UIResourceManager.GetString(6562);
                        break;
                    default:
                        break;
                }
            }
        }

        private void addButton_Click(Object sender, EventArgs e)
        {
            AddRecord();
        }

        private void deleteButton_Click(Object sender, EventArgs e)
        {
            DeleteRecord();
        }

        private void modifyButton_Click(Object sender, EventArgs e)
        {
            ModifyRecord();
        }

        private void showHideDeletedButton_Click(Object sender, EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        private void restoreButton_Click(Object sender, EventArgs e)
        {
            RestoreRecord();
        }

        /// <summary>
        /// Menu handlers call the same methods as the matching buttons, so both paths behave the
        /// same.
        /// </summary>
        private void addMenuItem_Click(Object sender, EventArgs e)
        {
            AddRecord();
        }

        private void deleteMenuItem_Click(Object sender, EventArgs e)
        {
            DeleteRecord();
        }

        private void modifyMenuItem_Click(Object sender, EventArgs e)
        {
            ModifyRecord();
        }

        private void showHideDeletedRecordsMenuItem_Click(Object sender, EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        private void restoreMenuItem_Click(Object sender, EventArgs e)
        {
            RestoreRecord();
        }

        /// <summary>
        /// Forwards the root domain's progress message to the splash text while a load or delete is
        /// running.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation(Object sender, InfoEventArgs info)
        {
            this.splash.SetText(info.message);
        }

        private void txtBinDomain_SourceUpdatingWasStarted()
        {
            // Invoke blocks the raising thread until the grid has been detached, so the domain
            // continues only after the unbind is done.
            MethodInvoker method =
                new MethodInvoker(this.ProcessBeginningUpdatingTxtBinSource);
            this.Invoke(method);
        }

        private void txtBinDomain_SourceUpdatingWasFinished()
        {
            // Invoke blocks the raising thread until the BindingSource points at the updated table
            // again.
            MethodInvoker method =
                new MethodInvoker(this.ProcessEndingUpdatingTxtBinSource);
            this.Invoke(method);
        }

        private void txtBinDomain_NeedToUpdateDBOperationInformation(Object sender, InfoEventArgs info)
        {
            // Same splash update as the root domain's handler, but for messages from the record
            // domain.
            this.splash.SetText(info.message);
        }

        private void txtBinDomain_InterfaceNeedToUpdateSource()
        {
            // UpdateTxtBinSource touches controls, so it is run on the UI thread and the raising
            // thread waits for it to finish.
            MethodInvoker method = new MethodInvoker(this.UpdateTxtBinSource);
            this.Invoke(method);
        }

        #endregion
    }
}
