/*
 * Main window of the proxy server. It owns one ProxyService and its ProxyServerSettings, and shows
 * the settings' device list in the grid through bsConnections. The constructor builds both objects
 * and binds the list. MainForm_Shown then either starts the service (when launched with "/hidden")
 * or asks for the password. StartService and StopService change the device status texts and then
 * call UpdateControls, which enables controls according to the service status. Adding, changing or
 * removing a device edits applicationSettings.Devices, saves the settings and resets the binding;
 * every restore from the tray passes through the lock form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.MobileDataServer.Proxy;

namespace QuaneRen.MP2003.MobileDataServer
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Last window state other than Minimized, recorded in MainForm_Resize and put back by
        /// ShowForm, so a restore returns to Normal or Maximized.
        /// </summary>
        FormWindowState oldState;
        private ProxyService proxy;
        private ProxyServerSettings applicationSettings;
        private LockForm lockForm;

        /// <summary>
        /// Set in the constructor when the command line ends with "/hidden"; read once in
        /// MainForm_Shown to choose between auto-start and the password prompt.
        /// </summary>
        private bool autoStartExecuted;

        /// <summary>
        /// The device list as the grid binds it. Mono takes a bound list's item properties from
        /// its first item's class (from BaseDeviceSettings only while the list is empty), so a
        /// column bound on an empty list read another property once rows came, and a row of
        /// another class was read with the first row's properties. This list names
        /// BaseDeviceSettings' properties for every row, as .NET does for the list's item type.
        /// </summary>
        private sealed class DeviceBindingList : BindingList<BaseDeviceSettings>, ITypedList
        {
            /// <summary>
            /// The base BindingList wraps the settings' own device list, so Devices.Add, RemoveAt
            /// and index writes are seen by the grid once bsConnections.ResetBindings runs.
            /// </summary>
            internal DeviceBindingList(List<BaseDeviceSettings> devices) : base(devices) { }

            public string GetListName(PropertyDescriptor[] listAccessors)
            {
                return typeof(BaseDeviceSettings).Name;
            }

            public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
            {
                // Always describes BaseDeviceSettings, whatever class each row is, so the
                // DataPropertyName values set in the constructor must be properties of that class.
                return TypeDescriptor.GetProperties(typeof(BaseDeviceSettings));
            }
        }

        private void ShowForm()
        {
            // Returning while visible keeps a tray double-click or Restore on an open window from
            // raising the lock again.
            if (Visible) return;
            Show();
            //restore window's state
            WindowState = oldState;
            this.BringToFront();
            this.Activate();

            // Every restore from the tray ends in the lock form, so the window cannot be used
            // without the password.
            ShowLock();
        }

        private void Quit()
        {
            // Showing the form first also raises the lock. Application.Exit then reaches
            // MainForm_FormClosing as ApplicationExitCall, which lets the window close.
            ShowForm();
            StopService();
            Application.Exit();
        }

        private void UpdateControls()
        {
            // While the service is moving between states, the whole menu, toolbar and status panel
            // are disabled, so no second start, stop or edit can be issued.
            if (proxy.ServiceStatus == ProxyServiceStatus.Starting ||
                proxy.ServiceStatus == ProxyServiceStatus.Stoping)
            {
                msMain.Enabled = false;
                tsMain.Enabled = false;
                pnlStatus.Enabled = false;

                return;
            }

            msMain.Enabled = true;
            tsMain.Enabled = true;
            pnlStatus.Enabled = true;

            // Only one of Start and Stop is enabled. Settings and all device editing are allowed
            // only while the service is not Started.
            tsmiStart.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);
            tsbtnStart.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);

            tsmiStop.Enabled = (proxy.ServiceStatus == ProxyServiceStatus.Started);
            tsbtnStop.Enabled = (proxy.ServiceStatus == ProxyServiceStatus.Started);

            tsmiSettings.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);
            tsbtnSettings.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);

            btnAddConnection.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);
            btnRemoveConnection.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);
            btnChangeConnection.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);

            chckbxBlockConnection.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);

            cmsConnections.Enabled = (proxy.ServiceStatus != ProxyServiceStatus.Started);

            if (proxy.ServiceStatus != ProxyServiceStatus.Started)
            {
                // Narrows the result further by row count. For example, Stoped with 0 rows leaves
                // Add enabled but Change, Remove and the block check box disabled.
                this.CheckControls();
            }
        }

        private void StartService()
        {
            // Only a stopped service is started, so a repeated click while Started does nothing.
            if (proxy.ServiceStatus != ProxyServiceStatus.Stoped) return;

            try
            {
                proxy.Start(applicationSettings);
            }
            catch (MDSProxyApplicationException E)
            {
                // On a start failure the device statuses and the counter stay unchanged and only a
                // warning is shown.
                Log.Write(E, this);

                MessageBox.Show(this, E.Message, CultureStrings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Counts the devices that are not blocked. For example, 3 devices with 1 blocked gives
            // the label "2".
            int RunningConnections = 0;

            foreach (BaseDeviceSettings settings in applicationSettings.Devices)
            {
                if (!settings.IsBlocked)
                {
                    settings.DeviceStatus = CultureStrings.ConnectionStarted;
                    RunningConnections++;
                }
            }

            // The statuses were changed inside the device objects, not through the list, so the
            // grid rereads them only after this reset.
            bsConnections.ResetBindings(false);

            lblRunningConnections.Text = RunningConnections.ToString();

            UpdateControls();
        }

        private void StopService()
        {
            if (proxy.ServiceStatus != ProxyServiceStatus.Started) return;

            proxy.Stop();

            // Blocked devices keep whatever status text they had, matching StartService, which
            // never marked them started.
            foreach (BaseDeviceSettings settings in applicationSettings.Devices)
            {
                if (!settings.IsBlocked)
                {
                    settings.DeviceStatus = CultureStrings.ConnectionStoped;
                }
            }

            bsConnections.ResetBindings(false);

            lblRunningConnections.Text = "0";

            UpdateControls();
        }

        private void ChangeSettings()
        {
            SettingsForm.ShowSettings(this, applicationSettings);
        }

        private void ShowLock()
        {
            // The lock checks the password stored in the current settings, so a password changed
            // in SettingsForm applies at the next lock.
            lockForm.Lock(this, this.Text, applicationSettings.LockPassword);
        }

        private void ShowAbout()
        {
            using (QuaneRen.MP2003.Globals.Forms.AboutForm form = new QuaneRen.MP2003.Globals.Forms.AboutForm())
            {
                form.Execute(this.Text);
            }
        }

        private void AddNewDevice()
        {
            BaseDeviceSettings settings;

            // A null result means the dialog added nothing, and the list and the saved settings
            // stay as they were.
            ManageDeviceForm.AddDevice(this, out settings);

            if (settings != null)
            {
                this.applicationSettings.Devices.Add(settings);
                this.bsConnections.ResetBindings(false);
                this.applicationSettings.SaveSettings();
            }
        }

        private void ChangeDevice(int idx)
        {
            // Devices can be edited only while the service is fully stopped, which also covers the
            // grid double-click path.
            if (proxy.ServiceStatus != ProxyServiceStatus.Stoped) return;

            BaseDeviceSettings settings = applicationSettings.Devices[idx];
            ManageDeviceForm.ChangeDevice(this, ref settings);

            if (settings == applicationSettings.Devices[idx]) return; //return if nothing changed

            applicationSettings.Devices[idx] = settings;
            this.applicationSettings.SaveSettings();
            this.bsConnections.ResetBindings(false);
        }

        private void CheckControls()
        {
            // Add stays untouched, so a new device can be added to an empty list; the other
            // actions need a selected row.
            btnChangeConnection.Enabled = !(dtgvConnections.RowCount == 0);
            btnRemoveConnection.Enabled = !(dtgvConnections.RowCount == 0);
            chckbxBlockConnection.Enabled = !(dtgvConnections.RowCount == 0);

            tsmiChangeConnection.Enabled = !(dtgvConnections.RowCount == 0);
            tsmiRemoveConnection.Enabled = !(dtgvConnections.RowCount == 0);
        }

        private void RemoveDevice(int idx)
        {
            // Cancel leaves the list and the saved settings as they were.
            if (MessageBox.Show(this, CultureStrings.RemoveDevice, CultureStrings.Confirmation,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                this.applicationSettings.Devices.RemoveAt(idx);
                this.applicationSettings.SaveSettings();
                this.bsConnections.ResetBindings(false);
            }
    }

        private void StartNewLog()
        {
            Log.SplitLog();
        }

        private void ShowLogin()
        {
            using (PasswordForm passwordForm = new PasswordForm())
            {
                // Any result other than OK ends the application through Quit.
                if (passwordForm.Execute(this.Text + ": пароль", applicationSettings.LockPassword) != DialogResult.OK)
                    this.Quit();
            }
        }

        internal MainForm()
        {
            InitializeComponent();

            // The title is reused by the lock, password and about dialogs.
            this.Text = AppInfo.GetAppName(SystemType.MDSProxyServer);

            applicationSettings = new ProxyServerSettings();
            proxy = new ProxyService();

            bsConnections.RaiseListChangedEvents = true;

            lockForm = new LockForm();
            lockForm.TopMost = false;
            // After the lock form is unlocked, focus goes back to this window.
            lockForm.Unlocked += new EventHandler((sender, args) => this.Activate());

            // The hidden number column is bound to DeviceType; the others show the type name,
            // status text and parameter caption of each device.
            clmnNumber.DataPropertyName = "DeviceType";
            clmnState.DataPropertyName = "DeviceStatus";
            clmnType.DataPropertyName = "DeviceTypeName";
            clmnParameters.DataPropertyName = "DeviceCaptionString";

            // The settings object is created before this line, so the grid is bound to the device
            // list it holds.
            bsConnections.DataSource = new DeviceBindingList(applicationSettings.Devices);
            // Under Mono the rows a reset binds raise no RowsAdded (the clearing before them raises
            // RowsRemoved), so the buttons follow the rows after every change of the list.
            bsConnections.ListChanged += (sender, args) => CheckControls();


            // Sets the initial enabled state before the window is shown.
            UpdateControls();

            //mkay, ask if the app started with "/hidden" parameter
            if (Environment.CommandLine.Trim().EndsWith(("/hidden").Trim()))
                autoStartExecuted = true;
        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window to the tray icon and returns before oldState is
            // overwritten with Minimized.
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                return;
            }

            oldState = WindowState;
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowForm();
        }

        private void tsmiRestore_Click(object sender, EventArgs e)
        {
            ShowForm();
        }

        private void tsmiMinimize_Click(object sender, EventArgs e)
        {
            // Minimizing an already hidden window would leave WindowState at Minimized with
            // nothing to restore.
            if (!Visible) return;
            WindowState = FormWindowState.Minimized;
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The close started by Quit through Application.Exit goes through unchanged.
            if (e.CloseReason == CloseReason.ApplicationExitCall) return;

            // These close reasons fully quit the application, stopping the service first.
            if (e.CloseReason == CloseReason.None ||
                e.CloseReason == CloseReason.WindowsShutDown ||
                e.CloseReason == CloseReason.TaskManagerClosing)
            {
                Quit();
                return;
            }

            // Any other close, such as the window's close box, minimizes instead, and
            // MainForm_Resize then hides the window to the tray.
            WindowState = FormWindowState.Minimized;
            e.Cancel = true;
        }

        private void tsmiQuit_Click(object sender, EventArgs e)
        {
            Quit();
        }

        private void tsmiNotifyQuit_Click(object sender, EventArgs e)
        {
            Quit();
        }

        private void tsbtnStart_Click(object sender, EventArgs e)
        {
            StartService();
        }

        private void tsbtnStop_Click(object sender, EventArgs e)
        {
            StopService();
        }

        private void tsmiStart_Click(object sender, EventArgs e)
        {
            StartService();
        }

        private void tsmiStop_Click(object sender, EventArgs e)
        {
            StopService();
        }

        private void tsbtnSettings_Click(object sender, EventArgs e)
        {
            ChangeSettings();
        }

        private void tsmiSettings_Click(object sender, EventArgs e)
        {
            ChangeSettings();
        }

        private void tsbtnLockStation_Click(object sender, EventArgs e)
        {
            // Disabling the button during the lock keeps it from being pressed again before Lock
            // returns.
            tsbtnLockStation.Enabled = false;
            ShowLock();
            tsbtnLockStation.Enabled = true;
        }

        private void tsmiLockStation_Click(object sender, EventArgs e)
        {
            ShowLock();
        }

        private void tsmiAbout_Click(object sender, EventArgs e)
        {
            ShowAbout();
        }

        private void tsbtnAbout_Click(object sender, EventArgs e)
        {
            ShowAbout();
        }

        private void btnAddConnection_Click(object sender, EventArgs e)
        {
            AddNewDevice();
        }

        private void btnChangeConnection_Click(object sender, EventArgs e)
        {
            if (dtgvConnections.CurrentRow.Index == -1) return;

            ChangeDevice(dtgvConnections.CurrentRow.Index);
        }

        private void dtgvConnections_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            CheckControls();
        }

        private void dtgvConnections_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            CheckControls();
        }

        private void dtgvConnections_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A row index of -1 is the header row, which has no device.
            if (e.RowIndex == -1) return;
            this.ChangeDevice(e.RowIndex);
        }

        private void btnRemoveConnection_Click(object sender, EventArgs e)
        {
            if (dtgvConnections.CurrentRow.Index == -1) return;
            this.RemoveDevice(dtgvConnections.CurrentRow.Index);
        }

        private void tsbtnNewLog_Click(object sender, EventArgs e)
        {
            StartNewLog();
        }

        private void tsmiNewLog_Click(object sender, EventArgs e)
        {
            StartNewLog();
        }

        private void chckbxBlockConnection_CheckedChanged(object sender, EventArgs e)
        {
            if (dtgvConnections.CurrentRow.Index == -1) return;

            // The flag written here is read by StartService and StopService when they set statuses
            // and count running connections.
            applicationSettings.Devices[dtgvConnections.CurrentRow.Index].IsBlocked = chckbxBlockConnection.Checked;
        }

        private void dtgvConnections_CurrentCellChanged(object sender, EventArgs e)
        {
            // When the grid has no current cell there is no device to read. Setting Checked raises
            // CheckedChanged, which writes the same value back to that device.
            if (dtgvConnections.CurrentCell == null) return;

            chckbxBlockConnection.Checked = applicationSettings.Devices[dtgvConnections.CurrentRow.Index].IsBlocked;
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Under Mono the grid gets the saved rows only once shown (with no RowsAdded), after
            // the constructor's UpdateControls, so the buttons follow them here.
            CheckControls();

            // With "/hidden" the service starts at once. If it started, the window minimizes to
            // the tray; if it did not, the password is asked as on a normal launch.
            if (autoStartExecuted)
            {
                this.StartService();

                if (proxy.ServiceStatus != ProxyServiceStatus.Started)
                {
                    ShowLogin();
                }
                else
                    WindowState = FormWindowState.Minimized;
            }
            else
                this.ShowLogin();
        }

        private void tsmiAddConnection_Click(object sender, EventArgs e)
        {
            this.AddNewDevice();
        }

        private void tsmiChangeConnection_Click(object sender, EventArgs e)
        {
            if (dtgvConnections.CurrentRow.Index == -1) return;

            ChangeDevice(dtgvConnections.CurrentRow.Index);
        }

        private void tsmiRemoveConnection_Click(object sender, EventArgs e)
        {
            if (dtgvConnections.CurrentRow.Index == -1) return;

            RemoveDevice(dtgvConnections.CurrentRow.Index);
        }
    }
}
