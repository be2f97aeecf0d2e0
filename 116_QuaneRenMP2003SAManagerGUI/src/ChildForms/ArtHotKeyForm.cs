/*
 * Shows the article hot keys in a read-only grid and lets the user add, modify, delete and restore
 * them, or switch between current and deleted records, as far as the domain's permissions allow.
 * Buttons and context-menu items call the same private actions. Add, modify and restore open a
 * modal UpdateArtHotKeyForm. Loading and deleting run on a thread-pool thread behind a splash, and
 * domain events come back to the UI thread through Invoke to unbind and rebind the grid and
 * refresh the button state. The deletedRecordsAreShown flag picks both the rows that are loaded
 * and the actions that are enabled. Domain subscriptions made in the constructor are removed on
 * Closing, before mainDomain.Clear.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// ‘орма клавиш быстрого вызова.
	/// </summary>
	public class ArtHotKeyForm : Form
	{
		private GroupBox actionGroupBox;
		private Button modifyButton;
		private Button restoreButton;
		private Button showHideDeletedButton;
		private Button deleteButton;
		private Button addButton;
		private GroupBox infoGroupBox;
		private DataGrid artHotKeyDataGrid;
		private ContextMenu contextMenu;
		private MenuItem addMenuItem;
		private MenuItem deleteMenuItem;
		private MenuItem modifyMenuItem;
		private MenuItem sDeptActionSeparatorMenuItem;
		private MenuItem showHideDeletedRecordsMenuItem;
		private MenuItem restoreMenuItem;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The main domain comes from the constructor, and the other two are read from it.
		/// showArtHotKeyDomain owns the table the grid shows and the names of its columns.
		/// </summary>
		private IArtHotKeyFormDomain mainDomain;
		private IArtHotKeyFormArtHotKeyDomain artHotKeyDomain;
		private IArtHotKeyFormShowArtHotKeyDomain showArtHotKeyDomain;

		/// <summary>
		/// Starts false and is flipped only by ShowHideDeletedRecords. It is read on both the UI
		/// thread and the load thread.
		/// </summary>
		private bool deletedRecordsAreShown;

		/// <summary>
		/// Shown while data is loaded or deleted in the background. Its text is set from the info
		/// events of both domains.
		/// </summary>
		private Splash splash;

		/// <summary>
		/// Lets GetCurrentArtHotKeyId hand _GetCurrentArtHotKeyId to Invoke and still get an int
		/// back.
		/// </summary>
		private delegate int Int32Delegate();

		/// <summary>
		/// —оздаЄт новый экземпл¤р класса.
		/// </summary>
		public ArtHotKeyForm( IArtHotKeyFormDomain mainDomain )
		{
			// Must come first, because the grid style and permission steps below touch controls
			// that it creates.
			InitializeComponent();

			this.mainDomain = mainDomain;

			// Each handler added here is removed in ArtHotKeyForm_Closing. A new delegate for the
			// same instance and method compares equal, so the -= there detaches this one.
			mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler( mainDomain_NeedToUpdateDBOperationInformation );

			artHotKeyDomain = mainDomain.IArtHotKeyDomain;

			artHotKeyDomain.SourceUpdatingWasStarted += new MethodInvoker( artHotKeyDomain_SourceUpdatingWasStarted );
			artHotKeyDomain.SourceUpdatingWasFinished += new MethodInvoker( artHotKeyDomain_SourceUpdatingWasFinished );
			artHotKeyDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler( artHotKeyDomain_NeedToUpdateDBOperationInformation );
			artHotKeyDomain.InterfaceNeedToUpdateSource += new MethodInvoker( artHotKeyDomain_InterfaceNeedToUpdateSource );

			// Must be set before InitializeDataGridStile, which reads its column names and
			// Source.TableName.
			showArtHotKeyDomain = artHotKeyDomain.IShow;

			splash = new Splash( this );

			deletedRecordsAreShown = false;

			InitializeDataGridStile();

			// Sets only Visible. Enabled is decided later by _UpdateMenuAndButtonsState, so an
			// action is usable only when both allow it.
			ApplyPermissions();
		}

		/// <summary>
		/// ќсвобождает все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArtHotKeyForm));
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.modifyButton = new System.Windows.Forms.Button();
			this.restoreButton = new System.Windows.Forms.Button();
			this.showHideDeletedButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.artHotKeyDataGrid = new System.Windows.Forms.DataGrid();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.modifyMenuItem = new System.Windows.Forms.MenuItem();
			this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
			this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
			this.restoreMenuItem = new System.Windows.Forms.MenuItem();
			this.actionGroupBox.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.artHotKeyDataGrid)).BeginInit();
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
			this.actionGroupBox.Size = new System.Drawing.Size(628, 56);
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
			this.modifyButton.Size = new System.Drawing.Size(81, 23);
			this.modifyButton.TabIndex = 2;
			this.modifyButton.Text = "Изменить";
			this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.restoreButton.FlatAppearance.BorderColor = System.Drawing.Color.Black;
			this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.restoreButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.restoreButton.Location = new System.Drawing.Point(511, 21);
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
			this.showHideDeletedButton.Location = new System.Drawing.Point(363, 21);
			this.showHideDeletedButton.Name = "showHideDeletedButton";
			this.showHideDeletedButton.Size = new System.Drawing.Size(142, 23);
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
			this.infoGroupBox.Controls.Add(this.artHotKeyDataGrid);
			this.infoGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(628, 319);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// artHotKeyDataGrid
			// 
			this.artHotKeyDataGrid.CaptionVisible = false;
			this.artHotKeyDataGrid.DataMember = "";
			this.artHotKeyDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.artHotKeyDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.artHotKeyDataGrid.Location = new System.Drawing.Point(3, 16);
			this.artHotKeyDataGrid.Name = "artHotKeyDataGrid";
			this.artHotKeyDataGrid.Size = new System.Drawing.Size(622, 300);
			this.artHotKeyDataGrid.TabIndex = 0;
			this.artHotKeyDataGrid.Resize += new System.EventHandler(this.artHotKeyDataGrid_Resize);
			this.artHotKeyDataGrid.DoubleClick += new System.EventHandler(this.artHotKeyDataGrid_DoubleClick);
			this.artHotKeyDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.artHotKeyDataGrid_MouseDown);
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
			// ArtHotKeyForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(636, 380);
			this.Controls.Add(this.actionGroupBox);
			this.Controls.Add(this.infoGroupBox);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(550, 420);
			this.Name = "ArtHotKeyForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Клавиши быстрого вызова";
			this.Load += new System.EventHandler(this.ArtHotKeyForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ArtHotKeyForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ArtHotKeyForm_KeyDown);
			this.actionGroupBox.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.artHotKeyDataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// ƒобавить запись.
		/// </summary>
		private void AddRecord()
		{
			try
			{
				// -1 is the record id because a new record has none yet.
				UpdateArtHotKeyForm updArtHotKeyForm = new UpdateArtHotKeyForm( this, mainDomain.IUpdateArtHotKeyFormDomain, UserActionType.AddRecord, -1 );
				updArtHotKeyForm.ShowInTaskbar = false;

				updArtHotKeyForm.ShowDialog();
			}
			catch( Exception exc )
			{
				string mess = UIResourceManager.GetString( "ArtHotKeyForm_CantOpenUpdatingForm" );
				SAMessage.ShowAndLogApplicationErrorEx( this, mess, exc );
			}
		}

		/// <summary>
		/// ”далить запись.
		/// </summary>
		private void DeleteRecord()
		{
			// Runs _DeleteSarea on a thread-pool thread, so the UI thread stays free to draw the
			// splash and to serve the Invoke calls that domain events make during the work.
			MethodInvoker mi = new MethodInvoker( _DeleteSarea );
			mi.BeginInvoke( null, null );
		}

		private void _DeleteSarea()
		{
			try
			{
				splash.Show();

                // Runs on the worker thread, so GetCurrentArtHotKeyId marshals the grid lookup to
                // the UI thread.
                int artHotKeyId = GetCurrentArtHotKeyId();

                IArtHotKeyFormDeleteArtHotKeyDomain deleteArtHotKeyDomain = artHotKeyDomain.IDelete;

                // The delete is handed to the domain first, then mainDomain.Save persists it.
                deleteArtHotKeyDomain.Delete(artHotKeyId);
                mainDomain.Save();

			}
			catch( ServerPolicyException exc )
			{
				splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning( this, exc );
			}
			catch( Exception exc )
			{
				splash.Hide();

				string mess = UIResourceManager.GetString( "ArtHotKeyForm_CantDeleteArtHotKey" );
				SAMessage.ShowAndLogApplicationErrorEx( this, mess, exc );
			}
			finally
			{
				// Hides the splash on every path, including success.
				splash.Hide();
			}
		}

		/// <summary>
		/// »справить запись.
		/// </summary>
		private void ModifyRecord()
		{
			try
			{
				int artHotKeyId = GetCurrentArtHotKeyId();
				
				// -1 means no current row, for example an empty table, so nothing opens.
				if( artHotKeyId < 0 )
				{
					return;
				}

				UpdateArtHotKeyForm updArtHotKeyForm = new UpdateArtHotKeyForm( this, mainDomain.IUpdateArtHotKeyFormDomain, UserActionType.EditRecord, artHotKeyId );
				updArtHotKeyForm.ShowInTaskbar = false;

				updArtHotKeyForm.ShowDialog();
			}
			catch( Exception exc )
			{
				string mess = UIResourceManager.GetString( "ArtHotKeyForm_CantOpenUpdatingForm" );
				SAMessage.ShowAndLogApplicationErrorEx( this, mess, exc );
			}
		}

		/// <summary>
		/// Ќажатие кнопки "ѕоказать/скрыть удалЄнные записи".
		/// </summary>
		private void ShowHideDeletedRecords()
		{
			// Flips the mode and reloads. For example, false becomes true: the deleted rows load,
			// and _UpdateMenuAndButtonsState enables only restore and relabels the toggle.
			deletedRecordsAreShown = !deletedRecordsAreShown;
            LoadData();
		}

		/// <summary>
		/// ¬осстановить запись. 
		/// </summary>
		private void RestoreRecord()
		{
			try
			{
				int artHotKeyId = GetCurrentArtHotKeyId();

				UpdateArtHotKeyForm updArtHotKeyForm = new UpdateArtHotKeyForm( this, mainDomain.IUpdateArtHotKeyFormDomain, UserActionType.RestoreRecord, artHotKeyId );
				updArtHotKeyForm.ShowInTaskbar = false;

				updArtHotKeyForm.ShowDialog();
			}
			catch(Exception exc)
			{
				string mess = UIResourceManager.GetString( "ArtHotKeyForm_CantRestoreArtHotKey" );
				SAMessage.ShowAndLogApplicationErrorEx( this, mess, exc );
			}
		}

		/// <summary>
		/// “ребуетс¤ обновить источник данных списка клавиш быстрого вызова.
		/// </summary>
		private void UpdateArtHotKeySource()
		{
			// The domain reports whether the button state must follow the new source. Only then is
			// it refreshed.
			bool needToUpdateGUI = showArtHotKeyDomain.UpdateSource();

			if( needToUpdateGUI )
			{
				UpdateMenuAndButtonsState();
			}
		}

		/// <summary>
		/// Ќачалось обновление источника данных списка клавиш быстрого вызова.
		/// </summary>
		private void ProcessBeginningUpdatingArtHotKeySource()
		{
			// Unbinds the grid while the domain rebuilds its source.
			// ProcessEndingUpdatingArtHotKeySource binds it again.
			artHotKeyDataGrid.DataSource = null;
		}

		/// <summary>
		/// «акончилось обновление источника данных списка клавиш быстрого вызова.
		/// </summary>
		private void ProcessEndingUpdatingArtHotKeySource()
		{
			artHotKeyDataGrid.DataSource = showArtHotKeyDomain.Source;
		}

		/// <summary>
		/// «апросить разрешени¤ и в соответствии с ними
		/// обновить интерфейс.
		/// </summary>
		private void ApplyPermissions()
		{
			// Each permission drives the matching button and menu item together.
			IPermissions permissions = artHotKeyDomain.IPermissions;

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

			// With no rights at all, the grid loses its context menu and the whole action group is
			// hidden.
			if( !mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore )
			{
                artHotKeyDataGrid.ContextMenu = null;
                actionGroupBox.Visible = false;
			}

			// The separator shows only when both sides have a possible item. For example,
			// mayCreate true with mayBrowseDeleted and mayRestore false hides it, so no separator
			// hangs at the end of the menu.
			if( ( mayCreate || mayModify || mayDelete ) && ( mayBrowseDeleted || mayRestore ) )
			{
				sDeptActionSeparatorMenuItem.Visible = true;
			}
			else
			{
				sDeptActionSeparatorMenuItem.Visible = false;
			}
		}

		/// <summary>
		/// «агрузить/обновить данные.
		/// </summary>
		private void LoadData()
		{
			// Same background pattern as DeleteRecord. The form stays responsive while the splash
			// is up.
			MethodInvoker mi = new MethodInvoker( _LoadData );
			mi.BeginInvoke( null, null );
		}

		private void _LoadData()
		{
			try
			{
				splash.Show();

                if( deletedRecordsAreShown )
				{
                    showArtHotKeyDomain.LoadDeletedData();
				}
				else
				{
                    showArtHotKeyDomain.LoadNotDeletedData();
				}

				// Called from the worker thread, which is why UpdateMenuAndButtonsState checks
				// InvokeRequired.
				UpdateMenuAndButtonsState();
			}
			catch( Exception exc )
			{
				splash.Hide();

				SAMessage.ShowAndLogApplicationError( this, exc );
			}
			finally
			{
				splash.Hide();
			}
		}

		/// <summary>
		/// Инициализирует "стиль" таблицы клавиш быстрого вызова.
		/// </summary>
		private void InitializeDataGridStile()
		{
			// Builds five text columns bound by the domain's column names. The first four have
			// fixed widths, and the last fills what is left.
			DataGridTableStyle aTableStyle = new DataGridTableStyle();

			// клавиша

			SaManagerColoredTextBoxColumn keyColumn = new SaManagerColoredTextBoxColumn();

			keyColumn.HeaderText = UIResourceManager.GetString( "ArtHotKeyForm_HotKeyName" );
			keyColumn.MappingName = showArtHotKeyDomain.ArtHotKeyStrokeColumnName;
			keyColumn.Width = 60;
			keyColumn.ShowSelect = true;

			aTableStyle.GridColumnStyles.Add( keyColumn );

			// набор

			SaManagerColoredTextBoxColumn setColumn = new SaManagerColoredTextBoxColumn();

			setColumn.HeaderText = UIResourceManager.GetString( "ArtHotKeyForm_Set" );
			setColumn.MappingName = showArtHotKeyDomain.ArtHotKeySetNameColumnName;
			setColumn.Width = 90;
			setColumn.ShowSelect = true;

			aTableStyle.GridColumnStyles.Add( setColumn );

			// код

			SaManagerColoredTextBoxColumn codeColumn = new SaManagerColoredTextBoxColumn();

			codeColumn.HeaderText = UIResourceManager.GetString( "ArtHotKeyForm_Code" );
			codeColumn.MappingName = showArtHotKeyDomain.ArtCodeColumnName;
			codeColumn.Width = 70;
			codeColumn.ShowSelect = true;

			aTableStyle.GridColumnStyles.Add( codeColumn );

			// наименование артикула
			SaManagerColoredTextBoxColumn artNameColumn = new SaManagerColoredTextBoxColumn();

			artNameColumn.HeaderText = UIResourceManager.GetString( "ArtHotKeyForm_ArtName" );
			artNameColumn.MappingName = showArtHotKeyDomain.ArtNameColumnName;
			artNameColumn.Width = 200;
			artNameColumn.ShowSelect = true;

			aTableStyle.GridColumnStyles.Add( artNameColumn );

			// упаковка

			SaManagerColoredTextBoxColumn packNameColumn = new SaManagerColoredTextBoxColumn();
			packNameColumn.GetValue += new GetValueEventHandler( packNameColumn_GetValue );

			packNameColumn.HeaderText = UIResourceManager.GetString( "ArtHotKeyForm_Pack" );
			packNameColumn.MappingName = showArtHotKeyDomain.PackNameColumnName;
			// Takes the remaining width. With a grid width of 622 and a 17-pixel scroll bar: 622 −
			// 60 − 90 − 70 − 200 − 17 − 4 = 181.
			packNameColumn.Width = artHotKeyDataGrid.Width
				- keyColumn.Width - setColumn.Width - codeColumn.Width - artNameColumn.Width
				- SystemInformation.VerticalScrollBarWidth - 4;
			packNameColumn.ShowSelect = true;

			aTableStyle.GridColumnStyles.Add( packNameColumn );

			// "мелочи"

			aTableStyle.MappingName = showArtHotKeyDomain.Source.TableName;

			aTableStyle.GridLineColor = Color.Black;
			aTableStyle.AllowSorting = true;
			aTableStyle.RowHeadersVisible = false;

			// Clears any earlier style so that exactly one remains for the table.
			artHotKeyDataGrid.TableStyles.Clear();

			artHotKeyDataGrid.ReadOnly = true;
			artHotKeyDataGrid.CaptionVisible = false;
			artHotKeyDataGrid.TableStyles.Add( aTableStyle );
		}

		/// <summary>
		/// ќбновить состо¤ние меню и кнопок.
		/// </summary>
		private void UpdateMenuAndButtonsState()
		{
			// Controls may be touched only on the UI thread. From a worker thread the call is sent
			// there synchronously and this method returns.
			if( InvokeRequired )
			{
				MethodInvoker mi = new MethodInvoker( _UpdateMenuAndButtonsState );

				Invoke( mi );

				return;
			}

			_UpdateMenuAndButtonsState();
		}

		private void _UpdateMenuAndButtonsState()
		{
			// запись есть только если таблица не пуста

			bool hasRecords = showArtHotKeyDomain.Source.Rows.Count != 0;

			string mess;

			// если отображаютс¤ удалЄнные, нам не нужны:
			// - удалить
			// - изменить
			// - нова¤ запись

			if( deletedRecordsAreShown )
			{
				addButton.Enabled = false;
				addMenuItem.Enabled = false;

				deleteButton.Enabled = false;
				deleteMenuItem.Enabled = false;

				modifyButton.Enabled = false;
				modifyMenuItem.Enabled = false;

				mess = UIResourceManager.GetString( "ArtHotKeyForm_NotShowDeletedRecords" );

				showHideDeletedButton.Text = mess;
				showHideDeletedRecordsMenuItem.Text = mess;

				restoreButton.Enabled = hasRecords;
				restoreMenuItem.Enabled = hasRecords;
			}
			// если не отображаютс¤ удалЄнные, нам не нужны:
			// - восстановить

			else
			{
				addButton.Enabled = true;
				addMenuItem.Enabled = true;

				deleteButton.Enabled = hasRecords;
				deleteMenuItem.Enabled = hasRecords;

				modifyButton.Enabled = hasRecords;
				modifyMenuItem.Enabled = hasRecords;

				mess = UIResourceManager.GetString( "ArtHotKeyForm_ShowDeletedRecords" );

				showHideDeletedButton.Text = mess;
				showHideDeletedRecordsMenuItem.Text = mess;

				restoreButton.Enabled = false;
				restoreMenuItem.Enabled = false;
			}
		}

		/// <summary>
		/// Получить Id текущей клавиши быстрого вызова.
		/// </summary>
		private int GetCurrentArtHotKeyId()
		{
			// Invoke returns object, so the int is converted back.
			if( InvokeRequired )
			{
                Int32Delegate id = new Int32Delegate( _GetCurrentArtHotKeyId );

				return Convert.ToInt32( Invoke( id ) );
			}

			return _GetCurrentArtHotKeyId();
		}

		private int _GetCurrentArtHotKeyId()
		{
			// The currency manager for the domain's source gives the row the grid has selected.
			// Position is -1 when there is none.
			CurrencyManager cm = (CurrencyManager) this.BindingContext[showArtHotKeyDomain.Source];

			if( cm == null || cm.Position == -1 )
			{
				return -1;
			}

			DataRowView drv = (DataRowView) cm.Current;

			// Reads the id column of the current row. A null row view also yields -1.
			int articleId = ( drv == null ) ? -1 : Convert.ToInt32( drv[showArtHotKeyDomain.ArtHotKeyIdColumnName] );

			return articleId;
		}

		/// <summary>
		/// —обытие загрузки формы.
		/// </summary>
		private void ArtHotKeyForm_Load( object sender, EventArgs e )
		{
            // The first load waits for Load, so the handle exists for the Invoke calls the load
            // triggers.
            LoadData();
		}

		/// <summary>
		/// —обытие закрыти¤ формы.
		/// </summary>
		private void ArtHotKeyForm_Closing( object sender, CancelEventArgs e )
		{
			mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler( mainDomain_NeedToUpdateDBOperationInformation );

			artHotKeyDomain.SourceUpdatingWasStarted -= new MethodInvoker( artHotKeyDomain_SourceUpdatingWasStarted );
			artHotKeyDomain.SourceUpdatingWasFinished -= new MethodInvoker( artHotKeyDomain_SourceUpdatingWasFinished );
			artHotKeyDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler( artHotKeyDomain_NeedToUpdateDBOperationInformation );
			artHotKeyDomain.InterfaceNeedToUpdateSource -= new MethodInvoker( artHotKeyDomain_InterfaceNeedToUpdateSource );

			// Clear runs after every handler is detached, so this form does not react to what it
			// does.
			mainDomain.Clear();
		}

		/// <summary>
		/// ѕролучить клавишу.
		/// </summary>
		private void ArtHotKeyForm_KeyDown( object sender, KeyEventArgs e )
		{
			// Enter acts like Modify, but only outside deleted mode and with modify rights.
			// KeyPreview lets the form see the key before the grid does.
			if( !deletedRecordsAreShown && artHotKeyDomain.IPermissions.MayModify )
			{
				if( e.KeyCode == Keys.Return )
				{
					ModifyRecord();
				}
			}
		}

		/// <summary>
		/// —обытие нажати¤ мыши.
		/// </summary>
		private void artHotKeyDataGrid_MouseDown( object sender, MouseEventArgs e )
		{
			DataGrid dg = ( DataGrid ) sender;

			// Any mouse button moves the current row to the clicked row, so the next action works
			// on it. A click outside the rows gives -1 and is ignored.
			int rec = dg.HitTest( e.X, e.Y ).Row;

			if( rec != -1 )
			{
				dg.CurrentRowIndex = rec;
			}
		}

		/// <summary>
		/// Событие, когда изменился размер таблицы.
		/// </summary>
		private void artHotKeyDataGrid_Resize( object sender, EventArgs e )
		{
			int i;

			// The loop sums every column except the last and leaves i on the last index. That
			// column then gets the rest, with the same formula as in InitializeDataGridStile.
			int cumWidth = 0;
			string headerName = showArtHotKeyDomain.Source.TableName;

			for( i = 0; i < artHotKeyDataGrid.TableStyles[headerName].GridColumnStyles.Count - 1; i++ )
			{
				cumWidth += artHotKeyDataGrid.TableStyles[headerName].GridColumnStyles[i].Width;
			}

			artHotKeyDataGrid.TableStyles[headerName].GridColumnStyles[i].Width =
				artHotKeyDataGrid.Width - SystemInformation.VerticalScrollBarWidth - cumWidth - 4;
		}

		/// <summary>
		/// —обытие, когда ткнули дважды.
		/// </summary>
		private void artHotKeyDataGrid_DoubleClick( object sender, EventArgs e )
		{
			if( !deletedRecordsAreShown && artHotKeyDomain.IPermissions.MayModify )
			{
                ModifyRecord();                
			}
		}

		/// <summary>
		/// Получение значения упаковки для таблицы.
		/// </summary>
		void packNameColumn_GetValue( object sender, GetValueEventArgs e )
		{
			DataRow drv = e.Row;

			// A null pack name is shown as an empty string, since a null cannot be cast to string.
			if( drv.IsNull(showArtHotKeyDomain.PackNameColumnName) )
			{
				e.Value = "";
				return;
			}

			e.Value = (string)drv[showArtHotKeyDomain.PackNameColumnName];
		}
		
        /// <summary>
        /// Each button and menu handler below only forwards to the shared action, so both paths
        /// behave alike.
        /// </summary>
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

		#region "¬ызовы методов с handles"
		#region "»спользуемые методы"
		/// <summary>
		/// ќбновить информации дл¤ пользовател¤.
		/// </summary>
		void mainDomain_NeedToUpdateDBOperationInformation( object sender, InfoEventArgs info )
		{
			// Shows progress text from the main domain on the splash.
			splash.SetText( info.message );
		}

		/// <summary>
		/// Ќачалось обновление источника данных списка клавиш быстрого вызова.
		/// </summary>
		void artHotKeyDomain_SourceUpdatingWasStarted()
		{
			// Invoke is synchronous: the domain waits until the grid is unbound before it changes
			// the source.
			MethodInvoker mi = new MethodInvoker( ProcessBeginningUpdatingArtHotKeySource );
			Invoke( mi );
		}

		/// <summary>
		/// «акончилось обновление источника данных списка клавиш быстрого вызова.
		/// </summary>
		void artHotKeyDomain_SourceUpdatingWasFinished()
		{
			// Binds the grid again on the UI thread once the source is ready.
			MethodInvoker mi = new MethodInvoker( ProcessEndingUpdatingArtHotKeySource );
			Invoke( mi );
		}

		/// <summary>
		/// ќбновить информации дл¤ пользовател¤.
		/// </summary>
		void artHotKeyDomain_NeedToUpdateDBOperationInformation( object sender, InfoEventArgs info )
		{
			splash.SetText( info.message );
		}

		/// <summary>
		/// “ребуетс¤ обновить источник данных списка клавиш быстрого вызова.
		/// </summary>
		void artHotKeyDomain_InterfaceNeedToUpdateSource()
		{
			// Marshals the refresh to the UI thread, because UpdateArtHotKeySource may change
			// controls.
			MethodInvoker mi = new MethodInvoker( UpdateArtHotKeySource );
			Invoke( mi );
		}
		#endregion
		#endregion
	}
}
