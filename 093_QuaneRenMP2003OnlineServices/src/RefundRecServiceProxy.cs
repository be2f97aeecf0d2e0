using System.Data;
using System;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.OnlineServices;

namespace QuaneRen.MP2003.OnlineServices
{
	public class RefundRecServiceProxy
	{
		string dataServerPath;
		/// <summary>
		/// Maximum wait in milliseconds for one remote call, read by SleepComplete; with zero or a
		/// negative value, a call that has not already finished fails at once with a timeout.
		/// </summary>
		int replyTimeout;

		public RefundRecServiceProxy(string dataServerPath, int replyTimeout)
		{
			this.dataServerPath = dataServerPath;
			this.replyTimeout = replyTimeout;
		}

		/// <summary>
		/// Returns a new transparent remoting proxy on every read; Activator.GetObject does not
		/// contact the server, so an unreachable host usually shows up later as an exception from
		/// EndInvoke rather than here. A failure while building the proxy is logged and turned into
		/// an MPException with the connection-failed text.
		/// </summary>
		private RefundService Server
		{
			get
			{
				try
				{
					string otherRemoteEndPoint = string.Format("tcp://{0}/RefundService", dataServerPath);
					return (RefundService)Activator.GetObject(typeof(RefundService), otherRemoteEndPoint);
				}
				catch (Exception exc)
				{
					Log.Write(exc, this);
					throw new MPException(CultureStrings.ServerConnectionFailed, exc);
				}
			}
		}

		/// <summary>
		/// Pattern shared by the SystemType overloads: the delegate type picks the remote overload
		/// by signature, the call runs on a thread-pool thread, SleepComplete waits for it, and
		/// EndInvoke returns the data set or rethrows what the remote side threw. Exceptions raised
		/// inside the try, including the timeout MPException from SleepComplete and the connection
		/// MPException from Server, are logged and rewrapped, so the caller gets an MPException
		/// that carries the inner exception's message.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, string barcode)
		{
			try
			{
				// GetReceiptBarcodeDataSrv matches the (SystemType, string) overload of
				// RefundService.GetReceiptData, so the barcode lookup is bound here rather than
				// one of the int-keyed overloads.
				GetReceiptBarcodeDataSrv srv = new GetReceiptBarcodeDataSrv(Server.GetReceiptData);
				IAsyncResult ar = srv.BeginInvoke(systemType, barcode, null, null);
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
		/// Same flow as the barcode lookup; the (SystemType, int) delegate binds to the remote
		/// overload keyed by system ID alone.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, int systemID)
		{
			try
			{
				GetReceiptDataSrv1 srv = new GetReceiptDataSrv1(Server.GetReceiptData);
				IAsyncResult ar = srv.BeginInvoke(systemType, systemID, null, null);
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
		/// F variants add frecNum as a string in last position and bind to
		/// RefundService.GetReceiptFData; the S variants for the same key add srecNum as an int and
		/// bind to GetReceiptSData.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int systemID, string frecNum)
		{
			try
			{
				GetReceiptFDataSrv1 srv = new GetReceiptFDataSrv1(Server.GetReceiptFData);
				IAsyncResult ar = srv.BeginInvoke(systemType, systemID, frecNum, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int systemID, int srecNum)
		{
			try
			{
				GetReceiptSDataSrv1 srv = new GetReceiptSDataSrv1(Server.GetReceiptSData);
				IAsyncResult ar = srv.BeginInvoke(systemType, systemID, srecNum, null, null);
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
		/// Takes sareaID before systemID, matching GetReceiptDataSrv2; swapping the two int
		/// arguments still compiles but sends a different key.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, int sareaID, int systemID)
		{
			try
			{
				GetReceiptDataSrv2 srv = new GetReceiptDataSrv2(Server.GetReceiptData);
				IAsyncResult ar = srv.BeginInvoke(systemType, sareaID, systemID, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int sareaID, int systemID, string frecNum)
		{
			try
			{
				GetReceiptFDataSrv2 srv = new GetReceiptFDataSrv2(Server.GetReceiptFData);
				IAsyncResult ar = srv.BeginInvoke(systemType, sareaID, systemID, frecNum, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int sareaID, int systemID, int srecNum)
		{
			try
			{
				GetReceiptSDataSrv2 srv = new GetReceiptSDataSrv2(Server.GetReceiptSData);
				IAsyncResult ar = srv.BeginInvoke(systemType, sareaID, systemID, srecNum, null, null);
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
		/// The variants taking recDate put it right after systemType, in the same order as their
		/// Srv4 and Srv5 delegates.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int systemID)
		{
			try
			{
				GetReceiptDataSrv4 srv = new GetReceiptDataSrv4(Server.GetReceiptData);
				IAsyncResult ar = srv.BeginInvoke(systemType, recDate, systemID, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int systemID, string frecNum)
		{
			try
			{
				GetReceiptFDataSrv4 srv = new GetReceiptFDataSrv4(Server.GetReceiptFData);
				IAsyncResult ar = srv.BeginInvoke(systemType, recDate, systemID, frecNum, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int systemID, int srecNum)
		{
			try
			{
				GetReceiptSDataSrv4 srv = new GetReceiptSDataSrv4(Server.GetReceiptSData);
				IAsyncResult ar = srv.BeginInvoke(systemType, recDate, systemID, srecNum, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int sareaID, int systemID)
		{
			try
			{
				GetReceiptDataSrv5 srv = new GetReceiptDataSrv5(Server.GetReceiptData);
				IAsyncResult ar = srv.BeginInvoke(systemType, recDate, sareaID, systemID, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int sareaID, int systemID, string frecNum)
		{
			try
			{
				GetReceiptFDataSrv5 srv = new GetReceiptFDataSrv5(Server.GetReceiptFData);
				IAsyncResult ar = srv.BeginInvoke(systemType, recDate, sareaID, systemID, frecNum, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int sareaID, int systemID, int srecNum)
		{
			try
			{
				GetReceiptSDataSrv5 srv = new GetReceiptSDataSrv5(Server.GetReceiptSData);
				IAsyncResult ar = srv.BeginInvoke(systemType, recDate, sareaID, systemID, srecNum, null, null);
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
		/// sareaID is a string here, and GetReceiptDataSrv3 binds to the remote GetReceiptData
		/// overload that takes the same (SystemType, string, int, string) parameters.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, string sareaID, int systemID, string frecNum)
		{
			try
			{
				GetReceiptDataSrv3 srv = new GetReceiptDataSrv3(Server.GetReceiptData);
				IAsyncResult ar = srv.BeginInvoke(systemType, sareaID, systemID, frecNum, null, null);
				SleepComplete(ar);
				return srv.EndInvoke(ar);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPException(e.Message, e);
			}
		}

		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, string sareaID, int systemID, string frecNum)
		{
			try
			{
				GetReceiptDataSrv6 srv = new GetReceiptDataSrv6(Server.GetReceiptData);
				IAsyncResult ar = srv.BeginInvoke(systemType, recDate, sareaID, systemID, frecNum, null, null);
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
		/// Returns the server's answer, but a server that does not answer within replyTimeout
		/// produces an MPException rather than false.
		/// </summary>
		public bool IsRunning()
		{
			try
			{
				IsRunningSrv srv = new IsRunningSrv(Server.IsRunning);
				IAsyncResult ar = srv.BeginInvoke(null, null);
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
		/// Builds a new, empty DataTable on every read, so callers never share one instance. It
		/// only defines the schema and holds no rows: ten columns, with ids as Int32, receipt data
		/// as a byte array, time as a string, and the update-number and delete-flag fields as
		/// Int16.
		/// </summary>
		public DataTable AvansTable
		{
			get
			{
				DataTable dt = new DataTable(SyncConst.AvansRec.TableName);
				dt.Columns.Add(SyncConst.AvansRec.CashierID, typeof(Int32));
				dt.Columns.Add(SyncConst.AvansRec.CashierName, typeof(String));
				dt.Columns.Add(SyncConst.AvansRec.AvansRecData, typeof(Byte[]));
				dt.Columns.Add(SyncConst.AvansRec.AvansRecNum, typeof(Int32));
				dt.Columns.Add(SyncConst.AvansRec.AvansRecTime, typeof(String));
				dt.Columns.Add(SyncConst.AvansRec.SareaID, typeof(Int32));
				dt.Columns.Add(SyncConst.AvansRec.SessID, typeof(Int32));
				dt.Columns.Add(SyncConst.AvansRec.SystemID, typeof(Int32));
				dt.Columns.Add(SyncConst.UpdateNumField, typeof(Int16));
				dt.Columns.Add(SyncConst.DelFlagField, typeof(Int16));

				return dt;
			}
		}

		/// <summary>
		/// Polls every 10 ms until the async call completes or replyTimeout milliseconds pass,
		/// measured on UtcNow so that local clock shifts do not move the deadline. Example:
		/// replyTimeout 3000 gives a deadline 3 s ahead and about 300 polls, and the last check can
		/// overrun the deadline by up to one 10 ms sleep.
		/// </summary>
		private void SleepComplete(IAsyncResult asyncResult)
		{
			DateTime time = DateTime.UtcNow + new TimeSpan(0, 0, 0, 0, replyTimeout);
			while (!asyncResult.IsCompleted && DateTime.UtcNow < time)
				Thread.Sleep(10);
			// Checked again after the loop because the loop can end on the deadline even when the
			// call finished in the same instant; only an unfinished call throws.
			if (!asyncResult.IsCompleted)
				throw new MPException(CultureStrings.ResponseTimeout);
		}

		/// <summary>
		/// These private delegate types copy the remote method signatures so BeginInvoke and
		/// EndInvoke can run each remote call asynchronously; their parameter lists decide which
		/// RefundService overload each method group binds to.
		/// </summary>
		private delegate bool IsRunningSrv();

		private delegate OfflineReceiptDataSet GetReceiptDataSrv1(SystemType systemType, int systemID);
		private delegate OfflineReceiptDataSet GetReceiptDataSrv2(SystemType systemType, int sareaID, int systemID);
		private delegate OfflineReceiptDataSet GetReceiptDataSrv3(SystemType systemType, string sareaID, int systemID, string frecNum);
		private delegate OfflineReceiptDataSet GetReceiptDataSrv4(SystemType systemType, DateTime recDate, int systemID);
		private delegate OfflineReceiptDataSet GetReceiptDataSrv5(SystemType systemType, DateTime recDate, int sareaID, int systemID);
		private delegate OfflineReceiptDataSet GetReceiptDataSrv6(SystemType systemType, DateTime recDate, string sareaID, int systemID, string frecNum);
		
		private delegate OfflineReceiptDataSet GetReceiptFDataSrv1(SystemType systemType, int systemID, string frecNum);
		private delegate OfflineReceiptDataSet GetReceiptFDataSrv2(SystemType systemType, int sareaID, int systemID, string frecNum);
		private delegate OfflineReceiptDataSet GetReceiptFDataSrv4(SystemType systemType, DateTime recDate, int systemID, string frecNum);
		private delegate OfflineReceiptDataSet GetReceiptFDataSrv5(SystemType systemType, DateTime recDate, int sareaID, int systemID, string frecNum);
		
		private delegate OfflineReceiptDataSet GetReceiptSDataSrv1(SystemType systemType, int systemID, int srecNum);
		private delegate OfflineReceiptDataSet GetReceiptSDataSrv2(SystemType systemType, int sareaID, int systemID, int srecNum);
		private delegate OfflineReceiptDataSet GetReceiptSDataSrv4(SystemType systemType, DateTime recDate, int systemID, int srecNum);
		private delegate OfflineReceiptDataSet GetReceiptSDataSrv5(SystemType systemType, DateTime recDate, int sareaID, int systemID, int srecNum);

		private delegate OfflineReceiptDataSet GetSalesDiscSrv(SystemType systemType, int systemID, int sareaID, int srecNum, int sessId);
		private delegate OfflineReceiptDataSet GetReceiptBarcodeDataSrv(SystemType systemType, string barcode);

		/// <summary>
		/// Delegate for GetReceiptDataExt
		/// </summary>
		private delegate RefundServiceDataSet GetReceiptDataExtDelegate(string barcode);
		private delegate RefundServiceDataSet GetReceiptDataExtDelegate1(int systemID);
		private delegate RefundServiceDataSet GetReceiptDataExtDelegate2(int sareaID, int systemID);
		private delegate RefundServiceDataSet GetReceiptDataExtDelegate3(DateTime recDate, int systemID);
		private delegate RefundServiceDataSet GetReceiptDataExtDelegate4(DateTime recDate, int sareaID, int systemID);
		private delegate RefundServiceDataSet GetReceiptFDataExtDelegate1(int systemID, string frecNum);
		private delegate RefundServiceDataSet GetReceiptFDataExtDelegate2(int sareaID, int systemID, string frecNum);
		private delegate RefundServiceDataSet GetReceiptFDataExtDelegate3(DateTime recDate, int systemID, string frecNum);
		private delegate RefundServiceDataSet GetReceiptFDataExtDelegate4(DateTime recDate, int sareaID, int systemID, string frecNum);
		private delegate RefundServiceDataSet GetReceiptSDataExtDelegate1(int systemID, int srecNum);
		private delegate RefundServiceDataSet GetReceiptSDataExtDelegate2(int sareaID, int systemID, int srecNum);
		private delegate RefundServiceDataSet GetReceiptSDataExtDelegate3(DateTime recDate, int systemID, int srecNum);
		private delegate RefundServiceDataSet GetReceiptSDataExtDelegate4(DateTime recDate, int sareaID, int systemID, int srecNum);

		/// <summary>
		/// Ext pattern: no SystemType argument and a RefundServiceDataSet result. Server is read
		/// before the try, so a connection MPException escapes without the extra log entry. Inside
		/// the try, an exception is logged without the sender and rethrown unchanged by throw;,
		/// which keeps its type and stack trace instead of wrapping it.
		/// </summary>
		public RefundServiceDataSet GetReceiptData(string barcode)
		{
			// Despite the public name, this binds to the barcode overload of the remote
			// GetReceiptDataExt.
			GetReceiptDataExtDelegate method = new GetReceiptDataExtDelegate(Server.GetReceiptDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(barcode, null, null);
				SleepComplete(ar);

				// EndInvoke rethrows an exception raised on the remote side, and the catch below
				// logs it and passes it on as is.
				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptDataExt(int systemID)
		{
			GetReceiptDataExtDelegate1 method = new GetReceiptDataExtDelegate1(Server.GetReceiptDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(systemID, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptFDataExt(int systemID, string frecNum)
		{
			GetReceiptFDataExtDelegate1 method = new GetReceiptFDataExtDelegate1(Server.GetReceiptFDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(systemID, frecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptSDataExt(int systemID, int srecNum)
		{
			GetReceiptSDataExtDelegate1 method = new GetReceiptSDataExtDelegate1(Server.GetReceiptSDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(systemID, srecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}

		/// <summary>
		/// Same argument order as the SystemType variants: sareaID comes before systemID in each
		/// Ext overload that takes both.
		/// </summary>
		public RefundServiceDataSet GetReceiptDataExt(int sareaID, int systemID)
		{
			GetReceiptDataExtDelegate2 method = new GetReceiptDataExtDelegate2(Server.GetReceiptDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(sareaID, systemID, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptFDataExt(int sareaID, int systemID, string frecNum)
		{
			GetReceiptFDataExtDelegate2 method = new GetReceiptFDataExtDelegate2(Server.GetReceiptFDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(sareaID, systemID, frecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptSDataExt(int sareaID, int systemID, int srecNum)
		{
			GetReceiptSDataExtDelegate2 method = new GetReceiptSDataExtDelegate2(Server.GetReceiptSDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(sareaID, systemID, srecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}

		public RefundServiceDataSet GetReceiptDataExt(DateTime recDate, int systemID)
		{
			GetReceiptDataExtDelegate3 method = new GetReceiptDataExtDelegate3(Server.GetReceiptDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(recDate, systemID, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptFDataExt(DateTime recDate, int systemID, string frecNum)
		{
			GetReceiptFDataExtDelegate3 method = new GetReceiptFDataExtDelegate3(Server.GetReceiptFDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(recDate, systemID, frecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptSDataExt(DateTime recDate, int systemID, int srecNum)
		{
			GetReceiptSDataExtDelegate3 method = new GetReceiptSDataExtDelegate3(Server.GetReceiptSDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(recDate, systemID, srecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}

		/// <summary>
		/// Full key of date, area and system; the F and S variants below append frecNum or srecNum
		/// to it.
		/// </summary>
		public RefundServiceDataSet GetReceiptDataExt(DateTime recDate, int sareaID, int systemID)
		{
			GetReceiptDataExtDelegate4 method = new GetReceiptDataExtDelegate4(Server.GetReceiptDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(recDate, sareaID, systemID, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptFDataExt(DateTime recDate, int sareaID, int systemID, string frecNum)
		{
			GetReceiptFDataExtDelegate4 method = new GetReceiptFDataExtDelegate4(Server.GetReceiptFDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(recDate, sareaID, systemID, frecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
		public RefundServiceDataSet GetReceiptSDataExt(DateTime recDate, int sareaID, int systemID, int srecNum)
		{
			GetReceiptSDataExtDelegate4 method = new GetReceiptSDataExtDelegate4(Server.GetReceiptSDataExt);
			IAsyncResult ar = null;
			try
			{
				ar = method.BeginInvoke(recDate, sareaID, systemID, srecNum, null, null);
				SleepComplete(ar);

				return method.EndInvoke(ar);

			}
			catch (Exception exc)
			{
				Log.Write(exc);
				throw;
			}
		}
	}
}
