using System;
using System.Collections;
using QuaneRen.Globals.Threads;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
	///<summary>Класс отвечает за создание, хранение и удаление потоков, обрабатывающих пакеты
	///протокола MP2003</summary>
	internal sealed class BusinessLogicManager
	{
		///<summary>Запущена/остановлена ли сессия</summary>
		public bool IsRunning
		{
			get
			{
				// Running state is defined solely by the scavenger thread being alive; if it dies
				// on an error, Find starts refusing with a not-running exception.
				return scavengerThread != null && scavengerThread.IsThreadRunning();
			}
		}

		///<summary>Объект, обеспечивающий синхронизацию операций запуска/остановки сервиса</summary>
		private object startStopMonitor = new object();

		///<summary>Объект, обеспечивающий синхронизацию операций с сессией</summary>
		private object queueMonitor = new object();

		///<summary>Поток-уборщик</summary>
		private ScavengerThread scavengerThread;

		///<summary>Задержавшиеся/ожидающие сессии</summary>
		private Hashtable waitQueue = new Hashtable();

		///<summary>Выполняющиеся в данный момент сессии</summary>
		private Hashtable inProcessQueue = new Hashtable();

		private ProxyManager.SessionManagerModeEnum mode;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="mode">Режим работы сервиса</param>
		public BusinessLogicManager(ProxyManager.SessionManagerModeEnum mode)
		{
			this.mode = mode;
		}

		/// <summary>
		/// Событие смерти потока-уборщика
		/// </summary>
		public event EndScavengerEventHandler EndScavengerEvent;

		///<summary>Способ получения дескриптора сеанса(<see cref="BusinessLogicServer"/>)</summary>
		///<param name="clientID">Код устройства</param>
		///<param name="stationID">Код станции</param>
		///<param name="contextID">Код контекста</param>
		///<param name="clientInfo">Структура информации о клиенте</param>
		///<returns>Дескриптор сессии</returns>
		public BusinessLogicServer Find(string clientID, string stationID, int contextID, ProxyManager.SessionClientIDList.ClientInfo clientInfo)
		{
			CheckIsRunning();

			ProxyManager.SessionKey sessionKey = CreateSessionKey(clientID, stationID, contextID);

			// Mode is fixed at construction; the two paths differ only in whether client
			// information is passed to the new server.
			switch(mode)
			{
				case ProxyManager.SessionManagerModeEnum.eMobileDataServer:
					return FindMobileDataServerMode(sessionKey, clientInfo);

				case ProxyManager.SessionManagerModeEnum.eMobileProxy:
					return FindProxyMode(sessionKey);

				default:
					throw new BusinessLogicException(ProxyManager.CultureStrings.UnknownSessionMode);
			}
		}

		///<summary>Запустить сессию</summary>
		public void Start()
		{
			lock(startStopMonitor)
			{
				if(IsRunning)
				{
					throw new ProxyManager.SessionException(ProxyManager.CultureStrings.BusinessLogicManagerAlreadyRunning);
				}

				scavengerThread = new ScavengerThread(this);
				scavengerThread.EndEvent += new SafeThread.EndEventHandler(OnEndScavengerEvent);
				scavengerThread.Start();
			}
		}

		///<summary>Остановить сессию</summary>
		public void Stop()
		{
			lock(startStopMonitor)
			{
				if(!IsRunning)
				{
					return;
				}

				// Queues are cleared before the scavenger is stopped, so it has nothing left to
				// sweep while shutting down.
				ClearInProcessQueue();
				ClearWaitQueue();

				if(scavengerThread != null)
				{
					scavengerThread.AsyncStop();
				}

				// Stop blocks, polling every 100 ms, until the scavenger thread has actually
				// exited, so Start cannot race with a dying thread.
				while(scavengerThread.IsThreadRunning())
				{
					System.Threading.Thread.Sleep(100);
				}
			}
		}

		///<summary>Окончательно удалить очередь ожидания</summary>
		private void ClearWaitQueue()
		{
			ClearObjectsQueue(waitQueue);
		}

		///<summary>Окончательно удалить очередь обработки</summary>
		private void ClearInProcessQueue()
		{
			ClearObjectsQueue(inProcessQueue);
		}

		///<summary>Окончательно удалить очередь</summary>
		private void ClearObjectsQueue(Hashtable queue)
		{
			lock(queueMonitor)
			{
				// Values are copied first because RemoveSessionObject removes from the very table
				// being cleared.
				BusinessLogicServer[] array = new BusinessLogicServer[queue.Values.Count];

				queue.Values.CopyTo(array, 0);
				foreach(BusinessLogicServer businessLogicServer in array)
				{
					RemoveSessionObject(businessLogicServer);
				}
			}
		}

		///<summary>Окончательно удалить дескриптор клиентской сессии</summary>
		private void RemoveSessionObject(BusinessLogicServer element)
		{
			lock(queueMonitor)
			{
				// Both queues are cleared by key, since the caller may not know which one holds
				// the element; removing a missing key does nothing.
				inProcessQueue.Remove(CreateSessionKey(element));
				waitQueue.Remove(CreateSessionKey(element));

				element.SessionFinished -= new EventHandler(OnSessionFinished);
				element.OperationFailed -= new EventHandler(OnOperationFailed);
			}
		}

		private void OnSessionFinished(object sender, EventArgs args)
		{
			lock(queueMonitor)
			{
				// Перемещаем из очереди обработки в очередь ожидания
				BusinessLogicServer businessLogicServer = (BusinessLogicServer)sender;

				inProcessQueue.Remove(CreateSessionKey(businessLogicServer));
				// Resetting the flag makes the scavenger restart this session's countdown from the
				// full lifetime on its next tick.
				businessLogicServer.ClearFlag.Reset();
				waitQueue[CreateSessionKey(businessLogicServer)] = businessLogicServer;
			}
		}

		private void OnOperationFailed(object sender, EventArgs args)
		{
			lock(queueMonitor)
			{
				// Удаляем из очереди обработки
				RemoveSessionObject((BusinessLogicServer)sender);
			}
		}

		private BusinessLogicServer FindMobileDataServerMode(ProxyManager.SessionKey sessionKey, ProxyManager.SessionClientIDList.ClientInfo clientInfo)
		{
			BusinessLogicServer businessLogicServer = null;

			lock(queueMonitor)
			{
				// Сначала пытаемся найти нашу сессию в очереди ожидания
				businessLogicServer = (BusinessLogicServer)waitQueue[sessionKey];

				if(businessLogicServer != null)
				{
					waitQueue.Remove(sessionKey);
					// A waiting session is reused as is, keeping its existing event subscriptions;
					// handlers are attached only when a new server is created.
					inProcessQueue.Add(sessionKey, businessLogicServer);
				}
				else
				{
					// Тут надо выяснить, не работает ли то же самое устройство, но другая станция(или контекст)
					// находимся в очереди обработки. Такая ситуация(null, false) должна привести
					// к перезапуску сессии соединения.
					if(IsClientInvalid(sessionKey))
					{
						return null;
					}

					// А теперь пытаемся найти нашу сессию в очереди обработки.
					businessLogicServer = (BusinessLogicServer)inProcessQueue[sessionKey];

					// The same key already in the in-process queue means the previous operation
					// has not finished, so a second concurrent one is refused.
					if(businessLogicServer != null)
					{
						// Если нашли в очереди обработки, создаем ошибку.
						string mes = string.Format(ProxyManager.CultureStrings.CalledOperationNotFinished, sessionKey.clientID);

						throw new ProxyManager.SessionException(mes);
					}
					else
					{
						// Если никуда не поместили создаем такой дескриптор
						businessLogicServer = new BusinessLogicServer(mode, sessionKey.clientID, sessionKey.stationID, sessionKey.contextID, clientInfo);

						// Добавляем в очередь обработки
						inProcessQueue.Add(sessionKey, businessLogicServer);
						// These handlers move the server back to the wait queue on finish and drop
						// it on failure; both run under queueMonitor, which is re-entrant for the
						// same thread.
						businessLogicServer.SessionFinished += new EventHandler(OnSessionFinished);
						businessLogicServer.OperationFailed += new EventHandler(OnOperationFailed);
					}
				}
			}

			return businessLogicServer;
		}

		private BusinessLogicServer FindProxyMode(ProxyManager.SessionKey sessionKey)
		{
			BusinessLogicServer businessLogicServer = null;

			lock(queueMonitor)
			{
				// Сначала пытаемся найти нашу сессию в очереди ожидания
				businessLogicServer = (BusinessLogicServer)waitQueue[sessionKey];

				if(businessLogicServer != null)
				{
					waitQueue.Remove(sessionKey);
					inProcessQueue.Add(sessionKey, businessLogicServer);
				}
				else
				{
					// Тут надо выяснить, не работает ли то же самое устройство, но другая станция(или контекст)
					// находимся в очереди обработки. Такая ситуация(null, false) должна привести
					// к перезапуску сессии соединения.
					if(IsClientInvalid(sessionKey))
					{
						return null;
					}

					// А теперь пытаемся найти нашу сессию в очереди обработки.
					businessLogicServer = (BusinessLogicServer)inProcessQueue[sessionKey];

					if(businessLogicServer != null)
					{
						// Если нашли в очереди обработки, создаем ошибку.
						string mes = string.Format(ProxyManager.CultureStrings.CalledOperationNotFinished, sessionKey.clientID);

						throw new ProxyManager.SessionException(mes);
					}
					else
					{
						// Если никуда не поместили создаем такой дескриптор
						businessLogicServer = new BusinessLogicServer(mode, sessionKey.clientID, sessionKey.stationID, sessionKey.contextID, null);

						// Добавляем в очередь обработки
						inProcessQueue.Add(sessionKey, businessLogicServer);
						businessLogicServer.SessionFinished += new EventHandler(OnSessionFinished);
						businessLogicServer.OperationFailed += new EventHandler(OnOperationFailed);
					}
				}
			}

			return businessLogicServer;
		}

		///<summary>Сохранить параметры</summary>
		public Hashtable Settings
		{
			set
			{
				BusinessLogicServer.Settings = value;
			}
		}

		private void OnEndScavengerEvent(object sender, SafeThread.EndEventArgs args)
		{
			ScavengerThread scavengerThread = (ScavengerThread)sender;

			scavengerThread.EndEvent -= new SafeThread.EndEventHandler(OnEndScavengerEvent);

			if(EndScavengerEvent != null) EndScavengerEvent(this, args);
		}

		private static ProxyManager.SessionKey CreateSessionKey(BusinessLogicServer businessLogicServer)
		{
			ProxyManager.SessionKey sessionKey;
			sessionKey.clientID = businessLogicServer.ClientId;
			sessionKey.stationID = businessLogicServer.StationID;
			sessionKey.contextID = businessLogicServer.ContextID;
			return sessionKey;
		}

		private static ProxyManager.SessionKey CreateSessionKey(string clientID, string stationID, int contextID)
		{
			ProxyManager.SessionKey sessionKey;
			sessionKey.clientID = clientID;
			sessionKey.stationID = stationID;
			sessionKey.contextID = contextID;
			return sessionKey;
		}

		///<summary>Находится ли оьпсуживаемое устройство в неверном состоянии</summary>
		private bool IsClientInvalid(ProxyManager.SessionKey sessionKey)
		{
			lock(queueMonitor)
			{
				foreach(DictionaryEntry entry in inProcessQueue)
				{
					ProxyManager.SessionKey innerSessionKey = (ProxyManager.SessionKey)entry.Key;

					// A key with the same device but a different station in either queue makes the
					// device invalid; a different context with the same station does not count
					// here.
					if(sessionKey.clientID == innerSessionKey.clientID && sessionKey.stationID != innerSessionKey.stationID)
					{
						return true;
					}
				}

				foreach(DictionaryEntry entry in waitQueue)
				{
					ProxyManager.SessionKey innerSessionKey = (ProxyManager.SessionKey)entry.Key;

					if(sessionKey.clientID == innerSessionKey.clientID && sessionKey.stationID != innerSessionKey.stationID)
					{
						return true;
					}
				}

				return false;
			}
		}

		private void CheckIsRunning()
		{
			if(!IsRunning)
			{
				throw new ProxyManager.SessionException(ProxyManager.CultureStrings.BusinessLogicManagerIsNotRunning);
			}
		}

		private class ScavengerThread: SafeThread
		{
			public ScavengerThread(BusinessLogicManager businessLogicManager)
			{
				this.businessLogicManager = businessLogicManager;
			}

			protected override void ThreadProc()
			{
				// The wait doubles as the tick: each pass runs every 15 s until the stop event is
				// signalled, and a signal ends the loop at once without a final sweep.
				while(!stopEvent.WaitOne(millisecondsTimeout, false))
				{
					lock(businessLogicManager.queueMonitor)
					{
						// Removal is deferred to a second loop because RemoveSessionObject edits
						// waitQueue, and changing a Hashtable while enumerating its Values throws.
						ArrayList forRemove = new ArrayList();

						foreach(BusinessLogicServer businessLogicServer in businessLogicManager.waitQueue.Values)
						{
							// Sessions with the infinite lifetime are never expired here; they
							// leave the wait queue only on Find, failure or Stop.
							if(businessLogicServer.LifeTime != BusinessLogicServerOperation.InfinityLifeTime)
							{
								// Two-pass expiry: the first tick that sees a cleared flag only
								// sets it and loads the full lifetime; later ticks subtract 15 s.
								// With a 30 s lifetime a session is removed roughly 45 s after it
								// started waiting.
								if(businessLogicServer.ClearFlag.WaitOne(0, false))
								{
									businessLogicServer.CurrLifeTime -= millisecondsTimeout;

									if(businessLogicServer.CurrLifeTime <= 0)
									{
										forRemove.Add(businessLogicServer);
									}
								}
								else
								{
									businessLogicServer.ClearFlag.Set();
									businessLogicServer.CurrLifeTime = businessLogicServer.LifeTime;
								}
							}
						}

						foreach(BusinessLogicServer businessLogicServer in forRemove)
						{
							businessLogicManager.RemoveSessionObject(businessLogicServer);
						}
					}
				}
			}

			protected override string StartComment()
			{
				return ProxyManager.CultureStrings.ScavangerStarted;
			}

			protected override string ErrComment()
			{
				return ProxyManager.CultureStrings.ScavangerError;
			}

			protected override string EndComment()
			{
				return ProxyManager.CultureStrings.ScavangerStoped;
			}

			private BusinessLogicManager businessLogicManager;
			private int millisecondsTimeout = 15 * 1000;
		}

		public delegate void EndScavengerEventHandler(object sender, SafeThread.EndEventArgs args);
	}
}
