using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class ExtGrpForm
    {
        /// <summary>
        /// Marks the goods rows of the group's goods list that were just put into the current
        /// alternative group (bold) or taken out of it (regular). Called from the worker thread.
        /// </summary>
        private void SetSignOfExtGrp(int[] artIds, Boolean sign)
        {
            if (InvokeRequired)
            {
                Invoke(new SetSignOfExtGrpDlegate(SetSignOfExtGrp), artIds, sign);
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
