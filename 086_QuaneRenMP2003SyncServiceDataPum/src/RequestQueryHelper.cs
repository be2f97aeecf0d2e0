/*
 * Chooses the prepared query builder for an exported table. It compares the table name with each
 * known table constant in turn and hands the export command to the matching helper. An unmatched
 * name yields null, and a helper can also return null, for example SalesBonusQueryHelper when the
 * Bonus flag is missing from the mask or the export type is unrecognised.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class RequestQueryHelper
	{
		/// <summary>
		/// The comparison is exact and case-sensitive. Callers must treat a null result as no query
		/// for this table.
		/// </summary>
		public static PrepQuery GetRequestQuery(string dirName, ExportCommand exportCommand)
		{
			if (dirName==SyncConst.WorkDay.TableName)
				return WorkDayQueryHelper.GetWorkDayQuery(exportCommand);
			if (dirName==SyncConst.WorkDayEnd.TableName)
				return WorkDayEndQueryHelper.GetWorkDayEndQuery(exportCommand);
			if (dirName==SyncConst.Sess.TableName)
				return SessQueryHelper.GetSessQuery(exportCommand);
			if (dirName==SyncConst.SessEnd.TableName)
				return SessEndQueryHelper.GetSessEndQuery(exportCommand);
			if (dirName==SyncConst.Sales.TableName)
				return SalesQueryHelper.GetSalesQuery(exportCommand);
			if (dirName==SyncConst.SalesExt.TableName)
				return SalesExtQueryHelper.GetSalesExtQuery(exportCommand);
			if (dirName==SyncConst.ZRep.TableName)
				return ZRepQueryHelper.GetZRepQuery(exportCommand);
			if (dirName==SyncConst.CashIO.TableName)
				return CashIOQueryHelper.GetSessEndQuery(exportCommand);
			if (dirName==SyncConst.SysLog.TableName)
				return SysLogQueryHelper.GetSysLogQuery(exportCommand);
			if (dirName==SyncConst.Doc.TableName)
				return DocQueryHelper.GetDocQuery(exportCommand);
			if (dirName==SyncConst.DocHeader.TableName)
				return DocHeaderQueryHelper.GetDocHeaderQuery(exportCommand);
			if (dirName==SyncConst.DocItems.TableName)
				return DocItemsQueryHelper.GetDocItemsQuery(exportCommand);
			if (dirName==SyncConst.CompanyBackRequest.TableName)
				return CompanyBackRequestQueryHelper.GetCompanyBackRequestQuery(exportCommand);
			if (dirName==SyncConst.SalesBonus.TableName)
				return SalesBonusQueryHelper.GetSalesBonusQuery(exportCommand);
			if (dirName==SyncConst.BackRequest.TableName)
				return BackRequestQueryHelper.GetRequestQuery(exportCommand);
			// Any table not listed here falls through to null.
			if (dirName==SyncConst.BackRequestItems.TableName)
				return BackRequestItemsQueryHelper.GetRequestItemsQuery(exportCommand);

			else
				return null;
		}
	}
}
