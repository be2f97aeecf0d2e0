using System;

namespace QuaneRen.MP2003.Documents
{
	/// <summary>
	/// Состояние задания терминалу (TASK.TASKSTATUS).
	/// </summary>
	public enum TaskStatus
	{
		/// <summary>Новое, не выполнено</summary>
		New = 0,
		Opened = New,
		/// <summary>Выполнено на терминале</summary>
		Finished = 1,
		Done = Finished,
		Completed = Finished,
		/// <summary>Результат перенесён в документ</summary>
		Imported = 2,
		/// <summary>Закрыто</summary>
		Closed = 3,
		/// <summary>Удалено</summary>
		Deleted = 4,
	}
}
