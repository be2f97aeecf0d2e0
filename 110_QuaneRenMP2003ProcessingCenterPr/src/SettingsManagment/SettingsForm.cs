/*
 * Runs a modal tabbed dialog that edits a settings container across common, database, service and
 * data delivery pages. SetSettings builds the form, which clones the caller's container and binds
 * sections of the clone to controls through BindingSource objects; the caller's container is
 * written only when the dialog returns OK. Database connection parameters are not bound: they sit
 * in read-only text boxes that SetDbSettingsControls refills after every change made through the
 * controller, a connection dialog or the copy button. Group visibility follows the root flag and
 * the run-delivery box. The closing handler writes the cleaning time back and can block an OK
 * close.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.Settings;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SettingsManagment
{
	/// <summary>
	/// Built only by the static SetSettings, because the constructor is private.
	/// </summary>
	internal class SettingsForm : Form
	{
		#region —л¤ки

		/// <summary>котроллер, который предоставл¤ет возможности изменени¤ параметров базы данных</summary>
		SettingsController controller;

		/// <summary>контейнер настроек, при открытии формы</summary>
		SettingsContainer originSettingsContainer;

		/// <summary>визуализируемый контейнер</summary>
		SettingsContainer settingsContainer;

		/// <summary>
		/// Kept from the caller, and passed again when SetDbSettings rebuilds the form from a new
		/// container.
		/// </summary>
		bool readOnly;

		/// <summary>
		/// Used to show this dialog, as the owner of message boxes, and for the archive connection
		/// dialog.
		/// </summary>
		IShellInterface shellInterface;

		#endregion
		#region ћетоды сосединей по интерфейсу

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.TabControl settingsTabControl;
		private System.Windows.Forms.TabPage commonSettinsPage;
		private System.Windows.Forms.TabPage dbSettingsPage;
		private System.Windows.Forms.TabPage synchronizationSettingsPage;
		private System.Windows.Forms.TabPage dataDeliverySettingsPage;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.GroupBox commonTopGroupBox;
		private System.Windows.Forms.TextBox systemIdTextBox;
		private System.Windows.Forms.TextBox systemNametextBox;
		private System.Windows.Forms.Label systemIdLabel;
		private System.Windows.Forms.Label systemNameLabel;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Button btnWebGateMonitorParam;
		private System.Windows.Forms.CheckBox ctlUseWebGate;
		private System.Windows.Forms.TextBox ctlWebGatePort;
		private System.Windows.Forms.Label lblWebGatePort;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button changeSArea;
		private System.Windows.Forms.TextBox ctlSalesArea;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnLockParam;
		private System.Windows.Forms.TextBox ctlLogMaxSize;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox ctlWaitBeforeConnect;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.TextBox ctlSystemID;
		private System.Windows.Forms.TextBox ctlSystemName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox ctlAutoRunSrv;
		private System.Windows.Forms.GroupBox commonBottomGroupBox;
		private System.Windows.Forms.CheckBox autostartCheckBox;
		private System.Windows.Forms.TextBox logSizeTextBox;
		private System.Windows.Forms.Label timeoutLabel;
		private System.Windows.Forms.Label logSizeLabel;
		private System.Windows.Forms.TextBox timeoutTextBox;
		/// <summary>
		/// Its DataSource is set to the clone's CommonSettings in SetInitialState, not by the
		/// designer, so the bindings made in InitializeComponent only start working after that
		/// call.
		/// </summary>
		private System.Windows.Forms.BindingSource commonSettingsBindingSource;
		private System.Windows.Forms.GroupBox dbBottomGroupBox;
		private System.Windows.Forms.GroupBox dbTopGroupBox;
		private System.Windows.Forms.Label serverLabel;
		private System.Windows.Forms.TextBox dbServerTextBox;
		private System.Windows.Forms.TextBox dbTypeTextBox;
		private System.Windows.Forms.Label dbTypeLabel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox loginTextBox;
		private System.Windows.Forms.Label dbNameLabel;
		private System.Windows.Forms.TextBox dbNameTextBox;
		private System.Windows.Forms.Label dbVersionValueLabel;
		private System.Windows.Forms.Button changeDbSettingsButton;
		private System.Windows.Forms.Label dbVersionLabel;
		private System.Windows.Forms.TextBox journalRecordLifePeriodTextBox;
		private System.Windows.Forms.Label journalRecordLifePeriodLabel;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button shedulerButton;
		/// <summary>
		/// Bound to the form itself, so its text boxes reach DbSettings through the
		/// JournalRecordLifePeriod and UseDBParamCompare properties declared on this class.
		/// </summary>
		private System.Windows.Forms.BindingSource dbSettingsBindingSource;
		private System.Windows.Forms.GroupBox synchronizationTopGroupBox;
		private System.Windows.Forms.TextBox threadPoolSizeTextBox;
		private System.Windows.Forms.TextBox portTextBox;
		private System.Windows.Forms.Label threadPoolSizeLabel;
		private System.Windows.Forms.Label portLabel;
		private System.Windows.Forms.BindingSource synchronizationSettingsBindingSource;
		private System.Windows.Forms.GroupBox deliveryTopGroupBox;
		private System.Windows.Forms.TextBox serverNameTextBox;
		private System.Windows.Forms.Label serverNameLabel;
		private System.Windows.Forms.CheckBox runSynchronizationCheckBox;
		private System.Windows.Forms.Label profileLabel;
		private System.Windows.Forms.ComboBox profileComboBox;
		private System.Windows.Forms.GroupBox deliveryMiddleGroupBox;
		private System.Windows.Forms.Label packetsLimitLabel;
		private System.Windows.Forms.Label deliveryPeriodLabel;
		private System.Windows.Forms.Label deliveryTimeoutLabel;
		private System.Windows.Forms.Label errorTimeoutLabel;
		private System.Windows.Forms.Label reconnectCountLabel;
		private System.Windows.Forms.Label packetsIntervalLabel;
		private System.Windows.Forms.TextBox deliveryPeriodTextBox;
		private System.Windows.Forms.TextBox deliveryTimeoutTextBox;
		private System.Windows.Forms.TextBox errorTimeoutTextBox;
		private System.Windows.Forms.TextBox reconnectCountTextBox;
		private System.Windows.Forms.TextBox packetsIntervalTextBox;
		private System.Windows.Forms.TextBox packetsLimitTextBox;
		private System.Windows.Forms.TextBox packetRecordsLimitTextBox;
		private System.Windows.Forms.Label packetRecordsLimitLabel;
		private System.Windows.Forms.BindingSource deliverySettingsBindingSource;
		/// <summary>
		/// Rebound to whichever profile is selected in the combo box; the seven delivery text boxes
		/// edit that profile object directly.
		/// </summary>
		private System.Windows.Forms.BindingSource currentProfileBindingSource;
		private System.Windows.Forms.GroupBox accountSynchronizationServiceGroupBox;
		private System.Windows.Forms.GroupBox requestServiceGroupBox;
		private System.Windows.Forms.TextBox accountSynchronizationFrequencyTextBox;
		private System.Windows.Forms.Label accountSynchronizationFrequencyLabel;
		private System.Windows.Forms.TextBox requestProcessingFrequencyTextBox;
		private System.Windows.Forms.Label requestProcessingFrequencyLabel;
		private System.Windows.Forms.TextBox accountSynchronizationDocumentLifePeriodTextBox;
		private System.Windows.Forms.Label accountSynchronizationDocumentLifePeriodLabel;
		private System.Windows.Forms.TextBox accountSynchronizationPoolSizeTextBox;
		private System.Windows.Forms.Label accountSynchronizationPoolSizeLabel;
		private System.Windows.Forms.TextBox accountSynchronizationPacketLimitTextBox;
		private System.Windows.Forms.Label accountSynchronizationPacketLimitLabel;
		private System.Windows.Forms.TextBox requestProcessingDirLimitTextBox;
		private System.Windows.Forms.Label requestProcessingDirLimitLabel;
		private System.Windows.Forms.TextBox requestProcessingPacketLimitTextBox;
		private System.Windows.Forms.Label requestProcessingPacketLimitLabel;
		private System.Windows.Forms.GroupBox accountServerGroupBox;
		private System.Windows.Forms.Label accountServerPacketsLimitLabel;
		private System.Windows.Forms.Label accountServerTimeoutLabel;
		private System.Windows.Forms.TextBox accountServerPacketsLimitTextBox;
		private System.Windows.Forms.TextBox accountServerTimeoutTextBox;
		private System.Windows.Forms.TextBox accountServerSynchronizationTextBox;
		private System.Windows.Forms.Label accountServerSynchronizationPeriodLabel;
		private System.Windows.Forms.TextBox accountServerAddressTextBox;
		private System.Windows.Forms.Label accountServerAddressLabel;
		private System.Windows.Forms.BindingSource pluginBindingSource;
		/// <summary>
		/// Each error provider reads errors from one binding source; the Escape handlers ask the
		/// matching provider whether the focused control currently shows an error.
		/// </summary>
		private System.Windows.Forms.ErrorProvider commonSettingsErrorProvider;
		private System.Windows.Forms.ErrorProvider dbSettingsErrorProvider;
		private System.Windows.Forms.ErrorProvider synchronizationSettingsErrorProvider;
		private System.Windows.Forms.ErrorProvider deliverySettingsErrorProvider;
		private System.Windows.Forms.ErrorProvider currentProfileErrorProvider;
		private System.Windows.Forms.CheckBox rootPCCheckBox;
		private System.Windows.Forms.GroupBox archieveDbGroupBox;
		private System.Windows.Forms.Label archieveDbVersionValueLabel;
		private System.Windows.Forms.Button archieveDbSetButton;
		private System.Windows.Forms.Label archieveDbVersionLabel;
		private System.Windows.Forms.Label archieveLoginLabel;
		private System.Windows.Forms.TextBox archieveLoginTextBox;
		private System.Windows.Forms.Label archieveDbNameLabel;
		private System.Windows.Forms.TextBox archieveDbNameTextBox;
		private System.Windows.Forms.Label archieveDbServerLabel;
		private System.Windows.Forms.TextBox archieveDbServerTextBox;
		private System.Windows.Forms.TextBox archieveDbTypeTextBox;
		private System.Windows.Forms.Label archieveDbTypeLabel;
		private System.Windows.Forms.Button copyDbParamButton;
		private System.Windows.Forms.CheckBox useDataCompressCheckBox;
		private System.Windows.Forms.Button testArchieveConnection;
		private System.Windows.Forms.CheckBox useDBParamCompareCheckBox;
		private System.Windows.Forms.GroupBox documentsCleaningGroupBox;
		private System.Windows.Forms.Label cleaningLaunchTimeLabel;
		/// <summary>
		/// Not data-bound: SetInitialState loads it from a TimeSpan and the closing handler
		/// converts it back.
		/// </summary>
		private System.Windows.Forms.DateTimePicker cleaningLaunchTimePicker;
		private System.Windows.Forms.TextBox accountRootSyncMaxPacketsCountTextBox;
		private System.Windows.Forms.Label accountRootSyncMaxPacketsCountLabel;
		private System.Windows.Forms.TextBox rootSyncThreadsCountTextBox;
		private System.Windows.Forms.Label rootSyncThreadsCountLabel;

		/// <summary>
		/// InitializeComponent has to run first, because SetInitialState, called last, sets
		/// properties on the designer controls and binding sources.
		/// </summary>
		private SettingsForm(SettingsContainer eSettingsContainer, bool readOnly, SettingsController eController, IShellInterface shellInterface)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (eSettingsContainer == null)	
				throw new System.ArgumentNullException("settingsContainer");

			if (eController == null)	
				throw new System.ArgumentNullException("eController");

			if(shellInterface == null)
				throw new ArgumentNullException("shellInterface");

			this.shellInterface = shellInterface;

			controller = eController;

			SetInitialState(eSettingsContainer, readOnly);
		}

		/// <summary>
		/// Cбрасывает биндинг и состояние контрола, если во время редактировани¤ была нажата кнопка отмены действи¤
		/// </summary>
		void  ResetCommonSettingsBinding(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Handles Escape in the common-page text boxes, which are wired through
			// PreviewKeyDown.
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				// No error on this control means there is nothing to roll back, so Escape cancels
				// the whole dialog.
				if (commonSettingsErrorProvider.GetError((System.Windows.Forms.Control)sender) == string.Empty)
				{
					this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					Close();
				}
				else
				{
					// ResetBindings(false) reloads every control of this source from the data
					// object, which drops the invalid text. Setting IsInputKey marks Escape as an
					// input key, so the form's CancelButton does not also close the dialog.
					commonSettingsBindingSource.ResetBindings(false);
					e.IsInputKey = true;
				}
			}
		}

		/// <summary>
		/// Cбрасывает биндинг и состояние контрола, если во время редактировани¤ была нажата кнопка отмены действи¤
		/// </summary>
		void  ResetDbSettingsBinding(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Same Escape rule as the common page, but it checks dbSettingsErrorProvider and
			// resets dbSettingsBindingSource, whose data source is the form itself.
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				if (dbSettingsErrorProvider.GetError((System.Windows.Forms.Control)sender) == string.Empty)
				{
					this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					Close();
				}
				else
				{
					dbSettingsBindingSource.ResetBindings(false);
					e.IsInputKey = true;
				}
			}
		}

		/// <summary>
		/// Cбрасывает биндинг и состояние контрола, если во время редактировани¤ была нажата кнопка отмены действи¤
		/// </summary>
		void  ResetSynchronizationSettingsBinding(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Same Escape rule, applied to the service page text boxes and
			// synchronizationSettingsBindingSource.
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				if (synchronizationSettingsErrorProvider.GetError((System.Windows.Forms.Control)sender) == string.Empty)
				{
					this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					Close();
				}
				else
				{
					synchronizationSettingsBindingSource.ResetBindings(false);
					e.IsInputKey = true;
				}
			}
		}

		/// <summary>
		/// Cбрасывает биндинг и состояние контрола, если во время редактировани¤ была нажата кнопка отмены действи¤
		/// </summary>
		void  ResetDeliverySettingsBinding(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Same Escape rule, applied to the root account-server fields bound to
			// deliverySettingsBindingSource.
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				if (deliverySettingsErrorProvider.GetError((System.Windows.Forms.Control)sender) == string.Empty)
				{
					this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					Close();
				}
				else
				{
					deliverySettingsBindingSource.ResetBindings(false);
					e.IsInputKey = true;
				}
			}
		}

		/// <summary>
		/// Cбрасывает биндинг и состояние контрола, если во время редактировани¤ была нажата кнопка отмены действи¤
		/// </summary>
		void ResetCurrentProfileSettingsBinding(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// Same Escape rule, applied to the per-profile delivery fields. The reset reloads only
			// the profile that is selected at that moment.
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				if (currentProfileErrorProvider.GetError((System.Windows.Forms.Control)sender) == string.Empty)
				{
					this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					Close();
				}
				else
				{
					currentProfileBindingSource.ResetBindings(false);
					e.IsInputKey = true;
				}
			}
		}

		/// <summary>
		/// ѕоказывает форму настроек.
		/// </summary>
		/// <param name="settingsContainer">—контейнер настроек.</param>
		/// <param name="readOnly">доступ к выбранному параметру на только на чтение</param>
		/// <branchId>7.2.12.19756</branchId>
		/// <releaseId>7.3.2.20630</releaseId>
		public static bool SetSettings(SettingsContainer eSettingsContainer, bool readOnly, SettingsController eController, IShellInterface shellInterface)
		{
			if (eSettingsContainer == null)	
				throw new System.ArgumentNullException("settingsContainer");
			
			SettingsForm settingsForm = new SettingsForm(eSettingsContainer, readOnly, eController, shellInterface);
			// The dialog is shown through the shell, and this returns true only for
			// DialogResult.OK; a close by Cancel, Escape or the window button returns false and
			// leaves the caller's container alone.
			if (shellInterface.ShowDialog(settingsForm) == System.Windows.Forms.DialogResult.OK)
			{
				// The edited clone is passed to CloneTo onto the caller's own object, so the
				// caller keeps the same reference it passed in.
				settingsForm.settingsContainer.CloneTo(eSettingsContainer);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// ”станавливает начальное состо¤ние.
		/// </summary>
		/// <param name="eSettingsContainer">—контейнер настроек.</param>
		/// <param name="readOnly">флаг "только дл¤ чтени¤"</param>
		void SetInitialState(SettingsContainer eSettingsContainer, bool readOnly)
		{
			if (eSettingsContainer == null)	
				throw new System.ArgumentNullException("settingsContainer");
			
			// The original is kept as the baseline that the page comparison methods test the clone
			// against with Equals.
			originSettingsContainer = eSettingsContainer;
			// Every binding below targets this clone, not the caller's object.
			settingsContainer = (SettingsContainer)eSettingsContainer.Clone();
			this.readOnly = readOnly;

			rootPCCheckBox.Enabled = settingsContainer.CommonSettings.CanRootBeChanged;
			commonSettingsBindingSource.DataSource = settingsContainer.CommonSettings;
			commonSettingsBindingSource.ResetBindings(false);

			// Because the form is the data source, later replacement of settingsContainer is
			// picked up by a plain ResetBindings, with no rebinding needed.
			dbSettingsBindingSource.DataSource = this;
			dbSettingsBindingSource.ResetBindings(false);
			// Fills the unbound connection text boxes from the clone's DbParam and ArchiveDbParam.
			SetDbSettingsControls();

			synchronizationSettingsBindingSource.DataSource = settingsContainer.SynchronizationSettings;
			synchronizationSettingsBindingSource.ResetBindings(false);

			deliverySettingsBindingSource.DataSource = settingsContainer.DeliverySettings;
			deliverySettingsBindingSource.ResetBindings(false);

			DateTime now = DateTime.Now;
			// The picker holds a full DateTime, so the stored time of day is joined to today's
			// date. For example, 02:30:15 becomes today at 02:30:15. Days and milliseconds of the
			// TimeSpan are not carried over.
			cleaningLaunchTimePicker.Value = new DateTime(now.Year, now.Month, now.Day,
				settingsContainer.SynchronizationSettings.AccountSynchronizationDocumentCleanerLaunchTime.Hours,
				settingsContainer.SynchronizationSettings.AccountSynchronizationDocumentCleanerLaunchTime.Minutes,
				settingsContainer.SynchronizationSettings.AccountSynchronizationDocumentCleanerLaunchTime.Seconds);

			// SetProfiles runs after deliverySettingsBindingSource is bound, since it reads the
			// same DeliverySettings object.
			SetProfiles();
			SetState();
			// Reads runSynchronizationCheckBox.Checked, which the delivery binding has just set.
			SetDeliveryPanelsVisibility();
			// Called directly because binding a false RootFlag onto an unchecked box raises no
			// CheckedChanged. Without this call, every group on the service page would keep its
			// designer visibility.
			rootPCCheckBox_CheckedChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Wired to Validated, and on the system name also to TextChanged, of most bound controls.
		/// </summary>
		void SetChanges(object sender, EventArgs e)
		{
			SetState();
		}

		void SetState()
		{
		}

		/// <summary>
		/// ѕровер¤ет, изменились ли данные на странице настроек клиента, и устанавливает под странице соответствующий заголовок.
		/// </summary>
		bool SetCommonSettingsPageAccess()
		{
			if (originSettingsContainer.CommonSettings.Equals(settingsContainer.CommonSettings))
			{
				commonSettinsPage.Text = CultureStrings.CommonSettingsPageName;
				return true;
			}
			else
			{
				commonSettinsPage.Text = CultureStrings.CommonSettingsPageName + " *";
				return false;
			}
		}

		/// <summary>
		/// The name must stay as it is: journalRecordLifePeriodTextBox binds to it by the string
		/// "JournalRecordLifePeriod".
		/// </summary>
		public int JournalRecordLifePeriod
		{
			get { return settingsContainer.DbSettings.JournalRecordsLifePeriod; }
			set { settingsContainer.DbSettings.JournalRecordsLifePeriod = value; }
		}

		/// <summary>
		/// Bound by the string "UseDBParamCompare" from useDBParamCompareCheckBox. The closing
		/// handler reads the same DbSettings value.
		/// </summary>
		public bool UseDBParamCompare 
		{
			get { return settingsContainer.DbSettings.UseDBParamCompare; }
			set { settingsContainer.DbSettings.UseDBParamCompare = value; }
		}


		void SetDbSettingsPageAccess()
		{
		}

		/// <summary>
		/// Must run after any change to DbParam or ArchiveDbParam, because these text boxes are set
		/// by hand and do not follow the data.
		/// </summary>
		private void SetDbSettingsControls()
		{
			DBParam dbParams = settingsContainer.DbSettings.DbParam;
			// The server field is hidden for the in-memory database type; every other type shows
			// it.
			bool visible = dbParams.DBType != DBType.dbMemory;
			dbServerTextBox.Visible = visible;
			serverLabel.Visible = visible;

			dbTypeTextBox.Text = AppInfo.GetDatabaseTypeName(dbParams.DBType);
			dbServerTextBox.Text = dbParams.ServerLocation;
			dbNameTextBox.Text = dbParams.DBName;
			loginTextBox.Text = dbParams.Login;
			// Only the main database version is displayed; the archive version labels are hidden
			// in the designer.
			dbVersionValueLabel.Text = settingsContainer.DbSettings.DbVersion;

			DBParam archiveDbParams = settingsContainer.DbSettings.ArchiveDbParam;
			visible = archiveDbParams.DBType != DBType.dbMemory;
			archieveDbServerTextBox.Visible = visible;
			archieveDbServerLabel.Visible = visible;


			archieveDbTypeTextBox.Text = AppInfo.GetDatabaseTypeName(archiveDbParams.DBType);
			archieveDbServerTextBox.Text = archiveDbParams.ServerLocation;
			archieveDbNameTextBox.Text = archiveDbParams.DBName;
			archieveLoginTextBox.Text = archiveDbParams.Login;
		}

		private void SetDbSettings(object sender, System.EventArgs e)
		{			
			// The newline character is passed as the format argument of the question text. Any
			// answer other than Yes, including Cancel, leaves the form unchanged.
			if(MessageBox.Show(string.Format(CultureStrings.NewDbParamQuestion, '\n'), CultureStrings.Attention,
				System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
			{
				return;
			}
			// Rebuilds the clone from the original container, which discards every unsaved edit on
			// all four pages and clears readOnly. The controller then works on that fresh clone.
			SetInitialState(originSettingsContainer, false);
			SettingsContainer initializedSettingsContainer;
			// On success the container returned by the controller becomes both the new baseline
			// and the source of a new clone. On failure the form keeps the clone made from the
			// original.
			if(controller.SetDbParameters(settingsContainer, out initializedSettingsContainer))
				SetInitialState(initializedSettingsContainer, readOnly);
		}

		private void SetArchieveDbSettings(object sender, System.EventArgs e)
		{
			// ArchiveDbParam is passed by ref, so the dialog writes the new parameters straight
			// into the clone. The archive parameters of a newly built DbSettings are passed as the
			// second argument.
			if(DbConnectionSettingsForm.SetDbParam(ref settingsContainer.DbSettings.ArchiveDbParam, new DbSettings().ArchiveDbParam, shellInterface))
			{
				SetDbSettingsControls();				
			}			
		}

		/// <summary>
		/// ѕровер¤ет, изменились ли данные на странице настроек баз данных, и устанавливает под странице соответствующий заголовок.
		/// </summary>
		/// <returns>True - изменений нет, FALSE - есть</returns>
		bool SetDbSettingsAccess()
		{
			if (settingsContainer.DbSettings.Equals(originSettingsContainer.DbSettings))
			{
				dbSettingsPage.Text = CultureStrings.DbSettingsPageName;
				return true;
			}
			else
			{
				dbSettingsPage.Text = CultureStrings.DbSettingsPageName + " *";
				return false;
			}
		}

		/// <summary>
		/// ѕровер¤ет, изменились ли данные на странице синхронизации, и устанавливает под странице соответствующий заголовок.
		/// </summary>
		bool SetSynchronizationAccess()
		{
			if (settingsContainer.SynchronizationSettings.Equals(originSettingsContainer.SynchronizationSettings))
			{
				synchronizationSettingsPage.Text = CultureStrings.SynchronizationPageName;
				return true;
			}
			else
			{
				synchronizationSettingsPage.Text = CultureStrings.SynchronizationPageName + " *";
				return false;
			}
		}
		
		/// <summary>
		/// ”станавливает значени¤ дл¤ списка профилей.
		/// </summary>
		void SetProfiles()
		{
			DeliverySettings deliverySettings = settingsContainer.DeliverySettings;

			// Clearing first keeps the list from doubling when SetInitialState runs again after a
			// database change.
			profileComboBox.Items.Clear();
			UserProfile selectedProfile = null;
			foreach (UserProfile profile in deliverySettings.Profiles)
			{
				profileComboBox.Items.Add(profile);
				// If several profiles share the current id the last one wins. If none matches,
				// nothing is selected and the delivery fields stay unbound.
				if (profile.ProfileId == deliverySettings.CurrentProfileId)
				{
					selectedProfile = profile;
				}
			}
			profileComboBox.SelectedItem = selectedProfile;

			// Setting SelectedItem usually raises SelectedIndexChanged, which already calls
			// MapProfile. This direct call makes sure the mapping happens at least once, and a
			// second run repeats the same assignments.
			MapProfile(this, EventArgs.Empty);
		}

		/// <summary>
		/// При выборе профиля привязывает его параметры к контролам.
		/// </summary>
		void MapProfile(object sender, EventArgs e)
		{
			UserProfile profile = (UserProfile)profileComboBox.SelectedItem;
			// With no selection the previous profile binding and read-only states are left in
			// place.
			if (profile == null)
				return;
			// Stores the selection in the clone, so it is saved with the rest when the dialog
			// returns OK.
			settingsContainer.DeliverySettings.CurrentProfileId = profile.ProfileId;
			currentProfileBindingSource.DataSource = profile;

			// Profiles without the root flag get all seven delivery fields read-only. The values
			// stay visible and only editing is blocked.
			packetRecordsLimitTextBox.ReadOnly = !profile.RootFlag;
			deliveryPeriodTextBox.ReadOnly = !profile.RootFlag;
			deliveryTimeoutTextBox.ReadOnly = !profile.RootFlag;
			errorTimeoutTextBox.ReadOnly = !profile.RootFlag;
			reconnectCountTextBox.ReadOnly = !profile.RootFlag;
			packetsIntervalTextBox.ReadOnly = !profile.RootFlag;
			packetsLimitTextBox.ReadOnly = !profile.RootFlag;

			SetState();
		}

		/// <summary>
		/// ѕровер¤ет, изменились ли данные на странице настроек доставки данных, и устанавливает под странице соответствующий заголовок.
		/// </summary>
		bool SetDeliveryControlsAccess()
		{
			accountServerGroupBox.Visible = !settingsContainer.CommonSettings.RootFlag;
			accountServerGroupBox.Enabled = !settingsContainer.CommonSettings.RootFlag;

			if (settingsContainer.DeliverySettings.Equals(originSettingsContainer.DeliverySettings))
			{
				dataDeliverySettingsPage.Text = CultureStrings.DeliverySettingsPageName;
				return true;
			}
			else
			{
				dataDeliverySettingsPage.Text = CultureStrings.DeliverySettingsPageName + " *";
				return false;
			}
		}

		void SetDeliveryPanelsVisibility()
		{
			// Follows the check box and not the bound RunDelivery value. With the default update
			// mode, the data only changes when the box is validated, while CheckedChanged fires on
			// the click.
			deliveryMiddleGroupBox.Visible = runSynchronizationCheckBox.Checked;

			serverNameLabel.Visible = runSynchronizationCheckBox.Checked;
			serverNameTextBox.Visible = runSynchronizationCheckBox.Checked;

			profileLabel.Visible = runSynchronizationCheckBox.Checked;
			profileComboBox.Visible = runSynchronizationCheckBox.Checked;
		}

		void runSynchronizationCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			SetDeliveryPanelsVisibility();
		}

		void shedulerButton_Click(object sender, System.EventArgs e)
		{
			// The using block disposes the schedule form on every path. The clone's SchedulerParam
			// is replaced only when Execute returns OK.
			using (ScheduleForm scheduleForm = new ScheduleForm())
			{
				scheduleForm.Param = settingsContainer.DbSettings.SchedulerParam;
				if (scheduleForm.Execute() != DialogResult.OK)
				{
					return;
				}
				settingsContainer.DbSettings.SchedulerParam = scheduleForm.Param;
			}
		}

		private void SetChanges(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void rootPCCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// The request service, account synchronization and archive database groups appear only
			// on a root node, while accountServerGroupBox appears only on a non-root one. The
			// account server and request groups share the location (5, 189), so exactly one of
			// them fills that space.
			requestServiceGroupBox.Visible = rootPCCheckBox.Checked;
			accountSynchronizationServiceGroupBox.Visible = rootPCCheckBox.Checked;
			accountServerGroupBox.Visible = !rootPCCheckBox.Checked;
			archieveDbGroupBox.Visible = rootPCCheckBox.Checked;
		}

		private void copyDbParamButton_Click(object sender, System.EventArgs e)
		{
			// Points the archive parameters at the main DbParam value and then refreshes the
			// read-only boxes, because they are not bound.
			settingsContainer.DbSettings.ArchiveDbParam = settingsContainer.DbSettings.DbParam;
			SetDbSettingsControls();
		}

		private void testArchieveConnection_Click(object sender, System.EventArgs e)
		{
			// Builds the keyed parameter table that IMPDataBase.Open expects. Server, database
			// name and login are trimmed; the password is passed unchanged.
			Hashtable parametrs = new Hashtable();
			DBParam dbParams = settingsContainer.DbSettings.ArchiveDbParam;
			parametrs.Add(DBConst.dbType, dbParams.DBType.ToString());
			parametrs.Add(DBConst.srvLocation, dbParams.ServerLocation.Trim());
			parametrs.Add(DBConst.dbName, dbParams.DBName.Trim());
			parametrs.Add(DBConst.login, dbParams.Login.Trim());
			parametrs.Add(DBConst.psw, dbParams.Password);
			IMPDataBase db = new MPBaseMediator();
			bool connectionOK = true;
			// Any exception from Open counts as a failed test, and Close runs in finally whether
			// or not Open succeeded.
			try
			{
				db.Open(parametrs, false, false);
			}
			catch
			{
				connectionOK = false;
			}
			finally
			{
				db.Close();
			}
			if(connectionOK)
				MPMessage.ShowInfo(shellInterface.TopControl, CultureStrings.ConnectionTestSucceed);
			else
				MPMessage.ShowInfo(shellInterface.TopControl, CultureStrings.ConnectionTestFailed);
		}

		private void SettingsForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Runs on every close, Cancel included. Writing into the clone on Cancel has no effect
			// because SetSettings discards the clone. For example, a picker value of 14:05:30
			// becomes TimeSpan(14, 5, 30).
			DateTime launchTime = cleaningLaunchTimePicker.Value;
			settingsContainer.SynchronizationSettings.AccountSynchronizationDocumentCleanerLaunchTime = new TimeSpan(launchTime.Hour, launchTime.Minute, launchTime.Second);

			// The question appears only when comparison is enabled, the dialog is closing with OK,
			// the node is root, and the main and archive parameters differ. The && chain stops
			// before the message box as soon as one of these fails. Any answer but Yes keeps the
			// dialog open.
			if (settingsContainer.DbSettings.UseDBParamCompare
				&& this.DialogResult == System.Windows.Forms.DialogResult.OK
				&& settingsContainer.CommonSettings.RootFlag
				&& !settingsContainer.DbSettings.DbParam.Equals(settingsContainer.DbSettings.ArchiveDbParam)
				&& MPMessage.YesNoCancelQuestion(string.Format(CultureStrings.DbParamsAreNotEqualsQuestion, '\n')) != System.Windows.Forms.DialogResult.Yes)
			{
				e.Cancel = true;
			}
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Bindings are made by property name strings with formatting enabled, so renaming a
		/// property on a settings class or on this form breaks its binding without a compile error.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.topPanel = new System.Windows.Forms.Panel();
			this.settingsTabControl = new System.Windows.Forms.TabControl();
			this.commonSettinsPage = new System.Windows.Forms.TabPage();
			this.commonBottomGroupBox = new System.Windows.Forms.GroupBox();
			this.autostartCheckBox = new System.Windows.Forms.CheckBox();
			this.commonSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.logSizeTextBox = new System.Windows.Forms.TextBox();
			this.timeoutLabel = new System.Windows.Forms.Label();
			this.logSizeLabel = new System.Windows.Forms.Label();
			this.timeoutTextBox = new System.Windows.Forms.TextBox();
			this.commonTopGroupBox = new System.Windows.Forms.GroupBox();
			this.rootPCCheckBox = new System.Windows.Forms.CheckBox();
			this.systemIdTextBox = new System.Windows.Forms.TextBox();
			this.systemNametextBox = new System.Windows.Forms.TextBox();
			this.systemIdLabel = new System.Windows.Forms.Label();
			this.systemNameLabel = new System.Windows.Forms.Label();
			this.dbSettingsPage = new System.Windows.Forms.TabPage();
			this.archieveDbGroupBox = new System.Windows.Forms.GroupBox();
			this.useDBParamCompareCheckBox = new System.Windows.Forms.CheckBox();
			this.dbSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.testArchieveConnection = new System.Windows.Forms.Button();
			this.copyDbParamButton = new System.Windows.Forms.Button();
			this.archieveDbVersionValueLabel = new System.Windows.Forms.Label();
			this.archieveDbSetButton = new System.Windows.Forms.Button();
			this.archieveDbVersionLabel = new System.Windows.Forms.Label();
			this.archieveLoginLabel = new System.Windows.Forms.Label();
			this.archieveLoginTextBox = new System.Windows.Forms.TextBox();
			this.archieveDbNameLabel = new System.Windows.Forms.Label();
			this.archieveDbNameTextBox = new System.Windows.Forms.TextBox();
			this.archieveDbServerLabel = new System.Windows.Forms.Label();
			this.archieveDbServerTextBox = new System.Windows.Forms.TextBox();
			this.archieveDbTypeTextBox = new System.Windows.Forms.TextBox();
			this.archieveDbTypeLabel = new System.Windows.Forms.Label();
			this.dbBottomGroupBox = new System.Windows.Forms.GroupBox();
			this.shedulerButton = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.journalRecordLifePeriodTextBox = new System.Windows.Forms.TextBox();
			this.journalRecordLifePeriodLabel = new System.Windows.Forms.Label();
			this.dbTopGroupBox = new System.Windows.Forms.GroupBox();
			this.dbVersionValueLabel = new System.Windows.Forms.Label();
			this.changeDbSettingsButton = new System.Windows.Forms.Button();
			this.dbVersionLabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.loginTextBox = new System.Windows.Forms.TextBox();
			this.dbNameLabel = new System.Windows.Forms.Label();
			this.dbNameTextBox = new System.Windows.Forms.TextBox();
			this.serverLabel = new System.Windows.Forms.Label();
			this.dbServerTextBox = new System.Windows.Forms.TextBox();
			this.dbTypeTextBox = new System.Windows.Forms.TextBox();
			this.dbTypeLabel = new System.Windows.Forms.Label();
			this.synchronizationSettingsPage = new System.Windows.Forms.TabPage();
			this.documentsCleaningGroupBox = new System.Windows.Forms.GroupBox();
			this.cleaningLaunchTimeLabel = new System.Windows.Forms.Label();
			this.cleaningLaunchTimePicker = new System.Windows.Forms.DateTimePicker();
			this.accountSynchronizationDocumentLifePeriodTextBox = new System.Windows.Forms.TextBox();
			this.synchronizationSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.accountSynchronizationDocumentLifePeriodLabel = new System.Windows.Forms.Label();
			this.accountServerGroupBox = new System.Windows.Forms.GroupBox();
			this.useDataCompressCheckBox = new System.Windows.Forms.CheckBox();
			this.deliverySettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.accountServerPacketsLimitLabel = new System.Windows.Forms.Label();
			this.accountServerTimeoutLabel = new System.Windows.Forms.Label();
			this.accountServerPacketsLimitTextBox = new System.Windows.Forms.TextBox();
			this.accountServerTimeoutTextBox = new System.Windows.Forms.TextBox();
			this.accountServerSynchronizationTextBox = new System.Windows.Forms.TextBox();
			this.accountServerSynchronizationPeriodLabel = new System.Windows.Forms.Label();
			this.accountServerAddressTextBox = new System.Windows.Forms.TextBox();
			this.accountServerAddressLabel = new System.Windows.Forms.Label();
			this.accountSynchronizationServiceGroupBox = new System.Windows.Forms.GroupBox();
			this.rootSyncThreadsCountTextBox = new System.Windows.Forms.TextBox();
			this.rootSyncThreadsCountLabel = new System.Windows.Forms.Label();
			this.accountRootSyncMaxPacketsCountTextBox = new System.Windows.Forms.TextBox();
			this.accountRootSyncMaxPacketsCountLabel = new System.Windows.Forms.Label();
			this.accountSynchronizationPoolSizeTextBox = new System.Windows.Forms.TextBox();
			this.accountSynchronizationPoolSizeLabel = new System.Windows.Forms.Label();
			this.accountSynchronizationPacketLimitTextBox = new System.Windows.Forms.TextBox();
			this.accountSynchronizationPacketLimitLabel = new System.Windows.Forms.Label();
			this.accountSynchronizationFrequencyTextBox = new System.Windows.Forms.TextBox();
			this.accountSynchronizationFrequencyLabel = new System.Windows.Forms.Label();
			this.requestServiceGroupBox = new System.Windows.Forms.GroupBox();
			this.requestProcessingDirLimitTextBox = new System.Windows.Forms.TextBox();
			this.requestProcessingDirLimitLabel = new System.Windows.Forms.Label();
			this.requestProcessingPacketLimitTextBox = new System.Windows.Forms.TextBox();
			this.requestProcessingPacketLimitLabel = new System.Windows.Forms.Label();
			this.requestProcessingFrequencyTextBox = new System.Windows.Forms.TextBox();
			this.requestProcessingFrequencyLabel = new System.Windows.Forms.Label();
			this.synchronizationTopGroupBox = new System.Windows.Forms.GroupBox();
			this.threadPoolSizeTextBox = new System.Windows.Forms.TextBox();
			this.portTextBox = new System.Windows.Forms.TextBox();
			this.threadPoolSizeLabel = new System.Windows.Forms.Label();
			this.portLabel = new System.Windows.Forms.Label();
			this.dataDeliverySettingsPage = new System.Windows.Forms.TabPage();
			this.deliveryMiddleGroupBox = new System.Windows.Forms.GroupBox();
			this.packetsLimitLabel = new System.Windows.Forms.Label();
			this.deliveryPeriodLabel = new System.Windows.Forms.Label();
			this.deliveryTimeoutLabel = new System.Windows.Forms.Label();
			this.errorTimeoutLabel = new System.Windows.Forms.Label();
			this.reconnectCountLabel = new System.Windows.Forms.Label();
			this.packetsIntervalLabel = new System.Windows.Forms.Label();
			this.deliveryPeriodTextBox = new System.Windows.Forms.TextBox();
			this.currentProfileBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.deliveryTimeoutTextBox = new System.Windows.Forms.TextBox();
			this.errorTimeoutTextBox = new System.Windows.Forms.TextBox();
			this.reconnectCountTextBox = new System.Windows.Forms.TextBox();
			this.packetsIntervalTextBox = new System.Windows.Forms.TextBox();
			this.packetsLimitTextBox = new System.Windows.Forms.TextBox();
			this.packetRecordsLimitTextBox = new System.Windows.Forms.TextBox();
			this.packetRecordsLimitLabel = new System.Windows.Forms.Label();
			this.deliveryTopGroupBox = new System.Windows.Forms.GroupBox();
			this.profileLabel = new System.Windows.Forms.Label();
			this.profileComboBox = new System.Windows.Forms.ComboBox();
			this.serverNameTextBox = new System.Windows.Forms.TextBox();
			this.serverNameLabel = new System.Windows.Forms.Label();
			this.runSynchronizationCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.btnWebGateMonitorParam = new System.Windows.Forms.Button();
			this.ctlUseWebGate = new System.Windows.Forms.CheckBox();
			this.ctlWebGatePort = new System.Windows.Forms.TextBox();
			this.lblWebGatePort = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.changeSArea = new System.Windows.Forms.Button();
			this.ctlSalesArea = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btnLockParam = new System.Windows.Forms.Button();
			this.ctlLogMaxSize = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.ctlWaitBeforeConnect = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.ctlSystemID = new System.Windows.Forms.TextBox();
			this.ctlSystemName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.ctlAutoRunSrv = new System.Windows.Forms.CheckBox();
			this.commonSettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.dbSettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.synchronizationSettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.deliverySettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.currentProfileErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.pluginBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.bottomPanel.SuspendLayout();
			this.topPanel.SuspendLayout();
			this.settingsTabControl.SuspendLayout();
			this.commonSettinsPage.SuspendLayout();
			this.commonBottomGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.commonSettingsBindingSource)).BeginInit();
			this.commonTopGroupBox.SuspendLayout();
			this.dbSettingsPage.SuspendLayout();
			this.archieveDbGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dbSettingsBindingSource)).BeginInit();
			this.dbBottomGroupBox.SuspendLayout();
			this.dbTopGroupBox.SuspendLayout();
			this.synchronizationSettingsPage.SuspendLayout();
			this.documentsCleaningGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.synchronizationSettingsBindingSource)).BeginInit();
			this.accountServerGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.deliverySettingsBindingSource)).BeginInit();
			this.accountSynchronizationServiceGroupBox.SuspendLayout();
			this.requestServiceGroupBox.SuspendLayout();
			this.synchronizationTopGroupBox.SuspendLayout();
			this.dataDeliverySettingsPage.SuspendLayout();
			this.deliveryMiddleGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.currentProfileBindingSource)).BeginInit();
			this.deliveryTopGroupBox.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.commonSettingsErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dbSettingsErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.synchronizationSettingsErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.deliverySettingsErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.currentProfileErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pluginBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.okButton);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 528);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(449, 45);
			this.bottomPanel.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(367, 10);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(286, 10);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// topPanel
			// 
			this.topPanel.Controls.Add(this.settingsTabControl);
			this.topPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.topPanel.Location = new System.Drawing.Point(0, 0);
			this.topPanel.Name = "topPanel";
			this.topPanel.Padding = new System.Windows.Forms.Padding(3);
			this.topPanel.Size = new System.Drawing.Size(449, 528);
			this.topPanel.TabIndex = 0;
			// 
			// settingsTabControl
			// 
			this.settingsTabControl.Controls.Add(this.commonSettinsPage);
			this.settingsTabControl.Controls.Add(this.dbSettingsPage);
			this.settingsTabControl.Controls.Add(this.synchronizationSettingsPage);
			this.settingsTabControl.Controls.Add(this.dataDeliverySettingsPage);
			this.settingsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.settingsTabControl.Location = new System.Drawing.Point(3, 3);
			this.settingsTabControl.Name = "settingsTabControl";
			this.settingsTabControl.SelectedIndex = 0;
			this.settingsTabControl.Size = new System.Drawing.Size(443, 522);
			this.settingsTabControl.TabIndex = 0;
			// 
			// commonSettinsPage
			// 
			this.commonSettinsPage.Controls.Add(this.commonBottomGroupBox);
			this.commonSettinsPage.Controls.Add(this.commonTopGroupBox);
			this.commonSettinsPage.Location = new System.Drawing.Point(4, 22);
			this.commonSettinsPage.Name = "commonSettinsPage";
			this.commonSettinsPage.Padding = new System.Windows.Forms.Padding(3);
			this.commonSettinsPage.Size = new System.Drawing.Size(435, 496);
			this.commonSettinsPage.TabIndex = 0;
			this.commonSettinsPage.Text = "Общие";
			this.commonSettinsPage.UseVisualStyleBackColor = true;
			// 
			// commonBottomGroupBox
			// 
			this.commonBottomGroupBox.Controls.Add(this.autostartCheckBox);
			this.commonBottomGroupBox.Controls.Add(this.logSizeTextBox);
			this.commonBottomGroupBox.Controls.Add(this.timeoutLabel);
			this.commonBottomGroupBox.Controls.Add(this.logSizeLabel);
			this.commonBottomGroupBox.Controls.Add(this.timeoutTextBox);
			this.commonBottomGroupBox.Location = new System.Drawing.Point(6, 102);
			this.commonBottomGroupBox.Name = "commonBottomGroupBox";
			this.commonBottomGroupBox.Size = new System.Drawing.Size(423, 106);
			this.commonBottomGroupBox.TabIndex = 1;
			this.commonBottomGroupBox.TabStop = false;
			// 
			// autostartCheckBox
			// 
			this.autostartCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonSettingsBindingSource, "RunOnStartup", true));
			this.autostartCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.autostartCheckBox.Location = new System.Drawing.Point(6, 71);
			this.autostartCheckBox.Name = "autostartCheckBox";
			this.autostartCheckBox.Size = new System.Drawing.Size(395, 17);
			this.autostartCheckBox.TabIndex = 5;
			this.autostartCheckBox.Text = "запускать сервер автоматически при старте операционной системы";
			this.autostartCheckBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// logSizeTextBox
			// 
			this.logSizeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "LogSizeMb", true));
			this.logSizeTextBox.Location = new System.Drawing.Point(173, 45);
			this.logSizeTextBox.MaxLength = 3;
			this.logSizeTextBox.Name = "logSizeTextBox";
			this.logSizeTextBox.Size = new System.Drawing.Size(233, 20);
			this.logSizeTextBox.TabIndex = 3;
			this.logSizeTextBox.Text = "10";
			this.logSizeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
			this.logSizeTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// timeoutLabel
			// 
			this.timeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.timeoutLabel.Location = new System.Drawing.Point(6, 20);
			this.timeoutLabel.Name = "timeoutLabel";
			this.timeoutLabel.Size = new System.Drawing.Size(161, 16);
			this.timeoutLabel.TabIndex = 0;
			this.timeoutLabel.Text = "Ожидание соединения, с.:";
			this.timeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// logSizeLabel
			// 
			this.logSizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.logSizeLabel.Location = new System.Drawing.Point(31, 46);
			this.logSizeLabel.Name = "logSizeLabel";
			this.logSizeLabel.Size = new System.Drawing.Size(136, 16);
			this.logSizeLabel.TabIndex = 2;
			this.logSizeLabel.Text = "Размер лога, МБ:";
			this.logSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// timeoutTextBox
			// 
			this.timeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "StartupDbSecondTimeout", true));
			this.timeoutTextBox.Location = new System.Drawing.Point(173, 19);
			this.timeoutTextBox.MaxLength = 3;
			this.timeoutTextBox.Name = "timeoutTextBox";
			this.timeoutTextBox.Size = new System.Drawing.Size(233, 20);
			this.timeoutTextBox.TabIndex = 1;
			this.timeoutTextBox.Text = "0";
			this.timeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
			this.timeoutTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// commonTopGroupBox
			// 
			this.commonTopGroupBox.Controls.Add(this.rootPCCheckBox);
			this.commonTopGroupBox.Controls.Add(this.systemIdTextBox);
			this.commonTopGroupBox.Controls.Add(this.systemNametextBox);
			this.commonTopGroupBox.Controls.Add(this.systemIdLabel);
			this.commonTopGroupBox.Controls.Add(this.systemNameLabel);
			this.commonTopGroupBox.Location = new System.Drawing.Point(6, 6);
			this.commonTopGroupBox.Name = "commonTopGroupBox";
			this.commonTopGroupBox.Size = new System.Drawing.Size(423, 90);
			this.commonTopGroupBox.TabIndex = 0;
			this.commonTopGroupBox.TabStop = false;
			// 
			// rootPCCheckBox
			// 
			this.rootPCCheckBox.AutoSize = true;
			this.rootPCCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonSettingsBindingSource, "RootFlag", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.rootPCCheckBox.Location = new System.Drawing.Point(173, 66);
			this.rootPCCheckBox.Name = "rootPCCheckBox";
			this.rootPCCheckBox.Size = new System.Drawing.Size(93, 17);
			this.rootPCCheckBox.TabIndex = 6;
			this.rootPCCheckBox.Text = "корневой ПЦ";
			this.rootPCCheckBox.UseVisualStyleBackColor = true;
			this.rootPCCheckBox.CheckedChanged += new System.EventHandler(this.rootPCCheckBox_CheckedChanged);
			// 
			// systemIdTextBox
			// 
			this.systemIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "SystemId", true));
			this.systemIdTextBox.Location = new System.Drawing.Point(173, 40);
			this.systemIdTextBox.MaxLength = 9;
			this.systemIdTextBox.Name = "systemIdTextBox";
			this.systemIdTextBox.Size = new System.Drawing.Size(233, 20);
			this.systemIdTextBox.TabIndex = 3;
			this.systemIdTextBox.Text = "1000";
			this.systemIdTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
			this.systemIdTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// systemNametextBox
			// 
			this.systemNametextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "SystemName", true));
			this.systemNametextBox.Location = new System.Drawing.Point(173, 16);
			this.systemNametextBox.MaxLength = 100;
			this.systemNametextBox.Name = "systemNametextBox";
			this.systemNametextBox.Size = new System.Drawing.Size(233, 20);
			this.systemNametextBox.TabIndex = 1;
			this.systemNametextBox.Text = "Сервер данных";
			this.systemNametextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
			this.systemNametextBox.Validated += new System.EventHandler(this.SetChanges);
			this.systemNametextBox.TextChanged += new System.EventHandler(this.SetChanges);
			// 
			// systemIdLabel
			// 
			this.systemIdLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.systemIdLabel.Location = new System.Drawing.Point(6, 41);
			this.systemIdLabel.Name = "systemIdLabel";
			this.systemIdLabel.Size = new System.Drawing.Size(161, 16);
			this.systemIdLabel.TabIndex = 2;
			this.systemIdLabel.Text = "Идентификатор системы:";
			this.systemIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// systemNameLabel
			// 
			this.systemNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.systemNameLabel.Location = new System.Drawing.Point(6, 17);
			this.systemNameLabel.Name = "systemNameLabel";
			this.systemNameLabel.Size = new System.Drawing.Size(161, 16);
			this.systemNameLabel.TabIndex = 0;
			this.systemNameLabel.Text = "Название системы:";
			this.systemNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dbSettingsPage
			// 
			this.dbSettingsPage.Controls.Add(this.archieveDbGroupBox);
			this.dbSettingsPage.Controls.Add(this.dbBottomGroupBox);
			this.dbSettingsPage.Controls.Add(this.dbTopGroupBox);
			this.dbSettingsPage.Location = new System.Drawing.Point(4, 22);
			this.dbSettingsPage.Name = "dbSettingsPage";
			this.dbSettingsPage.Padding = new System.Windows.Forms.Padding(3);
			this.dbSettingsPage.Size = new System.Drawing.Size(435, 496);
			this.dbSettingsPage.TabIndex = 1;
			this.dbSettingsPage.Text = "База данных";
			this.dbSettingsPage.UseVisualStyleBackColor = true;
			// 
			// archieveDbGroupBox
			// 
			this.archieveDbGroupBox.Controls.Add(this.useDBParamCompareCheckBox);
			this.archieveDbGroupBox.Controls.Add(this.testArchieveConnection);
			this.archieveDbGroupBox.Controls.Add(this.copyDbParamButton);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbVersionValueLabel);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbSetButton);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbVersionLabel);
			this.archieveDbGroupBox.Controls.Add(this.archieveLoginLabel);
			this.archieveDbGroupBox.Controls.Add(this.archieveLoginTextBox);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbNameLabel);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbNameTextBox);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbServerLabel);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbServerTextBox);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbTypeTextBox);
			this.archieveDbGroupBox.Controls.Add(this.archieveDbTypeLabel);
			this.archieveDbGroupBox.Location = new System.Drawing.Point(6, 286);
			this.archieveDbGroupBox.Name = "archieveDbGroupBox";
			this.archieveDbGroupBox.Size = new System.Drawing.Size(423, 204);
			this.archieveDbGroupBox.TabIndex = 2;
			this.archieveDbGroupBox.TabStop = false;
			this.archieveDbGroupBox.Text = "Параметры архивной БД";
			// 
			// useDBParamCompareCheckBox
			// 
			this.useDBParamCompareCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.dbSettingsBindingSource, "UseDBParamCompare", true));
			this.useDBParamCompareCheckBox.Location = new System.Drawing.Point(9, 161);
			this.useDBParamCompareCheckBox.Name = "useDBParamCompareCheckBox";
			this.useDBParamCompareCheckBox.Size = new System.Drawing.Size(397, 37);
			this.useDBParamCompareCheckBox.TabIndex = 13;
			this.useDBParamCompareCheckBox.Text = "Предупреждать при несовпадении параметров подключения к основной и архивной БД";
			this.useDBParamCompareCheckBox.UseVisualStyleBackColor = true;
			// 
			// testArchieveConnection
			// 
			this.testArchieveConnection.Location = new System.Drawing.Point(250, 132);
			this.testArchieveConnection.Name = "testArchieveConnection";
			this.testArchieveConnection.Size = new System.Drawing.Size(75, 23);
			this.testArchieveConnection.TabIndex = 12;
			this.testArchieveConnection.Text = "Тест";
			this.testArchieveConnection.UseVisualStyleBackColor = true;
			this.testArchieveConnection.Click += new System.EventHandler(this.testArchieveConnection_Click);
			// 
			// copyDbParamButton
			// 
			this.copyDbParamButton.Location = new System.Drawing.Point(9, 132);
			this.copyDbParamButton.Name = "copyDbParamButton";
			this.copyDbParamButton.Size = new System.Drawing.Size(235, 23);
			this.copyDbParamButton.TabIndex = 11;
			this.copyDbParamButton.Text = "Скопировать из основного подключения";
			this.copyDbParamButton.UseVisualStyleBackColor = true;
			this.copyDbParamButton.Click += new System.EventHandler(this.copyDbParamButton_Click);
			// 
			// archieveDbVersionValueLabel
			// 
			this.archieveDbVersionValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.archieveDbVersionValueLabel.Location = new System.Drawing.Point(373, 12);
			this.archieveDbVersionValueLabel.Name = "archieveDbVersionValueLabel";
			this.archieveDbVersionValueLabel.Size = new System.Drawing.Size(37, 13);
			this.archieveDbVersionValueLabel.TabIndex = 10;
			this.archieveDbVersionValueLabel.Text = "4.5";
			this.archieveDbVersionValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.archieveDbVersionValueLabel.Visible = false;
			// 
			// archieveDbSetButton
			// 
			this.archieveDbSetButton.Location = new System.Drawing.Point(331, 132);
			this.archieveDbSetButton.Name = "archieveDbSetButton";
			this.archieveDbSetButton.Size = new System.Drawing.Size(75, 23);
			this.archieveDbSetButton.TabIndex = 8;
			this.archieveDbSetButton.Text = "Изменить";
			this.archieveDbSetButton.UseVisualStyleBackColor = true;
			this.archieveDbSetButton.Click += new System.EventHandler(this.SetArchieveDbSettings);
			// 
			// archieveDbVersionLabel
			// 
			this.archieveDbVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.archieveDbVersionLabel.Location = new System.Drawing.Point(235, 12);
			this.archieveDbVersionLabel.Name = "archieveDbVersionLabel";
			this.archieveDbVersionLabel.Size = new System.Drawing.Size(141, 13);
			this.archieveDbVersionLabel.TabIndex = 9;
			this.archieveDbVersionLabel.Text = "Версия БД:";
			this.archieveDbVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.archieveDbVersionLabel.Visible = false;
			// 
			// archieveLoginLabel
			// 
			this.archieveLoginLabel.Location = new System.Drawing.Point(6, 109);
			this.archieveLoginLabel.Name = "archieveLoginLabel";
			this.archieveLoginLabel.Size = new System.Drawing.Size(141, 13);
			this.archieveLoginLabel.TabIndex = 6;
			this.archieveLoginLabel.Text = "Логин:";
			this.archieveLoginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// archieveLoginTextBox
			// 
			this.archieveLoginTextBox.Location = new System.Drawing.Point(153, 106);
			this.archieveLoginTextBox.Name = "archieveLoginTextBox";
			this.archieveLoginTextBox.ReadOnly = true;
			this.archieveLoginTextBox.Size = new System.Drawing.Size(253, 20);
			this.archieveLoginTextBox.TabIndex = 7;
			// 
			// archieveDbNameLabel
			// 
			this.archieveDbNameLabel.Location = new System.Drawing.Point(6, 83);
			this.archieveDbNameLabel.Name = "archieveDbNameLabel";
			this.archieveDbNameLabel.Size = new System.Drawing.Size(141, 13);
			this.archieveDbNameLabel.TabIndex = 4;
			this.archieveDbNameLabel.Text = "Название БД:";
			this.archieveDbNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// archieveDbNameTextBox
			// 
			this.archieveDbNameTextBox.Location = new System.Drawing.Point(153, 80);
			this.archieveDbNameTextBox.Name = "archieveDbNameTextBox";
			this.archieveDbNameTextBox.ReadOnly = true;
			this.archieveDbNameTextBox.Size = new System.Drawing.Size(253, 20);
			this.archieveDbNameTextBox.TabIndex = 5;
			// 
			// archieveDbServerLabel
			// 
			this.archieveDbServerLabel.Location = new System.Drawing.Point(6, 57);
			this.archieveDbServerLabel.Name = "archieveDbServerLabel";
			this.archieveDbServerLabel.Size = new System.Drawing.Size(141, 13);
			this.archieveDbServerLabel.TabIndex = 2;
			this.archieveDbServerLabel.Text = "Сервер БД:";
			this.archieveDbServerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// archieveDbServerTextBox
			// 
			this.archieveDbServerTextBox.Location = new System.Drawing.Point(153, 54);
			this.archieveDbServerTextBox.Name = "archieveDbServerTextBox";
			this.archieveDbServerTextBox.ReadOnly = true;
			this.archieveDbServerTextBox.Size = new System.Drawing.Size(253, 20);
			this.archieveDbServerTextBox.TabIndex = 3;
			// 
			// archieveDbTypeTextBox
			// 
			this.archieveDbTypeTextBox.Location = new System.Drawing.Point(153, 28);
			this.archieveDbTypeTextBox.Name = "archieveDbTypeTextBox";
			this.archieveDbTypeTextBox.ReadOnly = true;
			this.archieveDbTypeTextBox.Size = new System.Drawing.Size(253, 20);
			this.archieveDbTypeTextBox.TabIndex = 1;
			// 
			// archieveDbTypeLabel
			// 
			this.archieveDbTypeLabel.Location = new System.Drawing.Point(6, 31);
			this.archieveDbTypeLabel.Name = "archieveDbTypeLabel";
			this.archieveDbTypeLabel.Size = new System.Drawing.Size(141, 13);
			this.archieveDbTypeLabel.TabIndex = 0;
			this.archieveDbTypeLabel.Text = "Тип СУБД:";
			this.archieveDbTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dbBottomGroupBox
			// 
			this.dbBottomGroupBox.Controls.Add(this.shedulerButton);
			this.dbBottomGroupBox.Controls.Add(this.label6);
			this.dbBottomGroupBox.Controls.Add(this.journalRecordLifePeriodTextBox);
			this.dbBottomGroupBox.Controls.Add(this.journalRecordLifePeriodLabel);
			this.dbBottomGroupBox.Location = new System.Drawing.Point(6, 179);
			this.dbBottomGroupBox.Name = "dbBottomGroupBox";
			this.dbBottomGroupBox.Size = new System.Drawing.Size(423, 101);
			this.dbBottomGroupBox.TabIndex = 1;
			this.dbBottomGroupBox.TabStop = false;
			// 
			// shedulerButton
			// 
			this.shedulerButton.Location = new System.Drawing.Point(85, 65);
			this.shedulerButton.Name = "shedulerButton";
			this.shedulerButton.Size = new System.Drawing.Size(253, 23);
			this.shedulerButton.TabIndex = 8;
			this.shedulerButton.Text = "Расписание удаления устаревших записей";
			this.shedulerButton.UseVisualStyleBackColor = true;
			this.shedulerButton.Click += new System.EventHandler(this.shedulerButton_Click);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(289, 31);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(35, 13);
			this.label6.TabIndex = 7;
			this.label6.Text = "суток";
			// 
			// journalRecordLifePeriodTextBox
			// 
			this.journalRecordLifePeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dbSettingsBindingSource, "JournalRecordLifePeriod", true));
			this.journalRecordLifePeriodTextBox.Location = new System.Drawing.Point(245, 28);
			this.journalRecordLifePeriodTextBox.Name = "journalRecordLifePeriodTextBox";
			this.journalRecordLifePeriodTextBox.Size = new System.Drawing.Size(38, 20);
			this.journalRecordLifePeriodTextBox.TabIndex = 6;
			this.journalRecordLifePeriodTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetDbSettingsBinding);
			this.journalRecordLifePeriodTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// journalRecordLifePeriodLabel
			// 
			this.journalRecordLifePeriodLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.journalRecordLifePeriodLabel.AutoSize = true;
			this.journalRecordLifePeriodLabel.Location = new System.Drawing.Point(6, 31);
			this.journalRecordLifePeriodLabel.Name = "journalRecordLifePeriodLabel";
			this.journalRecordLifePeriodLabel.Size = new System.Drawing.Size(233, 13);
			this.journalRecordLifePeriodLabel.TabIndex = 5;
			this.journalRecordLifePeriodLabel.Text = "Сохранять записи журналов на протяжении:";
			this.journalRecordLifePeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dbTopGroupBox
			// 
			this.dbTopGroupBox.Controls.Add(this.dbVersionValueLabel);
			this.dbTopGroupBox.Controls.Add(this.changeDbSettingsButton);
			this.dbTopGroupBox.Controls.Add(this.dbVersionLabel);
			this.dbTopGroupBox.Controls.Add(this.label4);
			this.dbTopGroupBox.Controls.Add(this.loginTextBox);
			this.dbTopGroupBox.Controls.Add(this.dbNameLabel);
			this.dbTopGroupBox.Controls.Add(this.dbNameTextBox);
			this.dbTopGroupBox.Controls.Add(this.serverLabel);
			this.dbTopGroupBox.Controls.Add(this.dbServerTextBox);
			this.dbTopGroupBox.Controls.Add(this.dbTypeTextBox);
			this.dbTopGroupBox.Controls.Add(this.dbTypeLabel);
			this.dbTopGroupBox.Location = new System.Drawing.Point(6, 6);
			this.dbTopGroupBox.Name = "dbTopGroupBox";
			this.dbTopGroupBox.Size = new System.Drawing.Size(423, 167);
			this.dbTopGroupBox.TabIndex = 0;
			this.dbTopGroupBox.TabStop = false;
			this.dbTopGroupBox.Text = "Параметры подключения к БД";
			// 
			// dbVersionValueLabel
			// 
			this.dbVersionValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.dbVersionValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.dbVersionValueLabel.Location = new System.Drawing.Point(373, 12);
			this.dbVersionValueLabel.Name = "dbVersionValueLabel";
			this.dbVersionValueLabel.Size = new System.Drawing.Size(37, 13);
			this.dbVersionValueLabel.TabIndex = 10;
			this.dbVersionValueLabel.Text = "4.5";
			this.dbVersionValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// changeDbSettingsButton
			// 
			this.changeDbSettingsButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.changeDbSettingsButton.Location = new System.Drawing.Point(331, 132);
			this.changeDbSettingsButton.Name = "changeDbSettingsButton";
			this.changeDbSettingsButton.Size = new System.Drawing.Size(75, 23);
			this.changeDbSettingsButton.TabIndex = 8;
			this.changeDbSettingsButton.Text = "Изменить";
			this.changeDbSettingsButton.UseVisualStyleBackColor = true;
			this.changeDbSettingsButton.Click += new System.EventHandler(this.SetDbSettings);
			// 
			// dbVersionLabel
			// 
			this.dbVersionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.dbVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.dbVersionLabel.Location = new System.Drawing.Point(235, 12);
			this.dbVersionLabel.Name = "dbVersionLabel";
			this.dbVersionLabel.Size = new System.Drawing.Size(141, 13);
			this.dbVersionLabel.TabIndex = 9;
			this.dbVersionLabel.Text = "Версия БД:";
			this.dbVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.label4.Location = new System.Drawing.Point(6, 109);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(141, 13);
			this.label4.TabIndex = 6;
			this.label4.Text = "Логин:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// loginTextBox
			// 
			this.loginTextBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.loginTextBox.Location = new System.Drawing.Point(153, 106);
			this.loginTextBox.Name = "loginTextBox";
			this.loginTextBox.ReadOnly = true;
			this.loginTextBox.Size = new System.Drawing.Size(253, 20);
			this.loginTextBox.TabIndex = 7;
			// 
			// dbNameLabel
			// 
			this.dbNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.dbNameLabel.Location = new System.Drawing.Point(6, 83);
			this.dbNameLabel.Name = "dbNameLabel";
			this.dbNameLabel.Size = new System.Drawing.Size(141, 13);
			this.dbNameLabel.TabIndex = 4;
			this.dbNameLabel.Text = "Название БД:";
			this.dbNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dbNameTextBox
			// 
			this.dbNameTextBox.Location = new System.Drawing.Point(153, 80);
			this.dbNameTextBox.Name = "dbNameTextBox";
			this.dbNameTextBox.ReadOnly = true;
			this.dbNameTextBox.Size = new System.Drawing.Size(253, 20);
			this.dbNameTextBox.TabIndex = 5;
			// 
			// serverLabel
			// 
			this.serverLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.serverLabel.Location = new System.Drawing.Point(6, 57);
			this.serverLabel.Name = "serverLabel";
			this.serverLabel.Size = new System.Drawing.Size(141, 13);
			this.serverLabel.TabIndex = 2;
			this.serverLabel.Text = "Сервер БД:";
			this.serverLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dbServerTextBox
			// 
			this.dbServerTextBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.dbServerTextBox.Location = new System.Drawing.Point(153, 54);
			this.dbServerTextBox.Name = "dbServerTextBox";
			this.dbServerTextBox.ReadOnly = true;
			this.dbServerTextBox.Size = new System.Drawing.Size(253, 20);
			this.dbServerTextBox.TabIndex = 3;
			// 
			// dbTypeTextBox
			// 
			this.dbTypeTextBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.dbTypeTextBox.Location = new System.Drawing.Point(153, 28);
			this.dbTypeTextBox.Name = "dbTypeTextBox";
			this.dbTypeTextBox.ReadOnly = true;
			this.dbTypeTextBox.Size = new System.Drawing.Size(253, 20);
			this.dbTypeTextBox.TabIndex = 1;
			// 
			// dbTypeLabel
			// 
			this.dbTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.dbTypeLabel.Location = new System.Drawing.Point(6, 31);
			this.dbTypeLabel.Name = "dbTypeLabel";
			this.dbTypeLabel.Size = new System.Drawing.Size(141, 13);
			this.dbTypeLabel.TabIndex = 0;
			this.dbTypeLabel.Text = "Тип СУБД:";
			this.dbTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// synchronizationSettingsPage
			// 
			this.synchronizationSettingsPage.Controls.Add(this.documentsCleaningGroupBox);
			this.synchronizationSettingsPage.Controls.Add(this.accountServerGroupBox);
			this.synchronizationSettingsPage.Controls.Add(this.accountSynchronizationServiceGroupBox);
			this.synchronizationSettingsPage.Controls.Add(this.requestServiceGroupBox);
			this.synchronizationSettingsPage.Controls.Add(this.synchronizationTopGroupBox);
			this.synchronizationSettingsPage.Location = new System.Drawing.Point(4, 22);
			this.synchronizationSettingsPage.Name = "synchronizationSettingsPage";
			this.synchronizationSettingsPage.Size = new System.Drawing.Size(435, 496);
			this.synchronizationSettingsPage.TabIndex = 2;
			this.synchronizationSettingsPage.Text = "Сервис ПЦ";
			this.synchronizationSettingsPage.UseVisualStyleBackColor = true;
			// 
			// documentsCleaningGroupBox
			// 
			this.documentsCleaningGroupBox.Controls.Add(this.cleaningLaunchTimeLabel);
			this.documentsCleaningGroupBox.Controls.Add(this.cleaningLaunchTimePicker);
			this.documentsCleaningGroupBox.Controls.Add(this.accountSynchronizationDocumentLifePeriodTextBox);
			this.documentsCleaningGroupBox.Controls.Add(this.accountSynchronizationDocumentLifePeriodLabel);
			this.documentsCleaningGroupBox.Location = new System.Drawing.Point(5, 109);
			this.documentsCleaningGroupBox.Name = "documentsCleaningGroupBox";
			this.documentsCleaningGroupBox.Size = new System.Drawing.Size(425, 74);
			this.documentsCleaningGroupBox.TabIndex = 5;
			this.documentsCleaningGroupBox.TabStop = false;
			this.documentsCleaningGroupBox.Text = "Очистка устаревших документов";
			// 
			// cleaningLaunchTimeLabel
			// 
			this.cleaningLaunchTimeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cleaningLaunchTimeLabel.Location = new System.Drawing.Point(8, 47);
			this.cleaningLaunchTimeLabel.Name = "cleaningLaunchTimeLabel";
			this.cleaningLaunchTimeLabel.Size = new System.Drawing.Size(277, 16);
			this.cleaningLaunchTimeLabel.TabIndex = 11;
			this.cleaningLaunchTimeLabel.Text = "Время запуска очистки:";
			this.cleaningLaunchTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cleaningLaunchTimePicker
			// 
			this.cleaningLaunchTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.cleaningLaunchTimePicker.Location = new System.Drawing.Point(291, 45);
			this.cleaningLaunchTimePicker.Name = "cleaningLaunchTimePicker";
			this.cleaningLaunchTimePicker.ShowUpDown = true;
			this.cleaningLaunchTimePicker.Size = new System.Drawing.Size(117, 20);
			this.cleaningLaunchTimePicker.TabIndex = 10;
			// 
			// accountSynchronizationDocumentLifePeriodTextBox
			// 
			this.accountSynchronizationDocumentLifePeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "AccountSynchronizationDocumentLifeLimitDays", true));
			this.accountSynchronizationDocumentLifePeriodTextBox.Location = new System.Drawing.Point(291, 19);
			this.accountSynchronizationDocumentLifePeriodTextBox.MaxLength = 100;
			this.accountSynchronizationDocumentLifePeriodTextBox.Name = "accountSynchronizationDocumentLifePeriodTextBox";
			this.accountSynchronizationDocumentLifePeriodTextBox.Size = new System.Drawing.Size(117, 20);
			this.accountSynchronizationDocumentLifePeriodTextBox.TabIndex = 9;
			this.accountSynchronizationDocumentLifePeriodTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// accountSynchronizationDocumentLifePeriodLabel
			// 
			this.accountSynchronizationDocumentLifePeriodLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountSynchronizationDocumentLifePeriodLabel.Location = new System.Drawing.Point(8, 20);
			this.accountSynchronizationDocumentLifePeriodLabel.Name = "accountSynchronizationDocumentLifePeriodLabel";
			this.accountSynchronizationDocumentLifePeriodLabel.Size = new System.Drawing.Size(277, 16);
			this.accountSynchronizationDocumentLifePeriodLabel.TabIndex = 8;
			this.accountSynchronizationDocumentLifePeriodLabel.Text = "Время хранения документов, дней:";
			this.accountSynchronizationDocumentLifePeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountServerGroupBox
			// 
			this.accountServerGroupBox.Controls.Add(this.useDataCompressCheckBox);
			this.accountServerGroupBox.Controls.Add(this.accountServerPacketsLimitLabel);
			this.accountServerGroupBox.Controls.Add(this.accountServerTimeoutLabel);
			this.accountServerGroupBox.Controls.Add(this.accountServerPacketsLimitTextBox);
			this.accountServerGroupBox.Controls.Add(this.accountServerTimeoutTextBox);
			this.accountServerGroupBox.Controls.Add(this.accountServerSynchronizationTextBox);
			this.accountServerGroupBox.Controls.Add(this.accountServerSynchronizationPeriodLabel);
			this.accountServerGroupBox.Controls.Add(this.accountServerAddressTextBox);
			this.accountServerGroupBox.Controls.Add(this.accountServerAddressLabel);
			this.accountServerGroupBox.Location = new System.Drawing.Point(5, 189);
			this.accountServerGroupBox.Name = "accountServerGroupBox";
			this.accountServerGroupBox.Size = new System.Drawing.Size(425, 154);
			this.accountServerGroupBox.TabIndex = 4;
			this.accountServerGroupBox.TabStop = false;
			this.accountServerGroupBox.Text = "Настройки синхронизации данных с корневым ПЦ";
			// 
			// useDataCompressCheckBox
			// 
			this.useDataCompressCheckBox.AutoSize = true;
			this.useDataCompressCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.deliverySettingsBindingSource, "UseAccountSynchronizationDataCompress", true));
			this.useDataCompressCheckBox.Location = new System.Drawing.Point(128, 130);
			this.useDataCompressCheckBox.Name = "useDataCompressCheckBox";
			this.useDataCompressCheckBox.Size = new System.Drawing.Size(278, 17);
			this.useDataCompressCheckBox.TabIndex = 8;
			this.useDataCompressCheckBox.Text = "использовать сжатие данных при синхронизации";
			this.useDataCompressCheckBox.UseVisualStyleBackColor = true;
			this.useDataCompressCheckBox.Visible = false;
			// 
			// accountServerPacketsLimitLabel
			// 
			this.accountServerPacketsLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountServerPacketsLimitLabel.Location = new System.Drawing.Point(6, 97);
			this.accountServerPacketsLimitLabel.Name = "accountServerPacketsLimitLabel";
			this.accountServerPacketsLimitLabel.Size = new System.Drawing.Size(161, 16);
			this.accountServerPacketsLimitLabel.TabIndex = 7;
			this.accountServerPacketsLimitLabel.Text = "Макс. кол. записей в пакете:";
			this.accountServerPacketsLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountServerTimeoutLabel
			// 
			this.accountServerTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountServerTimeoutLabel.Location = new System.Drawing.Point(6, 72);
			this.accountServerTimeoutLabel.Name = "accountServerTimeoutLabel";
			this.accountServerTimeoutLabel.Size = new System.Drawing.Size(161, 16);
			this.accountServerTimeoutLabel.TabIndex = 6;
			this.accountServerTimeoutLabel.Text = "Время ожидания ответа, с.:";
			this.accountServerTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountServerPacketsLimitTextBox
			// 
			this.accountServerPacketsLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.deliverySettingsBindingSource, "AccountServerPacketsLimit", true));
			this.accountServerPacketsLimitTextBox.Location = new System.Drawing.Point(173, 97);
			this.accountServerPacketsLimitTextBox.MaxLength = 100;
			this.accountServerPacketsLimitTextBox.Name = "accountServerPacketsLimitTextBox";
			this.accountServerPacketsLimitTextBox.Size = new System.Drawing.Size(233, 20);
			this.accountServerPacketsLimitTextBox.TabIndex = 5;
			this.accountServerPacketsLimitTextBox.Text = "Сервер данных";
			this.accountServerPacketsLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetDeliverySettingsBinding);
			// 
			// accountServerTimeoutTextBox
			// 
			this.accountServerTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.deliverySettingsBindingSource, "AccoutServerTimeoutSeconds", true));
			this.accountServerTimeoutTextBox.Location = new System.Drawing.Point(173, 71);
			this.accountServerTimeoutTextBox.MaxLength = 100;
			this.accountServerTimeoutTextBox.Name = "accountServerTimeoutTextBox";
			this.accountServerTimeoutTextBox.Size = new System.Drawing.Size(233, 20);
			this.accountServerTimeoutTextBox.TabIndex = 4;
			this.accountServerTimeoutTextBox.Text = "Сервер данных";
			this.accountServerTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetDeliverySettingsBinding);
			// 
			// accountServerSynchronizationTextBox
			// 
			this.accountServerSynchronizationTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.deliverySettingsBindingSource, "AccountServerSynchronizationPeriodSeconds", true));
			this.accountServerSynchronizationTextBox.Location = new System.Drawing.Point(173, 45);
			this.accountServerSynchronizationTextBox.MaxLength = 100;
			this.accountServerSynchronizationTextBox.Name = "accountServerSynchronizationTextBox";
			this.accountServerSynchronizationTextBox.Size = new System.Drawing.Size(233, 20);
			this.accountServerSynchronizationTextBox.TabIndex = 3;
			this.accountServerSynchronizationTextBox.Text = "Сервер данных";
			this.accountServerSynchronizationTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetDeliverySettingsBinding);
			// 
			// accountServerSynchronizationPeriodLabel
			// 
			this.accountServerSynchronizationPeriodLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountServerSynchronizationPeriodLabel.Location = new System.Drawing.Point(6, 46);
			this.accountServerSynchronizationPeriodLabel.Name = "accountServerSynchronizationPeriodLabel";
			this.accountServerSynchronizationPeriodLabel.Size = new System.Drawing.Size(161, 16);
			this.accountServerSynchronizationPeriodLabel.TabIndex = 2;
			this.accountServerSynchronizationPeriodLabel.Text = "Период синхронизации, с.:";
			this.accountServerSynchronizationPeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountServerAddressTextBox
			// 
			this.accountServerAddressTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.deliverySettingsBindingSource, "AccountServerAddress", true));
			this.accountServerAddressTextBox.Location = new System.Drawing.Point(173, 19);
			this.accountServerAddressTextBox.MaxLength = 100;
			this.accountServerAddressTextBox.Name = "accountServerAddressTextBox";
			this.accountServerAddressTextBox.Size = new System.Drawing.Size(233, 20);
			this.accountServerAddressTextBox.TabIndex = 1;
			this.accountServerAddressTextBox.Text = "Сервер данных";
			this.accountServerAddressTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetDeliverySettingsBinding);
			// 
			// accountServerAddressLabel
			// 
			this.accountServerAddressLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountServerAddressLabel.Location = new System.Drawing.Point(6, 20);
			this.accountServerAddressLabel.Name = "accountServerAddressLabel";
			this.accountServerAddressLabel.Size = new System.Drawing.Size(161, 16);
			this.accountServerAddressLabel.TabIndex = 0;
			this.accountServerAddressLabel.Text = "Адрес корневого ПЦ";
			this.accountServerAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountSynchronizationServiceGroupBox
			// 
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.rootSyncThreadsCountTextBox);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.rootSyncThreadsCountLabel);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountRootSyncMaxPacketsCountTextBox);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountRootSyncMaxPacketsCountLabel);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountSynchronizationPoolSizeTextBox);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountSynchronizationPoolSizeLabel);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountSynchronizationPacketLimitTextBox);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountSynchronizationPacketLimitLabel);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountSynchronizationFrequencyTextBox);
			this.accountSynchronizationServiceGroupBox.Controls.Add(this.accountSynchronizationFrequencyLabel);
			this.accountSynchronizationServiceGroupBox.Location = new System.Drawing.Point(5, 300);
			this.accountSynchronizationServiceGroupBox.Name = "accountSynchronizationServiceGroupBox";
			this.accountSynchronizationServiceGroupBox.Size = new System.Drawing.Size(425, 153);
			this.accountSynchronizationServiceGroupBox.TabIndex = 3;
			this.accountSynchronizationServiceGroupBox.TabStop = false;
			this.accountSynchronizationServiceGroupBox.Text = "Сервис синхронизации счетов";
			// 
			// rootSyncThreadsCountTextBox
			// 
			this.rootSyncThreadsCountTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "RootSyncThreadsCount", true));
			this.rootSyncThreadsCountTextBox.Location = new System.Drawing.Point(289, 123);
			this.rootSyncThreadsCountTextBox.MaxLength = 100;
			this.rootSyncThreadsCountTextBox.Name = "rootSyncThreadsCountTextBox";
			this.rootSyncThreadsCountTextBox.Size = new System.Drawing.Size(117, 20);
			this.rootSyncThreadsCountTextBox.TabIndex = 11;
			this.rootSyncThreadsCountTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// rootSyncThreadsCountLabel
			// 
			this.rootSyncThreadsCountLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rootSyncThreadsCountLabel.Location = new System.Drawing.Point(6, 124);
			this.rootSyncThreadsCountLabel.Name = "rootSyncThreadsCountLabel";
			this.rootSyncThreadsCountLabel.Size = new System.Drawing.Size(277, 16);
			this.rootSyncThreadsCountLabel.TabIndex = 10;
			this.rootSyncThreadsCountLabel.Text = "Размер пула потоков архивной БД:";
			this.rootSyncThreadsCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountRootSyncMaxPacketsCountTextBox
			// 
			this.accountRootSyncMaxPacketsCountTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "AccountRootSyncMaxPacketsCount", true));
			this.accountRootSyncMaxPacketsCountTextBox.Location = new System.Drawing.Point(289, 97);
			this.accountRootSyncMaxPacketsCountTextBox.MaxLength = 100;
			this.accountRootSyncMaxPacketsCountTextBox.Name = "accountRootSyncMaxPacketsCountTextBox";
			this.accountRootSyncMaxPacketsCountTextBox.Size = new System.Drawing.Size(117, 20);
			this.accountRootSyncMaxPacketsCountTextBox.TabIndex = 9;
			this.accountRootSyncMaxPacketsCountTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// accountRootSyncMaxPacketsCountLabel
			// 
			this.accountRootSyncMaxPacketsCountLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountRootSyncMaxPacketsCountLabel.Location = new System.Drawing.Point(6, 98);
			this.accountRootSyncMaxPacketsCountLabel.Name = "accountRootSyncMaxPacketsCountLabel";
			this.accountRootSyncMaxPacketsCountLabel.Size = new System.Drawing.Size(277, 16);
			this.accountRootSyncMaxPacketsCountLabel.TabIndex = 8;
			this.accountRootSyncMaxPacketsCountLabel.Text = "Максимальное количество пакетов архивной БД:";
			this.accountRootSyncMaxPacketsCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountSynchronizationPoolSizeTextBox
			// 
			this.accountSynchronizationPoolSizeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "AccountSynchronizationThreadPoolSize", true));
			this.accountSynchronizationPoolSizeTextBox.Location = new System.Drawing.Point(289, 45);
			this.accountSynchronizationPoolSizeTextBox.MaxLength = 100;
			this.accountSynchronizationPoolSizeTextBox.Name = "accountSynchronizationPoolSizeTextBox";
			this.accountSynchronizationPoolSizeTextBox.Size = new System.Drawing.Size(117, 20);
			this.accountSynchronizationPoolSizeTextBox.TabIndex = 7;
			this.accountSynchronizationPoolSizeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// accountSynchronizationPoolSizeLabel
			// 
			this.accountSynchronizationPoolSizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountSynchronizationPoolSizeLabel.Location = new System.Drawing.Point(6, 46);
			this.accountSynchronizationPoolSizeLabel.Name = "accountSynchronizationPoolSizeLabel";
			this.accountSynchronizationPoolSizeLabel.Size = new System.Drawing.Size(277, 16);
			this.accountSynchronizationPoolSizeLabel.TabIndex = 6;
			this.accountSynchronizationPoolSizeLabel.Text = "Размер пула потоков:";
			this.accountSynchronizationPoolSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountSynchronizationPacketLimitTextBox
			// 
			this.accountSynchronizationPacketLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "AccountSynchronizationPacketRecordsLimit", true));
			this.accountSynchronizationPacketLimitTextBox.Location = new System.Drawing.Point(289, 71);
			this.accountSynchronizationPacketLimitTextBox.MaxLength = 100;
			this.accountSynchronizationPacketLimitTextBox.Name = "accountSynchronizationPacketLimitTextBox";
			this.accountSynchronizationPacketLimitTextBox.Size = new System.Drawing.Size(117, 20);
			this.accountSynchronizationPacketLimitTextBox.TabIndex = 5;
			this.accountSynchronizationPacketLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// accountSynchronizationPacketLimitLabel
			// 
			this.accountSynchronizationPacketLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountSynchronizationPacketLimitLabel.Location = new System.Drawing.Point(6, 72);
			this.accountSynchronizationPacketLimitLabel.Name = "accountSynchronizationPacketLimitLabel";
			this.accountSynchronizationPacketLimitLabel.Size = new System.Drawing.Size(277, 16);
			this.accountSynchronizationPacketLimitLabel.TabIndex = 4;
			this.accountSynchronizationPacketLimitLabel.Text = "Максимальное количество записей в пакете:";
			this.accountSynchronizationPacketLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// accountSynchronizationFrequencyTextBox
			// 
			this.accountSynchronizationFrequencyTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "AccountSynchronizationFrequencySeconds", true));
			this.accountSynchronizationFrequencyTextBox.Location = new System.Drawing.Point(289, 19);
			this.accountSynchronizationFrequencyTextBox.MaxLength = 100;
			this.accountSynchronizationFrequencyTextBox.Name = "accountSynchronizationFrequencyTextBox";
			this.accountSynchronizationFrequencyTextBox.Size = new System.Drawing.Size(117, 20);
			this.accountSynchronizationFrequencyTextBox.TabIndex = 3;
			this.accountSynchronizationFrequencyTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// accountSynchronizationFrequencyLabel
			// 
			this.accountSynchronizationFrequencyLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.accountSynchronizationFrequencyLabel.Location = new System.Drawing.Point(6, 20);
			this.accountSynchronizationFrequencyLabel.Name = "accountSynchronizationFrequencyLabel";
			this.accountSynchronizationFrequencyLabel.Size = new System.Drawing.Size(277, 16);
			this.accountSynchronizationFrequencyLabel.TabIndex = 2;
			this.accountSynchronizationFrequencyLabel.Text = "Периодичность обработки данных, с.:";
			this.accountSynchronizationFrequencyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// requestServiceGroupBox
			// 
			this.requestServiceGroupBox.Controls.Add(this.requestProcessingDirLimitTextBox);
			this.requestServiceGroupBox.Controls.Add(this.requestProcessingDirLimitLabel);
			this.requestServiceGroupBox.Controls.Add(this.requestProcessingPacketLimitTextBox);
			this.requestServiceGroupBox.Controls.Add(this.requestProcessingPacketLimitLabel);
			this.requestServiceGroupBox.Controls.Add(this.requestProcessingFrequencyTextBox);
			this.requestServiceGroupBox.Controls.Add(this.requestProcessingFrequencyLabel);
			this.requestServiceGroupBox.Location = new System.Drawing.Point(5, 189);
			this.requestServiceGroupBox.Name = "requestServiceGroupBox";
			this.requestServiceGroupBox.Size = new System.Drawing.Size(425, 105);
			this.requestServiceGroupBox.TabIndex = 2;
			this.requestServiceGroupBox.TabStop = false;
			this.requestServiceGroupBox.Text = "Сервис обработки заявок";
			// 
			// requestProcessingDirLimitTextBox
			// 
			this.requestProcessingDirLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "RequestProcessingDirPacketLimit", true));
			this.requestProcessingDirLimitTextBox.Location = new System.Drawing.Point(289, 71);
			this.requestProcessingDirLimitTextBox.MaxLength = 100;
			this.requestProcessingDirLimitTextBox.Name = "requestProcessingDirLimitTextBox";
			this.requestProcessingDirLimitTextBox.Size = new System.Drawing.Size(117, 20);
			this.requestProcessingDirLimitTextBox.TabIndex = 7;
			this.requestProcessingDirLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// requestProcessingDirLimitLabel
			// 
			this.requestProcessingDirLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.requestProcessingDirLimitLabel.Location = new System.Drawing.Point(6, 72);
			this.requestProcessingDirLimitLabel.Name = "requestProcessingDirLimitLabel";
			this.requestProcessingDirLimitLabel.Size = new System.Drawing.Size(277, 16);
			this.requestProcessingDirLimitLabel.TabIndex = 6;
			this.requestProcessingDirLimitLabel.Text = "Максимальное количество пакетов справочника:";
			this.requestProcessingDirLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// requestProcessingPacketLimitTextBox
			// 
			this.requestProcessingPacketLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "RequestProcessingPacketRecordsLimit", true));
			this.requestProcessingPacketLimitTextBox.Location = new System.Drawing.Point(289, 45);
			this.requestProcessingPacketLimitTextBox.MaxLength = 100;
			this.requestProcessingPacketLimitTextBox.Name = "requestProcessingPacketLimitTextBox";
			this.requestProcessingPacketLimitTextBox.Size = new System.Drawing.Size(117, 20);
			this.requestProcessingPacketLimitTextBox.TabIndex = 5;
			this.requestProcessingPacketLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// requestProcessingPacketLimitLabel
			// 
			this.requestProcessingPacketLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.requestProcessingPacketLimitLabel.Location = new System.Drawing.Point(6, 46);
			this.requestProcessingPacketLimitLabel.Name = "requestProcessingPacketLimitLabel";
			this.requestProcessingPacketLimitLabel.Size = new System.Drawing.Size(277, 16);
			this.requestProcessingPacketLimitLabel.TabIndex = 4;
			this.requestProcessingPacketLimitLabel.Text = "Максимальное количество записей в пакете:";
			this.requestProcessingPacketLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// requestProcessingFrequencyTextBox
			// 
			this.requestProcessingFrequencyTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "RequestProcessingFrequencySeconds", true));
			this.requestProcessingFrequencyTextBox.Location = new System.Drawing.Point(289, 19);
			this.requestProcessingFrequencyTextBox.MaxLength = 100;
			this.requestProcessingFrequencyTextBox.Name = "requestProcessingFrequencyTextBox";
			this.requestProcessingFrequencyTextBox.Size = new System.Drawing.Size(117, 20);
			this.requestProcessingFrequencyTextBox.TabIndex = 3;
			this.requestProcessingFrequencyTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			// 
			// requestProcessingFrequencyLabel
			// 
			this.requestProcessingFrequencyLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.requestProcessingFrequencyLabel.Location = new System.Drawing.Point(6, 20);
			this.requestProcessingFrequencyLabel.Name = "requestProcessingFrequencyLabel";
			this.requestProcessingFrequencyLabel.Size = new System.Drawing.Size(277, 16);
			this.requestProcessingFrequencyLabel.TabIndex = 2;
			this.requestProcessingFrequencyLabel.Text = "Периодичность обработки данных, с.:";
			this.requestProcessingFrequencyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// synchronizationTopGroupBox
			// 
			this.synchronizationTopGroupBox.Controls.Add(this.threadPoolSizeTextBox);
			this.synchronizationTopGroupBox.Controls.Add(this.portTextBox);
			this.synchronizationTopGroupBox.Controls.Add(this.threadPoolSizeLabel);
			this.synchronizationTopGroupBox.Controls.Add(this.portLabel);
			this.synchronizationTopGroupBox.Location = new System.Drawing.Point(5, 26);
			this.synchronizationTopGroupBox.Name = "synchronizationTopGroupBox";
			this.synchronizationTopGroupBox.Size = new System.Drawing.Size(425, 77);
			this.synchronizationTopGroupBox.TabIndex = 0;
			this.synchronizationTopGroupBox.TabStop = false;
			this.synchronizationTopGroupBox.Text = "Сервис движения по счетам";
			// 
			// threadPoolSizeTextBox
			// 
			this.threadPoolSizeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "ThreadPoolSize", true));
			this.threadPoolSizeTextBox.Location = new System.Drawing.Point(291, 45);
			this.threadPoolSizeTextBox.MaxLength = 9;
			this.threadPoolSizeTextBox.Name = "threadPoolSizeTextBox";
			this.threadPoolSizeTextBox.Size = new System.Drawing.Size(117, 20);
			this.threadPoolSizeTextBox.TabIndex = 3;
			this.threadPoolSizeTextBox.Text = "1000";
			this.threadPoolSizeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			this.threadPoolSizeTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// portTextBox
			// 
			this.portTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.synchronizationSettingsBindingSource, "Port", true));
			this.portTextBox.Location = new System.Drawing.Point(291, 19);
			this.portTextBox.MaxLength = 100;
			this.portTextBox.Name = "portTextBox";
			this.portTextBox.Size = new System.Drawing.Size(117, 20);
			this.portTextBox.TabIndex = 1;
			this.portTextBox.Text = "Сервер данных";
			this.portTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetSynchronizationSettingsBinding);
			this.portTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// threadPoolSizeLabel
			// 
			this.threadPoolSizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.threadPoolSizeLabel.Location = new System.Drawing.Point(14, 46);
			this.threadPoolSizeLabel.Name = "threadPoolSizeLabel";
			this.threadPoolSizeLabel.Size = new System.Drawing.Size(271, 16);
			this.threadPoolSizeLabel.TabIndex = 2;
			this.threadPoolSizeLabel.Text = "&Размер пула потоков:";
			this.threadPoolSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// portLabel
			// 
			this.portLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.portLabel.Location = new System.Drawing.Point(17, 20);
			this.portLabel.Name = "portLabel";
			this.portLabel.Size = new System.Drawing.Size(268, 16);
			this.portLabel.TabIndex = 0;
			this.portLabel.Text = "&Порт сервиса ПЦ:";
			this.portLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// dataDeliverySettingsPage
			// 
			this.dataDeliverySettingsPage.Controls.Add(this.deliveryMiddleGroupBox);
			this.dataDeliverySettingsPage.Controls.Add(this.deliveryTopGroupBox);
			this.dataDeliverySettingsPage.Location = new System.Drawing.Point(4, 22);
			this.dataDeliverySettingsPage.Name = "dataDeliverySettingsPage";
			this.dataDeliverySettingsPage.Size = new System.Drawing.Size(435, 496);
			this.dataDeliverySettingsPage.TabIndex = 3;
			this.dataDeliverySettingsPage.Text = "Поставка данных";
			this.dataDeliverySettingsPage.UseVisualStyleBackColor = true;
			// 
			// deliveryMiddleGroupBox
			// 
			this.deliveryMiddleGroupBox.Controls.Add(this.packetsLimitLabel);
			this.deliveryMiddleGroupBox.Controls.Add(this.deliveryPeriodLabel);
			this.deliveryMiddleGroupBox.Controls.Add(this.deliveryTimeoutLabel);
			this.deliveryMiddleGroupBox.Controls.Add(this.errorTimeoutLabel);
			this.deliveryMiddleGroupBox.Controls.Add(this.reconnectCountLabel);
			this.deliveryMiddleGroupBox.Controls.Add(this.packetsIntervalLabel);
			this.deliveryMiddleGroupBox.Controls.Add(this.deliveryPeriodTextBox);
			this.deliveryMiddleGroupBox.Controls.Add(this.deliveryTimeoutTextBox);
			this.deliveryMiddleGroupBox.Controls.Add(this.errorTimeoutTextBox);
			this.deliveryMiddleGroupBox.Controls.Add(this.reconnectCountTextBox);
			this.deliveryMiddleGroupBox.Controls.Add(this.packetsIntervalTextBox);
			this.deliveryMiddleGroupBox.Controls.Add(this.packetsLimitTextBox);
			this.deliveryMiddleGroupBox.Controls.Add(this.packetRecordsLimitTextBox);
			this.deliveryMiddleGroupBox.Controls.Add(this.packetRecordsLimitLabel);
			this.deliveryMiddleGroupBox.Location = new System.Drawing.Point(6, 110);
			this.deliveryMiddleGroupBox.Name = "deliveryMiddleGroupBox";
			this.deliveryMiddleGroupBox.Size = new System.Drawing.Size(424, 207);
			this.deliveryMiddleGroupBox.TabIndex = 1;
			this.deliveryMiddleGroupBox.TabStop = false;
			this.deliveryMiddleGroupBox.Text = "Параметры синхронизации с внешней системой";
			// 
			// packetsLimitLabel
			// 
			this.packetsLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.packetsLimitLabel.Location = new System.Drawing.Point(6, 176);
			this.packetsLimitLabel.Name = "packetsLimitLabel";
			this.packetsLimitLabel.Size = new System.Drawing.Size(277, 16);
			this.packetsLimitLabel.TabIndex = 12;
			this.packetsLimitLabel.Text = "Максимальное количество пакетов справочника";
			this.packetsLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// deliveryPeriodLabel
			// 
			this.deliveryPeriodLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.deliveryPeriodLabel.Location = new System.Drawing.Point(6, 46);
			this.deliveryPeriodLabel.Name = "deliveryPeriodLabel";
			this.deliveryPeriodLabel.Size = new System.Drawing.Size(277, 16);
			this.deliveryPeriodLabel.TabIndex = 2;
			this.deliveryPeriodLabel.Text = "Периодичность обмена данными, с.:";
			this.deliveryPeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// deliveryTimeoutLabel
			// 
			this.deliveryTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.deliveryTimeoutLabel.Location = new System.Drawing.Point(6, 72);
			this.deliveryTimeoutLabel.Name = "deliveryTimeoutLabel";
			this.deliveryTimeoutLabel.Size = new System.Drawing.Size(277, 16);
			this.deliveryTimeoutLabel.TabIndex = 4;
			this.deliveryTimeoutLabel.Text = "Время ожидания ответа, с.:";
			this.deliveryTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// errorTimeoutLabel
			// 
			this.errorTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.errorTimeoutLabel.Location = new System.Drawing.Point(6, 98);
			this.errorTimeoutLabel.Name = "errorTimeoutLabel";
			this.errorTimeoutLabel.Size = new System.Drawing.Size(277, 16);
			this.errorTimeoutLabel.TabIndex = 6;
			this.errorTimeoutLabel.Text = "Пауза на сервере при возникновении ошибки, с.:";
			this.errorTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// reconnectCountLabel
			// 
			this.reconnectCountLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.reconnectCountLabel.Location = new System.Drawing.Point(6, 124);
			this.reconnectCountLabel.Name = "reconnectCountLabel";
			this.reconnectCountLabel.Size = new System.Drawing.Size(277, 16);
			this.reconnectCountLabel.TabIndex = 8;
			this.reconnectCountLabel.Text = "Число попыток возобновления связи:";
			this.reconnectCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// packetsIntervalLabel
			// 
			this.packetsIntervalLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.packetsIntervalLabel.Location = new System.Drawing.Point(6, 150);
			this.packetsIntervalLabel.Name = "packetsIntervalLabel";
			this.packetsIntervalLabel.Size = new System.Drawing.Size(277, 16);
			this.packetsIntervalLabel.TabIndex = 10;
			this.packetsIntervalLabel.Text = "Пауза между пакетами, мс.:";
			this.packetsIntervalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// deliveryPeriodTextBox
			// 
			this.deliveryPeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "PingTimeSecond", true));
			this.deliveryPeriodTextBox.Location = new System.Drawing.Point(289, 45);
			this.deliveryPeriodTextBox.MaxLength = 100;
			this.deliveryPeriodTextBox.Name = "deliveryPeriodTextBox";
			this.deliveryPeriodTextBox.Size = new System.Drawing.Size(117, 20);
			this.deliveryPeriodTextBox.TabIndex = 3;
			this.deliveryPeriodTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
			this.deliveryPeriodTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// deliveryTimeoutTextBox
			// 
			this.deliveryTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "ReplyTimeoutSecond", true));
			this.deliveryTimeoutTextBox.Location = new System.Drawing.Point(289, 71);
			this.deliveryTimeoutTextBox.MaxLength = 100;
			this.deliveryTimeoutTextBox.Name = "deliveryTimeoutTextBox";
			this.deliveryTimeoutTextBox.Size = new System.Drawing.Size(117, 20);
			this.deliveryTimeoutTextBox.TabIndex = 5;
			this.deliveryTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
			this.deliveryTimeoutTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// errorTimeoutTextBox
			// 
			this.errorTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "ErrorBlockingTimeSecond", true));
			this.errorTimeoutTextBox.Location = new System.Drawing.Point(289, 97);
			this.errorTimeoutTextBox.MaxLength = 100;
			this.errorTimeoutTextBox.Name = "errorTimeoutTextBox";
			this.errorTimeoutTextBox.Size = new System.Drawing.Size(117, 20);
			this.errorTimeoutTextBox.TabIndex = 7;
			this.errorTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
			this.errorTimeoutTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// reconnectCountTextBox
			// 
			this.reconnectCountTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "ReconnectLimit", true));
			this.reconnectCountTextBox.Location = new System.Drawing.Point(289, 123);
			this.reconnectCountTextBox.MaxLength = 100;
			this.reconnectCountTextBox.Name = "reconnectCountTextBox";
			this.reconnectCountTextBox.Size = new System.Drawing.Size(117, 20);
			this.reconnectCountTextBox.TabIndex = 9;
			this.reconnectCountTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
			this.reconnectCountTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// packetsIntervalTextBox
			// 
			this.packetsIntervalTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "PacketsInterval", true));
			this.packetsIntervalTextBox.Location = new System.Drawing.Point(289, 149);
			this.packetsIntervalTextBox.MaxLength = 100;
			this.packetsIntervalTextBox.Name = "packetsIntervalTextBox";
			this.packetsIntervalTextBox.Size = new System.Drawing.Size(117, 20);
			this.packetsIntervalTextBox.TabIndex = 11;
			this.packetsIntervalTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
			this.packetsIntervalTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// packetsLimitTextBox
			// 
			this.packetsLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "DirPacketsLimit", true));
			this.packetsLimitTextBox.Location = new System.Drawing.Point(289, 175);
			this.packetsLimitTextBox.MaxLength = 100;
			this.packetsLimitTextBox.Name = "packetsLimitTextBox";
			this.packetsLimitTextBox.Size = new System.Drawing.Size(117, 20);
			this.packetsLimitTextBox.TabIndex = 13;
			this.packetsLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
			this.packetsLimitTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// packetRecordsLimitTextBox
			// 
			this.packetRecordsLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "RecordLimit", true));
			this.packetRecordsLimitTextBox.Location = new System.Drawing.Point(289, 19);
			this.packetRecordsLimitTextBox.MaxLength = 100;
			this.packetRecordsLimitTextBox.Name = "packetRecordsLimitTextBox";
			this.packetRecordsLimitTextBox.Size = new System.Drawing.Size(117, 20);
			this.packetRecordsLimitTextBox.TabIndex = 1;
			this.packetRecordsLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
			this.packetRecordsLimitTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// packetRecordsLimitLabel
			// 
			this.packetRecordsLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.packetRecordsLimitLabel.Location = new System.Drawing.Point(6, 20);
			this.packetRecordsLimitLabel.Name = "packetRecordsLimitLabel";
			this.packetRecordsLimitLabel.Size = new System.Drawing.Size(277, 16);
			this.packetRecordsLimitLabel.TabIndex = 0;
			this.packetRecordsLimitLabel.Text = "Максимальное количество записей в пакете:";
			this.packetRecordsLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// deliveryTopGroupBox
			// 
			this.deliveryTopGroupBox.Controls.Add(this.profileLabel);
			this.deliveryTopGroupBox.Controls.Add(this.profileComboBox);
			this.deliveryTopGroupBox.Controls.Add(this.serverNameTextBox);
			this.deliveryTopGroupBox.Controls.Add(this.serverNameLabel);
			this.deliveryTopGroupBox.Controls.Add(this.runSynchronizationCheckBox);
			this.deliveryTopGroupBox.Location = new System.Drawing.Point(6, 6);
			this.deliveryTopGroupBox.Name = "deliveryTopGroupBox";
			this.deliveryTopGroupBox.Size = new System.Drawing.Size(424, 98);
			this.deliveryTopGroupBox.TabIndex = 0;
			this.deliveryTopGroupBox.TabStop = false;
			// 
			// profileLabel
			// 
			this.profileLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.profileLabel.Location = new System.Drawing.Point(6, 69);
			this.profileLabel.Name = "profileLabel";
			this.profileLabel.Size = new System.Drawing.Size(161, 16);
			this.profileLabel.TabIndex = 3;
			this.profileLabel.Text = "Профиль:";
			this.profileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// profileComboBox
			// 
			this.profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.profileComboBox.FormattingEnabled = true;
			this.profileComboBox.Location = new System.Drawing.Point(173, 68);
			this.profileComboBox.Name = "profileComboBox";
			this.profileComboBox.Size = new System.Drawing.Size(233, 21);
			this.profileComboBox.TabIndex = 4;
			this.profileComboBox.SelectedIndexChanged += new System.EventHandler(this.MapProfile);
			// 
			// serverNameTextBox
			// 
			this.serverNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.deliverySettingsBindingSource, "ServerAddress", true));
			this.serverNameTextBox.Location = new System.Drawing.Point(173, 42);
			this.serverNameTextBox.MaxLength = 100;
			this.serverNameTextBox.Name = "serverNameTextBox";
			this.serverNameTextBox.Size = new System.Drawing.Size(233, 20);
			this.serverNameTextBox.TabIndex = 2;
			this.serverNameTextBox.Text = "Сервер данных";
			this.serverNameTextBox.Validated += new System.EventHandler(this.SetChanges);
			// 
			// serverNameLabel
			// 
			this.serverNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.serverNameLabel.Location = new System.Drawing.Point(6, 43);
			this.serverNameLabel.Name = "serverNameLabel";
			this.serverNameLabel.Size = new System.Drawing.Size(161, 16);
			this.serverNameLabel.TabIndex = 1;
			this.serverNameLabel.Text = "Адрес сервера:";
			this.serverNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// runSynchronizationCheckBox
			// 
			this.runSynchronizationCheckBox.AutoSize = true;
			this.runSynchronizationCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.deliverySettingsBindingSource, "RunDelivery", true));
			this.runSynchronizationCheckBox.Location = new System.Drawing.Point(6, 19);
			this.runSynchronizationCheckBox.Name = "runSynchronizationCheckBox";
			this.runSynchronizationCheckBox.Size = new System.Drawing.Size(164, 17);
			this.runSynchronizationCheckBox.TabIndex = 0;
			this.runSynchronizationCheckBox.Text = "Выполнять синхронизацию";
			this.runSynchronizationCheckBox.UseVisualStyleBackColor = true;
			this.runSynchronizationCheckBox.Validated += new System.EventHandler(this.SetChanges);
			this.runSynchronizationCheckBox.CheckedChanged += new System.EventHandler(this.runSynchronizationCheckBox_CheckedChanged);
			this.runSynchronizationCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.SetChanges);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.btnWebGateMonitorParam);
			this.groupBox5.Controls.Add(this.ctlUseWebGate);
			this.groupBox5.Controls.Add(this.ctlWebGatePort);
			this.groupBox5.Controls.Add(this.lblWebGatePort);
			this.groupBox5.Location = new System.Drawing.Point(4, 196);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(416, 96);
			this.groupBox5.TabIndex = 7;
			this.groupBox5.TabStop = false;
			// 
			// btnWebGateMonitorParam
			// 
			this.btnWebGateMonitorParam.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnWebGateMonitorParam.Location = new System.Drawing.Point(311, 64);
			this.btnWebGateMonitorParam.Name = "btnWebGateMonitorParam";
			this.btnWebGateMonitorParam.Size = new System.Drawing.Size(96, 26);
			this.btnWebGateMonitorParam.TabIndex = 14;
			this.btnWebGateMonitorParam.Text = "Параметры...";
			// 
			// ctlUseWebGate
			// 
			this.ctlUseWebGate.AutoSize = true;
			this.ctlUseWebGate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ctlUseWebGate.Location = new System.Drawing.Point(6, 15);
			this.ctlUseWebGate.Name = "ctlUseWebGate";
			this.ctlUseWebGate.Size = new System.Drawing.Size(268, 17);
			this.ctlUseWebGate.TabIndex = 8;
			this.ctlUseWebGate.Text = "использовать удаленное управление сервером";
			this.ctlUseWebGate.UseVisualStyleBackColor = true;
			// 
			// ctlWebGatePort
			// 
			this.ctlWebGatePort.Location = new System.Drawing.Point(145, 38);
			this.ctlWebGatePort.MaxLength = 5;
			this.ctlWebGatePort.Name = "ctlWebGatePort";
			this.ctlWebGatePort.Size = new System.Drawing.Size(264, 20);
			this.ctlWebGatePort.TabIndex = 9;
			this.ctlWebGatePort.Visible = false;
			// 
			// lblWebGatePort
			// 
			this.lblWebGatePort.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblWebGatePort.Location = new System.Drawing.Point(15, 37);
			this.lblWebGatePort.Name = "lblWebGatePort";
			this.lblWebGatePort.Size = new System.Drawing.Size(128, 20);
			this.lblWebGatePort.TabIndex = 13;
			this.lblWebGatePort.Text = "Порт подключений:";
			this.lblWebGatePort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblWebGatePort.Visible = false;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.changeSArea);
			this.groupBox4.Controls.Add(this.ctlSalesArea);
			this.groupBox4.Controls.Add(this.label3);
			this.groupBox4.Location = new System.Drawing.Point(4, 97);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(416, 88);
			this.groupBox4.TabIndex = 5;
			this.groupBox4.TabStop = false;
			// 
			// changeSArea
			// 
			this.changeSArea.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.changeSArea.Location = new System.Drawing.Point(311, 49);
			this.changeSArea.Name = "changeSArea";
			this.changeSArea.Size = new System.Drawing.Size(96, 26);
			this.changeSArea.TabIndex = 6;
			this.changeSArea.Text = "Изменить...";
			// 
			// ctlSalesArea
			// 
			this.ctlSalesArea.Location = new System.Drawing.Point(151, 25);
			this.ctlSalesArea.Name = "ctlSalesArea";
			this.ctlSalesArea.ReadOnly = true;
			this.ctlSalesArea.Size = new System.Drawing.Size(256, 20);
			this.ctlSalesArea.TabIndex = 5;
			this.ctlSalesArea.Text = "0";
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point(9, 25);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(140, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Торговая площадка:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnLockParam
			// 
			this.btnLockParam.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnLockParam.Location = new System.Drawing.Point(7, 364);
			this.btnLockParam.Name = "btnLockParam";
			this.btnLockParam.Size = new System.Drawing.Size(166, 26);
			this.btnLockParam.TabIndex = 12;
			this.btnLockParam.Text = "Параметры блокировки...";
			// 
			// ctlLogMaxSize
			// 
			this.ctlLogMaxSize.Location = new System.Drawing.Point(152, 325);
			this.ctlLogMaxSize.MaxLength = 3;
			this.ctlLogMaxSize.Name = "ctlLogMaxSize";
			this.ctlLogMaxSize.Size = new System.Drawing.Size(264, 20);
			this.ctlLogMaxSize.TabIndex = 11;
			this.ctlLogMaxSize.Text = "10";
			// 
			// label10
			// 
			this.label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label10.Location = new System.Drawing.Point(14, 326);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(136, 16);
			this.label10.TabIndex = 10;
			this.label10.Text = "Размер лога, МБ:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ctlWaitBeforeConnect
			// 
			this.ctlWaitBeforeConnect.Location = new System.Drawing.Point(152, 301);
			this.ctlWaitBeforeConnect.MaxLength = 3;
			this.ctlWaitBeforeConnect.Name = "ctlWaitBeforeConnect";
			this.ctlWaitBeforeConnect.Size = new System.Drawing.Size(264, 20);
			this.ctlWaitBeforeConnect.TabIndex = 10;
			this.ctlWaitBeforeConnect.Text = "0";
			// 
			// label9
			// 
			this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label9.Location = new System.Drawing.Point(4, 303);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(145, 16);
			this.label9.TabIndex = 8;
			this.label9.Text = "Ожидание соединения, с:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.ctlSystemID);
			this.groupBox3.Controls.Add(this.ctlSystemName);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.label1);
			this.groupBox3.Location = new System.Drawing.Point(4, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(416, 80);
			this.groupBox3.TabIndex = 3;
			this.groupBox3.TabStop = false;
			// 
			// ctlSystemID
			// 
			this.ctlSystemID.Location = new System.Drawing.Point(152, 40);
			this.ctlSystemID.MaxLength = 9;
			this.ctlSystemID.Name = "ctlSystemID";
			this.ctlSystemID.Size = new System.Drawing.Size(256, 20);
			this.ctlSystemID.TabIndex = 4;
			this.ctlSystemID.Text = "1000";
			// 
			// ctlSystemName
			// 
			this.ctlSystemName.Location = new System.Drawing.Point(152, 16);
			this.ctlSystemName.MaxLength = 100;
			this.ctlSystemName.Name = "ctlSystemName";
			this.ctlSystemName.Size = new System.Drawing.Size(256, 20);
			this.ctlSystemName.TabIndex = 3;
			this.ctlSystemName.Text = "Сервер данных";
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label2.Location = new System.Drawing.Point(6, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(145, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Идентификатор системы:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(31, 17);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 3;
			this.label1.Text = "Название системы:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ctlAutoRunSrv
			// 
			this.ctlAutoRunSrv.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.ctlAutoRunSrv.Location = new System.Drawing.Point(16, 432);
			this.ctlAutoRunSrv.Name = "ctlAutoRunSrv";
			this.ctlAutoRunSrv.Size = new System.Drawing.Size(395, 17);
			this.ctlAutoRunSrv.TabIndex = 13;
			this.ctlAutoRunSrv.Text = "запускать сервер автоматически при старте операционной системы";
			// 
			// commonSettingsErrorProvider
			// 
			this.commonSettingsErrorProvider.ContainerControl = this;
			this.commonSettingsErrorProvider.DataSource = this.commonSettingsBindingSource;
			// 
			// dbSettingsErrorProvider
			// 
			this.dbSettingsErrorProvider.ContainerControl = this;
			this.dbSettingsErrorProvider.DataSource = this.dbSettingsBindingSource;
			// 
			// synchronizationSettingsErrorProvider
			// 
			this.synchronizationSettingsErrorProvider.ContainerControl = this;
			this.synchronizationSettingsErrorProvider.DataSource = this.synchronizationSettingsBindingSource;
			// 
			// deliverySettingsErrorProvider
			// 
			this.deliverySettingsErrorProvider.ContainerControl = this;
			this.deliverySettingsErrorProvider.DataSource = this.deliverySettingsBindingSource;
			// 
			// currentProfileErrorProvider
			// 
			this.currentProfileErrorProvider.ContainerControl = this;
			this.currentProfileErrorProvider.DataSource = this.currentProfileBindingSource;
			// 
			// SettingsForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(449, 573);
			this.Controls.Add(this.topPanel);
			this.Controls.Add(this.bottomPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Параметры";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
			this.bottomPanel.ResumeLayout(false);
			this.topPanel.ResumeLayout(false);
			this.settingsTabControl.ResumeLayout(false);
			this.commonSettinsPage.ResumeLayout(false);
			this.commonBottomGroupBox.ResumeLayout(false);
			this.commonBottomGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.commonSettingsBindingSource)).EndInit();
			this.commonTopGroupBox.ResumeLayout(false);
			this.commonTopGroupBox.PerformLayout();
			this.dbSettingsPage.ResumeLayout(false);
			this.archieveDbGroupBox.ResumeLayout(false);
			this.archieveDbGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dbSettingsBindingSource)).EndInit();
			this.dbBottomGroupBox.ResumeLayout(false);
			this.dbBottomGroupBox.PerformLayout();
			this.dbTopGroupBox.ResumeLayout(false);
			this.dbTopGroupBox.PerformLayout();
			this.synchronizationSettingsPage.ResumeLayout(false);
			this.documentsCleaningGroupBox.ResumeLayout(false);
			this.documentsCleaningGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.synchronizationSettingsBindingSource)).EndInit();
			this.accountServerGroupBox.ResumeLayout(false);
			this.accountServerGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.deliverySettingsBindingSource)).EndInit();
			this.accountSynchronizationServiceGroupBox.ResumeLayout(false);
			this.accountSynchronizationServiceGroupBox.PerformLayout();
			this.requestServiceGroupBox.ResumeLayout(false);
			this.requestServiceGroupBox.PerformLayout();
			this.synchronizationTopGroupBox.ResumeLayout(false);
			this.synchronizationTopGroupBox.PerformLayout();
			this.dataDeliverySettingsPage.ResumeLayout(false);
			this.deliveryMiddleGroupBox.ResumeLayout(false);
			this.deliveryMiddleGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.currentProfileBindingSource)).EndInit();
			this.deliveryTopGroupBox.ResumeLayout(false);
			this.deliveryTopGroupBox.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.commonSettingsErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dbSettingsErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.synchronizationSettingsErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.deliverySettingsErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.currentProfileErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pluginBindingSource)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
