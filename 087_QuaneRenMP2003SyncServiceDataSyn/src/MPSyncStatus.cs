using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Статус клиента на сервере синхронизации. Синонимы имеют одно значение:
	/// Confirm (сервер разрешил сеанс) - это Ready и UpdateRequest клиента,
	/// Stopping - ServerStopping, Suspend - Wait.
	/// </summary>
	[Serializable]
	public enum MPSyncStatus
	{
		Start = 0,
		Wait = 1,
		Suspend = Wait,
		Confirm = 2,
		Ready = Confirm,
		UpdateRequest = Confirm,
		Process = 3,
		ReadyForDataChange = 4,
		WriteReceived = 5,
		WriteCompleted = 6,
		ReadCompleted = 7,
		SessionClosing = 8,
		Stopping = 9,
		ServerStopping = Stopping,
		Abort = 10,
		Error = 11,
	}
}
