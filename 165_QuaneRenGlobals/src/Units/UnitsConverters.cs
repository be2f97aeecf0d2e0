using System;
using System.ComponentModel;
using System.Globalization;

namespace QuaneRen.Globals.Units
{
	/// <summary>
	/// Текст суммы для привязки данных (ячейки таблиц): сумма в единицах валюты с копейками после
	/// запятой или точки ("10,50"), хранится в копейках; при <see cref="Money.DoNotShowCoins"/> - целая.
	/// </summary>
	public class MoneyConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			decimal sum = UnitsText.Parse(text);
			return new Money(Money.DoNotShowCoins ? sum : sum * 100);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Money)
				return ((Money)value).ToString();
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Текст количества для привязки данных: натуральное значение (штуки, килограммы) с точностью до
	/// тысячных; тип количества - весовой (значение по умолчанию), владелец значения переводит его в свой тип.
	/// </summary>
	public class QuantityConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);
			return new Quantity(UnitsText.Parse(text), Quantity.QuantityTypes.Weight);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Quantity)
				return ((Quantity)value).ToString();
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	internal static class UnitsText
	{
		/// <summary>
		/// Число с запятой или точкой, пробелы между разрядами допустимы; иначе FormatException.
		/// </summary>
		public static decimal Parse(string text)
		{
			string s = text.Replace(" ", string.Empty).Replace("\u00A0", string.Empty).Replace(',', '.').Trim();
			decimal value;
			if (!decimal.TryParse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
				throw new FormatException(string.Format(CultureInfo.CurrentCulture, "'{0}' is not a number.", text));
			return value;
		}
	}
}
