namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	/// <summary>
	/// If synchronization process is running?
	/// </summary>
	internal enum SyncProcessStatus
	{
		/// <summary>
		/// Values start at 1, so the default of 0 is not a named status.
		/// </summary>
		stRunning = 1,
		stFinishedOk=2,
		stFinishedError=3,
		stTerminated = 4,
		stWaiting = 5
	}
}
