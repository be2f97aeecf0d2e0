/*
 * A modal dialog for editing a tariffication profile: its devices, each device's channels, and a
 * session-retention period, plus a tab for stopping sessions that are not yet closed. Execute
 * loads a new TRProfile and binds its Devices to the device grid. The channel grid follows the
 * selected device through a chained binding source, and the session grid shows the not-closed
 * sessions. The add, edit and delete helpers change the profile in memory and then reassign the
 * device source so both grids reload. The retention value, profile and sessions are written back
 * only when the dialog closes with OK in editable mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	internal class SettingsForm : Form
	{
		/// <summary>
		/// Replaced by each Execute call; every add, edit and delete helper changes this object.
		/// </summary>
		private TRProfile profile;
        /// <summary>
        /// Set by Execute. Add and delete helpers return early when it is true, while edit helpers
        /// still open and pass the flag on to the editor forms.
        /// </summary>
        private bool isReadonly;
        /// <summary>
        /// Sessions captured when the dialog opens; CloseSession stops entries of this array, and
        /// the whole array is passed to SaveSessions on OK.
        /// </summary>
        private TRSession[]  sessions;

        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Panel pnlBottom;
        private Button btnCancel;
        private Button btnOk;
        private Panel pnlDevice;
        private DataGridView dgDevice;
        private Panel pnlDeviceBtn;
        private BindingSource devicesBindingSource;
        private DataGridView dgChannel;
        private Panel pnlChannelBtn;
        private DataGridViewTextBoxColumn deviceUserNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn devicePortDataGridViewTextBoxColumn;
        private Button btnEditChannel;
        private Button btnDeleteChannel;
        private Button btnAddChannel;
        private Button btnEditDevice;
        private Button btnDeleteDevice;
        private Button btnAddDevice;
        private BindingSource channelsBindingSource;
        private DataGridViewTextBoxColumn channelNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn hallIdDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn placeIdDataGridViewTextBoxColumn;
        private Panel pnlProfileParams;
        private NumericUpDown ctrClearOldSession;
        private Label label1;
        private Label label2;
        private TabPage tabPage3;
        private DataGridView dgvSessions;
        private Panel panel1;
        private Button btnCloseSession;
        private BindingSource sessionBindingSource;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem mnuCloseSession;
        private DataGridViewTextBoxColumn deviceIdDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn channelNameDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn hallIdDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn placeIdDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn SessionStatus;

		public SettingsForm()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Edit buttons stay enabled even when read-only so entries can still be opened. The
        /// DialogResult is returned either way, but a read-only OK saves nothing.
        /// </summary>
        public DialogResult Execute(bool isReadonly)
        {
            this.isReadonly = isReadonly;
            pnlProfileParams.Enabled = !isReadonly;
            btnDeleteChannel.Enabled = !isReadonly;
            btnAddChannel.Enabled = !isReadonly;
            btnDeleteDevice.Enabled = !isReadonly;
            btnAddDevice.Enabled = !isReadonly;

            profile = new TRProfile();
            profile.Load(true);
            this.devicesBindingSource.DataSource = profile.Devices;

            LoadProfileParams();

            this.sessions = profile.GetNoClosedSession();
            this.sessionBindingSource.DataSource = this.sessions;

            // ShowDialog always runs first; the read-only check only decides whether saving
            // follows.
            if (ShowDialog() == DialogResult.OK && !isReadonly)
            {
                // Must run before profile.Save so the value from the control is part of what gets
                // saved.
                SaveProfileParams();
                profile.Save();
                profile.SaveSessions(this.sessions);
            }

            return this.DialogResult;
        }

        private void SaveProfileParams()
        {
            // The control is limited to 1 through 365, which the labels on the tab describe as
            // days of keeping sessions.
            profile.ClearOldSession = (int)ctrClearOldSession.Value;
        }

        private void LoadProfileParams()
        {
            // NumericUpDown throws if the value lies outside 1 through 365, so a stored value such
            // as 0 makes Execute fail, because it has no catch.
            ctrClearOldSession.Value = profile.ClearOldSession;
        }

        private void AddDevice()
        {
            if (isReadonly)
                return;

            // The device comes from NewDevice but is passed to AddDevice only when the editor
            // returns true. The device source is reassigned even after a cancel.
            EditDeviceForm form = new EditDeviceForm();
            try
            {
                TRDevice device = profile.NewDevice();
                if (form.Execute(profile, device, isReadonly, true))
                {
                    profile.AddDevice(device);
                }

                // Reassigning the data source makes the device grid and the chained channel grid
                // reload from the profile.
                devicesBindingSource.DataSource = profile.Devices;
            }
            catch (Exception err)
            {
                ShowError(err);
            }
            finally
            {
                // Runs whether the editor returned or threw; errors are logged and shown by
                // ShowError rather than passed to the caller.
                form.Close();
            }
        }

        private void DeleteDevice()
        {
            if (isReadonly)
                return;

            // Current is null when the grid is empty, so the call then does nothing.
            TRDevice device = devicesBindingSource.Current as TRDevice;
            if (device != null)
            {
                profile.RemoveDevice(device);
                devicesBindingSource.DataSource = profile.Devices;
            }
        }

        private void EditDevice()
        {
            EditDeviceForm form = new EditDeviceForm();
            try
            {
                // The editor's return value is ignored, so the grids are reloaded after both OK
                // and cancel.
                TRDevice device = devicesBindingSource.Current as TRDevice;
                if (device != null)
                {
                    form.Execute(profile, device, isReadonly, false);
                    devicesBindingSource.DataSource = profile.Devices;
                }
            }
            catch (Exception err)
            {
                ShowError(err);
            }
            finally
            {
                form.Close();
            }
        }

        private void AddChannel()
        {
            if (isReadonly)
                return;

            // A channel is built around its owning device, so nothing happens when no device is
            // selected.
            TRDevice device = devicesBindingSource.Current as TRDevice;
            if (device == null)
                return;

            EditChannelForm form = new EditChannelForm();
            try
            {
                TRChannel channel = new TRChannel(device);
                if (form.Execute(profile, channel, isReadonly))
                {
                    device.AddChannel(channel);
                }

                devicesBindingSource.DataSource = profile.Devices;
            }
            catch (Exception err)
            {
                ShowError(err);
            }
            finally
            {
                form.Close();
            }
        }

        private void DeleteChannel()
        {
            if (isReadonly)
                return;

            // Because the channel source is chained to the device source, the current channel
            // belongs to the current device, which is the one asked to remove it.
            TRChannel channel = channelsBindingSource.Current as TRChannel;
            TRDevice device = devicesBindingSource.Current as TRDevice;

            if ((channel != null) && (device != null))
            {
                device.RemoveChannel(channel);
                devicesBindingSource.DataSource = profile.Devices;
            }
        }

        private void EditChannel()
        {
            EditChannelForm form = new EditChannelForm();
            try
            {
                // Works in read-only mode as well, with the flag passed to the editor.
                TRChannel channel = channelsBindingSource.Current as TRChannel;
                if (channel != null)
                {
                    form.Execute(profile, channel, isReadonly);
                    devicesBindingSource.DataSource = profile.Devices;
                }
            }
            catch (Exception err)
            {
                ShowError(err);
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Already-closed sessions are skipped. Stop is called at once, so it is not undone by
        /// Cancel, and there is no read-only check here. Only saving the array waits for OK.
        /// </summary>
        private void CloseSession()
        {
            TRSession session = this.sessionBindingSource.Current as TRSession;
            if ((session != null) && (session.SessionStatus != TarifficationStatus.Closed))
            {
                session.Stop();
                // Redraws the selected row so the status cell is formatted again after Stop.
                this.sessionBindingSource.ResetCurrentItem();
            }
        }

        /// <summary>
        /// The full exception goes to the log and only its message goes to the message box.
        /// </summary>
        private void ShowError(Exception err)
        {
            Log.Write(err, this);
            ShowError(err.Message);
        }

        private void ShowError(string err)
        {
            MessageBox.Show(err, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        private void btnAddDevice_Click(object sender, EventArgs e)
        {
            AddDevice();
        }

        private void btnDeleteDevice_Click(object sender, EventArgs e)
        {
            DeleteDevice();
        }

        private void btnEditDevice_Click(object sender, EventArgs e)
        {
            EditDevice();
        }

        private void btnAddChannel_Click(object sender, EventArgs e)
        {
            AddChannel();
        }

        private void btnDeleteChannel_Click(object sender, EventArgs e)
        {
            DeleteChannel();
        }

        private void btnEditChannel_Click(object sender, EventArgs e)
        {
            EditChannel();
        }

		private void dgDevice_DoubleClick(object sender, EventArgs e)
		{
			EditDevice();
		}

		private void dgChannel_DoubleClick(object sender, EventArgs e)
		{
			EditChannel();		
		}

        private void btnCloseSession_Click(object sender, EventArgs e)
        {
            CloseSession();
        }

        private void mnuCloseSession_Click(object sender, EventArgs e)
        {
            CloseSession();
        }

        /// <summary>
        /// Index 4 is the SessionStatus column, fifth in the order the columns are added, so
        /// reordering the columns breaks the cast below. For example, Paused shows
        /// CultureStrings.SessionStatusPause, and any status not listed falls back to its enum
        /// name.
        /// </summary>
        private void dgvSessions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 4)
            {
                TarifficationStatus status = (TarifficationStatus)e.Value;
                switch (status)
                {
                    case TarifficationStatus.SessionNotFound:
                        e.Value = CultureStrings.SessionStatusNotFound;
                        break;
                    case TarifficationStatus.Tarifficate:
                        e.Value = CultureStrings.SessionStatusRunning;
                        break;
                    case TarifficationStatus.Closed:
                        e.Value = CultureStrings.SessionStatusStoped;
                        break;
                    case TarifficationStatus.Paused:
                        e.Value = CultureStrings.SessionStatusPause;
                        break;
                    default:
                        e.Value = status.ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// The components container owns the binding sources and the context menu created in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three tabs: devices with their channels, parameters, and sessions. The channel
        /// source uses the device source as its data source with DataMember "Channels", and the OK
        /// and Cancel buttons carry the DialogResult values that close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.dgChannel = new DataGridView();
            this.channelNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.hallIdDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.placeIdDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.channelsBindingSource = new BindingSource(this.components);
            this.devicesBindingSource = new BindingSource(this.components);
            this.pnlChannelBtn = new Panel();
            this.btnEditChannel = new Button();
            this.btnDeleteChannel = new Button();
            this.btnAddChannel = new Button();
            this.pnlDevice = new Panel();
            this.dgDevice = new DataGridView();
            this.deviceUserNameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.devicePortDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.pnlDeviceBtn = new Panel();
            this.btnEditDevice = new Button();
            this.btnDeleteDevice = new Button();
            this.btnAddDevice = new Button();
            this.tabPage2 = new TabPage();
            this.pnlProfileParams = new Panel();
            this.label2 = new Label();
            this.ctrClearOldSession = new NumericUpDown();
            this.label1 = new Label();
            this.tabPage3 = new TabPage();
            this.dgvSessions = new DataGridView();
            this.deviceIdDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.channelNameDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.hallIdDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.placeIdDataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.SessionStatus = new DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.mnuCloseSession = new ToolStripMenuItem();
            this.sessionBindingSource = new BindingSource(this.components);
            this.panel1 = new Panel();
            this.btnCloseSession = new Button();
            this.pnlBottom = new Panel();
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((ISupportInitialize)(this.dgChannel)).BeginInit();
            ((ISupportInitialize)(this.channelsBindingSource)).BeginInit();
            ((ISupportInitialize)(this.devicesBindingSource)).BeginInit();
            this.pnlChannelBtn.SuspendLayout();
            this.pnlDevice.SuspendLayout();
            ((ISupportInitialize)(this.dgDevice)).BeginInit();
            this.pnlDeviceBtn.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.pnlProfileParams.SuspendLayout();
            ((ISupportInitialize)(this.ctrClearOldSession)).BeginInit();
            this.tabPage3.SuspendLayout();
            ((ISupportInitialize)(this.dgvSessions)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)(this.sessionBindingSource)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Location = new Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(498, 325);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.dgChannel);
            this.tabPage1.Controls.Add(this.pnlChannelBtn);
            this.tabPage1.Controls.Add(this.pnlDevice);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(490, 299);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Устройства тарификации";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // dgChannel
            // 
            this.dgChannel.AllowUserToAddRows = false;
            this.dgChannel.AllowUserToDeleteRows = false;
            this.dgChannel.AutoGenerateColumns = false;
            this.dgChannel.BackgroundColor = Color.White;
            this.dgChannel.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgChannel.Columns.AddRange(new DataGridViewColumn[] {
                this.channelNameDataGridViewTextBoxColumn,
                this.hallIdDataGridViewTextBoxColumn,
                this.placeIdDataGridViewTextBoxColumn});
            this.dgChannel.DataSource = this.channelsBindingSource;
            this.dgChannel.Dock = DockStyle.Fill;
            this.dgChannel.Location = new Point(242, 3);
            this.dgChannel.Name = "dgChannel";
            this.dgChannel.ReadOnly = true;
            this.dgChannel.RowHeadersVisible = false;
            this.dgChannel.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgChannel.Size = new Size(245, 248);
            this.dgChannel.TabIndex = 2;
            this.dgChannel.DoubleClick += new EventHandler(this.dgChannel_DoubleClick);
            // 
            // channelNameDataGridViewTextBoxColumn
            // 
            this.channelNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.channelNameDataGridViewTextBoxColumn.DataPropertyName = "ChannelName";
            this.channelNameDataGridViewTextBoxColumn.HeaderText = "Канал";
            this.channelNameDataGridViewTextBoxColumn.Name = "channelNameDataGridViewTextBoxColumn";
            this.channelNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // hallIdDataGridViewTextBoxColumn
            // 
            this.hallIdDataGridViewTextBoxColumn.DataPropertyName = "HallId";
            this.hallIdDataGridViewTextBoxColumn.FillWeight = 70F;
            this.hallIdDataGridViewTextBoxColumn.HeaderText = "Зал";
            this.hallIdDataGridViewTextBoxColumn.Name = "hallIdDataGridViewTextBoxColumn";
            this.hallIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.hallIdDataGridViewTextBoxColumn.Width = 70;
            // 
            // placeIdDataGridViewTextBoxColumn
            // 
            this.placeIdDataGridViewTextBoxColumn.DataPropertyName = "PlaceId";
            this.placeIdDataGridViewTextBoxColumn.FillWeight = 70F;
            this.placeIdDataGridViewTextBoxColumn.HeaderText = "Столик";
            this.placeIdDataGridViewTextBoxColumn.Name = "placeIdDataGridViewTextBoxColumn";
            this.placeIdDataGridViewTextBoxColumn.ReadOnly = true;
            this.placeIdDataGridViewTextBoxColumn.Width = 70;
            // 
            // channelsBindingSource
            // 
            this.channelsBindingSource.DataMember = "Channels";
            this.channelsBindingSource.DataSource = this.devicesBindingSource;
            // 
            // devicesBindingSource
            // 
            this.devicesBindingSource.DataSource = typeof(TRDevice);
            // 
            // pnlChannelBtn
            // 
            this.pnlChannelBtn.Controls.Add(this.btnEditChannel);
            this.pnlChannelBtn.Controls.Add(this.btnDeleteChannel);
            this.pnlChannelBtn.Controls.Add(this.btnAddChannel);
            this.pnlChannelBtn.Dock = DockStyle.Bottom;
            this.pnlChannelBtn.Location = new Point(242, 251);
            this.pnlChannelBtn.Name = "pnlChannelBtn";
            this.pnlChannelBtn.Size = new Size(245, 45);
            this.pnlChannelBtn.TabIndex = 1;
            // 
            // btnEditChannel
            // 
            this.btnEditChannel.Location = new Point(161, 11);
            this.btnEditChannel.Name = "btnEditChannel";
            this.btnEditChannel.Size = new Size(75, 23);
            this.btnEditChannel.TabIndex = 5;
            this.btnEditChannel.Text = "Изменить";
            this.btnEditChannel.UseVisualStyleBackColor = true;
            this.btnEditChannel.Click += new EventHandler(this.btnEditChannel_Click);
            // 
            // btnDeleteChannel
            // 
            this.btnDeleteChannel.Location = new Point(84, 11);
            this.btnDeleteChannel.Name = "btnDeleteChannel";
            this.btnDeleteChannel.Size = new Size(75, 23);
            this.btnDeleteChannel.TabIndex = 4;
            this.btnDeleteChannel.Text = "Удалить";
            this.btnDeleteChannel.UseVisualStyleBackColor = true;
            this.btnDeleteChannel.Click += new EventHandler(this.btnDeleteChannel_Click);
            // 
            // btnAddChannel
            // 
            this.btnAddChannel.Location = new Point(6, 11);
            this.btnAddChannel.Name = "btnAddChannel";
            this.btnAddChannel.Size = new Size(75, 23);
            this.btnAddChannel.TabIndex = 3;
            this.btnAddChannel.Text = "Добавить";
            this.btnAddChannel.UseVisualStyleBackColor = true;
            this.btnAddChannel.Click += new EventHandler(this.btnAddChannel_Click);
            // 
            // pnlDevice
            // 
            this.pnlDevice.Controls.Add(this.dgDevice);
            this.pnlDevice.Controls.Add(this.pnlDeviceBtn);
            this.pnlDevice.Dock = DockStyle.Left;
            this.pnlDevice.Location = new Point(3, 3);
            this.pnlDevice.Name = "pnlDevice";
            this.pnlDevice.Size = new Size(239, 293);
            this.pnlDevice.TabIndex = 0;
            // 
            // dgDevice
            // 
            this.dgDevice.AllowUserToAddRows = false;
            this.dgDevice.AllowUserToDeleteRows = false;
            this.dgDevice.AutoGenerateColumns = false;
            this.dgDevice.BackgroundColor = Color.White;
            this.dgDevice.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgDevice.Columns.AddRange(new DataGridViewColumn[] {
                this.deviceUserNameDataGridViewTextBoxColumn,
                this.devicePortDataGridViewTextBoxColumn});
            this.dgDevice.DataSource = this.devicesBindingSource;
            this.dgDevice.Dock = DockStyle.Fill;
            this.dgDevice.Location = new Point(0, 0);
            this.dgDevice.MultiSelect = false;
            this.dgDevice.Name = "dgDevice";
            this.dgDevice.ReadOnly = true;
            this.dgDevice.RowHeadersVisible = false;
            this.dgDevice.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgDevice.Size = new Size(239, 248);
            this.dgDevice.TabIndex = 1;
            this.dgDevice.DoubleClick += new EventHandler(this.dgDevice_DoubleClick);
            // 
            // deviceUserNameDataGridViewTextBoxColumn
            // 
            this.deviceUserNameDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.deviceUserNameDataGridViewTextBoxColumn.DataPropertyName = "DeviceUserName";
            this.deviceUserNameDataGridViewTextBoxColumn.HeaderText = "Устройство";
            this.deviceUserNameDataGridViewTextBoxColumn.Name = "deviceUserNameDataGridViewTextBoxColumn";
            this.deviceUserNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // devicePortDataGridViewTextBoxColumn
            // 
            this.devicePortDataGridViewTextBoxColumn.DataPropertyName = "DevicePort";
            this.devicePortDataGridViewTextBoxColumn.FillWeight = 70F;
            this.devicePortDataGridViewTextBoxColumn.HeaderText = "Порт";
            this.devicePortDataGridViewTextBoxColumn.Name = "devicePortDataGridViewTextBoxColumn";
            this.devicePortDataGridViewTextBoxColumn.ReadOnly = true;
            this.devicePortDataGridViewTextBoxColumn.Width = 70;
            // 
            // pnlDeviceBtn
            // 
            this.pnlDeviceBtn.Controls.Add(this.btnEditDevice);
            this.pnlDeviceBtn.Controls.Add(this.btnDeleteDevice);
            this.pnlDeviceBtn.Controls.Add(this.btnAddDevice);
            this.pnlDeviceBtn.Dock = DockStyle.Bottom;
            this.pnlDeviceBtn.Location = new Point(0, 248);
            this.pnlDeviceBtn.Name = "pnlDeviceBtn";
            this.pnlDeviceBtn.Size = new Size(239, 45);
            this.pnlDeviceBtn.TabIndex = 0;
            // 
            // btnEditDevice
            // 
            this.btnEditDevice.Location = new Point(159, 11);
            this.btnEditDevice.Name = "btnEditDevice";
            this.btnEditDevice.Size = new Size(75, 23);
            this.btnEditDevice.TabIndex = 8;
            this.btnEditDevice.Text = "Изменить";
            this.btnEditDevice.UseVisualStyleBackColor = true;
            this.btnEditDevice.Click += new EventHandler(this.btnEditDevice_Click);
            // 
            // btnDeleteDevice
            // 
            this.btnDeleteDevice.Location = new Point(82, 11);
            this.btnDeleteDevice.Name = "btnDeleteDevice";
            this.btnDeleteDevice.Size = new Size(75, 23);
            this.btnDeleteDevice.TabIndex = 7;
            this.btnDeleteDevice.Text = "Удалить";
            this.btnDeleteDevice.UseVisualStyleBackColor = true;
            this.btnDeleteDevice.Click += new EventHandler(this.btnDeleteDevice_Click);
            // 
            // btnAddDevice
            // 
            this.btnAddDevice.Location = new Point(4, 11);
            this.btnAddDevice.Name = "btnAddDevice";
            this.btnAddDevice.Size = new Size(75, 23);
            this.btnAddDevice.TabIndex = 6;
            this.btnAddDevice.Text = "Добавить";
            this.btnAddDevice.UseVisualStyleBackColor = true;
            this.btnAddDevice.Click += new EventHandler(this.btnAddDevice_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.pnlProfileParams);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(490, 299);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Параметры";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // pnlProfileParams
            // 
            this.pnlProfileParams.Controls.Add(this.label2);
            this.pnlProfileParams.Controls.Add(this.ctrClearOldSession);
            this.pnlProfileParams.Controls.Add(this.label1);
            this.pnlProfileParams.Dock = DockStyle.Fill;
            this.pnlProfileParams.Location = new Point(3, 3);
            this.pnlProfileParams.Name = "pnlProfileParams";
            this.pnlProfileParams.Size = new Size(484, 293);
            this.pnlProfileParams.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new Point(354, 20);
            this.label2.Name = "label2";
            this.label2.Size = new Size(36, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "суток";
            // 
            // ctrClearOldSession
            // 
            this.ctrClearOldSession.Location = new Point(290, 18);
            this.ctrClearOldSession.Maximum = new decimal(new int[] { 365, 0, 0, 0 });
            this.ctrClearOldSession.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.ctrClearOldSession.Name = "ctrClearOldSession";
            this.ctrClearOldSession.Size = new Size(58, 20);
            this.ctrClearOldSession.TabIndex = 1;
            this.ctrClearOldSession.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new Point(5, 19);
            this.label1.Name = "label1";
            this.label1.Size = new Size(279, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "Сохранять сессии тарификации на протяжении";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.dgvSessions);
            this.tabPage3.Controls.Add(this.panel1);
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new Size(490, 299);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Сессии";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // dgvSessions
            // 
            this.dgvSessions.AllowUserToAddRows = false;
            this.dgvSessions.AllowUserToDeleteRows = false;
            this.dgvSessions.AutoGenerateColumns = false;
            this.dgvSessions.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvSessions.BackgroundColor = Color.White;
            this.dgvSessions.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvSessions.Columns.AddRange(new DataGridViewColumn[] {
                this.deviceIdDataGridViewTextBoxColumn,
                this.channelNameDataGridViewTextBoxColumn1,
                this.hallIdDataGridViewTextBoxColumn1,
                this.placeIdDataGridViewTextBoxColumn1,
                this.SessionStatus});
            this.dgvSessions.ContextMenuStrip = this.contextMenuStrip1;
            this.dgvSessions.DataSource = this.sessionBindingSource;
            this.dgvSessions.Dock = DockStyle.Fill;
            this.dgvSessions.Location = new Point(0, 0);
            this.dgvSessions.Name = "dgvSessions";
            this.dgvSessions.ReadOnly = true;
            this.dgvSessions.RowHeadersVisible = false;
            this.dgvSessions.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvSessions.Size = new Size(490, 259);
            this.dgvSessions.TabIndex = 1;
            this.dgvSessions.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvSessions_CellFormatting);
            // 
            // deviceIdDataGridViewTextBoxColumn
            // 
            this.deviceIdDataGridViewTextBoxColumn.DataPropertyName = "DeviceId";
            this.deviceIdDataGridViewTextBoxColumn.HeaderText = "Устройство";
            this.deviceIdDataGridViewTextBoxColumn.Name = "deviceIdDataGridViewTextBoxColumn";
            this.deviceIdDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // channelNameDataGridViewTextBoxColumn1
            // 
            this.channelNameDataGridViewTextBoxColumn1.DataPropertyName = "ChannelName";
            this.channelNameDataGridViewTextBoxColumn1.HeaderText = "Канал";
            this.channelNameDataGridViewTextBoxColumn1.Name = "channelNameDataGridViewTextBoxColumn1";
            this.channelNameDataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // hallIdDataGridViewTextBoxColumn1
            // 
            this.hallIdDataGridViewTextBoxColumn1.DataPropertyName = "HallId";
            this.hallIdDataGridViewTextBoxColumn1.HeaderText = "Зал";
            this.hallIdDataGridViewTextBoxColumn1.Name = "hallIdDataGridViewTextBoxColumn1";
            this.hallIdDataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // placeIdDataGridViewTextBoxColumn1
            // 
            this.placeIdDataGridViewTextBoxColumn1.DataPropertyName = "PlaceId";
            this.placeIdDataGridViewTextBoxColumn1.HeaderText = "Столик";
            this.placeIdDataGridViewTextBoxColumn1.Name = "placeIdDataGridViewTextBoxColumn1";
            this.placeIdDataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // SessionStatus
            // 
            this.SessionStatus.DataPropertyName = "SessionStatus";
            this.SessionStatus.HeaderText = "Статус";
            this.SessionStatus.Name = "SessionStatus";
            this.SessionStatus.ReadOnly = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.mnuCloseSession});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(158, 26);
            // 
            // mnuCloseSession
            // 
            this.mnuCloseSession.Name = "mnuCloseSession";
            this.mnuCloseSession.Size = new Size(157, 22);
            this.mnuCloseSession.Text = "Закрыть сессию";
            this.mnuCloseSession.Click += new EventHandler(this.mnuCloseSession_Click);
            // 
            // sessionBindingSource
            // 
            this.sessionBindingSource.DataSource = typeof(TRSession);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCloseSession);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 259);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(490, 40);
            this.panel1.TabIndex = 0;
            // 
            // btnCloseSession
            // 
            this.btnCloseSession.Location = new Point(369, 8);
            this.btnCloseSession.Name = "btnCloseSession";
            this.btnCloseSession.Size = new Size(109, 23);
            this.btnCloseSession.TabIndex = 0;
            this.btnCloseSession.Text = "Закрыть сессию";
            this.btnCloseSession.UseVisualStyleBackColor = true;
            this.btnCloseSession.Click += new EventHandler(this.btnCloseSession_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOk);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new Point(0, 325);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(498, 47);
            this.pnlBottom.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(407, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Отменить";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(317, 12);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Принять";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(498, 372);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Сервис тарификации";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((ISupportInitialize)(this.dgChannel)).EndInit();
            ((ISupportInitialize)(this.channelsBindingSource)).EndInit();
            ((ISupportInitialize)(this.devicesBindingSource)).EndInit();
            this.pnlChannelBtn.ResumeLayout(false);
            this.pnlDevice.ResumeLayout(false);
            ((ISupportInitialize)(this.dgDevice)).EndInit();
            this.pnlDeviceBtn.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.pnlProfileParams.ResumeLayout(false);
            this.pnlProfileParams.PerformLayout();
            ((ISupportInitialize)(this.ctrClearOldSession)).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((ISupportInitialize)(this.dgvSessions)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)(this.sessionBindingSource)).EndInit();
            this.panel1.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

	}
}
