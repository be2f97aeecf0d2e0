/*
 * Purges old synchronization data in three passes that Execute runs in order: windowed deletes on
 * the account-document sync table, then deletion of account documents with update number 1 that no
 * open local account still uses, then deletion of closed local accounts that no longer have linked
 * documents. Each pass builds its parameterized SQL once from the request getters and then rebinds
 * the parameter values for each row or window. All passes share the termination handler through
 * CheckClearTerminated, which ends the whole run by throwing. Every delete is logged with its
 * table name, condition and duration, and the first two are parsed back out of the query text.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using Log = QuaneRen.Globals.Log;

	#region Internal class TableCleaner
	/// <summary>
	/// The only state is the termination handler, and each Execute call builds its queries again,
	/// so the instance carries nothing from one run to the next.
	/// </summary>
	internal sealed class TableCleaner 
	{
        /// <summary>
        /// Row-count threshold: ClearDir deletes in one statement when no more than this many rows
        /// match, and it halves the time window after a single window deletes more than this.
        /// </summary>
        private const int MAXBoundWidth = 120000;
        /// <summary>
        /// Parameter names for the inclusive lower and upper time bounds; the windowed queries use
        /// them in their text and ClearDir sets values by these names.
        /// </summary>
        private const string PRM_TIME_LOW = "TIME_LOW";
        private const string PRM_TIME_HIGH = "TIME_HIGH";
        /// <summary>
        /// Keywords that GetDirName and GetCondition look for in the uppercased query text when
        /// they cut out the table name and the WHERE clause for logging; only the length of
        /// DeleteSTR is used.
        /// </summary>
        private const string FromSTR = "FROM";
        private const string WhereSTR = "WHERE";
        private const string DeleteSTR = "DELETE ";

        #region Fields

        /// <summary>
        /// Polled before each row or window; when it returns true, the run is aborted through
        /// AbortException.
        /// </summary>
        private CheckTerminatedHandler checkTerminatedHandler;

        /// <summary>
        /// Value written to the update-number column of a closed local account that still has
        /// linked documents. GetOldLocalAccountQuery selects only accounts whose update number is
        /// above this value, so marked accounts drop out of the loop until
        /// ResetUpdateNumForClosedLocalAccountQuery sets them back to 0.
        /// </summary>
        private const int SuspendDeleteCode = -1;
        /// <summary>
        /// Packet size that is passed to GetDir for the document and account batches.
        /// </summary>
        private const int PacketSize = 20000;
		#endregion Private fields

		#region Public methods

		/// <summary>
		/// CheckClearTerminated invokes the handler with no null check, so a null handler makes the
		/// first check throw NullReferenceException.
		/// </summary>
		public TableCleaner(CheckTerminatedHandler checkTerminatedHandler)
		{
			this.checkTerminatedHandler = checkTerminatedHandler;
		}

		/// <summary>
		/// All three passes use the same cut-off in log date format. ClearDoc runs before
		/// ClearLocalAccounts, so an account whose documents ClearDoc removed can be deleted in
		/// this run instead of being marked. An AbortException from any pass propagates and skips
		/// the passes that follow it.
		/// </summary>
		public void Execute(IMPDataBase dataBase, DateTime actualTime)
		{
            ClearDir(
               dataBase,
               DateTimeHelper.ToLogDate(actualTime),
               SyncConst.AccountDoc.SyncTableName,
               SyncConst.AccountDoc.AccountDocTime,
               1001L
            );
			ClearDoc(dataBase, DateTimeHelper.ToLogDate(actualTime));
            ClearLocalAccounts(dataBase, DateTimeHelper.ToLogDate(actualTime));
		}


        #endregion
        #region private helpers
        /// <summary>
        /// Walks account documents with update number 1 backwards in time from the cut-off, one
        /// packet at a time. Each document is deleted unless HasOpenedLocalAccount finds one of its
        /// transactions on an open local account. The time parameter then moves to the last row
        /// read, so the next packet continues from there, and documents that were kept are read
        /// again.
        /// </summary>
        private void ClearDoc(IMPDataBase dataBase, string actualTime)
        {
            IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;
            DateTime actualDateTime = DateTimeHelper.LogToDate(actualTime);
            PrepQuery hasOpenedLocalAccountQuery = HasOpenedLocalAccount();
            PrepQuery delQuery = DeleteDocByPK();
            PrepQuery getSentDocPKQuery = GetSentAccountDocByDate();

            // Last kept document of the previous packet; when a packet ends on the same kept
            // document again, nothing has moved and the loop stops.
            Nullable<long> previousDocID1 = null;
            Nullable<long> previousDocID2 = null;
            while (true)
            {
                Log.Write(String.Format(CultureStrings.DirRangeProcess, SyncConst.AccountDoc.TableName), Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                // On the first pass this is the cut-off. After that it is the time of the oldest
                // row in the previous packet, because rows come newest first; the <= filter reads
                // rows at exactly that time again.
                getSentDocPKQuery.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue = DateTimeHelper.ToLogDate(actualDateTime);
                DataTable dt = dataBase.GetDir(getSentDocPKQuery, PacketSize);
                // An empty packet means no matching documents remain at or before the current
                // time.
                if (dt.Rows.Count == 0)
                {
                    Log.Write(CultureStrings.DirToDelEmpty, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                    break;
                }
                int deleteCount = 0;
                DateTime startTime = DateTime.Now;
                Log.Write(String.Format(CultureStrings.DirCleaningStarted, SyncConst.AccountDoc.TableName), Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                Nullable<long> lastSelectedDocID1 = null;
                Nullable<long> lastSelectedDocID2 = null;
                foreach (DataRow row in dt.Rows)
                {
                    // Checked per row, so a long packet can be stopped partway through.
                    CheckClearTerminated();
                    long docID1 = Convert.ToInt64(row[SyncConst.AccountTrans.AccountDocID1]);
                    long docID2 = Convert.ToInt64(row[SyncConst.AccountTrans.AccountDocID2]);
                    hasOpenedLocalAccountQuery.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = docID1;
                    hasOpenedLocalAccountQuery.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = docID2;
                    // Updated for every row read, kept or deleted, so after the loop it holds the
                    // oldest time in the packet.
                    actualDateTime = DateTimeHelper.LogToDate((string)row[SyncConst.AccountDoc.AccountDocTime]);
                    object fSent = executer.GetScalar(hasOpenedLocalAccountQuery);
                    // A value that is neither null nor DBNull means the document has a transaction
                    // on an account with IsLocal 1 and IsClosed 0, so the document is kept.
                    if (fSent != null && !(fSent is DBNull))
                    {
                        lastSelectedDocID1 = docID1;
                        lastSelectedDocID2 = docID2;
                        continue;
                    }
                    delQuery.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
                    delQuery.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;
                    executer.ExecuteNonQuery(delQuery);
                    deleteCount++;
                }

                TimeSpan deleteTime = DateTime.Now - startTime;
                Log.Write(String.Format(CultureStrings.DirCleaningFinished, SyncConst.AccountDoc.TableName,
                    deleteTime.Hours, deleteTime.Minutes, deleteTime.Seconds, deleteCount), Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                // Example: a packet ends on kept document (5,7); if the next packet, which starts
                // again at that document's time, also ends with (5,7) kept, the loop stops. A
                // packet with no kept documents leaves these values null and never stops the loop
                // here; only an empty packet does.
                if (lastSelectedDocID1 != null && lastSelectedDocID2 != null &&
                    lastSelectedDocID1 == previousDocID1 && lastSelectedDocID2 == previousDocID2)
                    break;
                previousDocID1 = lastSelectedDocID1;
                previousDocID2 = lastSelectedDocID2;
            }
        }


        /// <summary>
        /// Deletes rows of dirName whose update number equals updateNum and whose timeColumnName
        /// value is at or before actualTime. A small set goes in one statement. A large set is
        /// deleted in inclusive windows that walk backwards from the cut-off, and the width of each
        /// window depends on how many rows the previous one removed.
        /// </summary>
        private void ClearDir(IMPDataBase dataBase, string actualTime, string dirName, string timeColumnName, long updateNum)
        {
            // Starting window width; after each windowed delete it is doubled, halved or left as
            // it is.
            TimeSpan bound = TimeSpan.FromMinutes(30);
            IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;

            Log.Write(String.Format(CultureStrings.DirRangeProcess, dirName),
                    Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));

            DateTime highBound = DateTimeHelper.LogToDate(actualTime);
            // Example: a cut-off of 12:00 gives a first window from 11:30 to 12:00.
            DateTime lowBound = new DateTime(highBound.Ticks - bound.Ticks);

            PrepQuery delQueryByBounds = DeleteByBoundsQuery(dirName, timeColumnName);
            PrepQuery countQueryByBounds = GetRecordsCountQuery(dirName, timeColumnName);
            PrepQuery getHighBoundQuery = GetHighBoundQuery(dirName, timeColumnName);
            PrepQuery delQueryFast = FastDeleteQuery(dirName, timeColumnName);

            countQueryByBounds.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
            countQueryByBounds.Parameters.SetValue(SyncConst.UpdateNumField, updateNum);
            // Counts every matching row up to the cut-off, not just the first window; the loop
            // measures its progress against this total.
            int recordsCount = Convert.ToInt32(executer.GetScalar(countQueryByBounds));

            if (recordsCount == 0)
            {
                Log.Write(CultureStrings.DirToDelEmpty, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                return;
            }

            // With up to MAXBoundWidth rows, for example 90,000, a single FastDeleteQuery removes
            // them all without windows.
            if (recordsCount <= MAXBoundWidth)
            {
                delQueryFast.Parameters.SetValue(SyncConst.UpdateNumField, updateNum);
                delQueryFast.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
                ClearDir(dataBase, delQueryFast);
                return;
            }

            int totalDeleted = 0;
            while (true)
            {
                int deleted = 0;
                CheckClearTerminated();
                delQueryByBounds.Parameters.SetValue(SyncConst.UpdateNumField, updateNum);
                delQueryByBounds.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
                delQueryByBounds.Parameters.SetValue(PRM_TIME_LOW, DateTimeHelper.ToLogDate(lowBound));
                //здесь без проверки, потому что будет неизвестно, сколько записей реально будет обработано (включая род. записи)
                deleted = ClearDir(dataBase, delQueryByBounds);
                totalDeleted += deleted;
                // Example: with 300,000 rows counted and 200,000 deleted so far, 100,000 remain,
                // which is within MAXBoundWidth, so one fast delete removes the rest and the loop
                // ends.
                if ((recordsCount - totalDeleted) <= MAXBoundWidth)
                {
                    delQueryFast.Parameters.SetValue(SyncConst.UpdateNumField, updateNum);
                    delQueryFast.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
                    deleted = ClearDir(dataBase, delQueryFast);
                    break;
                }

                // An empty window moves the upper bound to the newest matching time at or before
                // it, which skips the gap; if no such time exists, nothing is left and the loop
                // stops.
                if (deleted == 0)
                {
                    Log.Write(String.Format(CultureStrings.DirRangeProcess, dirName),
                            Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
                    getHighBoundQuery.Parameters.SetValue(SyncConst.UpdateNumField, updateNum);
                    getHighBoundQuery.Parameters.SetValue(PRM_TIME_HIGH, DateTimeHelper.ToLogDate(highBound));
                    object result = executer.GetScalar(getHighBoundQuery);
                    if (result == null || result is DBNull)
                        break;
                    highBound = DateTimeHelper.LogToDate(Convert.ToString(result));
                }
                else
                {
                    // After a non-empty window the next window ends where this one began; the
                    // bounds are inclusive, so a row at exactly lowBound is already gone.
                    highBound = lowBound;
                }
                // Width follows the number of rows removed: 60,000 or fewer doubles it, more than
                // MAXBoundWidth halves it, and anything in between leaves it unchanged. Example: a
                // 30-minute window that deletes 10,000 rows grows to 60 minutes, and one that
                // deletes 150,000 shrinks to 15 minutes.
                if (deleted <= 60000)//увеличили кол-во выборки, потом следуют перебор по большему кол-ву
                    bound = new TimeSpan(bound.Ticks * 2);
                if (deleted > MAXBoundWidth)
                    bound = new TimeSpan(bound.Ticks / 2);
                // Computed from highBound after it may have moved, so after an empty window the
                // new window ends at the newest remaining row.
                lowBound = new DateTime(highBound.Ticks - bound.Ticks);
            }
        }

        /// <summary>
        /// Runs one delete and returns the affected-row count from ExecuteNonQuery. The table name
        /// and condition for the log are parsed first, so a query that GetDirName cannot parse
        /// throws FormatException before anything is deleted.
        /// </summary>
        private static int ClearDir(IMPDataBase dataBase, PrepQuery delQuery)
        {
            string dirName = GetDirName(delQuery);
            string condition = GetCondition(delQuery);

            IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;
            Log.Write(String.Format(CultureStrings.DirCleaningStartedCondition, dirName, condition),
                Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
            DateTime startTime = DateTime.Now;
            int res = executer.ExecuteNonQuery(delQuery);
            TimeSpan deleteTime = DateTime.Now - startTime;
            Log.Write(String.Format(CultureStrings.DirCleaningFinished, dirName,
                deleteTime.Hours, deleteTime.Minutes, deleteTime.Seconds, res),
                Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
            return res;
        }

        /// <summary>
        /// Deletes closed local accounts with sync flag 0 and a close time before the cut-off, one
        /// packet at a time. An account that still has a document linked through its transactions
        /// is not deleted but marked with SuspendDeleteCode, which removes it from the next packet.
        /// Every row is either deleted or marked, and the loop ends when the query returns no rows.
        /// </summary>
        private void ClearLocalAccounts(IMPDataBase dataBase, string actualTime)
        {
            IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;
            int packetSize = PacketSize;
            PrepQuery resetUpdNumQuery = ResetUpdateNumForClosedLocalAccountQuery();
            PrepQuery setAccountSuspendDeleteCode = SetAccountSuspendDeleteCodeQuery();
            PrepQuery deleteAccountByIDQuery = DeleteAccountByIDQuery();
            PrepQuery getAccountDocUNToCheckQuery = GetAccountDocUNToCheckQuery();
            PrepQuery getOldLocalAccountQuery = GetOldLocalAccountQuery();
            // Set once to the cut-off and never moved, because processed rows leave the result by
            // being deleted or marked.
            getOldLocalAccountQuery.Parameters[SyncConst.Account.CloseTime].ParamValue = actualTime;

            Log.Write(String.Format(CultureStrings.LocalAccountClearPrepareStarted, SyncConst.Account.TableName),
                Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
            // Clears the marks left by the previous run first, so those accounts are checked
            // again; without this step they would stay excluded from GetOldLocalAccountQuery.
            executer.ExecuteNonQuery(resetUpdNumQuery);
            Log.Write(String.Format(CultureStrings.LocalAccountClearPrepareFinished, SyncConst.Account.TableName),
                Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
            Log.Write(String.Format(CultureStrings.LocalAccountClearStarted, SyncConst.Account.TableName),
                Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));

            DateTime startTime = DateTime.Now;
            int deleteCount = 0;
            while (true)
            {
                DataTable dt = dataBase.GetDir(getOldLocalAccountQuery, packetSize);
                if (dt.Rows.Count == 0)
                    break;
                foreach (DataRow row in dt.Rows)
                {
                    CheckClearTerminated();
                    getAccountDocUNToCheckQuery.Parameters[SyncConst.AccountTrans.AccountID1].ParamValue = row[SyncConst.Account.AccountID1];
                    getAccountDocUNToCheckQuery.Parameters[SyncConst.AccountTrans.AccountID2].ParamValue = row[SyncConst.Account.AccountID2];
                    // Any row here means some account document is still joined to this account's
                    // transactions, whatever that document's update number is.
                    if (dataBase.GetDir(getAccountDocUNToCheckQuery, false).Rows.Count > 0)
                    {
                        setAccountSuspendDeleteCode.Parameters[SyncConst.Account.AccountID1].ParamValue = row[SyncConst.Account.AccountID1];
                        setAccountSuspendDeleteCode.Parameters[SyncConst.Account.AccountID2].ParamValue = row[SyncConst.Account.AccountID2];

                        //здесь для того, чтобы обезопасить репликацию документов(чтобы получить все документы необх. платежа)
                        executer.ExecuteNonQuery(setAccountSuspendDeleteCode);
                        continue;
                    }
                    deleteAccountByIDQuery.Parameters[SyncConst.Account.AccountID1].ParamValue = row[SyncConst.Account.AccountID1];
                    deleteAccountByIDQuery.Parameters[SyncConst.Account.AccountID2].ParamValue = row[SyncConst.Account.AccountID2];
                    // Adds the affected-row count, so the logged total counts rows deleted, not
                    // accounts examined.
                    deleteCount += executer.ExecuteNonQuery(deleteAccountByIDQuery);
                }

            }
            TimeSpan deleteTime = DateTime.Now - startTime;
            Log.Write(String.Format(CultureStrings.LocalAccountClearFinished, 
                deleteCount, deleteTime.Hours, deleteTime.Minutes, deleteTime.Seconds),
                    Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(MsgCommon));
        }
        #endregion

        #region Private static methods
        /// <summary>
        /// Takes the text between FROM and WHERE in the uppercased query, drops the character just
        /// before WHERE, and trims the result. Example: "DELETE FROM T WHERE X=1" has FROM at 7 and
        /// WHERE at 14, so the substring starts at 11 with length 2 and trims to "T". A FROM found
        /// before index 7, or a WHERE that is missing or comes before FROM, throws FormatException.
        /// </summary>
        private static string GetDirName(PrepQuery query)
        {
            string result = "";
            string text = query.QueryText.ToUpper();
            int fromIndex = text.IndexOf(FromSTR);
            if (fromIndex < DeleteSTR.Length)
                throw new FormatException(String.Format(CultureStrings.BadSQLQuery, text));
            int tableIndex = fromIndex + FromSTR.Length;
            int whereIndex = text.IndexOf(WhereSTR);
            if (whereIndex < fromIndex && fromIndex > 0)
                throw new FormatException(String.Format(CultureStrings.BadSQLQuery, text));
            int tableLength = whereIndex - tableIndex - 1;
            if (whereIndex < 0)
                result = text.Substring(tableIndex);
            else
                result = text.Substring(tableIndex, tableLength);
            return result.Trim();
        }

        private static string GetCondition(PrepQuery query)
        {
            string result = "";
            string text = query.QueryText.ToUpper().Replace(QueryParam.ParamsPref, '@');
            int whereIndex = text.IndexOf(WhereSTR);
            if (whereIndex < 0)
                return "";
            // Skips the keyword and the single space after it.
            whereIndex = whereIndex + WhereSTR.Length + 1;
            result = text.Substring(whereIndex);
            for (int i = 0; i < query.Parameters.Count; i++)
            {
                if (i == 0)
                    result += " " + CultureStrings.Parameters;
                QueryParam param = query.Parameters[i];
                result += "@" + param.ParamName + "=" + param.ParamValue;
                if (i < query.Parameters.Count - 1)
                    result += "; ";
            }
            return result.Trim();
        }

        #endregion
        #region Request getters

        /// <summary>
        /// In these builders placeholder {0} is QueryParam.ParamsPref, so {0}{3} becomes a
        /// parameter named after its column. This query yields 1 when the document has a
        /// transaction on an account with IsLocal 1 and IsClosed 0, joined on both account ID
        /// parts; ClearDoc deletes the document only when the scalar is null or DBNull.
        /// </summary>
        private static PrepQuery HasOpenedLocalAccount()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
               "select distinct 1 from {1}, {2} where {3}={0}{3} and {4}={0}{4} " +
                   "and {1}.{5}={2}.{7} and {1}.{6}={2}.{8} " +
                   "and {9}={10} and {11}=0",
               QueryParam.ParamsPref,
               SyncConst.AccountTrans.TableName,
               SyncConst.Account.TableName,
               SyncConst.AccountTrans.AccountDocID1,
               SyncConst.AccountTrans.AccountDocID2,
               SyncConst.AccountTrans.AccountID1,
               SyncConst.AccountTrans.AccountID2,
               SyncConst.Account.AccountID1,
               SyncConst.Account.AccountID2,
               SyncConst.Account.IsLocal, 1,
               SyncConst.Account.IsClosed
             );

            parameters.Add(new QueryParam(SyncConst.AccountTrans.TableName, SyncConst.AccountTrans.AccountDocID1, SyncConst.AccountTrans.AccountDocID1));
            parameters.Add(new QueryParam(SyncConst.AccountTrans.TableName, SyncConst.AccountTrans.AccountDocID2, SyncConst.AccountTrans.AccountDocID2));

            return new PrepQuery(queryText, parameters);
        }

        /// <summary>
        /// Deletes one document by its two-part key; ClearDoc rebinds both parts for each row.
        /// </summary>
        private static PrepQuery DeleteDocByPK()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "delete from {1} where {2}={0}{2} and {3}={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.AccountDoc.TableName,
                SyncConst.AccountDoc.AccountDocID1,
                SyncConst.AccountDoc.AccountDocID2
            );

            parameters.Add(new QueryParam(SyncConst.AccountDoc.TableName, SyncConst.AccountDoc.AccountDocID1, SyncConst.AccountDoc.AccountDocID1));
            parameters.Add(new QueryParam(SyncConst.AccountDoc.TableName, SyncConst.AccountDoc.AccountDocID2, SyncConst.AccountDoc.AccountDocID2));

            return new PrepQuery(queryText, parameters);
        }

        /// <summary>
        /// Documents with update number 1 at or before the time parameter, newest first, so the
        /// last row of a packet is the oldest one ClearDoc has seen.
        /// </summary>
        private static PrepQuery GetSentAccountDocByDate()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "select {2}, {3}, {4} from {1} where {4}<={0}{4} and {5}=1 order by {4} desc",
                QueryParam.ParamsPref,
                SyncConst.AccountDoc.TableName,
                SyncConst.AccountDoc.AccountDocID1,
                SyncConst.AccountDoc.AccountDocID2,
                SyncConst.AccountDoc.AccountDocTime,
                SyncConst.UpdateNumField
            );

            parameters.Add(new QueryParam(SyncConst.AccountDoc.TableName, SyncConst.AccountDoc.AccountDocTime, SyncConst.AccountDoc.AccountDocTime));
            return new PrepQuery(queryText, parameters);
        }

        /// <summary>
        /// Both bounds are inclusive, so a row exactly on a bound shared by two adjacent windows
        /// matches both; the window that runs first deletes it.
        /// </summary>
        private static PrepQuery DeleteByBoundsQuery(string tableName, string timeColumnName)
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "delete from {1} where {2}>={0}{3} and {2}<={0}{4} and {5}={0}{5}",
                QueryParam.ParamsPref,
                tableName,
                timeColumnName,
                PRM_TIME_LOW,
                PRM_TIME_HIGH,
                SyncConst.UpdateNumField
             );

            parameters.Add(new QueryParam(tableName, timeColumnName, PRM_TIME_HIGH));
            parameters.Add(new QueryParam(tableName, timeColumnName, PRM_TIME_LOW));
            parameters.Add(new QueryParam(tableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            return new PrepQuery(queryText, parameters);
        }

        /// <summary>
        /// Newest matching time at or before the upper bound; ClearDir turns the result back into a
        /// date through Convert.ToString and LogToDate.
        /// </summary>
        private static PrepQuery GetHighBoundQuery(string tableName, string timeColumnName)
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "select max({2}) from {1} where {3}={0}{3} and {2}<={0}{4}",
                QueryParam.ParamsPref,
                tableName,
                timeColumnName,
                SyncConst.UpdateNumField,
                PRM_TIME_HIGH
             );

            parameters.Add(new QueryParam(tableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            parameters.Add(new QueryParam(tableName, timeColumnName, PRM_TIME_HIGH));
            return new PrepQuery(queryText, parameters);
        }

        /// <summary>
        /// Uses the same filter as FastDeleteQuery, so a fast delete removes the rows counted here
        /// plus any that match by the time it runs.
        /// </summary>
        private static PrepQuery GetRecordsCountQuery(string tableName, string timeColumnName)
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "select count(*) from {1} where {3}={0}{3} and {2}<={0}{4}",
                QueryParam.ParamsPref,
                tableName,
                timeColumnName,
                SyncConst.UpdateNumField,
                PRM_TIME_HIGH
             );

            parameters.Add(new QueryParam(tableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            parameters.Add(new QueryParam(tableName, timeColumnName, PRM_TIME_HIGH));
            return new PrepQuery(queryText, parameters);
        }

        private static PrepQuery FastDeleteQuery(string tableName, string timeColumnName)
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "delete from {1} where {3}={0}{3} and {2}<={0}{4}",
                QueryParam.ParamsPref,
                tableName,
                timeColumnName,
                SyncConst.UpdateNumField,
                PRM_TIME_HIGH
             );

            parameters.Add(new QueryParam(tableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            parameters.Add(new QueryParam(tableName, timeColumnName, PRM_TIME_HIGH));
            return new PrepQuery(queryText, parameters);
        }

        #region Requests for ClearLocalAccounts method

        /// <summary>
        /// Resets the update number to 0 on local accounts marked with SuspendDeleteCode; the code
        /// is written into the text as a literal, so the query has no parameters.
        /// </summary>
        private static PrepQuery ResetUpdateNumForClosedLocalAccountQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "update {1} set {2}=0 where {2}={4} and {3}=1",
                QueryParam.ParamsPref,
                SyncConst.Account.TableName,
                SyncConst.UpdateNumField,
                SyncConst.Account.IsLocal,
                SuspendDeleteCode
            );
            return new PrepQuery(queryText, parameters);
        }

        /// <summary>
        /// Selects accounts with sync flag 0, IsLocal 1, IsClosed 1, an update number above
        /// SuspendDeleteCode and a close time before the parameter; the strict &lt; leaves out
        /// accounts closed exactly at the cut-off.
        /// </summary>
        private static PrepQuery GetOldLocalAccountQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();

            string queryText = String.Format(
                "select {2}, {3} from {1} where {4}=0 and {5}=1 and {6}=1 and {7}>{9} and {8}<{0}{8}",
                QueryParam.ParamsPref,
                SyncConst.Account.TableName,
                SyncConst.Account.AccountID1,
                SyncConst.Account.AccountID2,
                SyncConst.Account.SyncStatusFlag,
                SyncConst.Account.IsLocal,
                SyncConst.Account.IsClosed,
                SyncConst.UpdateNumField,
                SyncConst.Account.CloseTime,
                SuspendDeleteCode
             );
            parameters.Add(new QueryParam(SyncConst.Account.TableName, SyncConst.Account.CloseTime, SyncConst.Account.CloseTime));
            return new PrepQuery(queryText, parameters);
        }

        /// <summary>
        /// Lists the distinct update numbers of documents that have a transaction on the given
        /// account, joined on both document ID parts; ClearLocalAccounts only checks whether any
        /// row comes back.
        /// </summary>
        private static PrepQuery GetAccountDocUNToCheckQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                    "select distinct {1}.{3} from {1},{2} where {2}.{4}={0}{4} and {2}.{5}={0}{5} " +
                     "and {1}.{6}={2}.{7} and {1}.{8}={2}.{9}",
                    QueryParam.ParamsPref,
                    SyncConst.AccountDoc.TableName,
                    SyncConst.AccountTrans.TableName,
                    SyncConst.UpdateNumField,
                    SyncConst.AccountTrans.AccountID1,
                    SyncConst.AccountTrans.AccountID2,
                    SyncConst.AccountDoc.AccountDocID1,
                    SyncConst.AccountTrans.AccountDocID1,
                    SyncConst.AccountDoc.AccountDocID2,
                    SyncConst.AccountTrans.AccountDocID2
              );
            parameters.Add(new QueryParam(SyncConst.AccountTrans.TableName, SyncConst.AccountTrans.AccountID1, SyncConst.AccountTrans.AccountID1));
            parameters.Add(new QueryParam(SyncConst.AccountTrans.TableName, SyncConst.AccountTrans.AccountID2, SyncConst.AccountTrans.AccountID2));
            return new PrepQuery(queryText, parameters);
        }

        private static PrepQuery DeleteAccountByIDQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                "delete from {1} where {2}={0}{2} and {3}={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.Account.TableName,
                SyncConst.Account.AccountID1,
                SyncConst.Account.AccountID2
              );
            parameters.Add(new QueryParam(SyncConst.Account.TableName, SyncConst.Account.AccountID1, SyncConst.Account.AccountID1));
            parameters.Add(new QueryParam(SyncConst.Account.TableName, SyncConst.Account.AccountID2, SyncConst.Account.AccountID2));
            return new PrepQuery(queryText, parameters);
        }


        /// <summary>
        /// Marks one account with SuspendDeleteCode, so GetOldLocalAccountQuery skips it until the
        /// next reset.
        /// </summary>
        private static PrepQuery SetAccountSuspendDeleteCodeQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            string queryText = String.Format(
                   "update {1} set {4}={5} where {2}={0}{2} and {3}={0}{3}",
                    QueryParam.ParamsPref,
                    SyncConst.Account.TableName,
                    SyncConst.Account.AccountID1,
                    SyncConst.Account.AccountID2,
                    SyncConst.UpdateNumField,
                    SuspendDeleteCode
                );
            parameters.Add(new QueryParam(SyncConst.Account.TableName, SyncConst.Account.AccountID1, SyncConst.Account.AccountID1));
            parameters.Add(new QueryParam(SyncConst.Account.TableName, SyncConst.Account.AccountID2, SyncConst.Account.AccountID2));
            return new PrepQuery(queryText, parameters);
        }


        #endregion
        #endregion
		#region Error code properties
		private static int ErrCommon { get { return 147001; } }
		/// <summary>
		/// Log codes passed to MPLogInfoHolder.GetLogInfo: MsgCommon tags the information entries
		/// and WrnCommon tags the abort warning.
		/// </summary>
		private static int WrnCommon { get { return 149000; } }
		private static int MsgCommon { get { return 146000; } }
		#endregion Error code properties

		#region Private methods
        /// <summary>
        /// Logs a warning and throws AbortException when the handler reports termination. No caller
        /// here catches it, so it ends the current pass and Execute. It runs before each row or
        /// window, never inside a single delete statement.
        /// </summary>
        private void CheckClearTerminated()
        {
            if (checkTerminatedHandler())
            {
                string message = CultureStrings.CleaningAborted;
                Log.Write(message, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(WrnCommon));
                throw new AbortException(message);
            }
        }
		#endregion Private methods

	}
	#endregion Internal class TableCleaner

}
