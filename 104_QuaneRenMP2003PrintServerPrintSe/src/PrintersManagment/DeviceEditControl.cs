/*
 * Edits the settings of one printer Device in a WinForms user control. Assigning Device stores a
 * cloned reference copy. If the driver did not load, it shows a panel with the driver identifier.
 * Otherwise it binds the description, type name, port number and port address boxes through one
 * shared BindingSource and builds the port combo box, whose selection decides which port field and
 * which parameters are shown. After each completed binding the device is compared with the
 * reference copy, and any difference raises OnSelectedDeviceChanged. The description is checked
 * for uniqueness against DeviceList when it is validated, and Escape in a text box rolls back a
 * rejected description or reloads fields that show an error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.DeviceSupport.Entities;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.PrintersManagment
{
    /// <summary>
    /// The owner sets DeviceList and ReadOnly as needed, assigns Device and listens to the two
    /// events. The handlers below work on the device field set by the Device setter.
    /// </summary>
    internal class DeviceEditControl : UserControl
    {
        private Device device;

        /// <summary>
        /// Cloned from the device when Device is assigned and compared in
        /// bindingSource_BindingComplete. It is not refreshed on edits, so once the device differs,
        /// every later binding completion raises the change event.
        /// </summary>
        private Device etalonDevice; // для сравнения

        /// <summary>
        /// Holds the port types in the same order as the combo box items, so a combo index maps
        /// directly to a PortType.
        /// </summary>
        private List<PortType> portTypes;

        /// <summary>
        /// The four text bindings are added only once. The same BindingSource is reused, and adding
        /// a second Text binding to a control throws, so later devices only replace
        /// bindingSource.DataSource.
        /// </summary>
        private bool wasBinded;

        /// <summary>
        /// Set by the first Escape on a description with a duplicate error. A second Escape while
        /// it is set lets the key pass on. Validating clears it when the check is enabled.
        /// </summary>
        private bool needToClose;

        private bool readOnlyFlag;

        /// <summary>
        /// When false, the next description validation skips the uniqueness check once and then
        /// turns it back on.
        /// </summary>
        private bool needToCheckDewscription = true;

        /// <summary>
        /// Список, по которому надо проверять уникальность Device.Description
        /// </summary>
        private IEnumerable<Device> deviceList;


        public DeviceEditControl()
        {
            InitializeComponent();
            bool inDesigner = DesignMode;
        }


        /// <summary>
        /// Переводит фокус ввода на поле редактирования имени принтера
        /// </summary>
        public void SetDescriptionFocus()
        {           
            descriptionTextBox.Focus();
        }

        #region Events

        /// <summary>
        /// Private backing delegate. The public event below only adds and removes handlers on it.
        /// </summary>
        private event EventHandler<DeviceListEventArgs> onSelectedDeviceChanged;

        private event EventHandler<DeviceListEventArgs> onVirtualDeviceInfoNeeded;

        /// <summary>
        /// Событие, сопровождающее изменение свойств устройства
        /// </summary>
        public event EventHandler<DeviceListEventArgs> OnSelectedDeviceChanged
        {
            add { onSelectedDeviceChanged += value; }
            remove { onSelectedDeviceChanged -= value; }
        }

        /// <summary>
        /// Событие, запрашивающее обновление информации о виртуальном принтере
        /// </summary>
        public event EventHandler<DeviceListEventArgs> OnVirtualDeviceInfoNeeded
        {
            add { onVirtualDeviceInfoNeeded += value; }
            remove { onVirtualDeviceInfoNeeded -= value; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Устройство, со свойствами которого производится работа. В случае установки значения null, редактирование
        /// свойств становится недоступным
        /// </summary>
        public Device Device
        {
            get
            {
                return device;
            }

            set
            {
                device = value;
                if (device != null)
                {
                    // Device must be a StoredDevice, because the cast throws otherwise. The clone
                    // becomes the baseline for change detection.
                    etalonDevice = (Device)((StoredDevice)device).Clone();
                    ResetBinding();
                }
                else
                {
                    // With no device, both panels are hidden and the parameter editor is emptied,
                    // so nothing is left to edit.
                    etalonDevice = null;
                    loadedDevicePanel.Visible = false;
                    notLoadedDevicePanel.Visible = false;
                    parametersPanel.Parameters = new Parameter[0];
                }
            }
        }

        /// <summary>
        /// Показывает/устанавливает доступность редактирования свойств устройства
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnlyFlag; }

            set
            {                
                readOnlyFlag = value;
                // Control properties are pushed only at run time; in the designer only the flag is
                // stored. ResetBinding also reads this flag when it enables the port combo box.
                if (!this.DesignMode)
                {
                    descriptionTextBox.ReadOnly = value;
                    portNumberTextBox.ReadOnly = value;
                    portAddressTextBox.ReadOnly = value;
                    portTypeComboBox.Enabled = !value;
                    parametersPanel.IsReadonly = value;
                }                
            }
        }

        /// <summary>
        /// Список, по которому надо проверять уникальность Device.Description
        /// </summary>
        public IEnumerable<Device> DeviceList
        {
            get { return deviceList; }
            set { deviceList = value; }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Настраивает привязку свойств устройства к соответсвующим контролам
        /// </summary>
        private void ResetBinding()
        {
            // A device whose driver did not load can only show its driver identifier. Bindings and
            // the port list are left untouched.
            if (!device.WasDriverLoaded)
            {
                loadedDevicePanel.Visible = false;
                notLoadedDevicePanel.Visible = true;
                driverGuidTextBox.Text = ((StoredDevice)device).Guid;

                return;
            }

            loadedDevicePanel.Visible = true;
            notLoadedDevicePanel.Visible = false;

            // связывание
            bindingSource.DataSource = device;
            // The existing bindings point at bindingSource, so swapping its DataSource above is
            // enough for every later device.
            if (!wasBinded)
            {
                descriptionTextBox.DataBindings.Add(new Binding("Text", bindingSource, "Description", true));
                deviceNameTextBox.DataBindings.Add(new Binding("Text", bindingSource, "FriendlyName", true));
                portNumberTextBox.DataBindings.Add(new Binding("Text", bindingSource, "PortNumber", true));
                portAddressTextBox.DataBindings.Add(new Binding("Text", bindingSource, "PortAddress", true));

                wasBinded = true;
            }

            // формируем комбобокс
            portTypes = new List<PortType>(device.SupportedPorts);
            portTypeComboBox.Items.Clear();

            foreach (PortType port in portTypes)
            {
                portTypeComboBox.Items.Add(port.ToString());
            }

            // если в комбобоксе отсутствуют порты, то заблокируем его
            portTypeComboBox.SelectedIndex = portTypes.IndexOf(((StoredDevice)device).PortType);
            // Enabled only when there is at least one port and the control is not read-only.
            portTypeComboBox.Enabled = portTypeComboBox.Items.Count > 0 && !readOnlyFlag;
            portNumberLabel.Visible = portTypeComboBox.Items.Count > 0;
            portNumberTextBox.Visible = portTypeComboBox.Items.Count > 0;
            portAddressLabel.Visible = portTypeComboBox.Items.Count > 0;
            portAddressTextBox.Visible = portTypeComboBox.Items.Count > 0;
            if (portTypeComboBox.SelectedIndex >= 0)
            {
                // Called directly so the port fields and the parameter set match the selected port
                // before visibility is computed below.
                portTypeComboBox_SelectedIndexChanged(this, EventArgs.Empty);
            }
            else
            {
                // No selection means no parameters, which hides the parameters group below.
                parametersPanel.Parameters = new Parameter[0];
            }

            // проверка существования параметров у устройства
            parametersPanel.Visible = parametersPanel.Parameters.Length > 0;
            // This runs after the port handler above, so visibility here follows the parameters
            // the panel holds for the selected port.
            parametersGroupBox.Visible = parametersPanel.Parameters.Length > 0;

            // Pushes the new device's values into the bound controls; false keeps the existing
            // binding schema.
            bindingSource.ResetBindings(false);
        }

        #endregion

        #region Private event handlers

        /// <summary>
        /// При изменении типа порта настраивает видимость полей и набор параметров
        /// </summary>
        private void portTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This can fire while the designer fills the combo box, after Device is set to null,
            // or with no port selected.
            if (device == null || portTypeComboBox.SelectedIndex < 0)
            {
                return;
            }

			// The index is valid here because portTypes mirrors the combo items. The chosen port
			// is written straight back to the device.
			PortType selectedPort = portTypes[portTypeComboBox.SelectedIndex];
            ((StoredDevice)device).PortType = selectedPort;
            // The port number and address boxes share one position, so at most one of them is
            // visible: the number for LPT, COM and USB, the address for NetTCP, and neither for
            // other types.
            switch (selectedPort)
            {
				case PortType.LPT:
				case PortType.COM:
				case PortType.USB:
                    portNumberLabel.Visible = true;
                    portNumberTextBox.Visible = true;
                    portAddressLabel.Visible = false;
                    portAddressTextBox.Visible = false;
                    break;

				default:
                    portNumberLabel.Visible = false;
                    portNumberTextBox.Visible = false;
                    portAddressLabel.Visible = false;
                    portAddressTextBox.Visible = false;
                    break;

				case PortType.NetTCP:
                    portNumberLabel.Visible = false;
                    portNumberTextBox.Visible = false;
                    portAddressLabel.Visible = true;
                    portAddressTextBox.Visible = true;
                    break;
            }

			// ParametersByPortTypes maps a port type to the keys of the parameters it needs, and
			// each key is resolved through device.Parameters. Example: if NetTCP maps to keys [3,
			// 5], only those two parameters are shown.
			if( device.ParametersByPortTypes.ContainsKey( selectedPort ) )
			{
				List<int> requiredParametersKeys = device.ParametersByPortTypes[ selectedPort ];
				List<Parameter> requiredParameters = new List<Parameter>( requiredParametersKeys.Count );
				foreach( int key in requiredParametersKeys )
				{
					requiredParameters.Add( device.Parameters.FindByKey( key ) );
				}
				// If the panel rejects the set, it is emptied and the error is shown to the user.
				try
				{
					parametersPanel.Parameters = requiredParameters.ToArray();
				}
				catch( Exception ex )
				{
					parametersPanel.Parameters = new Parameter[ 0 ];
					MPMessage.ShowErrorEx( CultureStrings.UnableToSetParameters, ex );
				}
			}
			else
			{
				parametersPanel.Parameters = new Parameter[ 0 ];
			}
			// The group and the panel are hidden together when the port has no parameters.
			parametersGroupBox.Visible = parametersPanel.Parameters.Length > 0;
			parametersPanel.Visible = parametersPanel.Parameters.Length > 0;
        }

        private void DeviceEditControl_Load(object sender, EventArgs e)
        {
            bool inDesigner = DesignMode;
            LicenseUsageMode useType = LicenseManager.UsageMode;
        }

        /// <summary>
        /// Shared PreviewKeyDown handler for the four text boxes; it acts only on Escape. Setting
        /// IsInputKey to true keeps Escape inside the text box as an input key instead of letting
        /// it act as a dialog key.
        /// </summary>
        private void ResetBinding( object sender, PreviewKeyDownEventArgs e )
        {
            if( e.KeyCode == Keys.Escape )
            {
                // A non-empty description error means Validating rejected a duplicate. The device
                // description is then put back to the value captured in oldDescription.
                if( sender == descriptionTextBox && descriptionErrorProvider.GetError( descriptionTextBox ) != string.Empty )
                {
                    ( (StoredDevice)device ).Description = oldDescription;
                    descriptionErrorProvider.SetError( descriptionTextBox, string.Empty );
                    bindingSource.ResetBindings( false );
                    if( ( (StoredDevice)device ).Description != oldDescription ) // есть изменения?
                    {
                        needToCheckDewscription = false; // возврат к старому описанию следует поддержать
                    }
                    else
                    {
                        // The first Escape on an unchanged description sets needToClose and is
                        // kept as input. A second Escape leaves IsInputKey false, so the key goes
                        // on to the form.
                        if( needToClose ) // второе нажатие esc - выходить
                        {
                            needToCheckDewscription = false; // возврат к старому описанию следует поддержать
                            e.IsInputKey = false;
                            return; // покидаем метод, чтобы не сбросить второй раз биндинг
                        }
                        else
                        {
                            needToClose = true;
                        }
                    }
                    // не забываем поднять событие
                    e.IsInputKey = true;
                    // Listeners are told about the restored description.
                    if( onSelectedDeviceChanged != null )
                    {
                        onSelectedDeviceChanged( this, new DeviceListEventArgs( device ) );
                    }
                }
                // errorProvider follows bindingSource, so an error on this field comes from the
                // bound device. The fields are reloaded from the device and the Escape is
                // consumed.
                if( errorProvider.GetError( (Control)sender ) != string.Empty )
                {
                    bindingSource.ResetBindings( false );
                    e.IsInputKey = true;
                }
                // When Escape passes on, the uniqueness check is skipped in the next validation,
                // so the duplicate warning does not cancel leaving the box.
                if( !e.IsInputKey )
                {
                    needToCheckDewscription = false; //возврат к старому описанию не следует поддерживать
                }
            }
        }

        /// <summary>
        /// Runs after each push or pull through bindingSource. The event is raised only when the
        /// device content differs from the snapshot taken at assignment.
        /// </summary>
        private void bindingSource_BindingComplete(object sender, BindingCompleteEventArgs e)
        {
            if (!etalonDevice.EqualsByContent(device))
            {
                if (onSelectedDeviceChanged != null)
                {
                    onSelectedDeviceChanged(this, new DeviceListEventArgs(device));
                }
            }
        }

        /// <summary>
        /// Проверяем, есть ли уже такое устройство по данному описанию в списке
        /// </summary>
        private string oldDescription;
        /// <summary>
        /// Rejects a description that another entry in DeviceList already uses: the warning is
        /// shown, e.Cancel keeps focus in the box, and the error icon marks it.
        /// </summary>
        private void descriptionTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Captured before the new text is compared, so the Escape handler can restore it.
            oldDescription = device != null ? ((StoredDevice)device).Description : string.Empty;

            string newDescription = this.descriptionTextBox.Text;
            if (needToCheckDewscription && device != null)
            {
                needToClose = false;
                if (deviceList != null)
                {
                    foreach (Device item in deviceList)
                    {
                        // The edited device itself is skipped via Equals, so keeping its own name
                        // passes.
                        if (!device.Equals(item))
                        {
                            // Plain string equality, so the match is case-sensitive. With another
                            // device named "Kitchen", typing "Kitchen" is rejected while "kitchen"
                            // passes.
                            if (newDescription == ((StoredDevice)item).Description)
                            {
                                MPMessage.ShowWarning(CultureStrings.DeviceNameAlreadyExists);
                                e.Cancel = true;
                                descriptionErrorProvider.SetError(descriptionTextBox, CultureStrings.DeviceNameAlreadyExists);

                                return;
                            }
                        }
                    }
                }
                // Reached when there is no duplicate or no DeviceList at all; it clears any
                // earlier error icon.
                descriptionErrorProvider.SetError(this.descriptionTextBox, string.Empty);
            }
            else
            {
                // Turns back on the check that the Escape handler skipped once.
                needToCheckDewscription = true;
            }
        }

        /// <summary>
        /// Запросить обновление информации о виртуальном принтере
        /// </summary>
        private void virtualDevicePicturBox_Click(object sender, EventArgs e)
        {
			// Raises the request with the current device, which is null when no device is
			// assigned.
			if (onVirtualDeviceInfoNeeded != null)
			{
                onVirtualDeviceInfoNeeded(this, new DeviceListEventArgs(device));
			}
        }
        #endregion

        #region Designer
        /// <summary>
        /// Disposes the container that holds the binding source, both error providers and the
        /// parameters panel.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Panel loadedDevicePanel;
        private System.Windows.Forms.GroupBox parametersGroupBox;
        private ParametersPanel parametersPanel;
        private System.Windows.Forms.Label portNumberLabel;
        private System.Windows.Forms.TextBox portNumberTextBox;
        private System.Windows.Forms.TextBox deviceNameTextBox;
        private System.Windows.Forms.Label deviceNameLabel;
        private System.Windows.Forms.TextBox portAddressTextBox;
        private System.Windows.Forms.Label portAddressLabel;
        private System.Windows.Forms.ComboBox portTypeComboBox;
        private System.Windows.Forms.Label portTypeLabel;
        private System.Windows.Forms.TextBox descriptionTextBox;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.Panel notLoadedDevicePanel;
        private System.Windows.Forms.TextBox driverGuidTextBox;
        private System.Windows.Forms.Label driverGuidLabel;
        private System.Windows.Forms.Label unableToLoadDriverLabel;
        private System.Windows.Forms.ErrorProvider descriptionErrorProvider;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds two overlapping panels at the same origin and size, and Device and ResetBinding
        /// decide which one is visible. Escape handling is attached to PreviewKeyDown of the four
        /// text boxes, and the uniqueness check to Validating of the description box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindingSource = new System.Windows.Forms.BindingSource( this.components );
            this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
            this.loadedDevicePanel = new System.Windows.Forms.Panel();
            this.parametersGroupBox = new System.Windows.Forms.GroupBox();
            this.parametersPanel = new QuaneRen.Globals.Forms.ParametersPanel( this.components );
            this.portNumberLabel = new System.Windows.Forms.Label();
            this.portNumberTextBox = new System.Windows.Forms.TextBox();
            this.deviceNameTextBox = new System.Windows.Forms.TextBox();
            this.deviceNameLabel = new System.Windows.Forms.Label();
            this.portAddressTextBox = new System.Windows.Forms.TextBox();
            this.portAddressLabel = new System.Windows.Forms.Label();
            this.portTypeComboBox = new System.Windows.Forms.ComboBox();
            this.portTypeLabel = new System.Windows.Forms.Label();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.notLoadedDevicePanel = new System.Windows.Forms.Panel();
            this.driverGuidTextBox = new System.Windows.Forms.TextBox();
            this.driverGuidLabel = new System.Windows.Forms.Label();
            this.unableToLoadDriverLabel = new System.Windows.Forms.Label();
            this.descriptionErrorProvider = new System.Windows.Forms.ErrorProvider( this.components );
            ( (System.ComponentModel.ISupportInitialize)( this.bindingSource ) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).BeginInit();
            this.loadedDevicePanel.SuspendLayout();
            this.parametersGroupBox.SuspendLayout();
            this.notLoadedDevicePanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.descriptionErrorProvider ) ).BeginInit();
            this.SuspendLayout();
            // 
            // bindingSource
            // 
            this.bindingSource.BindingComplete += new System.Windows.Forms.BindingCompleteEventHandler( this.bindingSource_BindingComplete );
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.DataSource = this.bindingSource;
            // 
            // loadedDevicePanel
            // 
            this.loadedDevicePanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.loadedDevicePanel.Controls.Add( this.parametersGroupBox );
            this.loadedDevicePanel.Controls.Add( this.portNumberLabel );
            this.loadedDevicePanel.Controls.Add( this.portNumberTextBox );
            this.loadedDevicePanel.Controls.Add( this.deviceNameTextBox );
            this.loadedDevicePanel.Controls.Add( this.deviceNameLabel );
            this.loadedDevicePanel.Controls.Add( this.portAddressTextBox );
            this.loadedDevicePanel.Controls.Add( this.portAddressLabel );
            this.loadedDevicePanel.Controls.Add( this.portTypeComboBox );
            this.loadedDevicePanel.Controls.Add( this.portTypeLabel );
            this.loadedDevicePanel.Controls.Add( this.descriptionTextBox );
            this.loadedDevicePanel.Controls.Add( this.descriptionLabel );
            this.loadedDevicePanel.Location = new System.Drawing.Point( 0, 0 );
            this.loadedDevicePanel.Name = "loadedDevicePanel";
            this.loadedDevicePanel.Size = new System.Drawing.Size( 383, 404 );
            this.loadedDevicePanel.TabIndex = 0;
            // 
            // parametersGroupBox
            // 
            this.parametersGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.parametersGroupBox.Controls.Add( this.parametersPanel );
            this.parametersGroupBox.Location = new System.Drawing.Point( 3, 108 );
            this.parametersGroupBox.Name = "parametersGroupBox";
            this.parametersGroupBox.Size = new System.Drawing.Size( 376, 293 );
            this.parametersGroupBox.TabIndex = 12;
            this.parametersGroupBox.TabStop = false;
            this.parametersGroupBox.Text = "Параметры";
            // 
            // parametersPanel
            // 
            this.parametersPanel.AutoScroll = true;
            this.parametersPanel.ContlolBorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.parametersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersPanel.InputLeght = 110;
            this.parametersPanel.IsReadonly = false;
            this.parametersPanel.Location = new System.Drawing.Point( 3, 16 );
            this.parametersPanel.Name = "parametersPanel";
            this.parametersPanel.Parameters = new QuaneRen.Globals.Parameter[ 0 ];
            this.parametersPanel.Size = new System.Drawing.Size( 370, 274 );
            this.parametersPanel.TabIndex = 0;
            // 
            // portNumberLabel
            // 
            this.portNumberLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.portNumberLabel.Location = new System.Drawing.Point( 3, 83 );
            this.portNumberLabel.Name = "portNumberLabel";
            this.portNumberLabel.Size = new System.Drawing.Size( 161, 16 );
            this.portNumberLabel.TabIndex = 6;
            this.portNumberLabel.Text = "Номер порта:";
            this.portNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.portNumberLabel.Visible = false;
            // 
            // portNumberTextBox
            // 
            this.portNumberTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.portNumberTextBox.Location = new System.Drawing.Point( 170, 82 );
            this.portNumberTextBox.Name = "portNumberTextBox";
            this.portNumberTextBox.Size = new System.Drawing.Size( 195, 20 );
            this.portNumberTextBox.TabIndex = 8;
            this.portNumberTextBox.Visible = false;
            this.portNumberTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler( this.ResetBinding );
            // 
            // deviceNameTextBox
            // 
            this.deviceNameTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.deviceNameTextBox.Location = new System.Drawing.Point( 170, 3 );
            this.deviceNameTextBox.Name = "deviceNameTextBox";
            this.deviceNameTextBox.ReadOnly = true;
            this.deviceNameTextBox.Size = new System.Drawing.Size( 195, 20 );
            this.deviceNameTextBox.TabIndex = 1;
            this.deviceNameTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler( this.ResetBinding );
            // 
            // deviceNameLabel
            // 
            this.deviceNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deviceNameLabel.Location = new System.Drawing.Point( 3, 4 );
            this.deviceNameLabel.Name = "deviceNameLabel";
            this.deviceNameLabel.Size = new System.Drawing.Size( 161, 16 );
            this.deviceNameLabel.TabIndex = 0;
            this.deviceNameLabel.Text = "Тип устройства:";
            this.deviceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // portAddressTextBox
            // 
            this.portAddressTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.portAddressTextBox.Location = new System.Drawing.Point( 170, 82 );
            this.portAddressTextBox.Name = "portAddressTextBox";
            this.portAddressTextBox.Size = new System.Drawing.Size( 195, 20 );
            this.portAddressTextBox.TabIndex = 9;
            this.portAddressTextBox.Visible = false;
            this.portAddressTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler( this.ResetBinding );
            // 
            // portAddressLabel
            // 
            this.portAddressLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.portAddressLabel.Location = new System.Drawing.Point( 3, 83 );
            this.portAddressLabel.Name = "portAddressLabel";
            this.portAddressLabel.Size = new System.Drawing.Size( 161, 16 );
            this.portAddressLabel.TabIndex = 7;
            this.portAddressLabel.Text = "Адрес порта:";
            this.portAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.portAddressLabel.Visible = false;
            // 
            // portTypeComboBox
            // 
            this.portTypeComboBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.portTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.portTypeComboBox.FormattingEnabled = true;
            this.portTypeComboBox.Location = new System.Drawing.Point( 170, 55 );
            this.portTypeComboBox.Name = "portTypeComboBox";
            this.portTypeComboBox.Size = new System.Drawing.Size( 195, 21 );
            this.portTypeComboBox.TabIndex = 5;
            this.portTypeComboBox.SelectedIndexChanged += new System.EventHandler( this.portTypeComboBox_SelectedIndexChanged );
            // 
            // portTypeLabel
            // 
            this.portTypeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.portTypeLabel.Location = new System.Drawing.Point( 3, 56 );
            this.portTypeLabel.Name = "portTypeLabel";
            this.portTypeLabel.Size = new System.Drawing.Size( 161, 16 );
            this.portTypeLabel.TabIndex = 4;
            this.portTypeLabel.Text = "Тип порта:";
            this.portTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // descriptionTextBox
            // 
            this.descriptionTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.descriptionTextBox.Location = new System.Drawing.Point( 170, 29 );
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.Size = new System.Drawing.Size( 195, 20 );
            this.descriptionTextBox.TabIndex = 3;
            this.descriptionTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler( this.ResetBinding );
            this.descriptionTextBox.Validating += new System.ComponentModel.CancelEventHandler( this.descriptionTextBox_Validating );
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.descriptionLabel.Location = new System.Drawing.Point( 3, 30 );
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size( 161, 16 );
            this.descriptionLabel.TabIndex = 2;
            this.descriptionLabel.Text = "Название устройства:";
            this.descriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // notLoadedDevicePanel
            // 
            this.notLoadedDevicePanel.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.notLoadedDevicePanel.Controls.Add( this.driverGuidTextBox );
            this.notLoadedDevicePanel.Controls.Add( this.driverGuidLabel );
            this.notLoadedDevicePanel.Controls.Add( this.unableToLoadDriverLabel );
            this.notLoadedDevicePanel.Location = new System.Drawing.Point( 0, 0 );
            this.notLoadedDevicePanel.Name = "notLoadedDevicePanel";
            this.notLoadedDevicePanel.Size = new System.Drawing.Size( 383, 404 );
            this.notLoadedDevicePanel.TabIndex = 1;
            // 
            // driverGuidTextBox
            // 
            this.driverGuidTextBox.Location = new System.Drawing.Point( 28, 79 );
            this.driverGuidTextBox.Name = "driverGuidTextBox";
            this.driverGuidTextBox.ReadOnly = true;
            this.driverGuidTextBox.Size = new System.Drawing.Size( 251, 20 );
            this.driverGuidTextBox.TabIndex = 2;
            this.driverGuidTextBox.Text = "{9EC4595D-AAEA-47c2-B765-EE932A872EBA}";
            // 
            // driverGuidLabel
            // 
            this.driverGuidLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.driverGuidLabel.Location = new System.Drawing.Point( 3, 60 );
            this.driverGuidLabel.Name = "driverGuidLabel";
            this.driverGuidLabel.Size = new System.Drawing.Size( 161, 16 );
            this.driverGuidLabel.TabIndex = 1;
            this.driverGuidLabel.Text = "Идентификатор драйвера:";
            this.driverGuidLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // unableToLoadDriverLabel
            // 
            this.unableToLoadDriverLabel.AutoSize = true;
            this.unableToLoadDriverLabel.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte)( 204 ) ) );
            this.unableToLoadDriverLabel.Location = new System.Drawing.Point( 12, 32 );
            this.unableToLoadDriverLabel.Name = "unableToLoadDriverLabel";
            this.unableToLoadDriverLabel.Size = new System.Drawing.Size( 255, 13 );
            this.unableToLoadDriverLabel.TabIndex = 0;
            this.unableToLoadDriverLabel.Text = "Не удалось загрузить драйвер принтера!";
            // 
            // descriptionErrorProvider
            // 
            this.descriptionErrorProvider.ContainerControl = this;
            // 
            // DeviceEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.notLoadedDevicePanel );
            this.Controls.Add( this.loadedDevicePanel );
            this.Name = "DeviceEditControl";
            this.Size = new System.Drawing.Size( 383, 404 );
            this.Load += new System.EventHandler( this.DeviceEditControl_Load );
            ( (System.ComponentModel.ISupportInitialize)( this.bindingSource ) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)( this.errorProvider ) ).EndInit();
            this.loadedDevicePanel.ResumeLayout( false );
            this.loadedDevicePanel.PerformLayout();
            this.parametersGroupBox.ResumeLayout( false );
            this.notLoadedDevicePanel.ResumeLayout( false );
            this.notLoadedDevicePanel.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.descriptionErrorProvider ) ).EndInit();
            this.ResumeLayout( false );

        }

        #endregion
    }
}
