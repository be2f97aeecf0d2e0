using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    partial class PCashDeskBaseForm<TController, TPresenter>
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.bottomPanel = new Panel();
            this.infoPanel = new Panel();
            this.topPanel = new Panel();
            this.captionPanel = new Panel();
            this.topButtonPanel = new Panel();
            this.rightIndentPanel = new Panel();
            this.captionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bottomPanel
            // 
            this.bottomPanel.BorderStyle = BorderStyle.FixedSingle;
            this.bottomPanel.Dock = DockStyle.Bottom;
            this.bottomPanel.Location = new Point(0, 295);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new Size(528, 1);
            this.bottomPanel.TabIndex = 7;
            // 
            // infoPanel
            // 
            this.infoPanel.Dock = DockStyle.Bottom;
            this.infoPanel.Location = new Point(0, 296);
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.Size = new Size(528, 40);
            this.infoPanel.TabIndex = 6;
            // 
            // topPanel
            // 
            this.topPanel.BorderStyle = BorderStyle.FixedSingle;
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Location = new Point(0, 33);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(528, 1);
            this.topPanel.TabIndex = 9;
            // 
            // captionPanel
            // 
            this.captionPanel.Controls.Add(this.topButtonPanel);
            this.captionPanel.Controls.Add(this.rightIndentPanel);
            this.captionPanel.Dock = DockStyle.Top;
            this.captionPanel.Location = new Point(0, 0);
            this.captionPanel.Name = "captionPanel";
            this.captionPanel.Size = new Size(528, 33);
            this.captionPanel.TabIndex = 8;
            // 
            // topButtonPanel
            // 
            this.topButtonPanel.Dock = DockStyle.Right;
            this.topButtonPanel.Location = new Point(328, 0);
            this.topButtonPanel.Name = "topButtonPanel";
            this.topButtonPanel.Size = new Size(200, 33);
            this.topButtonPanel.TabIndex = 4;
            // 
            // rightIndentPanel
            // 
            this.rightIndentPanel.Dock = DockStyle.Right;
            this.rightIndentPanel.Location = new Point(528, 0);
            this.rightIndentPanel.Name = "rightIndentPanel";
            this.rightIndentPanel.Size = new Size(0, 33);
            this.rightIndentPanel.TabIndex = 5;
            // 
            // PCashDeskBaseForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.FromArgb(208, 208, 201);
            this.ClientSize = new Size(528, 336);
            this.ForeColor = Color.Black;
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.captionPanel);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.infoPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "PCashDeskBaseForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "PCashDeskBaseForm";
            this.captionPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
