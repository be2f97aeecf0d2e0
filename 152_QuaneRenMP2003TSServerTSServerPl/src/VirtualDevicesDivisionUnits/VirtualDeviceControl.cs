/*
 * Shows the server's terminals in a list and keeps their live state columns current.
 * SetConnectedState and SetDisonnectedState gate every server call and the buttons. SetRunMode and
 * SetStopMode start and stop the timer that polls device states. RefreshEventsList rebuilds the
 * rows from the division's device list and then fills the state columns, which RefreshStates
 * matches to rows by device database id. Add, edit and delete go through the division and reload
 * the list only when it reports success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.TSServer.DeviceSupport;
using QuaneRen.MP2003.TSServer.Service;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Терминалы (турникеты) сервера с их состоянием: подключены ли устройства, ошибка, число
    /// запросов. Кнопки добавляют, изменяют и удаляют терминал; состояние обновляется раз в
    /// несколько секунд, пока сервер работает.
    /// </summary>
    internal class VirtualDeviceControl : UserControl
    {
        /// <summary>
        /// Timer interval in milliseconds, so states are polled every 3 seconds.
        /// </summary>
        private const int StateRefreshPeriod = 3000;

        private VirtualDevicesDivision division;
        /// <summary>
        /// Each row's Tag holds the same device object, which RefreshStates and SelectedDevice read
        /// back.
        /// </summary>
        private List<VirtualDevice> devices = new List<VirtualDevice>();
        private bool isConnected;
        private bool isRunning;
        private ListView devicesListView;
        private Panel buttonsPanel;
        private Button addButton;
        private Button editButton;
        private Button deleteButton;
        private Button refreshButton;
        private Timer stateTimer;

        public VirtualDeviceControl(VirtualDevicesDivision division)
        {
            if (division == null)
                throw new ArgumentNullException("division");

            this.division = division;
            InitializeComponent();
            UpdateButtons();
        }

        /// <summary>
        /// Перечитывает терминалы и их состояние с сервера (F5, кнопка, вход в раздел).
        /// </summary>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            if (!isConnected)
                return;
            try
            {
                // The result is copied into a new list; if the call throws, the old rows stay
                // untouched.
                devices = new List<VirtualDevice>(division.GetVirtualDevices());
            }
            catch (Exception)
            {
                // the division has shown the error
                return;
            }

            devicesListView.BeginUpdate();
            try
            {
                devicesListView.Items.Clear();
                foreach (VirtualDevice device in devices)
                {
                    ListViewItem item = new ListViewItem(device.Name);
                    item.SubItems.Add(device.Pack == null ? "" : device.Pack.PackName);
                    item.SubItems.Add(device.IsActive ? "Да" : "Нет");
                    // Three empty cells reserve columns 3 to 5 (devices, requests, error), so
                    // RefreshStates and SetStopMode can index SubItems[3] to SubItems[5] without
                    // going out of range.
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                    item.SubItems.Add("");
                    item.Tag = device;
                    devicesListView.Items.Add(item);
                }
            }
            finally
            {
                devicesListView.EndUpdate();
            }
            RefreshStates();
            UpdateButtons();
        }

        public void SetRunMode()
        {
            isRunning = true;
            stateTimer.Start();
            // The state columns are filled at once instead of waiting 3 seconds for the first
            // tick.
            RefreshStates();
        }

        public void SetStopMode()
        {
            isRunning = false;
            stateTimer.Stop();
            // Only the state columns are cleared; name, pack and active flag stay visible while
            // the server is stopped.
            foreach (ListViewItem item in devicesListView.Items)
            {
                item.SubItems[3].Text = "";
                item.SubItems[4].Text = "";
                item.SubItems[5].Text = "";
            }
        }

        public void SetConnectedState()
        {
            isConnected = true;
            UpdateButtons();
            RefreshEventsList(this, EventArgs.Empty);
        }

        public void SetDisonnectedState()
        {
            isConnected = false;
            stateTimer.Stop();
            devicesListView.Items.Clear();
            devices.Clear();
            UpdateButtons();
        }

        private void RefreshStates()
        {
            if (!isConnected || !isRunning)
                return;
            IEnumerable<VirtualDeviceState> states;
            try
            {
                // A failure stops polling, and polling resumes only when SetRunMode starts the
                // timer again.
                states = division.GetVirtualDevicesStates();
            }
            catch (Exception)
            {
                stateTimer.Stop();
                return;
            }
            // Each state is matched to rows by comparing DbId with DeviceID; a state with no
            // matching row is ignored, and a row with no state keeps its previous text.
            foreach (VirtualDeviceState state in states)
            {
                foreach (ListViewItem item in devicesListView.Items)
                {
                    if (((VirtualDevice)item.Tag).DbId != state.DeviceID)
                        continue;
                    item.SubItems[3].Text = state.IsConnected ? "Подключен" : "Не подключен";
                    item.SubItems[4].Text = state.RequestCount.ToString();
                    item.SubItems[5].Text = state.IsErrorMessage ? state.ErrorMessage : "";
                }
            }
        }

        private VirtualDevice SelectedDevice
        {
            get
            {
                if (devicesListView.SelectedItems.Count == 0)
                    return null;
                return (VirtualDevice)devicesListView.SelectedItems[0].Tag;
            }
        }

        private void UpdateButtons()
        {
            addButton.Enabled = isConnected;
            refreshButton.Enabled = isConnected;
            // Edit and delete need both a connection and a selected row; the list's
            // SelectedIndexChanged handler calls this method again.
            editButton.Enabled = isConnected && SelectedDevice != null;
            deleteButton.Enabled = isConnected && SelectedDevice != null;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // The list is reloaded only when the division's call returns true.
            if (division.AddVirtualDevice())
                RefreshEventsList(this, EventArgs.Empty);
        }

        private void editButton_Click(object sender, EventArgs e)
        {
            VirtualDevice device = SelectedDevice;
            if (device != null && division.EditDevice(device))
                RefreshEventsList(this, EventArgs.Empty);
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            VirtualDevice device = SelectedDevice;
            if (device != null && division.DeleteDevice(device))
                RefreshEventsList(this, EventArgs.Empty);
        }

        /// <summary>
        /// The six columns are added in an order that fixes the SubItems indexes used elsewhere: 3
        /// devices, 4 requests, 5 error. Double-clicking a row runs the edit path. The timer tick
        /// only calls RefreshStates, which returns early when disconnected or stopped.
        /// </summary>
        private void InitializeComponent()
        {
            this.devicesListView = new ListView();
            this.buttonsPanel = new Panel();
            this.addButton = new Button();
            this.editButton = new Button();
            this.deleteButton = new Button();
            this.refreshButton = new Button();
            this.stateTimer = new Timer();
            this.SuspendLayout();

            this.devicesListView.View = View.Details;
            this.devicesListView.FullRowSelect = true;
            this.devicesListView.HideSelection = false;
            this.devicesListView.MultiSelect = false;
            this.devicesListView.Dock = DockStyle.Fill;
            this.devicesListView.Columns.Add("Терминал", 160);
            this.devicesListView.Columns.Add("Упаковка", 160);
            this.devicesListView.Columns.Add("Активен", 60);
            this.devicesListView.Columns.Add("Устройства", 100);
            this.devicesListView.Columns.Add("Запросов", 70);
            this.devicesListView.Columns.Add("Ошибка", 250);
            this.devicesListView.SelectedIndexChanged += delegate { UpdateButtons(); };
            this.devicesListView.DoubleClick += editButton_Click;

            this.addButton.Text = "Добавить";
            this.addButton.Location = new Point(5, 5);
            this.addButton.Click += addButton_Click;
            this.editButton.Text = "Изменить";
            this.editButton.Location = new Point(90, 5);
            this.editButton.Click += editButton_Click;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Location = new Point(175, 5);
            this.deleteButton.Click += deleteButton_Click;
            this.refreshButton.Text = "Обновить";
            this.refreshButton.Location = new Point(260, 5);
            this.refreshButton.Click += RefreshEventsList;

            this.buttonsPanel.Dock = DockStyle.Top;
            this.buttonsPanel.Height = 34;
            this.buttonsPanel.Controls.Add(addButton);
            this.buttonsPanel.Controls.Add(editButton);
            this.buttonsPanel.Controls.Add(deleteButton);
            this.buttonsPanel.Controls.Add(refreshButton);

            this.stateTimer.Interval = StateRefreshPeriod;
            this.stateTimer.Tick += delegate { RefreshStates(); };

            this.Controls.Add(devicesListView);
            this.Controls.Add(buttonsPanel);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is created without a component container, so the control disposes it
            // itself.
            if (disposing)
                stateTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
