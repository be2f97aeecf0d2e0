/*
 * Runs a background worker that repeatedly waits, asks subscribers for permission to start a
 * cycle, and takes the shared DataPrepareMonitor lock. If the source database shows modified
 * departments, new scales or new parser data, it rebuilds scale data through the art, tare, text
 * and fixed-key parsers. Start creates the worker thread and Stop ends it, while Break/Abort calls
 * on the parsers end a running cycle from outside through their exceptions. The two database
 * connections are opened per cycle and given to every parser, and every exit path releases the
 * connections and the lock. Progress is reported through InfoChanged, StartCycleRequest and
 * EndCycle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser
{
	internal class ScaleDataParser : RoleInfo
	{
		/// <summary>
		/// Created on the worker thread in Execute, so they stay null until the first cycle starts
		/// and the Break/Abort helpers check for that.
		/// </summary>
		ArtParser		artParser;
		TareParser		tareParser;
		ETxtParser		txtParser;
		FixedKeyParser	keyParser;

		/// <summary>
		/// Pause between cycles in milliseconds (30 s); the first cycle skips it.
		/// </summary>
		int				cycleTimeout = 30*1000;
		/// <summary>
		/// Pause after an unexpected cycle error (60 s) before the loop tries again.
		/// </summary>
		int				errorTimeout = 60*1000;
		bool			inCycle;
		bool			inCycleRequest;
		/// <summary>
		/// Polled by Sleep and the request loop, so setting it ends waits within about 50 ms.
		/// </summary>
		bool			isTerminated;
		Thread			parserThread;
		/// <summary>
		/// Comma-separated area ids used to filter departments in HasModifiedData; empty means no
		/// filter.
		/// </summary>
		string			suppSArea = "";

		/// <summary>
		/// These initial instances are never opened; RequestLocalConnection replaces them each
		/// cycle and ReleaseLocalConnection sets them to null.
		/// </summary>
		IMPDataBase		mpDatabaseFrom = new MPBaseMediator();
		IMPDataBase		mpDatabaseTo = new MPBaseMediator();

		public ScaleDataParser()
			:base(RoleType.ScalesSyncManager)
		{
		}

		public event InfoChangedEventHandler InfoChanged;		
		public event StartCycleRequestEventHandler StartCycleRequest;
		public event EndCycleEventHandler EndCycle;

		
		/// <summary>
		/// The value "0" is treated the same as an empty area list. The thread is a background
		/// thread, so it does not keep the process alive on its own.
		/// </summary>
		public void Start(string suppSArea)
		{
			if (IsRunning)
			{
				throw new MPException( CultureStrings.ParserServiceAlreadyRun );
			}

			Log.Write( CultureStrings.ParserServiceStarting, Log.MessageType.Information, LogInfoMessage );
		
			if (suppSArea == "0") 
				suppSArea = "";

			this.suppSArea = suppSArea.Trim();

			isTerminated = false;
			parserThread = new Thread(new ThreadStart(Execute));
			parserThread.IsBackground = true;
			parserThread.Start();

			Log.Write( CultureStrings.ParserServiceStarted, Log.MessageType.Information, LogInfoMessage );
		}

		/// <summary>
		/// Sets the stop flag, aborts the running parsers so a cycle in progress unwinds, then
		/// polls every 100 ms until the worker thread has exited. This call blocks the caller until
		/// then.
		/// </summary>
		public void Stop()
		{
			if (!IsRunning)
			{
				return;
			}
			
			Log.Write( CultureStrings.ParserServiceStopping, Log.MessageType.Information, LogInfoMessage );
			isTerminated = true;
			AbortParsers();
			while (parserThread.IsAlive)
			{
				Thread.Sleep(100);
			}
			Log.Write( CultureStrings.ParserServiceStopped, Log.MessageType.Information, LogInfoMessage );
		}

		/// <summary>
		/// Makes the current cycle end through BreakException; the worker keeps running and waits
		/// for the next cycle.
		/// </summary>
		public void BreakParserAsync()
		{
			BreakParsers();
		}
		
		public bool IsRunning
		{
			get
			{
				return parserThread != null && parserThread.IsAlive;
			}
		}

		public bool InCycleRequest
		{
			get
			{
				return inCycleRequest;
			}
		}

		public bool InCycle
		{
			get
			{
				return inCycle;
			}
			set
			{
				inCycle = value;
			}
		}

		private void BreakParsers()
		{
			if (artParser != null)
				artParser.Break();

			if (tareParser != null)
				tareParser.Break();

			if (txtParser != null)
				txtParser.Break();
		}

		private void AbortParsers()
		{
			if (artParser != null)
				artParser.Abort();

			if (tareParser != null)
				tareParser.Abort();

			if (txtParser != null)
				txtParser.Abort();				
		}

		/// <summary>
		/// Opens two separate connections, one for reading and one for writing. If either open
		/// fails, both are closed and the exception is passed on to Execute's handlers.
		/// </summary>
		private void RequestLocalConnection()
		{
			try
			{
				mpDatabaseFrom = new MPBaseMediator();
				mpDatabaseFrom.Open(null, false, false);
	
				mpDatabaseTo = new MPBaseMediator();
				mpDatabaseTo.Open(null, false, false);
			}
			catch(Exception)
			{
				ReleaseLocalConnection();
				throw;
			}
		}

		private void ReleaseLocalConnection()
		{
			if (mpDatabaseFrom != null)
				mpDatabaseFrom.Close();

			if (mpDatabaseTo != null)
				mpDatabaseTo.Close();

			mpDatabaseFrom = null;
			mpDatabaseTo = null;
		}

		/// <summary>
		/// Each loop pass is one cycle: wait, request, lock, check for work, then run the fixed
		/// sequence of parser steps. Every catch releases the connection and the lock. Abort-type
		/// exceptions end the thread, BreakException skips to the next cycle without raising
		/// EndCycle, and any other error raises EndCycle(false), publishes the error and waits
		/// errorTimeout.
		/// </summary>
		private void Execute()
		{
			try
			{
				bool isFirstWait = true;
			
				artParser = new ArtParser(suppSArea);
				tareParser = new TareParser(suppSArea);
				txtParser = new ETxtParser(suppSArea);
				keyParser = new FixedKeyParser(suppSArea);

				artParser.InfoChanged += new InfoChangedEventHandler(OnInfoChanged);
				tareParser.InfoChanged += new InfoChangedEventHandler(OnInfoChanged);
				txtParser.InfoChanged += new InfoChangedEventHandler(OnInfoChanged);
			
				while (!isTerminated)
				{
					try
					{
						inCycle = false;
						inCycleRequest = false;

						// Clears the error left by a failed previous cycle.
						SetError(null);
						SendInfoChanged(CultureStrings.ParseWaitCycle);
						if (!isFirstWait)
							Sleep( cycleTimeout );

						isFirstWait = false;

						SendInfoChanged(CultureStrings.ParseCycleRequest);
						bool cancel = true;

						inCycleRequest = true;

						// With no subscribers, cancel stays false and the request is granted at
						// once. Otherwise it is re-asked every second until no handler cancels or
						// the service is stopping.
						while (cancel)
						{
							if (isTerminated) break;

							SendStartCycleRequest(out cancel);
							
							if (cancel)
							{
								Sleep(1000);
							}
						}

						inCycle = true;
						inCycleRequest = false;


						// If another role holds the data lock, this cycle is dropped and the loop
						// returns to the wait step.
						if (!DataPrepareMonitor.TryLock(this))
						{
							continue;
						}
						
						SendInfoChanged(CultureStrings.ParseRequestAccepted);

						// A stop during the request loop still reaches this point, so the lock
						// just taken is given back before leaving.
						if (isTerminated)
						{
							DataPrepareMonitor.Release(this);
							break;
						}

						RequestLocalConnection();

						// The parsers must get the fresh connections before HasNewData is called
						// below.
						artParser.DBFrom = mpDatabaseFrom;
						artParser.DBTo = mpDatabaseTo;

						tareParser.DBFrom = mpDatabaseFrom;
						tareParser.DBTo = mpDatabaseTo;
				
						txtParser.DBFrom = mpDatabaseFrom;
						txtParser.DBTo = mpDatabaseTo;

						keyParser.DBFrom = mpDatabaseFrom;
						keyParser.DBTo = mpDatabaseTo;
						
						
						// When nothing has changed, the cycle ends as successful without touching
						// scale data.
						if (!HasModifiedData() && !HasNewScales() 
							&& !artParser.HasNewData() && !tareParser.HasNewData() && !txtParser.HasNewData() && !keyParser.HasNewData())
						{
							ReleaseLocalConnection();
							DataPrepareMonitor.Release(this);
							SendEndCycle(true);
							continue;
						}

						Log.Write( CultureStrings.ParseStarted, Log.MessageType.Information, LogInfoMessage );
					
						SendInfoChanged(CultureStrings.ParseDelUnused);

						artParser.ClearSDeptForReload();
						tareParser.ClearSDeptForReload();
						txtParser.ClearSDeptForReload();
						keyParser.ClearSDeptForReload();

						artParser.UnMapScales();
						tareParser.UnMapScales();
						txtParser.UnMapScales();		
						keyParser.UnMapScales();


						SendInfoChanged(CultureStrings.ParseMapScales);

						artParser.MapNewScales();
						tareParser.MapNewScales();
						txtParser.MapNewScales();	
						keyParser.MapNewScales();
						
						// Resets scales with status NewScale and a department to NoStatus after
						// they have been mapped. HasNewScales counts exactly that set, so these
						// scales no longer trigger a cycle.
						ReduceScaleStatus();
				
						SendInfoChanged(CultureStrings.GenPrepare);

						tareParser.PrepareScaleTare();
						txtParser.PrepareScaleTxt();
						artParser.PrepareScaleArt();
				

						// The art pass with true runs before GenCollection is rebuilt; the pass
						// with false and the other Ex passes run after it.
						artParser.PrepareScaleArtEx( true );

						tareParser.MarkObsolete();
						txtParser.MarkObsolete();

						SendInfoChanged(CultureStrings.GenPrepare);
						UpdateGenList();

						artParser.PrepareScaleArtEx( false );
						tareParser.PrepareScaleTareEx();
						txtParser.PrepareScaleTxtEx();
						keyParser.PrepareFixedKeys();

						// Resets the per-department update counters that HasModifiedData tests, so
						// the same changes do not start another cycle.
						ClearSDeptStatus();

						artParser.UpdateScaleDirs();
						tareParser.UpdateScaleDirs();
						txtParser.UpdateScaleDirs();
						keyParser.UpdateScaleDirs();


						Log.Write( CultureStrings.ParseFinished, Log.MessageType.Information, LogInfoMessage );
						ReleaseLocalConnection();
						DataPrepareMonitor.Release(this);
						SendEndCycle(true);
					}
					catch(System.Threading.ThreadAbortException)
					{
						ReleaseLocalConnection();
						DataPrepareMonitor.Release(this);
						SendEndCycle(false);
						return;
					}
					catch(AbortException)
					{
						ReleaseLocalConnection();
						DataPrepareMonitor.Release(this);
						SendEndCycle(false);
						Log.Write( CultureStrings.ParseStoppedByUser, Log.MessageType.Warning, LogInfoWarning );
						return;
					}
					catch(BreakException)
					{
						ReleaseLocalConnection();
						DataPrepareMonitor.Release(this);
						inCycle = false;

						Log.Write( CultureStrings.ParseBreakedByUse, Log.MessageType.Warning, LogInfoWarning );
						
					}
					catch(Exception exc)
					{
						Log.Write( exc, LogInfoError );
						ReleaseLocalConnection();
						DataPrepareMonitor.Release(this);
						SendEndCycle(false);
						inCycle = false;
						SendInfoChanged(exc.Message);
						SetError(exc);
						Sleep( errorTimeout );
					}
				
				}//while
			}
			catch(System.Exception generalExc)
			{
				// A thread abort outside a cycle ends the thread quietly; other errors are logged
				// and published.
				if (generalExc is System.Threading.ThreadAbortException) return;
				Log.Write( generalExc, LogInfoError );
				SendInfoChanged(generalExc.Message);
				SetError(generalExc);
			}
			finally
			{
				// Runs on every exit so IsRunning callers never see stale cycle flags, and
				// detaches the handlers added at the start.
				inCycle = false;
				inCycleRequest = false;

		
				if (artParser != null)
					artParser.InfoChanged -= new InfoChangedEventHandler(OnInfoChanged);

				if (tareParser != null)
					tareParser.InfoChanged -= new InfoChangedEventHandler(OnInfoChanged);

				if (txtParser != null)
					txtParser.InfoChanged -= new InfoChangedEventHandler(OnInfoChanged);
					
			}

		}

		private void ReduceScaleStatus()
		{
			string query = string.Format("update {0} set {1}={2} where {1}={3} and {4} is not null",
				SyncConst.Scale.TableName, 
				SyncConst.Scale.ScaleStatus, 
				(int)ScaleManager.Globals.ScaleStatus.NoStatus,
				(int)ScaleManager.Globals.ScaleStatus.NewScale,
				SyncConst.Scale.SDeptID);
				
			((IMPDbCommandExecuter)mpDatabaseTo).ExecuteNonQuery( query );
		}
		
		private void ClearSDeptStatus()
		{
			string query = string.Format("update {0} set {1}={2},{3}=0,{4}=0",
				SyncConst.ScaleSDept.TableName, 
				SyncConst.ScaleSDept.ReloadData, 
				(int)ScaleManager.Globals.DataLoadStatus.All_Info_Loaded,
				SyncConst.ScaleSDept.UpdateSNum,
				SyncConst.ScaleSDept.UpdateKeys);
				
			((IMPDbCommandExecuter)mpDatabaseTo).ExecuteNonQuery( query );
		}

		/// <summary>
		/// Reads through the source connection; a null, DBNull or zero count means no new scales.
		/// </summary>
		private bool HasNewScales()
		{
			string query = string.Format("select count(*) from {0} where {1}={2} and {3} is not null",
				SyncConst.Scale.TableName, 
				SyncConst.Scale.ScaleStatus, 
				(int)ScaleManager.Globals.ScaleStatus.NewScale,
				SyncConst.Scale.SDeptID);
			
			object retVal = ((IMPDbCommandExecuter)mpDatabaseFrom).GetScalar( query );
			if (retVal == null || retVal is DBNull || Convert.ToInt32(retVal) == 0)
				return false;

			return true;
		}
		
		/// <summary>
		/// Counts non-deleted departments of non-deleted areas that have a positive ReloadData,
		/// UpdateSNum or UpdateKeys. Only the area ids that parse as integers are kept, so "3, x,5"
		/// becomes the filter "in (3,5)". If none parse, no area filter is applied.
		/// </summary>
		private bool HasModifiedData()
		{
			string query;
			
			string buddiesFilter = "";
			if (suppSArea.Length > 0)
			{
				List<string> areaIds = new List<string>();
				foreach (string part in suppSArea.Split(','))
				{
					int areaId;
					if (int.TryParse(part.Trim(), out areaId))
						areaIds.Add(areaId.ToString());
				}
				if (areaIds.Count > 0)
					buddiesFilter = string.Format(" and {0}.{1} in ({2}) ", 
						SyncConst.ScaleSDept.TableName,SyncConst.ScaleSDept.SAreaID, string.Join(",", areaIds.ToArray()));
			}
			
			query = string.Format("select count(*) from {0},{1} where ({2}>0 or {3}>0 or {8}>0) " +
				"and {0}.{5}=0 {4} and {0}.{6}={1}.{7} and {1}.{5}=0",
				SyncConst.ScaleSDept.TableName, 
				SyncConst.ScaleSArea.TableName, 
				SyncConst.ScaleSDept.ReloadData, 
				SyncConst.ScaleSDept.UpdateSNum,
				buddiesFilter ,
				SyncConst.DelFlagField,
				SyncConst.ScaleSDept.SAreaID,
				SyncConst.ScaleSArea.SAreaID,
				SyncConst.ScaleSDept.UpdateKeys
				);
			
			object retVal = ((IMPDbCommandExecuter)mpDatabaseFrom).GetScalar( query );
			if (retVal == null || retVal is DBNull || Convert.ToInt32(retVal) == 0)
				return false;

			return true;
		}

		/// <summary>
		/// Rebuilds the generator list from every non-deleted department. Tare and text are always
		/// added; art is added only when ArtForceNum is ArtAndETxt. For example, two departments
		/// with one ArtAndETxt give five entries.
		/// </summary>
		private void UpdateGenList()
		{
			GenCollection.Clear();

			DataTable deptData = GetSDeptToParse();

			foreach (DataRow row in deptData.Rows)
			{
				int rowSDeptID = Convert.ToInt32( row[SyncConst.ScaleSDept.SDeptID] );
				
				ScaleManager.Globals.ForceNum artForceNum = (ScaleManager.Globals.ForceNum)Convert.ToInt32( row[SyncConst.ScaleSDept.ArtForceNum] );
				
				if (artForceNum == ScaleManager.Globals.ForceNum.ArtAndETxt)
				{
					GenCollection.Add( Generator.DirType.dirArt, rowSDeptID );
				}

				GenCollection.Add( Generator.DirType.dirTare, rowSDeptID );
				GenCollection.Add( Generator.DirType.dirETxt, rowSDeptID );
			}

			GenCollection.InitAll(mpDatabaseFrom);
		}

		private void UpdateGenList(Generator.DirType dirType)
		{
			GenCollection.Clear( dirType );

			DataTable deptData = GetSDeptToParse();

			foreach (DataRow row in deptData.Rows)
			{
				int rowSDeptID = Convert.ToInt32( row[SyncConst.ScaleSDept.SDeptID] );
				
				ScaleManager.Globals.ForceNum artForceNum = (ScaleManager.Globals.ForceNum)Convert.ToInt32( row[SyncConst.ScaleSDept.ArtForceNum] );
				
				if (dirType != Generator.DirType.dirArt || artForceNum == ScaleManager.Globals.ForceNum.ArtAndETxt)
				{
					GenCollection.Add( dirType, rowSDeptID );
				}
			}

			GenCollection.Init(mpDatabaseFrom, dirType);
		}
		
		/// <summary>
		/// Returns all non-deleted departments, unsorted, read through the source connection.
		/// </summary>
		private DataTable GetSDeptToParse()
		{
			return mpDatabaseFrom.GetDir
				(
				SyncConst.ScaleSDept.TableName, 
				SyncConst.DelFlagField + "=0",// WhereClause
				"", //sortClause	
				"",
				false
				);
		}

				
		/// <summary>
		/// Waits in 50 ms steps so that a Stop request ends the wait early instead of blocking Stop
		/// for the full timeout.
		/// </summary>
		private void Sleep(int time)
		{
			DateTime startTime = DateTime.Now;
			DateTime stopTime = startTime + new TimeSpan(0,0,0,0, time);
			while (!isTerminated && DateTime.Now < stopTime)
			{
				System.Threading.Thread.Sleep(50);
			}
		}

		/// <summary>
		/// All handlers share one args object, so any handler that sets Cancel makes the cycle wait
		/// another second.
		/// </summary>
		private void SendStartCycleRequest(out bool cancel)
		{
			cancel = false;
			if (StartCycleRequest != null)
			{
				StartCycleRequestEventArgs args = new StartCycleRequestEventArgs();
				StartCycleRequest(this, args);
				cancel = args.Cancel;
			}
		}

		private void SendEndCycle(bool isSuccessful)
		{
			if (EndCycle != null)
			{
				EndCycleEventArgs args = new EndCycleEventArgs(isSuccessful);
				EndCycle(this, args);
			}
		}

		/// <summary>
		/// Forwards parser progress with the parser as sender, unlike SendInfoChanged, which sends
		/// this object and its RoleType.
		/// </summary>
		private void OnInfoChanged(object sender, InfoEventArgs args)
		{
			if (InfoChanged != null)
			{
				InfoChanged(sender, args);
			}
		}

		private void SendInfoChanged(string msg)
		{
			if (InfoChanged != null)
			{
				InfoChanged(this, new InfoEventArgs(msg, RoleType));
			}
		}

	}
}
