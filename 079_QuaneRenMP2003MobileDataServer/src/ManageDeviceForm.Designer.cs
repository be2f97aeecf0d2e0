namespace QuaneRen.MP2003.MobileDataServer
{
	partial class ManageDeviceForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageDeviceForm));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.gbxParameters = new System.Windows.Forms.GroupBox();
			this.chckbxLockDevice = new System.Windows.Forms.CheckBox();
			this.nudIPPort = new System.Windows.Forms.NumericUpDown();
			this.lblIPPort = new System.Windows.Forms.Label();
			this.edtParameterString = new System.Windows.Forms.TextBox();
			this.lblParameterString = new System.Windows.Forms.Label();
			this.lblDeviceType = new System.Windows.Forms.Label();
			this.cbxDeviceType = new System.Windows.Forms.ComboBox();
			this.bsDeviceName = new System.Windows.Forms.BindingSource(this.components);
			this.gbxParameters.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudIPPort)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bsDeviceName)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnCancel.Location = new System.Drawing.Point(176, 185);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(104, 26);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Отменить";
			// 
			// btnOk
			// 
			this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnOk.Location = new System.Drawing.Point(64, 185);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(104, 26);
			this.btnOk.TabIndex = 4;
			this.btnOk.Tag = "";
			this.btnOk.Text = "Принять";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// gbxParameters
			// 
			this.gbxParameters.Controls.Add(this.chckbxLockDevice);
			this.gbxParameters.Controls.Add(this.nudIPPort);
			this.gbxParameters.Controls.Add(this.lblIPPort);
			this.gbxParameters.Controls.Add(this.edtParameterString);
			this.gbxParameters.Controls.Add(this.lblParameterString);
			this.gbxParameters.Location = new System.Drawing.Point(12, 52);
			this.gbxParameters.Name = "gbxParameters";
			this.gbxParameters.Size = new System.Drawing.Size(268, 127);
			this.gbxParameters.TabIndex = 6;
			this.gbxParameters.TabStop = false;
			this.gbxParameters.Text = "Параметры подключения";
			// 
			// chckbxLockDevice
			// 
			this.chckbxLockDevice.AutoSize = true;
			this.chckbxLockDevice.Location = new System.Drawing.Point(6, 97);
			this.chckbxLockDevice.Name = "chckbxLockDevice";
			this.chckbxLockDevice.Size = new System.Drawing.Size(176, 17);
			this.chckbxLockDevice.TabIndex = 6;
			this.chckbxLockDevice.Text = "Подключение заблокировано";
			this.chckbxLockDevice.UseVisualStyleBackColor = true;
			// 
			// nudIPPort
			// 
			this.nudIPPort.Location = new System.Drawing.Point(6, 71);
			this.nudIPPort.Maximum = new decimal(new int[] {
			65535,
			0,
			0,
			0});
			this.nudIPPort.Minimum = new decimal(new int[] {
			2200,
			0,
			0,
			0});
			this.nudIPPort.Name = "nudIPPort";
			this.nudIPPort.Size = new System.Drawing.Size(256, 20);
			this.nudIPPort.TabIndex = 5;
			this.nudIPPort.Value = new decimal(new int[] {
			11025,
			0,
			0,
			0});
			// 
			// lblIPPort
			// 
			this.lblIPPort.AutoSize = true;
			this.lblIPPort.Location = new System.Drawing.Point(6, 55);
			this.lblIPPort.Name = "lblIPPort";
			this.lblIPPort.Size = new System.Drawing.Size(32, 13);
			this.lblIPPort.TabIndex = 4;
			this.lblIPPort.Text = "Порт";
			// 
			// edtParameterString
			// 
			this.edtParameterString.Location = new System.Drawing.Point(6, 32);
			this.edtParameterString.MaxLength = 15;
			this.edtParameterString.Name = "edtParameterString";
			this.edtParameterString.Size = new System.Drawing.Size(256, 20);
			this.edtParameterString.TabIndex = 3;
			// 
			// lblParameterString
			// 
			this.lblParameterString.AutoSize = true;
			this.lblParameterString.Location = new System.Drawing.Point(6, 16);
			this.lblParameterString.Name = "lblParameterString";
			this.lblParameterString.Size = new System.Drawing.Size(35, 13);
			this.lblParameterString.TabIndex = 2;
			this.lblParameterString.Text = "label2";
			// 
			// lblDeviceType
			// 
			this.lblDeviceType.AutoSize = true;
			this.lblDeviceType.Location = new System.Drawing.Point(12, 9);
			this.lblDeviceType.Name = "lblDeviceType";
			this.lblDeviceType.Size = new System.Drawing.Size(96, 13);
			this.lblDeviceType.TabIndex = 0;
			this.lblDeviceType.Text = "Тип подключения";
			// 
			// cbxDeviceType
			// 
			this.cbxDeviceType.DataSource = this.bsDeviceName;
			this.cbxDeviceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxDeviceType.FormattingEnabled = true;
			this.cbxDeviceType.Location = new System.Drawing.Point(15, 25);
			this.cbxDeviceType.Name = "cbxDeviceType";
			this.cbxDeviceType.Size = new System.Drawing.Size(265, 21);
			this.cbxDeviceType.TabIndex = 1;
			this.cbxDeviceType.SelectedIndexChanged += new System.EventHandler(this.cbxDeviceType_SelectedIndexChanged);
			// 
			// ManageDeviceForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(292, 223);
			this.Controls.Add(this.gbxParameters);
			this.Controls.Add(this.cbxDeviceType);
			this.Controls.Add(this.lblDeviceType);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManageDeviceForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ManageDeviceForm";
			this.gbxParameters.ResumeLayout(false);
			this.gbxParameters.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudIPPort)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bsDeviceName)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.GroupBox gbxParameters;
		private System.Windows.Forms.NumericUpDown nudIPPort;
		private System.Windows.Forms.Label lblIPPort;
		private System.Windows.Forms.TextBox edtParameterString;
		private System.Windows.Forms.Label lblParameterString;
		private System.Windows.Forms.Label lblDeviceType;
		private System.Windows.Forms.ComboBox cbxDeviceType;
		private System.Windows.Forms.CheckBox chckbxLockDevice;
		private System.Windows.Forms.BindingSource bsDeviceName;
	}
}
