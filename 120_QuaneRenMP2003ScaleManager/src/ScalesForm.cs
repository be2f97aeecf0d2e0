/*
 * Shows a modal dialog for creating or editing a label-printing scale record. The constructor
 * loads the driver list into a BindingSource of ScaleWrapper objects. CreateScales or EditScales
 * then fills the sales area and department lists from MPSettings and shows the dialog in a loop
 * until the user cancels or the port check passes. The driver source's current position decides
 * the port types, the default parameters and the model name written to the Scale. Closing with OK
 * runs ValidateData first, and a failed check keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.Devices;
using QuaneRen.Devices.Scales;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.MP2003.ScaleManager.Globals;

namespace QuaneRen.MP2003.ScaleManager
{
	internal class ScalesForm: System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by StartUpInit; CheckParameters uses the MPSettings passed to it instead.
		/// </summary>
		MPSettings appSettings;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Wraps the department table. UpdateScaleSDept filters it by sales area, and its Current
		/// row supplies the SDeptID that SetScalesParam writes.
		/// </summary>
		private BindingSource sdeptListBiSource = new BindingSource();
		/// <summary>
		/// Holds one ScaleWrapper per loaded driver. Its Position, kept in step with ctlScaleModel,
		/// decides which driver the form uses.
		/// </summary>
		private BindingSource scaleListBiSource = new BindingSource();
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ctlScaleName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox ctlSAreaList;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox ctlSDeptList;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox ctlScaleModel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox ctlScaleSyncBlocked;
		private System.Windows.Forms.ComboBox ctlConType;
		private System.Windows.Forms.Label label5;
		private QuaneRen.Globals.Forms.ParametersPanel parametersPanel;
		private System.Windows.Forms.ComboBox ctlCOMPort;
		private Label lblIPAddress;
		private TextBox ctlIPAddress;
		private TextBox ctlIPPort;
		private Label lblIPPort;
		/// <summary>
		/// Sales area value taken from the settings and passed to GetAliveSalesArea to get the
		/// table of areas shown.
		/// </summary>
		string suppSArea = "";

		public ScalesForm()
		{
			InitializeComponent();
			// Filling the drivers here lets both public methods return null early when no driver
			// is loaded.
			FillScalesList();
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		#endregion

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ctlScaleName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ctlSAreaList = new System.Windows.Forms.ComboBox();
            this.ctlSDeptList = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ctlScaleModel = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ctlIPPort = new System.Windows.Forms.TextBox();
            this.lblIPPort = new System.Windows.Forms.Label();
            this.ctlIPAddress = new System.Windows.Forms.TextBox();
            this.lblIPAddress = new System.Windows.Forms.Label();
            this.ctlCOMPort = new System.Windows.Forms.ComboBox();
            this.parametersPanel = new QuaneRen.Globals.Forms.ParametersPanel(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.ctlConType = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ctlScaleSyncBlocked = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(120, 501);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 26);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Отменить";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(8, 501);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(104, 26);
            this.btnOk.TabIndex = 6;
            this.btnOk.Tag = "";
            this.btnOk.Text = "Принять";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(7, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "Наименование весов:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlScaleName
            // 
            this.ctlScaleName.Location = new System.Drawing.Point(8, 24);
            this.ctlScaleName.MaxLength = 50;
            this.ctlScaleName.Name = "ctlScaleName";
            this.ctlScaleName.Size = new System.Drawing.Size(352, 20);
            this.ctlScaleName.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 16);
            this.label2.TabIndex = 8;
            this.label2.Text = "Торговая площадка:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlSAreaList
            // 
            this.ctlSAreaList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlSAreaList.Location = new System.Drawing.Point(120, 56);
            this.ctlSAreaList.Name = "ctlSAreaList";
            this.ctlSAreaList.Size = new System.Drawing.Size(240, 21);
            this.ctlSAreaList.TabIndex = 1;
            this.ctlSAreaList.SelectionChangeCommitted += new System.EventHandler(this.ctlSalesArea_SelectionChangeCommitted);
            // 
            // ctlSDeptList
            // 
            this.ctlSDeptList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlSDeptList.Location = new System.Drawing.Point(120, 88);
            this.ctlSDeptList.Name = "ctlSDeptList";
            this.ctlSDeptList.Size = new System.Drawing.Size(240, 21);
            this.ctlSDeptList.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(46, 90);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "Отдел:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlScaleModel
            // 
            this.ctlScaleModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlScaleModel.Location = new System.Drawing.Point(120, 136);
            this.ctlScaleModel.Name = "ctlScaleModel";
            this.ctlScaleModel.Size = new System.Drawing.Size(240, 21);
            this.ctlScaleModel.TabIndex = 3;
            this.ctlScaleModel.SelectionChangeCommitted += new System.EventHandler(this.ctlScaleModel_SelectionChangeCommitted);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(48, 138);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 16);
            this.label4.TabIndex = 12;
            this.label4.Text = "Модель:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ctlIPPort);
            this.groupBox1.Controls.Add(this.lblIPPort);
            this.groupBox1.Controls.Add(this.ctlIPAddress);
            this.groupBox1.Controls.Add(this.lblIPAddress);
            this.groupBox1.Controls.Add(this.ctlCOMPort);
            this.groupBox1.Controls.Add(this.parametersPanel);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.ctlConType);
            this.groupBox1.Location = new System.Drawing.Point(4, 168);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 292);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Параметры подключения";
            // 
            // ctlIPPort
            // 
            this.ctlIPPort.Location = new System.Drawing.Point(264, 48);
            this.ctlIPPort.MaxLength = 5;
            this.ctlIPPort.Name = "ctlIPPort";
            this.ctlIPPort.Size = new System.Drawing.Size(82, 20);
            this.ctlIPPort.TabIndex = 7;
            this.ctlIPPort.Validating += new System.ComponentModel.CancelEventHandler(this.ctlIPPort_Validating);
            // 
            // lblIPPort
            // 
            this.lblIPPort.AutoSize = true;
            this.lblIPPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblIPPort.Location = new System.Drawing.Point(254, 51);
            this.lblIPPort.Name = "lblIPPort";
            this.lblIPPort.Size = new System.Drawing.Size(11, 13);
            this.lblIPPort.TabIndex = 6;
            this.lblIPPort.Text = ":";
            // 
            // ctlIPAddress
            // 
            this.ctlIPAddress.Location = new System.Drawing.Point(115, 48);
            this.ctlIPAddress.MaxLength = 15;
            this.ctlIPAddress.Name = "ctlIPAddress";
            this.ctlIPAddress.Size = new System.Drawing.Size(137, 20);
            this.ctlIPAddress.TabIndex = 5;
            this.ctlIPAddress.Validating += new System.ComponentModel.CancelEventHandler(this.ctlIPAddress_Validating);
            // 
            // lblIPAddress
            // 
            this.lblIPAddress.AutoSize = true;
            this.lblIPAddress.Location = new System.Drawing.Point(56, 50);
            this.lblIPAddress.Name = "lblIPAddress";
            this.lblIPAddress.Size = new System.Drawing.Size(53, 13);
            this.lblIPAddress.TabIndex = 4;
            this.lblIPAddress.Text = "IP-адрес:";
            this.lblIPAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlCOMPort
            // 
            this.ctlCOMPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlCOMPort.FormattingEnabled = true;
            this.ctlCOMPort.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9"});
            this.ctlCOMPort.Location = new System.Drawing.Point(266, 17);
            this.ctlCOMPort.Name = "ctlCOMPort";
            this.ctlCOMPort.Size = new System.Drawing.Size(80, 21);
            this.ctlCOMPort.TabIndex = 3;
            // 
            // parametersPanel
            // 
            this.parametersPanel.AutoScroll = true;
            this.parametersPanel.ContlolBorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.parametersPanel.InputLeght = 230;
            this.parametersPanel.Location = new System.Drawing.Point(8, 75);
            this.parametersPanel.Name = "parametersPanel";
            this.parametersPanel.Parameters = new QuaneRen.Globals.Parameter[0];
            this.parametersPanel.Size = new System.Drawing.Size(338, 208);
            this.parametersPanel.TabIndex = 2;
            this.parametersPanel.ErrorInfo += new QuaneRen.Globals.Forms.ErrorInfoEventHandler(this.parametersPanel_ErrorInfo);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 21);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(99, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Тип подключения:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlConType
            // 
            this.ctlConType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlConType.Location = new System.Drawing.Point(116, 17);
            this.ctlConType.Name = "ctlConType";
            this.ctlConType.Size = new System.Drawing.Size(136, 21);
            this.ctlConType.TabIndex = 0;
            this.ctlConType.SelectionChangeCommitted += new System.EventHandler(this.ctlConType_SelectionChangeCommitted);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(5, 493);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(355, 2);
            this.panel1.TabIndex = 18;
            // 
            // ctlScaleSyncBlocked
            // 
            this.ctlScaleSyncBlocked.Location = new System.Drawing.Point(8, 466);
            this.ctlScaleSyncBlocked.Name = "ctlScaleSyncBlocked";
            this.ctlScaleSyncBlocked.Size = new System.Drawing.Size(224, 16);
            this.ctlScaleSyncBlocked.TabIndex = 5;
            this.ctlScaleSyncBlocked.Text = "Синхронизация весов заблокирована";
            // 
            // ScalesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(362, 531);
            this.Controls.Add(this.ctlScaleSyncBlocked);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ctlScaleModel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ctlSDeptList);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ctlSAreaList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ctlScaleName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScalesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Новые весы";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScalesForm_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        /// <summary>
        /// Loads the scale by ID and restores its area, department, model, port and parameters into
        /// the controls. It then repeats the dialog until the user cancels (null) or
        /// CheckParameters accepts the values. The same Scale instance is overwritten on every
        /// round.
        /// </summary>
        public Scale EditScales( MPSettings appSettings, int scaleID)
		{
			Text = CultureStrings.TitleScalesEdit;
			if (scaleListBiSource.List.Count == 0)
			{
				MPMessage.ShowWarning(CultureStrings.ScalesDriverListEmpty);
				return null;
			}
			Scale scale = new Scale(appSettings.DBAccessor, scaleID);
			StartUpInit(appSettings, scale.SAreaID, scale.SDeptID );
			// SelectScales applies the defaults of the model's first port type. The next line
			// reapplies defaults for the stored type, and the saved parameters replace them
			// further down, so this order must stay.
			SelectScales(scale.ScaleModelName);
			SetDefaultScaleParameters(scale.PortType);
            if (scale.PortType == PortType.Serial)
			{
				// The COM list holds "1" to "9", so port N maps to index N-1; COM3 selects index
				// 2.
				ctlCOMPort.SelectedIndex = scale.PortNumber - 1;
			}
            if (scale.PortType == PortType.Network)
            {
                ctlIPPort.Text = scale.PortNumber.ToString();
                ctlIPAddress.Text = scale.PortAddress;
            }
			parametersPanel.Parameters = scale.Parameters;
			ctlScaleName.Text = scale.ScaleName;
			// The checkbox shows the inverse of IsActive.
			ctlScaleSyncBlocked.Checked = !scale.IsActive;
			do
			{
				DialogResult result = ShowDialog();
				if (result != DialogResult.OK)
				{
					return null;
				}
				SetScalesParam( scale );
			}
			while(!CheckParameters(appSettings, scale));
			return scale;
		}

		/// <summary>
		/// Starts from the first driver and its first port type. Each accepted round builds a fresh
		/// Scale through CreateNew for the selected model, so the object from a rejected round is
		/// dropped.
		/// </summary>
		public Scale CreateScales( MPSettings appSettings, int sareaIDToSelect, int sdeptIDToSelect)
		{
			Text = CultureStrings.TitleScalesNew;
			if (scaleListBiSource.List.Count == 0)
			{
				MPMessage.ShowWarning(CultureStrings.ScalesDriverListEmpty);
				return null;
			}
			StartUpInit(appSettings, sareaIDToSelect, sdeptIDToSelect);
			scaleListBiSource.Position = 0;
            SetDefaultScaleParameters();

            Scale createdScales = null;
			do
			{
				DialogResult result = ShowDialog();
				if (result != DialogResult.OK)
				{
					return null;
				}
				createdScales = Domain.Scale.CreateNew(appSettings.DBAccessor, ScaleModelName);
				SetScalesParam( createdScales );
			}
			while(!CheckParameters(appSettings, createdScales));
			return createdScales;
		}

		/// <summary>
		/// Hands the port check to the settings: CheckIPAddress for network scales and
		/// CheckCOMParam for serial ones. A false result shows an error and makes the caller show
		/// the dialog again. Any other port type passes.
		/// </summary>
		bool CheckParameters(MPSettings appSettings, Scale scale)
		{
			if (scale.PortType == PortType.Network && !appSettings.CheckIPAddress(scale))
			{
				MPMessage.ShowError(string.Format(CultureStrings.ScaleIPExists, scale.PortAddress));
				return false;
			}
			if (scale.PortType == PortType.Serial && !appSettings.CheckCOMParam(scale))
			{
				MPMessage.ShowError(string.Format(CultureStrings.ScaleCOMExists, scale.PortNumber));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies the control values into the scale, resets its error number and error text, and
		/// stores the parameter panel's values. PortAddress is written only for network scales.
		/// </summary>
		void SetScalesParam(Scale scale)
		{
			DataRowView drvSDept = (DataRowView)sdeptListBiSource.Current;
			int sdeptID = Convert.ToInt32(drvSDept[SyncConst.ScaleSDept.SDeptID]);
			scale.SDeptID = Convert.ToInt32(sdeptID);
			scale.ScaleName = ctlScaleName.Text;
			scale.ScaleModelName = ScaleModelName;
			scale.PortType = PortType;
            if (scale.PortType == PortType.Serial)
			{
				// Reverses the mapping used when loading: index 0 becomes port 1.
				scale.PortNumber = ctlCOMPort.SelectedIndex + 1;
			}
            if (scale.PortType == PortType.Network)
            {
                // ValidateData has already required numeric text here for network scales before
                // the dialog could close with OK.
                scale.PortNumber = Convert.ToInt32(ctlIPPort.Text);
                scale.PortAddress = ctlIPAddress.Text;
            }
			scale.ErrorNum = 0;
			scale.ScaleError = "";
			scale.IsActive = !ctlScaleSyncBlocked.Checked;
			scale.Parameters = parametersPanel.Parameters;
		}

		/// <summary>
		/// Throws MPException when no driver is current. The returned DeviceName is also the key
		/// that SelectScales matches on.
		/// </summary>
		string ScaleModelName
		{
			get
			{
				if (scaleListBiSource.Current == null)
				{
					throw new MPException(CultureStrings.ScaleDrvNotSelected);
				}
                ScaleWrapper wrapper = (ScaleWrapper)scaleListBiSource.Current;
                return wrapper.Scale.DeviceName;
			}
		}

        /// <summary>
        /// Parses the combo text back into the enum, ignoring case; the items are the enum names
        /// written by FillPortList. It needs a selected item.
        /// </summary>
        PortType PortType
		{
			get
			{
                return (PortType)Enum.Parse(typeof(PortType), ctlConType.SelectedItem.ToString(), true);
			}
		}

		/// <summary>
		/// Fills the area combo. When no department is preselected, it first adds a "not selected"
		/// row with UndefinedID to the department table. The filter is applied before SelectSDept
		/// because filtering changes the row positions.
		/// </summary>
		void StartUpInit(MPSettings appSettings, int sareaIDToSelect, int sdeptIDToSelect )
		{
			this.appSettings = appSettings;

			suppSArea = appSettings.SalesArea;
			FillSuppSArea(appSettings.GetAliveSalesArea(suppSArea), sareaIDToSelect);

			DataTable sdeptList = appSettings.ScaleSDept;
			if (sdeptIDToSelect == DomainHelper.UndefinedID)
			{
				DataRow row = sdeptList.NewRow();
				row[SyncConst.ScaleSDept.SDeptID] = DomainHelper.UndefinedID;
				row[SyncConst.ScaleSDept.SAreaID] = sareaIDToSelect;
				row[SyncConst.ScaleSDept.SDeptName] = CultureStrings.SDeptNotSel;
				row[SyncConst.ScaleSDept.ArtForceNum] = ForceNum.WithQueryOnBarcodeIfNecessery;
				row[SyncConst.ScaleSDept.ReloadData] = ReloadType.OnDemand;
				row[SyncConst.ScaleSDept.UpdateSNum] = 0;
                row[SyncConst.ScaleSDept.KeysSetType] = KeysSetType.None;
                row[SyncConst.ScaleSDept.UpdateKeys] = 0;
				row[SyncConst.DelFlagField] = 0;
				sdeptList.Rows.Add(row);
			}
			sdeptListBiSource.DataSource = sdeptList;
			ctlSDeptList.DataSource = sdeptListBiSource;
			ctlSDeptList.DisplayMember = SyncConst.ScaleSDept.SDeptName;
			UpdateScaleSDept();
			SelectSDept(sdeptIDToSelect);
		}

        void FillScalesList()
        {
            // Each driver is wrapped so the combo shows its DeviceFriendlyName through ToString.
            ILabelPrintScale[] deviceList = ScalesLoader.ScaleModelList;
            List<ScaleWrapper> wrapperList = new List<ScaleWrapper>();
            foreach (ILabelPrintScale scale in deviceList)
            {
                wrapperList.Add(new ScaleWrapper(scale));
            }
            scaleListBiSource.DataSource = wrapperList;
            ctlScaleModel.DataSource = scaleListBiSource;
        }

		/// <summary>
		/// Rebuilds the connection-type list from the current driver and uses its first port type
		/// as the default. This needs a current driver with at least one port type.
		/// </summary>
		void SetDefaultScaleParameters()
		{
            ScaleWrapper wrapper = (ScaleWrapper)scaleListBiSource.Current;
            PortType[] suppPorts = wrapper.Scale.PortTypes;
            PortType defaultPortType = suppPorts[0];
			FillPortList(suppPorts);
			SetDefaultScaleParameters(defaultPortType);
		}

        /// <summary>
        /// Selects the type, loads the driver's default parameters into the panel, and sets COM1 or
        /// the driver's default IP and port. It then switches the visible controls. Parameters the
        /// user has already entered are replaced.
        /// </summary>
        void SetDefaultScaleParameters(PortType portType)
        {
			ctlConType.SelectedItem = portType.ToString();
            ScaleWrapper wrapper = (ScaleWrapper)scaleListBiSource.Current;
            parametersPanel.Parameters = wrapper.Scale.GetDefaultParameters(portType);
            if (portType == PortType.Serial)
			{
				ctlCOMPort.SelectedIndex = 0;
			}
            if (portType == PortType.Network)
            {
                ctlIPPort.Text = wrapper.Scale.DefaultPort.Number.ToString();
                ctlIPAddress.Text = wrapper.Scale.DefaultPort.IPAddress;
            }
			UpdatePortControls();
		}

		/// <summary>
		/// Hides every port control, then shows the COM combo for Serial or the IP pair for
		/// Network; any other type leaves them all hidden.
		/// </summary>
		void UpdatePortControls()
		{
			string suppType = ctlConType.SelectedItem.ToString();
			ctlCOMPort.Visible = false;
			ctlIPAddress.Visible = false;
			ctlIPPort.Visible = false;
			lblIPAddress.Visible = false;
			lblIPPort.Visible = false;
			if (suppType == PortType.Serial.ToString())
			{
				ctlCOMPort.Visible = true;
				return;
			}
			if (suppType == PortType.Network.ToString())
			{
				ctlIPAddress.Visible = true;
				ctlIPPort.Visible = true;
				lblIPAddress.Visible = true;
				lblIPPort.Visible = true;
				return;
			}
		}

        void FillPortList(PortType[] suppPorts)
        {
            ctlConType.Items.Clear();
            foreach (PortType portType in suppPorts)
            {
                ctlConType.Items.Add(portType.ToString());
            }
        }

		/// <summary>
		/// Searches the drivers in order by DeviceName. A miss throws MPException, which passes out
		/// of EditScales.
		/// </summary>
		void SelectScales(string modelName)
		{
			for( int index = 0; index < scaleListBiSource.List.Count; index++ )
			{
                ScaleWrapper scale = (ScaleWrapper)scaleListBiSource.List[index];
                if (scale.Scale.DeviceName == modelName)
                {
                    scaleListBiSource.Position = index;
                    SetDefaultScaleParameters();
                    return;
                }
			}
			throw new MPException(CultureStrings.ScaleDrvNotFoundInList);
		}

		void ctlSalesArea_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			UpdateScaleSDept();
		}

		void ctlScaleModel_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			// The combo is bound to the same list, so its index is also the source position.
			scaleListBiSource.Position = ctlScaleModel.SelectedIndex;
			SetDefaultScaleParameters();
		}

		void ctlConType_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			SetDefaultScaleParameters(PortType);
		}

        /// <summary>
        /// If the requested ID is not among the rows, a placeholder area with UndefinedID goes
        /// first and is selected, with the real areas listed after it. An empty table disables the
        /// combo. Rows.Find needs a primary key on the table.
        /// </summary>
        void FillSuppSArea(DataTable table, int sareaToSelect)
        {
            ctlSAreaList.Items.Clear();
            DataRow row = table.Rows.Find(sareaToSelect);
            if (row == null)
            {
                SalesArea area = new SalesArea(DomainHelper.UndefinedID, CultureStrings.SAreaNotSel);
                ctlSAreaList.Items.Add(area);
                ctlSAreaList.SelectedIndex = 0;
            }

            if (table.Rows.Count == 0)
            {
                ctlSAreaList.Enabled = false;
                return;
            }
            ctlSAreaList.Enabled = true;
            foreach (DataRow palaRow in table.Rows)
            {
                int palaID = Convert.ToInt32(palaRow[SyncConst.ScaleSArea.SAreaID]);
                SalesArea area = new SalesArea(palaID, Convert.ToString(palaRow[SyncConst.ScaleSArea.SAreaName]));
                ctlSAreaList.Items.Add(area);
                if (palaID == sareaToSelect)
                {
                    ctlSAreaList.SelectedItem = area;
                }
            }
        }

        /// <summary>
        /// With no area selected, the filter compares the area ID to NULL. Otherwise it keeps the
        /// area's departments plus the UndefinedID placeholder; for area 5 it reads "SAreaID=5 or
        /// SDeptID=&lt;undefined&gt;". The list is then sorted by name and the first row selected.
        /// </summary>
        void UpdateScaleSDept()
        {
            string filter = "";
            if (ctlSAreaList.SelectedIndex < 0)
            {
                filter = string.Format("{0}=NULL", SyncConst.ScaleSDept.SAreaID);
            }
            else
            {
                SalesArea palaItem = (SalesArea)ctlSAreaList.SelectedItem;
                filter = string.Format("{0}={1} or {2}={3}",
                    SyncConst.ScaleSDept.SAreaID, palaItem.SAreaID,
                    SyncConst.ScaleSDept.SDeptID, DomainHelper.UndefinedID);
            }
            sdeptListBiSource.Filter = filter;
            sdeptListBiSource.Sort = SyncConst.ScaleSDept.SDeptName;
            if (sdeptListBiSource.Count > 0)
            {
                sdeptListBiSource.Position = 0;
            }
        }

		/// <summary>
		/// When no row matches, the position set by UpdateScaleSDept stays.
		/// </summary>
		void SelectSDept(int sdeptID)
		{
			for(int index = 0; index < sdeptListBiSource.Count; index++)
			{
				DataRowView drv = (DataRowView)sdeptListBiSource[index];
				if (sdeptID == Convert.ToInt32(drv[SyncConst.ScaleSDept.SDeptID]))
				{
					sdeptListBiSource.Position = index;
					return;
				}
			}
		}

		/// <summary>
		/// Trims the name, port and IP text in place, then checks them in order, stopping at the
		/// first failure with a message. Placeholder areas and departments fail the check. Port and
		/// IP are checked only for network connections.
		/// </summary>
		bool ValidateData()
		{
			ctlScaleName.Text = ctlScaleName.Text.Trim();
			if (ctlScaleName.Text.Length == 0)
			{
				MPMessage.ShowError(CultureStrings.ScaleNameEmpty);
				ctlScaleName.Focus();
				return false;
			}

			SalesArea sarea = (SalesArea)ctlSAreaList.SelectedItem;
			if (sarea == null || sarea.SAreaID == DomainHelper.UndefinedID)
			{
				MPMessage.ShowError(CultureStrings.SAreaNotSelected);
				return false;
			}

			DataRowView drvSDept = (DataRowView)sdeptListBiSource.Current;
			if (drvSDept == null || 
				Convert.ToInt32(drvSDept[SyncConst.ScaleSDept.SDeptID]) == DomainHelper.UndefinedID)
			{
				MPMessage.ShowError(CultureStrings.SDeptNotSelected);
				return false;
			}

			ctlIPPort.Text = ctlIPPort.Text.Trim();
            if (PortType == PortType.Network && !QuaneRen.Globals.StringHelper.IsNumeric(ctlIPPort.Text) )
            {
                MPMessage.ShowError(CultureStrings.InvalidPortSelected);
                return false;
            }

            ctlIPAddress.Text = ctlIPAddress.Text.Trim();
            if (PortType == PortType.Network && !QuaneRen.Globals.StringHelper.ValidateIP4(ctlIPAddress.Text))
            {
                MPMessage.ShowError(CultureStrings.InvalidIPAddressSelected);
                return false;
            }

			return true;
		}

		/// <summary>
		/// Cancelling the close keeps the modal dialog open, so ShowDialog returns OK only after
		/// ValidateData passes.
		/// </summary>
		void ScalesForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				if (!ValidateData())
				{
					e.Cancel = true;
					return;
				}
			}
		}

		/// <summary>
		/// Shows the parameter panel's error messages to the user.
		/// </summary>
		void parametersPanel_ErrorInfo(object sender, QuaneRen.Globals.Forms.ErrorInfoEventArgs e)
		{
			MPMessage.ShowError(e.Message);
		}

        private void ctlIPAddress_Validating(object sender, CancelEventArgs e)
        {

        }

        private void ctlIPPort_Validating(object sender, CancelEventArgs e)
        {

        }
    }

    /// <summary>
    /// Gives the model combo its display text through ToString and exposes the driver to the form.
    /// </summary>
    class ScaleWrapper
    {
        QuaneRen.Devices.Scales.ILabelPrintScale scale;

        public ScaleWrapper(QuaneRen.Devices.Scales.ILabelPrintScale scale)
        {
            this.scale = scale;
        }

        public override string ToString()
        {
            return scale.DeviceFriendlyName;
        }

        public QuaneRen.Devices.Scales.ILabelPrintScale Scale
        { get { return scale; } }
        
    }
}
