/*
 * Rereads the bonus offer list from the gate after the BONUSOFFER table changes, keeping the
 * deleted or active kind of the list's first entry.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public static partial class ModificationManager
	{
		/// <summary>Бонусные акции изменены (BONUSOFFER): список перечитывается с тем же видом записей.</summary>
		public static bool UpdateList(List<BonusOffer> bonusOffers)
		{
			// A null list or an unchanged table leaves the list as it is.
			if (bonusOffers == null || !IsTableModified("BONUSOFFER"))
				return false;
			// An empty list is reread as active offers.
			Replace(bonusOffers, new BonusOfferGate().GetBonusOfferObjects(bonusOffers.Count > 0 && bonusOffers[0].IsDeleted));
			return true;
		}
	}
}
