/*
 * Keeps the registered ClientInfo objects in a Hashtable keyed by registration token, and locks on
 * that table for each operation. Because the same table is exposed as SyncObject, outside code can
 * hold the lock across a longer job, such as enumerating and removing clients. The Monitor lock is
 * reentrant, so such code can still call the locking methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    sealed internal class ClientInfoList: IEnumerable
    {
        /// <summary>
        /// Not locked. Callers must hold SyncObject while enumerating, or a concurrent Add or
        /// Remove can break the enumeration.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return clientInfoList.GetEnumerator();
        }

        /// <summary>
        /// The internal table itself serves as the lock object, so locking this object and calling
        /// the methods here share one lock.
        /// </summary>
        public object SyncObject
        {
            get { return clientInfoList; }
        }

        /// <summary>
        /// Returns a snapshot. Each client's fields are copied into a new ProcessingSyncInfo while
        /// the lock is held.
        /// </summary>
        public List<ProcessingSyncInfo> CreateClientsList()
        {
            lock (clientInfoList)
            {
                List<ProcessingSyncInfo> otherClientsList =
                    new List<ProcessingSyncInfo>();

                foreach (DictionaryEntry entry in clientInfoList)
                {
                    ClientInfo clientInfo = (ClientInfo) entry.Value;
                    ProcessingSyncInfo userInfo = new ProcessingSyncInfo();

                    userInfo.HostName = clientInfo.HostName;
                    userInfo.SystemName = clientInfo.SystemName;
                    userInfo.LastActivityTime = clientInfo.LastActivityTime;
                    userInfo.LastError = clientInfo.LastError;
                    userInfo.LastSyncTime = clientInfo.LastSyncTime;
                    userInfo.ReceivedPackets = clientInfo.ReceivedPackets;
                    userInfo.RegiterTime = clientInfo.RegiterTime;
                    userInfo.SentPackets = clientInfo.SentPackets;
                    userInfo.SyncStatus = clientInfo.SyncStatus;
                    userInfo.SystemID = clientInfo.SystemID;

                    otherClientsList.Add(userInfo);
                }

                return otherClientsList;
            }
        }

        public void Add(ClientInfo clientInfo)
        {
            // Adding a client whose token is already present replaces the earlier entry instead of
            // throwing.
            lock (clientInfoList)
                clientInfoList[clientInfo.RegToken] = clientInfo;
        }

        public void Remove(Guid regToken)
        {
            lock (clientInfoList)
                clientInfoList.Remove(regToken);
        }

        /// <summary>
        /// Scans the table in hashtable order and returns the first client with that SystemID, or
        /// null if there is none.
        /// </summary>
        public ClientInfo FindClient(int systemID)
        {
            ClientInfo result = null;

            lock (clientInfoList)
            {
                foreach (DictionaryEntry entry in clientInfoList)
                {
                    ClientInfo clientInfo = (ClientInfo) entry.Value;
                    if (clientInfo.SystemID == systemID)
                    {
                        result = clientInfo;
                        break;
                    }
                }                
            }

            return result;
        }

        public ClientInfo FindClient(Guid regToken)
        {
            // The Hashtable indexer returns null for an unknown token, so this returns null
            // instead of throwing.
            lock (clientInfoList)
                return (ClientInfo) clientInfoList[regToken];
        }

        public void Clear()
        {
            lock (clientInfoList)
                clientInfoList.Clear();
        }

        /// <summary>
        /// Only the array is new. Its elements are the same ClientInfo objects that the list holds.
        /// </summary>
        public ClientInfo[] ToArray()
        {
            List<ClientInfo> clientInfoArray =
                new List<ClientInfo>();

            lock (clientInfoList)
            {
                foreach (DictionaryEntry entry in clientInfoList)
                {
                    ClientInfo clientInfo = (ClientInfo) entry.Value;
                    clientInfoArray.Add(clientInfo);
                }
            }

            return clientInfoArray.ToArray();
        }

        public int Count
        {
            // Read without taking the lock.
            get { return clientInfoList.Count; }
        }

        public void UpdateActivityTime(Guid regToken)
        {
            lock (clientInfoList)
            {
                // The lock is held across the lookup and the update, so the client cannot be
                // removed in between. FindClient takes the same lock again.
                ClientInfo clientInfo = FindClient(regToken);
                if (clientInfo == null)
                    throw new ProcessingException(CultureStrings.ClientNotFound);
                clientInfo.UpdateActivityTime();
            }
        }

        public void UpdateSyncTime(Guid regToken)
        {
            lock (clientInfoList)
            {
                ClientInfo clientInfo = FindClient(regToken);
                if (clientInfo == null)
                    throw new ProcessingException(CultureStrings.ClientNotFound);
                clientInfo.UpdateSyncTime();
            }
        }

        #region Members

        Hashtable clientInfoList = new Hashtable();

        #endregion
    }
}
