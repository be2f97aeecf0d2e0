/*
 * Ties the shared discount-table gate to SALEOFFER and the SaleOfferForm permission; the list
 * method passes null as the second argument of GetObjects.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>Скидки продаж (SALEOFFER).</summary>
	public class SaleOfferGate : DiscountTableGate<SaleOffer>
	{
		public SaleOfferGate() : base("SALEOFFER", true, PermissionObject.SaleOfferForm) { }

		public List<SaleOffer> GetSaleOfferObjects(bool deleted)
		{
			return GetObjects(deleted, null);
		}
	}
}
