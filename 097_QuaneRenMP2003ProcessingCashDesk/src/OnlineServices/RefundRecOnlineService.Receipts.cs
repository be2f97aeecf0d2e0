/*
 * Finds receipts for refunds on the data server. Every lookup except the account document one goes
 * straight through a proxy that is created on first use from dataServerPath and replyTimeout and
 * then reused. The account document lookup instead calls Server through an asynchronous delegate
 * and waits at most replyTimeout. It turns a timeout or any other failure into a logged
 * MPOnlineServiceException.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.OnlineServices;

namespace QuaneRen.MP2003.ProcessingCashDesk.OnlineServices
{
	/// <summary>
	/// Поиск чека для возврата на сервере данных: через клиент его службы возвратов (093 RefundRecServiceProxy,
	/// tcp://&lt;сервер данных&gt;/RefundService) с тем же временем ожидания ответа.
	/// </summary>
	public partial class RefundRecOnlineService
	{
		private RefundRecServiceProxy proxy;

		private RefundRecServiceProxy Proxy
		{
			get
			{
				// The path is checked on every access, so an empty path throws
				// MPOnlineServiceException even after a proxy exists. The cached proxy keeps the
				// path and timeout it was built with.
				if (string.IsNullOrEmpty(dataServerPath))
				{
					throw new MPOnlineServiceException(CultureStrings.DataServerNotSpecified);
				}
				if (proxy == null)
				{
					proxy = new RefundRecServiceProxy(dataServerPath, replyTimeout);
				}
				return proxy;
			}
		}

		/// <summary>
		/// Служба возвратов отвечает, что работает; сервер не задан, не отвечает или недоступен - false (ошибка в журнале).
		/// </summary>
		public bool IsRunning()
		{
			// Only MPException is caught, logged and turned into false; any other exception type
			// reaches the caller.
			try
			{
				return Proxy.IsRunning();
			}
			catch (MPException e)
			{
				Log.Write(e, this);
				return false;
			}
		}

		/// <summary>
		/// Matches Server.GetReceiptData so that call can be started with BeginInvoke and bounded
		/// by a wait.
		/// </summary>
		private delegate OfflineReceiptDataSet GetReceiptDataDelegate(Guid[] accountDocIds);

		/// <summary>
		/// Чеки, оплаченные документами счёта (накладные клиента); нет ответа за время ожидания или ошибка сервера -
		/// MPOnlineServiceException.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptData(Guid[] accountDocIds)
		{
			try
			{
				GetReceiptDataDelegate method = new GetReceiptDataDelegate(Server.GetReceiptData);
				IAsyncResult ar = method.BeginInvoke(accountDocIds, null, null);
				// If the wait handle is not signalled within replyTimeout, the method throws
				// without calling EndInvoke, and the server call keeps running on its own.
				if (!ar.AsyncWaitHandle.WaitOne(replyTimeout, false))
				{
					throw new MPOnlineServiceException(CultureStrings.DataServerTimeout);
				}
				// EndInvoke returns the result, or rethrows an exception raised by the server
				// call, which the general catch below wraps with the original as inner exception.
				return method.EndInvoke(ar);
			}
			catch (MPOnlineServiceException e)
			{
				// Logged and rethrown as is. This catch comes first so the timeout exception is
				// not wrapped a second time by the general catch.
				Log.Write(e, this);
				throw;
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPOnlineServiceException(e.Message, e);
			}
		}

		/// <summary>
		/// These overloads select receipts by barcode, or by systemID combined with sareaID and/or
		/// recDate, and the F and S variants add frecNum or srecNum. Each forwards its arguments
		/// unchanged and, unlike the lookup above, neither logs nor wraps proxy exceptions.
		/// </summary>
		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, string barcode)
		{
			return Proxy.GetReceiptData(systemType, barcode);
		}

		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, int systemID)
		{
			return Proxy.GetReceiptData(systemType, systemID);
		}

		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int systemID, string frecNum)
		{
			return Proxy.GetReceiptFData(systemType, systemID, frecNum);
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int systemID, int srecNum)
		{
			return Proxy.GetReceiptSData(systemType, systemID, srecNum);
		}

		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, int sareaID, int systemID)
		{
			return Proxy.GetReceiptData(systemType, sareaID, systemID);
		}

		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int sareaID, int systemID, string frecNum)
		{
			return Proxy.GetReceiptFData(systemType, sareaID, systemID, frecNum);
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int sareaID, int systemID, int srecNum)
		{
			return Proxy.GetReceiptSData(systemType, sareaID, systemID, srecNum);
		}

		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int systemID)
		{
			return Proxy.GetReceiptData(systemType, recDate, systemID);
		}

		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int systemID, string frecNum)
		{
			return Proxy.GetReceiptFData(systemType, recDate, systemID, frecNum);
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int systemID, int srecNum)
		{
			return Proxy.GetReceiptSData(systemType, recDate, systemID, srecNum);
		}

		public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int sareaID, int systemID)
		{
			return Proxy.GetReceiptData(systemType, recDate, sareaID, systemID);
		}

		public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int sareaID, int systemID, string frecNum)
		{
			return Proxy.GetReceiptFData(systemType, recDate, sareaID, systemID, frecNum);
		}

		public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int sareaID, int systemID, int srecNum)
		{
			return Proxy.GetReceiptSData(systemType, recDate, sareaID, systemID, srecNum);
		}
	}
}
