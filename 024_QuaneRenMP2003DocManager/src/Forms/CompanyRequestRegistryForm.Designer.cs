namespace QuaneRen.MP2003.DocManager.Forms
{
	partial class CompanyRequestRegistryForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompanyRequestRegistryForm));
			this.companyRequestToolStrip = new System.Windows.Forms.ToolStrip();
			this.btnNewRequest = new System.Windows.Forms.ToolStripButton();
			this.btnEditRequest = new System.Windows.Forms.ToolStripButton();
			this.btnDelRequest = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btnSendRequest = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnReloadRegistry = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.ctlRequestFilter = new System.Windows.Forms.ToolStripComboBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lblPayVAT = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.lblPhones = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.lblMailAddress = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.lblJuridicalAddress = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.lblRegistryNum = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lblCertificateNum = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.lblTaxIdentNum = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.lblSName = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.requestBiSource = new System.Windows.Forms.BindingSource(this.components);
			this.ctlCompanyRequest = new QuaneRen.MP2003.DocManager.Controls.DirDataGridView();
			this.colCompanyName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colSentUserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colRequestSentDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.companyRequestToolStrip.SuspendLayout();
			this.panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.requestBiSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctlCompanyRequest)).BeginInit();
			this.SuspendLayout();
			// 
			// companyRequestToolStrip
			// 
			this.companyRequestToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.companyRequestToolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.companyRequestToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btnNewRequest,
			this.btnEditRequest,
			this.btnDelRequest,
			this.toolStripSeparator1,
			this.btnSendRequest,
			this.toolStripSeparator2,
			this.btnReloadRegistry,
			this.toolStripSeparator3,
			this.ctlRequestFilter});
			this.companyRequestToolStrip.Location = new System.Drawing.Point(0, 0);
			this.companyRequestToolStrip.Name = "companyRequestToolStrip";
			this.companyRequestToolStrip.Size = new System.Drawing.Size(742, 31);
			this.companyRequestToolStrip.TabIndex = 0;
			this.companyRequestToolStrip.Text = "toolStrip1";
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
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.White;
			this.panel3.Controls.Add(this.lblPayVAT);
			this.panel3.Controls.Add(this.label6);
			this.panel3.Controls.Add(this.lblPhones);
			this.panel3.Controls.Add(this.label15);
			this.panel3.Controls.Add(this.lblMailAddress);
			this.panel3.Controls.Add(this.label13);
			this.panel3.Controls.Add(this.lblJuridicalAddress);
			this.panel3.Controls.Add(this.label11);
			this.panel3.Controls.Add(this.lblRegistryNum);
			this.panel3.Controls.Add(this.label9);
			this.panel3.Controls.Add(this.lblCertificateNum);
			this.panel3.Controls.Add(this.label7);
			this.panel3.Controls.Add(this.lblTaxIdentNum);
			this.panel3.Controls.Add(this.label3);
			this.panel3.Controls.Add(this.lblName);
			this.panel3.Controls.Add(this.lblSName);
			this.panel3.Controls.Add(this.label1);
			this.panel3.Controls.Add(this.label5);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.Location = new System.Drawing.Point(449, 31);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(293, 442);
			this.panel3.TabIndex = 3;
			// 
			// lblPayVAT
			// 
			this.lblPayVAT.Location = new System.Drawing.Point(7, 401);
			this.lblPayVAT.Name = "lblPayVAT";
			this.lblPayVAT.Size = new System.Drawing.Size(278, 17);
			this.lblPayVAT.TabIndex = 50;
			this.lblPayVAT.Text = "label2";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label6.Location = new System.Drawing.Point(6, 383);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(116, 13);
			this.label6.TabIndex = 49;
			this.label6.Text = "Плательщик НДС:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPhones
			// 
			this.lblPhones.Location = new System.Drawing.Point(7, 335);
			this.lblPhones.Name = "lblPhones";
			this.lblPhones.Size = new System.Drawing.Size(279, 42);
			this.lblPhones.TabIndex = 46;
			this.lblPhones.Text = "label2";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label15.Location = new System.Drawing.Point(7, 322);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(72, 13);
			this.label15.TabIndex = 45;
			this.label15.Text = "Телефоны:";
			this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMailAddress
			// 
			this.lblMailAddress.Location = new System.Drawing.Point(6, 274);
			this.lblMailAddress.Name = "lblMailAddress";
			this.lblMailAddress.Size = new System.Drawing.Size(279, 42);
			this.lblMailAddress.TabIndex = 44;
			this.lblMailAddress.Text = "label2";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label13.Location = new System.Drawing.Point(6, 261);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(108, 13);
			this.label13.TabIndex = 43;
			this.label13.Text = "Почтовый адрес:";
			this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblJuridicalAddress
			// 
			this.lblJuridicalAddress.Location = new System.Drawing.Point(6, 215);
			this.lblJuridicalAddress.Name = "lblJuridicalAddress";
			this.lblJuridicalAddress.Size = new System.Drawing.Size(279, 42);
			this.lblJuridicalAddress.TabIndex = 42;
			this.lblJuridicalAddress.Text = "label2";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label11.Location = new System.Drawing.Point(6, 202);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(129, 13);
			this.label11.TabIndex = 41;
			this.label11.Text = "Юридический адрес:";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblRegistryNum
			// 
			this.lblRegistryNum.Location = new System.Drawing.Point(6, 180);
			this.lblRegistryNum.Name = "lblRegistryNum";
			this.lblRegistryNum.Size = new System.Drawing.Size(279, 17);
			this.lblRegistryNum.TabIndex = 40;
			this.lblRegistryNum.Text = "label2";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label9.Location = new System.Drawing.Point(6, 167);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(61, 13);
			this.label9.TabIndex = 39;
			this.label9.Text = "ЕГРПОУ:";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCertificateNum
			// 
			this.lblCertificateNum.Location = new System.Drawing.Point(6, 146);
			this.lblCertificateNum.Name = "lblCertificateNum";
			this.lblCertificateNum.Size = new System.Drawing.Size(279, 17);
			this.lblCertificateNum.TabIndex = 38;
			this.lblCertificateNum.Text = "label2";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label7.Location = new System.Drawing.Point(6, 133);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(143, 13);
			this.label7.TabIndex = 37;
			this.label7.Text = "Номер свидетельства:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTaxIdentNum
			// 
			this.lblTaxIdentNum.Location = new System.Drawing.Point(6, 111);
			this.lblTaxIdentNum.Name = "lblTaxIdentNum";
			this.lblTaxIdentNum.Size = new System.Drawing.Size(283, 17);
			this.lblTaxIdentNum.TabIndex = 36;
			this.lblTaxIdentNum.Text = "label2";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label3.Location = new System.Drawing.Point(6, 97);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(38, 13);
			this.label3.TabIndex = 35;
			this.label3.Text = "ИНН:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(6, 60);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(278, 35);
			this.lblName.TabIndex = 34;
			this.lblName.Text = "label2";
			// 
			// lblSName
			// 
			this.lblSName.Location = new System.Drawing.Point(6, 27);
			this.lblSName.Name = "lblSName";
			this.lblSName.Size = new System.Drawing.Size(278, 17);
			this.lblSName.TabIndex = 33;
			this.lblSName.Text = "label2";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label1.Location = new System.Drawing.Point(4, 44);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(145, 13);
			this.label1.TabIndex = 32;
			this.label1.Text = "Полное наименование:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label5.Location = new System.Drawing.Point(4, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(99, 13);
			this.label5.TabIndex = 31;
			this.label5.Text = "Наименование:";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ctlCompanyRequest
			// 
			this.ctlCompanyRequest.AllowUserToAddRows = false;
			this.ctlCompanyRequest.AllowUserToDeleteRows = false;
			this.ctlCompanyRequest.AllowUserToResizeRows = false;
			this.ctlCompanyRequest.AutoGenerateColumns = false;
			this.ctlCompanyRequest.BackgroundColor = System.Drawing.Color.White;
			this.ctlCompanyRequest.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ctlCompanyRequest.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colCompanyName,
			this.colSentUserName,
			this.colRequestSentDate});
			this.ctlCompanyRequest.DataSource = this.requestBiSource;
			this.ctlCompanyRequest.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlCompanyRequest.Location = new System.Drawing.Point(0, 31);
			this.ctlCompanyRequest.MultiSelect = false;
			this.ctlCompanyRequest.Name = "ctlCompanyRequest";
			this.ctlCompanyRequest.ReadOnly = true;
			this.ctlCompanyRequest.RowHeadersVisible = false;
			this.ctlCompanyRequest.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.ctlCompanyRequest.Size = new System.Drawing.Size(449, 442);
			this.ctlCompanyRequest.TabIndex = 4;
			this.ctlCompanyRequest.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.ctlCompanyRequest_RowEnter);
			this.ctlCompanyRequest.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ctlCompanyRequest_CellFormatting);
			this.ctlCompanyRequest.DoubleClick += new System.EventHandler(this.ctlCompanyRequest_DoubleClick);
			// 
			// colCompanyName
			// 
			this.colCompanyName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colCompanyName.DataPropertyName = "CompanyAnyName";
			this.colCompanyName.HeaderText = "Наименование контрагента";
			this.colCompanyName.Name = "colCompanyName";
			this.colCompanyName.ReadOnly = true;
			// 
			// colSentUserName
			// 
			this.colSentUserName.DataPropertyName = "SendUserName";
			this.colSentUserName.HeaderText = "Автор заявки";
			this.colSentUserName.Name = "colSentUserName";
			this.colSentUserName.ReadOnly = true;
			this.colSentUserName.Width = 130;
			// 
			// colRequestSentDate
			// 
			this.colRequestSentDate.DataPropertyName = "SendDate";
			this.colRequestSentDate.HeaderText = "Дата отправки";
			this.colRequestSentDate.Name = "colRequestSentDate";
			this.colRequestSentDate.ReadOnly = true;
			this.colRequestSentDate.Width = 120;
			// 
			// CompanyRequestRegistryForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(742, 473);
			this.Controls.Add(this.ctlCompanyRequest);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.companyRequestToolStrip);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(750, 500);
			this.Name = "CompanyRequestRegistryForm";
			this.ShowInTaskbar = false;
			this.Text = "Реестр заявок на создание контрагентов";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CompanyRequestRegistryForm_FormClosed);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CompanyRequestRegistryForm_KeyDown);
			this.Load += new System.EventHandler(this.CompanyRequestRegistryForm_Load);
			this.companyRequestToolStrip.ResumeLayout(false);
			this.companyRequestToolStrip.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.requestBiSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctlCompanyRequest)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip companyRequestToolStrip;
		private System.Windows.Forms.ToolStripButton btnNewRequest;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label lblPhones;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label lblMailAddress;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label lblJuridicalAddress;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label lblRegistryNum;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label lblCertificateNum;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label lblTaxIdentNum;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblSName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private QuaneRen.MP2003.DocManager.Controls.DirDataGridView ctlCompanyRequest;
		private System.Windows.Forms.ToolStripButton btnEditRequest;
		private System.Windows.Forms.ToolStripButton btnDelRequest;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btnSendRequest;
		private System.Windows.Forms.BindingSource requestBiSource;
		private System.Windows.Forms.DataGridViewTextBoxColumn colCompanyName;
		private System.Windows.Forms.DataGridViewTextBoxColumn colSentUserName;
		private System.Windows.Forms.DataGridViewTextBoxColumn colRequestSentDate;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton btnReloadRegistry;
		private System.Windows.Forms.Label lblPayVAT;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripComboBox ctlRequestFilter;
	}
}
