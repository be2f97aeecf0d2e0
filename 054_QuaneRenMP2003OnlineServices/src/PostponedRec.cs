/*
 * Reads, deletes and inserts postponed receipt rows in one database table for remote callers, but
 * only while the online service reports it is running. Each public method checks that flag first,
 * builds a parameterized query from column and table names held in SyncConst, and locks the shared
 * database mediator. Under the lock it opens the mediator, does the work and closes it in a
 * finally block. Errors are logged, passed to NotifyService and rethrown. AddReceiptSetUpdateNum
 * also takes the next update number for the table from the sync directory table, stamps it on
 * every inserted row and writes it back, inside a transaction.
 */
using System;
using System.Data;
using System.Collections;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.OnlineServices
{
    /// <summary>
    /// Deriving from MarshalByRefObject means a remote caller holds a proxy, and each call runs on
    /// this object in the hosting application domain.
    /// </summary>
    public class PostponedRec: MarshalByRefObject
    {
		/// <summary>
		/// These names appear twice: after the parameter prefix in the query text and as the
		/// parameter name in QueryParam. Both must stay identical for the bind to match.
		/// </summary>
		static readonly string PRM_DATE_FROM = "DATE_FROM";
		static readonly string PRM_DATE_TO = "DATE_TO";

        /// <summary>
        /// Refers to the same object as dataBase, viewed through a different interface.
        /// </summary>
        readonly IMPDataBaseReadStream baseReadStream;

        /// <summary>
        /// One mediator per instance. Every method locks on it, so calls on the same instance never
        /// interleave Open, query and Close.
        /// </summary>
        IMPDataBase dataBase = new MPBaseMediator();

        public PostponedRec()
        {
            // The cast runs during construction, so a mediator that lacks this interface fails
            // here with InvalidCastException rather than on first use.
            baseReadStream = (IMPDataBaseReadStream)dataBase;
        }

        public bool IsRunning()
        {
            // Reads a static flag, so every instance sees the same running state.
            return OnlineServiceManager.IsRunning;
        }

        /// <summary>
        /// Returns the summary columns of receipts whose time lies strictly between now minus
        /// timePeriod and now. For example, a two-hour span at 14:00 matches rows after 12:00 and
        /// before 14:00, with both bounds excluded.
        /// </summary>
        public DataTable GetAllReceipts(TimeSpan timePeriod)
        {
            // CheckStarted sits outside the try, so a not-running error reaches the caller without
            // being logged or sent to NotifyService.
            CheckStarted();

            try
            {
                string dateFrom = DateTimeHelper.ToLogDate(DateTime.Now - timePeriod);
                string dateTo = DateTimeHelper.ToLogDate(DateTime.Now);

                // Placeholders: {0} is the parameter prefix, {1} the table, {2} to {8} the
                // selected columns, and {8} the time column filtered in the where clause. {9} and
                // {10} are parameter names joined to the prefix, giving, for example, time >
                // prefix followed by DATE_FROM.
                string queryStr = string.Format(
                        @"select {2},{3},{4},{5},{6},{7},{8} from {1} where {8}>{0}{9} and {8}<{0}{10}",
                        QueryParam.ParamsPref,
                        SyncConst.PostponedRec.TableName,
                        SyncConst.PostponedRec.PostponedRecNum,
                        SyncConst.PostponedRec.SessID,
                        SyncConst.PostponedRec.SystemID,
                        SyncConst.PostponedRec.SareaID,
                        SyncConst.PostponedRec.CashierID,
                        SyncConst.PostponedRec.CashierName,
                        SyncConst.PostponedRec.PostponedRecTime,
                        PRM_DATE_FROM,
                        PRM_DATE_TO);

                QueryParamCollection queryParams = new QueryParamCollection();
                queryParams.Add(new QueryParam(SyncConst.PostponedRec.TableName, SyncConst.PostponedRec.PostponedRecTime, PRM_DATE_FROM, dateFrom));
                queryParams.Add(new QueryParam(SyncConst.PostponedRec.TableName, SyncConst.PostponedRec.PostponedRecTime, PRM_DATE_TO, dateTo));

                PrepQuery query = new PrepQuery(queryStr, queryParams);

                // The lock keeps other callers of this instance from opening or closing the
                // mediator while this query runs.
                lock (dataBase)
                {
                    try
                    {
                        // The connection is opened per call and closed in the finally block, so it
                        // stays open between calls neither after success nor after a GetDir
                        // exception.
                        dataBase.Open(null, false, false);
                        DataTable result = dataBase.GetDir(query, true);
                        // Switches the table to XML serialization for its trip back through
                        // remoting.
                        result.RemotingFormat = SerializationFormat.Xml;
                        return result;
                    }
                    finally
                    {
                        dataBase.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR_GET_POSTPONED_RECEIPT));
                NotifyService.AddMessage(ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
        
        /// <summary>
        /// Same time window as GetAllReceipts, narrowed to one sarea.
        /// </summary>
        public DataTable GetAllReceiptsFromSarea(TimeSpan timePeriod, int sareaId)
        {
            CheckStarted();

            try
            {
                string dateFrom = DateTimeHelper.ToLogDate(DateTime.Now - timePeriod);
                string dateTo = DateTimeHelper.ToLogDate(DateTime.Now);

                // {5} serves both as the column name and as the parameter name after the prefix,
                // matching the third QueryParam below.
                string queryStr = string.Format(
                        @"select {2},{3},{4},{5},{6},{7},{8} from {1} where {8}>{0}{9} and {8}<{0}{10} and {5}={0}{5}",
                        QueryParam.ParamsPref,
                        SyncConst.PostponedRec.TableName,
                        SyncConst.PostponedRec.PostponedRecNum,
                        SyncConst.PostponedRec.SessID,
                        SyncConst.PostponedRec.SystemID,
                        SyncConst.PostponedRec.SareaID,
                        SyncConst.PostponedRec.CashierID,
                        SyncConst.PostponedRec.CashierName,
                        SyncConst.PostponedRec.PostponedRecTime,
                        PRM_DATE_FROM,
                        PRM_DATE_TO);

                QueryParamCollection queryParams = new QueryParamCollection();
                queryParams.Add(new QueryParam(SyncConst.PostponedRec.TableName, SyncConst.PostponedRec.PostponedRecTime, PRM_DATE_FROM, dateFrom));
                queryParams.Add(new QueryParam(SyncConst.PostponedRec.TableName, SyncConst.PostponedRec.PostponedRecTime, PRM_DATE_TO, dateTo));
                queryParams.Add(new QueryParam(SyncConst.PostponedRec.TableName, SyncConst.PostponedRec.SareaID, SyncConst.PostponedRec.SareaID, sareaId));

                PrepQuery query = new PrepQuery(queryStr, queryParams);

                lock (dataBase)
                {
                    try
                    {
                        dataBase.Open(null, false, false);
                        DataTable result = dataBase.GetDir(query, true);
                        result.RemotingFormat = SerializationFormat.Xml;
                        return result;
                    }
                    finally
                    {
                        dataBase.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR_GET_POSTPONED_RECEIPT));
                NotifyService.AddMessage(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every column of the rows whose number, session, system and sarea all equal the
        /// arguments. If nothing matches, the table comes back with no rows.
        /// </summary>
        public DataTable GetReceipt(int recNum, int sessID, int systemID, int sareaID)
        {
            CheckStarted();

            try
            {
                // Each parameter is named after its own column, so the four QueryParam entries
                // below must use those same names.
                string queryStr = string.Format(
                    @"select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}={0}{5}",
                        QueryParam.ParamsPref,
                        SyncConst.PostponedRec.TableName,
                        SyncConst.PostponedRec.PostponedRecNum,
                        SyncConst.PostponedRec.SessID,
                        SyncConst.PostponedRec.SystemID,
                        SyncConst.PostponedRec.SareaID);

                QueryParamCollection queryParams = new QueryParamCollection();
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName, 
                    SyncConst.PostponedRec.PostponedRecNum, 
                    SyncConst.PostponedRec.PostponedRecNum, 
                    recNum));
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName,
                    SyncConst.PostponedRec.SessID,
                    SyncConst.PostponedRec.SessID,
                    sessID));
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName,
                    SyncConst.PostponedRec.SystemID,
                    SyncConst.PostponedRec.SystemID,
                    systemID));
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName,
                    SyncConst.PostponedRec.SareaID,
                    SyncConst.PostponedRec.SareaID,
                    sareaID));

                PrepQuery query = new PrepQuery(queryStr, queryParams);

                lock (dataBase)
                {
                    try
                    {
                        dataBase.Open(null, false, false);
                        DataTable result = dataBase.GetDir(query, true);
                        result.RemotingFormat = SerializationFormat.Xml;
                        return result;
                    }
                    finally
                    {
                        dataBase.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR_GET_POSTPONED_RECEIPT));
                NotifyService.AddMessage(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the rows matching all four values. No row count is returned, so deleting nothing
        /// completes silently.
        /// </summary>
        public void DeleteReceipt(int recNum, int sessID, int systemID, int sareaID)
        {
            CheckStarted();

            try
            {
                string queryStr = string.Format(
                    @"delete from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}={0}{5}",
                        QueryParam.ParamsPref,
                        SyncConst.PostponedRec.TableName,
                        SyncConst.PostponedRec.PostponedRecNum,
                        SyncConst.PostponedRec.SessID,
                        SyncConst.PostponedRec.SystemID,
                        SyncConst.PostponedRec.SareaID);

                QueryParamCollection queryParams = new QueryParamCollection();
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName, 
                    SyncConst.PostponedRec.PostponedRecNum, 
                    SyncConst.PostponedRec.PostponedRecNum, 
                    recNum));
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName,
                    SyncConst.PostponedRec.SessID,
                    SyncConst.PostponedRec.SessID,
                    sessID));
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName,
                    SyncConst.PostponedRec.SystemID,
                    SyncConst.PostponedRec.SystemID,
                    systemID));
                queryParams.Add(new QueryParam(
                    SyncConst.PostponedRec.TableName,
                    SyncConst.PostponedRec.SareaID,
                    SyncConst.PostponedRec.SareaID,
                    sareaID));

                PrepQuery query = new PrepQuery(queryStr, queryParams);

                lock (dataBase)
                {
                    try
                    {
                        dataBase.Open(null, false, false);
                        // Non-query commands go through the executer interface of the same
                        // mediator, which is already opened on the line above.
                        IMPDbCommandExecuter db = (IMPDbCommandExecuter)dataBase;
                        db.ExecuteNonQuery(query);
                    }
                    finally
                    {
                        dataBase.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR_GET_POSTPONED_RECEIPT));
                NotifyService.AddMessage(ex);
                throw;
            }
        }

        /// <summary>
        /// Copies incoming rows into a table built from the database schema and writes them. An
        /// empty input returns before the database is opened, and a null input raises an exception
        /// that is logged and rethrown.
        /// </summary>
        public void AddReceipt(DataTable dirToAdd)
        {
            CheckStarted();

            try
            {
                if (dirToAdd.Rows.Count == 0)
                {
                    return;
                }

                lock (dataBase)
                {
                    try
                    {
                        dataBase.Open(null, false, false);

                        // Only the column counts are compared. A table with the same count but a
                        // different column name passes this check and fails at the name lookup
                        // below, inside the same catch.
                        DataTable baseDir = dataBase.GetDirSchema(SyncConst.PostponedRec.TableName);
                        if (baseDir.Columns.Count != dirToAdd.Columns.Count)
                        {
                            throw new MPDbException(CultureStrings.PostponedSchemaMismatch);
                        }

                        foreach (DataRow foreignRow in dirToAdd.Rows)
                        {
                            DataRow row = baseDir.NewRow();
                            foreach (DataColumn col in baseDir.Columns)
                            {
                                // Columns are matched by name, so the column order of the input
                                // table does not matter. Each value is converted to the type of
                                // the database column.
                                row[col] = foreignRow[col.ColumnName];
                            }
                            baseDir.Rows.Add(row);
                        }
                        dataBase.UpdateDir(baseDir);
                    }
                    finally
                    {
                        dataBase.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR_GET_POSTPONED_RECEIPT));
                NotifyService.AddMessage(ex);
                throw;
            }
        }

        /// <summary>
        /// Works like AddReceipt, but writes one update number into the update-number column of
        /// every inserted row and records that number for the table in the sync directory table.
        /// </summary>
        public void AddReceiptSetUpdateNum(DataTable dirToAdd)
        {
            CheckStarted();

            try
            {
                if (dirToAdd.Rows.Count == 0)
                {
                    return;
                }

                lock (dataBase)
                {
                    try
                    {
                        // Lets the catch roll back only when BeginTransaction has actually run.
                        bool inTransaction = false;
                        try
                        {
                            dataBase.Open(null, false, false);

                            DataTable baseDir = dataBase.GetDirSchema(SyncConst.PostponedRec.TableName);
                            if (baseDir.Columns.Count != dirToAdd.Columns.Count)
                            {
                                throw new MPDbException(CultureStrings.PostponedSchemaMismatch);
                            }

                            // Read before the transaction begins, on the connection opened above.
                            // If the stored maximum is 41, every inserted row gets 42. If there is
                            // no entry, they get 1.
                            int newUpdateNum = GetNextUpdateNum(SyncConst.PostponedRec.TableName);

                            dataBase.BeginTransaction();
                            inTransaction = true;

                            foreach (DataRow foreignRow in dirToAdd.Rows)
                            {
                                DataRow row = baseDir.NewRow();
                                foreach (DataColumn col in baseDir.Columns)
                                {
                                    // The column name is upper-cased before comparison, so the
                                    // match depends on SyncConst.UpdateNumField being upper case.
                                    // The number is stored as a string and converted by the row to
                                    // the column's type.
                                    if (col.ColumnName.ToUpper() == SyncConst.UpdateNumField)
                                    {
                                        row[col] = newUpdateNum.ToString();
                                    }
                                    else
                                    {
                                        row[col] = foreignRow[col.ColumnName];
                                    }
                                }
                                baseDir.Rows.Add(row);
                            }

                            // The directory entry is changed after BeginTransaction and before the
                            // rows are written, and the commit below follows both steps.
                            SetUpdateNumForDataSyncDirs(SyncConst.PostponedRec.TableName, newUpdateNum);
                            dataBase.UpdateDir(baseDir);
                            dataBase.EndTransaction(true);
                        }
                        catch (Exception)
                        {
                            // Any failure after the transaction begins rolls it back, and the
                            // exception is rethrown to the outer handler for logging. A failure
                            // before the transaction begins is only rethrown.
                            if (inTransaction)
                                dataBase.EndTransaction(false);
                            throw;
                        }
                    }
                    finally
                    {
                        dataBase.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex.Message, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.DataSync.ERR_GET_POSTPONED_RECEIPT));
                NotifyService.AddMessage(ex);
                throw;
            }
        }


        /// <summary>
        /// Every public method except IsRunning calls this first. It throws MPOnlineException when
        /// the service flag is false.
        /// </summary>
        void CheckStarted()
        {
            if (!IsRunning())
            {
                throw new MPOnlineException(CultureStrings.OnlineServiceNotRunning);
            }
        }

        /// <summary>
        /// Returns one more than the highest update number stored for dirName. The name is embedded
        /// as a SQL literal with single quotes doubled, and null is treated as empty. The mediator
        /// must already be open; in the shown code only AddReceiptSetUpdateNum calls this, after
        /// Open.
        /// </summary>
        int GetNextUpdateNum(string dirName)
        {
            string queryStr = string.Format(
                    "select max({1}) from {0} where {2}='{3}'",
                    SyncConst.DataSyncDirs.TableName,
                    SyncConst.DataSyncDirs.UpdateNum,
                    SyncConst.DataSyncDirs.DirName,
                    (dirName ?? string.Empty).Replace("'", "''"));

            // The caller already holds this lock. Monitor locks are re-entrant for the same
            // thread, so this does not block.
            lock (dataBase)
            {
                IMPDbCommandExecuter db = (IMPDbCommandExecuter)dataBase;
                object maxUpdateNum = db.GetScalar(queryStr);
                // MAX over no matching rows yields NULL, which arrives as DBNull, so numbering
                // starts at 1.
                if (maxUpdateNum is DBNull)
                {
                    return 1;
                }
                else
                {
                    return Convert.ToInt32(maxUpdateNum) + 1;
                }
            }
        }

        /// <summary>
        /// Writes updateNum into the UpdateNum column of the sync directory rows whose DirName
        /// equals dirName. The filter is built as text, with quotes doubled and null treated as
        /// empty.
        /// </summary>
        void SetUpdateNumForDataSyncDirs(string dirName, int updateNum)
        {
            string filter = string.Format("{0}='{1}'", SyncConst.DataSyncDirs.DirName, (dirName ?? string.Empty).Replace("'", "''"));

            Hashtable hashVals = new Hashtable();
            // The hashtable maps column name to new value. The number is passed as a string, as in
            // AddReceiptSetUpdateNum.
            hashVals[SyncConst.DataSyncDirs.UpdateNum] = updateNum.ToString();

            lock (dataBase)
            {
                dataBase.ModifyDir(
                    SyncConst.DataSyncDirs.TableName,
                    hashVals,
                    filter);
            }
        }
    }
}
