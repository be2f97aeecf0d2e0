/*
 * Offers the devices of one group type that a terminal may use, and returns the chosen one through
 * SelectedDevice. Devices and list box entries are added together, so SelectedIndex indexes both.
 * OK is enabled only while something is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.VirtualDevicesDivisionUnits
{
    /// <summary>
    /// Выбор устройства нужной группы для терминала; устройство, занятое другим терминалом, не
    /// предлагается.
    /// </summary>
    internal class DeviceSelectionForm : Form
    {
        private List<ServedDevice> devices = new List<ServedDevice>();
        private ListBox devicesListBox;
        private Button okButton;
        private Button cancelButton;

        public DeviceSelectionForm(VirtualDeviceEditor editor, DeviceGroupType type, Device deviceToSelect, VirtualDevice editedVirtualDevice)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");

            InitializeComponent();
            int selected = -1;
            foreach (ServedDevice device in editor.GetTypedDevices(type))
            {
                // A device counts as used by another terminal when it is in use and either no
                // terminal is being edited or its terminal's DbId differs. When editing terminal
                // 5, a device used by 5 stays. A device used by 7 is skipped unless it is
                // deviceToSelect, so the current choice stays listed.
                bool usedByOther = device.IsDeviceInUse && (editedVirtualDevice == null
                    || device.VirtualDeviceUsedDevice.DbId != editedVirtualDevice.DbId);
                if (usedByOther && !device.Equals(deviceToSelect))
                    continue;
                devices.Add(device);
                devicesListBox.Items.Add(string.IsNullOrEmpty(device.Description) ? device.Guid : device.Description);
                if (device.Equals(deviceToSelect))
                    selected = devicesListBox.Items.Count - 1;
            }
            devicesListBox.SelectedIndex = selected;
            okButton.Enabled = selected >= 0;
        }

        /// <summary>
        /// Выбранное устройство.
        /// </summary>
        public Device SelectedDevice
        {
            get { return devicesListBox.SelectedIndex < 0 ? null : devices[devicesListBox.SelectedIndex]; }
        }

        private void InitializeComponent()
        {
            this.devicesListBox = new ListBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.devicesListBox.Location = new Point(10, 10);
            this.devicesListBox.Size = new Size(320, 200);
            this.devicesListBox.SelectedIndexChanged += delegate { okButton.Enabled = SelectedDevice != null; };
            this.devicesListBox.DoubleClick += delegate { if (SelectedDevice != null) DialogResult = DialogResult.OK; };

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(174, 220);
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(255, 220);

            this.Text = "Выбор устройства";
            this.ClientSize = new Size(340, 255);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.Add(devicesListBox);
            this.Controls.Add(okButton);
            this.Controls.Add(cancelButton);
            this.ResumeLayout(false);
        }
    }
}
