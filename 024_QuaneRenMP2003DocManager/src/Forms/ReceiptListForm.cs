/*
 * Modal grid for picking one receipt header out of a bound ReceiptHeader table. Execute clears the
 * previous choice, binds the table and shows the dialog. Choose stores the current row and sets
 * OK, which closes the modal form. New search and Cancel close through their buttons' DialogResult
 * values, Retry and Cancel, leaving ReceiptHeader null.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.OnlineServices;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Выбор одного чека из найденных: OK - выбран чек (ReceiptHeader), Retry - новый поиск, Cancel - отказ.
	/// </summary>
	internal class ReceiptListForm : Form
	{
		private readonly DataGridView grid = new DataGridView();
		private RefundServiceDataSet.ReceiptHeaderRow receiptHeader;

		public ReceiptListForm()
		{
			Text = "Найденные чеки";
			StartPosition = FormStartPosition.CenterScreen;
			ShowInTaskbar = false;
			MinimizeBox = false;
			ClientSize = new Size(420, 300);

			grid.Dock = DockStyle.Fill;
			grid.ReadOnly = true;
			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.MultiSelect = false;
			grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			// Header cells give a negative row index and are ignored; a double-click on a data row
			// acts like Select.
			grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e)
			{
				if (e.RowIndex >= 0)
					Choose();
			};

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			// Right-to-left flow puts the first added button, Cancel, at the right edge, then New
			// search, then Select.
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 40;

			Button btnCancel = new Button();
			btnCancel.Text = "Отменить";
			btnCancel.Size = new Size(110, 30);
			btnCancel.DialogResult = DialogResult.Cancel;

			Button btnRetry = new Button();
			btnRetry.Text = "Новый поиск";
			btnRetry.Size = new Size(110, 30);
			btnRetry.DialogResult = DialogResult.Retry;

			Button btnOK = new Button();
			btnOK.Text = "Выбрать";
			btnOK.Size = new Size(110, 30);
			// Select has no DialogResult of its own, so the dialog stays open when Choose finds no
			// usable row.
			btnOK.Click += delegate { Choose(); };

			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnRetry);
			buttons.Controls.Add(btnOK);

			Controls.Add(grid);
			Controls.Add(buttons);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// Выбранный чек (после OK).
		/// </summary>
		public RefundServiceDataSet.ReceiptHeaderRow ReceiptHeader
		{
			get { return receiptHeader; }
		}

		public DialogResult Execute(RefundServiceDataSet.ReceiptHeaderDataTable receiptHeaders)
		{
			// Reset so that a choice from an earlier run is not reported after Retry or Cancel.
			receiptHeader = null;
			grid.DataSource = receiptHeaders;
			return ShowDialog();
		}

		private void Choose()
		{
			if (grid.CurrentRow == null)
				return;

			// Rows bound to a DataTable arrive as DataRowView; anything else is ignored.
			DataRowView rowView = grid.CurrentRow.DataBoundItem as DataRowView;
			if (rowView == null)
				return;

			receiptHeader = (RefundServiceDataSet.ReceiptHeaderRow)rowView.Row;
			// Setting DialogResult on a modal form closes it and makes ShowDialog return OK.
			DialogResult = DialogResult.OK;
		}
	}
}
