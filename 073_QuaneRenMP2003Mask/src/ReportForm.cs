/*
 * Shows report lines read-only in a scrolling text box that does not wrap. Execute blocks until
 * the single Закрыть button, which is both accept and cancel, closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Строки отчета (обновление маски).
	/// </summary>
	public class ReportForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox reportText;
		private System.Windows.Forms.Button button1;

		public ReportForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.reportText = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.reportText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.reportText.Location = new System.Drawing.Point(8, 8);
			this.reportText.Multiline = true;
			this.reportText.Name = "reportText";
			this.reportText.ReadOnly = true;
			this.reportText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.reportText.Size = new System.Drawing.Size(476, 304);
			this.reportText.TabIndex = 0;
			this.reportText.WordWrap = false;
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(404, 320);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Закрыть";
			this.AcceptButton = this.button1;
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(492, 352);
			this.Controls.Add(this.reportText);
			this.Controls.Add(this.button1);
			this.MinimizeBox = false;
			this.Name = "ReportForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Отчет";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public void Execute(string[] report)
		{
			reportText.Lines = report;
			ShowDialog();
		}
	}
}
