using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Таблица, которая получает и отпускания клавиш, пришедшие её дочерним элементам (ячейке
	/// в режиме редактирования): окно следит за переходами по строкам клавишами.
	/// </summary>
	public class KeyPreviewDataGrid : DataGrid
	{
		private const int WM_KEYUP = 0x0101;

		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (m.Msg == WM_KEYUP && m.HWnd != Handle)
				OnKeyUp(new KeyEventArgs((Keys)(int)(long)m.WParam | ModifierKeys));
			return base.ProcessKeyPreview(ref m);
		}
	}
}
