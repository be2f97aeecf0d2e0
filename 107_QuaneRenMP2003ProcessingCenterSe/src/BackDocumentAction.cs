/*
 * Imports one back-office account transaction row into the accounts database as an add or subtract
 * document. ProcessAccountAction holds a lock on the database and skips rows whose document
 * already exists. It then checks the client and finds the client's single non-local opened
 * account, or opens one. Finally it builds an AddDocument or SubDocument variant and runs the
 * action that AccountServiceHelper creates for it. Every ProcessingException is written to the
 * import transaction log under the row's transaction ID before being rethrown, and the private
 * converters turn parsing errors into ProcessingException so they reach that path.
 */
using System;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using SyncConst = QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
    [Serializable]
    sealed class BackDocumentAction : AccountAction {
        /// <summary>
        /// Source row; every column read here is looked up through the SyncConst.BackAccountTrans
        /// names.
        /// </summary>
        private DataRow rowBackTrans;

        /// <summary>
        /// isRootServer is kept by the base class and forwarded as IsRootServer to every nested
        /// action created below.
        /// </summary>
        public BackDocumentAction(DataRow rowBackTrans, bool checkedDocument, bool isRootServer)
            : base(isRootServer) {
            this.rowBackTrans = rowBackTrans;
        }

        protected override void ProcessAccountAction(IMPDataBase dataBase) {
            // The lock serializes all work on this database object, including the log writes in
            // the catch block.
            lock (dataBase) {
                IMPDbCommandExecuter dbCE = (IMPDbCommandExecuter)dataBase;

                String backTransID = (String)rowBackTrans[SyncConst.BackAccountTrans.BackAccountTransID];

                // Nullable so the catch block can tell whether the source was parsed: if
                // ToAccountDocSource throws, this stays null and no Posting system-log entry is
                // written.
                AccountDocSource? accountDocSource = null;

                try {
                    accountDocSource = ToAccountDocSource(rowBackTrans);
                    Guid accountDocID = AccountServiceHelper.BuildGuid(backTransID);

                    // A non-empty GUID derived from the transaction ID makes the import
                    // idempotent: if a document with that ID already exists, the method returns
                    // without writing anything, not even a log entry.
                    if (accountDocID != Guid.Empty) {
                        long idGuidValue1 = 0;
                        long idGuidValue2 = 0;
                        // The GUID is stored as two 64-bit columns, so the lookup passes both
                        // halves.
                        GuidHelper.ToInt64(accountDocID, ref idGuidValue1, ref idGuidValue2);

                        PrepQuery findAccountDocByIDQuery = AccountDocQueryBuilder.GetExistsAccountDocByIDQuery();
                        findAccountDocByIDQuery.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = idGuidValue1;
                        findAccountDocByIDQuery.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = idGuidValue2;

                        Object findResult = dbCE.GetScalar(findAccountDocByIDQuery);

                        if (findResult != null && (!(findResult is DBNull))) {
                            return;
                        }
                    }

                    int accountTypeID = Convert.ToInt32(rowBackTrans[SyncConst.BackAccountTrans.AccountTypeID]);
                    int currencyID = Convert.ToInt32(rowBackTrans[SyncConst.BackAccountTrans.CurrencyID]);
                    int clientID = Convert.ToInt32(rowBackTrans[SyncConst.BackAccountTrans.ClientID]);
                    decimal transSum = Convert.ToDecimal(rowBackTrans[SyncConst.BackAccountTrans.TransSum]);

                    // These are optional columns: DBNull becomes null rather than reaching
                    // Convert.ToInt32.
                    Object sAreaIDValue = rowBackTrans[SyncConst.BackAccountTrans.SAreaID];
                    int? sAreaID = null;
                    if (sAreaIDValue != null && !(sAreaIDValue is DBNull)) {
                        sAreaID = Convert.ToInt32(sAreaIDValue);
                    }

                    Object systemIDValue = rowBackTrans[SyncConst.BackAccountTrans.SystemID];
                    int? systemID = null;
                    if (systemIDValue != null && !(systemIDValue is DBNull)) {
                        systemID= Convert.ToInt32(systemIDValue);
                    }

                    AccountActionType backTransActionType = ToAccountActionType(rowBackTrans);

                    // Only the value 1 enables auto-creation; 0 or any other number does not.
                    bool autoCreateAccount = (Convert.ToInt32(rowBackTrans[SyncConst.BackAccountTrans.AutoCreateAccount]) == 1);

                    PrepQuery getClientGrpTypeQuery = ClientQueryBuilder.GetClientGrpTypeByClientIDQuery();
                    getClientGrpTypeQuery.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;

                    Object scalarValue = dbCE.GetScalar(getClientGrpTypeQuery);
                    // A missing client raises 147018 and an anonymous one raises 147028, both
                    // before any transaction is opened.
                    if (scalarValue == null || (scalarValue is DBNull)) {
                        throw new ProcessingException(String.Format(CultureStrings.ClientOrGrpNotFound, clientID), 147018);
                    }

                    if (TypeConverter.ToClientGrpType(Convert.ToInt32(scalarValue)) == ClientGrpType.Anonymous) {
                        throw new ProcessingException(String.Format(CultureStrings.ClientIsAnonymousForBackTrans, clientID), 147028);
                    }

                    PrepQuery findOpenedAccountByAKQuery = AccountQueryBuilder.GetFindOpenedAccountByAKQuery();
                    findOpenedAccountByAKQuery.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;
                    findOpenedAccountByAKQuery.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
                    findOpenedAccountByAKQuery.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;

                    DataTable accountDir = dataBase.GetDir(findOpenedAccountByAKQuery, false);

                    Guid accountID = Guid.Empty;

                    int rowIndex = 0;

                    if (accountDir.Rows.Count > 0) {
                        int remoteAccountCount = 0;

                        // Only non-local accounts (IsLocal 0) count, and accountID and rowIndex
                        // end at the last such row; for example, rows [local, non-local] give
                        // rowIndex 1. If only local accounts exist, accountID stays empty and the
                        // account is treated as not found.
                        for (int i = 0; i < accountDir.Rows.Count; i++) {
                            DataRow rowAccount = accountDir.Rows[i];

                            int isLocal = Convert.ToInt32(rowAccount[SyncConst.Account.IsLocal]);
                            if (isLocal == 0) {
                                long accountIDValue1 = Convert.ToInt64(Convert.ToInt64(rowAccount[SyncConst.Account.AccountID1]));
                                long accountIDValue2 = Convert.ToInt64(Convert.ToInt64(rowAccount[SyncConst.Account.AccountID2]));
                                accountID = GuidHelper.ToGuid(accountIDValue1, accountIDValue2);
                                remoteAccountCount++;
                                rowIndex = i;
                            }
                        }

                        // Two or more non-local matches are ambiguous and raise 147026.
                        if (remoteAccountCount > 1) {
                            throw new ProcessingException(String.Format(CultureStrings.TooManySimilarGlobalAcounts, clientID), 147026);
                        }
                    }

                    // Account creation, the document and the success log writes share this
                    // transaction; Commit is the last step, so an exception anywhere before it
                    // leaves the work uncommitted.
                    using (TransactionContext tx = new TransactionContext(dataBase)) {
                        bool accountNotFound = accountID == Guid.Empty;

                        if (accountNotFound) {
                            if (!autoCreateAccount) {
                                throw new ProcessingException(CultureStrings.AccountNotFound, 147002);
                            }

                            // A new account is opened on the same database inside this
                            // transaction, and its GUID comes back through Result.
                            OpenAccountAction openLocalAccountAction = new OpenAccountAction(accountTypeID, currencyID, clientID, "", false, IsRootServer);

                            openLocalAccountAction.ProcessAccount(dataBase);

                            accountID = openLocalAccountAction.Result.Value;
                        }

                        Guid backTransIDGuid = accountDocID;
                        // Without an ID-derived GUID the document gets a fresh random one, so the
                        // duplicate check above cannot match such rows.
                        if (backTransIDGuid == Guid.Empty) {
                            backTransIDGuid = Guid.NewGuid();
                        }

                        SimpleActionDocument backDocument;

                        // A found account is passed as its full row from accountDir, while a newly
                        // opened one is passed only by GUID. Any action type other than
                        // AddDocument or SubDocument raises 147053.
                        if (backTransActionType == AccountActionType.AddDocument) {
                            if (accountNotFound) {
                                backDocument = new AddDocument(accountDocSource.Value, backTransIDGuid, accountID, transSum);
                            } else {
                                backDocument = new AddAccountDocument(accountDocSource.Value, backTransIDGuid, accountDir.Rows[rowIndex], transSum);
                            }
                        } else if (backTransActionType == AccountActionType.SubDocument) {
                            if (accountNotFound) {
                                backDocument = new SubDocument(accountDocSource.Value, backTransIDGuid, accountID, transSum);
                            } else {
                                backDocument = new SubAccountDocument(accountDocSource.Value, backTransIDGuid, accountDir.Rows[rowIndex], transSum);
                            }
                        } else {
                            throw new ProcessingException(String.Format(CultureStrings.BackAccountActionNotSupported, backTransActionType), 147053);
                        }

                        backDocument.SAreaID = sAreaID;
                        backDocument.SystemID = systemID;

                        // AccountServiceHelper turns the document into an AccountAction, which is
                        // run on the same database before Commit.
                        AccountAction backDocAction = AccountServiceHelper.CreateAccountAction(backDocument, true, IsRootServer);

                        backDocAction.ProcessAccount(dataBase);

                        // A success entry (empty message, code 0) is written only for rows without
                        // an ID-derived GUID.
                        if (accountDocID == Guid.Empty) {
                            SaveTransLog(dbCE, rowBackTrans, "", 0);
                        }

                        // Posting-sourced documents also get system-log code 146001 with the
                        // transaction ID.
                        if (accountDocSource == AccountDocSource.Posting) {
                            SaveToSysLog(dataBase, 146001, backTransID);
                        }

                        tx.Commit();
                    }
                } catch (ProcessingException ex) {
                    Log.Write(ex, Log.MessageType.Error, null);
                    SaveTransLog(dbCE, rowBackTrans, ex.Message, ex.ErrorCode);

                    if (accountDocSource != null && accountDocSource.Value == AccountDocSource.Posting) {
                        // For example, transaction "T1" failing with 147002 logs "T1;147002" under
                        // system code 147050.
                        String message = String.Format("{0};{1}", backTransID, ex.ErrorCode);
                        Log.Write(message, Log.MessageType.Error, null);
                        SaveToSysLog(dataBase, 147050, message);
                    }

                    // Rethrown so the caller still sees the failure after it has been logged.
                    throw;
                }
            }
        }

        private static void SaveTransLog(IMPDbCommandExecuter dbCE, DataRow rowBackTrans, String msg, LogEventCodes.ProcessingServer errorCode) {
            SaveTransLog(dbCE, rowBackTrans, msg, (int)errorCode);
        }

        /// <summary>
        /// Upserts into the import log keyed by the transaction ID: it inserts if no row exists and
        /// otherwise overwrites message, code and parse time, so the log holds only the latest
        /// outcome per transaction.
        /// </summary>
        private static void SaveTransLog(IMPDbCommandExecuter dbCE, DataRow rowBackTrans, String msg, int errorCode) {
            PrepQuery checkExistsQuery = DocSyncQueryBuilder.IsImportTransExistsQuery();
            checkExistsQuery.Parameters[SyncConst.ImportTransLog.TransLogID].ParamValue = rowBackTrans[SyncConst.BackAccountTrans.BackAccountTransID];

            Object checkResult = dbCE.GetScalar(checkExistsQuery);

            if (checkResult == null || (checkResult is DBNull)) {
                PrepQuery createLogQuery = DocSyncQueryBuilder.CreateImportTransLogQuery();
                createLogQuery.Parameters[SyncConst.ImportTransLog.TransLogID].ParamValue = rowBackTrans[SyncConst.BackAccountTrans.BackAccountTransID];
                createLogQuery.Parameters[SyncConst.ImportTransLog.Message].ParamValue = msg;
                createLogQuery.Parameters[SyncConst.ImportTransLog.ErrorCode].ParamValue = errorCode;
                createLogQuery.Parameters[SyncConst.ImportTransLog.TimeParsed].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);
                dbCE.ExecuteNonQuery(createLogQuery);
            } else {
                PrepQuery updateLogQuery = DocSyncQueryBuilder.UpdateImportTransLogQuery();
                updateLogQuery.Parameters[SyncConst.ImportTransLog.TransLogID].ParamValue = rowBackTrans[SyncConst.BackAccountTrans.BackAccountTransID];
                updateLogQuery.Parameters[SyncConst.ImportTransLog.Message].ParamValue = msg;
                updateLogQuery.Parameters[SyncConst.ImportTransLog.ErrorCode].ParamValue = errorCode;
                updateLogQuery.Parameters[SyncConst.ImportTransLog.TimeParsed].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);
                dbCE.ExecuteNonQuery(updateLogQuery);
            }
        }

        private static void SaveToSysLog(IMPDataBase dataBase, int code, String msg) {
            // System, area and cashier come from the shared MPLogInfoHolder settings, not from the
            // row.
            dataBase.SaveToSysLog(MPLogInfoHolder.LogParam.SystemID, MPLogInfoHolder.LogParam.SAreaID, MPLogInfoHolder.LogParam.CashierID, code, msg);
        }

        /// <summary>
        /// Any conversion failure, including a missing or non-numeric TransType, is rethrown as
        /// ProcessingException 147052 with the original as its inner exception.
        /// </summary>
        private static AccountActionType ToAccountActionType(DataRow rowBackTrans) {
            try {
                return TypeConverter.ToAccountActionType(Convert.ToInt32(rowBackTrans[SyncConst.BackAccountTrans.TransType]));
            } catch (Exception ex) {
                throw new ProcessingException(ex.Message, 147052, ex);
            }
        }

        /// <summary>
        /// Same wrapping as above, applied to the AccountDocSource column.
        /// </summary>
        private static AccountDocSource ToAccountDocSource(DataRow rowBackTrans) {
            try {
                return TypeConverter.ToAccountDocSource(Convert.ToInt32(rowBackTrans[SyncConst.BackAccountTrans.AccountDocSource]));
            } catch (Exception ex) {
                throw new ProcessingException(ex.Message, 147052, ex);
            }
        }
    }
}
