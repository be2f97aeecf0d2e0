/*
 * Edits settings on a clone of the caller's SettingsContainer and, when the dialog ends with OK,
 * calls CloneTo on that clone with the caller's container as the target. SetSettings builds the
 * form, and the constructor runs SetInitialState. SetInitialState clones the input, points each
 * BindingSource at a group of the clone, fills the read-only database fields, builds the
 * delivery-profile and cash-profile lists, and sets control visibility. The Escape handlers either
 * cancel the dialog or reset the bindings of the control's group. SetDbSettings reloads the
 * original container and asks the controller for new database parameters, then rebuilds everything
 * from the container it returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.SettingsManagment
{
    partial class SettingsForm : Form
    {
        #region Private members

        /// <summary>
        /// Supplies the cash profile list and performs the database parameter change in
        /// SetDbSettings.
        /// </summary>
        private SettingsController controller;
        /// <summary>
        /// Container the form was last initialised from; the page-marking methods compare the clone
        /// against it, and SetDbSettings reloads from it.
        /// </summary>
        private SettingsContainer originSettingsContainer;
        /// <summary>
        /// Clone that all bindings and handlers edit; it is replaced on every SetInitialState call,
        /// so references to it must not be cached.
        /// </summary>
        private SettingsContainer settingsContainer;

        /// <summary>
        /// Set by SetInitialState on every call.
        /// </summary>
        private bool readOnly;

        /// <summary>
        /// Shell used to show this form as a modal dialog.
        /// </summary>
        private IShellInterface shellInterface;

        /// <summary>
        /// Cash profile ids mapped to display names, in the order they were added to
        /// cashProfileComboBox; combo index i (i ≥ 1) is the i-th pair of this dictionary's
        /// enumeration.
        /// </summary>
        private Dictionary<int, string> cashProfiles;

        #endregion

        #region Private constructor

        private SettingsForm(SettingsContainer eSettingsContainer, bool readOnly, SettingsController eController,
                             IShellInterface shellInterface)
        {
            // Runs before SetInitialState because that method writes to the binding sources and
            // controls created here.
            InitializeComponent();

            if (eSettingsContainer == null)
            {
                throw new ArgumentNullException("settingsContainer");
            }

            if (eController == null)
            {
                throw new ArgumentNullException("eController");
            }

            if (shellInterface == null)
            {
                throw new ArgumentNullException("shellInterface");
            }

            this.shellInterface = shellInterface;
            controller = eController;
            SetInitialState(eSettingsContainer, readOnly);
        }

        #endregion

        #region Вызов формы

        /// <summary>
        /// Escape in a common-settings field closes the dialog as Cancel when this provider shows
        /// no error for the control. Otherwise it rebinds the group so the control reloads the
        /// stored value in place of the invalid text. IsInputKey makes the key count as input for
        /// the control, so the form's CancelButton does not also close the dialog.
        /// </summary>
        private void ResetCommonSettingsBinding(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // GetError returns an empty string when no error is set for the control.
                if (commonSettingsErrorProvider.GetError((Control)sender) == string.Empty)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                else
                {
                    commonSettingsBindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        /// <summary>
        /// Same Escape handling as above, for fields bound to dbSettingsBindingSource.
        /// </summary>
        private void ResetDbSettingsBinding(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (dbSettingsErrorProvider.GetError((Control)sender) == string.Empty)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                else
                {
                    dbSettingsBindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        /// <summary>
        /// Same Escape handling, for the service page fields.
        /// </summary>
        private void ResetServiceSettingsBinding(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (serviceSettingsErrorProvider.GetError((Control)sender) == string.Empty)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                else
                {
                    serviceSettingsBindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        /// <summary>
        /// Same Escape handling, for fields bound to deliverySettingsBindingSource.
        /// </summary>
        private void ResetDeliverySettingsBinding(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (deliverySettingsErrorProvider.GetError((Control)sender) == string.Empty)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                else
                {
                    deliverySettingsBindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        /// <summary>
        /// Same Escape handling, for the fields of the selected delivery profile.
        /// </summary>
        private void ResetCurrentProfileSettingsBinding(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (currentProfileErrorProvider.GetError((Control)sender) == string.Empty)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                else
                {
                    currentProfileBindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK. The caller's container is written only
        /// on that path, and only through the form's current clone, which SetDbSettings may have
        /// rebuilt from a different container.
        /// </summary>
        public static bool SetSettings(SettingsContainer eSettingsContainer, bool readOnly, SettingsController eController,
                                       IShellInterface shellInterface)
        {
            if (eSettingsContainer == null)
            {
                throw new ArgumentNullException("settingsContainer");
            }

            SettingsForm form = new SettingsForm(eSettingsContainer, readOnly, eController, shellInterface);
            DialogResult res = shellInterface.ShowDialog(form);

            if (res == DialogResult.OK)
            {
                // form.settingsContainer is read after the dialog closes, so it reflects any
                // rebuild done by SetDbSettings.
                form.settingsContainer.CloneTo(eSettingsContainer);
                return true;
            }

            return false;
        }

        #endregion

        #region Начальное состояние

        private void SetInitialState(SettingsContainer eSettingsContainer, bool readOnly)
        {
            if (eSettingsContainer == null)
            {
                throw new ArgumentNullException("settingsContainer");
            }

            originSettingsContainer = eSettingsContainer;
            // From here on, every edit goes to this clone and not to the container passed in.
            settingsContainer = (SettingsContainer)eSettingsContainer.Clone();

            this.readOnly = readOnly;

            // Заполнение данными полей общих параметров
            commonSettingsBindingSource.DataSource = settingsContainer.CommonSettings;
            commonSettingsBindingSource.ResetBindings(false);

            // Заполнение данными полей параметров БД
            dbSettingsBindingSource.DataSource = this;
            // The DB binding source uses the form itself as its data source, so the journal text
            // box goes through the JournalRecordLifePeriod property, which forwards to the clone's
            // DbSettings.
            dbSettingsBindingSource.ResetBindings(false);
            
            // The connection fields are not data-bound, so they are filled by hand from the clone
            // on every initialisation.
            SetDbSettingsControls();

            // Заполнение данными полей параметров доставки и синхронизации
            deliverySettingsBindingSource.DataSource = settingsContainer.DeliverySettings;
            deliverySettingsBindingSource.ResetBindings(false);

            // Заполнение данными полей параметров сервиса
            serviceSettingsBindingSource.DataSource = settingsContainer.ServiceSettings;
            serviceSettingsBindingSource.ResetBindings(false);

            // Заполнение данных текущего профиля
            SetProfiles();

            SetState();

            // Установка видимости контролов
            SetDeliveryPanelsVisibility();

            // Makes the form's own copy of the controller's id-to-name map, so the index mapping
            // below stays stable while the dialog is open.
            cashProfiles = new Dictionary<Int32, String>(controller.GetCashProfiles());

            cashProfileComboBox.Items.Clear();
            // Index 0 is the default entry and stands for a null CashProfileId, so real profiles
            // start at index 1.
            cashProfileComboBox.Items.Add(CultureStrings.DefaultCashProfileName);

            Int32 selectedId = 0;
            Int32 itemIndex = 1;
            foreach (KeyValuePair<Int32, String> kvp in cashProfiles)
            {
                cashProfileComboBox.Items.Add(kvp.Value);
                // The HasValue test is needed because GetValueOrDefault turns null into 0; without
                // it, a profile with id 0 would be selected when no profile is set.
                if (kvp.Key == settingsContainer.CommonSettings.CashProfileId.GetValueOrDefault() 
                    && settingsContainer.CommonSettings.CashProfileId.HasValue)
                {
                    selectedId = itemIndex;
                }
                itemIndex++;
            }

            // selectedId stays 0 when the stored id is not found. The Items list was just cleared,
            // so this assignment changes the index and fires
            // cashProfileComboBox_SelectedIndexChanged, which writes the selection back; an
            // unmatched id is stored as null.
            cashProfileComboBox.SelectedIndex = selectedId;
        }

        /// <summary>
        /// Wired to Validated, Validating and TextChanged of many controls; it only delegates to
        /// SetState.
        /// </summary>
        private void SetChanges(object sender, EventArgs e)
        {
            SetState();
        }

        private void SetState()
        {
        }
        #endregion

        #region Общие параметры

        /// <summary>
        /// Подсветка имени вкладки при изменении
        /// </summary>
        /// <returns>
        /// TRUE - если параметры не изменились, иначе FALSE
        /// </returns>
        private bool SetCommonSettingsPageAccess()
        {
            // Adds " *" to the tab title while the clone's common settings differ from the
            // original. Returns true when they are equal.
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
        #endregion

        /// <summary>
        /// Binding target for journalRecordLifePeriodTextBox through dbSettingsBindingSource; it
        /// reads and writes the current clone.
        /// </summary>
        public int JournalRecordLifePeriod
        {
            get { return settingsContainer.DbSettings.JournalRecordsLifePeriod; }
            set { settingsContainer.DbSettings.JournalRecordsLifePeriod = value; }
        }

        public bool UseDBParamCompare
        {
            get { return settingsContainer.DbSettings.UseDBParamCompare; }
            set { settingsContainer.DbSettings.UseDBParamCompare = value; }
        }

        #region Параметры БД

        private void SetDbSettingsPageAccess()
        {

        }

        private void SetDbSettingsControls()
        {
            DBParam dbParam = settingsContainer.DbSettings.DbParam;

            // The server row is hidden for SQLite; every other database type shows it.
            Boolean dbServerVisible = dbParam.DBType != DBType.dtSQLite;

            dbServerTextBox.Visible = dbServerVisible;
            serverLabel.Visible = dbServerVisible;

            // GetDatabaseTypeName turns the enum into the text shown in the read-only type box.
            dbTypeTextBox.Text = AppInfo.GetDatabaseTypeName(dbParam.DBType);
            dbServerTextBox.Text = dbParam.ServerLocation;
            dbNameTextBox.Text = dbParam.DBName;
            loginTextBox.Text = dbParam.Login;
            dbVersionValueLabel.Text = settingsContainer.DbSettings.DbVersion;
        }

        private void SetDbSettings(object sender, EventArgs e)
        {
            // The '\n' argument fills the format placeholder in the question with a line break.
            // Only Yes continues; No and Cancel leave everything unchanged.
            DialogResult res = MessageBox.Show(string.Format(CultureStrings.NewDbParamQuestion, '\n'), CultureStrings.Attention, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            if (res != DialogResult.Yes)
            {
                return;
            }

            // Rebuilding from the original discards every unsaved edit on all pages before the
            // controller sees the settings, and the form's readOnly field becomes false.
            SetInitialState(originSettingsContainer, false);

            SettingsContainer dbSettingsContainer;
            if (controller.SetDbParameters(settingsContainer, out dbSettingsContainer))
            {
                // On success, the returned container becomes the new original and a fresh clone is
                // made from it. On failure, the form keeps the state rebuilt from the old
                // original.
                SetInitialState(dbSettingsContainer, readOnly);
            }
        }

        private bool SetDbSettingsAccess()
        {
            // Same marking as for the common page, but for DbSettings on the database tab.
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

        #endregion

        #region Параметры доставки и синхронизации

        /// <summary>
        /// Fills the combo with UserProfile objects and selects the one whose ProfileId equals
        /// CurrentProfileId, then maps that profile to the bound controls.
        /// </summary>
        private void SetProfiles()
        {
            DeliverySettings ds = settingsContainer.DeliverySettings;

            profileComboBox.Items.Clear();
            object selItem = null;
            foreach (UserProfile up in ds.Profiles)
            {
                profileComboBox.Items.Add(up);

                if (up.ProfileId == ds.CurrentProfileId)
                {
                    selItem = up;
                }
            }

            profileComboBox.SelectedItem = selItem;

            MapProfile(this, EventArgs.Empty);
        }

        private void MapProfile(object sender, EventArgs e)
        {
            // The cast assumes a profile is selected.
            UserProfile profile = (UserProfile)profileComboBox.SelectedItem;

            // Choosing a profile in the combo also changes the stored current profile id in the
            // clone.
            settingsContainer.DeliverySettings.CurrentProfileId = profile.ProfileId;

            currentProfileBindingSource.DataSource = profile;

            // The profile fields are editable only for a profile with RootFlag set; for any other
            // profile the values are shown but cannot be changed.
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
        /// Проверка состояния параметров доставки и синхронизации
        /// </summary>
        /// <returns>
        /// TRUE - если параметры доставки и синхронизации не изменились, иначе FALSE
        /// </returns>
        private bool SetDeliveryControlsAccess()
        {
            // Marks the delivery tab while the clone's delivery settings differ from the original.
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

        private void SetDeliveryPanelsVisibility()
        {
            // The profile fields and the server address row are shown only while synchronization
            // is enabled. This runs at initialisation and on every CheckedChanged.
            Boolean visType = runSynchronizationCheckBox.Checked;
            deliveryMiddleGroupBox.Visible = visType;
            serverNameLabel.Visible = visType;
            serverNameTextBox.Visible = visType;
            profileLabel.Visible = visType;
            profileComboBox.Visible = visType;
        }

        private void runSynchronizationCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SetDeliveryPanelsVisibility();
        }

        private void shedulerButton_Click(object sender, EventArgs e)
        {
            // The using block disposes the schedule dialog; its parameter is copied back to the
            // clone only when it returns OK.
            using (ScheduleForm frm = new ScheduleForm())
            {
                frm.Param = settingsContainer.DbSettings.SchedulerParam;

                if (frm.Execute() == DialogResult.OK)
                {
                    settingsContainer.DbSettings.SchedulerParam = frm.Param;
                }

            }
        }

        #endregion

        /// <summary>
        /// Turns the combo index back into an id by walking cashProfiles in the same order it was
        /// used to fill the items; index 0 gives null. For example, index 2 stops on the second
        /// pair and stores its key.
        /// </summary>
        private void cashProfileComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cashProfileComboBox.SelectedIndex == 0)
            {
                settingsContainer.CommonSettings.CashProfileId = null;
            }
            else
            {
                int index = 0;
                foreach (KeyValuePair<Int32, String> kvp in cashProfiles)
                {
                    // The pre-increment makes the first pair match index 1, because index 0 is
                    // taken by the default entry.
                    if (++index == cashProfileComboBox.SelectedIndex)
                    {
                        settingsContainer.CommonSettings.CashProfileId = kvp.Key;
                        break;
                    }
                }
            }
        }
    }
}
