/*
 * Forwards restaurant order and place operations to a remote IRestaurantService over .NET
 * Remoting, waiting at most replyTimeout milliseconds per call. Each public method binds a
 * delegate to the interface method, starts it with BeginInvoke, polls it with SleepComplete and
 * finishes with EndInvoke. Failures raised inside the try, including a timeout, are logged and
 * rethrown as an MPException carrying the inner message. The remoting proxy is rebuilt on each
 * Server access, so the only stored state is the path and the timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.OnlineServices
{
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
		/// Same deadline polling as in the refund proxy: 10 ms sleeps until completion or
		/// replyTimeout ms, then an MPException with the timeout text, which the callers below wrap
		/// once more.
		/// </summary>
		private void SleepComplete(IAsyncResult asyncResult)
		{
			DateTime time = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, replyTimeout);
			while (!asyncResult.IsCompleted && DateTime.UtcNow < time)
				Thread.Sleep(10);
			if (!asyncResult.IsCompleted)
				throw new MPException(CultureStrings.ResponseTimeout);
		}

		/// <summary>
		/// Delegate signatures mirror IRestaurantService so that each call gets BeginInvoke and
		/// EndInvoke.
		/// </summary>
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

		/// <summary>
		/// Saves the desk's order of a place; returns its number (a new one for number 0).
		/// </summary>
		public int SaveOrder(int cashDeskId, Order order, bool releaseBlock)
		{
			try
			{
				SaveOrderSrv srv = new SaveOrderSrv(Server.SaveOrder);
				IAsyncResult ar = srv.BeginInvoke(cashDeskId, order, releaseBlock, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		/// <summary>
		/// EndInvoke is still called although nothing is returned, because it is what surfaces an
		/// exception thrown by the remote DeleteOrder.
		/// </summary>
		public void DeleteOrder(int cashDeskId, Order order)
		{
			try
			{
				DeleteOrderSrv srv = new DeleteOrderSrv(Server.DeleteOrder);
				IAsyncResult ar = srv.BeginInvoke(cashDeskId, order, null, null);
				SleepComplete(ar);
				srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public Order GetOrder(int cashDeskId, int hallId, int placeId, int orderNumber)
		{
			try
			{
				GetOrderSrv srv = new GetOrderSrv(Server.GetOrder);
				IAsyncResult ar = srv.BeginInvoke(cashDeskId, hallId, placeId, orderNumber, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public Order[] GetOrders(int cashDeskId, int hallId, int placeId)
		{
			try
			{
				GetOrdersSrv srv = new GetOrdersSrv(Server.GetOrders);
				IAsyncResult ar = srv.BeginInvoke(cashDeskId, hallId, placeId, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		/// <summary>
		/// The result maps an int key to a PlaceStatus and is passed back as the server returns it,
		/// without inspection here.
		/// </summary>
		public Dictionary<int, PlaceStatus> GetPlacesStatus(int cashDeskId, int hallId)
		{
			try
			{
				GetPlacesStatusSrv srv = new GetPlacesStatusSrv(Server.GetPlacesStatus);
				IAsyncResult ar = srv.BeginInvoke(cashDeskId, hallId, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		/// <summary>
		/// Releases the desk's lock of a place.
		/// </summary>
		public void ReleaseBlock(int cashDeskId, int hallId, int placeId)
		{
			try
			{
				ReleaseBlockSrv srv = new ReleaseBlockSrv(Server.ReleaseBlock);
				IAsyncResult ar = srv.BeginInvoke(cashDeskId, hallId, placeId, null, null);
				SleepComplete(ar);
				srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}
	}
}
