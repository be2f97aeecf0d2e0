using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Перевод денежной суммы из текста в <see cref="Money"/> и обратно. Текст — сумма в
	/// единицах валюты (рублях) с копейками после запятой; при <see cref="Money.DoNotShowCoins"/>
	/// копеек нет и сумма целая.
	/// </summary>
	internal static class MoneyText
	{
		private static int CoinDigits
		{
			get { return Money.DoNotShowCoins ? 0 : 2; }
		}

		/// <summary>
		/// Разбирает сумму. Лишние знаки после копеек ("1,234") делают текст неверным, а не
		/// округляются.
		/// </summary>
		public static bool TryParse(string text, out Money money)
		{
			money = new Money(0L);
			decimal value;
			if (!NumberText.TryParse(text, out value))
				return false;
			if (NumberText.HasMoreDigits(value, CoinDigits))
				return false;

			decimal coins = Money.DoNotShowCoins ? value : value * 100;
			if (coins > long.MaxValue || coins < long.MinValue)
				return false;

			money = new Money((long)coins);
			return true;
		}

		public static string Format(Money money)
		{
			return money.ToString();
		}
	}
}
