/*
 * Serializable loyalty club settings: ID, name, currency, the account type IDs for accumulation
 * and bonuses, and whether a PIN is asked.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Клуб лояльности.
	/// </summary>
	[Serializable]
	public class LoyaltyClub
	{
		public int LoyaltyClubID { get; set; }

		public string LoyaltyClubName { get; set; }

		public int CurrencyID { get; set; }

		public int AccumAccountTypeID { get; set; }

		public int BonusAccountTypeID { get; set; }

		public bool AskPINCode { get; set; }
	}
}
