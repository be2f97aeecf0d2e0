using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Торговая точка (запись таблицы SAREA). Уровень цен догружается через ISAreaLoader.
	/// </summary>
	[Serializable]
	public class SArea
	{
		[NonSerialized]
		private ISAreaLoader sareaLoader;
		private PrcLevel priceLevel;

		public SArea(ISAreaLoader sareaLoader, int sareaID, int prcLevelID)
		{
			this.sareaLoader = sareaLoader;
			SAreaID = sareaID;
			PrcLevelID = prcLevelID;
		}

		public int SAreaID { get; private set; }

		public int PrcLevelID { get; private set; }

		public int CashProfileID { get; set; }

		public int FirmID { get; set; }

		public string SAreaName { get; set; }

		public int? CurrencyID { get; set; }

		public bool AskPINCode { get; set; }

		/// <summary>
		/// Уровень цен торговой точки; null, если его нет в базе.
		/// </summary>
		public PrcLevel PriceLevel
		{
			get
			{
				if (priceLevel == null && sareaLoader != null)
				{
					priceLevel = sareaLoader.GetPiceLevel(this);
				}
				return priceLevel;
			}
		}
	}
}
