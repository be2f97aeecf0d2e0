/*
 * Grid column that shows each sync-log row's stored event-time string in readable form.
 */
using System.Windows.Forms;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ScaleManager
{
	internal class LogSyncTextBoxColumn : QuaneRen.Globals.DataGridStyles.ColoredTextBoxColumn
	{
		internal LogSyncTextBoxColumn()
		{
		}

		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
		{
			// Assumes a DataView source whose event-time column holds strings; otherwise these
			// casts throw.
			DataView dv = (System.Data.DataView)source.List;
			string dtVal = (string)dv[rowNum].Row[SyncConst.SysLog.EventTime];
			return DateTimeHelper.LogDateToReadable(dtVal);
		}
    }
}
