/*
 * Serializable price row for one pack at one price level. The two keys are fixed, while the tariff
 * scheme, the prices and the PrcLevel object can be set; PackExtMinPrice is a nullable Money,
 * unlike the other prices.
 */
using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Цена упаковки на уровне цен (запись таблицы PACKPRC).
	/// </summary>
	[Serializable]
	public class PackPrc
	{
		public PackPrc(int packID, int prcLevelID)
		{
			PackID = packID;
			PrcLevelID = prcLevelID;
		}

		public int PackID { get; private set; }

		public int PrcLevelID { get; private set; }

		public int? TrfSchemeID { get; set; }

		public Money PackPrice { get; set; }

		public Money PackMinPrice { get; set; }

		public Money PackBonusMinPrice { get; set; }

		public Money? PackExtMinPrice { get; set; }

		public PrcLevel PriceLevel { get; set; }
	}
}
