/*
 * Runs a background worker that, either every N minutes or at listed times of day, walks a list of
 * remote clients and asks each one over TCP remoting to start a sync, dialing a RAS entry first
 * when needed. Start stores the settings and launches the thread. Execute polls every two seconds,
 * and SyncClients can trigger it early with its own client list. Stop sets a flag that the sleep
 * helpers turn into an AbortException. For each client, NotifyClient registers a callback server
 * channel, triggers the sync and polls its status. It makes at most five attempts, and every
 * remote call times out after sixty seconds.
 */
using System;
using System.Collections;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using QuaneRen.Globals;
using QuaneRen.Globals.Remoting.Sink.CompressSink;
using QuaneRen.MP2003.Globals;
using QuaneRen.Devices.IO;



namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	/// <summary>
	/// Класс управляет ДЗС на основе планировщика задач Windows
	/// </summary>
	internal class MPNotifyManager
	{
		// Тип делегатов для вызова функций удаленного сервера
		private delegate void StartSyncDelegate();
		private delegate bool IsRunningDelegate();
		private delegate SyncProcessStatus GetSyncProcessStatusDelegate();

		/// <summary>
		/// Nested so that catch (TimeoutException) in NotifyClient matches only this type and not
		/// System.TimeoutException; it is thrown when a remote call outlasts SleepComplete's limit.
		/// </summary>
		private class TimeoutException : MPException
		{
			public TimeoutException() {}
			public TimeoutException(string message): base(message) {}
			public TimeoutException(string message, Exception innerException): base(message, innerException) {}
		}

		/// <summary>
		/// Null until the first Start; IsRunning depends on whether this thread is alive, so once
		/// the thread ends, Start can be called again.
		/// </summary>
		private Thread			serviceThread;
		/// <summary>
		/// Set by Stop and polled by Execute's loop and by the Sleep and SleepComplete helpers on
		/// the worker thread.
		/// </summary>
		private bool			isTerminated = false;
		/// <summary>
		/// Minutes between cycles; zero selects schedule mode in RecalculateNextSyncTime and
		/// Execute.
		/// </summary>
		private int				syncPeriod;
		/// <summary>
		/// Times of day as hour:minute entries separated by DBConst.QueryDelimiter; they are
		/// expected in ascending order.
		/// </summary>
		private string			syncSchedule = "";
		private int				syncPort;
		/// <summary>
		/// Auto-reset event set by SyncClients and consumed by Execute with a zero-timeout wait, so
		/// each request triggers at most one cycle.
		/// </summary>
		private AutoResetEvent	syncEvent = new AutoResetEvent(false);
		private ArrayList		allClientsList = new ArrayList();
		private ArrayList		cmdClientsList = new ArrayList();
		/// <summary>
		/// True while Execute is notifying clients; SyncClients ignores requests during that time.
		/// </summary>
		private bool			inCycle = false;

		// Делегаты для вызова функций удаленного сервера
		private StartSyncDelegate			srvStartSync;
		private IsRunningDelegate			srvIsRunning;
		private GetSyncProcessStatusDelegate srvGetSyncProcessStatus;

		private class Guard {}
		/// <summary>
		/// Lock shared by SyncClients and Execute, so the event and cmdClientsList are written and
		/// read together.
		/// </summary>
		private Guard gaurd = new Guard();

		/// <summary>
		/// Конструктор
		/// </summary>
		internal MPNotifyManager()
		{
		}

		/// <summary>
		/// Запуск обработки по времени
		/// </summary>
		/// <param name="syncPort">Прием Port</param>
		/// <param name="syncPeriod">Период синхронизации</param>
		/// <param name="clientsList">Список клиентов</param>
		internal void Start(int syncPort, int syncPeriod, ArrayList clientsList)
		{
			// Запуск возможен только если работа не запущена
			if (IsRunning)
			{
				string sMsg = CultureString.ScheduleSyncAlreadyRunning;
				Log.Write(sMsg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(this.ErrCommon));
				throw new MPSyncException(sMsg);
			}
			// Only this overload checks its input, because a period of zero would switch the
			// manager into schedule mode.
			if (syncPeriod <= 0)
				throw new ArgumentOutOfRangeException("syncPeriod must be >0");

			this.syncPort = syncPort;
			this.syncPeriod = syncPeriod;
			this.syncSchedule = "";
			this.allClientsList = clientsList;

			Start();
		}

		/// <summary>
		/// Запуск обработки по раписанию
		/// </summary>
		/// <param name="syncPort">Прием Port</param>
		/// <param name="syncSchedule">Расписание синхронизации</param>
		/// <param name="clientsList">Список клиентов</param>
		internal void Start(int syncPort, string syncSchedule, ArrayList clientsList)
		{
			// Запуск возможен только если работа не запущена
			if (IsRunning)
			{
				string sMsg = CultureString.ScheduleSyncAlreadyRunning;
				Log.Write(sMsg, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(this.ErrCommon));
				throw new MPSyncException(sMsg);
			}

			this.syncPort = syncPort;
			// A zero period makes RecalculateNextSyncTime and Execute use the schedule string.
			this.syncPeriod = 0;
			this.syncSchedule = syncSchedule;
			this.allClientsList = clientsList;

			Start();
		}

		/// <summary>
		/// Остановка обработки
		/// </summary>
		internal void Stop()
		{
			// Остановка возможна только если обработка запущена
			if (!IsRunning)
				return;

			// Blocks the caller, polling every 200 ms, until the worker thread exits; the flag
			// makes the next Sleep or SleepComplete throw AbortException.
			isTerminated = true;
			while (IsRunning)
				Thread.Sleep(200);

			Log.Write(CultureString.ScheduleSyncStopped, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
		}

		/// <summary>
		/// Выполнить немедленную синхронизацию
		/// </summary>
		internal void SyncClients(ArrayList clientsList)
		{
			lock (gaurd)
			{
				// A request made while stopped or during a cycle is dropped rather than queued.
				if (!IsRunning || InCycle)
					return;

				this.cmdClientsList = clientsList;
				// Nothing runs right away; Execute sees the event on its next two-second poll.
				syncEvent.Set();
			}
		}

		/// <summary>
		/// Признак работы сервиса
		/// </summary>
		internal bool IsRunning
		{
			get { return (serviceThread != null && serviceThread.IsAlive); }
		}

		/// <summary>
		/// Признак выполнения рабочего цикла в данный момент
		/// </summary>
		internal bool InCycle
		{
			get { return inCycle; }
		}

		/// <summary>
		/// Runs the remote call asynchronously and returns false on timeout without calling
		/// EndInvoke; a remote exception surfaces from EndInvoke.
		/// </summary>
		private bool SrvStartSync()
		{
			IAsyncResult ar = null;
			ar = srvStartSync.BeginInvoke(null, null);
			if (!SleepComplete(ar))
				return false;
			srvStartSync.EndInvoke(ar);
			return true;
		}

		private bool SrvIsRunning(out bool isRunning)
		{
			IAsyncResult ar = null;
			isRunning = false;
			ar = srvIsRunning.BeginInvoke(null, null);
			if (!SleepComplete(ar))
				return false;
			isRunning = srvIsRunning.EndInvoke(ar);
			return true;
		}

		/// <summary>
		/// stFinishedError is the value left in place when the call times out.
		/// </summary>
		private bool SrvGetSyncProcessStatus(out SyncProcessStatus syncProcessStatus)
		{
			IAsyncResult ar = null;
			syncProcessStatus = SyncProcessStatus.stFinishedError;
			ar = srvGetSyncProcessStatus.BeginInvoke(null, null);
			if (!SleepComplete(ar))
				return false;
			syncProcessStatus = srvGetSyncProcessStatus.EndInvoke(ar);
			return true;
		}

		private void Start()
		{
			inCycle = false;

			isTerminated = false;
			serviceThread = new Thread(new ThreadStart(Execute));
			// Marked as a background thread so it does not keep the process alive on exit.
			serviceThread.IsBackground = true;
			serviceThread.Start();

			Log.Write(CultureString.ScheduleSyncManagerStarted, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
		}

		/// <summary>
		/// In period mode this is simply now plus the period, for example 10:00 with 30 minutes
		/// gives 10:30. With times 08:00 and 14:30, a call at 09:10 gives 14:30 today and a call at
		/// 15:00 gives 08:00 tomorrow. An empty schedule returns DateTime(0), which Execute treats
		/// as expired and recomputes on every poll, so no scheduled cycle ever runs.
		/// </summary>
		private DateTime RecalculateNextSyncTime()
		{
			if (syncPeriod != 0)	// Сихронизация по периоду
				return DateTime.Now.Add(TimeSpan.FromMinutes(syncPeriod));

			if (syncSchedule.Length == 0)
				return new DateTime(0);

			string[] times = syncSchedule.Split(DBConst.QueryDelimiter);
			if (times.Length == 0)
				return new DateTime(0);

			DateTime now = DateTime.Now;
			DateTime sched = DateTime.Today;
			int hour = 0;
			int minute = 0;

			foreach (string s in times)	// Времена синхронизации должны быть в порядке возрастания
			{
				// An entry without a colon makes t[1] throw; in Execute that exception lands in
				// the general catch.
				string[] t = s.Split(':');
				hour = Convert.ToInt32(t[0]);
				minute = Convert.ToInt32(t[1]);
				sched = DateTime.Today;
				sched = sched.AddHours(hour);
				sched = sched.AddMinutes(minute);

				// The first entry not earlier than now wins, which gives the right answer only if
				// the entries are in ascending order.
				if (sched >= now)
					return sched;
			}

			// Текущее время больше всех заданных времен, поэтому выбираем ближайшее время следующих суток
			string[] ts = times[0].Split(':');
			hour = Convert.ToInt32(ts[0]);
			minute = Convert.ToInt32(ts[1]);
			sched = DateTime.Today;
			sched = sched.AddDays(1);
			sched = sched.AddHours(hour);
			sched = sched.AddMinutes(minute);
			return sched;
		}

		private string ClientLogParam(RemoteClient remoteClient)
		{
			return string.Format("\"{0}\" ({1}:{2})",
				remoteClient.entryName, ChannelToLog(remoteClient.channelType), remoteClient.connParam);
		}

		/// <summary>
		/// Ip and Lan share the TCP/IP label, and any other channel type gives an empty string.
		/// </summary>
		private string ChannelToLog(ChannelType channelType)
		{
			switch (channelType)
			{
				case ChannelType.RAS:
					return "RAS";
				case ChannelType.Http:
					return "HTTP";
				case ChannelType.Ip:
				case ChannelType.Lan:
					return "TCP/IP";
				default:
					return "";
			}
		}

		private void NotifyClient(RemoteClient remoteClient)
		{
			IChannel channel = null;

			// Соединение с модемом для RAS соединений
			int attemptNumber = 1;
			int maxAttemptNumber = 5;

			RASWrapper rasWr = null;
			try
			{
				// The wrapper is created for every channel type; if creating it fails, the error
				// is logged and this client is skipped.
				rasWr = new RASWrapper();
			}
			catch (Exception ex)
			{
				Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(this.ErrCommon));
				return;
			}
			while (true)
			{
				try
				{
					string strIPAddress = "";

					// Коммутируемое соединение
					if (remoteClient.channelType == ChannelType.RAS)
					{
						Log.Write(string.Format(CultureString.Dialing, remoteClient.entryName), Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
						rasWr.Dial(remoteClient.entryName);
						strIPAddress = rasWr.IPAddress;
						Log.Write(string.Format(CultureString.Dialed, strIPAddress), Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
					}

					// Регистрация канала для обратной связи
					channel = RegisterChannel(strIPAddress, syncPort);

					// Выполняем запуск синхронизации
					string logStr = string.Format(CultureString.SyncRequest, ClientLogParam(remoteClient));
					Log.Write(logStr, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
					IScheduleSync remoteObject = (IScheduleSync) Activator.GetObject(typeof(IScheduleSync), "tcp://" + remoteClient.connParam + "/MPNotifyClient");
					// The delegates are stored in fields and replaced for each client and each
					// attempt.
					this.srvStartSync = new StartSyncDelegate(remoteObject.StartSync);
					this.srvIsRunning = new IsRunningDelegate(remoteObject.IsRunning);
					this.srvGetSyncProcessStatus = new GetSyncProcessStatusDelegate(remoteObject.GetSyncProcessStatus);

					bool isRunning;
					if (!SrvIsRunning(out isRunning))
						throw new TimeoutException();
					// A client that is not running is not retried; the loop ends at once.
					if (!isRunning)
					{
						logStr = string.Format(CultureString.ScheduleClientNotRunning, ClientLogParam(remoteClient));
						Log.Write(logStr, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(this.WrnCommon));
						break;
					}

					if (!SrvStartSync())
						throw new TimeoutException();

					// Получаем статус выполнения
					SyncProcessStatus syncProcessStatus = SyncProcessStatus.stWaiting;
					// Polls every three seconds until the status leaves waiting or running; each
					// poll can wait up to sixty seconds.
					while (syncProcessStatus == SyncProcessStatus.stWaiting ||
						syncProcessStatus == SyncProcessStatus.stRunning)
					{
						Sleep(3000);
						if (!SrvGetSyncProcessStatus(out syncProcessStatus))
							throw new TimeoutException();
					}
					if (syncProcessStatus == SyncProcessStatus.stFinishedOk)
					{
						logStr = string.Format(CultureString.ScheduleSyncFinished, ClientLogParam(remoteClient));
						Log.Write(logStr, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
					}
					else if (syncProcessStatus == SyncProcessStatus.stTerminated)
					{
						logStr = string.Format(CultureString.ScheduleSyncAborted, ClientLogParam(remoteClient));
						Log.Write(logStr, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(this.WrnCommon));
					}
					else
					{
						logStr = string.Format(CultureString.ScheduleSyncFinishedErr, ClientLogParam(remoteClient));
						Log.Write(logStr, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(this.WrnCommon));
						// An error status retries immediately, without the sixty-second pause;
						// finally still drops the channel and hangs up before the next pass.
						if (attemptNumber < maxAttemptNumber)
						{
							attemptNumber++;
							continue;
						}
					}
					break;
				}
				catch (TimeoutException ex)
				{
                    Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(this.WrnCommon));
					string logStr = string.Format(CultureString.ScheduleSyncTimeout, ClientLogParam(remoteClient));
                    Log.Write(logStr, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(this.WrnCommon));
                    // This also runs in finally, but the ref parameter set to null makes the
                    // second call do nothing.
                    UnregisterChannel(ref channel);

					// Отключаем модем (если было подключение)
					if (rasWr != null)
						rasWr.HangUp();

                    // attemptNumber starts at 1 and stops at maxAttemptNumber, so a client gets at
                    // most five tries, each failed one followed by an interruptible sixty-second
                    // pause.
                    if (attemptNumber >= maxAttemptNumber)
						break;
                    attemptNumber++;
					Sleep(60000);
					continue;
				}
                catch (AbortException ex)
				{
                    // Rethrown so that Execute sees the stop request; finally still releases the
                    // channel and the modem.
                    Log.Write(ex);
                    throw;
				}
				catch (Exception ex)
				{
                    Log.Write(ex, MPLogInfoHolder.GetLogInfo(this.ErrCommon));

					// Получаем код ошибки (для RAS)
					if (ex is RASException)
						Log.Write(string.Format(CultureString.RASLastErrorCode, rasWr.LastError.ToString()), Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(this.ErrCommon));

					UnregisterChannel(ref channel);

					// Отключаем модем (если было подключение)
					if (rasWr != null)
						rasWr.HangUp();

					if (attemptNumber >= maxAttemptNumber)
						break;
					attemptNumber++;
					Sleep(60000);
					continue;
				}
				finally
				{
					// Runs on every exit from the try, including continue and break, so each
					// attempt ends with no registered channel and no open dial-up connection.
					UnregisterChannel(ref channel);
					// Отключаем модем (если было подключение)
					if (rasWr != null)
						rasWr.HangUp();
				}
			}
		}

		/// <summary>
		/// Зарегистрировать канал обратной связи
		/// </summary>
		/// <param name="ipAddress"></param>
		/// <param name="port"></param>
		/// <returns></returns>
		private IChannel RegisterChannel(string ipAddress, int port)
		{
			// Uses a fixed channel name, so only one such channel can be registered at a time; a
			// second registration under the same name would be rejected.
			IChannel channel = null;

			IDictionary properties = new Hashtable();
			properties["name"] = "63BF804B-C2DC-4ee4-B833-7D314B61C022";
			properties["port"] = port;
			properties["exclusiveAddressUse"] = false;

			string logStr = string.Format(CultureString.ScheduleChannelRegistering, properties["port"]);
			Log.Write(logStr, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));

			// На данный момент для тестирования сделаем обычный TCP/IP канал
			// Добавление сжатия, 02.08.11
			channel = new TcpServerChannel(properties, ServerSinkProviders, null);

			Log.Write(CultureString.ScheduleChannelRegistered, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));

			ChannelServices.RegisterChannel(channel, false);

			return channel;
		}

		/// <summary>
		/// Отменить регистрацию канала обратной связи
		/// </summary>
		/// <param name="channel"></param>
		private void UnregisterChannel(ref IChannel channel)
		{
			// Sets the caller's reference to null so that repeated calls do nothing, and logs and
			// swallows errors so cleanup inside catch or finally cannot throw.
			try
			{
				if (channel != null)
				{
					Log.Write(CultureString.ScheduleChannelUnRegistering, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
					ChannelServices.UnregisterChannel(channel);
					channel = null;
					Log.Write(CultureString.ScheduleChannelUnRegistered, Log.MessageType.Message, MPLogInfoHolder.GetLogInfo(this.MsgCommon));
				}
			}
			catch (Exception ex)
			{
				Log.Write(ex);
			}
		}

		/// <summary>
		/// Waits up to sixty seconds for the asynchronous call, checking every 10 ms whether Stop
		/// was requested; it returns whether the call completed.
		/// </summary>
		private bool SleepComplete(IAsyncResult asyncResult)
		{
			DateTime limitTime = DateTime.Now + new TimeSpan(0, 0, 0, 0, 60*1000);
			while (!asyncResult.IsCompleted  &&  DateTime.Now < limitTime)
			{
				if (isTerminated)
				{
					Log.Write("Сервіс зупиняється...", Log.MessageType.Warning, this);
					throw new AbortException();
				}
				Thread.Sleep(10);
			}
			return asyncResult.IsCompleted;
		}

		/// <summary>
		/// Sleeps in 10 ms steps so that Stop can interrupt even the sixty-second pauses between
		/// attempts.
		/// </summary>
		private void Sleep(int sleepTime)
		{
			DateTime limitTime = DateTime.Now + new TimeSpan(0, 0, 0, 0, sleepTime);
			while (DateTime.Now < limitTime)
			{
				if (isTerminated)
				{
					Log.Write("Сервіс зупиняється...", Log.MessageType.Warning, this);
					throw new AbortException();
				}
				Thread.Sleep(10);
			}
		}

		private string LogPrefix()
		{
			return "NotifyManager#";
		}

		private void Execute()
		{
			// In period mode the first cycle is due at once, on the first poll; in schedule mode
			// it waits for the next listed time.
			DateTime syncTime = DateTime.Now;
			if (syncPeriod == 0)
				syncTime = RecalculateNextSyncTime();

			while (!isTerminated)
			{
				try
				{
					ArrayList clientsList = null;
					inCycle = false;
					Thread.Sleep(2000);

					DateTime now = DateTime.Now;

					lock (gaurd)
					{
						// A zero timeout consumes a pending request without blocking, and the
						// request's client list replaces the full list for that cycle.
						if (syncEvent.WaitOne(0, false))
						{
							clientsList = cmdClientsList;
							syncTime = now;
						}
						else
						{
							// Nothing is due yet; continue leaves the lock and goes back to the
							// two-second wait.
							if (syncTime > now)
								continue;
						}

						TimeSpan span = now - syncTime;
						// A due time more than ten minutes in the past is skipped and recomputed;
						// for example, syncTime 08:00 runs at 08:04 but is skipped at 08:12, and
						// DateTime(0) is always skipped.
						if (span.TotalMinutes < 0 || span.TotalMinutes > 10)
						{
							syncTime = RecalculateNextSyncTime();
							continue;
						}

						if (clientsList == null)
							clientsList = allClientsList;
						// Set inside the lock so that SyncClients sees the cycle as started before
						// the event could be set again.
						inCycle = true;
					}

					// Clients are notified one after another on this thread, so one slow client
					// delays all the others.
					foreach (RemoteClient remoteClient in clientsList)
						NotifyClient(remoteClient);

					syncTime = RecalculateNextSyncTime();
				}
				catch (ThreadAbortException)
				{}
                catch (AbortException)
                { }
				catch (Exception ex)
				{
					// Any other failure is logged and the next time is recomputed, so the loop
					// keeps running.
					Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(this.ErrCommon));
					syncTime = RecalculateNextSyncTime();
				}
			}
		}

		/// <summary>
		/// Кодировка серверной части канала связи
		/// </summary>
		/// <returns></returns>
		private IServerChannelSinkProvider ServerSinkProviders
		{
			// Builds a new provider chain on each read, with compression ahead of the binary
			// formatter.
			get
			{
				// Изменено для поддержки сжатия
				IServerChannelSinkProvider first = new CompressServerSinkProvider();
				first.Next = new BinaryServerFormatterSinkProvider();
				return first;
			}
		}

		/// <summary>
		/// The fixed codes 500, 600 and 300 are passed to MPLogInfoHolder.GetLogInfo for error,
		/// warning and message entries.
		/// </summary>
		private int ErrCommon
		{
			get
			{
				return 500;
			}
		}

		private int WrnCommon
		{
			get
			{
				return 600;
			}
		}

		private int MsgCommon
		{
			get
			{
				return 300;
			}
		}

	}
}
