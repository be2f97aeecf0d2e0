/*
 * Lets the user edit a copy of the server's device list. Picking an entry in the left list box
 * loads that device into DeviceEditControl on the right. The devices list and the list box items
 * stay parallel by index, so every handler maps SelectedIndex straight to devices. New devices
 * come from the controller, only devices no terminal uses can be deleted, and the result is read
 * back through Devices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport
{
    /// <summary>
    /// Список устройств сервера: выбранное устройство правится справа (DeviceEditControl), новое
    /// добавляется по драйверу, неиспользуемое удаляется. Изменения уходят на сервер по OK.
    /// </summary>
    internal class DeviceListForm : Form
    {
        private DeviceController controller;
        private IShellInterface shellInterface;
        private List<ServedDevice> devices;
        private ListBox devicesListBox;
        private DeviceEditControl deviceEditControl;
        private Button addButton;
        private Button deleteButton;
        private Button okButton;
        private Button cancelButton;

        public DeviceListForm(DeviceController controller, IEnumerable<ServedDevice> devices, IShellInterface shellInterface)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");
            if (devices == null)
                throw new ArgumentNullException("devices");

            this.controller = controller;
            this.shellInterface = shellInterface;
            this.devices = new List<ServedDevice>(devices);
            InitializeComponent();
            deviceEditControl.DeviceList = this.devices;
            // An edit in the control can change a caption, so captions are refreshed in place
            // after each change.
            deviceEditControl.OnSelectedDeviceChanged += delegate { RefreshNames(); };
            deviceEditControl.OnVirtualDeviceInfoNeeded += deviceEditControl_OnVirtualDeviceInfoNeeded;
            // Selects the first device when there is one. Otherwise -1 leaves nothing selected and
            // clears the editor.
            RefreshList(devices.GetEnumerator().MoveNext() ? 0 : -1);
        }

        /// <summary>
        /// Устройства после правки.
        /// </summary>
        public List<ServedDevice> Devices
        {
            get { return devices; }
        }

        /// <summary>
        /// Rebuilds every caption and clamps the wanted index to the last item. Deleting index 2 of
        /// three devices leaves two, and Math.Min(2, 1) selects index 1. With no devices the result
        /// is -1 and the editor is cleared. Setting SelectedIndex runs
        /// devicesListBox_SelectedIndexChanged.
        /// </summary>
        private void RefreshList(int selectedIndex)
        {
            devicesListBox.Items.Clear();
            foreach (ServedDevice device in devices)
                devicesListBox.Items.Add(Caption(device));
            devicesListBox.SelectedIndex = Math.Min(selectedIndex, devices.Count - 1);
            if (devicesListBox.SelectedIndex < 0)
                deviceEditControl.Device = null;
        }

        private void RefreshNames()
        {
            // Only changed captions are rewritten, so the list is not cleared the way RefreshList
            // clears it.
            for (int i = 0; i < devices.Count; i++)
            {
                string caption = Caption(devices[i]);
                if ((string)devicesListBox.Items[i] != caption)
                    devicesListBox.Items[i] = caption;
            }
        }

        private static string Caption(ServedDevice device)
        {
            // Falls back to Guid when there is no description, and appends the terminal name for a
            // device in use, as in Name (Terminal).
            string name = string.IsNullOrEmpty(device.Description) ? device.Guid : device.Description;
            return device.IsDeviceInUse ? name + " (" + device.VirtualDeviceName + ")" : name;
        }

        private void devicesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = devicesListBox.SelectedIndex;
            if (index < 0)
                return;
            deviceEditControl.Device = devices[index];
            // A device that a terminal uses can't be deleted, so the button follows the selection.
            deleteButton.Enabled = !devices[index].IsDeviceInUse;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            ServedDevice device;
            // False from the controller means no device was created, and the list stays as it is.
            if (!controller.AddDevice(out device))
                return;
            device.Description = device.FriendlyName;
            devices.Add(device);
            RefreshList(devices.Count - 1);
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            int index = devicesListBox.SelectedIndex;
            // The in-use check is repeated here, so a used device is never removed whatever the
            // button state.
            if (index < 0 || devices[index].IsDeviceInUse)
                return;
            devices.RemoveAt(index);
            RefreshList(index);
        }

        private void deviceEditControl_OnVirtualDeviceInfoNeeded(object sender, DeviceListEventArgs e)
        {
            if (e.Device != null && e.Device.VirtualDeviceUsedDevice != null)
                controller.ShowVirtualDeviceInfo(e.Device.VirtualDeviceUsedDevice);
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

            this.devicesListBox.Location = new Point(10, 10);
            this.devicesListBox.Size = new Size(220, 350);
            this.devicesListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.devicesListBox.SelectedIndexChanged += devicesListBox_SelectedIndexChanged;

            this.deviceEditControl.Location = new Point(240, 0);
            this.deviceEditControl.Size = new Size(460, 360);
            this.deviceEditControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.addButton.Text = "Добавить";
            this.addButton.Location = new Point(10, 370);
            this.addButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.addButton.Click += addButton_Click;
            this.deleteButton.Text = "Удалить";
            this.deleteButton.Location = new Point(95, 370);
            this.deleteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.deleteButton.Click += deleteButton_Click;

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(534, 370);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(615, 370);
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.Text = "Устройства";
            this.ClientSize = new Size(710, 405);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.CancelButton = cancelButton;
            this.Controls.Add(devicesListBox);
            this.Controls.Add(deviceEditControl);
            this.Controls.Add(addButton);
            this.Controls.Add(deleteButton);
            this.Controls.Add(okButton);
            this.Controls.Add(cancelButton);
            this.ResumeLayout(false);
        }
    }
}
