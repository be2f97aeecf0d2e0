/*
 * Shows a grid of named numeric constants with their values, filtered by a name typed below the
 * grid, and lets the user add, modify, delete, restore and show or hide deleted records, as far as
 * the node's permissions allow. Loading, deleting and restoring run on thread-pool threads through
 * MethodInvoker.BeginInvoke, with the splash shown while they work. The domain objects raise
 * events around source refreshes, which the form marshals back to its own thread with Invoke: the
 * grid is unbound when a refresh starts and rebound to the new source when it ends. The
 * deletedRecordsAreShown flag picks both what LoadData asks for and which buttons and menu items
 * are enabled.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;

	using QuaneRen.MP2003.SAManager.Domain;
	
	public class NumbersForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Lets GetCurrentNumberId return an int through Control.Invoke when it is called from a
		/// worker thread.
		/// </summary>
		private delegate Int32 Int32Delegate();

		private INumbersFormDomain				mainDomain;
		private INumbersFormNumbersDomain		numbersDomain;
		private INumbersFormShowNumbersDomain	showNumbersDomain;
		
		/// <summary>
		/// False means the grid lists available records; true means it lists records marked as
		/// deleted. Only ShowHideDeletedRecords flips it, and it always reloads right after.
		/// </summary>
		private bool	deletedRecordsAreShown;

		/// <summary>
		/// The splash is shared by every worker method, and it also takes the progress text from
		/// both domains' NeedToUpdateDBOperationInformation events.
		/// </summary>
		private Splash	splash;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button modifyButton;
		private System.Windows.Forms.Button restoreButton;
		private System.Windows.Forms.Button showHideDeletedButton;
		private System.Windows.Forms.Button deleteButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.DataGrid numbersDataGrid;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem addMenuItem;
		private System.Windows.Forms.MenuItem deleteMenuItem;
		private System.Windows.Forms.MenuItem modifyMenuItem;
		private System.Windows.Forms.MenuItem separatorMenuItem;
		private System.Windows.Forms.MenuItem showHideDeletedRecordsMenuItem;
		private System.Windows.Forms.MenuItem restoreMenuItem;
		private System.Windows.Forms.Panel infoQuantityPanel;
		private System.Windows.Forms.TextBox tbTotalQuantity;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbLoadedRecords;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button lookForButton;
		private System.Windows.Forms.Label codeLabel;
		private System.Windows.Forms.TextBox tbNumberName;

		/// <summary>
		/// The steps keep their order: TuneDataGrid needs showNumbersDomain for the column and
		/// table mapping names, and ApplyRights runs after it because it may clear the context menu
		/// that TuneDataGrid attaches.
		/// </summary>
		public NumbersForm(INumbersFormDomain mainDomain)
		{
			InitializeComponent();
			
			this.mainDomain = mainDomain;

			mainDomain.NeedToUpdateDBOperationInformation		+= 
				new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);


			numbersDomain = mainDomain.INumbersDomain;

			numbersDomain.SourceUpdatingWasStarted				+=
				new MethodInvoker(numbersDomain_SourceUpdatingWasStarted);
			numbersDomain.SourceUpdatingWasFinished				+=
				new MethodInvoker(numbersDomain_SourceUpdatingWasFinished);
			numbersDomain.NeedToUpdateDBOperationInformation	+=
				new InfoEventHandler(numbersDomain_NeedToUpdateDBOperationInformation);
			numbersDomain.InterfaceNeedToUpdateSource			+=
				new MethodInvoker(numbersDomain_InterfaceNeedToUpdateSource);


			showNumbersDomain = numbersDomain.IShowDomain;


			splash = new Splash(this);			

			deletedRecordsAreShown = false;
			
			TuneDataGrid();

			ApplyRights();
		}

		
		/// <summary>
		/// Opens the update dialog modally in Add mode; -1 stands for "no record". A failure is
		/// shown and logged, not rethrown.
		/// </summary>
		private void AddRecord()
		{
			try
			{
				UpdateNumbersForm updateNumbersForm = new UpdateNumbersForm(this, 
					mainDomain.IUpdateNumbersFormDomain, UserActionType.Add, -1);

				updateNumbersForm.ShowInTaskbar = false;
				updateNumbersForm.ShowDialog();
			}
			catch(Exception doo)
			{
				string msg = UIResourceManager.GetString(4655);
				
				SAMessage
					.ShowAndLogApplicationErrorEx(this, msg, doo);
			}
		}


		/// <summary>
		/// Refuses the delete on the UI thread while the constant still has non-deleted property
		/// records (any count above zero), and only then hands off to _DeleteRecord on a worker
		/// thread.
		/// </summary>
		private void DeleteRecord()
		{
			Int32 id = GetCurrentNumberId();
			Int32 q = numbersDomain.GetQuantityNotDeletedNumPropertyRecords(id);

			if(0 < q)
			{
				string msg = UIResourceManager.GetString(4657);

				SAMessage.ShowInformation(this, msg);

				return;
			}
			

			//	пересылаем выполнение метода в другой поток
			MethodInvoker iDeleteRecord = new MethodInvoker(_DeleteRecord);

			iDeleteRecord.BeginInvoke(null, null);
		}


		/// <summary>
		/// Runs on a thread-pool thread: it asks the delete domain to mark the record and then
		/// saves through the main domain. Server policy refusals get a warning and other errors get
		/// an error message, and the finally block hides the splash on every path.
		/// </summary>
		private void _DeleteRecord()
		{
			try
			{
				splash.Show();

				// The id is read again here, through Invoke, because this thread cannot read the
				// grid directly.
				Int32 id = GetCurrentNumberId();

				INumbersFormDeleteNumbersDomain	delDomain = numbersDomain.IDeleteDomain;
				delDomain.Delete(id);


				mainDomain.Save();

			}
			catch(ServerPolicyException exc)
			{
				splash.Hide();
				
				SAMessage.ShowAndLogServerPolicyWarning(this, exc);
			}
			catch(Exception doo)
			{
				splash.Hide();
				
				string msg = UIResourceManager.GetString(4653);
				
				SAMessage
					.ShowAndLogApplicationErrorEx(this, msg, doo);
			}
			finally
			{
				splash.Hide();
			}
		}


		/// <summary>
		/// An id below zero means no row is current, so nothing opens.
		/// </summary>
		private void ModifyRecord()
		{
			try
			{
				int id = GetCurrentNumberId();
				if(id < 0)
				{
					return;
				}

				UpdateNumbersForm updateNumbersForm = new UpdateNumbersForm(this, 
					mainDomain.IUpdateNumbersFormDomain, UserActionType.Modify, id);

				updateNumbersForm.ShowInTaskbar = false;
				updateNumbersForm.ShowDialog();
			}
			catch(Exception doo)
			{
				string msg = UIResourceManager.GetString(4656);
					
				SAMessage
					.ShowAndLogApplicationErrorEx(this, msg, doo);
			}
		}


		/// <summary>
		/// Toggling the flag alone changes nothing on screen; LoadData reloads with the new mode
		/// and then updates the buttons.
		/// </summary>
		private void ShowHideDeletedRecords()
		{
			deletedRecordsAreShown = !deletedRecordsAreShown;

			LoadData();
		}


		private void RestoreRecord()
		{
			//	пересылаем выполнение метода в другой поток
			MethodInvoker iRestoreRecord = new MethodInvoker(_RestoreRecord);

			iRestoreRecord.BeginInvoke(null, null);
		}


		/// <summary>
		/// Mirrors _DeleteRecord on a worker thread, but it has no policy-specific catch and does
		/// no check for dependent records.
		/// </summary>
		private void _RestoreRecord()
		{
			try
			{
				splash.Show();

				int id = GetCurrentNumberId();

				INumbersFormRestoreNumbersDomain	restoreDomain = 
					numbersDomain.IRestoreDoamin;

				restoreDomain.Restore(id);


				mainDomain.Save();

			}
			catch(Exception doo)
			{
				splash.Hide();
				
				string msg = UIResourceManager.GetString(4654);
				
				SAMessage
					.ShowAndLogApplicationErrorEx(this, msg, doo);
			}
			finally
			{
				splash.Hide();
			}
		}


		/// <summary>
		/// Runs on the UI thread through numbersDomain_InterfaceNeedToUpdateSource; the buttons are
		/// refreshed only when UpdateSource returns true.
		/// </summary>
		private void UpdateNumbersSource()
		{
			//	проверяем нужно ли обновить данные
			bool ok = showNumbersDomain.UpdateSource();

			if(ok)
			{
				//	обновляем состояние кнопок и пунктов меню, так как после
				//	получения новых данных все кнопки и пункты меню должны изменить своё состояние
				UpdateMenuAndButtonsState();
			}
		}


		/// <summary>
		/// Unbinding the grid before the source is rebuilt keeps the grid from drawing a table that
		/// is halfway through being refilled.
		/// </summary>
		private void ProcessBeginningUpdatingNumbersSource()
		{
			numbersDataGrid.DataSource = null;
		}


		private void ProcessEndingUpdatingNumbersSource()
		{
			numbersDataGrid.DataSource = showNumbersDomain.Source;
		}


		/// <summary>
		/// Each permission hides its button and its menu item together. With no permissions, the
		/// context menu and the whole action box go away.
		/// </summary>
		private void ApplyRights()
		{
			IPermissions nodePermissions = numbersDomain.IPermissions;

			bool mayCreate = nodePermissions.MayCreate;
			bool mayModify = nodePermissions.MayModify;
			bool mayDelete = nodePermissions.MayDelete;
			bool mayBrowseDeleted = nodePermissions.MayBrowseDeleted;
			bool mayRestore = nodePermissions.MayRestore;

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

			if(!mayCreate && !mayModify && !mayDelete && !mayBrowseDeleted && !mayRestore)
			{
				//	разрешений нет
				numbersDataGrid.ContextMenu = null;
				actionGroupBox.Visible = false;
			}

			// The separator shows only when there are items both above it (add, modify, delete)
			// and below it (show deleted, restore), e.g. MayCreate plus MayRestore shows it, while
			// MayCreate alone hides it.
			if((mayCreate || mayModify || mayDelete) && 
				(mayBrowseDeleted || mayRestore))
			{
				separatorMenuItem.Visible = true;
			}
			else
			{
				separatorMenuItem.Visible = false;
			}
			
		}

		
		private void LoadData()
		{
			//	пересылаем выполнение метода в другой поток
			MethodInvoker iLoadData = new MethodInvoker(_LoadData);

			iLoadData.BeginInvoke(null, null);
		}


		/// <summary>
		/// Runs on a worker thread, so the filter text, the counters and the panel are reached
		/// through ControlHelper instead of directly. The page size comes from the profile, and the
		/// same name filter and deleted flag go to both the load and the count so that the two
		/// numbers match.
		/// </summary>
		private void _LoadData()
		{
			try
			{
				splash.Show();

				string numberName = ControlHelper.GetPropertyValue<string, TextBox>(
					tbNumberName, "Text");

				SAManagerProfile profile = SAManagerProfile.GetInstance();

				int firstRecordsQuantity = 
					profile.Numbers[ApplicationNumbers.NumbersPerRequest];

				int loadedRecordsQ = showNumbersDomain.LoadData(
					firstRecordsQuantity, deletedRecordsAreShown, numberName);

				int totalRecordsQ = numbersDomain
					.GetQuantityNumbersRecords(deletedRecordsAreShown, numberName);
			
				// For example, 100 records loaded out of 250 fills the boxes with 100 and 250 and
				// shows the panel. When all 250 are loaded, the panel is hidden.
				if(loadedRecordsQ < totalRecordsQ)
				{
					//	не все записи были загружены - трубуется обратить на этот факт внимание
					//	пользователя и дать ему возможность загрузить остальные записи

					ControlHelper.SetPropertyValue<TextBox, string>(
						tbLoadedRecords, "Text", loadedRecordsQ.ToString());

					ControlHelper.SetPropertyValue<TextBox, string>(
						tbTotalQuantity, "Text", totalRecordsQ.ToString());

					ControlHelper.CallMethod<Panel>(infoQuantityPanel, "Show", null);
				}
				else
				{
					ControlHelper.CallMethod<Panel>(infoQuantityPanel, "Hide", null);
				}
				

				UpdateMenuAndButtonsState();

				
			}
			catch(Exception doo)
			{
				splash.Hide();

				SAMessage
					.ShowAndLogApplicationError(this, doo);
			}
			finally
			{
				splash.Hide();
			}
		}


		/// <summary>
		/// Builds one table style with a name column 200 pixels wide and a value column that takes
		/// the rest of the grid width, less the scroll bar and a 4-pixel margin. The style's
		/// MappingName must equal the source table name, or the grid ignores the style.
		/// </summary>
		private void TuneDataGrid()
		{
			DataGridTableStyle	tableStyle = new GUI.DataGridTableStyle();
				
			//	имя константы
			SaManagerColoredTextBoxColumn nameColumn = new SaManagerColoredTextBoxColumn();

			nameColumn.HeaderText	= UIResourceManager.GetString(4658);
			nameColumn.MappingName	= showNumbersDomain.NumberNameColumnName;
			nameColumn.Width		= 200;
			nameColumn.ShowSelect	= true;

			tableStyle.GridColumnStyles.Add(nameColumn);



			//	значение константы
			SaManagerColoredTextBoxColumn stringValueColumn = new SaManagerColoredTextBoxColumn();

			stringValueColumn.HeaderText	= UIResourceManager.GetString(4652);
			stringValueColumn.MappingName	= showNumbersDomain.NumberValueColumnName;
			int remainedWidth = numbersDataGrid.Width - nameColumn.Width - 
				SystemInformation.VerticalScrollBarWidth - 4;
			stringValueColumn.Width			= remainedWidth;
			// Formats the value cell through stringValueColumn_GetValue instead of showing the raw
			// decimal.
			stringValueColumn.GetValue		+= new GetValueEventHandler(
				stringValueColumn_GetValue);
			stringValueColumn.ShowSelect	= true;

			tableStyle.GridColumnStyles.Add(stringValueColumn);



			tableStyle.MappingName			= showNumbersDomain.Source.TableName;
			tableStyle.GridLineColor		= Color.Black;
			tableStyle.AllowSorting			= true;
			tableStyle.RowHeadersVisible	= false;



			numbersDataGrid.TableStyles.Clear();
			numbersDataGrid.ReadOnly		= true;
			numbersDataGrid.CaptionVisible	= false;
			numbersDataGrid.TableStyles.Add(tableStyle);
			
			numbersDataGrid.ContextMenu		= contextMenu;
		}


		/// <summary>
		/// Can be called from _LoadData's worker thread or from the UI thread; the worker path
		/// waits on Invoke until the update is done.
		/// </summary>
		private void UpdateMenuAndButtonsState()
		{
			//	пересылаем выполнение метода в другой поток
			if(InvokeRequired)
			{
				MethodInvoker iUpdateMenuAndButtonsState = 
					new MethodInvoker(_UpdateMenuAndButtonsState);
				
				Invoke(iUpdateMenuAndButtonsState);
			}
			else
			{
				_UpdateMenuAndButtonsState();	
			}	
		}


		/// <summary>
		/// In deleted mode, only restore can be enabled, and only when rows exist. In normal mode,
		/// add is always on while delete and modify need at least one row. The toggle text switches
		/// between the two resource strings to match.
		/// </summary>
		private void _UpdateMenuAndButtonsState()
		{
			//	в источнике нет строк, если источник не содержит записей, а также,
			//	если не выводятся записи, помеченные как удалённые,
			//	а записи, которые не помечены как удалённые, отсутствуют в базе
			//	или не удовлетворяют заданной начальной букве кода
			//	или имени
			bool isEmpty = 0 == showNumbersDomain.Source.Rows.Count;


			// проверяем с какими записями работаем: с удалёнными или с доступными
			if(deletedRecordsAreShown)
			{
				addButton.Enabled = false;
				addMenuItem.Enabled = false;
				deleteButton.Enabled = false;
				deleteMenuItem.Enabled = false;
				modifyButton.Enabled = false;
				modifyMenuItem.Enabled = false;

				string showDeletedOff = UIResourceManager.GetString(4650);

				showHideDeletedButton.Text = showDeletedOff;
				showHideDeletedRecordsMenuItem.Text = showDeletedOff;
				
				restoreButton.Enabled = !isEmpty;
				restoreMenuItem.Enabled = !isEmpty;
			}
			else
			{
				addButton.Enabled = true;
				addMenuItem.Enabled = true;
				deleteButton.Enabled = !isEmpty;
				deleteMenuItem.Enabled = !isEmpty;
				modifyButton.Enabled = !isEmpty;
				modifyMenuItem.Enabled = !isEmpty;

				string showDeletedOn = UIResourceManager.GetString(4651);

				showHideDeletedButton.Text = showDeletedOn;
				showHideDeletedRecordsMenuItem.Text = showDeletedOn;

				restoreButton.Enabled = false;
				restoreMenuItem.Enabled = false;
			}
		}


		/// <summary>
		/// Same marshalling pattern as UpdateMenuAndButtonsState. The boxed int that Invoke returns
		/// is unboxed with Convert.ToInt32.
		/// </summary>
		private int GetCurrentNumberId()
		{
			if(InvokeRequired)
			{
				Int32Delegate iGetCurrentNumberId = new Int32Delegate(_GetCurrentNumberId);

				object o = Invoke(iGetCurrentNumberId);
				return Convert.ToInt32(o);
			}
			else
			{
				return _GetCurrentNumberId();
			}
		}


		/// <summary>
		/// Gives -1 when the source has no currency manager, when there is no current position (the
		/// list is empty), or when the current item is null. Otherwise it reads the id column of
		/// the current row view.
		/// </summary>
		private int _GetCurrentNumberId()
		{
			//	получаем менеджер строк источника
			CurrencyManager cm = (CurrencyManager)BindingContext[showNumbersDomain.Source];

			if(null == cm || -1 == cm.Position)
			{
				return -1;
			}

			DataRowView rowView = (DataRowView)cm.Current;
			int id;
			if(null != rowView)
			{
				id	= (int)rowView[showNumbersDomain.NumberIdColumnName];
			}
			else
			{
				id	= -1;
			}
			
            
			return id;
		}


		private void NumbersForm_Load(object sender, System.EventArgs e)
		{
			//	загружаем константы. поскольку диалоги и окна SAManager'а становятся 
			//	видимы по одному, то это не приведёт к заметному замедлению работы,
			//	но будет являться оптимальным выполнением задачи
			LoadData();
		}


		/// <summary>
		/// Removing a new delegate works because delegates compare equal by target and method. This
		/// detaches exactly what the constructor attached, and the main domain is cleared only
		/// after that.
		/// </summary>
		private void NumbersForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			mainDomain.NeedToUpdateDBOperationInformation	-= 
				new InfoEventHandler(mainDomain_NeedToUpdateDBOperationInformation);


			numbersDomain.SourceUpdatingWasStarted			-=
				new MethodInvoker(numbersDomain_SourceUpdatingWasStarted);
			numbersDomain.SourceUpdatingWasFinished			-=
				new MethodInvoker(numbersDomain_SourceUpdatingWasFinished);
			numbersDomain.NeedToUpdateDBOperationInformation	-=
				new InfoEventHandler(numbersDomain_NeedToUpdateDBOperationInformation);
			numbersDomain.InterfaceNeedToUpdateSource		-=
				new MethodInvoker(numbersDomain_InterfaceNeedToUpdateSource);


			mainDomain.Clear();
		}

		/// <summary>
		/// Enter acts like a double-click on the grid: modify, only for available records and only
		/// with modify rights.
		/// </summary>
		private void NumbersForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(!deletedRecordsAreShown && numbersDomain.IPermissions.MayModify && e.KeyCode == Keys.Return)
			{
				ModifyRecord();
			}
		}


		/// <summary>
		/// Gives the last column all the width the other columns do not use. For example, with a
		/// 739-pixel grid, a 200-pixel name column and a 17-pixel scroll bar, the value column
		/// becomes 739 - 17 - 200 - 4 = 518.
		/// </summary>
		private void numbersDataGrid_Resize(object sender, System.EventArgs e)
		{
			// Under Mono the form autoscales inside InitializeComponent, before the domain is set.
			if (showNumbersDomain == null) return;
			//индекс последней колонки
			int i = 0;
			int width = 0;
			string tableName = showNumbersDomain.Source.TableName;

			// The loop stops before the last column, so i ends up as the last column's index.
			for(; i < numbersDataGrid.TableStyles[tableName].GridColumnStyles.Count - 1; i++)
			{
				width += numbersDataGrid.TableStyles[tableName].GridColumnStyles[i].Width;
			}

			DataGridColumnStyle lastCol = numbersDataGrid.TableStyles[tableName].GridColumnStyles[i];

			lastCol.Width = numbersDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 
				width - 4;
		}


		/// <summary>
		/// Moves the current row to the row under the pointer for any button, so a right-click
		/// context-menu action applies to the row that was clicked. Clicks outside the rows give -1
		/// and are ignored.
		/// </summary>
		private void numbersDataGrid_MouseDown(object sender, MouseEventArgs e)
		{
			DataGrid numbersDataGrid = (DataGrid)sender;
			int rowIndex = numbersDataGrid.HitTest(e.X, e.Y).Row;
			if(rowIndex != -1)
			{
				numbersDataGrid.CurrentRowIndex = rowIndex;
			}
		}


		private void numbersDataGrid_DoubleClick(object sender, System.EventArgs e)
		{
			if(!deletedRecordsAreShown && numbersDomain.IPermissions.MayModify)
			{
				ModifyRecord();
			}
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


		private void showHideDeletedButton_Click(object sender, System.EventArgs e)
		{
			ShowHideDeletedRecords();
		}


		private void restoreButton_Click(object sender, System.EventArgs e)
		{
			RestoreRecord();
		}


		private void lookForButton_Click(object sender, System.EventArgs e)
		{
			LoadData();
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


		private void showHideDeletedRecordsMenuItem_Click(object sender, System.EventArgs e)
		{
			ShowHideDeletedRecords();
		}


		private void restoreMenuItem_Click(object sender, System.EventArgs e)
		{
			RestoreRecord();
		}


		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}
		

		/// <summary>
		/// Invoke runs the handler on the thread that created the form and blocks the raising
		/// thread until the grid is unbound.
		/// </summary>
		private void numbersDomain_SourceUpdatingWasStarted()
		{
			//	обновление источника началось

			MethodInvoker iProcessBeginningUpdatingNumbersSource = 
				new MethodInvoker(ProcessBeginningUpdatingNumbersSource);

			//	пересылаем выполнение метода в поток, создавший объект
			Invoke(iProcessBeginningUpdatingNumbersSource);
		}


		private void numbersDomain_SourceUpdatingWasFinished()
		{
			//	обновление источника закончилось
			
			MethodInvoker iProcessEndingUpdatingNumbersSource = 
				new MethodInvoker(ProcessEndingUpdatingNumbersSource);

			//	пересылаем выполнение метода в поток, создавший объект
			Invoke(iProcessEndingUpdatingNumbersSource);
		}


		private void numbersDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}


		/// <summary>
		/// The refresh check and the button update have to run on the form's thread, so the handler
		/// waits on Invoke.
		/// </summary>
		private void numbersDomain_InterfaceNeedToUpdateSource()
		{
			MethodInvoker iUpdateNumbersSource = new MethodInvoker(UpdateNumbersSource);

			Invoke(iUpdateNumbersSource);
		}


		/// <summary>
		/// Casts the cell to decimal, so the value column must hold decimals; any other type throws
		/// here.
		/// </summary>
		private void stringValueColumn_GetValue(object sender, GetValueEventArgs e)
		{
			decimal value = (decimal)e.Row[showNumbersDomain.NumberValueColumnName];

			e.Value = DecimalHelper.TrimDecimal(value);
		}


		/// <summary>
		/// Enter in the name box runs the same reload as the search button, using the text as the
		/// filter.
		/// </summary>
		private void nameFilterTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				LoadData();
			}
		}


		/// <summary>
		/// Disposes the designer container along with the form; the splash and the domains are not
		/// disposed here.
		/// </summary>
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
		/// <summary>
		/// Designer-built layout: it creates the controls, sets positions and anchors, builds the
		/// six-item context menu, and wires every click, key, resize and load handler that the rest
		/// of the class relies on.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumbersForm));
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.modifyButton = new System.Windows.Forms.Button();
			this.restoreButton = new System.Windows.Forms.Button();
			this.showHideDeletedButton = new System.Windows.Forms.Button();
			this.deleteButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.numbersDataGrid = new System.Windows.Forms.DataGrid();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.addMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteMenuItem = new System.Windows.Forms.MenuItem();
			this.modifyMenuItem = new System.Windows.Forms.MenuItem();
			this.separatorMenuItem = new System.Windows.Forms.MenuItem();
			this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
			this.restoreMenuItem = new System.Windows.Forms.MenuItem();
			this.infoQuantityPanel = new System.Windows.Forms.Panel();
			this.tbTotalQuantity = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tbLoadedRecords = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lookForButton = new System.Windows.Forms.Button();
			this.codeLabel = new System.Windows.Forms.Label();
			this.tbNumberName = new System.Windows.Forms.TextBox();
			this.actionGroupBox.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numbersDataGrid)).BeginInit();
			this.infoQuantityPanel.SuspendLayout();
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
			this.actionGroupBox.Location = new System.Drawing.Point(4, 465);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(745, 56);
			this.actionGroupBox.TabIndex = 5;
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
			this.restoreButton.Location = new System.Drawing.Point(637, 21);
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
			this.showHideDeletedButton.Location = new System.Drawing.Point(503, 21);
			this.showHideDeletedButton.Name = "showHideDeletedButton";
			this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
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
			this.infoGroupBox.Controls.Add(this.numbersDataGrid);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 1);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(745, 431);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// numbersDataGrid
			// 
			this.numbersDataGrid.CaptionVisible = false;
			this.numbersDataGrid.DataMember = "";
			this.numbersDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.numbersDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.numbersDataGrid.Location = new System.Drawing.Point(3, 16);
			this.numbersDataGrid.Name = "numbersDataGrid";
			this.numbersDataGrid.Size = new System.Drawing.Size(739, 412);
			this.numbersDataGrid.TabIndex = 0;
			this.numbersDataGrid.Resize += new System.EventHandler(this.numbersDataGrid_Resize);
			this.numbersDataGrid.DoubleClick += new System.EventHandler(this.numbersDataGrid_DoubleClick);
			this.numbersDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.numbersDataGrid_MouseDown);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.addMenuItem,
																						this.deleteMenuItem,
																						this.modifyMenuItem,
																						this.separatorMenuItem,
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
			// separatorMenuItem
			// 
			this.separatorMenuItem.Index = 3;
			this.separatorMenuItem.Text = "-";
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
			// infoQuantityPanel
			// 
			this.infoQuantityPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.infoQuantityPanel.Controls.Add(this.tbTotalQuantity);
			this.infoQuantityPanel.Controls.Add(this.label3);
			this.infoQuantityPanel.Controls.Add(this.label1);
			this.infoQuantityPanel.Controls.Add(this.tbLoadedRecords);
			this.infoQuantityPanel.Controls.Add(this.label2);
			this.infoQuantityPanel.Location = new System.Drawing.Point(317, 435);
			this.infoQuantityPanel.Name = "infoQuantityPanel";
			this.infoQuantityPanel.Size = new System.Drawing.Size(429, 32);
			this.infoQuantityPanel.TabIndex = 4;
			this.infoQuantityPanel.Visible = false;
			// 
			// tbTotalQuantity
			// 
			this.tbTotalQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTotalQuantity.Enabled = false;
			this.tbTotalQuantity.Location = new System.Drawing.Point(270, 6);
			this.tbTotalQuantity.Name = "tbTotalQuantity";
			this.tbTotalQuantity.Size = new System.Drawing.Size(88, 20);
			this.tbTotalQuantity.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.Red;
			this.label3.Location = new System.Drawing.Point(362, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(75, 17);
			this.label3.TabIndex = 4;
			this.label3.Text = "доступных";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(12, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(78, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Выведенно";
			// 
			// tbLoadedRecords
			// 
			this.tbLoadedRecords.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.tbLoadedRecords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbLoadedRecords.Enabled = false;
			this.tbLoadedRecords.Location = new System.Drawing.Point(94, 6);
			this.tbLoadedRecords.MaxLength = 8;
			this.tbLoadedRecords.Name = "tbLoadedRecords";
			this.tbLoadedRecords.Size = new System.Drawing.Size(88, 20);
			this.tbLoadedRecords.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.Red;
			this.label2.Location = new System.Drawing.Point(185, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(82, 17);
			this.label2.TabIndex = 2;
			this.label2.Text = "констант из ";
			// 
			// lookForButton
			// 
			this.lookForButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lookForButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lookForButton.Location = new System.Drawing.Point(239, 438);
			this.lookForButton.Name = "lookForButton";
			this.lookForButton.Size = new System.Drawing.Size(72, 27);
			this.lookForButton.TabIndex = 3;
			this.lookForButton.Text = "Искать";
			this.lookForButton.Click += new System.EventHandler(this.lookForButton_Click);
			// 
			// codeLabel
			// 
			this.codeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.codeLabel.Location = new System.Drawing.Point(4, 443);
			this.codeLabel.Name = "codeLabel";
			this.codeLabel.Size = new System.Drawing.Size(108, 19);
			this.codeLabel.TabIndex = 2;
			this.codeLabel.Text = "Имя константы:";
			// 
			// tbNumberName
			// 
			this.tbNumberName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.tbNumberName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbNumberName.Location = new System.Drawing.Point(118, 441);
			this.tbNumberName.MaxLength = 50;
			this.tbNumberName.Name = "tbNumberName";
			this.tbNumberName.Size = new System.Drawing.Size(116, 20);
			this.tbNumberName.TabIndex = 1;
			this.tbNumberName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nameFilterTextBox_KeyDown);
			// 
			// NumbersForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(753, 525);
			this.Controls.Add(this.infoQuantityPanel);
			this.Controls.Add(this.lookForButton);
			this.Controls.Add(this.codeLabel);
			this.Controls.Add(this.tbNumberName);
			this.Controls.Add(this.actionGroupBox);
			this.Controls.Add(this.infoGroupBox);
			this.DoubleBuffered = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(726, 295);
			this.Name = "NumbersForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Числовые константы";
			this.Load += new System.EventHandler(this.NumbersForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NumbersForm_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NumbersForm_KeyDown);
			this.actionGroupBox.ResumeLayout(false);
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numbersDataGrid)).EndInit();
			this.infoQuantityPanel.ResumeLayout(false);
			this.infoQuantityPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
