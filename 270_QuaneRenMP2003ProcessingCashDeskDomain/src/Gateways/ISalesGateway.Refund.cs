using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Продажи кассы для возврата: строки SALES чеков продажи (не возвраты) с названием товара.
	/// </summary>
	public partial interface ISalesGateway
	{
		/// <summary>Чеки смен рабочего дня.</summary>
		OfflineReceiptDataSet LoadPaymentByWorkDayId(int workDayId);

		OfflineReceiptDataSet LoadPaymentByWorkDayIdAndFRecNum(int workDayId, string fiscalNumber);

		OfflineReceiptDataSet LoadPaymentByWorkDayIdAndSRecNum(int workDayId, int systemNumber);

		/// <summary>Чеки дня date.</summary>
		OfflineReceiptDataSet LoadPaymentByDate(DateTime date);

		OfflineReceiptDataSet LoadPaymentByFRecNumAndDate(string fiscalNumber, DateTime date);

		OfflineReceiptDataSet LoadPaymentBySRecNumAndDate(int systemNumber, DateTime date);

		/// <summary>Все чеки кассы.</summary>
		OfflineReceiptDataSet LoadAllPayment();

		OfflineReceiptDataSet LoadPaymentByFRecNum(string fiscalNumber);

		OfflineReceiptDataSet LoadPaymentBySRecNum(int systemNumber);
	}
}
