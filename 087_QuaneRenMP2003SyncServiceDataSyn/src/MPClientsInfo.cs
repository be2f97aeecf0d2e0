/*
 * Holds one sync client's state as a serializable value; Copy detaches the info table from the
 * original.
 */
using System;
using System.Collections;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Состояние зарегистрированного клиента синхронизации
	/// </summary>
	[Serializable]
	public struct MPClientsInfo
	{
		public Hashtable clientInfo;
		public MPSyncStatus syncStatus;
		public bool syncStatusConfirmed;
		public DateTime lastActivityTime;
		public DateTime timeSyncRequested;
		public BlockType blockType;
		public Guid syncObjID;

		public MPClientsInfo Copy()
		{
			MPClientsInfo copy = this;
			// Struct assignment shares the Hashtable reference, so it is cloned; the clone is
			// shallow.
			copy.clientInfo = (clientInfo == null ? null : (Hashtable)clientInfo.Clone());
			return copy;
		}
	}
}
