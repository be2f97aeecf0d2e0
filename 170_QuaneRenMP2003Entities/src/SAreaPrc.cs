using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Связь торговой точки с уровнем цен.
	/// </summary>
	[Serializable]
	public class SAreaPrc
	{
		public SAreaPrc(int sareaID, int prcLevelID)
		{
			SAreaID = sareaID;
			PrcLevelID = prcLevelID;
		}

		public int SAreaID { get; private set; }

		public int PrcLevelID { get; private set; }
	}
}
