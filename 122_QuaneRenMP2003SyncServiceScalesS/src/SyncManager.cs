/*
 * Coordinates three workers so that their cycles never overlap: a scale data parser, a data pump
 * and a scale sync manager. Start checks the settings, starts the parser and the scale manager,
 * then picks a pump and starts it. Stop shuts them down in the order pump, parser, scales. Every
 * handler for pump and parser events serialises on one private lock object. Under that lock the
 * handlers decide whether a cycle may start, interrupt a running cycle when new data arrives, and
 * run the post-pump parse. The start mode is shared state: Manual blocks parser cycles until the
 * pump reports a successful receive, which switches the mode back to Periodic.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.SyncService.DataPump;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ScaleManager.Globals;
using QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser;
using QuaneRen.MP2003.SyncService.DataSyncClient;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager
{
    /// <summary>
    /// реализует внтуренний механизм обмена и синхронизации данных.
    /// </summary>
    public class SyncManager
    {
        private ScaleDataParser dataParser = new ScaleDataParser();
        private PumpPostParser pumpPostParser = new PumpPostParser();
        private ScaleDataSyncManager scaleSyncMgr = new ScaleDataSyncManager();
        /// <summary>
        /// Private instance used only as the lock target, so no outside code can take the same
        /// lock.
        /// </summary>
        private SyncGuard syncGuard = new SyncGuard();
        private IMPDataPump dataPump = new MPDataPump();
        /// <summary>
        /// Set by Start; read and reset by the event handlers. Manual lasts until the pump first
        /// reports a successful receive.
        /// </summary>
        private SyncStartType syncStartType = SyncStartType.Periodic;

        public SyncManager()
        {
            // Parser handlers are attached once for the object's lifetime. Pump handlers are
            // attached on each start instead, because Start may replace the pump instance.
            dataParser.StartCycleRequest += OnParserStartCycle;
            dataParser.EndCycle += OnParserEndCycle;
            dataParser.InfoChanged += OnInfoChanged;
        }

        public event InfoChangedEventHandler InfoChanged;
        public event SyncActionEventHandler SyncAction;
        public event SDeptHasChangesEventHandler SDeptHasChanges;

        public delegate void SDeptHasChangesEventHandler(object sender, EventArgs args);

        public enum SyncCommandType
        {
            cmdSyncManager = 1,
            cmdDataPump,
            cmdScaleSyncMgr
        }

        public void Start(Hashtable syncParam, Hashtable pumpParam,
            int systemID, ScaleMailMessageParams scaleMailMessageParams,
            SyncStartType startType)
        {
            QuaneRen.Globals.Log.Write(CultureStrings.SyncManagerStarting, QuaneRen.Globals.Log.MessageType.Information,
                MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.cinfoSyncManagerStarting));
            syncStartType = startType;

            // A null syncParam skips the parser and the scale manager entirely; only the pump, if
            // any, is started.
            if (syncParam != null)
            {
                if (!syncParam.ContainsKey(DBConst.SalesArea))
                {
                    throw new MPException(String.Format(CultureStrings.ParamNotFound, DBConst.SalesArea));
                }
                if (!syncParam.ContainsKey(DBConst.ScaleSyncManual))
                {
                    throw new MPException(String.Format(CultureStrings.ParamNotFound, DBConst.ScaleSyncManual));
                }
                if (!syncParam.ContainsKey(DBConst.CollectScalesStat))
                {
                    throw new MPException(String.Format(CultureStrings.ParamNotFound, DBConst.CollectScalesStat));
                }
                // The parser is started before the three reads below, so a bad value that makes a
                // conversion throw leaves the parser running.
                dataParser.Start(Convert.ToString(syncParam[DBConst.SalesArea]));
                bool isAutomaticSync = Convert.ToBoolean(syncParam[DBConst.ScaleSyncManual]);
                // This key is not checked above. If it is missing, the Hashtable returns null and
                // Convert.ToInt32 turns that into 0.
                int cyclesBeforeReload = Convert.ToInt32(syncParam[DBConst.ScaleHaltReloadCycles]);
                bool isGatheringScalesStat = Convert.ToBoolean(syncParam[DBConst.CollectScalesStat]);
                scaleSyncMgr.Start(isAutomaticSync, cyclesBeforeReload, systemID, isGatheringScalesStat, scaleMailMessageParams);
            }

            if (pumpParam != null)
            {
                // A dbType equal to MPOS (the data server) selects the remote sync server client; any other
                // value, or none, uses the local database pump. The pump is replaced before its
                // handlers are attached in StartDataPump.
                if ((string)pumpParam[DBConst.dbType] == DBType.MPOS.ToString())
                {
                    dataPump = new MPDataServerClient();
                }
                else
                {
                    dataPump = new MPDataPump();
                }
                StartDataPump(pumpParam);
            }

            QuaneRen.Globals.Log.Write(CultureStrings.SyncManagerStarted, QuaneRen.Globals.Log.MessageType.Information,
                MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.cinfoSyncManagerStarting));
        }

        public void Stop()
        {
            try
            {
                // IsRunning is true if any one of the three workers runs, so a partly started
                // manager is still stopped.
                if (!IsRunning)
                {
                    return;
                }
                QuaneRen.Globals.Log.Write(CultureStrings.SyncManagerStopping, QuaneRen.Globals.Log.MessageType.Information,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.cinfoSyncManagerStarting));
                if (dataPump.IsRunning) dataPump.Stop();
                if (dataParser.IsRunning) dataParser.Stop();
                if (scaleSyncMgr.IsRunning) scaleSyncMgr.Stop();
                QuaneRen.Globals.Log.Write(CultureStrings.SyncManagerStopped, QuaneRen.Globals.Log.MessageType.Information,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.cinfoSyncManagerStarting));
            }
            finally
            {
                // Runs even on the early return or when a Stop call throws, so pump handlers never
                // outlive a stop.
                UnRegisterPumpMsg();
            }
        }

        /// <summary>
        /// A command reaches only the component its type names, and only while that component runs;
        /// otherwise it is dropped without notice. cmdSyncManager matches neither branch.
        /// </summary>
        public void PostCommand(SyncCommandType cmdType, Hashtable cmdParam)
        {
            if (dataPump.IsRunning && cmdType == SyncCommandType.cmdDataPump)
            {
                dataPump.PostCommand(cmdParam);
            }
            if (scaleSyncMgr.IsRunning && cmdType == SyncCommandType.cmdScaleSyncMgr)
            {
                scaleSyncMgr.PostCommand(cmdParam);
            }
        }

        public bool IsRunning
        {
            get
            {
                return dataPump.IsRunning || dataParser.IsRunning || scaleSyncMgr.IsRunning;
            }
        }

        /// <summary>
        /// Returns an empty table rather than null when the scale manager is stopped, so callers
        /// can enumerate the result directly.
        /// </summary>
        public Hashtable GetScaleInfo()
        {
            if (!scaleSyncMgr.IsRunning)
            {
                return new Hashtable();
            }
            return scaleSyncMgr.GetScaleInfo();
        }

        public bool IsScaleRunning(int scaleID)
        {
            if (!IsRunning)
            {
                return false;
            }
            return scaleSyncMgr.IsScaleRunning(scaleID);
        }

        /// <summary>
        /// Возвращает признак готовности ScaleSyncManager-а к рассылке данных на весы.
        /// </summary>
        /// <value><b>true</b> если ScaleSyncManager готов разослать данные на весы.</value>
        public bool IsScaleSyncManagerPrepared
        {
            get
            {
                if (!IsRunning)
                {
                    return false;
                }
                return scaleSyncMgr.IsScaleSyncManagerPrepared;
            }
        }

        private void StartDataPump(Hashtable param)
        {
            // Throws rather than attaching a second set of handlers to a pump that is already
            // running.
            if (dataPump.IsRunning)
            {
                string msg = CultureStrings.DataPumpAreadyRunning;
                QuaneRen.Globals.Log.Write(msg, QuaneRen.Globals.Log.MessageType.Error,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.cerrDataPumpAreadyRunning));
                throw new MPSyncException(msg);
            }

            try
            {
                dataPump.NewData += OnPumpNewData;
                dataPump.EndRecieveData += OnPumpEndRecieveData;
                dataPump.StartCycleRequest += OnPumpStartCycle;
                dataPump.EndCycle += OnPumpEndCycle;
                dataPump.InfoChanged += OnInfoChanged;
                dataPump.Run(param);
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex.Message, QuaneRen.Globals.Log.MessageType.Error,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ScaleManager.cerrDataPumpAreadyRunning));
                // Detaches whatever handlers were attached before the failure, then rethrows the
                // original exception to Start's caller.
                UnRegisterPumpMsg();
                throw;
            }
        }

        private void UnRegisterPumpMsg()
        {
            if (dataPump != null)
            {
                dataPump.NewData -= OnPumpNewData;
                dataPump.EndRecieveData -= OnPumpEndRecieveData;
                dataPump.StartCycleRequest -= OnPumpStartCycle;
                dataPump.EndCycle -= OnPumpEndCycle;
                dataPump.InfoChanged -= OnInfoChanged;
            }
        }

        #region pump events

        /// <summary>
        /// Handles new-data notifications from the pump. If a parser or scale cycle is running, it
        /// asks that cycle to stop and then blocks until the cycle has ended.
        /// </summary>
        private void OnPumpNewData(object sender, NewDataEventArgs args)
        {
            lock (syncGuard)
            {
                // Reset first, so the only path that cancels the pump is the not-running one
                // below.
                args.Cancel = false;
                if (!args.IsNewData)
                {
                    return;
                }
                if (!IsRunning)
                {
                    args.Cancel = true;
                    return;
                }
                // Only one worker is interrupted per call. The parser is checked first, and the
                // scale manager is reached only when no parser cycle is active.
                if (dataParser.IsRunning && dataParser.InCycle)
                {
                    dataParser.BreakParserAsync();
                    // Polls once a second while still holding the lock, so every other pump or
                    // parser handler waits until the cycle has ended.
                    while (dataParser.IsRunning && dataParser.InCycle)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    return;
                }
                if (scaleSyncMgr.IsRunning && scaleSyncMgr.InCycle)
                {
                    scaleSyncMgr.BreakSyncAsync();
                    while (scaleSyncMgr.IsRunning && scaleSyncMgr.InCycle)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// In Manual mode a failed receive returns early and leaves the mode Manual, so parser
        /// cycles stay blocked. A successful receive reports the connection result and returns to
        /// Periodic. In Periodic mode nothing happens.
        /// </summary>
        private void OnPumpEndRecieveData(object sender, EndReceiveDataEventArgs args)
        {
            lock (syncGuard)
            {
                if (syncStartType == SyncStartType.Manual)
                {
                    if (!args.IsSuccessful)
                    {
                        return;
                    }
                }
                if (syncStartType == SyncStartType.Manual)
                {
                    SendSyncAction(SyncActionType.SyncServerConnection, args.IsSuccessful);
                    syncStartType = SyncStartType.Periodic;
                }
            }
        }

        /// <summary>
        /// The pump is always allowed to start a cycle; only the lock orders this against the other
        /// handlers.
        /// </summary>
        private void OnPumpStartCycle(object sender, StartCycleRequestEventArgs args)
        {
            lock (syncGuard)
            {
                args.Cancel = false;
            }
        }

        private void OnPumpEndCycle(object sender, EndCycleEventArgs args)
        {
            lock (syncGuard)
            {
                // The post-pump parse runs here only while the parser itself is stopped and the
                // mode is Periodic. If the parser is running, OnParserStartCycle does this parse
                // at the start of its next cycle.
                if (!dataParser.IsRunning && syncStartType == SyncStartType.Periodic)
                {
                    bool sdeptChanged = false;
                    bool isSuccessful = pumpPostParser.Parse(out sdeptChanged);
                    if (isSuccessful && sdeptChanged)
                    {
                        SendSDeptHasChanges();
                    }
                }
            }
        }
        #endregion

        #region parser events

        /// <summary>
        /// Lets a parser cycle start only in Periodic mode and only when neither the pump nor the
        /// scale manager is in a cycle. The post-pump parse must also succeed first.
        /// </summary>
        private void OnParserStartCycle(object sender, StartCycleRequestEventArgs args)
        {
            lock (syncGuard)
            {
                args.Cancel = false;
                if (syncStartType != SyncStartType.Periodic)
                {
                    args.Cancel = true;
                    return;
                }
                // The cast needs the pump instance to implement IMPDataPumpInfo; otherwise it
                // throws InvalidCastException.
                if ((dataPump.IsRunning && ((IMPDataPumpInfo)dataPump).InCycle) || (scaleSyncMgr.IsRunning && scaleSyncMgr.InCycle))
                {
                    args.Cancel = true;
                    return;
                }
                bool sdeptChanged = false;
                // A failed post-pump parse cancels this parser cycle. A success raises
                // SDeptHasChanges only when that parse reports a change.
                if (!pumpPostParser.Parse(out sdeptChanged))
                {
                    args.Cancel = true;
                    return;
                }
                if (sdeptChanged)
                {
                    SendSDeptHasChanges();
                }
            }
        }

        /// <summary>
        /// A scale cycle resumes only after a successful parser cycle. A failed parser cycle leaves
        /// the scale manager as it was.
        /// </summary>
        private void OnParserEndCycle(object sender, EndCycleEventArgs args)
        {
            lock (syncGuard)
            {
                if (args.IsSuccessful)
                {
                    scaleSyncMgr.Resume();
                }
            }
        }
        #endregion

        #region others

        /// <summary>
        /// Forwards info events from both the parser and the pump with this manager as sender.
        /// Unlike the other handlers, it does not take the lock.
        /// </summary>
        private void OnInfoChanged(object sender, InfoEventArgs args)
        {
            if (InfoChanged != null)
            {
                InfoChanged(this, args);
            }
        }


        /// <summary>
        /// With no subscriber, nothing happens and no event args are created.
        /// </summary>
        private void SendSyncAction(SyncActionType actionType, bool isSuccessful)
        {
            if (SyncAction != null)
            {
                SyncActionEventArgs args = new SyncActionEventArgs(actionType, isSuccessful);
                SyncAction(this, args);
            }
        }

        private void SendSDeptHasChanges()
        {
            if (SDeptHasChanges != null)
            {
                SDeptHasChanges(this, new EventArgs());
            }
        }
        #endregion

        #region SyncGuard

        /// <summary>
        /// Has no members; only its identity matters, as the shared lock object.
        /// </summary>
        private class SyncGuard
        {
        }
        #endregion
    }
}
