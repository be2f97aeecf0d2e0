using System;
using System.Globalization;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Разбор чисел, набранных пользователем в полях ввода и ячейках таблиц. Десятичным
	/// разделителем считается и точка, и запятая, пробелы (разделители разрядов) пропускаются,
	/// так что "1 234,5" и "1234.5" дают одно и то же.
	/// </summary>
	internal static class NumberText
	{
		/// <summary>
		/// Разбирает text как десятичное число. Пустой текст и текст с посторонними символами не
		/// разбираются.
		/// </summary>
		public static bool TryParse(string text, out decimal value)
		{
			value = 0;
			if (text == null)
				return false;

			string s = text.Replace(" ", string.Empty).Replace("\u00A0", string.Empty).Replace(',', '.').Trim();
			if (s.Length == 0)
				return false;

			return decimal.TryParse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint,
				CultureInfo.InvariantCulture, out value);
		}

		/// <summary>
		/// Есть ли у значения значащие знаки дальше digits-го после запятой (1,50 при двух знаках
		/// — нет, 1,505 — есть).
		/// </summary>
		public static bool HasMoreDigits(decimal value, int digits)
		{
			return decimal.Round(value, digits) != value;
		}
	}
}
