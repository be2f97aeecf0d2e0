/*
 * Immutable event data reporting that a scale's sync finished, with the scale ID and a success
 * flag; the manager's handler for it does nothing.
 */
using System;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager {
    internal class SyncFinishedEventArgs : EventArgs {
        private readonly bool isSuccessful;
        private readonly int scaleID;

        public SyncFinishedEventArgs(int scaleID, bool isSuccessful) {
            this.isSuccessful = isSuccessful;
            this.scaleID = scaleID;
        }

        public int ScaleID {
            get { return scaleID; }
        }

        public bool IsSuccessful {
            get { return isSuccessful; }
        }
    }
}
