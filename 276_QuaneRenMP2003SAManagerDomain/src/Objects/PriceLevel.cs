/*
 * Holds a price level's id and name for selection lists; it is shown by name and, with no equality
 * override, compared by reference.
 */
using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Уровень цен (PRCLEVEL).
	/// </summary>
	[Serializable]
	public class PriceLevel
	{
		private int id;
		private string name;

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }

		public override string ToString()
		{
			return name;
		}
	}
}
