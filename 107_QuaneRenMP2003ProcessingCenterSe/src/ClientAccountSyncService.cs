/*
 * Runs a background worker that repeatedly synchronises account data between this processing
 * center and an account sync service. On a root node it uses the in-process server service; on a
 * child node it uses a proxy to the root. Start picks the service by role and launches the thread.
 * Each cycle in ThreadProc makes sure the database is open, may clean old data on a child,
 * registers, pushes flagged accounts, pulls newer accounts by update number, and pushes documents
 * with their transactions, each in packets that start with StartSession. A shared isTerminated
 * flag, polled by the loops, by Sleep and through GetIsTerminated by the cleaner and proxy, lets
 * Stop end the thread; the thread then unregisters and closes the database, and progress text goes
 * to ProcessingInfo subscribers.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    using System;
    using System.Data;
    using System.Threading;
    using System.Collections.Generic;

    using QuaneRen.Globals;
    using QuaneRen.MP2003.DataProviders;
    using QuaneRen.MP2003.ProcessingCenter;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

    /// <summary>
    /// A single instance is reached through Instance, and at most one worker thread runs at a time
    /// because Start refuses while IsRunning is true.
    /// </summary>
    internal sealed class ClientAccountSyncService
    {
        /// <summary>
        /// Serialises lazy creation in Instance so concurrent first callers all receive the same
        /// object.
        /// </summary>
        private static readonly object instanceGuard = new object();
        private static ClientAccountSyncService service;

        /// <summary>
        /// Pause in milliseconds before asking StartSession again when it answers with a status
        /// other than SessionStarted, Ready or WritingError.
        /// </summary>
        private const int waitConfirmTimeout = 2000; // 2 secs
        /// <summary>
        /// Width of one ReadAccount batch in ReceiveAccounts; with a local number of 10 the first
        /// batch asks for 11 to 3011, capped at the root's number.
        /// </summary>
        private const int updateNumDelta = 3000;

        private IAccountSyncService syncService;
        private Thread thread;
        private readonly object startStopGuard = new object();
        /// <summary>
        /// Set by Stop and read without locking by the worker thread, Sleep and GetIsTerminated;
        /// every long loop checks it and throws AbortException when it is set.
        /// </summary>
        private bool isTerminated = false;
        private bool isRoot = false;
        private TableCleaner cleaner;
        /// <summary>
        /// Days of history kept by the cleaner; Start overwrites it from syncParam, so 365 applies
        /// only before the first Start.
        /// </summary>
        private int storePeriod = 365;
        private CleanerCalculator cleanerCalculator = new CleanerCalculator();

        private ChildAccountSyncServiceParam syncParam;
        /// <summary>
        /// Token from RegisterClient that is passed to every service call in a cycle; Guid.Empty
        /// means no registration, which makes SafeUnregisterClient skip its call.
        /// </summary>
        private Guid regToken = Guid.Empty;
        /// <summary>
        /// The one connection used for all reads and writes on the worker thread; it is closed
        /// after errors so RefreshDBConnection reopens it at the start of the next cycle.
        /// </summary>
        private IMPDataBase dataBase = new MPBaseMediator();
        
        private readonly object eventGuard = new object();
        private event EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler;
        public event EventHandler<ProcessingInfoEventArgs> ProcessingInfo
        {
            // Changes to the delegate are made under eventGuard so concurrent subscribers don't
            // lose each other's additions or removals.
            add { lock (eventGuard) sendInfoEventHandler += value; }
            remove { lock (eventGuard) sendInfoEventHandler -= value; }
        }

        private ClientAccountSyncService()
        {
            // The cleaner gets GetIsTerminated so that a long cleaning run can see a Stop request.
            this.cleaner = new TableCleaner(new CheckTerminatedHandler(this.GetIsTerminated));
        }

        public static ClientAccountSyncService Instance
        {
            get
            {
                // Checking and creating under the lock keeps two first callers from each building
                // an instance.
                lock (instanceGuard)
                    if (service == null)
                        service = new ClientAccountSyncService();
                return service;
            }
        }

        /// <summary>
        /// Throws ProcessingException if a worker thread is still alive. syncParam must not be null
        /// because StorePeriod is read before the role branch. A root uses
        /// ServerAccountSyncService.Instance; a child sets up the cleaner schedule from
        /// CleanerStartTime and builds a proxy to RootProcessingLocation with ReplyTimeout.
        /// </summary>
        public void Start(bool isRoot, ChildAccountSyncServiceParam syncParam)
        {
            lock (this.startStopGuard)
            {
                if (this.IsRunning)
                    throw new ProcessingException(CultureStrings.ClientAccountSyncServiceAlreadyRunning);
                Log.Write(CultureStrings.ClientAccountSyncServiceStarting,
                    Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.ClientAccountSyncServiceStarting));

                this.isRoot = isRoot;
                this.syncParam = syncParam;
                this.storePeriod = syncParam.StorePeriod;
                // Resetting the flag lets a service stopped earlier start again; without it the
                // new thread would quit at its first check.
                this.isTerminated = false;
                if (isRoot)
                    syncService = ServerAccountSyncService.Instance;
                else
                {
                    cleanerCalculator.Init(syncParam.CleanerStartTime);
                    syncService = new AccountSyncServiceProxy(syncParam.RootProcessingLocation,
                        syncParam.ReplyTimeout, new CheckTerminatedHandler(GetIsTerminated));
                }

                this.thread = new Thread(this.ThreadProc);
                // A background thread does not keep the process alive if Stop is never called.
                this.thread.IsBackground = true;
                this.thread.Start();

                Log.Write(CultureStrings.ClientAccountSyncServiceStarted,
                    Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.ClientAccountSyncServiceStarted));
            }
        }

        /// <summary>
        /// Returns at once if no thread is running. Otherwise it sets isTerminated and blocks,
        /// polling every 100 ms, until the thread has ended. Holding startStopGuard the whole time
        /// keeps Start out, and the IsRunning calls inside take the same lock again, which Monitor
        /// allows on the same thread.
        /// </summary>
        public void Stop()
        {
            lock (this.startStopGuard)
            {
                if (!this.IsRunning)
                    return;

                Log.Write(CultureStrings.ClientAccountSyncServiceStopping,
                    Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.ClientAccountSyncServiceStopping));

                // The worker sees this in Sleep, in a per-row loop or at the next cycle check,
                // then unregisters and exits.
                this.isTerminated = true;
                while (this.IsRunning)
                    Thread.Sleep(100);

                Log.Write(CultureStrings.ClientAccountSyncServiceStopped,
                    Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.ClientAccountSyncServiceStopped));
            }
        }

        public bool IsRunning
        {
            get
            {
                // thread is null before the first Start; after the thread has finished, IsAlive is
                // false, so Start may run again.
                lock (this.startStopGuard)
                    return this.thread != null && this.thread.IsAlive;
            }
        }

        /// <summary>
        /// Each pass of the outer loop is one sync cycle. The first pass runs at once and later
        /// passes wait ProcessingPeriod first. A false result from the database refresh or from a
        /// step skips the rest through continue, so EndCycle runs only when all three steps return
        /// true. Any other exception is logged, clears the token and closes the database so the
        /// next cycle starts fresh, and the finally block closes the database and reports the stop
        /// on every exit path.
        /// </summary>
        private void ThreadProc()
        {
            try
            {
                bool firstStep = true;

                while (true)
                {
                    try
                    {
                        SendInfo(CultureStrings.InfoSyncCycleWait);

                        if (!firstStep)
                        {
                            // Sleep throws AbortException if Stop arrives during the wait; the
                            // catch below turns that into unregistering and returning.
                            this.Sleep(syncParam.ProcessingPeriod);
                        }

                        firstStep = false;

                        // Checked after the wait so that a Stop requested while idle ends the
                        // thread before any new work starts.
                        if (this.isTerminated)
                        {
                            this.SafeUnregisterClient();
                            return;
                        }

                        // A failed open has already been logged; the loop goes back to the wait
                        // and retries one period later.
                        if (!this.RefreshDBConnection())
                            continue;

                        // Only a child cleans, and only when the calculator's Step returns true.
                        // The client unregisters first, and the cutoff is now minus storePeriod
                        // days, so the default of 365 gives a point one year ago.
                        if (!isRoot && this.cleanerCalculator.Step())
                        {
                            this.SafeUnregisterClient();
                            SendInfo(CultureStrings.InfoCleaning);
                            cleaner.Execute(this.dataBase, DateTime.Now - TimeSpan.FromDays(storePeriod));
                        }

                        // A new registration is made each cycle, and its token is used for every
                        // call up to EndCycle.
                        this.regToken = this.syncService.RegisterClient(this.syncParam.ClientInfo);
                        this.syncService.StartCycle(this.regToken);

                        // Local account changes go up first, then root changes come down, and then
                        // documents go up.
                        if (!this.SendAccounts())
                            continue;
                        if (!this.ReceiveAccounts())
                            continue;
                        if (!this.SendDocuments())
                            continue;

                        this.syncService.EndCycle(this.regToken);
                    }
                    catch (AbortException ex)
                    {
                        Log.Write(ex, Log.MessageType.Information);
                        // An AbortException while isTerminated is not set only ends the current
                        // cycle, and the loop goes on to the next wait.
                        if (!this.isTerminated)
                            continue;
                        this.SafeUnregisterClient();
                        return;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.ClientAccountSyncServiceThreadProc));
                        // Clearing the token makes a later SafeUnregisterClient skip the call for
                        // the registration of the failed cycle.
                        regToken = Guid.Empty;
                        dataBase.Close(); // for database connection to be recreated at the beginning of the next cycle
                        SendInfo(ex.Message);
                    }
                }
            }
            finally
            {
                // Closing here covers every way out of the thread, including returns from inside
                // the loop.
                dataBase.Close();
                SendInfo(CultureStrings.InfoServiceStopped);
            }
        }

        /// <summary>
        /// Reads up to PacketSize accounts with the sync flag set and sends them in one
        /// WriteAccount call inside a session. A root reads all accounts and a child reads only
        /// local ones. Each row's flag is then cleared with one update per row. Returns true when
        /// nothing is left or a short packet was sent, and false when StartSession answers Ready or
        /// WritingError, which makes ThreadProc skip to the next cycle.
        /// </summary>
        private bool SendAccounts()
        {
            IMPDbCommandExecuter executer = dataBase;
            PrepQuery getAccountQuery = this.isRoot ?
                AccountQueryBuilder.GetFullAllAccountBySyncStatusFlagQuery() :
                AccountQueryBuilder.GetFullLocalAccountBySyncStatusFlagQuery();
            PrepQuery updateAccountQuery = AccountQueryBuilder.ClearAccountSyncStatusFlagByIDQuery();
            DataTable changedAccounts = null;

            while (true)
            {
                if (this.isTerminated)
                    throw new AbortException(CultureStrings.OperationAborted);

                // Rows are read again only after the previous packet was cleared, so a retry after
                // a busy status resends the same rows.
                if (changedAccounts == null || changedAccounts.Rows.Count == 0)
                {
                    SendInfo(CultureStrings.ChangeAccountsReadStarted);
                    changedAccounts = this.dataBase.GetDir(getAccountQuery, syncParam.PacketSize);
                    // Set before the table is handed to WriteAccount, so any serialisation of it
                    // uses the binary format instead of XML.
                    changedAccounts.RemotingFormat = SerializationFormat.Binary;
                }

                if (changedAccounts.Rows.Count == 0)
                    return true;

                this.SendInfo(CultureStrings.InfoStartSessionWait);
                AccountSyncStatus sessionStatus = this.syncService.StartSession(this.regToken);

                // break leads to the return false below, ending this cycle without EndCycle.
                if (sessionStatus == AccountSyncStatus.Ready || sessionStatus == AccountSyncStatus.WritingError) 
                    break;

                // Any other status means the session is not ready yet; the loop waits 2 seconds
                // (Stop can cut this short) and asks again without reading again.
                if (sessionStatus != AccountSyncStatus.SessionStarted)
                {
                    this.Sleep(waitConfirmTimeout);
                    continue;
                }

                DateTime sendStarted = DateTime.Now;
                this.SendInfo(CultureStrings.AccountSendStarted);
                Log.Write(CultureStrings.AccountSendStarted,
                               Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountSendStarted));
                // The document argument is null, so this call carries accounts only.
                this.syncService.WriteAccount(this.regToken, changedAccounts, null);

                // Flags are cleared only after WriteAccount has returned, so an exception during
                // the send leaves them set for the next cycle.
                foreach (DataRow accountRow in changedAccounts.Rows)
                {
                    if (this.isTerminated)
                        throw new AbortException(CultureStrings.OperationAborted);
                    updateAccountQuery.Parameters[SyncConst.Account.AccountID1].ParamValue =
                        accountRow[SyncConst.Account.AccountID1];
                    updateAccountQuery.Parameters[SyncConst.Account.AccountID2].ParamValue =
                        accountRow[SyncConst.Account.AccountID2];
                    // The flag value as read is passed to the clear query together with the two
                    // account IDs.
                    updateAccountQuery.Parameters[SyncConst.Account.SyncStatusFlag].ParamValue =
                        accountRow[SyncConst.Account.SyncStatusFlag];

                    executer.ExecuteNonQuery(updateAccountQuery);
                }

                TimeSpan sendTimeSpan = DateTime.Now - sendStarted;

                string message = String.Format(CultureStrings.AccountSendFinished, changedAccounts.Rows.Count,
                    sendTimeSpan.Hours, sendTimeSpan.Minutes, sendTimeSpan.Seconds);
                Log.Write(message,
                               Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountSendFinished));
                SendInfo(message);
              
                // A packet shorter than PacketSize means no more flagged rows were found. A full
                // packet, for example 500 of 500, is cleared so that the check at the top reads
                // again.
                if (changedAccounts.Rows.Count < syncParam.PacketSize)
                    return true;
                else
                    changedAccounts.Clear();
            }

            // Reached only through the break on Ready or WritingError.
            return false;
        }

        /// <summary>
        /// Follows the same packet and session pattern as SendAccounts, but for documents. Each
        /// document row becomes an AccountDocSync paired with its transactions, which are read by
        /// the document's two IDs. The packet goes in one WriteAccount call with a null account
        /// table, and afterwards each document is marked through its IDs.
        /// </summary>
        private bool SendDocuments()
        {
            IMPDbCommandExecuter executer = this.dataBase;
            PrepQuery getAccountDocQuery = AccountDocQueryBuilder.GetAccountDocByUpdateNumQuery();
            PrepQuery updateAccountDocQuery = AccountDocQueryBuilder.MarkAccountDocAsReadByIDQuery();
            PrepQuery getAccountTransQuery = AccountDocQueryBuilder.GetFullAccountTransByDocIDQuery();
            DataTable changedDocuments = null;

            while (true)
            {
                if (this.isTerminated)
                    throw new AbortException(CultureStrings.OperationAborted);

                if (changedDocuments == null || changedDocuments.Rows.Count == 0)
                {
                    SendInfo(CultureStrings.AccountDocReadStarted);
                    changedDocuments = this.dataBase.GetDir(getAccountDocQuery, syncParam.PacketSize);
                }

                if (changedDocuments.Rows.Count == 0)
                    return true;

                this.SendInfo(CultureStrings.InfoStartSessionWait);
                AccountSyncStatus sessionStatus = this.syncService.StartSession(this.regToken);

                if (sessionStatus == AccountSyncStatus.Ready || sessionStatus == AccountSyncStatus.WritingError) 
                    break;

                if (sessionStatus != AccountSyncStatus.SessionStarted)
                {
                    Sleep(waitConfirmTimeout);
                    continue;
                }

                DateTime sendStarted = DateTime.Now;
                List<KeyValuePair<AccountDocSync, AccountTransSync[]>> list =
                    new List<KeyValuePair<AccountDocSync, AccountTransSync[]>>();
                SendInfo(CultureStrings.AccountDocSendStarted);
                Log.Write(CultureStrings.AccountDocSendStarted,
                    Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountDocSendStarted));
                
                // Rows are taken from the front and removed, so the table is empty when this loop
                // ends and the next outer pass reads a new packet.
                while (changedDocuments.Rows.Count > 0)
                {
                    if (this.isTerminated)
                        throw new AbortException(CultureStrings.OperationAborted);

                    AccountDocSync docInfo = CreateAccountDocSync(changedDocuments.Rows[0]);

                    getAccountTransQuery.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = docInfo.AccountDocID1;
                    getAccountTransQuery.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = docInfo.AccountDocID2;
                    // Transactions are read with the same PacketSize argument that is used for the
                    // packet reads.
                    DataTable accountTransactions = this.dataBase.GetDir(getAccountTransQuery, syncParam.PacketSize);
                    List<AccountTransSync> trList = new List<AccountTransSync>();
                    foreach (DataRow accountTransRow in accountTransactions.Rows)
                        trList.Add(this.CreateAccountTransSync(accountTransRow));

                    list.Add(new KeyValuePair<AccountDocSync, AccountTransSync[]>(docInfo, trList.ToArray()));
                    changedDocuments.Rows.RemoveAt(0);
                }

                // Documents are marked only after this call returns, so an exception here leaves
                // them to be sent again in the next cycle.
                this.syncService.WriteAccount(this.regToken, null, list);

                foreach (KeyValuePair<AccountDocSync, AccountTransSync[]> item in list)
                {
                    if (this.isTerminated)
                        throw new AbortException(CultureStrings.OperationAborted);
                    updateAccountDocQuery.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue =
                        item.Key.AccountDocID1;
                    updateAccountDocQuery.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue =
                        item.Key.AccountDocID2;

                    executer.ExecuteNonQuery(updateAccountDocQuery);
                }

                TimeSpan sendTimeSpan = DateTime.Now - sendStarted;
                string message = String.Format(CultureStrings.AccountDocSendFinished, list.Count,
                    sendTimeSpan.Hours, sendTimeSpan.Minutes, sendTimeSpan.Seconds);
                Log.Write(message,
                       Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountDocSendFinished));
                SendInfo(message);
                
                // list.Count equals the number of rows read for this packet, so a short packet
                // means none were left.
                if (list.Count < syncParam.PacketSize)
                    return true;
                else
                    changedDocuments.Clear();
            }

            return false; 
        }

        /// <summary>
        /// A root returns true at once. A child compares the stored update number of its account
        /// table with the root's: equal means it is up to date, and a larger local number throws
        /// ProcessingException. Otherwise accounts are pulled in batches from just past the local
        /// number. With local 10 and root 7000 the batches are 11 to 3011, 3012 to 6012 and 6013 to
        /// 7000, and then startNum 7001 ends the loop.
        /// </summary>
        private bool ReceiveAccounts()
        {
            if (this.isRoot)
                return true;
            long currentUpdateNum = this.GetAccountUpdateNum();
            long rootUpdateNum = this.syncService.GetAccountUpdateNum(this.regToken);
            long startNum;
            if (currentUpdateNum == rootUpdateNum)
                return true;
            if (currentUpdateNum > rootUpdateNum)
                throw new ProcessingException(
                    String.Format(CultureStrings.ErrUpdateNum, SyncConst.Account.TableName));
            else
                startNum = currentUpdateNum + 1;

            IMPDbCommandExecuter executer = this.dataBase;
            PrepQuery checkAccountExistsQuery = AccountQueryBuilder.IsAccountExistsQuery();
            PrepQuery insertAccountQuery = AccountQueryBuilder.GetCreateAccountQuery();
            PrepQuery updateAccountQuery = AccountQueryBuilder.UpdateSyncAccountParamByIDQuery();
            PrepQuery checkAccountDocsQuery = AccountDocQueryBuilder.AccountDocSentStatusQuery();
            PrepQuery changeUpdateNumQuery = SystemQueryBuilder.SetPCDataSyncDirsUpdateNumQuery();
            // The directory name is the same for every batch, so it is set once outside the loop.
            changeUpdateNumQuery.Parameters[SyncConst.PCDataSyncDirs.DirName].ParamValue = SyncConst.Account.TableName;

            while (true)
            {
                if (this.isTerminated)
                    throw new AbortException(CultureStrings.OperationAborted);

                SendInfo(CultureStrings.InfoStartSessionWait);
                AccountSyncStatus sessionStatus = this.syncService.StartSession(this.regToken);

                // Unlike the send methods, this returns false straight away, and ThreadProc then
                // skips SendDocuments and EndCycle.
                if (sessionStatus == AccountSyncStatus.Ready || sessionStatus == AccountSyncStatus.WritingError) 
                    return false;
                     
                if (sessionStatus != AccountSyncStatus.SessionStarted)
                {
                    Sleep(waitConfirmTimeout);
                    continue;
                }

                // The cap keeps the last batch from asking beyond the root's current number.
                long endNum = startNum + updateNumDelta;
                if (endNum > rootUpdateNum)
                    endNum = rootUpdateNum;

                DateTime receiveStarted = DateTime.Now;
                SendInfo(CultureStrings.AccountReceiveStarted);
                Log.Write(CultureStrings.AccountReceiveStarted,
                 Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountReceiveStarted));
                DataTable accounts = this.syncService.ReadAccount(this.regToken, startNum, endNum);

                foreach (DataRow account in accounts.Rows)
                {
                    if (this.isTerminated)
                        throw new AbortException(CultureStrings.OperationAborted);

                    long accountID1 = Convert.ToInt64(account[SyncConst.Account.AccountID1]);
                    long accountID2 = Convert.ToInt64(account[SyncConst.Account.AccountID2]);
                    int clntID = Convert.ToInt32(account[SyncConst.Account.ClntID]);

                    checkAccountExistsQuery.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
                    checkAccountExistsQuery.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
                    object existsResult = executer.GetScalar(checkAccountExistsQuery);

                    // Each insert or update runs inside an access context for the row's client,
                    // which is disposed after the row.
                    using (new ClientAccountsAccessContext(clntID))
                    {
                        // A null, DBNull or zero result all count as a missing account, which is
                        // inserted with the root's values.
                        if (existsResult == null || existsResult is DBNull || Convert.ToInt64(existsResult) == 0)
                        {
                            FillInsertAccountQuery(insertAccountQuery, account);
                            executer.ExecuteNonQuery(insertAccountQuery);
                            continue;
                        }

                        // An existing account for which HasNewDocuments is true is skipped and
                        // keeps its local values; otherwise its fields are overwritten from the
                        // root row.
                        if (this.HasNewDocuments(account, checkAccountDocsQuery))
                            continue;

                        FillUpdateAccountQuery(updateAccountQuery, account);
                        executer.ExecuteNonQuery(updateAccountQuery);
                    }
                }

                // The number is saved after every batch, so if a later batch fails,
                // GetAccountUpdateNum resumes after the last saved batch.
                changeUpdateNumQuery.Parameters[SyncConst.UpdateNumField].ParamValue = endNum;
                executer.ExecuteNonQuery(changeUpdateNumQuery);

                TimeSpan receiveTimeSpan = DateTime.Now - receiveStarted;
                string message = String.Format(CultureStrings.AccountReceiveFinished, accounts.Rows.Count,
                    receiveTimeSpan.Hours, receiveTimeSpan.Minutes, receiveTimeSpan.Seconds);
                Log.Write(message,
                      Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.AccountReceiveFinished));
                SendInfo(message);
            

                startNum = endNum + 1;
                if (startNum >= rootUpdateNum)
                    break;
            }

            return true;
        }

        /// <summary>
        /// Fills the shared query, which is reused for every row with its parameters overwritten,
        /// from the account's two IDs. Any scalar result other than null or DBNull counts as true.
        /// </summary>
        private bool HasNewDocuments(DataRow rowAccount, PrepQuery accountDocSentStatusQuery)
        {
            IMPDbCommandExecuter executer = this.dataBase;
            accountDocSentStatusQuery.Parameters[SyncConst.AccountTrans.AccountID1].ParamValue =
                rowAccount[SyncConst.Account.AccountID1];
            accountDocSentStatusQuery.Parameters[SyncConst.AccountTrans.AccountID2].ParamValue =
                rowAccount[SyncConst.Account.AccountID2];

            object res = executer.GetScalar(accountDocSentStatusQuery);
            return !(res == null || res is DBNull);
        }

        /// <summary>
        /// Copies sums, times, description, block and close state, credit limit and update number.
        /// Type, client, currency and local flag are not set here.
        /// </summary>
        private static void FillUpdateAccountQuery(PrepQuery query, DataRow accountRow)
        {
            query.Parameters[SyncConst.Account.AccountID1].ParamValue =
                accountRow[SyncConst.Account.AccountID1];
            query.Parameters[SyncConst.Account.AccountID2].ParamValue =
                accountRow[SyncConst.Account.AccountID2];
            query.Parameters[SyncConst.Account.AccountSum].ParamValue =
                accountRow[SyncConst.Account.AccountSum];
            query.Parameters[SyncConst.Account.CloseTime].ParamValue =
                accountRow[SyncConst.Account.CloseTime];
            query.Parameters[SyncConst.Account.Description].ParamValue =
                accountRow[SyncConst.Account.Description];
            query.Parameters[SyncConst.Account.IsBlocked].ParamValue =
                accountRow[SyncConst.Account.IsBlocked];
            query.Parameters[SyncConst.Account.IsClosed].ParamValue =
                accountRow[SyncConst.Account.IsClosed];
            query.Parameters[SyncConst.Account.MaxCredit].ParamValue =
                accountRow[SyncConst.Account.MaxCredit];
            query.Parameters[SyncConst.Account.OpenTime].ParamValue =
                accountRow[SyncConst.Account.OpenTime];
            query.Parameters[SyncConst.UpdateNumField].ParamValue =
                accountRow[SyncConst.UpdateNumField];
        }

        /// <summary>
        /// Copies every listed column from the received row, but the sync flag is written as 0
        /// instead of the row's value.
        /// </summary>
        private static void FillInsertAccountQuery(PrepQuery query, DataRow accountRow)
        {
            query.Parameters[SyncConst.Account.AccountID1].ParamValue =
                accountRow[SyncConst.Account.AccountID1];
            query.Parameters[SyncConst.Account.AccountID2].ParamValue =
                accountRow[SyncConst.Account.AccountID2];
            query.Parameters[SyncConst.Account.AccountSum].ParamValue =
                accountRow[SyncConst.Account.AccountSum];
            query.Parameters[SyncConst.Account.AccountTypeID].ParamValue =
                accountRow[SyncConst.Account.AccountTypeID];
            query.Parameters[SyncConst.Account.ClntID].ParamValue =
                accountRow[SyncConst.Account.ClntID];
            query.Parameters[SyncConst.Account.CloseTime].ParamValue =
                accountRow[SyncConst.Account.CloseTime];
            query.Parameters[SyncConst.Account.Description].ParamValue =
                accountRow[SyncConst.Account.Description];
            query.Parameters[SyncConst.Account.CurrencyID].ParamValue =
                accountRow[SyncConst.Account.CurrencyID];
            query.Parameters[SyncConst.Account.IsBlocked].ParamValue =
                accountRow[SyncConst.Account.IsBlocked];
            query.Parameters[SyncConst.Account.IsClosed].ParamValue =
                accountRow[SyncConst.Account.IsClosed];
            query.Parameters[SyncConst.Account.IsLocal].ParamValue =
                accountRow[SyncConst.Account.IsLocal];
            query.Parameters[SyncConst.Account.MaxCredit].ParamValue =
                accountRow[SyncConst.Account.MaxCredit];
            query.Parameters[SyncConst.Account.OpenTime].ParamValue =
                accountRow[SyncConst.Account.OpenTime];
            query.Parameters[SyncConst.Account.SyncStatusFlag].ParamValue = 0;
            query.Parameters[SyncConst.UpdateNumField].ParamValue =
                accountRow[SyncConst.UpdateNumField];
        }

        /// <summary>
        /// Maps a document row to AccountDocSync. Parent IDs, SAreaID and SystemID become null on
        /// DBNull, and DCardID becomes an empty string. The other columns are converted directly,
        /// so a DBNull in one of them throws InvalidCastException.
        /// </summary>
        private AccountDocSync CreateAccountDocSync(DataRow accountDocRow)
        {
            AccountDocSync accountDocInfo = new AccountDocSync();
            accountDocInfo.AccountDocID1 = Convert.ToInt64(
                accountDocRow[SyncConst.AccountDoc.AccountDocID1]);
            accountDocInfo.AccountDocID2 = Convert.ToInt64(
                accountDocRow[SyncConst.AccountDoc.AccountDocID2]);
            accountDocInfo.AccountDocSource = Convert.ToInt32(
                accountDocRow[SyncConst.AccountDoc.AccountDocSource]);
            accountDocInfo.AccountDocTime = Convert.ToString(
                accountDocRow[SyncConst.AccountDoc.AccountDocTime]);
            accountDocInfo.AccountDocType = Convert.ToInt32(
                accountDocRow[SyncConst.AccountDoc.AccountDocType]);
            accountDocInfo.CurrencyID = Convert.ToInt32(
                accountDocRow[SyncConst.AccountDoc.CurrencyID]);
            accountDocInfo.CurrencyRate = Convert.ToDecimal(
                accountDocRow[SyncConst.AccountDoc.CurrencyRate]);

            // Если DCardID равно null нужно сохранять пустую строку,
            // так как в таблице AccountDoc опция NOT NULL
            if (accountDocRow[SyncConst.AccountDoc.DCardID] is DBNull)
                accountDocInfo.DCardID = "";
            else
                accountDocInfo.DCardID = (string)accountDocRow[SyncConst.AccountDoc.DCardID];

            accountDocInfo.DocSum = Convert.ToDecimal(
                accountDocRow[SyncConst.AccountDoc.DocSum]);

            // ParentDocID1
            if (accountDocRow[SyncConst.AccountDoc.ParentDocID1] is DBNull)
                accountDocInfo.ParentDocID1 = null;
            else
                accountDocInfo.ParentDocID1 = Convert.ToInt64(
                    accountDocRow[SyncConst.AccountDoc.ParentDocID1]);

            // ParentDocID2
            if (accountDocRow[SyncConst.AccountDoc.ParentDocID2] is DBNull)
                accountDocInfo.ParentDocID2 = null;
            else
                accountDocInfo.ParentDocID2 = Convert.ToInt64(
                    accountDocRow[SyncConst.AccountDoc.ParentDocID2]);

            // SAreaID
            if (accountDocRow[SyncConst.AccountDoc.SAreaID] is DBNull)
                accountDocInfo.SAreaID = null;
            else
                accountDocInfo.SAreaID = Convert.ToInt32(
                    accountDocRow[SyncConst.AccountDoc.SAreaID]);

            // SystemID
            if (accountDocRow[SyncConst.AccountDoc.SystemID] is DBNull)
                accountDocInfo.SystemID = null;
            else
                accountDocInfo.SystemID = Convert.ToInt32(
                    accountDocRow[SyncConst.AccountDoc.SystemID]);

            accountDocInfo.TransItemsCount =
                Convert.ToInt32(accountDocRow[SyncConst.AccountDoc.TransItemsCount]);
            // The update number depends only on the node's role, not on the row.
            accountDocInfo.UpdateNum = this.isRoot ? (long)1000 : 0;
            return accountDocInfo;
        }

        /// <summary>
        /// Every column is converted directly, so a DBNull in any of them throws. IsLocal is read
        /// through the column name constant from the account set.
        /// </summary>
        private AccountTransSync CreateAccountTransSync(DataRow accountTransRow)
        {
            return new AccountTransSync()
            {
                AccountDocID1 = Convert.ToInt64(accountTransRow[SyncConst.AccountTrans.AccountDocID1]),
                AccountDocID2 = Convert.ToInt64(accountTransRow[SyncConst.AccountTrans.AccountDocID2]),
                AccountID1 = Convert.ToInt64(accountTransRow[SyncConst.AccountTrans.AccountID1]),
                AccountID2 = Convert.ToInt64(accountTransRow[SyncConst.AccountTrans.AccountID2]),
                ActionType = Convert.ToInt32(accountTransRow[SyncConst.AccountTrans.ActionType]),
                CurrencyRate = Convert.ToDecimal(accountTransRow[SyncConst.AccountTrans.CurrencyRate]),
                DocTransSum = Convert.ToDecimal(accountTransRow[SyncConst.AccountTrans.DocTransSum]),
                IsLocal = Convert.ToInt32(accountTransRow[SyncConst.Account.IsLocal]),
                ItemOrder = Convert.ToInt32(accountTransRow[SyncConst.AccountTrans.ItemOrder]),
                TransSum = Convert.ToDecimal(accountTransRow[SyncConst.AccountTrans.TransSum]),
                UpdateNum = Convert.ToInt64(accountTransRow[SyncConst.UpdateNumField])
            };
        }

        /// <summary>
        /// Waits the given number of milliseconds in 50 ms steps while checking isTerminated, so
        /// Stop cuts the wait short within about 50 ms. It uses UtcNow so local clock shifts don't
        /// stretch or shorten the wait, and it throws AbortException whenever termination was
        /// requested, even if the full wait had passed.
        /// </summary>
        private void Sleep(int time)
        {
            DateTime start = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);
            for (; !this.isTerminated && DateTime.UtcNow < start; )
                Thread.Sleep(50);
            if (isTerminated)
                throw new AbortException(CultureStrings.OperationAborted);
        }

        /// <summary>
        /// Opens the connection only when it is not already open. Exceptions are logged and
        /// reported as false, so the worker retries next cycle instead of failing.
        /// </summary>
        private bool RefreshDBConnection()
        {
            try
            {
                if (!dataBase.IsOpened())
                {
                    SendInfo(CultureStrings.RefreshDBConnection);
                    dataBase.Open(null, false, false);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                return false;
            }

        }

        /// <summary>
        /// Reads the stored update number of the account table. Convert.ToInt64 turns a null result
        /// into 0 but throws on DBNull.
        /// </summary>
        private long GetAccountUpdateNum()
        {
            IMPDbCommandExecuter executor = this.dataBase;
            PrepQuery lastUpdateQuery = SystemQueryBuilder.LoadPCDataSyncDirsUpdateNumQuery();
            lastUpdateQuery.Parameters[SyncConst.PCDataSyncDirs.DirName].ParamValue = 
                SyncConst.Account.TableName;

            return Convert.ToInt64(executor.GetScalar(lastUpdateQuery));
        }

        /// <summary>
        /// Handed to the cleaner and the proxy so they can check for termination.
        /// </summary>
        private bool GetIsTerminated()
        {
            return this.isTerminated;
        }

        /// <summary>
        /// Unregisters only when a token is held. Errors are logged and not thrown, so shutdown or
        /// cleaning goes on; the token itself is left unchanged.
        /// </summary>
        private void SafeUnregisterClient()
        {
            try
            {
                if (this.regToken != Guid.Empty)
                    this.syncService.UnregisterClient(this.regToken);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        /// <summary>
        /// Raises the event on the calling thread, normally the worker, so a slow handler delays
        /// the sync. A handler exception thrown inside the cycle loop lands in ThreadProc's general
        /// catch.
        /// </summary>
        private void SendInfo(string msg)
        {
            if (this.sendInfoEventHandler != null)
                this.sendInfoEventHandler(this,
                    new ProcessingInfoEventArgs(ProcessingServiceTypes.ClientAccountSync, msg));
        }
    }
}
