using System;
using System.Data;
using System.Windows.Forms;

namespace QuaneRen.Globals.DataGridStyles
{
	/// <summary>
	/// Колонка, показывающая вместо хранимого ключа значение поля связанной строки,
	/// найденной по именованной связи DataSet (например, имя связанного поля вместо его Id).
	/// Колонка только для чтения: показываемый текст не является значением ячейки.
	/// </summary>
	public class RelationViewColumn : ColoredTextBoxColumn
	{
		private readonly string relationName;
		private readonly string columnName;

		/// <param name="relationName">Имя связи в DataSet таблицы грида.</param>
		/// <param name="columnName">Поле связанной строки, которое показывается.</param>
		public RelationViewColumn(string relationName, string columnName)
			: base()
		{
			if (string.IsNullOrEmpty(relationName))
			{
				throw new ArgumentNullException("relationName");
			}
			if (string.IsNullOrEmpty(columnName))
			{
				throw new ArgumentNullException("columnName");
			}
			this.relationName = relationName;
			this.columnName = columnName;
			this.ReadOnly = true;
		}

		/// <summary>
		/// Значение поля связанной строки для row. Если таблица строки - дочерняя в связи,
		/// берётся родительская строка; если родительская - первая дочерняя.
		/// Нет связанной строки - DBNull (грид показывает NullText).
		/// </summary>
		internal static object GetRelatedValue(DataRow row, string relationName, string columnName)
		{
			if (row == null || row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
			{
				return DBNull.Value;
			}
			DataSet dataSet = row.Table.DataSet;
			if (dataSet == null || !dataSet.Relations.Contains(relationName))
			{
				throw new ArgumentException("Relation '" + relationName + "' not found", "relationName");
			}
			DataRelation relation = dataSet.Relations[relationName];

			DataRow related = null;
			if (relation.ChildTable == row.Table)
			{
				related = row.GetParentRow(relation);
			}
			else if (relation.ParentTable == row.Table)
			{
				DataRow[] childs = row.GetChildRows(relation);
				if (childs.Length > 0)
				{
					related = childs[0];
				}
			}
			if (related == null)
			{
				return DBNull.Value;
			}
			return related[columnName];
		}

		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
		{
			DataRowView rowView = source.List[rowNum] as DataRowView;
			if (rowView == null)
			{
				return base.GetColumnValueAtRow(source, rowNum);
			}
			return GetRelatedValue(rowView.Row, relationName, columnName);
		}
	}
}
