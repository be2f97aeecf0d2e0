using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Столбец таблицы для сумм <see cref="QuaneRen.Globals.Units.Money"/>.
	/// </summary>
	public class DataGridViewMoneyColumn : DataGridViewTextBoxColumn
	{
		public DataGridViewMoneyColumn()
		{
			CellTemplate = new DataGridViewMoneyCell();
			DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
		}
	}
}
