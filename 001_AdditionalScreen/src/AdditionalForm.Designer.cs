namespace AdditionalScreen
{
    partial class AdditionalForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdditionalForm));
            this.panelRoot = new System.Windows.Forms.Panel();
            this.panelNotInteractiv = new System.Windows.Forms.Panel();
            this.panelMarketing = new System.Windows.Forms.Panel();
            this.panelReceipt = new System.Windows.Forms.Panel();
            this.tbReceiptInfo = new System.Windows.Forms.RichTextBox();
            this.tbReceiptClntInfo = new System.Windows.Forms.RichTextBox();
            this.panelLogo = new System.Windows.Forms.Panel();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.tbReceiptTotals = new System.Windows.Forms.RichTextBox();
            this.panelInteraktiv = new System.Windows.Forms.Panel();
            this.pbMedia = new System.Windows.Forms.PictureBox();
            this.panelRoot.SuspendLayout();
            this.panelNotInteractiv.SuspendLayout();
            this.panelMarketing.SuspendLayout();
            this.panelReceipt.SuspendLayout();
            this.panelLogo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMedia)).BeginInit();
            this.SuspendLayout();
            // 
            // panelRoot
            // 
            this.panelRoot.Controls.Add(this.panelNotInteractiv);
            this.panelRoot.Controls.Add(this.panelInteraktiv);
            this.panelRoot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRoot.Location = new System.Drawing.Point(0, 0);
            this.panelRoot.Name = "panelRoot";
            this.panelRoot.Size = new System.Drawing.Size(640, 480);
            this.panelRoot.TabIndex = 4;
            // 
            // panelNotInteractiv
            // 
            this.panelNotInteractiv.Controls.Add(this.panelMarketing);
            this.panelNotInteractiv.Controls.Add(this.panelReceipt);
            this.panelNotInteractiv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNotInteractiv.Location = new System.Drawing.Point(0, 0);
            this.panelNotInteractiv.Name = "panelNotInteractiv";
            this.panelNotInteractiv.Size = new System.Drawing.Size(640, 480);
            this.panelNotInteractiv.TabIndex = 4;
            // 
            // panelMarketing
            // 
            this.panelMarketing.Controls.Add(this.pbMedia);
            this.panelMarketing.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMarketing.Location = new System.Drawing.Point(0, 0);
            this.panelMarketing.Name = "panelMarketing";
            this.panelMarketing.Size = new System.Drawing.Size(440, 480);
            this.panelMarketing.TabIndex = 0;
            // 
            // panelReceipt
            // 
            this.panelReceipt.Controls.Add(this.tbReceiptInfo);
            this.panelReceipt.Controls.Add(this.tbReceiptClntInfo);
            this.panelReceipt.Controls.Add(this.panelLogo);
            this.panelReceipt.Controls.Add(this.tbReceiptTotals);
            this.panelReceipt.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelReceipt.Location = new System.Drawing.Point(440, 0);
            this.panelReceipt.Name = "panelReceipt";
            this.panelReceipt.Size = new System.Drawing.Size(200, 480);
            this.panelReceipt.TabIndex = 1;
            // 
            // tbReceiptInfo
            // 
            this.tbReceiptInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbReceiptInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbReceiptInfo.Enabled = false;
            this.tbReceiptInfo.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbReceiptInfo.Location = new System.Drawing.Point(0, 60);
            this.tbReceiptInfo.Name = "tbReceiptInfo";
            this.tbReceiptInfo.ReadOnly = true;
            this.tbReceiptInfo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbReceiptInfo.Size = new System.Drawing.Size(200, 270);
            this.tbReceiptInfo.TabIndex = 7;
            this.tbReceiptInfo.TabStop = false;
            this.tbReceiptInfo.Text = "";
            this.tbReceiptInfo.WordWrap = false;
            // 
            // tbReceiptClntInfo
            // 
            this.tbReceiptClntInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbReceiptClntInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tbReceiptClntInfo.Enabled = false;
            this.tbReceiptClntInfo.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbReceiptClntInfo.Location = new System.Drawing.Point(0, 330);
            this.tbReceiptClntInfo.Margin = new System.Windows.Forms.Padding(0);
            this.tbReceiptClntInfo.Name = "tbReceiptClntInfo";
            this.tbReceiptClntInfo.ReadOnly = true;
            this.tbReceiptClntInfo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbReceiptClntInfo.Size = new System.Drawing.Size(200, 50);
            this.tbReceiptClntInfo.TabIndex = 8;
            this.tbReceiptClntInfo.TabStop = false;
            this.tbReceiptClntInfo.Text = "";
            this.tbReceiptClntInfo.WordWrap = false;
            // 
            // panelLogo
            // 
            this.panelLogo.Controls.Add(this.pbLogo);
            this.panelLogo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelLogo.Location = new System.Drawing.Point(0, 0);
            this.panelLogo.Name = "panelLogo";
            this.panelLogo.Size = new System.Drawing.Size(200, 60);
            this.panelLogo.TabIndex = 4;
            // 
            // pbLogo
            // 
            this.pbLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbLogo.Location = new System.Drawing.Point(0, 0);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(200, 60);
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbLogo.TabIndex = 9;
            this.pbLogo.TabStop = false;
            // 
            // tbReceiptTotals
            // 
            this.tbReceiptTotals.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbReceiptTotals.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tbReceiptTotals.Enabled = false;
            this.tbReceiptTotals.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tbReceiptTotals.Location = new System.Drawing.Point(0, 380);
            this.tbReceiptTotals.Margin = new System.Windows.Forms.Padding(0);
            this.tbReceiptTotals.Name = "tbReceiptTotals";
            this.tbReceiptTotals.ReadOnly = true;
            this.tbReceiptTotals.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.tbReceiptTotals.Size = new System.Drawing.Size(200, 100);
            this.tbReceiptTotals.TabIndex = 8;
            this.tbReceiptTotals.TabStop = false;
            this.tbReceiptTotals.Text = "";
            this.tbReceiptTotals.WordWrap = false;
            this.tbReceiptTotals.ZoomFactor = 3F;
            // 
            // panelInteraktiv
            // 
            this.panelInteraktiv.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelInteraktiv.Location = new System.Drawing.Point(0, 480);
            this.panelInteraktiv.Name = "panelInteraktiv";
            this.panelInteraktiv.Size = new System.Drawing.Size(640, 0);
            this.panelInteraktiv.TabIndex = 6;
            // 
            // pbMedia
            // 
            this.pbMedia.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbMedia.Location = new System.Drawing.Point(0, 0);
            this.pbMedia.Name = "pbMedia";
            this.pbMedia.Size = new System.Drawing.Size(440, 480);
            this.pbMedia.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbMedia.TabIndex = 1;
            this.pbMedia.TabStop = false;
            // 
            // AdditionalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Controls.Add(this.panelRoot);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AdditionalForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "AdditionalForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.panelRoot.ResumeLayout(false);
            this.panelNotInteractiv.ResumeLayout(false);
            this.panelMarketing.ResumeLayout(false);
            this.panelReceipt.ResumeLayout(false);
            this.panelLogo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbMedia)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panelRoot;
        private System.Windows.Forms.Panel panelInteraktiv;
        private System.Windows.Forms.Panel panelNotInteractiv;
        private System.Windows.Forms.Panel panelReceipt;
        private System.Windows.Forms.Panel panelMarketing;
        private System.Windows.Forms.Panel panelLogo;
        private System.Windows.Forms.RichTextBox tbReceiptInfo;
        private System.Windows.Forms.RichTextBox tbReceiptTotals;
        private System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.RichTextBox tbReceiptClntInfo;
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.PictureBox pbMedia;
    }
}
