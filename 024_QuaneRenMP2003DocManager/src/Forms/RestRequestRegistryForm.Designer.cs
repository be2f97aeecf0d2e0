namespace QuaneRen.MP2003.DocManager.Forms
{
    partial class RestRequestRegistryForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestRequestRegistryForm));
            this.requestToolStrip = new System.Windows.Forms.ToolStrip();
            this.btnNewRequest = new System.Windows.Forms.ToolStripButton();
            this.btnViewRequest = new System.Windows.Forms.ToolStripButton();
            this.btnEditRequest = new System.Windows.Forms.ToolStripButton();
            this.btnDelRequest = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSendRequest = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnReloadRegistry = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ctlRequestFilter = new System.Windows.Forms.ToolStripComboBox();
            this.ctlRestRequest = new QuaneRen.MP2003.DocManager.Controls.DirDataGridView();
            this.colItemName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRestDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSentUserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRequestSentDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.requestBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.requestToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlRestRequest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.requestBiSource)).BeginInit();
            this.SuspendLayout();
            // 
            // requestToolStrip
            // 
            this.requestToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.requestToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.requestToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewRequest,
            this.btnViewRequest,
            this.btnEditRequest,
            this.btnDelRequest,
            this.toolStripSeparator1,
            this.btnSendRequest,
            this.toolStripSeparator2,
            this.btnReloadRegistry,
            this.toolStripSeparator3,
            this.ctlRequestFilter});
            this.requestToolStrip.Location = new System.Drawing.Point(0, 0);
            this.requestToolStrip.Name = "requestToolStrip";
            this.requestToolStrip.Size = new System.Drawing.Size(675, 31);
            this.requestToolStrip.TabIndex = 2;
            this.requestToolStrip.Text = "toolStrip1";
            // 
            // btnNewRequest
            // 
            this.btnNewRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNewRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnNewRequest.Image")));
            this.btnNewRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNewRequest.Name = "btnNewRequest";
            this.btnNewRequest.Size = new System.Drawing.Size(28, 28);
            this.btnNewRequest.Text = "toolStripButton1";
            this.btnNewRequest.ToolTipText = "Создать заявку";
            this.btnNewRequest.Click += new System.EventHandler(this.btnNewRequest_Click);
            // 
            // btnViewRequest
            // 
            this.btnViewRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnViewRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnViewRequest.Image")));
            this.btnViewRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnViewRequest.Name = "btnViewRequest";
            this.btnViewRequest.Size = new System.Drawing.Size(28, 28);
            this.btnViewRequest.Text = "Просмотр заявки";
            this.btnViewRequest.Click += new System.EventHandler(this.btnViewRequest_Click);
            // 
            // btnEditRequest
            // 
            this.btnEditRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnEditRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnEditRequest.Image")));
            this.btnEditRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEditRequest.Name = "btnEditRequest";
            this.btnEditRequest.Size = new System.Drawing.Size(28, 28);
            this.btnEditRequest.Text = "toolStripButton2";
            this.btnEditRequest.ToolTipText = "Редактировать заявку";
            this.btnEditRequest.Click += new System.EventHandler(this.btnEditRequest_Click);
            // 
            // btnDelRequest
            // 
            this.btnDelRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDelRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnDelRequest.Image")));
            this.btnDelRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelRequest.Name = "btnDelRequest";
            this.btnDelRequest.Size = new System.Drawing.Size(28, 28);
            this.btnDelRequest.Text = "toolStripButton3";
            this.btnDelRequest.ToolTipText = "Удалить заявку";
            this.btnDelRequest.Click += new System.EventHandler(this.btnDelRequest_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // btnSendRequest
            // 
            this.btnSendRequest.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSendRequest.Image = ((System.Drawing.Image)(resources.GetObject("btnSendRequest.Image")));
            this.btnSendRequest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSendRequest.Name = "btnSendRequest";
            this.btnSendRequest.Size = new System.Drawing.Size(28, 28);
            this.btnSendRequest.Text = "toolStripButton4";
            this.btnSendRequest.ToolTipText = "Отправить заявку";
            this.btnSendRequest.Click += new System.EventHandler(this.btnSendRequest_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // btnReloadRegistry
            // 
            this.btnReloadRegistry.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnReloadRegistry.Image = ((System.Drawing.Image)(resources.GetObject("btnReloadRegistry.Image")));
            this.btnReloadRegistry.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnReloadRegistry.Name = "btnReloadRegistry";
            this.btnReloadRegistry.Size = new System.Drawing.Size(28, 28);
            this.btnReloadRegistry.Text = "toolStripButton1";
            this.btnReloadRegistry.ToolTipText = "Обновить список заявок";
            this.btnReloadRegistry.Click += new System.EventHandler(this.btnReloadRegistry_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // ctlRequestFilter
            // 
            this.ctlRequestFilter.AutoCompleteCustomSource.AddRange(new string[] {
            "Все",
            "Отправленные",
            "На отправку"});
            this.ctlRequestFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlRequestFilter.Items.AddRange(new object[] {
            "Все",
            "Отправленные",
            "На отправку"});
            this.ctlRequestFilter.Name = "ctlRequestFilter";
            this.ctlRequestFilter.Size = new System.Drawing.Size(121, 31);
            // 
            // ctlRestRequest
            // 
            this.ctlRestRequest.AllowUserToAddRows = false;
            this.ctlRestRequest.AllowUserToDeleteRows = false;
            this.ctlRestRequest.AllowUserToResizeRows = false;
            this.ctlRestRequest.AutoGenerateColumns = false;
            this.ctlRestRequest.BackgroundColor = System.Drawing.Color.White;
            this.ctlRestRequest.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlRestRequest.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colItemName,
            this.colRestDate,
            this.colSentUserName,
            this.colRequestSentDate});
            this.ctlRestRequest.DataSource = this.requestBiSource;
            this.ctlRestRequest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlRestRequest.Location = new System.Drawing.Point(0, 31);
            this.ctlRestRequest.MultiSelect = false;
            this.ctlRestRequest.Name = "ctlRestRequest";
            this.ctlRestRequest.ReadOnly = true;
            this.ctlRestRequest.RowHeadersVisible = false;
            this.ctlRestRequest.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ctlRestRequest.Size = new System.Drawing.Size(675, 315);
            this.ctlRestRequest.TabIndex = 6;
            this.ctlRestRequest.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.ctlRestRequest_RowEnter);
            this.ctlRestRequest.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ctlRestRequest_CellFormatting);
            this.ctlRestRequest.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ctlRestRequest_MouseDoubleClick);
            // 
            // colItemName
            // 
            this.colItemName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colItemName.HeaderText = "Тип заявки";
            this.colItemName.Name = "colItemName";
            this.colItemName.ReadOnly = true;
            // 
            // colRestDate
            // 
            this.colRestDate.HeaderText = "Дата остатков";
            this.colRestDate.Name = "colRestDate";
            this.colRestDate.ReadOnly = true;
            this.colRestDate.Width = 120;
            // 
            // colSentUserName
            // 
            this.colSentUserName.DataPropertyName = "SendUserName";
            this.colSentUserName.HeaderText = "Автор заявки";
            this.colSentUserName.Name = "colSentUserName";
            this.colSentUserName.ReadOnly = true;
            this.colSentUserName.Width = 150;
            // 
            // colRequestSentDate
            // 
            this.colRequestSentDate.DataPropertyName = "SendDate";
            this.colRequestSentDate.HeaderText = "Дата отправки";
            this.colRequestSentDate.Name = "colRequestSentDate";
            this.colRequestSentDate.ReadOnly = true;
            this.colRequestSentDate.Width = 120;
            // 
            // RestRequestRegistryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 346);
            this.Controls.Add(this.ctlRestRequest);
            this.Controls.Add(this.requestToolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "RestRequestRegistryForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Реестр заявок на выгрузку остатков";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RestRequestRegistryForm_KeyDown);
            this.Load += new System.EventHandler(this.RestRequestRegistryForm_Load);
            this.requestToolStrip.ResumeLayout(false);
            this.requestToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlRestRequest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.requestBiSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip requestToolStrip;
        private System.Windows.Forms.ToolStripButton btnNewRequest;
        private System.Windows.Forms.ToolStripButton btnEditRequest;
        private System.Windows.Forms.ToolStripButton btnDelRequest;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btnSendRequest;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnReloadRegistry;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripComboBox ctlRequestFilter;
        private QuaneRen.MP2003.DocManager.Controls.DirDataGridView ctlRestRequest;
        private System.Windows.Forms.BindingSource requestBiSource;
        private System.Windows.Forms.ToolStripButton btnViewRequest;
        private System.Windows.Forms.DataGridViewTextBoxColumn colItemName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRestDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSentUserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRequestSentDate;
    }
}
