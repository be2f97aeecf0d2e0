using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Запрос, передаваемый в центральную базу.
	/// </summary>
	[Serializable]
	public class BackRequest : RequestBase
	{
		public BackRequest(int sareaID, int systemID, int requestID)
			: base(sareaID, systemID, requestID)
		{
		}
	}
}
