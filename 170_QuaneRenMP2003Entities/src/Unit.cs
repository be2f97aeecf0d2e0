/*
 * A unit of measure with a fixed id and settable short and full names.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Единица измерения.
	/// </summary>
	[Serializable]
	public class Unit
	{
		public Unit(int unitID)
		{
			UnitID = unitID;
		}

		public int UnitID { get; private set; }

		public string UnitName { get; set; }

		public string UnitFullName { get; set; }
	}
}
