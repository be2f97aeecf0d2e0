/*
 * Shows clients in a read-only one-column grid, filtered by a name prefix, a deleted flag and
 * optionally a client group, and lets the user add, modify, delete, restore and import clients.
 * Loading, deleting and importing run on thread-pool threads through delegate BeginInvoke and show
 * the shared splash while they work, reaching controls through ControlHelper calls or
 * Control.Invoke. The client domain raises events around updates to its source: the grid is
 * detached before an update, rebound after it, and the button states are then recomputed. These
 * handlers are attached in the constructor and detached on Closing, where the main domain is also
 * cleared. Permissions decide once which actions are visible, and deletedRecordsAreShown then
 * decides which of them are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public class ClntForm : Form
    {
        private Panel info2panel;
        private Label label3;
        private Label label1;
        private TextBox tbLoadedRecords;
        private Label label2;
        private Button lookForButton;
        private Label codeLabel;
        private TextBox tbClientName;
        private GroupBox actionGroupBox;
        private Button restoreButton;
        private Button showHideDeletedButton;
        private Button modifyButton;
        private Button deleteButton;
        private Button addButton;
        private GroupBox infoGroupBox;
        private DataGrid clntDataGrid;
        private ContextMenu contextMenu;
        private MenuItem addMenuItem;
        private MenuItem deleteMenuItem;
        private MenuItem modifyMenuItem;
        private MenuItem sDeptActionSeparatorMenuItem;
        private MenuItem showHideDeletedRecordsMenuItem;
        private MenuItem restoreMenuItem;
        private TextBox tbTotalQuantity;
        private Button btnClientGrp;
        private TextBox tbClientGrp;
        private CheckBox cbClientGrp;
        private Button btnImport;

        /// <summary>
        /// Passed only to UpdateClntFullForm when adding or modifying. It may be null, and
        /// SetSareaId can replace it after construction.
        /// </summary>
        private Int32? currentSareaId;

        private Container components = null;

        /// <summary>
        /// clntDomain and showClntDomain are both taken from this domain in the constructor.
        /// showClntDomain owns the grid's Source and the column names used to build filters.
        /// </summary>
        private IClntFormDomain mainDomain;
        private IClntFormClntDomain clntDomain;
        private IClntFormShowClntDomain showClntDomain;

        /// <summary>
        /// Shared by the delete and load worker methods, which show it on entry and hide it in both
        /// catch and finally.
        /// </summary>
        private Splash splash;

        /// <summary>
        /// False selects active rows (delflag 0) and true selects deleted rows (delflag 1).
        /// ShowHideDeletedRecords toggles it, and both the filter and the button-state logic read
        /// it.
        /// </summary>
        private bool deletedRecordsAreShown;

        /// <summary>
        /// Lets GetCurrentClntId get an int back through Control.Invoke.
        /// </summary>
        private delegate int Int32Delegate();

        public ClntForm(IClntFormDomain mainDomain, Int32? sareaId)
        {
            InitializeComponent();

            currentSareaId = sareaId;

            this.mainDomain = mainDomain;
            mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            this.clntDomain = mainDomain.IClntDomain;
            // The domain handlers below each Invoke onto the UI thread, so the domain may raise
            // these events from worker threads.
            this.clntDomain.SourceUpdatingWasStarted += new MethodInvoker(clntDomain_SourceUpdatingWasStarted);
            this.clntDomain.SourceUpdatingWasFinished += new MethodInvoker(clntDomain_SourceUpdatingWasFinished);
            this.clntDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(clntDomain_NeedToUpdateDBOperationInformation);
            this.clntDomain.InterfaceNeedToUpdateSource += new MethodInvoker(clntDomain_InterfaceNeedToUpdateSource);

            this.showClntDomain = this.clntDomain.IShowDomain;

            splash = new Splash(this);

            deletedRecordsAreShown = false;
            // Shows the configured limit at first. _LoadData later overwrites this box with the
            // number of rows actually loaded.
            tbLoadedRecords.Text = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.LoadedRecordsLimit].ToString();

            // Must run after showClntDomain is set, because the table style maps to the name of
            // Source.Table.
            InitialiseDataGrid();

            ApplyRights();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires their events. info2panel starts hidden and is shown only
        /// when _LoadData finds more matches than it loaded. btnClientGrp stays disabled until
        /// cbClientGrp is checked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClntForm));
            this.info2panel = new System.Windows.Forms.Panel();
            this.tbTotalQuantity = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbLoadedRecords = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lookForButton = new System.Windows.Forms.Button();
            this.codeLabel = new System.Windows.Forms.Label();
            this.tbClientName = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.btnImport = new System.Windows.Forms.Button();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.clntDataGrid = new System.Windows.Forms.DataGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.btnClientGrp = new System.Windows.Forms.Button();
            this.tbClientGrp = new System.Windows.Forms.TextBox();
            this.cbClientGrp = new System.Windows.Forms.CheckBox();
            this.info2panel.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clntDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // info2panel
            // 
            this.info2panel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.info2panel.Controls.Add(this.tbTotalQuantity);
            this.info2panel.Controls.Add(this.label3);
            this.info2panel.Controls.Add(this.label1);
            this.info2panel.Controls.Add(this.tbLoadedRecords);
            this.info2panel.Controls.Add(this.label2);
            this.info2panel.Location = new System.Drawing.Point(7, 349);
            this.info2panel.Name = "info2panel";
            this.info2panel.Size = new System.Drawing.Size(420, 32);
            this.info2panel.TabIndex = 7;
            this.info2panel.Visible = false;
            // 
            // tbTotalQuantity
            // 
            this.tbTotalQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTotalQuantity.Enabled = false;
            this.tbTotalQuantity.Location = new System.Drawing.Point(253, 6);
            this.tbTotalQuantity.Name = "tbTotalQuantity";
            this.tbTotalQuantity.Size = new System.Drawing.Size(88, 20);
            this.tbTotalQuantity.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(343, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "доступных";
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(6, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "Выведенно";
            // 
            // tbLoadedRecords
            // 
            this.tbLoadedRecords.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.tbLoadedRecords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbLoadedRecords.Enabled = false;
            this.tbLoadedRecords.Location = new System.Drawing.Point(83, 6);
            this.tbLoadedRecords.MaxLength = 8;
            this.tbLoadedRecords.Name = "tbLoadedRecords";
            this.tbLoadedRecords.Size = new System.Drawing.Size(88, 20);
            this.tbLoadedRecords.TabIndex = 1;
            this.tbLoadedRecords.KeyDown += new KeyEventHandler(this.countTextBox_KeyDown);
            this.tbLoadedRecords.KeyPress += new KeyPressEventHandler(this.countTextBox_KeyPress);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(175, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 15);
            this.label2.TabIndex = 3;
            this.label2.Text = "клиентов из ";
            // 
            // lookForButton
            // 
            this.lookForButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lookForButton.FlatStyle = FlatStyle.Flat;
            this.lookForButton.Location = new System.Drawing.Point(295, 381);
            this.lookForButton.Name = "lookForButton";
            this.lookForButton.Size = new System.Drawing.Size(75, 30);
            this.lookForButton.TabIndex = 3;
            this.lookForButton.Text = "Искать";
            this.lookForButton.Click += new EventHandler(this.lookForButton_Click);
            // 
            // codeLabel
            // 
            this.codeLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.codeLabel.Location = new System.Drawing.Point(7, 389);
            this.codeLabel.Name = "codeLabel";
            this.codeLabel.Size = new System.Drawing.Size(95, 19);
            this.codeLabel.TabIndex = 1;
            this.codeLabel.Text = "Имя клиента:";
            // 
            // tbClientName
            // 
            this.tbClientName.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.tbClientName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbClientName.Location = new System.Drawing.Point(108, 388);
            this.tbClientName.MaxLength = 30;
            this.tbClientName.Name = "tbClientName";
            this.tbClientName.Size = new System.Drawing.Size(181, 20);
            this.tbClientName.TabIndex = 2;
            this.tbClientName.KeyDown += new KeyEventHandler(this.clntNameTextBox_KeyDown);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.btnImport);
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 449);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(716, 56);
            this.actionGroupBox.TabIndex = 8;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // btnImport
            // 
            this.btnImport.FlatStyle = FlatStyle.Flat;
            this.btnImport.Location = new System.Drawing.Point(241, 20);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(70, 23);
            this.btnImport.TabIndex = 3;
            this.btnImport.Text = "Импорт";
            this.btnImport.Click += new EventHandler(this.btnImport_Click);
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.restoreButton.FlatStyle = FlatStyle.Flat;
            this.restoreButton.Location = new System.Drawing.Point(596, 20);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(103, 23);
            this.restoreButton.TabIndex = 5;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.showHideDeletedButton.FlatStyle = FlatStyle.Flat;
            this.showHideDeletedButton.Location = new System.Drawing.Point(462, 20);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
            this.showHideDeletedButton.TabIndex = 4;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click += new EventHandler(this.showDeletedButton_Click);
            // 
            // modifyButton
            // 
            this.modifyButton.FlatStyle = FlatStyle.Flat;
            this.modifyButton.Location = new System.Drawing.Point(165, 20);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(70, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new EventHandler(this.modifyButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.FlatStyle = FlatStyle.Flat;
            this.deleteButton.Location = new System.Drawing.Point(89, 20);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(70, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);
            // 
            // addButton
            // 
            this.addButton.FlatStyle = FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(13, 20);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(70, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new EventHandler(this.addButton_Click);
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.clntDataGrid);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(716, 343);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // clntDataGrid
            // 
            this.clntDataGrid.AllowNavigation = false;
            this.clntDataGrid.ContextMenu = this.contextMenu;
            this.clntDataGrid.DataMember = "";
            this.clntDataGrid.Dock = DockStyle.Fill;
            this.clntDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.clntDataGrid.Location = new System.Drawing.Point(3, 16);
            this.clntDataGrid.Name = "clntDataGrid";
            this.clntDataGrid.Size = new System.Drawing.Size(710, 324);
            this.clntDataGrid.TabIndex = 0;
            this.clntDataGrid.DoubleClick += new EventHandler(this.clntDataGrid_DoubleClick);
            this.clntDataGrid.MouseDown += new MouseEventHandler(this.clntDataGrid_MouseDown);
            this.clntDataGrid.Resize += new EventHandler(this.clntDataGrid_Resize);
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
            this.deleteMenuItem.Click += new EventHandler(this.deleteMenuItem_Click);
            // 
            // modifyMenuItem
            // 
            this.modifyMenuItem.Index = 2;
            this.modifyMenuItem.Text = "Изменить";
            this.modifyMenuItem.Click += new EventHandler(this.modifyMenuItem_Click);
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
            this.showHideDeletedRecordsMenuItem.Click += new EventHandler(this.showHideDletedMenuItem_Click);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Index = 5;
            this.restoreMenuItem.Text = "Восстановить";
            this.restoreMenuItem.Click += new EventHandler(this.restoreMenuItem_Click);
            // 
            // btnClientGrp
            // 
            this.btnClientGrp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnClientGrp.Enabled = false;
            this.btnClientGrp.FlatStyle = FlatStyle.Flat;
            this.btnClientGrp.Location = new System.Drawing.Point(295, 422);
            this.btnClientGrp.Name = "btnClientGrp";
            this.btnClientGrp.Size = new System.Drawing.Size(75, 28);
            this.btnClientGrp.TabIndex = 6;
            this.btnClientGrp.Text = "...";
            this.btnClientGrp.Click += new EventHandler(this.btnClientGrp_Click);
            // 
            // tbClientGrp
            // 
            this.tbClientGrp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.tbClientGrp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbClientGrp.Enabled = false;
            this.tbClientGrp.Location = new System.Drawing.Point(108, 425);
            this.tbClientGrp.MaxLength = 30;
            this.tbClientGrp.Name = "tbClientGrp";
            this.tbClientGrp.Size = new System.Drawing.Size(181, 20);
            this.tbClientGrp.TabIndex = 5;
            // 
            // cbClientGrp
            // 
            this.cbClientGrp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.cbClientGrp.AutoSize = true;
            this.cbClientGrp.FlatStyle = FlatStyle.Flat;
            this.cbClientGrp.Location = new System.Drawing.Point(12, 426);
            this.cbClientGrp.Name = "cbClientGrp";
            this.cbClientGrp.Size = new System.Drawing.Size(58, 17);
            this.cbClientGrp.TabIndex = 4;
            this.cbClientGrp.Text = "Группа";
            this.cbClientGrp.UseVisualStyleBackColor = true;
            this.cbClientGrp.CheckedChanged += new EventHandler(this.cbClientGrp_CheckedChanged);
            // 
            // ClntForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(724, 510);
            this.Controls.Add(this.btnClientGrp);
            this.Controls.Add(this.tbClientGrp);
            this.Controls.Add(this.cbClientGrp);
            this.Controls.Add(this.info2panel);
            this.Controls.Add(this.lookForButton);
            this.Controls.Add(this.codeLabel);
            this.Controls.Add(this.tbClientName);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(740, 300);
            this.Name = "ClntForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Клиенты";
            this.Closing += new CancelEventHandler(this.ClntForm_Closing);
            this.Load += new EventHandler(this.ClntForm_Load);
            this.info2panel.ResumeLayout(false);
            this.info2panel.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.clntDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Runs on the UI thread. The EmailRequired flag chooses which dialog opens, and -1 means
        /// there is no existing record. Once the modal dialog closes, the list is reloaded whatever
        /// the user did.
        /// </summary>
        private void AddRecord()
        {
            try
            {
                if (SAManagerProfile.GetInstance().Flags[ApplicationFlags.EmailRequired])
                {
                    // Only the full form receives currentSareaId.
                    UpdateClntFullForm updateClntFullForm = new UpdateClntFullForm(
                        this,
                        this.mainDomain.IUpdateClntFormDomain,
                        UserActionType.Create,
                        -1,
                        currentSareaId
                        );

                    updateClntFullForm.ShowInTaskbar = false;
                    updateClntFullForm.ShowDialog();
                }
                else
                {
                    UpdateClntForm updateClntForm = new UpdateClntForm(this, this.mainDomain.IUpdateClntFormDomain,
                        UserActionType.Create, -1);

                    updateClntForm.ShowInTaskbar = false;
                    updateClntForm.ShowDialog();
                }

                LoadData();
            }
            catch (Exception ex)
            {
                string msg = UIResourceManager.GetString(6903);
                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
        }

        /// <summary>
        /// Returns at once and runs _DeleteRecord on a pool thread. Nothing waits for the result,
        /// so _DeleteRecord handles its own exceptions.
        /// </summary>
        private void DeleteRecord()
        {
            MethodInvoker deleteRecord = new MethodInvoker(_DeleteRecord);
            deleteRecord.BeginInvoke(null, null);
        }

        private void _DeleteRecord()
        {
            try
            {
                splash.Show();
                // Called from the worker thread, so GetCurrentClntId marshals the read onto the UI
                // thread. An early return with -1 still passes through finally, which hides the
                // splash.
                int clntId = GetCurrentClntId();

                if (clntId < 0)
                {
                    return;
                }

                IClntFormDeleteClntDomain deleteDomain = clntDomain.IDeleteDomain;

                deleteDomain.Delete(clntId);
                // Save persists the deletion made by the delete domain.
                mainDomain.Save();
            }
            catch (Exception ex)
            {
                // Hides the splash before the error box so it does not cover the message; finally
                // hides it again.
                splash.Hide();
                string msg = UIResourceManager.GetString(2304);

                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// A negative id means there is no current row, and the method then returns silently.
        /// </summary>
        private void ModifyRecord()
        {
            try
            {
                int clntId = GetCurrentClntId();

                if (clntId < 0)
                {
                    return;
                }

                if (SAManagerProfile.GetInstance().Flags[ApplicationFlags.EmailRequired])
                {
                    UpdateClntFullForm updateClntFullForm = new UpdateClntFullForm(this, this.mainDomain.IUpdateClntFormDomain,
                        UserActionType.Modify, clntId, currentSareaId);

                    updateClntFullForm.ShowInTaskbar = false;
                    updateClntFullForm.ShowDialog();
                }
                else
                {
                    UpdateClntForm updateClntForm = new UpdateClntForm(this, this.mainDomain.IUpdateClntFormDomain,
                        UserActionType.Modify, clntId);

                    updateClntForm.ShowInTaskbar = false;
                    updateClntForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                string msg = UIResourceManager.GetString(2307);
                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
        }

        private void ShowHideDeletedRecords()
        {
            deletedRecordsAreShown = !deletedRecordsAreShown;

            LoadData();
        }

        /// <summary>
        /// Restore always uses UpdateClntForm, whatever the EmailRequired flag says.
        /// </summary>
        private void RestoreRecord()
        {
            try
            {
                int clntId = GetCurrentClntId();

                if (clntId < 0)
                {
                    return;
                }

                UpdateClntForm updateClntForm = new UpdateClntForm(this, this.mainDomain.IUpdateClntFormDomain,
                    UserActionType.Restore, clntId);

                updateClntForm.ShowInTaskbar = false;
                updateClntForm.ShowDialog();
            }
            catch (Exception ex)
            {
                string msg = UIResourceManager.GetString(2305);
                SAMessage.ShowAndLogApplicationErrorEx(this, msg, ex);
            }
        }

        private void Import()
        {
            MethodInvoker import = new MethodInvoker(_Import);
            import.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs on a pool thread. The exception's own message is shown as the error text, and a
        /// successful import starts another background load.
        /// </summary>
        private void _Import()
        {
            try
            {
                this.clntDomain.Import(this,
                    new HelperFunctionality.Controls.SplashShower(this));

                LoadData();
            }
            catch (Exception exception)
            {
                SAMessage.ShowAndLogApplicationErrorEx(this,
                    exception.Message, exception);
            }
        }

        /// <summary>
        /// Runs on the UI thread through clntDomain_InterfaceNeedToUpdateSource. Buttons are
        /// refreshed only when UpdateSource reports a change.
        /// </summary>
        private void UpdateClntSource()
        {
            bool clientsSourceWasUpdated = this.showClntDomain.UpdateSource();

            if (clientsSourceWasUpdated)
            {
                UpdateMenuAndButtonsState();
            }
        }

        /// <summary>
        /// Detaches the grid so it does not read Source while the domain is rebuilding it.
        /// </summary>
        private void ProcessBeginningUpdatingClntSource()
        {
            this.clntDataGrid.DataSource = null;
        }

        /// <summary>
        /// Rebinds the grid to the updated Source.
        /// </summary>
        private void ProcessEndingUpdatingClntSource()
        {
            this.clntDataGrid.DataSource = this.showClntDomain.Source;
        }

        private void LoadData()
        {
            MethodInvoker loadData = new MethodInvoker(_LoadData);
            loadData.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs on a pool thread. It builds a filter string, loads up to the profile limit, counts
        /// all matches with the same filter, and shows the limit panel only when some matches were
        /// left out.
        /// </summary>
        private void _LoadData()
        {
            try
            {
                splash.Show();
                string clntName = ControlHelper.GetPropertyValue<string, TextBox>(
                    this.tbClientName, "Text");

                // Doubling single quotes keeps the name inside the quoted LIKE literal.
                clntName = clntName.Replace("'", "''");

                // For example, the name O'Brien on the active list with group 7 checked gives
                // "<delflag column> = 0 AND <name column> LIKE 'O''Brien%'  AND <group column> = 7
                // ".
                int delflag = (this.deletedRecordsAreShown ? 1 : 0);

                // Form the WHERE-clause.
                clntName = String.Format("{0} = {1} AND {2} LIKE '{3}%' ",
                    this.showClntDomain.DelflagColumnName, delflag.ToString(),
                    this.showClntDomain.ClntNameColumnName, clntName);

                // Add the client group condition when the group filter is on.
                if (cbClientGrp.Checked && this.ClientGrpId != -1)
                    clntName = String.Format("{0} AND {1} = {2} ",
                        clntName, this.showClntDomain.ClntGrpIdColumnName, this.ClientGrpId);


                // The limit is read from the profile on every load, not from tbLoadedRecords.
                int soughtForQuantity = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.LoadedRecordsLimit];

                int actuallyLoadedQuantity = this.showClntDomain.LoadData(soughtForQuantity, clntName);

                // For example, with a limit of 500 and 1200 matches, LoadData returns 500. The
                // panel then reads 500 of 1200, and the else branch hides it once everything fits.
                int foundQuantity = this.clntDomain.GetNumberOfClntRecords(clntName);

                if (actuallyLoadedQuantity < foundQuantity)
                {
                    ControlHelper.SetPropertyValue<TextBox, string>(this.tbLoadedRecords, "Text",
                        actuallyLoadedQuantity.ToString());
                    ControlHelper.SetPropertyValue<TextBox, string>(this.tbTotalQuantity, "Text",
                        foundQuantity.ToString());

                    ControlHelper.CallMethod<Panel>(this.info2panel, "Show", null);
                }
                else
                {
                    ControlHelper.CallMethod<Panel>(this.info2panel, "Hide", null);
                }

                // Called from the worker thread. UpdateMenuAndButtonsState marshals the work
                // itself.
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
        /// The InvokeRequired check lets both UI-thread callers and worker threads call this.
        /// </summary>
        private void UpdateMenuAndButtonsState()
        {
            if (this.InvokeRequired)
            {
                MethodInvoker updater = new MethodInvoker(_UpdateMenuAndButtonsState);
                this.Invoke(updater);
            }
            else
            {
                _UpdateMenuAndButtonsState();
            }
        }

        private void _UpdateMenuAndButtonsState()
        {
            // True when at least one row is loaded. It gates the actions that need a current
            // record.
            bool enable = (this.showClntDomain.Source.Count != 0);

            // In deleted mode only restore can be enabled. The same button and menu item switch
            // between the two modes, and their text changes through the resource strings.
            if (this.deletedRecordsAreShown)
            {
                this.addButton.Enabled = false;
                this.addMenuItem.Enabled = false;

                this.deleteButton.Enabled = false;
                this.deleteMenuItem.Enabled = false;

                this.btnImport.Enabled = false;
                this.modifyButton.Enabled = false;
                this.modifyMenuItem.Enabled = false;

                string text = UIResourceManager.GetString(2301);
                this.showHideDeletedButton.Text = text;
                this.showHideDeletedRecordsMenuItem.Text = text;

                this.restoreButton.Enabled = enable;
                this.restoreMenuItem.Enabled = enable;
            }
            else
            {
                this.addButton.Enabled = true;
                this.addMenuItem.Enabled = true;

                this.deleteButton.Enabled = enable;
                this.deleteMenuItem.Enabled = enable;

                this.btnImport.Enabled = true;
                this.modifyButton.Enabled = enable;
                this.modifyMenuItem.Enabled = enable;

                string text = UIResourceManager.GetString(2302);
                this.showHideDeletedButton.Text = text;
                this.showHideDeletedRecordsMenuItem.Text = text;

                this.restoreButton.Enabled = false;
                this.restoreMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Builds a single column mapped to the client name, with a width of the grid minus the
        /// scroll bar minus 4 pixels. The grid applies the style only to a table whose name matches
        /// the style's MappingName.
        /// </summary>
        private void InitialiseDataGrid()
        {
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            SaManagerColoredTextBoxColumn column = new SaManagerColoredTextBoxColumn();

            column.MappingName = this.showClntDomain.ClntNameColumnName;
            column.HeaderText = UIResourceManager.GetString(2303);
            column.Width = this.clntDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
            column.ShowSelect = true;

            tableStyle.GridColumnStyles.Add(column);

            tableStyle.MappingName = this.showClntDomain.Source.Table.TableName;
            tableStyle.GridLineColor = System.Drawing.Color.Black;
            tableStyle.AllowSorting = true;
            tableStyle.RowHeadersVisible = false;

            this.clntDataGrid.TableStyles.Clear();
            this.clntDataGrid.ReadOnly = true;
            this.clntDataGrid.CaptionVisible = false;
            this.clntDataGrid.TableStyles.Add(tableStyle);
        }

        /// <summary>
        /// Sets visibility only, once at construction. Enabled states are handled separately by
        /// _UpdateMenuAndButtonsState, and btnImport is not touched here.
        /// </summary>
        private void ApplyRights()
        {
            IPermissions permissions = this.clntDomain.IPermissions;

            bool mayCreate = permissions.MayCreate;
            bool mayModify = permissions.MayModify;
            bool mayDelete = permissions.MayDelete;
            bool mayBrowseDeleted = permissions.MayBrowseDeleted;
            bool mayRestore = permissions.MayRestore;
            bool mayImport = true;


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

            // With no permitted action, the context menu is removed and the whole action group is
            // hidden. That also hides btnImport, which sits inside the group.
            if ((!mayCreate) && (!mayModify) && (!mayDelete) &&
                (!mayBrowseDeleted) && (!mayRestore))
            {
                this.clntDataGrid.ContextMenu = null;

                this.actionGroupBox.Visible = false;
            }

            // The separator appears only when there are items on both sides of it. Create plus
            // restore shows it; create alone hides it.
            if (((mayCreate || mayModify || mayDelete) &&
                (mayBrowseDeleted || mayRestore)))
            {
                this.sDeptActionSeparatorMenuItem.Visible = true;
            }
            else
            {
                this.sDeptActionSeparatorMenuItem.Visible = false;
            }
        }

        /// <summary>
        /// Invoke returns the boxed int from _GetCurrentClntId, and Convert unboxes it.
        /// </summary>
        private int GetCurrentClntId()
        {
            if (this.InvokeRequired)
            {
                Int32Delegate getCurrentClntId = new Int32Delegate(_GetCurrentClntId);
                int id = Convert.ToInt32(this.Invoke(getCurrentClntId));
                return id;
            }
            else
            {
                return _GetCurrentClntId();
            }
        }

        /// <summary>
        /// Reads the current row from the form's BindingContext for Source, and returns -1 when
        /// there is no manager, no position or no row.
        /// </summary>
        private int _GetCurrentClntId()
        {
            BindingManagerBase bindingManager = this.BindingContext[this.showClntDomain.Source];

            if (bindingManager == null || bindingManager.Position == -1)
            {
                return -1;
            }

            DataRowView dataRowView = (DataRowView)bindingManager.Current;

            if (dataRowView != null)
            {
                int id = Convert.ToInt32(dataRowView[this.showClntDomain.ClntIdColumnName]);
                return id;
            }

            return -1;
        }

        // Event handlers.
        private void ClntForm_Load(object sender, EventArgs e)
        {
            // The first load starts in the background as soon as the form loads.
            LoadData();
        }

        /// <summary>
        /// Removing a new delegate works because delegates compare equal by target and method. Each
        /// handler attached in the constructor is detached here before the main domain is cleared.
        /// </summary>
        private void ClntForm_Closing(object sender, CancelEventArgs e)
        {
            this.mainDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

            this.clntDomain.SourceUpdatingWasStarted -= new MethodInvoker(clntDomain_SourceUpdatingWasStarted);
            this.clntDomain.SourceUpdatingWasFinished -= new MethodInvoker(clntDomain_SourceUpdatingWasFinished);
            this.clntDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler(this.clntDomain_NeedToUpdateDBOperationInformation);
            this.clntDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(clntDomain_InterfaceNeedToUpdateSource);


            this.mainDomain.Clear();
        }

        /// <summary>
        /// Opens the dialog only where the Modify button could act: in active mode and with modify
        /// permission.
        /// </summary>
        private void clntDataGrid_DoubleClick(object sender, EventArgs e)
        {
            if ((!deletedRecordsAreShown) && clntDomain.IPermissions.MayModify)
            {
                ModifyRecord();
            }
        }

        /// <summary>
        /// Sums the widths of every column except the last and gives the last one the rest. With
        /// one column, a grid width of 710 and a scroll bar width of 17, that is 710 - 17 - 0 - 4 =
        /// 689.
        /// </summary>
        private void clntDataGrid_Resize(object sender, EventArgs e)
        {
            int idx = 0;
            int width = 0;
            string clntTableName = this.showClntDomain.Source.Table.TableName;

            for (; idx < this.clntDataGrid.TableStyles[clntTableName].GridColumnStyles.Count - 1; idx++)
            {
                width += this.clntDataGrid.TableStyles[clntTableName].GridColumnStyles[idx].Width;
            }

            this.clntDataGrid.TableStyles[clntTableName].GridColumnStyles[idx].Width = clntDataGrid.Width -
                SystemInformation.VerticalScrollBarWidth - width - 4;
        }

        /// <summary>
        /// Moves the current row to the row under any mouse press, so context-menu actions apply to
        /// the clicked row. HitTest gives -1 off the rows, which leaves the selection unchanged.
        /// </summary>
        private void clntDataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            DataGrid grid = sender as DataGrid;

            int rowIdx = grid.HitTest(e.X, e.Y).Row;

            if (rowIdx != -1)
            {
                grid.CurrentRowIndex = rowIdx;
            }
        }

        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            // Intentionally did nothing.
        }

        /// <summary>
        /// Invoke blocks the raising thread until the UI thread has detached the grid.
        /// </summary>
        private void clntDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker processBeginning = new MethodInvoker(ProcessBeginningUpdatingClntSource);

            this.Invoke(processBeginning);
        }

        private void clntDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker processEnding = new MethodInvoker(ProcessEndingUpdatingClntSource);

            this.Invoke(processEnding);
        }

        /// <summary>
        /// Shows the domain's progress message on the splash.
        /// </summary>
        private void clntDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
        {
            this.splash.SetText(info.message);
        }

        private void clntDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker updateClntSource = new MethodInvoker(UpdateClntSource);

            this.Invoke(updateClntSource);
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            AddRecord();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            DeleteRecord();
        }

        private void modifyButton_Click(object sender, EventArgs e)
        {
            ModifyRecord();
        }

        private void showDeletedButton_Click(object sender, EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        private void restoreButton_Click(object sender, EventArgs e)
        {
            RestoreRecord();
        }

        private void lookForButton_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void addMenuItem_Click(object sender, EventArgs e)
        {
            AddRecord();
        }

        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            DeleteRecord();
        }

        private void modifyMenuItem_Click(object sender, EventArgs e)
        {
            ModifyRecord();
        }

        private void showHideDletedMenuItem_Click(object sender, EventArgs e)
        {
            ShowHideDeletedRecords();
        }

        private void restoreMenuItem_Click(object sender, EventArgs e)
        {
            RestoreRecord();
        }

        private void clntNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                LoadData();
            }
        }

        private void countTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                LoadData();
            }
        }

        /// <summary>
        /// Lets through only digits and control keys such as Backspace.
        /// </summary>
        private void countTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !(Char.IsDigit(e.KeyChar) || Char.IsControl(e.KeyChar));
        }

        /// <summary>
        /// Toggling the box enables the group picker and reloads. While it is checked with no group
        /// chosen, ClientGrpId is -1 and the filter gets no group condition.
        /// </summary>
        private void cbClientGrp_CheckedChanged(object sender, EventArgs e)
        {
            btnClientGrp.Enabled = cbClientGrp.Checked;
            LoadData();
        }

        private void btnClientGrp_Click(object sender, EventArgs e)
        {
            DomainsManager DomManager = DomainsManager.GetInstance();
            IChooseClntGrpFormDomain clntGrpDomain =
                DomManager.DiscFormDomain.IUpdateDiscFormDomain.IUpdateDiscValAndCondFormDomain.IChooseClntGrpDomain;

            ChooseClntGrpForm showClntGrpForm = new ChooseClntGrpForm(clntGrpDomain);

            showClntGrpForm.ShowInTaskbar = false;
            showClntGrpForm.Owner = this;
            showClntGrpForm.Location = new Point(this.Location.X, this.Location.Y);

            // The result is keyed by group id. An empty result keeps the current group and skips
            // the reload.
            SortedList<int, string> showClntGrps = showClntGrpForm.ChooseClntGrps();

            int quantityClntGrps = showClntGrps.Count;

            if (quantityClntGrps != 0)
            {
                // Each pair overwrites the last one and starts its own load, so the group with the
                // largest key ends up shown in tbClientGrp.
                foreach (KeyValuePair<Int32, String> showClntGrp in showClntGrps)
                {
                    this.ClientGrpId = showClntGrp.Key;
                    this.ClientGrpName = showClntGrp.Value;
                
                    LoadData();
                }
            }
        }

        public String ClientGrpName
        {
            get { return this.tbClientGrp.Text; }
            set { this.tbClientGrp.Text = value; }
        }

        /// <summary>
        /// Stored in tbClientGrp.Tag. It reads -1 while the Tag is not an int, as before any pick.
        /// </summary>
        public Int32 ClientGrpId
        {
            get
            {
                if (this.tbClientGrp.Tag is Int32)
                {
                    return (Int32)this.tbClientGrp.Tag;
                }
                else
                {
                    return -1;
                }
            }
            set { this.tbClientGrp.Tag = value; }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            this.Import();
        }

        /// <summary>
        /// Replaces the id passed to later add and modify dialogs.
        /// </summary>
        public void SetSareaId(Int32? sareaId)
        {
            this.currentSareaId = sareaId;
        }
    }
}
