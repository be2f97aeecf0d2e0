using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals.OnlineServices;
using QuaneRen.MP2003.OnlineServices;
using QuaneRen.MP2003.DocManager.Enviroment;

namespace QuaneRen.MP2003.DocManager.Repository
{
	/// <summary>
	/// Поиск чеков кассы для возврата через службу возвратов сервера данных (tcp://&lt;DataServerPath&gt;/RefundService).
	/// Адрес сервера данных (хост:порт) берётся из параметра DataServerPath файла настроек (нет его - порт сервера
	/// данных по умолчанию, 7070: адрес без порта служба удалённого доступа не открывает).
	/// </summary>
	internal class ReceiptRepository
	{
		public const string PRM_DATASERVERPATH = "DataServerPath";
		private const int ReplyTimeout = 30000;

		private readonly RefundRecServiceProxy proxy;

		public ReceiptRepository()
			: this(new RefundRecServiceProxy(FileSettings.GetString(PRM_DATASERVERPATH, "127.0.0.1:7070"), ReplyTimeout))
		{
		}

		public ReceiptRepository(RefundRecServiceProxy proxy)
		{
			this.proxy = proxy;
		}

		/// <summary>
		/// Чек по штрихкоду чека.
		/// </summary>
		public RefundServiceDataSet FindReceipts(string barcode)
		{
			return proxy.GetReceiptData(barcode);
		}

		/// <summary>
		/// Чеки кассы systemID; торговая точка, дата и номер чека (фискальный или системный) сужают поиск,
		/// если заданы.
		/// </summary>
		public RefundServiceDataSet FindReceipts(int systemID, int? sareaID, string receiptNum,
			ReceiptNumSearchType searchType, DateTime? receiptDate)
		{
			if (receiptNum == null)
			{
				if (receiptDate.HasValue)
					return sareaID.HasValue
						? proxy.GetReceiptDataExt(receiptDate.Value, sareaID.Value, systemID)
						: proxy.GetReceiptDataExt(receiptDate.Value, systemID);
				return sareaID.HasValue
					? proxy.GetReceiptDataExt(sareaID.Value, systemID)
					: proxy.GetReceiptDataExt(systemID);
			}

			if (searchType == ReceiptNumSearchType.Fiscal)
			{
				if (receiptDate.HasValue)
					return sareaID.HasValue
						? proxy.GetReceiptFDataExt(receiptDate.Value, sareaID.Value, systemID, receiptNum)
						: proxy.GetReceiptFDataExt(receiptDate.Value, systemID, receiptNum);
				return sareaID.HasValue
					? proxy.GetReceiptFDataExt(sareaID.Value, systemID, receiptNum)
					: proxy.GetReceiptFDataExt(systemID, receiptNum);
			}

			int srecNum = Convert.ToInt32(receiptNum);
			if (receiptDate.HasValue)
				return sareaID.HasValue
					? proxy.GetReceiptSDataExt(receiptDate.Value, sareaID.Value, systemID, srecNum)
					: proxy.GetReceiptSDataExt(receiptDate.Value, systemID, srecNum);
			return sareaID.HasValue
				? proxy.GetReceiptSDataExt(sareaID.Value, systemID, srecNum)
				: proxy.GetReceiptSDataExt(systemID, srecNum);
		}
	}
}
