using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace QuaneRen.Globals.DataGridStyles
{
	/// <summary>
	/// Колонка, показывающая вместо хранимого значения его имя из списка NamesHolder
	/// (например, вместо кода типа поля - название типа). Колонка только для чтения:
	/// показываемый текст не является значением ячейки.
	/// </summary>
	public class NameViewColumn : ColoredTextBoxColumn
	{
		private readonly IEnumerable names;

		/// <param name="names">Перечисление объектов NamesHolder. Перебирается при каждой
		/// отрисовке, поэтому список может заполняться и после создания колонки;
		/// null - список пуст.</param>
		public NameViewColumn(IEnumerable names)
			: base()
		{
			this.names = names;
			this.ReadOnly = true;
		}

		/// <summary>
		/// Имя для значения value: DisplayMember первой пары с равным ValueMember.
		/// Значения сравниваются как объекты, а при несовпадении типов - по инвариантной
		/// строковой форме (код 3 типа int совпадает с ключом 3 типа short или "3").
		/// Неизвестное значение даёт пустую строку; null и DBNull возвращаются как есть,
		/// чтобы грид показал NullText.
		/// </summary>
		internal static object GetName(IEnumerable names, object value)
		{
			if (value == null || value == DBNull.Value)
			{
				return value;
			}
			if (names == null)
			{
				return string.Empty;
			}
			string valueText = Convert.ToString(value, CultureInfo.InvariantCulture);
			foreach (object item in names)
			{
				NamesHolder holder = item as NamesHolder;
				if (holder == null || holder.ValueMember == null)
				{
					continue;
				}
				if (holder.ValueMember.Equals(value)
					|| Convert.ToString(holder.ValueMember, CultureInfo.InvariantCulture) == valueText)
				{
					return (holder.DisplayMember == null) ? string.Empty : holder.DisplayMember.ToString();
				}
			}
			return string.Empty;
		}

		protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
		{
			return GetName(names, base.GetColumnValueAtRow(source, rowNum));
		}
	}
}
