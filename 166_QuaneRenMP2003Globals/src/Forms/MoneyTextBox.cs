using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Поле ввода денежной суммы в единицах валюты ("12,50"). Допустимы суммы от
	/// <see cref="MinValue"/> до <see cref="MaxValue"/> включительно.
	/// </summary>
	public class MoneyTextBox : NumericTextBox
	{
		#region Members

		private Money minValue = new Money(0L);
		private Money maxValue = new Money(long.MaxValue);

		#endregion

		#region Public properties

		/// <summary>
		/// Введённая сумма; если текст не разбирается, ноль. Запись заменяет текст поля.
		/// </summary>
		public Money Money
		{
			get
			{
				Money money;
				if (!MoneyText.TryParse(Text, out money))
					return new Money(0L);
				return money;
			}
			set
			{
				Text = MoneyText.Format(value);
			}
		}

		/// <summary>Наименьшая допустимая сумма (по умолчанию ноль).</summary>
		public Money MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		/// <summary>Наибольшая допустимая сумма.</summary>
		public Money MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		#endregion

		#region NumericTextBox members

		/// <summary>
		/// Текст — сумма с не более чем двумя знаками копеек в пределах
		/// [<see cref="MinValue"/>, <see cref="MaxValue"/>].
		/// </summary>
		public override bool ValidateValue()
		{
			Money money;
			if (!MoneyText.TryParse(Text, out money))
				return false;
			return money >= minValue && money <= maxValue;
		}

		protected override bool AllowNegative
		{
			get { return minValue < new Money(0L); }
		}

		protected override bool AllowFraction
		{
			get { return !Money.DoNotShowCoins; }
		}

		#endregion
	}
}
