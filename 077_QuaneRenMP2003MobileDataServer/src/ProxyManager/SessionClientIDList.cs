/*
 * Maps client IDs to their ClientInfo in a synchronized Hashtable, so each single call, such as
 * add, remove, lookup or count, is serialized by the wrapper. A Contains check followed by a read
 * or write through the indexer is two separate calls, and another thread may change the entry in
 * between. The ClientInfo objects stored here are the same type that BusinessLogicServer copies
 * into its operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneRen.MP2003.MobileDataServer.ProxyManager
{
	// Class represents list of allready initiazlied ClientIDs.
	// It utilized to define whether to clean up BusinessLogicServer static data caches or do not.
	// Initiazation defined by id and first MSG_LOGIN
	public class SessionClientIDList
	{   
		// ClientID list
        // Synchronized Hashtable with key = MobileDeviceID and value = ClientInfo
        readonly private Hashtable syncClientIDList;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SessionClientIDList()
        {
            this.syncClientIDList = Hashtable.Synchronized(new Hashtable());
        }

        #region class ClientInfo
        /// <summary>
        /// ListElement
        /// </summary>
        public class ClientInfo
        {
            // SecurityArea Identifier
            private Int32 sAreaID;

            /// <summary>
            /// Default constructor
            /// </summary>
            /// <param name="sAreaID">SecurityArea Identifier</param>
            public ClientInfo(Int32 sAreaID)
            {
                // The object is mutable and passed by reference, so changing SAreaID is seen by
                // every holder of that same instance.
                this.sAreaID = sAreaID;
            }

            #region properties

            /// <summary>
            /// Gets or sets SecurityArea Identifier
            /// </summary>
            public Int32 SAreaID
            {
                get { return sAreaID; }
                set { sAreaID = value; }
            }

            #endregion
        }
        #endregion

        #region public methods
        /// <summary>
        /// Remove all elements
        /// </summary>
        public void Clear()
        {
            syncClientIDList.Clear();
        }
        
        /// <summary>
        /// Removes element with the specified key from the SessionClientIDList
        /// </summary>
        /// <param name="clientID">ClientID key</param>        
        public void Remove(String clientID)
        {
            // Removing an ID that is absent does nothing; a null ID makes Hashtable throw.
            syncClientIDList.Remove(clientID);
        }

        /// <summary>
        /// Determines whether the SessionClientIDList contains a specific value.
        /// </summary>
        public Boolean Contains(String clientID)
        {
            return syncClientIDList.ContainsKey(clientID);
        }        

        /// <summary>
        /// Gets count of elements
        /// </summary>
        public Int32 Count
        {
            get { return syncClientIDList.Count; }
        }
        #endregion
        
		/// <summary>
        /// Gets or sets the value associated with the specified key
		/// </summary>
		/// <param name="clientID">Client ID</param>
        public ClientInfo this[String clientID]
		{
			get            
			{
                // An unknown ID returns null rather than throwing.
                return (ClientInfo)syncClientIDList[clientID];
            }
			set
			{
                // Adds a new entry or replaces the existing one for the same ID.
                syncClientIDList[clientID] = value;
            }
		}
	}
}
