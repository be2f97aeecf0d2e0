using System;

namespace QuaneRen.MP2003.Documents
{
	/// <summary>
	/// Состояние обмена заданием с терминалом сбора данных (TASKTRANSLOG.SYNCSTATUS).
	/// </summary>
	public enum PDTSyncStatus
	{
		/// <summary>Ещё не отдано терминалу</summary>
		NotSent = 0,
		/// <summary>Отдано терминалу</summary>
		Sent = 1,
		/// <summary>Результат получен с терминала</summary>
		Received = 2,
		/// <summary>Результат перенесён в документ</summary>
		Imported = 3,
	}
}
