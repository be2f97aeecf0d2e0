namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	/// <summary>
	/// Interface to allow remote CORE access to MPSyncManager.
	/// </summary>
	internal interface IMPSyncNotify
	{
		/// <summary>
		/// Called remotely to ask for a sync run.
		/// </summary>
		void OnNotifySyncRequest();
		SyncProcessStatus GetSyncProcessStatus();
		bool IsRunning ();
	}
}
