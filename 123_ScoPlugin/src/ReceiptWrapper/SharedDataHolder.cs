/*
 * Holds one process-wide DataHolder connection behind a lazily created singleton. InitDataHolder
 * must run first: it obtains the DataHolder and connects it with the given parameters, and later
 * calls return early once that has succeeded. RefreshConnection then reuses that connection. Every
 * assignment to the shared fields happens under the public Guard lock, so callers can lock it too.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace ScoPlugin.ReceiptWrapper
{
    public class SharedDataHolder
    {
        private static SharedDataHolder _instance;

        public static readonly object Guard = new object();
        /// <summary>
        /// Static, so it is shared regardless of the singleton instance, and stays null until
        /// InitDataHolder succeeds.
        /// </summary>
        private static DataHolder _dataHolder;

        private SharedDataHolder()
        {
        }

        public static SharedDataHolder Instance
        {
            get
            {
                lock (Guard)
                {
                    return _instance ?? (_instance = new SharedDataHolder());
                }
            }
        }

        public DataHolder DataHolder
        {
            get { return _dataHolder; }
        }

        public void InitDataHolder(Hashtable dbParam)
        {
            lock (Guard)
            {
                if (_dataHolder != null)
                {
                    return;
                }

                try
                {
                    _dataHolder = DataHolder.GetUniqueInstance();
                    _dataHolder.Connect(dbParam);
                }
                catch (Exception e)
                {
                    Log.Write(e, null);
                    // Setting this back to null after a failed Connect lets a later InitDataHolder
                    // call retry instead of returning early.
                    _dataHolder = null;
                }
            }
        }

        public void RefreshConnection()
        {
            lock (Guard)
            {
                // Throws NullReferenceException if InitDataHolder has never succeeded, because
                // _dataHolder is still null.
                _dataHolder.RefreshConnection();
            }
        }
    }
}
