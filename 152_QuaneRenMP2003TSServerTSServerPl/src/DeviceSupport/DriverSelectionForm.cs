/*
 * Lists driver devices for the user to pick one, optionally only those supporting a given group
 * type. DeviceGroupType.None, the default from the shorter constructor, keeps every driver. The
 * drivers list and the list box items are filled together, so SelectedIndex indexes both.
 * DriverDevice returns null when nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport
{
    /// <summary>
    /// Выбор драйвера нового устройства (всех или поддерживающих нужную группу).
    /// </summary>
    internal class DriverSelectionForm : Form
    {
        private ListBox driversListBox;
        private Button okButton;
        private Button cancelButton;
        private List<DriverDevice> drivers = new List<DriverDevice>();

        public DriverSelectionForm(IEnumerable<DriverDevice> driverDevices)
            : this(driverDevices, DeviceGroupType.None)
        {
        }

        public DriverSelectionForm(IEnumerable<DriverDevice> driverDevices, DeviceGroupType groupType)
        {
            if (driverDevices == null)
                throw new ArgumentNullException("driverDevices");

            InitializeComponent();
            foreach (DriverDevice driverDevice in driverDevices)
            {
                if (groupType != DeviceGroupType.None && !driverDevice.IsGroupTypeSupported(groupType))
                    continue;
                drivers.Add(driverDevice);
                driversListBox.Items.Add(driverDevice.FriendlyName);
            }
            // The first driver is preselected, and OK stays disabled when the filter left nothing
            // to choose.
            if (driversListBox.Items.Count > 0)
                driversListBox.SelectedIndex = 0;
            okButton.Enabled = driversListBox.Items.Count > 0;
        }

        /// <summary>
        /// Выбранный драйвер.
        /// </summary>
        public DriverDevice DriverDevice
        {
            get { return driversListBox.SelectedIndex < 0 ? null : drivers[driversListBox.SelectedIndex]; }
        }

        /// <summary>
        /// Double-clicking an entry accepts the dialog only when a driver is selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.driversListBox = new ListBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.driversListBox.Location = new Point(10, 10);
            this.driversListBox.Size = new Size(320, 200);
            this.driversListBox.DoubleClick += delegate { if (DriverDevice != null) DialogResult = DialogResult.OK; };

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(174, 220);
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(255, 220);

            this.Text = "Выбор драйвера";
            this.ClientSize = new Size(340, 255);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.Add(driversListBox);
            this.Controls.Add(okButton);
            this.Controls.Add(cancelButton);
            this.ResumeLayout(false);
        }
    }
}
