/*
 * Edits a cashier group in a dialog: its name, a disabled flag and an on/off value for each
 * cashier permission, shown as check boxes in sixteen category trees that are chosen from a list
 * on the left. Load starts _LoadData on a background thread. The domains'
 * SourceUpdatingWasFinished events then marshal back to the UI thread to fill in the name, the
 * flag and the check marks. OK validates the name, then _SaveData on a background thread writes
 * the group, one Update per permission and mainDomain.Save, and sets DialogResult to OK only if
 * every step succeeds. Closing detaches the tree and domain handlers the form attached.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.SAManager.Domain;

    /// <summary>
    /// State lives in fields that are shared between the UI thread and the background threads
    /// started by LoadData and SaveData. Members that read or set controls from those threads go
    /// through wrappers that check InvokeRequired. The caller learns the outcome only through
    /// DialogResult: _SaveData sets OK after a successful save, and the cancel button sets Cancel.
    /// </summary>
    public class UpdateCashierGrpForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox infoGroupBox;
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        /// <summary>
        /// Holds the group name. The designer sets MaxLength to 30. The text is trimmed before it
        /// is validated or saved, so surrounding spaces never reach the domain.
        /// </summary>
        private System.Windows.Forms.TextBox cashierGrpNameTextBox;
        /// <summary>
        /// Checked means the group record is marked disabled. It is filled from CashierGrpDisabled
        /// on load and sent as the cashierGrpDisabled argument on save.
        /// </summary>
        private System.Windows.Forms.CheckBox cashierGrpDisabledCheckBox;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Hosts one check-box TreeView per permission category. All of them dock to Fill in the
        /// same area, so only the front one is visible, and listOfLogicalPermissions_AfterSelect
        /// decides which one that is.
        /// </summary>
        private System.Windows.Forms.Panel rightPanel;
        private System.Windows.Forms.Splitter splitter1;
        /// <summary>
        /// Hosts listOfLogicalPermissions, the category list that decides which tree in rightPanel
        /// is shown.
        /// </summary>
        private System.Windows.Forms.Panel leftPanel;
        private System.Windows.Forms.Panel DescriptionPanel;
        /// <summary>
        /// Shows the long description of the selected permission, or is empty when the shown
        /// category has no selected node.
        /// </summary>
        private System.Windows.Forms.Label PermissionLongDescriptionLabel;
        /// <summary>
        /// Clears only the check boxes of the category currently selected on the left, through
        /// _SetAllChecked(false).
        /// </summary>
        private System.Windows.Forms.Button buttonClearAll;
        /// <summary>
        /// Checks only the boxes of the category currently selected on the left, through
        /// _SetAllChecked(true).
        /// </summary>
        private System.Windows.Forms.Button buttonSelectAll;

        /// <summary>
        /// Dispose disposes this container only when it is not null.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Root domain passed in by the caller. Every other domain field is read from it in the
        /// constructor. It is saved after all updates in _SaveData and cleared when the form
        /// closes.
        /// </summary>
        private IUpdateCashierGrpFormDomain mainDomain;
        /// <summary>
        /// Group domain. It supplies the add and modify sub-domains, the new id for Add, the lookup
        /// by name used in validation, and the SourceUpdatingWasFinished event that fills the name
        /// and flag.
        /// </summary>
        private IUpdateCashierGrpFormCashierGrpDomain cashierGrpDomain;
        /// <summary>
        /// Read side of the group domain. LoadRecordIntoDataSet loads the record for an id, and
        /// Source then gives the CashierGrpInfo that is copied into the controls.
        /// </summary>
        private IUpdateCashierGrpFormShowCashierGrpDomain showCashierGrpDomain;
        /// <summary>
        /// Permission domain. Its IUpdateDomain receives one Update per permission on save, and its
        /// SourceUpdatingWasFinished event triggers setting the check marks.
        /// </summary>
        private IUpdateCashierGrpFormCashierPvgDomain cashierPvgDomain;
        /// <summary>
        /// Read side of the permission domain. Source is a DataTable whose key and value columns
        /// are named by CashierPvgKeyColumnName and CashierPvgValueColumnName.
        /// </summary>
        private IUpdateCashierGrpFormShowCashierPvgDomain showCashierPvgDomain;

        /// <summary>
        /// Category list on the left. The Tag of each of its nodes is that category's TreeView in
        /// rightPanel, and the Tag of each node in those trees is a boxed Permission. Loading,
        /// saving, select-all and the description display all walk this two-level structure. A new
        /// category must keep the same Tag convention, or the casts throw InvalidCastException.
        /// </summary>
        private System.Windows.Forms.TreeView listOfLogicalPermissions;
        /// <summary>
        /// Chooses the branch in the constructor, _LoadData and _SaveData. Only Add and Modify are
        /// handled; any other value skips all three switches.
        /// </summary>
        private UserActionType userAction;
        /// <summary>
        /// Id the group is loaded and saved under. For Add it is -1 after construction until
        /// _LoadData replaces it with GetNewCashierGrpId; for Modify it is the caller's id.
        /// Validation compares a found group's id against it, so a group that keeps its own name
        /// passes.
        /// </summary>
        private int currentCashierGrpId;

        /// <summary>
        /// Progress overlay for background work. It is shown at the start of _LoadData and
        /// _SaveData and hidden in their finally blocks. Its text is updated by the three
        /// NeedToUpdateDBOperationInformation handlers.
        /// </summary>
        private Splash splash;

        /// <summary>
        /// Builds the controls, attaches to the domains and sets the title and id for the chosen
        /// action. No data is loaded here; that waits for the Load event. owner must not be null,
        /// because the position is computed from it.
        /// </summary>
        public UpdateCashierGrpForm(Form owner, IUpdateCashierGrpFormDomain mainDomain, UserActionType userAction, int cashierGrpId)
        {
            // Must run before CreateUIElments, which adds trees to rightPanel and leftPanel, and
            // those panels are created here.
            InitializeComponent();
            // Builds all category trees and the category list before any domain event can arrive,
            // so the check-mark code always finds them in place.
            CreateUIElments();
            // Owner is set before Location because the next line converts a point through Owner.
            // For example, an owner whose client origin is at screen (100, 200) puts this form at
            // (130, 230).
            Owner = owner;
            // Position relative with cascading.
            Location = Owner.PointToScreen(new Point(30, 30));
            // Stored before the switch below because _LoadData and _SaveData read it again later
            // on other threads.
            this.userAction = userAction;
            // Created with this form as argument. Its Show, Hide and SetText are called from the
            // background threads as well as from event handlers.
            splash = new Splash(this);

            #region mainDomain
            {
                // The handler only forwards info.message to the splash text. The matching removal
                // is in UpdateCashierGrpForm_Closing. Both must stay paired, or the domain keeps
                // calling into a closed form.
                this.mainDomain = mainDomain;
                mainDomain.NeedToUpdateDBOperationInformation += new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(
                    mainDomain_NeedToUpdateDBOperationInformation);
            }
            #endregion

            #region cashierGrpDomain
            {
                // The group and permission domains come from mainDomain rather than from
                // parameters, so the domains this form updates belong to the mainDomain that is
                // saved at the end of _SaveData.
                this.cashierGrpDomain = mainDomain.ICashierGrpDomain;
                // When the group source has been refreshed, the handler marshals
                // ProcessEndingUpdatingCashierGrpSource to the UI thread, which copies the name
                // and flag into the controls.
                cashierGrpDomain.SourceUpdatingWasFinished += new System.Windows.Forms.MethodInvoker(
                    cashierGrpDomain_SourceUpdatingWasFinished);
                // Progress text from the group domain goes to the splash, like the main domain's.
                cashierGrpDomain.NeedToUpdateDBOperationInformation += new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(
                    cashierGrpDomain_NeedToUpdateDBOperationInformation);

            // Read interface used by _LoadData to load the record and by
            // ProcessEndingUpdatingCashierGrpSource to read it.
            showCashierGrpDomain = cashierGrpDomain.IShowDomain;
            }
            #endregion

            #region cashierPvgDomain
            {
                this.cashierPvgDomain = mainDomain.ICashierPvgDomain;
                // When the permission source has been refreshed, the handler marshals
                // ProcessEndingUpdatingCashierPvgSource to the UI thread, which sets the check
                // marks.
                cashierPvgDomain.SourceUpdatingWasFinished += new System.Windows.Forms.MethodInvoker(
                    cashierPvgDomain_SourceUpdatingWasFinished);
                cashierPvgDomain.NeedToUpdateDBOperationInformation += new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(
                    cashierPvgDomain_NeedToUpdateDBOperationInformation);

                // Read interface giving the permission rows and the names of their key and value
                // columns.
                showCashierPvgDomain = cashierPvgDomain.IShowDomain;
            }
            #endregion

            // Any value other than Add or Modify leaves currentCashierGrpId at its default of 0
            // and the title unchanged.
            switch (userAction)
            {
                case UserActionType.Add:
                    {
                        // -1 is held until _LoadData replaces it with the id returned by the add
                        // domain's GetNewCashierGrpId.
                        this.currentCashierGrpId = -1;
                        // The title is looked up by id in UIResourceManager: 2500 here, 2501 for
                        // Modify.
                        this.Text = UIResourceManager.GetString(2500);
                        break;
                    }
                case UserActionType.Modify:
                    {
                        // The existing group's id; _LoadData loads the group's record and
                        // permissions by it.
                        this.currentCashierGrpId = cashierGrpId;
                        this.Text = UIResourceManager.GetString(2501);
                        break;
                    }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Base Form disposal runs in both cases and releases the child controls.
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.DescriptionPanel = new System.Windows.Forms.Panel();
            this.PermissionLongDescriptionLabel = new System.Windows.Forms.Label();
            this.cashierGrpDisabledCheckBox = new System.Windows.Forms.CheckBox();
            this.nameLabel = new System.Windows.Forms.Label();
            this.cashierGrpNameTextBox = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.buttonClearAll = new System.Windows.Forms.Button();
            this.infoGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.DescriptionPanel.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // infoGroupBox
            //
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.groupBox1);
            this.infoGroupBox.Controls.Add(this.DescriptionPanel);
            this.infoGroupBox.Controls.Add(this.cashierGrpDisabledCheckBox);
            this.infoGroupBox.Controls.Add(this.nameLabel);
            this.infoGroupBox.Controls.Add(this.cashierGrpNameTextBox);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(571, 407);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            //
            // groupBox1
            //
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.rightPanel);
            this.groupBox1.Controls.Add(this.splitter1);
            this.groupBox1.Controls.Add(this.leftPanel);
            this.groupBox1.Location = new System.Drawing.Point(3, 70);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(565, 302);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Права";
            //
            // rightPanel
            //
            this.rightPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightPanel.Location = new System.Drawing.Point(210, 16);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(352, 283);
            this.rightPanel.TabIndex = 2;
            //
            // splitter1
            //
            this.splitter1.Location = new System.Drawing.Point(207, 16);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 283);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            //
            // leftPanel
            //
            this.leftPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPanel.Location = new System.Drawing.Point(3, 16);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(204, 283);
            this.leftPanel.TabIndex = 0;
            //
            // DescriptionPanel
            //
            this.DescriptionPanel.Controls.Add(this.PermissionLongDescriptionLabel);
            this.DescriptionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.DescriptionPanel.Location = new System.Drawing.Point(3, 372);
            this.DescriptionPanel.Name = "DescriptionPanel";
            this.DescriptionPanel.Size = new System.Drawing.Size(565, 32);
            this.DescriptionPanel.TabIndex = 4;
            //
            // PermissionLongDescriptionLabel
            //
            this.PermissionLongDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PermissionLongDescriptionLabel.Location = new System.Drawing.Point(0, 0);
            this.PermissionLongDescriptionLabel.Name = "PermissionLongDescriptionLabel";
            this.PermissionLongDescriptionLabel.Size = new System.Drawing.Size(565, 32);
            this.PermissionLongDescriptionLabel.TabIndex = 0;
            this.PermissionLongDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // cashierGrpDisabledCheckBox
            //
            this.cashierGrpDisabledCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cashierGrpDisabledCheckBox.Location = new System.Drawing.Point(11, 43);
            this.cashierGrpDisabledCheckBox.Name = "cashierGrpDisabledCheckBox";
            this.cashierGrpDisabledCheckBox.Size = new System.Drawing.Size(138, 21);
            this.cashierGrpDisabledCheckBox.TabIndex = 2;
            this.cashierGrpDisabledCheckBox.Text = "Запись не активна";
            //
            // nameLabel
            //
            this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.nameLabel.Location = new System.Drawing.Point(8, 20);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new System.Drawing.Size(40, 13);
            this.nameLabel.TabIndex = 0;
            this.nameLabel.Text = "Имя:";
            //
            // cashierGrpNameTextBox
            //
            this.cashierGrpNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.cashierGrpNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cashierGrpNameTextBox.Location = new System.Drawing.Point(48, 17);
            this.cashierGrpNameTextBox.MaxLength = 30;
            this.cashierGrpNameTextBox.Name = "cashierGrpNameTextBox";
            this.cashierGrpNameTextBox.Size = new System.Drawing.Size(508, 20);
            this.cashierGrpNameTextBox.TabIndex = 1;
            //
            // actionGroupBox
            //
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.buttonClearAll);
            this.actionGroupBox.Controls.Add(this.buttonSelectAll);
            this.actionGroupBox.Controls.Add(this.cancelButton);
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 408);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(571, 56);
            this.actionGroupBox.TabIndex = 1;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            //
            // cancelButton
            //
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(481, 20);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(82, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            //
            // okButton
            //
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.okButton.Location = new System.Drawing.Point(389, 20);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(81, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Принять";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            //
            // buttonSelectAll
            //
            this.buttonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSelectAll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonSelectAll.Location = new System.Drawing.Point(11, 20);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(88, 23);
            this.buttonSelectAll.TabIndex = 2;
            this.buttonSelectAll.Text = "Выбрать все";
            this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
            //
            // buttonClearAll
            //
            this.buttonClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClearAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClearAll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonClearAll.Location = new System.Drawing.Point(105, 20);
            this.buttonClearAll.Name = "buttonClearAll";
            this.buttonClearAll.Size = new System.Drawing.Size(81, 23);
            this.buttonClearAll.TabIndex = 3;
            this.buttonClearAll.Text = "Снять все";
            this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
            //
            // UpdateCashierGrpForm
            //
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(579, 469);
            this.Controls.Add(this.infoGroupBox);
            this.Controls.Add(this.actionGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateCashierGrpForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateCashierGrpForm_Closing);
            this.Load += new System.EventHandler(this.UpdateCashierGrpForm_Load);
            this.infoGroupBox.ResumeLayout(false);
            this.infoGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.DescriptionPanel.ResumeLayout(false);
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Builds the sixteen category trees and stacks them in rightPanel. It then fills the left
        /// list with one node per category, whose Tag points at that category's tree, in the same
        /// order as the trees. Selection on either side only changes what is shown; the Checked
        /// state of the permission nodes is what loading sets and saving reads.
        /// </summary>
        private void CreateUIElments()
        {
            // Создание дерева.
            #region Создание дерева. Определение узлов
            {
                // Each call returns a new check-box TreeView whose nodes carry Permission tags.
                // Node order within a tree is the order of the Nodes.Add calls in its method.
                TreeView startFinishWorkPermissionsTreeView = CreateStartFinishWorkPermissionsLogicalGroupTreeView();
                TreeView workOnCheckInvoicePermissionsTreeView = CreateWorkOnCheckInvoicePermissionsLogicalGroupTreeView();
                TreeView workOnDiscountPermissionsTreeView = CreateWorkOnDiscountPermissionsLogicalGroupTreeView();
                TreeView checkPaymenthPermissionsTreeView = CreateCheckPaymenthPermissionsLogicalGroupTreeView();
                TreeView checkReturnPermissionsTreeView = CreateCheckReturnPermissionsLogicalGroupTreeView();
                TreeView contingencyDialogsPermissionsTreeView = CreateContingencyDialogsPermissionsLogicalGroupTreeView();
                TreeView workOnShiftPermissionsTreeView = CreateWorkOnShiftPermissionsLogicalGroupTreeView();
                TreeView useFiscalPrinterPermissionsTreeView = CreateUseFiscalPrinterPermissionsLogicalGroupTreeView();
                TreeView workOnInterfacePermissionsTreeView = CreateWorkOnInterfacePermissionsLogicalGroupTreeView();
                TreeView administerPermissionsTreeView = CreateAdministerPermissionsLogicalGroupTreeView();
                TreeView useTellerTerminalPermissionsTreeView = CreateUseTellerTerminalPermissionsLogicalGroupTreeView();
                TreeView workOnDelayedChecksPermissionsTreeView = CreateWorkOnDelayedChecksPermissionsLogicalGroupTreeView();
                TreeView workOnAvancedChecksPermissionsTreeView = CreateWorkOnAvancedChecksPermissionsLogicalGroupTreeView();
                TreeView workOnNulabelChecksPermissionsTreeView = CreateWorkOnNulabelChecksPermissionsLogicalGroupTreeView();
                TreeView restaurantsPermissionsLogicalGroupTreeView = CreateRestaurantsPermissionsLogicalGroupTreeView();
                TreeView lsPermissionsLogicalGroupTreeView = CreateLSPermissionsLogicalGroupTreeView();

                // All trees dock to Fill in the same panel, so they overlap. The one at the front
                // of the z-order is the only one visible, and BringToFront in
                // listOfLogicalPermissions_AfterSelect changes which one that is.
                this.rightPanel.Controls.Add(startFinishWorkPermissionsTreeView);
                this.rightPanel.Controls.Add(workOnCheckInvoicePermissionsTreeView);
                this.rightPanel.Controls.Add(workOnDiscountPermissionsTreeView);
                this.rightPanel.Controls.Add(checkPaymenthPermissionsTreeView);
                this.rightPanel.Controls.Add(checkReturnPermissionsTreeView);
                this.rightPanel.Controls.Add(contingencyDialogsPermissionsTreeView);
                this.rightPanel.Controls.Add(workOnShiftPermissionsTreeView);
                this.rightPanel.Controls.Add(useFiscalPrinterPermissionsTreeView);
                this.rightPanel.Controls.Add(workOnInterfacePermissionsTreeView);
                this.rightPanel.Controls.Add(administerPermissionsTreeView);
                this.rightPanel.Controls.Add(useTellerTerminalPermissionsTreeView);
                this.rightPanel.Controls.Add(workOnDelayedChecksPermissionsTreeView);
                this.rightPanel.Controls.Add(workOnAvancedChecksPermissionsTreeView);
                this.rightPanel.Controls.Add(workOnNulabelChecksPermissionsTreeView);
                this.rightPanel.Controls.Add(restaurantsPermissionsLogicalGroupTreeView);
                this.rightPanel.Controls.Add(lsPermissionsLogicalGroupTreeView);

                // The cast assumes rightPanel holds nothing but these TreeViews; any other control
                // added here would make the loop throw InvalidCastException. The Closing handler
                // relies on the same assumption.
                foreach (TreeView permissionsGroupTreeView in this.rightPanel.Controls)
                {
                    permissionsGroupTreeView.AfterSelect += new TreeViewEventHandler(this.permissionsGroupTreeView_AfterSelect);
                }

                // The category list has no lines, plus/minus signs or check boxes, because its
                // nodes are flat labels. HideSelection false keeps the chosen category highlighted
                // while focus is in the right-hand tree.
                listOfLogicalPermissions = CreateTreeView(DockStyle.Fill, /*Lines*/ false, /*plusSgn*/ false, /*checkBoxes*/ false, /*hideSel*/ false);
                // This handler swaps the visible tree and the description. It is attached before
                // the first node is selected below.
                listOfLogicalPermissions.AfterSelect += new TreeViewEventHandler(this.listOfLogicalPermissions_AfterSelect);

                // Category captions come from UIResourceManager by id. The ids run from 2700 to
                // 2712 for the first thirteen categories, then 2816, 2713 and 2802 for the last
                // three, so id order does not follow list order.
                string text = UIResourceManager.GetString(2700);
                // CreateTreeNode stores the tree itself in Tag. This is how loading, saving and
                // the select-all buttons reach the permission nodes from a category node.
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(startFinishWorkPermissionsTreeView, text));
                text = UIResourceManager.GetString(2701);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(workOnCheckInvoicePermissionsTreeView, text));
                text = UIResourceManager.GetString(2702);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(workOnDiscountPermissionsTreeView, text));
                text = UIResourceManager.GetString(2703);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(checkPaymenthPermissionsTreeView, text));
                text = UIResourceManager.GetString(2704);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(checkReturnPermissionsTreeView, text));
                text = UIResourceManager.GetString(2705);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(contingencyDialogsPermissionsTreeView, text));
                text = UIResourceManager.GetString(2706);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(workOnShiftPermissionsTreeView, text));
                text = UIResourceManager.GetString(2707);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(useFiscalPrinterPermissionsTreeView, text));
                text = UIResourceManager.GetString(2708);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(workOnInterfacePermissionsTreeView, text));
                text = UIResourceManager.GetString(2709);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(administerPermissionsTreeView, text));
                text = UIResourceManager.GetString(2710);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(useTellerTerminalPermissionsTreeView, text));
                text = UIResourceManager.GetString(2711);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(workOnDelayedChecksPermissionsTreeView, text));
                text = UIResourceManager.GetString(2712);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(workOnAvancedChecksPermissionsTreeView, text));
                text = UIResourceManager.GetString(2816);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(workOnNulabelChecksPermissionsTreeView, text));
                text = UIResourceManager.GetString(2713);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(restaurantsPermissionsLogicalGroupTreeView, text));
                text = UIResourceManager.GetString(2802);
                listOfLogicalPermissions.Nodes.Add(CreateTreeNode(lsPermissionsLogicalGroupTreeView, text));
                
                // Added to leftPanel, which is docked Left beside the splitter and rightPanel.
                leftPanel.Controls.Add(listOfLogicalPermissions);
                // Makes the first category the selected one, so the select-all and clear-all
                // buttons have a category to act on from the start.
                listOfLogicalPermissions.SelectedNode = listOfLogicalPermissions.Nodes[0];
            }
            #endregion
        }

        #region Создание начальной работы на КОПе
        /// <summary>
        /// Creates an unparented node with the given caption. tag is either a category TreeView or
        /// a Permission, and callers cast it back to exactly that type. Because Permission is a
        /// struct, Tag holds a boxed copy, so later changes to the caller's Permission variable do
        /// not reach the node.
        /// </summary>
        private TreeNode CreateTreeNode(object tag, string text)
        {
            TreeNode groupTreeNode = new TreeNode();
            groupTreeNode.Tag = tag;
            groupTreeNode.Text = text;

            return groupTreeNode;
        }
        /// <summary>
        /// Returns a new TreeView with the given dock and display options and a single fixed
        /// border. Callers add the nodes and place the tree in a panel.
        /// </summary>
        private TreeView CreateTreeView(DockStyle dock, bool showLines, bool showPlusMinus, bool showCheckBoxes, bool hideSelection)
        {
            TreeView treeView = new TreeView();
            treeView.Dock = dock;
            treeView.ShowLines = showLines;
            treeView.ShowPlusMinus = showPlusMinus;
            treeView.CheckBoxes = showCheckBoxes;
            // With false, the selection stays visible when the tree loses focus.
            treeView.HideSelection = hideSelection;
            treeView.BorderStyle = BorderStyle.FixedSingle;

            return treeView;
        }

        /// <summary>
        /// Builds the first category's tree. Every category method follows the same pattern. It
        /// creates a check-box tree docked to Fill. For each permission it gets a short text and a
        /// long text, builds a Permission holding the key and both texts, and adds a node captioned
        /// with the short text. Nodes start unchecked, and ProcessEndingUpdatingCashierPvgSource
        /// sets them later. This method adds three permissions.
        /// </summary>
        private TreeView CreateStartFinishWorkPermissionsLogicalGroupTreeView()
        {
            // Arguments: fill the panel, no lines, no plus/minus, check boxes shown, and
            // HideSelection false.
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            // Here the caption and long description come from the adjacent ids 2506 and 2507. Most
            // resource-based permissions in the other methods also use adjacent pairs.
            string text = UIResourceManager.GetString(2506);
            string description = UIResourceManager.GetString(2507);
            Permission permission = new Permission(CashierPermissions.StartFinishWork, text, description);
            // The node caption is the Permission's ShortDescription. The long text is kept only
            // inside the tag and is shown in the label when the node is selected.
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2508);
            description = UIResourceManager.GetString(2509);
            permission = new Permission(CashierPermissions.WorkOnCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            // Some permissions take their texts from CashierPermissionDescription by key instead
            // of from resource ids. The result is used the same way.
            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier73WorkOnLocalChecks);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier73WorkOnLocalChecks);
            permission = new Permission(CashierPermissions.Cashier73WorkOnLocalChecks, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the check and invoice category with twenty-two permissions. Display order is call
        /// order, which does not follow the resource ids (2514 comes before 2510, for example).
        /// Reordering nodes therefore means moving whole blocks, not changing ids.
        /// </summary>
        private TreeView CreateWorkOnCheckInvoicePermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2514);
            string description = UIResourceManager.GetString(2515);
            // The key stored here is what loading matches against the permission rows and what
            // saving sends to Update. Two nodes with the same key anywhere in the form would make
            // _GetCashierPermissions throw on Hashtable.Add.
            Permission permission = new Permission(CashierPermissions.CheckReadPrice, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2510);
            description = UIResourceManager.GetString(2511);
            permission = new Permission(CashierPermissions.RegisterGood, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2556);
            description = UIResourceManager.GetString(2557);
            permission = new Permission(CashierPermissions.LockCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2558);
            description = UIResourceManager.GetString(2559);
            permission = new Permission(CashierPermissions.UnlockCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2560);
            description = UIResourceManager.GetString(2561);
            permission = new Permission(CashierPermissions.AdmLockAndUnlockCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2550);
            description = UIResourceManager.GetString(2551);
            permission = new Permission(CashierPermissions.CorrectQuantity, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2552);
            description = UIResourceManager.GetString(2553);
            permission = new Permission(CashierPermissions.RemovePosition, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2554);
            description = UIResourceManager.GetString(2555);
            permission = new Permission(CashierPermissions.CorrectPosition, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2632);
            description = UIResourceManager.GetString(2633);
            permission = new Permission(CashierPermissions.CancelCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2520);
            description = UIResourceManager.GetString(2521);
            permission = new Permission(CashierPermissions.CheckComment, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2548);
            description = UIResourceManager.GetString(2549);
            permission = new Permission(CashierPermissions.CheckInputAlcohol, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2788);
            description = UIResourceManager.GetString(2789);
            permission = new Permission(CashierPermissions.Cashier85RegisterDoubleBarcode, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2516);
            description = UIResourceManager.GetString(2517);
            permission = new Permission(CashierPermissions.ReprintCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2518);
            description = UIResourceManager.GetString(2519);
            permission = new Permission(CashierPermissions.FindUnfinishedCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2540);
            description = UIResourceManager.GetString(2541);
            permission = new Permission(CashierPermissions.RegisterMarkedGood, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2726);
            description = UIResourceManager.GetString(2727);
            permission = new Permission(CashierPermissions.UseDynamicPrice, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2758);
            description = UIResourceManager.GetString(2759);
            permission = new Permission(CashierPermissions.RemoveAllPositions, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2760);
            description = UIResourceManager.GetString(2761);
            permission = new Permission(CashierPermissions.CorrectPrice, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2805);
            description = UIResourceManager.GetString(2806);
            permission = new Permission(CashierPermissions.RegisterGoodByCode, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2807);
            description = UIResourceManager.GetString(2808);
            permission = new Permission(CashierPermissions.RegisterGoodByName, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2829);
            description = UIResourceManager.GetString(2830);
            permission = new Permission(CashierPermissions.RegisterWeightGood, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2831);
            description = UIResourceManager.GetString(2832);
            permission = new Permission(CashierPermissions.RegisterServiceGood, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the discount category with ten permissions, all with texts from adjacent resource
        /// ids.
        /// </summary>
        private TreeView CreateWorkOnDiscountPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2628);
            string description = UIResourceManager.GetString(2629);
            Permission permission = new Permission(CashierPermissions.DiscountOnSell, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2630);
            description = UIResourceManager.GetString(2631);
            permission = new Permission(CashierPermissions.DiscountOnCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2644);
            description = UIResourceManager.GetString(2645);
            permission = new Permission(CashierPermissions.CancelDiscountOnSell, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2646);
            description = UIResourceManager.GetString(2647);
            permission = new Permission(CashierPermissions.CancelDiscountOnCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2648);
            description = UIResourceManager.GetString(2649);
            permission = new Permission(CashierPermissions.CancelSpecialDiscount, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2650);
            description = UIResourceManager.GetString(2651);
            permission = new Permission(CashierPermissions.ApplyGoldenDiscountPocet, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2652);
            description = UIResourceManager.GetString(2653);
            permission = new Permission(CashierPermissions.CancelGoldenDiscount, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2654);
            description = UIResourceManager.GetString(2655);
            permission = new Permission(CashierPermissions.ApplyCardDiscount, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2656);
            description = UIResourceManager.GetString(2657);
            permission = new Permission(CashierPermissions.CancelCardDiscount, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region ApplyDependentDiscounts
            text = UIResourceManager.GetString(2684);
            description = UIResourceManager.GetString(2685);
            permission = new Permission(CashierPermissions.ApplyDependentDiscounts, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion
            
            return treeView;
        }
        /// <summary>
        /// Builds the payment category with twenty-three permissions. Entries based on resource ids
        /// and on CashierPermissionDescription are interleaved, and node order is call order.
        /// </summary>
        private TreeView CreateCheckPaymenthPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2522);
            string description = UIResourceManager.GetString(2523);
            Permission permission = new Permission(CashierPermissions.PaymentInCash, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2526);
            description = UIResourceManager.GetString(2527);
            permission = new Permission(CashierPermissions.PaymentInPrepaid, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2528);
            description = UIResourceManager.GetString(2529);
            permission = new Permission(CashierPermissions.PaymentInCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2792);
            description = UIResourceManager.GetString(2793);
            permission = new Permission(CashierPermissions.PaymentInCheque, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2530);
            description = UIResourceManager.GetString(2531);
            permission = new Permission(CashierPermissions.PaymentInForeignCurrency, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2678);
            description = UIResourceManager.GetString(2679);
            permission = new Permission(CashierPermissions.PaymentInBank, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2512);
            description = UIResourceManager.GetString(2513);
            permission = new Permission(CashierPermissions.PaymentInCredit, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            // From here, several payment kinds take both texts from CashierPermissionDescription
            // by key rather than from resource ids.
            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInSberCard);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInSberCard);
            permission = new Permission(CashierPermissions.PaymentInSberCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInForexCurrencyCard);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInForexCurrencyCard);
            permission = new Permission(CashierPermissions.PaymentInForexCurrencyCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInOtherMoney);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInOtherMoney);
            permission = new Permission(CashierPermissions.PaymentInOtherMoney, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2532);
            description = UIResourceManager.GetString(2533);
            permission = new Permission(CashierPermissions.PaymentInPlasticCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2542);
            description = UIResourceManager.GetString(2543);
            permission = new Permission(CashierPermissions.PaymentInCashless, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2544);
            description = UIResourceManager.GetString(2545);
            permission = new Permission(CashierPermissions.PaymentInOther, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2546);
            description = UIResourceManager.GetString(2547);
            permission = new Permission(CashierPermissions.Overpayment, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2682);
            description = UIResourceManager.GetString(2683);
            permission = new Permission(CashierPermissions.PaymentInBonuses, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2768);
            description = UIResourceManager.GetString(2769);
            permission = new Permission(CashierPermissions.PaymentInCoupon, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInPrivilegeCard);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInPrivilegeCard);
            permission = new Permission(CashierPermissions.PaymentInPrivilegeCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInVIPIssue);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInVIPIssue);
            permission = new Permission(CashierPermissions.PaymentInVIPIssue, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInCorporateCard);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInCorporateCard);
            permission = new Permission(CashierPermissions.PaymentInCorporateCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2524);
            description = UIResourceManager.GetString(2525);
            permission = new Permission(CashierPermissions.PaymentInDebt, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInLoyaltyCard);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInLoyaltyCard);
            permission = new Permission(CashierPermissions.PaymentInLoyaltyCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInElectronicCertificate);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInElectronicCertificate);
            permission = new Permission(CashierPermissions.PaymentInElectronicCertificate, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.PaymentInQRCode);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.PaymentInQRCode);
            permission = new Permission(CashierPermissions.PaymentInQRCode, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the return category with twenty-one permissions, all with resource-based texts.
        /// </summary>
        private TreeView CreateCheckReturnPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2624);
            string description = UIResourceManager.GetString(2625);
            Permission permission = new Permission(CashierPermissions.ReturnGood, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2602);
            description = UIResourceManager.GetString(2603);
            permission = new Permission(CashierPermissions.ReturnCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2616);
            description = UIResourceManager.GetString(2617);
            permission = new Permission(CashierPermissions.ReturnCash, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2614);
            description = UIResourceManager.GetString(2615);
            permission = new Permission(CashierPermissions.ReturnPrepaid, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2606);
            description = UIResourceManager.GetString(2607);
            permission = new Permission(CashierPermissions.ReturnCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2608);
            description = UIResourceManager.GetString(2609);
            permission = new Permission(CashierPermissions.ReturnSberCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2604);
            description = UIResourceManager.GetString(2605);
            permission = new Permission(CashierPermissions.ReturnForexCurrencyCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2612);
            description = UIResourceManager.GetString(2613);
            permission = new Permission(CashierPermissions.ReturnIssue, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2610);
            description = UIResourceManager.GetString(2611);
            permission = new Permission(CashierPermissions.ReturnCheque, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2620);
            description = UIResourceManager.GetString(2621);
            permission = new Permission(CashierPermissions.ReturnForeignCurrency, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2622);
            description = UIResourceManager.GetString(2623);
            permission = new Permission(CashierPermissions.ReturnBank, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2634);
            description = UIResourceManager.GetString(2635);
            permission = new Permission(CashierPermissions.ReturnCredit, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2794);
            description = UIResourceManager.GetString(2795);
            permission = new Permission(CashierPermissions.ReturnPlasticCard, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2636);
            description = UIResourceManager.GetString(2637);
            permission = new Permission(CashierPermissions.ReturnCashless, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2680);
            description = UIResourceManager.GetString(2681);
            permission = new Permission(CashierPermissions.ReturnOther, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2688);
            description = UIResourceManager.GetString(2689);
            permission = new Permission(CashierPermissions.ReturnBonuses, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2638);
            description = UIResourceManager.GetString(2639);
            permission = new Permission(CashierPermissions.ReturnDebt, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            // The same id is used for caption and description, so for this entry and the next
            // three the description label repeats the node text.
            text = UIResourceManager.GetString(2811);
            description = UIResourceManager.GetString(2811);
            permission = new Permission(CashierPermissions.ReturnCheckNotNull, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2824);
            description = UIResourceManager.GetString(2824);
            permission = new Permission(CashierPermissions.ReturnCheckNull, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2825);
            description = UIResourceManager.GetString(2825);
            permission = new Permission(CashierPermissions.Cashier103ReturnCheckNullLabel, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2828);
            description = UIResourceManager.GetString(2828);
            permission = new Permission(CashierPermissions.ReturnCheckCorrection, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the contingency-dialog category with five permissions, each from an adjacent pair
        /// of resource ids.
        /// </summary>
        private TreeView CreateContingencyDialogsPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2534);
            string description = UIResourceManager.GetString(2535);
            Permission permission = new Permission(CashierPermissions.SoldOver, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2536);
            description = UIResourceManager.GetString(2537);
            permission = new Permission(CashierPermissions.AmountLimitExcess, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2538);
            description = UIResourceManager.GetString(2539);
            permission = new Permission(CashierPermissions.CurrenciesMoneyOnHands, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2770);
            description = UIResourceManager.GetString(2771);
            permission = new Permission(CashierPermissions.IssueOfPrepaidExcess, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2772);
            description = UIResourceManager.GetString(2773);
            permission = new Permission(CashierPermissions.ReturnOfPrepaidExcess, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the shift category with seven permissions; the last one takes its texts from
        /// CashierPermissionDescription.
        /// </summary>
        private TreeView CreateWorkOnShiftPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2564);
            string description = UIResourceManager.GetString(2565);
            Permission permission = new Permission(CashierPermissions.OpenShift, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2574);
            description = UIResourceManager.GetString(2575);
            permission = new Permission(CashierPermissions.CloseShift, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2576);
            description = UIResourceManager.GetString(2577);
            permission = new Permission(CashierPermissions.XReport, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2562);
            description = UIResourceManager.GetString(2563);
            permission = new Permission(CashierPermissions.CashierXReport, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2566);
            description = UIResourceManager.GetString(2567);
            permission = new Permission(CashierPermissions.CloseShiftWhenLimitExcess, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2568);
            description = UIResourceManager.GetString(2569);
            permission = new Permission(CashierPermissions.PrintShiftReport, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.CashierShiftReport);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.CashierShiftReport);
            permission = new Permission(CashierPermissions.CashierShiftReport, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the fiscal printer category with sixteen permissions. The #region blocks only
        /// group source lines and have no effect on the tree.
        /// </summary>
        private TreeView CreateUseFiscalPrinterPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            #region ReadRecordPrinter
            string text = UIResourceManager.GetString(2590);
            string description = UIResourceManager.GetString(2591);
            Permission permission = new Permission(CashierPermissions.ReadRecordPrinter, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            #region MakeReportRecordPrinter
            text = UIResourceManager.GetString(2598);
            description = UIResourceManager.GetString(2599);
            permission = new Permission(CashierPermissions.MakeReportRecordPrinter, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            #region CutRecordPrinter
            text = UIResourceManager.GetString(2594);
            description = UIResourceManager.GetString(2595);
            permission = new Permission(CashierPermissions.CutRecordPrinter, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            #region MMzona
            text = UIResourceManager.GetString(2592);
            description = UIResourceManager.GetString(2593);
            // The region name differs from the key: the node added here carries PaymentInMZona,
            // and loading and saving use that key.
            permission = new Permission(CashierPermissions.PaymentInMZona, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            text = UIResourceManager.GetString(2596);
            description = UIResourceManager.GetString(2597);
            permission = new Permission(CashierPermissions.ClearRecordPrinter, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier104VipIssuePayChequeAct);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier104VipIssuePayChequeAct);
            permission = new Permission(CashierPermissions.Cashier104VipIssuePayChequeAct, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2572);
            description = UIResourceManager.GetString(2573);
            permission = new Permission(CashierPermissions.ReportInPayment, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2600);
            description = UIResourceManager.GetString(2601);
            permission = new Permission(CashierPermissions.FiscalPrintDocument, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2809);
            description = UIResourceManager.GetString(2810);
            permission = new Permission(CashierPermissions.ReadChequeProps, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2618);
            description = UIResourceManager.GetString(2619);
            permission = new Permission(CashierPermissions.Cashier124FiscalPrintDocument, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2578);
            description = UIResourceManager.GetString(2579);
            permission = new Permission(CashierPermissions.Cashier131PrintOnFiscalTape, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2640);
            description = UIResourceManager.GetString(2641);
            permission = new Permission(CashierPermissions.CashIn, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2642);
            description = UIResourceManager.GetString(2643);
            permission = new Permission(CashierPermissions.CashOut, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            // Caption and description share one id for this entry and the next two, so the label
            // repeats the caption.
            text = UIResourceManager.GetString(2813);
            description = UIResourceManager.GetString(2813);
            permission = new Permission(CashierPermissions.PrintSlipCopy, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2812);
            description = UIResourceManager.GetString(2812);
            permission = new Permission(CashierPermissions.PrintSlip, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2823);
            description = UIResourceManager.GetString(2823);
            permission = new Permission(CashierPermissions.PrintFiscalReport, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the interface category with eighteen permissions. From
        /// Cashier125UpdateAppAttention on, most take their texts from
        /// CashierPermissionDescription. The braces around some blocks only group lines; text,
        /// description and permission are method-level variables reused for each node.
        /// </summary>
        private TreeView CreateWorkOnInterfacePermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2588);
            string description = UIResourceManager.GetString(2589);
            Permission permission = new Permission(CashierPermissions.ImportLocalChecks, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2580);
            description = UIResourceManager.GetString(2581);
            permission = new Permission(CashierPermissions.ExportLocalChecks, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2582);
            description = UIResourceManager.GetString(2583);
            permission = new Permission(CashierPermissions.LocalDBMaintenance, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2584);
            description = UIResourceManager.GetString(2585);
            permission = new Permission(CashierPermissions.RecalcLocalDB, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2586);
            description = UIResourceManager.GetString(2587);
            permission = new Permission(CashierPermissions.CheckIntegrityLocalDB, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region UpdateApp
            text = UIResourceManager.GetString(2626);
            description = UIResourceManager.GetString(2627);
            permission = new Permission(CashierPermissions.UpdateApp, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            text = UIResourceManager.GetString(2722);
            description = UIResourceManager.GetString(2723);
            permission = new Permission(CashierPermissions.ShowCashRegisterInfo, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region Cashier125UpdateAppAttention
            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier125UpdateAppAttention);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier125UpdateAppAttention);
            permission = new Permission(CashierPermissions.Cashier125UpdateAppAttention, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            #region  72CashierInOutProcessing
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier72CashierInOutProcessing);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier72CashierInOutProcessing);
                permission = new Permission(CashierPermissions.Cashier72CashierInOutProcessing, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            text = UIResourceManager.GetString(2724);
            description = UIResourceManager.GetString(2725);
            permission = new Permission(CashierPermissions.ChangePassword, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2762);
            description = UIResourceManager.GetString(2763);
            permission = new Permission(CashierPermissions.ShowMessages, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region  96DenominationProcessing
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier96DenominationProcessing);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier96DenominationProcessing);
                permission = new Permission(CashierPermissions.Cashier96DenominationProcessing, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier84UsePictureGrid
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier84UsePictureGrid);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier84UsePictureGrid);
                permission = new Permission(CashierPermissions.Cashier84UsePictureGrid, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier71EncashmentOfCash
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier71EncashmentOfCash);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier71EncashmentOfCash);
                permission = new Permission(CashierPermissions.Cashier71EncashmentOfCash, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier126ShowVersionApplication
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier126ShowVersionApplication);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier126ShowVersionApplication);
                permission = new Permission(CashierPermissions.Cashier126ShowVersionApplication, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier120UseBarCodeForm
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier120UseBarCodeForm);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier120UseBarCodeForm);
                permission = new Permission(CashierPermissions.Cashier120UseBarCodeForm, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier118ReprintCheckAnnulatedChecks
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier118ReprintCheckAnnulatedChecks);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier118ReprintCheckAnnulatedChecks);
                permission = new Permission(CashierPermissions.Cashier118ReprintCheckAnnulatedChecks, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier88FuelReportPrint
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier88FuelReportPrint);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier88FuelReportPrint);
                permission = new Permission(CashierPermissions.Cashier88FuelReportPrint, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            return treeView;
        }
        /// <summary>
        /// Builds the administration category with two permissions.
        /// </summary>
        private TreeView CreateAdministerPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2570);
            string description = UIResourceManager.GetString(2571);
            Permission permission = new Permission(CashierPermissions.Administer, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region Кассовый терминал Cashier112SelfServiceCashRegister
            {
                // These texts are literals in code, not resource lookups, so UIResourceManager
                // does not supply them.
                text = "Работа на кассе самообслуживания";
                description = "Право на работу на кассе самообслуживания";
                permission = new Permission(CashierPermissions.Cashier112SelfServiceCashRegister, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            return treeView;
        }
        /// <summary>
        /// Builds the teller terminal category with five permissions.
        /// </summary>
        private TreeView CreateUseTellerTerminalPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2658);
            string description = UIResourceManager.GetString(2659);
            Permission permission = new Permission(CashierPermissions.OperationList, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2660);
            description = UIResourceManager.GetString(2661);
            permission = new Permission(CashierPermissions.OperationListDetail, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2662);
            description = UIResourceManager.GetString(2663);
            permission = new Permission(CashierPermissions.CashierReport, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region MakePayment
            {
                text = UIResourceManager.GetString(2686);
                description = UIResourceManager.GetString(2687);
                permission = new Permission(CashierPermissions.MakePayment, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Direct giving out
            {
                // The same literal is used for both caption and description, so the label repeats
                // the node text.
                text = "Выдавать наличные клиенту";
                description = "Выдавать наличные клиенту";
                permission = new Permission(CashierPermissions.Cashier113DirectPayment, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            return treeView;
        }
        /// <summary>
        /// Builds the delayed-check category with four permissions.
        /// </summary>
        private TreeView CreateWorkOnDelayedChecksPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2664);
            string description = UIResourceManager.GetString(2665);
            Permission permission = new Permission(CashierPermissions.DelayCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2666);
            description = UIResourceManager.GetString(2667);
            permission = new Permission(CashierPermissions.ReturnDelayCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2668);
            description = UIResourceManager.GetString(2669);
            permission = new Permission(CashierPermissions.DetachCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region ReactivateCheck
            text = UIResourceManager.GetString(2826);
            description = UIResourceManager.GetString(2827);
            permission = new Permission(CashierPermissions.ReactivateCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            return treeView;
        }
        /// <summary>
        /// Builds the category captioned by resource 2816 with six permissions. The first four use
        /// one id for both texts; the last two use adjacent pairs.
        /// </summary>
        private TreeView CreateWorkOnNulabelChecksPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2814);
            string description = UIResourceManager.GetString(2814);
            Permission permission = new Permission(CashierPermissions.WorkOnNulabelChecksTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2815);
            description = UIResourceManager.GetString(2815);
            permission = new Permission(CashierPermissions.WorkOnNulabelChecksDescribe, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2817);
            description = UIResourceManager.GetString(2817);
            permission = new Permission(CashierPermissions.WorkOnNulabelChecksStatus, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2818);
            description = UIResourceManager.GetString(2818);
            permission = new Permission(CashierPermissions.WorkOnNulabelChecksCorrect, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2819);
            description = UIResourceManager.GetString(2820);
            permission = new Permission(CashierPermissions.WorkOnNulabelChecksFind, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2821);
            description = UIResourceManager.GetString(2822);
            permission = new Permission(CashierPermissions.WorkOnNulabelChecksPrint, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        /// <summary>
        /// Builds the advanced-check category with five permissions; the last one takes its texts
        /// from CashierPermissionDescription.
        /// </summary>
        private TreeView CreateWorkOnAvancedChecksPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2670);
            string description = UIResourceManager.GetString(2671);
            Permission permission = new Permission(CashierPermissions.CreateAdvancedCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2672);
            description = UIResourceManager.GetString(2673);
            permission = new Permission(CashierPermissions.CancelAdvancedCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2674);
            description = UIResourceManager.GetString(2675);
            permission = new Permission(CashierPermissions.OpenAdvancedCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2676);
            description = UIResourceManager.GetString(2677);
            permission = new Permission(CashierPermissions.CloseAdvancedCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region 77OpenAdvancedCheckFromGrid
            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.OpenAdvancedCheckFromGrid);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.OpenAdvancedCheckFromGrid);
            permission = new Permission(CashierPermissions.OpenAdvancedCheckFromGrid, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion
            
            return treeView;
        }
        /// <summary>
        /// Builds the restaurant category, the largest in the form with thirty-six permissions.
        /// Entries from resource pairs and from CashierPermissionDescription are interleaved in
        /// call order.
        /// </summary>
        private TreeView CreateRestaurantsPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2714);
            string description = UIResourceManager.GetString(2715);
            Permission permission = new Permission(CashierPermissions.RestaurantOpenTable, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region RestaurantOpenTableByAdm85
            text = UIResourceManager.GetString(2790);
            description = UIResourceManager.GetString(2791);
            permission = new Permission(CashierPermissions.RestaurantOpenTableByAdm85, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            text = UIResourceManager.GetString(2716);
            description = UIResourceManager.GetString(2717);
            permission = new Permission(CashierPermissions.RestaurantEnableIngredients, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2718);
            description = UIResourceManager.GetString(2719);
            permission = new Permission(CashierPermissions.RestaurantPersonalOperation, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2720);
            description = UIResourceManager.GetString(2721);
            permission = new Permission(CashierPermissions.RestaurantRePrintAccount, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2728);
            description = UIResourceManager.GetString(2729);
            permission = new Permission(CashierPermissions.RestaurantCloseTable, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2730);
            description = UIResourceManager.GetString(2731);
            permission = new Permission(CashierPermissions.RestaurantTransferTable, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2732);
            description = UIResourceManager.GetString(2733);
            permission = new Permission(CashierPermissions.RestaurantMergeTables, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region OpenTableReserveByAdm
            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.OpenTableReserveByAdm);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.OpenTableReserveByAdm);
            permission = new Permission(CashierPermissions.OpenTableReserveByAdm, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            text = UIResourceManager.GetString(2734);
            description = UIResourceManager.GetString(2735);
            permission = new Permission(CashierPermissions.RestaurantSplitCheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2736);
            description = UIResourceManager.GetString(2737);
            permission = new Permission(CashierPermissions.RestaurantPrintPrecheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region Cashier90OpenTableByAdmOnDelayed
            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier90OpenTableByAdmOnDelayed);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier90OpenTableByAdmOnDelayed);
            permission = new Permission(CashierPermissions.Cashier90OpenTableByAdmOnDelayed, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            text = UIResourceManager.GetString(2738);
            description = UIResourceManager.GetString(2739);
            permission = new Permission(CashierPermissions.RestaurantCancelPrecheck, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2740);
            description = UIResourceManager.GetString(2741);
            permission = new Permission(CashierPermissions.RestaurantSendOrder, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2742);
            description = UIResourceManager.GetString(2743);
            permission = new Permission(CashierPermissions.RestaurantCancelOrder, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2744);
            description = UIResourceManager.GetString(2745);
            permission = new Permission(CashierPermissions.RestaurantChangeWaiter, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2746);
            description = UIResourceManager.GetString(2747);
            permission = new Permission(CashierPermissions.RestaurantChangeGuestCount, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2748);
            description = UIResourceManager.GetString(2749);
            permission = new Permission(CashierPermissions.RestaurantReserveTable, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2750);
            description = UIResourceManager.GetString(2751);
            permission = new Permission(CashierPermissions.RestaurantCancelReserve, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2752);
            description = UIResourceManager.GetString(2753);
            permission = new Permission(CashierPermissions.RestaurantMoveDish, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2754);
            description = UIResourceManager.GetString(2755);
            permission = new Permission(CashierPermissions.RestaurantDeleteDish, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2756);
            description = UIResourceManager.GetString(2757);
            permission = new Permission(CashierPermissions.RestaurantStopList, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2764);
            description = UIResourceManager.GetString(2765);
            permission = new Permission(CashierPermissions.RestaurantOpenHall, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2766);
            description = UIResourceManager.GetString(2767);
            permission = new Permission(CashierPermissions.RestaurantCloseHall, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region Cashier94ChangeIngredientsByAdm
            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier94ChangeIngredientsByAdm);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier94ChangeIngredientsByAdm);
            permission = new Permission(CashierPermissions.Cashier94ChangeIngredientsByAdm, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            #endregion

            #region  Cashier228TransferTableToAllHall
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier228TransferTableToAllHall);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier228TransferTableToAllHall);
                permission = new Permission(CashierPermissions.Cashier228TransferTableToAllHall, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            text = UIResourceManager.GetString(2774);
            description = UIResourceManager.GetString(2775);
            permission = new Permission(CashierPermissions.RestaurantViewReserves, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2776);
            description = UIResourceManager.GetString(2777);
            permission = new Permission(CashierPermissions.RestaurantPrintOrder, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2778);
            description = UIResourceManager.GetString(2779);
            permission = new Permission(CashierPermissions.RestaurantDiscountOnTable, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2780);
            description = UIResourceManager.GetString(2781);
            permission = new Permission(CashierPermissions.RestaurantChangeTableNumber, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2782);
            description = UIResourceManager.GetString(2783);
            permission = new Permission(CashierPermissions.RestaurantChangeMenu, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2784);
            description = UIResourceManager.GetString(2785);
            permission = new Permission(CashierPermissions.RestaurantPrintMenu, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2786);
            description = UIResourceManager.GetString(2787);
            permission = new Permission(CashierPermissions.RestaurantDeleteApprovedPosition, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            #region Cashier229ChangeNotPaidApprovedGoodCount
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier229ChangeNotPaidApprovedGoodCount);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier229ChangeNotPaidApprovedGoodCount);
                permission = new Permission(CashierPermissions.Cashier229ChangeNotPaidApprovedGoodCount, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier232DeleteGoodFromPayedPosition
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier232DeleteGoodFromPayedPosition);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier232DeleteGoodFromPayedPosition);
                permission = new Permission(CashierPermissions.Cashier232DeleteGoodFromPayedPosition, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            #region Cashier235ReadSensorData
            {
                text = CashierPermissionDescription.GetShortDescription(CashierPermissions.Cashier235ReadSensorData);
                description = CashierPermissionDescription.GetLongDescription(CashierPermissions.Cashier235ReadSensorData);
                permission = new Permission(CashierPermissions.Cashier235ReadSensorData, text, description);
                treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));
            }
            #endregion

            return treeView;
        }
        /// <summary>
        /// Builds the category captioned by resource 2802 with thirty-three permissions. The first
        /// four use resource id pairs; the rest use CashierPermissionDescription by key.
        /// </summary>
        private TreeView CreateLSPermissionsLogicalGroupTreeView()
        {
            TreeView treeView = CreateTreeView(DockStyle.Fill, false, false, true, false);

            string text = UIResourceManager.GetString(2796);
            string description = UIResourceManager.GetString(2797);
            Permission permission = new Permission(CashierPermissions.LSOperationsPermissionsTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2798);
            description = UIResourceManager.GetString(2799);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsShipmentsTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2800);
            description = UIResourceManager.GetString(2801);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsReturnsOfShipmentsTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = UIResourceManager.GetString(2803);
            description = UIResourceManager.GetString(2804);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsCorrect, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsReturnsOfStockTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsReturnsOfStockTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsReturnsOfStockTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsStockOperationsTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsStockOperationsTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsStockOperationsTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsMovementBetweenStoragesTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsMovementBetweenStoragesTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsMovementBetweenStoragesTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsInputInvoiceTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsInputInvoiceTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsInputInvoiceTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsOutputInvoiceTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsOutputInvoiceTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsOutputInvoiceTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsStockTakingTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsStockTakingTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsStockTakingTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsRefuelingTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsRefuelingTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsRefuelingTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsDividingTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsDividingTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsDividingTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsPricingActionTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsPricingActionTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsPricingActionTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsCardTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsCardTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsCardTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsCloseCardTransactionTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsCloseCardTransactionTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsCloseCardTransactionTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsAddMerchandiseTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsAddMerchandiseTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsAddMerchandiseTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsShipmentRealizationTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsShipmentRealizationTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsShipmentRealizationTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsNotInvoicedCIncomeTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsNotInvoicedCIncomeTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsNotInvoicedCIncomeTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsOEmitentInvoiceTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsOEmitentInvoiceTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsOEmitentInvoiceTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsInventoryUnchargedTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsInventoryUnchargedTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsInventoryUnchargedTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsInventoryChargedTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsInventoryChargedTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsInventoryChargedTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsIncomeTransferInvoiceTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsIncomeTransferInvoiceTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsIncomeTransferInvoiceTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsOutcomeTransferInvoiceTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsOutcomeTransferInvoiceTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsOutcomeTransferInvoiceTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsWriteOffTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsWriteOffTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsWriteOffTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsProductionTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsProductionTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsProductionTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsAssemblyTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsAssemblyTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsAssemblyTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsDisassemblyTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsDisassemblyTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsDisassemblyTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsRevaluationTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsRevaluationTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsRevaluationTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsReturnToSupplierTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsReturnToSupplierTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsReturnToSupplierTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsOrderToSupplierTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsOrderToSupplierTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsOrderToSupplierTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsCashOrderTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsCashOrderTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsCashOrderTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsPaymentOrderTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsPaymentOrderTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsPaymentOrderTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            text = CashierPermissionDescription.GetShortDescription(CashierPermissions.LSOperationsPermissionsReportsTitle);
            description = CashierPermissionDescription.GetLongDescription(CashierPermissions.LSOperationsPermissionsReportsTitle);
            permission = new Permission(CashierPermissions.LSOperationsPermissionsReportsTitle, text, description);
            treeView.Nodes.Add(CreateTreeNode(permission, permission.ShortDescription));

            return treeView;
        }
        #endregion


        #region Логика
        /// <summary>
        /// Runs on the UI thread through Invoke from cashierGrpDomain_SourceUpdatingWasFinished. It
        /// copies the name and disabled flag of the loaded CashierGrpInfo into the controls.
        /// </summary>
        private void ProcessEndingUpdatingCashierGrpSource()
        {
            CashierGrpInfo cashierGrpInfo = showCashierGrpDomain.Source;

            // Overwrites anything the user typed in the meantime, because loading runs in the
            // background after the form is shown.
            this.cashierGrpNameTextBox.Text = cashierGrpInfo.CashierGrpName;
            this.cashierGrpDisabledCheckBox.Checked = cashierGrpInfo.CashierGrpDisabled;
        }


        /// <summary>
        /// Runs on the UI thread through Invoke from cashierPvgDomain_SourceUpdatingWasFinished. It
        /// first copies the source rows into a Hashtable keyed by the key column. It then walks
        /// every permission node in every category and checks a node only if its key is present
        /// with value 1. Example: rows (5, 1) and (9, 0) check the node whose key is 5, uncheck the
        /// node keyed 9, and uncheck every node with no row.
        /// </summary>
        private void ProcessEndingUpdatingCashierPvgSource()
        {
            // Keys are the raw key-column values. Hashtable.Add throws ArgumentException if two
            // rows share a key, which ends the method before any box is set.
            Hashtable cashierPvgs = new Hashtable();

            // Формирование коллекции.
            foreach (DataRow dr in showCashierPvgDomain.Source.Rows)
            {
                // Column names come from the show domain, so this loop depends on the table only
                // through those two columns.
                object key = dr[showCashierPvgDomain.CashierPvgKeyColumnName];
                object obj = dr[showCashierPvgDomain.CashierPvgValueColumnName];
                cashierPvgs.Add(key, obj);
            }

            // With no rows, nothing is touched and every box keeps its current state; on a freshly
            // built form, that means all unchecked.
            if (cashierPvgs.Count == 0)
            {
                return;
            }

            // Расстановка отметок.
            foreach (TreeNode groupTreeNode in listOfLogicalPermissions.Nodes)
            {
                // A category node's Tag is the TreeView built for it in CreateUIElments.
                TreeView permissionsGroupTreeView = (TreeView)groupTreeNode.Tag;
                foreach (TreeNode permissionTreeNode in permissionsGroupTreeView.Nodes)
                {
                    // Unboxes a copy of the Permission stored in the node's Tag.
                    Permission permission = (Permission)permissionTreeNode.Tag;
                    bool value = false;

                    // The lookup boxes the key as Int32, and Hashtable matches by Equals, so rows
                    // are found only if the key column yields Int32 values. A boxed Int16 or Int64
                    // key never equals a boxed Int32.
                    if (cashierPvgs.ContainsKey((int)permission.PermissionKey))
                    {
                        // Unboxing with (short) requires the value column to hold Int16; any other
                        // type throws InvalidCastException. Only exactly 1 counts as granted, so
                        // 0, 2 or -1 all leave the box unchecked.
                        value = (((short)cashierPvgs[(int)permission.PermissionKey]) == 1);
                    }
                    else
                    {
                        value = false;
                    }
                    // Setting Checked raises no AfterSelect, so loading leaves the description
                    // label unchanged.
                    permissionTreeNode.Checked = value;
                }
            }
        }

        /// <summary>
        /// Runs _LoadData through the delegate's BeginInvoke, which uses a thread-pool thread and
        /// returns at once, so the form stays responsive while the splash is shown. Nothing waits
        /// for the result, which is why _LoadData catches and reports its own exceptions.
        /// </summary>
        private void LoadData()
        {
            MethodInvoker loadDataInvoker = new MethodInvoker(this._LoadData);
            loadDataInvoker.BeginInvoke(null, null);
        }
        /// <summary>
        /// Background body of loading. For Add, it only fetches a new id into currentCashierGrpId.
        /// For Modify, it asks the domains to load the group record and its permission rows, and
        /// their completion events fill the controls through Invoke. Any exception is shown and
        /// logged through SAMessage with this form as owner.
        /// </summary>
        private void _LoadData()
        {
            try
            {
                // Shown before any domain call, so NeedToUpdateDBOperationInformation messages
                // raised during loading appear in it.
                splash.Show();
                switch (this.userAction)
                {
                    case UserActionType.Add:
                        {
                            // The new id is kept until save, where Add and every permission Update
                            // use it; validation also compares against it.
                            currentCashierGrpId = cashierGrpDomain.IAddDomain.GetNewCashierGrpId();
                            break;
                        }

                    case UserActionType.Modify:
                        {
                            // Loads the group record first, then the permission rows, both for
                            // currentCashierGrpId.
                            showCashierGrpDomain.LoadRecordIntoDataSet(currentCashierGrpId);
                            showCashierPvgDomain.LoadDataIntoDataSet(currentCashierGrpId);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Hidden before the error message is shown; finally then hides it again, as it
                // does on every path.
                splash.Hide();

                SAMessage.ShowAndLogApplicationError(this, ex);
            }
            finally
            {
                // Runs on success and failure alike, so the splash is hidden however loading ends.
                splash.Hide();
            }
        }

        /// <summary>
        /// Starts _SaveData on a thread-pool thread and returns immediately, so okButton_Click
        /// finishes before the save does. The form closes only when _SaveData sets DialogResult.
        /// </summary>
        private void SaveData()
        {
            MethodInvoker loadDataInvoker = new MethodInvoker(this._SaveData);
            loadDataInvoker.BeginInvoke(null, null);
        }
        /// <summary>
        /// Background body of saving, in a fixed order. It reads the name, flag and permissions
        /// from the controls through UI-thread wrappers, adds or modifies the group, sends one
        /// Update per permission, calls mainDomain.Save, and then sets DialogResult to OK. An
        /// exception at any step skips the rest, so DialogResult stays unset and the form stays
        /// open with the user's input.
        /// </summary>
        private void _SaveData()
        {
            try
            {
                splash.Show();
                #region Обновление группы кассиров.
                {
                    // Read through the InvokeRequired wrapper because this code runs off the UI
                    // thread. The trimmed value is the same form of the name that validation
                    // checked.
                    string cashierGrpName = this.GetCashierGrpName();
                    cashierGrpName = cashierGrpName.Trim();
                    // Reads the check box's Checked property through ControlHelper, passing the
                    // property name as a string.
                    bool cashierGrpDisabled = ControlHelper.GetPropertyValue<bool, CheckBox>(cashierGrpDisabledCheckBox, "Checked");
                    // A snapshot of every permission node, taken on the UI thread before any
                    // domain call, so check boxes changed later during the save are not included.
                    Hashtable cashierPermissions = this.GetCashierPermissions();

                    // Group writes come before permission writes, and both use
                    // currentCashierGrpId.
                    switch (userAction)
                    {
                        case UserActionType.Add:
                            {
                                IUpdateCashierGrpFormAddCashierGrpDomain addDomain = cashierGrpDomain.IAddDomain;
                                // Uses the id obtained by _LoadData from GetNewCashierGrpId.
                                addDomain.Add(currentCashierGrpId, cashierGrpName, cashierGrpDisabled);
                                break;
                            }
                        case UserActionType.Modify:
                            {
                                IUpdateCashierGrpFormModifyCashierGrpDomain modifyDomain = cashierGrpDomain.IModifyDomain;
                                // Modify updates the existing record identified by the id passed
                                // to the constructor.
                                modifyDomain.Modify(currentCashierGrpId, cashierGrpName, cashierGrpDisabled);
                                break;
                            }
                    }

                    // Обновление прав доступа.
                    IUpdateCashierGrpFormUpdateCashierPvgDomain updateDomain = cashierPvgDomain.IUpdateDomain;
                    // Hashtable enumeration order is unspecified, so the Update calls do not
                    // follow tree order. Each call carries its own key, so the order does not
                    // change the values sent.
                    IDictionaryEnumerator cashierPermissionsEnumerator = cashierPermissions.GetEnumerator();
                    while (cashierPermissionsEnumerator.MoveNext())
                    {
                        // Key and value were stored boxed as CashierPermissions and bool by
                        // _GetCashierPermissions, and these casts unbox them. Every permission is
                        // sent whether checked or not, so unchecked ones are written as false
                        // rather than left out.
                        updateDomain.Update(currentCashierGrpId, (CashierPermissions)cashierPermissionsEnumerator.Key, (bool)cashierPermissionsEnumerator.Value);
                    }

                    // Обновление источника таблиц.
                    mainDomain.Save();

                    // Reached only when every write and Save returned without throwing. Setting
                    // DialogResult on a form shown with ShowDialog closes it.
                    this.SetFormOkDialogResult();
                }
                #endregion
            }
            catch (ServerPolicyException ex)
            {
                // Policy refusals from the server get a warning rather than an application error,
                // and the form stays open.
                splash.Hide();

                SAMessage.ShowAndLogServerPolicyWarning(this, ex);
            }
            catch (Exception ex)
            {
                // Any other failure is logged and shown as an application error; DialogResult
                // stays unset.
                splash.Hide();

                SAMessage.ShowAndLogApplicationError(this, ex);
            }
            finally
            {
                splash.Hide();
            }
        }

        /// <summary>
        /// Runs on the UI thread before saving. It shows a message and returns false when the
        /// trimmed name is empty or belongs to another group. Example: when editing group 7, a name
        /// found with id 7 passes. The same name found with id 9 fails with message 2504 if that
        /// record's Delflag is false, or with 2505 if it is true.
        /// </summary>
        private bool VerificationValuesOfUIElements()
        {
            #region Проверка соответствия введённых данных
            {
                string message;
                string cashierGrpName = GetCashierGrpName();
                cashierGrpName = cashierGrpName.Trim();
                // A name made only of spaces trims to empty and is rejected with message 2503.
                if (cashierGrpName.Length == 0)
                {
                    message = UIResourceManager.GetString(2503);
                    SAMessage.ShowInformation(this, message);
                    return false;
                }

                // Looked up by the trimmed name. Delflag below shows that records with that flag
                // set can also be returned.
                CashierGrpInfo cashierGrpInfo = cashierGrpDomain.GetCashierGrpInfo(cashierGrpName);
                if (cashierGrpInfo.RecordWasFound)
                {
                    // Equal ids mean the name already belongs to this group, as when a group is
                    // saved with its name unchanged.
                    if (cashierGrpInfo.CashierGrpId != currentCashierGrpId)
                    {
                        // Both branches reject the name. They differ only in the message id, so
                        // the user can tell a record with Delflag set from one without it.
                        if (cashierGrpInfo.Delflag == false)
                        {
                            message = UIResourceManager.GetString(2504);
                            SAMessage.ShowInformation(this, message);
                            return false;
                        }
                        else
                        {
                            message = UIResourceManager.GetString(2505);
                            SAMessage.ShowInformation(this, message);
                            return false;
                        }
                    }
                }
            }
            #endregion

            return true;
        }
        /// <summary>
        /// Returns the name box text from any thread. Off the UI thread, it runs _GetCashierGrpName
        /// through Invoke, which blocks until the UI thread has read the text.
        /// </summary>
        private string GetCashierGrpName()
        {
            if (this.InvokeRequired)
            {
                StringDelegate method = new StringDelegate(_GetCashierGrpName);
                // Invoke returns object, and Convert.ToString turns it back into a string.
                return Convert.ToString(this.Invoke(method));
            }
            return _GetCashierGrpName();
        }
        /// <summary>
        /// Reads the name box on the UI thread only; other threads call it through
        /// GetCashierGrpName.
        /// </summary>
        private string _GetCashierGrpName()
        {
            return this.cashierGrpNameTextBox.Text;
        }


        /// <summary>
        /// Sets DialogResult to OK from any thread, marshalling through Invoke when needed. The
        /// return after Invoke keeps the direct call below from running a second time.
        /// </summary>
        private void SetFormOkDialogResult()
        {
            if (this.InvokeRequired)
            {
                MethodInvoker method = new MethodInvoker(_SetFormOkDialogResult);
                this.Invoke(method);
                return;
            }
            _SetFormOkDialogResult();
        }
        private void _SetFormOkDialogResult()
        {
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Puts the given text in the label under the trees. It is called only from the two
        /// AfterSelect handlers, which run on the UI thread.
        /// </summary>
        private void ShowLongDescriptionOfPermission(string text)
        {
            this.PermissionLongDescriptionLabel.Text = text;
        }

        /// <summary>
        /// Returns the permission snapshot from any thread. Off the UI thread, it runs
        /// _GetCashierPermissions through Invoke and casts the returned object back to Hashtable.
        /// </summary>
        private Hashtable GetCashierPermissions()
        {
            if (this.InvokeRequired)
            {
                HashtableDelegate method = new HashtableDelegate(_GetCashierPermissions);
                return (Hashtable)this.Invoke(method);
            }
            return _GetCashierPermissions();
        }
        /// <summary>
        /// Builds a map from each permission key (boxed CashierPermissions) to its node's Checked
        /// value (boxed bool). It covers every node in every category, not only the visible one.
        /// Example: with only WorkOnCheck ticked, the map holds true for that key and false for
        /// every other.
        /// </summary>
        private Hashtable _GetCashierPermissions()
        {
            Hashtable cashierPermissions = new Hashtable();

            foreach (TreeNode groupTreeNode in listOfLogicalPermissions.Nodes)
            {
                TreeView permissionsGroupTreeView = (TreeView)groupTreeNode.Tag;
                foreach (TreeNode permissionTreeNode in permissionsGroupTreeView.Nodes)
                {
                    Permission permission = (Permission)permissionTreeNode.Tag;
                    object key = permission.PermissionKey;
                    object value = permissionTreeNode.Checked;

                    // Add throws ArgumentException if the same key appears in two nodes, so each
                    // CashierPermissions value may be used by at most one node across all
                    // categories.
                    cashierPermissions.Add(key, value);
                }
            }

            return cashierPermissions;
        }
        #endregion

        #region События MainForm
        /// <summary>
        /// Loading starts from Load, after the form's handle exists, so the completion handlers can
        /// call Invoke on this form.
        /// </summary>
        private void UpdateCashierGrpForm_Load(object sender, System.EventArgs e)
        {
            this.LoadData();
        }
        /// <summary>
        /// Detaches the tree handlers attached in CreateUIElments and the domain handlers attached
        /// in the constructor, then clears mainDomain. It never cancels the close.
        /// </summary>
        private void UpdateCashierGrpForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removal with a new delegate works because delegates compare equal when they point to
            // the same method on the same instance.
            this.listOfLogicalPermissions.AfterSelect -= new TreeViewEventHandler(this.listOfLogicalPermissions_AfterSelect);
            // Indexed loop with a cast; like CreateUIElments, it relies on rightPanel holding only
            // TreeViews.
            for (int i = 0; i < this.rightPanel.Controls.Count; i++)
            {
                TreeView permissionsGroupTreeView = (TreeView)this.rightPanel.Controls[i];
                permissionsGroupTreeView.AfterSelect -= new TreeViewEventHandler(this.permissionsGroupTreeView_AfterSelect);
            }

            #region mainDomain
            {
                // Each removal mirrors an addition in the constructor. A handler left attached
                // would let the domain call this form after it has closed.
                mainDomain.NeedToUpdateDBOperationInformation -= new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(
                    mainDomain_NeedToUpdateDBOperationInformation);
            }
            #endregion

            #region cashierGrpDomain
            {
                cashierGrpDomain.SourceUpdatingWasFinished -= new System.Windows.Forms.MethodInvoker(
                    cashierGrpDomain_SourceUpdatingWasFinished);
                cashierGrpDomain.NeedToUpdateDBOperationInformation -= new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(
                    cashierGrpDomain_NeedToUpdateDBOperationInformation);
            }
            #endregion

            #region cashierPvgDomain
            {
                cashierPvgDomain.SourceUpdatingWasFinished -= new System.Windows.Forms.MethodInvoker(
                    cashierPvgDomain_SourceUpdatingWasFinished);
                cashierPvgDomain.NeedToUpdateDBOperationInformation -= new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(
                    cashierPvgDomain_NeedToUpdateDBOperationInformation);
            }
            #endregion

            // Called last, once this form no longer listens to the domains.
            mainDomain.Clear();
        }


        /// <summary>
        /// Validation runs first on the UI thread. If it fails, the method returns and the form
        /// stays open with nothing saved. okButton is the form's AcceptButton, so Enter also comes
        /// here.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            if (VerificationValuesOfUIElements() == false)
            {
                return;
            }

            // Returns before the save completes; _SaveData closes the form if the save succeeds.
            this.SaveData();
        }
        /// <summary>
        /// cancelButton also has DialogResult Cancel set in the designer and is the form's
        /// CancelButton, so Esc ends the dialog the same way.
        /// </summary>
        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }


        /// <summary>
        /// Forwards progress text from the main domain to the splash.
        /// </summary>
        private void mainDomain_NeedToUpdateDBOperationInformation(object sender, QuaneRen.MP2003.SAManager.Domain.InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Marshals ProcessEndingUpdatingCashierGrpSource to the UI thread. Invoke blocks the
        /// raising thread until the controls are updated, and runs the method directly when already
        /// on the UI thread.
        /// </summary>
        private void cashierGrpDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker method = new MethodInvoker(this.ProcessEndingUpdatingCashierGrpSource);
            this.Invoke(method);
        }
        /// <summary>
        /// Forwards progress text from the group domain to the splash.
        /// </summary>
        private void cashierGrpDomain_NeedToUpdateDBOperationInformation(object sender, QuaneRen.MP2003.SAManager.Domain.InfoEventArgs info)
        {
            splash.SetText(info.message);
        }

        /// <summary>
        /// Same pattern as the group handler, for the check marks. The raising thread waits until
        /// ProcessEndingUpdatingCashierPvgSource has run on the UI thread, and an exception thrown
        /// there is rethrown to the raising thread through Invoke.
        /// </summary>
        private void cashierPvgDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker method = new MethodInvoker(this.ProcessEndingUpdatingCashierPvgSource);
            this.Invoke(method);
        }
        /// <summary>
        /// Forwards progress text from the permission domain to the splash.
        /// </summary>
        private void cashierPvgDomain_NeedToUpdateDBOperationInformation(object sender, QuaneRen.MP2003.SAManager.Domain.InfoEventArgs info)
        {
            splash.SetText(info.message);
        }


        /// <summary>
        /// Shows the tree of the chosen category by bringing it to the front of rightPanel. It then
        /// shows the long description of that tree's own selected node, or clears the label if the
        /// tree has none. Each tree keeps its own selection, so returning to a category restores
        /// its description.
        /// </summary>
        private void listOfLogicalPermissions_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeView treeView = (TreeView)sender;
            // SelectedNode can be null, in which case nothing changes.
            if (treeView.SelectedNode != null)
            {
                // The category node's Tag is its TreeView, set in CreateUIElments.
                TreeView permissionsGroupTreeView = (TreeView)treeView.SelectedNode.Tag;
                // The trees overlap at Fill, so the front-most one is the one visible.
                permissionsGroupTreeView.BringToFront();

                // Read from that tree rather than from the event, because the event is about the
                // left list; the right tree's selection is whatever it was last.
                TreeNode selectedPermissionTreeNode = permissionsGroupTreeView.SelectedNode;
                string description;
                // No selected permission yet in this tree, so the label is emptied instead of
                // keeping another category's text.
                if (selectedPermissionTreeNode == null)
                {
                    description = "";
                }
                else
                {
                    description = ((Permission)selectedPermissionTreeNode.Tag).LongDescription;
                }
                this.ShowLongDescriptionOfPermission(description);
            }
        }
        /// <summary>
        /// Fires when a permission node is selected in any category tree. e.Node is the new
        /// selection, and its Tag is always a Permission in these trees.
        /// </summary>
        private void permissionsGroupTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Permission permission = (Permission)e.Node.Tag;
            this.ShowLongDescriptionOfPermission(permission.LongDescription);
        }

        /// <summary>
        /// Checks every permission in the currently selected category and leaves the other
        /// categories as they are. The InvokeRequired branch marshals _SetAllChecked with true as
        /// its single argument.
        /// </summary>
        private void buttonSelectAll_Click(object sender, System.EventArgs e)
        {
            if (this.InvokeRequired)
            {
                SetAllCheckedDelegate method = new SetAllCheckedDelegate(_SetAllChecked);
                this.Invoke(method, new object[] { true });
               
                return;
            }
            _SetAllChecked(true);
        }
        /// <summary>
        /// Clears every permission in the currently selected category only; it mirrors
        /// buttonSelectAll_Click.
        /// </summary>
        private void buttonClearAll_Click(object sender, System.EventArgs e)
        {
            if (this.InvokeRequired)
            {
                SetAllCheckedDelegate method = new SetAllCheckedDelegate(_SetAllChecked);
                this.Invoke(method, new object[] { false });
               
                return;
            }
            _SetAllChecked(false);
        }
        /// <summary>
        /// Sets Checked on each node of the selected category's tree, and does nothing when no
        /// category is selected. Example: with the contingency category shown, isChecked true ticks
        /// its five permissions and leaves the other categories unchanged.
        /// </summary>
        private void _SetAllChecked(bool isChecked)
        {
            if (this.listOfLogicalPermissions.SelectedNode != null)
            {
                TreeNode groupTreeNode = listOfLogicalPermissions.SelectedNode;
                TreeView permissionsGroupTreeView = (TreeView)groupTreeNode.Tag;
                // Setting Checked raises no AfterSelect, so the description label stays as it was.
                foreach (TreeNode permissionTreeNode in permissionsGroupTreeView.Nodes)
                {
                    permissionTreeNode.Checked = isChecked;
                }
            }
        }
        #endregion
 
        #region Nested Delegates, Properties, Fields
        /// <summary>
        /// Signature for marshalling _SetAllChecked through Invoke with one bool argument.
        /// </summary>
        private delegate void SetAllCheckedDelegate(bool isCecked);

        /// <summary>
        /// Signature for marshalling _GetCashierGrpName through Invoke.
        /// </summary>
        private delegate string StringDelegate();

        private delegate int Int32Delegate();

        /// <summary>
        /// Signature for marshalling _GetCashierPermissions through Invoke.
        /// </summary>
        private delegate Hashtable HashtableDelegate();

        /// <summary>
        /// Value type carried in each permission node's Tag: the key used for loading and saving,
        /// plus the two texts. Because it is a struct, each cast from Tag yields a copy, and
        /// setting a property on that copy does not change the value stored in the node.
        /// </summary>
        private struct Permission
        {
            private CashierPermissions permissionKey;
            private string shortDescription;
            private string longDescription;
            /// <summary>
            /// Assigns all three fields. The default struct value would leave the key at the enum's
            /// zero value and both texts null.
            /// </summary>
            public Permission(CashierPermissions permissionKey, string shortDescription, string longDescription)
            {
                this.permissionKey = permissionKey;
                this.longDescription = longDescription;
                this.shortDescription = shortDescription;
            }

            /// <summary>
            /// Matched against the permission rows as an Int32 in
            /// ProcessEndingUpdatingCashierPvgSource, and sent as CashierPermissions to Update in
            /// _SaveData.
            /// </summary>
            public CashierPermissions PermissionKey
            {
                get { return this.permissionKey; }
                set { this.permissionKey = value; }
            }
            /// <summary>
            /// Shown in the label under the trees when the node is selected.
            /// </summary>
            public string LongDescription
            {
                get { return this.longDescription; }
                set { this.longDescription = value; }
            }
            /// <summary>
            /// Used as the node caption by every call to CreateTreeNode for a permission.
            /// </summary>
            public string ShortDescription
            {
                get { return this.shortDescription; }
                set { this.shortDescription = value; }
            }
        }
        #endregion
    }
}
