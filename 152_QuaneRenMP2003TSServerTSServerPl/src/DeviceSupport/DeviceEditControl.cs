/*
 * Edits one ServedDevice through two panels. When its driver loaded, the control shows data-bound
 * fields, a port type selector and the parameters for that port type; otherwise it shows only the
 * driver guid. Setting Device stores a clone as a reference copy and calls ResetBinding. Each
 * BindingComplete compares the device against that copy and raises OnSelectedDeviceChanged. The
 * description's Validating handler rejects names already used in DeviceList, and the Escape
 * handling in the PreviewKeyDown handler works with it through the needToCheckDewscription and
 * needToClose flags.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport
{
    internal partial class DeviceEditControl : UserControl
    {
        public DeviceEditControl()
        {
            InitializeComponent();
        }

        public void SetDescriptionFocus()
        {
            descriptionTextBox.Focus();
        }

        /// <summary>
        /// The instance being edited; bindings and the port type handler write straight into it.
        /// </summary>
        private ServedDevice device = null;
        /// <summary>
        /// Clone taken each time Device is set. bindingSource_BindingComplete compares against it
        /// to decide whether the device has changed.
        /// </summary>
        private ServedDevice etalonDevice = null;
        /// <summary>
        /// Port types in the same order as the combo box items, so a combo index maps directly to a
        /// PortType.
        /// </summary>
        private List<PortType> portTypes;

        /// <summary>
        /// Set after the first binding. Later devices only swap bindingSource.DataSource, because
        /// adding a second "Text" binding to the same TextBox throws.
        /// </summary>
        private bool wasBinded = false;
        private bool readOnlyFlag = false;
        private bool virtualDeviceInfoEnabled = true;
        private IEnumerable<ServedDevice> deviceList;
        private event EventHandler<DeviceListEventArgs> onSelectedDeviceChanged;
        private event EventHandler<DeviceListEventArgs> onVirtualDeviceInfoNeeded;
        /// <summary>
        /// When false, the next Validating skips the duplicate-name check once and sets the flag
        /// back to true.
        /// </summary>
        private bool needToCheckDewscription = true;
        /// <summary>
        /// Records that one Escape has already restored the description. A second Escape then lets
        /// the key pass instead of consuming it.
        /// </summary>
        private bool needToClose;
        /// <summary>
        /// Description read from the device at the start of each Validating, before the check runs.
        /// Escape restores it.
        /// </summary>
        string oldDescription;

        public event EventHandler<DeviceListEventArgs> OnSelectedDeviceChanged
        {
            add { this.onSelectedDeviceChanged += value; }
            remove { this.onSelectedDeviceChanged -= value; }
        }

        public event EventHandler<DeviceListEventArgs> OnVirtualDeviceInfoNeeded
        {
            add { this.onVirtualDeviceInfoNeeded += value; }
            remove { this.onVirtualDeviceInfoNeeded -= value; }
        }

        /// <summary>
        /// A non-null value must be a StoredDevice so it can be cloned. Null hides both panels and
        /// clears the parameters, leaving nothing shown.
        /// </summary>
        public ServedDevice Device
        {
            get { return device; }
            set
            {
                device = value;
                if (device != null)
                {
                    etalonDevice = (ServedDevice)((StoredDevice)device).Clone();
                    ResetBinding();
                }
                else
                {
                    etalonDevice = null;
                    loadedDevicePanel.Visible = false;
                    notLoadedDevicePanel.Visible = false;
                    parametersPanel.Parameters = new Parameter[0];
                }
            }
        }

        /// <summary>
        /// The flag is stored even in design mode. ResetBinding also reads it, so a later device
        /// keeps the combo box disabled.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnlyFlag; }
            set
            {
                readOnlyFlag = value;
                if (!DesignMode)
                {
                    descriptionTextBox.ReadOnly = value;
                    portNumberTextBox.ReadOnly = value;
                    portAddressTextBox.ReadOnly = value;
                    portTypeComboBox.Enabled = !value;
                    parametersPanel.IsReadonly = value;
                }
            }
        }

        public bool VirtualDeviceInfoEnabled
        {
            get { return virtualDeviceInfoEnabled; }
            set
            {
                virtualDeviceInfoEnabled = value;
                virtualDevicePicturBox.Visible = value;
            }
        }

        public IEnumerable<ServedDevice> DeviceList
        {
            get { return deviceList; }
            set { deviceList = value; }
        }

        /// <summary>
        /// Requires a non-null device; the Device setter calls this only in that case.
        /// </summary>
        private void ResetBinding()
        {
            if ( device.WasDriverLoaded )
            {
                loadedDevicePanel.Visible = true;
                notLoadedDevicePanel.Visible = false;
                // Swapping the data source re-points the existing bindings to the new device.
                bindingSource.DataSource = device;

                if ( !wasBinded )
                {
                    descriptionTextBox.DataBindings.Add( new Binding( "Text", bindingSource, "Description", true ) );
                    deviceNameTextBox.DataBindings.Add( new Binding( "Text", bindingSource, "FriendlyName", true ) );
                    portNumberTextBox.DataBindings.Add( new Binding( "Text", bindingSource, "PortNumber", true ) );
                    portAddressTextBox.DataBindings.Add( new Binding( "Text", bindingSource, "PortAddress", true ) );
                    parentVirtualDeviceTextBox.DataBindings.Add( new Binding( "Text", bindingSource, "VirtualDeviceName", true ) );
                    wasBinded = true;
                }

                portTypes = new List<PortType>( device.SupportedPorts );

                portTypeComboBox.Items.Clear();
                foreach ( PortType tp in portTypes )
                {
                    portTypeComboBox.Items.Add( tp.ToString() );
                }

                // IndexOf gives -1 when the device's PortType is not among SupportedPorts, which
                // leaves the combo box with no selection.
                portTypeComboBox.SelectedIndex = portTypes.IndexOf( device.PortType );

                // These are defaults from the item count alone.
                // portTypeComboBox_SelectedIndexChanged then narrows which port field is visible.
                portTypeComboBox.Enabled = portTypeComboBox.Items.Count > 0 && !readOnlyFlag;

                portNumberLabel.Visible = portTypeComboBox.Items.Count > 0;
                portNumberTextBox.Visible = portTypeComboBox.Items.Count > 0;
                portAddressLabel.Visible = portTypeComboBox.Items.Count > 0;
                portAddressTextBox.Visible = portTypeComboBox.Items.Count > 0;  

                parentVirtualDeviceLabel.Visible = device.IsDeviceInUse;
                parentVirtualDeviceTextBox.Visible = device.IsDeviceInUse;
                virtualDevicePicturBox.Visible = device.IsDeviceInUse && virtualDeviceInfoEnabled;

                // The handler is called directly because SelectedIndexChanged does not fire when
                // the new device has the same index as the previous one.
                if ( portTypeComboBox.SelectedIndex >= 0 )
                {
                    portTypeComboBox_SelectedIndexChanged( this, EventArgs.Empty );
                }
                else
                {
                    // No port type selected: the previous device's parameters are not shown.
                    parametersPanel.Parameters = new Parameter[0];
                }

                // This overrides the handler's visibility, using the count of all parameters
                // rather than the count filtered by port type.
                parametersPanel.Visible = device.Parameters.Count > 0;
                parametersGroupBox.Visible = device.Parameters.Count > 0;

                // Makes the bound controls re-read every value from the device.
                bindingSource.ResetBindings( false );
            }
            else
            {
                loadedDevicePanel.Visible = false;
                notLoadedDevicePanel.Visible = true;
                driverGuidTextBox.Text = device.Guid;
            }
        }

        /// <summary>
        /// Runs both on user selection and from ResetBinding. It writes the chosen port type into
        /// the device and picks the matching fields and parameters.
        /// </summary>
        private void portTypeComboBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( device == null || portTypeComboBox.SelectedIndex < 0 )
                return;

            PortType currentPortType = portTypes[portTypeComboBox.SelectedIndex];
            device.PortType = currentPortType;

            // Example: Modem or Serial shows only the port number, LPT shows only the port
            // address, and any other type shows neither.
            if ( currentPortType == PortType.Modem || currentPortType == PortType.Serial )
            {
                portNumberLabel.Visible = true;
                portNumberTextBox.Visible = true;

                portAddressLabel.Visible = false;
                portAddressTextBox.Visible = false;                
            }
            else if ( currentPortType == PortType.LPT )
            {
                portNumberLabel.Visible = false;
                portNumberTextBox.Visible = false;

                portAddressLabel.Visible = true;
                portAddressTextBox.Visible = true;
            }
            else
            {
                portNumberLabel.Visible = false;
                portNumberTextBox.Visible = false;

                portAddressLabel.Visible = false;
                portAddressTextBox.Visible = false;                
            }

            // ParametersByPortTypes maps a port type to parameter keys. Each key is resolved
            // through Parameters.FindByKey, keeping the map's order.
            if ( device.ParametersByPortTypes.ContainsKey( currentPortType ) )
            {
                List<int> prms = device.ParametersByPortTypes[currentPortType];
                List<Parameter> prmsByPortType = new List<Parameter>( prms.Count );
                foreach ( int i in prms )
                {
                    prmsByPortType.Add( device.Parameters.FindByKey( i ) );
                }
                try
                {
                    parametersPanel.Parameters = prmsByPortType.ToArray();
                }
                catch ( Exception ex )
                {
                    parametersPanel.Parameters = new Parameter[0];
                    MPMessage.ShowErrorEx( CultureStrings.UnableToSetParameters, ex );
                }
            }
            else
            {
                parametersPanel.Parameters = new Parameter[0];
            }

            parametersGroupBox.Visible = parametersPanel.Parameters.Length > 0;
            parametersPanel.Visible = parametersPanel.Parameters.Length > 0;
        }

        private void DeviceEditControl_Load( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// Handles only Escape. Setting IsInputKey to true keeps the key in the control and stops
        /// it from reaching the form.
        /// </summary>
        private void ResetBinding( object sender, PreviewKeyDownEventArgs e )
        {
            if ( e.KeyCode == Keys.Escape )
            {
                if ( sender == descriptionTextBox )
                {
                    // Example: a duplicate name has been rejected. The first Escape restores
                    // oldDescription, clears the error, sets needToClose and reports a change. A
                    // second Escape, still with the error, skips the next check and lets the key
                    // through.
                    if ( descriptionErrorProvider.GetError( descriptionTextBox ) != string.Empty )
                    {
                        device.Description = oldDescription;
                        descriptionErrorProvider.SetError( descriptionTextBox, string.Empty );
                        bindingSource.ResetBindings( false );
                        if ( device.Description != oldDescription )
                        {
                            needToCheckDewscription = false;
                        }
                        else
                        {
                            if ( needToClose )
                            {
                                needToCheckDewscription = false;
                                e.IsInputKey = false;
                                return;
                            }
                            else
                            {
                                needToClose = true;
                            }
                        }
                        e.IsInputKey = true;
                        if ( onSelectedDeviceChanged != null )
                        {
                            onSelectedDeviceChanged( this, new DeviceListEventArgs( device ) );
                        }
                    }
                }

                // Any field with a binding error is refreshed from the device, which discards the
                // invalid text.
                if ( errorProvider.GetError( (Control)sender ) != string.Empty )
                {
                    bindingSource.ResetBindings( false );
                    e.IsInputKey = true;
                }

                // An unconsumed Escape turns off the next duplicate check, so leaving the control
                // is not blocked by validation.
                if ( !e.IsInputKey )
                {
                    needToCheckDewscription = false;
                }
            }
        }

        /// <summary>
        /// The reference copy is not refreshed here. Every later completion keeps raising the event
        /// for as long as the device differs from the state it had when it was set.
        /// </summary>
        private void bindingSource_BindingComplete( object sender, BindingCompleteEventArgs e )
        {
            if ( !etalonDevice.EqualsByContent( device ) )
            {
                if ( onSelectedDeviceChanged != null )
                {
                    onSelectedDeviceChanged( this, new DeviceListEventArgs( device ) );
                }
            }
        }

        /// <summary>
        /// Setting e.Cancel keeps focus in the text box until the name is unique or Escape is
        /// handled.
        /// </summary>
        private void descriptionTextBox_Validating( object sender, CancelEventArgs e )
        {
            oldDescription = device == null ? string.Empty : device.Description;

            string reseiveDescription = descriptionTextBox.Text;
            if ( needToCheckDewscription )
            {
                needToClose = false;
                if ( deviceList != null && device != null )
                {
                    foreach ( ServedDevice servedDevice in deviceList )
                    {
                        // The device itself is skipped by Equals. The name comparison is exact and
                        // case-sensitive, so "Pump" and "pump" do not count as duplicates.
                        if ( !device.Equals( servedDevice ) )
                        {
                            if ( reseiveDescription == servedDevice.Description )
                            {
                                MPMessage.ShowWarning( CultureStrings.DeviceNameAlreadyExists );
                                e.Cancel = true;
                                descriptionErrorProvider.SetError( descriptionTextBox, CultureStrings.DeviceNameAlreadyExists );
                                return;
                            }
                        }
                    }
                }

                descriptionErrorProvider.SetError( descriptionTextBox, string.Empty );
            }
            else
            {
                needToCheckDewscription = true;
            }
        }

        /// <summary>
        /// Passes the current device, which may be null, to whoever shows the virtual device
        /// information.
        /// </summary>
        private void virtualDevicePicturBox_Click( object sender, EventArgs e )
        {
            if ( onVirtualDeviceInfoNeeded != null )
            {
                onVirtualDeviceInfoNeeded( this, new DeviceListEventArgs( this.device ) );
            }
        }
    }
}
