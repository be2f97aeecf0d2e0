using System;

namespace QuaneRen.MP2003.Documents
{
	/// <summary>
	/// Состояние документа (LOCALDOC.DOCSTATUS).
	/// </summary>
	public enum DocumentState
	{
		/// <summary>Открыт, редактируется</summary>
		Opened = 0,
		/// <summary>Закрыт (проведён)</summary>
		Closed = 1,
		/// <summary>Передан в центр</summary>
		Transfered = 2,
	}
}
