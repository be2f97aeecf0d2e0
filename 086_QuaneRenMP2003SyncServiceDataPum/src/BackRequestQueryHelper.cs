/*
 * Builds the parameterised select used to export back-request header rows for an export command.
 * GetRequestQuery gates on the Requests bit and the export type, then hands off to either the
 * all-new builder or the date-range builder. Each returns SQL text plus the QueryParamCollection
 * whose values fill its prefixed placeholders.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class BackRequestQueryHelper
	{
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";
		public BackRequestQueryHelper()
		{
		}

		/// <summary>
		/// Null comes back when Requests is not in the mask or when the type is not date or allNew.
		/// </summary>
		public static PrepQuery GetRequestQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Requests) == 0) return null;
			if (exportCommand.exportType == ExportCommand.ExportType.date)
				return GetRequestByDate(exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewRequest();
			return null;
		}

		private static PrepQuery GetNewRequest()
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = string.Format("select * from {0} where {1}=0",
				SyncConst.BackRequest.TableName,
				SyncConst.UpdateNumField);	
			return new PrepQuery(sql, prms);

		}

		/// <summary>
		/// Conditions are collected in sqlOptional, and whether it is still empty decides if the
		/// next one opens with " where " or " and ". With exported true the text is "select * from
		/// &lt;table&gt; where (&lt;RequestTime&gt;&gt;=&lt;pref&gt;PRM_DATE_BEGIN and
		/// &lt;RequestTime&gt;&lt;=&lt;pref&gt;PRM_DATE_END)". With exported false an update-number
		/// test against 0 comes first, and the range follows after " and ".
		/// </summary>
		private static PrepQuery GetRequestByDate(bool exported, System.DateTime dateBegin, System.DateTime dateEnd)
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = "select * from " + SyncConst.BackRequest.TableName;
			string sqlOptional = "";
			if (!exported)
			{
				if (sqlOptional.Length == 0) sqlOptional += " where ";
				else sqlOptional += " and ";
				sqlOptional += string.Format("{1}={0}{1}", QueryParam.ParamsPref, SyncConst.UpdateNumField);	
				prms.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}

			// The range is always added, so the query always has a where clause; both bounds are
			// inclusive.
			if (sqlOptional.Length == 0) sqlOptional += " where ";
			else sqlOptional += " and ";
			sqlOptional += string.Format("({1}>={0}{2} and {1}<={0}{3})",
				QueryParam.ParamsPref, 
				SyncConst.BackRequest.RequestTime, PRM_DATE_BEGIN, PRM_DATE_END);
			prms.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin))); 
			prms.Add(new QueryParam(SyncConst.BackRequest.TableName, SyncConst.BackRequest.RequestTime, PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd))); 	
			return new PrepQuery(sql + sqlOptional, prms);
		}	
	}
}
