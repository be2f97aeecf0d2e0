/*
 * Writes a printed document's lines to SALES inside one database context. Each receipt item
 * becomes one row that shares the document's area, cash desk, session, system number and cashier
 * plus a single timestamp, with a line number counted from 1. Refund-type documents set the refund
 * flag on every row, and a failure on any row marks the context for rollback.
 */
using System;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Продажи кассы: строка документа - строка SALES (номер продажи - системный номер документа, тег - номер
	/// строки); строки документа возврата пишутся с признаком возврата.
	/// </summary>
	public partial class SalesGateway : PCashDbGateway, ISalesGateway
	{
		private const string Table = "SALES";

		public SalesGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public void Save(DocumentForPrint document)
		{
			// Three document types count as refunds; every other type is stored as a sale.
			bool isRefund = document.Type == PrintDocType.Refund || document.Type == PrintDocType.RefundDoc || document.Type == PrintDocType.FiscalReturn;
			// Taken once, so all lines of the document get the same sale time.
			string salesTime = ToDb(DateTime.Now);
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				// Контекст - одна транзакция: все строки документа или ни одной.
				bool written = false;
				try
				{
					int tag = 0;
					foreach (ReceiptItem item in document.ReceiptItems)
					{
						tag++;
						// The count is rounded to three decimals by formatting it and parsing it
						// back in the current culture, so 1.23456 gives 1.235.
						QueryParamCollection row = Params(Table,
							"SAREAID", document.SareaId,
							"SYSTEMID", document.CashDeskId,
							"SESSID", document.SessId,
							"SALESNUM", document.SystemNumber,
							"SALESTAG", tag,
							"SALESCODE", item.ArticleCode,
							"PACKID", item.PackId,
							"SALESCOUNT", decimal.Parse(item.Count.ToString("0.000"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.CurrentCulture),
							"SALESPRICE", item.Price.DecimalAmount,
							"SALESSUM", item.TotalCost.DecimalAmount,
							"SALESDISC", (item.TotalDiscountSum + item.ReceiptDiscountSum).DecimalAmount,
							"SALESTIME", salesTime,
							"SALESCANC", item.IsCancel || document.IsCancel ? 1 : 0,
							"SALESREFUND", isRefund ? 1 : 0,
							"CASHIERID", document.CashierId);
						context.ExecNonQuery(new PrepQuery(
							"insert into SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESCODE, PACKID, SALESCOUNT, SALESPRICE, SALESSUM, SALESDISC, SALESTIME, SALESCANC, SALESREFUND, CASHIERID) " +
							"values (:SAREAID, :SYSTEMID, :SESSID, :SALESNUM, :SALESTAG, :SALESCODE, :PACKID, :SALESCOUNT, :SALESPRICE, :SALESSUM, :SALESDISC, :SALESTIME, :SALESCANC, :SALESREFUND, :CASHIERID)",
							row));
					}
					// Set only after the last insert; if any insert throws, the finally block sees
					// false and requests rollback before the context is disposed.
					written = true;
				}
				finally
				{
					if (!written)
					{
						context.NeedToRollback = true;
					}
				}
			}
		}
	}
}
