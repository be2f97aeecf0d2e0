using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Обработчик сообщения службы синхронизации о выполненном действии
	/// </summary>
	public delegate void SyncActionEventHandler(object sender, SyncActionEventArgs args);
}
