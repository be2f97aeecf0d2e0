/*
 * Pushes a slice of locally queued account sync rows to the root database one row at a time, then
 * removes each handled row from the local sync queue. For each row in its inclusive index range,
 * it asks the root connection whether the account exists by its two ID columns. It then fills and
 * runs either the insert or the update prepared query, and finally deletes the local sync record.
 * Remote calls use this instance's own root connection. Local deletes lock the local database
 * object, which the manager shares among all worker threads.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using System.Data;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    internal sealed class RootAccountSyncThread : RootSyncThread
    {
        /// <summary>
        /// Each prepared query is built once per worker and reused for every row. Each pass
        /// overwrites its parameter values before executing, so a query only ever carries the
        /// values of the row being handled.
        /// </summary>
        private PrepQuery isAccountRootExistsQuery = AccountQueryBuilder.IsAccountRootExistsQuery();
        private PrepQuery insertAccountRootQuery = AccountQueryBuilder.GetCreateAccountRootQuery();
        private PrepQuery updateAccountRootQuery = AccountQueryBuilder.UpdateAccountRootParamByIDQuery();
        private PrepQuery deleteAccountSyncQuery = AccountQueryBuilder.DeleteAccountSyncByIDAndSyncStatusFlagQuery();

        /// <summary>
        /// This table is shared with the other workers. This worker reads only rows indexFrom
        /// through indexTo, both inclusive, as split by the manager.
        /// </summary>
        private DataTable accountSyncDir;
        private int indexFrom;
        private int indexTo;

        public RootAccountSyncThread(IMPDataBase dataBaseLocal, IMPDataBase dataBaseRoot, 
            DataTable accountSyncDir, int indexFrom, int indexTo, CheckTerminatedHandler checkTerminatedHandler)
            : base(dataBaseLocal, dataBaseRoot, checkTerminatedHandler)
        {
            this.accountSyncDir = accountSyncDir;
            this.indexFrom = indexFrom;
            this.indexTo = indexTo;
        }

        protected override void RunAction()
        {
            IMPDbCommandExecuter remoteConnection = (IMPDbCommandExecuter)DataBaseRoot;

            // Both bounds are inclusive, so a range of 0..332 handles 333 rows. Termination is
            // checked before each row, so a stop request takes effect only between rows. The abort
            // exception is caught and logged as a warning by the base thread procedure.
            for (int i = indexFrom; i <= indexTo; i++)
            {
                // порверка на предмет остановки потока
                if (IsTerminated)
                {
                    // отменяем операцию
                    throw new Globals.AbortException(CultureStrings.OperationAborted);
                }

                DataRow rowAccountSync = accountSyncDir.Rows[i];
                
                isAccountRootExistsQuery.Parameters[SyncConst.Account.AccountID1].ParamValue
                    = rowAccountSync[SyncConst.Account.AccountID1];
                isAccountRootExistsQuery.Parameters[SyncConst.Account.AccountID2].ParamValue
                    = rowAccountSync[SyncConst.Account.AccountID2];

                // The existence check returns a count. A null, DBNull or zero result is treated as
                // not present and leads to an insert; any other number leads to an update.
                object countObject = remoteConnection.GetScalar(isAccountRootExistsQuery);

                if (countObject == null || countObject is DBNull || Convert.ToInt32(countObject)==0)
                {
                    // счет не существует - create
                    FillInsertAccountRootQuery(insertAccountRootQuery, rowAccountSync);
                    remoteConnection.ExecuteNonQuery(insertAccountRootQuery);
                }
                else
                {
                    // счет существует - update
                    FillUpdateAccountRootQuery(updateAccountRootQuery, rowAccountSync);
                    remoteConnection.ExecuteNonQuery(updateAccountRootQuery);
                }

                // The local sync record is deleted only after the remote insert or update has
                // returned. If either throws, the exception leaves the loop, so this row and the
                // rest of the range keep their local sync records, and the base class logs the
                // error.
                DeleteAccountSync(rowAccountSync);
            }
        }

        /// <summary>
        /// Deletes the local sync record matching both account IDs and the sync status flag as it
        /// was read into this row.
        /// </summary>
        private void DeleteAccountSync(DataRow row)
        {
            IMPDbCommandExecuter localDB = (IMPDbCommandExecuter)DataBaseLocal;

            deleteAccountSyncQuery.Parameters[SyncConst.Account.AccountID1].ParamValue =
                   row[SyncConst.Account.AccountID1];
            deleteAccountSyncQuery.Parameters[SyncConst.Account.AccountID2].ParamValue =
                row[SyncConst.Account.AccountID2];
            deleteAccountSyncQuery.Parameters[SyncConst.Account.SyncStatusFlag].ParamValue =
                row[SyncConst.Account.SyncStatusFlag];

            // Every worker the manager starts gets the same local connection object, so the delete
            // is serialized by locking on it.
            lock (DataBaseLocal)
            {
                localDB.ExecuteNonQuery(deleteAccountSyncQuery);
            }
        }

        /// <summary>
        /// The update passes the two IDs and the editable fields only: times, description, blocked
        /// and closed flags, credit limit and sum. Account type, client, currency and the local
        /// flag are not sent.
        /// </summary>
        private void FillUpdateAccountRootQuery(PrepQuery query, DataRow rowAccountSync)
        {
            query.Parameters[SyncConst.Account.AccountID1].ParamValue
                = rowAccountSync[SyncConst.Account.AccountID1];
            query.Parameters[SyncConst.Account.AccountID2].ParamValue
                = rowAccountSync[SyncConst.Account.AccountID2];
            query.Parameters[SyncConst.Account.CloseTime].ParamValue
                = rowAccountSync[SyncConst.Account.CloseTime];
            query.Parameters[SyncConst.Account.Description].ParamValue
                = rowAccountSync[SyncConst.Account.Description];
            query.Parameters[SyncConst.Account.IsBlocked].ParamValue
                = rowAccountSync[SyncConst.Account.IsBlocked];
            query.Parameters[SyncConst.Account.IsClosed].ParamValue
                = rowAccountSync[SyncConst.Account.IsClosed];
            query.Parameters[SyncConst.Account.MaxCredit].ParamValue
                = rowAccountSync[SyncConst.Account.MaxCredit];
            query.Parameters[SyncConst.Account.OpenTime].ParamValue
                = rowAccountSync[SyncConst.Account.OpenTime];
            query.Parameters[SyncConst.Account.AccountSum].ParamValue
                = rowAccountSync[SyncConst.Account.AccountSum];
        }

        /// <summary>
        /// The insert copies the full account row into the create query, including the account type
        /// value and kind columns that come from the account type.
        /// </summary>
        private void FillInsertAccountRootQuery(
               PrepQuery query, DataRow rowAccount)
        {
            query.Parameters[SyncConst.Account.AccountID1].ParamValue
                = rowAccount[SyncConst.Account.AccountID1];
            query.Parameters[SyncConst.Account.AccountID2].ParamValue
                = rowAccount[SyncConst.Account.AccountID2];
            query.Parameters[SyncConst.Account.AccountSum].ParamValue
                = rowAccount[SyncConst.Account.AccountSum];
            query.Parameters[SyncConst.Account.AccountTypeID].ParamValue
                = rowAccount[SyncConst.Account.AccountTypeID];
            query.Parameters[SyncConst.Account.ClntID].ParamValue
                = rowAccount[SyncConst.Account.ClntID];
            query.Parameters[SyncConst.Account.CloseTime].ParamValue
                = rowAccount[SyncConst.Account.CloseTime];
            query.Parameters[SyncConst.Account.Description].ParamValue
                = rowAccount[SyncConst.Account.Description];
            query.Parameters[SyncConst.Account.CurrencyID].ParamValue
                = rowAccount[SyncConst.Account.CurrencyID];
            query.Parameters[SyncConst.Account.IsBlocked].ParamValue
                = rowAccount[SyncConst.Account.IsBlocked];
            query.Parameters[SyncConst.Account.IsClosed].ParamValue
                = rowAccount[SyncConst.Account.IsClosed];
            query.Parameters[SyncConst.Account.IsLocal].ParamValue
                = rowAccount[SyncConst.Account.IsLocal];
            query.Parameters[SyncConst.Account.MaxCredit].ParamValue
                = rowAccount[SyncConst.Account.MaxCredit];
            query.Parameters[SyncConst.Account.OpenTime].ParamValue
                = rowAccount[SyncConst.Account.OpenTime];
            query.Parameters[SyncConst.AccountType.AccountTypeValue].ParamValue
                = rowAccount[SyncConst.AccountType.AccountTypeValue];
            query.Parameters[SyncConst.AccountType.AccountKindValue].ParamValue
                = rowAccount[SyncConst.AccountType.AccountKindValue];
            // The new root record is written with its sync status flag and update number both set
            // to zero, not the local values.
            query.Parameters[SyncConst.Account.SyncStatusFlag].ParamValue
                = 0;
            query.Parameters[SyncConst.UpdateNumField].ParamValue
                = 0;
        }
    }
}
