using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public partial class ModGrpForm
	{
		/// <summary>
		/// Marks the goods rows of the group's goods list that were just given the current
		/// modifier group (bold) or taken out of it (regular). Called from the worker thread.
		/// </summary>
		private void SetSignOfModGrp(int[] artIds, bool sign)
		{
			if (InvokeRequired)
			{
				Invoke(new SetSignOfModGrpDlegate(SetSignOfModGrp), artIds, sign);
				return;
			}
			foreach (DataGridViewRow row in dgvArts.Rows)
			{
				object value = row.Cells[ArtArtIdColumn.Name].Value;
				if (value != null && Array.IndexOf(artIds, Convert.ToInt32(value)) >= 0)
					row.DefaultCellStyle.Font = new Font(dgvArts.Font, sign ? FontStyle.Bold : FontStyle.Regular);
			}
		}
	}
}
