/*
 * Defines BonusOffer as a DiscountObject that reports itself as a bonus and offers the bonus value
 * types. BonusOfferGate binds the shared DiscountTableGate logic to the BONUSOFFER table and the
 * BonusOfferForm permission.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>Бонусная акция (BONUSOFFER): начисление бонусов, как у бонусов клиентов.</summary>
	[Serializable]
	public class BonusOffer : DiscountObject
	{
		public BonusOffer() { }
		/// <summary>
		/// Copies through the base copy constructor; BonusOffer adds no fields of its own.
		/// </summary>
		public BonusOffer(BonusOffer source) : base(source) { }
		protected override bool IsBonus { get { return true; } }
		public override DiscValueTypeInfo[] ValueTypes { get { return BonusValueTypes; } }
	}
}

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>Бонусные акции (BONUSOFFER).</summary>
	public class BonusOfferGate : DiscountTableGate<BonusOffer>
	{
		public BonusOfferGate() : base("BONUSOFFER", false, PermissionObject.BonusOfferForm) { }

		public List<BonusOffer> GetBonusOfferObjects(bool deleted)
		{
			return GetObjects(deleted, null);
		}
	}
}
