namespace QuaneRen.MP2003.TSServer.TSServerPlugin.SettingsManagment
{
    partial class SettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.topPanel = new System.Windows.Forms.Panel();
            this.settingsTabControl = new System.Windows.Forms.TabControl();
            this.commonSettinsPage = new System.Windows.Forms.TabPage();
            this.cashProfileComboBox = new System.Windows.Forms.ComboBox();
            this.cashProfileLabel = new System.Windows.Forms.Label();
            this.commonBottomGroupBox = new System.Windows.Forms.GroupBox();
            this.autostartCheckBox = new System.Windows.Forms.CheckBox();
            this.commonSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.logSizeTextBox = new System.Windows.Forms.TextBox();
            this.timeoutLabel = new System.Windows.Forms.Label();
            this.logSizeLabel = new System.Windows.Forms.Label();
            this.timeoutTextBox = new System.Windows.Forms.TextBox();
            this.commonTopGroupBox = new System.Windows.Forms.GroupBox();
            this.saleIdTextBox = new System.Windows.Forms.TextBox();
            this.saleIdLabel = new System.Windows.Forms.Label();
            this.systemIdTextBox = new System.Windows.Forms.TextBox();
            this.systemNametextBox = new System.Windows.Forms.TextBox();
            this.systemIdLabel = new System.Windows.Forms.Label();
            this.systemNameLabel = new System.Windows.Forms.Label();
            this.dbSettingsPage = new System.Windows.Forms.TabPage();
            this.dbBottomGroupBox = new System.Windows.Forms.GroupBox();
            this.shedulerButton = new System.Windows.Forms.Button();
            this.daysLabel = new System.Windows.Forms.Label();
            this.journalRecordLifePeriodTextBox = new System.Windows.Forms.TextBox();
            this.dbSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.journalRecordLifePeriodLabel = new System.Windows.Forms.Label();
            this.dbTopGroupBox = new System.Windows.Forms.GroupBox();
            this.dbVersionValueLabel = new System.Windows.Forms.Label();
            this.changeDbSettingsButton = new System.Windows.Forms.Button();
            this.dbVersionLabel = new System.Windows.Forms.Label();
            this.dbLoginLabel = new System.Windows.Forms.Label();
            this.loginTextBox = new System.Windows.Forms.TextBox();
            this.dbNameLabel = new System.Windows.Forms.Label();
            this.dbNameTextBox = new System.Windows.Forms.TextBox();
            this.serverLabel = new System.Windows.Forms.Label();
            this.dbServerTextBox = new System.Windows.Forms.TextBox();
            this.dbTypeTextBox = new System.Windows.Forms.TextBox();
            this.dbTypeLabel = new System.Windows.Forms.Label();
            this.dataDeliverySettingsPage = new System.Windows.Forms.TabPage();
            this.deliveryMiddleGroupBox = new System.Windows.Forms.GroupBox();
            this.packetsLimitLabel = new System.Windows.Forms.Label();
            this.deliveryPeriodLabel = new System.Windows.Forms.Label();
            this.deliveryTimeoutLabel = new System.Windows.Forms.Label();
            this.errorTimeoutLabel = new System.Windows.Forms.Label();
            this.reconnectCountLabel = new System.Windows.Forms.Label();
            this.packetsIntervalLabel = new System.Windows.Forms.Label();
            this.deliveryPeriodTextBox = new System.Windows.Forms.TextBox();
            this.currentProfileBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.deliveryTimeoutTextBox = new System.Windows.Forms.TextBox();
            this.errorTimeoutTextBox = new System.Windows.Forms.TextBox();
            this.reconnectCountTextBox = new System.Windows.Forms.TextBox();
            this.packetsIntervalTextBox = new System.Windows.Forms.TextBox();
            this.packetsLimitTextBox = new System.Windows.Forms.TextBox();
            this.packetRecordsLimitTextBox = new System.Windows.Forms.TextBox();
            this.packetRecordsLimitLabel = new System.Windows.Forms.Label();
            this.deliveryTopGroupBox = new System.Windows.Forms.GroupBox();
            this.profileLabel = new System.Windows.Forms.Label();
            this.profileComboBox = new System.Windows.Forms.ComboBox();
            this.serverNameTextBox = new System.Windows.Forms.TextBox();
            this.deliverySettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.serverNameLabel = new System.Windows.Forms.Label();
            this.runSynchronizationCheckBox = new System.Windows.Forms.CheckBox();
            this.serviceTabPage = new System.Windows.Forms.TabPage();
            this.workDayStartTimePicker = new System.Windows.Forms.DateTimePicker();
            this.serviceSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.workDayStartTimeLabel = new System.Windows.Forms.Label();
            this.printerThreadPoolSizeTextBox = new System.Windows.Forms.TextBox();
            this.printerThreadPoolSizeLabel = new System.Windows.Forms.Label();
            this.cardCodeTimeoutTextBox = new System.Windows.Forms.TextBox();
            this.cardCodeTimeoutLabel = new System.Windows.Forms.Label();
            this.threadPoolSizeTextBox = new System.Windows.Forms.TextBox();
            this.threadPoolSizeLabel = new System.Windows.Forms.Label();
            this.u3SettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.packetSendTimeoutTextBox = new System.Windows.Forms.TextBox();
            this.packetSendTimeoutLabel = new System.Windows.Forms.Label();
            this.u3PacketBlockingTimeTextBox = new System.Windows.Forms.TextBox();
            this.u3PacketBlockingTimeLabel = new System.Windows.Forms.Label();
            this.u3PingTimeTextBox = new System.Windows.Forms.TextBox();
            this.u3PingTimeLabel = new System.Windows.Forms.Label();
            this.u3PortTextBox = new System.Windows.Forms.TextBox();
            this.u3PortLabel = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.btnWebGateMonitorParam = new System.Windows.Forms.Button();
            this.ctlUseWebGate = new System.Windows.Forms.CheckBox();
            this.ctlWebGatePort = new System.Windows.Forms.TextBox();
            this.lblWebGatePort = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.changeSArea = new System.Windows.Forms.Button();
            this.ctlSalesArea = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnLockParam = new System.Windows.Forms.Button();
            this.ctlLogMaxSize = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.ctlWaitBeforeConnect = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.ctlSystemID = new System.Windows.Forms.TextBox();
            this.ctlSystemName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ctlAutoRunSrv = new System.Windows.Forms.CheckBox();
            this.commonSettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.dbSettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.deliverySettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.currentProfileErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.pluginBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.serviceSettingsErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.bottomPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.settingsTabControl.SuspendLayout();
            this.commonSettinsPage.SuspendLayout();
            this.commonBottomGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsBindingSource)).BeginInit();
            this.commonTopGroupBox.SuspendLayout();
            this.dbSettingsPage.SuspendLayout();
            this.dbBottomGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsBindingSource)).BeginInit();
            this.dbTopGroupBox.SuspendLayout();
            this.dataDeliverySettingsPage.SuspendLayout();
            this.deliveryMiddleGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentProfileBindingSource)).BeginInit();
            this.deliveryTopGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deliverySettingsBindingSource)).BeginInit();
            this.serviceTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serviceSettingsBindingSource)).BeginInit();
            this.u3SettingsGroupBox.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deliverySettingsErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.currentProfileErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pluginBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceSettingsErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.cancelButton);
            this.bottomPanel.Controls.Add(this.okButton);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 528);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(449, 45);
            this.bottomPanel.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(367, 10);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(286, 10);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.settingsTabControl);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Padding = new System.Windows.Forms.Padding(3);
            this.topPanel.Size = new System.Drawing.Size(449, 528);
            this.topPanel.TabIndex = 0;
            // 
            // settingsTabControl
            // 
            this.settingsTabControl.Controls.Add(this.commonSettinsPage);
            this.settingsTabControl.Controls.Add(this.dbSettingsPage);
            this.settingsTabControl.Controls.Add(this.dataDeliverySettingsPage);
            this.settingsTabControl.Controls.Add(this.serviceTabPage);
            this.settingsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsTabControl.Location = new System.Drawing.Point(3, 3);
            this.settingsTabControl.Name = "settingsTabControl";
            this.settingsTabControl.SelectedIndex = 0;
            this.settingsTabControl.Size = new System.Drawing.Size(443, 522);
            this.settingsTabControl.TabIndex = 0;
            // 
            // commonSettinsPage
            // 
            this.commonSettinsPage.Controls.Add(this.cashProfileComboBox);
            this.commonSettinsPage.Controls.Add(this.cashProfileLabel);
            this.commonSettinsPage.Controls.Add(this.commonBottomGroupBox);
            this.commonSettinsPage.Controls.Add(this.commonTopGroupBox);
            this.commonSettinsPage.Location = new System.Drawing.Point(4, 22);
            this.commonSettinsPage.Name = "commonSettinsPage";
            this.commonSettinsPage.Padding = new System.Windows.Forms.Padding(3);
            this.commonSettinsPage.Size = new System.Drawing.Size(435, 496);
            this.commonSettinsPage.TabIndex = 0;
            this.commonSettinsPage.Text = "Общие";
            this.commonSettinsPage.UseVisualStyleBackColor = true;
            // 
            // cashProfileComboBox
            // 
            this.cashProfileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cashProfileComboBox.FormattingEnabled = true;
            this.cashProfileComboBox.Location = new System.Drawing.Point(179, 234);
            this.cashProfileComboBox.Name = "cashProfileComboBox";
            this.cashProfileComboBox.Size = new System.Drawing.Size(233, 21);
            this.cashProfileComboBox.TabIndex = 3;
            this.cashProfileComboBox.SelectedIndexChanged += new System.EventHandler(this.cashProfileComboBox_SelectedIndexChanged);
            // 
            // cashProfileLabel
            // 
            this.cashProfileLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cashProfileLabel.Location = new System.Drawing.Point(12, 235);
            this.cashProfileLabel.Name = "cashProfileLabel";
            this.cashProfileLabel.Size = new System.Drawing.Size(161, 16);
            this.cashProfileLabel.TabIndex = 2;
            this.cashProfileLabel.Text = "Профиль кассы:";
            this.cashProfileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // commonBottomGroupBox
            // 
            this.commonBottomGroupBox.Controls.Add(this.autostartCheckBox);
            this.commonBottomGroupBox.Controls.Add(this.logSizeTextBox);
            this.commonBottomGroupBox.Controls.Add(this.timeoutLabel);
            this.commonBottomGroupBox.Controls.Add(this.logSizeLabel);
            this.commonBottomGroupBox.Controls.Add(this.timeoutTextBox);
            this.commonBottomGroupBox.Location = new System.Drawing.Point(6, 113);
            this.commonBottomGroupBox.Name = "commonBottomGroupBox";
            this.commonBottomGroupBox.Size = new System.Drawing.Size(423, 106);
            this.commonBottomGroupBox.TabIndex = 1;
            this.commonBottomGroupBox.TabStop = false;
            // 
            // autostartCheckBox
            // 
            this.autostartCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonSettingsBindingSource, "RunOnStartup", true));
            this.autostartCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.autostartCheckBox.Location = new System.Drawing.Point(6, 71);
            this.autostartCheckBox.Name = "autostartCheckBox";
            this.autostartCheckBox.Size = new System.Drawing.Size(395, 17);
            this.autostartCheckBox.TabIndex = 5;
            this.autostartCheckBox.Text = "запускать сервер автоматически при старте операционной системы";
            this.autostartCheckBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // logSizeTextBox
            // 
            this.logSizeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "LogSizeMb", true));
            this.logSizeTextBox.Location = new System.Drawing.Point(173, 45);
            this.logSizeTextBox.MaxLength = 3;
            this.logSizeTextBox.Name = "logSizeTextBox";
            this.logSizeTextBox.Size = new System.Drawing.Size(233, 20);
            this.logSizeTextBox.TabIndex = 3;
            this.logSizeTextBox.Text = "10";
            this.logSizeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            this.logSizeTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // timeoutLabel
            // 
            this.timeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.timeoutLabel.Location = new System.Drawing.Point(6, 20);
            this.timeoutLabel.Name = "timeoutLabel";
            this.timeoutLabel.Size = new System.Drawing.Size(161, 16);
            this.timeoutLabel.TabIndex = 0;
            this.timeoutLabel.Text = "Ожидание соединения, с.:";
            this.timeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // logSizeLabel
            // 
            this.logSizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.logSizeLabel.Location = new System.Drawing.Point(31, 46);
            this.logSizeLabel.Name = "logSizeLabel";
            this.logSizeLabel.Size = new System.Drawing.Size(136, 16);
            this.logSizeLabel.TabIndex = 2;
            this.logSizeLabel.Text = "Размер лога, МБ:";
            this.logSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timeoutTextBox
            // 
            this.timeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "StartupDbSecondTimeout", true));
            this.timeoutTextBox.Location = new System.Drawing.Point(173, 19);
            this.timeoutTextBox.MaxLength = 3;
            this.timeoutTextBox.Name = "timeoutTextBox";
            this.timeoutTextBox.Size = new System.Drawing.Size(233, 20);
            this.timeoutTextBox.TabIndex = 1;
            this.timeoutTextBox.Text = "0";
            this.timeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            this.timeoutTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // commonTopGroupBox
            // 
            this.commonTopGroupBox.Controls.Add(this.saleIdTextBox);
            this.commonTopGroupBox.Controls.Add(this.saleIdLabel);
            this.commonTopGroupBox.Controls.Add(this.systemIdTextBox);
            this.commonTopGroupBox.Controls.Add(this.systemNametextBox);
            this.commonTopGroupBox.Controls.Add(this.systemIdLabel);
            this.commonTopGroupBox.Controls.Add(this.systemNameLabel);
            this.commonTopGroupBox.Location = new System.Drawing.Point(6, 6);
            this.commonTopGroupBox.Name = "commonTopGroupBox";
            this.commonTopGroupBox.Size = new System.Drawing.Size(423, 101);
            this.commonTopGroupBox.TabIndex = 0;
            this.commonTopGroupBox.TabStop = false;
            // 
            // saleIdTextBox
            // 
            this.saleIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "SAreaId", true));
            this.saleIdTextBox.Location = new System.Drawing.Point(173, 66);
            this.saleIdTextBox.MaxLength = 9;
            this.saleIdTextBox.Name = "saleIdTextBox";
            this.saleIdTextBox.Size = new System.Drawing.Size(233, 20);
            this.saleIdTextBox.TabIndex = 5;
            this.saleIdTextBox.Text = "1000";
            this.saleIdTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            // 
            // saleIdLabel
            // 
            this.saleIdLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.saleIdLabel.Location = new System.Drawing.Point(6, 67);
            this.saleIdLabel.Name = "saleIdLabel";
            this.saleIdLabel.Size = new System.Drawing.Size(161, 16);
            this.saleIdLabel.TabIndex = 4;
            this.saleIdLabel.Text = "Идентификатор ТП:";
            this.saleIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // systemIdTextBox
            // 
            this.systemIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "SystemId", true));
            this.systemIdTextBox.Location = new System.Drawing.Point(173, 40);
            this.systemIdTextBox.MaxLength = 9;
            this.systemIdTextBox.Name = "systemIdTextBox";
            this.systemIdTextBox.Size = new System.Drawing.Size(233, 20);
            this.systemIdTextBox.TabIndex = 3;
            this.systemIdTextBox.Text = "1000";
            this.systemIdTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            this.systemIdTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // systemNametextBox
            // 
            this.systemNametextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "SystemName", true));
            this.systemNametextBox.Location = new System.Drawing.Point(173, 16);
            this.systemNametextBox.MaxLength = 100;
            this.systemNametextBox.Name = "systemNametextBox";
            this.systemNametextBox.Size = new System.Drawing.Size(233, 20);
            this.systemNametextBox.TabIndex = 1;
            this.systemNametextBox.Text = "Сервер данных";
            this.systemNametextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            this.systemNametextBox.Validated += new System.EventHandler(this.SetChanges);
            this.systemNametextBox.TextChanged += new System.EventHandler(this.SetChanges);
            // 
            // systemIdLabel
            // 
            this.systemIdLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.systemIdLabel.Location = new System.Drawing.Point(6, 41);
            this.systemIdLabel.Name = "systemIdLabel";
            this.systemIdLabel.Size = new System.Drawing.Size(161, 16);
            this.systemIdLabel.TabIndex = 2;
            this.systemIdLabel.Text = "Идентификатор системы:";
            this.systemIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // systemNameLabel
            // 
            this.systemNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.systemNameLabel.Location = new System.Drawing.Point(6, 17);
            this.systemNameLabel.Name = "systemNameLabel";
            this.systemNameLabel.Size = new System.Drawing.Size(161, 16);
            this.systemNameLabel.TabIndex = 0;
            this.systemNameLabel.Text = "Название системы:";
            this.systemNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dbSettingsPage
            // 
            this.dbSettingsPage.Controls.Add(this.dbBottomGroupBox);
            this.dbSettingsPage.Controls.Add(this.dbTopGroupBox);
            this.dbSettingsPage.Location = new System.Drawing.Point(4, 22);
            this.dbSettingsPage.Name = "dbSettingsPage";
            this.dbSettingsPage.Padding = new System.Windows.Forms.Padding(3);
            this.dbSettingsPage.Size = new System.Drawing.Size(435, 496);
            this.dbSettingsPage.TabIndex = 1;
            this.dbSettingsPage.Text = "База данных";
            this.dbSettingsPage.UseVisualStyleBackColor = true;
            // 
            // dbBottomGroupBox
            // 
            this.dbBottomGroupBox.Controls.Add(this.shedulerButton);
            this.dbBottomGroupBox.Controls.Add(this.daysLabel);
            this.dbBottomGroupBox.Controls.Add(this.journalRecordLifePeriodTextBox);
            this.dbBottomGroupBox.Controls.Add(this.journalRecordLifePeriodLabel);
            this.dbBottomGroupBox.Location = new System.Drawing.Point(6, 179);
            this.dbBottomGroupBox.Name = "dbBottomGroupBox";
            this.dbBottomGroupBox.Size = new System.Drawing.Size(423, 76);
            this.dbBottomGroupBox.TabIndex = 1;
            this.dbBottomGroupBox.TabStop = false;
            // 
            // shedulerButton
            // 
            this.shedulerButton.Location = new System.Drawing.Point(85, 47);
            this.shedulerButton.Name = "shedulerButton";
            this.shedulerButton.Size = new System.Drawing.Size(253, 23);
            this.shedulerButton.TabIndex = 8;
            this.shedulerButton.Text = "Расписание удаления устаревших записей";
            this.shedulerButton.UseVisualStyleBackColor = true;
            this.shedulerButton.Click += new System.EventHandler(this.shedulerButton_Click);
            // 
            // daysLabel
            // 
            this.daysLabel.AutoSize = true;
            this.daysLabel.Location = new System.Drawing.Point(289, 21);
            this.daysLabel.Name = "daysLabel";
            this.daysLabel.Size = new System.Drawing.Size(35, 13);
            this.daysLabel.TabIndex = 7;
            this.daysLabel.Text = "суток";
            // 
            // journalRecordLifePeriodTextBox
            // 
            this.journalRecordLifePeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dbSettingsBindingSource, "JournalRecordLifePeriod", true));
            this.journalRecordLifePeriodTextBox.Location = new System.Drawing.Point(245, 18);
            this.journalRecordLifePeriodTextBox.Name = "journalRecordLifePeriodTextBox";
            this.journalRecordLifePeriodTextBox.Size = new System.Drawing.Size(38, 20);
            this.journalRecordLifePeriodTextBox.TabIndex = 6;
            this.journalRecordLifePeriodTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetDbSettingsBinding);
            this.journalRecordLifePeriodTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // journalRecordLifePeriodLabel
            // 
            this.journalRecordLifePeriodLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.journalRecordLifePeriodLabel.AutoSize = true;
            this.journalRecordLifePeriodLabel.Location = new System.Drawing.Point(6, 21);
            this.journalRecordLifePeriodLabel.Name = "journalRecordLifePeriodLabel";
            this.journalRecordLifePeriodLabel.Size = new System.Drawing.Size(233, 13);
            this.journalRecordLifePeriodLabel.TabIndex = 5;
            this.journalRecordLifePeriodLabel.Text = "Сохранять записи журналов на протяжении:";
            this.journalRecordLifePeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dbTopGroupBox
            // 
            this.dbTopGroupBox.Controls.Add(this.dbVersionValueLabel);
            this.dbTopGroupBox.Controls.Add(this.changeDbSettingsButton);
            this.dbTopGroupBox.Controls.Add(this.dbVersionLabel);
            this.dbTopGroupBox.Controls.Add(this.dbLoginLabel);
            this.dbTopGroupBox.Controls.Add(this.loginTextBox);
            this.dbTopGroupBox.Controls.Add(this.dbNameLabel);
            this.dbTopGroupBox.Controls.Add(this.dbNameTextBox);
            this.dbTopGroupBox.Controls.Add(this.serverLabel);
            this.dbTopGroupBox.Controls.Add(this.dbServerTextBox);
            this.dbTopGroupBox.Controls.Add(this.dbTypeTextBox);
            this.dbTopGroupBox.Controls.Add(this.dbTypeLabel);
            this.dbTopGroupBox.Location = new System.Drawing.Point(6, 6);
            this.dbTopGroupBox.Name = "dbTopGroupBox";
            this.dbTopGroupBox.Size = new System.Drawing.Size(423, 167);
            this.dbTopGroupBox.TabIndex = 0;
            this.dbTopGroupBox.TabStop = false;
            this.dbTopGroupBox.Text = "Параметры подключения к БД";
            // 
            // dbVersionValueLabel
            // 
            this.dbVersionValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.dbVersionValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dbVersionValueLabel.Location = new System.Drawing.Point(373, 12);
            this.dbVersionValueLabel.Name = "dbVersionValueLabel";
            this.dbVersionValueLabel.Size = new System.Drawing.Size(37, 13);
            this.dbVersionValueLabel.TabIndex = 10;
            this.dbVersionValueLabel.Text = "4.5";
            this.dbVersionValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // changeDbSettingsButton
            // 
            this.changeDbSettingsButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.changeDbSettingsButton.Location = new System.Drawing.Point(331, 132);
            this.changeDbSettingsButton.Name = "changeDbSettingsButton";
            this.changeDbSettingsButton.Size = new System.Drawing.Size(75, 23);
            this.changeDbSettingsButton.TabIndex = 8;
            this.changeDbSettingsButton.Text = "Изменить";
            this.changeDbSettingsButton.UseVisualStyleBackColor = true;
            this.changeDbSettingsButton.Click += new System.EventHandler(this.SetDbSettings);
            // 
            // dbVersionLabel
            // 
            this.dbVersionLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dbVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dbVersionLabel.Location = new System.Drawing.Point(235, 12);
            this.dbVersionLabel.Name = "dbVersionLabel";
            this.dbVersionLabel.Size = new System.Drawing.Size(141, 13);
            this.dbVersionLabel.TabIndex = 9;
            this.dbVersionLabel.Text = "Версия БД:";
            this.dbVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dbLoginLabel
            // 
            this.dbLoginLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dbLoginLabel.Location = new System.Drawing.Point(6, 109);
            this.dbLoginLabel.Name = "dbLoginLabel";
            this.dbLoginLabel.Size = new System.Drawing.Size(141, 13);
            this.dbLoginLabel.TabIndex = 6;
            this.dbLoginLabel.Text = "Логин:";
            this.dbLoginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // loginTextBox
            // 
            this.loginTextBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.loginTextBox.Location = new System.Drawing.Point(153, 106);
            this.loginTextBox.Name = "loginTextBox";
            this.loginTextBox.ReadOnly = true;
            this.loginTextBox.Size = new System.Drawing.Size(253, 20);
            this.loginTextBox.TabIndex = 7;
            // 
            // dbNameLabel
            // 
            this.dbNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dbNameLabel.Location = new System.Drawing.Point(6, 83);
            this.dbNameLabel.Name = "dbNameLabel";
            this.dbNameLabel.Size = new System.Drawing.Size(141, 13);
            this.dbNameLabel.TabIndex = 4;
            this.dbNameLabel.Text = "Название БД:";
            this.dbNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dbNameTextBox
            // 
            this.dbNameTextBox.Location = new System.Drawing.Point(153, 80);
            this.dbNameTextBox.Name = "dbNameTextBox";
            this.dbNameTextBox.ReadOnly = true;
            this.dbNameTextBox.Size = new System.Drawing.Size(253, 20);
            this.dbNameTextBox.TabIndex = 5;
            // 
            // serverLabel
            // 
            this.serverLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.serverLabel.Location = new System.Drawing.Point(6, 57);
            this.serverLabel.Name = "serverLabel";
            this.serverLabel.Size = new System.Drawing.Size(141, 13);
            this.serverLabel.TabIndex = 2;
            this.serverLabel.Text = "Сервер БД:";
            this.serverLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dbServerTextBox
            // 
            this.dbServerTextBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dbServerTextBox.Location = new System.Drawing.Point(153, 54);
            this.dbServerTextBox.Name = "dbServerTextBox";
            this.dbServerTextBox.ReadOnly = true;
            this.dbServerTextBox.Size = new System.Drawing.Size(253, 20);
            this.dbServerTextBox.TabIndex = 3;
            // 
            // dbTypeTextBox
            // 
            this.dbTypeTextBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dbTypeTextBox.Location = new System.Drawing.Point(153, 28);
            this.dbTypeTextBox.Name = "dbTypeTextBox";
            this.dbTypeTextBox.ReadOnly = true;
            this.dbTypeTextBox.Size = new System.Drawing.Size(253, 20);
            this.dbTypeTextBox.TabIndex = 1;
            // 
            // dbTypeLabel
            // 
            this.dbTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.dbTypeLabel.Location = new System.Drawing.Point(6, 31);
            this.dbTypeLabel.Name = "dbTypeLabel";
            this.dbTypeLabel.Size = new System.Drawing.Size(141, 13);
            this.dbTypeLabel.TabIndex = 0;
            this.dbTypeLabel.Text = "Тип СУБД:";
            this.dbTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dataDeliverySettingsPage
            // 
            this.dataDeliverySettingsPage.Controls.Add(this.deliveryMiddleGroupBox);
            this.dataDeliverySettingsPage.Controls.Add(this.deliveryTopGroupBox);
            this.dataDeliverySettingsPage.Location = new System.Drawing.Point(4, 22);
            this.dataDeliverySettingsPage.Name = "dataDeliverySettingsPage";
            this.dataDeliverySettingsPage.Size = new System.Drawing.Size(435, 496);
            this.dataDeliverySettingsPage.TabIndex = 3;
            this.dataDeliverySettingsPage.Text = "Поставка данных";
            this.dataDeliverySettingsPage.UseVisualStyleBackColor = true;
            // 
            // deliveryMiddleGroupBox
            // 
            this.deliveryMiddleGroupBox.Controls.Add(this.packetsLimitLabel);
            this.deliveryMiddleGroupBox.Controls.Add(this.deliveryPeriodLabel);
            this.deliveryMiddleGroupBox.Controls.Add(this.deliveryTimeoutLabel);
            this.deliveryMiddleGroupBox.Controls.Add(this.errorTimeoutLabel);
            this.deliveryMiddleGroupBox.Controls.Add(this.reconnectCountLabel);
            this.deliveryMiddleGroupBox.Controls.Add(this.packetsIntervalLabel);
            this.deliveryMiddleGroupBox.Controls.Add(this.deliveryPeriodTextBox);
            this.deliveryMiddleGroupBox.Controls.Add(this.deliveryTimeoutTextBox);
            this.deliveryMiddleGroupBox.Controls.Add(this.errorTimeoutTextBox);
            this.deliveryMiddleGroupBox.Controls.Add(this.reconnectCountTextBox);
            this.deliveryMiddleGroupBox.Controls.Add(this.packetsIntervalTextBox);
            this.deliveryMiddleGroupBox.Controls.Add(this.packetsLimitTextBox);
            this.deliveryMiddleGroupBox.Controls.Add(this.packetRecordsLimitTextBox);
            this.deliveryMiddleGroupBox.Controls.Add(this.packetRecordsLimitLabel);
            this.deliveryMiddleGroupBox.Location = new System.Drawing.Point(6, 110);
            this.deliveryMiddleGroupBox.Name = "deliveryMiddleGroupBox";
            this.deliveryMiddleGroupBox.Size = new System.Drawing.Size(424, 207);
            this.deliveryMiddleGroupBox.TabIndex = 1;
            this.deliveryMiddleGroupBox.TabStop = false;
            this.deliveryMiddleGroupBox.Text = "Параметры синхронизации с внешней системой";
            // 
            // packetsLimitLabel
            // 
            this.packetsLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.packetsLimitLabel.Location = new System.Drawing.Point(6, 176);
            this.packetsLimitLabel.Name = "packetsLimitLabel";
            this.packetsLimitLabel.Size = new System.Drawing.Size(277, 16);
            this.packetsLimitLabel.TabIndex = 12;
            this.packetsLimitLabel.Text = "Максимальное количество пакетов справочника";
            this.packetsLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // deliveryPeriodLabel
            // 
            this.deliveryPeriodLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deliveryPeriodLabel.Location = new System.Drawing.Point(6, 46);
            this.deliveryPeriodLabel.Name = "deliveryPeriodLabel";
            this.deliveryPeriodLabel.Size = new System.Drawing.Size(277, 16);
            this.deliveryPeriodLabel.TabIndex = 2;
            this.deliveryPeriodLabel.Text = "Периодичность обмена данными, с.:";
            this.deliveryPeriodLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // deliveryTimeoutLabel
            // 
            this.deliveryTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.deliveryTimeoutLabel.Location = new System.Drawing.Point(6, 72);
            this.deliveryTimeoutLabel.Name = "deliveryTimeoutLabel";
            this.deliveryTimeoutLabel.Size = new System.Drawing.Size(277, 16);
            this.deliveryTimeoutLabel.TabIndex = 4;
            this.deliveryTimeoutLabel.Text = "Время ожидания ответа, с.:";
            this.deliveryTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // errorTimeoutLabel
            // 
            this.errorTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.errorTimeoutLabel.Location = new System.Drawing.Point(6, 98);
            this.errorTimeoutLabel.Name = "errorTimeoutLabel";
            this.errorTimeoutLabel.Size = new System.Drawing.Size(277, 16);
            this.errorTimeoutLabel.TabIndex = 6;
            this.errorTimeoutLabel.Text = "Пауза на сервере при возникновении ошибки, с.:";
            this.errorTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // reconnectCountLabel
            // 
            this.reconnectCountLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.reconnectCountLabel.Location = new System.Drawing.Point(6, 124);
            this.reconnectCountLabel.Name = "reconnectCountLabel";
            this.reconnectCountLabel.Size = new System.Drawing.Size(277, 16);
            this.reconnectCountLabel.TabIndex = 8;
            this.reconnectCountLabel.Text = "Число попыток возобновления связи:";
            this.reconnectCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // packetsIntervalLabel
            // 
            this.packetsIntervalLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.packetsIntervalLabel.Location = new System.Drawing.Point(6, 150);
            this.packetsIntervalLabel.Name = "packetsIntervalLabel";
            this.packetsIntervalLabel.Size = new System.Drawing.Size(277, 16);
            this.packetsIntervalLabel.TabIndex = 10;
            this.packetsIntervalLabel.Text = "Пауза между пакетами, мс.:";
            this.packetsIntervalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // deliveryPeriodTextBox
            // 
            this.deliveryPeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "PingTimeSecond", true));
            this.deliveryPeriodTextBox.Location = new System.Drawing.Point(289, 45);
            this.deliveryPeriodTextBox.MaxLength = 100;
            this.deliveryPeriodTextBox.Name = "deliveryPeriodTextBox";
            this.deliveryPeriodTextBox.Size = new System.Drawing.Size(117, 20);
            this.deliveryPeriodTextBox.TabIndex = 3;
            this.deliveryPeriodTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
            this.deliveryPeriodTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // deliveryTimeoutTextBox
            // 
            this.deliveryTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "ReplyTimeoutSecond", true));
            this.deliveryTimeoutTextBox.Location = new System.Drawing.Point(289, 71);
            this.deliveryTimeoutTextBox.MaxLength = 100;
            this.deliveryTimeoutTextBox.Name = "deliveryTimeoutTextBox";
            this.deliveryTimeoutTextBox.Size = new System.Drawing.Size(117, 20);
            this.deliveryTimeoutTextBox.TabIndex = 5;
            this.deliveryTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
            this.deliveryTimeoutTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // errorTimeoutTextBox
            // 
            this.errorTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "ErrorBlockingTimeSecond", true));
            this.errorTimeoutTextBox.Location = new System.Drawing.Point(289, 97);
            this.errorTimeoutTextBox.MaxLength = 100;
            this.errorTimeoutTextBox.Name = "errorTimeoutTextBox";
            this.errorTimeoutTextBox.Size = new System.Drawing.Size(117, 20);
            this.errorTimeoutTextBox.TabIndex = 7;
            this.errorTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
            this.errorTimeoutTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // reconnectCountTextBox
            // 
            this.reconnectCountTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "ReconnectLimit", true));
            this.reconnectCountTextBox.Location = new System.Drawing.Point(289, 123);
            this.reconnectCountTextBox.MaxLength = 100;
            this.reconnectCountTextBox.Name = "reconnectCountTextBox";
            this.reconnectCountTextBox.Size = new System.Drawing.Size(117, 20);
            this.reconnectCountTextBox.TabIndex = 9;
            this.reconnectCountTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
            this.reconnectCountTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // packetsIntervalTextBox
            // 
            this.packetsIntervalTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "PacketsInterval", true));
            this.packetsIntervalTextBox.Location = new System.Drawing.Point(289, 149);
            this.packetsIntervalTextBox.MaxLength = 100;
            this.packetsIntervalTextBox.Name = "packetsIntervalTextBox";
            this.packetsIntervalTextBox.Size = new System.Drawing.Size(117, 20);
            this.packetsIntervalTextBox.TabIndex = 11;
            this.packetsIntervalTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
            this.packetsIntervalTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // packetsLimitTextBox
            // 
            this.packetsLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "DirPacketsLimit", true));
            this.packetsLimitTextBox.Location = new System.Drawing.Point(289, 175);
            this.packetsLimitTextBox.MaxLength = 100;
            this.packetsLimitTextBox.Name = "packetsLimitTextBox";
            this.packetsLimitTextBox.Size = new System.Drawing.Size(117, 20);
            this.packetsLimitTextBox.TabIndex = 13;
            this.packetsLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
            this.packetsLimitTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // packetRecordsLimitTextBox
            // 
            this.packetRecordsLimitTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.currentProfileBindingSource, "RecordLimit", true));
            this.packetRecordsLimitTextBox.Location = new System.Drawing.Point(289, 19);
            this.packetRecordsLimitTextBox.MaxLength = 100;
            this.packetRecordsLimitTextBox.Name = "packetRecordsLimitTextBox";
            this.packetRecordsLimitTextBox.Size = new System.Drawing.Size(117, 20);
            this.packetRecordsLimitTextBox.TabIndex = 1;
            this.packetRecordsLimitTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCurrentProfileSettingsBinding);
            this.packetRecordsLimitTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // packetRecordsLimitLabel
            // 
            this.packetRecordsLimitLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.packetRecordsLimitLabel.Location = new System.Drawing.Point(6, 20);
            this.packetRecordsLimitLabel.Name = "packetRecordsLimitLabel";
            this.packetRecordsLimitLabel.Size = new System.Drawing.Size(277, 16);
            this.packetRecordsLimitLabel.TabIndex = 0;
            this.packetRecordsLimitLabel.Text = "Максимальное количество записей в пакете:";
            this.packetRecordsLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // deliveryTopGroupBox
            // 
            this.deliveryTopGroupBox.Controls.Add(this.profileLabel);
            this.deliveryTopGroupBox.Controls.Add(this.profileComboBox);
            this.deliveryTopGroupBox.Controls.Add(this.serverNameTextBox);
            this.deliveryTopGroupBox.Controls.Add(this.serverNameLabel);
            this.deliveryTopGroupBox.Controls.Add(this.runSynchronizationCheckBox);
            this.deliveryTopGroupBox.Location = new System.Drawing.Point(6, 6);
            this.deliveryTopGroupBox.Name = "deliveryTopGroupBox";
            this.deliveryTopGroupBox.Size = new System.Drawing.Size(424, 98);
            this.deliveryTopGroupBox.TabIndex = 0;
            this.deliveryTopGroupBox.TabStop = false;
            // 
            // profileLabel
            // 
            this.profileLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.profileLabel.Location = new System.Drawing.Point(6, 69);
            this.profileLabel.Name = "profileLabel";
            this.profileLabel.Size = new System.Drawing.Size(161, 16);
            this.profileLabel.TabIndex = 3;
            this.profileLabel.Text = "Профиль:";
            this.profileLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // profileComboBox
            // 
            this.profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.profileComboBox.FormattingEnabled = true;
            this.profileComboBox.Location = new System.Drawing.Point(173, 68);
            this.profileComboBox.Name = "profileComboBox";
            this.profileComboBox.Size = new System.Drawing.Size(233, 21);
            this.profileComboBox.TabIndex = 4;
            this.profileComboBox.SelectedIndexChanged += new System.EventHandler(this.MapProfile);
            // 
            // serverNameTextBox
            // 
            this.serverNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.deliverySettingsBindingSource, "ServerAddress", true));
            this.serverNameTextBox.Location = new System.Drawing.Point(173, 42);
            this.serverNameTextBox.MaxLength = 100;
            this.serverNameTextBox.Name = "serverNameTextBox";
            this.serverNameTextBox.Size = new System.Drawing.Size(233, 20);
            this.serverNameTextBox.TabIndex = 2;
            this.serverNameTextBox.Text = "Сервер данных";
            this.serverNameTextBox.Validated += new System.EventHandler(this.SetChanges);
            // 
            // serverNameLabel
            // 
            this.serverNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.serverNameLabel.Location = new System.Drawing.Point(6, 43);
            this.serverNameLabel.Name = "serverNameLabel";
            this.serverNameLabel.Size = new System.Drawing.Size(161, 16);
            this.serverNameLabel.TabIndex = 1;
            this.serverNameLabel.Text = "Адрес сервера:";
            this.serverNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // runSynchronizationCheckBox
            // 
            this.runSynchronizationCheckBox.AutoSize = true;
            this.runSynchronizationCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.deliverySettingsBindingSource, "RunDelivery", true));
            this.runSynchronizationCheckBox.Location = new System.Drawing.Point(6, 19);
            this.runSynchronizationCheckBox.Name = "runSynchronizationCheckBox";
            this.runSynchronizationCheckBox.Size = new System.Drawing.Size(164, 17);
            this.runSynchronizationCheckBox.TabIndex = 0;
            this.runSynchronizationCheckBox.Text = "Выполнять синхронизацию";
            this.runSynchronizationCheckBox.UseVisualStyleBackColor = true;
            this.runSynchronizationCheckBox.Validated += new System.EventHandler(this.SetChanges);
            this.runSynchronizationCheckBox.CheckedChanged += new System.EventHandler(this.runSynchronizationCheckBox_CheckedChanged);
            this.runSynchronizationCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.SetChanges);
            // 
            // serviceTabPage
            // 
            this.serviceTabPage.Controls.Add(this.workDayStartTimePicker);
            this.serviceTabPage.Controls.Add(this.workDayStartTimeLabel);
            this.serviceTabPage.Controls.Add(this.printerThreadPoolSizeTextBox);
            this.serviceTabPage.Controls.Add(this.printerThreadPoolSizeLabel);
            this.serviceTabPage.Controls.Add(this.cardCodeTimeoutTextBox);
            this.serviceTabPage.Controls.Add(this.cardCodeTimeoutLabel);
            this.serviceTabPage.Controls.Add(this.threadPoolSizeTextBox);
            this.serviceTabPage.Controls.Add(this.threadPoolSizeLabel);
            this.serviceTabPage.Controls.Add(this.u3SettingsGroupBox);
            this.serviceTabPage.Location = new System.Drawing.Point(4, 22);
            this.serviceTabPage.Name = "serviceTabPage";
            this.serviceTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.serviceTabPage.Size = new System.Drawing.Size(435, 496);
            this.serviceTabPage.TabIndex = 4;
            this.serviceTabPage.Text = "Сервис";
            this.serviceTabPage.UseVisualStyleBackColor = true;
            // 
            // workDayStartTimePicker
            // 
            this.workDayStartTimePicker.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "WorkDayOpenTime", true));
            this.workDayStartTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.workDayStartTimePicker.Location = new System.Drawing.Point(294, 227);
            this.workDayStartTimePicker.Name = "workDayStartTimePicker";
            this.workDayStartTimePicker.ShowUpDown = true;
            this.workDayStartTimePicker.Size = new System.Drawing.Size(117, 20);
            this.workDayStartTimePicker.TabIndex = 15;
            this.workDayStartTimePicker.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // workDayStartTimeLabel
            // 
            this.workDayStartTimeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.workDayStartTimeLabel.Location = new System.Drawing.Point(23, 229);
            this.workDayStartTimeLabel.Name = "workDayStartTimeLabel";
            this.workDayStartTimeLabel.Size = new System.Drawing.Size(265, 16);
            this.workDayStartTimeLabel.TabIndex = 14;
            this.workDayStartTimeLabel.Text = "Время открытия рабочего дня:";
            this.workDayStartTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // printerThreadPoolSizeTextBox
            // 
            this.printerThreadPoolSizeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "PrinterThreadsPoolSize", true));
            this.printerThreadPoolSizeTextBox.Location = new System.Drawing.Point(294, 175);
            this.printerThreadPoolSizeTextBox.MaxLength = 100;
            this.printerThreadPoolSizeTextBox.Name = "printerThreadPoolSizeTextBox";
            this.printerThreadPoolSizeTextBox.Size = new System.Drawing.Size(117, 20);
            this.printerThreadPoolSizeTextBox.TabIndex = 13;
            this.printerThreadPoolSizeTextBox.Text = "Сервер данных";
            this.printerThreadPoolSizeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // printerThreadPoolSizeLabel
            // 
            this.printerThreadPoolSizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.printerThreadPoolSizeLabel.Location = new System.Drawing.Point(55, 176);
            this.printerThreadPoolSizeLabel.Name = "printerThreadPoolSizeLabel";
            this.printerThreadPoolSizeLabel.Size = new System.Drawing.Size(233, 16);
            this.printerThreadPoolSizeLabel.TabIndex = 12;
            this.printerThreadPoolSizeLabel.Text = "Размер пула потоков принтеров:";
            this.printerThreadPoolSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cardCodeTimeoutTextBox
            // 
            this.cardCodeTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "CardCodeTimeout", true));
            this.cardCodeTimeoutTextBox.Location = new System.Drawing.Point(294, 201);
            this.cardCodeTimeoutTextBox.MaxLength = 100;
            this.cardCodeTimeoutTextBox.Name = "cardCodeTimeoutTextBox";
            this.cardCodeTimeoutTextBox.Size = new System.Drawing.Size(117, 20);
            this.cardCodeTimeoutTextBox.TabIndex = 11;
            this.cardCodeTimeoutTextBox.Text = "Сервер данных";
            this.cardCodeTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // cardCodeTimeoutLabel
            // 
            this.cardCodeTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cardCodeTimeoutLabel.Location = new System.Drawing.Point(23, 202);
            this.cardCodeTimeoutLabel.Name = "cardCodeTimeoutLabel";
            this.cardCodeTimeoutLabel.Size = new System.Drawing.Size(265, 16);
            this.cardCodeTimeoutLabel.TabIndex = 10;
            this.cardCodeTimeoutLabel.Text = "Пауза между событиями устройства, мс:";
            this.cardCodeTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // threadPoolSizeTextBox
            // 
            this.threadPoolSizeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "RequestThreadsPoolSize", true));
            this.threadPoolSizeTextBox.Location = new System.Drawing.Point(294, 149);
            this.threadPoolSizeTextBox.MaxLength = 100;
            this.threadPoolSizeTextBox.Name = "threadPoolSizeTextBox";
            this.threadPoolSizeTextBox.Size = new System.Drawing.Size(117, 20);
            this.threadPoolSizeTextBox.TabIndex = 9;
            this.threadPoolSizeTextBox.Text = "Сервер данных";
            this.threadPoolSizeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // threadPoolSizeLabel
            // 
            this.threadPoolSizeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.threadPoolSizeLabel.Location = new System.Drawing.Point(52, 150);
            this.threadPoolSizeLabel.Name = "threadPoolSizeLabel";
            this.threadPoolSizeLabel.Size = new System.Drawing.Size(236, 16);
            this.threadPoolSizeLabel.TabIndex = 8;
            this.threadPoolSizeLabel.Text = "Размер пула потоков запросов:";
            this.threadPoolSizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // u3SettingsGroupBox
            // 
            this.u3SettingsGroupBox.Controls.Add(this.packetSendTimeoutTextBox);
            this.u3SettingsGroupBox.Controls.Add(this.packetSendTimeoutLabel);
            this.u3SettingsGroupBox.Controls.Add(this.u3PacketBlockingTimeTextBox);
            this.u3SettingsGroupBox.Controls.Add(this.u3PacketBlockingTimeLabel);
            this.u3SettingsGroupBox.Controls.Add(this.u3PingTimeTextBox);
            this.u3SettingsGroupBox.Controls.Add(this.u3PingTimeLabel);
            this.u3SettingsGroupBox.Controls.Add(this.u3PortTextBox);
            this.u3SettingsGroupBox.Controls.Add(this.u3PortLabel);
            this.u3SettingsGroupBox.Location = new System.Drawing.Point(5, 6);
            this.u3SettingsGroupBox.Name = "u3SettingsGroupBox";
            this.u3SettingsGroupBox.Size = new System.Drawing.Size(424, 131);
            this.u3SettingsGroupBox.TabIndex = 0;
            this.u3SettingsGroupBox.TabStop = false;
            this.u3SettingsGroupBox.Text = "Сервис U3";
            // 
            // packetSendTimeoutTextBox
            // 
            this.packetSendTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "U3KeepAliveInterval", true));
            this.packetSendTimeoutTextBox.Location = new System.Drawing.Point(289, 96);
            this.packetSendTimeoutTextBox.MaxLength = 100;
            this.packetSendTimeoutTextBox.Name = "packetSendTimeoutTextBox";
            this.packetSendTimeoutTextBox.Size = new System.Drawing.Size(117, 20);
            this.packetSendTimeoutTextBox.TabIndex = 9;
            this.packetSendTimeoutTextBox.Text = "Сервер данных";
            this.packetSendTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // packetSendTimeoutLabel
            // 
            this.packetSendTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.packetSendTimeoutLabel.Location = new System.Drawing.Point(6, 97);
            this.packetSendTimeoutLabel.Name = "packetSendTimeoutLabel";
            this.packetSendTimeoutLabel.Size = new System.Drawing.Size(277, 16);
            this.packetSendTimeoutLabel.TabIndex = 8;
            this.packetSendTimeoutLabel.Text = "Период проверки соединения, мс.:";
            this.packetSendTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // u3PacketBlockingTimeTextBox
            // 
            this.u3PacketBlockingTimeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "U3PacketBlockingTime", true));
            this.u3PacketBlockingTimeTextBox.Location = new System.Drawing.Point(289, 70);
            this.u3PacketBlockingTimeTextBox.MaxLength = 100;
            this.u3PacketBlockingTimeTextBox.Name = "u3PacketBlockingTimeTextBox";
            this.u3PacketBlockingTimeTextBox.Size = new System.Drawing.Size(117, 20);
            this.u3PacketBlockingTimeTextBox.TabIndex = 7;
            this.u3PacketBlockingTimeTextBox.Text = "Сервер данных";
            this.u3PacketBlockingTimeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // u3PacketBlockingTimeLabel
            // 
            this.u3PacketBlockingTimeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.u3PacketBlockingTimeLabel.Location = new System.Drawing.Point(6, 71);
            this.u3PacketBlockingTimeLabel.Name = "u3PacketBlockingTimeLabel";
            this.u3PacketBlockingTimeLabel.Size = new System.Drawing.Size(277, 16);
            this.u3PacketBlockingTimeLabel.TabIndex = 6;
            this.u3PacketBlockingTimeLabel.Text = "Время блокировки первого пакета, мс.:";
            this.u3PacketBlockingTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // u3PingTimeTextBox
            // 
            this.u3PingTimeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "U3PingPeriodSeconds", true));
            this.u3PingTimeTextBox.Location = new System.Drawing.Point(289, 44);
            this.u3PingTimeTextBox.MaxLength = 100;
            this.u3PingTimeTextBox.Name = "u3PingTimeTextBox";
            this.u3PingTimeTextBox.Size = new System.Drawing.Size(117, 20);
            this.u3PingTimeTextBox.TabIndex = 5;
            this.u3PingTimeTextBox.Text = "Сервер данных";
            this.u3PingTimeTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // u3PingTimeLabel
            // 
            this.u3PingTimeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.u3PingTimeLabel.Location = new System.Drawing.Point(6, 45);
            this.u3PingTimeLabel.Name = "u3PingTimeLabel";
            this.u3PingTimeLabel.Size = new System.Drawing.Size(277, 16);
            this.u3PingTimeLabel.TabIndex = 4;
            this.u3PingTimeLabel.Text = "Период пинга, с.:";
            this.u3PingTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // u3PortTextBox
            // 
            this.u3PortTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.serviceSettingsBindingSource, "U3Port", true));
            this.u3PortTextBox.Location = new System.Drawing.Point(289, 18);
            this.u3PortTextBox.MaxLength = 100;
            this.u3PortTextBox.Name = "u3PortTextBox";
            this.u3PortTextBox.Size = new System.Drawing.Size(117, 20);
            this.u3PortTextBox.TabIndex = 3;
            this.u3PortTextBox.Text = "Сервер данных";
            this.u3PortTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetServiceSettingsBinding);
            // 
            // u3PortLabel
            // 
            this.u3PortLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.u3PortLabel.Location = new System.Drawing.Point(6, 19);
            this.u3PortLabel.Name = "u3PortLabel";
            this.u3PortLabel.Size = new System.Drawing.Size(277, 16);
            this.u3PortLabel.TabIndex = 2;
            this.u3PortLabel.Text = "Порт:";
            this.u3PortLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.btnWebGateMonitorParam);
            this.groupBox5.Controls.Add(this.ctlUseWebGate);
            this.groupBox5.Controls.Add(this.ctlWebGatePort);
            this.groupBox5.Controls.Add(this.lblWebGatePort);
            this.groupBox5.Location = new System.Drawing.Point(4, 196);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(416, 96);
            this.groupBox5.TabIndex = 7;
            this.groupBox5.TabStop = false;
            // 
            // btnWebGateMonitorParam
            // 
            this.btnWebGateMonitorParam.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnWebGateMonitorParam.Location = new System.Drawing.Point(311, 64);
            this.btnWebGateMonitorParam.Name = "btnWebGateMonitorParam";
            this.btnWebGateMonitorParam.Size = new System.Drawing.Size(96, 26);
            this.btnWebGateMonitorParam.TabIndex = 14;
            this.btnWebGateMonitorParam.Text = "Параметры...";
            // 
            // ctlUseWebGate
            // 
            this.ctlUseWebGate.AutoSize = true;
            this.ctlUseWebGate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ctlUseWebGate.Location = new System.Drawing.Point(6, 15);
            this.ctlUseWebGate.Name = "ctlUseWebGate";
            this.ctlUseWebGate.Size = new System.Drawing.Size(268, 17);
            this.ctlUseWebGate.TabIndex = 8;
            this.ctlUseWebGate.Text = "использовать удаленное управление сервером";
            this.ctlUseWebGate.UseVisualStyleBackColor = true;
            // 
            // ctlWebGatePort
            // 
            this.ctlWebGatePort.Location = new System.Drawing.Point(145, 38);
            this.ctlWebGatePort.MaxLength = 5;
            this.ctlWebGatePort.Name = "ctlWebGatePort";
            this.ctlWebGatePort.Size = new System.Drawing.Size(264, 20);
            this.ctlWebGatePort.TabIndex = 9;
            this.ctlWebGatePort.Visible = false;
            // 
            // lblWebGatePort
            // 
            this.lblWebGatePort.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblWebGatePort.Location = new System.Drawing.Point(15, 37);
            this.lblWebGatePort.Name = "lblWebGatePort";
            this.lblWebGatePort.Size = new System.Drawing.Size(128, 20);
            this.lblWebGatePort.TabIndex = 13;
            this.lblWebGatePort.Text = "Порт подключений:";
            this.lblWebGatePort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblWebGatePort.Visible = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.changeSArea);
            this.groupBox4.Controls.Add(this.ctlSalesArea);
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Location = new System.Drawing.Point(4, 97);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(416, 88);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            // 
            // changeSArea
            // 
            this.changeSArea.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.changeSArea.Location = new System.Drawing.Point(311, 49);
            this.changeSArea.Name = "changeSArea";
            this.changeSArea.Size = new System.Drawing.Size(96, 26);
            this.changeSArea.TabIndex = 6;
            this.changeSArea.Text = "Изменить...";
            // 
            // ctlSalesArea
            // 
            this.ctlSalesArea.Location = new System.Drawing.Point(151, 25);
            this.ctlSalesArea.Name = "ctlSalesArea";
            this.ctlSalesArea.ReadOnly = true;
            this.ctlSalesArea.Size = new System.Drawing.Size(256, 20);
            this.ctlSalesArea.TabIndex = 5;
            this.ctlSalesArea.Text = "0";
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(9, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(140, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "Торговая площадка:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnLockParam
            // 
            this.btnLockParam.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnLockParam.Location = new System.Drawing.Point(7, 364);
            this.btnLockParam.Name = "btnLockParam";
            this.btnLockParam.Size = new System.Drawing.Size(166, 26);
            this.btnLockParam.TabIndex = 12;
            this.btnLockParam.Text = "Параметры блокировки...";
            // 
            // ctlLogMaxSize
            // 
            this.ctlLogMaxSize.Location = new System.Drawing.Point(152, 325);
            this.ctlLogMaxSize.MaxLength = 3;
            this.ctlLogMaxSize.Name = "ctlLogMaxSize";
            this.ctlLogMaxSize.Size = new System.Drawing.Size(264, 20);
            this.ctlLogMaxSize.TabIndex = 11;
            this.ctlLogMaxSize.Text = "10";
            // 
            // label10
            // 
            this.label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label10.Location = new System.Drawing.Point(14, 326);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(136, 16);
            this.label10.TabIndex = 10;
            this.label10.Text = "Размер лога, МБ:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlWaitBeforeConnect
            // 
            this.ctlWaitBeforeConnect.Location = new System.Drawing.Point(152, 301);
            this.ctlWaitBeforeConnect.MaxLength = 3;
            this.ctlWaitBeforeConnect.Name = "ctlWaitBeforeConnect";
            this.ctlWaitBeforeConnect.Size = new System.Drawing.Size(264, 20);
            this.ctlWaitBeforeConnect.TabIndex = 10;
            this.ctlWaitBeforeConnect.Text = "0";
            // 
            // label9
            // 
            this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label9.Location = new System.Drawing.Point(4, 303);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(145, 16);
            this.label9.TabIndex = 8;
            this.label9.Text = "Ожидание соединения, с:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.ctlSystemID);
            this.groupBox3.Controls.Add(this.ctlSystemName);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Location = new System.Drawing.Point(4, 8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(416, 80);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            // 
            // ctlSystemID
            // 
            this.ctlSystemID.Location = new System.Drawing.Point(152, 40);
            this.ctlSystemID.MaxLength = 9;
            this.ctlSystemID.Name = "ctlSystemID";
            this.ctlSystemID.Size = new System.Drawing.Size(256, 20);
            this.ctlSystemID.TabIndex = 4;
            this.ctlSystemID.Text = "1000";
            // 
            // ctlSystemName
            // 
            this.ctlSystemName.Location = new System.Drawing.Point(152, 16);
            this.ctlSystemName.MaxLength = 100;
            this.ctlSystemName.Name = "ctlSystemName";
            this.ctlSystemName.Size = new System.Drawing.Size(256, 20);
            this.ctlSystemName.TabIndex = 3;
            this.ctlSystemName.Text = "Сервер данных";
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(6, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(145, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Идентификатор системы:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(31, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Название системы:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlAutoRunSrv
            // 
            this.ctlAutoRunSrv.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ctlAutoRunSrv.Location = new System.Drawing.Point(16, 432);
            this.ctlAutoRunSrv.Name = "ctlAutoRunSrv";
            this.ctlAutoRunSrv.Size = new System.Drawing.Size(395, 17);
            this.ctlAutoRunSrv.TabIndex = 13;
            this.ctlAutoRunSrv.Text = "запускать сервер автоматически при старте операционной системы";
            // 
            // commonSettingsErrorProvider
            // 
            this.commonSettingsErrorProvider.ContainerControl = this;
            this.commonSettingsErrorProvider.DataSource = this.commonSettingsBindingSource;
            // 
            // dbSettingsErrorProvider
            // 
            this.dbSettingsErrorProvider.ContainerControl = this;
            this.dbSettingsErrorProvider.DataSource = this.dbSettingsBindingSource;
            // 
            // deliverySettingsErrorProvider
            // 
            this.deliverySettingsErrorProvider.ContainerControl = this;
            this.deliverySettingsErrorProvider.DataSource = this.deliverySettingsBindingSource;
            // 
            // currentProfileErrorProvider
            // 
            this.currentProfileErrorProvider.ContainerControl = this;
            this.currentProfileErrorProvider.DataSource = this.currentProfileBindingSource;
            // 
            // serviceSettingsErrorProvider
            // 
            this.serviceSettingsErrorProvider.ContainerControl = this;
            this.serviceSettingsErrorProvider.DataSource = this.serviceSettingsBindingSource;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(449, 573);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.bottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Параметры";
            this.bottomPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.settingsTabControl.ResumeLayout(false);
            this.commonSettinsPage.ResumeLayout(false);
            this.commonBottomGroupBox.ResumeLayout(false);
            this.commonBottomGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsBindingSource)).EndInit();
            this.commonTopGroupBox.ResumeLayout(false);
            this.commonTopGroupBox.PerformLayout();
            this.dbSettingsPage.ResumeLayout(false);
            this.dbBottomGroupBox.ResumeLayout(false);
            this.dbBottomGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsBindingSource)).EndInit();
            this.dbTopGroupBox.ResumeLayout(false);
            this.dbTopGroupBox.PerformLayout();
            this.dataDeliverySettingsPage.ResumeLayout(false);
            this.deliveryMiddleGroupBox.ResumeLayout(false);
            this.deliveryMiddleGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentProfileBindingSource)).EndInit();
            this.deliveryTopGroupBox.ResumeLayout(false);
            this.deliveryTopGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.deliverySettingsBindingSource)).EndInit();
            this.serviceTabPage.ResumeLayout(false);
            this.serviceTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serviceSettingsBindingSource)).EndInit();
            this.u3SettingsGroupBox.ResumeLayout(false);
            this.u3SettingsGroupBox.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deliverySettingsErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.currentProfileErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pluginBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serviceSettingsErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.TabControl settingsTabControl;
        private System.Windows.Forms.TabPage commonSettinsPage;
        private System.Windows.Forms.TabPage dbSettingsPage;
        private System.Windows.Forms.TabPage dataDeliverySettingsPage;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.GroupBox commonTopGroupBox;
        private System.Windows.Forms.TextBox systemIdTextBox;
        private System.Windows.Forms.TextBox systemNametextBox;
        private System.Windows.Forms.Label systemIdLabel;
        private System.Windows.Forms.Label systemNameLabel;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button btnWebGateMonitorParam;
        private System.Windows.Forms.CheckBox ctlUseWebGate;
        private System.Windows.Forms.TextBox ctlWebGatePort;
        private System.Windows.Forms.Label lblWebGatePort;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button changeSArea;
        private System.Windows.Forms.TextBox ctlSalesArea;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnLockParam;
        private System.Windows.Forms.TextBox ctlLogMaxSize;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox ctlWaitBeforeConnect;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox ctlSystemID;
        private System.Windows.Forms.TextBox ctlSystemName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox ctlAutoRunSrv;
        private System.Windows.Forms.GroupBox commonBottomGroupBox;
        private System.Windows.Forms.CheckBox autostartCheckBox;
        private System.Windows.Forms.TextBox logSizeTextBox;
        private System.Windows.Forms.Label timeoutLabel;
        private System.Windows.Forms.Label logSizeLabel;
        private System.Windows.Forms.TextBox timeoutTextBox;
        private System.Windows.Forms.BindingSource commonSettingsBindingSource;
        private System.Windows.Forms.GroupBox dbBottomGroupBox;
        private System.Windows.Forms.GroupBox dbTopGroupBox;
        private System.Windows.Forms.Label serverLabel;
        private System.Windows.Forms.TextBox dbServerTextBox;
        private System.Windows.Forms.TextBox dbTypeTextBox;
        private System.Windows.Forms.Label dbTypeLabel;
        private System.Windows.Forms.Label dbLoginLabel;
        private System.Windows.Forms.TextBox loginTextBox;
        private System.Windows.Forms.Label dbNameLabel;
        private System.Windows.Forms.TextBox dbNameTextBox;
        private System.Windows.Forms.Label dbVersionValueLabel;
        private System.Windows.Forms.Button changeDbSettingsButton;
        private System.Windows.Forms.Label dbVersionLabel;
        private System.Windows.Forms.TextBox journalRecordLifePeriodTextBox;
        private System.Windows.Forms.Label journalRecordLifePeriodLabel;
        private System.Windows.Forms.Label daysLabel;
        private System.Windows.Forms.Button shedulerButton;
        private System.Windows.Forms.BindingSource dbSettingsBindingSource;
        private System.Windows.Forms.GroupBox deliveryTopGroupBox;
        private System.Windows.Forms.TextBox serverNameTextBox;
        private System.Windows.Forms.Label serverNameLabel;
        private System.Windows.Forms.CheckBox runSynchronizationCheckBox;
        private System.Windows.Forms.Label profileLabel;
        private System.Windows.Forms.ComboBox profileComboBox;
        private System.Windows.Forms.GroupBox deliveryMiddleGroupBox;
        private System.Windows.Forms.Label packetsLimitLabel;
        private System.Windows.Forms.Label deliveryPeriodLabel;
        private System.Windows.Forms.Label deliveryTimeoutLabel;
        private System.Windows.Forms.Label errorTimeoutLabel;
        private System.Windows.Forms.Label reconnectCountLabel;
        private System.Windows.Forms.Label packetsIntervalLabel;
        private System.Windows.Forms.TextBox deliveryPeriodTextBox;
        private System.Windows.Forms.TextBox deliveryTimeoutTextBox;
        private System.Windows.Forms.TextBox errorTimeoutTextBox;
        private System.Windows.Forms.TextBox reconnectCountTextBox;
        private System.Windows.Forms.TextBox packetsIntervalTextBox;
        private System.Windows.Forms.TextBox packetsLimitTextBox;
        private System.Windows.Forms.TextBox packetRecordsLimitTextBox;
        private System.Windows.Forms.Label packetRecordsLimitLabel;
        private System.Windows.Forms.BindingSource deliverySettingsBindingSource;
        private System.Windows.Forms.BindingSource currentProfileBindingSource;
        private System.Windows.Forms.BindingSource pluginBindingSource;
        private System.Windows.Forms.ErrorProvider commonSettingsErrorProvider;
        private System.Windows.Forms.ErrorProvider dbSettingsErrorProvider;
        private System.Windows.Forms.ErrorProvider deliverySettingsErrorProvider;
        private System.Windows.Forms.ErrorProvider currentProfileErrorProvider;
        private System.Windows.Forms.TabPage serviceTabPage;
        private System.Windows.Forms.GroupBox u3SettingsGroupBox;
        private System.Windows.Forms.TextBox u3PacketBlockingTimeTextBox;
        private System.Windows.Forms.Label u3PacketBlockingTimeLabel;
        private System.Windows.Forms.TextBox u3PingTimeTextBox;
        private System.Windows.Forms.Label u3PingTimeLabel;
        private System.Windows.Forms.TextBox u3PortTextBox;
        private System.Windows.Forms.Label u3PortLabel;
        private System.Windows.Forms.TextBox threadPoolSizeTextBox;
        private System.Windows.Forms.Label threadPoolSizeLabel;
        private System.Windows.Forms.BindingSource serviceSettingsBindingSource;
        private System.Windows.Forms.ErrorProvider serviceSettingsErrorProvider;
        private System.Windows.Forms.TextBox saleIdTextBox;
        private System.Windows.Forms.Label saleIdLabel;
        private System.Windows.Forms.ComboBox cashProfileComboBox;
        private System.Windows.Forms.Label cashProfileLabel;
        private System.Windows.Forms.TextBox cardCodeTimeoutTextBox;
        private System.Windows.Forms.Label cardCodeTimeoutLabel;
        private System.Windows.Forms.TextBox printerThreadPoolSizeTextBox;
        private System.Windows.Forms.Label printerThreadPoolSizeLabel;
        private System.Windows.Forms.DateTimePicker workDayStartTimePicker;
        private System.Windows.Forms.Label workDayStartTimeLabel;
        private System.Windows.Forms.TextBox packetSendTimeoutTextBox;
        private System.Windows.Forms.Label packetSendTimeoutLabel;
    }
}
