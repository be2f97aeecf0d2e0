/*
 * A tax with a fixed id, plus a settable group id, rate and name.
 */
using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Налог, входящий в налоговую группу.
	/// </summary>
	[Serializable]
	public class Tax
	{
		public Tax(int taxID)
		{
			TaxID = taxID;
		}

		public int TaxID { get; private set; }

		public int TaxGroupID { get; set; }

		public Percent TaxRate { get; set; }

		public string TaxName { get; set; }
	}
}
