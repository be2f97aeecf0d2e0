/*
 * Edits the list of sales area codes in a modal dialog. Execute fills the text box. When OK is
 * pressed, the Closing handler normalizes the text and either keeps the dialog open with a warning
 * or stores the result in SalesAreas.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Список обслуживаемых торговых зон: коды через запятую, "0" - все зоны.
	/// </summary>
	public class SAreaIDsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox ctlSAreas;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Holds "0" until a valid list is accepted with OK.
		/// </summary>
		private string salesAreas = "0";

		public SAreaIDsForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.ctlSAreas = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(304, 32);
			this.label1.Text = "Коды торговых зон через запятую (0 - все зоны):";
			this.ctlSAreas.Location = new System.Drawing.Point(8, 44);
			this.ctlSAreas.Name = "ctlSAreas";
			this.ctlSAreas.Size = new System.Drawing.Size(304, 20);
			this.ctlSAreas.TabIndex = 0;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(144, 76);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(232, 76);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Отмена";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(320, 108);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ctlSAreas);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SAreaIDsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Торговые зоны";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SAreaIDsForm_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Список, принятый по OK ("0" - все зоны).
		/// </summary>
		public string SalesAreas
		{
			get { return salesAreas; }
		}

		public DialogResult Execute(string salesAreas)
		{
			ctlSAreas.Text = salesAreas;
			return ShowDialog();
		}

		/// <summary>
		/// Коды зон из текста, без повторов; null - в тексте есть не число.
		/// </summary>
		public static string Normalize(string text)
		{
			List<string> ids = new List<string>();
			// Example: " 3, 03,,5" gives "3,5"; "3,0,5" gives "0"; "3,x" or "-2" gives null; blank
			// text gives "0".
			foreach (string part in text.Split(','))
			{
				if (part.Trim().Length == 0)
					continue;
				int id;
				if (!int.TryParse(part.Trim(), out id) || id < 0)
					return null;
				// Zero means all zones, so it overrides any other codes in the list.
				if (id == 0)
					return "0";
				// Codes are compared by their parsed form, so "03" and "3" count once.
				if (!ids.Contains(id.ToString()))
					ids.Add(id.ToString());
			}
			return ids.Count == 0 ? "0" : string.Join(",", ids.ToArray());
		}

		private void SAreaIDsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing with Cancel skips validation and keeps the previous SalesAreas.
			if (DialogResult != DialogResult.OK)
				return;
			string list = Normalize(ctlSAreas.Text);
			if (list == null)
			{
				MPMessage.ShowWarning(CultureStrings.SAreaIDsInvalid);
				// Cancelling the close keeps the dialog open so the user can correct the text.
				e.Cancel = true;
				return;
			}
			salesAreas = list;
		}
	}
}
