using System.Windows.Forms;

namespace QuaneRen.MP2003.DocManager.Controls
{
	/// <summary>
	/// Таблица позиций документа: Enter переходит к следующей ячейке, как Tab.
	/// </summary>
	public class DocDataGridView : DataGridView
	{
		public DocDataGridView()
		{
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			SelectionMode = DataGridViewSelectionMode.CellSelect;
			MultiSelect = false;
		}

		/// <summary>
		/// Ставит текущей ячейку слева (или первую, если текущей нет).
		/// </summary>
		public bool ProcessLeftKey()
		{
			return ProcessLeftKey(Keys.Left);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if ((keyData & Keys.KeyCode) == Keys.Enter)
				return ProcessTabKey(keyData);
			return base.ProcessDialogKey(keyData);
		}
	}
}
