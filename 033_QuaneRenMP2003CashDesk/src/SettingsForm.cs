/*
 * Builds and runs the cash desk settings dialog over the shared CashProfile singleton and the
 * FileSettings store. Execute fills the driver tree from the device manager, then the culture,
 * database type and current local profile, shows the form modally, and on OK writes file settings
 * and asks the profile to save. Device, subsystem and port edits go into the singleton's device
 * and subsystem collections as the user makes them; the profile text fields are copied back only
 * by SaveLocalProfile, on a profile switch, add or OK. SetPort raises the isSetPort flag so that
 * filling port controls does not write the same values back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CashDesk
{
	/// <summary>
	/// Summary description for SettingsForm.
	/// </summary>
    public class SettingsForm : LocalizableForm
    {
        private Panel panel2;
        private Label label2;
        private ImageList imageList1;
        private Panel panel1;
        private TabControl tabControl;
        private TabPage CommonPage;
        private Label label1;
        private ComboBox culture;
        private Button OkButton;
        private Button canсButton;
        private ComboBox profiles;
        private Label label3;
        private TextBox cashDeskId;
        private TextBox sareaId;
        private Label label4;
        private Label label5;
        private ComboBox dbType;
        private Label label6;
        private Panel profilePanel;
        private Label label7;
        private CheckBox shotDownComp;
        private TextBox cashDeskName;
        private CheckBox traningMode;
        private Panel fileSettingsPanel;
        private Panel localProfilepanel;
        private Panel devicePanel;
        private TreeView drivers;
        private ListView devices;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Panel subsystemPanel;
        private FlatButton deleteDevice;
        private FlatButton addDevice;
        private ListView subsystemDevices;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private TreeView subsystems;
        private FlatButton deleteDeviceSub;
        private FlatButton addDeviceSub;
        private TabPage DevicePage;
        private TabPage SubsystemPage;
        private FlatButton addProfile;
        private FlatButton deleteProfile;
        private FlatButton editProfile;
        private TextBox dataServerName;
        private Label label9;
        private Label label10;
        private ComboBox guiName;
        private CheckBox paramCheckBox;
        private Panel deviceParamPanel;
        private Panel panel4;
        private Panel addDeletePanel;
        private Panel panel3;
        private QuaneRen.Globals.Forms.ParametersPanel deviceParameterPanel;
        private Label label11;
        private ImageList imageList4;
        private ComboBox portType;
        private ComboBox portNumber;
        private TextBox ipAddress;
        private TextBox ipPort;
        private Label ipLabel;
        private Label label8;
        private Panel panel5;
        private TextBox cashDeskExId;
        private Label label12;
        private ComboBox cbVirtualPortId;
        private TabPage ExtParametersPage;
        private Panel panel6;
        private GroupBox groupBox1;
        private TextBox tbSelfServicePlaceId;
        private Label label14;
        private TextBox tbSelfServiceHallId;
        private Label label13;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only while SetPort assigns the IP address and port boxes; ChangePortParameters
        /// returns at once while it is true, so the TextChanged events those assignments raise do
        /// not write back into the profile.
        /// </summary>
        private bool isSetPort;

        /// <summary>
        /// Every DeviceInfo that LoadDevice has put into the driver tree; GetIODevices searches it
        /// by driver name to decide which configured devices can act as a virtual port.
        /// </summary>
        List<QuaneRen.Devices.DeviceInfo> driversInfo = new List<QuaneRen.Devices.DeviceInfo>();

        /// <summary>
        /// Only builds the designer layout; no profile or settings data is read until Execute runs.
        /// </summary>
        public SettingsForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container, which owns both image lists and the parameters
			// panel, before the base form releases its own resources.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.panel2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.profilePanel = new System.Windows.Forms.Panel();
            this.editProfile = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
            this.deleteProfile = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
            this.addProfile = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
            this.label3 = new System.Windows.Forms.Label();
            this.profiles = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.canсButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.CommonPage = new System.Windows.Forms.TabPage();
            this.localProfilepanel = new System.Windows.Forms.Panel();
            this.cashDeskExId = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.dataServerName = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.traningMode = new System.Windows.Forms.CheckBox();
            this.shotDownComp = new System.Windows.Forms.CheckBox();
            this.sareaId = new System.Windows.Forms.TextBox();
            this.cashDeskName = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cashDeskId = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.guiName = new System.Windows.Forms.ComboBox();
            this.fileSettingsPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.culture = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.dbType = new System.Windows.Forms.ComboBox();
            this.DevicePage = new System.Windows.Forms.TabPage();
            this.devicePanel = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.deviceParamPanel = new System.Windows.Forms.Panel();
            this.deviceParameterPanel = new QuaneRen.Globals.Forms.ParametersPanel(this.components);
            this.panel3 = new System.Windows.Forms.Panel();
            this.cbVirtualPortId = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ipLabel = new System.Windows.Forms.Label();
            this.ipPort = new System.Windows.Forms.TextBox();
            this.ipAddress = new System.Windows.Forms.TextBox();
            this.portNumber = new System.Windows.Forms.ComboBox();
            this.portType = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.drivers = new System.Windows.Forms.TreeView();
            this.imageList4 = new System.Windows.Forms.ImageList(this.components);
            this.devices = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.paramCheckBox = new System.Windows.Forms.CheckBox();
            this.addDeletePanel = new System.Windows.Forms.Panel();
            this.deleteDevice = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
            this.addDevice = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
            this.SubsystemPage = new System.Windows.Forms.TabPage();
            this.subsystemPanel = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.deleteDeviceSub = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
            this.addDeviceSub = new QuaneRen.MP2003.CashDesk.Globals.Forms.FlatButton();
            this.subsystemDevices = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.subsystems = new System.Windows.Forms.TreeView();
            this.ExtParametersPage = new System.Windows.Forms.TabPage();
            this.panel6 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbSelfServicePlaceId = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.tbSelfServiceHallId = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            this.profilePanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.CommonPage.SuspendLayout();
            this.localProfilepanel.SuspendLayout();
            this.fileSettingsPanel.SuspendLayout();
            this.DevicePage.SuspendLayout();
            this.devicePanel.SuspendLayout();
            this.panel4.SuspendLayout();
            this.deviceParamPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            this.addDeletePanel.SuspendLayout();
            this.SubsystemPage.SuspendLayout();
            this.subsystemPanel.SuspendLayout();
            this.panel5.SuspendLayout();
            this.ExtParametersPage.SuspendLayout();
            this.panel6.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.label2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.DodgerBlue;
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            // 
            // profilePanel
            // 
            this.profilePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.profilePanel.Controls.Add(this.editProfile);
            this.profilePanel.Controls.Add(this.deleteProfile);
            this.profilePanel.Controls.Add(this.addProfile);
            this.profilePanel.Controls.Add(this.label3);
            this.profilePanel.Controls.Add(this.profiles);
            resources.ApplyResources(this.profilePanel, "profilePanel");
            this.profilePanel.Name = "profilePanel";
            // 
            // editProfile
            // 
            this.editProfile.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.editProfile, "editProfile");
            this.editProfile.Name = "editProfile";
            this.editProfile.TabStop = false;
            this.editProfile.Click += new System.EventHandler(this.editProfile_Click);
            // 
            // deleteProfile
            // 
            this.deleteProfile.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.deleteProfile, "deleteProfile");
            this.deleteProfile.Name = "deleteProfile";
            this.deleteProfile.TabStop = false;
            this.deleteProfile.Click += new System.EventHandler(this.deleteProfile_Click_1);
            // 
            // addProfile
            // 
            this.addProfile.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.addProfile, "addProfile");
            this.addProfile.Name = "addProfile";
            this.addProfile.TabStop = false;
            this.addProfile.Click += new System.EventHandler(this.addProfile_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // profiles
            // 
            this.profiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.profiles, "profiles");
            this.profiles.Name = "profiles";
            this.profiles.SelectionChangeCommitted += new System.EventHandler(this.profiles_SelectionChangeCommitted);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.canсButton);
            this.panel1.Controls.Add(this.OkButton);
            this.panel1.Controls.Add(this.tabControl);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // canсButton
            // 
            this.canсButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.canсButton, "canсButton");
            this.canсButton.Name = "canсButton";
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.OkButton, "OkButton");
            this.OkButton.Name = "OkButton";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.CommonPage);
            this.tabControl.Controls.Add(this.DevicePage);
            this.tabControl.Controls.Add(this.SubsystemPage);
            this.tabControl.Controls.Add(this.ExtParametersPage);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl_DrawItem);
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // CommonPage
            // 
            this.CommonPage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(201)))));
            this.CommonPage.Controls.Add(this.localProfilepanel);
            this.CommonPage.Controls.Add(this.fileSettingsPanel);
            resources.ApplyResources(this.CommonPage, "CommonPage");
            this.CommonPage.Name = "CommonPage";
            this.CommonPage.UseVisualStyleBackColor = true;
            // 
            // localProfilepanel
            // 
            this.localProfilepanel.Controls.Add(this.cashDeskExId);
            this.localProfilepanel.Controls.Add(this.label12);
            this.localProfilepanel.Controls.Add(this.dataServerName);
            this.localProfilepanel.Controls.Add(this.label9);
            this.localProfilepanel.Controls.Add(this.traningMode);
            this.localProfilepanel.Controls.Add(this.shotDownComp);
            this.localProfilepanel.Controls.Add(this.sareaId);
            this.localProfilepanel.Controls.Add(this.cashDeskName);
            this.localProfilepanel.Controls.Add(this.label7);
            this.localProfilepanel.Controls.Add(this.cashDeskId);
            this.localProfilepanel.Controls.Add(this.label5);
            this.localProfilepanel.Controls.Add(this.label4);
            this.localProfilepanel.Controls.Add(this.label10);
            this.localProfilepanel.Controls.Add(this.guiName);
            resources.ApplyResources(this.localProfilepanel, "localProfilepanel");
            this.localProfilepanel.Name = "localProfilepanel";
            // 
            // cashDeskExId
            // 
            this.cashDeskExId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.cashDeskExId, "cashDeskExId");
            this.cashDeskExId.Name = "cashDeskExId";
            this.cashDeskExId.TextChanged += new System.EventHandler(this.sareaId_TextChanged);
            this.cashDeskExId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sareaId_KeyPress);
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // dataServerName
            // 
            this.dataServerName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.dataServerName, "dataServerName");
            this.dataServerName.Name = "dataServerName";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // traningMode
            // 
            resources.ApplyResources(this.traningMode, "traningMode");
            this.traningMode.Name = "traningMode";
            // 
            // shotDownComp
            // 
            resources.ApplyResources(this.shotDownComp, "shotDownComp");
            this.shotDownComp.Name = "shotDownComp";
            // 
            // sareaId
            // 
            this.sareaId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.sareaId, "sareaId");
            this.sareaId.Name = "sareaId";
            this.sareaId.TextChanged += new System.EventHandler(this.sareaId_TextChanged);
            this.sareaId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sareaId_KeyPress);
            // 
            // cashDeskName
            // 
            this.cashDeskName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.cashDeskName, "cashDeskName");
            this.cashDeskName.Name = "cashDeskName";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // cashDeskId
            // 
            this.cashDeskId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.cashDeskId, "cashDeskId");
            this.cashDeskId.Name = "cashDeskId";
            this.cashDeskId.TextChanged += new System.EventHandler(this.sareaId_TextChanged);
            this.cashDeskId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sareaId_KeyPress);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // guiName
            // 
            this.guiName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.guiName, "guiName");
            this.guiName.Name = "guiName";
            // 
            // fileSettingsPanel
            // 
            this.fileSettingsPanel.Controls.Add(this.label1);
            this.fileSettingsPanel.Controls.Add(this.culture);
            this.fileSettingsPanel.Controls.Add(this.label6);
            this.fileSettingsPanel.Controls.Add(this.dbType);
            resources.ApplyResources(this.fileSettingsPanel, "fileSettingsPanel");
            this.fileSettingsPanel.Name = "fileSettingsPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // culture
            // 
            this.culture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.culture, "culture");
            this.culture.Name = "culture";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // dbType
            // 
            this.dbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.dbType, "dbType");
            this.dbType.Items.AddRange(new object[] {
            resources.GetString("dbType.Items"),
            resources.GetString("dbType.Items1")});
            this.dbType.Name = "dbType";
            // 
            // DevicePage
            // 
            this.DevicePage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(201)))));
            this.DevicePage.Controls.Add(this.devicePanel);
            resources.ApplyResources(this.DevicePage, "DevicePage");
            this.DevicePage.Name = "DevicePage";
            this.DevicePage.UseVisualStyleBackColor = true;
            // 
            // devicePanel
            // 
            this.devicePanel.Controls.Add(this.panel4);
            this.devicePanel.Controls.Add(this.devices);
            this.devicePanel.Controls.Add(this.paramCheckBox);
            this.devicePanel.Controls.Add(this.addDeletePanel);
            resources.ApplyResources(this.devicePanel, "devicePanel");
            this.devicePanel.Name = "devicePanel";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.deviceParamPanel);
            this.panel4.Controls.Add(this.drivers);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            this.panel4.Paint += new System.Windows.Forms.PaintEventHandler(this.panel4_Paint);
            // 
            // deviceParamPanel
            // 
            this.deviceParamPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(201)))));
            this.deviceParamPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deviceParamPanel.Controls.Add(this.deviceParameterPanel);
            this.deviceParamPanel.Controls.Add(this.panel3);
            resources.ApplyResources(this.deviceParamPanel, "deviceParamPanel");
            this.deviceParamPanel.Name = "deviceParamPanel";
            // 
            // deviceParameterPanel
            // 
            resources.ApplyResources(this.deviceParameterPanel, "deviceParameterPanel");
            this.deviceParameterPanel.ContlolBorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deviceParameterPanel.InputLeght = 110;
            this.deviceParameterPanel.IsReadonly = false;
            this.deviceParameterPanel.Name = "deviceParameterPanel";
            this.deviceParameterPanel.Parameters = new QuaneRen.Globals.Parameter[0];
            this.deviceParameterPanel.ParameterChanged += new QuaneRen.Globals.Forms.ParametersPanel.ParameterChangedEventHandler(this.deviceParameterPanel_ParameterChanged);
            this.deviceParameterPanel.ErrorInfo += new QuaneRen.Globals.Forms.ErrorInfoEventHandler(this.deviceParameterPanel_ErrorInfo);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cbVirtualPortId);
            this.panel3.Controls.Add(this.label8);
            this.panel3.Controls.Add(this.ipLabel);
            this.panel3.Controls.Add(this.ipPort);
            this.panel3.Controls.Add(this.ipAddress);
            this.panel3.Controls.Add(this.portNumber);
            this.panel3.Controls.Add(this.portType);
            this.panel3.Controls.Add(this.label11);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // cbVirtualPortId
            // 
            this.cbVirtualPortId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbVirtualPortId, "cbVirtualPortId");
            this.cbVirtualPortId.Name = "cbVirtualPortId";
            this.cbVirtualPortId.SelectionChangeCommitted += new System.EventHandler(this.cbVirtualPortId_SelectionChangeCommitted);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // ipLabel
            // 
            resources.ApplyResources(this.ipLabel, "ipLabel");
            this.ipLabel.Name = "ipLabel";
            // 
            // ipPort
            // 
            resources.ApplyResources(this.ipPort, "ipPort");
            this.ipPort.Name = "ipPort";
            this.ipPort.TextChanged += new System.EventHandler(this.ipPort_TextChanged);
            this.ipPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ipPort_KeyPress);
            // 
            // ipAddress
            // 
            resources.ApplyResources(this.ipAddress, "ipAddress");
            this.ipAddress.Name = "ipAddress";
            this.ipAddress.TextChanged += new System.EventHandler(this.ipAddress_TextChanged);
            // 
            // portNumber
            // 
            this.portNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.portNumber, "portNumber");
            this.portNumber.Name = "portNumber";
            this.portNumber.SelectionChangeCommitted += new System.EventHandler(this.portNumber_SelectionChangeCommitted);
            // 
            // portType
            // 
            this.portType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.portType, "portType");
            this.portType.Name = "portType";
            this.portType.SelectionChangeCommitted += new System.EventHandler(this.portType_SelectionChangeCommitted);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // drivers
            // 
            this.drivers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.drivers, "drivers");
            this.drivers.ImageList = this.imageList4;
            this.drivers.ItemHeight = 32;
            this.drivers.Name = "drivers";
            this.drivers.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("drivers.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("drivers.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("drivers.Nodes2"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("drivers.Nodes3"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("drivers.Nodes4"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("drivers.Nodes5"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("drivers.Nodes6")))});
            this.drivers.DoubleClick += new System.EventHandler(this.drivers_DoubleClick);
            // 
            // imageList4
            // 
            this.imageList4.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList4.ImageStream")));
            this.imageList4.TransparentColor = System.Drawing.Color.White;
            this.imageList4.Images.SetKeyName(0, "");
            this.imageList4.Images.SetKeyName(1, "");
            this.imageList4.Images.SetKeyName(2, "");
            this.imageList4.Images.SetKeyName(3, "");
            this.imageList4.Images.SetKeyName(4, "");
            this.imageList4.Images.SetKeyName(5, "");
            this.imageList4.Images.SetKeyName(6, "");
            this.imageList4.Images.SetKeyName(7, "");
            this.imageList4.Images.SetKeyName(8, "protect red.bmp");
            this.imageList4.Images.SetKeyName(9, "");
            this.imageList4.Images.SetKeyName(10, "");
            this.imageList4.Images.SetKeyName(11, "");
            this.imageList4.Images.SetKeyName(12, "FiscPrin.bmp");
            this.imageList4.Images.SetKeyName(13, "FiscPrin.bmp");
            this.imageList4.Images.SetKeyName(14, "run.ico");
            this.imageList4.Images.SetKeyName(15, "computer_24x24.bmp");
            this.imageList4.Images.SetKeyName(16, "computer_24x24.bmp");
            this.imageList4.Images.SetKeyName(17, "computer_24x24.bmp");
            // 
            // devices
            // 
            this.devices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.devices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            resources.ApplyResources(this.devices, "devices");
            this.devices.FullRowSelect = true;
            this.devices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.devices.HideSelection = false;
            this.devices.Name = "devices";
            this.devices.UseCompatibleStateImageBehavior = false;
            this.devices.View = System.Windows.Forms.View.Details;
            this.devices.SelectedIndexChanged += new System.EventHandler(this.devices_SelectedIndexChanged);
            this.devices.DoubleClick += new System.EventHandler(this.devices_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // paramCheckBox
            // 
            resources.ApplyResources(this.paramCheckBox, "paramCheckBox");
            this.paramCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.paramCheckBox.Name = "paramCheckBox";
            this.paramCheckBox.CheckedChanged += new System.EventHandler(this.paramCheckBox_CheckedChanged);
            // 
            // addDeletePanel
            // 
            this.addDeletePanel.Controls.Add(this.deleteDevice);
            this.addDeletePanel.Controls.Add(this.addDevice);
            resources.ApplyResources(this.addDeletePanel, "addDeletePanel");
            this.addDeletePanel.Name = "addDeletePanel";
            // 
            // deleteDevice
            // 
            this.deleteDevice.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.deleteDevice, "deleteDevice");
            this.deleteDevice.Name = "deleteDevice";
            this.deleteDevice.TabStop = false;
            this.deleteDevice.Click += new System.EventHandler(this.deleteDevice_Click);
            // 
            // addDevice
            // 
            this.addDevice.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.addDevice, "addDevice");
            this.addDevice.Name = "addDevice";
            this.addDevice.TabStop = false;
            this.addDevice.Click += new System.EventHandler(this.addDevice_Click);
            // 
            // SubsystemPage
            // 
            this.SubsystemPage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(201)))));
            this.SubsystemPage.Controls.Add(this.subsystemPanel);
            resources.ApplyResources(this.SubsystemPage, "SubsystemPage");
            this.SubsystemPage.Name = "SubsystemPage";
            this.SubsystemPage.Tag = "SYBSYSTEM";
            this.SubsystemPage.UseVisualStyleBackColor = true;
            // 
            // subsystemPanel
            // 
            this.subsystemPanel.Controls.Add(this.panel5);
            this.subsystemPanel.Controls.Add(this.subsystemDevices);
            this.subsystemPanel.Controls.Add(this.subsystems);
            resources.ApplyResources(this.subsystemPanel, "subsystemPanel");
            this.subsystemPanel.Name = "subsystemPanel";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.deleteDeviceSub);
            this.panel5.Controls.Add(this.addDeviceSub);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // deleteDeviceSub
            // 
            this.deleteDeviceSub.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.deleteDeviceSub, "deleteDeviceSub");
            this.deleteDeviceSub.Name = "deleteDeviceSub";
            this.deleteDeviceSub.TabStop = false;
            this.deleteDeviceSub.Click += new System.EventHandler(this.deleteDeviceSub_Click);
            // 
            // addDeviceSub
            // 
            this.addDeviceSub.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.addDeviceSub, "addDeviceSub");
            this.addDeviceSub.Name = "addDeviceSub";
            this.addDeviceSub.TabStop = false;
            this.addDeviceSub.Click += new System.EventHandler(this.addDeviceSub_Click);
            // 
            // subsystemDevices
            // 
            this.subsystemDevices.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.subsystemDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this.subsystemDevices, "subsystemDevices");
            this.subsystemDevices.FullRowSelect = true;
            this.subsystemDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.subsystemDevices.HideSelection = false;
            this.subsystemDevices.Name = "subsystemDevices";
            this.subsystemDevices.UseCompatibleStateImageBehavior = false;
            this.subsystemDevices.View = System.Windows.Forms.View.Details;
            this.subsystemDevices.DoubleClick += new System.EventHandler(this.subsystemDevices_DoubleClick);
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // subsystems
            // 
            this.subsystems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.subsystems, "subsystems");
            this.subsystems.HideSelection = false;
            this.subsystems.ImageList = this.imageList4;
            this.subsystems.ItemHeight = 32;
            this.subsystems.Name = "subsystems";
            this.subsystems.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("subsystems.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("subsystems.Nodes1")))});
            this.subsystems.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.subsystems_AfterSelect);
            this.subsystems.DoubleClick += new System.EventHandler(this.subsystems_DoubleClick);
            // 
            // ExtParametersPage
            // 
            this.ExtParametersPage.Controls.Add(this.panel6);
            resources.ApplyResources(this.ExtParametersPage, "ExtParametersPage");
            this.ExtParametersPage.Name = "ExtParametersPage";
            this.ExtParametersPage.UseVisualStyleBackColor = true;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(201)))));
            this.panel6.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbSelfServicePlaceId);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.tbSelfServiceHallId);
            this.groupBox1.Controls.Add(this.label13);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tbSelfServicePlaceId
            // 
            this.tbSelfServicePlaceId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.tbSelfServicePlaceId, "tbSelfServicePlaceId");
            this.tbSelfServicePlaceId.Name = "tbSelfServicePlaceId";
            this.tbSelfServicePlaceId.TextChanged += new System.EventHandler(this.sareaId_TextChanged);
            this.tbSelfServicePlaceId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sareaId_KeyPress);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // tbSelfServiceHallId
            // 
            this.tbSelfServiceHallId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.tbSelfServiceHallId, "tbSelfServiceHallId");
            this.tbSelfServiceHallId.Name = "tbSelfServiceHallId";
            this.tbSelfServiceHallId.TextChanged += new System.EventHandler(this.sareaId_TextChanged);
            this.tbSelfServiceHallId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sareaId_KeyPress);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // SettingsForm
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(201)))));
            this.CancelButton = this.canсButton;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.profilePanel);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "SettingsForm";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SettingsForm_KeyPress);
            this.panel2.ResumeLayout(false);
            this.profilePanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.CommonPage.ResumeLayout(false);
            this.localProfilepanel.ResumeLayout(false);
            this.localProfilepanel.PerformLayout();
            this.fileSettingsPanel.ResumeLayout(false);
            this.DevicePage.ResumeLayout(false);
            this.devicePanel.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.deviceParamPanel.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.addDeletePanel.ResumeLayout(false);
            this.SubsystemPage.ResumeLayout(false);
            this.subsystemPanel.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.ExtParametersPage.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#region Init

		/// <summary>
		/// Returns true only when the dialog closes with OK, after the settings have been written;
		/// any other close leaves the file settings untouched and skips profile.SaveSettings.
		/// </summary>
		public bool Execute()
		{
            // The cursor is made visible for the dialog; it is hidden again below only under the
            // online-profile condition.
            Cursor.Show();
        
			// Init must run before LoadSettings, because LoadLocalProfile selects guiName's item
			// from the data source that Init binds.
			Init();
			// This fills driversInfo, which GetIODevices needs once a device with a virtual port
			// is shown.
			LoadSystemState();
			LoadSettings();

            CashProfile cashProfile = CashProfile.GetUniqueInstance();
            // A local profile store with no profiles at all gets one new profile, and the view is
            // loaded again so the dialog opens with a profile to edit.
            if (cashProfile.IsLocalProfileInit && cashProfile.Profiles.Length == 0)
            {
                cashProfile.AddNewProfile();
                LoadSettings();
            }
        
			bool curState = false;
			// SaveSettings runs only on OK; Cancel still leaves any device and subsystem edits
			// already made in the singleton's collections.
			if( this.ShowDialog()== DialogResult.OK)
			{
				SaveSettings();
				curState = true;
			}		

            // Hides the cursor again after the dialog only when the online profile is loaded and
            // the NotCheckAccessClose privilege parameter is set.
            if (cashProfile.IsOnlineProfileLoad && cashProfile.Parameters[QuaneRen.MP2003.Globals.CashDesk.CashPvg.NotCheckAccessClose])
            {
                Cursor.Hide();
            }
        
			return curState;
		}
		/// <summary>
		/// guiName is bound to the online profiles with ProfileId as value; SaveLocalProfile later
		/// casts its SelectedItem back to CashProfile.OnlineProfile.
		/// </summary>
		private void Init()
		{
			CashProfile profile = CashProfile.GetUniqueInstance();

			this.guiName.ValueMember = "ProfileId";
			this.guiName.DisplayMember = "ProfileName";
			this.guiName.DataSource = profile.OnlineProfiles;
		}

		/// <summary>
		/// Rebuilds the driver tree with one group node per device type, in the order of the calls
		/// below; BeginUpdate/EndUpdate hold off repainting until all groups are added.
		/// </summary>
		private void LoadSystemState()
		{
			//--Drivers
			drivers.BeginUpdate();
			drivers.Nodes.Clear();
            LoadDevice(QuaneRen.Devices.DeviceType.CashReceiver);
            LoadDevice(QuaneRen.Devices.DeviceType.Printer);
			LoadDevice(QuaneRen.Devices.DeviceType.Scale);
			LoadDevice(QuaneRen.Devices.DeviceType.ExtDisplay);
			LoadDevice(QuaneRen.Devices.DeviceType.Pinpad);
            LoadDevice(QuaneRen.Devices.DeviceType.BlankPaperSensor);
            LoadDevice(QuaneRen.Devices.DeviceType.ScanReader);
            LoadDevice(QuaneRen.Devices.DeviceType.EquipmentCoverController);
            LoadDevice(QuaneRen.Devices.DeviceType.H2H);
            LoadDevice(QuaneRen.Devices.DeviceType.Protection);
			drivers.EndUpdate();
		}

        /// <summary>
        /// The integer value of the device type is used as the image index into imageList4 for the
        /// group node and for each of its driver leaves.
        /// </summary>
        private void LoadDevice(QuaneRen.Devices.DeviceType deviceType)
		{
            QuaneRen.Devices.DeviceInfo[] deviceInfoList = CashDeskSys.DeviceManager.GetDeviceNames(deviceType);
            // Appending here keeps driversInfo in step with the tree for GetIODevices.
            driversInfo.AddRange(deviceInfoList);
            TreeNode[] nodes = new TreeNode[deviceInfoList.Length];
            for (int iInfo = 0; iInfo < deviceInfoList.Length; iInfo++)
			{
                nodes[iInfo] = new TreeNode(deviceInfoList[iInfo].DeviceDriver.DeviceFriendlyName, (int)deviceType, (int)deviceType);
                // Driver leaves carry their DeviceInfo in Tag; AddDevice and
                // devices_SelectedIndexChanged read it from there.
                nodes[iInfo].Tag = deviceInfoList[iInfo];
			}
            TreeNode curNode = new TreeNode(QuaneRen.Devices.DeviceInfo.DeviceTypeDescription(deviceType), (int)deviceType, (int)deviceType, nodes);
			// A null Tag marks the group node, so AddDevice ignores it when it is selected.
			curNode.Tag = null;
			drivers.Nodes.Add(curNode);
		}

		/// <summary>
		/// Sets which panels can be used from the profile state and the parameter check box; called
		/// after every profile load and every check box change.
		/// </summary>
		private void UpdateMenu()
		{
			// Delete and edit buttons need a selected profile in the combo.
			bool selected = !(this.profiles.SelectedIndex == -1);

            CashProfile cashProfile = CashProfile.GetUniqueInstance();

            profilePanel.Enabled = cashProfile.IsLocalProfileInit;
            localProfilepanel.Enabled = cashProfile.IsLocalProfileInit;
            devicePanel.Enabled = cashProfile.IsLocalProfileInit;
            subsystemPanel.Enabled = cashProfile.IsLocalProfileInit;

			this.deleteProfile.Enabled = selected;
			this.editProfile.Enabled = selected;

            // With no current profile (ProfileId -1) the profile panel may still be enabled so one
            // can be added or picked, but every per-profile panel is shut off.
            if (cashProfile.ProfileId == -1)
            {
                subsystemPanel.Enabled = false;
                devicePanel.Enabled = false;
                localProfilepanel.Enabled = false;
            }

            // The check box swaps the driver tree and add/delete buttons for the device parameter
            // panel; both are never shown at once.
            addDeletePanel.Visible = !paramCheckBox.Checked;
            drivers.Visible = !paramCheckBox.Checked;
            deviceParamPanel.Visible = paramCheckBox.Checked;
		}

		/// <summary>
		/// Loads file-level settings into the combos and then the local profile; Execute calls it
		/// again after creating a first profile.
		/// </summary>
		private void LoadSettings()
		{
			//--Culture
			string savedCulture = FileSettings.GetString(Const.FileSetting.Culture.ToString(),"");
			int j=0;
			// Const.Culture maps the display key shown in the combo to the stored culture string;
			// the item whose mapped value equals the saved string is selected.
			foreach(string curCulture in Const.Culture.Keys)
			{
				culture.Items.Add(curCulture);
				if( (string)Const.Culture[curCulture] == savedCulture) culture.SelectedIndex = j;
				j++;

			}
			// If the saved culture matches no entry, or none is stored, the first entry is chosen.
			if( culture.SelectedIndex == -1) culture.SelectedIndex = 0;

			//--DB type
			DBType type = (DBType)Enum.Parse(typeof(DBType),FileSettings.GetString(Const.FileSetting.dbTypeCashDesk),true);
			// Index 0 means MSSQL and index 1 Firebird, the same mapping SaveSettings uses; any
			// other parsed type leaves the combo selection as it was.
			if( type ==  DBType.MSSQL)
				dbType.SelectedIndex = 0;
			else if(type == DBType.Firebird)
				dbType.SelectedIndex = 1;

			//--Load Local Profile
			LoadLocalProfile();
		}

		//--Loads Local Profile
		private void LoadLocalProfile()
	        {
			// Binds the profile combo and fills every per-profile control from the current
			// profile, then the device list and subsystem tree.
			CashProfile profile = CashProfile.GetUniqueInstance();
			if(profile.IsLocalProfileInit)
			{
				profiles.DisplayMember = "ProfileName";
				profiles.ValueMember = "ProfileId";
				// Rebinding the data source refreshes names after a rename, add or delete.
				profiles.DataSource = profile.Profiles;
				if( profiles.Items.Count>0)
				{
					// ProfileId -1 means no current profile, so the combo shows no selection and
					// the fields keep their contents.
					if( profile.ProfileId!=-1)
					{
						// A programmatic selection does not raise SelectionChangeCommitted, so
						// this does not re-enter profiles_SelectionChangeCommitted.
						profiles.SelectedValue = profile.ProfileId;									
						sareaId.Text = profile.SareaId.ToString();
						cashDeskId.Text = profile.CashDeskId.ToString();
						cashDeskName.Text = profile.CashDeskName;
						dataServerName.Text = profile.DataServerPath;
                        cashDeskExId.Text = profile.CashDescExtId.ToString();
                        tbSelfServiceHallId.Text = profile.SelfServiceHallId.ToString();
                        tbSelfServicePlaceId.Text = profile.SelfServicePlaceId.ToString();
						traningMode.Checked = profile.IsTrainingMode;
                        shotDownComp.Checked = profile.ShotDownComp;
						// Selection is by object, so it works only if this value is one of the
						// items in the OnlineProfiles list bound by Init.
						guiName.SelectedItem = profile.OnlineProfileLocalValue;
				
						LoadDevicesProfile();
						LoadSubsystemProfile();
					}
					else
					{
						profiles.SelectedIndex = -1;
					}
				}
			}

			// Runs even when the local profile is not initialized, so the panels are disabled in
			// that case.
			UpdateMenu();
		}

		private void LoadDevicesProfile()
		{
			LoadDevicesProfile(devices);
		}

        /// <summary>
        /// Clears and refills the list from the profile's devices, each item tagged with its
        /// CashProfile.Device and with the port text in a second column.
        /// </summary>
        private void LoadDevicesProfile(ListView list)
		{
			//--Devices
			list.BeginUpdate();
			list.Items.Clear();

			CashProfile profile = CashProfile.GetUniqueInstance();
			if( profile.IsLocalProfileInit)
			{
				foreach(CashProfile.Device curDevice in profile.Devices.Devices)
				{
					ListViewItem item = list.Items.Add(curDevice.DeviceFriendlyName);
					item.Tag = curDevice;
                    item.SubItems.Add(curDevice.DevicePort.ToString());
				}
			}
			list.EndUpdate();
			// Selecting the first item raises devices_SelectedIndexChanged for the device list,
			// which loads its parameters and port into the editor.
			if( list.Items.Count >0) 
				list.Items[0].Selected = true;
		}

		/// <summary>
		/// Rebuilds the subsystem tree with one group per subsystem; the last argument to each call
		/// is the image index in imageList4 for the group node.
		/// </summary>
		private void LoadSubsystemProfile()
		{
			subsystems.BeginUpdate();
			subsystems.Nodes.Clear();
			CashProfile profile = CashProfile.GetUniqueInstance();
            // With no initialized profile, or no current one, the tree stays empty.
            if (profile.IsLocalProfileInit && profile.ProfileId != -1)
            {
                LoadSubsystem(Const.Subsystems.Caster, CashDeskStings.GetString(2010), 9);
                LoadSubsystem(Const.Subsystems.Printer, CashDeskStings.GetString(2009), 10);
                LoadSubsystem(Const.Subsystems.BlankPaperSensor, CashDeskStings.GetString(2292), 11);
                LoadSubsystem(Const.Subsystems.CameraWatch, CashDeskStings.GetString(2885), 9);

                LoadSubsystem(Const.Subsystems.Scale, CashDeskStings.GetString(2467), 1);
                LoadSubsystem(Const.Subsystems.ExtDisplay, CashDeskStings.GetString(2468), 1);
                LoadSubsystem(Const.Subsystems.Pinpad, CashDeskStings.GetString(2513), 1);
                LoadSubsystem(Const.Subsystems.Protection, CashDeskStings.GetString(2645), 1);
                LoadSubsystem(Const.Subsystems.ScanReader, CashDeskStings.GetString(2673), 1);
                LoadSubsystem(Const.Subsystems.EquipmentCoverController, CashDeskStings.GetString(2764), 1);
            }
			subsystems.EndUpdate();
		}

        /// <summary>
        /// Loads system elements
        /// </summary>
        private void LoadSubsystem(Const.Subsystems subsystem, string name, int iconIndex)
		{
			CashProfile profile = CashProfile.GetUniqueInstance();

			CashProfile.Device[] devices = profile.Subsystems.GetDevices(subsystem);
			TreeNode[] nodes = new TreeNode[devices.Length];
			int i=0;
			foreach(CashProfile.Device curDevice in devices)
			{
				string displayName;
				// Protection devices show only their name; others show name and port, for example
				// a device "Printer" on port "COM1" becomes "Printer(COM1)".
				if(subsystem == Const.Subsystems.Protection)
				{
					displayName = curDevice.DeviceFriendlyName;
				}
				else
				{
					displayName = String.Format("{0}({1})", curDevice.DeviceFriendlyName, curDevice.DevicePort.ToString());
				}

				nodes[i] = new TreeNode(displayName, (int)curDevice.DeviceType, (int)curDevice.DeviceType);
				nodes[i].Tag = curDevice;
				++i;
			}
			TreeNode node = new TreeNode(name,iconIndex, iconIndex, nodes);
			node.Tag = subsystem;
			subsystems.Nodes.Add(node);
		}

		/// <summary>
		/// Copies the edit fields into the current profile; skipped when no profile is selected or
		/// current.
		/// </summary>
		private void SaveLocalProfile()
		{
			CashProfile profile = CashProfile.GetUniqueInstance();
			if( profiles.SelectedIndex!=-1 && profile.ProfileId!=-1)
			{
				// int.Parse depends on sareaId_TextChanged, which keeps these boxes non-empty and
				// made only of numeric characters.
				profile.SareaId = int.Parse(sareaId.Text);
				profile.CashDeskId = int.Parse(cashDeskId.Text);
                profile.CashDescExtId = int.Parse(cashDeskExId.Text);
                profile.SelfServiceHallId = int.Parse(tbSelfServiceHallId.Text);
                profile.SelfServicePlaceId = int.Parse(tbSelfServicePlaceId.Text);
				profile.CashDeskName = cashDeskName.Text;
				profile.DataServerPath = dataServerName.Text;
				profile.OnlineProfileLocalValue = (CashProfile.OnlineProfile)guiName.SelectedItem;
				profile.IsTrainingMode = traningMode.Checked;
                profile.ShotDownComp = shotDownComp.Checked;
			}

		}

		/// <summary>
		/// Writes culture and database settings to the settings file, then the local profile
		/// fields, then persists the profile.
		/// </summary>
		private void SaveSettings()
		{
			//--Culture
			FileSettings.SetParameter(Const.FileSetting.Culture.ToString(),(string)Const.Culture[this.culture.Text]);

			//--DB Type
			DBType type = DBType.MSSQL;
			// Any index other than 1 is saved as MSSQL.
			if(this.dbType.SelectedIndex==1)
				type = DBType.Firebird;
			FileSettings.SetParameter(Const.FileSetting.dbTypeCashDesk,type.ToString());
			FileSettings.SetParameter(DBConst.dbType,type.ToString());

			// The engine-specific location, database name, login and password are copied into the
			// generic DBConst keys, so those keys follow the chosen engine.
			if(type == DBType.MSSQL)
			{
				FileSettings.SetParameter(DBConst.srvLocation,FileSettings.GetString(Const.FileSetting.srvLocationMSSQL));
				FileSettings.SetParameter(DBConst.dbName,FileSettings.GetString(Const.FileSetting.dbNameMSSQL));
				FileSettings.SetParameter(DBConst.login,FileSettings.GetString(Const.FileSetting.loginMSSQL));
				FileSettings.SetParameter(DBConst.psw,FileSettings.GetString(Const.FileSetting.pswMSSQL));
			}
			else
			{
				FileSettings.SetParameter(DBConst.srvLocation,FileSettings.GetString(Const.FileSetting.srvLocationFB));
				FileSettings.SetParameter(DBConst.dbName,FileSettings.GetString(Const.FileSetting.dbNameFB));
				FileSettings.SetParameter(DBConst.login,FileSettings.GetString(Const.FileSetting.loginFB));
				FileSettings.SetParameter(DBConst.psw,FileSettings.GetString(Const.FileSetting.pswFB));
			}
			//--Local Profile
			SaveLocalProfile();

			CashProfile profile = CashProfile.GetUniqueInstance();
			if(profile.IsLocalProfileInit)
				profile.SaveSettings();
		}

		#endregion


		#region Devices & drivers

		/// <summary>
		/// Adds a profile device for the selected driver leaf with the driver's default port, then
		/// rebuilds the list, which reselects the first item.
		/// </summary>
		private void AddDevice()
		{
            if (drivers.SelectedNode != null && drivers.SelectedNode.Tag!=null && 
                drivers.SelectedNode.Tag is QuaneRen.Devices.DeviceInfo)
			{
                CashProfile profile = CashProfile.GetUniqueInstance();
                QuaneRen.Devices.DeviceInfo deviceInfo = (QuaneRen.Devices.DeviceInfo)drivers.SelectedNode.Tag;
                profile.Devices.AddDevice(deviceInfo.DeviceType, deviceInfo.DeviceDriver.DeviceName, deviceInfo.DeviceDriver.DefaultPort);
				LoadDevicesProfile();
			}
		}

		/// <summary>
		/// Removes the selected device from the profile by IdDevice and then only that item from
		/// the list, without rebuilding.
		/// </summary>
		private void DeleteDevice()
		{
			if(devices.SelectedItems.Count>0)
			{
				ListViewItem item = devices.SelectedItems[0]; 
				CashProfile.Device device = (CashProfile.Device)item.Tag;

				CashProfile profile = CashProfile.GetUniqueInstance();
				profile.Devices.DeleteDevice(device.IdDevice);
				devices.Items.Remove(item);
			}
		}

		/// <summary>
		/// Acts only on a device node, never a group; the subsystem is read from the parent's Tag
		/// before the node is removed.
		/// </summary>
		private void DeleteDeviceSubsystem()
		{
			if(subsystems.SelectedNode!=null && subsystems.SelectedNode.Parent!=null)
			{
				CashProfile profile = CashProfile.GetUniqueInstance();

				int idDevice = ((CashProfile.Device)subsystems.SelectedNode.Tag).IdDevice;
				Const.Subsystems subsystem = (Const.Subsystems)subsystems.SelectedNode.Parent.Tag;
				profile.Subsystems.DeleteDevice(idDevice, subsystem);

				subsystems.Nodes.Remove(subsystems.SelectedNode);
                // A Protection entry is also removed from the profile's device list, matching
                // AddDeviceSubsystem, which adds the device back there when placing it in
                // Protection.
                if (subsystem == Const.Subsystems.Protection)
                {
                    profile.Devices.DeleteDevice(idDevice);
                }

			}
		}

		/// <summary>
		/// Needs both a subsystem node and a device in the candidate list; a selected device node
		/// is replaced by its group.
		/// </summary>
		private void AddDeviceSubsystem()
		{
			
			if(subsystems.SelectedNode==null || subsystemDevices.SelectedItems.Count==0) return;

             CashProfile profile = CashProfile.GetUniqueInstance();

			TreeNode subsystemNode= subsystems.SelectedNode;
			if(subsystemNode.Parent!=null)
				subsystemNode = subsystemNode.Parent;

			CashProfile.Device device = (CashProfile.Device)subsystemDevices.SelectedItems[0].Tag;
			Const.Subsystems subsystem = (Const.Subsystems)subsystemNode.Tag;
			// These subsystems hold at most one device, so adding stops if one is already
			// assigned.
			if( subsystem == Const.Subsystems.Scale || 
				subsystem == Const.Subsystems.ExtDisplay || 
				subsystem == Const.Subsystems.Pinpad ||
                subsystem == Const.Subsystems.Protection ||
                subsystem == Const.Subsystems.ScanReader ||
                subsystem == Const.Subsystems.EquipmentCoverController)
			{
				CashProfile.Device[] d = profile.Subsystems.GetDevices(subsystem);
				
				if( d.Length > 0) return;
			}

			//--Нужная заглушка для удаления декодера
			if( subsystem == Const.Subsystems.Protection)
			{
				profile.Devices.DeleteDevice(device.IdDevice);
				// The device is replaced by the one AddDevice returns, so the IdDevice used below
				// is the re-added device's id.
				device = profile.Devices.AddDevice(device, new QuaneRen.Globals.Parameter[] { new QuaneRen.Globals.Parameter(1, device.DeviceName, 0, 1024, "") });
			}
			
			// The profile link is made before the duplicate check; the check only decides whether
			// a tree node is added.
			profile.Subsystems.AddDevice( device.IdDevice,subsystem);
			
			bool exists = false;
			foreach (TreeNode node in subsystemNode.Nodes)
			{
				// Node ids are compared so a device already shown under this group is not listed
				// twice.
				if(((CashProfile.Device)node.Tag).IdDevice == device.IdDevice) 
					exists = true;
			}

			if(!exists)
			{
				string deviceName;
				if(subsystem == Const.Subsystems.Protection)
				{
					deviceName = device.DeviceFriendlyName;
				}
				else
				{
					deviceName = String.Format("{0}({1})", device.DeviceFriendlyName, device.DevicePort.ToString());
				}
				TreeNode node = new TreeNode( deviceName, (int)device.DeviceType, (int)device.DeviceType);
				node.Tag = device;
				subsystemNode.Nodes.Add(node);
			}

		}
		/// <summary>
		/// Fills the candidate list for the selected subsystem (or the parent of a selected device)
		/// with the profile devices whose type the switch allows.
		/// </summary>
		private void LoadDevicesForSubsystem()
		{
			
			if( subsystems.SelectedNode==null ) return;

			subsystemDevices.BeginUpdate();
			subsystemDevices.Items.Clear();

			ArrayList intDevices = new ArrayList();
			Const.Subsystems subsystem;
			
			if(subsystems.SelectedNode.Parent==null) 
				subsystem = (Const.Subsystems)subsystems.SelectedNode.Tag;
			else
				subsystem = (Const.Subsystems)subsystems.SelectedNode.Parent.Tag;
			// For example, selecting the Scale group lets only CashReceiver devices be listed; a
			// subsystem with no case here adds no types, so the non-Protection branch lists
			// nothing for it.
			switch(subsystem)
			{
				case Const.Subsystems.Printer:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { 
                        QuaneRen.Devices.DeviceType.Printer,
                        QuaneRen.Devices.DeviceType.ScanReader,
                        QuaneRen.Devices.DeviceType.Protection });
					break;
				}
				case Const.Subsystems.BlankPaperSensor:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { 
                        QuaneRen.Devices.DeviceType.Printer,
                        QuaneRen.Devices.DeviceType.ScanReader,
                        QuaneRen.Devices.DeviceType.Scale,
                        QuaneRen.Devices.DeviceType.BlankPaperSensor,
                        QuaneRen.Devices.DeviceType.ExtDisplay,
                        QuaneRen.Devices.DeviceType.EquipmentCoverController,
                        QuaneRen.Devices.DeviceType.Protection });
					break;
				}
				case Const.Subsystems.Caster:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { 
                        QuaneRen.Devices.DeviceType.Printer,
                        QuaneRen.Devices.DeviceType.ScanReader,
                        QuaneRen.Devices.DeviceType.Scale,
                        QuaneRen.Devices.DeviceType.ExtDisplay,
                        QuaneRen.Devices.DeviceType.BlankPaperSensor,
                        QuaneRen.Devices.DeviceType.EquipmentCoverController,
                        QuaneRen.Devices.DeviceType.Protection });
					break;
				}
				case Const.Subsystems.CameraWatch:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { 
                        QuaneRen.Devices.DeviceType.Printer,
                        QuaneRen.Devices.DeviceType.ScanReader,
                        QuaneRen.Devices.DeviceType.Scale,
                        QuaneRen.Devices.DeviceType.BlankPaperSensor,
                        QuaneRen.Devices.DeviceType.ExtDisplay,
                        QuaneRen.Devices.DeviceType.EquipmentCoverController,
                        QuaneRen.Devices.DeviceType.Protection });
					break;
				}
				case Const.Subsystems.Scale:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { QuaneRen.Devices.DeviceType.CashReceiver });
					break;
				}
				case Const.Subsystems.ExtDisplay:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { QuaneRen.Devices.DeviceType.CashReceiver });
					break;
				}
				case Const.Subsystems.Pinpad:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { QuaneRen.Devices.DeviceType.CashReceiver });
					break;
				}

				case Const.Subsystems.ScanReader:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { QuaneRen.Devices.DeviceType.CashReceiver });
					break;
				}
				case Const.Subsystems.EquipmentCoverController:
				{
                    intDevices.AddRange(new QuaneRen.Devices.DeviceType[] { QuaneRen.Devices.DeviceType.CashReceiver });
					break;
				}
			}


			CashProfile profile = CashProfile.GetUniqueInstance();
		
			if( profile.IsLocalProfileInit)
			{
				// Protection offers the Windows printers from GetWinPrinters instead of profile
				// devices; those items get no port column.
				if(subsystem == Const.Subsystems.Protection)
				{
					foreach (CashProfile.Device curDevice in CashProfile.DevicesProfile.GetWinPrinters())
					{
						ListViewItem item = subsystemDevices.Items.Add(curDevice.DeviceFriendlyName);
						item.Tag = curDevice;
					}
				}
				else
				{
					foreach(CashProfile.Device curDevice in profile.Devices.Devices)
					{
						// ArrayList.Contains compares the boxed enum values with Equals, so a
						// match on device type is by value.
						if(intDevices.Contains(curDevice.DeviceType))
						{
							ListViewItem item = subsystemDevices.Items.Add(curDevice.DeviceFriendlyName);
							item.Tag = curDevice;
							item.SubItems.Add(curDevice.DevicePort.ToString());
						}
					}
				}
			}
			subsystemDevices.EndUpdate();
			// Preselecting the first candidate lets the add button or '+' work without a click.
			if( subsystemDevices.Items.Count >0) 
				subsystemDevices.Items[0].Selected = true;
		}

		#endregion

		#region Event Handlers	

		/// <summary>
		/// Owner-draws each tab: fills the strip to the right of the last tab with the parent's
		/// back colour, then draws the tab as a default-state item with black text.
		/// </summary>
		private void tabControl_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			TabControl tabControl = (TabControl)sender;

			DrawItemState diState;
			Rectangle currentTabRect;

			// A tab in Default state has its text offset by 1 pixel; any other state is drawn as
			// Default with a larger offset, for example bounds at X 10, Y 2 put the text at 14, 5.
			if( e.State == DrawItemState.Default)
			{
				diState = e.State;
				currentTabRect = new Rectangle(e.Bounds.X+1,e.Bounds.Y+1,e.Bounds.Width,e.Bounds.Height+1);
			}
			else
			{
				diState = DrawItemState.Default;
				currentTabRect = new Rectangle(e.Bounds.X+4,e.Bounds.Y+3,e.Bounds.Width,e.Bounds.Height);
			}

			Color bgColor = tabControl.Parent.BackColor; //clr for work area

			//Retrieve window's client rectangle (atea where the tabpages are put in)
			Rectangle tabClientR = tabControl.ClientRectangle;

			//Get Tabpage rectangle specified by its index:
			Rectangle tabR = tabControl.GetTabRect(tabControl.TabCount-1);
			//Create a new rectangle given last button rect's X and Y and client rect width and height:
			Rectangle blanketR = new Rectangle(tabR.X+tabR.Width, tabR.Y, tabClientR.Width-tabR.X-tabR.Width, tabR.Height);

			//Paint that rectangle:
			SolidBrush backBrush = new SolidBrush(bgColor);					
			e.Graphics.FillRectangle(backBrush, blanketR);

			DrawItemEventArgs buttonArgs = new DrawItemEventArgs(e.Graphics,e.Font,e.Bounds,e.Index,diState,Color.White,bgColor);
			buttonArgs.DrawBackground();
        
			buttonArgs.Graphics.DrawString(tabControl.TabPages[e.Index].Text,buttonArgs.Font,Brushes.Black,currentTabRect,StringFormat.GenericDefault);
		}

		//----------------------------------
		//--FIND GUI
		private string[] FindGUINames()
		{
			ArrayList list = new ArrayList();

			//-We go on all libraries in a catalog
            DirectoryInfo dinfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            FileInfo[] files = dinfo.GetFiles("*.dll");
			foreach (FileInfo finfo in files)
			{	
				// A DLL that fails to load or list its types is skipped, and the scan goes on with
				// the next file.
				try
				{
					//--Getting information about library
					Assembly assemblyLoaded = Assembly.LoadFile(finfo.FullName);	
					Type[] types = assemblyLoaded.GetExportedTypes();
					//--We view all resulted types
					foreach (Type mytype in types)
					{
						//--If type realizes an interface IUserInterface 
						if (mytype.GetInterface("IUserInterface") != null)
						{
							// A type that fails to build or return its name is skipped without
							// affecting the other types.
							try
							{
								IUserInterface gui = (IUserInterface) Activator.CreateInstance(mytype); 						
								list.Add(gui.GUIName);
							}
							catch (Exception ex)
							{
								ex.GetType();
							}
						}
					}
				}
				catch(Exception ex)
				{
					ex.GetType();
				}
			}

			return (string[])list.ToArray(typeof (string));
		}

		#endregion

		#region Event Handlers	Common
		//-------------------------
		//-Profiles

		private void profiles_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			SaveLocalProfile();
			CashProfile profile = CashProfile.GetUniqueInstance();
			profile.SetCurrentProfile((int)profiles.SelectedValue);
			LoadLocalProfile();
		}

        /// <summary>
        /// Shared by the five numeric ID boxes: lets through only the digits 0 to 9 and backspace
        /// (character 8).
        /// </summary>
        private void sareaId_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == 8)
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Text that is empty or has a non-numeric character, such as pasted "12a", becomes "0";
        /// that assignment raises TextChanged again, but "0" passes and it stops.
        /// </summary>
        private void sareaId_TextChanged(object sender, System.EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                if(!IsNumber(textBox.Text))
                {
                    textBox.Text = "0";
                }
            }
        }

        /// <summary>
        /// Empty text counts as not a number; Char.IsNumber accepts any Unicode numeric character,
        /// not only 0 to 9.
        /// </summary>
        private bool IsNumber(string str)
        {
            if (str.Length == 0)
                return false;

            foreach(char curChar in str)
            {
                if( !Char.IsNumber(curChar))
                    return false;
            }
            return true;
        }

		private void drivers_DoubleClick(object sender, System.EventArgs e)
		{
			AddDevice();
		}

		/// <summary>
		/// Looks up the selected device's driver leaf by DeviceName, loads its parameters merged
		/// from the profile and the driver's parameter list, and shows its port; if no driver name
		/// matches, the editor keeps its previous contents.
		/// </summary>
		private void devices_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( devices.SelectedItems.Count>0)
			{
				CashProfile.Device device = (CashProfile.Device)devices.SelectedItems[0].Tag;

				foreach(TreeNode node in drivers.Nodes)
				{
					// Only children of group nodes are visited, so every Tag cast here is a
					// DeviceInfo.
					foreach(TreeNode node2 in node.Nodes)
					{
                        if (((QuaneRen.Devices.DeviceInfo)node2.Tag).DeviceDriver.DeviceName == device.DeviceName)
						{
							deviceParameterPanel.Parameters = CashProfile.GetUniqueInstance().Devices.GetDeviceParameters(device.IdDevice, ((QuaneRen.Devices.DeviceInfo)node2.Tag).DeviceDriver.Parameters);

                            SetPort(device.DevicePort, ((QuaneRen.Devices.DeviceInfo)node2.Tag).DeviceDriver.PortTypes);
						}

					}

				}

			}
		}

        /// <summary>
        /// Fills the port editor: port types from the driver's list, then port number, virtual port
        /// and IP fields from the stored port; combo values set here do not raise
        /// SelectionChangeCommitted.
        /// </summary>
        private void SetPort(QuaneRen.Devices.Port port, QuaneRen.Devices.PortType[] portTypes)
        {
			//---Port Type
			portType.Items.Clear();
			portType.Visible = true;
			// A driver with no port types hides the type combo and every port field.
			if(portTypes.Length == 0)
			{
				portType.Visible = false;
				
				DisablePortParameterItems();
			}

			foreach(QuaneRen.Devices.PortType curPortType in portTypes)
			{
				int idx = portType.Items.Add(curPortType);
                if (curPortType == port.Type)
				{
					portType.SelectedIndex = (int)idx;
					// Only the stored port type rebuilds the type-specific controls, so the port
					// number combo holds that type's range before it is matched below.
					SetPortParameters(curPortType);
				}
			}

			//--Port Numbers
			foreach(int curPortNumber in this.portNumber.Items)
			{
				if(curPortNumber == port.Number)
				{
					portNumber.SelectedItem = curPortNumber;
				}
			}

			//--VirtualPorts
            if (port.Type == QuaneRen.Devices.PortType.VirtualPort)
			{
				// Selecting by value works because SetPortParameters binds this combo with
				// DeviceId as ValueMember.
				cbVirtualPortId.SelectedValue = port.Number;
			}

            //---TCP/IP
            try
            {
                // The finally block clears the flag even if an assignment throws, so later edits
                // still reach the profile.
                isSetPort = true;

                ipPort.Text = port.Number.ToString();
                ipAddress.Text = port.IPAddress;
            }
            finally
            {
                isSetPort = false;
            }

        }
		/// <summary>
		/// Rebuilds the fields for the new type, which selects its first port number, and then
		/// writes the resulting port back.
		/// </summary>
		private void portType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			SetPortParameters((QuaneRen.Devices.PortType)portType.SelectedItem);
			ChangePortParameters();
		}

		/// <summary>
		/// Builds a Port from the editor and stores it, with the current parameters, on the
		/// selected device; the list item gets the updated device object and new port text.
		/// </summary>
		private void ChangePortParameters()
		{
            if (isSetPort)
            {
                return;
            }

			if( devices.SelectedItems.Count>0)
			{
				ListViewItem item = devices.SelectedItems[0]; 
				CashProfile.Device device = (CashProfile.Device)item.Tag;

				QuaneRen.Devices.Port port;
				try
				{
					// GetPort throws for an empty virtual port and for IP port text int.Parse
					// rejects; the error is logged and shown, and nothing is stored.
					port = GetPort();
				}
				catch(Exception exc)
				{
					Log.Write(exc, this);
					MessageForm messageForm = new MessageForm();
					messageForm.ShowError(exc.Message);
					messageForm.Close();
					return;
				}

				CashProfile profile = CashProfile.GetUniqueInstance();
				profile.Devices.EditDevice(device.IdDevice, port, deviceParameterPanel.Parameters);
				item.Tag = profile.Devices[device.IdDevice];
				item.SubItems[1].Text = port.ToString();
			}
		}

        /// <summary>
        /// Reads the port from the editor; with no type selected it picks the first listed type, or
        /// returns a Null port when the list is empty.
        /// </summary>
        private QuaneRen.Devices.Port GetPort()
        {
            QuaneRen.Devices.Port port = new QuaneRen.Devices.Port(QuaneRen.Devices.PortType.Null);

			if(portType.SelectedItem == null)
			{
				if(portType.Items.Count>0)
				{
					portType.SelectedItem=portType.Items[0];
				}
				else
				{
					return port;
				}
			}

            QuaneRen.Devices.PortType type = (QuaneRen.Devices.PortType)portType.SelectedItem;
			switch(type)
			{
                case QuaneRen.Devices.PortType.Com:
                case QuaneRen.Devices.PortType.Usb:
				{
                    // For example type Com with port number 3 selected gives a COM port numbered
                    // 3.
                    port = new QuaneRen.Devices.Port(type, (int)portNumber.SelectedItem);
					break;
				}
                case QuaneRen.Devices.PortType.Null:
				{
					port = new QuaneRen.Devices.Port(type);
					break;
				}
                case QuaneRen.Devices.PortType.IPPort:
				{
                    port = new QuaneRen.Devices.Port(type, int.Parse(ipPort.Text), ipAddress.Text);
					break;
				}
                case QuaneRen.Devices.PortType.VirtualPort:
				{
                    if (cbVirtualPortId.SelectedValue == null)
                    {
                        throw new MPException(GetString(1166));
                    }
					port = new QuaneRen.Devices.Port(type, (int)cbVirtualPortId.SelectedValue);
					break;
				}
			}
            return port;
		}


		//--Port Parameters

		private void DisablePortParameterItems()
		{
			this.ipLabel.Visible = false;
			this.ipAddress.Visible = false;
			this.ipPort.Visible = false;
			this.portNumber.Visible = false;
			this.cbVirtualPortId.Visible = false;
		}

        /// <summary>
        /// Rebuilds the port number range and visible fields for one port type; a Null type leaves
        /// all of them hidden.
        /// </summary>
        private void SetPortParameters(QuaneRen.Devices.PortType portType)
		{
			portNumber.Items.Clear();
			
			DisablePortParameterItems();

			switch(portType)
			{
                case QuaneRen.Devices.PortType.Com:
				{
					portNumber.Visible = true;
					// Com offers numbers 1 to 19 and Usb 1 to 2, each with the first number
					// preselected.
					for(int i = 1; i<=19;i++)
						portNumber.Items.Add(i);
                    if (portNumber.Items.Count > 0)
                        portNumber.SelectedIndex = 0;
					break;
				}
                case QuaneRen.Devices.PortType.Usb:
				{
					portNumber.Visible = true;
					for(int i = 1; i<=2;i++)
						portNumber.Items.Add(i);
					portNumber.SelectedIndex = 0;
					break;
				}
                case QuaneRen.Devices.PortType.IPPort:
				{
					ipLabel.Visible = true;
					ipAddress.Visible = true;
					ipPort.Visible = true;

					break;
				}
                case QuaneRen.Devices.PortType.VirtualPort:
				{
					cbVirtualPortId.Visible = true;
					cbVirtualPortId.ValueMember = "DeviceId";
					cbVirtualPortId.DisplayMember = "DeviceName";

					// The list is rebuilt from GetIODevices on each call, so it reflects the
					// profile's current devices.
					cbVirtualPortId.DataSource = GetIODevices();

					break;
				}
			}
		}

		/// <summary>
		/// Read-only id and label pair for binding the virtual port combo; the property names are
		/// the ValueMember and DisplayMember strings set in SetPortParameters.
		/// </summary>
		private class IODeviceInfo
		{
			public IODeviceInfo(int deviceId, string deviceName)
			{
				this.deviceId = deviceId;
				this.deviceName = deviceName;
			}

			public int DeviceId
			{
				get
				{
					return deviceId;
				}
			}

			public string DeviceName
			{
				get
				{
					return deviceName;
				}
			}

			string deviceName;
			int deviceId;

		}

		/// <summary>
		/// Lists the profile devices whose driver, found in driversInfo by DeviceName, implements
		/// IDeviceMessage, each labelled like "Name (port)".
		/// </summary>
		private IODeviceInfo[] GetIODevices()
		{
			CashProfile profile = CashProfile.GetUniqueInstance();

			System.Collections.Generic.List<IODeviceInfo> removable = new System.Collections.Generic.List<IODeviceInfo>();
			foreach(CashProfile.Device curDevice in profile.Devices.Devices)
			{
				foreach (QuaneRen.Devices.DeviceInfo curDeviceInfo in driversInfo)
				{
					if(curDeviceInfo.DeviceDriver.DeviceName == curDevice.DeviceName)
					{
                        // The first driver with a matching name decides; later entries with the
                        // same name are not examined.
                        if (!(curDeviceInfo.DeviceDriver is QuaneRen.Devices.IDeviceMessage))
							break;

						removable.Add(new IODeviceInfo(curDevice.IdDevice, String.Format("{0} ({1})", curDevice.DeviceFriendlyName, curDevice.DevicePort)));
						break;

					}
				}
			}

			return removable.ToArray();
		}

		#endregion

		#region Event Handlers	Device		

		private void addDevice_Click(object sender, System.EventArgs e)
		{
			AddDevice();
		}

		private void deleteDevice_Click(object sender, System.EventArgs e)
		{
			DeleteDevice();
		}

		private void subsystems_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			LoadDevicesForSubsystem();
		}

		private void addDeviceSub_Click(object sender, System.EventArgs e)
		{
			AddDeviceSubsystem();
		}

		private void deleteDeviceSub_Click(object sender, System.EventArgs e)
		{
			DeleteDeviceSubsystem();	
		}
		//------------------------

		private void subsystemDevices_DoubleClick(object sender, System.EventArgs e)
		{
			AddDeviceSubsystem();
		}

		/// <summary>
		/// Only SubsystemPage has this Tag (set in InitializeComponent); the tree is rebuilt so
		/// device adds and deletes made on the device tab show up.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string sel = tabControl.SelectedTab.Tag as string;
			if( sel!=null && sel=="SYBSYSTEM")
			{
				LoadSubsystemProfile();
				LoadDevicesForSubsystem();
			}

		}

		//--Local Profile

		private void addProfile_Click(object sender, System.EventArgs e)
		{
			SaveLocalProfile();

			CashProfile profile = CashProfile.GetUniqueInstance();
			profile.AddNewProfile();
			LoadLocalProfile();
		}

		/// <summary>
		/// Deletes the current profile in the singleton and reloads the view, which disables
		/// per-profile panels if no profile becomes current.
		/// </summary>
		private void deleteProfile_Click_1(object sender, System.EventArgs e)
		{
			CashProfile profile = CashProfile.GetUniqueInstance();
			profile.DeleteProfile();
			LoadLocalProfile();
		}

		private void panel4_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		private void paramCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateMenu();
		}

		/// <summary>
		/// Stores edited parameters with the port now in the editor, handling a GetPort failure the
		/// same way ChangePortParameters does.
		/// </summary>
		private void deviceParameterPanel_ParameterChanged(object sender, System.EventArgs e)
		{
			if (devices.SelectedItems.Count > 0)
			{
				ListViewItem item = devices.SelectedItems[0];
				CashProfile.Device device = (CashProfile.Device)item.Tag;

				QuaneRen.Devices.Port port;
				try
				{
					port = GetPort();
				}
				catch (Exception exc)
				{
					Log.Write(exc, this);
					MessageForm messageForm = new MessageForm();
					messageForm.ShowError(exc.Message);
					messageForm.Close();
					return;
				}

				CashProfile profile = CashProfile.GetUniqueInstance();
				profile.Devices.EditDevice(device.IdDevice, port, deviceParameterPanel.Parameters);
			}
		}

		/// <summary>
		/// The new name goes into the singleton and the view is reloaded so the profile combo shows
		/// it.
		/// </summary>
		private void editProfile_Click(object sender, System.EventArgs e)
		{
			ProfileNameForm form = new ProfileNameForm();
			if(form.Execute(CashProfile.GetUniqueInstance().ProfileName))
			{
				CashProfile.GetUniqueInstance().ProfileName = form.ProfileName;
				LoadLocalProfile();
			}
			form.Close();
		}

		private void portNumber_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			ChangePortParameters();
		}

        /// <summary>
        /// A non-integer entry clears the box and shows an error; an integer entry writes the port
        /// back unless SetPort is filling the box.
        /// </summary>
        private void ipPort_TextChanged(object sender, System.EventArgs e)
        {
            if(Const.IsInteger(ipPort.Text))
            {
                ChangePortParameters();
                return;
            }
            ipPort.Text = "";
            MessageForm messageForm = new MessageForm();
            messageForm.ShowError(GetString(1082));
            messageForm.Close();
        }

		private void ipAddress_TextChanged(object sender, System.EventArgs e)
		{
			ChangePortParameters();
		}

        /// <summary>
        /// Same filter as sareaId_KeyPress: only the digits 0 to 9 and backspace.
        /// </summary>
        private void ipPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == 8)
                e.Handled = false;
            else
                e.Handled = true;
        }

		/// <summary>
		/// Shows the parameter panel's validation message in the application's error box.
		/// </summary>
		private void deviceParameterPanel_ErrorInfo(object sender, QuaneRen.Globals.Forms.ErrorInfoEventArgs e)
		{
			MessageForm messageForm = new MessageForm();
			messageForm.ShowError(e.Message);
			messageForm.Close();
		}

		/// <summary>
		/// KeyPreview lets the form see '+' and '-' first; the active page's Name picks whether
		/// they add or delete a device or a subsystem device.
		/// </summary>
		private void SettingsForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if( tabControl.SelectedTab.Name == "DevicePage")
			{
				if(e.KeyChar=='+')
				{
					AddDevice();
				}
				else if(e.KeyChar=='-')
				{
					DeleteDevice();
				}
			}
			else if(tabControl.SelectedTab.Name == "SubsystemPage")
			{
				if(e.KeyChar=='+')
				{
					AddDeviceSubsystem();
				}
				else if(e.KeyChar=='-')
				{
					DeleteDeviceSubsystem();
				}
			}
		}

		/// <summary>
		/// Double-clicking a subsystem device node removes it; on a group node nothing happens.
		/// </summary>
		private void subsystems_DoubleClick(object sender, System.EventArgs e)
		{
			DeleteDeviceSubsystem();
		}

		private void cbVirtualPortId_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			ChangePortParameters();
		}

		//--Devices
		private void devices_DoubleClick(object sender, System.EventArgs e)
		{
			DeleteDevice();
		}
		#endregion

		#region ComboBox CompareTo Class

		//---for filter use
		public int Compare(object item1, object item2)
		{
			if (item1 == null)
			{
				if (item2 == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}

			if (item2 == null)
			{
				return 1;
			}

			string firstString = this.portNumber.GetItemText(item1); 
			string secondString = this.portNumber.GetItemText(item2);

			// Compare the two strings using the current
			// CultureInfo.CompareInfo object.
			return Application.CurrentCulture.CompareInfo.Compare(
				firstString, secondString, CompareOptions.StringSort);
		}

		#endregion
	}
}
