using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Запрос, сохраняемый в локальной базе для передачи в указанную систему.
	/// </summary>
	[Serializable]
	public class LocalRequest : RequestBase
	{
		public LocalRequest(int sareaID, int systemID, int requestID)
			: base(sareaID, systemID, requestID)
		{
		}

		public int TargetSystem { get; set; }
	}
}
