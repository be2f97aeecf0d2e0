/*
 * Reads the remote SystemType with a time limit. The read runs through an asynchronous delegate
 * call on a thread-pool thread while the caller waits on its handle. If the limit passes first, a
 * TimeoutException is logged and thrown, and the pending call is not awaited.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	internal static class SystemTypeLoader
	{
		private delegate SystemType LoadSystemTypeDelegate(IRemoteServiceBase remoteService);

		public static SystemType LoadSystemType(IRemoteServiceBase remoteService, int remoteTimeout)
		{
			// Method of loading with timeout
			LoadSystemTypeDelegate del = new LoadSystemTypeDelegate(ProceedLoading);
			IAsyncResult ar = del.BeginInvoke(remoteService, null, null);
			if (!ar.AsyncWaitHandle.WaitOne(remoteTimeout, false))
			{
				TimeoutException e = new TimeoutException(CultureStrings.SystemTypeGettinsTimeoutExpired);
				Log.Write(e, typeof(SystemTypeLoader));
				throw e;
			}
			// EndInvoke returns the value or rethrows any exception raised by the remote read.
			return del.EndInvoke(ar);
		}

		private static SystemType ProceedLoading(IRemoteServiceBase remoteService)
		{
			return remoteService.SystemType;
		}
	}

}
