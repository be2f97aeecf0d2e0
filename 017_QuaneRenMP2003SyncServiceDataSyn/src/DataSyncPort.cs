/*
 * Client side of a remoting connection to a sync server. Connect creates a remote MPSyncMediator
 * over tcp and keeps it as both the mediator and the server read stream, and Disconnect releases
 * it. The flags isConnected and isRegistered, together with terminateEvent, are the state shared
 * by all members. The private delegate types mirror the remote operations' signatures.
 * WaitResponse polls an asynchronous result until replyTimeout runs out, and Terminate can abort
 * that wait.
 */
using System;
using System.Data;
using System.Runtime.Remoting.Activation;
using System.Threading;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.DataSync;

namespace QuaneRen.MP2003.SyncService.DataSyncClient
{
    public partial class DataSyncPort : ITableReadStream, ITableReader
    {
        #region Declarations
        /// <summary>
        /// The default sale-area list holds only this id.
        /// </summary>
        const string PrimarySAreaID = "0";

        string clientID = "";
        string systemName = "";
        int pingTime = 30000;
        /// <summary>
        /// In milliseconds, because WaitResponse builds a millisecond TimeSpan from it; Connect
        /// overwrites this default.
        /// </summary>
        int replyTimeout = 30000;
        string serverLocation = "";
        string sareaList = PrimarySAreaID;

        /// <summary>
        /// Auto-reset, so one successful WaitOne in WaitResponse consumes the signal and a single
        /// Terminate aborts only one wait.
        /// </summary>
        AutoResetEvent terminateEvent = new AutoResetEvent(false);

        bool isConnected;
        bool isRegistered;
        IMPSyncMediator syncMediator;
        IMPDataBaseReadStreamEx serverReadStream;
        #endregion

        #region Connection And Logon
        public void Connect(string serverLocation, int replyTimeout)
        {
            // A second Connect without a Disconnect in between is rejected.
            if (IsConnected)
                throw new MPSyncException(CultureStrings.ServiceAlreadyConnected);

            try
            {
                // Clears a Terminate signal left over from an earlier session, which would
                // otherwise abort the first wait at once.
                terminateEvent.Reset();
                isRegistered = false;
                // установка arg.
                this.serverLocation = serverLocation;
                this.replyTimeout = replyTimeout;

                // connect
                UrlAttribute url = new UrlAttribute(string.Format(@"tcp://{0}", serverLocation));
                object[] activationAttributes = {
					url
				};
                object[] clientArgs = new object[] { serverLocation };
                MPSyncMediator mediatorObj = (MPSyncMediator)Activator.CreateInstance(typeof(MPSyncMediator), clientArgs, activationAttributes);
                syncMediator = mediatorObj;
                // A single remote object serves as both the mediator and the read stream.
                serverReadStream = mediatorObj;
                isConnected = true;
            }
            catch (Exception E)
            {
                Log.Write(E);
                // Resets flags and references before rethrowing, leaving the port in the
                // disconnected state.
                Disconnect();
                throw;
            }
        }


        public void Disconnect()
        {
            try
            {
                terminateEvent.Reset();
                // The flags are cleared first, so IsConnected is false even if the remote cleanup
                // below fails; every exception here is swallowed.
                isConnected = false;
                isRegistered = false;

                // Reading is finished before unregistering, and each step runs only if its
                // reference was set.
                if (serverReadStream != null)
                    FinishReading();

                if (syncMediator != null)
                    UnRegClient();

                syncMediator = null;
                serverReadStream = null;
            }
            catch (Exception)
            {
            }
        }

        private delegate void RegClientDelegate(string clientID, System.Collections.Hashtable clientInfo);

        private delegate System.Collections.Hashtable PingDelegate(System.Collections.Hashtable clientInfo);

        private delegate void SetClientStatusDelegate(string statusText);

        private delegate void UnRegClientDelegate();

        private delegate bool IsClientRegisteredDelegate(string clientID, string sareaID, string clientHost);

        private delegate bool IsSyncRunDelegate();

        private delegate QuaneRen.MP2003.SyncService.DataSync.MPSyncStatus StartSessionDelegate();

        private delegate void ConfirmStatusDelegate(QuaneRen.MP2003.SyncService.DataSync.MPSyncStatus statusToConfirm);

        private delegate QuaneRen.MP2003.SyncService.DataSync.MPSyncStatus GetSyncStatusDelegate();

        private delegate bool IsReadStreamOpenedDelegate();

        private delegate void FinishReadingDelegate();

        private delegate System.Data.DataTable OpenReadStreamDelegate(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead);

        private delegate System.Data.DataTable ReadRecordsDelegate(int maxRecCount, out bool isEof);

        public bool IsConnected
        {
            get { return isConnected; }
        }

        public void Terminate()
        {
            if (!IsConnected)
                return;

            terminateEvent.Reset();
            // Reset followed by Set leaves the event signalled for the next WaitOne in
            // WaitResponse.
            terminateEvent.Set();
        }
        #endregion

        void CheckConnected()
        {
            if (!IsConnected)
                throw new MPSyncException(CultureStrings.NotConnected);
        }

        void CheckRegistered()
        {
            if (!isRegistered)
                throw new MPSyncException(CultureStrings.NotRegistered);
        }

        bool WaitResponse(IAsyncResult asyncResult)
        {
            // For example, a replyTimeout of 30000 sets the deadline 30 seconds ahead, and the
            // loop checks completion and termination every 100 ms until then.
            DateTime finishTime = DateTime.Now + new TimeSpan(0, 0, 0, 0, replyTimeout);
            while (!asyncResult.IsCompleted && DateTime.Now < finishTime)
            {
                if (terminateEvent.WaitOne(100, false))
                    throw new AbortException(CultureStrings.WaitResponseTerminated);
            }

            // False means the deadline passed without completion.
            return asyncResult.IsCompleted;
        }

        void ThrowTimeout()
        {
            throw new MPSyncException(CultureStrings.WaitResponseTimeout);
        }
    }
}
