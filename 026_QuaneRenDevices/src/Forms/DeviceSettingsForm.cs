/*
 * A modal dialog for picking a device driver, its port and its parameters. Setting Devices binds
 * the drivers to deviceComboBox, and each change of selection loads that driver via CurrentDevice,
 * then resets CurrentPort to the driver's DefaultPort and CurrentParameters to a copy of its
 * Parameters, which parametersPanel shows. The CurrentPort setter shows the COM number box or the
 * Ethernet address and number boxes to match the port type. It reads CurrentDevice, so a device
 * must be set first. When the dialog closes with OK, the entered text is validated and written
 * back into a new Port.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.Devices;
using QuaneRen.Globals;

namespace QuaneRen.Devices.Forms
{
	/// <summary>
	/// Represents device setting form
	/// </summary>
	public partial class DeviceSettingsForm : Form
	{
		#region Properties

		public IDevice CurrentDevice
		{
			set
			{
				// A stored device that the list lacks (none chosen yet: null) leaves the one the list
				// shows loaded, so «Принять» keeps it; the callers log this and skip its port.
				if (value == null)
					throw new ArgumentNullException("value");
				// The field is stored before SelectedValue changes, so the SelectedValueChanged
				// handler finds matching names and does not reset the port and parameters to the
				// driver's defaults.
				this._currentDevice = value;
				this.deviceComboBox.SelectedValue = value.DeviceName;
				this.portTypeComboBox.DataSource = value.PortTypes;
			}

			get
			{
				return this._currentDevice;
			}
		}

		public List<IDevice> Devices
		{
			set
			{
				this._devices = value;
				// An IDevice[], so that Mono binds DisplayMember and ValueMember to IDevice's members:
				// over a List it takes the first driver's class, and another class's driver throws.
				this.deviceComboBox.DataSource = value.ToArray();
			}

			get
			{
				return this._devices;
			}
		}

		public List<Parameter> CurrentParameters
		{
			set
			{
				this._currentParameters = value;
				this.parametersPanel.Parameters = value.ToArray();
			}

			get
			{
				return this._currentParameters;
			}
		}
		public Port CurrentPort
		{
			set
			{
				// A driver without port types ignores the given port, keeps its DefaultPort and
				// hides and clears every port field.
				if (this.CurrentDevice.PortTypes.Length == 0)
				{
					this._currentPort = this.CurrentDevice.DefaultPort;
				    this.portNumberLabel.Visible = false;
					this.portNumberTextBox.Visible = false;
					this.portNumberTextBox.Text = string.Empty;
					this.portAddressLabel.Visible = false;
					this.portAddressSeparatorLabel.Visible = false;
					this.portAddressNumberTextBox.Visible = false;
					this.portAddressTextBox.Visible = false;
					this.portAddressNumberTextBox.Text = string.Empty;
					this.portAddressTextBox.Text = string.Empty;
					return;
				}

				// The field is stored before the combo box is synced. The SelectedIndexChanged
				// handler then sees matching types and does not swap in a blank Port of the same
				// type.
				this._currentPort = value;

				if ((PortType)this.portTypeComboBox.SelectedItem != value.Type)
				{
                    this.portTypeComboBox.SelectedItem = value.Type;
				}
				switch (value.Type)
				{
					case PortType.Com:
						this.portNumberLabel.Visible = true;
						this.portNumberTextBox.Visible = true;
						this.portNumberTextBox.Text = value.Number.ToString();
						this.portAddressLabel.Visible = false;
						this.portAddressSeparatorLabel.Visible = false;
						this.portAddressNumberTextBox.Visible = false;
						this.portAddressTextBox.Visible = false;
						this.portAddressNumberTextBox.Text = string.Empty;
						this.portAddressTextBox.Text = string.Empty;
						break;
					case PortType.Ethernet:
						this.portNumberLabel.Visible = false;
						this.portNumberTextBox.Visible = false;
						this.portNumberTextBox.Text = string.Empty;
						this.portAddressLabel.Visible = true;
						this.portAddressSeparatorLabel.Visible = true;
						this.portAddressNumberTextBox.Visible = true;
						this.portAddressTextBox.Visible = true;
						this.portAddressNumberTextBox.Text = value.Number.ToString();
						this.portAddressTextBox.Text = value.IPAddress;
						break;
					case PortType.CashDesk:
					case PortType.Virtual:
					case PortType.Keyboard:
					case PortType.Usb:
						this.portNumberLabel.Visible = false;
						this.portNumberTextBox.Visible = false;
						this.portNumberTextBox.Text = string.Empty;
						this.portAddressLabel.Visible = false;
                        this.portAddressSeparatorLabel.Visible = false;
						this.portAddressNumberTextBox.Visible = false;
						this.portAddressTextBox.Visible = false;
						this.portAddressNumberTextBox.Text = string.Empty;
						this.portAddressTextBox.Text = string.Empty;
						break;
					// Any other type leaves the fields as the previous port left them.
					default:
						break;
				}
			}

			get
			{
				return this._currentPort;
			}
		}

		#endregion Properties
		#region Constructors

		public DeviceSettingsForm()
		{
			InitializeComponent();
		}

		#endregion Constructors
		#region Methods

		private bool ValidateSettings()
		{
			// The trimmed text is written back into the boxes, so FormClosing parses and stores
			// exactly the text checked here. For example, " 3 " becomes "3" and passes, while "0"
			// or "-5" is rejected. The first failed check shows its warning and stops further
			// checks.
			this.portNumberTextBox.Text = this.portNumberTextBox.Text.Trim();
			this.portAddressNumberTextBox.Text = this.portAddressNumberTextBox.Text.Trim();
			this.portAddressTextBox.Text = this.portAddressTextBox.Text.Trim();

			if (this.deviceComboBox.SelectedItem == null)
			{
				MPMessage.ShowWarning(CultureStrings.DeviceNotSelected);
				return false;
			}

			if (this.CurrentDevice.PortTypes.Length != 0)
			{
				if (this.portTypeComboBox.SelectedItem == null)
				{
					MPMessage.ShowWarning(CultureStrings.PortNotSelected);
					return false;
				}

				int num;

				if ((this._currentPort.Type == PortType.Ethernet)
					&& ((!int.TryParse(this.portAddressNumberTextBox.Text, out num)) || (num <= 0)))
				{
					MPMessage.YesNoWarning(CultureStrings.InvalidDevicePortNum);
					return false;
				}

				if ((this._currentPort.Type == PortType.Com)
					&& ((!int.TryParse(this.portNumberTextBox.Text, out num)) || (num <= 0)))
				{
					MPMessage.YesNoWarning(CultureStrings.InvalidDevicePortNum);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Stores port settings to _currentPort member
		/// </summary>
		private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.DialogResult != DialogResult.OK)
			{
				return;
			}

			// Cancelling the close keeps the dialog open with the user's input, so it can be
			// corrected.
			if (!this.ValidateSettings())
			{
				e.Cancel = true;
				return;
			}

			if (this.CurrentDevice.PortTypes.Length != 0)
			{
				// Both start from the current port, so any type other than Com and Ethernet keeps
				// its stored number and address. Com takes only the number from the text, and
				// Ethernet takes both the number and the address.
				int num = this._currentPort.Number;
				string addr = this._currentPort.IPAddress;

				switch (this._currentPort.Type)
				{
					case PortType.Com:
						num = int.Parse(this.portNumberTextBox.Text);
						break;
					case PortType.Ethernet:
						num = int.Parse(this.portAddressNumberTextBox.Text);
						addr = this.portAddressTextBox.Text;
						break;
					case PortType.CashDesk:
						break;
					case PortType.Usb:
						break;
				}

				this._currentPort = new Port(this._currentPort.Type, num, addr);
			}
		}

		#endregion Methods
		private void deviceComboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			// The handler acts only when the driver's name changes. Reselecting the same driver,
			// or the selection made by the CurrentDevice setter, keeps the edited port and
			// parameters.
			if(((IDevice)this.deviceComboBox.SelectedItem).DeviceName != CurrentDevice?.DeviceName)
			{
				this.CurrentDevice = (IDevice)this.deviceComboBox.SelectedItem;
				// This runs after the device is set, because binding the port types can already
				// swap in a port of the first listed type. DefaultPort then replaces it.
				this.CurrentPort = CurrentDevice.DefaultPort;
				CurrentParameters = new List<Parameter>(this.CurrentDevice.Parameters);
			}
		}

		private void portTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.portTypeComboBox.SelectedItem != null
				&& (PortType)this.portTypeComboBox.SelectedItem != this.CurrentPort.Type)
			{
				// The new port carries only its type. The CurrentPort setter then shows the fields
				// for that type.
				CurrentPort = new Port((PortType)this.portTypeComboBox.SelectedItem);
			}
		}
	}
}
