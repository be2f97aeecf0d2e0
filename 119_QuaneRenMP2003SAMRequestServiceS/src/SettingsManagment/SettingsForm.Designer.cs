namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.SettingsManagment
{
    partial class SettingsForm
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
            this.commonTopGroupBox = new System.Windows.Forms.GroupBox();
            this.autostartCheckBox = new System.Windows.Forms.CheckBox();
            this.commonSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.systemIdTextBox = new System.Windows.Forms.TextBox();
            this.timeoutLabel = new System.Windows.Forms.Label();
            this.systemNametextBox = new System.Windows.Forms.TextBox();
            this.timeoutTextBox = new System.Windows.Forms.TextBox();
            this.systemIdLabel = new System.Windows.Forms.Label();
            this.systemNameLabel = new System.Windows.Forms.Label();
            this.dbSettingsPage = new System.Windows.Forms.TabPage();
            this.dbBottomGroupBox = new System.Windows.Forms.GroupBox();
            this.shedulerButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.journalRecordLifePeriodTextBox = new System.Windows.Forms.TextBox();
            this.dbSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.journalRecordLifePeriodLabel = new System.Windows.Forms.Label();
            this.dbTopGroupBox = new System.Windows.Forms.GroupBox();
            this.dbVersionValueLabel = new System.Windows.Forms.Label();
            this.changeDbSettingsButton = new System.Windows.Forms.Button();
            this.dbVersionLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.loginTextBox = new System.Windows.Forms.TextBox();
            this.dbNameLabel = new System.Windows.Forms.Label();
            this.dbNameTextBox = new System.Windows.Forms.TextBox();
            this.serverLabel = new System.Windows.Forms.Label();
            this.dbServerTextBox = new System.Windows.Forms.TextBox();
            this.dbTypeTextBox = new System.Windows.Forms.TextBox();
            this.dbTypeLabel = new System.Windows.Forms.Label();
            this.synchronizationSettingsPage = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.serviceGroupBox = new System.Windows.Forms.GroupBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.maxDbErrorTextBox = new System.Windows.Forms.TextBox();
            this.maxDbErrorLabel = new System.Windows.Forms.Label();
            this.maxPacketRecordTextBox = new System.Windows.Forms.TextBox();
            this.maxPacketRecordLabel = new System.Windows.Forms.Label();
            this.dbErrorTimeoutTextBox = new System.Windows.Forms.TextBox();
            this.dbErrorTimeoutLabel = new System.Windows.Forms.Label();
            this.iterationTimeoutTextBox = new System.Windows.Forms.TextBox();
            this.iterationTimeoutLabel = new System.Windows.Forms.Label();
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
            this.pluginBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.bottomPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.settingsTabControl.SuspendLayout();
            this.commonSettinsPage.SuspendLayout();
            this.commonTopGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsBindingSource)).BeginInit();
            this.dbSettingsPage.SuspendLayout();
            this.dbBottomGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsBindingSource)).BeginInit();
            this.dbTopGroupBox.SuspendLayout();
            this.synchronizationSettingsPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.serviceGroupBox.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pluginBindingSource)).BeginInit();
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
            this.settingsTabControl.Controls.Add(this.synchronizationSettingsPage);
            this.settingsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsTabControl.Location = new System.Drawing.Point(3, 3);
            this.settingsTabControl.Name = "settingsTabControl";
            this.settingsTabControl.SelectedIndex = 0;
            this.settingsTabControl.Size = new System.Drawing.Size(443, 522);
            this.settingsTabControl.TabIndex = 0;
            // 
            // commonSettinsPage
            // 
            this.commonSettinsPage.Controls.Add(this.commonTopGroupBox);
            this.commonSettinsPage.Location = new System.Drawing.Point(4, 22);
            this.commonSettinsPage.Name = "commonSettinsPage";
            this.commonSettinsPage.Padding = new System.Windows.Forms.Padding(3);
            this.commonSettinsPage.Size = new System.Drawing.Size(435, 496);
            this.commonSettinsPage.TabIndex = 0;
            this.commonSettinsPage.Text = "Общие";
            this.commonSettinsPage.UseVisualStyleBackColor = true;
            // 
            // commonTopGroupBox
            // 
            this.commonTopGroupBox.Controls.Add(this.autostartCheckBox);
            this.commonTopGroupBox.Controls.Add(this.systemIdTextBox);
            this.commonTopGroupBox.Controls.Add(this.timeoutLabel);
            this.commonTopGroupBox.Controls.Add(this.systemNametextBox);
            this.commonTopGroupBox.Controls.Add(this.timeoutTextBox);
            this.commonTopGroupBox.Controls.Add(this.systemIdLabel);
            this.commonTopGroupBox.Controls.Add(this.systemNameLabel);
            this.commonTopGroupBox.Location = new System.Drawing.Point(6, 6);
            this.commonTopGroupBox.Name = "commonTopGroupBox";
            this.commonTopGroupBox.Size = new System.Drawing.Size(423, 484);
            this.commonTopGroupBox.TabIndex = 0;
            this.commonTopGroupBox.TabStop = false;
            // 
            // autostartCheckBox
            // 
            this.autostartCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonSettingsBindingSource, "RunOnStartup", true));
            this.autostartCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.autostartCheckBox.Location = new System.Drawing.Point(11, 92);
            this.autostartCheckBox.Name = "autostartCheckBox";
            this.autostartCheckBox.Size = new System.Drawing.Size(395, 17);
            this.autostartCheckBox.TabIndex = 5;
            this.autostartCheckBox.Text = "запускать сервер автоматически при старте операционной системы";
            this.autostartCheckBox.Validated += new System.EventHandler(this.SetChanges);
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
            // timeoutLabel
            // 
            this.timeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.timeoutLabel.Location = new System.Drawing.Point(6, 67);
            this.timeoutLabel.Name = "timeoutLabel";
            this.timeoutLabel.Size = new System.Drawing.Size(161, 16);
            this.timeoutLabel.TabIndex = 0;
            this.timeoutLabel.Text = "Ожидание соединения, с.:";
            this.timeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
            // timeoutTextBox
            // 
            this.timeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "StartupDbSecondTimeout", true));
            this.timeoutTextBox.Location = new System.Drawing.Point(173, 66);
            this.timeoutTextBox.MaxLength = 3;
            this.timeoutTextBox.Name = "timeoutTextBox";
            this.timeoutTextBox.Size = new System.Drawing.Size(233, 20);
            this.timeoutTextBox.TabIndex = 1;
            this.timeoutTextBox.Text = "0";
            this.timeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            this.timeoutTextBox.Validated += new System.EventHandler(this.SetChanges);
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
            this.dbBottomGroupBox.Controls.Add(this.label6);
            this.dbBottomGroupBox.Controls.Add(this.journalRecordLifePeriodTextBox);
            this.dbBottomGroupBox.Controls.Add(this.journalRecordLifePeriodLabel);
            this.dbBottomGroupBox.Location = new System.Drawing.Point(6, 179);
            this.dbBottomGroupBox.Name = "dbBottomGroupBox";
            this.dbBottomGroupBox.Size = new System.Drawing.Size(423, 101);
            this.dbBottomGroupBox.TabIndex = 1;
            this.dbBottomGroupBox.TabStop = false;
            // 
            // shedulerButton
            // 
            this.shedulerButton.Location = new System.Drawing.Point(85, 65);
            this.shedulerButton.Name = "shedulerButton";
            this.shedulerButton.Size = new System.Drawing.Size(253, 23);
            this.shedulerButton.TabIndex = 8;
            this.shedulerButton.Text = "Расписание удаления устаревших записей";
            this.shedulerButton.UseVisualStyleBackColor = true;
            this.shedulerButton.Click += new System.EventHandler(this.shedulerButton_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(289, 32);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(35, 13);
            this.label6.TabIndex = 7;
            this.label6.Text = "суток";
            // 
            // journalRecordLifePeriodTextBox
            // 
            this.journalRecordLifePeriodTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.dbSettingsBindingSource, "JournalRecordsLifePeriod", true));
            this.journalRecordLifePeriodTextBox.Location = new System.Drawing.Point(245, 29);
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
            this.journalRecordLifePeriodLabel.Location = new System.Drawing.Point(6, 32);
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
            this.dbTopGroupBox.Controls.Add(this.label4);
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
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label4.Location = new System.Drawing.Point(6, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(141, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Логин:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
            // synchronizationSettingsPage
            // 
            this.synchronizationSettingsPage.Controls.Add(this.groupBox1);
            this.synchronizationSettingsPage.Controls.Add(this.serviceGroupBox);
            this.synchronizationSettingsPage.Location = new System.Drawing.Point(4, 22);
            this.synchronizationSettingsPage.Name = "synchronizationSettingsPage";
            this.synchronizationSettingsPage.Size = new System.Drawing.Size(435, 496);
            this.synchronizationSettingsPage.TabIndex = 2;
            this.synchronizationSettingsPage.Text = "Сервис";
            this.synchronizationSettingsPage.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.textBox3);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Location = new System.Drawing.Point(5, 189);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(427, 71);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Заявка на обновление компании";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonSettingsBindingSource, "NeedToUpdateByRegisterAndTaxNumber", true));
            this.checkBox1.Location = new System.Drawing.Point(6, 45);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(402, 17);
            this.checkBox1.TabIndex = 12;
            this.checkBox1.Text = "Обновлять компания по ЕДРПОУ и ИНН при отсутствии идентификатора";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // textBox3
            // 
            this.textBox3.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "DefaultCompanyGroupId", true));
            this.textBox3.Location = new System.Drawing.Point(304, 19);
            this.textBox3.MaxLength = 100;
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(104, 20);
            this.textBox3.TabIndex = 9;
            this.textBox3.Text = "Сервер данных";
            this.textBox3.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            // 
            // label8
            // 
            this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label8.Location = new System.Drawing.Point(25, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(273, 16);
            this.label8.TabIndex = 8;
            this.label8.Text = "Идентификатор группы компании по-умолчанию:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // serviceGroupBox
            // 
            this.serviceGroupBox.Controls.Add(this.checkBox2);
            this.serviceGroupBox.Controls.Add(this.maxDbErrorTextBox);
            this.serviceGroupBox.Controls.Add(this.maxDbErrorLabel);
            this.serviceGroupBox.Controls.Add(this.maxPacketRecordTextBox);
            this.serviceGroupBox.Controls.Add(this.maxPacketRecordLabel);
            this.serviceGroupBox.Controls.Add(this.dbErrorTimeoutTextBox);
            this.serviceGroupBox.Controls.Add(this.dbErrorTimeoutLabel);
            this.serviceGroupBox.Controls.Add(this.iterationTimeoutTextBox);
            this.serviceGroupBox.Controls.Add(this.iterationTimeoutLabel);
            this.serviceGroupBox.Location = new System.Drawing.Point(5, 3);
            this.serviceGroupBox.Name = "serviceGroupBox";
            this.serviceGroupBox.Size = new System.Drawing.Size(427, 180);
            this.serviceGroupBox.TabIndex = 0;
            this.serviceGroupBox.TabStop = false;
            this.serviceGroupBox.Text = "Общие";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.commonSettingsBindingSource, "UseDbErrorCount", true));
            this.checkBox2.Location = new System.Drawing.Point(8, 105);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(290, 17);
            this.checkBox2.TabIndex = 12;
            this.checkBox2.Text = "Ограничить количество попыток подключения к БД";
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // maxDbErrorTextBox
            // 
            this.maxDbErrorTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "AllowableDbErrorCount", true));
            this.maxDbErrorTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.commonSettingsBindingSource, "UseDbErrorCount", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.maxDbErrorTextBox.Location = new System.Drawing.Point(304, 129);
            this.maxDbErrorTextBox.MaxLength = 100;
            this.maxDbErrorTextBox.Name = "maxDbErrorTextBox";
            this.maxDbErrorTextBox.Size = new System.Drawing.Size(104, 20);
            this.maxDbErrorTextBox.TabIndex = 11;
            this.maxDbErrorTextBox.Text = "Сервер данных";
            this.maxDbErrorTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            // 
            // maxDbErrorLabel
            // 
            this.maxDbErrorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.maxDbErrorLabel.Location = new System.Drawing.Point(25, 130);
            this.maxDbErrorLabel.Name = "maxDbErrorLabel";
            this.maxDbErrorLabel.Size = new System.Drawing.Size(273, 16);
            this.maxDbErrorLabel.TabIndex = 10;
            this.maxDbErrorLabel.Text = "Максимальное кол-во ошибок при обращении к БД:";
            this.maxDbErrorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // maxPacketRecordTextBox
            // 
            this.maxPacketRecordTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "PacketRecordsMaxCount", true));
            this.maxPacketRecordTextBox.Location = new System.Drawing.Point(304, 47);
            this.maxPacketRecordTextBox.MaxLength = 100;
            this.maxPacketRecordTextBox.Name = "maxPacketRecordTextBox";
            this.maxPacketRecordTextBox.Size = new System.Drawing.Size(104, 20);
            this.maxPacketRecordTextBox.TabIndex = 7;
            this.maxPacketRecordTextBox.Text = "Сервер данных";
            this.maxPacketRecordTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            // 
            // maxPacketRecordLabel
            // 
            this.maxPacketRecordLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.maxPacketRecordLabel.Location = new System.Drawing.Point(25, 48);
            this.maxPacketRecordLabel.Name = "maxPacketRecordLabel";
            this.maxPacketRecordLabel.Size = new System.Drawing.Size(273, 16);
            this.maxPacketRecordLabel.TabIndex = 6;
            this.maxPacketRecordLabel.Text = "Максимальное количество записей в пакете:";
            this.maxPacketRecordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dbErrorTimeoutTextBox
            // 
            this.dbErrorTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "DbErrorTimeoutSeconds", true));
            this.dbErrorTimeoutTextBox.Location = new System.Drawing.Point(304, 73);
            this.dbErrorTimeoutTextBox.MaxLength = 100;
            this.dbErrorTimeoutTextBox.Name = "dbErrorTimeoutTextBox";
            this.dbErrorTimeoutTextBox.Size = new System.Drawing.Size(104, 20);
            this.dbErrorTimeoutTextBox.TabIndex = 5;
            this.dbErrorTimeoutTextBox.Text = "Сервер данных";
            this.dbErrorTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            // 
            // dbErrorTimeoutLabel
            // 
            this.dbErrorTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.dbErrorTimeoutLabel.Location = new System.Drawing.Point(25, 74);
            this.dbErrorTimeoutLabel.Name = "dbErrorTimeoutLabel";
            this.dbErrorTimeoutLabel.Size = new System.Drawing.Size(273, 16);
            this.dbErrorTimeoutLabel.TabIndex = 4;
            this.dbErrorTimeoutLabel.Text = "Таймаут после ошибки обращения к БД, с.:";
            this.dbErrorTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // iterationTimeoutTextBox
            // 
            this.iterationTimeoutTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.commonSettingsBindingSource, "InterationTimeoutSeconds", true));
            this.iterationTimeoutTextBox.Location = new System.Drawing.Point(304, 19);
            this.iterationTimeoutTextBox.MaxLength = 100;
            this.iterationTimeoutTextBox.Name = "iterationTimeoutTextBox";
            this.iterationTimeoutTextBox.Size = new System.Drawing.Size(104, 20);
            this.iterationTimeoutTextBox.TabIndex = 3;
            this.iterationTimeoutTextBox.Text = "Сервер данных";
            this.iterationTimeoutTextBox.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ResetCommonSettingsBinding);
            // 
            // iterationTimeoutLabel
            // 
            this.iterationTimeoutLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.iterationTimeoutLabel.Location = new System.Drawing.Point(63, 20);
            this.iterationTimeoutLabel.Name = "iterationTimeoutLabel";
            this.iterationTimeoutLabel.Size = new System.Drawing.Size(235, 16);
            this.iterationTimeoutLabel.TabIndex = 2;
            this.iterationTimeoutLabel.Text = "Таймаут итерации сервиса, с.:";
            this.iterationTimeoutLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.bottomPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.settingsTabControl.ResumeLayout(false);
            this.commonSettinsPage.ResumeLayout(false);
            this.commonTopGroupBox.ResumeLayout(false);
            this.commonTopGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsBindingSource)).EndInit();
            this.dbSettingsPage.ResumeLayout(false);
            this.dbBottomGroupBox.ResumeLayout(false);
            this.dbBottomGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsBindingSource)).EndInit();
            this.dbTopGroupBox.ResumeLayout(false);
            this.dbTopGroupBox.PerformLayout();
            this.synchronizationSettingsPage.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.serviceGroupBox.ResumeLayout(false);
            this.serviceGroupBox.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonSettingsErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dbSettingsErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pluginBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.TabControl settingsTabControl;
        private System.Windows.Forms.TabPage commonSettinsPage;
        private System.Windows.Forms.TabPage dbSettingsPage;
        private System.Windows.Forms.TabPage synchronizationSettingsPage;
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
        private System.Windows.Forms.CheckBox autostartCheckBox;
        private System.Windows.Forms.Label timeoutLabel;
        private System.Windows.Forms.TextBox timeoutTextBox;
        private System.Windows.Forms.BindingSource commonSettingsBindingSource;
        private System.Windows.Forms.GroupBox dbBottomGroupBox;
        private System.Windows.Forms.GroupBox dbTopGroupBox;
        private System.Windows.Forms.Label serverLabel;
        private System.Windows.Forms.TextBox dbServerTextBox;
        private System.Windows.Forms.TextBox dbTypeTextBox;
        private System.Windows.Forms.Label dbTypeLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox loginTextBox;
        private System.Windows.Forms.Label dbNameLabel;
        private System.Windows.Forms.TextBox dbNameTextBox;
        private System.Windows.Forms.Label dbVersionValueLabel;
        private System.Windows.Forms.Button changeDbSettingsButton;
        private System.Windows.Forms.Label dbVersionLabel;
        private System.Windows.Forms.TextBox journalRecordLifePeriodTextBox;
        private System.Windows.Forms.Label journalRecordLifePeriodLabel;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button shedulerButton;
        private System.Windows.Forms.BindingSource dbSettingsBindingSource;
        private System.Windows.Forms.BindingSource pluginBindingSource;
        private System.Windows.Forms.ErrorProvider commonSettingsErrorProvider;
        private System.Windows.Forms.ErrorProvider dbSettingsErrorProvider;
        private System.Windows.Forms.GroupBox serviceGroupBox;
        private System.Windows.Forms.TextBox dbErrorTimeoutTextBox;
        private System.Windows.Forms.Label dbErrorTimeoutLabel;
        private System.Windows.Forms.TextBox iterationTimeoutTextBox;
        private System.Windows.Forms.Label iterationTimeoutLabel;
        private System.Windows.Forms.TextBox maxPacketRecordTextBox;
        private System.Windows.Forms.Label maxPacketRecordLabel;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox maxDbErrorTextBox;
        private System.Windows.Forms.Label maxDbErrorLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
    }
}
