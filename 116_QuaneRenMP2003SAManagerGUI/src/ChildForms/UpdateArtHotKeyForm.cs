/*
 * A dialog that adds, modifies or restores one art hot key: a one-character key stroke tied to a
 * hot key set and to one pack of an art found by its numeric code. The constructor takes the art
 * hot key, art, pack and hot key set domains from the main domain and subscribes to their events.
 * Loading, art lookup and saving run on thread-pool threads through delegate BeginInvoke. While
 * they run, the domains raise source-updating events, and the handlers marshal back with Invoke to
 * bind combo boxes and fill text boxes. Progress messages from the domains go to a splash. Accept
 * validates on the UI thread before saving, and closing detaches every handler and clears the main
 * domain.
 */
using System;
using System.Globalization;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms {
	/// <summary>
	/// Summary description for UpdateArtHotKeyForm.
	/// </summary>
	public class UpdateArtHotKeyForm : Form {
		// controls
		private Label _nameLabel;
		private Label _artHotKeySetLabel;
		private Label _packLabel;
		private Label _artNameLabel;
		private Label _artCodeLabel;
		private Label _artHotKeyLabel;
		private GroupBox _actionGroupBox;
		private GroupBox _infoGroupBox;
		private Button _cancelButton;
		private Button _acceptButton;
		private Button _findButton;
		private FixedSingleComboBox _artHotKeySetComboBox;
		private FixedSingleComboBox _packComboBox;
		private TextBox _artNameTextBox;
		private TextBox _artCodeTextBox;
		private TextBox _artHotKeyStrokeTextBox;

		// components
		private readonly Container _components = null;

		// domains
		private readonly IUpdateArtHotKeyFormDomain _mainDomain;
		/// <summary>
		/// Sub-domains taken from the main domain in the constructor; the ones named Show hold the
		/// last loaded Source that the Process methods and the validation read.
		/// </summary>
		private readonly IUpdateArtHotKeyFormArtHotKeyDomain _artHotKeyDomain;
		private readonly IUpdateArtHotKeyFormShowArtHotKeyDomain _showArtHotKeyDomain;
		private readonly IUpdateArtHotKeyFormArtDomain _artDomain;
		private readonly IUpdateArtHotKeyFormShowArtDomain _showArtDomain;
		private readonly IUpdateArtHotKeyFormPackDomain _packDomain;
		private readonly IUpdateArtHotKeyFormShowPackDomain _showPackDomain;
		private readonly IUpdateArtHotKeyFormArtHotKeySetDomain _artHotKeySetDomain;
		private readonly IUpdateArtHotKeyFormShowArtHotKeySetDomain _showArtHotKeySetDomain;

		// user information
		private readonly UserActionType _userAction;
		/// <summary>
		/// Holds -1 in Add mode. Validation compares it with the id of any existing record that has
		/// the same set and stroke, so a record being edited does not conflict with itself.
		/// </summary>
		private readonly int _currentArtHotKeyId;

		// splash
		private readonly Splash _splash;

		#region Initialize

		public UpdateArtHotKeyForm(
			Form owner,
			IUpdateArtHotKeyFormDomain mainDomain,
			UserActionType userAction,
			int artHotKeyId) {
			// 
			// Required for Windows Form Designer support
			// 
			InitializeComponent();

			// Owner must be set first, because the positioning below reads Owner.ClientRectangle
			// and Owner.PointToScreen.
			Owner = owner;

			// The Find button and Enter in the code box both start the same lookup.
			_findButton.Click += findButton_Click;
			_artCodeTextBox.KeyDown += artCodeTextBox_KeyDown;

			// location on parent form
			int xShift = Owner.ClientRectangle.Width / 2;
			int yShift = Owner.ClientRectangle.Height / 2;
			// Centers the form over the owner's client area. For example, an 800x600 client area
			// and a 385x270 form give (400-192, 300-135) = (208, 165) in client coordinates, which
			// is then converted to screen coordinates.
			int xPos = xShift - Width / 2;
			int yPos = yShift - Height / 2;
			Location = Owner.PointToScreen(new Point(xPos, yPos));

			// initialize user information
			_userAction = userAction;
			// Add uses -1 as the id. Modify and Restore keep the given id. Any other value leaves
			// the id at its default of 0 and the caption unset.
			switch (userAction) {
				case UserActionType.Add:
					_currentArtHotKeyId = -1;
					Text = UIResourceManager.GetString(1950);
					break;
				case UserActionType.Modify:
					_currentArtHotKeyId = artHotKeyId;
					Text = UIResourceManager.GetString(1951);
					break;
				case UserActionType.Restore:
					_currentArtHotKeyId = artHotKeyId;
					Text = UIResourceManager.GetString(1952);
					break;
			}

			_splash = new Splash(this);


			// initialize ArtHotKey domain 
			_mainDomain = mainDomain;
			mainDomain.NeedToUpdateDBOperationInformation += mainDomain_NeedToUpdateDBOperationInformation;

			_artHotKeyDomain = mainDomain.IArtHotKeyDomain;
			// These events are raised on the worker thread that loads data, so their handlers use
			// Invoke to touch controls.
			_artHotKeyDomain.SourceUpdatingWasFinished += artHotKeyDomain_SourceUpdatingWasFinished;
			_artHotKeyDomain.NeedToUpdateDBOperationInformation += artHotKeyDomain_NeedToUpdateDBOperationInformation;
			_showArtHotKeyDomain = _artHotKeyDomain.IShowDomain;

			_artDomain = mainDomain.IArtDomain;
			_artDomain.SourceUpdatingWasFinished += artDomain_SourceUpdatingWasFinished;
			_artDomain.NeedToUpdateDBOperationInformation += artDomain_NeedToUpdateDBOperationInformation;
			_showArtDomain = _artDomain.IShow;

			_packDomain = mainDomain.IPackDomain;
			// The pack domain also reports when an update starts, so the pack combo can be unbound
			// before its source is refilled.
			_packDomain.SourceUpdatingWasStarted += packDomain_SourceUpdatingWasStarted;
			_packDomain.SourceUpdatingWasFinished += packDomain_SourceUpdatingWasFinished;
			_packDomain.NeedToUpdateDBOperationInformation += packDomain_NeedToUpdateDBOperationInformation;
			_showPackDomain = _packDomain.IShowDomain;

			_artHotKeySetDomain = mainDomain.IArtHotKeySetDomain;
			_artHotKeySetDomain.SourceUpdatingWasFinished += artHotKeySetDomain_SourceUpdatingWasFinished;
			_artHotKeySetDomain.NeedToUpdateDBOperationInformation += artHotKeySetDomain_NeedToUpdateDBOperationInformation;
			_showArtHotKeySetDomain = _artHotKeySetDomain.IShow;
		}

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing) {
			if (disposing && _components != null) {
				_components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			_nameLabel = new Label();
			_actionGroupBox = new GroupBox();
			_cancelButton = new Button();
			_acceptButton = new Button();
			_infoGroupBox = new GroupBox();
			_artHotKeySetComboBox = new FixedSingleComboBox();
			_artHotKeySetLabel = new Label();
			_packComboBox = new FixedSingleComboBox();
			_packLabel = new Label();
			_artNameTextBox = new TextBox();
			_artNameLabel = new Label();
			_findButton = new Button();
			_artCodeTextBox = new TextBox();
			_artCodeLabel = new Label();
			_artHotKeyLabel = new Label();
			_artHotKeyStrokeTextBox = new TextBox();
			_actionGroupBox.SuspendLayout();
			_infoGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// nameLabel
			// 
			_nameLabel.ImeMode = ImeMode.NoControl;
			_nameLabel.Location = new Point(8, 20);
			_nameLabel.Name = "_nameLabel";
			_nameLabel.Size = new Size(72, 18);
			_nameLabel.TabIndex = 0;
			_nameLabel.Text = "Клавиша:";

			// 
			// actionGroupBox
			// 
			_actionGroupBox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) |
												(AnchorStyles.Right);
			_actionGroupBox.Controls.Add(_cancelButton);
			_actionGroupBox.Controls.Add(_acceptButton);
			_actionGroupBox.Location = new Point(4, 181);
			_actionGroupBox.Name = "_actionGroupBox";
			_actionGroupBox.Size = new Size(369, 56);
			_actionGroupBox.TabIndex = 1;
			_actionGroupBox.TabStop = false;
			_actionGroupBox.Text = "Действия";

			// 
			// cancelButton
			// 
			_cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			_cancelButton.DialogResult = DialogResult.Cancel;
			_cancelButton.FlatStyle = FlatStyle.Flat;
			_cancelButton.ImeMode = ImeMode.NoControl;
			_cancelButton.Location = new Point(281, 20);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new Size(78, 23);
			_cancelButton.TabIndex = 1;
			_cancelButton.Text = "Отменить";
			_cancelButton.Click += cancelButton_Click;

			// 
			// acceptButton
			// 
			_acceptButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			_acceptButton.FlatStyle = FlatStyle.Flat;
			_acceptButton.ImeMode = ImeMode.NoControl;
			_acceptButton.Location = new Point(201, 20);
			_acceptButton.Name = "_acceptButton";
			_acceptButton.Size = new Size(75, 23);
			_acceptButton.TabIndex = 0;
			_acceptButton.Text = "Принять";
			_acceptButton.Click += acceptButton_Click;

			// 
			// infoGroupBox
			// 
			_infoGroupBox.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) |
							 AnchorStyles.Left) |
												(AnchorStyles.Right));
			_infoGroupBox.Controls.Add(_artHotKeySetComboBox);
			_infoGroupBox.Controls.Add(_artHotKeySetLabel);
			_infoGroupBox.Controls.Add(_packComboBox);
			_infoGroupBox.Controls.Add(_packLabel);
			_infoGroupBox.Controls.Add(_artNameTextBox);
			_infoGroupBox.Controls.Add(_artNameLabel);
			_infoGroupBox.Controls.Add(_findButton);
			_infoGroupBox.Controls.Add(_artCodeTextBox);
			_infoGroupBox.Controls.Add(_artCodeLabel);
			_infoGroupBox.Controls.Add(_artHotKeyLabel);
			_infoGroupBox.Controls.Add(_artHotKeyStrokeTextBox);
			_infoGroupBox.Location = new Point(5, 0);
			_infoGroupBox.Name = "_infoGroupBox";
			_infoGroupBox.Size = new Size(368, 179);
			_infoGroupBox.TabIndex = 0;
			_infoGroupBox.TabStop = false;
			_infoGroupBox.Text = "Информация";

			// 
			// artHotKeySetComboBox
			// 
			_artHotKeySetComboBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) |
													  (AnchorStyles.Right));
			_artHotKeySetComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_artHotKeySetComboBox.Location = new Point(100, 50);
			_artHotKeySetComboBox.Name = "_artHotKeySetComboBox";
			_artHotKeySetComboBox.Size = new Size(259, 21);
			_artHotKeySetComboBox.TabIndex = 3;

			// 
			// artHotKeySetLabel
			// 
			_artHotKeySetLabel.Location = new Point(8, 53);
			_artHotKeySetLabel.Name = "_artHotKeySetLabel";
			_artHotKeySetLabel.Size = new Size(48, 16);
			_artHotKeySetLabel.TabIndex = 2;
			_artHotKeySetLabel.Text = "Набор:";

			// 
			// packComboBox
			// 
			_packComboBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) |
											(AnchorStyles.Right));
			_packComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_packComboBox.Location = new Point(100, 147);
			_packComboBox.Name = "_packComboBox";
			_packComboBox.Size = new Size(259, 21);
			_packComboBox.TabIndex = 10;

			// 
			// packLabel
			// 
			_packLabel.Location = new Point(8, 150);
			_packLabel.Name = "_packLabel";
			_packLabel.Size = new Size(74, 18);
			_packLabel.TabIndex = 9;
			_packLabel.Text = "Упаковка:";

			// 
			// artNameTextBox
			// 
			_artNameTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) |
										   (AnchorStyles.Right));
			_artNameTextBox.BorderStyle = BorderStyle.FixedSingle;
			_artNameTextBox.Enabled = false;
			_artNameTextBox.Location = new Point(100, 115);
			_artNameTextBox.MaxLength = 30;
			_artNameTextBox.Name = "_artNameTextBox";
			_artNameTextBox.Size = new Size(259, 20);
			_artNameTextBox.TabIndex = 8;

			// 
			// artNameLabel
			// 
			_artNameLabel.AccessibleRole = AccessibleRole.None;
			_artNameLabel.Location = new Point(8, 117);
			_artNameLabel.Name = "_artNameLabel";
			_artNameLabel.Size = new Size(85, 18);
			_artNameLabel.TabIndex = 7;
			_artNameLabel.Text = "Имя товара:";

			// 
			// findButton
			// 
			_findButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			_findButton.FlatStyle = FlatStyle.Flat;
			_findButton.Location = new Point(278, 82);
			_findButton.Name = "_findButton";
			_findButton.Size = new Size(80, 27);
			_findButton.TabIndex = 6;
			_findButton.Text = "Искать";

			// 
			// artCodeTextBox
			// 
			_artCodeTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) |
										  (AnchorStyles.Right));
			_artCodeTextBox.BorderStyle = BorderStyle.FixedSingle;
			_artCodeTextBox.Location = new Point(100, 83);
			_artCodeTextBox.MaxLength = 30;
			_artCodeTextBox.Name = "_artCodeTextBox";
			_artCodeTextBox.Size = new Size(171, 20);
			_artCodeTextBox.TabIndex = 5;

			// 
			// artCodeLabel
			// 
			_artCodeLabel.Location = new Point(8, 85);
			_artCodeLabel.Name = "_artCodeLabel";
			_artCodeLabel.Size = new Size(85, 18);
			_artCodeLabel.TabIndex = 4;
			_artCodeLabel.Text = "Код товара:";

			// 
			// artHotKeyLabel
			// 
			_artHotKeyLabel.ImeMode = ImeMode.NoControl;
			_artHotKeyLabel.Location = new Point(8, 20);
			_artHotKeyLabel.Name = "_artHotKeyLabel";
			_artHotKeyLabel.Size = new Size(72, 18);
			_artHotKeyLabel.TabIndex = 0;
			_artHotKeyLabel.Text = "Клавиша:";

			// 
			// artHotKeyStrokeTextBox
			// 
			_artHotKeyStrokeTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) |
											(AnchorStyles.Right));
			_artHotKeyStrokeTextBox.BorderStyle = BorderStyle.FixedSingle;
			_artHotKeyStrokeTextBox.Location = new Point(100, 18);
			_artHotKeyStrokeTextBox.MaxLength = 1;
			_artHotKeyStrokeTextBox.Name = "_artHotKeyStrokeTextBox";
			_artHotKeyStrokeTextBox.Size = new Size(259, 20);
			_artHotKeyStrokeTextBox.TabIndex = 1;

			// 
			// UpdateArtHotKeyForm
			// 
			AutoScaleBaseSize = new Size(5, 13);
			CancelButton = _cancelButton;
			ClientSize = new Size(377, 242);
			Controls.Add(_infoGroupBox);
			Controls.Add(_actionGroupBox);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "UpdateArtHotKeyForm";
			StartPosition = FormStartPosition.CenterScreen;
			Load += UpdateArtHotKeyForm_Load;
			Closing += UpdateArtHotKeyForm_Closing;
			_actionGroupBox.ResumeLayout(false);
			_infoGroupBox.ResumeLayout(false);
			_infoGroupBox.PerformLayout();
			ResumeLayout(false);
		}

		#endregion

		#region Methods

		private delegate void LookForArtDelegate(int artCode);

		/// <summary>
		/// Runs on the UI thread after a hot key record loads. It copies the stroke and selects the
		/// set, which needs the set combo to be bound already. If no record was found, the controls
		/// are left unchanged.
		/// </summary>
		private void ProcessEndingUpdatingArtHotKeySource() {
			ArtHotKeyInfo artHotKeyInfo = _showArtHotKeyDomain.Source;
			if (artHotKeyInfo.RecordWasFound) {
				_artHotKeyStrokeTextBox.Text = artHotKeyInfo.ArtHotKeyStroke;
				_artHotKeySetComboBox.SelectedValue = artHotKeyInfo.ArtHotKeySetId;
			}
		}

		/// <summary>
		/// A found art fills both code and name. When no art is found, only the name is cleared, so
		/// the code the user typed stays in the box.
		/// </summary>
		private void ProcessEndingUpdatingArtSource() {
			ArtInfo artInfo = _showArtDomain.Source;
			if (artInfo.RecordWasFound) {
				_artCodeTextBox.Text = artInfo.ArtCode.ToString(CultureInfo.InvariantCulture);
				_artNameTextBox.Text = artInfo.ArtName;
			}
			else
				_artNameTextBox.Text = "";
		}

		/// <summary>
		/// Unbinds the pack combo while the pack source is being replaced.
		/// </summary>
		private void ProcessBeginningUpdatingPackSource() {
			_packComboBox.DataSource = null;
		}

		/// <summary>
		/// ValueMember and DisplayMember are set before DataSource so the binding uses the domain's
		/// column names as soon as it attaches.
		/// </summary>
		private void ProcessEndingUpdatingPackSource() {
			_packComboBox.ValueMember = _showPackDomain.PackIdColumnName;
			_packComboBox.DisplayMember = _showPackDomain.PackNameColumnName;
			_packComboBox.DataSource = _showPackDomain.Source;
		}

		private void ProcessEndingUpdatingArtHotKeySetSource() {
			_artHotKeySetComboBox.ValueMember = _showArtHotKeySetDomain.ArtHotKeySetId;
			_artHotKeySetComboBox.DisplayMember = _showArtHotKeySetDomain.ArtHotKeySetName;
			_artHotKeySetComboBox.DataSource = _showArtHotKeySetDomain.Source;
		}

		/// <summary>
		/// Input is checked on the UI thread before any worker starts. Empty or whitespace text
		/// shows message 1954. Text that Convert.ToInt32 rejects, such as "12a" or a value beyond
		/// int range like "99999999999", throws and shows message 1955.
		/// </summary>
		private void LookForArt() {
			string strArtCode = _artCodeTextBox.Text.Trim();
			if (strArtCode.Length == 0) {
				var message = UIResourceManager.GetString(1954);
				SAMessage.ShowInformation(this, message);
				return;
			}

			int artCode;
			try {
				artCode = Convert.ToInt32(strArtCode);
			}
			catch {
				string message = UIResourceManager.GetString(1955);
				SAMessage.ShowInformation(this, message);
				return;
			}

			LookForArtDelegate method = _LookForArt;
			// Runs _LookForArt on a thread-pool thread so the splash and the domain events can
			// update while the query runs.
			method.BeginInvoke(artCode, null, null);
		}

		/// <summary>
		/// Worker-thread lookup. Loading the art raises its finished event, which fills the code
		/// and name boxes. A found art then has its packs loaded by art id, which rebinds the pack
		/// combo. A missing art shows message 1956 instead. The splash is hidden in every path.
		/// </summary>
		private void _LookForArt(int artCode) {
			try {
				_splash.Show();

				_showArtDomain.LoadNotDeletedRecordByCode(artCode);
				var artInfo = _showArtDomain.Source;
				if (artInfo.RecordWasFound)
					_showPackDomain.LoadRecord(artInfo.ArtId);
				else {
					_splash.Hide();
					string message = UIResourceManager.GetString(1956);
					SAMessage.ShowInformation(this, message);
				}
			}
			catch (Exception ex) {
				_splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
			finally {
				_splash.Hide();
			}
		}

		private void LoadData() {
			MethodInvoker method = _LoadData;
			method.BeginInvoke(null, null);
		}

		/// <summary>
		/// Worker-thread initial load. Hot key sets are loaded first so the set combo is bound
		/// before the hot key record's set id is selected in it.
		/// </summary>
		private void _LoadData() {
			try {
				_splash.Show();

				// show all ArtHotKeySets
				_showArtHotKeySetDomain.LoadNotDeletedRecords();

				// show ArtHotKey information
				if (_userAction != UserActionType.Add) {
					// In Modify and Restore, the record is loaded. If it has a pack, the pack's
					// art and that art's packs are loaded, and the pack is then selected by id.
					_showArtHotKeyDomain.LoadRecordIntoDataSet(_currentArtHotKeyId);
					ArtHotKeyInfo artHotKeyInfo = _showArtHotKeyDomain.Source;
					if (artHotKeyInfo.RecordWasFound && !artHotKeyInfo.IsPackIdNull) {
						PackInfo packInfo = _packDomain.GetPackInfo(artHotKeyInfo.PackId);
						// Note the inverted flag here: the branch runs when the pack record
						// exists.
						if (!packInfo.RecordWasNotFound) {
							_showArtDomain.LoadNotDeletedRecordById(packInfo.ArtId);
							_showPackDomain.LoadRecord(packInfo.ArtId);
							// The pack combo is already bound at this point, because the pack
							// finished handler is called through a blocking Invoke.
							ControlHelper.SetPropertyValue<ComboBox, int>(_packComboBox, "SelectedValue", artHotKeyInfo.PackId);
						}
					}
				}
			}
			catch (Exception ex) {
				_splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
			finally {
				_splash.Hide();
			}
		}

		/// <summary>
		/// Checks run in a fixed order, and the first failure shows its message and returns false:
		/// stroke, set, art, pack, then uniqueness.
		/// </summary>
		private bool VerificationValuesOfUiElements() {
			// verify art hot key stroke value
			string artHotKeyStroke = GetArtHotKeyStroke().Trim();
			if (artHotKeyStroke.Length == 0) {
				var message = UIResourceManager.GetString(1957);
				SAMessage.ShowInformation(this, message);
				return false;
			}

			// verify art hot key set id value
			int artHotKeySetId = GetCurrentArtHotKeySetId();
			if (artHotKeySetId == -1) {
				var message = UIResourceManager.GetString(1960);
				SAMessage.ShowInformation(this, message);
				return false;
			}

			// This check uses the art last loaded into the show domain, not the current text of
			// the code box.
			ArtInfo artInfo = _showArtDomain.Source;
			if (!artInfo.RecordWasFound) {
				var message = UIResourceManager.GetString(1958);
				SAMessage.ShowInformation(this, message);
				return false;
			}

			// verify pack id value
			int packId = GetCurrentPackId();
			if (packId == -1) {
				var message = UIResourceManager.GetString(1959);
				SAMessage.ShowInformation(this, message);
				return false;
			}

			// Looks for an existing record with this set and stroke. For example, when editing id
			// 7 with stroke "A" in set 3, a match on id 7 passes and a match on id 9 fails. In Add
			// mode the id is -1, so any match fails.
			ArtHotKeyInfo newArtHotKeyInfo = _artHotKeyDomain.GetArtHotKeyInfo(artHotKeySetId, artHotKeyStroke);
			if (newArtHotKeyInfo.RecordWasFound && newArtHotKeyInfo.ArtHotKeyId != _currentArtHotKeyId) {
				string message = UIResourceManager.GetString(1961);
				SAMessage.ShowInformation(this, message);
				return false;
			}
			return true;
		}

		private void SaveData() {
			MethodInvoker method = _SaveData;
			method.BeginInvoke(null, null);
		}

		/// <summary>
		/// Worker-thread save. It reads the UI values, calls the add, modify or restore domain that
		/// matches the mode, then commits through the main domain. Only a save without exceptions
		/// sets DialogResult to OK. On an exception the dialog stays open after a warning or error
		/// message.
		/// </summary>
		private void _SaveData() {
			try {
				_splash.Show();

				// get values from UI elements
				int artHotKeySetId = GetCurrentArtHotKeySetId();
				int packId = GetCurrentPackId();
				string artHotKeyStroke = GetArtHotKeyStroke();
				switch (_userAction) {
					case UserActionType.Add:
						IUpdateArtHotKeyFormAddArtHotKeyDomain addDomain = _artHotKeyDomain.IAddDomain;
						addDomain.Add(artHotKeySetId, packId, artHotKeyStroke);
						break;
					case UserActionType.Modify:
						IUpdateArtHotKeyFormModifyArtHotKeyDomain modifyDomain = _artHotKeyDomain.IModifyDomain;
						modifyDomain.Modify(_currentArtHotKeyId, artHotKeySetId, packId, artHotKeyStroke);
						break;
					case UserActionType.Restore:
						IUpdateArtHotKeyFormRestoreArtHotKeyDomain restoreDomain = _artHotKeyDomain.IRestoreDomain;
						restoreDomain.Restore(_currentArtHotKeyId, artHotKeySetId, packId, artHotKeyStroke);
						break;
				}
				_mainDomain.Save();
				SetFormOkDialogResult();
			}
			catch (ServerPolicyException ex) {
				_splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, ex);
			}
			catch (Exception ex) {
				_splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, ex);
			}
			finally {
				_splash.Hide();
			}
		}

		/// <summary>
		/// Reads the selected row through the combo's CurrencyManager. A Position of -1, which
		/// means no row is current, returns -1, and validation treats that as no pack chosen. The
		/// value comes from the ValueMember column of the current DataRowView.
		/// </summary>
		private int GetCurrentPackId() {
			var manager = (CurrencyManager)BindingContext[_packComboBox.DataSource];
			if (manager == null || manager.Position == -1)
				return -1;

			DataRow row = ((DataRowView)manager.Current).Row;
			int packId;
			if (row != null) {
				packId = Convert.ToInt32(row[_packComboBox.ValueMember]);
			}
			else
				packId = -1;
			return packId;
		}

		/// <summary>
		/// Same approach as GetCurrentPackId, applied to the hot key set combo.
		/// </summary>
		private int GetCurrentArtHotKeySetId() {
			var manager = (CurrencyManager)BindingContext[_artHotKeySetComboBox.DataSource];
			if (manager == null || manager.Position == -1)
				return -1;

			DataRow row = ((DataRowView)manager.Current).Row;
			int artHotKeySetId;
			if (row != null) {
				artHotKeySetId = Convert.ToInt32(row[_artHotKeySetComboBox.ValueMember]);
			}
			else
				artHotKeySetId = -1;
			return artHotKeySetId;
		}

		private delegate string StringDelegate();

		/// <summary>
		/// When called from a worker, as in _SaveData, the read is marshaled to the UI thread and
		/// its object result is converted back to a string.
		/// </summary>
		private string GetArtHotKeyStroke() {
			if (InvokeRequired) {
				StringDelegate method = _GetArtHotKeyStroke;

				return Convert.ToString(Invoke(method));
			}
			else {
				return _GetArtHotKeyStroke();
			}
		}

		private string _GetArtHotKeyStroke() {
			return _artHotKeyStrokeTextBox.Text;
		}

		/// <summary>
		/// Marshals to the UI thread when needed. Setting DialogResult on a modal form closes it.
		/// </summary>
		private void SetFormOkDialogResult() {
			if (InvokeRequired) {
				MethodInvoker method = _SetFormOkDialogResult;
				Invoke(method);
			}
			else {
				_SetFormOkDialogResult();
			}
		}

		private void _SetFormOkDialogResult() {
			DialogResult = DialogResult.OK;
		}

		#endregion

		#region Event handlers

		private void UpdateArtHotKeyForm_Load(object sender, EventArgs e) {
			LoadData();
		}

		/// <summary>
		/// Unbinds the combos and detaches every handler so the domains' events no longer reach
		/// this form, then calls Clear on the main domain.
		/// </summary>
		private void UpdateArtHotKeyForm_Closing(object sender, CancelEventArgs e) {
			_artHotKeySetComboBox.DataSource = null;
			_packComboBox.DataSource = null;

			_mainDomain.NeedToUpdateDBOperationInformation -= mainDomain_NeedToUpdateDBOperationInformation;

			_artHotKeyDomain.SourceUpdatingWasFinished -= artHotKeyDomain_SourceUpdatingWasFinished;
			_artHotKeyDomain.NeedToUpdateDBOperationInformation -= artHotKeyDomain_NeedToUpdateDBOperationInformation;

			_artDomain.SourceUpdatingWasFinished -= artDomain_SourceUpdatingWasFinished;
			_artDomain.NeedToUpdateDBOperationInformation -= artDomain_NeedToUpdateDBOperationInformation;

			_packDomain.SourceUpdatingWasStarted -= packDomain_SourceUpdatingWasStarted;
			_packDomain.SourceUpdatingWasFinished -= packDomain_SourceUpdatingWasFinished;
			_packDomain.NeedToUpdateDBOperationInformation -= packDomain_NeedToUpdateDBOperationInformation;

			_artHotKeySetDomain.SourceUpdatingWasFinished -= artHotKeySetDomain_SourceUpdatingWasFinished;
			_artHotKeySetDomain.NeedToUpdateDBOperationInformation -= artHotKeySetDomain_NeedToUpdateDBOperationInformation;

			_mainDomain.Clear();
		}

		// updating application instance domain event handling
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			_splash.SetText(info.message);
		}

		// updating ArtHotKey domain event handling
		private void artHotKeyDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = ProcessEndingUpdatingArtHotKeySource;
			// Invoke blocks the worker until the controls are updated, so later steps of the same
			// worker see them filled.
			Invoke(method);
		}

		private void artHotKeyDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			_splash.SetText(info.message);
		}

		// updating Art domain event handling
		private void artDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = ProcessEndingUpdatingArtSource;
			Invoke(method);
		}

		private void artDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			_splash.SetText(info.message);
		}

		// updating Pack domain event handling
		private void packDomain_SourceUpdatingWasStarted() {
			MethodInvoker method = ProcessBeginningUpdatingPackSource;
			// Blocking, like the other handlers, so the combo is unbound before the pack domain
			// replaces its source.
			Invoke(method);
		}

		private void packDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = ProcessEndingUpdatingPackSource;
			Invoke(method);
		}

		private void packDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			_splash.SetText(info.message);
		}


		// updating ArtHotKeySet domain event handling

		private void artHotKeySetDomain_SourceUpdatingWasFinished() {
			MethodInvoker method = ProcessEndingUpdatingArtHotKeySetSource;
			Invoke(method);
		}

		private void artHotKeySetDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info) {
			_splash.SetText(info.message);
		}

		private void findButton_Click(object sender, EventArgs e) {
			LookForArt();
		}

		private void acceptButton_Click(object sender, EventArgs e) {
			if (!VerificationValuesOfUiElements()) return;
			SaveData();
		}

		private void cancelButton_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
		}

		private void artCodeTextBox_KeyDown(object sender, KeyEventArgs e) {
			// Enter in the code box runs the same lookup as the Find button.
			if (e.KeyCode == Keys.Return)
				LookForArt();
		}

		#endregion
	}
}
