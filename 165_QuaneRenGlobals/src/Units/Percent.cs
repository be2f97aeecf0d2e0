using System;

namespace QuaneRen.Globals.Units
{
	/// <summary>
	/// Процент. Хранится в сотых долях процента: 2000 - это 20%, 10000 - 100%.
	/// </summary>
	[Serializable]
	public struct Percent
	{
		/// <summary>
		/// 100% в сотых долях процента.
		/// </summary>
		internal const uint Hundred = 10000;

		private uint amount;

		/// <summary>
		/// Процент в сотых долях процента.
		/// </summary>
		public Percent(uint amount)
		{
			this.amount = amount;
		}

		/// <summary>
		/// Процент в сотых долях процента.
		/// </summary>
		public uint Amount
		{
			get { return amount; }
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Percent))
				return false;
			return amount == ((Percent)obj).amount;
		}

		public override int GetHashCode()
		{
			return amount.GetHashCode();
		}

		/// <summary>
		/// Процент в натуральных единицах без лишних нулей ("10", "12,5" - по текущей культуре),
		/// так что decimal.Parse читает его обратно.
		/// </summary>
		public override string ToString()
		{
			return ((decimal)amount / 100).ToString("0.##");
		}

		/// <summary>
		/// Сложение процентов (скидка поверх скидки).
		/// </summary>
		public static Percent operator +(Percent a, Percent b)
		{
			return new Percent(checked(a.amount + b.amount));
		}

		public static bool operator ==(Percent a, Percent b)
		{
			return a.amount == b.amount;
		}

		public static bool operator !=(Percent a, Percent b)
		{
			return a.amount != b.amount;
		}
	}
}
