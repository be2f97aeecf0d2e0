/*
 * Serializable discount record with a fixed ID; name, value, condition, time and date are free
 * strings, plus a manual-input flag.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Скидка, назначаемая группе клиентов.
	/// </summary>
	[Serializable]
	public class Disc
	{
		public Disc(int discID)
		{
			DiscID = discID;
		}

		public int DiscID { get; private set; }

		public string DiscName { get; set; }

		public string DiscVal { get; set; }

		public string DiscCond { get; set; }

		public string DiscTime { get; set; }

		public string DiscDate { get; set; }

		public bool DiscManualInp { get; set; }
	}
}
