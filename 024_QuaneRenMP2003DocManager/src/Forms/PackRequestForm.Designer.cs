namespace QuaneRen.MP2003.DocManager.Forms
{
    partial class PackRequestForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PackRequestForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ctlQuantityInPack = new System.Windows.Forms.TextBox();
            this.lblQuantityInPack = new System.Windows.Forms.Label();
            this.ctlIsDefault = new System.Windows.Forms.CheckBox();
            this.ctlPriceVAT = new QuaneRen.MP2003.Globals.Forms.MoneyTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ctlIsDeleted = new System.Windows.Forms.CheckBox();
            this.ctlPartialType = new QuaneRen.Globals.Forms.FramedComboBox();
            this.partialTypeBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.lblPartialType = new System.Windows.Forms.Label();
            this.ctlQuantityType = new QuaneRen.Globals.Forms.FramedComboBox();
            this.quantityTypeBiSource = new System.Windows.Forms.BindingSource(this.components);
            this.label4 = new System.Windows.Forms.Label();
            this.btnUnit = new System.Windows.Forms.Button();
            this.ctlUnit = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnBarc = new System.Windows.Forms.Button();
            this.ctlBarc = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ctlPackName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.partialTypeBiSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.quantityTypeBiSource)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 258);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(466, 44);
            this.panel1.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(334, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(125, 34);
            this.btnCancel.TabIndex = 1;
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
            this.btnOK.Location = new System.Drawing.Point(203, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(125, 34);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Принять";
            this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.ctlQuantityInPack);
            this.panel2.Controls.Add(this.lblQuantityInPack);
            this.panel2.Controls.Add(this.ctlIsDefault);
            this.panel2.Controls.Add(this.ctlPriceVAT);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.ctlIsDeleted);
            this.panel2.Controls.Add(this.ctlPartialType);
            this.panel2.Controls.Add(this.lblPartialType);
            this.panel2.Controls.Add(this.ctlQuantityType);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.btnUnit);
            this.panel2.Controls.Add(this.ctlUnit);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.btnBarc);
            this.panel2.Controls.Add(this.ctlBarc);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.ctlPackName);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(466, 258);
            this.panel2.TabIndex = 0;
            // 
            // ctlQuantityInPack
            // 
            this.ctlQuantityInPack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlQuantityInPack.Location = new System.Drawing.Point(131, 143);
            this.ctlQuantityInPack.MaxLength = 50;
            this.ctlQuantityInPack.Name = "ctlQuantityInPack";
            this.ctlQuantityInPack.Size = new System.Drawing.Size(326, 20);
            this.ctlQuantityInPack.TabIndex = 7;
            // 
            // lblQuantityInPack
            // 
            this.lblQuantityInPack.Location = new System.Drawing.Point(12, 146);
            this.lblQuantityInPack.Name = "lblQuantityInPack";
            this.lblQuantityInPack.Size = new System.Drawing.Size(113, 13);
            this.lblQuantityInPack.TabIndex = 17;
            this.lblQuantityInPack.Text = "Кол-во в упаковке:";
            this.lblQuantityInPack.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlIsDefault
            // 
            this.ctlIsDefault.AutoSize = true;
            this.ctlIsDefault.Location = new System.Drawing.Point(131, 201);
            this.ctlIsDefault.Name = "ctlIsDefault";
            this.ctlIsDefault.Size = new System.Drawing.Size(150, 17);
            this.ctlIsDefault.TabIndex = 9;
            this.ctlIsDefault.Text = "Упаковка по умолчанию";
            this.ctlIsDefault.UseVisualStyleBackColor = true;
            // 
            // ctlPriceVAT
            // 
            this.ctlPriceVAT.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlPriceVAT.Location = new System.Drawing.Point(131, 169);
            this.ctlPriceVAT.MaxLength = 50;
            this.ctlPriceVAT.MaxValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPriceVAT.MaxValue")));
            this.ctlPriceVAT.MinValue = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPriceVAT.MinValue")));
            this.ctlPriceVAT.Money = ((QuaneRen.Globals.Units.Money)(resources.GetObject("ctlPriceVAT.Money")));
            this.ctlPriceVAT.Name = "ctlPriceVAT";
            this.ctlPriceVAT.Size = new System.Drawing.Size(326, 20);
            this.ctlPriceVAT.TabIndex = 8;
            this.ctlPriceVAT.Text = "0,00";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(28, 171);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(97, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "Цена с НДС:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlIsDeleted
            // 
            this.ctlIsDeleted.AutoSize = true;
            this.ctlIsDeleted.Location = new System.Drawing.Point(131, 224);
            this.ctlIsDeleted.Name = "ctlIsDeleted";
            this.ctlIsDeleted.Size = new System.Drawing.Size(120, 17);
            this.ctlIsDeleted.TabIndex = 10;
            this.ctlIsDeleted.Text = "Упаковка удалена";
            this.ctlIsDeleted.UseVisualStyleBackColor = true;
            // 
            // ctlPartialType
            // 
            this.ctlPartialType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlPartialType.DataSource = this.partialTypeBiSource;
            this.ctlPartialType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlPartialType.FormattingEnabled = true;
            this.ctlPartialType.Location = new System.Drawing.Point(131, 117);
            this.ctlPartialType.Name = "ctlPartialType";
            this.ctlPartialType.Size = new System.Drawing.Size(326, 21);
            this.ctlPartialType.TabIndex = 6;
            // 
            // lblPartialType
            // 
            this.lblPartialType.Location = new System.Drawing.Point(6, 120);
            this.lblPartialType.Name = "lblPartialType";
            this.lblPartialType.Size = new System.Drawing.Size(117, 13);
            this.lblPartialType.TabIndex = 13;
            this.lblPartialType.Text = "Коэф. делимости:";
            this.lblPartialType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlQuantityType
            // 
            this.ctlQuantityType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlQuantityType.DataSource = this.quantityTypeBiSource;
            this.ctlQuantityType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctlQuantityType.FormattingEnabled = true;
            this.ctlQuantityType.Location = new System.Drawing.Point(131, 90);
            this.ctlQuantityType.Name = "ctlQuantityType";
            this.ctlQuantityType.Size = new System.Drawing.Size(326, 21);
            this.ctlQuantityType.TabIndex = 5;
            this.ctlQuantityType.SelectionChangeCommitted += new System.EventHandler(this.ctlQuantityType_SelectionChangeCommitted);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(6, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(117, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Тип упаковки:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnUnit
            // 
            this.btnUnit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnUnit.Location = new System.Drawing.Point(426, 64);
            this.btnUnit.Name = "btnUnit";
            this.btnUnit.Size = new System.Drawing.Size(31, 20);
            this.btnUnit.TabIndex = 4;
            this.btnUnit.Text = "...";
            this.btnUnit.UseVisualStyleBackColor = true;
            this.btnUnit.Click += new System.EventHandler(this.btnUnit_Click);
            // 
            // ctlUnit
            // 
            this.ctlUnit.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlUnit.Location = new System.Drawing.Point(131, 64);
            this.ctlUnit.MaxLength = 50;
            this.ctlUnit.Name = "ctlUnit";
            this.ctlUnit.ReadOnly = true;
            this.ctlUnit.Size = new System.Drawing.Size(296, 20);
            this.ctlUnit.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(122, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Единица измерений:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnBarc
            // 
            this.btnBarc.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnBarc.Location = new System.Drawing.Point(426, 38);
            this.btnBarc.Name = "btnBarc";
            this.btnBarc.Size = new System.Drawing.Size(31, 20);
            this.btnBarc.TabIndex = 2;
            this.btnBarc.Text = "...";
            this.btnBarc.UseVisualStyleBackColor = true;
            this.btnBarc.Click += new System.EventHandler(this.btnBarc_Click);
            // 
            // ctlBarc
            // 
            this.ctlBarc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlBarc.Location = new System.Drawing.Point(131, 38);
            this.ctlBarc.MaxLength = 50;
            this.ctlBarc.Name = "ctlBarc";
            this.ctlBarc.ReadOnly = true;
            this.ctlBarc.Size = new System.Drawing.Size(296, 20);
            this.ctlBarc.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(28, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Маска ШК:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ctlPackName
            // 
            this.ctlPackName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ctlPackName.Location = new System.Drawing.Point(131, 12);
            this.ctlPackName.MaxLength = 50;
            this.ctlPackName.Name = "ctlPackName";
            this.ctlPackName.Size = new System.Drawing.Size(326, 20);
            this.ctlPackName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(28, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(97, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Наименование:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PackRequestForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(466, 302);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PackRequestForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Данные упаковки товара";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PackRequestForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.partialTypeBiSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.quantityTypeBiSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox ctlPackName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ctlBarc;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnBarc;
        private System.Windows.Forms.Button btnUnit;
        private System.Windows.Forms.TextBox ctlUnit;
        private System.Windows.Forms.Label label3;
        private QuaneRen.Globals.Forms.FramedComboBox ctlQuantityType;
        private System.Windows.Forms.Label label4;
        private QuaneRen.Globals.Forms.FramedComboBox ctlPartialType;
        private System.Windows.Forms.Label lblPartialType;
        private System.Windows.Forms.CheckBox ctlIsDeleted;
        private QuaneRen.MP2003.Globals.Forms.MoneyTextBox ctlPriceVAT;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox ctlIsDefault;
        private System.Windows.Forms.BindingSource quantityTypeBiSource;
        private System.Windows.Forms.BindingSource partialTypeBiSource;
        private System.Windows.Forms.Label lblQuantityInPack;
        private System.Windows.Forms.TextBox ctlQuantityInPack;
    }
}
