using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Анкета, сохраняемая в локальной базе для передачи в указанную систему.
	/// </summary>
	[Serializable]
	public class LocalClientFormResult : ClientFormResult
	{
		public LocalClientFormResult(int sareaID, int systemID, int clientFormResultID)
			: base(sareaID, systemID, clientFormResultID)
		{
		}

		public int TargetSystem { get; set; }
	}
}
