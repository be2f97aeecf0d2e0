namespace QuaneRen.MP2003.DocManager.Forms
{
	partial class GrpForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrpForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpImageList = new System.Windows.Forms.ImageList(this.components);
			this.ctlGrp = new GrpTreeControl();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
			this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOK.Location = new System.Drawing.Point(3, 456);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(125, 34);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "Принять";
			this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.Location = new System.Drawing.Point(155, 456);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(125, 34);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Отменить";
			this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// grpImageList
			// 
			this.grpImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("grpImageList.ImageStream")));
			this.grpImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.grpImageList.Images.SetKeyName(0, "TreeViewCollapsedNode.png");
			this.grpImageList.Images.SetKeyName(1, "TreeViewExpandedNode.png");
			// 
			// ctlGrp
			// 
			this.ctlGrp.HideSelection = false;
			this.ctlGrp.HotTracking = true;
			this.ctlGrp.ImageIndex = 0;
			this.ctlGrp.ImageList = this.grpImageList;
			this.ctlGrp.Location = new System.Drawing.Point(2, 0);
			this.ctlGrp.Name = "ctlGrp";
			this.ctlGrp.SelectedImageIndex = 1;
			this.ctlGrp.ShowNodeToolTips = true;
			this.ctlGrp.Size = new System.Drawing.Size(278, 443);
			this.ctlGrp.TabIndex = 0;
			this.ctlGrp.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ctlGrp_AfterSelect);
			this.ctlGrp.HideInfoForm += new System.EventHandler<System.EventArgs>(this.ctlGrp_HideInfoForm);
			this.ctlGrp.ShowInfoForm += new System.EventHandler<System.EventArgs>(this.ctlGrp_ShowInfoForm);
			// 
			// GrpForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(281, 492);
			this.Controls.Add(this.ctlGrp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GrpForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Группы товаров";
			this.Shown += new System.EventHandler(this.GrpForm_Shown);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ImageList grpImageList;
		private GrpTreeControl ctlGrp;
	}
}
