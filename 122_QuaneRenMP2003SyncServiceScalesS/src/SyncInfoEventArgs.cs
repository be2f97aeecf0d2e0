/*
 * Immutable event data carrying a scale ID and a progress message, which OnSyncInfo stores as that
 * scale's info text.
 */
using System;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager {
    internal class SyncInfoEventArgs : EventArgs {
        private readonly int scaleID;
        private readonly string msg;

        public SyncInfoEventArgs(int scaleID, string msg) {
            this.msg = msg;
            this.scaleID = scaleID;
        }

        public int ScaleID { get { return scaleID; } }
        public string Message { get { return msg; } }
    }
}
