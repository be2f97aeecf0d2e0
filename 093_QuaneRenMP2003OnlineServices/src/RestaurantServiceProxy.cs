using System;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using OnlineService = QuaneRen.MP2003.Globals.OnlineServices;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.OnlineServices
{
	/// <summary>
	/// Client for the restaurant order service, using the same remoting and timeout scheme as the
	/// refund proxy.
	/// </summary>
	public class RestaurantServiceProxy
	{
		string dataServerPath;
		int replyTimeout;

		public RestaurantServiceProxy(string dataServerPath, int replyTimeout)
		{
			this.dataServerPath = dataServerPath;
			this.replyTimeout = replyTimeout;
		}

		private IRestaurantService Server
		{
			get
			{
				try
				{
					// The endpoint name comes from ServiceInterfaceNames rather than a literal, so
					// it has to match the name the server registers.
					string otherRemoteEndPoint = string.Format("tcp://{0}/{1}", dataServerPath,
						ServiceInterfaceNames.RestaurantService);
					return (IRestaurantService)Activator.GetObject(typeof(IRestaurantService), otherRemoteEndPoint);
				}
				catch (Exception exc)
				{
					Log.Write(exc, this);
					throw new MPException(CultureStrings.ServerConnectionFailed, exc);
				}
			}
		}

		/// <summary>
		/// Same wait as in the refund proxy: poll every 10 ms until completion or replyTimeout
		/// milliseconds, then throw ResponseTimeout.
		/// </summary>
		private void SleepComplete(IAsyncResult asyncResult)
		{
			DateTime time = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, replyTimeout);
			while (!asyncResult.IsCompleted && DateTime.UtcNow < time)
				Thread.Sleep(10);
			if (!asyncResult.IsCompleted)
				throw new MPException(CultureStrings.ResponseTimeout);
		}

		private delegate void DeleteOrderSrv(int cashDeskId, Order order);
		private delegate int GetNextOrderNumSrv();
		private delegate Order GetOrderSrv(int cashDeskId, int hallId, int placeId, int orderNumber);
		private delegate Order[] GetOrdersSrv(int cashDeskId, int hallId, int placeId);
		private delegate Dictionary<int, PlaceStatus> GetPlacesStatusSrv(int cashDeskId, int hallId);
		private delegate bool IsRunningSrv();
		private delegate void PingSrv();
		private delegate void ReleaseBlockSrv(int cashDeskId, int hallId, int placeId);
		private delegate int SaveOrderSrv(int cashDeskId, Order order, bool releaseBlock);
		private delegate void ReleaseBlockSrv2(int hallId, int placeId);
	}
}
