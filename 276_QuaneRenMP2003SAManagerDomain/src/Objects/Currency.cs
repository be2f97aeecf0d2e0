/*
 * Holds one currency record with its rate. Copies serve edit windows, and equality and hashing use
 * only Id, so a currency picked from a reloaded list still matches; ToString gives the name for
 * list display.
 */
using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Валюта (CURRENCY): код, название, курс.
	/// </summary>
	[Serializable]
	public class Currency
	{
		private int id;
		private string name;
		/// <summary>
		/// The rate is stored as given; nothing here checks it for zero or sign.
		/// </summary>
		private decimal rate;
		private bool isDeleted;

		public Currency()
		{
		}

		public Currency(Currency currency)
		{
			id = currency.id;
			name = currency.name;
			rate = currency.rate;
			isDeleted = currency.isDeleted;
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public decimal Rate { get { return rate; } set { rate = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }

		/// <summary>Равны валюты с одним кодом (выбор в списках).</summary>
		public override bool Equals(object obj)
		{
			Currency other = obj as Currency;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
