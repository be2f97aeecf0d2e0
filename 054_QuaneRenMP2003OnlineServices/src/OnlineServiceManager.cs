using System;
using System.Runtime.Remoting;

namespace QuaneRen.MP2003.OnlineServices
{
	/// <summary>
	/// Online services of the data server: publishes PostponedRec and RefundRec on the server's remoting channel
	/// (tcp://host:port/PostponedRec, tcp://host:port/RefundService) and tells them whether the service is running.
	/// </summary>
	public sealed class OnlineServiceManager
	{
		private static readonly object sync = new object();
		private static bool isPublished = false;
		private static bool isRunning = false;

		private OnlineServiceManager()
		{
		}

		public static bool IsRunning
		{
			get { return isRunning; }
		}

		public static void Start()
		{
			lock (sync)
			{
				if (!isPublished)
				{
					RemotingConfiguration.RegisterWellKnownServiceType(
						typeof(PostponedRec), "PostponedRec", WellKnownObjectMode.SingleCall);
					RemotingConfiguration.RegisterWellKnownServiceType(
						typeof(RefundRec), "RefundService", WellKnownObjectMode.SingleCall);
					isPublished = true;
				}
				isRunning = true;
			}
		}

		public static void Stop()
		{
			lock (sync)
			{
				isRunning = false;
			}
		}
	}
}
