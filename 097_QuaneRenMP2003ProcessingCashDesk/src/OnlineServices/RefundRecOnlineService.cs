using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.OnlineServices;

namespace QuaneRen.MP2003.ProcessingCashDesk.OnlineServices
{
	/// <summary>
	/// Клиент службы возвратов сервера данных (166 RefundService, tcp://&lt;сервер данных&gt;/RefundService): каждый
	/// вызов ждёт ответа не дольше заданного времени.
	/// </summary>
	public partial class RefundRecOnlineService
	{
		private readonly string dataServerPath;
		private readonly int replyTimeout;

		/// <param name="dataServerPath">Адрес сервера данных (хост:порт).</param>
		/// <param name="replyTimeout">Время ожидания ответа, мс.</param>
		public RefundRecOnlineService(string dataServerPath, int replyTimeout)
		{
			this.dataServerPath = dataServerPath;
			this.replyTimeout = replyTimeout;
		}

		private RefundService Server
		{
			get
			{
				if (string.IsNullOrEmpty(dataServerPath))
				{
					throw new MPOnlineServiceException(CultureStrings.DataServerNotSpecified);
				}
				return (RefundService)Activator.GetObject(typeof(RefundService), string.Format("tcp://{0}/RefundService", dataServerPath));
			}
		}

		private delegate RefundServiceDataSet GetReceiptDataExtDelegate(Guid[] accountDocIds);

		/// <summary>
		/// Чеки, оплаченные документами счёта; нет ответа за время ожидания или ошибка сервера - MPOnlineServiceException.
		/// </summary>
		public RefundServiceDataSet GetReceiptDataExt(Guid[] accountDocIds)
		{
			try
			{
				GetReceiptDataExtDelegate method = new GetReceiptDataExtDelegate(Server.GetReceiptDataExt);
				IAsyncResult ar = method.BeginInvoke(accountDocIds, null, null);
				if (!ar.AsyncWaitHandle.WaitOne(replyTimeout, false))
				{
					throw new MPOnlineServiceException(CultureStrings.DataServerTimeout);
				}
				return method.EndInvoke(ar);
			}
			catch (MPOnlineServiceException e)
			{
				Log.Write(e, this);
				throw;
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw new MPOnlineServiceException(e.Message, e);
			}
		}
	}
}
