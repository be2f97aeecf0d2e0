namespace QuaneRen.MP2003.TSServer.TSServerPlugin.DeviceSupport
{
    partial class DeviceEditControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( DeviceEditControl ) );
            this.bindingSource = new System.Windows.Forms.BindingSource( this.components );
            this.errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
            this.loadedDevicePanel = new System.Windows.Forms.Panel();
            this.virtualDevicePicturBox = new System.Windows.Forms.PictureBox();
            this.parentVirtualDeviceLabel = new System.Windows.Forms.Label();
            this.parentVirtualDeviceTextBox = new System.Windows.Forms.TextBox();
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
            ( (System.ComponentModel.ISupportInitialize)( this.virtualDevicePicturBox ) ).BeginInit();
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
            this.loadedDevicePanel.Controls.Add( this.virtualDevicePicturBox );
            this.loadedDevicePanel.Controls.Add( this.parentVirtualDeviceLabel );
            this.loadedDevicePanel.Controls.Add( this.parentVirtualDeviceTextBox );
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
            // virtualDevicePicturBox
            // 
            this.virtualDevicePicturBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.virtualDevicePicturBox.BackColor = System.Drawing.SystemColors.Control;
            this.virtualDevicePicturBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.virtualDevicePicturBox.Image = ( (System.Drawing.Image)( resources.GetObject( "virtualDevicePicturBox.Image" ) ) );
            this.virtualDevicePicturBox.Location = new System.Drawing.Point( 348, 110 );
            this.virtualDevicePicturBox.Name = "virtualDevicePicturBox";
            this.virtualDevicePicturBox.Size = new System.Drawing.Size( 16, 16 );
            this.virtualDevicePicturBox.TabIndex = 29;
            this.virtualDevicePicturBox.TabStop = false;
            this.virtualDevicePicturBox.Click += new System.EventHandler( this.virtualDevicePicturBox_Click );
            // 
            // parentVirtualDeviceLabel
            // 
            this.parentVirtualDeviceLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.parentVirtualDeviceLabel.Location = new System.Drawing.Point( 3, 109 );
            this.parentVirtualDeviceLabel.Name = "parentVirtualDeviceLabel";
            this.parentVirtualDeviceLabel.Size = new System.Drawing.Size( 161, 16 );
            this.parentVirtualDeviceLabel.TabIndex = 10;
            this.parentVirtualDeviceLabel.Text = "Используется в устройстве:";
            this.parentVirtualDeviceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // parentVirtualDeviceTextBox
            // 
            this.parentVirtualDeviceTextBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.parentVirtualDeviceTextBox.Location = new System.Drawing.Point( 170, 108 );
            this.parentVirtualDeviceTextBox.Name = "parentVirtualDeviceTextBox";
            this.parentVirtualDeviceTextBox.ReadOnly = true;
            this.parentVirtualDeviceTextBox.Size = new System.Drawing.Size( 195, 20 );
            this.parentVirtualDeviceTextBox.TabIndex = 11;
            // 
            // parametersGroupBox
            // 
            this.parametersGroupBox.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.parametersGroupBox.Controls.Add( this.parametersPanel );
            this.parametersGroupBox.Location = new System.Drawing.Point( 3, 142 );
            this.parametersGroupBox.Name = "parametersGroupBox";
            this.parametersGroupBox.Size = new System.Drawing.Size( 376, 259 );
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
            this.parametersPanel.Location = new System.Drawing.Point( 3, 16 );
            this.parametersPanel.Name = "parametersPanel";
            this.parametersPanel.Parameters = new QuaneRen.Globals.Parameter[0];
            this.parametersPanel.Size = new System.Drawing.Size( 370, 240 );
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
            this.unableToLoadDriverLabel.Size = new System.Drawing.Size( 267, 13 );
            this.unableToLoadDriverLabel.TabIndex = 0;
            this.unableToLoadDriverLabel.Text = "Не удалось загрузить драйвер устройства!";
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
            ( (System.ComponentModel.ISupportInitialize)( this.virtualDevicePicturBox ) ).EndInit();
            this.parametersGroupBox.ResumeLayout( false );
            this.notLoadedDevicePanel.ResumeLayout( false );
            this.notLoadedDevicePanel.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.descriptionErrorProvider ) ).EndInit();
            this.ResumeLayout( false );
        }

        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Panel loadedDevicePanel;
        private System.Windows.Forms.GroupBox parametersGroupBox;
        private QuaneRen.Globals.Forms.ParametersPanel parametersPanel;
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
        private System.Windows.Forms.Label parentVirtualDeviceLabel;
        private System.Windows.Forms.TextBox parentVirtualDeviceTextBox;
        private System.Windows.Forms.ErrorProvider descriptionErrorProvider;
        public System.Windows.Forms.PictureBox virtualDevicePicturBox;
    }
}
