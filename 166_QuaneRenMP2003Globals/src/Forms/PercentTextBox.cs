using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Поле ввода процента ("12,5"), с точностью до сотых долей процента. Допустимы значения от
	/// <see cref="MinValue"/> до <see cref="MaxValue"/> (по умолчанию от 0 до 100%).
	/// </summary>
	public class PercentTextBox : NumericTextBox
	{
		/// <summary>100% в сотых долях процента (единицах <see cref="Percent.Amount"/>).</summary>
		private const uint Hundred = 10000;

		#region Members

		private Percent minValue = new Percent(0);
		private Percent maxValue = new Percent(Hundred);

		#endregion

		#region Public properties

		/// <summary>
		/// Введённый процент; если текст не разбирается, ноль. Запись заменяет текст поля.
		/// </summary>
		public Percent Percent
		{
			get
			{
				Percent percent;
				if (!TryParse(Text, out percent))
					return new Percent(0);
				return percent;
			}
			set
			{
				Text = Format(value);
			}
		}

		public Percent MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		public Percent MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		#endregion

		#region NumericTextBox members

		/// <summary>
		/// Текст — процент с не более чем двумя знаками после запятой в пределах
		/// [<see cref="MinValue"/>, <see cref="MaxValue"/>].
		/// </summary>
		public override bool ValidateValue()
		{
			Percent percent;
			if (!TryParse(Text, out percent))
				return false;
			return percent.Amount >= minValue.Amount && percent.Amount <= maxValue.Amount;
		}

		protected override bool AllowNegative
		{
			get { return false; }
		}

		protected override bool AllowFraction
		{
			get { return true; }
		}

		#endregion

		#region Helpers

		/// <summary>
		/// "12,5" — это 1250 сотых процента; больше двух знаков после запятой и отрицательные
		/// значения неверны.
		/// </summary>
		internal static bool TryParse(string text, out Percent percent)
		{
			percent = new Percent(0);
			decimal value;
			if (!NumberText.TryParse(text, out value))
				return false;
			if (value < 0 || NumberText.HasMoreDigits(value, 2))
				return false;

			decimal amount = value * 100;
			if (amount > uint.MaxValue)
				return false;

			percent = new Percent((uint)amount);
			return true;
		}

		internal static string Format(Percent percent)
		{
			return ((decimal)percent.Amount / 100).ToString("0.##");
		}

		#endregion
	}
}
