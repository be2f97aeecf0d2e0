namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ProblemReqDivUn
{
    partial class ProblemDivisionControl
    {
        /// <summary>
        /// Контейнер компонентов
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        /// <param name="disposing">true, если управляемые ресурсы должны быть освобождены.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProblemDivisionControl));
            this.label3 = new System.Windows.Forms.Label();
            this.lastMinutesLimitTextBox = new System.Windows.Forms.TextBox();
            this.lastMinutesLabel = new System.Windows.Forms.Label();
            this.eventProperties = new System.Windows.Forms.GroupBox();
            this.messageTextBox = new System.Windows.Forms.TextBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.problemTypetextBox = new System.Windows.Forms.TextBox();
            this.problemTypeLabel = new System.Windows.Forms.Label();
            this.parseTimeTextBox = new System.Windows.Forms.TextBox();
            this.itemsCountTextBox = new System.Windows.Forms.TextBox();
            this.itemsCountLabel = new System.Windows.Forms.Label();
            this.parseTimeLabel = new System.Windows.Forms.Label();
            this.creationTimeTextBox = new System.Windows.Forms.TextBox();
            this.creationTimeLabel = new System.Windows.Forms.Label();
            this.refreshButtonBig = new System.Windows.Forms.Button();
            this.currentItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.filterPictureBox = new System.Windows.Forms.PictureBox();
            this.refreshButton = new System.Windows.Forms.Button();
            this.logDataGridView = new System.Windows.Forms.DataGridView();
            this.logDataSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.DateTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.systemIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.areaIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.requestTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.eventProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentItemBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(647, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 13);
            this.label3.TabIndex = 3;
            this.label3.Tag = "1";
            this.label3.Text = "мин.";
            this.label3.Visible = false;
            // 
            // lastMinutesLimitTextBox
            // 
            this.lastMinutesLimitTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lastMinutesLimitTextBox.Location = new System.Drawing.Point(590, 2);
            this.lastMinutesLimitTextBox.Name = "lastMinutesLimitTextBox";
            this.lastMinutesLimitTextBox.Size = new System.Drawing.Size(51, 20);
            this.lastMinutesLimitTextBox.TabIndex = 2;
            this.lastMinutesLimitTextBox.Visible = false;
            this.lastMinutesLimitTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.lastMinutesLimitTextBox_Validating);
            this.lastMinutesLimitTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lastMinutesLimitTextBox_KeyDown);
            // 
            // lastMinutesLabel
            // 
            this.lastMinutesLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lastMinutesLabel.AutoSize = true;
            this.lastMinutesLabel.Location = new System.Drawing.Point(397, 5);
            this.lastMinutesLabel.Name = "lastMinutesLabel";
            this.lastMinutesLabel.Size = new System.Drawing.Size(187, 13);
            this.lastMinutesLabel.TabIndex = 1;
            this.lastMinutesLabel.Text = "Отображать события за последние";
            this.lastMinutesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lastMinutesLabel.Visible = false;
            // 
            // eventProperties
            // 
            this.eventProperties.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.eventProperties.Controls.Add(this.messageTextBox);
            this.eventProperties.Controls.Add(this.messageLabel);
            this.eventProperties.Controls.Add(this.problemTypetextBox);
            this.eventProperties.Controls.Add(this.problemTypeLabel);
            this.eventProperties.Controls.Add(this.parseTimeTextBox);
            this.eventProperties.Controls.Add(this.itemsCountTextBox);
            this.eventProperties.Controls.Add(this.itemsCountLabel);
            this.eventProperties.Controls.Add(this.parseTimeLabel);
            this.eventProperties.Controls.Add(this.creationTimeTextBox);
            this.eventProperties.Controls.Add(this.creationTimeLabel);
            this.eventProperties.Controls.Add(this.refreshButtonBig);
            this.eventProperties.Location = new System.Drawing.Point(3, 432);
            this.eventProperties.Name = "eventProperties";
            this.eventProperties.Size = new System.Drawing.Size(704, 161);
            this.eventProperties.TabIndex = 6;
            this.eventProperties.TabStop = false;
            this.eventProperties.Text = "Информация о событии";
            // 
            // messageTextBox
            // 
            this.messageTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.messageTextBox.Location = new System.Drawing.Point(54, 122);
            this.messageTextBox.Multiline = true;
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.ReadOnly = true;
            this.messageTextBox.Size = new System.Drawing.Size(644, 29);
            this.messageTextBox.TabIndex = 24;
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.messageLabel.Location = new System.Drawing.Point(553, 106);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(145, 13);
            this.messageLabel.TabIndex = 23;
            this.messageLabel.Text = "Описание ошибки:";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // problemTypetextBox
            // 
            this.problemTypetextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.problemTypetextBox.Location = new System.Drawing.Point(54, 71);
            this.problemTypetextBox.Multiline = true;
            this.problemTypetextBox.Name = "problemTypetextBox";
            this.problemTypetextBox.ReadOnly = true;
            this.problemTypetextBox.Size = new System.Drawing.Size(644, 32);
            this.problemTypetextBox.TabIndex = 22;
            // 
            // problemTypeLabel
            // 
            this.problemTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.problemTypeLabel.Location = new System.Drawing.Point(553, 55);
            this.problemTypeLabel.Name = "problemTypeLabel";
            this.problemTypeLabel.Size = new System.Drawing.Size(145, 13);
            this.problemTypeLabel.TabIndex = 21;
            this.problemTypeLabel.Text = "Тип проблемы:";
            this.problemTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // parseTimeTextBox
            // 
            this.parseTimeTextBox.Location = new System.Drawing.Point(210, 45);
            this.parseTimeTextBox.Name = "parseTimeTextBox";
            this.parseTimeTextBox.ReadOnly = true;
            this.parseTimeTextBox.Size = new System.Drawing.Size(86, 20);
            this.parseTimeTextBox.TabIndex = 20;
            // 
            // itemsCountTextBox
            // 
            this.itemsCountTextBox.Location = new System.Drawing.Point(494, 19);
            this.itemsCountTextBox.Name = "itemsCountTextBox";
            this.itemsCountTextBox.ReadOnly = true;
            this.itemsCountTextBox.Size = new System.Drawing.Size(71, 20);
            this.itemsCountTextBox.TabIndex = 19;
            // 
            // itemsCountLabel
            // 
            this.itemsCountLabel.Location = new System.Drawing.Point(318, 22);
            this.itemsCountLabel.Name = "itemsCountLabel";
            this.itemsCountLabel.Size = new System.Drawing.Size(170, 13);
            this.itemsCountLabel.TabIndex = 17;
            this.itemsCountLabel.Text = "Количество элементов заявки:";
            this.itemsCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // parseTimeLabel
            // 
            this.parseTimeLabel.Location = new System.Drawing.Point(59, 48);
            this.parseTimeLabel.Name = "parseTimeLabel";
            this.parseTimeLabel.Size = new System.Drawing.Size(145, 13);
            this.parseTimeLabel.TabIndex = 18;
            this.parseTimeLabel.Text = "Время обработки:";
            this.parseTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // creationTimeTextBox
            // 
            this.creationTimeTextBox.Location = new System.Drawing.Point(210, 19);
            this.creationTimeTextBox.Name = "creationTimeTextBox";
            this.creationTimeTextBox.ReadOnly = true;
            this.creationTimeTextBox.Size = new System.Drawing.Size(86, 20);
            this.creationTimeTextBox.TabIndex = 15;
            // 
            // creationTimeLabel
            // 
            this.creationTimeLabel.Location = new System.Drawing.Point(59, 22);
            this.creationTimeLabel.Name = "creationTimeLabel";
            this.creationTimeLabel.Size = new System.Drawing.Size(145, 13);
            this.creationTimeLabel.TabIndex = 14;
            this.creationTimeLabel.Text = "Время создания заявки:";
            this.creationTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // refreshButtonBig
            // 
            this.refreshButtonBig.Image = ((System.Drawing.Image)(resources.GetObject("refreshButtonBig.Image")));
            this.refreshButtonBig.Location = new System.Drawing.Point(6, 19);
            this.refreshButtonBig.Name = "refreshButtonBig";
            this.refreshButtonBig.Size = new System.Drawing.Size(42, 64);
            this.refreshButtonBig.TabIndex = 6;
            this.toolTip.SetToolTip(this.refreshButtonBig, "Обновить список");
            this.refreshButtonBig.UseVisualStyleBackColor = true;
            this.refreshButtonBig.Click += new System.EventHandler(this.RefreshEventsList);
            // 
            // filterPictureBox
            // 
            this.filterPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.filterPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("filterPictureBox.Image")));
            this.filterPictureBox.Location = new System.Drawing.Point(568, 3);
            this.filterPictureBox.Name = "filterPictureBox";
            this.filterPictureBox.Size = new System.Drawing.Size(16, 16);
            this.filterPictureBox.TabIndex = 12;
            this.filterPictureBox.TabStop = false;
            this.filterPictureBox.Visible = false;
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshButton.Image")));
            this.refreshButton.Location = new System.Drawing.Point(683, -1);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(24, 24);
            this.refreshButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.refreshButton, "Обновить список");
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Visible = false;
            this.refreshButton.Click += new System.EventHandler(this.RefreshEventsList);
            // 
            // logDataGridView
            // 
            this.logDataGridView.AllowUserToAddRows = false;
            this.logDataGridView.AllowUserToResizeRows = false;
            this.logDataGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.logDataGridView.AutoGenerateColumns = false;
            this.logDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.logDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.logDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.logDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.logDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DateTimeColumn,
            this.systemIdColumn,
            this.areaIdColumn,
            this.requestTypeColumn,
            this.descriptionColumn});
            this.logDataGridView.DataSource = this.logDataSource;
            this.logDataGridView.Location = new System.Drawing.Point(3, 35);
            this.logDataGridView.MultiSelect = false;
            this.logDataGridView.Name = "logDataGridView";
            this.logDataGridView.ReadOnly = true;
            this.logDataGridView.RowHeadersVisible = false;
            this.logDataGridView.RowTemplate.Height = 20;
            this.logDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.logDataGridView.Size = new System.Drawing.Size(704, 391);
            this.logDataGridView.TabIndex = 5;
            this.logDataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.logDataGridView_CellDoubleClick);
            this.logDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.logDataGridView_CellPainting);
            // 
            // logDataSource
            // 
            this.logDataSource.CurrentChanged += new System.EventHandler(this.ReflectCurrentitem);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(41, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(180, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Проблемные заявки";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "EventTime";
            this.dataGridViewTextBoxColumn1.HeaderText = "Дата/Время";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "SystemId";
            this.dataGridViewTextBoxColumn2.HeaderText = "Ид. системы";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "AreaId";
            this.dataGridViewTextBoxColumn3.HeaderText = "Т.П.";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.DataPropertyName = "Data";
            this.dataGridViewTextBoxColumn4.HeaderText = "Описание события";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            // 
            // pictureBox
            // 
            this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
            this.pictureBox.Location = new System.Drawing.Point(3, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
            this.pictureBox.TabIndex = 13;
            this.pictureBox.TabStop = false;
            // 
            // DateTimeColumn
            // 
            this.DateTimeColumn.DataPropertyName = "SAreaId";
            this.DateTimeColumn.HeaderText = "Т.П.";
            this.DateTimeColumn.Name = "DateTimeColumn";
            this.DateTimeColumn.ReadOnly = true;
            this.DateTimeColumn.Width = 60;
            // 
            // systemIdColumn
            // 
            this.systemIdColumn.DataPropertyName = "SystemId";
            this.systemIdColumn.HeaderText = "Cист.";
            this.systemIdColumn.Name = "systemIdColumn";
            this.systemIdColumn.ReadOnly = true;
            this.systemIdColumn.Width = 60;
            // 
            // areaIdColumn
            // 
            this.areaIdColumn.DataPropertyName = "RequestId";
            this.areaIdColumn.HeaderText = "Ид.запроса";
            this.areaIdColumn.Name = "areaIdColumn";
            this.areaIdColumn.ReadOnly = true;
            // 
            // requestTypeColumn
            // 
            this.requestTypeColumn.DataPropertyName = "RequestTypeDescription";
            this.requestTypeColumn.HeaderText = "Тип заявки";
            this.requestTypeColumn.Name = "requestTypeColumn";
            this.requestTypeColumn.ReadOnly = true;
            this.requestTypeColumn.Width = 150;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descriptionColumn.DataPropertyName = "ProblemTypeDescription";
            this.descriptionColumn.HeaderText = "Тип проблемы";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.ReadOnly = true;
            // 
            // ProblemDivisionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lastMinutesLimitTextBox);
            this.Controls.Add(this.lastMinutesLabel);
            this.Controls.Add(this.eventProperties);
            this.Controls.Add(this.filterPictureBox);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.logDataGridView);
            this.Controls.Add(this.label1);
            this.Name = "ProblemDivisionControl";
            this.Size = new System.Drawing.Size(710, 596);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.JournalControl_KeyDown);
            this.eventProperties.ResumeLayout(false);
            this.eventProperties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentItemBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox lastMinutesLimitTextBox;
        private System.Windows.Forms.Label lastMinutesLabel;
        private System.Windows.Forms.GroupBox eventProperties;
        private System.Windows.Forms.PictureBox filterPictureBox;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.DataGridView logDataGridView;
        private System.Windows.Forms.BindingSource logDataSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Button refreshButtonBig;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox creationTimeTextBox;
        private System.Windows.Forms.Label creationTimeLabel;
        private System.Windows.Forms.TextBox parseTimeTextBox;
        private System.Windows.Forms.TextBox itemsCountTextBox;
        private System.Windows.Forms.Label itemsCountLabel;
        private System.Windows.Forms.Label parseTimeLabel;
        private System.Windows.Forms.TextBox messageTextBox;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.TextBox problemTypetextBox;
        private System.Windows.Forms.Label problemTypeLabel;
        private System.Windows.Forms.BindingSource currentItemBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn DateTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn systemIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn areaIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn requestTypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionColumn;
    }
}
