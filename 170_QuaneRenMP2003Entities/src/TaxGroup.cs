/*
 * A tax group with a fixed id, a rate, a type and a name, and the taxes that belong to it.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Налоговая группа и входящие в нее налоги.
	/// </summary>
	[Serializable]
	public class TaxGroup
	{
		private List<Tax> taxes = new List<Tax>();

		public TaxGroup(int taxGroupID)
		{
			TaxGroupID = taxGroupID;
		}

		public int TaxGroupID { get; private set; }

		public Percent TaxGroupRate { get; set; }

		public int TaxGroupType { get; set; }

		public string TaxGroupName { get; set; }

		public Tax[] Taxes
		{
			// Returns a new array on each read, so changing the result does not change the group's
			// list.
			get { return taxes.ToArray(); }
		}

		public void AddTaxes(IEnumerable<Tax> newTaxes)
		{
			// Appends in the given order without checking for duplicates. A null argument makes
			// List.AddRange throw.
			taxes.AddRange(newTaxes);
		}
	}
}
