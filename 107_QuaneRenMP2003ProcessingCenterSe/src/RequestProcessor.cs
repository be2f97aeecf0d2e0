/*
 * Reads pending account requests in batches from a sync table, loads the key/value items for each
 * request, and runs the matching account operation through AccountService. Process drives the
 * loop. It clears partial marks, then fetches batches of up to packetSize header rows and passes
 * each row to ProcessRequest, stopping when a batch comes back short or empty. ProcessRequest
 * checks the item count, dispatches on the request type and deletes the header row on success. On
 * a count mismatch or a ProcessingException it leaves the row in place and stamps it with -1 or -2
 * instead. The three prepared queries are shared fields whose parameters are refilled for each
 * request, so requests are handled one at a time.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Класс для получения данных из PCRequestSync и обработки этих данных.
    /// </summary>
    internal sealed class RequestProcessor : IntegrationServiceBase
    {
        /// <summary>
        /// Cast to IMPDbCommandExecuter wherever a non-query command runs, so the object passed in
        /// must implement both interfaces or the cast throws InvalidCastException.
        /// </summary>
        private IMPDataBase dataBase;
        /// <summary>
        /// Maximum number of header rows per batch. It is also the threshold for the last batch: a
        /// batch with fewer rows ends the loop.
        /// </summary>
        private int packetSize;

        /// <summary>
        /// Built once and reused for every request. FillSelectPCRequestItemsSyncQuery overwrites
        /// its area, system and request parameters before each GetDir call.
        /// </summary>
        private PrepQuery selectPCRequestItemsSyncQuery = RequestQueryBuilder.SelectPCRequestItemsSyncQuery();
        /// <summary>
        /// Shared by the item-count check in ProcessRequest (value -1) and by SaveTransLog (value
        /// -2). Each fill replaces all four parameters, so the last fill before execution decides
        /// what is written.
        /// </summary>
        private PrepQuery setPCRequestSyncUpdateNumByIDQuery = RequestQueryBuilder.SetPCRequestSyncUpdateNumByIDQuery();
        /// <summary>
        /// Executed only after a request's handler returns without throwing, and removes that
        /// request's header row.
        /// </summary>
        private PrepQuery deletePCRequestSyncByIDQuery = RequestQueryBuilder.DeletePCRequestSyncByIDQuery();

        /// <summary>
        /// The two handlers go to the base class; dataBase and packetSize are only stored here and
        /// used later by Process and the helpers.
        /// </summary>
        public RequestProcessor(IMPDataBase dataBase, Int32 packetSize, CheckTerminatedHandler checkTerminatedHandler, EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler)
            : base(checkTerminatedHandler, sendInfoEventHandler)
        {
            this.dataBase = dataBase;
            this.packetSize = packetSize;
        }

        /// <summary>
        /// Выполняет обработку данных.
        /// </summary>
        public override void Process()
        {
            try
            {
                bool processAllRequests = false;
                IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)dataBase;
                int packetNum = 0;
                DateTime startTime = DateTime.Now;

                SendInfo(CultureStrings.RequestProcessingStarted);

                // Runs once before the first batch so that marks left by an earlier partial pass
                // are cleared before any rows are read; what exactly it resets is defined by the
                // query itself.
                PrepQuery query = RequestQueryBuilder.ClearPartialPCRequestSyncMarkQuery();
                cmdExecuter.ExecuteNonQuery(query);

                while (!processAllRequests)
                {
                    // Checked once per batch, not per row, so a termination request is noticed
                    // only after the current batch finishes. Throwing AbortException skips the
                    // summary and reaches the rethrow at the end of Process.
                    if (IsTerminated)
                    {
                        throw new AbortException(CultureStrings.OperationAborted);
                    }

                    // Fetches at most packetSize header rows, with the query deciding which ones.
                    // Successful rows are deleted by ProcessRequest before the next fetch, so each
                    // pass works on what remains in the table.
                    DataTable requestsDir = dataBase.GetDir(RequestQueryBuilder.SelectPCRequestSyncQuery(), packetSize);
                    if (requestsDir.Rows.Count == 0)
                    {
                        break;
                    }

                    // packetNum is still 0 only on the first non-empty batch, so the start entry
                    // is written once, and not at all when the table is empty.
                    if (packetNum == 0)
                    {
                        Log.Write(CultureStrings.RequestProcessingStarted, Log.MessageType.Success, 
                            MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.RequestProcessingInfo));
                    }

                    // A short batch means no more rows are waiting. Example with packetSize 100
                    // and 250 rows: batches of 100, 100 and 50 arrive, and the 50-row batch sets
                    // the flag so the loop ends after it. With exactly 200 rows the third query
                    // returns 0 rows and the break above ends the loop instead.
                    if (requestsDir.Rows.Count < packetSize)
                    {
                        processAllRequests = true;
                    }

                    // ProcessRequest handles timeouts and ProcessingException itself, so one bad
                    // request does not stop the batch. Any other exception escapes to the catch at
                    // the end of Process and ends the whole pass.
                    foreach (DataRow rowRequest in requestsDir.Rows)
                    {
                        ProcessRequest(rowRequest);
                    }
                    // packetNum counts rows, not batches; in the 250-row example it reads 100,
                    // 200, then 250.
                    packetNum += requestsDir.Rows.Count;

                    SendInfo(String.Format(CultureStrings.RequestProcessing, packetNum));
                }

                // The elapsed time is reported through its Hours, Minutes and Seconds components.
                TimeSpan diff = DateTime.Now - startTime;
                string info = String.Format(CultureStrings.RequestProcessingFinished, packetNum, diff.Hours, diff.Minutes, diff.Seconds);
                // The log entry is skipped when nothing was processed, but SendInfo still reports
                // the zero result.
                if (packetNum > 0)
                {
                    Log.Write(info, Log.MessageType.Success, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.RequestProcessingInfo));
                }
                SendInfo(info);
            }
            catch (AbortException)
            {
                // Abort is rethrown so the caller sees the termination; every other exception is
                // logged and reported here and then swallowed.
                throw;
            }
            catch (Exception exc)
            {
                Log.Write(exc, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.RequestProcessingError));
                SendInfo(exc.Message);
            }
        }

        /// <summary>
        /// Обрабатывает запрос счета.
        /// </summary>
        /// <param name="rowRequest">Строка запроса.</param>
        private void ProcessRequest(DataRow rowRequest)
        {
            try
            {
                IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)dataBase;

                // The type is converted before the items are loaded. A value not handled by the
                // switch below reaches the default branch, which raises ProcessingException with
                // code 147049.
                RequestType type = TypeConverter.ToRequestType(Convert.ToInt32(rowRequest[SyncConst.RequestSync.RequestType]));
                int itemsCount = Convert.ToInt32(rowRequest[SyncConst.RequestSync.ItemsCount]);
                FillSelectPCRequestItemsSyncQuery(selectPCRequestItemsSyncQuery, rowRequest);
                DataTable requestItemsDir = dataBase.GetDir(selectPCRequestItemsSyncQuery, false);
                // The header declares how many items it has. If the loaded count differs, the
                // request is stamped with -1 and left in the table without running its handler or
                // being deleted, and nothing is written to the import log.
                if (itemsCount != requestItemsDir.Rows.Count)
                {
                    FillSetPCRequestSyncUpdateNumByIDQuery(setPCRequestSyncUpdateNumByIDQuery, rowRequest, -1);
                    cmdExecuter.ExecuteNonQuery(setPCRequestSyncUpdateNumByIDQuery);
                    return;
                }

                switch (type)
                {
                    case RequestType.BlockAccount:
                        ProcessBlockAccount(rowRequest, requestItemsDir);
                        break;
                    case RequestType.CloseAccount:
                        ProcessCloseAccount(rowRequest, requestItemsDir);
                        break;
                    case RequestType.OpenAccount:
                        ProcessOpenAccount(rowRequest, requestItemsDir);
                        break;
                    case RequestType.SetMaximumCredit:
                        ProcessSetMaxCredit(rowRequest, requestItemsDir);
                        break;
                    case RequestType.UnblockAccount:
                        ProcessUnblockAccount(rowRequest, requestItemsDir);
                        break;
                    default:
                        throw new ProcessingException(String.Format(CultureStrings.UnknownLocalRequestType, type), 147049);
                }
                // Deletion only follows a handler that returned normally; any exception from a
                // handler jumps past it and leaves the header row in place.
                FillDeletePCRequestSyncQuery(deletePCRequestSyncByIDQuery, rowRequest);
                cmdExecuter.ExecuteNonQuery(deletePCRequestSyncByIDQuery);
            }
            catch (TimeoutException exc)
            {
                // A timeout is only logged: the row is neither deleted nor stamped, so it stays as
                // it was.
                Log.Write(exc, Log.MessageType.Error, null);
            }
            catch (ProcessingException exc)
            {
                // Data and logic errors are logged and then recorded through SaveTransLog, which
                // stamps the row with -2 and writes the message and error code to the import log.
                Log.Write(exc, Log.MessageType.Error, null);
                SaveTransLog(rowRequest, exc.Message, exc.ErrorCode);
            }
        }

        /// <summary>
        /// Обрабатывает запрос на блокирование счета.
        /// </summary>
        /// <param name="rowRequest">Строка запроса.</param>
        /// <param name="requestItemsDir">Словарь ключей и значений запроса.</param>
        private void ProcessBlockAccount(DataRow rowRequest, DataTable requestItemsDir)
        {
            // The AccountID item must exist and yield a non-empty Guid; otherwise
            // ProcessingException is raised before the lock is attempted.
            Guid accountID = ParseAccountID(GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountID));
            AccountService.Instance.LockAccount(accountID);
        }

        /// <summary>
        /// Обрабатывает запрос на закрытие счета.
        /// </summary>
        /// <param name="rowRequest">Строка запроса.</param>
        /// <param name="requestItemsDir">Словарь ключей и значений запроса.</param>
        private void ProcessCloseAccount(DataRow rowRequest, DataTable requestItemsDir)
        {
            Guid accountID = ParseAccountID(GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountID));
            // The default of true applies when WithdrawFlag is absent. When present, "0" gives
            // false and any other integer gives true.
            Boolean throughDocs = true;
            if (HasAccountRequestValue(requestItemsDir, AccountRequestKey.WithdrawFlag))
            {
                throughDocs = ParseBool(GetAccountRequestValue(requestItemsDir, AccountRequestKey.WithdrawFlag), AccountRequestKey.WithdrawFlag);
            }
            AccountService.Instance.CloseAccount(accountID, throughDocs);
        }

        /// <summary>
        /// Обрабатывает запрос на создание счета.
        /// </summary>
        /// <param name="rowRequest">Строка запроса.</param>
        /// <param name="requestItemsDir">Словарь ключей и значений запроса.</param>
        private void ProcessOpenAccount(DataRow rowRequest, DataTable requestItemsDir)
        {
            // Document source, firm, agreement date and agreement number are required, and a
            // missing key or a non-integer value raises ProcessingException. The document source
            // is used only by the branch that adds a sum.
            string strValue = GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountDocSource);
            AccountDocSource docSource = TypeConverter.ToAccountDocSource(ParseInt(strValue, AccountRequestKey.AccountDocSource));

            strValue = GetAccountRequestValue(requestItemsDir, AccountRequestKey.FirmID);
            Int32 firmID = ParseInt(strValue, AccountRequestKey.FirmID);
            strValue = GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountAgrDate);
            Int32 date = ParseInt(strValue, AccountRequestKey.AccountAgrDate);
            strValue = GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountAgrNumb);
            Int32 numb = ParseInt(strValue, AccountRequestKey.AccountAgrNumb);
            // Description, reserve flag, credit and sum are optional and keep these defaults when
            // their keys are absent.
            String description = "";
            if (HasAccountRequestValue(requestItemsDir, AccountRequestKey.AccountDescription))
            {
                description = GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountDescription);
            }
            Boolean reserveFlag = false;
            if (HasAccountRequestValue(requestItemsDir, AccountRequestKey.ReserveFlag))
            {
                strValue = GetAccountRequestValue(requestItemsDir, AccountRequestKey.ReserveFlag);
                reserveFlag = ParseBool(strValue, AccountRequestKey.ReserveFlag);
            }

            Decimal? credit = null;
            if (HasAccountRequestValue(requestItemsDir, AccountRequestKey.AccountMaxCredit))
            {
                strValue = GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountMaxCredit);
                credit = ParseDecimal(strValue, AccountRequestKey.AccountMaxCredit);
            }
            Decimal? sum = null;
            if (HasAccountRequestValue(requestItemsDir, AccountRequestKey.AddSum))
            {
                strValue = GetAccountRequestValue(requestItemsDir, AccountRequestKey.AddSum);
                sum = ParseDecimal(strValue, AccountRequestKey.AddSum);
            }

            // A credit limit and a starting sum cannot both be given, so such a request is
            // rejected before any account is opened.
            if (credit.HasValue && sum.HasValue)
            {
                throw new ProcessingException(CultureStrings.RequestKeyInvalidCombination);
            }

            // Stays Guid.Empty in every branch and is passed as-is to AddDocument in the sum
            // branch.
            Guid accountID = Guid.Empty;
            // баланс и кредит указывают на АКРДТ
            if (credit.HasValue)
            {
                AccountService.Instance.OpenCreditAccount(firmID, date, numb, credit.Value, description, reserveFlag);
            }
            // баланс и кредит указывают на АКДБТ
            else if (!sum.HasValue || sum.Value == 0)
            {
                // Reached when no sum is given or it parses to zero, e.g. AddSum "0" or "0.00", so
                // a zero sum never produces an add-sum document.
                AccountService.Instance.OpenAccount(firmID, date, numb, description, reserveFlag);
            }
            // указывается сумма
            else
            {
                // For a nonzero sum, the open action and an add-sum document with a fresh Guid are
                // wrapped into one combined document and passed to ProcessDocument together.
                OpenAccountAction openAccountAction = new OpenAccountAction(firmID, date, numb, description, reserveFlag, true);
                AddDocument docAddSum = new AddDocument(docSource, Guid.NewGuid(), accountID, sum.Value);
                OpenAccountWithSumDocument doc = new OpenAccountWithSumDocument(openAccountAction, docAddSum);
                AccountService.Instance.ProcessDocument(doc, true);
            }
        }

        /// <summary>
        /// Обрабатывает запрос на установку максимального кредита.
        /// </summary>
        /// <param name="rowRequest">Строка запроса.</param>
        /// <param name="requestItemsDir">Словарь ключей и значений запроса.</param>
        private void ProcessSetMaxCredit(DataRow rowRequest, DataTable requestItemsDir)
        {
            Guid accountID = ParseAccountID(GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountID));
            // Both AccountID and AccountMaxCredit are required here, unlike in the open request
            // where the credit is optional.
            Decimal credit = ParseDecimal(GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountMaxCredit), AccountRequestKey.AccountMaxCredit);
            AccountService.Instance.SetMaxCredit(accountID, credit);
        }

        /// <summary>
        /// Обрабатывает запрос на разблокирование счета.
        /// </summary>
        /// <param name="rowRequest">Строка запроса.</param>
        /// <param name="requestItemsDir">СЛоварь ключей и значений запроса.</param>
        private void ProcessUnblockAccount(DataRow rowRequest, DataTable requestItemsDir)
        {
            Guid accountID = ParseAccountID(GetAccountRequestValue(requestItemsDir, AccountRequestKey.AccountID));
            AccountService.Instance.UnlockAccount(accountID);
        }

        #region Вспомогательные методы

        /// <summary>
        /// Records a failed request by stamping its header with -2 and inserting a log row with the
        /// request's identifiers, message, error code and current time. Both writes run in one
        /// transaction. If a transaction is already open, the writes join it and leave commit or
        /// rollback to whoever opened it.
        /// </summary>
        private void SaveTransLog(DataRow rowRequest, String msg, Int32 errorCode)
        {
            FillSetPCRequestSyncUpdateNumByIDQuery(setPCRequestSyncUpdateNumByIDQuery, rowRequest, -2);

            PrepQuery request = RequestQueryBuilder.CreateImportRequestLogQuery();
            request.Parameters[SyncConst.ImportRequestLog.SAreaID].ParamValue = rowRequest[SyncConst.RequestSync.SAreaID];
            request.Parameters[SyncConst.ImportRequestLog.SystemID].ParamValue = rowRequest[SyncConst.RequestSync.SystemID];
            request.Parameters[SyncConst.ImportRequestLog.RequestID].ParamValue = rowRequest[SyncConst.RequestSync.RequestID];
            request.Parameters[SyncConst.ImportRequestLog.Message].ParamValue = msg;
            request.Parameters[SyncConst.ImportRequestLog.ErrorCode].ParamValue = errorCode;
            request.Parameters[SyncConst.ImportRequestLog.TimeParsed].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);

            bool selfBeginTransaction = false;
            IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)dataBase;
            try
            {
                if (!dataBase.InTransaction())
                {
                    dataBase.BeginTransaction();
                    selfBeginTransaction = true;
                }

                // The log insert and the stamp run together, so both commit or, on failure, a
                // self-started transaction is rolled back. The exception is rethrown, and because
                // SaveTransLog is called from inside a catch block in ProcessRequest, it leaves
                // ProcessRequest and reaches Process.
                cmdExecuter.ExecuteNonQuery(request);
                cmdExecuter.ExecuteNonQuery(setPCRequestSyncUpdateNumByIDQuery);

                if (selfBeginTransaction)
                {
                    dataBase.EndTransaction(true);
                }
            }
            catch (Exception)
            {
                if (selfBeginTransaction)
                {
                    dataBase.EndTransaction(false);
                }
                throw;
            }
        }

        /// <summary>
        /// Copies the request's area, system and request IDs from the header row into the
        /// item-select parameters; the same three values are copied by every fill helper.
        /// </summary>
        private static void FillSelectPCRequestItemsSyncQuery(PrepQuery query, DataRow rowRequest)
        {
            query.Parameters[SyncConst.RequestItemsSync.SAreaID].ParamValue = rowRequest[SyncConst.RequestSync.SAreaID];
            query.Parameters[SyncConst.RequestItemsSync.SystemID].ParamValue = rowRequest[SyncConst.RequestSync.SystemID];
            query.Parameters[SyncConst.RequestItemsSync.RequestID].ParamValue = rowRequest[SyncConst.RequestSync.RequestID];
        }

        private static void FillDeletePCRequestSyncQuery(PrepQuery query, DataRow rowRequest)
        {
            query.Parameters[SyncConst.RequestSync.SAreaID].ParamValue = rowRequest[SyncConst.RequestSync.SAreaID];
            query.Parameters[SyncConst.RequestSync.SystemID].ParamValue = rowRequest[SyncConst.RequestSync.SystemID];
            query.Parameters[SyncConst.RequestSync.RequestID].ParamValue = rowRequest[SyncConst.RequestSync.RequestID];
        }

        /// <summary>
        /// The -1 and -2 codes passed by ProcessRequest and SaveTransLog go into the UpdateNumField
        /// parameter.
        /// </summary>
        private static void FillSetPCRequestSyncUpdateNumByIDQuery(PrepQuery query, DataRow rowRequest, Int32 requstErrorCode)
        {
            query.Parameters[SyncConst.RequestSync.SAreaID].ParamValue = rowRequest[SyncConst.RequestSync.SAreaID];
            query.Parameters[SyncConst.RequestSync.SystemID].ParamValue = rowRequest[SyncConst.RequestSync.SystemID];
            query.Parameters[SyncConst.RequestSync.RequestID].ParamValue = rowRequest[SyncConst.RequestSync.RequestID];
            query.Parameters[SyncConst.UpdateNumField].ParamValue = requstErrorCode;
        }

        private static Guid ParseAccountID(String accountID)
        {
            // A Guid.Empty result from BuildGuid is treated as failure; the message includes the
            // raw text and the AccountID key.
            Guid id = AccountServiceHelper.BuildGuid(accountID);
            if (id == Guid.Empty)
            {
                throw new ProcessingException(String.Format(
                    CultureStrings.InvalidRequestVal, accountID, AccountRequestKey.AccountID));
            }
            return id;
        }

        private static Int32 ParseInt(String valueFrom, AccountRequestKey key)
        {
            Int32 value = 0;
            // Int32.TryParse uses the current culture. An empty string, which
            // GetAccountRequestValue returns for null values, fails here and raises
            // ProcessingException.
            if (!Int32.TryParse(valueFrom, out value))
            {
                throw new ProcessingException(String.Format(
                    CultureStrings.InvalidRequestVal, valueFrom, key));
            }
            return value;
        }

        private static Decimal ParseDecimal(String valueFrom, AccountRequestKey key)
        {
            Decimal value = new Decimal();
            // Decimal.TryParse uses the current culture, so whether "1.5" or "1,5" parses depends
            // on the culture the service runs under.
            if (!Decimal.TryParse(valueFrom, out value))
            {
                throw new ProcessingException(String.Format(
                    CultureStrings.InvalidRequestVal, valueFrom, key));
            }
            return value;
        }

        private static Boolean ParseBool(String valueFrom, AccountRequestKey key)
        {
            // Booleans arrive as integers: "0" is false, "1" or "-3" is true, and "yes" raises
            // ProcessingException through ParseInt.
            return ParseInt(valueFrom, key) != 0;
        }

        private static bool HasAccountRequestValue(DataTable requestItemsDir, AccountRequestKey key)
        {
            // A linear scan over the item rows that compares the key column as an integer; used to
            // decide whether an optional key was sent.
            foreach (DataRow rowRequestItem in requestItemsDir.Rows)
            {
                if (Convert.ToInt32(rowRequestItem[SyncConst.RequestItemsSync.RequestKey]) == (Int32)key)
                {
                    return true;
                }
            }
            return false;
        }

        private static String GetAccountRequestValue(DataTable requestItemsDir, AccountRequestKey key)
        {
            // Returns the first item with the key, so a duplicated key yields its first value in
            // table order.
            foreach (DataRow rowRequestItem in requestItemsDir.Rows)
            {
                if (Convert.ToInt32(rowRequestItem[SyncConst.RequestItemsSync.RequestKey]) == (Int32)key)
                {
                    Object value = rowRequestItem[SyncConst.RequestItemsSync.RequestVal];
                    // Null and DBNull become an empty string, which then fails any numeric parse;
                    // a non-string value would throw InvalidCastException on the cast below.
                    if (value == null || value is DBNull)
                    {
                        return "";
                    }
                    return (String)value;
                }
            } /* foreach */

            // A missing required key becomes a ProcessingException, so it is recorded through
            // SaveTransLog like any other bad value.
            throw new ProcessingException(String.Format(CultureStrings.RequestKeyNotFound, key));
        }

        #endregion

    }
}
