/*
 * Writes a sync status code for one account document, identified by the two 64-bit halves of its
 * ID, by filling the caller's prepared query and executing it on the local database.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using SyncConst = QuaneRen.MP2003.Globals.SyncConst;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
    class SyncHelper {
        public static void SetAccountDocSyncStatusCode(IMPDataBase dataBaseLocal, PrepQuery query, Int64 accountDocID1, Int64 accountDocID2, AccountSyncStatusCode syncErrorCode) {
            IMPDbCommandExecuter dbCE = (IMPDbCommandExecuter)dataBaseLocal;

            query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = accountDocID1;
            query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = accountDocID2;
            // The status code goes into the update-number parameter as its integer value.
            query.Parameters[SyncConst.UpdateNumField].ParamValue = (int)syncErrorCode;

            dbCE.ExecuteNonQuery(query);
        }
    }
}
