using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Поле ввода количества. Тип количества (штучное, весовое) задаётся последним записанным
	/// значением <see cref="Quantity"/>: штучное вводится целым, весовое — до граммов.
	/// </summary>
	public class QuantityTextBox : NumericTextBox
	{
		#region Members

		/// <summary>
		/// Образец типа количества: тип и шаг берутся из последнего записанного значения.
		/// </summary>
		private Quantity pattern = new Quantity(0, Quantity.QuantityTypes.Weight);

		#endregion

		#region Public properties

		/// <summary>
		/// Введённое количество в типе последнего записанного значения; если текст не
		/// разбирается, нулевое количество того же типа. Запись заменяет текст поля.
		/// </summary>
		public Quantity Quantity
		{
			get
			{
				Quantity quantity;
				QuantityText.TryParse(Text, pattern, out quantity);
				return quantity;
			}
			set
			{
				pattern = value;
				Text = value.ToString();
			}
		}

		#endregion

		#region NumericTextBox members

		/// <summary>
		/// Текст — неотрицательное количество: целое для штучного товара, не более трёх знаков
		/// после запятой для весового.
		/// </summary>
		public override bool ValidateValue()
		{
			Quantity quantity;
			return QuantityText.TryParse(Text, pattern, out quantity);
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
	}
}
