/*
 * Contract for a synchronization server that can be started, stopped, suspended and resumed. It
 * accepts commands as hashtables and raises InfoChanged.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Сервер синхронизации: запуск, останов, приостановка и команды
	/// </summary>
	public interface IMPDataSync
	{
		event InfoChangedEventHandler InfoChanged;

		void Start(Hashtable param, SyncStartType startType);
		void Stop();
		void PostCommand(Hashtable cmdParam);
		bool Suspend();
		void Resume(SyncStartType startType);

		bool IsRunning { get; }
		bool IsSuspended { get; }
	}
}
