using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Globals;

namespace QuaneRen.Devices.Forms
{
	partial class DeviceSettingsForm
	{
		#region Fields

		private Port _currentPort;
		private List<Parameter> _currentParameters;
		private IDevice _currentDevice;
		private List<IDevice> _devices;

		#endregion Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.deviceComboBox = new System.Windows.Forms.ComboBox();
			this.portNumberLabel = new System.Windows.Forms.Label();
			this.portAddressNumberTextBox = new System.Windows.Forms.TextBox();
			this.deviceNameLabel = new System.Windows.Forms.Label();
			this.portAddressTextBox = new System.Windows.Forms.TextBox();
			this.portAddressLabel = new System.Windows.Forms.Label();
			this.portTypeComboBox = new System.Windows.Forms.ComboBox();
			this.portTypeLabel = new System.Windows.Forms.Label();
			this.parametersGroupBox = new System.Windows.Forms.GroupBox();
			this.parametersPanel = new QuaneRen.Globals.Forms.ParametersPanel(this.components);
			this.portAddressSeparatorLabel = new System.Windows.Forms.Label();
			this.portNumberTextBox = new System.Windows.Forms.TextBox();
			this.parametersGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(162, 429);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(104, 26);
			this.buttonOk.TabIndex = 2;
			this.buttonOk.Text = "Принять";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(272, 429);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(104, 26);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Отменить";
			// 
			// deviceComboBox
			// 
			this.deviceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.deviceComboBox.DisplayMember = "DeviceFriendlyName";
			this.deviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.deviceComboBox.FormattingEnabled = true;
			this.deviceComboBox.Location = new System.Drawing.Point(112, 12);
			this.deviceComboBox.Name = "deviceComboBox";
			this.deviceComboBox.Size = new System.Drawing.Size(264, 21);
			this.deviceComboBox.TabIndex = 21;
			this.deviceComboBox.ValueMember = "DeviceName";
			this.deviceComboBox.SelectedValueChanged += new System.EventHandler(this.deviceComboBox_SelectedValueChanged);
			// 
			// portNumberLabel
			// 
			this.portNumberLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.portNumberLabel.Location = new System.Drawing.Point(9, 67);
			this.portNumberLabel.Name = "portNumberLabel";
			this.portNumberLabel.Size = new System.Drawing.Size(87, 19);
			this.portNumberLabel.TabIndex = 17;
			this.portNumberLabel.Text = "Номер порта:";
			this.portNumberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.portNumberLabel.Visible = false;
			// 
			// portAddressNumberTextBox
			// 
			this.portAddressNumberTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.portAddressNumberTextBox.Location = new System.Drawing.Point(295, 67);
			this.portAddressNumberTextBox.Name = "portAddressNumberTextBox";
			this.portAddressNumberTextBox.Size = new System.Drawing.Size(78, 20);
			this.portAddressNumberTextBox.TabIndex = 19;
			this.portAddressNumberTextBox.Visible = false;
			// 
			// deviceNameLabel
			// 
			this.deviceNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.deviceNameLabel.Location = new System.Drawing.Point(9, 13);
			this.deviceNameLabel.Name = "deviceNameLabel";
			this.deviceNameLabel.Size = new System.Drawing.Size(97, 20);
			this.deviceNameLabel.TabIndex = 14;
			this.deviceNameLabel.Text = "Тип устройства:";
			this.deviceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// portAddressTextBox
			// 
			this.portAddressTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.portAddressTextBox.Location = new System.Drawing.Point(112, 67);
			this.portAddressTextBox.Name = "portAddressTextBox";
			this.portAddressTextBox.Size = new System.Drawing.Size(171, 20);
			this.portAddressTextBox.TabIndex = 20;
			this.portAddressTextBox.Visible = false;
			// 
			// portAddressLabel
			// 
			this.portAddressLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.portAddressLabel.Location = new System.Drawing.Point(9, 67);
			this.portAddressLabel.Name = "portAddressLabel";
			this.portAddressLabel.Size = new System.Drawing.Size(87, 19);
			this.portAddressLabel.TabIndex = 18;
			this.portAddressLabel.Text = "Адрес порта:";
			this.portAddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.portAddressLabel.Visible = false;
			// 
			// portTypeComboBox
			// 
			this.portTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.portTypeComboBox.DisplayMember = "Type";
			this.portTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.portTypeComboBox.FormattingEnabled = true;
			this.portTypeComboBox.Location = new System.Drawing.Point(112, 39);
			this.portTypeComboBox.Name = "portTypeComboBox";
			this.portTypeComboBox.Size = new System.Drawing.Size(264, 21);
			this.portTypeComboBox.TabIndex = 16;
			this.portTypeComboBox.ValueMember = "Type";
			this.portTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.portTypeComboBox_SelectedIndexChanged);
			// 
			// portTypeLabel
			// 
			this.portTypeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.portTypeLabel.Location = new System.Drawing.Point(9, 40);
			this.portTypeLabel.Name = "portTypeLabel";
			this.portTypeLabel.Size = new System.Drawing.Size(87, 20);
			this.portTypeLabel.TabIndex = 15;
			this.portTypeLabel.Text = "Тип порта:";
			this.portTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// parametersGroupBox
			// 
			this.parametersGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.parametersGroupBox.Controls.Add(this.parametersPanel);
			this.parametersGroupBox.Location = new System.Drawing.Point(12, 93);
			this.parametersGroupBox.Name = "parametersGroupBox";
			this.parametersGroupBox.Size = new System.Drawing.Size(364, 330);
			this.parametersGroupBox.TabIndex = 23;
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
			this.parametersPanel.Location = new System.Drawing.Point(3, 16);
			this.parametersPanel.Name = "parametersPanel";
			this.parametersPanel.Parameters = new QuaneRen.Globals.Parameter[0];
			this.parametersPanel.Size = new System.Drawing.Size(358, 311);
			this.parametersPanel.TabIndex = 0;
			// 
			// portAddressSeparatorLabel
			// 
			this.portAddressSeparatorLabel.Font = new System.Drawing.Font("Arial Narrow", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.portAddressSeparatorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.portAddressSeparatorLabel.Location = new System.Drawing.Point(283, 63);
			this.portAddressSeparatorLabel.Margin = new System.Windows.Forms.Padding(0);
			this.portAddressSeparatorLabel.Name = "portAddressSeparatorLabel";
			this.portAddressSeparatorLabel.Size = new System.Drawing.Size(12, 21);
			this.portAddressSeparatorLabel.TabIndex = 24;
			this.portAddressSeparatorLabel.Text = ":";
			this.portAddressSeparatorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.portAddressSeparatorLabel.Visible = false;
			// 
			// portNumberTextBox
			// 
			this.portNumberTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.portNumberTextBox.Location = new System.Drawing.Point(112, 67);
			this.portNumberTextBox.Name = "portNumberTextBox";
			this.portNumberTextBox.Size = new System.Drawing.Size(261, 20);
			this.portNumberTextBox.TabIndex = 25;
			this.portNumberTextBox.Visible = false;
			// 
			// DeviceSettingsForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(388, 467);
			this.Controls.Add(this.portNumberTextBox);
			this.Controls.Add(this.portAddressSeparatorLabel);
			this.Controls.Add(this.parametersGroupBox);
			this.Controls.Add(this.deviceComboBox);
			this.Controls.Add(this.portNumberLabel);
			this.Controls.Add(this.portAddressNumberTextBox);
			this.Controls.Add(this.deviceNameLabel);
			this.Controls.Add(this.portAddressTextBox);
			this.Controls.Add(this.portAddressLabel);
			this.Controls.Add(this.portTypeComboBox);
			this.Controls.Add(this.portTypeLabel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceSettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Настройка устройства";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
			this.parametersGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ComboBox deviceComboBox;
		private System.Windows.Forms.Label portNumberLabel;
		private System.Windows.Forms.TextBox portAddressNumberTextBox;
		private System.Windows.Forms.Label deviceNameLabel;
		private System.Windows.Forms.TextBox portAddressTextBox;
		private System.Windows.Forms.Label portAddressLabel;
		private System.Windows.Forms.ComboBox portTypeComboBox;
		private System.Windows.Forms.Label portTypeLabel;
		private System.Windows.Forms.GroupBox parametersGroupBox;
		private QuaneRen.Globals.Forms.ParametersPanel parametersPanel;
		private System.Windows.Forms.Label portAddressSeparatorLabel;
		private System.Windows.Forms.TextBox portNumberTextBox;
	}
}
