/*
 * Shows print schemes in a read-only grid bound to the show domain's table, and sends add, modify
 * and restore requests to a modal editing form, while deleting and loading run on a thread-pool
 * delegate. The domain raises events when its source starts and finishes updating. The form
 * marshals these to the UI thread, unbinding the BindingSource first and rebinding it to the new
 * table afterwards. One flag switches between deleted and non-deleted records and decides both
 * which load call runs and which actions are enabled. Permissions hide actions once, in the
 * constructor, and FormClosing detaches every handler the constructor subscribed and clears the
 * main domain.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ChildForms {
    public partial class PrnSchemeForm : Form {
        /// <summary>
        /// Domain events are wired here, before the Load handler starts the first background load,
        /// so the start and finish notifications from that load are already caught.
        /// </summary>
        public PrnSchemeForm(IPrnSchemeFormDomain mainDomain) {
            InitializeComponent();

            this.mainDomain = mainDomain;
            mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            // Sub-domains are fetched once and kept in fields, so the closing handler unsubscribes
            // from the same instances.
            prnSchemeDomain = mainDomain.IPrnSchemeDomain;
            prnSchemeDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(prnSchemeDomain_SourceUpdatingWasStarted);
            prnSchemeDomain.SourceUpdatingWasFinished += 
                new MethodInvoker(prnSchemeDomain_SourceUpdatingWasFinished);
            prnSchemeDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(prnSchemeDomain_NeedToUpdateDBOperationInformation);
            prnSchemeDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(prnSchemeDomain_InterfaceNeedToUpdateSource);
            showPrnSchemeDomain = prnSchemeDomain.IShowDomain;
     
            // The splash is owned by this form and is shown and hidden from the worker-thread
            // methods _LoadData and _DeleteRecord.
            splash                =  new Splash(this);
            deletedRecordsAreShown = false;

            // TuneUIControls must run before ApplyRights, because ApplyRights may set the grid's
            // ContextMenu to null, which TuneUIControls would otherwise overwrite with
            // contextMenu.
            TuneUIControls();
            ApplyRights();
        }

        // Код, обрабатывающий события объектной модели.

        private void UpdatePrnSchemeSource() {
            // Button and menu state depends on the row count, so it is recomputed only when the
            // domain reports the update as effective.
            bool updateIsEffective = showPrnSchemeDomain.UpdateSource();
            if (updateIsEffective) {
                UpdateMenuAndButtonsState();
            }
        }

        private void ProcessBeginningUpdatingPrnSchemeSource() {
            // The grid shows nothing from here until ProcessEndingUpdatingPrnSchemeSource rebinds
            // it.
            bsPrnScheme.DataSource = null;
        }

        private void ProcessEndingUpdatingPrnSchemeSource() {
            // Assigning Source again picks up whatever table object the domain now exposes, rather
            // than keeping the old one.
            bsPrnScheme.DataSource = showPrnSchemeDomain.Source;
        }

        // Код, обрабатывающий действия пользователя.

        private void AddRecord() {
            // The id -1 is passed because Add has no existing record. ShowDialog blocks until the
            // editor closes, and this method does not reload the grid itself afterwards.
            try {
                UpdatePrnSchemeForm form = new UpdatePrnSchemeForm(
                    this, mainDomain.IUpdatePrnSchemeFormDomain, UserActionType.Add, -1);

                form.ShowInTaskbar = false;
                form.ShowDialog();
            } catch (Exception ex) {
                string caption = UIResourceManager.GetString(6804);
                SAMessage.ShowAndLogApplicationErrorEx(this, caption, ex);
            }
        }

        /// <summary>
        /// The selection is checked on the UI thread, then _DeleteRecord runs through BeginInvoke
        /// on a thread-pool thread, so the click handler returns at once and the splash can show
        /// progress. No confirmation is asked here.
        /// </summary>
        private void DeleteRecord() {
            if (GetCurrentPrnSchemeId() == null) {
                string message = UIResourceManager.GetString(6802);
                SAMessage.ShowInformation(this, message);
            } else {
                MethodInvoker deleteRecordDelegate = new MethodInvoker(_DeleteRecord);
                deleteRecordDelegate.BeginInvoke(null, null);
            }
        }

        private void _DeleteRecord() {
            try {
                splash.Show();

                // On the worker thread, GetCurrentPrnSchemeId marshals through Invoke to read the
                // BindingSource, so the id is the row current at this moment, not the one at click
                // time.
                int prnSchemeId = GetCurrentPrnSchemeId().Value;
                IPrnSchemeFormUpdatePrnSchemeDomain updateDomain = prnSchemeDomain.IUpdateDomain;
                updateDomain.Delete(prnSchemeId);

                // Save on the main domain follows Delete, so a ServerPolicyException from either
                // call lands in the first catch.
                mainDomain.Save();
            } catch (ServerPolicyException spEx) {
                // Policy rejections are shown as a warning, and other failures as an application
                // error with caption 6803. The finally block hides the splash on every path.
                splash.Hide();

                SAMessage.ShowAndLogServerPolicyWarning(this, spEx);
            } catch (Exception ex) {
                splash.Hide();

                string caption = UIResourceManager.GetString(6803);
                SAMessage.ShowAndLogApplicationErrorEx(this, caption, ex);
            } finally {
                splash.Hide();
            }
        }

        /// <summary>
        /// The Enter key, double-click, button and menu item all end up here. With no current row,
        /// message 6802 is shown instead of opening the editor in Modify mode.
        /// </summary>
        private void ModifyRecord() {
            try {
                int? prnSchemeId = GetCurrentPrnSchemeId();
                if (prnSchemeId == null) {
                    string message = UIResourceManager.GetString(6802);
                    SAMessage.ShowInformation(this, message);
                } else {
                    UpdatePrnSchemeForm form = new UpdatePrnSchemeForm(
                        this, mainDomain.IUpdatePrnSchemeFormDomain, UserActionType.Modify,
                        prnSchemeId.Value);

                    form.ShowInTaskbar = false;
                    form.ShowDialog();
                }
            } catch (Exception ex) {
                string caption = UIResourceManager.GetString(6805);
                SAMessage.ShowAndLogApplicationErrorEx(this, caption, ex);
            }
        }

        /// <summary>
        /// Same shape as ModifyRecord, but the editor opens in Undo mode.
        /// _UpdateMenuAndButtonsState enables this action only while deleted records are shown and
        /// at least one row exists.
        /// </summary>
        private void RestoreRecord() {
            try {
                int? prnSchemeId = GetCurrentPrnSchemeId();
                if (prnSchemeId == null) {
                    string message = UIResourceManager.GetString(6802);
                    SAMessage.ShowInformation(this, message);
                } else {
                    UpdatePrnSchemeForm form = new UpdatePrnSchemeForm(
                        this, mainDomain.IUpdatePrnSchemeFormDomain, UserActionType.Undo,
                        prnSchemeId.Value);

                    form.ShowInTaskbar = false;
                    form.ShowDialog();
                }
            } catch (Exception ex) {
                string caption = UIResourceManager.GetString(6806);
                SAMessage.ShowAndLogApplicationErrorEx(this, caption, ex);
            }
        }

        /// <summary>
        /// The flag is flipped before LoadData, because the worker reads it to pick the data set,
        /// and _UpdateMenuAndButtonsState reads it to choose captions and enabled actions.
        /// </summary>
        private void ShowHideDeletedRecords() {
            deletedRecordsAreShown = !deletedRecordsAreShown;
            LoadData();
        }

        /// <summary>
        /// This is called from _LoadData on a worker thread and from UpdatePrnSchemeSource on the
        /// UI thread, so it marshals only when needed.
        /// </summary>
        private void UpdateMenuAndButtonsState() {
            if (InvokeRequired) {
                MethodInvoker methodDelegate = new MethodInvoker(_UpdateMenuAndButtonsState);
                Invoke(methodDelegate);
            } else {
                _UpdateMenuAndButtonsState();
            }
        }

        private void _UpdateMenuAndButtonsState() {
            // Example: deleted view with 0 rows disables everything except show/hide; normal view
            // with 3 rows enables add, delete and modify and disables restore.
            bool someRowsExist = showPrnSchemeDomain.Source.Rows.Count != 0;
            if (deletedRecordsAreShown) {
                addButton.Enabled    =  false;
                addMenuItem.Enabled  =  false;

                deleteButton.Enabled     =  false;
                deleteMenuItem.Enabled   =  false;
                modifyButton.Enabled     =  false;
                modifyMenuItem.Enabled   =  false;

                // Caption 6801 is used while deleted records are visible and 6800 otherwise; the
                // button and menu item always get the same text.
                string caption           =  UIResourceManager.GetString(6801);
                showHideDeletedButton.Text              =  caption;
                showHideDeletedRecordsMenuItem.Text     =  caption;

                restoreButton.Enabled    =  someRowsExist;
                restoreMenuItem.Enabled  =  someRowsExist;
            } else {
                addButton.Enabled        =  true;
                addMenuItem.Enabled      =  true;

                deleteButton.Enabled     =  someRowsExist;
                deleteMenuItem.Enabled   =  someRowsExist;
                modifyButton.Enabled     =  someRowsExist;
                modifyMenuItem.Enabled   =  someRowsExist;

                string caption           =  UIResourceManager.GetString(6800);
                showHideDeletedButton.Text              =  caption;
                showHideDeletedRecordsMenuItem.Text     =  caption;

                restoreButton.Enabled    =  false;
                restoreMenuItem.Enabled  =  false;
            }
        }

        private void TuneUIControls() {
            // Columns bind by the domain's column names, and with AutoGenerateColumns off, only
            // these two columns appear.
            PrnSchemeIdColumn.DataPropertyName    =  showPrnSchemeDomain.PrnSchemeIdColumnName;
            PrnSchemeNameColumn.DataPropertyName  =  showPrnSchemeDomain.PrnSchemeNameColumnName;

            dgvPrnSchemes.AutoGenerateColumns               =  false;
            dgvPrnSchemes.RowsDefaultCellStyle.SelectionBackColor
                                                            =  Consts.DataGridRowColor;
            dgvPrnSchemes.RowTemplate.Height                =  18;
            // This is the menu that ApplyRights may remove and that dgvPrnSchemes_MouseClick shows
            // on right-click.
            dgvPrnSchemes.ContextMenu                       =  contextMenu;
        }

        /// <summary>
        /// Visibility is set once from permissions, while enabling is recomputed by
        /// _UpdateMenuAndButtonsState, so a control must pass both to be usable.
        /// </summary>
        private void ApplyRights() {
            IPermissions permissions    =  prnSchemeDomain.IPermissions;
            bool mayCreate              =  permissions.MayCreate;
            bool mayModify              =  permissions.MayModify;
            bool mayDelete              =  permissions.MayDelete;
            bool mayBrowseDeleted       =  permissions.MayBrowseDeleted;
            bool mayRestore             =  permissions.MayRestore;

            addMenuItem.Visible                  =  mayCreate;
            addButton.Visible                    =  mayCreate;
            modifyMenuItem.Visible               =  mayModify;
            modifyButton.Visible                 =  mayModify;
            deleteMenuItem.Visible               =  mayDelete;
            deleteButton.Visible                 =  mayDelete;
            showHideDeletedRecordsMenuItem.Visible  =  mayBrowseDeleted;
            showHideDeletedButton.Visible           =  mayBrowseDeleted;
            restoreMenuItem.Visible                 =  mayRestore;
            restoreButton.Visible                   =  mayRestore;

            // With no rights at all, the action panel and the context menu disappear, which is why
            // dgvPrnSchemes_MouseClick checks ContextMenu for null.
            if (!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore) {
                dgvPrnSchemes.ContextMenu    =  null;
                actionGroupBox.Visible       =  false;
            }

            // The separator shows only when items exist on both sides of it. Example: create only
            // gives hidden; modify plus restore gives shown.
            if ((mayCreate || mayModify || mayDelete) &&
                (mayBrowseDeleted || mayRestore)) {
                sDeptActionSeparatorMenuItem.Visible  =  true;
            } else {
                sDeptActionSeparatorMenuItem.Visible  =  false;
            }
        }

        /// <summary>
        /// Returns at once. The grid is refilled through the domain's start and finish events,
        /// which their handlers marshal back with Invoke.
        /// </summary>
        private void LoadData() {
            MethodInvoker loadDataDelegate = new MethodInvoker(_LoadData);
            loadDataDelegate.BeginInvoke(null, null);
        }

        private void _LoadData() {
            try {
                splash.Show();

                if (deletedRecordsAreShown) {
                    showPrnSchemeDomain.LoadDeletedData();
                } else {
                    showPrnSchemeDomain.LoadNotDeletedData();
                }

                // Called after a successful load so the enabled state and captions match the newly
                // loaded rows and the current flag.
                UpdateMenuAndButtonsState();
            } catch (Exception ex) {
                splash.Hide();
                SAMessage.ShowAndLogApplicationError(this, ex);
            } finally {
                splash.Hide();
            }
        }

        /// <summary>
        /// Invoke blocks the worker until the UI thread returns the id, so the BindingSource is
        /// read only on the UI thread.
        /// </summary>
        private int? GetCurrentPrnSchemeId() {
            if (InvokeRequired) {
                GetIdDelegate getIdDelegate = new GetIdDelegate(_GetCurrentPrnSchemeId);
                return (int)Invoke(getIdDelegate);
            } else {
                return _GetCurrentPrnSchemeId();
            }
        }

        private int? _GetCurrentPrnSchemeId() {
            // Current is null when the bound list is empty or the source is detached during an
            // update.
            if (bsPrnScheme.Current == null) {
                return null;
            }
            DataRowView dataRowView     =  (DataRowView)bsPrnScheme.Current;
            // The id is read by the domain's column name and unboxed as int.
            int prnSchemeId             =  (int)dataRowView[showPrnSchemeDomain.PrnSchemeIdColumnName];
            return prnSchemeId;
        }

        private void PrnSchemeForm_Load(object sender, EventArgs e) {
            LoadData();
        }

        /// <summary>
        /// The handlers are removed with new delegates to the same methods. Delegate equality makes
        /// this detach the constructor's subscriptions, so the domains no longer call into this
        /// form after it closes.
        /// </summary>
        private void PrnSchemeForm_FormClosing(
            object sender, FormClosingEventArgs e
        ) {
            mainDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            prnSchemeDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(prnSchemeDomain_SourceUpdatingWasStarted);

            prnSchemeDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(prnSchemeDomain_SourceUpdatingWasFinished);

            prnSchemeDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(prnSchemeDomain_NeedToUpdateDBOperationInformation);

            prnSchemeDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(prnSchemeDomain_InterfaceNeedToUpdateSource);

            mainDomain.Clear();
        }

        private void PrnSchemeForm_KeyDown(
            object sender, KeyEventArgs e
        ) {
            // Enter opens the editor only in the normal view and only with modify rights, the same
            // rule as double-click below.
            if (!deletedRecordsAreShown && prnSchemeDomain.IPermissions.MayModify) {
                if (e.KeyCode == Keys.Enter) {
                    ModifyRecord();
                }
            }
        }

        // Вид таблицы.

        private void dgvPrnSchemes_MouseDoubleClick(
            object sender, MouseEventArgs e
        ) {
            if (!deletedRecordsAreShown && prnSchemeDomain.IPermissions.MayModify) {
                ModifyRecord();
            }
        }

        private void dgvPrnSchemes_MouseClick(
            object sender, MouseEventArgs e
        ) {
            // The menu opens at the click point, and only if ApplyRights left one attached.
            if (e.Button ==  MouseButtons.Right && dgvPrnSchemes.ContextMenu != null) {
                dgvPrnSchemes.ContextMenu.Show(dgvPrnSchemes, new Point(e.X, e.Y));
            }
        }

        // Кнопки.

        private void addButton_Click(object sender, EventArgs e) {
            AddRecord();
        }

        private void deleteButton_Click(object sender, EventArgs e) {
            DeleteRecord();
        }

        private void modifyButton_Click(object sender, EventArgs e) {
            ModifyRecord();
        }

        private void showHideDeletedButton_Click(object sender, EventArgs e) {
            ShowHideDeletedRecords();
        }

        private void restoreButton_Click(object sender, EventArgs e) {
            RestoreRecord();
        }

        // Пункты контекстного меню.

        private void addMenuItem_Click(object sender, EventArgs e) {
            AddRecord();
        }

        private void deleteMenuItem_Click(object sender, EventArgs e) {
            DeleteRecord();
        }

        private void modifyMenuItem_Click(object sender, EventArgs e) {
            ModifyRecord();
        }

        private void showHideDeletedRecordsMenuItem_Click(object sender, EventArgs e) {
            ShowHideDeletedRecords();
        }

        private void restoreMenuItem_Click(object sender, EventArgs e) {
            RestoreRecord();
        }

        // Коллбэки интерактора.

        private void mainDomain_NeedToUpdateDBOperationInformation(
            object sender, InfoEventArgs info
        ) {
            // Messages from both domains feed the same splash text.
            splash.SetText(info.message);
        }

        private void prnSchemeDomain_SourceUpdatingWasStarted() {
            // Invoke is synchronous, so the grid is unbound on the UI thread before the domain
            // carries on updating.
            MethodInvoker methodDelegate = ProcessBeginningUpdatingPrnSchemeSource;
            Invoke(methodDelegate);
        }

        private void prnSchemeDomain_SourceUpdatingWasFinished() {
            // As above, this waits until the grid is rebound before returning to the domain.
            MethodInvoker methodDelegate = ProcessEndingUpdatingPrnSchemeSource;
            Invoke(methodDelegate);
        }

        private void prnSchemeDomain_NeedToUpdateDBOperationInformation(
            object sender, InfoEventArgs info
        ) {
            splash.SetText(info.message);
        }

        private void prnSchemeDomain_InterfaceNeedToUpdateSource() {
            // The refresh runs on the UI thread because UpdatePrnSchemeSource may go on to change
            // control state.
            MethodInvoker methodDelegate = UpdatePrnSchemeSource;
            Invoke(methodDelegate);
        }
    }
}
