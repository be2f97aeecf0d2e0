/*
 * Connects to a remote tariffication service over TCP and waits for its asynchronous replies. The
 * Server property builds a remoting proxy from the data server path, and SleepComplete polls a
 * pending call until it finishes or the reply timeout passes.
 */
using System;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.OnlineServices
{
	public class TarifficationServiceProxy
	{
		public TarifficationServiceProxy(string dataServerPath, int replyTimeout)
		{
			this.dataServerPath = dataServerPath;
			this.replyTimeout= replyTimeout;
		}

		private ITarifService Server
		{
			get
			{
				try
				{
					// The URL joins the data server path with the service's registered name, and
					// each read of Server creates a new proxy.
					string serverPath= string.Format("tcp://{0}/{1}", dataServerPath,
						ServiceInterfaceNames.TarifficationService);
					return (ITarifService)Activator.GetObject(typeof(ITarifService), serverPath);
				}
				catch (Exception exc)
				{
					// The error is logged before it is wrapped, so callers get a
					// connection-failure error that still carries the cause.
					Log.Write(exc, this);
					throw new QuaneRen.MP2003.Globals.MPException(
						CultureStrings.ServerConnectionFailed, exc);
				}
			}
		}

		private void SleepComplete(IAsyncResult asyncResult)
		{
			// replyTimeout is in milliseconds. For example, 5000 allows up to five seconds of
			// polling in 10 ms steps.
			DateTime timeOut= DateTime.UtcNow+new TimeSpan(0,0,0,0, replyTimeout);
			while (!asyncResult.IsCompleted && DateTime.UtcNow<timeOut)
			{
				Thread.Sleep(10);
			}
			// The timeout error does not cancel the remote call.
			if(!asyncResult.IsCompleted)
				throw new MPException(CultureStrings.ResponseTimeout);
		}

		string dataServerPath;
		int replyTimeout;

		delegate TarifficationInfo GetTarifficationInfoSrv(Guid session);
		delegate TarifficationInfo PauseSrv(Guid session);
		delegate void StartSrv(Guid session, int hallNumber, int placeNumber);
		delegate TarifficationInfo StopSrv(Guid session);
	}
}
