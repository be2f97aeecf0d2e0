/*
 * Modal picker that lists only the given drivers which support the given device group. After an OK
 * result the caller reads DriverDevice, which is the highlighted list item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment
{
    /// <summary>
    /// Выбор драйвера для нового принтера из драйверов, поддерживающих группу устройств.
    /// </summary>
    internal class DriverSelectionForm : Form
    {
        private ListBox driversListBox;
        private Button okButton;
        private Button cancelButton;

        public DriverSelectionForm(IEnumerable<DriverDevice> driverDevices, DeviceGroupType groupType)
        {
            if (driverDevices == null)
            {
                throw new ArgumentNullException("driverDevices");
            }
            InitializeComponent();
            // The list holds the DriverDevice objects themselves and only shows their
            // FriendlyName, so the DriverDevice property can cast SelectedItem straight back.
            driversListBox.DisplayMember = "FriendlyName";
            foreach (DriverDevice driverDevice in driverDevices)
            {
                if (driverDevice.IsGroupTypeSupported(groupType))
                {
                    driversListBox.Items.Add(driverDevice);
                }
            }
            // The first match is preselected so OK works at once; with no matching driver nothing
            // is selected and OK stays disabled.
            if (driversListBox.Items.Count > 0)
            {
                driversListBox.SelectedIndex = 0;
            }
            okButton.Enabled = driversListBox.Items.Count > 0;
        }

        /// <summary>
        /// The chosen driver.
        /// </summary>
        public DriverDevice DriverDevice
        {
            // Returns null when nothing is selected, as with an empty list.
            get { return (DriverDevice)driversListBox.SelectedItem; }
        }

        /// <summary>
        /// A double-click sets DialogResult to OK, which closes the modal dialog as OK would; with
        /// no selection it does nothing.
        /// </summary>
        private void InitializeComponent()
        {
            this.driversListBox = new ListBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.driversListBox.SetBounds(12, 12, 300, 160);
            this.driversListBox.DoubleClick += delegate(object sender, EventArgs e)
            {
                if (this.driversListBox.SelectedItem != null)
                {
                    this.DialogResult = DialogResult.OK;
                }
            };

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.SetBounds(156, 182, 75, 25);
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.SetBounds(237, 182, 75, 25);

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(324, 219);
            this.Controls.AddRange(new Control[] { this.driversListBox, this.okButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Выбор драйвера принтера";
            this.ResumeLayout(false);
        }
    }
}
