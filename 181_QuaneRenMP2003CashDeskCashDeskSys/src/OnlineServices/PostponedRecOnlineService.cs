/*
 * Gives blocking access, with a timeout, to the remote PostponedRec object on the data server over
 * .NET Remoting TCP. Each public method wraps a server method in a delegate and starts it with
 * BeginInvoke. Wait then blocks on the wait handle, and only after that does EndInvoke return the
 * result or rethrow the remote exception. Server builds a new proxy for every call.
 */
using System;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices
{
	/// <summary>
	/// Отложенные чеки на сервере данных (054 PostponedRec, опубликованный на его канале): каждый вызов
	/// ждёт ответа не дольше replyTimeout мс.
	/// </summary>
	public class PostponedRecOnlineService
	{
		/// <summary>
		/// These delegates match the server methods; they exist only so those methods can run
		/// through BeginInvoke.
		/// </summary>
		private delegate DataTable GetAllReceiptsFromSareaSrv(TimeSpan timePeriod, int sareaId);
		private delegate DataTable GetReceiptSrv(int recNum, int sessID, int systemID, int sareaID);
		private delegate void AddReceiptSrv(DataTable rowToAdd);

		private readonly string dataServerPath;
		private readonly int replyTimeout;

		public PostponedRecOnlineService(string dataServerPath, int replyTimeout)
		{
			this.dataServerPath = dataServerPath;
			this.replyTimeout = replyTimeout;
		}

		/// <summary>Пустая таблица отложенных чеков в том виде, в каком её принимает AddReceipt.</summary>
		public DataTable PostponedTable
		{
			get
			{
				DataTable table = new DataTable(SyncConst.PostponedRec.TableName);
				table.Columns.Add(SyncConst.PostponedRec.CashierID, typeof(int));
				table.Columns.Add(SyncConst.PostponedRec.CashierName, typeof(string));
				table.Columns.Add(SyncConst.PostponedRec.PostponedRecData, typeof(byte[]));
				table.Columns.Add(SyncConst.PostponedRec.PostponedRecNum, typeof(int));
				table.Columns.Add(SyncConst.PostponedRec.PostponedRecTime, typeof(string));
				table.Columns.Add(SyncConst.PostponedRec.SareaID, typeof(int));
				table.Columns.Add(SyncConst.PostponedRec.SessID, typeof(int));
				table.Columns.Add(SyncConst.PostponedRec.SystemID, typeof(int));
				table.Columns.Add(SyncConst.UpdateNumField, typeof(short));
				table.Columns.Add(SyncConst.DelFlagField, typeof(short));
				return table;
			}
		}

		/// <summary>Отложенные чеки торговой точки sareaId за последние timePeriod.</summary>
		public DataTable GetAllReceiptsFromSarea(TimeSpan timePeriod, int sareaId)
		{
			GetAllReceiptsFromSareaSrv server = new GetAllReceiptsFromSareaSrv(Server.GetAllReceiptsFromSarea);
			IAsyncResult ar = server.BeginInvoke(timePeriod, sareaId, null, null);
			// On timeout Wait throws MPException, and EndInvoke is not reached.
			Wait(ar);
			return server.EndInvoke(ar);
		}

		public DataTable GetReceipt(int recNum, int sessID, int systemID, int sareaID)
		{
			GetReceiptSrv server = new GetReceiptSrv(Server.GetReceipt);
			IAsyncResult ar = server.BeginInvoke(recNum, sessID, systemID, sareaID, null, null);
			Wait(ar);
			return server.EndInvoke(ar);
		}

		public void AddReceipt(DataTable rowToAdd)
		{
			AddReceiptSrv server = new AddReceiptSrv(Server.AddReceipt);
			IAsyncResult ar = server.BeginInvoke(rowToAdd, null, null);
			Wait(ar);
			server.EndInvoke(ar);
		}

		private QuaneRen.MP2003.OnlineServices.PostponedRec Server
		{
			get
			{
				// Activator.GetObject only creates a proxy. The connection is made when a method
				// is invoked, so an unreachable server shows up either as the timeout in Wait or
				// as an exception from EndInvoke.
				return (QuaneRen.MP2003.OnlineServices.PostponedRec)Activator.GetObject(typeof(QuaneRen.MP2003.OnlineServices.PostponedRec),
					string.Format("tcp://{0}/PostponedRec", dataServerPath));
			}
		}

		private void Wait(IAsyncResult asyncResult)
		{
			// replyTimeout is in milliseconds: 5000 waits five seconds, and -1 waits without
			// limit. WaitOne returns true as soon as the call ends, even when it ended with an
			// exception.
			if (!asyncResult.AsyncWaitHandle.WaitOne(replyTimeout))
			{
				throw new MPException(string.Format("Сервер данных {0} не ответил за {1} мс.", dataServerPath, replyTimeout));
			}
		}
	}
}
