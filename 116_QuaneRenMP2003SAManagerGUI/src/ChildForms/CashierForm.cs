/*
 * Shows cashiers in a read-only DataGrid and lets the user add, modify, delete and restore them,
 * or switch between the deleted and not-deleted sets, with buttons and menu items shown according
 * to the cashier domain's permissions. Loading and deleting run on a thread-pool thread through
 * BeginInvoke while a splash displays progress text taken from domain events. When the cashier
 * domain raises its start and finish events, the form marshals to the UI thread with Invoke,
 * detaches the grid, and then rebinds it to a fresh DataView over the domain's Source, filtered by
 * the search text. The deletedRecordsAreShown flag is shared by the toggle, the background load
 * and the button-state refresh. Handlers attached in the constructor are detached on Closing, and
 * then the main domain is cleared.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;

using SaMgrDomain = QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// This class works as a form interface for getting and updating information about cachiers.
	/// Also using this interface you can add, delete, modify or restore information about cashiers.
	/// </summary>
	public class CashierForm : System.Windows.Forms.Form
	{
		#region MyForm Controls

		private System.Windows.Forms.GroupBox actionGroupBox;
        private System.Windows.Forms.Button modifyButton;
        private System.Windows.Forms.Button restoreButton;
        private System.Windows.Forms.Button showHideDeletedButton;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.GroupBox infoGroupBox;

        private System.Windows.Forms.ContextMenu contextMenu;
        private System.Windows.Forms.MenuItem addMenuItem;
        private System.Windows.Forms.MenuItem deleteMenuItem;
        private System.Windows.Forms.MenuItem modifyMenuItem;
        private System.Windows.Forms.MenuItem sDeptActionSeparatorMenuItem;
        private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
        private System.Windows.Forms.MenuItem restoreMenuItem;
		private System.Windows.Forms.DataGrid cashierDataGrid;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button searchButton;
        private System.Windows.Forms.TextBox searchByNameTextBox;
        private System.Windows.Forms.Label label1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion

		#region Private Fields
		/// <summary>
		/// Supplies the cashier domain and the update-form domain, and is also used to Save after a
		/// delete and to Clear on close.
		/// </summary>
		private SaMgrDomain.ICashierFormDomain mainDomain;
		private SaMgrDomain.ICashierFormCashierDomain cashierDomain;
		private SaMgrDomain.ICashierFormShowCashierDomain showCashierDomain;

        /// <summary>
        /// Shows whether to show deleted records or not-
        /// </summary>
        private bool deletedRecordsAreShown;

		/// <summary>
		/// Shows seance progress information about the database's table.
		/// </summary>
		private Splash splash;
		#endregion

		/// <summary>
		/// Initialises the instance and sets its databases domain
		/// </summary>
		/// <param name="mainDomain">Database domain of the menu form.</param>
		public CashierForm(SaMgrDomain.ICashierFormDomain mainDomain)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.mainDomain = mainDomain;
			// Every subscription made here is undone in CashierForm_Closing with the same handler
			// methods; a handler added here without a matching removal there would stay attached
			// to the domain after the form closes.
			mainDomain.NeedToUpdateDBOperationInformation += new SaMgrDomain.InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			cashierDomain = mainDomain.ICashier;
			cashierDomain.SourceUpdatingWasStarted += new MethodInvoker(cashierDomain_SourceUpdatingWasStarted);
			cashierDomain.SourceUpdatingWasFinished += new MethodInvoker(cashierDomain_SourceUpdatingWasFinished);
			cashierDomain.NeedToUpdateDBOperationInformation += new SaMgrDomain.InfoEventHandler(cashierDomain_NeedToUpdateDBOperationInformation);
			cashierDomain.InterfaceNeedToUpdateSource += new MethodInvoker(cashierDomain_InterfaceNeedToUpdateSource);

			// Must be assigned before InitializeDataGridStile, which reads its column names and
			// Source.TableName.
			showCashierDomain = cashierDomain.IShow;

			// The one splash is shared by the background load and the background delete.
			splash = new Splash(this);

			deletedRecordsAreShown = false;

			// Style setup depends on showCashierDomain and InitializeComponent having run. Data is
			// not loaded here; CashierForm_Load starts the first load.
			InitializeDataGridStile();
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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CashierForm));
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.modifyButton = new System.Windows.Forms.Button();
			this.restoreButton = new System.Windows.Forms.Button();
			this.showHideDeletedButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.cashierDataGrid = new System.Windows.Forms.DataGrid();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.modifyMenuItem = new System.Windows.Forms.MenuItem();
			this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
			this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
			this.restoreMenuItem = new System.Windows.Forms.MenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.searchButton = new System.Windows.Forms.Button();
			this.searchByNameTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.actionGroupBox.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cashierDataGrid)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.actionGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.modifyButton,
																						 this.restoreButton,
																						 this.showHideDeletedButton,
																						 this.deleteButton,
																						 this.addButton});
			this.actionGroupBox.Location = new System.Drawing.Point(4, 319);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(634, 56);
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
			this.restoreButton.Location = new System.Drawing.Point(526, 21);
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
			this.showHideDeletedButton.Location = new System.Drawing.Point(375, 21);
			this.showHideDeletedButton.Name = "showHideDeletedButton";
			this.showHideDeletedButton.Size = new System.Drawing.Size(146, 23);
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
			this.infoGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.cashierDataGrid});
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(634, 257);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// cashierDataGrid
			// 
			this.cashierDataGrid.CaptionVisible = false;
			this.cashierDataGrid.ContextMenu = this.contextMenu;
			this.cashierDataGrid.DataMember = "";
			this.cashierDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cashierDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.cashierDataGrid.Location = new System.Drawing.Point(3, 16);
			this.cashierDataGrid.Name = "cashierDataGrid";
			this.cashierDataGrid.Size = new System.Drawing.Size(628, 238);
			this.cashierDataGrid.TabIndex = 0;
			this.cashierDataGrid.DoubleClick += new System.EventHandler(this.cashierDataGrid_DoubleClick);
			this.cashierDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cashierDataGrid_MouseDown);
			this.cashierDataGrid.Resize += new System.EventHandler(this.cashierDataGrid_Resize);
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
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.searchButton,
																					this.searchByNameTextBox,
																					this.label1});
			this.groupBox1.Location = new System.Drawing.Point(4, 263);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(631, 50);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Поиск";
			// 
			// searchButton
			// 
			this.searchButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)
				);
			this.searchButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.searchButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.searchButton.Location = new System.Drawing.Point(549, 14);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new System.Drawing.Size(76, 24);
			this.searchButton.TabIndex = 5;
			this.searchButton.Text = "Искать";
			this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
			// 
			// searchByNameTextBox
			// 
			this.searchByNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.searchByNameTextBox.Location = new System.Drawing.Point(87, 17);
			this.searchByNameTextBox.Name = "searchByNameTextBox";
			this.searchByNameTextBox.Size = new System.Drawing.Size(456, 20);
			this.searchByNameTextBox.TabIndex = 1;
			this.searchByNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchByNameTextBox_KeyDown);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(7, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(74, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Имя кассира";
			// 
			// CashierForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(642, 381);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this.actionGroupBox,
																		  this.infoGroupBox});
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(540, 420);
			this.Name = "CashierForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Кассиры";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CashierForm_Closing);
			this.Load += new System.EventHandler(this.CashierForm_Load);
			this.actionGroupBox.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cashierDataGrid)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}

		#region Private Methods

		#region Processing of user interface events

		/// <summary>
		/// Loads the cashier edit form for adding new cashier informaton. 
		/// </summary>
		private void AddRecord()
		{
			try
			{
				// ADD passes -1 as the id because no existing record is edited.
				UpdateCashierForm updateDocumentTypeForm = new UpdateCashierForm(this,
					mainDomain.IUpdateCashierFormDomain, SaMgrDomain.UserActionType.ADD, -1);
				updateDocumentTypeForm.ShowInTaskbar = false;
				// ShowDialog blocks until the edit form is closed.
				updateDocumentTypeForm.ShowDialog();
			}
			catch (Exception e)
			{
				string message = UIResourceManager.GetString("errorWhileAddingRecord");
				// Errors are shown and logged here rather than propagated to the click handler.
				SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
			}
		}

		/// <summary>
		/// Delete selected cashier record from database.
		/// </summary>
		private void DeleteRecord()
		{
			MethodInvoker del = new MethodInvoker(_DeleteCashier);
			// The delete runs on a thread-pool thread so the UI stays responsive. EndInvoke is
			// never called, so every exception has to be caught inside _DeleteCashier.
			del.BeginInvoke(null, null);
		}

		private void _DeleteCashier()
		{
			try
			{
				splash.Show();
				// This runs off the UI thread, so GetCurrentCashierId marshals the grid read
				// through Invoke.
				int currentCashierID = GetCurrentCashierId();
				SaMgrDomain.ICashierFormDeleteCashierDomain delete = cashierDomain.IDelete;
				delete.Delete(currentCashierID);
				// Persists the delete after the domain has marked the record.
				mainDomain.Save();	// saves information about cashier that has deleted
			}
			catch (SaMgrDomain.ServerPolicyException exp)
			{
				// The splash is hidden before the message appears so it does not stay over the
				// warning. The finally block hides it again on every path.
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, exp);
			}
			catch (Exception e)
			{
				splash.Hide();
				string message = UIResourceManager.GetString("errorWhileDeletingRecord");
				SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Loads cashier edit form for modifying selected cashier
		/// informaton. 
		/// </summary>
		private void ModifyRecord()
		{
			try
			{
				int currentCashierID = GetCurrentCashierId();
				// With nothing selected the edit form is not opened and nothing is reported.
				if (currentCashierID < 0)
				{
					return;
				}
				UpdateCashierForm updateDocumentTypeForm = new UpdateCashierForm(this,
					mainDomain.IUpdateCashierFormDomain, SaMgrDomain.UserActionType.MODIFY,
					currentCashierID);
				updateDocumentTypeForm.ShowInTaskbar = false;
				updateDocumentTypeForm.ShowDialog();
			}
			catch (Exception e)
			{
				string message = UIResourceManager.GetString("errorWhileModifyingRecord");
				SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
			}
		}

		/// <summary>
		/// Loads deleted records and refills the Cashier datagrid.
		/// </summary>
		private void ShowHideDeletedRecords()
		{
			// Change deleted records are shown state
			deletedRecordsAreShown = !deletedRecordsAreShown;
			LoadData();
		}

		/// <summary>
		/// Loads cashier edit form for restoring selected cashier
		/// informaton. 
		/// </summary>
		private void RestoreRecord()
		{
			try
			{
				int currentCashierID = GetCurrentCashierId();
				UpdateCashierForm updateDocumentTypeForm = new UpdateCashierForm(this,
					mainDomain.IUpdateCashierFormDomain, SaMgrDomain.UserActionType.RESTORE,
					currentCashierID);
				updateDocumentTypeForm.ShowInTaskbar = false;
				updateDocumentTypeForm.ShowDialog();
			}
			catch (Exception e)
			{
				string message = UIResourceManager.GetString("errorWhileRestoringRecord");
				SAMessage.ShowAndLogApplicationErrorEx(this, message, e);
			}
		}

        private void UpdateCashierSource()
        {
            // The buttons are refreshed only when UpdateSource reports true.
            bool updateSourceResult = showCashierDomain.UpdateSource();
            if (updateSourceResult)
            {
                UpdateMenuAndButtonsState();
            }
        }

		/// <summary>
		/// Process beginning of updating cashier source  
		/// </summary>
		private void ProcessBeginningUpdatingCashierSource()
		{
			// Unbinds the grid while the domain rebuilds Source.
			// ProcessEndingUpdatingCashierSource binds it again.
			cashierDataGrid.DataSource = null;
		}

		/// <summary>
		/// Process ending of updating cashier source
		/// </summary>
		private void ProcessEndingUpdatingCashierSource()
		{
			// refresh source according filters.
			string filterName = searchByNameTextBox.Text;
			
			// An empty search box shows every row of the current set.
			if (string.IsNullOrEmpty(filterName))
			{
				cashierDataGrid.DataSource = new DataView(showCashierDomain.Source);
			}
			else
			{
				DataView dataView = new DataView(showCashierDomain.Source);

				// The typed text, escaped for LIKE, is matched as a substring of either the name
				// column or the group column. For example, "Ann" gives "<name column> like '%Ann%'
				// OR <group column> like '%Ann%'".
				dataView.RowFilter = showCashierDomain.CashierNameColumnName + " like '%" + FilterDataView.EscapeLikeValue(filterName) + "%'" +
					" OR " + showCashierDomain.CashierGrpNameColumnName + " like " + "'%" + FilterDataView.EscapeLikeValue(filterName) + "%'";

				// A new DataView is created each time, so _dataGridCashierSource and its
				// CurrencyManager change after every refresh or search.
				cashierDataGrid.DataSource = dataView;
			}

		}

		/// <summary>
		/// Checks current user rights for accessing the data and depending on it disables appropriate GUI.
		/// </summary>
		private void ApplyRights()
		{
			// Each permission controls the visibility of one button and its matching context-menu
			// item.
			SaMgrDomain.IPermissions permissions = cashierDomain.IPermissions;

			bool mayCreate = permissions.MayCreate;
			bool mayModify = permissions.MayModify;
			bool mayDelete = permissions.MayDelete;
			bool mayRestore = permissions.MayRestore;
			bool mayBrowseDeleted = permissions.MayBrowseDeleted;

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

			// With no rights at all, the whole action group and the context menu are removed,
			// leaving a browse-only grid.
			if (!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore)
			{
				cashierDataGrid.ContextMenu = null;
				this.actionGroupBox.Visible = false;
			}

			// Set visibility state for menu item separator
			if ((mayCreate || mayModify || mayDelete) && (mayBrowseDeleted || mayRestore))
				this.sDeptActionSeparatorMenuItem.Visible = true;
			else
				this.sDeptActionSeparatorMenuItem.Visible = false;
		}
		#endregion

		/// <summary>
		/// Loads info about cachiers, deleted or not deleted ones depending on the current mode.
		/// </summary>
		private void LoadData()
		{
			// Like the delete, the load runs on a thread-pool thread with its errors handled
			// inside _LoadData.
			MethodInvoker del = new MethodInvoker(_LoadData);
			del.BeginInvoke(null, null);
		}

		private void _LoadData()
		{
			try
			{
				splash.Show();

				// The flag picks which set the domain loads. The grid itself is rebound through
				// the domain's start and finish events.
				if (deletedRecordsAreShown)
				{
					showCashierDomain.LoadDeletedData();
				}
				else
				{
					showCashierDomain.LoadNotDeletedData();
				}

				// This runs on the background thread, so UpdateMenuAndButtonsState marshals to the
				// UI thread itself.
				UpdateMenuAndButtonsState();
			}
			catch (Exception e)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, e);
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Initializes cashier data grid stile
		/// </summary>
		private void InitializeDataGridStile()
		{
			DataGridTableStyle tableDataGridStyle = new DataGridTableStyle();

			SaManagerColoredTextBoxColumn cashierNameColumn = new SaManagerColoredTextBoxColumn();
			cashierNameColumn.HeaderText = UIResourceManager.GetString("displayedCashierName");
			// Only the name column raises PaintRow, which picks the row icon from the disabled
			// flag.
			cashierNameColumn.PaintRow +=new PaintRowEventHandler(cashierDisabledColumn_PaintRow);
			cashierNameColumn.MappingName = showCashierDomain.CashierNameColumnName;
            cashierNameColumn.Width = 150;
			cashierNameColumn.ShowSelect = true;

			SaManagerColoredTextBoxColumn cashierGrpNameColumn = new SaManagerColoredTextBoxColumn();
			cashierGrpNameColumn.HeaderText = UIResourceManager.GetString("displayedCashierGrpName");
			cashierGrpNameColumn.MappingName = showCashierDomain.CashierGrpNameColumnName;
			// The group column takes the width that remains. For example, a 628-pixel grid with a
			// 150-pixel name column and a 17-pixel scroll bar gives 628 − 150 − 17 − 4 = 457.
			cashierGrpNameColumn.Width = cashierDataGrid.Width - 
				cashierNameColumn.Width -SystemInformation.VerticalScrollBarWidth - 4;
			cashierGrpNameColumn.ShowSelect = true;
			cashierGrpNameColumn.GetValue += new GetValueEventHandler(cashierGrpColumn_GetValue);


			tableDataGridStyle.GridColumnStyles.Add(cashierNameColumn);
			tableDataGridStyle.GridColumnStyles.Add(cashierGrpNameColumn);

			// The style applies only when MappingName equals the bound table's name.
			// cashierDataGrid_Resize looks the style up by the same name.
			tableDataGridStyle.MappingName = showCashierDomain.Source.TableName;
			tableDataGridStyle.GridLineColor = System.Drawing.Color.Black;
            tableDataGridStyle.AllowSorting = true;
			tableDataGridStyle.RowHeadersVisible = false;
			cashierDataGrid.TableStyles.Clear();
			// The grid is read-only; changes go through UpdateCashierForm.
			cashierDataGrid.ReadOnly = true;
			cashierDataGrid.CaptionVisible = false;
			cashierDataGrid.TableStyles.Add(tableDataGridStyle);
		}
		private void cashierGrpColumn_GetValue(object sender, GetValueEventArgs e)
		{
		}

		/// <summary>
		/// Updates menu item and buttons state.
		/// </summary>
		private void UpdateMenuAndButtonsState()
		{
			// Called from the background load thread and from the UI thread. Invoke is
			// synchronous, so the button states are set before the caller continues.
			if (this.InvokeRequired)
			{
				MethodInvoker del = new MethodInvoker(_UpdateMenuAndButtonsState);
				this.Invoke(del);
			}
			else
			{
				_UpdateMenuAndButtonsState();
			}
		}

		private void _UpdateMenuAndButtonsState()
		{
			// In deleted mode, only Restore can be enabled, and only when the bound view has at
			// least one row.
			if (deletedRecordsAreShown)
			{
				// Counts the rows of the bound view, so a search filter that hides every row also
				// disables the dependent actions.
				bool deletedRecordsCountIsNotNull = (this._dataGridCashierSource.Count != 0);
				this.addButton.Enabled = false;
				this.addMenuItem.Enabled = false;
				this.deleteButton.Enabled = false;
				this.deleteMenuItem.Enabled = false;
				this.modifyButton.Enabled = false;
				this.modifyMenuItem.Enabled = false;

				string menuItemText = UIResourceManager.GetString("dontShowDeletedRecords");
				this.showHideDeletedButton.Text = menuItemText;
				this.showHideDeletedRecordsMenuItem.Text = menuItemText;

				this.restoreButton.Enabled = deletedRecordsCountIsNotNull;
				this.restoreMenuItem.Enabled = deletedRecordsCountIsNotNull;
			}
			else
			{
				// In normal mode Add is always enabled. Delete and Modify need at least one
				// visible row, and Restore is off.
				bool recordsCountIsNotNull = (this._dataGridCashierSource.Count != 0);
				this.addButton.Enabled = true;
				this.addMenuItem.Enabled = true;
				this.deleteButton.Enabled = recordsCountIsNotNull;
				this.deleteMenuItem.Enabled = recordsCountIsNotNull;
				this.modifyButton.Enabled = recordsCountIsNotNull;
				this.modifyMenuItem.Enabled = recordsCountIsNotNull;

				string menuItemText = UIResourceManager.GetString("showDeletedRecords");
				this.showHideDeletedButton.Text = menuItemText;
				this.showHideDeletedRecordsMenuItem.Text = menuItemText;

				this.restoreButton.Enabled = false;
				this.restoreMenuItem.Enabled = false;
			}
		}

		/// <summary>
		/// Returns Id of selected cashier. If cashier is not selected returns -1.
		/// </summary>
		/// <returns>Id of selected cashier or -1 if cashier is not selected.</returns>
		private int GetCurrentCashierId()	
		{
			if (this.InvokeRequired)
			{
				// Control.Invoke returns object, so the int produced on the UI thread is converted
				// back with Convert.ToInt32.
				Int32Delegate del = new Int32Delegate(_GetCurrentCashierId);
				return Convert.ToInt32(this.Invoke(del, null));
			}
			else
			{
				return _GetCurrentCashierId();
			}
		}

		private int _GetCurrentCashierId()
		{
			// The CurrencyManager of the current DataView tracks the selected row. Its Position is
			// -1 when the view has no rows.
			CurrencyManager cm = (CurrencyManager) BindingContext[_dataGridCashierSource];
			if ((cm == null) || (cm.Position == -1))
			{
				return -1;
			}
			DataRowView row = (DataRowView) cm.Current;
			// Reads the id from the column named by the domain, so a Modify or Restore targets the
			// row under the grid's cursor.
			int result = (row == null) ? - 1 : Convert.ToInt32(row[this.showCashierDomain.CashierIdColumnName]);
			return result;
		}
		#endregion
		#region Event Processing
		private void CashierForm_Load(object sender, EventArgs e)
		{
			LoadData();
		}

		private void CashierForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Removing a newly created delegate works because delegates compare equal by target
			// and method, so this detaches the handler added in the constructor.
			mainDomain.NeedToUpdateDBOperationInformation -= new SaMgrDomain.InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			cashierDomain.SourceUpdatingWasStarted -= new MethodInvoker(cashierDomain_SourceUpdatingWasStarted);
			cashierDomain.SourceUpdatingWasFinished -= new MethodInvoker(cashierDomain_SourceUpdatingWasFinished);
			cashierDomain.NeedToUpdateDBOperationInformation -= new SaMgrDomain.InfoEventHandler(cashierDomain_NeedToUpdateDBOperationInformation);
			cashierDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(cashierDomain_InterfaceNeedToUpdateSource);

			// Runs after all handlers are detached, so clearing the domain no longer reaches this
			// form.
			mainDomain.Clear();
		}

		private void cashierDataGrid_Resize(object sender, EventArgs e)
		{
			int column = 0;
			int columnsCumulativeWidth = 0;
			string tableMappingName = showCashierDomain.Source.TableName;
			// Sums the widths of every column except the last, which then gets the remaining
			// width. With the two columns here, the sum is the name column's width.
			while (column < cashierDataGrid.TableStyles[tableMappingName].GridColumnStyles.Count - 1)
			{
				columnsCumulativeWidth +=
					cashierDataGrid.TableStyles[tableMappingName].GridColumnStyles[column].Width;
				++column;
			}

			cashierDataGrid.TableStyles[tableMappingName].GridColumnStyles[column].Width =
				cashierDataGrid.Width - SystemInformation.VerticalScrollBarWidth -
						(columnsCumulativeWidth + 4);
		}

		#region Mouse Event Processing
		private void cashierDataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			DataGrid dataGrid = (DataGrid)sender;
			// HitTest returns row -1 off the rows. Moving the current row on any mouse button lets
			// context-menu actions act on the clicked row.
			int rowIndex = dataGrid.HitTest(e.X, e.Y).Row;
			if (rowIndex != -1)
			{
				dataGrid.CurrentRowIndex = rowIndex;
			}
		}

		private void cashierDataGrid_DoubleClick(object sender, EventArgs e)
		{
			// Double-click edits only in normal mode and only with modify rights, matching the
			// state of the Modify button.
			if (!deletedRecordsAreShown && this.cashierDomain.IPermissions.MayModify)
			{
				this.ModifyRecord();
			}
		}

		/// <summary>
		/// The buttons and the context-menu items call the same action methods, so both stay
		/// consistent.
		/// </summary>
		private void addButton_Click(object sender, EventArgs e)
		{
			this.AddRecord();
		}

		private void deleteButton_Click(object sender, EventArgs e)
		{
			this.DeleteRecord();
		}

		private void modifyButton_Click(object sender, EventArgs e)
		{
			this.ModifyRecord();
		}

		private void showHideDeletedButton_Click(object sender, EventArgs e)
		{
			this.ShowHideDeletedRecords();
		}

		private void restoreButton_Click(object sender, EventArgs e)
		{
			this.RestoreRecord();
		}

		private void addMenuItem_Click(object sender, EventArgs e)
		{
			this.AddRecord();
		}

		private void deleteMenuItem_Click(object sender, EventArgs e)
		{
			this.DeleteRecord();
		}

		private void modifyMenuItem_Click(object sender, EventArgs e)
		{
			this.ModifyRecord();
		}

		private void showHideDeletedRecordsMenuItem_Click(object sender, EventArgs e)
		{
			this.ShowHideDeletedRecords();
		}

		private void restoreMenuItem_Click(object sender, EventArgs e)
		{
			this.RestoreRecord();
		}
		#endregion
		#region Database Events Processing
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, SaMgrDomain.InfoEventArgs info)
		{
            splash.SetText(info.message);
		}

		private void cashierDomain_SourceUpdatingWasStarted()
		{
			MethodInvoker del = new MethodInvoker(this.ProcessBeginningUpdatingCashierSource);
			// Invoke blocks the raising thread until the grid has been unbound on the UI thread.
			this.Invoke(del);
		}

		private void cashierDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker del = new MethodInvoker(this.ProcessEndingUpdatingCashierSource);
			// Rebinding uses the current search text, so the filter survives a reload.
			this.Invoke(del);
		}

		private void cashierDomain_NeedToUpdateDBOperationInformation(object sender, SaMgrDomain.InfoEventArgs info)
		{
            splash.SetText(info.message);
		}

		private void cashierDomain_InterfaceNeedToUpdateSource()
		{
			MethodInvoker del = new MethodInvoker(UpdateCashierSource);
			// The grid read and the button update inside UpdateCashierSource happen on the UI
			// thread.
			this.Invoke(del);
		}
		#endregion

		private void cashierDisabledColumn_PaintRow(object sender, PaintRowEventArgs e)
		{
			System.Data.DataRow row = e.Row;

			// The disabled column is unboxed as Int16. Zero selects image 0 and any other value
			// selects image 1.
			bool mark = (Int16)row[this.showCashierDomain.CashierDisabledColumnName] != 0;

			if (!mark)
				e.Icon = this.imageList.Images[0];
			else
				e.Icon = this.imageList.Images[1];
		}
        private void searchButton_Click(object sender, EventArgs e)
        {
            // Reapplies the filter to the already loaded Source without querying again.
            ProcessEndingUpdatingCashierSource();
        }
		private System.Data.DataView _dataGridCashierSource
		{
			// Casts the grid's current DataSource. It is null while the grid is unbound between
			// the start and finish events.
			get{return (DataView)(this.cashierDataGrid.DataSource);}
		}

		#endregion

        private void searchByNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the search box does the same as the search button.
            if (e.KeyCode == Keys.Return)
            {
                ProcessEndingUpdatingCashierSource();
            }
        }
		#region Delegates

		/// <summary>
		/// Lets GetCurrentCashierId pass _GetCurrentCashierId to Control.Invoke and get an int
		/// back.
		/// </summary>
		private delegate int Int32Delegate();

		#endregion
	}
} 
