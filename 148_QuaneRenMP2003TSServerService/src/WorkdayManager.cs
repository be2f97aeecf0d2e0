/*
 * Keeps a workday and a session open for one system and sales area, and exposes their IDs through
 * IWorkdayData. Start runs UpdateData once on the calling thread and then starts a background
 * worker. The worker wakes every minute and runs UpdateData again in its asking mode when the time
 * that SchedulerCalculator computes has just passed. UpdateData opens a missing or closed workday,
 * closes and reopens an existing one, and creates a session when none is open. In asking mode,
 * RequestWorkdayOpen subscribers can refuse, and ProcessingFinished follows granted work.
 */
using System;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Service;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.DBAccess;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal class WorkdayManager : IWorkdayData
	{
		#region Class constructor

		/// <summary>
		/// Poll interval of the worker in milliseconds. Setting terminateEvent ends the wait early.
		/// </summary>
		private const int WaitPeriod = 60000;

		#endregion
		#region Public Methods
        /// <summary>
        /// Age after which the UpdateData run from Start closes and reopens the workday.
        /// </summary>
        static readonly TimeSpan WorkDayPeriod = TimeSpan.FromHours(24);
		/// <summary>
		/// Throws if the worker is already running. UpdateData swallows its own exceptions, so when
		/// Start returns the IDs are loaded or IsDataLoaded is false.
		/// </summary>
		public void Start(int systemID, int sareaID, DateTime workdayOpenTime)
		{
			if(IsRunning)
				throw new TSException(CultureStrings.WorkdayManagerAlreadyRunning);

			this.systemID	= systemID;
			this.sareaID	= sareaID;

			scheduleParam = new ScheduleParam();
			scheduleParam.DayStartFrom	= DateTime.Now;
			scheduleParam.PeriodTp		= PeriodType.Hours;
			scheduleParam.PeriodVal		= 1;
			scheduleParam.StartAtDay	= 0;
			scheduleParam.StartAtTime	= workdayOpenTime;

			// Clears any signal left by an earlier Stop so that the new worker does not exit on
			// its first wait.
			terminateEvent.Reset();
			dataLoaded	= false;
			UpdateData(false, true);
			thread = new Thread(new ThreadStart(ThreadProc));
			// The worker is a background thread, so it does not keep the process alive.
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			terminateEvent.Set();
			// Polls every 100 ms until the worker has seen the event and exited, and returns at
			// once if no worker was ever started.
			while(IsRunning)
				Thread.Sleep(100);
		}

		public bool IsRunning
		{
			get
			{
				return ((null != thread) && thread.IsAlive);
			}
		}

		public event EventHandler<WorkdayOpenEventArgs> RequestWorkdayOpen
		{
			add {lock(eventGuard) requestWorkdayOpenHandler += value;}
			remove {lock(eventGuard) requestWorkdayOpenHandler -= value;}
		}

		public event EventHandler<EventArgs> ProcessingFinished
		{
			add {lock(eventGuard) processingFinishedHandler += value;}
			remove {lock(eventGuard) processingFinishedHandler -= value;}
		}

		public bool IsDataLoaded
		{
			get{return dataLoaded;}
		}

		public int SystemID
		{
			get {return systemID;}
		}

		public int SAreaID
		{
			get {return sareaID;}
		}

		public int CashierID
		{
			get {return 0;}
		}

		public int WorkdayID
		{
			get {return workdayID;}
		}

		public int SessID
		{
			get {return sessID;}
		}

		#endregion
		#region Private methods

		private void ThreadProc()
		{
			RecalculateNextActionTime();

			while(true)
			{
				// Exceptions are logged and the loop keeps going, although the runtime rethrows a
				// ThreadAbortException at the end of its catch block.
				try
				{
					// Returns true only when Stop has set the event. Otherwise the wait times out
					// after WaitPeriod.
					if(true == terminateEvent.WaitOne(WaitPeriod, false))
						break;
					
					DateTime now = DateTime.Now;
					if(now < nextActionTime)
						continue;

					// Updates only within 10 minutes after the scheduled time. Example: a time
					// scheduled for 08:00 and first checked at 08:12 is skipped, and only the next
					// time is computed.
					TimeSpan ts = now - nextActionTime;
					if((ts.TotalMinutes >= 0) && (ts.TotalMinutes < 10))
						UpdateData(true, false);

					// Runs after every due check, whether or not an update happened, so a missed
					// slot is never retried.
					RecalculateNextActionTime();
				}
				catch(System.Threading.ThreadAbortException e)
				{
					Log.Write(e, Log.MessageType.Error);
				}
				catch(QuaneRen.MP2003.Globals.AbortException e)
				{
					Log.Write(e, Log.MessageType.Error);
				}
				catch(Exception e)
				{
					Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_ProcessStackException));
				}
			}
		}

		private void RecalculateNextActionTime()
		{
			nextActionTime = SchedulerCalculator.CalculateNextArcSession(scheduleParam);
		}

		private bool SendRequestWorkdayOpen()
		{
			// Copies the delegate first so that a concurrent unsubscribe cannot turn it null
			// between the check and the call.
			EventHandler<WorkdayOpenEventArgs> handler = requestWorkdayOpenHandler;
			if(null != handler)
			{
				WorkdayOpenEventArgs arg = new WorkdayOpenEventArgs();
				handler(this, arg);
				// Canceled starts as true, so some handler must set it to false to allow the work.
				// With no subscribers the answer is no.
				return (!arg.Canceled);
			}

			return false;
		}

		private void SendProcessingFinished()
		{
			EventHandler<EventArgs> handler = processingFinishedHandler;
			if(null != handler)
				handler(this, new EventArgs());
		}

		private void UpdateData(bool askPermission, bool checkWorkDayPeriod)
		{
			// Set once permission is granted, so later steps in the same run do not ask again and
			// the finally block knows to send ProcessingFinished.
			bool needProcessing = false;
			try
			{
				DbDataProvider dbDataProvider = new DbDataProvider();
				DbPrimaryKeyHolder primaryKeyHolder = new DbPrimaryKeyHolder(null);
				DbContextManager contextManager = new DbContextManager(dbDataProvider, primaryKeyHolder);
				IPermissionChecker permissionChecker = new AllowAllPermissionChecker();

				RPArtDirGateway rpArtDirGateway = new RPArtDirGateway(contextManager, permissionChecker);
				CashReqGateway cashReqGateway = new CashReqGateway(contextManager, permissionChecker);
				WorkDayGateway workDayGateway = new WorkDayGateway(contextManager, permissionChecker);
				SessGateway sessGateway = new SessGateway(contextManager, permissionChecker);

                WorkDay wd = workDayGateway.LoadLast(sareaID, systemID);
				// A missing or closed workday is opened inside a context, after permission is
				// asked when askPermission is set. A refusal here also clears dataLoaded.
				if((null == wd) || wd.IsClosed)
				{
					dataLoaded = false;

					if(askPermission && (!needProcessing))
					{
						needProcessing = SendRequestWorkdayOpen();
						if(!needProcessing)
							return;
					}

					using(contextManager.CreateContext())
					{
						wd = WorkDayService.OpenWorkDay(systemID, sareaID, 0, 
							workDayGateway, cashReqGateway, rpArtDirGateway);
					}
				}

				Sess s = sessGateway.LoadLast(wd);
				// With checkWorkDayPeriod false, as in the worker, this branch always runs. With
				// it true, as in Start, it runs only once the workday is at least 24 hours old;
				// for example, a workday opened at 09:00 yesterday and checked at 09:05 today. An
				// open session is closed with zero sums, then the workday is closed and a new one
				// opened.
				if((!checkWorkDayPeriod) || (checkWorkDayPeriod && ((DateTime.Now - wd.WorkDayStart) >= WorkDayPeriod)))
				{
					if(askPermission && (!needProcessing))
					{
						needProcessing = SendRequestWorkdayOpen();
						if(!needProcessing)
							return;
					}

					Cashier c = new Cashier(0, string.Empty, false, false, string.Empty, 0);
					if(null != s && (!s.IsClosed))
					{
						SessEndGateway sessEndGateway = new SessEndGateway(contextManager, permissionChecker);
						SessEnd se = s.Close(c, new Money(0), new Money(0));
						sessEndGateway.Save(se);
						dataLoaded = false;
					}

					WorkDayEndGateway workDayEndGateway = new WorkDayEndGateway(contextManager, permissionChecker);
					WorkDayEnd wde = wd.Close(c);
					workDayEndGateway.Save(wde);
					dataLoaded = false;
					wd = WorkDayService.OpenWorkDay(systemID, sareaID, 0, 
						workDayGateway, cashReqGateway, rpArtDirGateway);

					// The old session belonged to the closed workday, so the next step must create
					// a new one.
					s = null;
				}

				// Creates and saves a session whenever none is open, including right after a
				// workday has been reopened.
				if((null ==s ) || s.IsClosed)
				{
					if(askPermission && (!needProcessing))
					{
						needProcessing = SendRequestWorkdayOpen();
						if(!needProcessing)
							return;
					}

					s = sessGateway.CreateNew(wd);
					s.SessionStart = DateTime.Now;
					sessGateway.Save(s);
				}

				// Reached only when every step succeeds. A refusal or an exception leaves the
				// previous IDs in place.
				workdayID	= wd.WorkDayID;
				sessID		= s.SessID;
				dataLoaded	= true;
			}
			catch(Exception e)
			{
				Log.Write(e, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.RC_ProcessStackException));
			}
			finally
			{
				// Sent only in asking mode and only after a granted request, even when a later
				// step threw.
				if(askPermission)
				{
					if(needProcessing)
						SendProcessingFinished();
				}
			}
		}

		#endregion
		#region Private data

		private Thread				thread;
		private AutoResetEvent		terminateEvent	= new AutoResetEvent(false);
		private bool				dataLoaded;
		private int					workdayID;
		private int					sessID;
		private int					sareaID;
		private int					systemID;
		private object				eventGuard		= new object();
		private EventHandler<WorkdayOpenEventArgs> requestWorkdayOpenHandler;
		private EventHandler<EventArgs> processingFinishedHandler;
		private DateTime			nextActionTime;
		private ScheduleParam		scheduleParam;

		#endregion
	}

	internal class WorkdayOpenEventArgs : EventArgs
	{
		#region Constructors

		public WorkdayOpenEventArgs()
		{}

		#endregion
		#region Properties

		public bool Canceled
		{
			get
			{
				return canceled;
			}
			set
			{
				canceled = value;
			}
		}

		#endregion
		#region Private data

		/// <summary>
		/// Defaults to true, so the request counts as refused unless a handler sets it to false.
		/// </summary>
		private bool canceled = true;

		#endregion
	}
}
