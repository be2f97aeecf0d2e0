namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	/// <summary>
	/// Interface for the MP Sync MAnager
	/// </summary>
	internal interface IScheduleSync
	{
		/// <summary>
		/// Starts a scheduled synchronisation run.
		/// </summary>
		void StartSync();
		bool IsRunning();
		SyncProcessStatus GetSyncProcessStatus();
	}
}
