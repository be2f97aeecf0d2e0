using System;
using System.Globalization;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Поле ввода целого числа в пределах [<see cref="MinValue"/>, <see cref="MaxValue"/>].
	/// </summary>
	public class IntTextBox : NumericTextBox
	{
		#region Members

		private int minValue = 0;
		private int maxValue = int.MaxValue;

		#endregion

		#region Public properties

		/// <summary>
		/// Введённое число; если текст не разбирается, ноль. Запись заменяет текст поля.
		/// </summary>
		public int Value
		{
			get
			{
				int value;
				if (!TryParse(Text, out value))
					return 0;
				return value;
			}
			set
			{
				Text = value.ToString(CultureInfo.InvariantCulture);
			}
		}

		public int MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		public int MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		#endregion

		#region NumericTextBox members

		/// <summary>
		/// Текст — целое число в пределах [<see cref="MinValue"/>, <see cref="MaxValue"/>].
		/// </summary>
		public override bool ValidateValue()
		{
			int value;
			if (!TryParse(Text, out value))
				return false;
			return value >= minValue && value <= maxValue;
		}

		protected override bool AllowNegative
		{
			get { return minValue < 0; }
		}

		protected override bool AllowFraction
		{
			get { return false; }
		}

		#endregion

		private static bool TryParse(string text, out int value)
		{
			value = 0;
			if (text == null)
				return false;
			return int.TryParse(text.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
		}
	}
}
