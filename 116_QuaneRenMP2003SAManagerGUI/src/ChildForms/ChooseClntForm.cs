/*
 * Modal dialog that lets the user pick one client from a grid filtered by a name prefix. Loading
 * runs on a worker thread: it builds a row filter, asks the show domain to load a capped number of
 * rows, counts every match, and shows or hides an "N of M" panel. The client domain raises start
 * and finish events around each reload, and the form marshals them to the UI thread to detach and
 * rebind the grid. GetClntId and GetClntInfo show the dialog and hand back the chosen id and name
 * only on OK. Closing unsubscribes those events and clears the main domain.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using QuaneRen.MP2003.SAManager.Domain;

	public class ChooseClntForm : System.Windows.Forms.Form
	{
		#region Designer fields ******************************************************
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.DataGrid clntDataGrid;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.GroupBox filterGroupBox;
		private System.Windows.Forms.TextBox tbTotalQuantity;
		private System.Windows.Forms.TextBox tbLoadedRecords;
		private System.Windows.Forms.Label clntNamelabel;
		private System.Windows.Forms.Button lookForButton;
		private System.Windows.Forms.Panel filterInfoPanel;
		private System.Windows.Forms.TextBox tbClntName;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion // Designer fields **************************************************

		private IChooseClntFormDomain mainDomain = null;

		private IChooseClntFormClntDomain clntDomain = null;
		private IChooseClntFormShowClntDomain showClntDomain = null;

		/// <summary>
		/// Stays -1 until ReturnData records a valid selection; GetClntId returns it only when the
		/// result is OK.
		/// </summary>
		private int currentClntId = -1;
		private string currentClntName = null;

		private Splash splash = null;


		public ChooseClntForm( Form owner, IChooseClntFormDomain mainDomain )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Owner = owner;
			this.ShowInTaskbar = false;
			// Positions the dialog 30 pixels right of and below the owner's client origin, so the
			// owner must not be null.
			this.Location = this.Owner.PointToScreen( new Point( 30, 30 ) );
			this.splash = new Splash( this );

			this.mainDomain = mainDomain;

			this.clntDomain = mainDomain.IClntDomain;
			// These three subscriptions are removed again in ChooseClntForm_Closing; the handlers
			// use Invoke because the domain can raise them during a background load.
			this.clntDomain.SourceUpdatingWasStarted += new MethodInvoker( clntDomain_SourceUpdatingWasStarted );
			this.clntDomain.SourceUpdatingWasFinished +=new MethodInvoker( clntDomain_SourceUpdatingWasFinished ) ;
			this.clntDomain.NeedToUpdateDBOperationInformation +=new InfoEventHandler( clntDomain_NeedToUpdateDBOperationInformation );
			this.showClntDomain = this.clntDomain.IShowDomain;

			// The designer leaves the panel visible, so this hides it and shrinks the form by the
			// panel's height before the first load.
			this.HideFilterInfoPanel();
			this.InitialiseDataGrid();
		}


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


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.filterGroupBox = new System.Windows.Forms.GroupBox();
			this.tbClntName = new System.Windows.Forms.TextBox();
			this.filterInfoPanel = new System.Windows.Forms.Panel();
			this.tbTotalQuantity = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tbLoadedRecords = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.clntNamelabel = new System.Windows.Forms.Label();
			this.lookForButton = new System.Windows.Forms.Button();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.clntDataGrid = new System.Windows.Forms.DataGrid();
			this.actionGroupBox.SuspendLayout();
			this.filterGroupBox.SuspendLayout();
			this.filterInfoPanel.SuspendLayout();
			this.infoGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.clntDataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.actionGroupBox.Controls.Add(this.cancelButton);
			this.actionGroupBox.Controls.Add(this.okButton);
			this.actionGroupBox.Location = new System.Drawing.Point(4, 341);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size(418, 56);
			this.actionGroupBox.TabIndex = 2;
			this.actionGroupBox.TabStop = false;
			this.actionGroupBox.Text = "Действия";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.Location = new System.Drawing.Point(316, 20);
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
			this.okButton.Location = new System.Drawing.Point(223, 20);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(88, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Выбрать";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// filterGroupBox
			// 
			this.filterGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.filterGroupBox.Controls.Add(this.tbClntName);
			this.filterGroupBox.Controls.Add(this.filterInfoPanel);
			this.filterGroupBox.Controls.Add(this.clntNamelabel);
			this.filterGroupBox.Controls.Add(this.lookForButton);
			this.filterGroupBox.Location = new System.Drawing.Point(7, 248);
			this.filterGroupBox.Name = "filterGroupBox";
			this.filterGroupBox.Size = new System.Drawing.Size(442, 92);
			this.filterGroupBox.TabIndex = 1;
			this.filterGroupBox.TabStop = false;
			this.filterGroupBox.Text = "Фильтр";
			// 
			// tbClntName
			// 
			this.tbClntName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbClntName.Location = new System.Drawing.Point(90, 21);
			this.tbClntName.Name = "tbClntName";
			this.tbClntName.Size = new System.Drawing.Size(246, 20);
			this.tbClntName.TabIndex = 1;
			this.tbClntName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.clntNameTextBox_KeyDown);
			// 
			// filterInfoPanel
			// 
			this.filterInfoPanel.Controls.Add(this.tbTotalQuantity);
			this.filterInfoPanel.Controls.Add(this.label4);
			this.filterInfoPanel.Controls.Add(this.label5);
			this.filterInfoPanel.Controls.Add(this.tbLoadedRecords);
			this.filterInfoPanel.Controls.Add(this.label6);
			this.filterInfoPanel.Location = new System.Drawing.Point(3, 54);
			this.filterInfoPanel.Name = "filterInfoPanel";
			this.filterInfoPanel.Size = new System.Drawing.Size(431, 29);
			this.filterInfoPanel.TabIndex = 3;
			// 
			// tbTotalQuantity
			// 
			this.tbTotalQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTotalQuantity.Enabled = false;
			this.tbTotalQuantity.Location = new System.Drawing.Point(257, 4);
			this.tbTotalQuantity.Name = "tbTotalQuantity";
			this.tbTotalQuantity.Size = new System.Drawing.Size(80, 20);
			this.tbTotalQuantity.TabIndex = 3;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.Red;
			this.label4.Location = new System.Drawing.Point(344, 4);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(68, 18);
			this.label4.TabIndex = 4;
			this.label4.Text = "доступных";
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.Color.Red;
			this.label5.Location = new System.Drawing.Point(8, 4);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(79, 18);
			this.label5.TabIndex = 0;
			this.label5.Text = "Выведенно";
			// 
			// tbLoadedRecords
			// 
			this.tbLoadedRecords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbLoadedRecords.Enabled = false;
			this.tbLoadedRecords.Location = new System.Drawing.Point(88, 4);
			this.tbLoadedRecords.MaxLength = 8;
			this.tbLoadedRecords.Name = "tbLoadedRecords";
			this.tbLoadedRecords.Size = new System.Drawing.Size(81, 20);
			this.tbLoadedRecords.TabIndex = 1;
			this.tbLoadedRecords.KeyDown += new System.Windows.Forms.KeyEventHandler(this.countTextBox_KeyDown);
			this.tbLoadedRecords.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.countTextBox_KeyPress);
			// 
			// label6
			// 
			this.label6.ForeColor = System.Drawing.Color.Red;
			this.label6.Location = new System.Drawing.Point(173, 4);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(84, 18);
			this.label6.TabIndex = 2;
			this.label6.Text = "клиентов из ";
			// 
			// clntNamelabel
			// 
			this.clntNamelabel.Location = new System.Drawing.Point(8, 14);
			this.clntNamelabel.Name = "clntNamelabel";
			this.clntNamelabel.Size = new System.Drawing.Size(76, 34);
			this.clntNamelabel.TabIndex = 0;
			this.clntNamelabel.Text = "Имя клиента:";
			// 
			// lookForButton
			// 
			this.lookForButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lookForButton.Location = new System.Drawing.Point(342, 11);
			this.lookForButton.Name = "lookForButton";
			this.lookForButton.Size = new System.Drawing.Size(72, 37);
			this.lookForButton.TabIndex = 2;
			this.lookForButton.Text = "Искать";
			this.lookForButton.Click += new System.EventHandler(this.lookForButton_Click);
			// 
			// infoGroupBox
			// 
			this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.infoGroupBox.Controls.Add(this.clntDataGrid);
			this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.Size = new System.Drawing.Size(445, 248);
			this.infoGroupBox.TabIndex = 0;
			this.infoGroupBox.TabStop = false;
			this.infoGroupBox.Text = "Информация";
			// 
			// clntDataGrid
			// 
			this.clntDataGrid.AllowNavigation = false;
			this.clntDataGrid.DataMember = "";
			this.clntDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clntDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.clntDataGrid.Location = new System.Drawing.Point(3, 16);
			this.clntDataGrid.Name = "clntDataGrid";
			this.clntDataGrid.Size = new System.Drawing.Size(439, 229);
			this.clntDataGrid.TabIndex = 0;
			this.clntDataGrid.DoubleClick += new System.EventHandler(this.clntDataGrid_DoubleClick);
			this.clntDataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.clntDataGrid_KeyDown);
			// 
			// ChooseClntForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(453, 402);
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.filterGroupBox);
			this.Controls.Add(this.actionGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChooseClntForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Выбор клиента";
			this.Load += new System.EventHandler(this.ChooseClntForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ChooseClntForm_Closing);
			this.actionGroupBox.ResumeLayout(false);
			this.filterGroupBox.ResumeLayout(false);
			this.filterGroupBox.PerformLayout();
			this.filterInfoPanel.ResumeLayout(false);
			this.filterInfoPanel.PerformLayout();
			this.infoGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.clntDataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		#region Private Members ******************************************************

		#region Type definitions *****************************************************
		private delegate void SetTextDelegate( string message );
		private delegate int Int32Delegate();
		private delegate String StringDelegate();

		#endregion // Type definitions ************************************************


		/// <summary>
		/// Detaches the grid while the domain rebuilds its source, so the grid does not read the
		/// table mid-update.
		/// </summary>
		private void ProcessBeginningUpdatingClntSource()
		{
			this.clntDataGrid.DataSource = null;
		}


		private void ProcessEndingUpdatingClntSource()
		{
			this.clntDataGrid.DataSource = this.showClntDomain.Source;
		}


		/// <summary>
		/// Called from _LoadData on a worker thread, so the panel change is marshalled to the UI
		/// thread when needed.
		/// </summary>
		private void ShowFilterInfoPanel()
		{
			if ( this.InvokeRequired )
			{
				MethodInvoker del = new MethodInvoker( _ShowFilterInfoPanel );
				this.Invoke( del );
			}
			else
			{
				_ShowFilterInfoPanel();
			}
		}


		private void _ShowFilterInfoPanel()
		{
			// The visibility check keeps the height change to a single step: showing twice grows
			// the form by the 29-pixel panel only once.
			if ( !this.filterInfoPanel.Visible ) 
			{
				this.filterInfoPanel.Visible = true;
				this.Height += this.filterInfoPanel.Height;
			}
		}


		private void HideFilterInfoPanel()
		{
			if ( this.InvokeRequired )
			{
				MethodInvoker del = new MethodInvoker( _HideFilterInfoPanel );
				this.Invoke( del );
			}
			else
			{
				_HideFilterInfoPanel();
			}
		}

		private void _HideFilterInfoPanel()
		{
			if ( this.filterInfoPanel.Visible )
			{
				this.filterInfoPanel.Visible = false;
				this.Height -= this.filterInfoPanel.Height;
			}
		}


		/// <summary>
		/// BeginInvoke runs _LoadData on a thread-pool thread so the dialog stays responsive;
		/// EndInvoke is not called, and _LoadData catches its own exceptions.
		/// </summary>
		private void LoadData()
		{
			MethodInvoker del = new MethodInvoker( this._LoadData );

			del.BeginInvoke( null, null );
		}


		private void _LoadData()
		{
			try
			{
				this.splash.Show();

				// The text is read through ControlHelper because this runs off the UI thread.
				string filter = ControlHelper.GetPropertyValue<string, TextBox >( this.tbClntName, "Text" );
				// Doubling single quotes keeps the text inside the filter's string literal, e.g.
				// O'Neil becomes O''Neil.
				filter = filter.Replace( "'", "''" );

				// Keeps rows whose delete-flag column is 0 and whose name starts with the typed
				// text, e.g. "Ab" gives "<flag> = 0 AND <name> LIKE 'Ab%' "; empty text matches
				// every name.
				filter = string.Format( "{0} = 0 AND {1} LIKE '{2}%' ", this.showClntDomain.ClntDelflagColumnName, this.showClntDomain.ClntNameColumnName, filter );
				// The row cap comes from the application profile.
				int loadedClnt = (int)SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.FiltredClnt];
				int numberOfRecords = this.showClntDomain.LoadData( loadedClnt, filter );
				int numberOfClntRecords = this.clntDomain.GetNumberOfClntRecords( filter );

				// If fewer rows were loaded than match, e.g. 100 of 250, the panel shows both
				// counts; otherwise it is hidden.
				if ( numberOfRecords < numberOfClntRecords )
				{
					ControlHelper.SetPropertyValue<TextBox, String>( this.tbLoadedRecords, "Text", numberOfRecords.ToString() );
					ControlHelper.SetPropertyValue<TextBox, String>( this.tbTotalQuantity, "Text", numberOfClntRecords.ToString() );
					this.ShowFilterInfoPanel();
				}
				else
				{
					this.HideFilterInfoPanel();
				}
				// Pauses 200 ms before the finally block hides the splash.
				System.Threading.Thread.Sleep( 200 );
			}
			catch( Exception ex )
			{
				// Hides the splash before the error message is shown.
				this.splash.Hide();
				SAMessage.ShowAndLogApplicationError( this, ex );
			}
			finally
			{
				this.splash.Hide();
			}
		}


		private int GetCurrentClntId()
		{
			// The CurrencyManager for the source tracks the grid's current row; a Position of -1
			// means no row is current, which yields the -1 sentinel.
			CurrencyManager clntsCurrencyManager = (CurrencyManager)this.BindingContext[ this.showClntDomain.Source ];

			if ( clntsCurrencyManager == null || clntsCurrencyManager.Position == -1 ) 
			{
				return -1;
			}

			DataRowView clntRow = (DataRowView)clntsCurrencyManager.Current;

			return ( ( clntRow != null ) ? Convert.ToInt32( clntRow[ this.showClntDomain.ClntIdColumnName ] ) : -1 );
		}


		private string GetCurrentClntName()
		{
			CurrencyManager clntsCurrencyManager = (CurrencyManager)this.BindingContext[ this.showClntDomain.Source ];

			if ( clntsCurrencyManager == null || clntsCurrencyManager.Position == -1 ) 
			{
				return String.Empty;
			}

			DataRowView clntRow = (DataRowView)clntsCurrencyManager.Current;

			return ( ( clntRow != null ) ? (string)clntRow[ this.showClntDomain.ClntNameColumnName ] : String.Empty );
		}


		private void InitialiseDataGrid()
		{
			// The style defines a single column, so only the client name is displayed.
			DataGridTableStyle clntTableStyle = new GUI.DataGridTableStyle();

			// If not dynamically created the settings were lost in the Designer.
			SaManagerColoredTextBoxColumn clntNameTextBoxColumn = new SaManagerColoredTextBoxColumn();
			clntNameTextBoxColumn.MappingName = this.showClntDomain.ClntNameColumnName;
			clntNameTextBoxColumn.HeaderText = UIResourceManager.GetString( UICulture.MANAGERS_CL_NAME_COLUMNHEADERTEXT );
			// The column width is the grid width less the vertical scrollbar width and 4 pixels.
			clntNameTextBoxColumn.Width = this.clntDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
			clntNameTextBoxColumn.ShowSelect = true;
			clntTableStyle.GridColumnStyles.Add( clntNameTextBoxColumn );
			
			// A table style applies only when its MappingName equals the bound table's name.
			clntTableStyle.MappingName = this.showClntDomain.Source.TableName; 
			clntTableStyle.GridLineColor = Color.Black;
			clntTableStyle.AllowSorting = true;
			clntTableStyle.RowHeadersVisible = false;
			this.clntDataGrid.TableStyles.Clear();
			this.clntDataGrid.ReadOnly = true;
			this.clntDataGrid.CaptionVisible = false;
			this.clntDataGrid.TableStyles.Add( clntTableStyle );
		}


		/// <summary>
		/// Records the current id and name only after validation, then sets DialogResult to OK,
		/// which closes the modal dialog.
		/// </summary>
		private void ReturnData()
		{
			if ( !VerifyValuesOfUIElements() )
			{
				return;
			}
	
			this.currentClntId = this.GetCurrentClntId();
			this.currentClntName = this.GetCurrentClntName();
			this.DialogResult = DialogResult.OK;
		}


		/// <summary>
		/// Shows an information message and returns false when no grid row is current.
		/// </summary>
		private bool VerifyValuesOfUIElements()
		{
			int clntid = this.GetCurrentClntId();
			
			if ( clntid == -1 )
			{
				string msg = UIResourceManager.GetString( UICulture.MANAGERS_FORM_CLNT_TESTVALUE_ERROR_MSG );
				SAMessage.ShowInformation( this, msg ) ;
				return false;
			}

			return true;
		}

		#endregion // Private Members ************************************************


		#region Public Members *******************************************************

		/// <summary>
		/// Blocks in ShowDialog; clntid keeps the caller's value unless the result is OK.
		/// </summary>
		public DialogResult GetClntId( ref int clntid )
		{
			DialogResult res = base.ShowDialog();

			clntid = ( ( res == DialogResult.OK ) ? this.currentClntId : clntid );

			return res;
		}


		/// <summary>
		/// Same as GetClntId, and clntName is String.Empty on any result other than OK.
		/// </summary>
		public DialogResult GetClntInfo( ref int clntid, out string clntName )
		{
			DialogResult res = base.ShowDialog();

			clntid = ( ( res == DialogResult.OK ) ? this.currentClntId : clntid );

			clntName = ( ( res == DialogResult.OK ) ? this.currentClntName : String.Empty );

			return res;
		}

		#endregion // Public Members **************************************************


		#region Event Handlers *******************************************************

		private void ChooseClntForm_Load(object sender, System.EventArgs e)
		{
			this.LoadData();
		}


		/// <summary>
		/// Removing with new delegate instances works because delegates with the same target and
		/// method compare equal; clearing the grid and the main domain releases the loaded data.
		/// </summary>
		private void ChooseClntForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.clntDomain.SourceUpdatingWasStarted -= new MethodInvoker( clntDomain_SourceUpdatingWasStarted );
			this.clntDomain.SourceUpdatingWasFinished -=new MethodInvoker( clntDomain_SourceUpdatingWasFinished );
			this.clntDomain.NeedToUpdateDBOperationInformation -=new InfoEventHandler( clntDomain_NeedToUpdateDBOperationInformation );
			this.clntDataGrid.DataSource = null;
			this.mainDomain.Clear();
		}


		private void clntDomain_SourceUpdatingWasStarted()
		{
			MethodInvoker del = new MethodInvoker( ProcessBeginningUpdatingClntSource );
			// Invoke is synchronous, so the raising thread waits until the grid is detached before
			// the domain continues.
			this.Invoke( del );
		}


		private void clntDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker del = new MethodInvoker( ProcessEndingUpdatingClntSource );
			this.Invoke( del );
		}


		private void clntDomain_NeedToUpdateDBOperationInformation( object sender, InfoEventArgs info )
		{
			// Forwards the domain's progress message to the splash.
			this.splash.SetText( info.message );
		}


		/// <summary>
		/// Each trigger of LoadData (this button, or Enter in either text box) starts another
		/// background load.
		/// </summary>
		private void lookForButton_Click( object sender, System.EventArgs e)
		{
			this.LoadData();
		}


		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.ReturnData();
		}


		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}


		private void clntNameTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ( e.KeyCode == Keys.Enter )
			{
				this.LoadData();
			}
		}


		/// <summary>
		/// Enter in the grid or a double-click both attempt to return the current row.
		/// </summary>
		private void clntDataGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ( e.KeyCode == Keys.Enter )
			{
				this.ReturnData();
			}
		}


		private void clntDataGrid_DoubleClick(object sender, System.EventArgs e)
		{
			this.ReturnData();
		}


		private void countTextBox_KeyDown( object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if ( e.KeyCode == Keys.Enter )
			{
				this.LoadData();
			}
		}
		
		private void countTextBox_KeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Accepts only digits and control characters such as Backspace; every other key press
			// is swallowed.
			e.Handled = !char.IsDigit( e.KeyChar ) && !char.IsControl( e.KeyChar );
		}

		#endregion // Event Handlers **************************************************
	}
}
