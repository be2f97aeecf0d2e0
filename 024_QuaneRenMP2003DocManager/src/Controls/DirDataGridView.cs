using System.Windows.Forms;

namespace QuaneRen.MP2003.DocManager.Controls
{
	/// <summary>
	/// Таблица справочника и реестра заявок: только чтение, выбор целой строки.
	/// </summary>
	public class DirDataGridView : DataGridView
	{
		public DirDataGridView()
		{
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			ReadOnly = true;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			MultiSelect = false;
		}
	}
}
