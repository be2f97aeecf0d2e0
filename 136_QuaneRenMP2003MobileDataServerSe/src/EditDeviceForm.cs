/*
 * Edits a tariffication device in a modal dialog: the driver, the user name, the port, and the
 * driver's parameters shown as a two-column grid. Changing the driver refills the port types, and
 * changing the port type refills the grid with that driver's default parameters, so selections
 * cascade through the two SelectedIndexChanged handlers. The form works on its own parameter
 * array. It writes that array, the name and the port into the TRDevice only when Accept passes all
 * checks. Grid rows and the array stay in the same order, which btnOk_Click relies on when it
 * reads values back by index.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using QuaneRen.Devices;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Устройство тарификации: драйвер из найденных, имя, порт (тип, номер, адрес) и параметры драйвера.
	/// Execute меняет устройство, только когда нажато "Принять" и форма не только для чтения.
	/// </summary>
	internal class EditDeviceForm : Form
	{
		private readonly ComboBox cbDriver = new ComboBox();
		private readonly TextBox tbUserName = new TextBox();
		private readonly ComboBox cbPortType = new ComboBox();
		private readonly NumericUpDown ctrPortNumber = new NumericUpDown();
		private readonly TextBox tbAddress = new TextBox();
		private readonly DataGridView dgParameters = new DataGridView();
		private readonly Button btnOk = new Button();
		private readonly Button btnCancel = new Button();

		private TRDevice device;
		/// <summary>
		/// This is the working set behind the grid: row i of dgParameters always shows
		/// parameters[i].
		/// </summary>
		private Parameter[] parameters = new Parameter[0];

		public EditDeviceForm()
		{
			this.Text = "Устройство тарификации";
			this.ClientSize = new Size(380, 330);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;

			AddRow("Драйвер", cbDriver, 10);
			AddRow("Название", tbUserName, 38);
			AddRow("Тип порта", cbPortType, 66);
			AddRow("Номер порта", ctrPortNumber, 94);
			AddRow("IP-адрес", tbAddress, 122);
			cbDriver.DropDownStyle = ComboBoxStyle.DropDownList;
			cbDriver.DisplayMember = "DeviceFriendlyName";
			cbPortType.DropDownStyle = ComboBoxStyle.DropDownList;
			// Minimum stays at the control's default of 0, so port numbers range from 0 to 65535.
			ctrPortNumber.Maximum = 65535;
			// A new driver selects its first port type, and that selection in turn loads the
			// driver's default parameters.
			cbDriver.SelectedIndexChanged += delegate { FillPortTypes(); };
			cbPortType.SelectedIndexChanged += delegate { FillParameters(); };

			dgParameters.Location = new Point(10, 152);
			dgParameters.Size = new Size(360, 130);
			dgParameters.AllowUserToAddRows = false;
			dgParameters.AllowUserToDeleteRows = false;
			dgParameters.RowHeadersVisible = false;
			dgParameters.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			dgParameters.Columns.Add("Description", "Параметр");
			dgParameters.Columns.Add("Value", "Значение");
			// Only the value column is editable, because descriptions come from the driver.
			dgParameters.Columns[0].ReadOnly = true;
			this.Controls.Add(dgParameters);

			btnOk.Text = "Принять";
			btnOk.Location = new Point(214, 295);
			btnOk.Click += new EventHandler(btnOk_Click);
			btnCancel.Text = "Отменить";
			btnCancel.Location = new Point(295, 295);
			btnCancel.DialogResult = DialogResult.Cancel;
			this.Controls.Add(btnOk);
			this.Controls.Add(btnCancel);
			this.AcceptButton = btnOk;
			this.CancelButton = btnCancel;
		}

		private void AddRow(string caption, Control control, int top)
		{
			Label label = new Label();
			label.Text = caption;
			label.Location = new Point(10, top + 3);
			label.AutoSize = true;
			control.Location = new Point(120, top);
			control.Width = 250;
			this.Controls.Add(label);
			this.Controls.Add(control);
		}

		/// <summary>
		/// Показывает устройство; true - устройство принято (и изменено). isNew - новое устройство: драйвер
		/// выбирается, у существующего он не меняется.
		/// </summary>
		public bool Execute(TRProfile profile, TRDevice device, bool isReadonly, bool isNew)
		{
			this.device = device;
			// Each listed driver is a fresh instance. Preselecting the device's driver by
			// DeviceName already fires FillPortTypes and FillParameters.
			foreach (ITarifficationDevice driver in TRProfile.GetDrivers())
			{
				cbDriver.Items.Add(driver);
				if (driver.DeviceName == device.DeviceName)
					cbDriver.SelectedItem = driver;
			}
			cbDriver.Enabled = isNew && !isReadonly;
			tbUserName.Text = device.DeviceUserName;
			// For a device that has a driver, the defaults left by the cascade are replaced.
			// Setting the port type can refill the grid with defaults, so the device's own
			// parameters must be copied in after it.
			if (device.Device != null)
			{
				cbPortType.SelectedItem = device.DevicePort.Type;
				// NumericUpDown throws when Value is outside 0-65535, so the stored number is
				// clamped first: -1 shows as 0 and 70000 as 65535.
				ctrPortNumber.Value = Math.Min(Math.Max(device.DevicePort.Number, 0), 65535);
				tbAddress.Text = device.DevicePort.IPAddress;
				// Working on a copy keeps the device's own Parameter objects untouched when the
				// dialog is cancelled or Accept fails partway through the grid.
				parameters = CopyParameters(device.DeviceParameters);
				ShowParameters();
			}
			tbUserName.ReadOnly = tbAddress.ReadOnly = dgParameters.ReadOnly = isReadonly;
			cbPortType.Enabled = ctrPortNumber.Enabled = btnOk.Enabled = !isReadonly;
			return ShowDialog() == DialogResult.OK && !isReadonly;
		}

		private ITarifficationDevice Driver
		{
			get { return cbDriver.SelectedItem as ITarifficationDevice; }
		}

		private void FillPortTypes()
		{
			cbPortType.Items.Clear();
			if (Driver == null)
				return;
			foreach (PortType portType in Driver.PortTypes)
				cbPortType.Items.Add(portType);
			if (cbPortType.Items.Count > 0)
				cbPortType.SelectedIndex = 0;
		}

		private void FillParameters()
		{
			if (Driver == null || !(cbPortType.SelectedItem is PortType))
				return;
			// A driver with no defaults for this port gives an empty grid rather than a null
			// array.
			parameters = Driver.GetDefaultParameters((PortType)cbPortType.SelectedItem) ?? new Parameter[0];
			ShowParameters();
		}

		private void ShowParameters()
		{
			dgParameters.Rows.Clear();
			foreach (Parameter parameter in parameters)
				dgParameters.Rows.Add(parameter.Description, TRProfile.GetValue(parameter));
		}

		private static Parameter[] CopyParameters(Parameter[] source)
		{
			// Each element is copied with Copy, so edits made through the grid do not reach the
			// source array.
			Parameter[] result = new Parameter[source.Length];
			for (int i = 0; i < source.Length; i++)
				result[i] = source[i].Copy();
			return result;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			try
			{
				if (Driver == null)
					throw new DeviceException(CultureStrings.DeviceDriverIsEmpty);
				if (tbUserName.Text.Trim().Length == 0)
					throw new DeviceException(CultureStrings.DeviceUserNameIsEmpty);
				// The selection is checked against the chosen driver. This also rejects an empty
				// selection when the driver offers no port types.
				if (!(cbPortType.SelectedItem is PortType) || !Driver.IsPortSupported((PortType)cbPortType.SelectedItem))
					throw new DeviceException(CultureStrings.UnknownPortType);
				// Values are read back by row index into the working array, and an empty cell
				// becomes an empty string. Non-numeric text for an integer parameter throws in
				// SetValue, and the device is still unchanged at that point because it is written
				// only below.
				for (int i = 0; i < parameters.Length; i++)
					TRProfile.SetValue(parameters[i], Convert.ToString(dgParameters.Rows[i].Cells[1].Value, CultureInfo.InvariantCulture));

				// The setter builds a new driver instance by creating every found driver, so it
				// runs only when the driver actually changed.
				if (device.DeviceName != Driver.DeviceName)
					device.DeviceName = Driver.DeviceName;
				device.DeviceUserName = tbUserName.Text.Trim();
				// The port is replaced as a whole from the three controls, with the address
				// trimmed.
				device.DevicePort = new Port((PortType)cbPortType.SelectedItem, (int)ctrPortNumber.Value, tbAddress.Text.Trim());
				device.DeviceParameters = parameters;
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception err)
			{
				MessageBox.Show(err.Message, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
