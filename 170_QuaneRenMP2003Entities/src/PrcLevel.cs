using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Уровень цен и торговые точки, которые по нему работают.
	/// </summary>
	[Serializable]
	public class PrcLevel
	{
		private List<SAreaPrc> sareaPrcList = new List<SAreaPrc>();

		public PrcLevel(int prcLevelID)
		{
			PrcLevelID = prcLevelID;
		}

		public int PrcLevelID { get; private set; }

		public string PrcLevelName { get; set; }

		public int? PrcLevelKey { get; set; }

		public SAreaPrc[] SAreaPrcList
		{
			get { return sareaPrcList.ToArray(); }
		}

		/// <summary>
		/// Заменяет список торговых точек уровня цен.
		/// </summary>
		public void ReplaceSAreaPrcList(IEnumerable<SAreaPrc> list)
		{
			sareaPrcList = new List<SAreaPrc>(list);
		}
	}
}
