/*
 * Moves rows between a local database and a back database on a background thread, in repeated
 * cycles. Run checks and loads the connection parameters, creates the mediator for the back side
 * and starts a thread on Execute. Each cycle waits, connects through the mediator and asks
 * subscribers through StartCycleRequest whether it may start. It then opens a fresh local
 * connection and sends local data in one of three ways, chosen by role and export type: packets
 * per dir, dirs named by an export request, or dirs for the sales area manager database. It then
 * checks the back for new data and receives it. The worker and the public members share the stream
 * fields, the isTerminated flag polled by every loop, and the status flags; errors are logged,
 * reported through events, and retried after errorTime on a new connection.
 */
using System;
using System.Collections;
using System.Threading;
using System.Data;
using System.Collections.Generic;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using CultureStrings = QuaneRen.MP2003.SyncService.DataPump.CultureStrings;

namespace QuaneRen.MP2003.SyncService.DataPump
{
    ///<summary>
    ///	IMPDataPump implementation.
    ///<para>It is ment to be used to pump data between 
    ///	the two databases of MobilePOS 2003 type</para>
    ///</summary>
    public class MPDataPump : IMPDataPump, IMPDataPumpInfo
    {
        // Local var definitions 
        #region Locals

        private MPDataPumpMediator pumpMediator;

        /// <summary>
        /// The three local interfaces are casts of the single object created in
        /// RequestLocalConnection and are cleared together in ReleaseLocalConnection, so they are
        /// null between cycles and after any failed cycle.
        /// </summary>
        private IMPDataBaseReadStream localReadStream;
        private IMPDataBaseWriteStream localWriteStream;
        private IMPDataBase localDataBase;

        /// <summary>
        /// Both back streams refer to the mediator itself; Connect assigns them again after each
        /// open.
        /// </summary>
        private IMPDataBaseReadStream backReadStream;
        private IMPDataBaseWriteStream backWriteStream;
        /// <summary>
        /// Used by MarkLocalAsRead to run the per-row mark-as-read updates on the local database.
        /// </summary>
        private IMPDbCommandExecuter localCommandExecuter;

        /// <summary>
        /// Milliseconds to wait between cycles; Run replaces this default with the PumpPingTime
        /// parameter.
        /// </summary>
        private int pingTime = 3000;
        /// <summary>
        /// Milliseconds to wait after a failed cycle before the next attempt; Run replaces it with
        /// PumpErrorTime.
        /// </summary>
        private int errorTime = 3000;
        /// <summary>
        /// Rows per read for ordinary dirs; binaryPacketSize applies to the dirs IsBinaryDir
        /// accepts and falls back to packetSize when its own parameter is missing or not positive.
        /// </summary>
        private int packetSize = 1000;
        private int binaryPacketSize = 1000;

        /// <summary>
        /// Kept from Run so Connect can reopen the mediator with the same parameters after an
        /// error.
        /// </summary>
        private Hashtable conParams;
        /// <summary>
        /// Held so SetError can remove the previous notification message before it stores the next
        /// error.
        /// </summary>
        private Exception lastError;

        /// <summary>
        /// Set by Stop and polled in every send and receive loop and in Sleep, so the worker leaves
        /// at its next check instead of finishing the cycle.
        /// </summary>
        private bool isTerminated = false;
        /// <summary>
        /// Set through SetError and by write warnings during receive; its value at the end of
        /// receiving is what EndRecieveData reports as failure.
        /// </summary>
        private bool lastTransFailed = false;
        /// <summary>
        /// Set when a write stream is opened, cleared at the start of each cycle and on errors, and
        /// exposed through InTransaction.
        /// </summary>
        private bool inTransaction = false;
        private bool isOnline = false;
        /// <summary>
        /// inCycleRequest is true while Execute waits for permission to start a cycle; inCycle is
        /// true from permission until the cycle ends or fails.
        /// </summary>
        private bool inCycle = false;
        private bool inCycleRequest = false;

        /// <summary>
        /// Local time of the last cycle that ended without error, as yyyyMMddHHmmss text.
        /// </summary>
        private string lastSucceededTransTime;
        /// <summary>
        /// Sales area ID text from the SalesArea parameter, placed as it is inside IN (...) filters
        /// in ReceiveData; an empty value or "0" turns those filters off and every row is used.
        /// </summary>
        private string sareaToReceive = "";

        /// <summary>
        /// AllRecords receives whole dirs that the back flags with RecordNum 1; NewRecords receives
        /// the range between the local pump number and the back RecordNum.
        /// </summary>
        private PumpUpdateType updateType;
        private PumpExportType exportType;
        /// <summary>
        /// Pause in milliseconds after each packet sent; zero or less means no pause.
        /// </summary>
        private int packetsInterval;
        /// <summary>
        /// Most packets sent for one dir per cycle in SendDataToBack; zero means no limit.
        /// </summary>
        private int dirMaxPackets;
        /// <summary>
        /// When true, the system log dir is not sent; PostCommand can change it while the worker is
        /// running.
        /// </summary>
        private bool sendOnlySales;
        /// <summary>
        /// When false and the role is SalesDepartment, GetIgnoredFields returns nothing and
        /// IsDirToIgnore skips its key check.
        /// </summary>
        private bool useSAreaMgr;
        /// <summary>
        /// When true, IsDirToIgnore skips the ClntSum dir on receive.
        /// </summary>
        private bool useLoyaltyIntegration;
        /// <summary>
        /// Chooses the send path in Execute, the SourceType rows used in the pump tables, the
        /// ignored-field rules and the log event codes.
        /// </summary>
        private RoleType roleType = RoleType.SalesDepartment;

        private Thread thread = null;

        #endregion

        /// <summary>
        /// The numeric values are used as the SyncDir filter in GetDirsForSAMgrUpdate: nomDir
        /// selects rows with 1 and sysDir rows with 2.
        /// </summary>
        enum SAMgrDirType { nomDir = 1, sysDir }

        // Initialization
        #region Init & Destroy
        public MPDataPump()
        {
            // No mediator exists yet at construction, so both back streams start as null; Connect
            // sets them once Run has created the mediator and Connect has opened it.
            backReadStream = pumpMediator;
            backWriteStream = pumpMediator;
        }
        #endregion

        // Private properties
        #region Private Properties

        /// <summary>
        /// Reads the binary packet size from the connection parameters,
        /// falling back to the default size
        /// </summary>
        private int LoadBinaryPacketSize(Hashtable conParams, int defaultSize)
        {
            // Accepts a positive int or a string that parses to a positive int. For example "250"
            // gives 250, while "0", -5 or a boxed double such as 2.5 all give defaultSize.
            if (conParams.Contains(DBConst.BinaryPacketSize))
            {
                object value = conParams[DBConst.BinaryPacketSize];
                if (value is int)
                {
                    int numericValue = (int)value;
                    if (numericValue > 0)
                        return numericValue;
                }

                string textValue = value as string;
                int parsedValue;
                if (textValue != null && int.TryParse(textValue, out parsedValue) && parsedValue > 0)
                    return parsedValue;
            }

            return defaultSize;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive; these three dirs are read in
        /// binaryPacketSize packets and all others in packetSize packets.
        /// </summary>
        private bool IsBinaryDir(string dirName)
        {
            return dirName == SyncConst.BinaryData.TableName ||
                dirName == SyncConst.Grp.TableName ||
                dirName == SyncConst.ExtGrp.TableName;
        }

        /// <summary>
        /// Raises the NewData event
        /// </summary>
        private void OnNewData(NewDataEventArgs args)
        {
            // Handlers run synchronously on the worker thread; CheckUpdate reads the Cancel value
            // they leave in args after this returns.
            if (NewData != null)
            {
                NewData(this, args);
            }
        }

        /// <summary>
        /// Raises the EndRecieveData event
        /// </summary>
        private void OnEndRecieveData(bool isSuccessful)
        {
            if (EndRecieveData != null)
            {
                EndReceiveDataEventArgs args = new EndReceiveDataEventArgs(isSuccessful);
                EndRecieveData(this, args);
            }
        }

        /// <summary>
        /// Instructs the client to prevent cycle start and wait.
        /// </summary>
        private void OnStartCycleRequest(out bool cancel)
        {
            // With no subscriber cancel stays false, so a cycle starts at once; while a handler
            // keeps cancelling, Execute asks again every second.
            cancel = false;
            if (StartCycleRequest != null)
            {
                StartCycleRequestEventArgs args = new StartCycleRequestEventArgs();
                StartCycleRequest(this, args);
                cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Raises the EndCycle event
        /// </summary>
        private void OnEndCycle(bool isSuccessful)
        {
            if (EndCycle != null)
            {
                EndCycleEventArgs args = new EndCycleEventArgs(isSuccessful);
                EndCycle(this, args);
            }
        }

        /// <summary>
        /// Questions the client whether the export command may be executed
        /// </summary>
        private void OnQueryCommand(out bool cancel)
        {
            // With no subscriber the export is allowed; a handler can veto it by setting Cancel.
            cancel = false;
            if (QueryCommand != null)
            {
                QueryCommandEventArgs args = new QueryCommandEventArgs();
                QueryCommand(this, args);
                cancel = args.Cancel;
            }
        }

        /// <summary>
        /// Raises the InfoChanged event
        /// </summary>
        private void OnInfoChanged(string info)
        {
            // Each message carries the current role so listeners can tell pumps of different roles
            // apart.
            if (InfoChanged != null)
                InfoChanged(this, new InfoEventArgs(info, GetRoleType()));
        }

        /// <summary>
        /// Raises the DirUpdated event
        /// </summary>
        private void OnDirUpdated(string dirName, int numRecords)
        {
            if (DirUpdated != null)
                DirUpdated(this, new DirUpdatedEventArgs(dirName, numRecords));
        }

        /// <summary>
        /// Sets update number for a dataSync type table with the name of <c>dirName</c>.
        /// </summary>
        /// <param name="dirName">Table name</param>
        /// <param name="updateNum">A value for update number</param>
        private void SetSyncUpdateNum(string dirName, int updateNum)
        {
            // The format builds update <DataSyncDirs> set <UpdateNum>=<prefix><UpdateNum> where
            // <DirName>=<prefix><DirName>, so each placeholder has the same name as its column and
            // the two QueryParam entries bind by that name. It runs on the local connection,
            // inside whatever transaction the caller has open.
            IMPDbCommandExecuter sqlMgr = (IMPDbCommandExecuter)localDataBase;
            string sqlStr = string.Format(
                "update {1} set {2}={0}{2} where {3}={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.DataSyncDirs.TableName,
                SyncConst.DataSyncDirs.UpdateNum,
                SyncConst.DataSyncDirs.DirName);
            QueryParamCollection paramExp = new QueryParamCollection();
            paramExp.Add(new QueryParam(
                SyncConst.DataSyncDirs.TableName,
                SyncConst.DataSyncDirs.UpdateNum,
                SyncConst.DataSyncDirs.UpdateNum,
                updateNum));
            paramExp.Add(new QueryParam(
                SyncConst.DataSyncDirs.TableName,
                SyncConst.DataSyncDirs.DirName,
                SyncConst.DataSyncDirs.DirName,
                dirName));
            sqlMgr.ExecuteNonQuery(new PrepQuery(sqlStr, paramExp));
        }
        /// <summary>
        /// Sets update number for a pumpData type table with the name of <c>dirName</c>.
        /// </summary>
        /// <param name="dirName">Table name</param>
        /// <param name="updateNum">A value for pump update number</param>
        private void SetPumpUpdateNum(string dirName, int updateNum)
        {
            // Same pattern as SetSyncUpdateNum with a third condition on SourceType from
            // GetSourceType, so back and sales-area-manager pumping keep separate numbers in the
            // same table.
            IMPDbCommandExecuter sqlMgr = (IMPDbCommandExecuter)localDataBase;
            string sqlStr = string.Format(
                "update {1} set {2}={0}{2} where {3}={0}{3} and {4}={0}{4}",
                QueryParam.ParamsPref,
                SyncConst.DataPumpDirs.TableName,
                SyncConst.DataPumpDirs.PumpUpdateNum,
                SyncConst.DataPumpDirs.DirName,
                SyncConst.DataPumpDirs.SourceType);
            QueryParamCollection paramExp = new QueryParamCollection();
            paramExp.Add(new QueryParam(
                SyncConst.DataPumpDirs.TableName,
                SyncConst.DataPumpDirs.PumpUpdateNum,
                SyncConst.DataPumpDirs.PumpUpdateNum,
                updateNum));
            paramExp.Add(new QueryParam(
                SyncConst.DataPumpDirs.TableName,
                SyncConst.DataPumpDirs.DirName,
                SyncConst.DataPumpDirs.DirName,
                dirName));
            paramExp.Add(new QueryParam(
                SyncConst.DataPumpDirs.TableName,
                SyncConst.DataPumpDirs.SourceType,
                SyncConst.DataPumpDirs.SourceType,
                GetSourceType()));
            sqlMgr.ExecuteNonQuery(new PrepQuery(sqlStr, paramExp));
        }

        /// <summary>
        /// Registers the last error, logs it and updates the notifications.
        /// </summary>
        /// <param name="err"></param>
        private void SetError(Exception err)
        {
            // A non-null error marks the last transaction failed, logs it with the role's error
            // code and posts a notification; null only clears the failure flag.
            if (err != null)
            {
                this.lastTransFailed = true;
                Log.Write(err, MPLogInfoHolder.GetLogInfo(ErrCommon));
                NotifyService.AddMessage(err);
            }
            else
            {
                this.lastTransFailed = false;
            }
            // The notification of the previous error is removed on every call, whether a new error
            // or null is passed, before lastError is replaced.
            if (lastError != null)
            {
                NotifyService.DeleteMessage(lastError);
            }
            lastError = err;
        }

        /// <summary>
        /// Logs an exception as a warning.
        /// </summary>
        /// <param name="err"></param>
        private void SetWarning(Exception err)
        {
            // Only logs; lastError, lastTransFailed and notifications are left as they are.
            Log.Write(err, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(WrnCommon));
        }

        /// <summary>
        /// Indicates whether export query command is available
        /// </summary>
        private bool HasQueryCommand
        {
            get
            {
                // False for every other export type without asking the mediator; otherwise it
                // reports whether the mediator's current export command asks for a run.
                if (exportType != PumpExportType.QueryCommand)
                    return false;

                return pumpMediator.GetExportCommand().RunExport;
            }
        }
        #endregion

        // Private methods
        #region Private methods

        private static string GetBackDirName(string frontDirName, Hashtable dirs)
        {
            // dirs maps back dir names to front dir names, so this is a reverse lookup that
            // ignores case. If dirs holds key "Y" with value "x", the front name "X" returns "Y";
            // when nothing matches it returns "", which callers treat as a dir to skip.
            foreach (string key in dirs.Keys)
            {
                if (string.Compare((string)dirs[key], frontDirName, true) == 0)
                    return key;
            }
            return "";
        }

        /// <summary>
        /// Sends the data from main to the back per export request
        /// </summary>
        private void SendDataToBackByRequest()
        {
            // The command is read once and used both to build the request queries and to mark rows
            // afterwards.
            ExportCommand exportCommand = pumpMediator.GetExportCommand();
            if (exportType == PumpExportType.QueryCommand && !exportCommand.RunExport)
                return;

            Hashtable dirs = pumpMediator.GetDirsForWrite();

            // Ending opened transaction
            if (localDataBase.InTransaction())
                localDataBase.EndTransaction(false);

            // Open transactions on either side are rolled back first so each packet below can
            // start its own.
            if (pumpMediator.InTransaction())
                pumpMediator.EndTransaction(false);
            // Sending dirs to backend
            DataTable dirPump = localDataBase.GetDir(
                SyncConst.DataPumpDirs.TableName
                , SyncConst.DataPumpDirs.PumpDir + "=0"
                , SyncConst.DataPumpDirs.PumpPriority
                , ""
                , false);
            // Collects only dirs that had a request query and were fully read; they are marked
            // together after every dir has been sent.
            List<string> allMarkedDirs = new List<string>();
            // The local DataPumpDirs rows with PumpDir 0 are the send dirs, in PumpPriority order.
            foreach (DataRow dir in dirPump.Rows)
            {
                int numSendings = 0;

                // Returning here skips both the marking and ExportCommandCompleted for this
                // command.
                if (isTerminated)
                    return;

                string frontDirName = (string)dir[SyncConst.DataPumpDirs.DirName];
                string backDirName = GetBackDirName(frontDirName, dirs);
                // Dirs with no back name are not sent and not marked.
                if (backDirName == "") continue;

                DateTime startTime = DateTime.Now;
                int numSent = 0;
                bool logged = false;
                try
                {
                    // A null query means the command does not cover this dir, so it is neither
                    // sent nor added to the marking list.
                    PrepQuery queryToSendRequest = RequestQueryHelper.GetRequestQuery(frontDirName, exportCommand);
                    if (queryToSendRequest == null)
                        continue;

                    allMarkedDirs.Add(frontDirName);

                    // The read stream stays open across all packets of this dir and is closed on
                    // the normal path, on termination and in the catch.
                    this.localReadStream.OpenReadStream(queryToSendRequest);

                    bool isDirEmpty = false;
                    bool firstSend = true;
                    while (!isDirEmpty)
                    {
                        if (isTerminated)
                        {
                            this.localReadStream.FinishReading();
                            return;
                        }

                        if (firstSend)
                            OnInfoChanged(string.Format(CultureStrings.DirSendStarted, frontDirName));

                        // Reading a front dir
                        int packetCount = IsBinaryDir(frontDirName) ? binaryPacketSize : packetSize;
                        // A packet shorter than packetCount ends the dir even when the stream does
                        // not report it empty. With packetCount 1000, reads of 1000 and 640 rows
                        // stop after the second; if the dir holds exactly 2000 rows, a third read
                        // returns 0 rows and nothing more is written.
                        DataTable frontPacket = this.localReadStream.ReadRecords(packetCount, out isDirEmpty);
                        frontPacket.TableName = frontDirName;
                        numSent += frontPacket.Rows.Count;
                        if (frontPacket.Rows.Count < packetCount)
                            isDirEmpty = true;

                        // Writing to the back dir
                        if (frontPacket.Rows.Count > 0)
                        {
                            // The start message is logged only once rows are found, so empty dirs
                            // leave no log entry.
                            if (!logged)
                            {
                                string transferStartedString = string.Format(CultureStrings.DirSendStarted, frontDirName);
                                Log.Write(transferStartedString, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                                OnInfoChanged(transferStartedString);
                                logged = true;
                            }

                            // Each packet gets its own back transaction, so an error loses only
                            // the packet in progress and earlier packets stay committed.
                            pumpMediator.BeginTransaction();

                            // Clone copies the columns without rows; renaming it to the back dir
                            // name tells the mediator which back table to write.
                            DataTable backPacket = frontPacket.Clone();
                            backPacket.TableName = backDirName;
                            this.backWriteStream.OpenWriteStream(backPacket);
                            inTransaction = true;

                            OnInfoChanged(string.Format(CultureStrings.DirSending, frontDirName, numSent));
                            this.backWriteStream.WriteRecords(frontPacket);
                            this.backWriteStream.FinishWriting();

                            pumpMediator.EndTransaction(true);
                        }

                        // Throttles the load on the back by pausing after every packet, including
                        // empty ones.
                        if (packetsInterval > 0)
                        {
                            Thread.Sleep(packetsInterval);
                        }

                        numSendings += 1;

                        firstSend = false;
                    }
                    this.localReadStream.FinishReading();
                }
                catch (Exception e)
                {
                    // Closes the write stream, rolls back both sides and rethrows, so Execute
                    // decides whether to reconnect or end the cycle.
                    Log.Write(e, MPLogInfoHolder.GetLogInfo(ErrCommon));

                    // Finishing active operations
                    this.backWriteStream.FinishWriting();
                    if (pumpMediator.InTransaction())
                        pumpMediator.EndTransaction(false);

                    this.localReadStream.FinishReading();
                    if (localDataBase.InTransaction())
                        localDataBase.EndTransaction(false);

                    throw;
                }

                // Logs the elapsed hours, minutes and seconds with the row count, only for dirs
                // that sent rows.
                if (logged)
                {
                    TimeSpan t = DateTime.Now - startTime;
                    Log.Write(
                        string.Format(CultureStrings.DirSent, frontDirName, (int)t.Hours, t.Minutes, t.Seconds, numSent)
                        , Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                }
            }

            // Marking runs only after every dir has been sent, so a failure in any dir leaves all
            // dirs of the command unmarked.
            MarkRequestedDirs(allMarkedDirs.ToArray(), exportCommand);

            pumpMediator.ExportCommandCompleted();
        }
        /// <summary>
        /// Runs each dir's request query again against the local database in packets and marks the
        /// returned rows read through MarkLocalAsRead. Each pass repeats the same query and the
        /// loop stops once a pass returns fewer than packetCount rows. It returns false when
        /// termination interrupts it and true otherwise.
        /// </summary>
        private bool MarkRequestedDirs(string[] frontDirList, ExportCommand exportCommand)
        {
            exportCommand.Exported = false;
            foreach (string frontDirName in frontDirList)
            {
                int numSent = 0;

                if (isTerminated)
                    return false;

                bool isDirEmpty = false;
                bool logged = false;
                bool firstSend = true;

                PrepQuery q = RequestQueryHelper.GetRequestQuery(frontDirName, exportCommand);
                if (q == null)
                    continue;

                DateTime startTime = DateTime.Now;
                while (!isDirEmpty)
                {
                    if (isTerminated)
                        return false;

                    if (firstSend)
                        OnInfoChanged(string.Format(CultureStrings.DirMarkStarted, frontDirName));

                    // Reading a front dir
                    int packetCount = IsBinaryDir(frontDirName) ? binaryPacketSize : packetSize;
                    // Reads straight from the local database with the prepared query instead of
                    // through the read stream.
                    DataTable frontPacket = this.localDataBase.GetDir(q, packetCount);
                    frontPacket.TableName = frontDirName;
                    numSent += frontPacket.Rows.Count;
                    if (frontPacket.Rows.Count < packetCount)
                        isDirEmpty = true;

                    if (frontPacket.Rows.Count > 0 && !logged)
                    {
                        string markStartedString = string.Format(CultureStrings.DirMarkStarted, frontDirName);
                        Log.Write(markStartedString, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                        OnInfoChanged(markStartedString);
                        logged = true;
                    }

                    // Called for empty packets too; with no rows it only opens and closes its own
                    // transaction.
                    MarkLocalAsRead(localCommandExecuter, frontPacket);
                    firstSend = false;
                }

                if (logged)
                {
                    TimeSpan t = DateTime.Now - startTime;
                    Log.Write(
                        string.Format(CultureStrings.DirMarked, frontDirName, (int)t.Hours, t.Minutes, t.Seconds, numSent)
                        , Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                }
            }

            return true;
        }

        /// <summary>
        /// Copies new records form main database to the back one.
        /// </summary>
        private void SendDataToBack()
        {
            // Export by request is handled by SendDataToBackByRequest, so this path does nothing
            // in that mode.
            if (exportType == PumpExportType.QueryCommand)
                return;

            // Back names for the front dirs, used for the reverse lookup below.
            Hashtable dirs = pumpMediator.GetDirsForWrite();

            // Ending opened transaction
            if (localDataBase.InTransaction())
                localDataBase.EndTransaction(false);

            if (pumpMediator.InTransaction())
                pumpMediator.EndTransaction(false);

            // Same selection as the request path: local send dirs with PumpDir 0, in PumpPriority
            // order.
            DataTable dirPump = localDataBase.GetDir(
                SyncConst.DataPumpDirs.TableName
                , SyncConst.DataPumpDirs.PumpDir + "=0"
                , SyncConst.DataPumpDirs.PumpPriority
                , ""
                , false);
            foreach (DataRow dir in dirPump.Rows)
            {
                int numSendings = 0;

                if (isTerminated)
                    return;

                string frontDirName = (string)dir[SyncConst.DataPumpDirs.DirName];
                string backDirName = GetBackDirName(frontDirName, dirs);
                if (backDirName == "") continue;

                // With sendOnlySales on, the system log dir is skipped entirely and only a message
                // is logged.
                if (frontDirName == SyncConst.SysLog.TableName && sendOnlySales)
                {
                    string transferMissed = string.Format(CultureStrings.DirMissed, frontDirName);
                    Log.Write(transferMissed, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                }
                else
                {
                    DateTime startTime = DateTime.Now;

                    int numSent = 0;
                    bool logged = false;

                    try
                    {
                        PrepQuery queryToSend;
                        // The system log has its own query; every other dir uses the generic query
                        // for unsent rows.
                        if (SyncConst.SysLog.TableName == frontDirName)
                        {
                            queryToSend = StreamQueryHelper.GetSysLogToSendQuery();
                        }
                        else
                        {
                            queryToSend = StreamQueryHelper.GetDirToSendQuery(frontDirName);
                        }

                        bool isDirEmpty = false;
                        bool firstSend = true;
                        while (!isDirEmpty)
                        {
                            if (isTerminated)
                                return;
                            // Checked again on each packet because PostCommand can turn
                            // sendOnlySales on from another thread while this dir is being sent;
                            // packets already sent stay sent.
                            if (frontDirName == SyncConst.SysLog.TableName && sendOnlySales)
                            {
                                string syncAborted = string.Format(CultureStrings.DirSyncAborted, frontDirName);
                                Log.Write(syncAborted, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                                break;
                            }

                            if (firstSend)
                                OnInfoChanged(string.Format(CultureStrings.DirSendStarted, frontDirName));

                            // Reading a front dir
                            int packetCount = IsBinaryDir(frontDirName) ? binaryPacketSize : packetSize;
                            // The same query runs again for each packet; rows written to the back
                            // are marked read after the back commit below.
                            DataTable frontPacket = localDataBase.GetDir(queryToSend, packetCount);
                            frontPacket.TableName = frontDirName;
                            numSent += frontPacket.Rows.Count;
                            if (frontPacket.Rows.Count < packetCount)
                                isDirEmpty = true;
                            // For the system log the loop stops while fewer than 3 rows have been
                            // read in total, before anything is written. A first read of 2 rows
                            // gives numSent 2 and ends the dir with nothing sent or marked; 1000
                            // rows and then 1 row gives 1001 and continues.
                            if (frontDirName == SyncConst.SysLog.TableName && numSent < 3)
                                break;

                            // Writing to the back dir
                            if (frontPacket.Rows.Count > 0)
                            {
                                if (!logged)
                                {
                                    string transferStartedString = string.Format(CultureStrings.DirSendStarted, frontDirName);
                                    Log.Write(transferStartedString, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                                    OnInfoChanged(transferStartedString);
                                    logged = true;
                                }

                                // Begin, write into a renamed clone, finish and commit on the
                                // back, then mark locally; a failure while marking leaves those
                                // rows committed on the back but still unmarked locally.
                                pumpMediator.BeginTransaction();

                                DataTable backPacket = frontPacket.Clone();
                                backPacket.TableName = backDirName;
                                backWriteStream.OpenWriteStream(backPacket);
                                inTransaction = true;

                                OnInfoChanged(string.Format(CultureStrings.DirSending, frontDirName, numSent));
                                backWriteStream.WriteRecords(frontPacket);
                                backWriteStream.FinishWriting();

                                pumpMediator.EndTransaction(true);
                                MarkLocalAsRead(localCommandExecuter, frontPacket);
                            }

                            if (packetsInterval > 0)
                            {
                                Thread.Sleep(packetsInterval);
                            }

                            numSendings += 1;
                            // With dirMaxPackets 5, the loop stops after the fifth packet even
                            // when more rows exist; the remaining rows stay unmarked.
                            if (dirMaxPackets != 0 && numSendings >= dirMaxPackets)
                            {
                                string sendingSuspended = string.Format(CultureStrings.DirSendingSuspended, frontDirName, dirMaxPackets);
                                Log.Write(sendingSuspended, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                                break;
                            }

                            firstSend = false;
                        }
                    }
                    catch (Exception e)
                    {
                        // Closes the back write stream, rolls back open transactions on both sides
                        // and rethrows to Execute.
                        Log.Write(e, MPLogInfoHolder.GetLogInfo(ErrCommon));

                        // Finishing active operations
                        backWriteStream.FinishWriting();
                        if (pumpMediator.InTransaction())
                            pumpMediator.EndTransaction(false);
                        if (exportType == PumpExportType.QueryCommand)
                            localReadStream.FinishReading();
                        if (localDataBase.InTransaction())
                            localDataBase.EndTransaction(false);

                        throw;
                    }

                    // Logs elapsed time and row count only for dirs that actually wrote rows.
                    if (logged)
                    {
                        TimeSpan t = DateTime.Now - startTime;
                        Log.Write(
                            string.Format(CultureStrings.DirSent, frontDirName, (int)t.Hours, t.Minutes, t.Seconds, numSent)
                            , Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                    }
                }
            }
        }

        /// <summary>
        /// Copies new records form main database to the back one in scope of SalesAreaMgr.
        /// </summary>
        private void SendDataToSAMgr(SAMgrDirType dirType)
        {
            // The target here is the mediator's native database interface, written with UpdateDir
            // rather than through the back write stream.
            IMPDataBase readDataBase = pumpMediator.NativeInterface;

            // Ending opened transaction
            if (localDataBase.InTransaction()) localDataBase.EndTransaction(false);

            string whereString = "";
            DataTable dirsForUpdate = null;

            // Returns only dirs on which the target is behind the local database, with their
            // target update numbers in the rows and the local numbers in nomDirs.
            Hashtable nomDirs = GetDirsForSAMgrUpdate(dirType, out dirsForUpdate);

            // Nothing to send when the target is up to date for every dir of this type.
            if (dirsForUpdate.Rows.Count == 0)
                return;

            foreach (DataRow dir in dirsForUpdate.Rows)
            {
                string tableName = Convert.ToString(dir[SyncConst.DataSyncDirs.DirName]);
                // This number comes from the target's DataSyncDirs row, so only local rows changed
                // since the target's last recorded number are read.
                int updateNum = Convert.ToInt32(dir[SyncConst.DataSyncDirs.UpdateNum]);

                if (isTerminated)
                    return;

                try
                {
                    // With isSending true and this role, the ignored set also holds the UpdateNum
                    // field.
                    Hashtable ignoredFields = GetIgnoredFields(tableName, true);

                    // For example, target 120 and local 135 read the rows whose UpdateNum is
                    // greater than 120; afterwards the target's number is set to 135.
                    whereString = string.Format("{0}>{1}",
                        SyncConst.UpdateNumField,
                        updateNum);
                    localReadStream.OpenReadStream(tableName, whereString, "", "", false);

                    bool isEmptied = false;
                    bool isStarted = false;
                    int numReaded = 0;
                    int numWrited = 0;
                    DateTime startTime = DateTime.Now;
                    while (!isEmptied)
                    {
                        if (isTerminated)
                            return;

                        int currentPacketSize = IsBinaryDir(tableName) ? binaryPacketSize : packetSize;
                        // Unlike the back send paths, this loop ends only when the stream reports
                        // empty, not on a short packet.
                        DataTable readPacket = localReadStream.ReadRecords(currentPacketSize, out isEmptied);

                        numReaded += readPacket.Rows.Count;
                        if (readPacket.Rows.Count > 0)
                        {
                            if (!isStarted)
                            {
                                string transferStartedString = string.Format(CultureStrings.DirSendStarted, tableName);
                                Log.Write(transferStartedString, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                                OnInfoChanged(transferStartedString);
                                isStarted = true;
                            }

                            // UpdateDir returns a count that is summed for the closing log line.
                            numWrited += readDataBase.UpdateDir(readPacket, ignoredFields);

                            OnInfoChanged(string.Format(CultureStrings.DirSending, tableName, numReaded));
                        }
                    }

                    localReadStream.FinishReading();
                    if (isStarted)
                    {
                        TimeSpan t = DateTime.Now - startTime;
                        Log.Write(
                            string.Format(CultureStrings.DirSentSArea, tableName, (int)t.Hours, t.Minutes, t.Seconds, numWrited)
                            , Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                    }

                    // The local update number recorded for this dir by GetDirsForSAMgrUpdate.
                    int currentUpdateNum = Convert.ToInt32(nomDirs[tableName]);
                    // Single quotes in the dir name are doubled because the name is placed inside
                    // a quoted literal.
                    whereString = string.Format("{0}='{1}'",
                        SyncConst.DataSyncDirs.DirName,
                        tableName.Replace("'", "''"));
                    // The local DataSyncDirs row serves as the template written to the target, so
                    // afterwards the target's UpdateNum equals the local one and the dir is
                    // skipped until the local number grows. GetDirsForSAMgrUpdate has already
                    // checked that this local row exists.
                    DataTable syncDir = localDataBase.GetDir(
                        SyncConst.DataSyncDirs.TableName, whereString, "", "", false);
                    syncDir.Rows[0][SyncConst.DataSyncDirs.UpdateNum] = currentUpdateNum;

                    readDataBase.UpdateDir(syncDir);
                }
                catch (Exception e)
                {
                    // No transaction is opened on this path, so only the read stream is closed
                    // before rethrowing.
                    Log.Write(e, MPLogInfoHolder.GetLogInfo(ErrCommon));

                    // Finishing active operations
                    localReadStream.FinishReading();

                    throw;
                }
            }
        }

        /// <summary>
        /// Compares the DataSyncDirs rows of both databases with the given SyncDir value. A dir
        /// missing locally or ahead on the target throws MPException; a dir behind on the target is
        /// copied to dirsForUpdate and its local number recorded; equal numbers are skipped.
        /// </summary>
        private Hashtable GetDirsForSAMgrUpdate(SAMgrDirType dirType, out DataTable dirsForUpdate)
        {
            Hashtable outTable = new Hashtable();
            dirsForUpdate = new DataTable();

            IMPDataBase readDataBase = pumpMediator.NativeInterface;

            string whereString = string.Format("{0}={1}"
                , SyncConst.DataSyncDirs.SyncDir
                , (int)dirType);

            DataTable synDirs = readDataBase.GetDir(
                SyncConst.DataSyncDirs.TableName, whereString, SyncConst.DataSyncDirs.SyncPriority, "", false);

            DataTable thisSyncDirs = localDataBase.GetDir(
                SyncConst.DataSyncDirs.TableName, whereString, SyncConst.DataSyncDirs.SyncPriority, "", false);

            // Clone gives the same columns as synDirs, so the loop below can copy values by index.
            dirsForUpdate = synDirs.Clone();

            foreach (DataRow dir in synDirs.Rows)
            {
                // Rows.Find needs thisSyncDirs to have a primary key that the dir name matches.
                DataRow thisDir = thisSyncDirs.Rows.Find(dir[SyncConst.DataSyncDirs.DirName]);
                if (thisDir == null)
                {
                    throw new MPException(
                        string.Format(CultureStrings.DirNotFound, dir[SyncConst.DataSyncDirs.DirName]));
                }

                int backNum = Convert.ToInt32(dir[SyncConst.DataSyncDirs.UpdateNum]);
                int currentNum = Convert.ToInt32(thisDir[SyncConst.DataSyncDirs.UpdateNum]);

                if (backNum > currentNum)
                {
                    throw new MPException(
                        CultureStrings.ErrSAreaUpdateNum + thisDir[SyncConst.DataSyncDirs.DirName]);
                }
                if (backNum < currentNum)
                {
                    DataRow newDir = dirsForUpdate.NewRow();
                    for (int i = 0; i < synDirs.Columns.Count; i++) newDir[i] = dir[i];
                    dirsForUpdate.Rows.Add(newDir);

                    outTable[dir[SyncConst.DataSyncDirs.DirName]] = thisDir[SyncConst.DataSyncDirs.UpdateNum];
                }
            }

            return outTable;
        }


        /// <summary>
        /// Establishes the connection with both main and back databases.
        /// </summary>
        private void Connect()
        {
            // The mediator is closed first so a reconnect after an error starts from a closed
            // state.
            OnInfoChanged(CultureStrings.Connecting);

            pumpMediator.Close();

            pumpMediator.Open(conParams, false);
            // The back streams are assigned again after each open so they always refer to the
            // opened mediator.
            backReadStream = pumpMediator;
            backWriteStream = pumpMediator;
            isOnline = true;

            OnInfoChanged(CultureStrings.Connected);
        }

        /// <summary>
        /// Establishes the connection with the main database.
        /// </summary>
        private void RequestLocalConnection()
        {
            // Any earlier local connection is released before a new one is made; on failure the
            // partial state is released and the error rethrown. Execute calls this once per cycle
            // and releases it when the cycle ends.
            ReleaseLocalConnection();
            try
            {
                localDataBase = new MPBaseMediator();
                localDataBase.Open(null, false, false);
                this.localReadStream = (IMPDataBaseReadStream)localDataBase;
                this.localWriteStream = (IMPDataBaseWriteStream)localDataBase;
                this.localCommandExecuter = (IMPDbCommandExecuter)localDataBase;
            }
            catch (Exception)
            {
                ReleaseLocalConnection();
                throw;
            }
        }

        /// <summary>
        /// Releases the connection with the main database.
        /// </summary>
        private void ReleaseLocalConnection()
        {
            if (localDataBase != null)
                localDataBase.Close();
            localDataBase = null;

            this.localReadStream = null;
            this.localWriteStream = null;

            this.localCommandExecuter = null;
        }


        /// <summary>
        /// Receives data from back database to main one.
        /// </summary>
        private void ReceiveData()
        {
            bool isEmptied;
            DataTable table = null;

            bool tableModified = false;

            DataTable prcLevelTable = null;
            DataTable sAreaTable = null;
            DataTable sDeptTable = null;

            // Ending opened transaction
            if (localDataBase.InTransaction())
                localDataBase.EndTransaction(false);

            //Trying to receive a common packet in the back dir UpdateNum used in read and write proceses
            QueryParamCollection paramExp = new QueryParamCollection();
            // Reads the back's DataPumpDirs with update number key 0 and uses its RecordNum per
            // dir as the back's current state; only the first 1000 rows of this read are used.
            paramExp.Add(new QueryParam(
                SyncConst.DataPumpDirs.TableName,
                SyncConst.UpdateNumField,
                DBConst.UpdateNumKey,
                0));
            PrepQuery q;
            q = new PrepQuery(SyncConst.DataPumpDirs.TableName, paramExp);
            backReadStream.OpenReadStream(q);
            DataTable backUpdateNumDir = this.backReadStream.ReadRecords(1000, out isEmptied);
            backReadStream.FinishReading();

            // Estabilishing the local dir list received
            string pumpedOn = string.Format("{0}=1 and {1}={2}"
                , SyncConst.DataPumpDirs.PumpDir, SyncConst.DataPumpDirs.SourceType, GetSourceType());
            // Local receive dirs: PumpDir 1 and the SourceType of this role, in PumpPriority
            // order.
            DataTable backDirPump = localDataBase.GetDir(
                SyncConst.DataPumpDirs.TableName
                , pumpedOn
                , SyncConst.DataPumpDirs.PumpPriority
                , ""
                , false);
            // Local sync rows with SyncDir 1; each dir must have one, since its UpdateNum is the
            // base for the number given to received rows.
            DataTable syncDirs = localDataBase.GetDir(
                SyncConst.DataSyncDirs.TableName
                , SyncConst.DataSyncDirs.SyncDir + "=1"
                , SyncConst.DataSyncDirs.SyncPriority
                , ""
                , false);

            // For this role a first pass only logs the names of dirs that will be received, using
            // the same selection rule as the main loop below.
            if (roleType == RoleType.SalesDepartment)
            {
                List<string> modifiedTables = new List<string>();
                foreach (DataRow backDir in backDirPump.Rows)
                {
                    string frontDirName = (string)backDir[SyncConst.DataPumpDirs.DirName];
                    // Names are trimmed and upper-cased before the lookups and before being used
                    // as the table name in queries.
                    frontDirName = frontDirName.Trim().ToUpper();

                    Hashtable ignoredFields = GetIgnoredFields(frontDirName, false);
                    if (IsDirToIgnore(frontDirName, ignoredFields)) continue;

                    DataRow recDir = backUpdateNumDir.Rows.Find(frontDirName);
                    DataRow syncDir = syncDirs.Rows.Find(frontDirName);

                    if (syncDir != null && recDir != null)
                    {
                        // AllRecords picks dirs the back flags with RecordNum 1; NewRecords picks
                        // dirs whose local PumpUpdateNum is below the back RecordNum.
                        if ((updateType == PumpUpdateType.AllRecords && Convert.ToInt32(recDir[SyncConst.DataPump.RecordNum]) == 1)
                           ||
                           (updateType == PumpUpdateType.NewRecords && Convert.ToInt32(backDir[SyncConst.DataPumpDirs.PumpUpdateNum]) < Convert.ToInt32(recDir[SyncConst.DataPump.RecordNum])))
                        { modifiedTables.Add(frontDirName); }
                    }
                }

                Log.Write("Начало загрузки данных! " + String.Join(",", modifiedTables.ToArray()), Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(701));
            }

            // Receiving dirs from backend
            foreach (DataRow backDir in backDirPump.Rows)
            {
                string frontDirName = (string)backDir[SyncConst.DataPumpDirs.DirName];
                try
                {
                    DateTime startTime = DateTime.Now;

                    frontDirName = frontDirName.Trim().ToUpper();

                    DataRow recDir = backUpdateNumDir.Rows.Find(frontDirName);
                    DataRow syncDir = syncDirs.Rows.Find(frontDirName);

                    // A receive dir without a local sync row throws, which the catch below logs
                    // and rethrows, ending receiving for the rest of the dirs.
                    if (syncDir == null)
                        throw new PumpServiceException(
                            string.Format(CultureStrings.DirNotFound, frontDirName));

                    bool isPrcLevelDir = false;
                    bool isSAreaDir = false;
                    bool isSDeptDir = false;
                    // The number of separate reads for this dir: 1 normally, or one per price
                    // level, sales area or sales department row. If the matching table has no
                    // rows, the dir is not read at all.
                    int divCount = 1;

                    Hashtable ignoredFields = GetIgnoredFields(frontDirName, false);
                    if (IsDirToIgnore(frontDirName, ignoredFields)) continue;

                    // Импорт иерархий цен для точки продажи
                    if (DBConst.PrcLevelDirs().ContainsKey(frontDirName))
                    {
                        // The price level list is loaded once per call and reused for every
                        // price-level dir.
                        if (prcLevelTable == null)
                        {
                            string where = "";
                            // With a sales area filter, price levels are those linked to the given
                            // areas through SAreaPrc or set directly on SArea; otherwise every
                            // price level is read.
                            if (sareaToReceive.Length != 0 && sareaToReceive != "0")
                            {
                                where = string.Format("{0} in ( select {1} from {2} where {3} in ({4}))"
                                    + "  or {0} in (select {5} from {6} where {7} in ({4}) and not {5} is null)"
                                    , SyncConst.PrcLevel.PrcLevelID
                                    , SyncConst.SAreaPrc.PrcLevelID
                                    , SyncConst.SAreaPrc.TableName
                                    , SyncConst.SAreaPrc.SAreaID
                                    , sareaToReceive
                                    , SyncConst.SArea.PrcLevelID
                                    , SyncConst.SArea.TableName
                                    , SyncConst.SArea.SAreaID);
                            }
                            prcLevelTable = localDataBase.GetDir(
                                SyncConst.PrcLevel.TableName, where, "", "", false);
                        }
                        divCount = prcLevelTable.Rows.Count;
                        isPrcLevelDir = true;
                    }
                    else if (DBConst.SAreaDirs().ContainsKey(frontDirName))
                    {
                        // Loaded once per call; with a filter, only the listed sales areas are
                        // used.
                        if (sAreaTable == null)
                        {
                            string where = "";
                            if (sareaToReceive.Length != 0 && sareaToReceive != "0")
                            {
                                where = string.Format("{0} in ({1})"
                                    , SyncConst.SArea.SAreaID
                                    , sareaToReceive);
                            }
                            sAreaTable = localDataBase.GetDir(
                                SyncConst.SArea.TableName, where, "", "", false);
                        }
                        divCount = sAreaTable.Rows.Count;
                        isSAreaDir = true;
                    }
                    else if (DBConst.SDeptDirs().ContainsKey(frontDirName))
                    {
                        // Loaded once per call; with a filter, only departments of the listed
                        // sales areas are used.
                        if (sDeptTable == null)
                        {
                            string where = "";
                            if (sareaToReceive.Length != 0 && sareaToReceive != "0")
                            {
                                where = string.Format("{0} in ({1})"
                                    , SyncConst.SDept.SAreaID
                                    , sareaToReceive);
                            }
                            sDeptTable = localDataBase.GetDir(
                                SyncConst.SDept.TableName, where, "", "", false);
                        }
                        divCount = sDeptTable.Rows.Count;
                        isSDeptDir = true;
                    }

                    int numWrited = 0;
                    int numReaded = 0;

                    int backUpdateNum = 0;
                    int prevUpdateNum = DBConst.UpdateNumToIngnore;
                    // Received rows are given the local sync number plus one, and the sync row is
                    // set to that value once rows are written. For example, local 41 gives 42.
                    int lastUpdateNum = Convert.ToInt32(syncDir[SyncConst.DataSyncDirs.UpdateNum]) + 1;

                    // Three cases: no back row, or AllRecords with RecordNum 1, reads the whole
                    // dir with no lower bound; NewRecords with local PumpUpdateNum 40 below back
                    // RecordNum 57 reads the range from 40 up to 57; anything else skips the dir.
                    if (recDir == null || (updateType == PumpUpdateType.AllRecords && Convert.ToInt32(recDir[SyncConst.DataPump.RecordNum]) == 1))
                    {
                        backUpdateNum = DBConst.UpdateNumToIngnore;
                    }
                    else if (updateType == PumpUpdateType.NewRecords && Convert.ToInt32(backDir[SyncConst.DataPumpDirs.PumpUpdateNum]) < Convert.ToInt32(recDir[SyncConst.DataPump.RecordNum]))
                    {
                        backUpdateNum = Convert.ToInt32(backDir[SyncConst.DataPumpDirs.PumpUpdateNum]);
                        prevUpdateNum = Convert.ToInt32(recDir[SyncConst.DataPump.RecordNum]);
                    }
                    else
                        continue;

                    bool isReceivingStarted = false;
                    bool isReceiveError = false;
                    // Each division builds a fresh parameter set with the update number keys and,
                    // for split dirs, the ID of the current row.
                    for (int i = 0; i < divCount; i++)
                    {
                        paramExp = new QueryParamCollection();
                        paramExp.Add(new QueryParam(
                            frontDirName,
                            SyncConst.UpdateNumField,
                            DBConst.UpdateNumKey,
                            lastUpdateNum));
                        paramExp.Add(new QueryParam(
                            frontDirName,
                            SyncConst.UpdateNumField,
                            DBConst.UpdateNumFromKey,
                            backUpdateNum));

                        if (isPrcLevelDir)
                        {
                            paramExp.Add(new QueryParam(
                                frontDirName,
                                Convert.ToString(DBConst.PrcLevelDirs()[frontDirName]),
                                DBConst.PrcLevelIDKey,
                                prcLevelTable.Rows[i][SyncConst.PrcLevel.PrcLevelID]));
                        }
                        else if (isSAreaDir)
                        {
                            paramExp.Add(new QueryParam(
                                frontDirName,
                                Convert.ToString(DBConst.SAreaDirs()[frontDirName]),
                                DBConst.SAreaIDKey,
                                sAreaTable.Rows[i][SyncConst.SArea.SAreaID]));
                        }
                        else if (isSDeptDir)
                        {
                            paramExp.Add(new QueryParam(
                                frontDirName,
                                Convert.ToString(DBConst.SDeptDirs()[frontDirName]),
                                DBConst.SDeptIDKey,
                                sDeptTable.Rows[i][SyncConst.SDept.SDeptID]));
                        }

                        // The upper bound is added only for NewRecords; in AllRecords it stays
                        // unused.
                        if (updateType == PumpUpdateType.NewRecords)
                        {
                            paramExp.Add(new QueryParam(
                                frontDirName,
                                SyncConst.UpdateNumField,
                                DBConst.UpdateNumToKey,
                                prevUpdateNum));
                        }

                        isEmptied = false;
                        // подготовка запроса
                        q = new PrepQuery(frontDirName, paramExp);
                        // The table returned by OpenReadStream is used as the schema when the
                        // local write stream opens.
                        table = backReadStream.OpenReadStream(q);

                        while (!isEmptied)
                        {
                            if (isTerminated)
                                return;

                            int currentPacketSize = IsBinaryDir(frontDirName) ? binaryPacketSize : packetSize;
                            DataTable frontPacket = backReadStream.ReadRecords(currentPacketSize, out isEmptied);

                            numReaded += frontPacket.Rows.Count;
                            // The local transaction and write stream open on the first non-empty
                            // packet of a division and stay open for its remaining packets, so
                            // each division is committed as one local transaction.
                            if (frontPacket.Rows.Count > 0 && !localWriteStream.IsWriteStreamOpened())
                            {
                                if (!isReceivingStarted)
                                {
                                    Log.Write(
                                        string.Format(CultureStrings.DirReceiveStarted, frontDirName)
                                        , Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                                    isReceivingStarted = true;
                                }

                                localDataBase.BeginTransaction();
                                this.localWriteStream.OpenWriteStream(table);
                                inTransaction = true;
                            }

                            if (this.localWriteStream.IsWriteStreamOpened())
                            {
                                OnInfoChanged(string.Format(CultureStrings.DirReceiving, frontDirName, numReaded));
                                try
                                {
                                    // A database error on a packet is logged as a warning and the
                                    // loop continues. It stops PumpUpdateNum from advancing for
                                    // this dir and stops UpdatePumpDirs at the end, and it is
                                    // reported as failure through EndRecieveData.
                                    numWrited += localWriteStream.WriteRecords(frontPacket, ignoredFields, false);
                                }
                                catch (MPDbException exc)
                                {
                                    isReceiveError = true;
                                    tableModified = true;

                                    lastTransFailed = true;
                                    SetWarning(exc);
                                }
                            }
                        }
                        localWriteStream.FinishWriting();

                        // The sync number is written inside the same local transaction as the
                        // data, so both are committed together.
                        if (numWrited > 0)
                        {
                            SetSyncUpdateNum(frontDirName, lastUpdateNum);
                        }

                        if (localDataBase.InTransaction()) localDataBase.EndTransaction(true);

                        // numWrited and numReaded add up across all divisions; the summary and
                        // DirUpdated come only after the last division, and DirUpdated only when
                        // rows were written.
                        if (isReceivingStarted && i == divCount - 1)
                        {
                            TimeSpan t = DateTime.Now - startTime;
                            Log.Write(
                                string.Format(CultureStrings.DirReceived, frontDirName, (int)t.Hours, t.Minutes, t.Seconds, (int)numWrited, (int)numReaded)
                                , Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                            if (numWrited > 0)
                                OnDirUpdated(frontDirName, numWrited);
                        }

                        // The back read stream is closed per division because the next division
                        // opens a new query.
                        backReadStream.FinishReading();
                    }

                    if (localDataBase.InTransaction()) localDataBase.EndTransaction(true);

                    // After an error-free NewRecords receive, the local pump number moves to the
                    // back RecordNum, 57 in the example above, so the dir is skipped until the
                    // back goes beyond it.
                    if (!isReceiveError && updateType == PumpUpdateType.NewRecords && recDir != null)
                    {
                        SetPumpUpdateNum(frontDirName, Convert.ToInt32(recDir[SyncConst.DataPump.RecordNum]));
                    }
                }
                catch (Exception e)
                {
                    // Logs with the role's warning code, ends the local transaction with true so
                    // rows already written are kept, closes the back reader and rethrows.
                    string error = string.Format(QuaneRen.MP2003.SyncService.DataPump.CultureStrings.ErrDirReceive, frontDirName) + e.Message;
                    Log.Write(error, QuaneRen.Globals.Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.WrnCommon(roleType)));

                    if (roleType == RoleType.SalesDepartment)
                        Log.Write("Ошибка загрузки данных!", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(901));

                    // Ending opened transaction
                    if (localDataBase.InTransaction())
                        localDataBase.EndTransaction(true);

                    this.backReadStream.FinishReading();
                    throw;
                }
            }

            // UpdatePumpDirs runs only after an AllRecords receive with no write errors.
            if (!tableModified && updateType == PumpUpdateType.AllRecords)
            {
                pumpMediator.UpdatePumpDirs();

                if (roleType == RoleType.SalesDepartment)
                    Log.Write("Завершение загрузки данных!", Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(702));
            }
        }

        /// <summary>
        /// Checks for the new records in back database.
        /// </summary>
        /// <returns>Boolean indicating whether there is somme records</returns>
        private bool CheckUpdate()
        {
            // Uses the same back read as ReceiveData and returns at the first dir that qualifies,
            // after asking NewData subscribers; a handler that sets Cancel makes it return false.
            bool isEmptied;

            OnInfoChanged(CultureStrings.NewDataChecking);

            QueryParamCollection paramExp = new QueryParamCollection();
            paramExp.Add(new QueryParam(
                SyncConst.DataPumpDirs.TableName,
                SyncConst.UpdateNumField,
                DBConst.UpdateNumKey,
                0));
            PrepQuery q;
            q = new PrepQuery(SyncConst.DataPumpDirs.TableName, paramExp);
            backReadStream.OpenReadStream(q);
            DataTable backUpdateNumDir
                = this.backReadStream.ReadRecords(1000, out isEmptied);
            this.backReadStream.FinishReading();

            //Estabilishing the local dir list received
            string whereString2 = string.Format("{0}=1 and {1}={2}",
                SyncConst.DataPumpDirs.PumpDir,
                SyncConst.DataPumpDirs.SourceType,
                GetSourceType());
            DataTable backPumpDirs = localDataBase.GetDir(
                SyncConst.DataPumpDirs.TableName,
                whereString2,
                SyncConst.DataPumpDirs.PumpPriority,
                "",
                false);

            // NewRecords looks at local receive dirs whose pump number is below the back
            // RecordNum.
            if (updateType == PumpUpdateType.NewRecords)
            {
                foreach (DataRow dir in backPumpDirs.Rows)
                {
                    string tableName = (string)dir[SyncConst.DataPumpDirs.DirName];

                    DataRow recDir = backUpdateNumDir.Rows.Find(tableName);
                    if (recDir != null && Convert.ToInt32(dir[SyncConst.DataPumpDirs.PumpUpdateNum]) < Convert.ToInt32(recDir[SyncConst.DataPump.RecordNum]))
                    {
                        Hashtable ignoredFields = GetIgnoredFields(tableName, false);
                        if (!IsDirToIgnore(tableName, ignoredFields))
                        {
                            OnInfoChanged(CultureStrings.WaitReceivePermission);
                            NewDataEventArgs args = new NewDataEventArgs(true);
                            OnNewData(args);
                            return !args.Cancel;
                        }
                    }
                }
            }

            // AllRecords looks at back rows flagged with RecordNum 1, whether or not they are
            // local receive dirs.
            if (updateType == PumpUpdateType.AllRecords)
            {
                foreach (DataRow dir in backUpdateNumDir.Rows)
                {
                    if (Convert.ToInt32(dir[SyncConst.DataPump.RecordNum]) == 1)
                    {
                        string tableName = (string)dir[SyncConst.DataPumpDirs.DirName];
                        Hashtable ignoredFields = GetIgnoredFields(tableName, false);
                        if (!IsDirToIgnore(tableName, ignoredFields))
                        {
                            OnInfoChanged(CultureStrings.WaitReceivePermission);
                            NewDataEventArgs args = new NewDataEventArgs(true);
                            OnNewData(args);
                            return !args.Cancel;
                        }
                    }
                }
            }

            // Subscribers are told even when there is nothing new, with a false flag.
            OnNewData(new NewDataEventArgs(false));
            return false;
        }

        /// <summary>
        /// The checks run in order: the loyalty dir is always skipped when that integration is on;
        /// with no ignored fields, or for the sales area manager role, the dir is kept; for
        /// SalesDepartment without useSAreaMgr it is kept; otherwise it is skipped when any primary
        /// key column, compared ignoring case, is an ignored field.
        /// </summary>
        private bool IsDirToIgnore(string dirName, Hashtable ignoredFields)
        {
            // Skip data receiving only for this table.
            if (useLoyaltyIntegration && string.Compare(dirName, SyncConst.ClntSum.TableName, true) == 0)
                return true;

            if (ignoredFields == null || ignoredFields.Count == 0 || roleType == RoleType.SalesAreaManager)
                return false;

            if (!useSAreaMgr && roleType == RoleType.SalesDepartment)
                return false;

            DataTable schema = localDataBase.GetDirSchema(dirName);
            foreach (DataColumn dc in schema.PrimaryKey)
            {
                foreach (DictionaryEntry field in ignoredFields)
                {
                    if (string.Compare(dc.ColumnName, (string)field.Key, true) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Pumping thread main loop
        /// </summary>
        private void Execute()
        {
            try
            {
                // The first cycle starts without the ping wait; later cycles wait pingTime first.
                bool passPingTime = true;
                while (true)
                {
                    try
                    {
                        // Per-cycle flags are reset and any earlier error is cleared, which also
                        // removes its notification.
                        inCycle = false;
                        inTransaction = false;
                        SetError(null);

                        if (isTerminated)
                            break;

                        OnInfoChanged(CultureStrings.WaitCycle);
                        if (!passPingTime) Sleep(pingTime);
                        // Reconnects on the first cycle and after any failure that cleared
                        // isOnline.
                        if (!isOnline)
                            Connect();
                        passPingTime = false;

                        // Polls StartCycleRequest every second until a handler leaves Cancel
                        // false; termination also ends the wait, and the checks that follow end
                        // the cycle.
                        bool cancel = true;
                        inCycleRequest = true;
                        OnInfoChanged(CultureStrings.WaitCyclePermission);
                        while (cancel)
                        {
                            if (isTerminated) break;

                            OnStartCycleRequest(out cancel);

                            if (cancel)
                            {
                                Sleep(1000);
                            }
                        }

                        inCycle = true;
                        inCycleRequest = false;
                        OnInfoChanged(CultureStrings.CyclePermitted);

                        // SendData
                        RequestLocalConnection();
                        // Set when sending fails with MPException, so the back is reopened before
                        // receiving.
                        bool connectBack = false;


                        try
                        {
                            // The sales area manager role sends system dirs and then nomenclature
                            // dirs to its database; request export runs only when a command is
                            // pending and QueryCommand allows it; otherwise all unsent rows are
                            // sent.
                            if (roleType == RoleType.SalesAreaManager)
                            {
                                SendDataToSAMgr(SAMgrDirType.sysDir);
                                SendDataToSAMgr(SAMgrDirType.nomDir);
                            }
                            else if (exportType == PumpExportType.QueryCommand)
                            {
                                if (HasQueryCommand)
                                {
                                    bool cancelSend = false;
                                    OnQueryCommand(out cancelSend);
                                    if (!cancelSend)
                                        SendDataToBackByRequest();
                                }
                            }
                            else
                            {
                                SendDataToBack();
                            }
                        }
                        catch (MPException e)
                        {
                            // Only MPException is handled here: the error is recorded, the streams
                            // are closed, and the cycle goes on to receive after a reconnect.
                            // Other exceptions reach the general catch and end the cycle.
                            connectBack = true;
                            this.inTransaction = false;

                            SetError(e);

                            backWriteStream.FinishWriting();

                            localReadStream.FinishReading();
                        }

                        if (isTerminated)
                            break;

                        // The mediator is closed and opened again so receiving starts on a fresh
                        // back connection.
                        if (connectBack)
                        {
                            this.pumpMediator.Close();
                            Connect();
                        }

                        // EndRecieveData reports failure when a send error or a receive write
                        // warning in this cycle set lastTransFailed.
                        if (CheckUpdate())
                        {
                            ReceiveData();
                            OnEndRecieveData(!lastTransFailed);
                        }

                        // The local connection is released at the end of every cycle and made
                        // again at the start of the next.
                        ReleaseLocalConnection();

                        if (isTerminated)
                            break;

                        // ReportSuccessfulCycleEnding
                        this.SetError(null);
                        // Local time, formatted without separators.
                        this.lastSucceededTransTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                        OnEndCycle(true);

                        // ReportSuccessfulCycleEnding ends
                    }
                    catch (PumpDirException e)
                    {
                        // This clause must stay before the general one. It logs a warning without
                        // SetError, so no notification is posted, and it clears isOnline so the
                        // next cycle reconnects after errorTime.
                        this.lastTransFailed = true;
                        this.inTransaction = false;
                        Log.Write(e, MPLogInfoHolder.GetLogInfo(WrnCommon));

                        ReleaseLocalConnection();
                        OnEndRecieveData(false);
                        OnEndCycle(false);
                        this.isOnline = false;
                        this.inCycle = false;
                        Sleep(errorTime);
                    }
                    catch (Exception e)
                    {
                        // Records the error, releases the local side, reports failure to
                        // subscribers and forces a reconnect after errorTime.
                        this.inTransaction = false;

                        SetError(e);
                        OnInfoChanged(CultureStrings.Error);

                        ReleaseLocalConnection();
                        OnEndRecieveData(false);
                        OnEndCycle(false);
                        this.isOnline = false;
                        this.inCycle = false;
                        Sleep(errorTime);
                    }
                }

                // Reached only through the termination breaks, so the back connection is closed
                // before the thread ends.
                pumpMediator.Close();
                return;
            }
            catch (Exception e)
            {
                // Catches errors raised outside the per-cycle handlers, such as from closing the
                // mediator.
                SetError(e);
                return;
            }
            finally
            {
                // Runs on every exit path so no local connection or status flag stays set after
                // the thread ends.
                ReleaseLocalConnection();
                this.isOnline = false;
                this.inCycle = false;
            }
        }

        /// <summary>
        /// Waits in 50 ms steps and checks isTerminated each time, so Stop's Join does not wait out
        /// the whole interval; 3000 ms is about 60 steps. UtcNow is used so changes to the local
        /// clock offset do not stretch the wait.
        /// </summary>
        private void Sleep(int time)
        {
            DateTime finalTime = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);

            while (!isTerminated && DateTime.UtcNow < finalTime)
                Thread.Sleep(50);
        }

        /// <summary>
        /// Log event codes depend on the role, so messages from different roles are logged under
        /// different codes.
        /// </summary>
        private int ErrCommon
        {
            get { return LogEventCodes.ErrCommon(roleType); }
        }

        private int WrnCommon
        {
            get { return LogEventCodes.WrnCommon(roleType); }
        }

        private int MsgCommon
        {
            get { return LogEventCodes.MsgCommon(roleType); }
        }

        /// <summary>
        /// Returns field names as keys for the active, not deleted actions on this dir. Other
        /// roles, and SalesDepartment without useSAreaMgr, get an empty table.
        /// </summary>
        private Hashtable GetIgnoredFields(string dirName, bool isSending)
        {
            Hashtable res = new Hashtable();
            if (roleType != RoleType.SalesDepartment && roleType != RoleType.SalesAreaManager)
                return res;

            if (!useSAreaMgr && roleType == RoleType.SalesDepartment)
                return res;

            IMPDbCommandExecuter sqlMgr = (IMPDbCommandExecuter)localDataBase;
            // The dir name is quoted with doubled single quotes; both the action rows and the
            // field rows must have the delete flag at 0.
            string sqlStr = string.Format(
                "select distinct {0} from {1} where {2}='{3}' and "
                + " {4} in (select {5} from {6} where {7}=1 and {8}=0) and {8}=0"
                , SyncConst.SAMgrActionFields.FieldName
                , SyncConst.SAMgrActionFields.TableName
                , SyncConst.SAMgrActionFields.DirName
                , (dirName ?? "").Replace("'", "''")
                , SyncConst.SAMgrActionFields.ActionID
                , SyncConst.SAMgrAction.ActionID
                , SyncConst.SAMgrAction.TableName
                , SyncConst.SAMgrAction.IsActive
                , SyncConst.DelFlagField
                );

            DataTable fieldNums = sqlMgr.GetDir(sqlStr);

            // For the sales area manager role on receive the set is inverted: every schema column
            // not listed, except the UpdateNum field, is ignored. With listed PRICE and columns
            // ID, NAME, PRICE, UpdateNum, this gives ID and NAME; other cases give PRICE.
            if (roleType == RoleType.SalesAreaManager && !isSending)
            {
                DataTable schTable = localDataBase.GetDirSchema(dirName);
                bool found = false;
                foreach (DataColumn dc in schTable.Columns)
                {
                    found = false;
                    if (string.Compare(dc.ColumnName, SyncConst.UpdateNumField, true) != 0)
                    {
                        foreach (DataRow fieldName in fieldNums.Rows)
                        {
                            string tbField
                                = Convert.ToString(fieldName[SyncConst.SAMgrActionFields.FieldName]);
                            if (string.Compare(tbField, dc.ColumnName, true) == 0)
                            { found = true; break; }
                        }

                        if (!found)
                            res[dc.ColumnName] = null;
                    }
                }
            }
            else
            {
                foreach (DataRow fieldName in fieldNums.Rows)
                {
                    string tbField
                        = Convert.ToString(fieldName[SyncConst.SAMgrActionFields.FieldName]);

                    // The UpdateNum field is never taken from the action list; on send it is added
                    // below only for the sales area manager role.
                    if (string.Compare(tbField, SyncConst.UpdateNumField, true) != 0)
                        res[tbField] = null;
                }
            }

            // Here the non-short-circuit & gives the same result as && for two bools.
            if (roleType == RoleType.SalesAreaManager & isSending)
                res[SyncConst.UpdateNumField] = 0;

            return res;
        }


        /// <summary>
        /// Selects which SourceType rows in DataPumpDirs belong to this pump: the sales area
        /// manager value for that role, the back value for any other.
        /// </summary>
        private int GetSourceType()
        {
            if (roleType == RoleType.SalesAreaManager)
                return SyncConst.SysSAreaMgr;
            else
                return SyncConst.SysBack;
        }

        /// <summary>
        /// Joins a transaction the caller already has open, or opens and commits its own. For each
        /// row it sets the query parameters from the table's primary key columns by name and runs
        /// the mark query once. On failure it logs, rolls back only its own transaction and
        /// rethrows.
        /// </summary>
        private static void MarkLocalAsRead(IMPDbCommandExecuter dbCE, DataTable dir)
        {
            bool selfTrans = false;
            IMPDataBase writeLocalDB = (IMPDataBase)dbCE;
            try
            {
                if (!writeLocalDB.InTransaction())
                {
                    writeLocalDB.BeginTransaction();
                    selfTrans = true;
                }

                PrepQuery query = StreamQueryHelper.GetMarkAsReadQuery(dir);
                foreach (DataRow row in dir.Rows)
                {
                    for (int i = 0; i < dir.PrimaryKey.Length; i++)
                    {
                        DataColumn dc = dir.PrimaryKey[i];
                        query.Parameters.SetValue(dc.ColumnName, row[dc]);
                    }

                    dbCE.ExecuteNonQuery(query);
                }
                if (selfTrans)
                    writeLocalDB.EndTransaction(true);
            }
            catch (Exception e)
            {
                Log.Write(e, null);
                if (selfTrans)
                    writeLocalDB.EndTransaction(false);
                throw;
            }
        }

        #region Interface implementation

        /// <summary>
        /// Most events are raised on the worker thread; InfoChanged is also raised on the caller's
        /// thread by Run and Stop.
        /// </summary>
        public event NewDataCheckedEventHandler NewData;
        public event EndRecieveDataEventHandler EndRecieveData;
        public event StartCycleRequestEventHandler StartCycleRequest;
        public event EndCycleEventHandler EndCycle;
        public event InfoChangedEventHandler InfoChanged;
        public event DirUpdatedEventHandler DirUpdated;
        public event QueryCommandEventHandler QueryCommand;

        /// <summary>
        /// Gets a boolean indicating whether pumping is started
        /// </summary>
        /// <value>True if pumping is started, false otherwise</value>
        public bool IsOnline
        {
            // Reports whether the worker thread is alive, not the isOnline connection flag.
            get { return IsRunning; }
        }

        /// <summary>
        /// Gets a boolean indicating whether step cycle is in progress
        /// </summary>
        /// <value>True if synchromization cycle has requested pump actie state, 
        /// but pump is waiting for 'no update now' signal</value>
        public bool InCycleRequest
        {
            get { return inCycleRequest; }
        }

        /// <summary>
        /// Gets a boolean indicating whether step cycle is in progress
        /// </summary>
        /// <value>True if synchromization cycle is being processed</value>
        public bool InCycle
        {
            get { return inCycle; }
            // Outside code can overwrite this; Execute sets it again at each stage of every cycle.
            set { inCycle = value; }
        }

        /// <summary>
        /// Gets a boolean indicating whether transaction is in progress
        /// </summary>
        /// <value>True if transaction is being processed, false otherwise</value>
        public bool InTransaction
        {
            get { return inTransaction; }
        }

        /// <summary>
        /// Gets the time of the last successfully finished cycle
        /// </summary>
        public string LastSucceededTransTime
        {
            get { return lastSucceededTransTime; }
        }

        /// <summary>
        /// Indicates whether last transaction returned an error
        /// </summary>
        public bool LastTransFailed
        {
            get
            {
                return lastTransFailed;
            }
        }

        /// <summary>
        /// Always null.
        /// </summary>
        public string LastTransInfo
        {
            get
            {
                return null;
            }
        }

        public bool IsWaiting
        {
            // Always false.
            get { return false; }
        }


        /// <summary>
        /// Gets a boolean indicating whether pumping is started
        /// </summary>
        /// <value>True if pumping is started, false otherwise</value>
        public bool IsRunning
        {
            // The reference is cleared by Stop, so this is false after Stop even before a new Run.
            get { return thread != null && thread.IsAlive; }
        }

        /// <summary>
        /// Starts pumping data from / to the local database
        /// </summary>
        public void Run(Hashtable conParams)
        {
            // All twelve parameters checked below must be present or Run throws; BinaryPacketSize
            // is optional.
            try
            {
                Log.Write(CultureStrings.DataPumpStarting, Log.MessageType.Information, this);

                if (IsRunning)
                {
                    throw new PumpServiceException(CultureStrings.DataPumpAlreadyRunning);
                }

                if (!conParams.Contains(DBConst.PumpUpdateType))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PumpUpdateType);
                if (!conParams.Contains(DBConst.PumpPingTime))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PumpPingTime);
                if (!conParams.Contains(DBConst.PumpErrorTime))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PumpErrorTime);
                if (!conParams.Contains(DBConst.PacketSize))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PacketSize);
                if (!conParams.Contains(DBConst.PumpExportType))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PumpExportType);
                if (!conParams.Contains(DBConst.PumpPacketsInterval))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PumpPacketsInterval);
                if (!conParams.Contains(DBConst.PumpDirMaxPackets))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PumpDirMaxPackets);
                if (!conParams.Contains(DBConst.SalesArea))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.SalesArea);
                if (!conParams.Contains(DBConst.RoleType))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.RoleType);
                if (!conParams.Contains(DBConst.PumpSendOnlySales))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.PumpSendOnlySales);
                if (!conParams.Contains(DBConst.UseSAreaMgr))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.UseSAreaMgr);
                if (!conParams.Contains(DBConst.UseLoyaltyIntegration))
                    throw new PumpServiceException(CultureStrings.ParamAbsent + DBConst.UseLoyaltyIntegration);

                // Settings are read only here, so changes to the table after Run do not reach the
                // running pump, except sendOnlySales through PostCommand.
                exportType = (PumpExportType)conParams[DBConst.PumpExportType];
                updateType = (PumpUpdateType)conParams[DBConst.PumpUpdateType];
                pingTime = Convert.ToInt32(conParams[DBConst.PumpPingTime]);
                errorTime = Convert.ToInt32(conParams[DBConst.PumpErrorTime]);
                packetSize = Convert.ToInt32(conParams[DBConst.PacketSize]);
                // Without a valid BinaryPacketSize, binary dirs use the same packet size as other
                // dirs.
                binaryPacketSize = LoadBinaryPacketSize(conParams, packetSize);
                packetsInterval = Convert.ToInt32(conParams[DBConst.PumpPacketsInterval]);
                dirMaxPackets = Convert.ToInt32(conParams[DBConst.PumpDirMaxPackets]);
                sendOnlySales = Convert.ToBoolean(conParams[DBConst.PumpSendOnlySales]);
                // Trimmed because the value is placed as text inside IN filters and compared with
                // "" and "0".
                sareaToReceive = Convert.ToString(conParams[DBConst.SalesArea]);
                sareaToReceive = sareaToReceive.Trim();
                roleType = (RoleType)conParams[DBConst.RoleType];
                useSAreaMgr = Convert.ToBoolean(conParams[DBConst.UseSAreaMgr]);
                useLoyaltyIntegration = Convert.ToBoolean(conParams[DBConst.UseLoyaltyIntegration]);
                this.conParams = conParams;

                // Creating the back end interface
                pumpMediator = new MPDataPumpMediator(roleType);

                Log.Write(CultureStrings.DataPumpStarting, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                OnInfoChanged(CultureStrings.DataPumpStarting);


                // A new Thread object is made only when none exists or the old one has stopped,
                // since a finished thread cannot be started again.
                if (thread == null || (thread.ThreadState & ThreadState.Stopped) != 0)
                {
                    thread = new Thread(new ThreadStart(Execute));
                }

                // A background thread does not keep the process alive on exit.
                thread.IsBackground = true;
                isOnline = false;
                // Both flags are reset before Start so the new thread connects on its first cycle
                // and does not exit at once.
                isTerminated = false;
                thread.Start();
                Log.Write(CultureStrings.DataPumpStarted, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
            }
            catch (Exception e)
            {
                // Failures, including the already-running case, are recorded, shown as an error
                // and rethrown to the caller.
                SetError(e);
                OnInfoChanged(CultureStrings.Error);
                throw;
            }
        }

        /// <summary>
        /// Stops accepting the transactions and disconnects from
        /// back and front data sources.
        /// </summary>
        public void Stop()
        {
            // Logs and raises InfoChanged even when the pump is not running.
            Log.Write(CultureStrings.DataPumpStopping, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
            OnInfoChanged(CultureStrings.DataPumpStopping);
            if (!IsRunning)
                return;

            // Join blocks the caller until Execute reaches its next isTerminated check or Sleep
            // step; a long database call delays that.
            isTerminated = true;
            thread.Join();
            thread = null;
            inCycle = false;
            inTransaction = false;

            Log.Write(CultureStrings.DataPumpStopped, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
            OnInfoChanged(CultureStrings.DataPumpStopped);
        }

        /// <summary>
        /// Posts a command to pump. 
        /// Currently only SaleOnly send is a supported command.
        /// </summary>
        /// <param name="cmdParam">Parameters of comand</param>
        public void PostCommand(Hashtable cmdParam)
        {
            // Commands sent while stopped are logged as warnings and dropped.
            if (!IsRunning)
            {
                Log.Write(CultureStrings.ErrPostCommand, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(WrnCommon));
                return;
            }

            // Only SalesOnlySend is handled and other keys are ignored; the new value takes effect
            // at the next check in SendDataToBack, even in the middle of a dir.
            if (cmdParam.ContainsKey(SyncCommands.SalesOnlySend))
            {
                this.sendOnlySales = Convert.ToBoolean(cmdParam[SyncCommands.SalesOnlySend]);
            }
        }

        /// <summary>
        /// Retrieves a role type of pump
        /// </summary>
        /// <returns>RoleType object</returns>
        public RoleType GetRoleType()
        {
            return roleType;
        }
        #endregion
    }
}
