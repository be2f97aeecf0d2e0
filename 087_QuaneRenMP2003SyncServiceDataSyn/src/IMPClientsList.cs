using System;
using System.Collections;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Список клиентов сервера синхронизации: ClientKey => MPClientsInfo
	/// </summary>
	public interface IMPClientsList
	{
		event InfoChangedEventHandler InfoChanged;

		Hashtable ClientsList { get; }
		int NumClients { get; }
	}
}
