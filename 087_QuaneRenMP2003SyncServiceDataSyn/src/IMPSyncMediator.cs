/*
 * Contract for a remote mediator through which a client registers and opens a session. Through it
 * the client also reports and confirms status, pings with hashtable data, and asks for the server
 * session GUID and whether sync is running.
 */
using System;
using System.Collections;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Удаленный посредник сервера синхронизации: регистрация клиента, сеанс и его статус
	/// </summary>
	public interface IMPSyncMediator
	{
		void RegClient(string clientID, Hashtable clientInfo);
		void UnRegClient();
		MPSyncStatus StartSession();
		bool IsClientRegistered(string clientID, string sareaID, string clientHost);
		void SetClientStatus(string statusText);
		Hashtable Ping(Hashtable clientInfo);
		MPSyncStatus GetSyncStatus();
		void ConfirmStatus(MPSyncStatus statusToConfirm);
		bool IsStatusConfirmed();
		Guid GetServerSessionID();
		bool IsSyncRun();
	}
}
