/*
 * Builds the parameterised select used to export back-request item rows for an export command.
 * GetRequestItemsQuery checks the Requests bit of the mask and the export type, then hands off to
 * one of two private builders. Each builder returns a PrepQuery that pairs SQL text with a
 * QueryParamCollection whose named values line up with the prefixed placeholders in that text.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class BackRequestItemsQueryHelper
	{
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";
		public BackRequestItemsQueryHelper()
		{
		}

		/// <summary>
		/// Returns null when the Requests bit is clear or when the export type is neither date nor
		/// allNew (workID, for instance). A null result therefore means there is no item query for
		/// this command.
		/// </summary>
		public static PrepQuery GetRequestItemsQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Requests) == 0) return null;
			if (exportCommand.exportType == ExportCommand.ExportType.date)
				return GetRequestItemsByDate(exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewRequestItems();
			return null;
		}

		/// <summary>
		/// Selects only rows whose update-number column is 0, and adds no parameters; the exported
		/// flag and the dates play no part here.
		/// </summary>
		private static PrepQuery GetNewRequestItems()
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = string.Format("select * from {0} where {1}=0",
				SyncConst.BackRequestItems.TableName,
				SyncConst.UpdateNumField);	
			return new PrepQuery(sql, prms);

		}

		/// <summary>
		/// Items are joined to the parent request table on area, system and request IDs. The time
		/// range is then tested on the request's RequestTime column, not on a column of the item
		/// table.
		/// </summary>
		private static PrepQuery GetRequestItemsByDate(bool exported, System.DateTime dateBegin, System.DateTime dateEnd)
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = string.Format("select {0}.* from {0},{1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7}",
				SyncConst.BackRequestItems.TableName, SyncConst.BackRequest.TableName,
				SyncConst.BackRequestItems.SAreaID, SyncConst.BackRequest.SAreaID,
				SyncConst.BackRequestItems.SystemID, SyncConst.BackRequest.SystemID,
				SyncConst.BackRequestItems.RequestID, SyncConst.BackRequest.RequestID);	

			// Every condition appended here opens with " and " because the join already supplies
			// the where clause.
			string sqlOptional = "";
			if (!exported)
			{
				sqlOptional += string.Format(" and {1}.{2}={0}{2}", QueryParam.ParamsPref, SyncConst.BackRequestItems.TableName, SyncConst.UpdateNumField);	
				prms.Add(new QueryParam(SyncConst.BackRequestItems.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}

			// Both bounds are inclusive. Each placeholder name matches a QueryParam added below,
			// and the dates pass through DateTimeHelper.ToLogDate before being stored.
			sqlOptional += string.Format(" and {1}>={0}{2} and {1}<={0}{3}",
				QueryParam.ParamsPref, 
				SyncConst.BackRequest.RequestTime, PRM_DATE_BEGIN, PRM_DATE_END);
			prms.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin))); 
			prms.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd))); 	
			return new PrepQuery(sql + sqlOptional, prms);
		}	
	}
}
