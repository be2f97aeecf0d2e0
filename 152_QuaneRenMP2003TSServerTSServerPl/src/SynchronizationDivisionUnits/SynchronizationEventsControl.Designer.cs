namespace QuaneRen.MP2003.TSServer.TSServerPlugin.SynchronizationDivisionUnits {
    partial class SynchronizationEventsControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SynchronizationEventsControl));
            this.label1 = new System.Windows.Forms.Label();
            this.sysLogDataGridView = new System.Windows.Forms.DataGridView();
            this.DateTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.systemIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.areaIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.sysLogDataSource = new System.Windows.Forms.BindingSource(this.components);
            this.refreshButton = new System.Windows.Forms.Button();
            this.eventProperties = new System.Windows.Forms.GroupBox();
            this.refreshButtonBig = new System.Windows.Forms.Button();
            this.eventDescriptionLabel = new System.Windows.Forms.Label();
            this.eventTypeLabel = new System.Windows.Forms.Label();
            this.eventTypeTextBox = new System.Windows.Forms.TextBox();
            this.areaIdLabel = new System.Windows.Forms.Label();
            this.areaIdTextBox = new System.Windows.Forms.TextBox();
            this.systemIdLabel = new System.Windows.Forms.Label();
            this.systemIdTextBox = new System.Windows.Forms.TextBox();
            this.dateTimeTextBox = new System.Windows.Forms.TextBox();
            this.dateTimeLabel = new System.Windows.Forms.Label();
            this.eventDescriptionTextBox = new System.Windows.Forms.TextBox();
            this.filterPictureBox = new System.Windows.Forms.PictureBox();
            this.lastMinutesLabel = new System.Windows.Forms.Label();
            this.lastMinutesLimitTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.sysLogDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysLogDataSource)).BeginInit();
            this.eventProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filterPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(41, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(311, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "События: СТУ <-> внешняя система";
            // 
            // sysLogDataGridView
            // 
            this.sysLogDataGridView.AllowUserToAddRows = false;
            this.sysLogDataGridView.AllowUserToResizeRows = false;
            this.sysLogDataGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
                | System.Windows.Forms.AnchorStyles.Left 
                | System.Windows.Forms.AnchorStyles.Right;
            this.sysLogDataGridView.AutoGenerateColumns = false;
            this.sysLogDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.sysLogDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.sysLogDataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.sysLogDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.sysLogDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.DateTimeColumn,
            this.systemIdColumn,
            this.areaIdColumn,
            this.descriptionColumn});
            this.sysLogDataGridView.DataSource = this.sysLogDataSource;
            this.sysLogDataGridView.Location = new System.Drawing.Point(3, 35);
            this.sysLogDataGridView.MultiSelect = false;
            this.sysLogDataGridView.Name = "sysLogDataGridView";
            this.sysLogDataGridView.ReadOnly = true;
            this.sysLogDataGridView.RowHeadersVisible = false;
            this.sysLogDataGridView.RowTemplate.Height = 20;
            this.sysLogDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sysLogDataGridView.Size = new System.Drawing.Size(746, 430);
            this.sysLogDataGridView.TabIndex = 5;
            this.sysLogDataGridView.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            // 
            // DateTimeColumn
            // 
            this.DateTimeColumn.DataPropertyName = "EventTimeString";
            this.DateTimeColumn.HeaderText = "Дата/Время";
            this.DateTimeColumn.Name = "DateTimeColumn";
            this.DateTimeColumn.ReadOnly = true;
            this.DateTimeColumn.Width = 110;
            // 
            // systemIdColumn
            // 
            this.systemIdColumn.DataPropertyName = "SystemId";
            this.systemIdColumn.HeaderText = "Ид. системы";
            this.systemIdColumn.Name = "systemIdColumn";
            this.systemIdColumn.ReadOnly = true;
            // 
            // areaIdColumn
            // 
            this.areaIdColumn.DataPropertyName = "AreaId";
            this.areaIdColumn.HeaderText = "Т.П.";
            this.areaIdColumn.Name = "areaIdColumn";
            this.areaIdColumn.ReadOnly = true;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descriptionColumn.DataPropertyName = "Data";
            this.descriptionColumn.HeaderText = "Описание события";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.ReadOnly = true;
            // 
            // sysLogDataSource
            // 
            this.sysLogDataSource.CurrentChanged += new System.EventHandler(this.ReflectCurrentitem);
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshButton.Image")));
            this.refreshButton.Location = new System.Drawing.Point(725, -1);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(24, 24);
            this.refreshButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.refreshButton, "Обновить список");
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.RefreshEventsList);
            // 
            // eventProperties
            // 
            this.eventProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eventProperties.Controls.Add(this.refreshButtonBig);
            this.eventProperties.Controls.Add(this.eventDescriptionLabel);
            this.eventProperties.Controls.Add(this.eventTypeLabel);
            this.eventProperties.Controls.Add(this.eventTypeTextBox);
            this.eventProperties.Controls.Add(this.areaIdLabel);
            this.eventProperties.Controls.Add(this.areaIdTextBox);
            this.eventProperties.Controls.Add(this.systemIdLabel);
            this.eventProperties.Controls.Add(this.systemIdTextBox);
            this.eventProperties.Controls.Add(this.dateTimeTextBox);
            this.eventProperties.Controls.Add(this.dateTimeLabel);
            this.eventProperties.Controls.Add(this.eventDescriptionTextBox);
            this.eventProperties.Location = new System.Drawing.Point(3, 465);
            this.eventProperties.Name = "eventProperties";
            this.eventProperties.Size = new System.Drawing.Size(746, 128);
            this.eventProperties.TabIndex = 6;
            this.eventProperties.TabStop = false;
            this.eventProperties.Text = "Информация о событии";
            // 
            // refreshButtonBig
            // 
            this.refreshButtonBig.Image = ((System.Drawing.Image)(resources.GetObject("refreshButtonBig.Image")));
            this.refreshButtonBig.Location = new System.Drawing.Point(6, 19);
            this.refreshButtonBig.Name = "refreshButtonBig";
            this.refreshButtonBig.Size = new System.Drawing.Size(42, 103);
            this.refreshButtonBig.TabIndex = 10;
            this.toolTip.SetToolTip(this.refreshButtonBig, "Обновить список");
            this.refreshButtonBig.UseVisualStyleBackColor = true;
            this.refreshButtonBig.Click += new System.EventHandler(this.RefreshEventsList);
            // 
            // eventDescriptionLabel
            // 
            this.eventDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.eventDescriptionLabel.Location = new System.Drawing.Point(573, 11);
            this.eventDescriptionLabel.Name = "eventDescriptionLabel";
            this.eventDescriptionLabel.Size = new System.Drawing.Size(167, 13);
            this.eventDescriptionLabel.TabIndex = 9;
            this.eventDescriptionLabel.Text = "Описание события:";
            this.eventDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // eventTypeLabel
            // 
            this.eventTypeLabel.Location = new System.Drawing.Point(52, 105);
            this.eventTypeLabel.Name = "eventTypeLabel";
            this.eventTypeLabel.Size = new System.Drawing.Size(100, 13);
            this.eventTypeLabel.TabIndex = 6;
            this.eventTypeLabel.Text = "Тип события:";
            this.eventTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // eventTypeTextBox
            // 
            this.eventTypeTextBox.Location = new System.Drawing.Point(158, 102);
            this.eventTypeTextBox.Name = "eventTypeTextBox";
            this.eventTypeTextBox.ReadOnly = true;
            this.eventTypeTextBox.Size = new System.Drawing.Size(107, 20);
            this.eventTypeTextBox.TabIndex = 7;
            // 
            // areaIdLabel
            // 
            this.areaIdLabel.Location = new System.Drawing.Point(52, 79);
            this.areaIdLabel.Name = "areaIdLabel";
            this.areaIdLabel.Size = new System.Drawing.Size(100, 13);
            this.areaIdLabel.TabIndex = 4;
            this.areaIdLabel.Text = "Т.П.:";
            this.areaIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // areaIdTextBox
            // 
            this.areaIdTextBox.Location = new System.Drawing.Point(158, 76);
            this.areaIdTextBox.Name = "areaIdTextBox";
            this.areaIdTextBox.ReadOnly = true;
            this.areaIdTextBox.Size = new System.Drawing.Size(107, 20);
            this.areaIdTextBox.TabIndex = 5;
            // 
            // systemIdLabel
            // 
            this.systemIdLabel.Location = new System.Drawing.Point(52, 53);
            this.systemIdLabel.Name = "systemIdLabel";
            this.systemIdLabel.Size = new System.Drawing.Size(100, 13);
            this.systemIdLabel.TabIndex = 2;
            this.systemIdLabel.Text = "Ид. системы:";
            this.systemIdLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // systemIdTextBox
            // 
            this.systemIdTextBox.Location = new System.Drawing.Point(158, 50);
            this.systemIdTextBox.Name = "systemIdTextBox";
            this.systemIdTextBox.ReadOnly = true;
            this.systemIdTextBox.Size = new System.Drawing.Size(107, 20);
            this.systemIdTextBox.TabIndex = 3;
            // 
            // dateTimeTextBox
            // 
            this.dateTimeTextBox.Location = new System.Drawing.Point(158, 24);
            this.dateTimeTextBox.Name = "dateTimeTextBox";
            this.dateTimeTextBox.ReadOnly = true;
            this.dateTimeTextBox.Size = new System.Drawing.Size(107, 20);
            this.dateTimeTextBox.TabIndex = 1;
            // 
            // dateTimeLabel
            // 
            this.dateTimeLabel.Location = new System.Drawing.Point(52, 27);
            this.dateTimeLabel.Name = "dateTimeLabel";
            this.dateTimeLabel.Size = new System.Drawing.Size(100, 13);
            this.dateTimeLabel.TabIndex = 0;
            this.dateTimeLabel.Text = "Дата/время:";
            this.dateTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // eventDescriptionTextBox
            // 
            this.eventDescriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.eventDescriptionTextBox.Location = new System.Drawing.Point(271, 27);
            this.eventDescriptionTextBox.Multiline = true;
            this.eventDescriptionTextBox.Name = "eventDescriptionTextBox";
            this.eventDescriptionTextBox.ReadOnly = true;
            this.eventDescriptionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.eventDescriptionTextBox.Size = new System.Drawing.Size(469, 95);
            this.eventDescriptionTextBox.TabIndex = 8;
            // 
            // filterPictureBox
            // 
            this.filterPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.filterPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("filterPictureBox.Image")));
            this.filterPictureBox.Location = new System.Drawing.Point(610, 3);
            this.filterPictureBox.Name = "filterPictureBox";
            this.filterPictureBox.Size = new System.Drawing.Size(16, 16);
            this.filterPictureBox.TabIndex = 4;
            this.filterPictureBox.TabStop = false;
            // 
            // lastMinutesLabel
            // 
            this.lastMinutesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lastMinutesLabel.AutoSize = true;
            this.lastMinutesLabel.Location = new System.Drawing.Point(439, 5);
            this.lastMinutesLabel.Name = "lastMinutesLabel";
            this.lastMinutesLabel.Size = new System.Drawing.Size(187, 13);
            this.lastMinutesLabel.TabIndex = 1;
            this.lastMinutesLabel.Text = "Отображать события за последние";
            this.lastMinutesLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lastMinutesLimitTextBox
            // 
            this.lastMinutesLimitTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lastMinutesLimitTextBox.Location = new System.Drawing.Point(632, 2);
            this.lastMinutesLimitTextBox.Name = "lastMinutesLimitTextBox";
            this.lastMinutesLimitTextBox.Size = new System.Drawing.Size(51, 20);
            this.lastMinutesLimitTextBox.TabIndex = 2;
            this.lastMinutesLimitTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.lastMinutesLimitTextBox_Validating);
            this.lastMinutesLimitTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lastMinutesLimitTextBox_KeyDown);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(689, 5);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 13);
            this.label3.TabIndex = 3;
            this.label3.Tag = "1";
            this.label3.Text = "мин.";
            // 
            // pictureBox
            // 
            this.pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox.Image")));
            this.pictureBox.Location = new System.Drawing.Point(3, 0);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(32, 32);
            this.pictureBox.TabIndex = 7;
            this.pictureBox.TabStop = false;
            // 
            // SynchronizationEventsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lastMinutesLimitTextBox);
            this.Controls.Add(this.lastMinutesLabel);
            this.Controls.Add(this.filterPictureBox);
            this.Controls.Add(this.eventProperties);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.sysLogDataGridView);
            this.Controls.Add(this.label1);
            this.Name = "SynchronizationEventsControl";
            this.Size = new System.Drawing.Size(752, 596);
            ((System.ComponentModel.ISupportInitialize)(this.sysLogDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysLogDataSource)).EndInit();
            this.eventProperties.ResumeLayout(false);
            this.eventProperties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filterPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView sysLogDataGridView;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.GroupBox eventProperties;
        private System.Windows.Forms.TextBox eventDescriptionTextBox;
        private System.Windows.Forms.Label eventDescriptionLabel;
        private System.Windows.Forms.Label eventTypeLabel;
        private System.Windows.Forms.TextBox eventTypeTextBox;
        private System.Windows.Forms.Label areaIdLabel;
        private System.Windows.Forms.TextBox areaIdTextBox;
        private System.Windows.Forms.Label systemIdLabel;
        private System.Windows.Forms.TextBox systemIdTextBox;
        private System.Windows.Forms.TextBox dateTimeTextBox;
        private System.Windows.Forms.Label dateTimeLabel;
        private System.Windows.Forms.BindingSource sysLogDataSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn DateTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn systemIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn areaIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionColumn;
        private System.Windows.Forms.PictureBox filterPictureBox;
        private System.Windows.Forms.Label lastMinutesLabel;
        private System.Windows.Forms.TextBox lastMinutesLimitTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button refreshButtonBig;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.PictureBox pictureBox;
    }
}
