/*
 * Shows a grid of offers from the show-offer domain, filtered by a name prefix, a deleted flag and
 * optionally a manual flag, and lets the user add, modify, delete, restore or toggle deleted
 * offers. Add, modify and restore open a modal UpdateOfferForm and reload the list after an OK
 * result. Delete checks for dependent records first, then deletes and saves on a background
 * thread. Loading also runs on a thread-pool thread behind a splash. Domain events are marshaled
 * back with Invoke to unbind and rebind the grid and to refresh which buttons and menu items are
 * enabled.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class OfferForm : Form
	{
		private GroupBox infoGroupBox;
		private DataGrid offerDataGrid;
		private Panel info2panel;
		private TextBox tbTotalQuantity;
		private Label label3;
		private Label label1;
		private TextBox tbLoadedRecords;
		private Label label2;
		private Button lookForButton;
		private TextBox tbOfferName;
		private Label label;
		private GroupBox actionGroupBox;
		private Button restoreButton;
		private Button showHideDeletedButton;
		private Button modifyButton;
		private Button deleteButton;
		private Button addButton;
		private ContextMenu contextMenu;
		private MenuItem addMenuItem;
		private MenuItem deleteMenuItem;
		private MenuItem modifyMenuItem;
		private MenuItem sDeptActionSeparatorMenuItem;
		private MenuItem showHideDeletedRecordsMenuItem;
		private MenuItem restoreMenuItem;
		private CheckBox cbShowOnlyMannual;
		private Panel panel1;
		private System.ComponentModel.Container components = null;
		private IOfferFormDomain mainDomain;
		private IOfferFormOfferDomain offerDomain;
		private IOfferFormShowOfferDomain showOfferDomain;
		/// <summary>
		/// Selects which half of the data is shown: true filters on delflag 1 and switches the form
		/// into restore-only mode, false filters on delflag 0.
		/// </summary>
		private bool deletedOfferAreShown;
		private Splash splash;

		/// <summary>
		/// The order matters here. InitializeComponent creates the controls the later steps touch.
		/// The domain fields must be set before InitializeDataGridStiles, which reads
		/// showOfferDomain.Source. Each handler subscribed here is removed again in
		/// OfferForm_Closing.
		/// </summary>
		public OfferForm( IOfferFormDomain mainDomain )
		{
			InitializeComponent();

			this.mainDomain = mainDomain;
			this.offerDomain = mainDomain.IOffer;
			this.showOfferDomain = this.offerDomain.IShow;

			this.mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler( this.mainDomain_NeedToUpdateDBOperationInformation );

			this.offerDomain.SourceUpdatingWasStarted += new MethodInvoker( this.offerDomain_SourceUpdatingWasStarted );
			this.offerDomain.SourceUpdatingWasFinished += new MethodInvoker( this.offerDomain_SourceUpdatingWasFinished );
			this.offerDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler( this.offerDomain_NeedToUpdateDBOperationInformation );
			this.offerDomain.InterfaceNeedToUpdateSource += new MethodInvoker( this.offerDomain_InterfaceNeedToUpdateSource );

			deletedOfferAreShown = false;
			// Pre-fills the loaded-records box with the configured load limit; _LoadData
			// overwrites it only when the list is truncated.
			tbLoadedRecords.Text = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.PrOffLoadCount].ToString();

			this.splash = new Splash( this );

			this.InitializeDataGridStiles();
			this.ApplyRights();		
		}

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
		
		#region Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfferForm));
            this.infoGroupBox = new System.Windows.Forms.GroupBox();
            this.offerDataGrid = new System.Windows.Forms.DataGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.addMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteMenuItem = new System.Windows.Forms.MenuItem();
            this.modifyMenuItem = new System.Windows.Forms.MenuItem();
            this.sDeptActionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.showHideDeletedRecordsMenuItem = new System.Windows.Forms.MenuItem();
            this.restoreMenuItem = new System.Windows.Forms.MenuItem();
            this.info2panel = new System.Windows.Forms.Panel();
            this.tbTotalQuantity = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbLoadedRecords = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lookForButton = new System.Windows.Forms.Button();
            this.label = new System.Windows.Forms.Label();
            this.tbOfferName = new System.Windows.Forms.TextBox();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.restoreButton = new System.Windows.Forms.Button();
            this.showHideDeletedButton = new System.Windows.Forms.Button();
            this.modifyButton = new System.Windows.Forms.Button();
            this.deleteButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.cbShowOnlyMannual = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.infoGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.offerDataGrid)).BeginInit();
            this.info2panel.SuspendLayout();
            this.actionGroupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // infoGroupBox
            // 
            this.infoGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.infoGroupBox.Controls.Add(this.offerDataGrid);
            this.infoGroupBox.Location = new System.Drawing.Point(4, 0);
            this.infoGroupBox.Name = "infoGroupBox";
            this.infoGroupBox.Size = new System.Drawing.Size(716, 346);
            this.infoGroupBox.TabIndex = 0;
            this.infoGroupBox.TabStop = false;
            this.infoGroupBox.Text = "Информация";
            // 
            // offerDataGrid
            // 
            this.offerDataGrid.AllowNavigation = false;
            this.offerDataGrid.ContextMenu = this.contextMenu;
            this.offerDataGrid.DataMember = "";
            this.offerDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.offerDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.offerDataGrid.Location = new System.Drawing.Point(3, 16);
            this.offerDataGrid.Name = "offerDataGrid";
            this.offerDataGrid.Size = new System.Drawing.Size(710, 327);
            this.offerDataGrid.TabIndex = 0;
            this.offerDataGrid.Resize += new System.EventHandler(this.offerDataGrid_Resize);
            this.offerDataGrid.DoubleClick += new System.EventHandler(this.offerDataGrid_DoubleClick);
            this.offerDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.offerDataGrid_MouseDown);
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
            // info2panel
            // 
            this.info2panel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.info2panel.Controls.Add(this.tbTotalQuantity);
            this.info2panel.Controls.Add(this.label3);
            this.info2panel.Controls.Add(this.label1);
            this.info2panel.Controls.Add(this.tbLoadedRecords);
            this.info2panel.Controls.Add(this.label2);
            this.info2panel.Location = new System.Drawing.Point(317, 25);
            this.info2panel.Name = "info2panel";
            this.info2panel.Size = new System.Drawing.Size(436, 32);
            this.info2panel.TabIndex = 4;
            this.info2panel.Visible = false;
            // 
            // tbTotalQuantity
            // 
            this.tbTotalQuantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbTotalQuantity.Enabled = false;
            this.tbTotalQuantity.Location = new System.Drawing.Point(239, 2);
            this.tbTotalQuantity.Name = "tbTotalQuantity";
            this.tbTotalQuantity.Size = new System.Drawing.Size(88, 20);
            this.tbTotalQuantity.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(330, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 19);
            this.label3.TabIndex = 4;
            this.label3.Text = "доступных";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Выведенно";
            // 
            // tbLoadedRecords
            // 
            this.tbLoadedRecords.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbLoadedRecords.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbLoadedRecords.Enabled = false;
            this.tbLoadedRecords.Location = new System.Drawing.Point(77, 2);
            this.tbLoadedRecords.MaxLength = 8;
            this.tbLoadedRecords.Name = "tbLoadedRecords";
            this.tbLoadedRecords.Size = new System.Drawing.Size(88, 20);
            this.tbLoadedRecords.TabIndex = 1;
            this.tbLoadedRecords.KeyDown += new System.Windows.Forms.KeyEventHandler(this.countTextBox_KeyDown);
            this.tbLoadedRecords.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.countTextBox_KeyPress);
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(167, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "политик из ";
            // 
            // lookForButton
            // 
            this.lookForButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lookForButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lookForButton.Location = new System.Drawing.Point(225, 28);
            this.lookForButton.Name = "lookForButton";
            this.lookForButton.Size = new System.Drawing.Size(86, 23);
            this.lookForButton.TabIndex = 3;
            this.lookForButton.Text = "Искать";
            this.lookForButton.Click += new System.EventHandler(this.lookForButton_Click);
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label.Location = new System.Drawing.Point(0, 31);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(99, 20);
            this.label.TabIndex = 2;
            this.label.Text = "Имя политики:";
            // 
            // tbOfferName
            // 
            this.tbOfferName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbOfferName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbOfferName.Location = new System.Drawing.Point(103, 29);
            this.tbOfferName.MaxLength = 30;
            this.tbOfferName.Name = "tbOfferName";
            this.tbOfferName.Size = new System.Drawing.Size(116, 20);
            this.tbOfferName.TabIndex = 1;
            this.tbOfferName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filterTextBox_KeyDown);
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.restoreButton);
            this.actionGroupBox.Controls.Add(this.showHideDeletedButton);
            this.actionGroupBox.Controls.Add(this.modifyButton);
            this.actionGroupBox.Controls.Add(this.deleteButton);
            this.actionGroupBox.Controls.Add(this.addButton);
            this.actionGroupBox.Location = new System.Drawing.Point(4, 410);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(716, 56);
            this.actionGroupBox.TabIndex = 2;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действия";
            // 
            // restoreButton
            // 
            this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.restoreButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.restoreButton.Location = new System.Drawing.Point(606, 20);
            this.restoreButton.Name = "restoreButton";
            this.restoreButton.Size = new System.Drawing.Size(102, 23);
            this.restoreButton.TabIndex = 4;
            this.restoreButton.Text = "Восстановить";
            this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
            // 
            // showHideDeletedButton
            // 
            this.showHideDeletedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.showHideDeletedButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.showHideDeletedButton.Location = new System.Drawing.Point(472, 20);
            this.showHideDeletedButton.Name = "showHideDeletedButton";
            this.showHideDeletedButton.Size = new System.Drawing.Size(128, 23);
            this.showHideDeletedButton.TabIndex = 3;
            this.showHideDeletedButton.Text = "Показать удалённые";
            this.showHideDeletedButton.Click += new System.EventHandler(this.showHideDeletedButton_Click);
            // 
            // modifyButton
            // 
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.modifyButton.Location = new System.Drawing.Point(172, 20);
            this.modifyButton.Name = "modifyButton";
            this.modifyButton.Size = new System.Drawing.Size(76, 23);
            this.modifyButton.TabIndex = 2;
            this.modifyButton.Text = "Изменить";
            this.modifyButton.Click += new System.EventHandler(this.modifyButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.deleteButton.Location = new System.Drawing.Point(92, 20);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(76, 23);
            this.deleteButton.TabIndex = 1;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // addButton
            // 
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addButton.Location = new System.Drawing.Point(13, 20);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 0;
            this.addButton.Text = "Добавить";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // cbShowOnlyMannual
            // 
            this.cbShowOnlyMannual.AutoSize = true;
            this.cbShowOnlyMannual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbShowOnlyMannual.Location = new System.Drawing.Point(3, 3);
            this.cbShowOnlyMannual.Name = "cbShowOnlyMannual";
            this.cbShowOnlyMannual.Size = new System.Drawing.Size(327, 19);
            this.cbShowOnlyMannual.TabIndex = 0;
            this.cbShowOnlyMannual.Text = "Отображать только политики выбираемые вручную";
            this.cbShowOnlyMannual.UseVisualStyleBackColor = true;
            this.cbShowOnlyMannual.CheckedChanged += new System.EventHandler(this.cbShowOnlyMannual_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.Controls.Add(this.cbShowOnlyMannual);
            this.panel1.Controls.Add(this.lookForButton);
            this.panel1.Controls.Add(this.info2panel);
            this.panel1.Controls.Add(this.tbOfferName);
            this.panel1.Controls.Add(this.label);
            this.panel1.Location = new System.Drawing.Point(4, 354);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(753, 56);
            this.panel1.TabIndex = 1;
            // 
            // OfferForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(724, 471);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.actionGroupBox);
            this.Controls.Add(this.infoGroupBox);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(740, 300);
            this.Name = "OfferForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Политики скидок";
            this.Load += new System.EventHandler(this.OfferForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OfferForm_Closing);
            this.infoGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.offerDataGrid)).EndInit();
            this.info2panel.ResumeLayout(false);
            this.info2panel.PerformLayout();
            this.actionGroupBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A fresh offer uses -1 as its id. On OK the name filter is cleared before reloading, so
		/// the new offer is not hidden by an old filter.
		/// </summary>
		private void AddOffer()
		{
			try
			{
				UpdateOfferForm updateForm = new UpdateOfferForm( this
					, UserActionType.Add
					, this.mainDomain.IUpdateOffer
					, -1 );
			
				updateForm.ShowInTaskbar = false;

				DialogResult result = updateForm.ShowDialog();

				if( result == DialogResult.OK )
				{
					this.tbOfferName.Text = "";
					this.LoadData();
				}
			}
			catch( Exception e )
			{
				// The caption is a localized resource string; any exception from building or
				// showing the dialog is reported and logged instead of propagating.
				string caption = UIResourceManager.GetString( 756 );
				SAMessage.ShowAndLogApplicationErrorEx( this, caption, e );
			}
		}

		/// <summary>
		/// The checks run in a fixed order: art, group, then pack records. The first kind with a
		/// non-zero count of not-deleted records shows its own message and stops, so the offer is
		/// deleted only when all three counts are zero.
		/// </summary>
		private void DeleteOffer()
		{
			int offerId = this.GetCurrentOfferId();

			// GetCurrentOfferId returns -1 when nothing is current, so an empty grid makes this a
			// no-op.
			if( offerId >= 0 )
			{
				int notDeletedRecords = this.offerDomain.GetNumberOfNotDeletedArtRecords( offerId );

				if( notDeletedRecords > 0 )
				{
					string message = UIResourceManager.GetString( 758 );
					SAMessage.ShowInformation( this, message );

					return;
				}

				notDeletedRecords = this.offerDomain.GetNumberOfNotDeletedGrpRecords( offerId );
						
				if( notDeletedRecords > 0 )
				{
					string message = UIResourceManager.GetString( 759 );
					SAMessage.ShowInformation( this, message );

					return;
				}

				notDeletedRecords = this.offerDomain.GetNumberOfNotDeletedPackRecords( offerId );
				
				if( notDeletedRecords > 0 )
				{
					string message = UIResourceManager.GetString( 760 );
					SAMessage.ShowInformation( this, message );

					return;
				}
	
				MethodInvoker asyncDeleter = new MethodInvoker( this._DeleteOffer );
				// BeginInvoke on the delegate runs _DeleteOffer on a thread-pool thread, so the UI
				// stays responsive while the splash is shown.
				asyncDeleter.BeginInvoke( null, null );
			}
		}

		/// <summary>
		/// Re-reads the current id through GetCurrentOfferId, which marshals to the UI thread when
		/// called from this worker. Deletes through the delete domain, then persists with
		/// mainDomain.Save.
		/// </summary>
		private void _DeleteOffer()
		{
			try
			{
				this.splash.Show();

				int offerId = this.GetCurrentOfferId();

				IOfferFormDeleteOfferDomain deleteDomain = this.offerDomain.IDelete;
				deleteDomain.Delete( offerId );

				this.mainDomain.Save();
			}
			catch( ServerPolicyException e )
			{
				// Hidden before the message box so the splash does not sit over the dialog;
				// finally hides it again either way.
				this.splash.Hide();

				SAMessage.ShowAndLogServerPolicyWarning( this, e );
			}
			catch( Exception e )
			{
				this.splash.Hide();

				string message = UIResourceManager.GetString( 754 );
				SAMessage.ShowAndLogApplicationErrorEx( this, message, e );					
			}
			finally
			{
				this.splash.Hide();
			}			
		}

		private void ModifyOffer()
		{
			try
			{
				int offerId = this.GetCurrentOfferId();
				
				// Returns quietly when there is no current row, so a double-click on an empty grid
				// opens no dialog.
				if( offerId == -1 )
				{
					return;
				}

				UpdateOfferForm updateForm = new UpdateOfferForm( this
					, UserActionType.Modify
					, this.mainDomain.IUpdateOffer
					, offerId );
		
				updateForm.ShowInTaskbar = false;

				DialogResult result = updateForm.ShowDialog();

				if( result == DialogResult.OK )
				{
					this.tbOfferName.Text = "";
					this.LoadData();
				}
			}
			catch( Exception e )
			{
				string caption = UIResourceManager.GetString( 757 );
				SAMessage.ShowAndLogApplicationErrorEx( this, caption, e );
			}
		}

		/// <summary>
		/// Flipping the flag changes both the delflag value in the load filter and the button mode
		/// chosen in _UpdateMenuAndButtonsState.
		/// </summary>
		private void ShowHideDeletedRecords()
		{
			this.deletedOfferAreShown = !this.deletedOfferAreShown;
			this.LoadData();
		}

		/// <summary>
		/// Same modal flow as AddOffer and ModifyOffer, with UserActionType.Restore and the current
		/// offer id.
		/// </summary>
		private void RestoreOffer()
		{
			try
			{
				int offerId = this.GetCurrentOfferId();

				UpdateOfferForm updateForm = new UpdateOfferForm( this
					, UserActionType.Restore
					, this.mainDomain.IUpdateOffer
					, offerId );
		
				updateForm.ShowInTaskbar = false;

				DialogResult result = updateForm.ShowDialog();

				if( result == DialogResult.OK )
				{
					this.tbOfferName.Text = "";
					this.LoadData();
				}
			}	
			catch( Exception e )
			{
				string caption = UIResourceManager.GetString( 755 );
				SAMessage.ShowAndLogApplicationErrorEx( this, caption, e );
			}		
		}

		private void LookForOffer()
		{
			this.LoadData();
		}

		/// <summary>
		/// Asks the domain to refresh its source; button states are recomputed only when it reports
		/// a change.
		/// </summary>
		private void UpdateOfferSource()
		{
			bool sourceIsChanged = this.showOfferDomain.UpdateSource();

			if( sourceIsChanged )
			{
				this.UpdateMenuAndButtonsState();
			}
		}

		/// <summary>
		/// The grid is unbound while the domain refills the table. ProcessEndingUpdatingOfferTable
		/// binds it again once the update finishes.
		/// </summary>
		private void ProcessBeginningUpdatingOfferTable()
		{
			this.offerDataGrid.DataSource = null;
		}

		private void ProcessEndingUpdatingOfferTable()
		{
			this.offerDataGrid.DataSource = this.showOfferDomain.Source;
		}

		/// <summary>
		/// Builds one table style with a single offer-name column mapped by the domain's column and
		/// table names. The grid is made read-only without caption or row headers.
		/// </summary>
		private void InitializeDataGridStiles()
		{
			DataGridTableStyle offerTableStyle = new DataGridTableStyle();

			SaManagerColoredTextBoxColumn offerNameColumnStyle = new SaManagerColoredTextBoxColumn();
			offerNameColumnStyle.HeaderText = UIResourceManager.GetString( 750 );
			offerNameColumnStyle.MappingName = this.showOfferDomain.OfferNameColumnName;
			// The single column fills the grid: with the designer width 710 and a 16-pixel scroll
			// bar it gets 710 - 16 - 4 = 690 pixels. offerDataGrid_Resize keeps this true on
			// resize.
			offerNameColumnStyle.Width = this.offerDataGrid.Width - SystemInformation.VerticalScrollBarWidth - 4;
			offerNameColumnStyle.ShowSelect = true;
			offerTableStyle.GridColumnStyles.Add( offerNameColumnStyle );

			// The table style applies only if its MappingName matches the bound table's name,
			// which is why Source.TableName is used.
			offerTableStyle.MappingName = this.showOfferDomain.Source.TableName;
			offerTableStyle.GridLineColor = Color.Black;
			offerTableStyle.AllowSorting = true;
			offerTableStyle.RowHeadersVisible = false;

			this.offerDataGrid.TableStyles.Clear();
			this.offerDataGrid.ReadOnly = true;
			this.offerDataGrid.CaptionVisible = false;

			this.offerDataGrid.TableStyles.Add( offerTableStyle );
		}

		/// <summary>
		/// Returns at once; _LoadData does the work on a thread-pool thread.
		/// </summary>
		private void LoadData()
		{
			MethodInvoker asyncLoader = new MethodInvoker( this._LoadData );
			asyncLoader.BeginInvoke( null, null );
		}

		private void _LoadData()
		{
			try
			{
				this.splash.Show();

				string offerNameFilterValue = (string) ControlHelper.GetPropertyValue<string, TextBox>( this.tbOfferName, "Text" );
				// Doubles single quotes so the name stays inside the quoted LIKE literal of the
				// row filter: O'Neil becomes O''Neil.
				offerNameFilterValue = offerNameFilterValue.Replace( "'", "''" );
				int delflag = (this.deletedOfferAreShown ? 1 : 0);

				if( this.cbShowOnlyMannual.Checked )
				{
					// With delflag 0 and the text "Sale" the filter reads "<delflag> = 0 AND
					// <name> LIKE 'Sale%' AND <manual> = 1"; the else branch drops the manual
					// clause. The same string goes to both LoadData and the total count.
					offerNameFilterValue = string.Format( "{0} = {1} AND {2} LIKE '{3}%' AND {4} = 1"
						, this.showOfferDomain.OfferDelflagColumnName, delflag, this.showOfferDomain.OfferNameColumnName, offerNameFilterValue, this.showOfferDomain.OfferManualColumnName );
				}
				else
				{
					offerNameFilterValue = string.Format( "{0} = {1} AND {2} LIKE '{3}%'"
						, this.showOfferDomain.OfferDelflagColumnName, delflag, this.showOfferDomain.OfferNameColumnName, offerNameFilterValue );
				}

				// The domain loads at most this many rows; its return value is the number actually
				// loaded.
				int limit = SAManagerProfile.GetInstance().Numbers[ApplicationNumbers.PrOffLoadCount];
				int loadedRecords = this.showOfferDomain.LoadData( limit, offerNameFilterValue );

				int records = this.offerDomain.GetNumberOfOfferRecords( offerNameFilterValue );

				// For example, with a limit of 100 and 250 matching offers, the panel shows 100 of
				// 250. When every match fits, the panel is hidden.
				if( loadedRecords < records )	// need to show loader record count panel
				{
					ControlHelper.SetPropertyValue<TextBox, string>( this.tbLoadedRecords, "Text", loadedRecords.ToString() );
					ControlHelper.SetPropertyValue<TextBox, string>( this.tbTotalQuantity, "Text", records.ToString() );
					ControlHelper.CallMethod<Panel>( this.info2panel, "Show", null );
				}
				else
				{
					ControlHelper.CallMethod<Panel>( this.info2panel, "Hide", null );
				}

				this.UpdateMenuAndButtonsState();
			}
			catch( Exception e )
			{
				this.splash.Hide();

				SAMessage.ShowAndLogApplicationError( this, e );
			}
			finally
			{
				this.splash.Hide();
			}
		}

		/// <summary>
		/// Control properties are set on the UI thread. When called from a loader thread this
		/// blocks on Invoke until the update is done.
		/// </summary>
		private void UpdateMenuAndButtonsState()
		{
			if( this.InvokeRequired )
			{
				MethodInvoker asyncUpdater = new MethodInvoker( this._UpdateMenuAndButtonsState );
				this.Invoke( asyncUpdater );
			}
			else
			{
				this._UpdateMenuAndButtonsState();
			}
		}

		/// <summary>
		/// A separate DataView counts rows without disturbing the grid's own view. In deleted mode
		/// only restore can be enabled, and only if at least one deleted row exists. In normal mode
		/// add is always enabled, and delete and modify are enabled whenever any non-deleted row
		/// exists. The toggle text switches between two resource strings.
		/// </summary>
		private void _UpdateMenuAndButtonsState()
		{
			DataView sourceView = new DataView( this.showOfferDomain.Source );
	
			if( this.deletedOfferAreShown )
			{
				sourceView.RowFilter = string.Format( "{0} = 1", this.showOfferDomain.OfferDelflagColumnName );

				bool mayRestore = (sourceView.Count != 0);

				this.addButton.Enabled             = false;
				this.addMenuItem.Enabled           = false;
				this.deleteButton.Enabled          = false;
				this.deleteMenuItem.Enabled        = false;
				this.modifyButton.Enabled          = false;
				this.modifyMenuItem.Enabled        = false;

				string menuItemText = UIResourceManager.GetString( 752 );

				this.showHideDeletedButton.Text         = menuItemText;
				this.showHideDeletedRecordsMenuItem.Text = menuItemText;
	
				this.restoreButton.Enabled              = mayRestore;
				this.restoreMenuItem.Enabled            = mayRestore;
			}
			else
			{
				sourceView.RowFilter = string.Format( "{0} = 0", this.showOfferDomain.OfferDelflagColumnName );

				bool recordIsSelected = (sourceView.Count != 0);

				this.addButton.Enabled             = true;
				this.addMenuItem.Enabled           = true;
				this.deleteButton.Enabled          = recordIsSelected;
				this.deleteMenuItem.Enabled        = recordIsSelected;
				this.modifyButton.Enabled          = recordIsSelected;
				this.modifyMenuItem.Enabled        = recordIsSelected;

				string menuItemText = UIResourceManager.GetString( 751 );

				this.showHideDeletedButton.Text         = menuItemText;
				this.showHideDeletedRecordsMenuItem.Text = menuItemText;
	
				this.restoreButton.Enabled              = false;
                this.restoreMenuItem.Enabled            = false;               
			}
		}


		/// <summary>
		/// Runs once at construction and sets Visible, while _UpdateMenuAndButtonsState sets
		/// Enabled, so a hidden action stays hidden whatever its enabled state.
		/// </summary>
		private void ApplyRights()
		{
			IPermissions permissions = this.offerDomain.IPermissions;

			bool mayCreate        = permissions.MayCreate;
			bool mayModify        = permissions.MayModify;
			bool mayDelete        = permissions.MayDelete;
			bool mayShowDeleted   = permissions.MayBrowseDeleted;
			bool mayRestore       = permissions.MayRestore;

			this.addMenuItem.Visible               = mayCreate;
			this.addButton.Visible                 = mayCreate;
	
			this.modifyMenuItem.Visible            = mayModify;
			this.modifyButton.Visible              = mayModify;

			this.deleteMenuItem.Visible            = mayDelete;
			this.deleteButton.Visible              = mayDelete;

			this.showHideDeletedRecordsMenuItem.Visible = mayShowDeleted;
			this.showHideDeletedButton.Visible          = mayShowDeleted;

			this.restoreMenuItem.Visible           = mayRestore;
			this.restoreButton.Visible             = mayRestore;
	
			// With no rights at all, the context menu is removed and the whole action group is
			// hidden.
			if( !mayCreate && !mayModify && !mayDelete && !mayShowDeleted && !mayRestore )
			{
				this.offerDataGrid.ContextMenu    = null;
				this.actionGroupBox.Visible       = false;
			}
			
			// The separator is shown only when at least one item is visible on each side of it:
			// one of add, modify or delete, and one of show-deleted or restore.
			if( (mayCreate||mayModify||mayDelete) && (mayShowDeleted||mayRestore) )
			{
				this.sDeptActionSeparatorMenuItem.Visible = true;
			}
			else
			{
				this.sDeptActionSeparatorMenuItem.Visible = false;
			}
		}

		/// <summary>
		/// Callable from any thread; from a worker it runs _GetCurrentOfferId on the UI thread and
		/// converts the boxed result back to int.
		/// </summary>
		private int GetCurrentOfferId()
		{
			if( this.InvokeRequired )
			{
				Int32Delegate getter = new Int32Delegate( this._GetCurrentOfferId );
				return Convert.ToInt32( this.Invoke( getter ) );
			}
			else
			{
				return this._GetCurrentOfferId();
			}
		}

		private int _GetCurrentOfferId()
		{
			// The binding context for the source gives the grid's current row. Position -1 means
			// there is no current row, such as when the table is empty.
			CurrencyManager sManager = (CurrencyManager) this.BindingContext[ this.showOfferDomain.Source ];
			
			// bugfix for empty table 
			if( sManager == null || sManager.Position == -1 )
			{
				return -1;
			}

			DataRowView rowView = (DataRowView) sManager.Current;
			int offerId;

			if( rowView != null )
			{
				// Reads the id column named by the domain; a null row view also yields -1.
				offerId = Convert.ToInt32( rowView[ this.showOfferDomain.OfferIdColumnName ] );
			}
			else
			{
				offerId = -1;
			}

			return offerId;
		}

		private delegate int Int32Delegate();

		#region Event handlers

		/// <summary>
		/// Removing a new delegate built from the same target and method detaches the handler added
		/// in the constructor, so the domains stop calling into this closed form. mainDomain.Clear
		/// runs last.
		/// </summary>
		private void OfferForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler( this.mainDomain_NeedToUpdateDBOperationInformation );

			this.offerDomain.SourceUpdatingWasStarted -= new MethodInvoker( this.offerDomain_SourceUpdatingWasStarted );
			this.offerDomain.SourceUpdatingWasFinished -= new MethodInvoker( this.offerDomain_SourceUpdatingWasFinished );
			this.offerDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler( this.offerDomain_NeedToUpdateDBOperationInformation );
			this.offerDomain.InterfaceNeedToUpdateSource -= new MethodInvoker( this.offerDomain_InterfaceNeedToUpdateSource );		

			this.mainDomain.Clear();
		}

		private void OfferForm_Load(object sender, System.EventArgs e)
		{
			this.LoadData();
		}

		private void offerDataGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid grid = (DataGrid) sender;
			// HitTest reports row -1 for clicks outside the data rows, such as headers or blank
			// space below the last row.
			int rowNumber = grid.HitTest( e.X, e.Y ).Row;

			if( rowNumber != -1 )	// do not clear selection by user click on the empty area
			{
				// Making the row under the mouse current means the context menu acts on the row
				// that was right-clicked.
				grid.CurrentRowIndex = rowNumber;
			}
		}

		/// <summary>
		/// Sums the widths of all column styles except the last, then gives the last column
		/// whatever width is left. With the single column built by InitializeDataGridStiles the
		/// loop body never runs and the sum stays 0.
		/// </summary>
		private void offerDataGrid_Resize(object sender, System.EventArgs e)
		{
			int gridColumnStyleCounter = 0;
			int gridColumnStyleWidth = 0;
			string tableName = this.showOfferDomain.Source.TableName;

			for( ; gridColumnStyleCounter < this.offerDataGrid.TableStyles[ tableName ].GridColumnStyles.Count - 1; gridColumnStyleCounter ++ )
			{
				gridColumnStyleWidth += this.offerDataGrid.TableStyles[ tableName ].GridColumnStyles[gridColumnStyleCounter].Width;
			}

			this.offerDataGrid.TableStyles[ tableName ].GridColumnStyles[gridColumnStyleCounter].Width = this.offerDataGrid.Width - SystemInformation.VerticalScrollBarWidth - gridColumnStyleWidth - 4;
		}

		private void offerDataGrid_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click follows the same right as the modify button, so users without it cannot
			// reach the dialog this way.
			if( this.offerDomain.IPermissions.MayModify )
			{
				this.ModifyOffer();
			}
		}

		private void addButton_Click(object sender, System.EventArgs e)
		{
			this.AddOffer();
		}

		private void deleteButton_Click(object sender, System.EventArgs e)
		{
			this.DeleteOffer();
		}

		private void modifyButton_Click(object sender, System.EventArgs e)
		{
			this.ModifyOffer();
		}

		private void showHideDeletedButton_Click(object sender, System.EventArgs e)
		{
			this.ShowHideDeletedRecords();
		}

		private void restoreButton_Click(object sender, System.EventArgs e)
		{
			this.RestoreOffer();
		}

		private void lookForButton_Click(object sender, System.EventArgs e)
		{
			this.LookForOffer();
		}
		
		private void addMenuItem_Click(object sender, System.EventArgs e)
		{
			this.AddOffer();
		}

		private void deleteMenuItem_Click(object sender, System.EventArgs e)
		{
			this.DeleteOffer();
		}

		private void modifyMenuItem_Click(object sender, System.EventArgs e)
		{
			this.ModifyOffer();
		}

		private void showHideDeletedRecordsMenuItem_Click(object sender, System.EventArgs e)
		{
			this.ShowHideDeletedRecords();
		}

		private void restoreMenuItem_Click(object sender, System.EventArgs e)
		{
			this.RestoreOffer();
		}

		/// <summary>
		/// Forwards progress text from the domain to the splash while a long operation runs.
		/// </summary>
		private void mainDomain_NeedToUpdateDBOperationInformation( object sender, InfoEventArgs info )
		{
			this.splash.SetText( info.message );
		}

		/// <summary>
		/// Invoke blocks the raising thread until the grid is unbound on the UI thread, so the
		/// update continues only after the unbind is done.
		/// </summary>
		private void offerDomain_SourceUpdatingWasStarted()
		{
			MethodInvoker dataProcessor = new MethodInvoker( this.ProcessBeginningUpdatingOfferTable );
			this.Invoke( dataProcessor );
		}

		private void offerDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker dataProcessor = new MethodInvoker( this.ProcessEndingUpdatingOfferTable );
			this.Invoke( dataProcessor );
		}

		private void offerDomain_NeedToUpdateDBOperationInformation( object sender, InfoEventArgs info )
		{
			this.splash.SetText( info.message );	
		}

		/// <summary>
		/// Runs UpdateOfferSource on the UI thread, since it may touch the buttons and menu items.
		/// </summary>
		private void offerDomain_InterfaceNeedToUpdateSource()
		{
			MethodInvoker sourceUpdater = new MethodInvoker( this.UpdateOfferSource );
			this.Invoke( sourceUpdater );
		}

		private void filterTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in the name box runs the same search as the search button.
			if( e.KeyCode == Keys.Return )
			{
				this.LookForOffer();
			}
		}

		private void countTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if( e.KeyCode == Keys.Return )
			{
				this.LookForOffer();
			}		
		}

		private void countTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Setting Handled rejects every other character. Digits and control characters such as
			// Backspace still reach the box, so only numbers can be typed.
			e.Handled = !(Char.IsDigit( e.KeyChar ) || Char.IsControl( e.KeyChar ));
			return;
		}

		#endregion

		/// <summary>
		/// Toggling the manual-only option reloads at once with the manual clause added or removed.
		/// </summary>
		private void cbShowOnlyMannual_CheckedChanged(object sender, EventArgs e)
		{
			this.LoadData();
		}

	}
}
