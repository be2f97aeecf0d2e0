/*
 * Calls a remote PostponedRec object over .NET Remoting TCP and gives every call a deadline. Each
 * public method binds a delegate to a method on a new proxy from Server and starts it with
 * BeginInvoke. It then polls through SleepComplete until the call finishes or replyTimeout
 * milliseconds pass, and calls EndInvoke to collect the result or the remote exception. Any
 * failure is logged and rethrown as a WebGateException that keeps the original as its inner
 * exception. PostponedTable supplies an empty table with the receipt column layout.
 */
using System;
using QuaneRen.MP2003.WebGate;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service
{
    internal class PostponedRecOnlineService
    {
        #region Constructors
        public PostponedRecOnlineService(string dataServerPath, int replyTimeout)
        {
            this.dataServerPath = dataServerPath;
            this.replyTimeout = replyTimeout;
        }    
        #endregion

        #region Methods
        public DataTable GetAllReceipts(TimeSpan timePeriod)
        {
            try
            {
                // Reading Server here builds a new proxy for every call, so nothing is cached
                // between calls.
                GetAllReceiptsSrv server = new GetAllReceiptsSrv(Server.GetAllReceipts);
                IAsyncResult ar = server.BeginInvoke(timePeriod, null, null);
                // On timeout SleepComplete throws before EndInvoke runs. The asynchronous call is
                // not cancelled and keeps running.
                SleepComplete(ar);
                return server.EndInvoke(ar);
            }
            catch(Exception excep)
            {
                Log.Write(excep, this);
                // This also catches the timeout WebGateException from SleepComplete and wraps it
                // again with the same message.
                throw new WebGateException(excep.Message, excep);
            }
        }

        public DataTable GetReceipt(int recNum, int sessID, int systemID, int sareaID)
        {
            try
            {
                GetReceiptSrv server = new GetReceiptSrv(Server.GetReceipt);
                IAsyncResult ar = server.BeginInvoke(recNum, sessID, systemID, sareaID, null, null);
                SleepComplete(ar);
                return server.EndInvoke(ar);
            }
            catch (Exception excep)
            {
                Log.Write(excep, this);
                throw new WebGateException(excep.Message, excep);
            }
        }

        public void DeleteReceipt(int recNum, int sessID, int systemID, int sareaID)
        {
            try
            {
                DeleteReceiptSrv server = new DeleteReceiptSrv(Server.DeleteReceipt);
                IAsyncResult ar = server.BeginInvoke(recNum, sessID, systemID, sareaID, null, null);
                SleepComplete(ar);
                server.EndInvoke(ar);
            }
            catch (Exception excep)
            {
                Log.Write(excep, this);
                throw new WebGateException(excep.Message, excep);
            }
        }

        public void AddReceipt(DataTable rowToAdd)
        {
            try
            {
                AddReceiptSrv server = new AddReceiptSrv(Server.AddReceipt);
                IAsyncResult ar = server.BeginInvoke(rowToAdd, null, null);
                SleepComplete(ar);
                server.EndInvoke(ar);
            }
            catch (Exception excep)
            {
                Log.Write(excep, this);
                throw new WebGateException(excep.Message, excep);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Every get builds a new, empty table. Changes to one returned table never affect the next
        /// one. The time column is typed as string, and the update-number and delete-flag columns
        /// are Int16.
        /// </summary>
        public DataTable PostponedTable
        {
            get
            {
                DataTable table = new DataTable(SyncConst.PostponedRec.TableName);
                table.Columns.Add(SyncConst.PostponedRec.CashierID, typeof(int));
                table.Columns.Add(SyncConst.PostponedRec.CashierName, typeof(string));
                table.Columns.Add(SyncConst.PostponedRec.PostponedRecData, typeof(byte[]));
                table.Columns.Add(SyncConst.PostponedRec.PostponedRecNum, typeof(int));
                table.Columns.Add(SyncConst.PostponedRec.PostponedRecTime, typeof(string));
                table.Columns.Add(SyncConst.PostponedRec.SareaID, typeof(int));
                table.Columns.Add(SyncConst.PostponedRec.SessID, typeof(int));
                table.Columns.Add(SyncConst.PostponedRec.SystemID, typeof(int));
                table.Columns.Add(SyncConst.UpdateNumField, typeof(Int16));
                table.Columns.Add(SyncConst.DelFlagField, typeof(Int16));
                return table;
            }
        }

        #region Private
        private OnlineServices.PostponedRec Server
        {
            get
            {
                try
                {
                    string remoteURL = string.Format("tcp://{0}/PostponedRec", dataServerPath);
                    return (OnlineServices.PostponedRec)Activator.GetObject(typeof(OnlineServices.PostponedRec), remoteURL);
                }
                catch (Exception excep)
                {
                    Log.Write(excep, this); 
                    throw new WebGateException(CultureStrings.ServerNotConnect, excep);
                }
            }
        }
        #endregion Private
        #endregion

        #region Auxilary
        /// <summary>
        /// Polls every 10 ms until the deadline. With replyTimeout 5000 it waits at most about 5 s,
        /// around 500 checks. If replyTimeout is zero or negative the loop never runs and the
        /// method throws unless the call already finished. The deadline uses DateTime.Now, so a
        /// clock change moves it.
        /// </summary>
        private void SleepComplete(IAsyncResult asyncResult)
        {
            DateTime endTime = DateTime.Now + new TimeSpan(0, 0, 0, 0, replyTimeout);
            while (!asyncResult.IsCompleted && DateTime.Now < endTime)
            {
                System.Threading.Thread.Sleep(10);
            }

            if (!asyncResult.IsCompleted)
                throw new WebGateException(CultureStrings.ServerNotResponse);
        }
        #endregion Auxilary

        #region Fields
        /// <summary>
        /// Delegate types exist so BeginInvoke and EndInvoke can run the remote methods
        /// asynchronously.
        /// </summary>
        private delegate DataTable GetAllReceiptsSrv(TimeSpan timePeriod);
        private delegate DataTable GetReceiptSrv(int recNum, int sessID, int systemID, int sareaID);
        private delegate void DeleteReceiptSrv(int recNum, int sessID, int systemID, int sareaID);
        private delegate void AddReceiptSrv(DataTable rowToAdd);
        private string dataServerPath;
        private int replyTimeout;
        #endregion
    }
}
