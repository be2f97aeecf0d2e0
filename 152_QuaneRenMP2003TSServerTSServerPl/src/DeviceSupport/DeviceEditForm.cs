/*
 * Shows one served device in a dialog built around DeviceEditControl, which receives the device
 * list, the read-only flag and the device. View makes the control read-only and hides Cancel, so
 * only OK closes the dialog. Creation and Edit keep both buttons. The title is built from the
 * device names, and focus goes to the description once the window is on screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport
{
    /// <summary>
    /// Окно устройства: его название, порт и параметры (DeviceEditControl) для просмотра, создания
    /// или изменения.
    /// </summary>
    internal class DeviceEditForm : Form
    {
        public enum FormState
        {
            View,
            Creation,
            Edit
        }

        private DeviceEditControl deviceEditControl;
        private Button okButton;
        private Button cancelButton;

        /// <summary>
        /// Chains with false, so the control offers the virtual device info.
        /// </summary>
        public DeviceEditForm(FormState state, ServedDevice device, IEnumerable<ServedDevice> deviceList)
            : this(state, device, deviceList, false)
        {
        }

        /// <param name="hideVirtualDeviceInfo">Не предлагать переход к терминалу, который использует устройство.</param>
        public DeviceEditForm(FormState state, ServedDevice device, IEnumerable<ServedDevice> deviceList, bool hideVirtualDeviceInfo)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (deviceList == null)
                throw new ArgumentNullException("deviceList");

            InitializeComponent();
            deviceEditControl.DeviceList = deviceList;
            deviceEditControl.VirtualDeviceInfoEnabled = !hideVirtualDeviceInfo;
            deviceEditControl.ReadOnly = state == FormState.View;
            deviceEditControl.Device = device;
            cancelButton.Visible = state != FormState.View;
            // A device with FriendlyName X and an empty Description gives the title X. With
            // Description Y it gives X: Y.
            this.Text = device.FriendlyName + (string.IsNullOrEmpty(device.Description) ? "" : ": " + device.Description);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // This runs after the window is shown, because focus can only move to a control in a
            // visible window.
            deviceEditControl.SetDescriptionFocus();
        }

        private void InitializeComponent()
        {
            this.deviceEditControl = new DeviceEditControl();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.deviceEditControl.Location = new Point(0, 0);
            this.deviceEditControl.Size = new Size(460, 360);
            this.deviceEditControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(294, 368);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(375, 368);
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.ClientSize = new Size(460, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.Add(deviceEditControl);
            this.Controls.Add(okButton);
            this.Controls.Add(cancelButton);
            this.ResumeLayout(false);
        }
    }
}
