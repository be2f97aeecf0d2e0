using System;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Service
{
	#region RequestManager

	/// <summary>
	/// Обработка событий устройств: отбрасывает повторные считывания (ActivityManager), ставит
	/// остальные в очередь запросов, ведёт рабочий день, выводит отложенные сообщения на табло.
	/// Обработку чеков (потоки запросов, турникетов, печати и отката) запускает
	/// RequestManager.Receipts.cs.
	/// </summary>
	internal sealed partial class RequestManager : IDeviceEventsConsumer
	{
		#region Composite

		/// <summary>
		/// Период опроса отложенных операций, мс.
		/// </summary>
		private const int ProcessingPeriod = 50;

		/// <summary>
		/// Очередь обрабатываемых сообщений.
		/// </summary>
		private RequestQueue<InputDeviceMessage> requestQueue = new RequestQueue<InputDeviceMessage>();

		/// <summary>
		/// Очередь сообщений для вывода.
		/// </summary>
		private RequestList<OutputActionItem> outputActionList = new RequestList<OutputActionItem>();

		/// <summary>
		/// Блокировка повторных событий.
		/// </summary>
		private ActivityManager activityManager = new ActivityManager();

		/// <summary>
		/// Рабочий день и смена.
		/// </summary>
		private WorkdayManager workdayManager = new WorkdayManager();

		/// <summary>
		/// Настройки.
		/// </summary>
		private Profile profile;

		/// <summary>
		/// Поток вывода сообщений.
		/// </summary>
		private Thread outputThread;

		private volatile bool isTerminated;
		private bool isRunning;
		private object startStopGuard = new object();

		#endregion

		#region Public

		/// <summary>
		/// Запуск обработки.
		/// </summary>
		/// <param name="requestPool">Число потоков обработки запросов.</param>
		/// <param name="printerPool">Число потоков печати чеков.</param>
		/// <param name="workDayOpenTime">Время открытия рабочего дня.</param>
		/// <param name="profile">Инфо кассы.</param>
		public void Start(int requestPool, int printerPool, DateTime workDayOpenTime, Profile profile)
		{
			lock (startStopGuard)
			{
				if (isRunning)
					throw new TSException(CultureStrings.RequestServiceAlreadyRunning);
				if (requestPool < 1)
					throw new TSException(CultureStrings.RequestQueueSizeIsOutOfRange);
				if (printerPool < 1)
					throw new TSException(CultureStrings.PrinterQueueSizeIsOutOfRange);
				if (profile == null)
					throw new ArgumentNullException("profile");

				this.profile = profile;
				isTerminated = false;
				activityManager.Clear();
				requestQueue.Clear();
				outputActionList.Clear();

				workdayManager.RequestWorkdayOpen += OnRequestWorkdayOpen;
				workdayManager.Start(profile.SystemID, profile.SareaID, workDayOpenTime);

				StartReceiptProcessing(requestPool, printerPool);

				outputThread = new Thread(new ThreadStart(OutputThreadProc));
				outputThread.IsBackground = true;
				outputThread.Start();

				isRunning = true;
			}
		}

		/// <summary>
		/// Остановка обработки; допустима и без запуска.
		/// </summary>
		public void Stop()
		{
			lock (startStopGuard)
			{
				isTerminated = true;
				while (outputThread != null && outputThread.IsAlive)
					Thread.Sleep(100);
				outputThread = null;

				StopReceiptProcessing();

				workdayManager.Stop();
				workdayManager.RequestWorkdayOpen -= OnRequestWorkdayOpen;

				requestQueue.Clear();
				outputActionList.Clear();
				isRunning = false;
			}
		}

		public bool IsRunning
		{
			get
			{
				lock (startStopGuard)
				{
					return isRunning;
				}
			}
		}

		#endregion

		#region IDeviceEventsConsumer

		/// <summary>
		/// Считывание с неактивного устройства и повтор в пределах времени блокировки
		/// отбрасываются, остальные идут в очередь запросов.
		/// </summary>
		public void OnInputDeviceMessage(InputDeviceMessage messageData)
		{
			VirtualDevice virtualDevice = messageData.VirtualDevice;
			if (!virtualDevice.IsActive)
				return;
			if (!activityManager.UpdateActivity(virtualDevice.DeviceID, virtualDevice.EventBlockTime))
				return;

			requestQueue.Enqueue(messageData);
		}

		/// <summary>
		/// Подключившееся устройство показывает ожидание, затем артикул и цену своей упаковки.
		/// </summary>
		public void OnVirtualDeviceConnected(VirtualDevice virtualDevice)
		{
			virtualDevice.OutputDevice.SafeShowMessage(CultureStrings.WaitMessage);
			ShowArticle(virtualDevice);
		}

		#endregion

		#region Processing

		/// <summary>
		/// Запуск потоков обработки чеков.
		/// </summary>
		partial void StartReceiptProcessing(int requestPool, int printerPool);

		/// <summary>
		/// Остановка потоков обработки чеков.
		/// </summary>
		partial void StopReceiptProcessing();

		/// <summary>
		/// Вывод артикула и цены упаковки устройства.
		/// </summary>
		partial void ShowArticle(VirtualDevice virtualDevice);

		/// <summary>
		/// Рабочий день открывается по расписанию без подтверждения.
		/// </summary>
		private void OnRequestWorkdayOpen(object sender, WorkdayOpenEventArgs args)
		{
			Log.Write(CultureStrings.SuspendRequested, Log.MessageType.Information, null);
			args.Canceled = false;
		}

		/// <summary>
		/// Поток вывода: наступившие сообщения выводятся на табло и уходят из списка.
		/// </summary>
		private void OutputThreadProc()
		{
			while (!isTerminated)
			{
				try
				{
					Thread.Sleep(ProcessingPeriod);
					int count = outputActionList.Count;
					for (int i = 0; i < count; i++)
					{
						OutputActionItem item = outputActionList[i];
						if (DateTime.UtcNow < item.UtcActionTime)
							continue;
						item.VirtualDevice.OutputDevice.SafeShowMessage(item.Messages);
						outputActionList.RemoveAt(i);
						i--;
						count--;
					}
				}
				catch (ThreadAbortException e)
				{
					Log.Write(e, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errExitbyThread));
				}
				catch (Exception e)
				{
					Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.errUnknown));
				}
			}
		}

		#endregion
	}

	#endregion
}
