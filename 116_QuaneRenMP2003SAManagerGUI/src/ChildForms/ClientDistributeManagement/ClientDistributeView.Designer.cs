namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
    partial class ClientDistributeView
    {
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
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientDistributeView));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.reportNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.extReportBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.axTfrxPreviewX1 = new AxFastReport.AxTfrxPreviewX();
            this.actionGroupBox = new System.Windows.Forms.GroupBox();
            this.btnBlockClients = new System.Windows.Forms.Button();
            this.btnSetClientGroup = new System.Windows.Forms.Button();
            this.btnSendPhone = new System.Windows.Forms.Button();
            this.btnSendEmail = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.extReportBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axTfrxPreviewX1)).BeginInit();
            this.actionGroupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.axTfrxPreviewX1);
            this.splitContainer1.Size = new System.Drawing.Size(684, 400);
            this.splitContainer1.SplitterDistance = 269;
            this.splitContainer1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.reportNameDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.extReportBindingSource;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(148)))), ((int)(((byte)(228)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(269, 400);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentDoubleClick);
            // 
            // reportNameDataGridViewTextBoxColumn
            // 
            this.reportNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.reportNameDataGridViewTextBoxColumn.DataPropertyName = "ReportName";
            this.reportNameDataGridViewTextBoxColumn.HeaderText = "ReportName";
            this.reportNameDataGridViewTextBoxColumn.Name = "reportNameDataGridViewTextBoxColumn";
            this.reportNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // extReportBindingSource
            // 
            this.extReportBindingSource.DataSource = typeof(FastReportInfo);
            // 
            // axTfrxPreviewX1
            // 
            this.axTfrxPreviewX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axTfrxPreviewX1.Location = new System.Drawing.Point(0, 0);
            this.axTfrxPreviewX1.Name = "axTfrxPreviewX1";
            this.axTfrxPreviewX1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axTfrxPreviewX1.OcxState")));
            this.axTfrxPreviewX1.Size = new System.Drawing.Size(411, 400);
            this.axTfrxPreviewX1.TabIndex = 0;
            // 
            // actionGroupBox
            // 
            this.actionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.actionGroupBox.Controls.Add(this.btnBlockClients);
            this.actionGroupBox.Controls.Add(this.btnSetClientGroup);
            this.actionGroupBox.Controls.Add(this.btnSendPhone);
            this.actionGroupBox.Controls.Add(this.btnSendEmail);
            this.actionGroupBox.Controls.Add(this.okButton);
            this.actionGroupBox.Location = new System.Drawing.Point(3, 0);
            this.actionGroupBox.Name = "actionGroupBox";
            this.actionGroupBox.Size = new System.Drawing.Size(678, 56);
            this.actionGroupBox.TabIndex = 0;
            this.actionGroupBox.TabStop = false;
            this.actionGroupBox.Text = "Действие";
            // 
            // btnBlockClients
            // 
            this.btnBlockClients.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBlockClients.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnBlockClients.Location = new System.Drawing.Point(395, 18);
            this.btnBlockClients.Name = "btnBlockClients";
            this.btnBlockClients.Size = new System.Drawing.Size(127, 30);
            this.btnBlockClients.TabIndex = 3;
            this.btnBlockClients.Text = "Блокировать";
            this.btnBlockClients.Click += new System.EventHandler(this.btnBlockClients_Click);
            // 
            // btnSetClientGroup
            // 
            this.btnSetClientGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSetClientGroup.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSetClientGroup.Location = new System.Drawing.Point(262, 18);
            this.btnSetClientGroup.Name = "btnSetClientGroup";
            this.btnSetClientGroup.Size = new System.Drawing.Size(127, 30);
            this.btnSetClientGroup.TabIndex = 2;
            this.btnSetClientGroup.Text = "Изменить группу";
            this.btnSetClientGroup.Click += new System.EventHandler(this.btnSetClientGroup_Click);
            // 
            // btnSendPhone
            // 
            this.btnSendPhone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendPhone.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSendPhone.Location = new System.Drawing.Point(535, 18);
            this.btnSendPhone.Name = "btnSendPhone";
            this.btnSendPhone.Size = new System.Drawing.Size(127, 30);
            this.btnSendPhone.TabIndex = 4;
            this.btnSendPhone.Text = "Отправить телефон";
            this.btnSendPhone.Visible = false;
            this.btnSendPhone.Click += new System.EventHandler(this.btnSendPhone_Click);
            // 
            // btnSendEmail
            // 
            this.btnSendEmail.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendEmail.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnSendEmail.Location = new System.Drawing.Point(130, 18);
            this.btnSendEmail.Name = "btnSendEmail";
            this.btnSendEmail.Size = new System.Drawing.Size(126, 30);
            this.btnSendEmail.TabIndex = 1;
            this.btnSendEmail.Text = "Отправить Email";
            this.btnSendEmail.Click += new System.EventHandler(this.btnSendEmail_Click);
            // 
            // okButton
            // 
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.okButton.Location = new System.Drawing.Point(6, 18);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(118, 30);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Сформировать";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.actionGroupBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 400);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(684, 60);
            this.panel1.TabIndex = 1;
            // 
            // ClientDistributeView
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 460);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(700, 500);
            this.Name = "ClientDistributeView";
            this.Text = "Управление клиентами";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.extReportBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axTfrxPreviewX1)).EndInit();
            this.actionGroupBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }	

        #endregion
		
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.DataGridView dataGridView1;
		private System.Windows.Forms.BindingSource extReportBindingSource;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Panel panel1;
		private AxFastReport.AxTfrxPreviewX axTfrxPreviewX1;
		private System.Windows.Forms.Button btnSendEmail;
        private System.Windows.Forms.Button btnSendPhone;
		private System.Windows.Forms.DataGridViewTextBoxColumn reportNameDataGridViewTextBoxColumn;
		private System.Windows.Forms.Button btnSetClientGroup;
		private System.Windows.Forms.Button btnBlockClients;
    }
}
