using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Фирма (юридическое лицо торговой точки).
	/// </summary>
	[Serializable]
	public class Firm
	{
		public int FirmID { get; set; }

		public string FirmName { get; set; }

		public int? CurrencyID { get; set; }

		public int? LoyaltyClubID { get; set; }

		public bool AskPINCode { get; set; }
	}
}
