/*
 * A modal WinForms dialog that lists stored binary records filtered by name, previews the selected
 * record as an image, and hands the chosen record's fields back to the caller. ChooseBinaryData
 * shows the dialog. The Load event and the search controls start _LoadData on a worker thread. The
 * domain's start and finish events are marshalled back to the UI thread to unbind and rebind the
 * grid. The binding's CurrentChanged event keeps the preview in step with the selection, and
 * ReturnValue fills binaryDataInfo and closes the dialog with OK.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using QuaneRen.Globals;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class ChooseBinaryDataForm : Form
	{
		//------------------------------------------------------------------------
		private IChooseBinaryDataFormDomain					mainDomain;
		private IChooseBinaryDataFormBinaryDataDomain		binaryDatasDomain;
		private IChooseBinaryDataFormShowBinaryDataDomain	showBinaryDatasDomain;
		/// <summary>
		/// Set only by ReturnValue, so it stays null until a row is actually chosen, and a
		/// cancelled first use hands null to the caller of ChooseBinaryData.
		/// </summary>
		private BinaryDataInfo								binaryDataInfo;
		//------------------------------------------------------------------------
		private Splash										splash;
		//------------------------------------------------------------------------
		private readonly ImageConverter imageConverter;
		//------------------------------------------------------------------------
		//------------------------------------------------------------------------
		private System.ComponentModel.IContainer			components;
		//------------------------------------------------------------------------


		#region UI
		//------------------------------------------------------------------------
		//------------------------------------------------------------------------
		private System.Windows.Forms.GroupBox			infoGroupBox;
		private System.Windows.Forms.DataGrid			binaryDatasDataGrid;
		private System.Windows.Forms.GroupBox			filterGroupBox;
		private System.Windows.Forms.TextBox			tbBinaryDataName;
		private System.Windows.Forms.Panel				quantityInfoPanel;
		private System.Windows.Forms.TextBox			tbTotalQuantity;
		private System.Windows.Forms.Label				label4;
		private System.Windows.Forms.Label				label5;
		private System.Windows.Forms.TextBox			tbLoadedRecords;
		private System.Windows.Forms.Label				label6;
		private System.Windows.Forms.Label				clntNamelabel;
		private System.Windows.Forms.Button			lookForButton;
		private System.Windows.Forms.GroupBox			actionGroupBox;
		private System.Windows.Forms.Button			cancelButton;
		private System.Windows.Forms.Button			okButton;
		private System.Windows.Forms.PictureBox lblPicture;
		#endregion

		//========================================================================
		public ChooseBinaryDataForm( IChooseBinaryDataFormDomain mainDomain )
		{
			// Must run first, because the field setup below and TuneDataGrid read the
			// designer-created controls, such as the grid's width.
			InitializeComponent();

			this.mainDomain             = mainDomain;
			this.binaryDatasDomain       = mainDomain.IBinaryDataDomain;

			// These subscriptions are removed again in the FormClosing handler with fresh
			// delegates, which works because delegate equality compares target and method.
			this.binaryDatasDomain.SourceUpdatingWasStarted += new MethodInvoker( binaryDatasDomain_SourceUpdatingWasStarted );
			this.binaryDatasDomain.SourceUpdatingWasFinished += new MethodInvoker( binaryDatasDomain_SourceUpdatingWasFinished );
			this.binaryDatasDomain.NeedToUpdateDBOperationInformation  += new InfoEventHandler( this.binaryDatasDomain_NeedToUpdateDBOperationInformation );

			this.showBinaryDatasDomain   = this.binaryDatasDomain.IShowDomain;

			this.imageConverter = new ImageConverter();
			this.splash = new Splash( this );

			// Called after showBinaryDatasDomain is assigned, because TuneDataGrid reads the
			// column name and the Source table name from it.
			TuneDataGrid();
		}
		//========================================================================
		public DialogResult ChooseBinaryData( out BinaryDataInfo binaryDataInfo )
		{
			// ShowDialog blocks until DialogResult is set by ReturnValue, by cancelButton_Click,
			// or by closing the window; only then is the out value copied.
			DialogResult dr = this.ShowDialog();
			binaryDataInfo = this.binaryDataInfo;
			return dr;
		}
		//========================================================================
		private void ProcessBeginningUpdatingBinaryDatasSource()
		{
			// Unbinds the grid so that it does not read the table while the domain refills it; the
			// finish event rebinds it.
			binaryDatasDataGrid.DataSource = null;
		}
		//========================================================================
		private void ProcessEndingUpdatingBinaryDatasSource()
		{
			System.Data.DataTable dt = showBinaryDatasDomain.Source;
			binaryDatasDataGrid.DataSource = dt;
			// The CurrencyManager for the table tracks the grid's current row, and its
			// CurrentChanged event drives the preview as the selection moves.
			System.Windows.Forms.CurrencyManager currencyManager = (CurrencyManager)this.BindingContext[binaryDatasDataGrid.DataSource];
			currencyManager.CurrentChanged += new EventHandler( currencyManager_CurrentChanged );
			// Covers the row that is current right after binding, so the preview does not wait for
			// the selection to move.
			this.UpdatePicture();
			// With zero rows loaded the OK button is disabled, so a choice can only be confirmed
			// when the list is not empty.
			okButton.Enabled = dt.Rows.Count > 0;
		}
		//========================================================================
		private void UpdatePicture()
		{
			CurrencyManager currencyManager = (CurrencyManager)this.BindingContext[binaryDatasDataGrid.DataSource];
			// Position is -1 when the list has no rows, and in that case nothing here runs.
			if( currencyManager.Position >= 0 )
			{
				System.Data.DataRow row = ((System.Data.DataRowView)currencyManager.Current).Row;
				if( row.IsNull( showBinaryDatasDomain.BinaryDataValueColumnName ) )
				{
					lblPicture.BackgroundImage = null;
					return;
				}
				Image img;
				// Bytes that the converter rejects with ArgumentException are logged and clear the
				// preview; other exception types are not caught here.
				try
				{
					img = imageConverter.BytesToImage( (byte[])( row[ showBinaryDatasDomain.BinaryDataValueColumnName ] ) );
				}
				catch( ArgumentException ex )
				{
					Log.Write( ex, this );
					lblPicture.BackgroundImage = null;
					return;
				}

				// The image is scaled down only when it is too big for the 203x226 box. A 400x300
				// image exceeds both limits and uses Zoom, while a 100x80 image is centred at its
				// own size.
				if( img.Height > lblPicture.Height || img.Width > lblPicture.Width )
				{ lblPicture.BackgroundImageLayout = ImageLayout.Zoom; }
				else
				{ lblPicture.BackgroundImageLayout = ImageLayout.Center; }

				lblPicture.BackgroundImage = img;
			}
		}
		//========================================================================
		private void currencyManager_CurrentChanged(object sender, EventArgs e)
		{
			UpdatePicture();
		}
		//========================================================================
		private void LoadData()
		{
			MethodInvoker loadData = new MethodInvoker( this._LoadData );
			// BeginInvoke runs _LoadData on a thread-pool thread so the dialog stays responsive;
			// no callback is given because _LoadData handles its own exceptions.
			loadData.BeginInvoke( null, null );
		}
		//========================================================================
		private void _LoadData()
		{
			try
			{
				splash.Show();
				// This method runs on a worker thread, so the filter text is read through
				// ControlHelper rather than directly from the text box.
				string clntName = ControlHelper.GetPropertyValue<string, TextBox>( tbBinaryDataName, "Text" );
				// The profile's RECORDSTOLOAD number caps how many rows a single search loads.
				int loaddatarecords = SAManagerProfile.GetInstance().Numbers[ ApplicationNumbers.RECORDSTOLOAD ];
				int DiscountCardsRowsCount;
				DiscountCardsRowsCount = this.showBinaryDatasDomain.LoadData( loaddatarecords, false, clntName );

				int totalDiscountCardsCount = binaryDatasDomain.GetQuantityOfBinaryDataRecords( false, clntName );

				// The panel appears only when the cap cut the result short. For example, with a
				// cap of 100 and 250 matches it shows 100 and 250; with 40 matches and 40 loaded
				// it is hidden.
				if( DiscountCardsRowsCount < totalDiscountCardsCount )
				{
					ControlHelper.SetPropertyValue<TextBox, string>( tbLoadedRecords, "Text", DiscountCardsRowsCount.ToString() );
					ControlHelper.SetPropertyValue<TextBox, string>( tbTotalQuantity, "Text", totalDiscountCardsCount.ToString() );
					this.ShowQuantityInfoPanel();
				}
				else
				{
					this.HideQuantityInfoPanel();
				}
			}
			catch( Exception ex )
			{
				// The splash is hidden before the error box is shown so that it does not cover the
				// message; the finally block hides it again harmlessly.
				splash.Hide();
				SAMessage.ShowAndLogApplicationError( this, ex );
			}
			finally
			{
				splash.Hide();
			}
		}
		//========================================================================
		private void TuneDataGrid()
		{
			DataGridTableStyle tableStyle = new DataGridTableStyle();

			SaManagerColoredTextBoxColumn residualColumn = new SaManagerColoredTextBoxColumn();
			residualColumn.HeaderText = UIResourceManager.GetString( 8101 );
			residualColumn.MappingName = showBinaryDatasDomain.BinaryDataNameColumnName;
			// The single column fills the grid minus the scroll bar and a small margin. For
			// example, a 216-pixel grid with a 17-pixel scroll bar gives a 195-pixel column.
			residualColumn.Width = binaryDatasDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
			residualColumn.ShowSelect = true;
			tableStyle.GridColumnStyles.Add( residualColumn );

			// DataGrid applies a table style only when its MappingName equals the bound
			// DataTable's TableName.
			tableStyle.MappingName = showBinaryDatasDomain.Source.TableName;
			tableStyle.GridLineColor = Color.Black;
			tableStyle.AllowSorting = true;
			tableStyle.RowHeadersVisible = false;

			binaryDatasDataGrid.TableStyles.Clear();
			binaryDatasDataGrid.ReadOnly = true;
			binaryDatasDataGrid.CaptionVisible = false;
			binaryDatasDataGrid.TableStyles.Add( tableStyle );
		}
		//========================================================================
		private delegate int Int32Delegate();
		//========================================================================
		private delegate void SetQuantityDelegate( int quantity );
		//========================================================================
		private delegate string StringDelegate();
		//========================================================================
		private void ShowQuantityInfoPanel()
		{
			// The caller is _LoadData on a worker thread, so the panel change is marshalled to the
			// UI thread with a blocking Invoke.
			if( this.InvokeRequired )
			{
				MethodInvoker mi = new MethodInvoker( this._ShowQuantityInfoPanel );
				this.Invoke( mi );
			}
			else
			{
				this._ShowQuantityInfoPanel();
			}
		}
		//========================================================================
		private void _ShowQuantityInfoPanel()
		{
			// The visibility check keeps repeated calls from growing the form twice. Showing the
			// 29-pixel panel adds 29 to the height, and the hide path subtracts the same amount.
			if( !quantityInfoPanel.Visible )
			{
				quantityInfoPanel.Visible = true; 
				this.Height += quantityInfoPanel.Height;
			}
		}
		//========================================================================
		private void HideQuantityInfoPanel()
		{
			if( this.InvokeRequired )
			{
				MethodInvoker mi = new MethodInvoker( this._HideQuantityInfoPanel );
				this.Invoke( mi );
			}
			else
			{
				this._HideQuantityInfoPanel();
			}
		}
		//========================================================================
		private void _HideQuantityInfoPanel()
		{
			if( quantityInfoPanel.Visible )
			{
				quantityInfoPanel.Visible = false;
				this.Height -= quantityInfoPanel.Height;
			}
		}
		//========================================================================
		private System.Data.DataRow GetCyrrentBinaryDataRow()
		{
			// Uses the Source table itself as the binding key, which is the object bound to the
			// grid, so it reads the same current row the user selected.
			System.Windows.Forms.CurrencyManager currencyManager = (CurrencyManager)this.BindingContext[ showBinaryDatasDomain.Source ];
			if( currencyManager == null || currencyManager.Position == -1 )
			{ return null; }
			return ((System.Data.DataRowView)currencyManager.Current).Row;
		}
		//========================================================================
		private void ReturnValue()
		{
			System.Data.DataRow discountCardRow = GetCyrrentBinaryDataRow();
			// With no current row the user gets an information message and the dialog stays open.
			if( discountCardRow == null )
			{
				string message = UIResourceManager.GetString( 8102 );
				SAMessage.ShowInformation( this, message );
				return;
			}

			this.binaryDataInfo = new BinaryDataInfo();
			this.binaryDataInfo.RecordWasFound = true;
			this.binaryDataInfo.BinaryDataId = (int)discountCardRow[ showBinaryDatasDomain.BinaryDataIdColumnName ];
			this.binaryDataInfo.BinaryDataValue = (byte[])(discountCardRow[ showBinaryDatasDomain.BinaryDataValueColumnName ]);
			this.binaryDataInfo.BinaryDataName = (string)discountCardRow[ showBinaryDatasDomain.BinaryDataNameColumnName ];			
			// Delflag is true only when the stored short equals 1; any other value maps to false.
			this.binaryDataInfo.Delflag = (short)discountCardRow[ showBinaryDatasDomain.BinaryDataDelflagColumnName ] == 1 ? true : false;
			// Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
			this.DialogResult = DialogResult.OK;
		}
		//========================================================================
		
		#region Event handling
		//========================================================================
		private void ChooseBinaryDataForm_Load(object sender, System.EventArgs e)
		{
			LoadData();
		}
		//========================================================================
		private void ChooseBinaryDataForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			this.binaryDatasDomain.SourceUpdatingWasStarted -= new MethodInvoker( binaryDatasDomain_SourceUpdatingWasStarted );
			this.binaryDatasDomain.SourceUpdatingWasFinished -= new MethodInvoker( binaryDatasDomain_SourceUpdatingWasFinished );
			this.binaryDatasDomain.NeedToUpdateDBOperationInformation  -= new InfoEventHandler( this.binaryDatasDomain_NeedToUpdateDBOperationInformation );
			this.mainDomain.Clear();
			this.imageConverter.ReleaseAllResources();
		}
		//========================================================================
		private void binaryDatasDataGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid grid = (DataGrid)sender;
			// HitTest returns -1 for clicks outside any row, such as on the header or empty space.
			// Otherwise the clicked row becomes current on mouse-down, so a following double-click
			// returns that row.
			int rn = grid.HitTest( e.X, e.Y ).Row;
			if( rn != -1 )
			{
				grid.CurrentRowIndex = rn;
			}
		}
		//========================================================================
		private void binaryDatasDataGrid_DoubleClick(object sender, System.EventArgs e)
		{
			ReturnValue();
		}
		//========================================================================
		private void binaryDatasDataGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in the grid confirms the current row, just like a double-click or the OK
			// button.
			if( e.KeyCode == Keys.Return )
			{
				ReturnValue();
			}		
		}
		//========================================================================
		private void lookForButton_Click(object sender, System.EventArgs e)
		{
			LoadData();
		}
		//========================================================================
		private void okButton_Click(object sender, System.EventArgs e)
		{
			ReturnValue();
		}
		//========================================================================
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// The designer also gives this button DialogResult.Cancel and makes it the form's
			// CancelButton, so Escape cancels the dialog in the same way.
			this.DialogResult = DialogResult.Cancel;
		}
		//========================================================================
		private void binaryDatasDomain_SourceUpdatingWasStarted()
		{
			MethodInvoker mi = new MethodInvoker( this.ProcessBeginningUpdatingBinaryDatasSource );
			// The domain may raise this from the worker thread running _LoadData; Invoke moves the
			// grid work onto the UI thread and waits for it.
			this.Invoke( mi );
		}
		//========================================================================
		private void binaryDatasDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker mi = new MethodInvoker( this.ProcessEndingUpdatingBinaryDatasSource );
			this.Invoke( mi );
		}
		//========================================================================
		private void binaryDatasDomain_NeedToUpdateDBOperationInformation( object sender, InfoEventArgs info )
		{
			splash.SetText( info.message );
		}
		//========================================================================
		private void binaryDataValueColumn_GetValue(object sender, GetValueEventArgs e)
		{
			decimal price = (decimal)e.Row[ this.showBinaryDatasDomain.BinaryDataValueColumnName ];
			e.Value = DecimalHelper.TrimDecimal( price );
		}
		//========================================================================
		private void quantityRecordsToLoadTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if( e.KeyCode == Keys.Return )
			{
				LoadData();
			}
		}
		//========================================================================
		private void binaryDataNameTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if( e.KeyCode == Keys.Return )
			{
				LoadData();
			}
		}
		//========================================================================
		private void quantityRecordsToLoadTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Marks as handled, and so drops, any typed character that is neither a digit nor a
			// control key such as Backspace, so the box accepts only whole numbers.
			e.Handled = !Char.IsDigit( e.KeyChar ) && !Char.IsControl( e.KeyChar );
		}
		//------------------------------------------------------------------------
		#endregion

		#region Component Designer generated code
		//========================================================================
		/// <summary>
		/// Clean up any resources being used.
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

		//========================================================================
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.lblPicture = new System.Windows.Forms.PictureBox();
			this.binaryDatasDataGrid = new System.Windows.Forms.DataGrid();
			this.filterGroupBox = new System.Windows.Forms.GroupBox();
			this.tbBinaryDataName = new System.Windows.Forms.TextBox();
			this.quantityInfoPanel = new System.Windows.Forms.Panel();
			this.tbTotalQuantity = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tbLoadedRecords = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.clntNamelabel = new System.Windows.Forms.Label();
			this.lookForButton = new System.Windows.Forms.Button();
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lblPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.binaryDatasDataGrid)).BeginInit();
			this.filterGroupBox.SuspendLayout();
			this.quantityInfoPanel.SuspendLayout();
			this.actionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.infoGroupBox.Controls.Add(this.lblPicture);
			this.infoGroupBox.Controls.Add(this.binaryDatasDataGrid);
			this.infoGroupBox.Location = new System.Drawing.Point(3, -1);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(435, 248);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// lblPicture
			// 
			this.lblPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.lblPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblPicture.Location = new System.Drawing.Point(223, 16);
			this.lblPicture.Name = "lblPicture";
			this.lblPicture.Size = new System.Drawing.Size(203, 226);
			this.lblPicture.TabIndex = 22;
			this.lblPicture.TabStop = false;
			// 
			// binaryDatasDataGrid
			// 
			this.binaryDatasDataGrid.AllowNavigation = false;
			this.binaryDatasDataGrid.DataMember = "";
			this.binaryDatasDataGrid.Dock = System.Windows.Forms.DockStyle.Left;
			this.binaryDatasDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.binaryDatasDataGrid.Location = new System.Drawing.Point(3, 16);
			this.binaryDatasDataGrid.Name = "binaryDatasDataGrid";
			this.binaryDatasDataGrid.Size = new System.Drawing.Size(216, 229);
			this.binaryDatasDataGrid.TabIndex = 0;
			this.binaryDatasDataGrid.DoubleClick += new System.EventHandler(this.binaryDatasDataGrid_DoubleClick);
			this.binaryDatasDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.binaryDatasDataGrid_MouseDown);
			this.binaryDatasDataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.binaryDatasDataGrid_KeyDown);
			// 
			// filterGroupBox
			// 
			this.filterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.filterGroupBox.Controls.Add(this.tbBinaryDataName);
			this.filterGroupBox.Controls.Add(this.quantityInfoPanel);
			this.filterGroupBox.Controls.Add(this.clntNamelabel);
			this.filterGroupBox.Controls.Add(this.lookForButton);
			this.filterGroupBox.Location = new System.Drawing.Point(6, 247);
			this.filterGroupBox.Name = "filterGroupBox";
			this.filterGroupBox.Size = new System.Drawing.Size(432, 87);
			this.filterGroupBox.TabIndex = 1;
			this.filterGroupBox.TabStop = false;
			this.filterGroupBox.Text = "Фильтр";
			// 
			// tbBinaryDataName
			// 
			this.tbBinaryDataName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbBinaryDataName.Location = new System.Drawing.Point(93, 19);
			this.tbBinaryDataName.Name = "tbBinaryDataName";
			this.tbBinaryDataName.Size = new System.Drawing.Size(232, 20);
			this.tbBinaryDataName.TabIndex = 1;
			this.tbBinaryDataName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.binaryDataNameTextBox_KeyDown);
			// 
			// quantityInfoPanel
			// 
			this.quantityInfoPanel.Controls.Add(this.tbTotalQuantity);
			this.quantityInfoPanel.Controls.Add(this.label4);
			this.quantityInfoPanel.Controls.Add(this.label5);
			this.quantityInfoPanel.Controls.Add(this.tbLoadedRecords);
			this.quantityInfoPanel.Controls.Add(this.label6);
			this.quantityInfoPanel.Location = new System.Drawing.Point(4, 51);
			this.quantityInfoPanel.Name = "quantityInfoPanel";
			this.quantityInfoPanel.Size = new System.Drawing.Size(422, 29);
			this.quantityInfoPanel.TabIndex = 3;
			// 
			// tbTotalQuantity
			// 
			this.tbTotalQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTotalQuantity.Enabled = false;
			this.tbTotalQuantity.Location = new System.Drawing.Point(256, 5);
			this.tbTotalQuantity.Name = "tbTotalQuantity";
			this.tbTotalQuantity.Size = new System.Drawing.Size(78, 20);
			this.tbTotalQuantity.TabIndex = 3;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.Red;
			this.label4.Location = new System.Drawing.Point(343, 6);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(70, 17);
			this.label4.TabIndex = 4;
			this.label4.Text = "доступных";
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.Color.Red;
			this.label5.Location = new System.Drawing.Point(7, 6);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(76, 19);
			this.label5.TabIndex = 0;
			this.label5.Text = "Выведенно";
			// 
			// tbLoadedRecords
			// 
			this.tbLoadedRecords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbLoadedRecords.Enabled = false;
			this.tbLoadedRecords.Location = new System.Drawing.Point(98, 5);
			this.tbLoadedRecords.MaxLength = 8;
			this.tbLoadedRecords.Name = "tbLoadedRecords";
			this.tbLoadedRecords.Size = new System.Drawing.Size(70, 20);
			this.tbLoadedRecords.TabIndex = 1;
			this.tbLoadedRecords.KeyDown += new System.Windows.Forms.KeyEventHandler(this.quantityRecordsToLoadTextBox_KeyDown);
			this.tbLoadedRecords.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.quantityRecordsToLoadTextBox_KeyPress);
			// 
			// label6
			// 
			this.label6.ForeColor = System.Drawing.Color.Red;
			this.label6.Location = new System.Drawing.Point(173, 5);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(77, 19);
			this.label6.TabIndex = 2;
			this.label6.Text = "констант из ";
			// 
			// clntNamelabel
			// 
			this.clntNamelabel.Location = new System.Drawing.Point(6, 14);
			this.clntNamelabel.Name = "clntNamelabel";
			this.clntNamelabel.Size = new System.Drawing.Size(81, 34);
			this.clntNamelabel.TabIndex = 0;
			this.clntNamelabel.Text = "Имя константы:";
			// 
			// lookForButton
			// 
			this.lookForButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lookForButton.Location = new System.Drawing.Point(339, 11);
			this.lookForButton.Name = "lookForButton";
			this.lookForButton.Size = new System.Drawing.Size(72, 34);
			this.lookForButton.TabIndex = 2;
			this.lookForButton.Text = "Искать";
			this.lookForButton.Click += new System.EventHandler(this.lookForButton_Click);
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.actionGroupBox.Controls.Add(this.cancelButton);
			this.actionGroupBox.Controls.Add(this.okButton);
			this.actionGroupBox.Location = new System.Drawing.Point(3, 340);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(418, 51);
			this.actionGroupBox.TabIndex = 2;
			this.actionGroupBox.TabStop = false;
			this.actionGroupBox.Text = "Действия";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Location = new System.Drawing.Point(316, 15);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(88, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отменить";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.okButton.Location = new System.Drawing.Point(223, 15);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Выбрать";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// ChooseBinaryDataForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(441, 395);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.filterGroupBox);
			this.Controls.Add(this.actionGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseBinaryDataForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Выбор бинарной константы";
			this.Load += new System.EventHandler(this.ChooseBinaryDataForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChooseBinaryDataForm_FormClosing);
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.lblPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.binaryDatasDataGrid)).EndInit();
			this.filterGroupBox.ResumeLayout(false);
			this.filterGroupBox.PerformLayout();
			this.quantityInfoPanel.ResumeLayout(false);
			this.quantityInfoPanel.PerformLayout();
			this.actionGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
