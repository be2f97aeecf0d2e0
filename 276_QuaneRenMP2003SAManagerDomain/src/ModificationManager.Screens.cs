/*
 * Refreshes the screen reference lists the same way as the discount lists. A null list or an
 * unmodified table returns false and leaves the list untouched. Otherwise the gate rereads records
 * of the kind shown by the first element, and Replace swaps them into the caller's list object.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Списки окон тарифов, схем оплаты, клубов лояльности, скидок продаж и сервиса сообщений: изменённый
	/// справочник перечитывается с тем же видом записей (удалённые или действующие, как первая запись
	/// списка; пустой — действующие). true, если список изменился.
	/// </summary>
	public static partial class ModificationManager
	{
		public static bool UpdateList(List<TarifTime> items)
		{
			if (items == null || !IsTableModified("TRFTIME"))
				return false;
			// Example: a list holding two deleted tariff windows is reread with deleted records.
			// An empty list is reread with active ones, because the Count > 0 check guards the
			// index.
			Replace(items, new TarifTimeGate().GetTarifTimeObjects(items.Count > 0 && items[0].IsDeleted));
			return true;
		}

		public static bool UpdateList(List<TarifScheme> items)
		{
			if (items == null || !IsTableModified("TRFSCHEME"))
				return false;
			Replace(items, new TarifSchemeGate().GetTarifSchemeObjects(items.Count > 0 && items[0].IsDeleted));
			return true;
		}

		public static bool UpdateList(List<PaymentScheme> items)
		{
			if (items == null || !IsTableModified("PAYMENTSCHEME"))
				return false;
			Replace(items, new PaymentSchemeGate().GetPaymentSchemeObjects(items.Count > 0 && items[0].IsDeleted));
			return true;
		}

		public static bool UpdateList(List<LoyaltyClub> items)
		{
			if (items == null || !IsTableModified("LOYALTYCLUB"))
				return false;
			Replace(items, new LoyaltyClubGate().GetLoyaltyClubObjects(items.Count > 0 && items[0].IsDeleted));
			return true;
		}

		public static bool UpdateList(List<SaleOffer> items)
		{
			if (items == null || !IsTableModified("SALEOFFER"))
				return false;
			Replace(items, new SaleOfferGate().GetSaleOfferObjects(items.Count > 0 && items[0].IsDeleted));
			return true;
		}

		public static bool UpdateList(List<MsgSubCond> items)
		{
			if (items == null || !IsTableModified("MSGSUBCOND"))
				return false;
			Replace(items, new MsgSubCondGate().GetMsgSubCondObjects(items.Count > 0 && items[0].IsDeleted));
			return true;
		}

		public static bool UpdateList(List<MsgSub> items)
		{
			// Rereads when either MSGSUB or MSGSUBCOND is modified. The || short-circuits, so
			// MSGSUBCOND is checked only when MSGSUB reports no change, and a change to conditions
			// alone still refreshes the subscriptions.
			if (items == null || !(IsTableModified("MSGSUB") || IsTableModified("MSGSUBCOND")))
				return false;
			Replace(items, new MsgSubGate().GetMsgSubObjects(items.Count > 0 && items[0].IsDeleted));
			return true;
		}
	}
}
