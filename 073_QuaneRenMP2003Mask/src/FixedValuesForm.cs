/*
 * Modal grid editor over a caller's DataTable. Closing with OK accepts the rows' changes, and any
 * other close rolls them back.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Фиксированные значения справочника фронта: строки, которые маска дает вместо данных бэка.
	/// </summary>
	public class FixedValuesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid valuesGrid;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public FixedValuesForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.valuesGrid = new System.Windows.Forms.DataGrid();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.valuesGrid)).BeginInit();
			this.SuspendLayout();
			this.valuesGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.valuesGrid.CaptionVisible = false;
			this.valuesGrid.DataMember = "";
			this.valuesGrid.Location = new System.Drawing.Point(8, 8);
			this.valuesGrid.Name = "valuesGrid";
			this.valuesGrid.Size = new System.Drawing.Size(576, 304);
			this.valuesGrid.TabIndex = 0;
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(416, 320);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Принять";
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(504, 320);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 24);
			this.button2.TabIndex = 2;
			this.button2.Text = "Отменить";
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(592, 352);
			this.Controls.Add(this.valuesGrid);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.MinimizeBox = false;
			this.Name = "FixedValuesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Фиксированные значения";
			((System.ComponentModel.ISupportInitialize)(this.valuesGrid)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Правка строк; при отказе таблица возвращается без изменений.
		/// </summary>
		public DataTable Execute(DataTable values)
		{
			valuesGrid.DataSource = values;
			DialogResult result = ShowDialog();
			// Commits a cell that is still being edited into its row, so the AcceptChanges or
			// RejectChanges below also covers it.
			BindingContext[values].EndCurrentEdit();
			valuesGrid.DataSource = null;
			if (result == DialogResult.OK)
			{
				values.AcceptChanges();
			}
			else
			{
				// RejectChanges reverts everything since the table's last AcceptChanges, not only
				// the edits made in this dialog.
				values.RejectChanges();
			}
			return values;
		}
	}
}
