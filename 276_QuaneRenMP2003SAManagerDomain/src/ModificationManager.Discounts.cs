/*
 * Refreshes caller-owned discount, offer and bonus lists in place when their table is reported
 * modified. Each overload takes the record kind from the first element: deleted or active, with an
 * empty list counting as active. It then asks its gate for a fresh list, and Replace swaps the
 * contents.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public static partial class ModificationManager
	{
		/// <summary>Скидки клиентов изменены (DISC): список перечитывается с тем же видом записей.</summary>
		public static bool UpdateList(List<Disc> discs)
		{
			if (discs == null || !IsTableModified("DISC"))
				return false;
			Replace(discs, new DiscGate().GetDiscObjects(discs.Count > 0 && discs[0].IsDeleted, null));
			return true;
		}

		/// <summary>Акции изменены (DISCOFFER).</summary>
		public static bool UpdateList(List<DiscOffer> discOffers)
		{
			if (discOffers == null || !IsTableModified("DISCOFFER"))
				return false;
			Replace(discOffers, new DiscOfferGate().GetDiscOfferObjects(discOffers.Count > 0 && discOffers[0].IsDeleted, null));
			return true;
		}

		/// <summary>Бонусы изменены (BONUS).</summary>
		public static bool UpdateList(List<Bonus> bonuses)
		{
			if (bonuses == null || !IsTableModified("BONUS"))
				return false;
			Replace(bonuses, new BonusGate().GetBonusObjects(bonuses.Count > 0 && bonuses[0].IsDeleted));
			return true;
		}

		/// <summary>
		/// Clears and refills the same list object instead of assigning a new one, so every holder
		/// of the reference sees the reread records. AddRange throws if actual is null.
		/// </summary>
		private static void Replace<T>(List<T> list, List<T> actual)
		{
			list.Clear();
			list.AddRange(actual);
		}
	}
}
