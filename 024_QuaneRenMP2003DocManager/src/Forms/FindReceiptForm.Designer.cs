namespace QuaneRen.MP2003.DocManager.Forms
{
	partial class FindReceiptForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindReceiptForm));
			this.panelBottom = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnFind = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.ctlSystemID = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.ctlReceiptDate = new System.Windows.Forms.DateTimePicker();
			this.ctlReceiptNum = new System.Windows.Forms.TextBox();
			this.ctlSAreaID = new System.Windows.Forms.TextBox();
			this.lblReceiptDate = new System.Windows.Forms.Label();
			this.lblReceiptNum = new System.Windows.Forms.Label();
			this.lblSAreaID = new System.Windows.Forms.Label();
			this.panelBottom.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBottom
			// 
			this.panelBottom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelBottom.Controls.Add(this.btnCancel);
			this.panelBottom.Controls.Add(this.btnFind);
			this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottom.Location = new System.Drawing.Point(0, 120);
			this.panelBottom.Name = "panelBottom";
			this.panelBottom.Size = new System.Drawing.Size(363, 44);
			this.panelBottom.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.Location = new System.Drawing.Point(233, 4);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(125, 34);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Отменить";
			this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnFind
			// 
			this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFind.Image = ((System.Drawing.Image)(resources.GetObject("btnFind.Image")));
			this.btnFind.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnFind.Location = new System.Drawing.Point(102, 4);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(125, 34);
			this.btnFind.TabIndex = 0;
			this.btnFind.Text = "Найти";
			this.btnFind.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnFind.UseVisualStyleBackColor = true;
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.ctlSystemID);
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.ctlReceiptDate);
			this.panel1.Controls.Add(this.ctlReceiptNum);
			this.panel1.Controls.Add(this.ctlSAreaID);
			this.panel1.Controls.Add(this.lblReceiptDate);
			this.panel1.Controls.Add(this.lblReceiptNum);
			this.panel1.Controls.Add(this.lblSAreaID);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(363, 120);
			this.panel1.TabIndex = 0;
			// 
			// ctlSystemID
			// 
			this.ctlSystemID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlSystemID.Location = new System.Drawing.Point(174, 5);
			this.ctlSystemID.MaxLength = 9;
			this.ctlSystemID.Name = "ctlSystemID";
			this.ctlSystemID.Size = new System.Drawing.Size(183, 20);
			this.ctlSystemID.TabIndex = 0;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(3, 4);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(165, 18);
			this.label4.TabIndex = 13;
			this.label4.Text = "Номер кассы:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ctlReceiptDate
			// 
			this.ctlReceiptDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.ctlReceiptDate.Location = new System.Drawing.Point(174, 85);
			this.ctlReceiptDate.Name = "ctlReceiptDate";
			this.ctlReceiptDate.Size = new System.Drawing.Size(183, 20);
			this.ctlReceiptDate.TabIndex = 3;
			// 
			// ctlReceiptNum
			// 
			this.ctlReceiptNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlReceiptNum.Location = new System.Drawing.Point(174, 59);
			this.ctlReceiptNum.MaxLength = 9;
			this.ctlReceiptNum.Name = "ctlReceiptNum";
			this.ctlReceiptNum.Size = new System.Drawing.Size(183, 20);
			this.ctlReceiptNum.TabIndex = 2;
			// 
			// ctlSAreaID
			// 
			this.ctlSAreaID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctlSAreaID.Location = new System.Drawing.Point(174, 31);
			this.ctlSAreaID.MaxLength = 9;
			this.ctlSAreaID.Name = "ctlSAreaID";
			this.ctlSAreaID.Size = new System.Drawing.Size(183, 20);
			this.ctlSAreaID.TabIndex = 1;
			// 
			// lblReceiptDate
			// 
			this.lblReceiptDate.Location = new System.Drawing.Point(6, 83);
			this.lblReceiptDate.Name = "lblReceiptDate";
			this.lblReceiptDate.Size = new System.Drawing.Size(162, 18);
			this.lblReceiptDate.TabIndex = 0;
			this.lblReceiptDate.Text = "Дата чека:";
			this.lblReceiptDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblReceiptNum
			// 
			this.lblReceiptNum.Location = new System.Drawing.Point(6, 58);
			this.lblReceiptNum.Name = "lblReceiptNum";
			this.lblReceiptNum.Size = new System.Drawing.Size(162, 18);
			this.lblReceiptNum.TabIndex = 8;
			this.lblReceiptNum.Text = "Фискальный номер чека:";
			this.lblReceiptNum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblSAreaID
			// 
			this.lblSAreaID.Location = new System.Drawing.Point(3, 30);
			this.lblSAreaID.Name = "lblSAreaID";
			this.lblSAreaID.Size = new System.Drawing.Size(165, 18);
			this.lblSAreaID.TabIndex = 7;
			this.lblSAreaID.Text = "Номер торговой площадки:";
			this.lblSAreaID.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// FindReceiptForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(363, 164);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelBottom);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindReceiptForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Поиск чека";
			this.Load += new System.EventHandler(this.FindReceiptForm_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FindReceiptForm_FormClosed);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FindReceiptForm_KeyDown);
			this.panelBottom.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnFind;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lblReceiptDate;
		private System.Windows.Forms.Label lblReceiptNum;
		private System.Windows.Forms.Label lblSAreaID;
		private System.Windows.Forms.TextBox ctlSAreaID;
		private System.Windows.Forms.TextBox ctlReceiptNum;
		private System.Windows.Forms.DateTimePicker ctlReceiptDate;
		private System.Windows.Forms.TextBox ctlSystemID;
		private System.Windows.Forms.Label label4;
	}
}
