/*
 * Coordinates a data-sync component, a main data pump, a second SAreaManager pump, a
 * scheduled-notify manager and two integration services, starting them from parameter tables and
 * stopping them together. Start validates the remoting file and required keys, configures remoting
 * once, then starts each component in turn; if one fails, it stops what is already running and
 * rethrows. Pump events are handled under one shared lock. New data suspends the sync, a pump
 * cycle is refused while the other pump is mid-cycle, and cycle ends resume an incremental sync.
 * In schedule mode, a remote notify request sets a static flag that lets exactly one terminal pump
 * cycle run, and its progress is reported through IMPSyncNotify.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Services;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.DataSync;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.SyncService.DataSyncClient;
using QuaneRen.MP2003.SyncService.SAManager;
using QuaneRen.Globals.Remoting.Sink.CompressSink;
using QuaneRen.Globals.Service.CompressProvider.Consts;
using QuaneRen.MP2003.SyncService.Loyalty;

namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	/// <summary>
	/// Each constructor stores the new instance in a static field, so the static accessor and the
	/// static request flag always refer to the most recently constructed manager.
	/// </summary>
	public class SyncManager : IMPSyncNotify
	{
		/// <summary>
		/// PostCommand compares exact values, so cmdBoth reaches both the sync and the pump, while
		/// cmdSyncManager reaches only the notify manager.
		/// </summary>
		public enum SyncCommandType
		{
			cmdDataSync = 1,
			cmdDataPump = 2,
			cmdBoth = 3,
            cmdSyncManager = 4
		}

		/// <summary>
		/// Reset at every Start; set true only when the pump channel is Http and dbType is
		/// DataClient, which makes terminal pump cycles wait for a notify request.
		/// </summary>
		private bool	 runPumpBySchedule = false;
		/// <summary>
		/// Static, so it is shared by every instance. An accepted notify request sets it; Start and
		/// the end of each scheduled terminal cycle clear it.
		/// </summary>
		private static bool havePumpRequest = false;

		private IMPDataSync				dataSync = new MPDataSync();
		private IMPDataPump				dataPump = new MPDataPump();
		/// <summary>
		/// Unlike dataPump, this instance is never replaced, so it is reused across restarts.
		/// </summary>
		private IMPDataPump				saMgrDataPump = new MPDataPump();
		private SyncGuard				syncGuard = new SyncGuard();
		/// <summary>
		/// Holds the last constructed manager; GetIMPSyncNotify returns it, and it is null until
		/// the first constructor runs.
		/// </summary>
		private static	 IMPSyncNotify			impSyncNotify;
		private QuaneRen.MP2003.Globals.ClientsSyncType	clientsSyncType = ClientsSyncType.cstAutomatic;
		private QuaneRen.MP2003.Globals.SyncStartType	syncStartType = SyncStartType.sstFull;
		private IChannel		notifyChannel = null;
		private int				notifyPort = 0;
		private MPNotifyManager	notifyManager = new MPNotifyManager();
		/// <summary>
		/// Moves from stWaiting on an accepted request, to stRunning at cycle start, to
		/// stFinishedOk or stFinishedError at cycle end, and back to stTerminated when Stop halts a
		/// running pump.
		/// </summary>
		private SyncProcessStatus	syncProcessStatus = SyncProcessStatus.stTerminated;
		private ChannelType	notifyChannelType = ChannelType.Tcp;
		/// <summary>
		/// These flags make remoting configuration and tracking registration happen only once per
		/// instance, because a restarted manager would otherwise configure the same file and
		/// handler again.
		/// </summary>
		private bool	remotingActivated = false;
		private bool	trackingActivated = false;


		#region public methods
		public SyncManager()
		{
			impSyncNotify = this;
		}

        public void Start(Hashtable syncParam, Hashtable pumpParam, Hashtable saMgrPumpParam, Hashtable processingPumpParam, Hashtable samRequestParam, SyncStartType startType)
        {
            Log.Write(CultureString.SyncManagerStarting, Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(
                LogEventCodes.DataServer.MSGS_SYNCSTARTED));

            Log.Write(String.Format(
                "syncParam is null: {0},pumpParam is null: {1},saMgrPumpParam is null: {2},startType={3}",
                syncParam == null, pumpParam == null, saMgrPumpParam == null, startType),
                Log.MessageType.Debug, this);

            // Must come before RemotingConfiguration.Configure, which reads the same file.
            CheckConfig();

            runPumpBySchedule = false;
            syncStartType = startType;
            // Drops any request left from a previous run, so a scheduled cycle cannot start from a
            // stale flag.
            ClearScheduledRequest();

            if (!remotingActivated)
            {
                RemotingConfiguration.Configure(Const.RemotingFileName, false);
                remotingActivated = true;
            }
            if (!trackingActivated)
            {
                TrackingServices.RegisterTrackingHandler(new TrackingHandler());
                trackingActivated = true;
            }

            // A null table skips the sync entirely; otherwise all five keys are mandatory, and a
            // missing one throws before anything is started.
            if (syncParam != null)
            {
                if (!syncParam.ContainsKey(DBConst.ClientsSyncType))
                {
                    throw new MPException(CultureString.ParamAbsent + DBConst.ClientsSyncType);
                }
                if (!syncParam.ContainsKey(DBConst.SyncSchedule))
                {
                    throw new MPException(CultureString.ParamAbsent + DBConst.SyncSchedule);
                }
                if (!syncParam.ContainsKey(DBConst.SyncScheduleClients))
                {
                    throw new MPException(CultureString.ParamAbsent + DBConst.SyncScheduleClients);
                }
                if (!syncParam.ContainsKey(DBConst.SyncPeriod))
                {
                    throw new MPException(CultureString.ParamAbsent + DBConst.SyncPeriod);
                }
                if (!syncParam.ContainsKey(DBConst.SyncUsePeriod))
                {
                    throw new MPException(CultureString.ParamAbsent + DBConst.SyncUsePeriod);
                }


                // The stored value must be a boxed ClientsSyncType, or this cast throws.
                clientsSyncType = (ClientsSyncType)syncParam[DBConst.ClientsSyncType];

                if (clientsSyncType == ClientsSyncType.cstScheduled &&
                    !syncParam.ContainsKey(DBConst.ScheduledSyncPort))
                {
                    throw new MPException(CultureString.ParamAbsent + DBConst.ScheduledSyncPort);
                }

                // StartDataSync stops the sync and removes its handler on failure, so an exception
                // here leaves nothing from this block running.
                StartDataSync(syncParam, startType);

                if (clientsSyncType == ClientsSyncType.cstScheduled)
                {
                    bool usePeriod = (bool)syncParam[DBConst.SyncUsePeriod];
                    int syncPeriod = Convert.ToInt32(syncParam[DBConst.SyncPeriod]);
                    string syncSheduler = (string)syncParam[DBConst.SyncSchedule];
                    ArrayList clientList = (ArrayList)syncParam[DBConst.SyncScheduleClients];
                    int scheduledPort = Convert.ToInt32(syncParam[DBConst.ScheduledSyncPort]);

                    // Example: usePeriod true with three clients starts a period-based notifier;
                    // usePeriod false with three clients uses the schedule string; an empty client
                    // list leaves the notify manager unstarted even in scheduled mode.
                    if (usePeriod && clientList.Count > 0)
                    {
                        notifyManager.Start(scheduledPort, syncPeriod, clientList);
                    }
                    else if (clientList.Count > 0)
                    {
                        notifyManager.Start(scheduledPort, syncSheduler, clientList);
                    }

                }
            }// -- if (syncParam != null) -- 

            try
            {
                if (pumpParam != null)
                {

                    // A new pump object is created on every Start. DataClient selects the
                    // server-client implementation, and any other dbType selects the plain pump.
                    if ((string)pumpParam[DBConst.dbType] == DBType.DataClient.ToString())
                    {
                        dataPump = new MPDataServerClient();
                    }
                    else
                    {
                        dataPump = new MPDataPump();
                    }

                    // Configure Data Pump ...
                    if (!pumpParam.ContainsKey(DBConst.PumpChannelType))
                    {
                        throw new MPException(CultureString.ParamAbsent + DBConst.PumpChannelType);
                    }
                    if (!pumpParam.ContainsKey(DBConst.NotifyPort))
                    {
                        throw new MPException(CultureString.ParamAbsent + DBConst.NotifyPort);
                    }

                    // Schedule mode is chosen only for this exact combination: Http channel and
                    // DataClient pump.
                    if ((ChannelType)pumpParam[DBConst.PumpChannelType] == ChannelType.Http &&
                        (string)pumpParam[DBConst.dbType] == DBType.DataClient.ToString())
                    {
                        runPumpBySchedule = true;
                    }

                    // Writes the sink provider chain back into the caller's table, because
                    // StartDataPump reads it from there.
                    pumpParam[DBConst.PumpSyncProvider] = CreateClientSinkProviders(pumpParam);

                    StartDataPump(pumpParam);

                    // Configure notify environment...
                    if (runPumpBySchedule)
                    {

                        int newNotifyPort = Convert.ToInt32(pumpParam[DBConst.NotifyPort]);
                        ChannelType channelType = (ChannelType)pumpParam[DBConst.PumpChannelType];

                        // An existing registered channel is reused when port and type match.
                        // Example: the old port is 9000 and the new one is 9001, so the old
                        // channel is unregistered first, because a second channel registered under
                        // the same name would fail.
                        if (notifyChannel != null &&
                            ChannelServices.GetChannel(notifyChannel.ChannelName) != null)
                        {
                            // Notification Channel is operational 
                            // Compare port and channel type
                            if (notifyPort != newNotifyPort || notifyChannelType != channelType)
                            {
                                ChannelServices.UnregisterChannel(notifyChannel);
                                notifyChannel = null;

                                CreateNotifyChannel(newNotifyPort, channelType);
                            }
                        }
                        else
                        {
                            CreateNotifyChannel(newNotifyPort, channelType);
                        }
                        Log.Write(
                            CultureString.ScheduleSyncClientStarted,
                            Log.MessageType.Debug,
                            MPLogInfoHolder.GetLogInfo(
                            LogEventCodes.DataPump.MSGS_NOTIFY_REQUEST_RECEIVED));
                    }
                }
            }
            catch (Exception)
            {
                // The SAreaManager pump has not started yet, so only the sync and main pump need
                // stopping before the exception propagates.
                if (dataSync.IsRunning)
                {
                    dataSync.Stop();
                    UnRegisterSyncMsg();
                }
                if (dataPump.IsRunning)
                {
                    dataPump.Stop();
                    UnRegisterPumpMsg();
                }
                throw;
            }


            #region StartSAMgrDataPump
            // On failure, StartSAMgrDataPump removes its own handlers; this block also stops the
            // sync and main pump, so the whole Start unwinds.
            try
            {
                if (saMgrPumpParam != null)
                {
                    StartSAMgrDataPump(saMgrPumpParam);
                }
            }
            catch (Exception)
            {
                if (dataSync.IsRunning)
                {
                    dataSync.Stop();
                    UnRegisterSyncMsg();
                }
                if (dataPump.IsRunning)
                {
                    dataPump.Stop();
                    UnRegisterPumpMsg();
                }
                throw;
            }
            #endregion StartSAMgrDataPump

            #region StartProcessingPump
            // Each integration service starts only when its table is given, after the pumps are
            // already running.
            if (processingPumpParam != null)
            {
                LoyaltyIntegrationService.Instance.Start(processingPumpParam);
            }
            #endregion StartProcessingPump

            #region StartSRIntegration
            if( samRequestParam!=null )
                SAMIntegrationService.Instance.Start(samRequestParam);
     
            #endregion StartSRIntegration
            Log.Write(
                CultureString.SyncManagerStarted,
                Log.MessageType.Debug,
                MPLogInfoHolder.GetLogInfo(
                LogEventCodes.DataServer.MSGS_SYNCSTARTED));
        }


		/// <summary>
		/// The finally block runs even on the early return, so handlers are always detached whether
		/// or not anything was running.
		/// </summary>
		public void Stop()
		{
			try
			{
				if( !IsRunning )
					return;

				Log.Write(
					CultureString.SyncManagerStopping,
					Log.MessageType.Debug,
					MPLogInfoHolder.GetLogInfo(
					LogEventCodes.DataServer.MSGS_SYNCSTARTED));

                // The integration services are stopped first, then the sync, both pumps and the
                // notify manager.
                SAMIntegrationService.Instance.Stop();

                LoyaltyIntegrationService.Instance.Stop();

				if( dataSync.IsRunning )
					dataSync.Stop(); 

                if( dataPump.IsRunning )
                {
                    dataPump.Stop();
                    // Status resets to terminated only when the main pump was actually running.
                    syncProcessStatus = SyncProcessStatus.stTerminated;
                }

                if( saMgrDataPump.IsRunning )
                    saMgrDataPump.Stop();


				if( notifyManager.IsRunning )
					notifyManager.Stop();

				Log.Write(
					CultureString.SyncManagerStopped,
					Log.MessageType.Debug,
					MPLogInfoHolder.GetLogInfo(
					LogEventCodes.DataServer.MSGS_SYNCSTARTED));
			}
			finally
			{
				UnRegisterSyncMsg();
				UnRegisterPumpMsg();
                UnRegisterSAMgrPumpMsg();
			}

		}

		/// <summary>
		/// A command for a component that is not running is silently ignored. cmdSyncManager needs
		/// the manager running and a ScheduledClientsSync entry whose value is an ArrayList.
		/// </summary>
		public void PostCommand(SyncCommandType cmdType, Hashtable cmdParam)
		{
			if( dataSync.IsRunning )
				if( cmdType == SyncCommandType.cmdDataSync || cmdType == SyncCommandType.cmdBoth )
					dataSync.PostCommand(cmdParam);

			if( dataPump.IsRunning )
				if( cmdType == SyncCommandType.cmdDataPump || cmdType == SyncCommandType.cmdBoth )
					dataPump.PostCommand(cmdParam);

			if( IsRunning && cmdType == SyncCommandType.cmdSyncManager )
				if( cmdParam.ContainsKey(SyncCommands.ScheduledClientsSync) )
				{
					ArrayList clients = (ArrayList)cmdParam[SyncCommands.ScheduledClientsSync];
					notifyManager.SyncClients( clients );
				}
		}

		/// <summary>
		/// Only these four count, so a running notify manager or SAM integration service alone does
		/// not keep the manager reported as running.
		/// </summary>
		public bool IsRunning 
		{
			get
			{
                return dataSync.IsRunning || dataPump.IsRunning || saMgrDataPump.IsRunning ||
                    LoyaltyIntegrationService.Instance.IsRunning;
			}
		}

	
		public bool IsSyncNotifyInCycle
		{
			get{ return notifyManager.InCycle; }
		}

		public bool IsSyncNotifyRunning
		{
			get{ return notifyManager.IsRunning; }
		}


		/// <summary>
		/// Works only if the sync object also implements IMPClientsList; otherwise the cast throws
		/// InvalidCastException.
		/// </summary>
		public IMPClientsList ClientsList
		{
			get{ return (IMPClientsList)dataSync; }
		}
		#endregion public methods

		#region private helpers
		/// <summary>
		/// Logs the missing path as a bad-config event and throws MPSyncException, aborting Start
		/// before any state changes.
		/// </summary>
		private void CheckConfig()
		{
			if( !File.Exists(Const.RemotingFileName) )
			{
				string errStr = CultureString.ConfigFileNotFound + Const.RemotingFileName;
				Log.Write(errStr,Log.MessageType.Error,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.MSGS_BAD_CONFIG) );
				throw new MPSyncException(errStr);			
			}

		}

		/// <summary>
		/// The channel is always a TCP server channel under a fixed name on the given port. Port
		/// and type are recorded only after registration succeeds, so a failed attempt leaves the
		/// old values and the next Start tries again.
		/// </summary>
		private void CreateNotifyChannel(int newPort, ChannelType newChannelType)
		{
			try
			{
				notifyChannel = new TcpServerChannel("65052D7E-B8F9-4283-89EC-FD88DC79C1FE", newPort);
				ChannelServices.RegisterChannel(notifyChannel, false);
			}
			catch(Exception)
			{
				// Clears a half-created channel, so the next Start does not treat it as
				// operational.
				if( notifyChannel != null )
				{
					ChannelServices.UnregisterChannel(notifyChannel);
					notifyChannel = null;
				}
				throw;
			}

			notifyPort = newPort;
			notifyChannelType = newChannelType;
		}

		/// <summary>
		/// Throws if the sync is already running. The handler is attached before Start, so messages
		/// raised during startup are already forwarded.
		/// </summary>
		private void StartDataSync(Hashtable param, SyncStartType startType)
		{
			if( dataSync.IsRunning )
			{
				string errStr = CultureString.DataSyncAlreadyRunning;
				Log.Write(errStr,Log.MessageType.Error,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.MSGS_ERROR) );
				throw new MPSyncException(errStr);
			}

			try
			{
				dataSync.InfoChanged += new InfoChangedEventHandler(OnInfoChanged);
				dataSync.Start(param, startType);
			}
			catch (Exception ex)
			{
				Log.Write(ex.Message, Log.MessageType.Error,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.MSGS_ERROR) );

				dataSync.Stop();
				UnRegisterSyncMsg();
				throw;
			}		
		}


		/// <summary>
		/// Handlers are attached before Run so no early event is missed. On failure, the handlers
		/// are detached but the pump is not stopped here; the caller's catch stops it if it is
		/// running.
		/// </summary>
		private void StartDataPump(Hashtable param)
		{
			if( dataPump.IsRunning )
			{
				string errStr = CultureString.DataPumpAlreadyRunning;
				Log.Write(errStr,Log.MessageType.Error,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.MSGS_ERROR) );
				throw new MPSyncException(errStr);
			}

			try
			{
				dataPump.NewData += new NewDataCheckedEventHandler(OnPumpNewData);
				dataPump.EndRecieveData += new EndRecieveDataEventHandler(OnPumpEndRecieveData);
				dataPump.StartCycleRequest += new StartCycleRequestEventHandler(OnPumpStartCycle);
				dataPump.EndCycle += new EndCycleEventHandler(OnPumpEndCycle);
				dataPump.InfoChanged += new InfoChangedEventHandler(OnInfoChanged);
                dataPump.QueryCommand += new QueryCommandEventHandler(OnPumpQueryCommand);

                // Only the server-client pump raises license updates, so the other pump type gets
                // no such handler.
                MPDataServerClient pump = dataPump as MPDataServerClient;
                if (pump != null)
                {
                    pump.LicUpdated += new LicUpdatedEventHandler(OnLicUpdated);
                }

				dataPump.Run(param);
			}
			catch (Exception ex)
			{
				Log.Write( ex.Message, Log.MessageType.Error,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.MSGS_ERROR) );

                UnRegisterPumpMsg();
				throw;
			}
		}


		/// <summary>
		/// The same start pattern as the main pump, except this pump gets no QueryCommand or
		/// license handlers.
		/// </summary>
		private void StartSAMgrDataPump(Hashtable param)
		{
			if( saMgrDataPump.IsRunning )
			{
				string errStr = CultureString.SAreaSyncAlreadyRunning;
				Log.Write(errStr,Log.MessageType.Error,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.MSGS_ERROR) );
				throw new MPSyncException(errStr);
			}

			try
			{
				saMgrDataPump.NewData += new NewDataCheckedEventHandler(OnPumpNewData);
				saMgrDataPump.EndRecieveData += new EndRecieveDataEventHandler(OnPumpEndRecieveData);
				saMgrDataPump.StartCycleRequest += new StartCycleRequestEventHandler(OnPumpStartCycle);
				saMgrDataPump.EndCycle += new EndCycleEventHandler(OnPumpEndCycle);
				saMgrDataPump.InfoChanged += new InfoChangedEventHandler(OnInfoChanged);
				saMgrDataPump.Run(param);
			}
			catch (Exception ex)
			{
				Log.Write( ex.Message, Log.MessageType.Error,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataServer.MSGS_ERROR) );

				UnRegisterSAMgrPumpMsg();
				throw;
			}
		}

		/// <summary>
		/// Cancel stays false when there is no new data or when the sync is not running. It is set
		/// true when the manager is stopped or the sync refuses to suspend. A successful suspend
		/// lasts until OnPumpEndCycle resumes it.
		/// </summary>
		private void OnPumpNewData(object sender, NewDataEventArgs args )
		{
			lock(syncGuard)
			{
				args.Cancel = false;
				if( !args.IsNewData )
					return;

				if( !IsRunning )
				{
					args.Cancel = true;
					return;
				}

				if(!dataSync.IsRunning )
					return;

				if( !dataSync.Suspend() )
				{
					args.Cancel = true;
					return;
				}
			}
		}

		/// <summary>
		/// The same rules as OnPumpNewData, but without the new-data check, so every query tries to
		/// suspend a running sync.
		/// </summary>
		private void OnPumpQueryCommand(object sender, QueryCommandEventArgs args )
		{
			lock(syncGuard)
			{
				args.Cancel = false;

				if( !IsRunning )
				{
					args.Cancel = true;
					return;
				}

				if(!dataSync.IsRunning )
					return;

				if( !dataSync.Suspend() )
				{
					args.Cancel = true;
					return;
				}
			}
		}

        /// <summary>
        /// Acts only after a crash start. A failed receive keeps crash mode so a later success can
        /// still act. The first success raises a full SyncAction and switches to full mode, so it
        /// happens once.
        /// </summary>
        private void OnPumpEndRecieveData(object sender, EndReceiveDataEventArgs args)
		{
			lock(syncGuard)
			{
				RoleType roleType = ((IMPDataPump)sender).GetRoleType();
				if( syncStartType == SyncStartType.sstCrash && !args.IsSuccessful )
					return;

				if( syncStartType == SyncStartType.sstCrash )
				{
					SendSyncAction(SyncActionType.satFull,args.IsSuccessful);
					syncStartType = SyncStartType.sstFull;
				}
			}
		}
	
        /// <summary>
        /// The pumps exclude each other: a Terminal cycle is refused while the SAreaManager pump is
        /// in a cycle, and the SAreaManager cycle is refused while the main pump is. Example in
        /// schedule mode: with no request flag, the terminal cycle is cancelled; with the flag set,
        /// the status becomes stRunning and the cycle proceeds.
        /// </summary>
        private void OnPumpStartCycle(object sender, StartCycleRequestEventArgs args)
		{
			lock(syncGuard)
			{
				RoleType roleType = ((IMPDataPump)sender).GetRoleType();

				args.Cancel = false;
				if( roleType == RoleType.Terminal && 
					saMgrDataPump.IsRunning &&
					((IMPDataPumpInfo)saMgrDataPump).InCycle )
				{
					args.Cancel = true;
					return;
				}
				if( roleType == RoleType.SAreaManager && 
					dataPump.IsRunning &&
					((IMPDataPumpInfo)dataPump).InCycle )
				{
					args.Cancel = true;
					return;
				}
			
					#region run by schedule

				if( dataPump.IsRunning &&
					runPumpBySchedule &&
					!HaveScheduledRequest() &&
					roleType == RoleType.Terminal )
				{
					args.Cancel = true;
					return;
				}

				if( dataPump.IsRunning &&
					runPumpBySchedule &&
					HaveScheduledRequest() &&
					roleType == RoleType.Terminal )
				{
					syncProcessStatus = SyncProcessStatus.stRunning;
				}
				#endregion run by schedule

				// Mark that DataPump in Cycle...
				if( roleType == RoleType.SAreaManager )
					((IMPDataPumpInfo)saMgrDataPump).InCycle = true;
				else if( roleType == RoleType.Terminal )
					((IMPDataPumpInfo)dataPump).InCycle = true;
			}
		}


        /// <summary>
        /// A suspended sync resumes only in incremental mode. When both pumps run, only the
        /// SAreaManager cycle end resumes it; a Terminal cycle end resumes it only when the
        /// SAreaManager pump is not running.
        /// </summary>
        private void OnPumpEndCycle(object sender, EndCycleEventArgs args)
		{
			lock(syncGuard)
			{
				RoleType roleType = ((IMPDataPump)sender).GetRoleType();
				if( dataSync.IsRunning && dataSync.IsSuspended &&
					syncStartType == SyncStartType.sstIncremental )
				{
					if( roleType == RoleType.SAreaManager || 
                        (roleType == RoleType.Terminal && !saMgrDataPump.IsRunning ) )
					{
						dataSync.Resume(SyncStartType.sstIncremental);
					}
				}

				// Recording the result and clearing the flag here means each accepted notify
				// request allows exactly one terminal cycle.
				if( runPumpBySchedule && roleType == RoleType.Terminal )
				{
					#region run by schedule
					if( args.IsSuccessful )
						syncProcessStatus = SyncProcessStatus.stFinishedOk;
					else
						syncProcessStatus = SyncProcessStatus.stFinishedError;

					ClearScheduledRequest();
					#endregion run by schedule
				}
			}
		}

		#endregion private helpers

		#region IMPSyncNotify implementation

		/// <summary>
		/// Requests are rejected while the pump is stopped or mid-cycle. Otherwise the shared flag
		/// is set and the status becomes stWaiting until OnPumpStartCycle picks it up.
		/// </summary>
		void IMPSyncNotify.OnNotifySyncRequest()
		{
			lock(syncGuard)
			{
				Log.Write(
					CultureString.NotifySyncRequestReceived,
					Log.MessageType.Debug,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataPump.MSGS_NOTIFY_REQUEST_RECEIVED));

				if( !dataPump.IsRunning || ((IMPDataPumpInfo)dataPump).InCycle )
				{
					Log.Write(
						CultureString.NotifySyncRequestRejected,
						Log.MessageType.Warning,
						MPLogInfoHolder.GetLogInfo(LogEventCodes.DataPump.MSGS_NOTIFY_REQUEST_REJECTED));
					return;
				}

				SetScheduledRequest();
				syncProcessStatus = SyncProcessStatus.stWaiting;
				Log.Write(
					CultureString.NotifySyncRequestAccepted,
					Log.MessageType.Debug,
					MPLogInfoHolder.GetLogInfo(LogEventCodes.DataPump.MSGS_NOTIFY_REQUEST_RECEIVED));
			}
		}

		/// <summary>
		/// Read without taking the lock, so it returns whatever status was last written.
		/// </summary>
		SyncProcessStatus IMPSyncNotify.GetSyncProcessStatus()
		{
			return syncProcessStatus;
		}

		/// <summary>
		/// Reports true only in schedule mode with the main pump running.
		/// </summary>
		bool IMPSyncNotify.IsRunning()
		{
			return runPumpBySchedule && dataPump != null && dataPump.IsRunning;
		}

		#endregion IMPSyncNotify implementation

		#region internal static method
		internal static IMPSyncNotify GetIMPSyncNotify()
		{
			return impSyncNotify;
		}
		#endregion internal static method

		#region private static helpers
		private static bool HaveScheduledRequest()
		{
			return havePumpRequest;
		}

		private static void ClearScheduledRequest()
		{
			havePumpRequest = false;
		}

		private static void SetScheduledRequest()
		{
			havePumpRequest = true;
		}


		#endregion private static helpers

		#region raising events 

		/// <summary>
		/// Events from the sync and both pumps are re-raised through InfoChanged with this manager
		/// as sender.
		/// </summary>
		public event InfoChangedEventHandler InfoChanged;
		public event SyncActionEventHandler SyncAction;

		private void SendInfoMsg(string msg, RoleType roleType)
		{
			if( InfoChanged != null )
			{
				InfoEventArgs args = new InfoEventArgs(msg,roleType);
				InfoChanged(this,args);
			}
		}

		#endregion raising events

		/// <summary>
		/// Removing a delegate built from the same method and target detaches the earlier handler,
		/// and removing one that is not attached does nothing, which lets Stop call this
		/// unconditionally.
		/// </summary>
		private void UnRegisterPumpMsg()
		{
			if( dataPump != null )
			{
				dataPump.NewData -= new NewDataCheckedEventHandler(OnPumpNewData);
				dataPump.EndRecieveData -= new EndRecieveDataEventHandler(OnPumpEndRecieveData);
				dataPump.StartCycleRequest -= new StartCycleRequestEventHandler(OnPumpStartCycle);
				dataPump.EndCycle -= new EndCycleEventHandler(OnPumpEndCycle);
				dataPump.InfoChanged -= new InfoChangedEventHandler(OnInfoChanged);
                dataPump.QueryCommand -= new QueryCommandEventHandler(OnPumpQueryCommand);

                MPDataServerClient pump = dataPump as MPDataServerClient;
                if (pump != null)
                {
                    pump.LicUpdated -= new LicUpdatedEventHandler(OnLicUpdated);
                }
            }
		}

		/// <summary>
		/// Detaches the five handlers that StartSAMgrDataPump attached.
		/// </summary>
		private void UnRegisterSAMgrPumpMsg()
		{
			if( dataPump != null )
			{
				saMgrDataPump.NewData -= new NewDataCheckedEventHandler(OnPumpNewData);
				saMgrDataPump.EndRecieveData -= new EndRecieveDataEventHandler(OnPumpEndRecieveData);
				saMgrDataPump.StartCycleRequest -= new StartCycleRequestEventHandler(OnPumpStartCycle);
				saMgrDataPump.EndCycle -= new EndCycleEventHandler(OnPumpEndCycle);
				saMgrDataPump.InfoChanged -= new InfoChangedEventHandler(OnInfoChanged);
			}
		}

		private void UnRegisterSyncMsg()
		{
			if( dataSync != null )
			{
				dataSync.InfoChanged -= new InfoChangedEventHandler(OnInfoChanged);
			}
		}

        /// <summary>
        /// Passes the license list to the sync as a LicUpdate command; an update is dropped when
        /// the sync is not running.
        /// </summary>
        private void OnLicUpdated(object sender, LicUpdatedEventArgs args)
        {
            if (dataSync != null && dataSync.IsRunning)
            {
                Hashtable ht = new Hashtable();
                ht[SyncCommands.LicUpdate] = args.LicInfoList;
                dataSync.PostCommand(ht);
            }
        }

		/// <summary>
		/// Forwards the args unchanged but substitutes this manager as sender.
		/// </summary>
		private void OnInfoChanged(object sender, InfoEventArgs args)
		{
			if( InfoChanged != null )
				InfoChanged(this,args);
		}


		/// <summary>
		/// Raised only from OnPumpEndRecieveData after a successful receive in crash mode.
		/// </summary>
		private void SendSyncAction(SyncActionType actionType, bool isSuccessful )
		{
			if( SyncAction != null )
			{
				SyncActionEventArgs args = new SyncActionEventArgs( actionType, isSuccessful );
				SyncAction(this,args);
			}
		}

        /// <summary>
        /// The chain always begins with a binary formatter. A compression sink is added after it
        /// only when a provider ID is given; without the key, the chain is the formatter alone.
        /// </summary>
        private IClientChannelSinkProvider CreateClientSinkProviders(Hashtable pumpParam)
        {
            BinaryClientFormatterSinkProvider formatProv = new BinaryClientFormatterSinkProvider();

            if (pumpParam.ContainsKey(DBConst.PumpCompressProviderID))
            {
                string pumpCompressProviderID = (string)pumpParam[DBConst.PumpCompressProviderID];

                Hashtable compressSinkProperties = new Hashtable();
                compressSinkProperties.Add(CompressSinkProperties.CompressProviderID,
                    pumpCompressProviderID);

                formatProv.Next = new CompressClientSinkProvider(compressSinkProperties);
            }

            return formatProv;
        }

	    #region SyncGuard
		/// <summary>
		/// A private empty type used only as the lock object, so outside code cannot take the same
		/// lock.
		/// </summary>
		class SyncGuard
		{
		}
		#endregion SyncGuard
	}
}
