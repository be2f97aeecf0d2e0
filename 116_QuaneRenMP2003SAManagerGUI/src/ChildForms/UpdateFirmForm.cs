/*
 * Provides a modal dialog that creates a new firm record or edits an existing one, including which
 * warehouses belong to the firm. The constructor centres the dialog on its owner, picks the title
 * and currentFirmId from userAction, subscribes to domain events and binds the currency and
 * loyalty club combo boxes. On Load, _LoadData runs on a worker thread. When firmDomain raises
 * SourceUpdatingWasFinished, ProcessEndingUpdatingFirmSource is marshalled to the UI thread to
 * fill the controls and bind both warehouse lists. Accept validates the input, then _SaveData runs
 * on a worker thread, calls Add or Modify and then mainDomain.Save, and sets DialogResult to OK
 * through Invoke. Closing removes the event subscriptions and clears mainDomain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class UpdateFirmForm : Form
	{
		/// <summary>
		/// Owns the two binding sources created in InitializeComponent and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox firmNameTextBox;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox firmAddressTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbDocPrefix;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tbTaxIdentNum;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tbRegistryNum;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tbPhones;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbMailAddr;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbSertificateNum;
		private System.Windows.Forms.CheckBox cbUseLoyaltyClub;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbLoyaltyClub;
		private System.Windows.Forms.CheckBox cbUseCurrency;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox cbCurrency;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button btnDeleteAll;
		private System.Windows.Forms.Button btnCopyAll;
		private System.Windows.Forms.Button btnDeleteSelected;
		private System.Windows.Forms.Button btnCopySelected;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnhancedDataGridView dgvFirmWarehouses;
		private System.Windows.Forms.CheckBox cbAskPinCode;
		private QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnhancedDataGridView dgvWarehouses;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.BindingSource bsWarehouses;
		private System.Windows.Forms.BindingSource bsFirmWarehouses;
		/// <summary>
		/// The only column of dgvFirmWarehouses, showing each assigned warehouse's Name.
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn ArtExtGrpArtNameColumn;

		#region Data Singleton Objects

		/// <summary>
		/// Stays null until ProcessEndingUpdatingFirmSource copies showFirmDomain.Source into it.
		/// The warehouse methods and _SaveData dereference it, so they depend on that event having
		/// arrived. Its Warehouses list is the firm's assigned set, edited by the transfer buttons
		/// and passed to Add or Modify.
		/// </summary>
		private QuaneRen.MP2003.SAManager.Domain.FirmInfo firmInfo;

		#endregion Data Singleton Objects

		#region Warehouses Part
		/// <summary>
		/// Warehouses not yet assigned to the firm, bound through bsWarehouses. Items move between
		/// this list and firmInfo.Warehouses, so each warehouse sits in exactly one of the two
		/// grids.
		/// </summary>
		private List<QuaneRen.MP2003.SAManager.Domain.Objects.Warehouse> warehouses;
		/// <summary>
		/// Of the three columns of dgvWarehouses, only this one is visible.
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn WarehouseNameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
		#endregion Warehouses Part

		#region Domain Members

		/// <summary>
		/// mainDomain supplies firmDomain via IFirmDomain, and firmDomain supplies showFirmDomain
		/// via IShow.
		/// </summary>
		private QuaneRen.MP2003.SAManager.Domain.IUpdateFirmFormDomain mainDomain;
		private QuaneRen.MP2003.SAManager.Domain.IUpdateFirmFormFirmDomain firmDomain;
		private QuaneRen.MP2003.SAManager.Domain.IUpdateFirmFormShowFirmDomain showFirmDomain;
		/// <summary>
		/// Selects the path taken in the constructor, the duplicate-name check, _LoadData and
		/// _SaveData.
		/// </summary>
		private QuaneRen.MP2003.SAManager.Domain.UserActionType userAction;
		#endregion Domain Members

		/// <summary>
		/// Shown while loading or saving, and its text is updated from both
		/// NeedToUpdateDBOperationInformation handlers.
		/// </summary>
		private Splash splash;

		/// <summary>
		/// Holds -1 for New and the given firmId for Modify. It is used by LoadRecordIntoDataSet,
		/// the duplicate-name check and Modify.
		/// </summary>
		private int currentFirmId;

		public UpdateFirmForm( Form owner, QuaneRen.MP2003.SAManager.Domain.IUpdateFirmFormDomain mainDomain,
			QuaneRen.MP2003.SAManager.Domain.UserActionType userAction, int firmId )
		{
			// Must run first, because every control configured below is created here.
			InitializeComponent();

			#region Warehouses Part
			// Keeps the grids limited to the designer columns once the binding sources receive
			// real lists.
			this.dgvFirmWarehouses.AutoGenerateColumns = false;
			this.dgvFirmWarehouses.RowsDefaultCellStyle.SelectionBackColor =
				QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Consts.DataGridRowColor;
			this.dgvFirmWarehouses.RowTemplate.Height = 18;

			this.dgvWarehouses.AutoGenerateColumns = false;
			this.dgvWarehouses.RowsDefaultCellStyle.SelectionBackColor =
				QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Consts.DataGridRowColor;
			this.dgvWarehouses.RowTemplate.Height = 18;
			#endregion Warehouses Part

			Owner = owner;

			// Centres the dialog on the owner's client area in screen coordinates. Example: an
			// owner client width of 800 gives 400; a form Width of 544 gives x = 400 - 272 = 128.
			// The result is negative when the form is larger than the owner.
			int midOwnerWidth	= Owner.ClientRectangle.Width / 2;
			int midOwnerHeight	= Owner.ClientRectangle.Height / 2;
			int x				= midOwnerWidth - Width / 2;
			int y				= midOwnerHeight - Height / 2;
			this.Location		= Owner.PointToScreen( new System.Drawing.Point( x, y ) );

			this.userAction = userAction;

			#region userAction Switch
			// Any other UserActionType leaves the title unchanged and currentFirmId at 0.
			switch( userAction )
			{
				case QuaneRen.MP2003.SAManager.Domain.UserActionType.New:
					this.Text = UIResourceManager.GetString( UIResourceKeys.AddingNewFirmFormText );
					currentFirmId = -1;
					break;
				case QuaneRen.MP2003.SAManager.Domain.UserActionType.Modify:
					this.Text = UIResourceManager.GetString( UIResourceKeys.ModifyingFirmFormText );
					currentFirmId = firmId;
					break;
			}
			#endregion userAction Switch

			splash = new Splash( this );

			#region MainDomain Obtaining & Subscribing
			this.mainDomain = mainDomain;
			// Removed in UpdateFirmForm_Closing. The -= there works because a new delegate for the
			// same target and method compares equal.
			mainDomain.NeedToUpdateDBOperationInformation +=
				new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler( mainDomain_NeedToUpdateDBOperationInformation );
			#endregion MainDomain Obtaining & Subscribing

			#region FirmDomain Obtaining
			firmDomain = mainDomain.IFirmDomain;

			// The handler for this event fills the form, so this subscription must exist before
			// Load starts the data load.
			firmDomain.SourceUpdatingWasFinished +=
				new MethodInvoker( firmDomain_SourceUpdatingWasFinished );
			firmDomain.NeedToUpdateDBOperationInformation +=
				new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler(firmDomain_NeedToUpdateDBOperationInformation );

			showFirmDomain = firmDomain.IShow;
			#endregion Get FirmDomain Obtaining

			#region Currency Resources

			// Each currency is shown by its Name property.
			cbCurrency.DisplayMember = "Name";
			cbCurrency.DataSource = showFirmDomain.CurrencySource;
			cbCurrency.DisplayMember = "Name";
			#endregion Currency Resources

			#region LoyaltyClub Resources

			// No DisplayMember is set for loyalty clubs.
			cbLoyaltyClub.DataSource = showFirmDomain.LoyaltyClubSource;
			#endregion LoyaltyClub Resources
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the managed components container is released, and only when called with
			// disposing true.
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region UpdateFirmForm Operating Routines

		/// <summary>
		/// This method process event, occuring after Source-delegate updating is finished.
		/// </summary>
		private void ProcessEndingUpdatingFirmSource()
		{
			// Runs on the UI thread through the Invoke in firmDomain_SourceUpdatingWasFinished.
			// Null text fields are shown as empty strings, while FirmName is assigned without a
			// null check.
			firmInfo = showFirmDomain.Source;
			firmNameTextBox.Text = firmInfo.FirmName;

			firmAddressTextBox.Text = (firmInfo.FirmAddress == null) ? "" : firmInfo.FirmAddress;
			tbDocPrefix.Text = (firmInfo.DocPrefix == null) ? "" : firmInfo.DocPrefix;
			tbTaxIdentNum.Text = (firmInfo.TaxIdentNum == null) ? "" : firmInfo.TaxIdentNum;
			tbRegistryNum.Text = (firmInfo.RegistryNum == null) ? "" : firmInfo.RegistryNum;
			tbPhones.Text = (firmInfo.Phones == null) ? "" : firmInfo.Phones;
			tbMailAddr.Text = (firmInfo.MailAddr == null) ? "" : firmInfo.MailAddr;
			tbSertificateNum.Text = (firmInfo.CertificateNum == null) ? "" : firmInfo.CertificateNum;
			// Setting Checked raises CheckedChanged, which enables the matching combo box only
			// when a value is present. A null SelectedItem leaves nothing selected.
			cbUseCurrency.Checked = firmInfo.Currency != null;
			cbCurrency.SelectedItem = firmInfo.Currency;
			cbUseLoyaltyClub.Checked = firmInfo.LoyaltyClub != null;
			cbLoyaltyClub.SelectedItem = firmInfo.LoyaltyClub;

			// Maps the nullable flag onto the three-state check box: null to Indeterminate, true
			// to Checked, false to Unchecked. _SaveData reverses this mapping.
			if( ! firmInfo.AskPinCode.HasValue )
			{
				cbAskPinCode.CheckState = CheckState.Indeterminate;
			}
			else
			{
				cbAskPinCode.CheckState = firmInfo.AskPinCode.Value
				                         	? CheckState.Checked
				                         	: CheckState.Unchecked;
			}

			//	Warehouses Part
			warehouses = showFirmDomain.WarehouseSource;
			// Rebinding both sources replaces whatever the designer-time type binding showed.
			bsWarehouses.DataSource = warehouses;
			bsFirmWarehouses.DataSource = firmInfo.Warehouses;
		}

		/// <summary>
		/// This method checks uncorrect values in VisualControls of UpdateFirmForm.
		/// </summary>
		private bool VerificationValuesOfUIElements()
		{
			// Trimming makes a whitespace-only name count as empty. For example, "  " becomes ""
			// and is rejected.
			string firmName = firmNameTextBox.Text.Trim();

			if( firmName.Length == 0 )
			{
				string text = UIResourceManager.GetString( UIResourceKeys.ErrorAboutEmptyFirmNameFirmFormText );

				SAMessage.ShowInformation( this, text );
				return false;
			}

			// A combo box needs a selection only when its Use check box is ticked.
			if( cbUseCurrency.Checked )
			{
				if( cbCurrency.SelectedItem == null )
				{
					string text = UIResourceManager.GetString( UIResourceKeys.ErrorAboutEmptyCurrencyFirmFormText );

					SAMessage.ShowInformation( this, text );
					return false;
				}
			}

			if( cbUseLoyaltyClub.Checked )
			{
				if( cbLoyaltyClub.SelectedItem == null )
				{
					string text = UIResourceManager.GetString( UIResourceKeys.ErrorAboutEmptyLoyaltyClubFirmFormText );

					SAMessage.ShowInformation( this, text );
					return false;
				}
			}

			// For a new firm, any existing record with the trimmed name rejects the save. The
			// message differs depending on whether that record is flagged as deleted.
			if( userAction == QuaneRen.MP2003.SAManager.Domain.UserActionType.New )
			{
				FirmInfo firmInfo = firmDomain.GetFirmInfo( firmName );

				if( firmInfo.RecordWasFound )
				{
					if( firmInfo.Delflag )
					{
						string text = UIResourceManager.GetString( UIResourceKeys.ErrorAboutUseDeletedFirmFormText );

						SAMessage.ShowInformation( this, text );
						return false;
					}
					else
					{
						string text = UIResourceManager.GetString( UIResourceKeys.ErrorAboutDubFirmFormText );

						SAMessage.ShowInformation( this, text );
						return false;
					}
				}
			}

			if( userAction == QuaneRen.MP2003.SAManager.Domain.UserActionType.Modify )
			{
				FirmInfo firmInfo = firmDomain.GetFirmInfo( firmName );

				// When editing, a match on the same firm is allowed. Example: editing firm 7 and
				// keeping its name returns FirmId 7, which equals currentFirmId and passes. Typing
				// the name of firm 9 is rejected.
				if( firmInfo.RecordWasFound && firmInfo.FirmId != currentFirmId )
				{
					if( firmInfo.Delflag )
					{
						string text = UIResourceManager.GetString( UIResourceKeys.ErrorAboutUseUnDeletedFirmFormText );

						SAMessage.ShowInformation( this, text );
						return false;
					}
					else
					{
						string text = UIResourceManager.GetString( UIResourceKeys.ErrorAboutUseDubFirmFormText );

						SAMessage.ShowInformation( this, text );
						return false;
					}
				}
			}

			// Reached only when every check above passed.
			return true;
		}

		#region Operations With DB

		/// <summary>
		/// This method prepares  to execute LoadData and executes it on the SeparateThread.
		/// </summary>
		private void LoadData()
		{
			// Delegate BeginInvoke runs _LoadData on a thread-pool thread and returns at once, so
			// Load does not block. EndInvoke is never called; errors are handled inside _LoadData.
			MethodInvoker method = new MethodInvoker( _LoadData );
			method.BeginInvoke( null, null );
		}

		/// <summary>
		/// This method does main work for LoadData Operation.
		/// </summary>
		private void _LoadData()
		{
			try
			{
				splash.Show();
				if( userAction == UserActionType.New )
				{
					// New asks the domain for a fresh record, and Modify loads currentFirmId. In
					// both cases the form is filled later by the SourceUpdatingWasFinished
					// handler.
					showFirmDomain.AddNew();
				}
				else
				{
					showFirmDomain.LoadRecordIntoDataSet( currentFirmId );
				}
			}
			catch( Exception e )
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError( this, e );
				return;
			}
			finally
			{
				// Runs on every path, so the splash is hidden even after the catch has already
				// hidden it.
				splash.Hide();
			}
		}

		/// <summary>
		/// This method prepares to execute SaveData and executes it on the SeparateThread.
		/// </summary>
		private void SaveData()
		{
			// Same fire-and-forget pattern as LoadData. Success is reported only through
			// SetFormOkDialogResult.
			MethodInvoker method = new MethodInvoker( _SaveData );
			method.BeginInvoke( null, null );
		}

		/// <summary>
		/// This method does main work for SaveData Operation.
		/// </summary>
		private void _SaveData()
		{
			try
			{
				splash.Show();

				// This runs on a worker thread, so each control value is fetched through
				// ControlHelper.GetPropertyValue by property name. Trimmed empty fields are passed
				// on as "", not null.
				string firmName = ControlHelper.GetPropertyValue< string, TextBox >( this.firmNameTextBox, "Text" ).Trim();
				string firmAddress = ControlHelper.GetPropertyValue< string, TextBox >( this.firmAddressTextBox, "Text" ).Trim();
				string docPrefix = ControlHelper.GetPropertyValue< string, TextBox >( tbDocPrefix, "Text" ).Trim();
				string taxIdentNum = ControlHelper.GetPropertyValue< string, TextBox >( tbTaxIdentNum, "Text" ).Trim();
				string registryNum = ControlHelper.GetPropertyValue< string, TextBox >( tbRegistryNum, "Text" ).Trim();
				string phones = ControlHelper.GetPropertyValue< string, TextBox >( tbPhones, "Text" ).Trim();
				string mailAddr = ControlHelper.GetPropertyValue< string, TextBox >( tbMailAddr, "Text" ).Trim();
				string certificateNum = ControlHelper.GetPropertyValue< string, TextBox >( tbSertificateNum, "Text" ).Trim();

				// Indeterminate leaves askPinCode null, the reverse of the mapping in
				// ProcessEndingUpdatingFirmSource.
				bool? askPinCode = null;

				if( cbAskPinCode.CheckState == CheckState.Checked )
				{
					askPinCode = true;
				}
				else if( cbAskPinCode.CheckState == CheckState.Unchecked )
				{
					askPinCode = false;
				}

				// An unticked Use box sends null even if the combo box still shows a selection.
				Currency currency = null;
				if( this.cbUseCurrency.Checked )
				{
					currency = ControlHelper.GetPropertyValue< Currency, FixedSingleComboBox >( this.cbCurrency,
						"SelectedItem" );
				}
				LoyaltyClub loyaltyClub = null;
				if( this.cbUseLoyaltyClub.Checked )
				{
					loyaltyClub = ControlHelper.GetPropertyValue< LoyaltyClub, FixedSingleComboBox >( this.cbLoyaltyClub,
						"SelectedItem" );
				}

				// Both branches pass the edited firmInfo.Warehouses list and then call
				// mainDomain.Save.
				switch( userAction )
				{
					case UserActionType.New:
						IUpdateFirmFormAddFirmDomain addFirmDomain;
						addFirmDomain = firmDomain.IAdd;
						addFirmDomain.Add( firmName, firmAddress, docPrefix, taxIdentNum, registryNum, phones, mailAddr,
							certificateNum, currency, loyaltyClub, askPinCode, this.firmInfo.Warehouses );
						mainDomain.Save();
						break;
					case UserActionType.Modify:
						IUpdateFirmFormModifyFirmDomain modifyFirmDomain;
						modifyFirmDomain = firmDomain.IModify;
						modifyFirmDomain.Modify( currentFirmId, firmName, firmAddress, docPrefix, taxIdentNum, registryNum, phones, 
							mailAddr, certificateNum, currency, loyaltyClub, askPinCode, this.firmInfo.Warehouses );
						mainDomain.Save();
						break;
				}

				// Reached only when Add or Modify and Save all succeed. On any exception the
				// dialog stays open so the user can retry or cancel.
				SetFormOkDialogResult();
			}
			catch( QuaneRen.MP2003.SAManager.Domain.ServerPolicyException spe )
			{
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning( this, spe );
				return;
			}
			catch( Exception e )
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError( this, e );
				return;
			}
			finally
			{
				splash.Hide();
			}
		}

		#endregion Operations With DB

		/// <summary>
		/// This method sets Form DialogResult to OK.
		/// </summary>
		private void SetFormOkDialogResult()
		{
			// True when called from _SaveData's worker thread. Invoke blocks until the UI thread
			// has set the result.
			if( this.InvokeRequired )
			{
				MethodInvoker method = new MethodInvoker( _SetFormOkDialogResult );
				this.Invoke( method );

				return;
			}

			_SetFormOkDialogResult();
		}

		/// <summary>
		/// This method does main work for SetOkDialogResult method.
		/// </summary>
		private void _SetFormOkDialogResult()
		{
			// Setting DialogResult on a modally shown form closes it.
			DialogResult = DialogResult.OK;
		}

		#endregion UpdateFirmForm Operating Routines

		#region Warehouses Management Part

		/// <summary>
		/// This method handles clicking on btnDeleteAll-button.
		/// </summary>
		private void DeleteAllRecords()
		{
			// The AddRange must come before Clear; clearing first would lose the assigned
			// warehouses instead of returning them to the available list.
			warehouses.AddRange( firmInfo.Warehouses );
			firmInfo.Warehouses.Clear();

			// These are plain lists, so the grids only redraw after ResetBindings. Both sources
			// are reset because both lists changed.
			this.bsFirmWarehouses.ResetBindings( false );
			this.bsWarehouses.ResetBindings( false );
		}


		/// <summary>
		/// This method handles clicking on btnCopyAll-button.
		/// </summary>
		private void CopyAllRecords()
		{
			// Moves every available warehouse into the firm's list, in the same order-sensitive
			// way as DeleteAllRecords.
			firmInfo.Warehouses.AddRange( warehouses );
			warehouses.Clear();

			this.bsFirmWarehouses.ResetBindings( false );
			this.bsWarehouses.ResetBindings( false );
		}


		/// <summary>
		/// This method handles clicking on btnCopySelected-button.
		/// </summary>
		private void CopySelectedRecords()
		{
			// The binding sources are reset only after the loop, so each selected row still refers
			// to its warehouse while items are moved. No duplicate check is made on Add, and
			// Remove drops the first equal item.
			foreach( DataGridViewRow row in dgvWarehouses.SelectedRows )
			{
				Warehouse warehouse = ( Warehouse )row.DataBoundItem;

				firmInfo.Warehouses.Add( warehouse );
				warehouses.Remove( warehouse );
			}

			this.bsFirmWarehouses.ResetBindings( false );
			this.bsWarehouses.ResetBindings( false );
		}

		/// <summary>
		/// This method handles clicking on btnDeleteSelected-button.
		/// </summary>
		private void DeleteSelectedRecords()
		{
			// Mirror of CopySelectedRecords: returns the selected assigned warehouses to the
			// available list.
			foreach( DataGridViewRow row in dgvFirmWarehouses.SelectedRows )
			{
				Warehouse warehouse = ( Warehouse )row.DataBoundItem;

				warehouses.Add( warehouse );
				firmInfo.Warehouses.Remove( warehouse );
			}

			this.bsFirmWarehouses.ResetBindings( false );
			this.bsWarehouses.ResetBindings( false );
		}

		#endregion Warehouses Management Part

		#region EVENTHANDLING METHODS

		#region Buttons Handling

		/// <summary>
		/// This method handles clicking on acceptButton-button.
		/// </summary>
		private void acceptButton_Click( object sender, System.EventArgs e )
		{
			// Validation runs on the UI thread before any worker starts. On failure a message has
			// already been shown and nothing is saved.
			if( ! VerificationValuesOfUIElements() )
			{
				return;
			}

			SaveData();
		}

		/// <summary>
		/// This method handles clicking on cancelButton-button.
		/// </summary>
		private void cancelButton_Click( object sender, System.EventArgs e )
		{
			// The designer also gives cancelButton DialogResult.Cancel and makes it the form's
			// CancelButton, so Escape closes the dialog the same way.
			this.DialogResult = DialogResult.Cancel;
		}

		#endregion Buttons Handling

		#region VisualControlEvents Handling

		/// <summary>
		/// This event handler handle the NeedToUpdateDBOperationInformation event from the MainDomain.
		/// </summary>
		private void mainDomain_NeedToUpdateDBOperationInformation(
			object sender,
			QuaneRen.MP2003.SAManager.Domain.InfoEventArgs info )
		{
			// Forwards domain progress text to the splash. This may be called from the worker
			// thread running the DB operation.
			splash.SetText( info.message );
		}

		#endregion VisualControlEvents Handling

		#region FirmDomain Events Handling

		/// <summary>
		/// This event handler handle the SourceUpdatingWasFinished event from the FirmDomain.
		/// </summary>
		private void firmDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker method = new MethodInvoker( ProcessEndingUpdatingFirmSource );
			// Invoke marshals the fill onto the UI thread and blocks the raising thread until the
			// controls and bindings are set.
			this.Invoke( method );
		}

		/// <summary>
		/// This event handler handle the NeedToUpdateDBOperationInformation event from the FirmDomain.
		/// </summary>
		private void firmDomain_NeedToUpdateDBOperationInformation(
			object sender,
			QuaneRen.MP2003.SAManager.Domain.InfoEventArgs info )
		{
			splash.SetText( info.message );
		}

		#endregion FirmDomain Events Handling
		#endregion EVENTHANDLING METHODS

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.cbUseLoyaltyClub = new System.Windows.Forms.CheckBox();
			this.cbUseCurrency = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tbTaxIdentNum = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tbRegistryNum = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tbPhones = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbMailAddr = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tbSertificateNum = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbDocPrefix = new System.Windows.Forms.TextBox();
			this.firmAddressTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.nameLabel = new System.Windows.Forms.Label();
			this.firmNameTextBox = new System.Windows.Forms.TextBox();
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.acceptButton = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.cbAskPinCode = new System.Windows.Forms.CheckBox();
			this.cbLoyaltyClub = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.cbCurrency = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.FixedSingleComboBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.dgvWarehouses = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnhancedDataGridView();
			this.WarehouseNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bsWarehouses = new System.Windows.Forms.BindingSource(this.components);
			this.panel3 = new System.Windows.Forms.Panel();
			this.btnDeleteAll = new System.Windows.Forms.Button();
			this.btnCopyAll = new System.Windows.Forms.Button();
			this.btnDeleteSelected = new System.Windows.Forms.Button();
			this.btnCopySelected = new System.Windows.Forms.Button();
			this.dgvFirmWarehouses = new QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.EnhancedDataGridView();
			this.ArtExtGrpArtNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.bsFirmWarehouses = new System.Windows.Forms.BindingSource(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.actionGroupBox.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvWarehouses)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsWarehouses)).BeginInit();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvFirmWarehouses)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsFirmWarehouses)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbUseLoyaltyClub
			// 
			this.cbUseLoyaltyClub.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbUseLoyaltyClub.Location = new System.Drawing.Point( 6, 302 );
			this.cbUseLoyaltyClub.Name = "cbUseLoyaltyClub";
			this.cbUseLoyaltyClub.Size = new System.Drawing.Size( 152, 20 );
			this.cbUseLoyaltyClub.TabIndex = 18;
			this.cbUseLoyaltyClub.Text = "Клуб лояльности";
			this.cbUseLoyaltyClub.CheckedChanged += new System.EventHandler( this.cbUseLoyaltyClub_CheckedChanged );
			// 
			// cbUseCurrency
			// 
			this.cbUseCurrency.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbUseCurrency.Location = new System.Drawing.Point( 6, 276 );
			this.cbUseCurrency.Name = "cbUseCurrency";
			this.cbUseCurrency.Size = new System.Drawing.Size( 152, 20 );
			this.cbUseCurrency.TabIndex = 16;
			this.cbUseCurrency.Text = "Валюта";
			this.cbUseCurrency.CheckedChanged += new System.EventHandler( this.cbUseCurrency_CheckedChanged );
			// 
			// label7
			// 
			this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label7.Location = new System.Drawing.Point( 6, 251 );
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size( 65, 13 );
			this.label7.TabIndex = 14;
			this.label7.Text = "УНП:";
			// 
			// tbTaxIdentNum
			// 
			this.tbTaxIdentNum.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.tbTaxIdentNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbTaxIdentNum.Location = new System.Drawing.Point( 188, 249 );
			this.tbTaxIdentNum.MaxLength = 30;
			this.tbTaxIdentNum.Name = "tbTaxIdentNum";
			this.tbTaxIdentNum.Size = new System.Drawing.Size( 319, 20 );
			this.tbTaxIdentNum.TabIndex = 15;
			// 
			// label6
			// 
			this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label6.Location = new System.Drawing.Point( 6, 225 );
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size( 65, 13 );
			this.label6.TabIndex = 12;
			this.label6.Text = "ОКПО:";
			// 
			// tbRegistryNum
			// 
			this.tbRegistryNum.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.tbRegistryNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbRegistryNum.Location = new System.Drawing.Point( 188, 223 );
			this.tbRegistryNum.MaxLength = 30;
			this.tbRegistryNum.Name = "tbRegistryNum";
			this.tbRegistryNum.Size = new System.Drawing.Size( 318, 20 );
			this.tbRegistryNum.TabIndex = 13;
			// 
			// label5
			// 
			this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label5.Location = new System.Drawing.Point( 7, 199 );
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size( 82, 18 );
			this.label5.TabIndex = 10;
			this.label5.Text = "Телефоны:";
			// 
			// tbPhones
			// 
			this.tbPhones.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.tbPhones.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbPhones.Location = new System.Drawing.Point( 188, 197 );
			this.tbPhones.MaxLength = 30;
			this.tbPhones.Name = "tbPhones";
			this.tbPhones.Size = new System.Drawing.Size( 319, 20 );
			this.tbPhones.TabIndex = 11;
			// 
			// label4
			// 
			this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label4.Location = new System.Drawing.Point( 6, 173 );
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size( 157, 18 );
			this.label4.TabIndex = 8;
			this.label4.Text = "Почтовый адрес:";
			// 
			// tbMailAddr
			// 
			this.tbMailAddr.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.tbMailAddr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbMailAddr.Location = new System.Drawing.Point( 188, 171 );
			this.tbMailAddr.MaxLength = 100;
			this.tbMailAddr.Name = "tbMailAddr";
			this.tbMailAddr.Size = new System.Drawing.Size( 318, 20 );
			this.tbMailAddr.TabIndex = 9;
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point( 7, 147 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 156, 13 );
			this.label3.TabIndex = 6;
			this.label3.Text = "Номер свидетельства:";
			// 
			// tbSertificateNum
			// 
			this.tbSertificateNum.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.tbSertificateNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbSertificateNum.Location = new System.Drawing.Point( 188, 145 );
			this.tbSertificateNum.MaxLength = 100;
			this.tbSertificateNum.Name = "tbSertificateNum";
			this.tbSertificateNum.Size = new System.Drawing.Size( 319, 20 );
			this.tbSertificateNum.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point( 6, 121 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 194, 18 );
			this.label2.TabIndex = 5;
			this.label2.Text = "Префикс номера документа:";
			// 
			// tbDocPrefix
			// 
			this.tbDocPrefix.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.tbDocPrefix.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbDocPrefix.Location = new System.Drawing.Point( 188, 119 );
			this.tbDocPrefix.MaxLength = 30;
			this.tbDocPrefix.Name = "tbDocPrefix";
			this.tbDocPrefix.Size = new System.Drawing.Size( 318, 20 );
			this.tbDocPrefix.TabIndex = 4;
			// 
			// firmAddressTextBox
			// 
			this.firmAddressTextBox.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.firmAddressTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.firmAddressTextBox.Location = new System.Drawing.Point( 188, 40 );
			this.firmAddressTextBox.MaxLength = 100;
			this.firmAddressTextBox.Multiline = true;
			this.firmAddressTextBox.Name = "firmAddressTextBox";
			this.firmAddressTextBox.Size = new System.Drawing.Size( 318, 73 );
			this.firmAddressTextBox.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point( 6, 42 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 130, 19 );
			this.label1.TabIndex = 2;
			this.label1.Text = "Юридический адрес:";
			// 
			// nameLabel
			// 
			this.nameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.nameLabel.Location = new System.Drawing.Point( 6, 12 );
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size( 83, 18 );
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Название:";
			// 
			// firmNameTextBox
			// 
			this.firmNameTextBox.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.firmNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.firmNameTextBox.Location = new System.Drawing.Point( 188, 10 );
			this.firmNameTextBox.MaxLength = 100;
			this.firmNameTextBox.Name = "firmNameTextBox";
			this.firmNameTextBox.Size = new System.Drawing.Size( 318, 20 );
			this.firmNameTextBox.TabIndex = 1;
			// 
			// actionGroupBox
			// 
			this.actionGroupBox.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) );
			this.actionGroupBox.Controls.Add( this.cancelButton );
			this.actionGroupBox.Controls.Add( this.acceptButton );
			this.actionGroupBox.Location = new System.Drawing.Point( 4, 413 );
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.Size = new System.Drawing.Size( 528, 56 );
			this.actionGroupBox.TabIndex = 1;
			this.actionGroupBox.TabStop = false;
			this.actionGroupBox.Text = "Действия";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) );
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cancelButton.Location = new System.Drawing.Point( 440, 20 );
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size( 82, 23 );
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отменить";
			this.cancelButton.Click += new System.EventHandler( this.cancelButton_Click );
			// 
			// acceptButton
			// 
			this.acceptButton.Anchor = ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) );
			this.acceptButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.acceptButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.acceptButton.Location = new System.Drawing.Point( 360, 20 );
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size( 75, 23 );
			this.acceptButton.TabIndex = 0;
			this.acceptButton.Text = "Принять";
			this.acceptButton.Click += new System.EventHandler( this.acceptButton_Click );
			// 
			// tabControl1
			// 
			this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl1.Controls.Add( this.tabPage1 );
			this.tabControl1.Controls.Add( this.tabPage2 );
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point( 3, 16 );
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size( 522, 385 );
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage1.Controls.Add( this.cbAskPinCode );
			this.tabPage1.Controls.Add( this.cbUseLoyaltyClub );
			this.tabPage1.Controls.Add( this.nameLabel );
			this.tabPage1.Controls.Add( this.cbLoyaltyClub );
			this.tabPage1.Controls.Add( this.firmNameTextBox );
			this.tabPage1.Controls.Add( this.cbUseCurrency );
			this.tabPage1.Controls.Add( this.label1 );
			this.tabPage1.Controls.Add( this.cbCurrency );
			this.tabPage1.Controls.Add( this.firmAddressTextBox );
			this.tabPage1.Controls.Add( this.label7 );
			this.tabPage1.Controls.Add( this.tbDocPrefix );
			this.tabPage1.Controls.Add( this.tbTaxIdentNum );
			this.tabPage1.Controls.Add( this.label2 );
			this.tabPage1.Controls.Add( this.label6 );
			this.tabPage1.Controls.Add( this.tbSertificateNum );
			this.tabPage1.Controls.Add( this.tbRegistryNum );
			this.tabPage1.Controls.Add( this.label3 );
			this.tabPage1.Controls.Add( this.label5 );
			this.tabPage1.Controls.Add( this.tbMailAddr );
			this.tabPage1.Controls.Add( this.tbPhones );
			this.tabPage1.Controls.Add( this.label4 );
			this.tabPage1.Location = new System.Drawing.Point( 4, 25 );
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding( 3 );
			this.tabPage1.Size = new System.Drawing.Size( 514, 356 );
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Общие";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// cbAskPinCode
			// 
			this.cbAskPinCode.Checked = true;
			this.cbAskPinCode.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			this.cbAskPinCode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.cbAskPinCode.Location = new System.Drawing.Point( 6, 328 );
			this.cbAskPinCode.Name = "cbAskPinCode";
			this.cbAskPinCode.Size = new System.Drawing.Size( 157, 20 );
			this.cbAskPinCode.TabIndex = 20;
			this.cbAskPinCode.Text = "Запрашивать ПИН код";
			this.cbAskPinCode.ThreeState = true;
			// 
			// cbLoyaltyClub
			// 
			this.cbLoyaltyClub.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.cbLoyaltyClub.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbLoyaltyClub.Enabled = false;
			this.cbLoyaltyClub.Location = new System.Drawing.Point( 188, 301 );
			this.cbLoyaltyClub.Name = "cbLoyaltyClub";
			this.cbLoyaltyClub.Size = new System.Drawing.Size( 322, 21 );
			this.cbLoyaltyClub.TabIndex = 19;
			// 
			// cbCurrency
			// 
			this.cbCurrency.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right );
			this.cbCurrency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCurrency.Enabled = false;
			this.cbCurrency.Location = new System.Drawing.Point( 188, 275 );
			this.cbCurrency.Name = "cbCurrency";
			this.cbCurrency.Size = new System.Drawing.Size( 322, 21 );
			this.cbCurrency.TabIndex = 17;
			// 
			// tabPage2
			// 
			this.tabPage2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage2.Controls.Add( this.dgvWarehouses );
			this.tabPage2.Controls.Add( this.panel3 );
			this.tabPage2.Controls.Add( this.dgvFirmWarehouses );
			this.tabPage2.Location = new System.Drawing.Point( 4, 25 );
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding( 3 );
			this.tabPage2.Size = new System.Drawing.Size( 514, 356 );
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Склады";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// dgvWarehouses
			// 
			this.dgvWarehouses.AllowDrop = true;
			this.dgvWarehouses.AllowUserToAddRows = false;
			this.dgvWarehouses.AllowUserToDeleteRows = false;
			this.dgvWarehouses.AllowUserToResizeRows = false;
			this.dgvWarehouses.AutoGenerateColumns = false;
			this.dgvWarehouses.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvWarehouses.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvWarehouses.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.WarehouseNameColumn,
            this.idDataGridViewTextBoxColumn,
            this.nameDataGridViewTextBoxColumn} );
			this.dgvWarehouses.DataSource = this.bsWarehouses;
			this.dgvWarehouses.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvWarehouses.Location = new System.Drawing.Point( 242, 3 );
			this.dgvWarehouses.Name = "dgvWarehouses";
			this.dgvWarehouses.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvWarehouses.RowHeadersVisible = false;
			this.dgvWarehouses.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvWarehouses.ShowCellErrors = false;
			this.dgvWarehouses.ShowCellToolTips = false;
			this.dgvWarehouses.ShowEditingIcon = false;
			this.dgvWarehouses.ShowRowErrors = false;
			this.dgvWarehouses.Size = new System.Drawing.Size( 267, 348 );
			this.dgvWarehouses.TabIndex = 2;
			this.dgvWarehouses.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dgvWarehouses_CellDoubleClick );
			// 
			// WarehouseNameColumn
			// 
			this.WarehouseNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.WarehouseNameColumn.DataPropertyName = "Name";
			this.WarehouseNameColumn.FillWeight = 144.1624F;
			this.WarehouseNameColumn.HeaderText = "Наименование";
			this.WarehouseNameColumn.Name = "WarehouseNameColumn";
			this.WarehouseNameColumn.ReadOnly = true;
			// 
			// idDataGridViewTextBoxColumn
			// 
			this.idDataGridViewTextBoxColumn.DataPropertyName = "Id";
			this.idDataGridViewTextBoxColumn.HeaderText = "Id";
			this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
			this.idDataGridViewTextBoxColumn.Visible = false;
			// 
			// nameDataGridViewTextBoxColumn
			// 
			this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
			this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			this.nameDataGridViewTextBoxColumn.Visible = false;
			// 
			// bsWarehouses
			// 
			this.bsWarehouses.DataSource = typeof( QuaneRen.MP2003.SAManager.Domain.Objects.Warehouse );
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel3.Controls.Add( this.btnDeleteAll );
			this.panel3.Controls.Add( this.btnCopyAll );
			this.panel3.Controls.Add( this.btnDeleteSelected );
			this.panel3.Controls.Add( this.btnCopySelected );
			this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point( 182, 3 );
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size( 60, 348 );
			this.panel3.TabIndex = 1;
			// 
			// btnDeleteAll
			// 
			this.btnDeleteAll.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnDeleteAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDeleteAll.Location = new System.Drawing.Point( 10, 226 );
			this.btnDeleteAll.Name = "btnDeleteAll";
			this.btnDeleteAll.Size = new System.Drawing.Size( 38, 40 );
			this.btnDeleteAll.TabIndex = 3;
			this.btnDeleteAll.Text = ">>";
			this.btnDeleteAll.UseVisualStyleBackColor = true;
			this.btnDeleteAll.Click += new System.EventHandler( this.btnDeleteAll_Click );
			// 
			// btnCopyAll
			// 
			this.btnCopyAll.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnCopyAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCopyAll.Font = new System.Drawing.Font(
				"Microsoft Sans Serif",
				8.25F,
				System.Drawing.FontStyle.Regular,
				System.Drawing.GraphicsUnit.Point,
				( ( byte )( 204 ) ) );
			this.btnCopyAll.Location = new System.Drawing.Point( 10, 78 );
			this.btnCopyAll.Name = "btnCopyAll";
			this.btnCopyAll.Size = new System.Drawing.Size( 38, 40 );
			this.btnCopyAll.TabIndex = 0;
			this.btnCopyAll.Text = "<<";
			this.btnCopyAll.UseVisualStyleBackColor = true;
			this.btnCopyAll.Click += new System.EventHandler( this.btnCopyAll_Click );
			// 
			// btnDeleteSelected
			// 
			this.btnDeleteSelected.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnDeleteSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnDeleteSelected.Location = new System.Drawing.Point( 10, 180 );
			this.btnDeleteSelected.Name = "btnDeleteSelected";
			this.btnDeleteSelected.Size = new System.Drawing.Size( 38, 40 );
			this.btnDeleteSelected.TabIndex = 2;
			this.btnDeleteSelected.Text = ">";
			this.btnDeleteSelected.UseVisualStyleBackColor = true;
			this.btnDeleteSelected.Click += new System.EventHandler( this.btnDeleteSelected_Click );
			// 
			// btnCopySelected
			// 
			this.btnCopySelected.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btnCopySelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCopySelected.Location = new System.Drawing.Point( 10, 124 );
			this.btnCopySelected.Name = "btnCopySelected";
			this.btnCopySelected.Size = new System.Drawing.Size( 38, 40 );
			this.btnCopySelected.TabIndex = 1;
			this.btnCopySelected.Text = "<";
			this.btnCopySelected.UseVisualStyleBackColor = true;
			this.btnCopySelected.Click += new System.EventHandler( this.btnCopySelected_Click );
			// 
			// dgvFirmWarehouses
			// 
			this.dgvFirmWarehouses.AllowDrop = true;
			this.dgvFirmWarehouses.AllowUserToAddRows = false;
			this.dgvFirmWarehouses.AllowUserToDeleteRows = false;
			this.dgvFirmWarehouses.AllowUserToResizeRows = false;
			this.dgvFirmWarehouses.AutoGenerateColumns = false;
			this.dgvFirmWarehouses.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvFirmWarehouses.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvFirmWarehouses.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.ArtExtGrpArtNameColumn} );
			this.dgvFirmWarehouses.DataSource = this.bsFirmWarehouses;
			this.dgvFirmWarehouses.Dock = System.Windows.Forms.DockStyle.Left;
			this.dgvFirmWarehouses.Location = new System.Drawing.Point( 3, 3 );
			this.dgvFirmWarehouses.Name = "dgvFirmWarehouses";
			this.dgvFirmWarehouses.ReadOnly = true;
			this.dgvFirmWarehouses.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvFirmWarehouses.RowHeadersVisible = false;
			this.dgvFirmWarehouses.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvFirmWarehouses.ShowCellErrors = false;
			this.dgvFirmWarehouses.ShowCellToolTips = false;
			this.dgvFirmWarehouses.ShowEditingIcon = false;
			this.dgvFirmWarehouses.ShowRowErrors = false;
			this.dgvFirmWarehouses.Size = new System.Drawing.Size( 179, 348 );
			this.dgvFirmWarehouses.TabIndex = 0;
			this.dgvFirmWarehouses.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dgvFirmWarehouses_CellDoubleClick );
			// 
			// ArtExtGrpArtNameColumn
			// 
			this.ArtExtGrpArtNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ArtExtGrpArtNameColumn.DataPropertyName = "Name";
			this.ArtExtGrpArtNameColumn.HeaderText = "Наименование";
			this.ArtExtGrpArtNameColumn.Name = "ArtExtGrpArtNameColumn";
			this.ArtExtGrpArtNameColumn.ReadOnly = true;
			// 
			// bsFirmWarehouses
			// 
			this.bsFirmWarehouses.DataSource = typeof( QuaneRen.MP2003.SAManager.Domain.Objects.Warehouse );
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
				| System.Windows.Forms.AnchorStyles.Left )
				| System.Windows.Forms.AnchorStyles.Right ) );
			this.groupBox1.Controls.Add( this.tabControl1 );
			this.groupBox1.Location = new System.Drawing.Point( 4, 3 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 528, 404 );
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Информация";
			// 
			// UpdateFirmForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size( 536, 474 );
			this.Controls.Add( this.groupBox1 );
			this.Controls.Add( this.actionGroupBox );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateFirmForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closing += new System.ComponentModel.CancelEventHandler( this.UpdateFirmForm_Closing );
			this.Load += new System.EventHandler( this.UpdateFirmForm_Load );
			this.actionGroupBox.ResumeLayout( false );
			this.tabControl1.ResumeLayout( false );
			this.tabPage1.ResumeLayout( false );
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize )( this.dgvWarehouses ) ).EndInit();
			( ( System.ComponentModel.ISupportInitialize )( this.bsWarehouses ) ).EndInit();
			this.panel3.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize )( this.dgvFirmWarehouses ) ).EndInit();
			( ( System.ComponentModel.ISupportInitialize )( this.bsFirmWarehouses ) ).EndInit();
			this.groupBox1.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion Component Designer generated code

		private void UpdateFirmForm_Load( object sender, System.EventArgs e )
		{
			// Starts the asynchronous load once the form is shown. The controls stay empty until
			// the domain reports completion.
			LoadData();
		}

		private void UpdateFirmForm_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// Unsubscribing first stops domain events from reaching a closing form. This runs on
			// every close, whether OK or Cancel.
			mainDomain.NeedToUpdateDBOperationInformation -=
				new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler( mainDomain_NeedToUpdateDBOperationInformation );
			firmDomain.SourceUpdatingWasFinished -=
				new MethodInvoker( firmDomain_SourceUpdatingWasFinished );
			firmDomain.NeedToUpdateDBOperationInformation -=
				new QuaneRen.MP2003.SAManager.Domain.InfoEventHandler( firmDomain_NeedToUpdateDBOperationInformation );

			// Called after the subscriptions are removed, on both OK and Cancel.
			mainDomain.Clear();
		}

		private void cbUseCurrency_CheckedChanged( object sender, System.EventArgs e )
		{
			// Attached only to cbUseCurrency, so the cast always sees that check box.
			CheckBox checkBox = ( CheckBox ) sender;

			cbCurrency.Enabled = checkBox.Checked;
		}

		private void cbUseLoyaltyClub_CheckedChanged( object sender, System.EventArgs e )
		{
			CheckBox checkBox = ( CheckBox ) sender;

			// Keeps the loyalty club selector usable only while its Use box is ticked.
			cbLoyaltyClub.Enabled = checkBox.Checked;
		}

		/// <summary>
		/// The "&lt;&lt;" button moves all available warehouses to the firm.
		/// </summary>
		private void btnCopyAll_Click( object sender, System.EventArgs e )
		{
			CopyAllRecords();
		}

		/// <summary>
		/// The "&gt;&gt;" button returns all of the firm's warehouses to the available list.
		/// </summary>
		private void btnDeleteAll_Click( object sender, System.EventArgs e )
		{
			DeleteAllRecords();
		}

		/// <summary>
		/// The "&lt;" button moves the selected available warehouses to the firm.
		/// </summary>
		private void btnCopySelected_Click( object sender, System.EventArgs e )
		{
			CopySelectedRecords();
		}

		/// <summary>
		/// The "&gt;" button returns the selected firm warehouses to the available list.
		/// </summary>
		private void btnDeleteSelected_Click( object sender, System.EventArgs e )
		{
			DeleteSelectedRecords();
		}

		private void dgvFirmWarehouses_CellDoubleClick( object sender, System.Windows.Forms.DataGridViewCellEventArgs e )
		{
			// Acts on every selected row, not just the row that was double-clicked.
			DeleteSelectedRecords();
		}

		private void dgvWarehouses_CellDoubleClick( object sender, System.Windows.Forms.DataGridViewCellEventArgs e )
		{
			// Double-clicking the available grid assigns its selected warehouses to the firm.
			CopySelectedRecords();
		}
	}
}
