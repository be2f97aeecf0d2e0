/*
 * Shows a Money value in a grid text cell and reads it back from typed text. GetFormattedValue
 * turns a Money into display text through MoneyText.Format. ParseFormattedValue turns the edited
 * text back into a Money through MoneyText.TryParse, so both directions go through the same text
 * helper.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Ячейка с денежной суммой: показывает <see cref="Money"/> в единицах валюты и разбирает
	/// введённый текст обратно в <see cref="Money"/>.
	/// </summary>
	public class DataGridViewMoneyCell : DataGridViewTextBoxCell
	{
		public DataGridViewMoneyCell()
		{
			// Right alignment is set on the cell's own style, so amounts line up at the right
			// edge.
			Style.Alignment = DataGridViewContentAlignment.MiddleRight;
		}

		public override Type ValueType
		{
			get { return typeof(Money); }
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
			TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter,
			DataGridViewDataErrorContexts context)
		{
			// Values that are not Money, such as null or DBNull in a new row, fall through to the
			// base text formatting.
			if (value is Money)
				return MoneyText.Format((Money)value);
			return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter,
				formattedValueTypeConverter, context);
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
			TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			Money money;
			// Text that MoneyText rejects raises FormatException, and so does a non-string value,
			// because the as cast gives null; the grid then reports a data error instead of
			// storing a value.
			if (!MoneyText.TryParse(formattedValue as string, out money))
				throw new FormatException(string.Format(CultureInfo.CurrentCulture,
					"'{0}' is not a valid amount.", formattedValue));
			return money;
		}
	}
}
