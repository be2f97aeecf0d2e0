/*
 * WinForms user control for choosing a device port. The host sets SupportedPortTypes, and for
 * virtual ports VirtualPortDevices, to fill the combo boxes, and only then may set DevicePort to
 * show an existing port. Picking a port type runs cbPortType_SelectedIndexChanged, which shows
 * only the inputs that type uses and refills the port number list. Reading DevicePort turns the
 * current selection back into a Port, checking the fields its type needs and throwing
 * DeviceException with PortNotInit when one is missing. The IP port box is kept to digits by its
 * key and text handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using QuaneRen.Devices.IO;

namespace QuaneRen.Devices.Forms
{
	/// <summary>
	/// Панель выбора порта устройства.
	/// </summary>
	public class DevicePortPanel : System.Windows.Forms.UserControl
	{
		#region ControlsDeclare
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ComboBox cbVirtualPortId;
		private System.Windows.Forms.Label lbIpAddress;
		private System.Windows.Forms.TextBox tbIpPort;
		private System.Windows.Forms.TextBox tbIpAddress;
		private System.Windows.Forms.ComboBox cbPortNumber;
		private System.Windows.Forms.ComboBox cbPortType;
        #endregion

        /// <summary>
        /// Copies of the arrays given to the two array properties; each getter returns a new array
        /// built from them.
        /// </summary>
        private List<PortType> supportedPortTypes = new List<PortType>();
        private List<int> virtualPortDevices = new List<int>();

        public  DevicePortPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Варианты виртуальных портов
		/// </summary>
		[Browsable(false)]
		public int[] VirtualPortDevices
		{
			// Replaces, rather than merges, both the stored ids and the combo box items.
			set
			{
				virtualPortDevices.Clear();
				virtualPortDevices.AddRange(value);
				cbVirtualPortId.Items.Clear();
				foreach (int id in value)
					cbVirtualPortId.Items.Add(id);
			}
			get
			{
				return virtualPortDevices.ToArray();
			}
		}

		/// <summary>
		/// Поддерживаемые варианты портов
		/// </summary>
		[Browsable(false)]
		public PortType[] SupportedPortTypes
		{
			get
			{
				return supportedPortTypes.ToArray();
			}
			set
			{
				supportedPortTypes.Clear();
				supportedPortTypes.AddRange(value);

				cbPortType.Items.Clear();
				foreach (PortType type in value)
				    cbPortType.Items.Add(type);

			    // Moving from no selection to index 0 fires cbPortType_SelectedIndexChanged, which
			    // fills cbPortNumber for that type.
			    if (cbPortType.Items.Count > 0)
				    cbPortType.SelectedIndex = 0;

                // The whole panel hides when no port types are supported.
                Visible = value.Length > 0;
			}
		}

		[Browsable(false)]
		public Port DevicePort
		{
			set
			{
                // Only supported types are accepted, so SupportedPortTypes must be set first;
                // before that the list is empty and every value throws.
                if (!supportedPortTypes.Contains(value.Type)) 
					throw new DeviceException(CultureStrings.PortTypeNotSupport);

				// The type is selected before the number because a type change refills
				// cbPortNumber; a number chosen first would be lost with the old list.
				cbPortType.SelectedItem = value.Type;
				tbIpAddress.Text = value.IPAddress;
				tbIpPort.Text = value.Number.ToString();
				// Number goes into every input; which of them is visible, and later read, depends
				// on the type.
				cbPortNumber.SelectedItem = value.Number;
				cbVirtualPortId.SelectedItem = value.Number;
			}
			get 
			{
                // With nothing selected, for example before SupportedPortTypes is set, this throws
                // instead of returning a default port.
                if (!(cbPortType.SelectedItem is PortType)) 
					throw new DeviceException(CultureStrings.PortNotInit);

            PortType type = (PortType)cbPortType.SelectedItem;

            switch (type)
            {
                case PortType.COM:
						if (!(cbPortNumber.SelectedItem is int)) 
							throw new DeviceException(CultureStrings.PortNotInit);
						return new Port(PortType.COM, (int)cbPortNumber.SelectedItem);
                case PortType.LPT:
						if (!(cbPortNumber.SelectedItem is int)) 
							throw new DeviceException(CultureStrings.PortNotInit);
						return new Port(PortType.LPT, (int)cbPortNumber.SelectedItem);
                case PortType.KEYBOARD:
						return new Port(PortType.KEYBOARD);
                case PortType.ETHERNET:
						string ip = tbIpAddress.Text;
						int port;
                        // Ethernet needs a non-empty address and port text that parses as an int,
                        // such as "9100" giving 9100; the address text is passed on as typed.
                        if (string.IsNullOrEmpty(ip) || !int.TryParse(tbIpPort.Text, out port))
							throw new DeviceException(CultureStrings.PortNotInit);
						return new Port(PortType.ETHERNET, port, ip);
                case PortType.VIRTUAL:
						if ( ! ( cbVirtualPortId.SelectedItem is int ) ) 
							throw new DeviceException(CultureStrings.PortNotInit);
						return new Port(PortType.VIRTUAL, (int)cbVirtualPortId.SelectedItem);
            default:
						throw new DeviceException(CultureStrings.PortNotInit);
			}
            }
		}

		private void tbIpPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Only digits and backspace (character code 8) reach the box; every other key is
			// marked handled and dropped.
			if( ( e.KeyChar >= '0' && e.KeyChar <= '9' ) || e.KeyChar == 8 ) 
				e.Handled = false;
			else 
				e.Handled = true;
		}

		private void tbIpPort_TextChanged(object sender, System.EventArgs e)
		{
			int port;
            // Text that arrives another way, such as by paste, and does not parse as an int is
            // cleared.
            if (!int.TryParse(tbIpPort.Text, out port)) 
				tbIpPort.Text = "";
		}

		private void cbPortType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PortType selectedPortType = (PortType)cbPortType.SelectedItem;

			switch( selectedPortType ) {
				case PortType.COM:
					cbVirtualPortId.Visible = false;
					lbIpAddress.Visible = false;
					tbIpPort.Visible = false;
					tbIpAddress.Visible = false;
					cbPortNumber.Visible = true;
					cbPortNumber.Items.Clear();
					// COM offers port numbers 1 to 19; LPT below offers 1 and 2.
					for( int i = 1; i <= 19; i++ ) {
						cbPortNumber.Items.Add( i );
					}
					break;
				case PortType.LPT:
					cbVirtualPortId.Visible = false;
					lbIpAddress.Visible = false;
					tbIpPort.Visible = false;
					tbIpAddress.Visible = false;
					cbPortNumber.Visible = true;
					cbPortNumber.Items.Clear();
					for( int i = 1; i <= 2; i++ ) {
						cbPortNumber.Items.Add( i );
					}
					break;
				// A keyboard port needs no number or address, so every extra input is hidden.
				case PortType.KEYBOARD:
					cbVirtualPortId.Visible = false;
					lbIpAddress.Visible = false;
					tbIpPort.Visible = false;
					tbIpAddress.Visible = false;
					cbPortNumber.Visible = false;
					break;
				case PortType.ETHERNET:
					cbVirtualPortId.Visible = false;
					lbIpAddress.Visible = true;
					tbIpPort.Visible = true;
					tbIpAddress.Visible = true;
					cbPortNumber.Visible = false;
					break;
				case PortType.VIRTUAL:
					cbVirtualPortId.Visible = true;
					lbIpAddress.Visible = false;
					tbIpPort.Visible = false;
					tbIpAddress.Visible = false;
					cbPortNumber.Visible = false;
					break;
				default:
					throw new DeviceException(CultureStrings.PortNotInit);
			}
		}

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
				if(components != null)
				{
					components.Dispose();
				}
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.cbVirtualPortId = new System.Windows.Forms.ComboBox();
			this.lbIpAddress = new System.Windows.Forms.Label();
			this.tbIpPort = new System.Windows.Forms.TextBox();
			this.tbIpAddress = new System.Windows.Forms.TextBox();
			this.cbPortNumber = new System.Windows.Forms.ComboBox();
			this.cbPortType = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// cbVirtualPortId
			// 
			this.cbVirtualPortId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVirtualPortId.Location = new System.Drawing.Point(4, 34);
			this.cbVirtualPortId.Name = "cbVirtualPortId";
			this.cbVirtualPortId.Size = new System.Drawing.Size(272, 21);
			this.cbVirtualPortId.TabIndex = 10;
			// 
			// lbIpAddress
			// 
			this.lbIpAddress.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.lbIpAddress.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lbIpAddress.Location = new System.Drawing.Point(108, 34);
			this.lbIpAddress.Name = "lbIpAddress";
			this.lbIpAddress.Size = new System.Drawing.Size(16, 23);
			this.lbIpAddress.TabIndex = 8;
			this.lbIpAddress.Text = ":";
			this.lbIpAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tbIpPort
			// 
			this.tbIpPort.Location = new System.Drawing.Point(124, 34);
			this.tbIpPort.Name = "tbIpPort";
			this.tbIpPort.Size = new System.Drawing.Size(48, 20);
			this.tbIpPort.TabIndex = 7;
			this.tbIpPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbIpPort_KeyPress);
			this.tbIpPort.TextChanged += new System.EventHandler(this.tbIpPort_TextChanged);
			// 
			// tbIpAddress
			// 
			this.tbIpAddress.Location = new System.Drawing.Point(4, 34);
			this.tbIpAddress.Name = "tbIpAddress";
			this.tbIpAddress.Size = new System.Drawing.Size(104, 20);
			this.tbIpAddress.TabIndex = 6;
			// 
			// cbPortNumber
			// 
			this.cbPortNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPortNumber.Location = new System.Drawing.Point(180, 5);
			this.cbPortNumber.Name = "cbPortNumber";
			this.cbPortNumber.Size = new System.Drawing.Size(63, 21);
			this.cbPortNumber.TabIndex = 5;
			// 
			// cbPortType
			// 
			this.cbPortType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPortType.Location = new System.Drawing.Point(4, 5);
			this.cbPortType.Name = "cbPortType";
			this.cbPortType.Size = new System.Drawing.Size(168, 21);
			this.cbPortType.TabIndex = 4;
			this.cbPortType.SelectedIndexChanged += new System.EventHandler(this.cbPortType_SelectedIndexChanged);
			// 
			// DevicePortPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbVirtualPortId);
			this.Controls.Add(this.lbIpAddress);
			this.Controls.Add(this.cbPortType);
			this.Controls.Add(this.tbIpPort);
			this.Controls.Add(this.cbPortNumber);
			this.Controls.Add(this.tbIpAddress);
			this.Name = "DevicePortPanel";
			this.Size = new System.Drawing.Size(280, 60);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
		#endregion
	}
}
