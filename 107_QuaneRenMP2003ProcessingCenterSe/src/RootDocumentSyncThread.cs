/*
 * Copies a slice of queued account documents and their transactions from the local database to the
 * root database. For each row in its range, the worker reads the document IDs and a status code
 * derived from the update-number column, then loads that document's transaction rows from the
 * local database. It then acts by status. An unconfirmed document is copied and marked as
 * synchronizing locally. A document needing commit is copied and then deleted locally. Any other
 * status is left untouched. Copying runs inside a root transaction so the document and its
 * transactions are written together.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using System.Data;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal sealed class RootDocumentSyncThread : RootSyncThread
    {
        private DataTable accountDocSyncDir;
        private int indexFrom;
        private int indexTo;

        private PrepQuery selectAccountTransSyncQuery = AccountDocQueryBuilder.GetAccountsTransSyncQuery();
        private PrepQuery setAccountDocSyncStatusCodeQuery = AccountDocQueryBuilder.SetAccountsDocSyncStatusCodeQuery();
        private PrepQuery createAccountDocRootQuery = AccountDocQueryBuilder.GetCreateAccountDocRootQuery();
        private PrepQuery createAccountTransRootQuery = AccountDocQueryBuilder.GetCreateAccountTransRootQuery();

        public RootDocumentSyncThread(IMPDataBase dataBaseLocal, IMPDataBase dataBaseRoot, DataTable accountDocSyncDir,
            int indexFrom, int indexTo, CheckTerminatedHandler checkTerminatedHandler)
            : base(dataBaseLocal, dataBaseRoot, checkTerminatedHandler)
        {
            this.accountDocSyncDir = accountDocSyncDir;
            this.indexFrom = indexFrom;
            this.indexTo = indexTo;
        }

        protected override void RunAction()
        {
            IMPDbCommandExecuter localDB = (IMPDbCommandExecuter)DataBaseLocal;
            // The delete query is built from the sync table itself and keyed by the two document
            // ID columns filled in below.
            PrepQuery deleteRecordQuery = SystemQueryBuilder.GetDeleteRecordQuery(accountDocSyncDir);
            for (int i = indexFrom; i <= indexTo; i++)
            {
                // порверка на предмет остановки потока
                if (IsTerminated)
                {
                    // отменяем операцию
                    throw new Globals.AbortException(CultureStrings.OperationAborted);
                }
                // Guards against a range end that lies past the table; once the index runs off the
                // end, the worker simply returns.
                if (i >= accountDocSyncDir.Rows.Count)
                {
                    return;
                }

                DataRow rowAccountDocSync = accountDocSyncDir.Rows[i];
                long accountDocID1 = Convert.ToInt64(rowAccountDocSync[SyncConst.AccountDoc.AccountDocID1]);
                long accountDocID2 = Convert.ToInt64(rowAccountDocSync[SyncConst.AccountDoc.AccountDocID2]);
                // The status code comes from the update-number column of the sync row, not from a
                // separate status column.
                AccountSyncStatusCode code = TypeConverter.ToSyncStatusCode(Convert.ToInt64(rowAccountDocSync[SyncConst.UpdateNumField]));

                selectAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = accountDocID1;
                selectAccountTransSyncQuery.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = accountDocID2;
                DataTable accountTransDir;
                // Local reads and writes lock the local database object because all workers share
                // it. Root work uses this worker's own connection and takes no lock.
                lock (DataBaseLocal)
                {
                    accountTransDir = DataBaseLocal.GetDir(selectAccountTransSyncQuery, false);
                }
                // If the copy throws, the exception leaves RunAction before the status change, so
                // the local document keeps its unconfirmed code.
                if (code == AccountSyncStatusCode.NotConfirmed)
                {
                    // запись в удаленной базе не подтверждена
                    MoveAccountDocToRoot(rowAccountDocSync, accountTransDir);

                    // ставим признак Sunchronyzing
                    lock (DataBaseLocal)
                    {
                        SyncHelper.SetAccountDocSyncStatusCode(DataBaseLocal
                            , setAccountDocSyncStatusCodeQuery
                            , accountDocID1
                            , accountDocID2
                            , AccountSyncStatusCode.Synchronization);
                    }
                }


                // The local delete runs only after the copy to root has returned without an
                // exception, so a failed copy leaves the local document in place.
                if (code == AccountSyncStatusCode.NeedCommit)
                {
                    // перемещение проведенного документа

                    MoveAccountDocToRoot(rowAccountDocSync, accountTransDir);

                    // удаление проведенного документа в локальной БД
                    deleteRecordQuery.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = accountDocID1;
                    deleteRecordQuery.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = accountDocID2;
                    lock (DataBaseLocal)
                    {
                        localDB.ExecuteNonQuery(deleteRecordQuery);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the document row and then each of its transaction rows to root. It opens a root
        /// transaction only when none is active, and then commits or rolls back only that one. When
        /// a caller's transaction is already open, the rows join it and the caller decides. Any
        /// error is logged, the owned transaction is rolled back, and the exception is rethrown to
        /// the loop.
        /// </summary>
        private void MoveAccountDocToRoot(DataRow rowAccountDocSync, DataTable accountTransDir)
        {
            bool needTransaction = false;
            try
            {
                IMPDbCommandExecuter remoteDB = (IMPDbCommandExecuter)DataBaseRoot;

                if (!DataBaseRoot.InTransaction())
                {
                    DataBaseRoot.BeginTransaction();
                    needTransaction = true;
                }

                FillCreateRowQuery(createAccountDocRootQuery, rowAccountDocSync);
                remoteDB.ExecuteNonQuery(createAccountDocRootQuery);
                foreach (DataRow rowAccountTransSync in accountTransDir.Rows)
                {
                    FillCreateRowQuery(createAccountTransRootQuery, rowAccountTransSync);
                    remoteDB.ExecuteNonQuery(createAccountTransRootQuery);
                }
                if (needTransaction)
                {
                    DataBaseRoot.EndTransaction(true);
                }
            }
            catch (Exception x)
            {
                Log.Write(x, null);
                if (needTransaction)
                {
                    DataBaseRoot.EndTransaction(false);
                }
                throw;
            }
        }

        /// <summary>
        /// Maps every column of the row's table to the query parameter of the same name, so the
        /// create query needs a parameter for each column. The update-number column, matched
        /// ignoring case, is written as zero, so the copied row carries no pending sync mark.
        /// </summary>
        private static void FillCreateRowQuery(PrepQuery query, DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                if (String.Compare(SyncConst.UpdateNumField, column.ColumnName, true) == 0)
                {
                    // обнуление признака синхронизации у перемещенного документа
                    query.Parameters[column.ColumnName].ParamValue = 0;
                }
                else
                {
                    query.Parameters[column.ColumnName].ParamValue = row[column.ColumnName];
                }
            }
        }
    }
}
