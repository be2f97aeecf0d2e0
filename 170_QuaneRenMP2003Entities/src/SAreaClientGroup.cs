using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Скидка и бонус группы клиентов, заданные для одной торговой точки.
	/// </summary>
	[Serializable]
	public class SAreaClientGroup : ClientGroup
	{
		public SAreaClientGroup(int sareaID, int clientGroupID, int? discID, int? bonusID,
			IClientGroupLoader clientGroupLoader)
			: base(clientGroupID, discID, bonusID, clientGroupLoader)
		{
			SAreaID = sareaID;
		}

		public int SAreaID { get; private set; }
	}
}
