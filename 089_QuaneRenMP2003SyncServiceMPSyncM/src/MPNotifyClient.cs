/*
 * Serves as the remotable endpoint that a scheduling server calls over TCP. Each call asks
 * SyncManager for the current notifier and forwards the call to it. IsRunning answers false when
 * there is no notifier, while StartSync and GetSyncProcessStatus throw MPSyncException in that
 * case.
 */
using System;
using System.Runtime.Remoting;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	internal class MPNotifyClient : MarshalByRefObject, IScheduleSync
	{
		public MPNotifyClient()
		{
		}

		public override object InitializeLifetimeService()
		{
			// Disables lifetime service for this type
			return null;
		}


		/// <summary>
		/// The calling side asks this first and skips the client with a warning on false, so this
		/// call returns false instead of throwing.
		/// </summary>
		public bool IsRunning()
		{
			IMPSyncNotify syncNotify = SyncManager.GetIMPSyncNotify();
			if (syncNotify == null)
				return false;

			return syncNotify.IsRunning();
		}

		public void StartSync()
		{
			IMPSyncNotify syncNotify = SyncManager.GetIMPSyncNotify();
			if (syncNotify == null)
				throw new MPSyncException(CultureString.ScheduleSyncNotRunning);

			syncNotify.OnNotifySyncRequest();
		}

		public SyncProcessStatus GetSyncProcessStatus()
		{
			IMPSyncNotify syncNotify = SyncManager.GetIMPSyncNotify();
			if (syncNotify == null)
				throw new MPSyncException(CultureString.ScheduleSyncNotRunning);

			return syncNotify.GetSyncProcessStatus();
		}
	
	}
}
