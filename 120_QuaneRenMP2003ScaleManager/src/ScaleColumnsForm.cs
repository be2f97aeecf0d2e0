/*
 * Lets the user pick which grid columns are visible. Execute lists each column header with a check
 * taken from its Visible flag. UpdateColumns later copies the checks back by index, so it needs
 * the same collection in the same order.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Какие колонки списка весов показывать.
	/// </summary>
	public class ScaleColumnsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckedListBox ctlColumns;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public ScaleColumnsForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.ctlColumns = new System.Windows.Forms.CheckedListBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.ctlColumns.CheckOnClick = true;
			this.ctlColumns.Location = new System.Drawing.Point(8, 8);
			this.ctlColumns.Name = "ctlColumns";
			this.ctlColumns.Size = new System.Drawing.Size(264, 244);
			this.ctlColumns.TabIndex = 0;
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(104, 260);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(192, 260);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Отмена";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(280, 292);
			this.Controls.Add(this.ctlColumns);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScaleColumnsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Колонки списка весов";
			this.ResumeLayout(false);
		}
		#endregion

		public DialogResult Execute(DataGridViewColumnCollection columns)
		{
			ctlColumns.Items.Clear();
			foreach (DataGridViewColumn column in columns)
			{
				ctlColumns.Items.Add(column.HeaderText, column.Visible);
			}
			return ShowDialog();
		}

		/// <summary>
		/// Показ колонок по выбору (в порядке списка Execute).
		/// </summary>
		public void UpdateColumns(DataGridViewColumnCollection columns)
		{
			// Looping only while both counts hold avoids an index error if the column count
			// changed.
			for (int i = 0; i < columns.Count && i < ctlColumns.Items.Count; i++)
			{
				columns[i].Visible = ctlColumns.GetItemChecked(i);
			}
		}
	}
}
