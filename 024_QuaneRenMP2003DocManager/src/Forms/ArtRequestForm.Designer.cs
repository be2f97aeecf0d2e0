namespace QuaneRen.MP2003.DocManager.Forms
{
    partial class ArtRequestForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArtRequestForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnArt = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ctlPrcLevel = new QuaneRen.Globals.Forms.FramedComboBox();
            this.prcLevelBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.label7 = new System.Windows.Forms.Label();
            this.btnSArea = new System.Windows.Forms.Button();
            this.ctlSArea = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ctlIsDeleted = new System.Windows.Forms.CheckBox();
            this.btnEditPack = new System.Windows.Forms.Button();
            this.btnRemovePack = new System.Windows.Forms.Button();
            this.btnAddPack = new System.Windows.Forms.Button();
            this.ctlPackList = new System.Windows.Forms.DataGridView();
            this.colPackName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuantityType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPartialType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIsDefault = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.packBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.btnArtGrp = new System.Windows.Forms.Button();
            this.ctlArtGrp = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ctlTaxGrp = new QuaneRen.Globals.Forms.FramedComboBox();
            this.taxGrpBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.ctlArtName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ctlArtCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ctlArtSName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.prcLevelBiSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctlPackList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.packBiSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.taxGrpBiSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnArt);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 352);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(507, 44);
            this.panel1.TabIndex = 2;
            // 
            // btnArt
            // 
            this.btnArt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnArt.Image = ((System.Drawing.Image)(resources.GetObject("btnArt.Image")));
            this.btnArt.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnArt.Location = new System.Drawing.Point(4, 5);
            this.btnArt.Name = "btnArt";
            this.btnArt.Size = new System.Drawing.Size(125, 34);
            this.btnArt.TabIndex = 0;
            this.btnArt.Text = "На основании...";
            this.btnArt.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnArt.UseVisualStyleBackColor = true;
            this.btnArt.Click += new System.EventHandler(this.btnArt_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(375, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(125, 34);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Отменить";
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new System.Drawing.Point(244, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(125, 34);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Принять";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ctlPrcLevel);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.btnSArea);
            this.panel2.Controls.Add(this.ctlSArea);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.ctlIsDeleted);
            this.panel2.Controls.Add(this.btnEditPack);
            this.panel2.Controls.Add(this.btnRemovePack);
            this.panel2.Controls.Add(this.btnAddPack);
            this.panel2.Controls.Add(this.ctlPackList);
            this.panel2.Controls.Add(this.btnArtGrp);
            this.panel2.Controls.Add(this.ctlArtGrp);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.ctlTaxGrp);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.ctlArtName);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.ctlArtCode);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.ctlArtSName);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(507, 352);
            this.panel2.TabIndex = 3;
            // 
            // ctlPrcLevel
            // 
            this.ctlPrcLevel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlPrcLevel.DataSource = this.prcLevelBiSource;
            this.ctlPrcLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlPrcLevel.FormattingEnabled = true;
            this.ctlPrcLevel.Location = new System.Drawing.Point(142, 33);
            this.ctlPrcLevel.Name = "ctlPrcLevel";
            this.ctlPrcLevel.Size = new System.Drawing.Size(353, 21);
            this.ctlPrcLevel.TabIndex = 2;
            this.ctlPrcLevel.SelectionChangeCommitted += new System.EventHandler(this.ctlPrcLevel_SelectionChangeCommitted);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(3, 36);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(136, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Уровень цен:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnSArea
            // 
            this.btnSArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSArea.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnSArea.Location = new System.Drawing.Point(464, 7);
            this.btnSArea.Name = "btnSArea";
            this.btnSArea.Size = new System.Drawing.Size(31, 20);
            this.btnSArea.TabIndex = 1;
            this.btnSArea.Text = "...";
            this.btnSArea.UseVisualStyleBackColor = true;
            this.btnSArea.Click += new System.EventHandler(this.btnSArea_Click);
            // 
            // ctlSArea
            // 
            this.ctlSArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlSArea.Location = new System.Drawing.Point(142, 7);
            this.ctlSArea.MaxLength = 50;
            this.ctlSArea.Name = "ctlSArea";
            this.ctlSArea.ReadOnly = true;
            this.ctlSArea.Size = new System.Drawing.Size(325, 20);
            this.ctlSArea.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(3, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(136, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Торговая площадка:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlIsDeleted
            // 
            this.ctlIsDeleted.AutoSize = true;
            this.ctlIsDeleted.Location = new System.Drawing.Point(142, 191);
            this.ctlIsDeleted.Name = "ctlIsDeleted";
            this.ctlIsDeleted.Size = new System.Drawing.Size(95, 17);
            this.ctlIsDeleted.TabIndex = 9;
            this.ctlIsDeleted.Text = "Товар удален";
            this.ctlIsDeleted.UseVisualStyleBackColor = true;
            // 
            // btnEditPack
            // 
            this.btnEditPack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditPack.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnEditPack.Image = ((System.Drawing.Image)(resources.GetObject("btnEditPack.Image")));
            this.btnEditPack.Location = new System.Drawing.Point(470, 249);
            this.btnEditPack.Name = "btnEditPack";
            this.btnEditPack.Size = new System.Drawing.Size(32, 32);
            this.btnEditPack.TabIndex = 12;
            this.btnEditPack.UseVisualStyleBackColor = true;
            this.btnEditPack.Click += new System.EventHandler(this.btnEditPack_Click);
            // 
            // btnRemovePack
            // 
            this.btnRemovePack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemovePack.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnRemovePack.Image = ((System.Drawing.Image)(resources.GetObject("btnRemovePack.Image")));
            this.btnRemovePack.Location = new System.Drawing.Point(470, 280);
            this.btnRemovePack.Name = "btnRemovePack";
            this.btnRemovePack.Size = new System.Drawing.Size(32, 32);
            this.btnRemovePack.TabIndex = 13;
            this.btnRemovePack.UseVisualStyleBackColor = true;
            this.btnRemovePack.Click += new System.EventHandler(this.btnRemovePack_Click);
            // 
            // btnAddPack
            // 
            this.btnAddPack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddPack.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAddPack.Image = ((System.Drawing.Image)(resources.GetObject("btnAddPack.Image")));
            this.btnAddPack.Location = new System.Drawing.Point(470, 218);
            this.btnAddPack.Name = "btnAddPack";
            this.btnAddPack.Size = new System.Drawing.Size(32, 32);
            this.btnAddPack.TabIndex = 11;
            this.btnAddPack.UseVisualStyleBackColor = true;
            this.btnAddPack.Click += new System.EventHandler(this.btnAddPack_Click);
            // 
            // ctlPackList
            // 
            this.ctlPackList.AllowUserToAddRows = false;
            this.ctlPackList.AllowUserToDeleteRows = false;
            this.ctlPackList.AllowUserToResizeRows = false;
            this.ctlPackList.AutoGenerateColumns = false;
            this.ctlPackList.BackgroundColor = System.Drawing.Color.White;
            this.ctlPackList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.ctlPackList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPackName,
            this.colQuantityType,
            this.colPartialType,
            this.colIsDefault});
            this.ctlPackList.DataSource = this.packBiSource;
            this.ctlPackList.Location = new System.Drawing.Point(12, 218);
            this.ctlPackList.MultiSelect = false;
            this.ctlPackList.Name = "ctlPackList";
            this.ctlPackList.ReadOnly = true;
            this.ctlPackList.RowHeadersVisible = false;
            this.ctlPackList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.ctlPackList.Size = new System.Drawing.Size(455, 125);
            this.ctlPackList.TabIndex = 10;
            this.ctlPackList.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ctlPackList_CellDoubleClick);
            this.ctlPackList.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.ctlPackList_CellFormatting);
            this.ctlPackList.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.ctlPackList_CellEnter);
            // 
            // colPackName
            // 
            this.colPackName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colPackName.DataPropertyName = "PackName";
            this.colPackName.HeaderText = "Название упаковки";
            this.colPackName.Name = "colPackName";
            this.colPackName.ReadOnly = true;
            // 
            // colQuantityType
            // 
            this.colQuantityType.HeaderText = "Тип";
            this.colQuantityType.Name = "colQuantityType";
            this.colQuantityType.ReadOnly = true;
            // 
            // colPartialType
            // 
            this.colPartialType.HeaderText = "Делимость";
            this.colPartialType.Name = "colPartialType";
            this.colPartialType.ReadOnly = true;
            // 
            // colIsDefault
            // 
            this.colIsDefault.DataPropertyName = "IsDefault";
            this.colIsDefault.HeaderText = "По умолч.";
            this.colIsDefault.Name = "colIsDefault";
            this.colIsDefault.ReadOnly = true;
            this.colIsDefault.Width = 85;
            // 
            // btnArtGrp
            // 
            this.btnArtGrp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnArtGrp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnArtGrp.Location = new System.Drawing.Point(464, 164);
            this.btnArtGrp.Name = "btnArtGrp";
            this.btnArtGrp.Size = new System.Drawing.Size(31, 20);
            this.btnArtGrp.TabIndex = 8;
            this.btnArtGrp.Text = "...";
            this.btnArtGrp.UseVisualStyleBackColor = true;
            this.btnArtGrp.Click += new System.EventHandler(this.btnArtGrp_Click);
            // 
            // ctlArtGrp
            // 
            this.ctlArtGrp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlArtGrp.Location = new System.Drawing.Point(142, 164);
            this.ctlArtGrp.MaxLength = 50;
            this.ctlArtGrp.Name = "ctlArtGrp";
            this.ctlArtGrp.ReadOnly = true;
            this.ctlArtGrp.Size = new System.Drawing.Size(325, 20);
            this.ctlArtGrp.TabIndex = 7;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 166);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(136, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Группа товаров:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlTaxGrp
            // 
            this.ctlTaxGrp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlTaxGrp.DataSource = this.taxGrpBiSource;
            this.ctlTaxGrp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlTaxGrp.FormattingEnabled = true;
            this.ctlTaxGrp.Location = new System.Drawing.Point(142, 137);
            this.ctlTaxGrp.Name = "ctlTaxGrp";
            this.ctlTaxGrp.Size = new System.Drawing.Size(353, 21);
            this.ctlTaxGrp.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 140);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(136, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Налоговая группа:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlArtName
            // 
            this.ctlArtName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlArtName.Location = new System.Drawing.Point(142, 110);
            this.ctlArtName.MaxLength = 50;
            this.ctlArtName.Name = "ctlArtName";
            this.ctlArtName.Size = new System.Drawing.Size(353, 20);
            this.ctlArtName.TabIndex = 5;
            this.ctlArtName.Leave += new System.EventHandler(this.ctlArtName_Leave);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 111);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(136, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Полное наименование:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlArtCode
            // 
            this.ctlArtCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlArtCode.Location = new System.Drawing.Point(142, 59);
            this.ctlArtCode.MaxLength = 9;
            this.ctlArtCode.Name = "ctlArtCode";
            this.ctlArtCode.Size = new System.Drawing.Size(353, 20);
            this.ctlArtCode.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(39, 59);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Код товара:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlArtSName
            // 
            this.ctlArtSName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlArtSName.Location = new System.Drawing.Point(142, 84);
            this.ctlArtSName.MaxLength = 50;
            this.ctlArtSName.Name = "ctlArtSName";
            this.ctlArtSName.Size = new System.Drawing.Size(353, 20);
            this.ctlArtSName.TabIndex = 4;
            this.ctlArtSName.Leave += new System.EventHandler(this.ctlArtSName_Leave);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(39, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Наименование:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ArtRequestForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(507, 396);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArtRequestForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Заявка на создание/изменение товара";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ArtRequestForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.prcLevelBiSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctlPackList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.packBiSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.taxGrpBiSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnArt;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox ctlArtSName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ctlArtCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox ctlArtName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private QuaneRen.Globals.Forms.FramedComboBox ctlTaxGrp;
        private System.Windows.Forms.TextBox ctlArtGrp;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnArtGrp;
        private System.Windows.Forms.DataGridView ctlPackList;
        private System.Windows.Forms.BindingSource packBiSource;
        private System.Windows.Forms.Button btnAddPack;
        private System.Windows.Forms.Button btnRemovePack;
        private System.Windows.Forms.Button btnEditPack;
        private System.Windows.Forms.BindingSource taxGrpBiSource;
        private System.Windows.Forms.CheckBox ctlIsDeleted;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPackName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuantityType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPartialType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIsDefault;
        private System.Windows.Forms.Button btnSArea;
        private System.Windows.Forms.TextBox ctlSArea;
        private System.Windows.Forms.Label label6;
        private QuaneRen.Globals.Forms.FramedComboBox ctlPrcLevel;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.BindingSource prcLevelBiSource;
    }
}
