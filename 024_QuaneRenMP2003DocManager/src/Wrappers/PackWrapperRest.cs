/*
 * Pairs a pack wrapper with a settable remaining quantity.
 */
using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.DocManager.Wrappers
{
	internal class PackWrapperRest : PackWrapper
	{
		private Quantity restQuantity;

		public PackWrapperRest(Pack pack)
			: base(pack)
		{
			// The rest starts at zero, in the pack's own unit type and quantity mask.
			this.restQuantity=new Quantity(0, pack.PackDType, pack.QuantMask);
		}

		public Quantity RestQuantity{get{return restQuantity;} set{restQuantity=value;}}
	}
}
