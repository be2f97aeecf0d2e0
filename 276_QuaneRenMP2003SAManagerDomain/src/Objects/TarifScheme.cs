/*
 * Holds a tariff scheme: its name, its billing period in minutes, and which tariff time applies on
 * which weekday. Items are immutable pairs of a day number and a tariff time id, so editing means
 * replacing items in the list. The copy constructor rebuilds each item from its two values.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Тарифная схема (TRFSCHEME): название, период тарификации в минутах и тарифные времена по дням
	/// недели (TRFSCHEMEITEM).
	/// </summary>
	[Serializable]
	public class TarifScheme
	{
		/// <summary>Дни недели: 1 — понедельник ... 7 — воскресенье.</summary>
		public static readonly string[] DayNames = { "Пн", "Вт", "Ср", "Чт", "Пт", "Сб", "Вс" };

		private int id;
		private string name;
		private int period;
		private bool isDeleted;
		private List<TarifSchemeItem> items = new List<TarifSchemeItem>();

		public TarifScheme()
		{
		}

		public TarifScheme(TarifScheme scheme)
		{
			id = scheme.id;
			name = scheme.name;
			period = scheme.period;
			isDeleted = scheme.isDeleted;
			foreach (TarifSchemeItem item in scheme.items)
				items.Add(new TarifSchemeItem(item.Day, item.TarifTimeId));
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public int Period { get { return period; } set { period = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }
		public List<TarifSchemeItem> Items { get { return items; } }

		/// <summary>Дни схемы по порядку (для списка).</summary>
		public string DaysDescription
		{
			get
			{
				StringBuilder text = new StringBuilder();
				for (int day = 1; day <= DayNames.Length; day++)
				{
					// Days are checked from 1 to 7, so the text follows weekday order whatever the
					// list order. A day with several items appears once, and days outside 1 to 7
					// are never shown; items on days 3, 1 and 3 give "Пн, Ср".
					if (items.Exists(delegate(TarifSchemeItem i) { return i.Day == day; }))
					{
						if (text.Length > 0)
							text.Append(", ");
						text.Append(DayNames[day - 1]);
					}
				}
				return text.ToString();
			}
		}

		public override bool Equals(object obj)
		{
			TarifScheme other = obj as TarifScheme;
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

	/// <summary>Тарифное время дня недели в схеме.</summary>
	[Serializable]
	public class TarifSchemeItem
	{
		/// <summary>
		/// Expected in 1 to 7, with 1 as Monday, so that it matches DayNames.
		/// </summary>
		private readonly int day;
		private readonly int tarifTimeId;

		public TarifSchemeItem(int day, int tarifTimeId)
		{
			this.day = day;
			this.tarifTimeId = tarifTimeId;
		}

		public int Day { get { return day; } }
		public int TarifTimeId { get { return tarifTimeId; } }
	}
}
