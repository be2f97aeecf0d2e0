/*
 * Shows hot-key sets in a read-only grid and lets the user add, modify, delete and restore them,
 * and switch between deleted and non-deleted records. The constructor takes the sets domain and
 * the show domain from the main domain, subscribes to their events, builds the grid style and
 * hides any controls the permissions forbid. Loading, deleting and restoring run on a thread-pool
 * thread through delegate BeginInvoke while a splash shows progress text. Domain events that touch
 * the grid or menus are marshalled back to the UI thread with Invoke. Closing the form removes
 * every subscription and clears the main domain.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAManager.Domain;


namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class ArtHotKeySetForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button modifyButton;
		private System.Windows.Forms.Button restoreButton;
		private System.Windows.Forms.Button showHideDeletedButton;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.DataGrid artHotKeySetDataGrid;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem addMenuItem;
		private System.Windows.Forms.MenuItem deleteMenuItem;
		private System.Windows.Forms.MenuItem modifyMenuItem;
		private System.Windows.Forms.MenuItem sDeptActionSeparatorMenuItem;
		private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
		private System.Windows.Forms.MenuItem restoreMenuItem;
		
		private System.ComponentModel.Container components = null;


		/// <summary>
		/// Entry domain: it supplies the other domains, Save is called after a delete or restore,
		/// and Clear is called when the form closes.
		/// </summary>
		private IArtHotKeySetFormDomain mainDomain;
		private IArtHotKeySetFormArtHotKeySetDomain artHotKeySetDomain;
		private IArtHotKeySetFormShowArtHotKeySetDomain showArtHotKeySetDomain;
		/// <summary>
		/// Picks which data LoadData fetches and which actions are enabled; it starts false, so the
		/// first load shows non-deleted sets.
		/// </summary>
		private bool deletedRecordsAreShown;
		/// <summary>
		/// Shown during background work; its text comes from the NeedToUpdateDBOperationInformation
		/// events of both domains.
		/// </summary>
		private Splash splash;


		public ArtHotKeySetForm(IArtHotKeySetFormDomain mainDomain)
		{
			InitializeComponent();


			this.mainDomain = mainDomain;
			// Every handler added here is removed in ArtHotKeySetForm_Closing; a new delegate with
			// the same target and method compares equal, so the -= there detaches it.
			mainDomain.NeedToUpdateDBOperationInformation += 
				new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			artHotKeySetDomain = mainDomain.IArtHotKeySet;
			artHotKeySetDomain.SourceUpdatingWasStarted += new MethodInvoker(artHotKeySetDomain_SourceUpdatingWasStarted);
			artHotKeySetDomain.SourceUpdatingWasFinished += new MethodInvoker(artHotKeySetDomain_SourceUpdatingWasFinished);
			artHotKeySetDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(artHotKeySetDomain_NeedToUpdateDBOperationInformation);
			artHotKeySetDomain.InterfaceNeedToUpdateSource += new MethodInvoker(artHotKeySetDomain_InterfaceNeedToUpdateSource);

			showArtHotKeySetDomain = artHotKeySetDomain.IShow;


			splash = new Splash(this);
			deletedRecordsAreShown = false;


			// InitializeDataGridStile reads the grid width and showArtHotKeySetDomain.Source, so
			// it must come after InitializeComponent and after showArtHotKeySetDomain is assigned.
			InitializeDataGridStile();
			ApplyRights();
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null  )
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

	
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArtHotKeySetForm));
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.modifyButton = new System.Windows.Forms.Button();
			this.restoreButton = new System.Windows.Forms.Button();
			this.showHideDeletedButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.artHotKeySetDataGrid = new System.Windows.Forms.DataGrid();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.modifyMenuItem = new System.Windows.Forms.MenuItem();
			this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
			this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
			this.restoreMenuItem = new System.Windows.Forms.MenuItem();
			this.actionGroupBox.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.artHotKeySetDataGrid)).BeginInit();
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
			this.actionGroupBox.Size = new System.Drawing.Size(526, 56);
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
			this.modifyButton.TabIndex = 2;
			this.modifyButton.Text = "Изменить";
			this.modifyButton.Size = new System.Drawing.Size(79, 23);
			this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.restoreButton.Location = new System.Drawing.Point(420, 21);
			this.restoreButton.Name = "restoreButton";
			this.restoreButton.TabIndex = 4;
			this.restoreButton.Text = "Восстановить";
			this.restoreButton.Size = new System.Drawing.Size(101, 23);
			this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
			// 
			// showHideDeletedButton
			// 
			this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.showHideDeletedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.showHideDeletedButton.Location = new System.Drawing.Point(274, 21);
			this.showHideDeletedButton.Name = "showHideDeletedButton";
			this.showHideDeletedButton.TabIndex = 3;
			this.showHideDeletedButton.Text = "Показать удалённые";
			this.showHideDeletedButton.Size = new System.Drawing.Size(140, 23);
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
																					   this.artHotKeySetDataGrid});
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(526, 319);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// artHotKeySetDataGrid
			// 
			this.artHotKeySetDataGrid.CaptionVisible = false;
			this.artHotKeySetDataGrid.ContextMenu = this.contextMenu;
			this.artHotKeySetDataGrid.DataMember = "";
			this.artHotKeySetDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.artHotKeySetDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.artHotKeySetDataGrid.Location = new System.Drawing.Point(3, 16);
			this.artHotKeySetDataGrid.Name = "artHotKeySetDataGrid";
			this.artHotKeySetDataGrid.Size = new System.Drawing.Size(520, 300);
			this.artHotKeySetDataGrid.TabIndex = 0;
			this.artHotKeySetDataGrid.Resize += new System.EventHandler(this.artHotKeySetDataGrid_Resize);
			this.artHotKeySetDataGrid.DoubleClick += new System.EventHandler(this.artHotKeySetDataGrid_DoubleClick);
			this.artHotKeySetDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.artHotKeySetDataGrid_MouseDown);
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
			// ArtHotKeySetForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(534, 380);
			this.Controls.Add(this.actionGroupBox);
			this.Controls.Add(this.infoGroupBox);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(535, 420);
			this.Name = "ArtHotKeySetForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Наборы клавиш быстрого вызова";
			this.Load += new System.EventHandler(this.ArtHotKeySetForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ArtHotKeySetForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ArtHotKeySetForm_KeyDown);
			this.actionGroupBox.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.artHotKeySetDataGrid)).EndInit();
			this.ResumeLayout(false);

		}


		/// <summary>
		/// Opens the edit form modally in add mode, passing -1 because no record is selected yet;
		/// any exception is reported with the localized AddFailed message.
		/// </summary>
		private void AddRecord()
		{
			try
			{
				UpdateArtHotKeySetForm form = new UpdateArtHotKeySetForm(this, 
					mainDomain.IUpdateArtHotKeySetFormDomain, UserActionType.AddRecord, -1);


				form.ShowInTaskbar = false;
				form.ShowDialog();
			}
			catch(Exception e)
			{
				string errorMessage = UIResourceManager.GetString("AddFailed");
				SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, e);
			}
		}


		/// <summary>
		/// Refuses to delete a set that still has non-deleted hot-key records and shows an
		/// information message instead; the count is checked on the UI thread before the background
		/// delete starts.
		/// </summary>
		private void DeleteRecord()
		{
			int artHotKeySetId = GetCurrentArtHotKeySetId();
			int notDeletedArtHotKeyRecordsCount = artHotKeySetDomain.GetNumberNotDeletedArtHotKeyRecords(artHotKeySetId);
			if(notDeletedArtHotKeyRecordsCount > 0)
			{
				string errorMessage = UIResourceManager.GetString("DeleteArtHotKeySetAlarmMessage");
				SAMessage.ShowInformation(this, errorMessage);

				return;
			}


			// BeginInvoke runs the delete on a thread-pool thread so the UI stays responsive; the
			// grid is refreshed through the domain events rather than here.
			MethodInvoker method = new MethodInvoker(_DeleteRecord);
			method.BeginInvoke(null, null);
		}


		/// <summary>
		/// Runs off the UI thread; GetCurrentArtHotKeySetId marshals its read of the grid back to
		/// the UI thread. A ServerPolicyException is shown as a policy warning, any other failure
		/// as an application error, and the finally block hides the splash on every path.
		/// </summary>
		private void _DeleteRecord()
		{
			try
			{
				splash.Show();

				int artHotKeySetId = GetCurrentArtHotKeySetId();
				IArtHotKeySetFormDeleteArtHotKeySetDomain domain = artHotKeySetDomain.IDelete;
				domain.Delete(artHotKeySetId);

				mainDomain.Save();
			}
			catch(ServerPolicyException exc)
			{
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch(Exception e)
			{
				splash.Hide();

				string errorMessage = UIResourceManager.GetString("DeleteFailed");
				SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, e);
			}
			finally
			{
				splash.Hide();
			}
		}


		/// <summary>
		/// Returns without opening anything when no row is current, because the id lookup gives -1
		/// in that case.
		/// </summary>
		private void ModifyRecord()
		{
			try
			{
				int artHotKeySetId = GetCurrentArtHotKeySetId();
				if(artHotKeySetId < 0)
					return;

				UpdateArtHotKeySetForm form = new UpdateArtHotKeySetForm(this, 
					mainDomain.IUpdateArtHotKeySetFormDomain, UserActionType.ModifyRecord, artHotKeySetId);

				form.ShowInTaskbar = false;
				form.ShowDialog();
			}
			catch(Exception e)
			{
				string errorMessage = UIResourceManager.GetString("ModifyFailed");
				SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, e);
			}
		}


		/// <summary>
		/// Flips the view flag, then reloads; the button captions and enabled states follow after
		/// the load through UpdateMenuAndButtonsState.
		/// </summary>
		private void ShowHideDeletedRecords()
		{
			deletedRecordsAreShown = !deletedRecordsAreShown;
			LoadData();
		}


		/// <summary>
		/// Same background pattern as DeleteRecord, but with no check before the restore starts.
		/// </summary>
		private void RestoreRecord()
		{
			MethodInvoker method = new MethodInvoker(_RestoreRecord);
			method.BeginInvoke(null, null);
		}


		private void _RestoreRecord()
		{
			try
			{
				splash.Show();


				int artHotKeySetId = GetCurrentArtHotKeySetId();
				IArtHotKeySetFormRestoreArtHotKeySetDomain domain = artHotKeySetDomain.IRestore;
				domain.Restore(artHotKeySetId);


				mainDomain.Save();
			}
			catch(ServerPolicyException exc)
			{
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch(Exception e)
			{
				splash.Hide();

				string errorMessage = UIResourceManager.GetString("RestorationFailed");
				SAMessage.ShowAndLogApplicationErrorEx(this, errorMessage, e);
			}
			finally
			{
				splash.Hide();
			}
		}


		private void UpdateArtHotKeySetSource()
		{
			// UpdateSource reports whether the source changed, and the menus are refreshed only
			// when it did; this runs on the UI thread because the event handler calls it through
			// Invoke.
			bool isUpdated = showArtHotKeySetDomain.UpdateSource();

			if(isUpdated == true)
				UpdateMenuAndButtonsState();
		}


		private void ProcessBeginningUpdatingArtHotKeySetSource()
		{
			// Detaching the grid while the domain rebuilds the source keeps it from drawing a
			// table that is being changed; ProcessEndingUpdatingArtHotKeySetSource reattaches it.
			artHotKeySetDataGrid.DataSource = null;
		}


		private void ProcessEndingUpdatingArtHotKeySetSource()
		{
			artHotKeySetDataGrid.DataSource = showArtHotKeySetDomain.Source;
		}


		/// <summary>
		/// Each permission sets the visibility of its matching button and menu item. When all five
		/// are false, the context menu is removed and the whole action group is hidden. The
		/// separator shows only if an edit action and a deleted-records action are both present:
		/// MayCreate true with MayBrowseDeleted and MayRestore false hides it.
		/// </summary>
		private void ApplyRights()
		{
			IPermissions domain = artHotKeySetDomain.IPermissions;

			bool mayAdd = domain.MayCreate;
			bool mayModify = domain.MayModify;
			bool mayDelete = domain.MayDelete;
			bool mayShowDeletedRecords = domain.MayBrowseDeleted;
			bool mayRestoreDeletedRecords = domain.MayRestore;

			addMenuItem.Visible = mayAdd;
			addButton.Visible = mayAdd;

			modifyMenuItem.Visible = mayModify;
			modifyButton.Visible = mayModify;

			deleteMenuItem.Visible = mayDelete;
			deleteButton.Visible = mayDelete;

			showHideDeletedRecordsMenuItem.Visible = mayShowDeletedRecords;
			showHideDeletedButton.Visible = mayShowDeletedRecords;

			restoreMenuItem.Visible = mayRestoreDeletedRecords;
			restoreButton.Visible = mayRestoreDeletedRecords;
			
			if(mayAdd == false && mayModify == false && mayDelete == false && 
				mayShowDeletedRecords == false && mayRestoreDeletedRecords == false)
			{
				artHotKeySetDataGrid.ContextMenu = null;
				actionGroupBox.Visible = false;
			}


			if((mayAdd || mayModify || mayDelete) && (mayShowDeletedRecords || mayRestoreDeletedRecords))
				sDeptActionSeparatorMenuItem.Visible = true;
			else
				sDeptActionSeparatorMenuItem.Visible = false;
		}


		private void LoadData()
		{
			// Loads asynchronously like the delete and restore actions, so the splash can update
			// while the query runs.
			MethodInvoker method = new MethodInvoker(_LoadData);
			method.BeginInvoke(null, null);
		}


		/// <summary>
		/// Chooses LoadDeletedData or LoadNotDeletedData from the view flag. This runs on a
		/// thread-pool thread, so UpdateMenuAndButtonsState marshals itself to the UI thread.
		/// </summary>
		private void _LoadData()
		{
			try
			{
				splash.Show();

				if(deletedRecordsAreShown == true)
					showArtHotKeySetDomain.LoadDeletedData();
				else
					showArtHotKeySetDomain.LoadNotDeletedData();

				UpdateMenuAndButtonsState();
			}
			catch(Exception e)
			{
				splash.Hide();

				SAMessage.ShowAndLogApplicationError(this, e);
			}
			finally
			{
				splash.Hide();
			}
		}


		private void InitializeDataGridStile()
		{
			DataGridTableStyle tableStyle = new DataGridTableStyle();

			SaManagerColoredTextBoxColumn artHotSetNameColumn = new SaManagerColoredTextBoxColumn();
			artHotSetNameColumn.HeaderText = UIResourceManager.GetString("SetName");
			artHotSetNameColumn.MappingName = showArtHotKeySetDomain.ArtHotKeySetNameColumnName;
			// The single column fills the grid minus the vertical scroll bar and a 4-pixel margin;
			// artHotKeySetDataGrid_Resize keeps this formula.
			artHotSetNameColumn.Width = artHotKeySetDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
			artHotSetNameColumn.ShowSelect = true;
			tableStyle.GridColumnStyles.Add(artHotSetNameColumn);

			// The style applies only when its MappingName equals the source table name; the Resize
			// handler looks the style up by the same name.
			tableStyle.MappingName = showArtHotKeySetDomain.Source.TableName;
			tableStyle.GridLineColor = Color.Black;
			tableStyle.AllowSorting = true;
			tableStyle.RowHeadersVisible = false;
			artHotKeySetDataGrid.TableStyles.Clear();
			artHotKeySetDataGrid.ReadOnly = true;
			artHotKeySetDataGrid.CaptionVisible = false;
			artHotKeySetDataGrid.TableStyles.Add(tableStyle);
		}


		private void UpdateMenuAndButtonsState()
		{
			// Invoke is synchronous, so callers on a background thread wait until the controls are
			// updated.
			if(InvokeRequired == true)
			{
				MethodInvoker method = new MethodInvoker(_UpdateMenuAndButtonsState);
				Invoke(method);
			}
			else
				_UpdateMenuAndButtonsState();
		}


		private void _UpdateMenuAndButtonsState()
		{
			// In the deleted view only restore can be enabled, and only if rows exist. In the
			// normal view add is always enabled, while delete and modify need at least one row.
			// The toggle caption is switched to match the view.
			if(deletedRecordsAreShown == true)
			{
				bool existDeletedRecords = showArtHotKeySetDomain.Source.Rows.Count == 0 ? false : true;

				addButton.Enabled = false;
				addMenuItem.Enabled = false;

				deleteButton.Enabled = false;
				deleteMenuItem.Enabled = false;

				modifyButton.Enabled = false;
				modifyMenuItem.Enabled = false;

				string text = UIResourceManager.GetString("HideDeleted");
				showHideDeletedButton.Text = text;
				showHideDeletedRecordsMenuItem.Text = text;

				restoreButton.Enabled = existDeletedRecords;
				restoreMenuItem.Enabled = existDeletedRecords;
			}
			else
			{
				bool existRecords = showArtHotKeySetDomain.Source.Rows.Count == 0 ? false : true;

				addButton.Enabled = true;
				addMenuItem.Enabled = true;

				deleteButton.Enabled = existRecords;
				deleteMenuItem.Enabled = existRecords;

				modifyButton.Enabled = existRecords;
				modifyMenuItem.Enabled = existRecords;

				string text = UIResourceManager.GetString("ShowDeleted");
				showHideDeletedButton.Text = text;
				showHideDeletedRecordsMenuItem.Text = text;

				restoreButton.Enabled = false;
				restoreMenuItem.Enabled = false;
			}
		}


		private int GetCurrentArtHotKeySetId()
		{
			if(InvokeRequired == true)
			{
				ArtHotKeySetForm.Int32Delegate method = new ArtHotKeySetForm.Int32Delegate(_GetCurrentArtHotKeySetId);
				// Invoke returns object, so a typed delegate plus Convert.ToInt32 carries the id
				// back from the UI thread.
				return Convert.ToInt32(Invoke(method));
			}

			return _GetCurrentArtHotKeySetId();
		}


		private int _GetCurrentArtHotKeySetId()
		{
			// The binding context indexed by the same Source the grid is bound to gives the grid's
			// CurrencyManager. With the second row selected, Position is 1, and the id is read
			// from that row's id column. With no position or no current row, the result is -1.
			CurrencyManager currencyManager = (CurrencyManager)BindingContext[showArtHotKeySetDomain.Source];
			if(currencyManager == null || currencyManager.Position == -1)
				return -1;

			DataRowView dataRowView = (DataRowView)currencyManager.Current;

			int artHotKeySetId = dataRowView == null ? -1 : 
				Convert.ToInt32(dataRowView[showArtHotKeySetDomain.ArtHotKeySetIdColumnName]);

			return artHotKeySetId;
		}

	
		#region Form event processing.


		private void ArtHotKeySetForm_Load(object sender, EventArgs e)
		{
			// Starts the first load; the flag is still false here, so non-deleted sets are
			// fetched.
			LoadData();
		}


		private void ArtHotKeySetForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Unsubscribes so the domains no longer call into this closing form, then clears the
			// main domain.
			mainDomain.NeedToUpdateDBOperationInformation -= 
				new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);

			artHotKeySetDomain.SourceUpdatingWasStarted -= new MethodInvoker(artHotKeySetDomain_SourceUpdatingWasStarted);
			artHotKeySetDomain.SourceUpdatingWasFinished -= new MethodInvoker(artHotKeySetDomain_SourceUpdatingWasFinished);
			artHotKeySetDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(artHotKeySetDomain_NeedToUpdateDBOperationInformation);
			artHotKeySetDomain.InterfaceNeedToUpdateSource -= new MethodInvoker(artHotKeySetDomain_InterfaceNeedToUpdateSource);

			mainDomain.Clear();
		}


		private void ArtHotKeySetForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter opens the edit form only in the normal view and only with modify rights;
			// KeyPreview lets the form see the key before the grid does.
			if(deletedRecordsAreShown == false && artHotKeySetDomain.IPermissions.MayModify == true && 
				e.KeyCode == Keys.Return)
				ModifyRecord();
		}


		private void artHotKeySetDataGrid_DoubleClick(object sender, EventArgs e)
		{
			if(deletedRecordsAreShown == false && artHotKeySetDomain.IPermissions.MayModify == true)
				ModifyRecord();
		}


		private void artHotKeySetDataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			DataGrid grid = (DataGrid)sender;

			// Moves the current row to the row under the cursor, so context-menu actions apply to
			// the row that was clicked; HitTest gives -1 when the point is not on a row.
			int row = grid.HitTest(e.X, e.Y).Row;
			if(row != -1)
				grid.CurrentRowIndex = row;
		}


		private void artHotKeySetDataGrid_Resize(object sender, EventArgs e)
		{
			// The loop sums the widths of all columns but the last, leaving i on the last column,
			// which takes the remaining width. With one column the loop never runs: a 520-pixel
			// grid with a 17-pixel scroll bar gives 520 - 17 - 0 - 4 = 499.
			int i = 0;
			int columnsWidth = 0;
			string tableName = showArtHotKeySetDomain.Source.TableName;
			for(; i < artHotKeySetDataGrid.TableStyles[tableName].GridColumnStyles.Count - 1; i++)
				columnsWidth += artHotKeySetDataGrid.TableStyles[tableName].GridColumnStyles[i].Width;

			artHotKeySetDataGrid.TableStyles[tableName].GridColumnStyles[i].Width = artHotKeySetDataGrid.Width - 
				System.Windows.Forms.SystemInformation.VerticalScrollBarWidth - columnsWidth - 4;
		}



		#endregion


		#region Buttons and menus on click events processing.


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


		private void showHideDeletedButton_Click(object sender, EventArgs e)
		{
			ShowHideDeletedRecords();
		}


		private void restoreButton_Click(object sender, EventArgs e)
		{
			RestoreRecord();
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


		private void showHideDeletedRecordsMenuItem_Click(object sender, EventArgs e)
		{
			ShowHideDeletedRecords();
		}


		private void restoreMenuItem_Click(object sender, EventArgs e)
		{
			RestoreRecord();
		}



		#endregion


		#region Domain event processing.


		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, QuaneRen.MP2003.SAManager.Domain.InfoEventArgs info)
		{
			// Both domains feed progress messages into the same splash.
			splash.SetText(info.message);
		}


		private void artHotKeySetDomain_SourceUpdatingWasStarted()
		{
			// Invoke moves the grid change to the UI thread, since the event can be raised during
			// loading, which runs on a thread-pool thread.
			MethodInvoker method = new MethodInvoker(ProcessBeginningUpdatingArtHotKeySetSource);
			Invoke(method);
		}


		private void artHotKeySetDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingArtHotKeySetSource);
			Invoke(method);
		}


		private void artHotKeySetDomain_NeedToUpdateDBOperationInformation(object sender, QuaneRen.MP2003.SAManager.Domain.InfoEventArgs info)
		{
			splash.SetText(info.message);
		}


		private void artHotKeySetDomain_InterfaceNeedToUpdateSource()
		{
			MethodInvoker method = new MethodInvoker(UpdateArtHotKeySetSource);
			Invoke(method);
		}



		#endregion


		/// <summary>
		/// Used by GetCurrentArtHotKeySetId to return an int through Control.Invoke.
		/// </summary>
		private delegate int Int32Delegate();
	}
}
