/*
 * Two value types passed between parts of the scale manager. ScaleInfo carries a scale's info
 * text, error text, error number and last sync time, and ScaleSyncCmdItem pairs a scale ID with a
 * clear-before flag. Both are mutable structs whose constructors copy each argument into the
 * matching field.
 */
using System;

namespace QuaneRen.MP2003.ScaleManager.Globals
{
    public struct ScaleInfo
    {
        public int scaleID;
        public string infoMsg;
        public string errorMsg;
        public int errorNum;
        public DateTime lastSyncTime;
        public ScaleInfo(int scaleID, string infoMsg, string errorMsg, int errorNum, DateTime lastSyncTime)
        {
            this.scaleID = scaleID;
            this.infoMsg = infoMsg;
            this.errorMsg = errorMsg;
            this.errorNum = errorNum;
            this.lastSyncTime = lastSyncTime;
        }
    }

    public struct ScaleSyncCmdItem
    {
        public int scaleID;
        public bool clearBefore;
        public ScaleSyncCmdItem(int scaleID, bool clearBefore)
        {
            this.scaleID = scaleID;
            this.clearBefore = clearBefore;
        }
    }
}
