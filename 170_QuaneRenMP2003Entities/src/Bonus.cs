/*
 * Serializable bonus record whose ID is fixed by the constructor; name, value, condition, time and
 * date are free strings set by callers.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Бонус (начисление), назначаемый группе клиентов.
	/// </summary>
	[Serializable]
	public class Bonus
	{
		public Bonus(int bonusID)
		{
			BonusID = bonusID;
		}

		public int BonusID { get; private set; }

		public string BonusName { get; set; }

		public string BonusVal { get; set; }

		public string BonusCond { get; set; }

		public string BonusTime { get; set; }

		public string BonusDate { get; set; }
	}
}
