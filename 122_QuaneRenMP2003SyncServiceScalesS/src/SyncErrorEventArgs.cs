/*
 * Immutable event data for a scale sync error, carrying the scale ID, error number and message;
 * OnSyncError stores them and counts connection errors.
 */
using System;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager {
    internal class SyncErrorEventArgs : EventArgs {
        private readonly int scaleID;
        private readonly int errorNum;
        private readonly string msg;

        public SyncErrorEventArgs(int scaleID, int errorNum, string msg) {
            this.msg = msg;
            this.errorNum = errorNum;
            this.scaleID = scaleID;
        }

        public int ScaleID { get { return scaleID; } }
        public int ErrorNum { get { return errorNum; } }
        public string Message { get { return msg; } }
    }
}
