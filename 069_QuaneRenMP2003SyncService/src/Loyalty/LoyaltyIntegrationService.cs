/*
 * Runs the loyalty synchronisation as a single background thread behind a lazily created
 * singleton. Start checks and stores four settings from a Hashtable and launches the thread.
 * ThreadProc then repeats a cycle of reopening the database connection if needed and running the
 * request, bonus and client sum processors in that order, waiting dataProcessingPeriod
 * milliseconds between cycles. Stop sets the shared isTerminated flag, which the processors read
 * through checkTerminatedHandler and the wait loop polls. It then blocks until the thread has
 * exited.
 */
using System;
using System.Collections;
using System.Threading;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.SyncService.Loyalty
{
	public sealed class LoyaltyIntegrationService
	{
		/// <summary>
		/// guard protects both the creation of the instance and the Start and Stop calls.
		/// </summary>
		static LoyaltyIntegrationService service = null;
		static object guard = new object();
		
		Thread thread;
		bool isTerminated;

		IntegrationServiceBase.CheckTerminatedHandler checkTerminatedHandler;

		/// <summary>
		/// These defaults are overwritten by Start. The period is in milliseconds, so 20000 waits
		/// 20 seconds between cycles.
		/// </summary>
		int dataProcessingPeriod = 20000;
		int packetSize = 10000;
		int maxPacketsCount = 20;
		int goodsRefundPeriod = 14;

		private IMPDataBase dataBase = new MPBaseMediator();

		LoyaltyIntegrationService()
		{
			checkTerminatedHandler = new IntegrationServiceBase.CheckTerminatedHandler(GetIsTerminated);
		}

		public static LoyaltyIntegrationService Instance
		{
			get
			{
				lock (guard)
				{
					if (service == null)
						service = new LoyaltyIntegrationService();
					return service;
				}
			}
		}

		public void Start(Hashtable processingParam)
		{
			lock (guard)
			{
				if (IsRunning)
					throw new MPSyncException(CultureStrings.LoyaltyIntegratiomServiceAlreadyRunning);

				Log.Write(CultureStrings.LoyaltyIntegrationServiceStarting, Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
				
				// The starting message is already logged before this null check and before
				// parameter validation; on failure, no setting is changed and no thread is
				// started.
				if (processingParam == null)
					throw new NullReferenceException("processingParam");

				CheckParameters(processingParam);
			
				dataProcessingPeriod = Convert.ToInt32(processingParam[DBConst.ProcessingDataProcessPeriod]);
				maxPacketsCount = Convert.ToInt32(processingParam[DBConst.ProcessingDirMaxPackets]);
				packetSize = Convert.ToInt32(processingParam[DBConst.PacketSize]);
				goodsRefundPeriod = Convert.ToInt32(processingParam[DBConst.ProcessingGoodsRefundPeriod]);

				// The flag is reset so that a service stopped earlier can be started again.
				isTerminated = false;
				thread = new Thread(new ThreadStart(ThreadProc));
				thread.IsBackground = true;
				thread.Start();
				Log.Write(CultureStrings.LoyaltyIntegrationServiceStarted, Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
			}
		}

		public void Stop()
		{
			lock (guard)
			{
				if (!IsRunning)
					return;

				Log.Write(CultureStrings.LoyaltyIntegrationServiceStopping, Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
				isTerminated = true;

				// The wait holds guard, so Instance, Start and Stop calls from other threads block
				// until the worker thread has exited.
				while(IsRunning)
					Thread.Sleep(100);

				Log.Write(CultureStrings.LoyaltyIntegrationServiceStopped, Log.MessageType.Trace, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.BonusSyncStarted));
			}
		}

		public bool IsRunning
		{
			get {return thread != null && thread.IsAlive; }
		}

		void ThreadProc()
		{
			bool firstRun = true;
			try
			{
				while (true)
				{
					try
					{
						// The first cycle runs at once; later cycles wait first, and a termination
						// ends the wait early.
						if (!firstRun)
							Sleep(dataProcessingPeriod);
						firstRun = false;

						if (isTerminated)
							return;
						// If the connection cannot be opened, the cycle is skipped and retried
						// after the next wait.
						if (!RefreshDBConnection())
							continue;
						
						// The processors share one connection and run in sequence. An abort from
						// any of them ends the thread, while their other errors are handled inside
						// them.
						ProcessRequest();
						ProcessBonus();
						ProcessClientSum();
						
					}
					catch (AbortException ex)
					{
						Log.Write(ex, Log.MessageType.Information, null);
						return;
					}
					catch (Exception ex)
					{
						// The connection is closed after an unexpected error so that
						// RefreshDBConnection reopens it on the next cycle.
						Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.FatalError));
						dataBase.Close();
					}
				}
			}
			finally
			{
				dataBase.Close();
			}
		}

		private void ProcessRequest()
		{
			RequestProcessor requestProcessor = new RequestProcessor(SystemType.Loyalty, dataBase, packetSize, checkTerminatedHandler);
			requestProcessor.Process();
		}


		void ProcessBonus()
		{
			BonusProcessor bonusProcessor = new BonusProcessor(dataBase, packetSize, maxPacketsCount, goodsRefundPeriod, checkTerminatedHandler);
			bonusProcessor.Process();
		}

		void ProcessClientSum()
		{
			ClientSumProcessor clientSumProcessor = new ClientSumProcessor(dataBase, packetSize, maxPacketsCount, checkTerminatedHandler);
			clientSumProcessor.Process();
		}

		bool RefreshDBConnection()
		{
			try
			{
				if (!dataBase.IsOpened())
					dataBase.Open(null, false, false);
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				return false;
			}
		}

		void Sleep(int time)
		{
			// The wait polls the flag every 50 ms, so Stop ends it within about that time instead
			// of waiting out the full period.
			DateTime endTime = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);
			while (!isTerminated && DateTime.UtcNow < endTime)
				Thread.Sleep(50);
		}

		bool GetIsTerminated()
		{
			return isTerminated;
		}

		static void CheckParameters(Hashtable processingParam)
		{
			// Only the presence of each key is checked. A key holding null still passes here and
			// becomes 0 through Convert.ToInt32.
			if (!processingParam.Contains(DBConst.ProcessingDataProcessPeriod))
				throw new MPException(CultureStrings.ParamAbsent + DBConst.ProcessingDataProcessPeriod);
			
			if (!processingParam.Contains(DBConst.ProcessingDirMaxPackets))
				throw new MPException(CultureStrings.ParamAbsent + DBConst.ProcessingDirMaxPackets);

			if (!processingParam.Contains(DBConst.ProcessingGoodsRefundPeriod))
				throw new MPException(CultureStrings.ParamAbsent + DBConst.ProcessingGoodsRefundPeriod);

			if (!processingParam.Contains(DBConst.PacketSize))
				throw new MPException(CultureStrings.ParamAbsent + DBConst.PacketSize);		
		}
	}
}
