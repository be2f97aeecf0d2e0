/*
 * Shows a modal dialog that edits a copy of a SettingsContainer. SetSettings builds the form and
 * shows it through the shell. Only when the dialog returns OK does it copy the edited copy back
 * into the caller's container. The common-settings binding source binds straight to the copy,
 * while the DB binding source binds to the form itself, whose JournalRecordsLifePeriod property
 * forwards to the copy. The DB connection fields are filled in by hand, so they must be refilled
 * whenever the copy is replaced, as happens when the DB parameters are changed.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.SAMRequestService.Settings;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.SettingsManagment
{
    internal partial class SettingsForm : Form
    {
        /// <summary>
        /// Used only by SetDbSettings, to ask for new DB parameters.
        /// </summary>
        private SettingsController controller;
        /// <summary>
        /// The container passed in by the caller; SetDbSettings reloads from it to discard edits
        /// made in this dialog.
        /// </summary>
        private SettingsContainer originSettingsContainer;
        /// <summary>
        /// The working copy that every binding and handler edits; it is written back to the caller
        /// only on OK.
        /// </summary>
        private SettingsContainer settingsContainer;
        private bool readOnly;
        private IShellInterface shellInterface;
        
        private SettingsForm(SettingsContainer eSettingsContainer, bool readOnly, SettingsController eController, IShellInterface shellInterface)
        {
            // Must run before SetInitialState, because that method uses the binding sources
            // created here.
            InitializeComponent();
            if (eSettingsContainer == null)
                throw new ArgumentNullException("settingsContainer");
            if (eController == null)
                throw new ArgumentNullException("eController");
            if (shellInterface == null)
                throw new ArgumentNullException("shellInterface");

            this.shellInterface = shellInterface;
            this.controller = eController;
            this.SetInitialState(eSettingsContainer, readOnly);
        }

        private void ResetCommonSettingsBinding(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // With no error on the control, Escape cancels the whole dialog. With an error,
                // ResetBindings reloads the controls from the copy, dropping the invalid text.
                // IsInputKey keeps Escape from also reaching the form's CancelButton.
                if (this.commonSettingsErrorProvider.GetError((Control)sender) == String.Empty)
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
                else
                {
                    this.commonSettingsBindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        /// <summary>
        /// Same Escape handling as ResetCommonSettingsBinding, but it checks the DB error provider
        /// and resets the DB binding source.
        /// </summary>
        private void ResetDbSettingsBinding(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                if (this.dbSettingsErrorProvider.GetError((Control)sender) == String.Empty)
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
                else
                {
                    this.dbSettingsBindingSource.ResetBindings(false);
                    e.IsInputKey = true;
                }
            }
        }

        public static bool SetSettings(SettingsContainer eSettingsContainer, bool readOnly, 
            SettingsController eController, IShellInterface shellInterface)
        {
            if (eSettingsContainer == null)
                throw new ArgumentNullException("settingsContainer");

            SettingsForm sf = new SettingsForm(eSettingsContainer, readOnly, eController, shellInterface);
            if (shellInterface.ShowDialog(sf) == DialogResult.OK)
            {
                // Copies into the caller's existing object rather than replacing it, so references
                // the caller holds see the new values.
                sf.settingsContainer.CloneTo(eSettingsContainer);
                return true;
            }
            else
                return false;
        }
        
        private void SetInitialState(SettingsContainer eSettingsContainer, bool readOnly)
        {
            if (eSettingsContainer == null)
                throw new ArgumentNullException("settingsContainer");
            
            this.originSettingsContainer = eSettingsContainer;
            // Edits go to a clone, so Cancel leaves the caller's container as it was.
            this.settingsContainer = (SettingsContainer) eSettingsContainer.Clone();
            this.readOnly = readOnly;

            
            this.commonSettingsBindingSource.DataSource = this.settingsContainer;
            this.commonSettingsBindingSource.ResetBindings(false);
            // Binding to the form routes the designer's JournalRecordsLifePeriod binding through
            // the property below. That property always reads whichever copy is current, even after
            // SetInitialState swaps it.
            this.dbSettingsBindingSource.DataSource = this;
            this.dbSettingsBindingSource.ResetBindings(false);
            this.SetDbSettingsControls();
        }
        
        private void SetChanges(object sender, EventArgs e)
        {
            SetState();
        }

        private void SetState()
        {
        }

        /// <summary>
        /// Forwards to the current working copy; it exists so dbSettingsBindingSource has a
        /// property to bind to.
        /// </summary>
        public int JournalRecordsLifePeriod
        {
            get
            { 
                return this.settingsContainer.JournalRecordsLifePeriod; 
            }
            set
            {
                this.settingsContainer.JournalRecordsLifePeriod = value;
            }
        }
        
        private void SetDbSettingsPageAccess()
        {
        }

        /// <summary>
        /// Hides the server fields when the database type is SQLite. These controls are not
        /// data-bound, so this runs after each change of the working copy.
        /// </summary>
        private void SetDbSettingsControls()
        {
            DBParam dbParam = settingsContainer.DbParam;
            bool serverLocationVisible = dbParam.DBType != DBType.SQLite;
            dbServerTextBox.Visible = serverLocationVisible;
            serverLabel.Visible = serverLocationVisible; 
            
            this.dbTypeTextBox.Text = AppInfo.GetDatabaseTypeName(dbParam.DBType);
            this.dbServerTextBox.Text = dbParam.ServerLocation;
            this.dbNameTextBox.Text = dbParam.DBName;
            this.loginTextBox.Text = dbParam.Login;
            this.dbVersionValueLabel.Text = settingsContainer.DbVersion;
        }

        private void SetDbSettings(object sender, EventArgs e)
        {
            // Only Yes continues; No and Cancel leave the dialog unchanged.
            if (MessageBox.Show(String.Format(CultureStrings.NewDbParamQuestion, "\n"), 
                CultureStrings.Attention, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            
            // Rebuilds the working copy from the caller's container, discarding unsaved edits,
            // before handing it to the controller.
            this.SetInitialState(this.originSettingsContainer, false);

            SettingsContainer changedSettingsContainer;
            // On success, the controller's container becomes the new origin and copy. On failure,
            // the form stays on the freshly reloaded copy.
            if (this.controller.SetDbParameters(this.settingsContainer, out changedSettingsContainer))
                this.SetInitialState(changedSettingsContainer, readOnly);

        }

        private void MapProfile(object sender, EventArgs e)
        {

        }

        private void runSynchronizationCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void shedulerButton_Click(object sender, EventArgs e)
        {
            // The schedule form is disposed when done. The scheduler parameters are replaced only
            // if it returns OK.
            using (ScheduleForm scheduleForm = new ScheduleForm())
            {
                scheduleForm.Param = this.settingsContainer.SchedulerParam;
                if (scheduleForm.Execute() != DialogResult.OK)
                    return;
                this.settingsContainer.SchedulerParam = scheduleForm.Param;
            }
        }

        private void SetChanges(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void rootPCCheckBox_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void copyDbParamButton_Click(object sender, EventArgs e)
        {
        }

        private void testArchieveConnection_Click(object sender, EventArgs e)
        {
        }

        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Enabled is also bound to UseDbErrorCount. Setting it here gives an immediate
            // response to the click, before the Checked binding writes the value back.
            maxDbErrorTextBox.Enabled = checkBox2.Checked;
        }
    }
}
