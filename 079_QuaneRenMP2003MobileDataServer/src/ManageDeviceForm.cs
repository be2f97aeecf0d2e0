/*
 * Runs a modal dialog that creates or edits a device connection setting, either a socket address
 * with a port or an IrDA connection string. AddDevice and ChangeDevice each build the form and
 * show it, hand back settings only when the dialog ends with OK, and dispose the form in every
 * case. The device-type combo box is filled from DeviceTypeEnum through a binding source. Its
 * selected index decides the parameter label, whether the port field shows, and which settings
 * class btnOk_Click builds.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using static QuaneRen.MP2003.MobileDataServer.Devices.IO.Device.DeviceClient;
using QuaneRen.MP2003.MobileDataServer.Proxy;


namespace QuaneRen.MP2003.MobileDataServer
{
	internal partial class ManageDeviceForm : Form
	{
		#region class DeviceTypeList : BindingList<DeviceTypeItem>
		/// <summary>
		/// Holds one item per DeviceTypeEnum value, in the order GetEnumValues returns them; the
		/// rest of the form treats index 0 as the socket type and index 1 as the IrDA type.
		/// </summary>
		class DeviceTypeList : BindingList<DeviceTypeItem>
		{
			public DeviceTypeList()
			{
				Type currentType = typeof (DeviceTypeEnum);
				Array enumValues = currentType.GetEnumValues();
				for (int e = 0; e < enumValues.Length; e++)
				{
					object currentEnumValue = enumValues.GetValue(e);
					this.Add(new DeviceTypeItem((int) currentEnumValue,
					                            Enum.GetName(currentType, currentEnumValue)));
				}
			}

			public void SetBinding(BindingSource bindSource)
			{
				bindSource.DataSource = this;
			}
		} 
		#endregion


		DeviceTypeList list;
		BaseDeviceSettings localSettongs;

		ManageDeviceForm()
		{
			InitializeComponent();

			list = new DeviceTypeList();
			list.SetBinding(bsDeviceName);
			cbxDeviceType.DisplayMember = "Value";
			cbxDeviceType.SelectedIndex = 0;
			// Setting index 0 may raise no event when binding has already selected the first item,
			// so the handler is called directly to set the label and port visibility.
			cbxDeviceType_SelectedIndexChanged(null, null);
		}

		internal static void AddDevice(IWin32Window owner, out BaseDeviceSettings settings)
		{
			ManageDeviceForm form = new ManageDeviceForm();
			try
			{
				// The out parameter is cleared first, so a cancelled dialog yields null.
				settings = null;
				form.Text = CultureStrings.AddDeviceCaption;
				if (form.ShowDialog(owner) == DialogResult.OK)
				{
					settings = form.localSettongs;
				}
			}
			finally
			{
				form.Dispose();
			}
		}

		internal static void ChangeDevice(IWin32Window owner, ref BaseDeviceSettings settings)
		{
			if (settings == null)
				throw new ArgumentNullException("settings");

			ManageDeviceForm form = new ManageDeviceForm();
			try
			{
				form.Text = CultureStrings.ChangeDeviceCaption;

				switch (settings.DeviceType)
				{
					case DeviceTypeEnum.eSocket:
						form.cbxDeviceType.SelectedIndex = 0;
						SocketDeviceSettings socketSettings = settings as SocketDeviceSettings;
						form.edtParameterString.Text = socketSettings.IPAddress;
						form.nudIPPort.Value = socketSettings.IPPort;
						break;

					case DeviceTypeEnum.eIrda:
						form.cbxDeviceType.SelectedIndex = 1;
						IrDADeviceSettings irdaSettings = settings as IrDADeviceSettings;
						form.edtParameterString.Text = irdaSettings.IrDAConnection;
						break;
				}
				form.chckbxLockDevice.Checked = settings.IsBlocked;
				// On OK, btnOk_Click replaces this with a newly built object, so the caller
				// receives a new instance rather than the edited original; on cancel the reference
				// stays as passed.
				form.localSettongs = settings;

				if (form.ShowDialog(owner) == DialogResult.OK)
					settings = form.localSettongs;
			}
			finally
			{
				form.Dispose();
			}
		}

		private void cbxDeviceType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Index -1 means nothing is selected, and the labels are then left as they are.
			if (cbxDeviceType.SelectedIndex == -1)
				return;

			switch (cbxDeviceType.SelectedIndex)
			{
				case 0:
					lblParameterString.Text = CultureStrings.IPAddress;
					lblIPPort.Visible = true;
					nudIPPort.Visible = true;
					break;

				case 1:
					lblParameterString.Text = CultureStrings.IrDAConnectionString;
					lblIPPort.Visible = false;
					nudIPPort.Visible = false;
					break;

				default:
					throw new NotImplementedException();
			}
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			// The text is trimmed before the check, so a value of only spaces counts as empty; the
			// port is checked only while it is visible, that is, for the socket type.
			if (string.IsNullOrEmpty(edtParameterString.Text.Trim()) ||
				(nudIPPort.Visible && nudIPPort.Value == 0))
			{
				MessageBox.Show(this, CultureStrings.SettingsIncorrect, CultureStrings.Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				// The OK button carries no DialogResult (Mono would close the dialog before this
				// handler runs): the form closes only where the handler sets OK at the end.
				this.DialogResult = DialogResult.None;
				return;
			}
			
			if (cbxDeviceType.SelectedIndex == 0 &&
				! QuaneRen.Globals.StringHelper.ValidateIP4(edtParameterString.Text.Trim()))
			{
				MessageBox.Show(this, CultureStrings.SettingsIncorrect, CultureStrings.Warning,
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.DialogResult = DialogResult.None;
				edtParameterString.SelectAll(); edtParameterString.Focus();
				return;
			}
				

			switch (cbxDeviceType.SelectedIndex)
			{
				case 0:
					SocketDeviceSettings socketSettings = new SocketDeviceSettings();
					socketSettings.IPAddress = edtParameterString.Text.Trim();
					// The numeric box limits the value to 2200–65535, so the int conversion cannot
					// overflow.
					socketSettings.IPPort = Convert.ToInt32(nudIPPort.Value);
					localSettongs = socketSettings;
					break;

				case 1:
					IrDADeviceSettings irdaSettings = new IrDADeviceSettings();
					irdaSettings.IrDAConnection = edtParameterString.Text.Trim();
					localSettongs = irdaSettings;
					break;

				default:
					throw new NotImplementedException();
			}
			
			// This is set after the switch so the blocked flag is kept for both device types.
			localSettongs.IsBlocked = chckbxLockDevice.Checked;
			this.DialogResult = DialogResult.OK;
		}
	}
}
