/*
 * Shows client groups in a read-only grid and lets the user add, modify, delete or restore a
 * group, and switch between the deleted and the not-deleted records. Loading and deletion run on
 * thread-pool threads through MethodInvoker.BeginInvoke while a splash is shown. Anything that
 * touches controls is sent back to the UI thread with Invoke. The domain raises events around each
 * refill of its source: the grid is unbound when a refill starts and rebound to
 * showClntGrpDomain.Source when it ends. Permissions set which controls are visible, once, in the
 * constructor; which are enabled is recomputed after each load. Event subscriptions made in the
 * constructor are removed on Closing, followed by mainDomain.Clear().
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Форма для управления группами клиентов
    /// </summary>
    public class ClntGrpForm : Form
    {
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button restoreButton;
        private System.Windows.Forms.Button showHideDeletedButton;
        private System.Windows.Forms.Button modifyButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.DataGrid clntGrpDataGrid;
        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem addMenuItem;
        private System.Windows.Forms.MenuItem deleteMenuItem;
        private System.Windows.Forms.MenuItem modifyMenuItem;
        private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
        private System.Windows.Forms.MenuItem restoreMenuItem;
        private System.Windows.Forms.MenuItem actionsSeparatorMenuItem;

        /// <summary>
        /// Подготавливает только что созданный экземпляр формы ClntGrpForm,
        /// используя заданного домашнего агента.
        /// </summary>
        /// <param name="mainDomain">Домашний агент формы</param>
        public ClntGrpForm(IClntGrpFormDomain mainDomain)
        {
            // Подготовка только что созданного экземпляра формы для графического представления
            InitializeComponent();

            // инициализация Domain
            this.mainDomain = mainDomain;
            // Each subscription here has a matching removal in ClntGrpForm_Closing; the removal
            // works because delegates built from the same method and instance compare equal.
            mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            // Both sub-domains must be assigned before InitializeDataGridStile runs, because it
            // reads column names and Source.TableName from showClntGrpDomain.
            this.clntGrpDomain = mainDomain.IClntGrpDomain;
            clntGrpDomain.SourceUpdatingWasStarted +=
                new MethodInvoker(clntGrpDomain_SourceUpdatingWasStarted);
            clntGrpDomain.SourceUpdatingWasFinished +=
                new MethodInvoker(clntGrpDomain_SourceUpdatingWasFinished);
            clntGrpDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler(clntGrpDomain_NeedToUpdateDBOperationInformation);
            clntGrpDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker(clntGrpDomain_InterfaceNeedToUpdateSource);

            this.showClntGrpDomain = clntGrpDomain.IShowDomain;

            // инициализация полей класса
            splash = new Splash(this);
            // The form starts in the not-deleted view; data is first loaded from the Load handler,
            // not here.
            deletedRecordsAreShown = false;
            // Needs the grid created by InitializeComponent, since the name column width is
            // computed from the grid's current width.
            InitializeDataGridStile();
            // Sets only Visible; Enabled states are set later by _UpdateMenuAndButtonsState after
            // each load.
            ApplyRights();
        }

        /// <summary>
        /// Производит высвобождение всех занятых ресурсов, используя признак
        /// <i>disposing</i>, показывающий, требуется ли высвобождение всех
        /// управляемых и неуправляемых ресурсов.
        /// </summary>
        /// <param name="disposing">Если имеет значение <i>true</i>, высвобождает
        /// все управляемые и неуправляемые ресурсы.</param>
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

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClntGrpForm));
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.clntGrpDataGrid = new System.Windows.Forms.DataGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.actionsSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbShowOnlyMannual = new System.Windows.Forms.CheckBox();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clntGrpDataGrid)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 319);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(551, 56);
            this.actionGroupBox.TabIndex = 2;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.restoreButton.Location = new System.Drawing.Point(437, 21);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(106, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.showHideDeletedButton.Location = new System.Drawing.Point(303, 21);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
            this.showHideDeletedButton.TabIndex = 3;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click += new System.EventHandler(this.showDeletedButton_Click);
            // 
            // modifyButton
            // 
            this.modifyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.modifyButton.Location = new System.Drawing.Point(173, 21);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(79, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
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
            this.infoGroupBox.Controls.Add(this.clntGrpDataGrid);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(551, 293);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // clntGrpDataGrid
            // 
            this.clntGrpDataGrid.ContextMenu = this.contextMenu;
            this.clntGrpDataGrid.DataMember = "";
            this.clntGrpDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clntGrpDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.clntGrpDataGrid.Location = new System.Drawing.Point(3, 16);
            this.clntGrpDataGrid.Name = "clntGrpDataGrid";
            this.clntGrpDataGrid.Size = new System.Drawing.Size(545, 274);
            this.clntGrpDataGrid.TabIndex = 0;
            this.clntGrpDataGrid.Resize += new System.EventHandler(this.clntGrpDataGrid_Resize);
            this.clntGrpDataGrid.DoubleClick += new System.EventHandler(this.clntGrpDataGrid_DoubleClick);
            this.clntGrpDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.clntGrpDataGrid_MouseDown);
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addMenuItem,
            this.deleteMenuItem,
            this.modifyMenuItem,
            this.actionsSeparatorMenuItem,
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
            // actionsSeparatorMenuItem
            // 
            this.actionsSeparatorMenuItem.Index = 3;
            this.actionsSeparatorMenuItem.Text = "-";
            // 
            // showHideDeletedRecordsMenuItem
            // 
            this.showHideDeletedRecordsMenuItem.Index = 4;
            this.showHideDeletedRecordsMenuItem.Text = "Показать удалённые";
            this.showHideDeletedRecordsMenuItem.Click += new System.EventHandler(this.showHideDletedMenuItem_Click);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Index = 5;
            this.restoreMenuItem.Text = "Восстановить";
            this.restoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.Controls.Add(this.cbShowOnlyMannual);
            this.panel1.Location = new System.Drawing.Point(4, 294);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(528, 25);
            this.panel1.TabIndex = 1;
            // 
            // cbShowOnlyMannual
            // 
            this.cbShowOnlyMannual.AutoSize = true;
            this.cbShowOnlyMannual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbShowOnlyMannual.Location = new System.Drawing.Point(0, 5);
            this.cbShowOnlyMannual.Name = "cbShowOnlyMannual";
            this.cbShowOnlyMannual.Size = new System.Drawing.Size(327, 19);
            this.cbShowOnlyMannual.TabIndex = 0;
            this.cbShowOnlyMannual.Text = "Отображать только политики выбираемые вручную";
            this.cbShowOnlyMannual.UseVisualStyleBackColor = true;
            this.cbShowOnlyMannual.CheckedChanged += new System.EventHandler(this.cbShowOnlyMannual_CheckedChanged);
            // 
            // ClntGrpForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(559, 380);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(530, 200);
            this.Name = "ClntGrpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Группы клиентов";
            this.Load += new System.EventHandler(this.ClntGrpForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ClntGrpForm_Closing);
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.clntGrpDataGrid)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Private Members
        /// <summary>
        /// Opens UpdateClntGrpForm modally on the UI thread with id -1, as no existing record is
        /// involved; any exception from building or showing the dialog is logged and shown with a
        /// localized message.
        /// </summary>
        private void AddRecord()
        {
            try
            {
                UpdateClntGrpForm updClntGrpForm =
                    new UpdateClntGrpForm(
                            this,
                            UserActionType.AddRecord,
                            mainDomain.IUpdateClntGrpFormDomain,
                            -1);

                updClntGrpForm.ShowInTaskbar = false;
                updClntGrpForm.ShowDialog();
            }
            catch (Exception ex)
            {
                string message = UIResourceManager.GetString("MessageAddGroupError");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, ex);
            }
        }

        /// <summary>
        /// Asks the domain how many non-deleted client records the current group still has. When
        /// that count is above zero, the user must confirm with Yes before anything is deleted; No
        /// returns at once. The deletion itself then runs on a thread-pool thread.
        /// </summary>
        private void DeleteRecord()
        {
            int clntGrpId = GetCurrentClntGrpId();
            int count = clntGrpDomain.GetNumberNotDeletedClntRecords(clntGrpId);
            if (count > 0)
            {
                string message = UIResourceManager.GetString("MessageClntGrpsExistsForGroup");
                DialogResult dialogRslt = MessageBox.Show(
                    this,
                    message,
                    "",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);

                if (dialogRslt == DialogResult.No)
                {
                    return;
                }
            }

            // Запуск в отдельном потоке
            MethodInvoker methodInvoker = new MethodInvoker(_DeleteRecord);
            methodInvoker.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs off the UI thread. It reads the current id again through GetCurrentClntGrpId, which
        /// hops to the UI thread, then calls Delete and mainDomain.Save in that order.
        /// </summary>
        private void _DeleteRecord()
        {
            try
            {
                splash.Show();
              
                int clntGrpId = GetCurrentClntGrpId();
                IClntGrpFormDeleteClntGrpDomain deleteClntGrpDomain =
                    clntGrpDomain.IDeleteDomain;

                // Вызов домашнего бизнес-агента для выполнения операции
                // по удалению записи (установка времени удаления)
                deleteClntGrpDomain.Delete(clntGrpId);

                // Сохранение информации на сервере
                mainDomain.Save();
            }
            catch (ServerPolicyException spe)
            {
                // Hiding before the message box keeps the splash from staying over it; finally
                // calls Hide again, so on failure Hide runs twice.
                splash.Hide();
                SAMessage.ShowAndLogServerPolicyWarning(this, spe);
            }
            catch (Exception exc)
            {
                splash.Hide();
                string message = UIResourceManager.GetString("MessageDeleteGroupError");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Returns silently when no row is current (id -1), so the dialog never opens for an empty
        /// grid.
        /// </summary>
        private void ModifyRecord()
        {
            try
            {
                int clntGrpId = GetCurrentClntGrpId();
                if (clntGrpId < 0)
                {
                    return;
                }
                UpdateClntGrpForm updateClntGrpForm =
                    new UpdateClntGrpForm(
                        this,
                        UserActionType.ModifyRecord,
                        mainDomain.IUpdateClntGrpFormDomain,
                        clntGrpId);

                updateClntGrpForm.ShowInTaskbar = false;
                updateClntGrpForm.ShowDialog();
            }
            catch (Exception ex)
            {
                string message = UIResourceManager.GetString("MessageModifyGroupError");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, ex);
            }
        }

        /// <summary>
        /// Flips the view flag and reloads; the toggle's caption follows once the background load
        /// calls UpdateMenuAndButtonsState.
        /// </summary>
        private void ShowHideDeletedRecords()
        {
            deletedRecordsAreShown = !deletedRecordsAreShown;
            LoadData();
        }

        /// <summary>
        /// Restoring goes through the same UpdateClntGrpForm dialog as editing, with the
        /// RestoreRecord action and the selected id.
        /// </summary>
        private void RestoreRecord()
        {
            try
            {
                int clntGrpId = GetCurrentClntGrpId();
                if (clntGrpId < 0)
                {
                    return;
                }
                UpdateClntGrpForm updateClntGrpForm =
                    new UpdateClntGrpForm(
                        this,
                        UserActionType.RestoreRecord,
                        mainDomain.IUpdateClntGrpFormDomain,
                        clntGrpId);

                updateClntGrpForm.ShowInTaskbar = false;
                updateClntGrpForm.ShowDialog();
            }
            catch (Exception ex)
            {
                string message = UIResourceManager.GetString("MessageRestoreGroupError");
                SAMessage.ShowAndLogApplicationErrorEx(this, message, ex);
            }
        }

        /// <summary>
        /// Reached on the UI thread from the InterfaceNeedToUpdateSource handler; button states are
        /// refreshed only when UpdateSource reports that the source changed.
        /// </summary>
        private void UpdateClntGrpSource()
        {
            bool sourceWasUpdated = showClntGrpDomain.UpdateSource();
            if (sourceWasUpdated)
            {
                UpdateMenuAndButtonsState();
            }
        }

        /// <summary>
        /// Unbinding while the domain refills the source means the grid holds no reference to the
        /// table during the change.
        /// </summary>
        private void ProcessBeginningUpdatingClntGrpSource()
        {
            clntGrpDataGrid.DataSource = null;
        }

        private void ProcessEndingUpdatingClntGrpSource()
        {
            // Rebinding to Source lets the table style, whose MappingName is Source.TableName,
            // apply again.
            clntGrpDataGrid.DataSource = showClntGrpDomain.Source;
        }

        /// <summary>
        /// Turns permissions into control visibility. For example, if only MayCreate is true, Add
        /// is shown, the other actions are hidden, and the separator is hidden because no
        /// view-deleted or restore action is visible.
        /// </summary>
        private void ApplyRights()
        {
            IPermissions pe = clntGrpDomain.IPermissions;

            // Получить права доступа операций
            bool mayAdd = pe.MayCreate;
            bool mayModify = pe.MayModify;
            bool mayDelete = pe.MayDelete;
            bool mayBrowseDeleted = pe.MayBrowseDeleted;
            bool mayRestore = pe.MayRestore;

            // Управляемые элементы графического интерфейса
            addMenuItem.Visible = mayAdd;
            addButton.Visible = mayAdd;

            modifyMenuItem.Visible = mayModify;
            modifyButton.Visible = mayModify;

            deleteMenuItem.Visible = mayDelete;
            deleteButton.Visible = mayDelete;

            showHideDeletedRecordsMenuItem.Visible = mayBrowseDeleted;
            showHideDeletedButton.Visible = mayBrowseDeleted;

            restoreMenuItem.Visible = mayRestore;
            restoreButton.Visible = mayRestore;

            // With no permission at all, the context menu is removed from the grid and the whole
            // action box is hidden.
            if (!mayAdd && !mayModify && !mayDelete &&
                !mayBrowseDeleted && !mayRestore)
            {
                clntGrpDataGrid.ContextMenu = null;
                actionGroupBox.Visible = false;
            }

            // The separator is visible only when it divides at least one edit action from at least
            // one deleted-records action, so it never ends up alone at either end of the menu.
            if ((mayAdd || mayModify || mayDelete) &&
                (mayBrowseDeleted || mayRestore))
            {
                actionsSeparatorMenuItem.Visible = true;
            }
            else
            {
                actionsSeparatorMenuItem.Visible = false;
            }
        }

        //-------------------------- LoadData -------------------------------

        private void LoadData()
        {
            // Starts _LoadData on a thread-pool thread and returns at once, so the UI thread stays
            // free while the splash is shown.
            MethodInvoker methodInvoker = new MethodInvoker(_LoadData);
            methodInvoker.BeginInvoke(null, null);
        }

        private void _LoadData()
        {
            try
            {
                // Read before the splash is shown; a failure here still reaches the catch, and
                // calling Hide there is harmless.
                int cmp = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.CompanyId];
                
                splash.Show();

                // Reads the checkbox through ControlHelper rather than through Checked directly,
                // because this code runs on a worker thread.
                bool showOnlyMannual = ControlHelper.GetPropertyValue<bool, CheckBox>(cbShowOnlyMannual, "Checked");
                
                // The flag selects which loader runs; both get the same company id and manual-only
                // filter.
                if (deletedRecordsAreShown)
                {
                    showClntGrpDomain.LoadDeletedData(cmp, showOnlyMannual);
                }
                else
                {
                    showClntGrpDomain.LoadNotDeletedData(cmp, showOnlyMannual);
                }
                // Safe to call from this worker thread, because UpdateMenuAndButtonsState sends
                // the work to the UI thread itself.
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
        //------------------- InitializeDataGridStyle ----------------------

        private void InitializeDataGridStile()
        {
            // Обработать источник
            DataGridTableStyle clntGrpTableStyle = new DataGridTableStyle();

            // Столбец 1 - Id строки
            SaManagerColoredTextBoxColumn idColumn =
                new SaManagerColoredTextBoxColumn();

            idColumn.HeaderText = UIResourceManager.GetString("ColumnIdHeaderText");
            idColumn.MappingName = showClntGrpDomain.ClntGrpIdColumnName;
            // The id column has a fixed width of 40; the name column takes the rest of the width.
            idColumn.Width = 40;
            idColumn.ShowSelect = true;

            clntGrpTableStyle.GridColumnStyles.Add(idColumn);

            // Столбец 2 - Наименование группы клиентов
            SaManagerColoredTextBoxColumn nameColumn =
                new SaManagerColoredTextBoxColumn();

            nameColumn.HeaderText =
                UIResourceManager.GetString("ColumnNameHeaderText");
            nameColumn.MappingName = showClntGrpDomain.ClntGrpNameColumnName;
            // Fills the remaining width: with a 545-pixel grid and a 17-pixel scrollbar, the name
            // column gets 545 - 40 - 17 - 4 = 484.
            nameColumn.Width = clntGrpDataGrid.Width - idColumn.Width - SystemInformation.VerticalScrollBarWidth - 4;
            nameColumn.ShowSelect = true;
            clntGrpTableStyle.GridColumnStyles.Add(nameColumn);

            // The style applies only while its MappingName equals the bound table's name; the
            // Resize handler also looks the style up by this name.
            clntGrpTableStyle.MappingName = showClntGrpDomain.Source.TableName;
            clntGrpTableStyle.GridLineColor = Color.Black;
            clntGrpTableStyle.AllowSorting = true;
            clntGrpTableStyle.RowHeadersVisible = false;

            // Clears existing styles so exactly one table style is registered under this mapping
            // name.
            clntGrpDataGrid.TableStyles.Clear();
            clntGrpDataGrid.ReadOnly = true;
            clntGrpDataGrid.CaptionVisible = false;

            clntGrpDataGrid.TableStyles.Add(clntGrpTableStyle);
        }

        //------------------ UpdateMenuAndButtonsState ---------------------
        private void UpdateMenuAndButtonsState()
        {
            // Invoke is synchronous, so a worker thread waits here until the controls have been
            // updated.
            if (this.InvokeRequired)
            {
                MethodInvoker method = new MethodInvoker(_UpdateMenuAndButtonsState);
                this.Invoke(method);
            }
            else
            {
                _UpdateMenuAndButtonsState();
            }
        }

        //------------------ UpdateMenuAndButtonsState ---------------------
        private void _UpdateMenuAndButtonsState()
        {
            // True when the source has at least one row; it gates the actions that need a selected
            // record.
            bool enabled = showClntGrpDomain.Source.Rows.Count != 0;

            string message;
            // In the deleted view, add, delete and modify are disabled and restore depends on
            // rows. In the normal view it is the reverse, and add is always enabled.
            if (deletedRecordsAreShown)
            {
                addButton.Enabled = false;
                addMenuItem.Enabled = false;

                deleteButton.Enabled = false;
                deleteMenuItem.Enabled = false;

                modifyButton.Enabled = false;
                modifyMenuItem.Enabled = false;

                // The toggle caption names the next action, so in the deleted view it offers to
                // hide them.
                message = UIResourceManager.GetString("ButtonHideDeletedRecordsText");
                showHideDeletedButton.Text = message;
                showHideDeletedRecordsMenuItem.Text = message;

                restoreButton.Enabled = enabled;
                restoreMenuItem.Enabled = enabled;
            }
            else
            {
                addButton.Enabled = true;
                addMenuItem.Enabled = true;

                deleteButton.Enabled = enabled;
                deleteMenuItem.Enabled = enabled;

                modifyButton.Enabled = enabled;
                modifyMenuItem.Enabled = enabled;

                message = UIResourceManager.GetString("ButtonShowDeletedRecordsText");
                showHideDeletedButton.Text = message;
                showHideDeletedRecordsMenuItem.Text = message;

                restoreButton.Enabled = false;
                restoreMenuItem.Enabled = false;
            }
        }

        //------------------- GetCurrentClntGrpId --------------------------
        delegate int Int32Delegate();

        private int GetCurrentClntGrpId()
        {
            // Needed because _DeleteRecord calls this from a worker thread, while the button
            // handlers call it on the UI thread.
            if (this.InvokeRequired)
            {
                Int32Delegate method = new Int32Delegate(_GetCurrentClntGrpId);
                int value = Convert.ToInt32(this.Invoke(method));
                return value;
            }
            else
            {
                return _GetCurrentClntGrpId();
            }
        }

        /// <summary>
        /// Uses the currency manager for Source in the form's BindingContext. It returns -1 when
        /// the position is -1 (for example, an empty table) or when there is no current row view;
        /// otherwise it reads the id column of the current row.
        /// </summary>
        private int _GetCurrentClntGrpId()
        {
            CurrencyManager manager =
                (CurrencyManager)this.BindingContext[showClntGrpDomain.Source];

            if (manager == null || manager.Position == -1)
            {
                return -1;
            }

            DataRowView row = (DataRowView)manager.Current;
            int clntGrpId = row == null ? -1 :
                Convert.ToInt32(row[showClntGrpDomain.ClntGrpIdColumnName]);
            return clntGrpId;
        }
        #endregion

        #region Private Members: Event Handling
        private void ClntGrpForm_Load(object sender, System.EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// Removes every handler added in the constructor before clearing the main domain, so later
        /// domain events don't reach this closed form.
        /// </summary>
        private void ClntGrpForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mainDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            clntGrpDomain.SourceUpdatingWasStarted -=
                new MethodInvoker(clntGrpDomain_SourceUpdatingWasStarted);
            clntGrpDomain.SourceUpdatingWasFinished -=
                new MethodInvoker(clntGrpDomain_SourceUpdatingWasFinished);
            clntGrpDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(clntGrpDomain_NeedToUpdateDBOperationInformation);
            clntGrpDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker(clntGrpDomain_InterfaceNeedToUpdateSource);

            mainDomain.Clear();
        }

        private void addButton_Click(object sender, System.EventArgs e)
        {
            AddRecord();
        }

        private void deleteButton_Click(object sender, System.EventArgs e)
        {
            DeleteRecord();
        }

        private void modifyButton_Click(object sender, System.EventArgs e)
        {
            ModifyRecord();
        }

        private void showDeletedButton_Click(object sender, System.EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        private void restoreButton_Click(object sender, System.EventArgs e)
        {
            RestoreRecord();
        }

        private void addMenuItem_Click(object sender, System.EventArgs e)
        {
            AddRecord();
        }

        private void deleteMenuItem_Click(object sender, System.EventArgs e)
        {
            DeleteRecord();
        }

        private void modifyMenuItem_Click(object sender, System.EventArgs e)
        {
            ModifyRecord();
        }

        private void showHideDletedMenuItem_Click(object sender, System.EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        private void restoreMenuItem_Click(object sender, System.EventArgs e)
        {
            RestoreRecord();
        }

        /// <summary>
        /// Stretches the last column over whatever width the other columns leave. With two columns,
        /// the loop adds only the id width (40) and stops with i = 1; a 600-pixel grid with a
        /// 17-pixel scrollbar then gives the name column 600 - 17 - 40 - 4 = 539.
        /// </summary>
        private void clntGrpDataGrid_Resize(object sender, System.EventArgs e)
        {
            int i = 0;
            int totalWidth = 0;
            string tableMappingName = showClntGrpDomain.Source.TableName;

            // Считать общую ширину столбцов, кроме последнего
            for (; i < clntGrpDataGrid.TableStyles[tableMappingName].GridColumnStyles.Count - 1; i++)
            {
                totalWidth += clntGrpDataGrid.TableStyles[tableMappingName].GridColumnStyles[i].Width;
            }

            // Установить ширину последнего столбца, что бы занять доступное место
            clntGrpDataGrid.TableStyles[tableMappingName].GridColumnStyles[i].Width = clntGrpDataGrid.Width - SystemInformation.VerticalScrollBarWidth - totalWidth - 4;
        }

        /// <summary>
        /// Makes the clicked row current before the context menu opens, so menu actions use the row
        /// under the cursor; HitTest gives -1 off the rows, and the selection is then left as it
        /// is.
        /// </summary>
        private void clntGrpDataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            DataGrid grid = (DataGrid)sender;
            System.Windows.Forms.DataGrid.HitTestInfo testInfo = grid.HitTest(e.X, e.Y);
            int row = testInfo.Row;
            if (row != -1)
            {
                grid.CurrentRowIndex = row;
            }
        }

        /// <summary>
        /// Double-click opens editing only in the normal view and only with modify permission, the
        /// same rule the modify button follows.
        /// </summary>
        private void clntGrpDataGrid_DoubleClick(object sender, System.EventArgs e)
        {
            if (!deletedRecordsAreShown && clntGrpDomain.IPermissions.MayModify)
            {
                ModifyRecord();
            }
        }

        /// <summary>
        /// Progress text from the main domain goes to the shared splash.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Raised by the domain, possibly off the UI thread; the synchronous Invoke makes the
        /// domain wait until the grid is unbound before the refill goes on.
        /// </summary>
        private void clntGrpDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker method = new MethodInvoker(ProcessBeginningUpdatingClntGrpSource);
            this.Invoke(method);
        }

        /// <summary>
        /// Also synchronous, so the grid is rebound before the domain continues after the refill.
        /// </summary>
        private void clntGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingClntGrpSource);
            this.Invoke(method);
        }

        /// <summary>
        /// Progress text from the client-group domain goes to the same splash as the main domain's.
        /// </summary>
        private void clntGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// The source refresh runs on the UI thread, because it may update buttons.
        /// </summary>
        private void clntGrpDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker method = new MethodInvoker(UpdateClntGrpSource);
            this.Invoke(method);
        }

        /// <summary>
        /// Changing the filter reloads at once, in whichever view (deleted or not) is current.
        /// </summary>
        private void cbShowOnlyMannual_CheckedChanged(object sender, EventArgs e)
        {
            LoadData();
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Main domain passed in by the caller; it supplies the sub-domains and the Save and Clear
        /// operations.
        /// </summary>
        private IClntGrpFormDomain mainDomain;
        private IClntGrpFormClntGrpDomain clntGrpDomain;
        private IClntGrpFormShowClntGrpDomain showClntGrpDomain;
        /// <summary>
        /// Selects the deleted or not-deleted view; it is read by the loader, the button-state
        /// update and the double-click handler.
        /// </summary>
        private bool deletedRecordsAreShown;
        /// <summary>
        /// One splash is shared by loading and deletion; both show it at the start and hide it in
        /// finally.
        /// </summary>
        private Splash splash;
        /// <summary>
        /// CheckBox для отображения только политик, назначаемых вручную
        /// </summary>
        private CheckBox cbShowOnlyMannual;

        private System.Windows.Forms.Panel panel1;
        private Container components;
        #endregion
    }
}
