/*
 * Calls a postponed-receipt service on a data server over .NET Remoting TCP, with a reply timeout
 * on every call. Each public method gets a proxy from Server and runs the remote method through a
 * delegate's BeginInvoke. SleepComplete polls until the call finishes or replyTimeout milliseconds
 * pass, and EndInvoke then collects the result. Any failure, including a timeout, is logged and
 * rethrown as MPException. PostponedTable only builds an empty table with the postponed-receipt
 * columns.
 */
namespace QuaneRen.MP2003.OnlineServices
{
    using System;
    using System.Data;
    using System.Threading;
    using QuaneRen.Globals;
    using QuaneRen.MP2003.Globals;

    public class PostponedRecServiceProxy
    {
        private string dataServerPath;
        /// <summary>
        /// Milliseconds, used by SleepComplete; for example 5000 allows five seconds per call.
        /// </summary>
        private int replyTimeout;

        /// <summary>
        /// These delegates wrap the remote methods so that BeginInvoke can run them on a
        /// thread-pool thread while the caller waits with a deadline.
        /// </summary>
        private delegate void AddReceiptSrv(DataTable rowToAdd);
        private delegate void DeleteReceiptSrv(int recNum, int sessID, int systemID, int sareaID);
        private delegate DataTable GetAllReceiptsSrv(TimeSpan timePeriod);
        private delegate DataTable GetReceiptSrv(int recNum, int sessID, int systemID, int sareaID);

        public PostponedRecServiceProxy(string dataServerPath, int replyTimeout)
        {
            this.dataServerPath = dataServerPath;
            this.replyTimeout = replyTimeout;
        }

        public DataTable GetAllReceipts(TimeSpan timePeriod)
        {
            try
            {
                GetAllReceiptsSrv srv = new GetAllReceiptsSrv(Server.GetAllReceipts);
                IAsyncResult ar = srv.BeginInvoke(timePeriod, null, null);
                // If this throws on timeout, EndInvoke is never reached and the remote call keeps
                // running on its worker thread.
                SleepComplete(ar);
                // EndInvoke rethrows any exception raised by the remote call, so it reaches the
                // catch below.
                return srv.EndInvoke(ar);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                // Keeps the original message. Timeout and connection MPExceptions are wrapped a
                // second time, and Server failures are logged twice.
                throw new MPException(e.Message, e);
            }
        }

        public DataTable GetReceipt(int recNum, int sessID, int systemID, int sareaID)
        {
            try
            {
                GetReceiptSrv srv = new GetReceiptSrv(Server.GetReceipt);
                IAsyncResult ar = srv.BeginInvoke(recNum, sessID, systemID, sareaID, null, null);
                SleepComplete(ar);
                return srv.EndInvoke(ar);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                throw new MPException(e.Message, e);
            }
        }

        public void DeleteReceipt(int recNum, int sessID, int systemID, int sareaID)
        {
            try
            {
                DeleteReceiptSrv srv = new DeleteReceiptSrv(Server.DeleteReceipt);
                IAsyncResult ar = srv.BeginInvoke(recNum, sessID, systemID, sareaID, null, null);
                SleepComplete(ar);
                srv.EndInvoke(ar);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                throw new MPException(e.Message, e);
            }
        }

        public void AddReceipt(DataTable rowToAdd)
        {
            try
            {
                AddReceiptSrv srv = new AddReceiptSrv(Server.AddReceipt);
                IAsyncResult ar = srv.BeginInvoke(rowToAdd, null, null);
                SleepComplete(ar);
                srv.EndInvoke(ar);
            }
            catch (Exception e)
            {
                Log.Write(e, this);
                throw new MPException(e.Message, e);
            }
        }

        public DataTable PostponedTable
        {
            get
            {
            	DataTable postponedTable = new DataTable(SyncConst.PostponedRec.TableName);
				
				postponedTable.Columns.Add(SyncConst.PostponedRec.CashierID, typeof(int));
				postponedTable.Columns.Add(SyncConst.PostponedRec.CashierName, typeof(string));
				postponedTable.Columns.Add(SyncConst.PostponedRec.PostponedRecData, typeof(byte[]));
				postponedTable.Columns.Add(SyncConst.PostponedRec.PostponedRecNum, typeof(int));
				postponedTable.Columns.Add(SyncConst.PostponedRec.PostponedRecTime, typeof(string));
				postponedTable.Columns.Add(SyncConst.PostponedRec.SareaID, typeof(int));
				postponedTable.Columns.Add(SyncConst.PostponedRec.SessID, typeof(int));
				postponedTable.Columns.Add(SyncConst.PostponedRec.SystemID, typeof(int));
				// These two sync columns are short, unlike the int columns above.
				postponedTable.Columns.Add(SyncConst.UpdateNumField, typeof(short));
				postponedTable.Columns.Add(SyncConst.DelFlagField, typeof(short));

				return postponedTable;
            }
        }
		
		private PostponedRec Server
        {
            get
            {
                try
                {
                    // dataServerPath is inserted as is, so it must supply the host and any port. A
                    // new proxy is built on every access.
                    string objectUri = String.Format("tcp://{0}/PostponedRec", dataServerPath);
                    // Activator.GetObject only creates a proxy, so network errors usually show up
                    // later, when the delegate runs the method.
                    return (PostponedRec)Activator.GetObject(typeof(PostponedRec), objectUri);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    throw new MPException(CultureStrings.ServerConnectionFailed, e);
                }
            }
        }

        private void SleepComplete(IAsyncResult asyncResult)
        {
            // With replyTimeout 2000 the deadline is two seconds away, which gives about 200
            // checks at 10 ms each. A value of zero or less skips the wait.
            DateTime finishTime = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, replyTimeout);
            while (!asyncResult.IsCompleted && DateTime.UtcNow < finishTime)
            {
                Thread.Sleep(10);
            }
            // Checked again because the loop may have stopped at the deadline rather than on
            // completion.
            if (!asyncResult.IsCompleted)
            {
                throw new MPException(CultureStrings.ResponseTimeout);
            }
        }
    }
}
