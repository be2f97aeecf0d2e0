using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Ячейка с количеством: показывает <see cref="Quantity"/> в натуральных единицах и разбирает
	/// введённый текст в количество того же типа, что и прежнее значение ячейки.
	/// </summary>
	public class DataGridViewQuantityCell : DataGridViewTextBoxCell
	{
		public DataGridViewQuantityCell()
		{
			Style.Alignment = DataGridViewContentAlignment.MiddleRight;
		}

		public override Type ValueType
		{
			get { return typeof(Quantity); }
		}

		protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
			TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter,
			DataGridViewDataErrorContexts context)
		{
			if (value is Quantity)
				return ((Quantity)value).ToString();
			return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter,
				formattedValueTypeConverter, context);
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
			TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			// Тип нового количества берётся из прежнего значения: штучный товар остаётся штучным.
			object current = RowIndex >= 0 ? Value : null;
			Quantity pattern = current is Quantity ? (Quantity)current : new Quantity(0, Quantity.QuantityTypes.Weight);

			Quantity quantity;
			if (!QuantityText.TryParse(formattedValue as string, pattern, out quantity))
				throw new FormatException(string.Format(CultureInfo.CurrentCulture,
					"'{0}' is not a valid quantity.", formattedValue));
			return quantity;
		}
	}
}
