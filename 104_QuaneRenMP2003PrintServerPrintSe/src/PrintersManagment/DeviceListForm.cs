/*
 * Edits the print server's printer list on clones of the given devices, so cancelling leaves the
 * caller's objects untouched; after OK the caller reads the result from Devices. The list box rows
 * and the devices list share indexes, which FillList rebuilds and the handlers rely on. The edit
 * control shows the selected device and reports description changes so its row can be updated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment
{
    /// <summary>
    /// Список принтеров сервера: добавление (выбор драйвера), удаление, правка выбранного.
    /// По OK список Devices сохраняется целиком.
    /// </summary>
    internal class DeviceListForm : Form
    {
        private PrintersController controller;
        private IShellInterface shellInterface;
        private List<Device> devices;
        private ListBox devicesListBox;
        private DeviceEditControl deviceEditControl;
        private Button addButton;
        private Button deleteButton;
        private Button okButton;
        private Button cancelButton;

        public DeviceListForm(PrintersController controller, IEnumerable<Device> devices, IShellInterface shellInterface)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }
            this.controller = controller;
            this.shellInterface = shellInterface;
            this.devices = new List<Device>();
            foreach (Device device in devices)
            {
                this.devices.Add((Device)device.Clone());
            }
            InitializeComponent();
            deviceEditControl.DeviceList = this.devices;
            FillList(this.devices.Count > 0 ? this.devices[0] : null);
        }

        /// <summary>
        /// The printers as edited.
        /// </summary>
        public IEnumerable<Device> Devices
        {
            get { return devices; }
        }

        private void FillList(Device selected)
        {
            devicesListBox.BeginUpdate();
            devicesListBox.Items.Clear();
            foreach (Device device in devices)
            {
                devicesListBox.Items.Add(device.Description);
            }
            devicesListBox.EndUpdate();
            // Setting SelectedIndex raises SelectedIndexChanged when the index changes. The edit
            // control may therefore get the device from the handler before the next line assigns
            // it again.
            devicesListBox.SelectedIndex = selected == null ? -1 : devices.IndexOf(selected);
            deviceEditControl.Device = selected;
            deleteButton.Enabled = selected != null;
        }

        private void devicesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = devicesListBox.SelectedIndex;
            Device selected = index < 0 ? null : devices[index];
            // Re-assigns only when the selection really points to another device than the one the
            // edit control shows.
            if (deviceEditControl.Device != selected)
            {
                deviceEditControl.Device = selected;
            }
            deleteButton.Enabled = selected != null;
        }

        private void deviceEditControl_OnSelectedDeviceChanged(object sender, DeviceListEventArgs e)
        {
            int index = devices.IndexOf(e.Device);
            // Only the changed row's text is replaced, which keeps the current selection instead
            // of rebuilding the list. Devices not in the list are ignored.
            if (index >= 0 && (string)devicesListBox.Items[index] != e.Device.Description)
            {
                devicesListBox.Items[index] = e.Device.Description;
            }
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            Device device;
            // AddDevice reports through its return value whether a device was created; when it
            // returns false, nothing is added.
            if (controller.AddDevice(out device))
            {
                devices.Add(device);
                FillList(device);
                deviceEditControl.SetDescriptionFocus();
            }
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            int index = devicesListBox.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            devices.RemoveAt(index);
            // Selects the device now at the same position, or the new last one. Deleting index 2
            // of 3 selects index 1, deleting index 0 selects the former second device, and an
            // empty list clears the editor and disables Delete.
            FillList(devices.Count > 0 ? devices[Math.Min(index, devices.Count - 1)] : null);
        }

        private void InitializeComponent()
        {
            this.devicesListBox = new ListBox();
            this.deviceEditControl = new DeviceEditControl();
            this.addButton = new Button();
            this.deleteButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.devicesListBox.SetBounds(12, 12, 200, 330);
            this.devicesListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.devicesListBox.SelectedIndexChanged += new EventHandler(this.devicesListBox_SelectedIndexChanged);

            this.deviceEditControl.SetBounds(220, 12, 420, 330);
            this.deviceEditControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.deviceEditControl.OnSelectedDeviceChanged += new EventHandler<DeviceListEventArgs>(this.deviceEditControl_OnSelectedDeviceChanged);

            this.addButton.Text = "Добавить";
            this.addButton.SetBounds(12, 352, 95, 25);
            this.addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.addButton.Click += new EventHandler(this.addButton_Click);
            this.deleteButton.Text = "Удалить";
            this.deleteButton.SetBounds(117, 352, 95, 25);
            this.deleteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.deleteButton.Click += new EventHandler(this.deleteButton_Click);

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.SetBounds(484, 352, 75, 25);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.SetBounds(565, 352, 75, 25);
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(652, 389);
            this.Controls.AddRange(new Control[] {
                this.devicesListBox, this.deviceEditControl, this.addButton, this.deleteButton, this.okButton, this.cancelButton });
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Принтеры сервера печати";
            this.ResumeLayout(false);
        }
    }
}
