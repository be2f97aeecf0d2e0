/*
 * Runs one background worker that moves data to and from SAM on a fixed period. The single
 * instance is built lazily under a shared lock. Start reads the period and packet size from a
 * parameter table and launches the worker. Each cycle, the worker reopens the connection if
 * needed, then runs the request processor and then the user-form processor. Stop sets a shared
 * termination flag, which the sleep loop and the processors poll through a delegate, and waits
 * until the thread has ended.
 */
using System;
using System.Collections;
using System.Threading;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.SAManager
{
	public sealed class SAMIntegrationService
	{
		private static SAMIntegrationService service;
		/// <summary>
		/// One connection shared by both processors. It is closed after an unexpected error and
		/// when the worker exits, and RefreshDBConnection reopens it on the next cycle.
		/// </summary>
		private IMPDataBase dataBase = new MPBaseMediator();
		private Thread thread;
		private bool isTerminated;
		private int syncPeriod = 20000;
		private int packetSize = 10000;
		private IntegrationServiceBase.CheckTerminatedHandler checkTerminatedHandler;
		/// <summary>
		/// Instance, Start and Stop share this lock, so while Stop waits for the worker, calls to
		/// Start and Instance block as well.
		/// </summary>
		private static object guard = new object();

		#region Singleton
		private SAMIntegrationService()
		{
			checkTerminatedHandler = new IntegrationServiceBase.CheckTerminatedHandler(GetIsTerminated);
		}

		public static SAMIntegrationService Instance
		{
			get
			{
				lock (guard)
				{
					if (service == null)
						service = new SAMIntegrationService();
					return service;
				}
			}
		}
		#endregion
		/// <summary>
		/// Throws if the worker is already running or a required key is missing. Values are read
		/// with Convert.ToInt32, so a non-numeric value throws before any thread starts.
		/// </summary>
		public void Start(Hashtable processingParam)
		{
			lock (guard)
			{
				if (IsRunning)
					throw new MPSyncException(CultureStrings.SAMIntegratioServiceAlreadyRunning);

				Log.Write(CultureStrings.SAMIntegrationServiceStarting, Log.MessageType.Notification, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SAMServiceStarting));

				if (processingParam == null)
					throw new NullReferenceException("processingParam");
				CheckParameters(processingParam);

				syncPeriod = Convert.ToInt32(processingParam[DBConst.SAMRequestDataProcessPeriod]);
				packetSize = Convert.ToInt32(processingParam[DBConst.PacketSize]);
			
				// Cleared before the new thread starts; otherwise a flag left set by an earlier
				// Stop would end the new worker on its first check.
				isTerminated = false;
				thread = new Thread(new ThreadStart(ThreadProc));
				thread.IsBackground = true;
				thread.Start();

				Log.Write(CultureStrings.SAMIntegrationServiceStarted, Log.MessageType.Notification, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SAMServiceStarting));
			}
		}

		public void Stop()
		{
			lock (guard)
			{
				if (!IsRunning)
					return;

				Log.Write(CultureStrings.SAMIntegrationServiceStopping, Log.MessageType.Notification, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SAMServiceStarting));

				isTerminated = true;
				// The worker notices the flag within about 50 ms while sleeping, or when a
				// processor polls it; this loop rechecks every 100 ms.
				while (IsRunning)
				{
					Thread.Sleep(100);
				}

				Log.Write(CultureStrings.SAMIntegrationServiceStopped, Log.MessageType.Notification, 
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.SAMServiceStarting));
			}
		}

		public bool IsRunning
		{
			get { return thread != null && thread.IsAlive; }
		}

		private void ThreadProc()
		{
			bool startUp = true; // check special case: just started up

			try
			{
				while (true)
				{
					try
					{
						if (!startUp)
						{
							// wait a moment
							Sleep(syncPeriod);
						}
						startUp = false;

						if (isTerminated)
							break;
						// A failed open returns to the top of the loop, where the worker sleeps a
						// full period before retrying.
						if (!RefreshDBConnection())
							continue;

						ProcessRequest();
						ProcessUserForm();
					}
					catch (AbortException ex)
					{
						Log.Write(ex, Log.MessageType.Debug, null);
						break;
					}
					catch (Exception ex)
					{
						// Other errors are logged and the connection is closed, but the loop
						// continues and the next cycle reopens the connection.
						Log.Write(ex,
							MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.CommonSyncError));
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
			RequestProcessor rp = new RequestProcessor(SystemType.SAM, dataBase, packetSize, checkTerminatedHandler);
			rp.Process();
		}
		
		private void ProcessUserForm()
		{
			UserFormProcessor ufp = new UserFormProcessor(dataBase, packetSize, checkTerminatedHandler);
			ufp.Process();
		}
		
		private bool RefreshDBConnection()
		{
			try
			{
				if (!dataBase.IsOpened())
				{
					dataBase.Open(null, false, false);
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				return false;
			}
		}

		private void Sleep(int time)
		{
			// With 20000 ms the loop wakes about 400 times, 50 ms apart, and leaves early once the
			// flag is set.
			DateTime wakeUpTime = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);
			while (!isTerminated && DateTime.UtcNow < wakeUpTime)
			{
				Thread.Sleep(50);
			}
		}

		private bool GetIsTerminated()
		{
			return isTerminated;
		}

		private static void CheckParameters(Hashtable processingParam)
		{
			if (!processingParam.Contains(DBConst.SAMRequestDataProcessPeriod))
				throw new MPException(CultureStrings.ParamAbsent + DBConst.SAMRequestDataProcessPeriod);
			if (!processingParam.Contains(DBConst.PacketSize))
				throw new MPException(CultureStrings.ParamAbsent + DBConst.PacketSize);
		}
	}
}
