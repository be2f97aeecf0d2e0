/*
 * Shows firm records in a read-only DataGrid and lets the user add, modify, delete and restore
 * them, or switch between deleted and not-deleted records, with each action shown or hidden by the
 * firm permissions. Loading, deleting and restoring run on thread-pool threads through
 * MethodInvoker.BeginInvoke, while a Splash shows progress text raised by the domains. The firm
 * domain reports the start and end of a source refresh, and the form marshals those callbacks to
 * the UI thread with Invoke. The grid is unbound at the start of a refresh and rebound to the show
 * domain's Source at the end. Adding and modifying open a modal UpdateFirmForm. The closing
 * handler detaches each domain subscription made in the constructor.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class FirmForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.DataGrid firmDataGrid;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button restoreButton;
        private System.Windows.Forms.ContextMenu firmContextMenu;
		private System.Windows.Forms.MenuItem addMenuItem;
		private System.Windows.Forms.MenuItem deleteMenuItem;
        private System.Windows.Forms.MenuItem restoreMenuItem;
        private System.Windows.Forms.Button showHideDeletedButton;
		private System.Windows.Forms.MenuItem firmActionsSeparatorMenuItem;
		private System.Windows.Forms.Button modifyButton;
		private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
		private System.Windows.Forms.MenuItem modifyMenuItem;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The domain chain: mainDomain yields firmDomain, and firmDomain yields showFirmDomain;
		/// all three are fetched once in the constructor and kept for the form's lifetime.
		/// </summary>
		private IFirmFormDomain mainDomain;
		private IFirmFormFirmDomain firmDomain;
		private IFirmFormShowFirmDomain showFirmDomain;
		/// <summary>
		/// Shown and hidden by the worker methods, and fed progress text by the
		/// NeedToUpdateDBOperationInformation handlers of both domains.
		/// </summary>
		private Splash splash;
		/// <summary>
		/// Selects which loader _LoadData calls and which actions _UpdateMenuAndButtonsState
		/// enables; it starts false and only ShowHideDeletedRecords flips it.
		/// </summary>
		private bool deletedRecordsAreShown;
		/// <summary>
		/// Written on the UI thread by DeleteRecord just before the worker starts, and read by
		/// _DeleteRecord on that worker.
		/// </summary>
		private int firmIdToDelete;


		public FirmForm(
            IFirmFormDomain mainDomain)
        {
            // InitializeComponent must run first: every later step touches the grid, buttons or
            // menu items it creates.
            InitializeComponent();

            this.mainDomain = mainDomain;
            this.mainDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler( mainDomain_NeedToUpdateDBOperationInformation );

            // firmDomain supplies the refresh events, the sarea count check, the delete and
            // restore sub-domains and the permissions.
            this.firmDomain = this.mainDomain.IFirmDomain;

            // Each of these handlers marshals its work onto the UI thread with Invoke, so the
            // domain can raise them from the background loaders.
            this.firmDomain.SourceUpdatingWasStarted +=
                new MethodInvoker( this.firmDomain_SourceUpdatingWasStarted );
            this.firmDomain.SourceUpdatingWasFinished +=
                new MethodInvoker( this.firmDomain_SourceUpdatingWasFinished );
            this.firmDomain.InterfaceNeedToUpdateSource +=
                new MethodInvoker( this.firmDomain_InterfaceNeedToUpdateSource );
            this.firmDomain.NeedToUpdateDBOperationInformation +=
                new InfoEventHandler( this.firmDomain_NeedToUpdateDBOperationInformation );

            this.showFirmDomain = this.firmDomain.IShow;
            // Mono's DataGrid.OnLeave ends the edit of its list and fails without one: the grid shows the domain's
            // (still empty) source until the first load rebinds it.
            this.firmDataGrid.DataSource = this.showFirmDomain.Source;

            this.deletedRecordsAreShown = false;

            this.splash = new Splash( this );

            // Column styles need showFirmDomain for the column and table names, and need the
            // grid's initial width to size the name column, so this call comes after the binding
            // above.
            this.InitializeDataGridStiles();

            // Permissions set only Visible, while _UpdateMenuAndButtonsState later sets only
            // Enabled, so the two never overwrite each other.
            this.ApplyFirmRights();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmForm));
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.firmDataGrid = new System.Windows.Forms.DataGrid();
            this.firmContextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.firmActionsSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.firmDataGrid)).BeginInit();
            this.actionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            resources.ApplyResources(this.infoGroupBox, "infoGroupBox");
            this.infoGroupBox.Controls.Add(this.firmDataGrid);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.TabStop = false;
            // 
            // firmDataGrid
            // 
            this.firmDataGrid.ContextMenu = this.firmContextMenu;
            this.firmDataGrid.DataMember = "";
            resources.ApplyResources(this.firmDataGrid, "firmDataGrid");
            this.firmDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.firmDataGrid.Name = "firmDataGrid";
            this.firmDataGrid.Resize += new System.EventHandler(this.DataGrid_Resize);
            this.firmDataGrid.DoubleClick += new System.EventHandler(this.DataGrid_DoubleClick);
            this.firmDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.firmDataGrid_MouseDown);
            // 
            // firmContextMenu
            // 
            this.firmContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addMenuItem,
            this.deleteMenuItem,
            this.modifyMenuItem,
            this.firmActionsSeparatorMenuItem,
            this.showHideDeletedRecordsMenuItem,
            this.restoreMenuItem});
            // 
            // addMenuItem
            // 
            this.addMenuItem.Index = 0;
            resources.ApplyResources(this.addMenuItem, "addMenuItem");
            this.addMenuItem.Click += new System.EventHandler(this.addMenuItem_Click);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Index = 1;
            resources.ApplyResources(this.deleteMenuItem, "deleteMenuItem");
            this.deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
            // 
            // modifyMenuItem
            // 
            this.modifyMenuItem.Index = 2;
            resources.ApplyResources(this.modifyMenuItem, "modifyMenuItem");
            this.modifyMenuItem.Click += new System.EventHandler(this.modifyMenuItem_Click);
            // 
            // firmActionsSeparatorMenuItem
            // 
            this.firmActionsSeparatorMenuItem.Index = 3;
            resources.ApplyResources(this.firmActionsSeparatorMenuItem, "firmActionsSeparatorMenuItem");
            // 
            // showHideDeletedRecordsMenuItem
            // 
            this.showHideDeletedRecordsMenuItem.Index = 4;
            resources.ApplyResources(this.showHideDeletedRecordsMenuItem, "showHideDeletedRecordsMenuItem");
            this.showHideDeletedRecordsMenuItem.Click += new System.EventHandler(this.showHideDletedMenuItem_Click);
            // 
            // restoreMenuItem
            // 
            this.restoreMenuItem.Index = 5;
            resources.ApplyResources(this.restoreMenuItem, "restoreMenuItem");
            this.restoreMenuItem.Click += new System.EventHandler(this.restoreMenuItem_Click);
            // 
            // actionGroupBox
            // 
            resources.ApplyResources(this.actionGroupBox, "actionGroupBox");
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.TabStop = false;
            // 
            // restoreButton
            // 
            resources.ApplyResources(this.restoreButton, "restoreButton");
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            resources.ApplyResources(this.showHideDeletedButton, "showHideDeletedButton");
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Click += new System.EventHandler(this.showDeletedButton_Click);
            // 
            // modifyButton
            // 
            resources.ApplyResources(this.modifyButton, "modifyButton");
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // deleteButton
            // 
            resources.ApplyResources(this.deleteButton, "deleteButton");
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // addButton
            // 
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.Name = "addButton";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // FirmForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.Name = "FirmForm";
            this.Load += new System.EventHandler(this.FirmForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FirmForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FirmForm_KeyDown);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.firmDataGrid)).EndInit();
            this.actionGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        //------------------------------------------------------------------
        // Обновление источника данных таблицы FIRM, выполняется главным 
        // потоком
        //------------------------------------------------------------------

        private void UpdateFirmSource()
        {
            // Buttons and menu items are refreshed after every reload, empty or not.
            this.showFirmDomain.UpdateSource();
            // This is reached through Invoke from firmDomain_InterfaceNeedToUpdateSource, so it
            // runs on the UI thread and UpdateMenuAndButtonsState takes its direct branch.
            this.UpdateMenuAndButtonsState();
        }

        //------------------------------------------------------------------
        // Действия, выполняемые в главном потоке при начале обновления
        // источника данных FIRM
        //------------------------------------------------------------------

        private void ProcessBeginningUpdatingFirmSource()
        {
			// В компоненте таблицы DataGrid убирается источник данных
			this.firmDataGrid.DataSource = null;
        }

        //------------------------------------------------------------------
        // Действия, выполняемые в главном потоке при окончании обновления
        // источника данных FIRM
        //------------------------------------------------------------------

        private void ProcessEndingUpdatingFirmSource()
        {
			// Обновление источника данных DataGrid
			this.firmDataGrid.DataSource = this.showFirmDomain.Source;
        }

        //------------------------------------------------------------------
        // Добавление записи
        //------------------------------------------------------------------

        private void AddRecord()
        {
            try
            {
                // AddNew is paired with id -1 because no existing record is edited; ModifyRecord
                // passes Modify and the selected firm's id instead.
                UpdateFirmForm updateFirmForm = new UpdateFirmForm(
						this, 
						this.mainDomain.IUpdateFirmFormDomain, 
						UserActionType.AddNew,
						-1);
                updateFirmForm.ShowInTaskbar = false;
                // ShowDialog blocks this handler until the dialog is closed.
                updateFirmForm.ShowDialog();
            }
            catch( Exception exception )
            {
                string message = 
					UIResourceManager.GetString( "AddOperationErrorMessage" );

                // Any exception from building or running the dialog is shown and logged with the
                // add-specific message, and the form stays open.
                SAMessage.ShowAndLogApplicationErrorEx(this, message, exception );
            }
        }

        //------------------------------------------------------------------
        // Удаление записи
        //------------------------------------------------------------------

        private void DeleteRecord()
        {
			int firmId = this.GetCurrentFirmId();
			
			// A firm still used by any not-deleted sarea is kept. For example, a count of 2 shows
			// the warning and returns before any worker starts. This check runs synchronously on
			// the UI thread.
			int numberNotDeletedSareas = 
				this.firmDomain.GetNumberNotDeletedSareas( firmId );
			if( numberNotDeletedSareas > 0 )
			{
				string message = 
					UIResourceManager.GetString( 
					"DeleteFirmAssociatedWithNotDeletedSareaWarningMessage" );
                SAMessage.ShowInformation( this, message );

				return;
			}

			// The worker thread deletes the id checked above, taken when the button was clicked.
			this.firmIdToDelete = firmId;
			// BeginInvoke runs _DeleteRecord on a thread-pool thread and returns at once; with a
			// null callback and null state, nothing is notified when it ends.
			MethodInvoker methodInvoker = new MethodInvoker( _DeleteRecord );
			methodInvoker.BeginInvoke( null, null );
        }
		
        private void _DeleteRecord()
        {
            try
            {
                this.splash.Show();

                int firmId = this.firmIdToDelete;

			    IFirmFormDeleteFirmDomain deleteFirmDomain = 
				    this.firmDomain.IDelete;
			    deleteFirmDomain.Delete( firmId );

                // The deletion is persisted only by mainDomain.Save; if Delete throws, Save is
                // skipped and the catch blocks report the error.
                this.mainDomain.Save();
            }
            catch( ServerPolicyException serverPolicyException )
            {
                // The splash is hidden before the message box appears so the message is not left
                // under it; finally hides it again on every path, success included.
                this.splash.Hide();

                // ServerPolicyException is caught before the general Exception, so policy refusals
                // appear as a warning rather than an application error.
                SAMessage.ShowAndLogServerPolicyWarning(
                    this, 
                    serverPolicyException );
            }
            catch( Exception exception )
            {
                this.splash.Hide();
			
                String errorMessage =
                    UIResourceManager.GetString( 
					"DeleteEntityErrorMessage" );

                SAMessage.ShowAndLogApplicationErrorEx(
                    this,
                    errorMessage, 
                    exception );
            }
            finally {
                this.splash.Hide();
            }
		}

        //------------------------------------------------------------------
        // Модификация записи
        //------------------------------------------------------------------

        private void ModifyRecord()
        {
            try
            {
				int firmId = this.GetCurrentFirmId();
				// A negative id, which is GetCurrentFirmId's -1 when no currency manager is found,
				// ends quietly without opening the dialog.
				if( firmId < 0 )
				{
					return;
				}

                UpdateFirmForm updateFirmForm = new UpdateFirmForm(
					this,
					this.mainDomain.IUpdateFirmFormDomain, 
					UserActionType.Modify, 
					firmId );
                updateFirmForm.ShowInTaskbar = false;
                updateFirmForm.ShowDialog();
            }
            catch( Exception exception )
            {
                string message = 
					UIResourceManager.GetString( "ModifyOperationErrorMessage" );

                SAMessage.ShowAndLogApplicationErrorEx(this, message, exception );
            }
        }

        //------------------------------------------------------------------
        // Показ удаленных записей
        //------------------------------------------------------------------

        private void ShowHideDeletedRecords()
        {
			// The flag must flip before the reload: _LoadData reads it to choose LoadDeletedData
			// or LoadNotDeletedData, and _UpdateMenuAndButtonsState reads it to choose the button
			// set.
			this.deletedRecordsAreShown = !this.deletedRecordsAreShown;
			this.LoadData();
		}

        //------------------------------------------------------------------
        // Восстановление записи
        //------------------------------------------------------------------

        private void RestoreRecord()
        {
			// Starts _RestoreRecord on a thread-pool thread; the firm to restore is taken there
			// from the grid's current row.
			MethodInvoker methodInvoker = new MethodInvoker( _RestoreRecord );
			methodInvoker.BeginInvoke( null, null );
        }
		
        private void _RestoreRecord()
        {
            try
            {
            this.splash.Show();
            
            int firmId = this.GetCurrentFirmId();					

			IFirmFormRestoreFirmDomain restoreFirmDomain = 
				this.firmDomain.IRestore;
			// Restore is followed by Save, as in _DeleteRecord; if Restore throws, Save is
			// skipped.
			restoreFirmDomain.Restore( firmId );
            this.mainDomain.Save();
            }
			catch( ServerPolicyException serverPolicyException )
            {
                // Error handling mirrors _DeleteRecord, using the restore-specific message for
                // general failures.
                this.splash.Hide();

                SAMessage.ShowAndLogServerPolicyWarning(
                    this, 
                    serverPolicyException );
            }
            catch( Exception exception )
            {
                this.splash.Hide();
			
                String errorMessage =
                    UIResourceManager.GetString( 
					"RestoreEntityErrorMessage" );

                SAMessage.ShowAndLogApplicationErrorEx( 
                    this,
                    errorMessage, 
                    exception );
            }
            finally
            {
                this.splash.Hide();
            }
		}

        //------------------------------------------------------------------
        // Инициалазиция стилей столбцов таблицы данных для DataGrid
        //------------------------------------------------------------------

		private void InitializeDataGridStiles()
		{
			// Основные установки
			DataGridTableStyle tableStyle = new DataGridTableStyle();

			// Идентификатор
			SaManagerColoredTextBoxColumn firmIdColumn = 
				new SaManagerColoredTextBoxColumn();
			firmIdColumn.HeaderText =
				UIResourceManager.GetString( "IdColumnHeader" );
			// The style binds to a source column only when MappingName equals that column's name,
			// which the show domain supplies.
			firmIdColumn.MappingName = this.showFirmDomain.FirmIdColumnName;
			firmIdColumn.Width = 70;
			firmIdColumn.ShowSelect = true;
			tableStyle.GridColumnStyles.Add ( firmIdColumn );

			// Имя
			SaManagerColoredTextBoxColumn firmNameColumn = 
				new SaManagerColoredTextBoxColumn();
			firmNameColumn.HeaderText = 
				UIResourceManager.GetString( "NameColumnHeader" );
			firmNameColumn.MappingName = this.showFirmDomain.FirmNameColumnName;
			// The name column fills the rest of the grid. For example, with a grid width of 400
			// and a scroll bar of 17, it gets 400 - 70 - 17 = 313. DataGrid_Resize recomputes this
			// later.
			firmNameColumn.Width = this.firmDataGrid.Width - firmIdColumn.Width - 
				SystemInformation.VerticalScrollBarWidth;
			firmNameColumn.ShowSelect = true;
			tableStyle.GridColumnStyles.Add ( firmNameColumn );

			// Таблица
			tableStyle.MappingName = this.showFirmDomain.Source.TableName;
			tableStyle.GridLineColor = Color.Black;
			tableStyle.AllowSorting = true;
			tableStyle.RowHeadersVisible = false;

			// A table style applies only while its MappingName equals the bound table's TableName,
			// and DataGrid_Resize looks the style up by that same name; clearing first leaves this
			// style as the only one.
			this.firmDataGrid.TableStyles.Clear();
			// Records are never edited in the grid itself; changes go through UpdateFirmForm.
			this.firmDataGrid.ReadOnly = true;
			this.firmDataGrid.CaptionVisible = false;
			this.firmDataGrid.TableStyles.Add( tableStyle );
        }

        //------------------------------------------------------------------
        // Обновление состояния меню и кнопок
        //------------------------------------------------------------------

        private void UpdateMenuAndButtonsState()
        {
            // This is called from the UI thread by UpdateFirmSource and from a worker by
            // _LoadData. In the worker case, Invoke blocks until the controls are updated on the
            // thread that owns them.
            if( this.InvokeRequired )
            {
				MethodInvoker methodInvoker = 
					new MethodInvoker( _UpdateMenuAndButtonsState );
                this.Invoke( methodInvoker );
            } 
            else
            {
                _UpdateMenuAndButtonsState();
            }
        }

        //------------------------------------------------------------------

        private void _UpdateMenuAndButtonsState()
        {
			bool tableIsNotEmpty;
            string str;

            // In deleted mode with 3 rows, only restore and the toggle can be used, and with 0
            // rows restore is disabled too. In normal mode add is always enabled, while delete and
            // modify need at least one row.
            if ( this.deletedRecordsAreShown )
            {
                tableIsNotEmpty = 
                    this.showFirmDomain.Source.Rows.Count != 0;

                this.addButton.Enabled = false;
                this.addMenuItem.Enabled = false;

                this.deleteButton.Enabled = false;
                this.deleteMenuItem.Enabled = false;

                this.modifyButton.Enabled = false;
                this.modifyMenuItem.Enabled = false;

				// The toggle's caption names the mode it switches to, so in deleted mode it offers
				// to show the not-deleted records.
				str = UIResourceManager.GetString( "ShowNotDeletedMessage" );
                this.showHideDeletedButton.Text = str;
                this.showHideDeletedRecordsMenuItem.Text = str;

                this.restoreButton.Enabled = tableIsNotEmpty;
                this.restoreMenuItem.Enabled = tableIsNotEmpty;
			}
            else
			{
                tableIsNotEmpty = 
                    this.showFirmDomain.Source.Rows.Count != 0;

                this.addButton.Enabled = true;
                this.addMenuItem.Enabled = true;

                this.deleteButton.Enabled = tableIsNotEmpty;
                this.deleteMenuItem.Enabled = tableIsNotEmpty;

                this.modifyButton.Enabled = tableIsNotEmpty;
                this.modifyMenuItem.Enabled = tableIsNotEmpty;

				str = UIResourceManager.GetString( "ShowDeletedMessage" );
                this.showHideDeletedButton.Text = str;
                this.showHideDeletedRecordsMenuItem.Text = str;

                this.restoreButton.Enabled = false;
                this.restoreMenuItem.Enabled = false;
            }
        }
		
		//------------------------------------------------------------------
		// Возвращает идентификатор текущей фирмы
		//------------------------------------------------------------------

		private int GetCurrentFirmId()
		{
			// The grid is bound to this same Source object with an empty DataMember, so the form's
			// BindingContext keyed by Source gives the manager whose Current is the grid's
			// selected row.
			CurrencyManager currencyManger = 
				( CurrencyManager ) this.BindingContext[ 
				this.showFirmDomain.Source ];
			if( currencyManger == null ) 
			{
				// This -1 is the value that ModifyRecord checks for.
				return -1;
			}
			
			DataRowView rowView = ( DataRowView ) currencyManger.Current;
			DataRow row = rowView.Row;
			return Convert.ToInt32( row[this.showFirmDomain.FirmIdColumnName] );
		}

        //------------------------------------------------------------------
        // Применение прав пользователя к операциям с объектами класса Firm
        //------------------------------------------------------------------

        private void ApplyFirmRights()
        {
			IPermissions firmPermissions = this.firmDomain.IPermissions;

			bool mayCreate = firmPermissions.MayCreate;
			bool mayModify = firmPermissions.MayModify;
			bool mayDelete = firmPermissions.MayDelete;
			bool mayBrowseDelete = firmPermissions.MayBrowseDeleted;
			bool mayRestore = firmPermissions.MayRestore;

			// Each button and its menu item follow one permission together.
			this.addMenuItem.Visible = mayCreate;
			this.addButton.Visible = mayCreate;

			this.modifyMenuItem.Visible = mayModify;
			this.modifyButton.Visible = mayModify;

			this.deleteMenuItem.Visible = mayDelete;
			this.deleteButton.Visible = mayDelete;

			this.showHideDeletedRecordsMenuItem.Visible = mayBrowseDelete;
			this.showHideDeletedButton.Visible = mayBrowseDelete;

			this.restoreMenuItem.Visible = mayRestore;
			this.restoreButton.Visible = mayRestore;

			// With no permission at all, the context menu is removed and the whole action box is
			// hidden.
			if( !mayCreate && !mayModify && !mayDelete && 
				!mayBrowseDelete && !mayRestore ) 
			{
				this.firmDataGrid.ContextMenu = null;
				this.actionGroupBox.Visible = false;
			}

			// The separator is shown only when both sides have items: at least one of add, modify
			// or delete above it, and at least one of show-deleted or restore below it.
			if( ( ( mayCreate || mayModify || mayDelete ) && 
				( mayBrowseDelete || mayRestore ) ) ) 
			{
				this.firmActionsSeparatorMenuItem.Visible = true;
			}
			else
			{
				this.firmActionsSeparatorMenuItem.Visible = false;
			}

			if( !mayCreate && !mayModify && !mayDelete && 
				!mayBrowseDelete && !mayRestore )
			{
				// The grid box grows down to the action box's bottom edge. For example, with the
				// info box at Y=8 and height 200 (bottom 208) and the action box at Y=216 and
				// height 60, the new height is 200 + (216 - 208) + 60 = 268, which ends at 276.
				this.infoGroupBox.Height = 
					this.infoGroupBox.Height +
					( this.actionGroupBox.Location.Y - 
						( this.infoGroupBox.Location.Y + 
						this.infoGroupBox.Height ) ) +
						this.actionGroupBox.Height;
			}
        }
		
        //-------------------------------------------------------------------
        // Загрузка данных
        //-------------------------------------------------------------------

        private void LoadData()
        {
        	// The callers are FirmForm_Load and ShowHideDeletedRecords. The load runs on a
        	// thread-pool thread, so the UI thread stays free while the splash shows.
        	MethodInvoker methodInvoker = new MethodInvoker( _LoadData );
        	methodInvoker.BeginInvoke( null, null );
        }

        private void _LoadData()
        {
            try
            {
                this.splash.Show();
                
                if( this.deletedRecordsAreShown )
                {
                    this.showFirmDomain.LoadDeletedData();
                }
                else
                {
                    this.showFirmDomain.LoadNotDeletedData();
                }
                // This runs on the worker, so UpdateMenuAndButtonsState marshals the control
                // changes with Invoke.
                this.UpdateMenuAndButtonsState();
            }
            catch ( Exception exception )
            {
                this.splash.Hide();

                // Load failures use the generic application-error report, with no
                // operation-specific message.
                SAMessage.ShowAndLogApplicationError(this, exception );
            }
            finally {
                this.splash.Hide();
            }
        }

        //-------------------------------------------------------------------
        // Обработчики событий
        //-------------------------------------------------------------------

        private void FirmForm_Closing(
            object sender, 
            System.ComponentModel.CancelEventArgs e)
        {
            // Removing with a new delegate works because C# delegates compare equal when their
            // target and method match. Without these removals, the domains would keep referencing
            // this form and calling its handlers.
            this.mainDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler( mainDomain_NeedToUpdateDBOperationInformation );
            this.firmDomain.SourceUpdatingWasStarted -=
                new MethodInvoker( this.firmDomain_SourceUpdatingWasStarted );
            this.firmDomain.SourceUpdatingWasFinished -=
                new MethodInvoker( this.firmDomain_SourceUpdatingWasFinished );
            this.firmDomain.InterfaceNeedToUpdateSource -=
                new MethodInvoker( this.firmDomain_InterfaceNeedToUpdateSource );
            this.firmDomain.NeedToUpdateDBOperationInformation -=
                new InfoEventHandler( this.firmDomain_NeedToUpdateDBOperationInformation );

            // mainDomain.Clear runs only after all handlers are detached.
            this.mainDomain.Clear();
        }

        //------------------------------------------------------------------

        private void FirmForm_Load(object sender, System.EventArgs e)
		{
			// Loading starts on Load rather than in the constructor, because Control.Invoke, used
			// by the worker callbacks, needs the form's window handle to exist.
			this.LoadData();
		}
		
		//------------------------------------------------------------------
		
		private void FirmForm_KeyDown(
			object sender, 
			System.Windows.Forms.KeyEventArgs e)
		{
			// This uses the same guard as DataGrid_DoubleClick. Because KeyPreview is set, the
			// form sees Enter before the grid, and Enter opens the modify dialog only in
			// not-deleted mode when MayModify holds.
			if( !this.deletedRecordsAreShown && 
				this.firmDomain.IPermissions.MayModify && 
				e.KeyCode == Keys.Return ) {
                this.ModifyRecord();
            }
		}
		
		//------------------------------------------------------------------
		
		private void DataGrid_Resize(object sender, System.EventArgs e)
		{
			// The loop sums every column except the last, leaving i at Count - 1, the last
			// column's index, which receives the remaining width. For example, with id 70, a grid
			// of 500 and a scroll bar of 17, the name column becomes 413.
			int i = 0;
			int widthSummary = 0;
			for( ; i < this.firmDataGrid.TableStyles[
					 this.showFirmDomain.Source.TableName].GridColumnStyles.Count - 1; 
				i++ )
			{
				widthSummary += this.firmDataGrid.TableStyles[
					this.showFirmDomain.Source.TableName].GridColumnStyles[i].Width;
			}
			this.firmDataGrid.TableStyles[
				this.showFirmDomain.Source.TableName].GridColumnStyles[i].Width = 
                this.firmDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 
				widthSummary;
		}
		
		//------------------------------------------------------------------

		private void DataGrid_DoubleClick(object sender, System.EventArgs e)
		{
			if( !this.deletedRecordsAreShown && this.firmDomain.IPermissions.MayModify ) {
				this.ModifyRecord();
			}
		}
		
		//------------------------------------------------------------------

		private void firmDataGrid_MouseDown(
			object sender, 
			System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid grid = (DataGrid)sender;
			// HitTest gives Row -1 when the pointer is not over a row. Moving the current row on
			// any button press makes a right-click context menu act on the row under the pointer,
			// since GetCurrentFirmId reads the current row.
			int currRowIndex = grid.HitTest( e.X, e.Y ).Row;
			if ( currRowIndex != -1 ) 
			{
				grid.CurrentRowIndex = currRowIndex;
			}
		}

		//------------------------------------------------------------------

		private void deleteButton_Click(object sender, System.EventArgs e)
		{
            // Each button and its matching context-menu item call the same action method, so both
            // paths behave the same.
            this.DeleteRecord();
		}

		//------------------------------------------------------------------

		private void addButton_Click(object sender, System.EventArgs e)
		{
            this.AddRecord();
		}
		
		//------------------------------------------------------------------

		private void restoreButton_Click(object sender, System.EventArgs e)
		{
            this.RestoreRecord();
		}

		//------------------------------------------------------------------

		private void modifyButton_Click(object sender, System.EventArgs e)
		{
            this.ModifyRecord();
		}
		
		//------------------------------------------------------------------

		private void showDeletedButton_Click(object sender, System.EventArgs e)
		{
            this.ShowHideDeletedRecords();
		}

		//------------------------------------------------------------------

		private void addMenuItem_Click(object sender, System.EventArgs e)
		{
			this.AddRecord();
		}

		//------------------------------------------------------------------

		private void deleteMenuItem_Click(object sender, System.EventArgs e)
		{
		    this.DeleteRecord();
		}

		//------------------------------------------------------------------

		private void restoreMenuItem_Click(object sender, System.EventArgs e)
		{
		    this.RestoreRecord();
		}

		//------------------------------------------------------------------

		private void modifyMenuItem_Click(object sender, System.EventArgs e)
		{
		    this.ModifyRecord();
		}
		
		//------------------------------------------------------------------

		private void showHideDletedMenuItem_Click(object sender, System.EventArgs e)
		{
            this.ShowHideDeletedRecords();
		}
		
        //-------------------------------------------------------------------
        // Обработчики событий доменов
        //-------------------------------------------------------------------

        private void mainDomain_NeedToUpdateDBOperationInformation(
            object sender, 
            InfoEventArgs info)
        {
            // Both domains feed progress messages into the same splash.
            this.splash.SetText( info.message );
        }
		
        #region Обработчики событий FirmDomain

        private void firmDomain_SourceUpdatingWasStarted()
        {
            MethodInvoker methodInvoker = 
				new MethodInvoker( this.ProcessBeginningUpdatingFirmSource );
            // Invoke is synchronous, so the thread raising the event waits until the grid has been
            // unbound before the domain continues.
            this.Invoke( methodInvoker );
        }

        //------------------------------------------------------------------
        
        private void firmDomain_SourceUpdatingWasFinished()
        {
            MethodInvoker methodInvoker = 
				new MethodInvoker( this.ProcessEndingUpdatingFirmSource );
            // The grid is rebound to Source on the UI thread once the domain reports the refresh
            // as finished, and the raising thread waits for this to complete.
            this.Invoke( methodInvoker );
        }

        //------------------------------------------------------------------
        
        private void firmDomain_InterfaceNeedToUpdateSource()
        {
            MethodInvoker methodInvoker = 
				new MethodInvoker( this.UpdateFirmSource );
            // UpdateFirmSource runs on the UI thread: it asks the show domain to update its
            // source, then refreshes the Enabled states.
            this.Invoke( methodInvoker );
        }

        //------------------------------------------------------------------
        
        private void firmDomain_NeedToUpdateDBOperationInformation(
            object sender, 
            InfoEventArgs info)
        {
            this.splash.SetText( info.message );
        }

        #endregion
        
        //------------------------------------------------------------------
		
        private delegate void ExceptionDelegate( Exception e );
        private delegate void LoadDataDelegate();
        private delegate void UpdateSplashInfoDelegate( string str );
    }
}
