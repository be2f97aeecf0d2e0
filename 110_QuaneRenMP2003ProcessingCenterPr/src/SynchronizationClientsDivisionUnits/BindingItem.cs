/*
 * Wraps one client's ProcessingSyncInfo record and exposes its fields as display strings.
 * CompareClientsContent tells whether another record differs in any of nine fields. SetClient then
 * copies a record's fields into the wrapped one, so a caller can detect a change and apply it to
 * an existing item instead of replacing the item. Status values are turned into localized text
 * through CultureStrings.
 */
using QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SynchronizationClientsDivisionUnits
{
	/// <summary>
	/// The <see cref="BindingItem"/> class.
	/// </summary>
	internal class BindingItem
	{
		#region Fields
		
		/// <summary>
		/// Every property and method reads or writes through this field, so it must not be null.
		/// The parameterless constructor gives it an empty record.
		/// </summary>
		public ProcessingSyncInfo syncInfo;
		
		#endregion // Fields

		#region Constructors
		
		public BindingItem()
		{
			this.syncInfo = new ProcessingSyncInfo();
		}

		/// <summary>
		/// Keeps the passed record as it is, with no null check. A null here makes every later
		/// member throw.
		/// </summary>
		public BindingItem(ProcessingSyncInfo syncInfo)
		{
			this.syncInfo = syncInfo;
		}

		#endregion // Constructors

		#region Public Methods
        /// <summary>
        /// Compares the particular properties of this item with the given ProcessingSyncInfo object.
        /// </summary>
        /// <param name="rightOperand">The ProcessingSyncInfo object for comparing.</param>
        /// <returns>Returns true if the compared properties are equal; otherwise false.</returns>
        public bool CompareClientsContent(ProcessingSyncInfo rightOperand)
        {
            // Nine fields are checked in a fixed chain, and the first mismatch falls through to
            // false. LastError is not checked, so records that differ only in LastError count as
            // equal, although SetClient copies it. A null rightOperand throws here.
            if (syncInfo.SystemID == rightOperand.SystemID)
            {
                if (syncInfo.HostName == rightOperand.HostName)
                {
                    if (syncInfo.SystemName == rightOperand.SystemName)
                    {
                        if (syncInfo.RegiterTime == rightOperand.RegiterTime)
                        {
                            if (syncInfo.LastActivityTime == rightOperand.LastActivityTime)
                            {
                                if (syncInfo.LastSyncTime == rightOperand.LastSyncTime)
                                {
                                    if (syncInfo.ReceivedPackets == rightOperand.ReceivedPackets)
                                    {
                                        if (syncInfo.SentPackets == rightOperand.SentPackets)
                                        {
                                            return syncInfo.SyncStatus == rightOperand.SyncStatus;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets an attributes of the BindingItem object.
        /// </summary>
        /// <param name="source">The given ProcessingSyncInfo object.</param>
        /// <returns>Has No Return Value</returns>
        public void SetClient(ProcessingSyncInfo source)
        {
            // Copies field by field into the existing syncInfo rather than swapping the reference,
            // so the item keeps the record object it was built with. Ten fields are copied, one
            // more than CompareClientsContent checks.
            syncInfo.SystemID = source.SystemID;
            syncInfo.HostName = source.HostName;
            syncInfo.SystemName = source.SystemName;
            syncInfo.RegiterTime = source.RegiterTime;
            syncInfo.LastActivityTime = source.LastActivityTime;
            syncInfo.LastSyncTime = source.LastSyncTime;
            syncInfo.ReceivedPackets = source.ReceivedPackets;
            syncInfo.SentPackets = source.SentPackets;
            syncInfo.SyncStatus = source.SyncStatus;
            syncInfo.LastError = source.LastError;
        }

        /// <summary>
        /// Sets an another BindingItem object.
        /// </summary>
        /// <param name="source">The given BindingItem object.</param>
        /// <returns>Has No Return Value</returns>
        public void SetClient(BindingItem source)
        {
            // Passes the work to the record overload. A null source throws when its syncInfo is
            // read.
            SetClient(source.syncInfo);
        }

        #endregion // Public Methods

        #region Public Properties

        public string SystemId
        {
            // SystemID is rendered with its own ToString, so the text format depends on that type.
            get { return syncInfo.SystemID.ToString(); }
        }

        public string SystemName
        {
            get { return syncInfo.SystemName; }
        }

        public string HostName
        {
            get { return syncInfo.HostName; }
        }

        public string LastSyncTime
        {
            get 
			{
                // A missing sync time shows as empty text instead of being passed to ToString.
                if (syncInfo.LastSyncTime == null)
				{
					return string.Empty;
				}
				return syncInfo.LastSyncTime.ToString(); 
			}
        }

        public string ReceivedSend
        {
            get 
			{
				// Shows the two counters as received then sent, separated by a slash; for example,
				// 12 received and 5 sent give "12/5".
				return syncInfo.ReceivedPackets.ToString() + "/"
					+ syncInfo.SentPackets.ToString(); 
			}
        }

        public string SyncStatus
        {
            get
            {
                // Only these four status values have localized text; any other value gives an
                // empty string.
                if (syncInfo.SyncStatus == AccountSyncStatus.Stopped)
                {
                    return CultureStrings.SyncStopped;
                }
                if (syncInfo.SyncStatus == AccountSyncStatus.Suspended)
                {
                    return CultureStrings.SyncSuspended;
                }
                if (syncInfo.SyncStatus == AccountSyncStatus.Wait)
                {
                    return CultureStrings.SyncWait;
                }
                if (syncInfo.SyncStatus == AccountSyncStatus.Confirmed)
                {
                    return CultureStrings.SyncConfirmed;
                }
                return string.Empty;
            }
        }
        #endregion
    }
}
