/*
 * Builds the parameterised select used to export company back-request rows, gated on the Documents
 * bit rather than Requests. GetCompanyBackRequestQuery sends date commands to a range builder
 * keyed on RequestSendTime, and allNew commands to a builder that takes rows whose update number
 * is 0. Each result pairs SQL text with the QueryParams that fill its prefixed placeholders.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class CompanyBackRequestQueryHelper
	{
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";

		public CompanyBackRequestQueryHelper()
		{
		}

		/// <summary>
		/// Any type other than date or allNew, including workID, gives null, as does a mask without
		/// Documents.
		/// </summary>
		public static PrepQuery GetCompanyBackRequestQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Documents) == 0) return null;
			if (exportCommand.exportType == ExportCommand.ExportType.date)
				return GetCompanyBackRequestByDate(exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewCompanyBackRequest();
			return null;
		}

		/// <summary>
		/// Adds no parameters; the update-number test is a literal 0 in the SQL.
		/// </summary>
		private static PrepQuery GetNewCompanyBackRequest()
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = string.Format("select * from {0} where {1}=0",
				SyncConst.CompanyBackRequest.TableName,
				SyncConst.UpdateNumField);	
			return new PrepQuery(sql, prms);
		}

		/// <summary>
		/// Uses the same where/and assembly as the back-request date builder. When exported is
		/// false, an update-number test against 0 comes first; then the always-present inclusive
		/// range on RequestSendTime follows, wrapped in parentheses. With exported true, rows are
		/// therefore returned whatever their update number.
		/// </summary>
		private static PrepQuery GetCompanyBackRequestByDate(bool exported, System.DateTime dateBegin, System.DateTime dateEnd)
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = "select * from " + SyncConst.CompanyBackRequest.TableName;
			string sqlOptional = "";
			if (!exported)
			{
				if (sqlOptional.Length == 0) sqlOptional += " where ";
				else sqlOptional += " and ";
				sqlOptional += string.Format("{1}={0}{1}", QueryParam.ParamsPref, SyncConst.UpdateNumField);	
				prms.Add(new QueryParam(SyncConst.CompanyBackRequest.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}

			if (sqlOptional.Length == 0) sqlOptional += " where ";
			else sqlOptional += " and ";
			sqlOptional += string.Format("({1}>={0}{2} and {1}<={0}{3})",
				QueryParam.ParamsPref, 
				SyncConst.CompanyBackRequest.RequestSendTime, PRM_DATE_BEGIN, PRM_DATE_END);
			// The dates pass through DateTimeHelper.ToLogDate, and the begin and end values use
			// separate placeholder names on the same column, so both comparisons bind correctly.
			prms.Add(new QueryParam(SyncConst.CompanyBackRequest.TableName, SyncConst.CompanyBackRequest.RequestSendTime, PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin))); 
			prms.Add(new QueryParam(SyncConst.CompanyBackRequest.TableName, SyncConst.CompanyBackRequest.RequestSendTime, PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd))); 	
			return new PrepQuery(sql + sqlOptional, prms);
		}
	}
}
