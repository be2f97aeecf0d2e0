/*
 * Remote contract of the data server's refund service; each method returns receipts chosen by a
 * different combination of keys. The OfflineReceiptDataSet overloads take a SystemType and return
 * flat SALES lines. The Ext overloads return a RefundServiceDataSet with headers, payments, sale
 * positions and refund positions. F methods look up by the fiscal number frecNum, a string, and S
 * methods by the system number srecNum, an int; the Guid[] overloads select by account document
 * ids.
 */
using System;

namespace QuaneRen.MP2003.Globals.OnlineServices
{
	/// <summary>
	/// Служба возвратов сервера данных (tcp://&lt;сервер данных&gt;/RefundService), как её вызывает клиент 093
	/// (RefundRecServiceProxy): чеки кассы для возврата по штрихкоду, номеру кассы, торговой точке, дате,
	/// фискальному (F) или системному (S) номеру; Ext - данные чеков для документов счёта; по Guid[] - чеки,
	/// оплаченные документами счёта процессинга (097 RefundRecOnlineService: выписка и счета-фактуры).
	/// </summary>
	public interface RefundService
	{
		/// <summary>
		/// Lets a client check that the remote object responds before it issues a lookup.
		/// </summary>
		bool IsRunning();

		OfflineReceiptDataSet GetReceiptData(SystemType systemType, string barcode);
		OfflineReceiptDataSet GetReceiptData(SystemType systemType, int systemID);
		OfflineReceiptDataSet GetReceiptData(SystemType systemType, int sareaID, int systemID);
		/// <summary>
		/// Here sareaID is a string, while GetReceiptFData takes an int sareaID with the same other
		/// parameters. The two lookups differ only by that parameter type and by method name.
		/// </summary>
		OfflineReceiptDataSet GetReceiptData(SystemType systemType, string sareaID, int systemID, string frecNum);
		OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int systemID);
		OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int sareaID, int systemID);
		OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, string sareaID, int systemID, string frecNum);

		OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int systemID, string frecNum);
		OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int sareaID, int systemID, string frecNum);
		OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int systemID, string frecNum);
		OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int sareaID, int systemID, string frecNum);

		OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int systemID, int srecNum);
		OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int sareaID, int systemID, int srecNum);
		OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int systemID, int srecNum);
		OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int sareaID, int systemID, int srecNum);

		/// <summary>
		/// Ext overloads mirror the plain, F and S lookups without SystemType and return the richer
		/// RefundServiceDataSet shape.
		/// </summary>
		RefundServiceDataSet GetReceiptDataExt(string barcode);
		RefundServiceDataSet GetReceiptDataExt(int systemID);
		RefundServiceDataSet GetReceiptDataExt(int sareaID, int systemID);
		RefundServiceDataSet GetReceiptDataExt(DateTime recDate, int systemID);
		RefundServiceDataSet GetReceiptDataExt(DateTime recDate, int sareaID, int systemID);
		RefundServiceDataSet GetReceiptFDataExt(int systemID, string frecNum);
		RefundServiceDataSet GetReceiptFDataExt(int sareaID, int systemID, string frecNum);
		RefundServiceDataSet GetReceiptFDataExt(DateTime recDate, int systemID, string frecNum);
		RefundServiceDataSet GetReceiptFDataExt(DateTime recDate, int sareaID, int systemID, string frecNum);
		RefundServiceDataSet GetReceiptSDataExt(int systemID, int srecNum);
		RefundServiceDataSet GetReceiptSDataExt(int sareaID, int systemID, int srecNum);
		RefundServiceDataSet GetReceiptSDataExt(DateTime recDate, int systemID, int srecNum);
		RefundServiceDataSet GetReceiptSDataExt(DateTime recDate, int sareaID, int systemID, int srecNum);

		/// <summary>
		/// Both Guid[] lookups take account document ids; one returns the Ext shape, the other the
		/// flat SALES shape.
		/// </summary>
		RefundServiceDataSet GetReceiptDataExt(Guid[] accountDocIds);
		OfflineReceiptDataSet GetReceiptData(Guid[] accountDocIds);
	}
}
