using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Перевод количества из текста в <see cref="Quantity"/> заданного типа. Штучное количество
	/// целое, весовое и дробное — не более трёх знаков после запятой (граммы).
	/// </summary>
	internal static class QuantityText
	{
		/// <summary>
		/// Разбирает количество в натуральных единицах (штуки, килограммы) для типа образца
		/// pattern. Отрицательное количество неверно.
		/// </summary>
		public static bool TryParse(string text, Quantity pattern, out Quantity quantity)
		{
			quantity = new Quantity(0, pattern.Type, pattern.PartialType);
			decimal value;
			if (!NumberText.TryParse(text, out value))
				return false;
			if (value < 0)
				return false;

			int digits = IsPieces(pattern.Type) ? 0 : 3;
			if (NumberText.HasMoreDigits(value, digits))
				return false;

			decimal stored = digits == 0 ? value : value * 1000;
			if (stored > int.MaxValue)
				return false;

			quantity = new Quantity((int)stored, pattern.Type, pattern.PartialType);
			return true;
		}

		private static bool IsPieces(Quantity.QuantityTypes type)
		{
			return type == Quantity.QuantityTypes.Piece || type == Quantity.QuantityTypes.Pack;
		}
	}
}
