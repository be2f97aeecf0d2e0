/*
 * Starts and stops a pool of RequestThread workers that all draw from the same request queue and
 * share one discount-card activity list. Each worker gets its own database connection, which the
 * manager keeps in a list. Stop only ends the threads, so the connections stay open until
 * ReleaseConnections closes them.
 */
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.TSServer;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Devices;

namespace QuaneRen.MP2003.TSServer.Service
{
	#region RequestThreadManager
	
	/// <summary>
	/// Менеджер потоков для обработки запросов.
	/// </summary>
	internal class RequestThreadManager
	{
		#region Composite
		
		/// <summary>
		/// Потоки, обрабатывающие запросы в очереди.
		/// </summary>
		private List <RequestThread> requestPoolList = new List<RequestThread>();
		
		/// <summary>
		/// Активность дисконтных карт.
		/// </summary>
		private DCardActivityList dcardActivityList = new DCardActivityList();

		#endregion

		#region Public
		
		/// <summary>
		/// Запуск потоков.
		/// </summary>
		/// <param name="requestPoolSize">Общее кол-во обработчиков.</param>
		/// <param name="workdayData">Данные рабочего дня.</param>
		/// <param name="profile">Инфо кассы.</param>
		/// <param name="requestQueue">Очередь обрабатываемых сообщений.</param>
		/// <param name="gateActionList">Очередь ожидающих закрытия турникетов.</param>
		/// <param name="outputMessageList">Очередь сообщений для вывода.</param>
		/// <param name="printerActionQueue">Очередь задач.</param>
		public void Start(int requestPoolSize
			, IWorkdayData workdayData
			, Profile profile
			, RequestQueue<InputDeviceMessage> requestQueue
			, RequestList<GateActionItem> gateActionList
			, RequestList<OutputActionItem> outputMessageList
			, RequestQueue<PaymentItem> printerActionQueue
			, RequestList<RollbackActionItem> rollbackActionList
			, RequestList<OutputActionItem> outputActionList
			, WorkdayManager workdayManager)
		{
			// Starting is refused while any worker is alive. The shared activity list is emptied
			// so counts from a previous run are not carried over.
			if (IsRunning)
				throw new TSException("RequestThreadManager already running");

			dcardActivityList.Clear();

			requestDataBaseList.Clear();
			// One connection and one thread are created per pool slot; a size of 4 gives four
			// threads and four open connections. A size of 0 or less starts nothing, and IsRunning
			// then stays false.
			for (int i = 0; i < requestPoolSize; i++ )
			{
				IMPDataBase dataBase = new MPBaseMediator();
				dataBase.Open(null, true, false);
				requestDataBaseList.Add(dataBase);

				RequestThread thread = new RequestThread();
				requestPoolList.Add(thread);
				thread.Start(workdayManager, profile, requestQueue, gateActionList, outputActionList, printerActionQueue, rollbackActionList, dcardActivityList, dataBase);
			}
		}

		/// <summary>
		/// Остановка потоков.
		/// </summary>
		public void Stop()
		{
			// Each Stop blocks until its thread finishes the current message, so workers are
			// stopped one after another.
			foreach (RequestThread requestThread in requestPoolList)
			{
				requestThread.Stop();
			}
			requestPoolList.Clear();
		}

		public bool IsRunning
		{
			get
			{
				// True while any single worker is still alive.
				foreach (RequestThread requestThread in requestPoolList)
				{
					if (requestThread.IsRunning)
						return true;
				}
				return false;
			}
		}
		#endregion

		#region DataBase service

		private List<IMPDataBase> requestDataBaseList = new List<IMPDataBase>();
		
		/// <summary>
		/// Closes every connection opened by Start. Call it after Stop, because running workers use
		/// these connections.
		/// </summary>
		public void ReleaseConnections()
		{
			foreach (var dataBase  in requestDataBaseList)
			{
				dataBase.Close();
			}
			requestDataBaseList.Clear();
		} 

		#endregion
	}
	#endregion
}
