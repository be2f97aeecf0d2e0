/*
 * Holds the server state passed to the management console: flags for whether synchronization and
 * the main server are running, plus a sync status text and the last error text, on top of the base
 * service state. Equals, GetHashCode, CloneTo and Clone each combine the base-class handling with
 * these four fields.
 */
using System;

using QuaneRen.MP2003.ManagmentConsole.ServiceManagerBase;

namespace QuaneRen.MP2003.TSServer.RemoteAccess
{
    /// <summary>
    /// Represents all relevant data about TSServer and passed to TSSMC
    /// </summary>
    [Serializable]
    public class ServerState : BaseServiceState, ICloneable
    {
        #region ctor

        /// <summary>
        /// Ctor
        /// </summary>
        public ServerState()
        {
            // GetHashCode calls GetHashCode on both strings, so they must not be null when it
            // runs; starting them empty covers a fresh instance.
            syncStatusString = String.Empty;
            lastErrorString = String.Empty;
        }

        #endregion

        #region Public props

        /// <summary>
        /// Indicates if SyncProccess is launched
        /// </summary>
        public Boolean IsSynchronizationLaunched
        {
            get { return isSynchronizationLaunched; }
            set { isSynchronizationLaunched = value; }
        }

        public String SyncStatusString
        {
            get { return syncStatusString; }
            set { syncStatusString = value; }
        }

        public String LastErrorString
        {
            get { return lastErrorString; }
            set { lastErrorString = value; }
        }

        public Boolean IsMainServerLaunched
        {
            get { return isMainServerLaunched; }
            set { isMainServerLaunched = value; }
        }



        #endregion

        #region overriden members

        /// <summary>
        /// Only another ServerState or a subclass can be equal; the base comparison runs first and
        /// the two strings are compared by value with ==.
        /// </summary>
        public override bool Equals(Object obj)
        {
            ServerState extTarget = obj as ServerState;
            if (extTarget == null)
            {
                return false;
            }
            return base.Equals(obj) &&
                   extTarget.isSynchronizationLaunched == this.isSynchronizationLaunched &&
                   extTarget.syncStatusString == this.syncStatusString &&
                   extTarget.lastErrorString == this.lastErrorString &&
                   extTarget.isMainServerLaunched == this.isMainServerLaunched;
        }

        public override int GetHashCode()
        {
            // Combines the base and field hashes with bitwise AND, so instances that compare equal
            // get equal codes.
            return base.GetHashCode() & this.isSynchronizationLaunched.GetHashCode() &
                this.syncStatusString.GetHashCode() &
                this.lastErrorString.GetHashCode() &
                    this.isMainServerLaunched.GetHashCode();
        }

        /// <summary>
        /// Throws ArgumentNullException for a null target, copies the base part, then the four
        /// fields; strings are immutable, so sharing their references is enough.
        /// </summary>
        public void CloneTo(ServerState target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            base.CloneTo((BaseServiceState)target);
            target.isSynchronizationLaunched = this.isSynchronizationLaunched;
            target.syncStatusString = this.syncStatusString;
            target.lastErrorString = this.lastErrorString;
            target.isMainServerLaunched = this.isMainServerLaunched;
        }

        /// <summary>
        /// Clone goes through CloneTo, so any field added to CloneTo is copied by both.
        /// </summary>
        public override object Clone()
        {
            ServerState target = new ServerState();
            this.CloneTo(target);
            return target;
        }

        #endregion

        #region serializable fields

        private bool isSynchronizationLaunched;
        private string syncStatusString;
        private string lastErrorString;
        private bool isMainServerLaunched;

        #endregion
    }

    
}
