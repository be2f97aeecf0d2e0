using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Поле ввода числа: пропускает только цифры, разделители дробной части (точку и запятую),
	/// знак минуса и управляющие клавиши, текст выравнивается вправо. Проверку значения
	/// (<see cref="ValidateValue"/>) задают наследники.
	/// </summary>
	public abstract class NumericTextBox : TextBox
	{
		protected NumericTextBox()
		{
			TextAlign = HorizontalAlignment.Right;
		}

		/// <summary>
		/// Разбирается ли текст в допустимое значение поля.
		/// </summary>
		public abstract bool ValidateValue();

		/// <summary>
		/// Допустим ли знак минуса (отрицательные значения).
		/// </summary>
		protected abstract bool AllowNegative { get; }

		/// <summary>
		/// Допустима ли дробная часть.
		/// </summary>
		protected abstract bool AllowFraction { get; }

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char c = e.KeyChar;
			bool accepted = char.IsControl(c) || char.IsDigit(c)
				|| (AllowFraction && (c == '.' || c == ','))
				|| (AllowNegative && c == '-');
			if (!accepted)
				e.Handled = true;
			base.OnKeyPress(e);
		}
	}
}
