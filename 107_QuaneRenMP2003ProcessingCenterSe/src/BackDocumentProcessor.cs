using System;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Class for back documents processing
    /// </summary>
    internal sealed class BackDocumentProcessor : IntegrationServiceBase
    {
        private IMPDataBase dataBase;
        private int packetSize;
        private int maxPacketsCount;
        private int removedCount;

        /// <summary>
        /// Constructor with initialization
        /// </summary>
        /// <param name="dataBase">Data connection</param>
        /// <param name="packetSize">Packet size</param>
        /// <param name="maxPacketsCount">Maximum amount of packets for one process</param>
        /// <param name="checkTerminatedHandler">Handler for termination checking</param>
        /// <param name="sendInfoEventHandler">Handler for sending information to client</param>
        public BackDocumentProcessor(IMPDataBase dataBase, int packetSize, int maxPacketsCount, CheckTerminatedHandler checkTerminatedHandler, EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler)
            : base(checkTerminatedHandler, sendInfoEventHandler)
        {
            this.dataBase = dataBase;
            this.packetSize = packetSize;
            this.maxPacketsCount = maxPacketsCount;
        }

        /// <summary>
        /// Back document processing start
        /// </summary>
        override public void Process()
        {
            // Cancellation is rethrown as AbortException so the caller sees it; any other failure
            // is logged and reported, and the method returns normally.
            try
            {
                bool finished = false;
                int currentPacketNum = 1;
                int processedCount = 0;
                DateTime start = DateTime.Now;

                SendInfo(CultureStrings.BackDocumentProcessingStarted);
                while (!finished)
                {
                    if (IsTerminated)
                        throw new AbortException(CultureStrings.OperationAborted);

                    //check whether minus month is clear and format day range
                    string month30To = "000000";
                    string month31To = "000000";
                    // When no PC clear date is recorded, or it falls in another month, both bounds
                    // stay "000000".
                    object scalarVal = ((IMPDbCommandExecuter)dataBase).GetScalar(SystemQueryBuilder.GetDateTimeClearAccountType(AccountTargetType.PC));
                    if (scalarVal != null && !(scalarVal is DBNull))
                    {
                        DateTime clearDate = DateTimeHelper.LogToDate(Convert.ToString(scalarVal));
                        if (start.Year == clearDate.Year && start.Month == clearDate.Month)
                        {
                            // When the PC accounts were cleared this month, the day range covers
                            // the previous month. Day "00" and day "32" bound every real day, so a
                            // clear date in 2024-03 gives 20240200 to 20240232.
                            month30To = clearDate.AddMonths(-1).ToString("yyyyMM") + "00";
                            month31To = clearDate.AddMonths(-1).ToString("yyyyMM") + "32";
                        }
                    }

                    //check whether SC is clear and format day range
                    string scMonth30To = "000000";
                    string scMonth31To = "000000";
                    scalarVal = ((IMPDbCommandExecuter)dataBase).GetScalar(SystemQueryBuilder.GetDateTimeClearAccountType(AccountTargetType.SC));
                    if (scalarVal != null && !(scalarVal is DBNull))
                    {
                        DateTime clearDate = DateTimeHelper.LogToDate(Convert.ToString(scalarVal));
                        if (start.Year == clearDate.Year && start.Month == clearDate.Month)
                        {
                            // Unlike the PC range, the SC range uses the clear month itself, not
                            // the month before it.
                            scMonth30To = clearDate.ToString("yyyyMM") + "00";
                            scMonth31To = clearDate.ToString("yyyyMM") + "32";
                        }
                    }

                    //get back documents
                    PrepQuery packetQuery = DocSyncQueryBuilder.GetCheckedBackAccountTransQuery();
                    packetQuery.Parameters[SyncConst.BackAccountTrans.TransTime + "Type30"].ParamValue = month30To;
                    packetQuery.Parameters[SyncConst.BackAccountTrans.TransTime + "Type31"].ParamValue = month31To;
                    packetQuery.Parameters[SyncConst.BackAccountTrans.TransTime + "Type40"].ParamValue = scMonth30To;
                    packetQuery.Parameters[SyncConst.BackAccountTrans.TransTime + "Type41"].ParamValue = scMonth31To;
                    // The query is run again for each packet. The loop ends because
                    // ProcessDocument deletes each row it handles, so the next query returns fresh
                    // rows, or when a packet removes no row from the queue.
                    DataTable backAccountTransTable = dataBase.GetDir(packetQuery, packetSize);

                    //if nothing - all is processed
                    if (backAccountTransTable.Rows.Count == 0)
                        break;

                    //logging the beginning of back documents processing
                    if (processedCount == 0)
                        Log.Write(CultureStrings.BackDocumentProcessingStarted, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.SubscriptionTransProcBeg));

                    //if packet is smaller than requested size - processing is finished
                    if (backAccountTransTable.Rows.Count < packetSize)
                        finished = true;

                    // A row whose processing throws is logged inside ProcessDocument and left in
                    // the queue, so a later packet or run can fetch it again.
                    int removedBefore = removedCount;
                    foreach (DataRow backAccountTransRow in backAccountTransTable.Rows)
                    {
                        if (IsTerminated)
                            throw new AbortException(CultureStrings.OperationAborted);

                        //process one account
                        ProcessDocument(backAccountTransRow);
                    }

                    //no row left the queue - the next packet would fetch the same rows
                    if (removedCount == removedBefore)
                        finished = true;

                    //next packet
                    currentPacketNum++;
                    // The count includes rows that failed and rows that were skipped as deleted,
                    // not only the ones applied.
                    processedCount += backAccountTransTable.Rows.Count;

                    SendInfo(String.Format(CultureStrings.BackDocumentProcessing, processedCount));

                    //break processing when maximum packets amount is reached
                    if (currentPacketNum > maxPacketsCount && maxPacketsCount != 0)
                    {
                        Log.Write(CultureStrings.BackDocMaxPacketsExceed, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MasProcPacketsLimitExceed));
                        break;
                    }
                }

                TimeSpan dif = DateTime.Now - start;
                string resultStr = String.Format(CultureStrings.BackDocumentProcessingFinished, processedCount, dif.Hours, dif.Minutes, dif.Seconds);
                if (processedCount > 0)
                    Log.Write(resultStr, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.SubscriptionTransProcBeg));

                SendInfo(resultStr);
            }
            catch (AbortException)
            {
                throw;
            }
            //global exception
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PCErrorProcessingData));
                SendInfo(ex.Message);
            }
        }

        /// <summary>
        /// Process one document
        /// </summary>
        /// <param name="rowBackTrans">Row from back transactions</param>
        private void ProcessDocument(DataRow rowBackTrans)
        {
            try
            {
                //post process only not deleted
                if (Convert.ToInt32(rowBackTrans[SyncConst.DelFlagField]) == 0)
                {
                    // Rows flagged as deleted are not applied but are still removed from the
                    // queue.
                    BackDocumentAction bda = new BackDocumentAction(rowBackTrans, false, true);
                    bda.ProcessAccount(dataBase);
                }

                //remove it from the queue
                PrepQuery docUpdRest=DocSyncQueryBuilder.DeleteBackAccountTransByIDQuery();
                // The queue row is removed only after a successful apply, because an exception
                // skips this delete.
                docUpdRest.Parameters[SyncConst.BackAccountTrans.BackAccountTransID].ParamValue = rowBackTrans[SyncConst.BackAccountTrans.BackAccountTransID];
                ((IMPDbCommandExecuter)dataBase).ExecuteNonQuery(docUpdRest);
                removedCount++;
            }
            //processing errors
            catch (TimeoutException tex)
            {
                // Timeout and processing errors are logged as warnings and do not stop the packet
                // loop.
                Log.Write(tex, Log.MessageType.Warning, null);
            }
            catch (ProcessingException pex)
            {
                Log.Write(pex, Log.MessageType.Warning, null);
                //the action has logged the row in the import log, which the packet query leaves out
                removedCount++;
            }
            //global exception
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PCErrorProcessingData));
                SendInfo(ex.Message);
            }
        }

        /// <summary>
        /// Saving information about token processing in import log
        /// </summary>
        /// <param name="rowBackTrans">Row of back transactions</param>
        /// <param name="msg">Error message</param>
        /// <param name="errorCode">Error code</param>
        private void SaveTransLog(DataRow rowBackTrans, string msg, LogEventCodes.ProcessingServer errorCode)
        {
            // Overload taking the enum, which casts it to its integer code.
            SaveTransLog(rowBackTrans, msg, (int)errorCode);
        }

        /// <summary>
        /// Saving information about token processing in import log
        /// </summary>
        /// <param name="rowBackTrans">Row of back transactions</param>
        /// <param name="msg">Error message</param>
        /// <param name="errorCode">Error code</param>
        private void SaveTransLog(DataRow rowBackTrans, string msg, int errorCode)
        {
            // Writes one import-log entry keyed by the queue row's ID and stamped with the current
            // time in log format.
            PrepQuery impLogInsert = DocSyncQueryBuilder.CreateImportTransLogQuery();
            impLogInsert.Parameters[SyncConst.ImportTransLog.TransLogID].ParamValue = rowBackTrans[SyncConst.BackAccountTrans.BackAccountTransID];
            impLogInsert.Parameters[SyncConst.ImportTransLog.Message].ParamValue = msg;
            impLogInsert.Parameters[SyncConst.ImportTransLog.ErrorCode].ParamValue = errorCode;
            impLogInsert.Parameters[SyncConst.ImportTransLog.TimeParsed].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);
            ((IMPDbCommandExecuter)dataBase).ExecuteNonQuery(impLogInsert);
        }
    }
}
