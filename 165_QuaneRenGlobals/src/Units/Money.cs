using System;
using System.Globalization;

namespace QuaneRen.Globals.Units
{
	/// <summary>
	/// Денежная сумма. Хранится целым числом минимальных денежных единиц (копеек);
	/// при DoNotShowCoins минимальная единица - целый рубль.
	/// Все вычисления округляют до минимальной единицы по правилам арифметики (половина - от нуля).
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(MoneyConverter))]
	public struct Money : IComparable
	{
		private long amount;

		#region Constructors
		/// <summary>
		/// Сумма в копейках.
		/// </summary>
		public Money(long amount)
		{
			this.amount = amount;
		}

		/// <summary>
		/// Сумма в копейках; дробная часть копейки округляется.
		/// </summary>
		public Money(decimal amount)
		{
			this.amount = RoundToLong(amount);
		}
		#endregion

		#region Static settings
		/// <summary>
		/// Национальная валюта без разменной монеты: суммы показываются без дробной части.
		/// Берётся из региональных настроек (число знаков денежного формата).
		/// </summary>
		public static bool DoNotShowCoins
		{
			get { return NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits == 0; }
		}

		/// <summary>
		/// Сумма минимальной монеты (банкноты) в минимальных денежных единицах (копейках):
		/// RoundSumma / 100 - минимальная банкнота в единицах валюты. Отдельного округления
		/// наличных нет, поэтому это одна копейка.
		/// </summary>
		public static decimal RoundSumma
		{
			get { return 1m; }
		}

		/// <summary>
		/// Название (обозначение) национальной валюты из региональных настроек.
		/// </summary>
		public static string CurrencyName
		{
			get { return NumberFormatInfo.CurrentInfo.CurrencySymbol; }
		}

		/// <summary>
		/// Число знаков после запятой в записи суммы.
		/// </summary>
		private static int CoinDigits
		{
			get { return DoNotShowCoins ? 0 : 2; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// Сумма в копейках. Сумма, не помещающаяся в int, даёт OverflowException.
		/// </summary>
		public int Amount
		{
			get { return checked((int)amount); }
		}

		/// <summary>
		/// Сумма в копейках как decimal.
		/// </summary>
		public decimal DecimalAmount
		{
			get { return amount; }
		}

		/// <summary>
		/// Сумма в рублях (в единицах валюты).
		/// </summary>
		private decimal Value
		{
			get { return DoNotShowCoins ? (decimal)amount : (decimal)amount / 100; }
		}
		#endregion

		#region Methods
		private static long RoundToLong(decimal value)
		{
			return (long)Math.Round(value, 0, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Округляет значение до числа, кратного minMoney (половина - от нуля).
		/// При minMoney не больше нуля значение возвращается как есть.
		/// </summary>
		public static decimal RoundDecimal(decimal value, decimal minMoney)
		{
			if (minMoney <= 0)
				return value;
			return Math.Round(value / minMoney, 0, MidpointRounding.AwayFromZero) * minMoney;
		}

		/// <summary>
		/// Округляет сумму до заданного числа знаков после запятой в единицах валюты
		/// (2 - до копеек, 1 - до десяти копеек, 0 - до рублей, -1 - до десятков рублей).
		/// </summary>
		public void Round(int digits)
		{
			int drop = CoinDigits - digits;
			if (drop <= 0)
				return;
			decimal step = 1;
			for (int i = 0; i < drop; i++)
				step *= 10;
			amount = (long)RoundDecimal(amount, step);
		}

		/// <summary>
		/// Налог, входящий в сумму, по ставке rate: сумма * ставка / (100% + ставка).
		/// </summary>
		public Money GetInTax(Percent rate)
		{
			return new Money((decimal)amount * rate.Amount / (Percent.Hundred + rate.Amount));
		}

		/// <summary>
		/// Процент от суммы, округлённый до копейки.
		/// </summary>
		private Money PercentOf(Percent rate)
		{
			return new Money((decimal)amount * rate.Amount / Percent.Hundred);
		}

		public int CompareTo(object obj)
		{
			if (!(obj is Money))
				throw new ArgumentException("Object is not a Money", "obj");
			return amount.CompareTo(((Money)obj).amount);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Money))
				return false;
			return amount == ((Money)obj).amount;
		}

		public override int GetHashCode()
		{
			return amount.GetHashCode();
		}

		/// <summary>
		/// Сумма в единицах валюты, с копейками, если они показываются.
		/// </summary>
		public override string ToString()
		{
			return Value.ToString("F" + CoinDigits);
		}

		/// <summary>
		/// Сумма в заданном формате.
		/// "S" - формат хранения: целое число копеек без разделителей (его читает обратно decimal.Parse
		/// и конструктор Money(decimal)). Прочие форматы ("C", "N2", "0.00"...) применяются к сумме в
		/// единицах валюты; стандартный формат без точности получает число знаков копеек.
		/// </summary>
		public string ToString(string format)
		{
			if (format == "S" || format == "s")
				return amount.ToString(CultureInfo.InvariantCulture);
			if (format != null && format.Length == 1 && "CcNnFf".IndexOf(format[0]) >= 0)
				format = format + CoinDigits;
			return Value.ToString(format);
		}
		#endregion

		#region Operators
		public static Money operator +(Money a, Money b)
		{
			return new Money(a.amount + b.amount);
		}

		public static Money operator -(Money a, Money b)
		{
			return new Money(a.amount - b.amount);
		}

		/// <summary>
		/// Сумма, умноженная на целое число (цена на число штук).
		/// </summary>
		public static Money operator *(Money a, int count)
		{
			return new Money(a.amount * count);
		}

		/// <summary>
		/// Сумма с начисленным на неё налогом по ставке rate.
		/// </summary>
		public static Money operator +(Money a, Percent rate)
		{
			return a + a.PercentOf(rate);
		}

		/// <summary>
		/// Сумма за вычетом процента от неё (скидка): процент округляется до копейки.
		/// </summary>
		public static Money operator -(Money a, Percent rate)
		{
			return a - a.PercentOf(rate);
		}

		/// <summary>
		/// Доля одной суммы в другой как весовое (дробное) количество с точностью до тысячных.
		/// </summary>
		public static Quantity operator /(Money a, Money b)
		{
			return new Quantity((decimal)a.amount / b.amount, default(Quantity.QuantityTypes));
		}

		public static bool operator ==(Money a, Money b)
		{
			return a.amount == b.amount;
		}

		public static bool operator !=(Money a, Money b)
		{
			return a.amount != b.amount;
		}

		public static bool operator <(Money a, Money b)
		{
			return a.amount < b.amount;
		}

		public static bool operator >(Money a, Money b)
		{
			return a.amount > b.amount;
		}

		public static bool operator <=(Money a, Money b)
		{
			return a.amount <= b.amount;
		}

		public static bool operator >=(Money a, Money b)
		{
			return a.amount >= b.amount;
		}
		#endregion
	}
}
