/*
 * Runs a background worker that repeatedly synchronizes account data between the local database
 * and a root server and applies pending account documents to local account sums. Start creates a
 * RootSyncManager and a background thread, and Stop raises the isTerminated flag and waits for the
 * thread to exit. Each cycle waits processPeriod, reopens the local connection if needed, and then
 * runs these steps in a fixed order: push accounts to the root, apply local documents, push
 * documents to the root, purge old records, and generate monthly back transactions for Credit and
 * Debet accounts. Progress is reported through the ProcessingInfo event and the log. The worker
 * thread is the only code that touches the shared query objects and the connections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
    /// <summary>
    /// The worker thread owns every query object and connection below, and it fills the query
    /// parameters in place just before each run. Stop and IsRunning can be called from other
    /// threads, and they only touch the flag and the thread reference.
    /// </summary>
    internal sealed class AccountProcessThread {
        /// <summary>
        /// Data gathered for one transaction line of a document whose account is not local,
        /// collected before any sum is changed. The whole document can then be rejected before the
        /// database is modified.
        /// </summary>
        private struct AccountData {
            public long AccountID1;
            public long AccountID2;
            public bool IsLocal;
            public int ClientID;
            public AccountTargetType AccountType;
            public decimal TransSum;
            public AccountActionType ActionType;
        }

        #region fields
        /// <summary>
        /// The retention window in days. It sets the cutoff for deleting root-processed documents
        /// and for the periodic table cleanup.
        /// </summary>
        private int storePeriod;
        /// <summary>
        /// The stop request flag. It is set by Stop and polled by Sleep, by the per-row document
        /// loop and, through GetIsTerminated, by the cleaner and the root sync manager.
        /// </summary>
        private bool isTerminated;
        private Thread thread;
        /// <summary>
        /// The connection parameters for the root database, handed to the RootSyncManager that
        /// Start creates.
        /// </summary>
        private Hashtable remoteDBParam;

        private IMPDataBase dataBaseLocal = new MPBaseMediator();
        /// <summary>
        /// The pause between cycles in milliseconds. The initial 600000 (ten minutes) applies only
        /// until Start overwrites it.
        /// </summary>
        private int processPeriod = 600000;

        /// <summary>
        /// Serializes subscribe and unsubscribe on ProcessingInfo. SendInfo reads the delegate
        /// field directly.
        /// </summary>
        private readonly object eventGuard = new object();
        private EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler;
        /// <summary>
        /// The maximum number of rows fetched per round by the root-sync and document loops. Start
        /// overwrites the initial 10000.
        /// </summary>
        private int packetSize = 10000;

        /// <summary>
        /// The cap on full packets per root-sync step, where 0 means no cap. ProcessAccounts and
        /// ProcessRootDocument show how it cuts a step short.
        /// </summary>
        private int rootSyncMaxPacketsCount = 1;

        /// <summary>
        /// Created in the constructor so it can poll GetIsTerminated, and run from ClearRecords.
        /// </summary>
        private TableCleaner cleaner;

        /// <summary>
        /// Decides through Step() whether the periodic cleanup runs this cycle. Start sets its
        /// start time.
        /// </summary>
        private CleanerCalculator cleanerCalculator = new CleanerCalculator();

        /// <summary>
        /// Replaced on every Start, so each run gets connections built from the parameters passed
        /// to that Start.
        /// </summary>
        private RootSyncManager rootSyncManager;

        #region query

        /// <summary>
        /// These two run in pairs inside the document transaction. The first reserves an update
        /// number for the directory named by the DirName parameter, and the second reads that
        /// number back.
        /// </summary>
        private PrepQuery reserveUNQuery = SystemQueryBuilder.GetReservePCDataSyncDirsUpdateNumQuery();
        private PrepQuery selectUNQuery = SystemQueryBuilder.LoadPCDataSyncDirsUpdateNumQuery();

        private PrepQuery setAccountDocSyncStatusCodeQuery =
            AccountDocQueryBuilder.SetAccountsDocSyncStatusCodeQuery();

        private PrepQuery accountSyncDirQuery = AccountQueryBuilder.GetAccountsSyncQuery();
        private PrepQuery selectAccountDocSyncToProcessQuery = AccountDocQueryBuilder.GetAccountsDocSyncToProcessQuery();

        private PrepQuery selectAccountDocSyncForRootQuery = AccountDocQueryBuilder.GetAccountsDocSyncForRootQuery();
        private PrepQuery selectFullAccountByIDQuery = AccountQueryBuilder.GetFullAccountByIDQuery();

        private PrepQuery selectAccountTransSyncQuery = AccountDocQueryBuilder.GetAccountsTransSyncQuery();
        private PrepQuery resetFailedAccountDocSyncStatusQuery = AccountDocQueryBuilder.ResetFailedAccountsDocSyncStatusCodeQuery();

        private PrepQuery deleteRootProcessedAccountDocSyncQuery =
            AccountDocQueryBuilder.DeleteRootProcessedAccountDocSyncQuery();

        /// <summary>
        /// Adds a signed amount to one account and stamps it with an update number.
        /// ProcessDocuments sets every parameter before each run.
        /// </summary>
        private PrepQuery increaseAccountSumQuery = AccountQueryBuilder.GetIncreaseAccountSumAndSyncStatusFlagQuery();
        /// <summary>
        /// Queries and inserts used by the monthly back-transaction steps, one set for Credit
        /// accounts and one for Debet accounts.
        /// </summary>
        private PrepQuery accountsByAccountType3Query = AccountQueryBuilder.BuildAccountsByAccountType(AccountTargetType.Credit);
        private PrepQuery insertBackAccountTransType3Query = AccountQueryBuilder.InsertBackAccountTrans();
        private PrepQuery accountsByAccountType4Query = AccountQueryBuilder.BuildAccountsByAccountType(AccountTargetType.Debet);
        private PrepQuery insertBackAccountTransType4Query = AccountQueryBuilder.InsertBackAccountTrans();
        #endregion
        #endregion

        #region constructor
        /// <summary>
        /// The cleaner gets the termination check as a delegate, so a long cleanup can notice a
        /// Stop request.
        /// </summary>
        public AccountProcessThread() {
            cleaner = new TableCleaner(GetIsTerminated);
        }
        #endregion

        #region events

        /// <summary>
        /// Explicit accessors so that changes to the handler list happen under eventGuard.
        /// </summary>
        public event EventHandler<ProcessingInfoEventArgs> ProcessingInfo {
            add {
                lock(eventGuard) {
                    sendInfoEventHandler += value;
                }
            }

            remove {
                lock(eventGuard) {
                    sendInfoEventHandler -= value;
                }
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Запускает поток обработки.
        /// </summary>
        /// <param name="remoteDBParam">Параметры подключения к удаленной БД.</param>
        /// <param name="rootSyncThreadsCount">Количество потоков синхронизации с головным сервером.</param>
        /// <param name="packetSize">Размер пакета записей.</param>
        /// <param name="rootSyncMaxPacketsCount">Максимальное количество пакетов за цикл синхронизации (0 - без ограничения).</param>
        /// <param name="processPeriod">Период обработки (в милисек.).</param>
        /// <param name="storePeriod">Период хранения обработанных записей (в днях).</param>
        /// <param name="cleanerStartTime">Время запуска очистки.</param>
        public void Start(Hashtable remoteDBParam, int rootSyncThreadsCount,
                          int packetSize, int rootSyncMaxPacketsCount,
                          int processPeriod, int storePeriod,
                          TimeSpan cleanerStartTime) {
            // A second Start while the thread is alive is rejected. After the thread has ended,
            // Start may be called again and resets all settings.
            if(IsRunning) {
                throw new ProcessingException(CultureStrings.ProcessThreadAlreadyRunning);
            }

            // Cleared before the thread starts, so a flag left set by an earlier Stop does not end
            // the new run at once.
            isTerminated = false;
            this.remoteDBParam = remoteDBParam;
            this.packetSize = packetSize;
            this.rootSyncMaxPacketsCount = rootSyncMaxPacketsCount;

            this.processPeriod = processPeriod;
            this.storePeriod = storePeriod;

            cleanerCalculator.Init(cleanerStartTime);

            rootSyncManager = new RootSyncManager(rootSyncThreadsCount, remoteDBParam, GetIsTerminated);

            thread = new Thread(ThreadProc);
            // A background thread does not keep the process alive if the host exits without
            // calling Stop.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Blocks the caller until the worker notices the flag, checking every 100 ms. The wait
        /// lasts until the current database call or root-sync step returns, because the flag is
        /// only checked at the points listed on the isTerminated field.
        /// </summary>
        public void Stop() {
            if(!IsRunning) {
                return;
            }

            isTerminated = true;

            // Returns at once if the thread was never started or has already finished.
            while(IsRunning) {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Значение, показывающее, запущен ли поток процессинга.
        /// </summary>
        public bool IsRunning {
            // False before the first Start and after the thread method has returned.
            get { return (thread != null) && thread.IsAlive; }
        }

        /// <summary>
        /// Метод потока обработки.
        /// </summary>
        private void ThreadProc() {
            try {
                // Lets the first cycle run immediately, while every later cycle, including one
                // after a recovered error, first waits processPeriod.
                bool notFirst = false;
                ServerAccountSyncService serv = (ServerAccountSyncService) ServerAccountSyncService.Instance;

                while(true) {
                    try {
                        SendInfo(CultureStrings.InfoSyncCycleWait);
                        if(notFirst) {
                            // Throws AbortException if Stop is requested during the wait, and that
                            // exception ends the thread.
                            Sleep(processPeriod);
                        }
                        notFirst = true;

                        if(isTerminated) {
                            return;
                        }

                        // If the local database cannot be opened, the whole cycle is skipped, and
                        // the next attempt comes after the usual wait.
                        if(!RefreshLocalDBConnection()) {
                            continue;
                        }
                        // The order matters: accounts go to the root before documents are applied
                        // locally, and local documents are applied before they are sent to the
                        // root.
                        ProcessAccounts();
                        ProcessDocuments();
                        ProcessRootDocument();
                        ClearRecords();

                        ProcessClearAccountType3();
                        ProcessClearAccountType4();
                    } catch(ThreadAbortException threadAbortEx) {
                        Log.Write(threadAbortEx, Log.MessageType.Warning);
                        return;
                    } catch(AbortException abortEx) {
                        Log.Write(abortEx, Log.MessageType.Warning);
                        return;

                    } catch(Exception recoveryEx) {
                        Log.Write(recoveryEx,
                                  MPLogInfoHolder.GetLogInfo(
                                      LogEventCodes.ProcessingServer.WarningProcThreadRecoverableError));

                        dataBaseLocal.Close();
                        rootSyncManager.ReleaseDBConnections();

                        SendInfo(recoveryEx.Message);
                        continue;
                    }
                }
            } finally {
                // Runs whenever the thread ends, including when the stop flag is seen before the
                // root sync manager is used.
                dataBaseLocal.Close();
                rootSyncManager.ReleaseDBConnections();
                SendInfo(CultureStrings.InfoServiceStopped);
            }
        }

        /// <summary>
        /// Pushes pending local account rows to the root server in packets. This step is skipped
        /// entirely if the root connections cannot be refreshed.
        /// </summary>
        private void ProcessAccounts() {
            SendInfo(CultureStrings.RefreshDBConnection);
            if(!rootSyncManager.RefreshConnections()) {
                return;
            }

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)dataBaseLocal;

            DateTime syncStart = DateTime.Now;
            int accountsCount = 0;
            int cyclesCount = 0;

            SendInfo(CultureStrings.AccountRootProcessingStarted);
            while(true) {
                // The query runs again each round with no offset, so the loop only moves forward
                // if the rows handled in one round stop matching it.
                var table = dataBaseLocal.GetDir(accountSyncDirQuery, packetSize);
                table.TableName = SyncConst.Account.SyncTableName;
                if(table.Rows.Count == 0) {
                    break;
                }

                if(accountsCount == 0) {
                    Log.Write(CultureStrings.AccountRootProcessingStarted, Log.MessageType.Info,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
                }

                // remote prov
                if(!rootSyncManager.ProcessRootAccounts(table)) {
                    break;
                }
                accountsCount += table.Rows.Count;
                SendInfo(String.Format(CultureStrings.AccountRootProcessing, accountsCount));

                cyclesCount += 1;
                // Only a full packet means more rows may be waiting. For example, with packetSize
                // 10000, a cap of 3 and 35000 pending rows, rounds 1 and 2 continue, round 3 logs
                // the cap warning and stops after 30000 rows, and the rest wait for the next
                // cycle.
                if(table.Rows.Count >= packetSize) {
                    if(rootSyncMaxPacketsCount > cyclesCount || rootSyncMaxPacketsCount == 0) {
                        continue;
                    } else {
                        Log.Write(CultureStrings.RootAccountSyncMaxPacketsExceed, Log.MessageType.Warning,
                                  MPLogInfoHolder.GetLogInfo(
                                      LogEventCodes.ProcessingServer.WarningRootAccountSyncMaxPacketsExceed));
                    }
                }
                break;
            }

            // Only the Hours, Minutes and Seconds parts of the elapsed time go into the message.
            TimeSpan accountsSyncWorkTime = (DateTime.Now - syncStart);

            string finalInfo = String.Format(CultureStrings.AccountRootProcessingFinished,
                                             accountsCount,
                                             accountsSyncWorkTime.Hours,
                                             accountsSyncWorkTime.Minutes,
                                             accountsSyncWorkTime.Seconds);
            // The finish message goes to the log only when rows were sent, but subscribers receive
            // it every time.
            if(accountsCount > 0) {
                Log.Write(finalInfo, Log.MessageType.Info,
                          MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
            }
            SendInfo(finalInfo);
        }

        /// <summary>
        /// Applies documents marked as added to the local account sums. Each document is handled in
        /// its own transaction and ends with a status code that tells why it was or was not
        /// applied.
        /// </summary>
        private void ProcessDocuments() {
            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)dataBaseLocal;

            // Update numbers are reserved under the account table's directory name, so account
            // changes made here get numbers from that sequence.
            reserveUNQuery.Parameters[SyncConst.PCDataSyncDirs.DirName].ParamValue = SyncConst.Account.TableName;
            selectUNQuery.Parameters[SyncConst.PCDataSyncDirs.DirName].ParamValue = SyncConst.Account.TableName;
            // The cutoff is now minus storePeriod days. For example, with storePeriod 30,
            // root-processed documents older than 30 days are deleted in prepare step 2.
            deleteRootProcessedAccountDocSyncQuery.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue =
                DateTimeHelper.ToLogDate(DateTime.Now - TimeSpan.FromDays(storePeriod));

			dataBaseLocal.GetDirSchema(SyncConst.AccountDoc.SyncTableName);

            SendInfo(string.Format(CultureStrings.AccountDocSyncPrepareStepStarted, 1));
            DateTime prepareStart = DateTime.Now;
            // Prepare step 1 resets documents left with a failed status, so they can be picked up
            // again.
            cmd.ExecuteNonQuery(resetFailedAccountDocSyncStatusQuery);

            SendInfo(string.Format(CultureStrings.AccountDocSyncPrepareStepStarted, 2));
            cmd.ExecuteNonQuery(deleteRootProcessedAccountDocSyncQuery);

            TimeSpan prepareWorkTime = (DateTime.Now - prepareStart);
            string prepareInfo = String.Format(CultureStrings.AccountDocSyncPrepareFinished,
                                               prepareWorkTime.Hours,
                                               prepareWorkTime.Minutes,
                                               prepareWorkTime.Seconds);

            SendInfo(CultureStrings.AccountDocSyncProcessingStarted);

            DateTime syncStart = DateTime.Now;
            int docsCount = 0;
            int transRemainingCount = 0;

            while(true) {
                try {
                    // Unlike the root-sync loops, this loop has no packet cap. It keeps fetching
                    // until a packet comes back smaller than packetSize.
                    var table = dataBaseLocal.GetDir(selectAccountDocSyncToProcessQuery, packetSize);
                    if(table.Rows.Count == 0) {
                        break;
                    }

                    if(docsCount == 0) {
                        Log.Write(CultureStrings.AccountDocSyncProcessingStarted, Log.MessageType.Info,
                                  MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
                    }

                    foreach(DataRow row in table.Rows) {
                        // Checked before every document. The AbortException is caught below, which
                        // rolls back any open transaction and rethrows so the worker thread ends.
                        if(isTerminated) {
                            throw new AbortException(CultureStrings.OperationAborted);
                        }

                        // Every fetched row is counted, including rows with a status other than
                        // DocAdded, which are skipped without changes.
                        docsCount++;

						long AccountDocID1 = Convert.ToInt64(row[SyncConst.AccountDoc.AccountDocID1]);
						long AccountDocID2 = Convert.ToInt64(row[SyncConst.AccountDoc.AccountDocID2]);
						int transItemCount = Convert.ToInt32(row[SyncConst.AccountDoc.TransItemsCount]);
                        AccountSyncStatusCode syncCode = TypeConverter.ToSyncStatusCode(Convert.ToInt64(row[SyncConst.UpdateNumField]));
                        if(syncCode == AccountSyncStatusCode.DocAdded) {
							selectAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = AccountDocID1;
							selectAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = AccountDocID2;
							var accountTransTable = dataBaseLocal.GetDir(selectAccountTransSyncQuery, false);
                            // If the number of transaction rows found differs from the count
                            // stored on the document, the document is marked DocRemainingTrans and
                            // left for a later cycle.
                            if(accountTransTable.Rows.Count != transItemCount) {
                                transRemainingCount++;
                                SyncHelper.SetAccountDocSyncStatusCode(dataBaseLocal, setAccountDocSyncStatusCodeQuery,
																	   AccountDocID1, AccountDocID2,
                                                                       AccountSyncStatusCode.DocRemainingTrans);
                            } else {
								bool inMissAccountState = false;
                                var preparedAccountDatas = new List<AccountData>();
                                foreach(DataRow accDataRow in accountTransTable.Rows) {
									long AccountTransID1 = Convert.ToInt64(accDataRow[SyncConst.AccountTrans.AccountID1]);
									long AccountTransID2 = Convert.ToInt64(accDataRow[SyncConst.AccountTrans.AccountID2]);
									bool accIsLocal = Convert.ToInt32(accDataRow[SyncConst.Account.IsLocal]) == 1;
									decimal accTransSum = Convert.ToDecimal(accDataRow[SyncConst.AccountTrans.TransSum]);
                                    AccountActionType accActionType = TypeConverter.ToAccountActionType(Convert.ToInt32(accDataRow[SyncConst.AccountTrans.ActionType]));

                                    // Only lines on non-local accounts are checked and collected.
                                    // Lines on local accounts change nothing here, so a document
                                    // with only local lines is simply marked DocDone.
                                    if(!accIsLocal) {
										selectFullAccountByIDQuery.Parameters[SyncConst.Account.AccountID1].ParamValue = AccountTransID1;
										selectFullAccountByIDQuery.Parameters[SyncConst.Account.AccountID2].ParamValue = AccountTransID2;
										var accountTable = dataBaseLocal.GetDir(selectFullAccountByIDQuery, false);
                                        // If the account is missing, the document is marked
                                        // AccountNotFound and the scan of its lines stops. None of
                                        // its lines are applied.
                                        if(accountTable.Rows.Count == 0) {
                                            SyncHelper.SetAccountDocSyncStatusCode(dataBaseLocal,
																				   setAccountDocSyncStatusCodeQuery,
																				   AccountDocID1, AccountDocID2,
                                                                                   AccountSyncStatusCode.
                                                                                       AccountNotFound);
                                            inMissAccountState = true;
                                            break;
                                        }

                                        AccountData accountData = new AccountData();
										accountData.AccountID1 = AccountTransID1;
										accountData.AccountID2 = AccountTransID2;
                                        accountData.ClientID = Convert.ToInt32(accountTable.Rows[0][SyncConst.Account.ClntID]);
                                        accountData.IsLocal = Convert.ToInt32(accountTable.Rows[0][SyncConst.Account.IsLocal]) == 1;
                                        accountData.TransSum = accTransSum;
                                        accountData.ActionType = accActionType;
                                        accountData.AccountType =
                                            TypeConverter.ToAccountType(
                                                Convert.ToInt32(accountTable.Rows[0][SyncConst.AccountType.AccountTypeValue]));

                                        // The local flag stored on the account must match the flag
                                        // on the transaction line. Otherwise the document is
                                        // marked AccountWrongLocalFlag and is not applied.
                                        if(accountData.IsLocal != accIsLocal) {
                                            SyncHelper.SetAccountDocSyncStatusCode(dataBaseLocal,
																				   setAccountDocSyncStatusCodeQuery,
																				   AccountDocID1, AccountDocID2,
                                                                                   AccountSyncStatusCode.
                                                                                       AccountWrongLocalFlag);
                                            inMissAccountState = true;
                                            break;
                                        }

										preparedAccountDatas.Add(accountData);
                                    }
                                }

                                if(inMissAccountState) {
                                    transRemainingCount++;
                                } else {
                                    // Access is taken for the client of every prepared line. The
                                    // list may contain the same client more than once.
                                    using(new ClientAccountsAccessContext(FillClients(preparedAccountDatas).ToArray())) {
                                        using(TransactionContext tContext = new TransactionContext

                                            (dataBaseLocal)) {
                                            foreach(AccountData accountData in preparedAccountDatas) {
                                                // A fresh update number is reserved and read back
                                                // for each account change, inside the same
                                                // transaction as the change.
                                                cmd.ExecuteNonQuery(reserveUNQuery);
                                                Int64 updateNum1C = Convert.ToInt64(cmd.GetScalar(selectUNQuery));

                                                decimal accInceaseSum = accountData.TransSum;

												increaseAccountSumQuery.Parameters[SyncConst.Account.AccountID1].
													ParamValue = accountData.AccountID1;
												increaseAccountSumQuery.Parameters[SyncConst.Account.AccountID2].
													ParamValue = accountData.AccountID2;
                                                increaseAccountSumQuery.Parameters[SyncConst.UpdateNumField].
                                                    ParamValue = updateNum1C;

                                                // The two sign flips combine. For example, a sum of
                                                // 100 becomes -100 on a Passive account, stays 100
                                                // on a non-Passive account, and turns back to 100
                                                // for a Storno on a Passive account.
                                                if(accountData.AccountType == AccountTargetType.Passive) {
                                                    accInceaseSum = -accInceaseSum;
                                                }

                                                if(accountData.ActionType == AccountActionType.Storno) {
                                                    accInceaseSum = -accInceaseSum;
                                                }

                                                increaseAccountSumQuery.Parameters[SyncConst.Account.AccountSum].
                                                    ParamValue = accInceaseSum;
                                                cmd.ExecuteNonQuery(increaseAccountSumQuery);
                                            }

                                            // The DocDone status is written inside the same
                                            // transaction as the sum changes, so the commit
                                            // records both together.
                                            SyncHelper.SetAccountDocSyncStatusCode(dataBaseLocal,
																				   setAccountDocSyncStatusCodeQuery,
																				   AccountDocID1, AccountDocID2,
                                                                                   AccountSyncStatusCode.DocDone);

                                            tContext.Commit();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    SendInfo(string.Format(CultureStrings.AccountDocSyncProcessing,
                                           docsCount));

                    // A short packet means nothing more is pending. A full packet triggers another
                    // fetch, which relies on processed documents no longer being selected.
                    if(table.Rows.Count < packetSize) {
                        break;
                    }
                } catch(Exception) {
                    // Any failure, including an abort, ends the open local transaction without
                    // committing before the error reaches ThreadProc.
                    dataBaseLocal.EndTransaction(false);
                    throw;
                }
            }

            TimeSpan accountsSyncWorkTime = (DateTime.Now - syncStart);
            string finalInfo = String.Format(CultureStrings.AccountDocSyncProcessingFinished,
                                             docsCount,
                                             transRemainingCount,
                                             accountsSyncWorkTime.Hours,
                                             accountsSyncWorkTime.Minutes,
                                             accountsSyncWorkTime.Seconds);
            if(docsCount > 0) {
                Log.Write(finalInfo, Log.MessageType.Info,
                          MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
            }
            SendInfo(finalInfo);
        }

        /// <summary>
        /// Sends local documents to the root server using the same packet rules as ProcessAccounts,
        /// including its packet cap, and skips the step if the root connections cannot be
        /// refreshed.
        /// </summary>
        private void ProcessRootDocument() {

            SendInfo(CultureStrings.RefreshDBConnection);
            if(!rootSyncManager.RefreshConnections()) {
                return;
            }

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)dataBaseLocal;

            SendInfo(CultureStrings.AccountDocRootProcessingStarted);

            DateTime syncStart = DateTime.Now;
            int docsCount = 0;
            int cyclesCount = 0;

            while(true) {
                var table = dataBaseLocal.GetDir(selectAccountDocSyncForRootQuery, packetSize);
                if(table.Rows.Count == 0) {
                    break;
                }

                if(docsCount == 0) {
                    Log.Write(CultureStrings.AccountDocRootProcessingStarted, Log.MessageType.Info,
                              MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
                }

                // A failed push stops this step without counting the packet, so those rows stay
                // pending for the next cycle.
                if(!rootSyncManager.ProcessRootDocuments(table)) {
                    break;
                }
                docsCount += table.Rows.Count;
                SendInfo(String.Format(CultureStrings.AccountDocRootProcessing, docsCount));

                cyclesCount += 1;
                // A full packet continues only while the number of rounds is below
                // rootSyncMaxPacketsCount, or when the cap is 0.
                if(table.Rows.Count >= packetSize) {
                    if(rootSyncMaxPacketsCount > cyclesCount || rootSyncMaxPacketsCount == 0) {
                        continue;
                    } else {
                        Log.Write(CultureStrings.RootDocSyncMaxPacketsExceed, Log.MessageType.Warning,
                                  MPLogInfoHolder.GetLogInfo(
                                      LogEventCodes.ProcessingServer.WarningRootDocSyncMaxPacketsExceed));
                    }
                }
                break;
            }

            TimeSpan accountsSyncWorkTime = (DateTime.Now - syncStart);

            string finalInfo = String.Format(CultureStrings.AccountDocRootProcessingFinished,
                                             docsCount,
                                             accountsSyncWorkTime.Hours,
                                             accountsSyncWorkTime.Minutes,
                                             accountsSyncWorkTime.Seconds);
            if(docsCount > 0) {
                Log.Write(finalInfo, Log.MessageType.Info,
                          MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
            }
            SendInfo(finalInfo);
        }

        /// <summary>
        /// Returns one client ID per prepared line in the same order, keeping duplicates. An empty
        /// input gives an empty list.
        /// </summary>
        private static List<int> FillClients(List<AccountData> accountDataList) {
            List<int> clients = new List<int>();
            foreach(AccountData accountData in accountDataList) {
                clients.Add(accountData.ClientID);
            }

            return clients;
        }

        /// <summary>
        /// Opens the local database only when it is closed. A failure is logged and reported as
        /// false instead of thrown, so ThreadProc can skip the cycle.
        /// </summary>
        private bool RefreshLocalDBConnection() {
            try {
                if(!dataBaseLocal.IsOpened()) {
                    SendInfo(CultureStrings.RefreshDBConnection);
                    dataBaseLocal.Open(null, false, false);
                }
                return true;
            } catch(Exception refreshErr) {
                Log.Write(refreshErr,
                          MPLogInfoHolder.GetLogInfo(
                              LogEventCodes.ProcessingServer.WarningProcThreadRecoverableError));
                return false;
            }
        }

        /// <summary>
        /// Waits against a UTC deadline, checking the stop flag every 50 ms. For a period of 600000
        /// ms that means about 12000 checks.
        /// </summary>
        private void Sleep(int time) {
            DateTime dt = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, time);

            while(!isTerminated && DateTime.UtcNow < dt) {
                Thread.Sleep(50);
            }

            // A stop seen at or after the deadline still throws, so the caller never starts new
            // work after Stop.
            if(isTerminated) {
                throw new AbortException(CultureStrings.OperationAborted);
            }
        }

        private void SendInfo(string msg) {
            // Does nothing when there are no subscribers.
            if(sendInfoEventHandler != null) {
                sendInfoEventHandler(this, new ProcessingInfoEventArgs(ProcessingServiceTypes.Accounts, msg));
            }
        }

        private bool GetIsTerminated() {
            return isTerminated;
        }

        /// <summary>
        /// Uses the same storePeriod cutoff as the document purge, but only in cycles where
        /// cleanerCalculator.Step() returns true.
        /// </summary>
        private void ClearRecords() {
            if(!cleanerCalculator.Step()) {
                return;
            }

            cleaner.Execute(dataBaseLocal, DateTime.Now - TimeSpan.FromDays(storePeriod));
        }

        /// <summary>
        /// At most once per calendar month, writes one back-transaction record for each Credit
        /// account, carrying its current sum, and stores the run time as the last clear date.
        /// </summary>
        private void ProcessClearAccountType3() {
            DateTime currentTime = DateTime.Now;
            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)dataBaseLocal;

            var query = SystemQueryBuilder.GetCountAccountType(AccountTargetType.Credit);
            object scalar = cmd.GetScalar(query);
            // Nothing happens when there are no Credit accounts or the count comes back empty.
            if(scalar == null || scalar is DBNull) {
                return;
            }

            if(Convert.ToInt32(scalar) < 1) {
                return;
            }

            query = SystemQueryBuilder.GetDateTimeClearAccountType(AccountTargetType.Credit);
            scalar = cmd.GetScalar(query);

            PrepQuery editQuery;
            // With no stored date, the edit query is built with true. Otherwise it is built with
            // false after the month check.
            if(scalar == null || scalar is DBNull) {
                editQuery = SystemQueryBuilder.EditDateTimeClearAccountType(AccountTargetType.Credit, true);
            } else {
                DateTime lastClear = DateTimeHelper.LogToDate(Convert.ToString(scalar));
                // Runs only when the year and month differ from those of the last stored run. A
                // later run in the same month returns here.
                if(currentTime.Year == lastClear.Year && currentTime.Month == lastClear.Month) {
                    return;
                }
                editQuery = SystemQueryBuilder.EditDateTimeClearAccountType(AccountTargetType.Credit, false);
            }

            try {
                Log.Write("Запуск создания документов-заявок на обнуление счетов.", Log.MessageType.Info,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));

                dataBaseLocal.BeginTransaction();

                // Credit back transactions are stamped one month before the current time.
                string accountTransTime = DateTimeHelper.ToLogDate(currentTime.AddMonths(-1));

                var table = dataBaseLocal.GetDir(accountsByAccountType3Query, false);

                foreach(DataRow row in table.Rows) {
                    // Each record gets a new GUID as its ID, and the row's client, currency,
                    // account type and sum. TransType is always 1.
                    insertBackAccountTransType3Query.Parameters[SyncConst.BackAccountTrans.BackAccountTransID].ParamValue = Guid.NewGuid().ToString();
                    insertBackAccountTransType3Query.Parameters[SyncConst.BackAccountTrans.ClientID].ParamValue = row[SyncConst.Account.ClntID];
                    insertBackAccountTransType3Query.Parameters[SyncConst.BackAccountTrans.CurrencyID].ParamValue = row[SyncConst.Account.CurrencyID];
                    insertBackAccountTransType3Query.Parameters[SyncConst.BackAccountTrans.AccountTypeID].ParamValue = row[SyncConst.Account.AccountTypeID];
                    insertBackAccountTransType3Query.Parameters[SyncConst.BackAccountTrans.TransTime].ParamValue = accountTransTime;
                    insertBackAccountTransType3Query.Parameters[SyncConst.BackAccountTrans.TransType].ParamValue = 1;
                    insertBackAccountTransType3Query.Parameters[SyncConst.BackAccountTrans.TransSum].ParamValue = row[SyncConst.Account.AccountSum];

                    cmd.ExecuteNonQuery(insertBackAccountTransType3Query);
                }

                // The run time is saved in the same transaction as the inserts, so a failed run
                // leaves the old date and is tried again in a later cycle.
                editQuery.Parameters[SyncConst.PCServerCfg.Value].ParamValue = DateTimeHelper.ToLogDate(currentTime);
                cmd.ExecuteNonQuery(editQuery);

                dataBaseLocal.EndTransaction(true);

                TimeSpan deltaTime = (DateTime.Now - currentTime);
                Log.Write(string.Format("Создание документов-заявок на обнуление счетов окончено. Документов-заявок: {0}. Время: {1:00}:{2:00}:{3:00}.", table.Rows.Count, deltaTime.Hours, deltaTime.Minutes, deltaTime.Seconds), Log.MessageType.Info,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
            }
            catch(Exception) {
                // The transaction is ended without committing, and the error goes on to
                // ThreadProc's recovery path.
                dataBaseLocal.EndTransaction(false);
                throw;
            } 
        }

        /// <summary>
        /// Does the same as ProcessClearAccountType3, but for Debet accounts.
        /// </summary>
        private void ProcessClearAccountType4() {
            DateTime currentTime = DateTime.Now;
            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)dataBaseLocal;

            var query = SystemQueryBuilder.GetCountAccountType(AccountTargetType.Debet);
            object scalar = cmd.GetScalar(query);
            // Nothing happens when there are no Debet accounts or the count comes back empty.
            if(scalar == null || scalar is DBNull) {
                return;
            }

            if(Convert.ToInt32(scalar) < 1) {
                return;
            }

            query = SystemQueryBuilder.GetDateTimeClearAccountType(AccountTargetType.Debet);
            scalar = cmd.GetScalar(query);

            PrepQuery editQuery;
            if(scalar == null || scalar is DBNull) {
                editQuery = SystemQueryBuilder.EditDateTimeClearAccountType(AccountTargetType.Debet, true);
            } else {
                DateTime lastClear = DateTimeHelper.LogToDate(Convert.ToString(scalar));
                // Skips the step when a run in the current year and month has already been stored.
                if(currentTime.Year == lastClear.Year && currentTime.Month == lastClear.Month) {
                    return;
                }
                editQuery = SystemQueryBuilder.EditDateTimeClearAccountType(AccountTargetType.Debet, false);
            }

            try {
                Log.Write("Запуск создания документов-заявок на обнуление счетов.", Log.MessageType.Info,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));

                dataBaseLocal.BeginTransaction();

                // Unlike the Credit step, Debet back transactions are stamped with the current
                // time.
                string accountTransTime = DateTimeHelper.ToLogDate(currentTime);

                var table = dataBaseLocal.GetDir(accountsByAccountType4Query, false);

                foreach(DataRow row in table.Rows) {
                    insertBackAccountTransType4Query.Parameters[SyncConst.BackAccountTrans.BackAccountTransID].ParamValue = Guid.NewGuid().ToString();
                    insertBackAccountTransType4Query.Parameters[SyncConst.BackAccountTrans.ClientID].ParamValue = row[SyncConst.Account.ClntID];
                    insertBackAccountTransType4Query.Parameters[SyncConst.BackAccountTrans.CurrencyID].ParamValue = row[SyncConst.Account.CurrencyID];
                    insertBackAccountTransType4Query.Parameters[SyncConst.BackAccountTrans.AccountTypeID].ParamValue = row[SyncConst.Account.AccountTypeID];
                    insertBackAccountTransType4Query.Parameters[SyncConst.BackAccountTrans.TransTime].ParamValue = accountTransTime;
                    insertBackAccountTransType4Query.Parameters[SyncConst.BackAccountTrans.TransType].ParamValue = 1;
                    insertBackAccountTransType4Query.Parameters[SyncConst.BackAccountTrans.TransSum].ParamValue = row[SyncConst.Account.AccountSum];

                    cmd.ExecuteNonQuery(insertBackAccountTransType4Query);
                }

                // The last clear date is stored together with the inserted records, and the commit
                // makes both take effect.
                editQuery.Parameters[SyncConst.PCServerCfg.Value].ParamValue = DateTimeHelper.ToLogDate(currentTime);
                cmd.ExecuteNonQuery(editQuery);

                dataBaseLocal.EndTransaction(true);
                TimeSpan deltaTime = (DateTime.Now - currentTime);
                Log.Write(string.Format("Создание документов-заявок на обнуление счетов окончено. Документов-заявок: {0}. Время: {1:00}:{2:00}:{3:00}.", table.Rows.Count, deltaTime.Hours, deltaTime.Minutes, deltaTime.Seconds), Log.MessageType.Info,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MessageProcThreadStarted));
            }
            catch(Exception) {
                // On failure nothing is committed, so the step runs again in a later cycle.
                dataBaseLocal.EndTransaction(false);
                throw;
            }
        }
        #endregion
    }
}
