/*
 * Runs the server side of account synchronisation as a single shared instance. Start launches a
 * pool of worker threads that share one action queue, plus a client-activity thread and an
 * account-processing thread, and Stop shuts them all down. Remote clients register by system ID
 * and get a token. For each exchange a client calls StartSession to be granted a sync slot or told
 * to wait, then calls WriteAccount or ReadAccount, which wrap the request in an action, queue it
 * and block until a worker finishes it. Per-client state is guarded by clientInfoList.SyncObject,
 * and lifecycle state and queueing are guarded by startStopGuard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Runtime.Remoting;

using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Серверный сервис синхронизации счетов.
	/// </summary>
	internal sealed class ServerAccountSyncService : IAccountSyncService
	{
		private static ServerAccountSyncService service;

		/// <summary>
		/// Static lock shared by the instance getter and every lifecycle member, and by the enqueue
		/// step in ProcessAction.
		/// </summary>
		private static object startStopGuard = new object();
		private readonly object eventGuard = new object();

		private bool isServiceRegistered = false;
		/// <summary>
		/// Set by Stop and reset only by Start, so after a stop new calls keep failing until the
		/// next start. It is also read by write actions through checkTerminatedHandler.
		/// </summary>
		private bool isStopping = false;

		private CheckTerminatedHandler checkTerminatedHandler;

		private EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler;

		private RootAccountSyncServiceParam syncParam;

		private List<AccountSyncThread> poolList = new List<AccountSyncThread>();

		/// <summary>
		/// Placeholder only; Start replaces it with a queue built from the pool size.
		/// </summary>
		private ActionQueue<SyncAction> actionQueue = new ActionQueue<SyncAction>(0);
		private ClientInfoList clientInfoList = new ClientInfoList();

		private ClientActivityThread activityThread = new ClientActivityThread();

		private AccountProcessThread accountProcessThread = null;

		private ServerAccountSyncService()
		{
			// Write actions receive this delegate so they can see isStopping while they run.
			checkTerminatedHandler = new CheckTerminatedHandler(GetIsTerminated);

			accountProcessThread = new AccountProcessThread();
			// The process thread is created once and reused across restarts, and its events are
			// forwarded to ProcessingInfo subscribers through OnSendInfo.
			accountProcessThread.ProcessingInfo += new EventHandler<ProcessingInfoEventArgs>(OnSendInfo);
		}

		public event EventHandler<ProcessingInfoEventArgs> ProcessingInfo
		{
			add
			{
				// Custom accessors serialise subscription changes on eventGuard; OnSendInfo reads
				// the delegate without the lock.
				lock (eventGuard)
				{
					sendInfoEventHandler += value;
				}
			}
			remove
			{
				lock (eventGuard)
				{
					sendInfoEventHandler -= value;
				}
			}
		}

		public static ServerAccountSyncService Instance
		{
			get
			{
				// Creation happens under the same lock as Start and Stop, so concurrent first
				// calls get one instance.
				lock (startStopGuard)
				{
					if (service == null)
					{
						service = new ServerAccountSyncService();
					}
					return service;
				}
			}
		}

		public void Start(RootAccountSyncServiceParam syncParam)
		{
			lock (startStopGuard)
			{
				// IsRunning means at least one pool thread is running, not that Start was called.
				if (IsRunning)
				{
					throw new ProcessingException(CultureStrings.ServerAccountSyncServiceAlreadyRunning);
				}
				try
				{
					Log.Write(CultureStrings.ServerAccountSyncServiceStarting, Log.MessageType.Info, MP2003.Globals.MPLogInfoHolder.GetLogInfo(MP2003.Globals.LogEventCodes.ProcessingServer.AccountSyncServiceStart));
					// Cleared before the threads start, so calls arriving during startup are not
					// rejected as stopping.
					isStopping = false;
					this.syncParam = syncParam;

					//Регистрируем Remote-сервис
					RegisterRemoteService();

					//Запускаем все потоки по цепочке
					actionQueue = new ActionQueue<SyncAction>(syncParam.PoolSize);

					//Сброс списка
					clientInfoList.Clear();

					//Запуск
					for (int i = 0; i < syncParam.PoolSize; i++)
					{
						AccountSyncThread thr = new AccountSyncThread();
						poolList.Add(thr);
						thr.Start(actionQueue);
					}
					// The activity thread gets the same client list that the remote calls update.
					activityThread.Start(clientInfoList);

					accountProcessThread.Start(
						syncParam.RemoteDBParam,
						syncParam.RootSyncThreadsCount,
						syncParam.PacketSize,
						syncParam.RootSyncMaxPacketsCount,
						syncParam.ProcessingPeriod,
						syncParam.StorePeriod,
						syncParam.CleanerStartTime);

					Log.Write(CultureStrings.ServerAccountSyncServiceStarted, Log.MessageType.Info, MP2003.Globals.MPLogInfoHolder.GetLogInfo(MP2003.Globals.LogEventCodes.ProcessingServer.AccountSyncServiceStart));
				}
				catch(Exception e)
				{
					Log.Write(e, MP2003.Globals.MPLogInfoHolder.GetLogInfo(MP2003.Globals.LogEventCodes.ProcessingServer.AccountSyncServiceStart));
					// Stop returns at once if no pool thread has started yet, so a failure before
					// the loop only logs and rethrows.
					Stop();
					throw;
				}
			}
		}

		public void Stop()
		{
			lock (startStopGuard)
			{
				if (!IsRunning)
				{
					return;
				}
				
				Log.Write(CultureStrings.ServerAccountSyncServiceStopping, Log.MessageType.Info, MP2003.Globals.MPLogInfoHolder.GetLogInfo(MP2003.Globals.LogEventCodes.ProcessingServer.AccountSyncServiceStart));
				// Set before anything is stopped so that CheckIsStopping rejects new calls and
				// running write actions see termination through GetIsTerminated.
				isStopping = true;

				accountProcessThread.Stop();
				activityThread.Stop();
				foreach (AccountSyncThread thr in poolList)
				{
					// Stop requests are sent to every worker first and then awaited together, so
					// total wait is about the slowest worker, not the sum.
					thr.AsyncStop();
				}
				bool flag;
				do
				{
					// Polls once per second while holding startStopGuard, so Instance, IsRunning,
					// IsSuspended and ProcessAction block until every worker has ended.
					Thread.Sleep(1000);
					flag = true;
					foreach (AccountSyncThread thr in poolList)
					{
						if (thr.IsRunning)
						{
							flag = false;
							break;
						}
					}
				} while (!flag);
				poolList.Clear();

				// Runs after the workers are gone, so leftover items are never picked up. Each one
				// is failed instead, which wakes its waiting caller.
				ClearActionQueue();

				//Сброс списка
				clientInfoList.Clear();

				Log.Write(CultureStrings.ServerAccountSyncServiceStopped, Log.MessageType.Info, MP2003.Globals.MPLogInfoHolder.GetLogInfo(MP2003.Globals.LogEventCodes.ProcessingServer.AccountSyncServiceStart));
			}
		}

		public void Resume()
		{
			lock (startStopGuard)
			{
				CheckIsRunning();
				CheckIsStopping();

				foreach (AccountSyncThread thr in poolList)
				{
					thr.Resume();
				}
			}
		}

		public bool TrySuspend(int timeout)
		{
			// Cheap unlocked pre-check; the real wait for the lock is bounded by timeout in
			// milliseconds.
			if (!IsRunning || isStopping)
			{
				return false;
			}

			bool lockTaken = false;
			try
			{
				lockTaken = Monitor.TryEnter(startStopGuard, timeout);
				if (!lockTaken)
				{
					// Returns false rather than waiting when a Start, Stop or other locked call
					// holds the lock past the timeout.
					return false;
				}

				foreach (AccountSyncThread thr in poolList)
				{
					thr.AsyncSuspend();
				}

				bool flag;
				do
				{
					// Once the lock is taken, this waits for every worker to report suspended,
					// with no time limit.
					Thread.Sleep(1000);
					flag = true;
					foreach (AccountSyncThread thr in poolList)
					{
						if (!thr.IsSuspended)
						{
							flag = false;
							break;
						}
					}
				} while (!flag);
				return true;
			}
			finally
			{
				if (lockTaken)
				{
					// Released only when it was acquired, so a failed TryEnter never exits a lock
					// it does not own.
					Monitor.Exit(startStopGuard);
				}
			}
		}

		public SuspendedType IsSuspended
		{
			get
			{
				lock (startStopGuard)
				{
					// An empty pool, as before Start or after Stop, counts as fully suspended.
					if (poolList.Count == 0)
					{
						return SuspendedType.Suspended;
					}

					// flag1 stays true only if every worker is suspended, and flag2 becomes true
					// if any is. For example, with 3 workers and 1 suspended, the result is
					// Suspending.
					bool flag1 = true;
					bool flag2 = false;
					foreach (AccountSyncThread thr in poolList)
					{
						if (!thr.IsSuspended)
						{
							flag1 = false;
						}
						else
						{
							flag2 = true;
						}
					}
					if (flag1)
					{
						return SuspendedType.Suspended;
					}
					else if (flag2)
					{
						return SuspendedType.Suspending;
					}
					else
					{
						return SuspendedType.NotSuspended;
					}
				}
			}
		}

		public bool IsRunning
		{
			get
			{
				lock (startStopGuard)
				{
					foreach (AccountSyncThread thr in poolList)
					{
						if (thr.IsRunning)
						{
							return true;
						}
					}
					return false;
				}
			}
		}

		/// <summary>
		/// Выдает снимок информации о подключенных удаленных объектах
		/// Thread-safe
		/// </summary>
		public List<ProcessingSyncInfo> CreateClientsList()
		{
			return clientInfoList.CreateClientsList();
		}

		public void StartCycle(Guid regToken)
		{
			CheckIsRunning();
			CheckIsStopping();

			// Lookup and updates happen together under the list lock so the activity thread and
			// StartSession see a consistent entry.
			lock (clientInfoList.SyncObject)
			{
				ClientInfo client = clientInfoList.FindClient(regToken);
				if (client == null)
				{
					throw new ProcessingException(CultureStrings.ProcessingClientNotFound);
				}

				//Информация
				client.LastError = null;
				client.LastActivityTime = DateTime.Now;
				client.IsInCycle = true;
			}
		}

		public void EndCycle(Guid regToken)
		{
			CheckIsRunning();
			CheckIsStopping();

			lock (clientInfoList.SyncObject)
			{
				ClientInfo client = clientInfoList.FindClient(regToken);
				if (client == null)
				{
					throw new ProcessingException(CultureStrings.ProcessingClientNotFound);
				}

				//Информация
				client.LastError = null;
				client.LastActivityTime = DateTime.Now;
				client.IsInCycle = false;
			}
		}

		public Guid RegisterClient(Hashtable clientInfo)
		{
			CheckIsRunning();
			CheckIsStopping();

			// The token is generated before the lookup; it is only returned if no client with this
			// SystemID exists yet.
			ClientInfo newClient = new ClientInfo(Guid.NewGuid(), clientInfo);

			lock (clientInfoList.SyncObject)
			{
				//Ищем существующий объект с таким SystemID
				ClientInfo existClient = clientInfoList.FindClient(newClient.SystemID);
				if (existClient == null)
				{
					//Объект не зарегистрирован
					clientInfoList.Add(newClient);
					return newClient.RegToken;
				}

				//Повторная регистрация... ошибка или рестарт
				if (existClient.HostName != newClient.HostName)
				{
					// The same SystemID from a different host is rejected, so one system cannot
					// hold two registrations.
					throw new ProcessingException(String.Format(CultureStrings.SystemIDDoubling, newClient.SystemID));
				}

				//Как бы перезапуск на том же хосте - ничего страшного
				existClient.UpdateActivityTime();

				existClient.LastError = null;

				// A re-registration from the same host keeps the original token, so the client's
				// state and statistics carry over.
				return existClient.RegToken;
			}
		}

		public void UnregisterClient(Guid regToken)
		{
			// Unlike most operations, unregistering is silently ignored while the service is
			// stopped or stopping.
			if (!IsRunning || isStopping)
			{
				return;
			}

			clientInfoList.Remove(regToken);
		}

		public long GetAccountUpdateNum(Guid regToken)
		{
			CheckIsRunning();
			CheckIsStopping();

			// Looked up and updated without taking clientInfoList.SyncObject, unlike StartCycle
			// and StartSession.
			ClientInfo client = clientInfoList.FindClient(regToken);
			if (client == null)
			{
				throw new ProcessingException(CultureStrings.ProcessingClientNotFound);
			}

			//Информация
			client.UpdateActivityTime();
			client.LastError = null;

			return UpdateNumLoader.Instance.LoadUpdateNum(MP2003.Globals.SyncConst.Account.TableName);
		}

		public AccountSyncStatus StartSession(Guid regToken)
		{
			// Reports Error as a status instead of throwing when the service is not accepting
			// work.
			if (!IsRunning || isStopping)
			{
				return AccountSyncStatus.Error;
			}

			ClientInfo client = null;
			try
			{
				lock (clientInfoList.SyncObject)
				{
					client = clientInfoList.FindClient(regToken);
					if (client == null)
					{
						throw new ProcessingException(CultureStrings.ProcessingClientNotFound);
					}

					//Информация
					client.LastError = null;

					client.LastActivityTime = DateTime.Now;

					// IsSuspended takes startStopGuard while SyncObject is already held, so these
					// two locks are nested in this order here.
					if (IsSuspended == SuspendedType.Suspended)
					{
						client.SyncStatus = AccountSyncStatus.Wait;
						return AccountSyncStatus.Suspended;
					}

					client.SyncStatus = AccountSyncStatus.Wait;

					//Проверка наличия свободных потоков.
					//На синхронизации в данный момент t:
					// 1) Присутствует n потоков ожидания
					// 2) Синхронизируется с t - n - 1 клиентов
					int wCnt = 0;
					int sCnt = 0;
					foreach (DictionaryEntry entry in clientInfoList)
					{
						ClientInfo info = (ClientInfo)entry.Value;
						if (info.RegToken == regToken)
						{
							continue;
						}
						if (info.SyncStatus == AccountSyncStatus.Sync)
						{
							wCnt++;
						}
						if (
							client.LastSyncTime > info.LastSyncTime &&
							info.IsInCycle)
						{
							sCnt++;
						}
					}
					if (sCnt + wCnt >= syncParam.PoolSize)
					{
						return AccountSyncStatus.Wait;
					}
					// The slot is granted by marking the client Sync, and the next WriteAccount
					// checks this status.
					client.SyncStatus = AccountSyncStatus.Sync;
					return AccountSyncStatus.Sync;
				}
			}
			catch (Exception e)
			{
				if (client != null)
				{
					// The error is recorded on the client for CreateClientsList snapshots before
					// it is passed on to the caller.
					client.LastError = e;
				}
				throw;
			}
		}

		public void WriteAccount(Guid regToken, DataTable dirAccount, List<KeyValuePair<AccountDocSync, AccountTransSync[]>> accountDocList)
		{
			CheckIsRunning();
			CheckIsStopping();

			ClientInfo client = null;
			try
			{
				client = clientInfoList.FindClient(regToken);
				if (client == null)
				{
					throw new ProcessingException(CultureStrings.ProcessingClientNotFound);
				}

				//Состояние должно позволять выполнять операцию
				if (client.SyncStatus != AccountSyncStatus.Sync)
				{
					ProcessingException processing = new ProcessingException(CultureStrings.InvalidClientSyncStatus);
					client.UpdateActivityTime();
					client.LastError = processing;
					throw processing;
				}
				client.UpdateSyncTime();
				client.LastError = null;

				AccountWriteAction action = new AccountWriteAction(client.SystemID, dirAccount, accountDocList, checkTerminatedHandler);
				// Blocks until a pool worker runs the action, the wait times out, or Stop fails
				// the queued item.
				ProcessAction(action);

				client.UpdateSyncTime();

				//Обновление статистики
				client.SentPackets++;
				client.SyncStatus = AccountSyncStatus.Wait;
			}
			catch(Exception e)
			{
				if (client != null)
				{
					client.UpdateSyncTime();
					client.LastError = e;

					//Раз при записи произошла ошибка - снимаем монополию на синхронизацию со справочниками,
					//т.к., возможно, попросту произошла ошибка связи, которая теоретически может исправиться потом.
					client.SyncStatus = AccountSyncStatus.Wait;
				}
				throw;
			}
		}

		public DataTable ReadAccount(Guid regToken, long updateNumFrom, long updateNumTo)
		{
			CheckIsRunning();
			CheckIsStopping();

			ClientInfo client = null;
			try
			{
				// Unlike WriteAccount, reading does not require a granted Sync status, but it
				// still resets the status to Wait afterwards.
				client = clientInfoList.FindClient(regToken);
				if (client == null)
				{
					throw new ProcessingException(CultureStrings.ProcessingClientNotFound);
				}

				//Информация
				client.UpdateSyncTime();
				client.LastError = null;

				AccountReadAction action = new AccountReadAction(updateNumFrom, updateNumTo);
				ProcessAction(action);

				client.UpdateSyncTime();

				//Обновление статистики
				client.ReceivedPackets++;
				client.SyncStatus = AccountSyncStatus.Wait;

				//Для RemotingFormat.Binary
				DataTable result = action.Result;
				// The table is marked for binary serialisation before it goes back over remoting.
				result.RemotingFormat = SerializationFormat.Binary;
				return result;
			}
			catch (Exception e)
			{
				if (client != null)
				{
					client.UpdateSyncTime();
					client.LastError = e;

					//Раз при чтении произошла ошибка - снимаем монополию на синхронизацию со справочниками,
					//т.к., возможно, попросту произошла ошибка связи, которая теоретически может исправиться потом.
					client.SyncStatus = AccountSyncStatus.Wait;
				}
				throw;
			}
		}

		private void CheckIsRunning()
		{
			if (!IsRunning)
			{
				throw new ProcessingException(CultureStrings.ServerAccountSyncServiceNotRunning);
			}
		}

		private void CheckIsStopping()
		{
			if (isStopping)
			{
				throw new ProcessingException(CultureStrings.ServerAccountSyncServiceStopping);
			}
		}

		private bool GetIsTerminated()
		{
			return isStopping;
		}

		private void ProcessAction(SyncAction action)
		{
			AutoResetEvent notifier = new AutoResetEvent(false);
			ActionQueue<SyncAction>.ActionItem item = new ActionQueue<SyncAction>.ActionItem(action, notifier);

			// Checking isStopping and enqueuing under the lock Stop holds means an item is either
			// rejected here or is still in the queue when ClearActionQueue runs.
			lock (startStopGuard)
			{
				//Проверка состояния сервиса
				CheckIsStopping();

				actionQueue.Enqueue(item);
			}

			try
			{
				//Ожидание
				if (!notifier.WaitOne(Timeout.SyncActionWaitTimeout, true))
				{
					Log.Write(CultureStrings.SyncActionTimeout, Log.MessageType.Error, null);
					throw new TimeoutException(CultureStrings.SyncActionTimeout);
				}
				if (item.RuntimeException != null)
				{
					// A failure stored by the worker, or the stopping error set by
					// ClearActionQueue, is rethrown on the caller's thread.
					throw item.RuntimeException;
				}
			}
			finally
			{
				// Runs on success, timeout and error alike.
				item.CloseNotifier();
			}
		}

		private void ClearActionQueue()
		{
			while (true)
			{
				ActionQueue<SyncAction>.ActionItem item = actionQueue.Dequeue();
				// The cast to object makes this a reference null check that bypasses any ==
				// operator defined on the item type.
				if ((object)item == null)
				{
					break;
				}
				ProcessingException e = new ProcessingException(CultureStrings.ServerAccountSyncServiceStopping);
				item.RuntimeException = e;
				item.NotifyActionFinished();
			}
		}

		private void RegisterRemoteService()
		{
			// Remoting registration happens at most once per instance, so a later Start skips it.
			if (isServiceRegistered)
			{
				return;
			}

			RemotingConfiguration.RegisterWellKnownServiceType(typeof (RemoteAccountSyncService), ServiceConst.RemoteAccountSyncServiceName, WellKnownObjectMode.Singleton);
			isServiceRegistered = true;
		}

		private void OnSendInfo(object senser, ProcessingInfoEventArgs args)
		{
			// Copying the delegate first means a concurrent unsubscribe cannot make it null
			// between the check and the call.
			EventHandler<ProcessingInfoEventArgs> dlg = sendInfoEventHandler;
			if (dlg != null)
			{
				dlg(senser, args);
			}
		}

	}
}
