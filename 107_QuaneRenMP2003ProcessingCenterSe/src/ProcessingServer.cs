using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.Settings;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Singleton. Класс реализует серверную часть синхронизации учетных документов.
	/// </summary>
	public sealed class ProcessingServer
	{
		#region Мультитоновый синглетон

		/// <summary>
		/// Created lazily under guard by Instance. Start, Stop and IsRunning lock the same object,
		/// so creation, start and stop never overlap.
		/// </summary>
		private static ProcessingServer processingServer = null;
		private static readonly Object guard = new object();

		private ProcessingServer() { }

		#endregion Мультитоновый синглетон

		#region События

		/// <summary>
		/// Синхронизация вызывает это событие каждый раз при отправке или получении данных.
		/// </summary>
		public event EventHandler<ProcessingInfoEventArgs> ProcessingInfo
		{
			// Subscriptions are changed under eventGuard. The On* methods read the field without
			// the lock, so they always see a complete delegate.
			add
			{
				lock (eventGuard)
				{
					infoEventHandler += value;
				}
			}
			remove
			{
				lock (eventGuard)
				{
					infoEventHandler -= value;
				}
			}
		}

		/// <summary>
		/// Синхронизация вызывает это событие после начала цикла синхронизации.
		/// </summary>
		public event EventHandler<ProcessingStartCycleEventArgs> ProcessingStartCycle
		{
			add
			{
				lock (eventGuard)
				{
					startCycleEventHandler += value;
				}
			}
			remove
			{
				lock (eventGuard)
				{
					startCycleEventHandler -= value;
				}
			}
		}

		/// <summary>
		/// Синхронизация вызывает это событие после завершения цикла синхронизации.
		/// </summary>
		public event EventHandler<ProcessingStopCycleEventArgs> ProcessingStopCycle
		{
			add
			{
				lock (eventGuard)
				{
					stopCycleEventHandler += value;
				}
			}
			remove
			{
				lock (eventGuard)
				{
					stopCycleEventHandler -= value;
				}
			}
		}

		#endregion События

		#region Открытые свойства

		/// <summary>
		/// Экземпляр сервера процессинга.
		/// </summary>
		public static ProcessingServer Instance
		{
			// The whole check and create runs under guard, so concurrent first callers still get
			// one shared instance.
			get
			{
				lock (guard)
				{
					/// если нет сервера, создаем
					if (processingServer == null)
					{
						processingServer = new ProcessingServer();
					}

					return processingServer;
				}
			}
		}

		#endregion Открытые свойства

		#region Открытые методы

		/// <summary>
		/// Запускает сервер процессинга.
		/// </summary>
		/// <param name="settingsContainer">Хранилище настроек.</param>
		public void Start(SettingsContainer settingsContainer)
		{
			// Start holds guard while calling Stop from the catch block. This works because
			// Monitor locks are re-entrant on the same thread.
			lock (guard)
			{
				if (IsRunning)
				{
					/// сервер уже запущен
					throw new ProcessingException(CultureStrings.ProcessingServerAlreadyRunning);
				}

				try
				{
					Log.Write(CultureStrings.ProcessingServerStarting,
						Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.Main));

					// Port and pool size are shared by both the root and child cores. Only the
					// extra parameters differ by role.
					Int32 port = settingsContainer.SynchronizationSettings.Port;
					Int32 poolSize = settingsContainer.SynchronizationSettings.ThreadPoolSize;

					/// получаем параметр для сервиса синхронизации учетных данных
					ChildAccountSyncServiceParam childAccountSyncServiceParam =
						GetChildAccountSyncServiceParam(settingsContainer);

					// RootFlag chooses the engine type. The same flag also decides which branch
					// GetChildAccountSyncServiceParam takes, so both must read the same settings.
					if (settingsContainer.CommonSettings.RootFlag)
					{
						/// процессинговый центр - корень иерархии
						/// параметр для сервиса синхронизации учетных данных
						RootAccountSyncServiceParam rootAccountSyncServiceParam =
							GetRootAccountSyncServiceParam(settingsContainer);

						LoyaltyIntegrationParam loyaltyIntegrationParam = 
							GetLoyaltyIntegrationParam(settingsContainer);

						/// создаем экземпляр корневого процессинга
						processingCore = new ProcessingRoot(port, poolSize,
							childAccountSyncServiceParam, rootAccountSyncServiceParam, loyaltyIntegrationParam);
					}
					else
					{
						/// создаем экземпляр дочернего процессинга
						processingCore = new ProcessingChild(port, poolSize, childAccountSyncServiceParam);
					}

					/// регистрируем события
					processingCore.ProcessingInfo += OnInfoEvent;
					processingCore.ProcessingStartCycle += OnStartCycleEvent;
					processingCore.ProcessingStopCycle += OnStopCycleEvent;

					/// запускаем процессинг
					processingCore.Start();

					// Logged only if the core's Start returned without throwing.
					Log.Write(CultureStrings.ProcessingServerStarted,
						Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.Main));
				}
				catch (Exception ex)
				{
					// Any failure is logged, Stop is called to detach from the core, and the
					// original exception is rethrown with its stack kept.
					Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.UnhandledException));

					Stop();
					throw;
				}
			}
		}

		/// <summary>
		/// Останавливает сервер процессинга.
		/// </summary>
		public void Stop()
		{
			lock (guard)
			{
				Log.Write(CultureStrings.ProcessingServerStopping,
					Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.Main));

				// Null only before the first Start, or if Start failed before a core was created.
				if (processingCore != null)
				{
					/// останавливаем процессинг
					processingCore.Stop();

					/// отвязываемся от событий
					processingCore.ProcessingInfo -= OnInfoEvent;
					processingCore.ProcessingStartCycle -= OnStartCycleEvent;
					processingCore.ProcessingStopCycle -= OnStopCycleEvent;
				}

				Log.Write(CultureStrings.ProcessingServerStopped,
					Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.Main));
			}
		}

		/// <summary>
		/// Возвращает признак запущенного состояния процессинга.
		/// </summary>
		public Boolean IsRunning
		{
			get
			{
				lock (guard)
				{
					// Reports false until a core exists. After that it reports the core's own
					// state.
					return processingCore != null ? processingCore.IsRunning : false;
				}
			}
		}

		public List<ProcessingSyncInfo> CreateProcessingSyncClientsList()
		{
			return processingCore.CreateProcessingSyncClientsList();
		}

		#endregion Открытые методы

		#region Закрытые свойства

		/// <summary>
		/// Синхронная обертка менеджера.
		/// </summary>
		private ProcessingBase processingCore = null;

		/// <summary>
		/// Делегат события при получении сообщения.
		/// </summary>
		private EventHandler<ProcessingInfoEventArgs> infoEventHandler;

		/// <summary>
		/// Делегат события при начале цикла синхронизации.
		/// </summary>
		private EventHandler<ProcessingStartCycleEventArgs> startCycleEventHandler;

		/// <summary>
		/// Делегат события при завершения цикла синхронизации.
		/// </summary>
		private EventHandler<ProcessingStopCycleEventArgs> stopCycleEventHandler;

		/// <summary>
		/// Содержит объект используемый в качестве мьютекса для обеспечения
		/// синхронизации доступа к внутренним делегатам событий.
		/// </summary>
		private readonly Object eventGuard = new object();

		#endregion Закрытые свойства

		#region Закрытые методы

		/// <summary>
		/// Генерирует событие об операциях синхронизации.
		/// </summary>
		private void OnInfoEvent(object sender, ProcessingInfoEventArgs args)
		{
			// The delegate is copied to a local before the null check, so a concurrent remove
			// cannot empty it between the check and the call.
			EventHandler<ProcessingInfoEventArgs> handler = infoEventHandler;
			if (handler != null)
			{
				// The sender is replaced with this server, so subscribers see the singleton rather
				// than the root or child core.
				handler(this, args);
			}
		}

		/// <summary>
		/// Генерирует событие о начале цикла синхронизации.
		/// </summary>
		private void OnStartCycleEvent(object sender, ProcessingStartCycleEventArgs args)
		{
			EventHandler<ProcessingStartCycleEventArgs> handler = startCycleEventHandler;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		/// <summary>
		/// Генерирует событие о завершении цикла синхронизации.
		/// </summary>
		private void OnStopCycleEvent(object sender, ProcessingStopCycleEventArgs args)
		{
			EventHandler<ProcessingStopCycleEventArgs> handler = stopCycleEventHandler;
			if (handler != null)
			{
				handler(this, args);
			}
		}

		/// <summary>
		/// Возвращает параметр для сервиса синхронизации учетных данных корневого процессинга.
		/// </summary>
		private static RootAccountSyncServiceParam GetRootAccountSyncServiceParam(SettingsContainer settingsContainer)
		{
			RootAccountSyncServiceParam result = new RootAccountSyncServiceParam();

			result.PacketSize = settingsContainer.SynchronizationSettings.AccountSynchronizationPacketRecordsLimit;
			result.PoolSize = settingsContainer.SynchronizationSettings.AccountSynchronizationThreadPoolSize;
			result.ProcessingPeriod = settingsContainer.SynchronizationSettings.AccountSynchronizationFrequency;
			result.RootSyncThreadsCount = settingsContainer.SynchronizationSettings.RootSyncThreadsCount;

			result.CleanerStartTime = settingsContainer.SynchronizationSettings.
				AccountSynchronizationDocumentCleanerLaunchTime;
			result.StorePeriod = settingsContainer.SynchronizationSettings.AccountSynchronizationDocumentLifeLimitDays;

			// received packet count
			result.RootSyncMaxPacketsCount = settingsContainer.SynchronizationSettings.AccountRootSyncMaxPacketsCount;	

			/// соединение с архивной БД
			result.RemoteDBParam = new System.Collections.Hashtable();
			// The database type is stored as its string form. The other archive connection values
			// are copied as they are.
			result.RemoteDBParam[DBConst.dbType] = settingsContainer.DbSettings.ArchiveDbParam.DBType.ToString();
			result.RemoteDBParam[DBConst.srvLocation] = settingsContainer.DbSettings.ArchiveDbParam.ServerLocation;
			result.RemoteDBParam[DBConst.dbName] = settingsContainer.DbSettings.ArchiveDbParam.DBName;
			result.RemoteDBParam[DBConst.login] = settingsContainer.DbSettings.ArchiveDbParam.Login;
			result.RemoteDBParam[DBConst.psw] = settingsContainer.DbSettings.ArchiveDbParam.Password;

			return result;
		}

		/// <summary>
		/// Возвращает параметр для сервиса синхронизации учетных данных дочернего процессинга.
		/// </summary>
		private static ChildAccountSyncServiceParam GetChildAccountSyncServiceParam(
			SettingsContainer settingsContainer)
		{
			// The table is stored by reference in result.ClientInfo. That is why the PingTime and
			// ReplyTimeout entries added after the branch still appear in the result.
			Hashtable clientInfo = new Hashtable();
			clientInfo[SyncConst.ClientInfo.SystemID] = settingsContainer.CommonSettings.SystemId;
			clientInfo[SyncConst.ClientInfo.SystemName] = settingsContainer.CommonSettings.SystemName;
			// The host name comes from the local machine, not from settings.
			clientInfo[SyncConst.ClientInfo.HostName] = Environment.MachineName;

			ChildAccountSyncServiceParam result = new ChildAccountSyncServiceParam();

			result.ClientInfo = clientInfo;

			result.CleanerStartTime = settingsContainer.SynchronizationSettings.
				AccountSynchronizationDocumentCleanerLaunchTime;
			result.StorePeriod = settingsContainer.SynchronizationSettings.AccountSynchronizationDocumentLifeLimitDays;
			// A root node has no parent to poll, so its values are fixed here instead of being
			// read from DeliverySettings.
			if (settingsContainer.CommonSettings.RootFlag)
			{
				/// сервис синхронизации корневого процессинга
				result.PacketSize = 10000;
				// The reply timeout is twice the period: 60000 * 2 = 120000.
				result.ProcessingPeriod = 60000;
				result.ReplyTimeout = result.ProcessingPeriod * 2;
			}
			else
			{
				/// сервис синхронизации дочернего процессинга
				result.RootProcessingLocation = settingsContainer.DeliverySettings.AccountServerAddress;
				result.PacketSize = settingsContainer.DeliverySettings.AccountServerPacketsLimit;
				result.ProcessingPeriod = settingsContainer.DeliverySettings.AccountServerSynchronizationPeriod;
				result.ReplyTimeout = settingsContainer.DeliverySettings.AccoutServerTimeout;
			}

			// Added only after the branch, because ProcessingPeriod and ReplyTimeout are set
			// differently by role. Peers receive the period as the ping interval.
			clientInfo[SyncConst.ClientInfo.PingTime] = result.ProcessingPeriod;
			clientInfo[SyncConst.ClientInfo.ReplyTimeout] = result.ReplyTimeout;

			return result;
		}

		/// <summary>
		/// Get loyalty integration parameter.
		/// </summary>
		private static LoyaltyIntegrationParam GetLoyaltyIntegrationParam(SettingsContainer settingsContainer)
		{
			LoyaltyIntegrationParam result = new LoyaltyIntegrationParam();

			result.MaxPacketsCount = settingsContainer.SynchronizationSettings.RequestProcessingDirPacketLimit;
			result.PacketSize = settingsContainer.SynchronizationSettings.RequestProcessingPacketRecordsLimit;
			result.ProcessingPeriod = settingsContainer.SynchronizationSettings.RequestProcessingFrequency;

			return result;
		}

		#endregion Закрытые методы
	}
}
