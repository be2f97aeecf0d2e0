/*
 * Holds one registered client: the registration Hashtable it sent, plus server-side tracking data.
 * The constructor only checks that the five required keys are present. The typed properties
 * convert the stored values each time they are read. The activity and sync timestamps use local
 * time, which the idle-client check compares against DateTime.Now.
 */
using System;
using System.Collections;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    sealed internal class ClientInfo
    {
        #region Construction

        public ClientInfo(Guid regToken, Hashtable clientInfo)
        {
            // Each missing key produces an ArgumentException that names that key. Only the
            // presence of each key is checked here, not its value or its type.
            if (!clientInfo.ContainsKey(Globals.SyncConst.ClientInfo.SystemID))
                throw new ArgumentException(String.Format(
                    CultureStrings.ClientInfoKeyIsMissing,
                    Globals.SyncConst.ClientInfo.SystemID));
            if (!clientInfo.ContainsKey(Globals.SyncConst.ClientInfo.HostName))
                throw new ArgumentException(String.Format(
                    CultureStrings.ClientInfoKeyIsMissing,
                    Globals.SyncConst.ClientInfo.HostName));
            if (!clientInfo.ContainsKey(Globals.SyncConst.ClientInfo.SystemName))
                throw new ArgumentException(String.Format(
                    CultureStrings.ClientInfoKeyIsMissing,
                    Globals.SyncConst.ClientInfo.SystemName));
            if (!clientInfo.ContainsKey(Globals.SyncConst.ClientInfo.PingTime))
                throw new ArgumentException(String.Format(
                    CultureStrings.ClientInfoKeyIsMissing,
                    Globals.SyncConst.ClientInfo.PingTime));
            if (!clientInfo.ContainsKey(Globals.SyncConst.ClientInfo.ReplyTimeout))
                throw new ArgumentException(String.Format(
                    CultureStrings.ClientInfoKeyIsMissing,
                    Globals.SyncConst.ClientInfo.ReplyTimeout));

            this.regToken = regToken;
            // The caller's table is stored as is, not copied, so later changes to it show up in
            // these properties.
            this.clientInfo = clientInfo;
            this.registerTime = DateTime.Now;
            this.lastActivityTime = registerTime;
        }

        #endregion

        #region [Technological properties]

        public Guid RegToken
        {
            get { return regToken; }
        }

        public int SystemID
        {
            // Converted on every read. A null value gives 0, and a value that cannot be converted
            // throws at read time rather than at registration.
            get { return Convert.ToInt32(clientInfo[Globals.SyncConst.ClientInfo.SystemID]); }
        }

        public string HostName
        {
            get { return Convert.ToString(clientInfo[Globals.SyncConst.ClientInfo.HostName]); }
        }

        public string SystemName
        {
            get { return Convert.ToString(clientInfo[Globals.SyncConst.ClientInfo.SystemName]); }
        }

        /// <summary>
        /// Treated as milliseconds by the idle-client check, which allows three of these intervals.
        /// </summary>
        public int PingTime
        {
            get { return Convert.ToInt32(clientInfo[Globals.SyncConst.ClientInfo.PingTime]); }
        }

        public int ReplyTimeout
        {
            get { return Convert.ToInt32(clientInfo[Globals.SyncConst.ClientInfo.ReplyTimeout]); }
        }
        #endregion

        #region Various properties
        
        /// <summary>
        /// Set once in the constructor. It also serves as the first LastActivityTime, so a new
        /// client's idle time is measured from registration.
        /// </summary>
        public DateTime RegiterTime
        {
            get { return registerTime; }
        }

        public DateTime LastActivityTime
        {
            get { return lastActivityTime; }
            set { lastActivityTime = value; }
        }

        /// <summary>
        /// Null until UpdateSyncTime has been called at least once.
        /// </summary>
        public DateTime? LastSyncTime
        {
            get { return lastSyncTime; }
            set { lastSyncTime = value; }
        }

        public int ReceivedPackets
        {
            get { return receivedPackets; }
            set { receivedPackets = value; }
        }

        public int SentPackets
        {
            get { return sentPackets; }
            set { sentPackets = value; }
        }

        public AccountSyncStatus SyncStatus
        {
            get { return syncStatus; }
            set { syncStatus = value; }
        }

        public Exception LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        public bool IsInCycle
        {
            get { return isInCycle; }
            set { isInCycle = value; }
        }

        #endregion

        #region Public members

        public void UpdateActivityTime()
        {
            lastActivityTime = DateTime.Now;
        }

        /// <summary>
        /// A sync also counts as activity, so both timestamps are moved forward.
        /// </summary>
        public void UpdateSyncTime()
        {
            lastSyncTime = DateTime.Now;
            lastActivityTime = DateTime.Now;
        }
        #endregion
        #region Members

        private Guid regToken;
        private Hashtable clientInfo;

        DateTime registerTime;
        DateTime lastActivityTime;
        DateTime? lastSyncTime;
        int receivedPackets;
        int sentPackets;
        /// <summary>
        /// A new client starts out needing a full sync until someone assigns another status.
        /// </summary>
        AccountSyncStatus syncStatus 
            = AccountSyncStatus.FullSyncRequired;
        Exception lastError;
        bool isInCycle;

        #endregion
    }
}
