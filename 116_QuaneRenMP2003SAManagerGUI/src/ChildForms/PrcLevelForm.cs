/*
 * Shows price levels in a read-only grid and lets the user add, modify, delete, browse deleted
 * records and restore them, with each action shown only if the domain's permissions allow it.
 * Loading, deleting and restoring run on thread-pool threads while a splash shows progress text
 * from the domains, and domain events about source updates are marshalled back to the UI thread,
 * where the grid's data source is detached and reattached and button states are refreshed. Adding
 * and modifying open a modal UpdatePrcLevelForm. Domain subscriptions made in the constructor are
 * removed when the form closes, after which the main domain is cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms {
	public class PrcLevelForm : System.Windows.Forms.Form {
		/// <summary>
		/// Lets Invoke run _GetCurrentPrcLevelId on the UI thread and hand its int back, boxed, to
		/// a worker thread.
		/// </summary>
		private delegate int Int32Delegate();

		IPrcLevelFormDomain mainDomain;
		IPrcLevelFormPrcLevelDomain prcLevelDomain;
		IPrcLevelFormShowPrcLevelDomain showPrcLevelDomain;
		/// <summary>
		/// Chooses which set LoadData fetches, deleted or not deleted, and which buttons
		/// _UpdateMenuAndButtonsState enables; it starts false and is flipped only by
		/// ShowHideDeletedRecords.
		/// </summary>
		bool deletedRecordsAreShown;
		/// <summary>
		/// One splash is shared by every background operation and by both domains' progress-text
		/// events.
		/// </summary>
		Splash splash;
		#region Windows Forms Designer generated fields
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button modifyButton;
		private System.Windows.Forms.Button restoreButton;
		private System.Windows.Forms.Button showHideDeletedButton;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.DataGrid prcLevelDataGrid;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem addMenuItem;
		private System.Windows.Forms.MenuItem deleteMenuItem;
		private System.Windows.Forms.MenuItem modifyMenuItem;
		private System.Windows.Forms.MenuItem actionsSeparatorMenuItem;
		private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
		private System.Windows.Forms.MenuItem restoreMenuItem;
		private System.ComponentModel.IContainer components = null;
		#endregion

		/// <summary>
		/// The order matters: controls must exist before handlers touch them, and
		/// showPrcLevelDomain must be set before TuneDataGrid reads its Source and column names.
		/// ApplyRights must run after TuneDataGrid, because TuneDataGrid attaches the context menu
		/// that ApplyRights may remove.
		/// </summary>
		public PrcLevelForm(IPrcLevelFormDomain mainDomain) {
			InitializeComponent();

			this.mainDomain = mainDomain;
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			prcLevelDomain = mainDomain.IPrcLevelDomain;
			prcLevelDomain.SourceUpdatingWasStarted += new MethodInvoker(prcLevelDomain_SourceUpdatingWasStarted);
			prcLevelDomain.SourceUpdatingWasFinished += new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
			prcLevelDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(prcLevelDomain_NeedToUpdateDBOperationInformation);
			prcLevelDomain.InterfaceNeedToUpdateSource += new MethodInvoker(prcLevelDomain_InterfaceNeedToUpdateSource);
			showPrcLevelDomain = prcLevelDomain.IShowDomain;
			
			splash = new Splash(this);
			deletedRecordsAreShown = false;

			TuneDataGrid();
			ApplyRights();
		}

		#region Actions
		#region Add
		private void AddRecord() {
			try {
				// -1 is passed as the id because a new record has none yet.
				UpdatePrcLevelForm form = new UpdatePrcLevelForm(this, UserActionType.Add, mainDomain.IUpdatePrcLevelFormDomain, -1);
				form.ShowInTaskbar = false;
				form.ShowDialog();
			} catch (Exception exc) {
				string message = UIResourceManager.GetString("UnableCreatePrcLevel");
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
			}
		}
		#endregion

		/// <summary>
		/// The dependency checks run on the UI thread, and the first one that finds a live related
		/// record stops the deletion with an information message. Only when both counts are zero
		/// does the deletion start on a worker thread.
		/// </summary>
		private void DeleteRecord() {
			int prcLevelId = GetCurrentPrcLevelId();
			int count = prcLevelDomain.GetNumberNotDeletedSareaRecords(prcLevelId);
			if (count > 0) {
				string message = UIResourceManager.GetString("UnableDeletePrcLevelRelatedWithNotDeletedSareaRecords");
				SAMessage.ShowInformation(this, message);
				return;
			}

			count = prcLevelDomain.GetNumberNotDeletedPackPrcRecords(prcLevelId);
			if (count > 0) {
				string message = UIResourceManager.GetString("UnablerDeletePrcLevelRelatedWithNotDeletedPackPriceRecords");
				SAMessage.ShowInformation(this, message);
				return;
			}

			// BeginInvoke on the delegate runs _DeleteRecord on a thread-pool thread, so this
			// method returns at once and the UI stays responsive while the splash is shown.
			MethodInvoker invoker = new MethodInvoker(_DeleteRecord);
			invoker.BeginInvoke(null, null);
		}

		private void _DeleteRecord() {
			try {
				splash.Show();
				// This runs on a worker thread, so GetCurrentPrcLevelId marshals the read of the
				// selected row to the UI thread.
				int prcLevelId = GetCurrentPrcLevelId();

				IPrcLevelFormDeletePrcLevelDomain deleteDomain = prcLevelDomain.IDeleteDomain;
				deleteDomain.Delete(prcLevelId);
				// The deletion is written through the main domain's Save after the delete domain
				// has marked it.
				mainDomain.Save();

			} catch (ServerPolicyException spExc) {
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, spExc);
			} catch (Exception exc) {
				splash.Hide();
				string message = UIResourceManager.GetString("UnableDeletePrcLevel");
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
			} finally {
				splash.Hide();
			}
		}
		#region Handling modify
		private void ModifyRecord() {
			try {
				int id = GetCurrentPrcLevelId();
				// No current row, for example on an empty grid, makes the method return silently
				// with no dialog.
				if (id < 0) {
					return;
				}

				UpdatePrcLevelForm form = new UpdatePrcLevelForm(this, UserActionType.Modify, mainDomain.IUpdatePrcLevelFormDomain, id);
				form.ShowInTaskbar = false;
				form.ShowDialog();
			} catch (Exception exc) {
				string message = UIResourceManager.GetString("UnableModifyPrcLevel");
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
			}
		}
		#endregion
		/// <summary>
		/// The flag is flipped before reloading, so _LoadData and the later button update both see
		/// the new mode.
		/// </summary>
		private void ShowHideDeletedRecords() {
			deletedRecordsAreShown = !deletedRecordsAreShown;
			LoadData();
		}
		private void RestoreRecord() {
			MethodInvoker invoker = new MethodInvoker(_RestoreRecord);
			invoker.BeginInvoke(null, null);
		}

		private void _RestoreRecord() {
			try {
				splash.Show();
				int prcLevelId = GetCurrentPrcLevelId();

				IPrcLevelFormRestorePrcLevelDomain restoreDomain = prcLevelDomain.IRestoreDomain;
				restoreDomain.Restore(prcLevelId);
				mainDomain.Save();

			} catch (ServerPolicyException spExc) {
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, spExc);
			} catch (Exception exc) {
				splash.Hide();
				string message = UIResourceManager.GetString("UnableRestorePrcLevel");
				SAMessage.ShowAndLogApplicationErrorEx(this, message, exc);
			} finally {
				splash.Hide();
			}
		}
		#endregion

		/// <summary>
		/// Buttons are refreshed only when UpdateSource reports that the source changed.
		/// </summary>
		private void UpdatePrcLevelSource() {
			bool updated = showPrcLevelDomain.UpdateSource();
			if (updated) {
				UpdateMenuAndButtonsState();
			}
		}

		/// <summary>
		/// Detaching the grid while the domain rebuilds its source keeps the grid from reading the
		/// table mid-update; ProcessEndingUpdatingPrcLevelSource reattaches it.
		/// </summary>
		private void ProcessBeginningUpdatingPrcLevelSource() {
			prcLevelDataGrid.DataSource = null;
		}

		private void ProcessEndingUpdatingPrcLevelSource() {
			prcLevelDataGrid.DataSource = showPrcLevelDomain.Source;
		}

		/// <summary>
		/// Each permission controls the visibility of the matching button and menu item.
		/// </summary>
		private void ApplyRights() {
			IPermissions permissions = prcLevelDomain.IPermissions;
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
			// With no permission at all, the context menu is dropped and the whole action group
			// box is hidden.
			if (!(mayCreate || 
				mayModify || 
				mayDelete || 
				mayBrowseDeleted || 
				mayRestore)) {

				prcLevelDataGrid.ContextMenu = null;
				actionGroupBox.Visible = false;
			}
			// The separator sits between the create/modify/delete items and the browse/restore
			// items, so it is shown only when both sides have a visible item. For example, create
			// plus restore shows it, while create alone hides it.
			if ((mayCreate || mayModify || mayDelete) && (mayBrowseDeleted || mayRestore)) {
				actionsSeparatorMenuItem.Visible = true;
			} else {
				actionsSeparatorMenuItem.Visible = false;
			}
		}
		#region Utility
		/// <summary>
		/// The load runs on a thread-pool thread so that the splash can be shown during a long
		/// query.
		/// </summary>
		private void LoadData() {
			MethodInvoker invoker = new MethodInvoker(_LoadData);
			invoker.BeginInvoke(null, null);
		}

		private void _LoadData() {
			try {
				splash.Show();
				if (deletedRecordsAreShown) {
					showPrcLevelDomain.LoadDeletedData();
				} else {
					showPrcLevelDomain.LoadNotDeletedData();
				}

				// This call is on a worker thread, and UpdateMenuAndButtonsState marshals it to
				// the UI thread.
				UpdateMenuAndButtonsState();

			} catch (Exception exc) {
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, exc);
			} finally {
				splash.Hide();
			}
		}
			
		/// <summary>
		/// The table style's MappingName must equal the source table's name, or the DataGrid will
		/// not apply these columns.
		/// </summary>
		private void TuneDataGrid() {
			prcLevelDataGrid.ContextMenu = contextMenu;

			DataGridTableStyle gridTableStyle = new DataGridTableStyle();

			SaManagerColoredTextBoxColumn keyPrcLevelColumn = new SaManagerColoredTextBoxColumn();
			keyPrcLevelColumn.HeaderText = UIResourceManager.GetString("KeyPrcLevel");
			keyPrcLevelColumn.MappingName = showPrcLevelDomain.PrcLevelKeyColumnName;
			// The GetValue handler shows "-" in place of a null key.
			keyPrcLevelColumn.GetValue += new GetValueEventHandler(prcLevelKeyColumn_GetValue);
			keyPrcLevelColumn.Width = 130;
			keyPrcLevelColumn.ShowSelect = true;
			gridTableStyle.GridColumnStyles.Add(keyPrcLevelColumn);

			SaManagerColoredTextBoxColumn prcLevelColumn = new SaManagerColoredTextBoxColumn();
			prcLevelColumn.HeaderText = UIResourceManager.GetString("PriceLevel");
			prcLevelColumn.MappingName = showPrcLevelDomain.PrcLevelNameColumnName;
			// The name column takes whatever width is left after the key column, the vertical
			// scroll bar and a 4-pixel margin, the same formula prcLevelDataGrid_Resize applies
			// later.
			prcLevelColumn.Width = prcLevelDataGrid.Width - 
				keyPrcLevelColumn.Width - 
				SystemInformation.VerticalScrollBarWidth - 
				4;
			prcLevelColumn.ShowSelect = true;
			gridTableStyle.GridColumnStyles.Add(prcLevelColumn);
			
			gridTableStyle.MappingName = showPrcLevelDomain.Source.TableName;
			gridTableStyle.GridLineColor = Color.Black;
			gridTableStyle.AllowSorting = true;
			gridTableStyle.RowHeadersVisible = false;

			// Clearing first leaves this as the only registered style.
			prcLevelDataGrid.TableStyles.Clear();
			prcLevelDataGrid.ReadOnly = true;
			prcLevelDataGrid.CaptionVisible = false;
			prcLevelDataGrid.TableStyles.Add(gridTableStyle);
		}

		/// <summary>
		/// This may be called from worker threads, as in _LoadData, or from the UI thread, as in
		/// UpdatePrcLevelSource, so it marshals only when needed.
		/// </summary>
		private void UpdateMenuAndButtonsState() {
			if (InvokeRequired) {
				MethodInvoker invoker = new MethodInvoker(_UpdateMenuAndButtonsState);
				Invoke(invoker);
				return;
			}
			_UpdateMenuAndButtonsState();
		}

		private void _UpdateMenuAndButtonsState() {
			bool recRowCountAtLeastOne = (showPrcLevelDomain.Source.Rows.Count != 0);
			// In deleted-records mode only restore can be enabled, and only when at least one row
			// is listed; the toggle text changes to offer leaving the mode.
			if (deletedRecordsAreShown) {
				addButton.Enabled = false;
				addMenuItem.Enabled = false;
				deleteButton.Enabled = false;
				deleteMenuItem.Enabled = false;
				modifyButton.Enabled = false;
				modifyMenuItem.Enabled = false;
				
				string exitDelBrowseString = UIResourceManager.GetString("ExitDeletedRecordsBrowse");
				showHideDeletedButton.Text = exitDelBrowseString;
				showHideDeletedRecordsMenuItem.Text = exitDelBrowseString;

				restoreButton.Enabled = recRowCountAtLeastOne;
				restoreMenuItem.Enabled = recRowCountAtLeastOne;
				return;
			} 

			// In normal mode add is always enabled, delete and modify need at least one row, and
			// restore is disabled.
			addButton.Enabled = true;
			addMenuItem.Enabled = true;
			deleteButton.Enabled = recRowCountAtLeastOne;
			deleteMenuItem.Enabled = recRowCountAtLeastOne;
			modifyButton.Enabled = recRowCountAtLeastOne;
			modifyMenuItem.Enabled = recRowCountAtLeastOne;
			
			string showDelString = UIResourceManager.GetString("ShowDeletedRecords");
			showHideDeletedButton.Text = showDelString;
			showHideDeletedRecordsMenuItem.Text = showDelString;

			restoreButton.Enabled = false;
			restoreMenuItem.Enabled = false;
		}

		/// <summary>
		/// This returns -1 when no row is current; callers run on both the UI thread and worker
		/// threads.
		/// </summary>
		private int GetCurrentPrcLevelId() {
			if (InvokeRequired) {
				Int32Delegate dlgt = new Int32Delegate(_GetCurrentPrcLevelId);
				return Convert.ToInt32(Invoke(dlgt));
			}
			return _GetCurrentPrcLevelId();
		}

		private int _GetCurrentPrcLevelId() {
			// This asks the form's BindingContext for the manager of the same source the grid is
			// bound to, so its position follows the grid's selected row. A position of -1 means
			// the list is empty.
			CurrencyManager currencyManager = (CurrencyManager)BindingContext[showPrcLevelDomain.Source];
			if (currencyManager == null || currencyManager.Position == -1) {
				return -1;
			}
			DataRowView currentRow = (DataRowView)currencyManager.Current;
			// The cast assumes the id column holds Int32 values.
			int id = currentRow == null ? -1 : (int)currentRow[showPrcLevelDomain.PrcLevelIdColumnName];
			return id;
		}
		#endregion

		#region Event handlers
		private void PrcLevelForm_Load(object sender, System.EventArgs e) {
			LoadData();
		}

		/// <summary>
		/// Each removal uses a new delegate over the same handler, which matches the subscription
		/// made in the constructor because delegates compare by target and method.
		/// </summary>
		private void PrcLevelForm_FormClosing(object sender, FormClosingEventArgs e) {
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);
			prcLevelDomain.SourceUpdatingWasStarted -= new MethodInvoker(prcLevelDomain_SourceUpdatingWasStarted);
			prcLevelDomain.SourceUpdatingWasFinished -= new MethodInvoker(prcLevelDomain_SourceUpdatingWasFinished);
			prcLevelDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(prcLevelDomain_NeedToUpdateDBOperationInformation);
			prcLevelDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(prcLevelDomain_InterfaceNeedToUpdateSource);

			mainDomain.Clear();
		}

		private void addButton_Click(object sender, System.EventArgs e) {
			AddRecord();
		}

		private void deleteButton_Click(object sender, System.EventArgs e) {
			DeleteRecord();
		}

		private void modifyButton_Click(object sender, System.EventArgs e) {
			ModifyRecord();
		}

		private void showDeletedButton_Click(object sender, System.EventArgs e) {
			ShowHideDeletedRecords();
		}

		private void restoreButton_Click(object sender, System.EventArgs e) {
			RestoreRecord();
		}

		private void addMenuItem_Click(object sender, System.EventArgs e) {
			AddRecord();
		}

		private void deleteMenuItem_Click(object sender, System.EventArgs e) {
			DeleteRecord();
		}

		private void modifyMenuItem_Click(object sender, System.EventArgs e) {
			ModifyRecord();
		}

		private void showHideDletedMenuItem_Click(object sender, System.EventArgs e) {
			ShowHideDeletedRecords();
		}

		private void restoreMenuItem_Click(object sender, System.EventArgs e) {
			RestoreRecord();
		}

		private void prcLevelDataGrid_Resize(object sender, System.EventArgs e) {
			// The loop stops before the last column, leaving i on it. That column then takes the
			// remaining width. For example, with a 627-pixel grid, a 130-pixel key column and a
			// 17-pixel scroll bar: 627 - 130 - 17 - 4 = 476.
			// Under Mono the form autoscales inside InitializeComponent, before the domain is set.
			if (showPrcLevelDomain == null) return;
			int i = 0;
			int width = 0;
			string tableName = showPrcLevelDomain.Source.TableName;
			for (; i < prcLevelDataGrid.TableStyles[tableName].GridColumnStyles.Count - 1; i++) {
				width += prcLevelDataGrid.TableStyles[tableName].GridColumnStyles[i].Width;
			}
			prcLevelDataGrid.TableStyles[tableName].GridColumnStyles[i].Width = 
				prcLevelDataGrid.Width - SystemInformation.VerticalScrollBarWidth - width - 4;
		}

		/// <summary>
		/// Moving the current row to the row under the pointer on any button press makes a
		/// right-click context-menu action apply to the row that was clicked. HitTest gives -1 on
		/// headers or empty space, and then the selection stays as it was.
		/// </summary>
		private void prcLevelDataGrid_MouseDown(object sender, MouseEventArgs e) {
			DataGrid grid = (DataGrid)sender;
			int rowIndex = grid.HitTest(e.X, e.Y).Row;
			if (rowIndex != -1) {
				grid.CurrentRowIndex = rowIndex;
			}
		}

		/// <summary>
		/// This applies the same conditions under which the modify button is visible and enabled,
		/// so a double-click cannot bypass them.
		/// </summary>
		private void prcLevelDataGrid_DoubleClick(object sender, System.EventArgs e) {
			if (!deletedRecordsAreShown && prcLevelDomain.IPermissions.MayModify) {
				ModifyRecord();
			}
		}
		#endregion

		#region Responses to domain events
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		/// <summary>
		/// Invoke blocks the domain's thread until the UI thread has detached the grid, so the
		/// source is not changed while the grid is bound to it.
		/// </summary>
		private void prcLevelDomain_SourceUpdatingWasStarted() {
			MethodInvoker invoker = new MethodInvoker(ProcessBeginningUpdatingPrcLevelSource);
			Invoke(invoker);
		}
		
		private void prcLevelDomain_SourceUpdatingWasFinished() {
			MethodInvoker invoker = new MethodInvoker(ProcessEndingUpdatingPrcLevelSource);
			Invoke(invoker);
		}

		private void prcLevelDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			splash.SetText(info.message);
		}

		/// <summary>
		/// The UI thread runs the refresh because it touches the grid's bound source and the
		/// controls.
		/// </summary>
		private void prcLevelDomain_InterfaceNeedToUpdateSource() {
			MethodInvoker invoker = new MethodInvoker(UpdatePrcLevelSource);
			Invoke(invoker);
		}
		#endregion

		/// <summary>
		/// Only null keys are replaced, and any other e.Value is left as the column supplied it.
		/// </summary>
		private void prcLevelKeyColumn_GetValue(object sender, GetValueEventArgs e) {
			DataRow row = e.Row;
			if (row.IsNull(showPrcLevelDomain.PrcLevelKeyColumnName)) {
				e.Value = "-";
			}
		}

		#region Windows Forms Designer generated methods
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The layout is built by the designer; this method also wires the Load event, which starts
		/// the first LoadData, and the FormClosing event, which removes the domain subscriptions.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrcLevelForm));
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.modifyButton = new System.Windows.Forms.Button();
			this.restoreButton = new System.Windows.Forms.Button();
			this.showHideDeletedButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.prcLevelDataGrid = new System.Windows.Forms.DataGrid();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.modifyMenuItem = new System.Windows.Forms.MenuItem();
			this.actionsSeparatorMenuItem = new System.Windows.Forms.MenuItem();
			this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
			this.restoreMenuItem = new System.Windows.Forms.MenuItem();
			this.actionGroupBox.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.prcLevelDataGrid)).BeginInit();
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
			this.actionGroupBox.Size = new System.Drawing.Size(633, 56);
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
			this.modifyButton.Size = new System.Drawing.Size(83, 23);
			this.modifyButton.TabIndex = 2;
			this.modifyButton.Text = "Изменить";
			this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.restoreButton.Location = new System.Drawing.Point(515, 21);
			this.restoreButton.Name = "restoreButton";
			this.restoreButton.Size = new System.Drawing.Size(100, 23);
			this.restoreButton.TabIndex = 4;
			this.restoreButton.Text = "Восстановить";
			this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
			// 
			// showHideDeletedButton
			// 
			this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.showHideDeletedButton.Location = new System.Drawing.Point(368, 21);
			this.showHideDeletedButton.Name = "showHideDeletedButton";
			this.showHideDeletedButton.Size = new System.Drawing.Size(141, 23);
			this.showHideDeletedButton.TabIndex = 3;
			this.showHideDeletedButton.Text = "Показать удалённые";
			this.showHideDeletedButton.Click += new System.EventHandler(this.showDeletedButton_Click);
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
			this.infoGroupBox.Controls.Add(this.prcLevelDataGrid);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(633, 319);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// prcLevelDataGrid
			// 
			this.prcLevelDataGrid.CaptionVisible = false;
			this.prcLevelDataGrid.DataMember = "";
			this.prcLevelDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.prcLevelDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.prcLevelDataGrid.Location = new System.Drawing.Point(3, 16);
			this.prcLevelDataGrid.Name = "prcLevelDataGrid";
			this.prcLevelDataGrid.ParentRowsVisible = false;
			this.prcLevelDataGrid.RowHeadersVisible = false;
			this.prcLevelDataGrid.Size = new System.Drawing.Size(627, 300);
			this.prcLevelDataGrid.TabIndex = 0;
			this.prcLevelDataGrid.Resize += new System.EventHandler(this.prcLevelDataGrid_Resize);
			this.prcLevelDataGrid.DoubleClick += new System.EventHandler(this.prcLevelDataGrid_DoubleClick);
			this.prcLevelDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.prcLevelDataGrid_MouseDown);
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
			// PrcLevelForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(641, 380);
			this.Controls.Add(this.actionGroupBox);
			this.Controls.Add(this.infoGroupBox);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(550, 420);
			this.Name = "PrcLevelForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Уровни цен";
			this.Load += new System.EventHandler(this.PrcLevelForm_Load);
			this.FormClosing += new FormClosingEventHandler(PrcLevelForm_FormClosing);
			this.actionGroupBox.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.prcLevelDataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion End of generated code
	}
}
