/*
 * Grid column that displays and parses Quantity values, right-aligned by default.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Столбец таблицы для количеств <see cref="QuaneRen.Globals.Units.Quantity"/>.
	/// </summary>
	public class DataGridViewQuantityColumn : DataGridViewTextBoxColumn
	{
		public DataGridViewQuantityColumn()
		{
			// Each new row's cell is cloned from this template.
			CellTemplate = new DataGridViewQuantityCell();
			DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
		}
	}
}
