/*
 * Builds the parameterised select used to export cash in/out rows, gated on the Sales bit of the
 * command's export mask. GetSessEndQuery picks one of three builders by export type: all new rows,
 * a work-day ID range, or a date range. An area ID of 0 turns off area filtering in every builder.
 * Each builder returns a PrepQuery whose SQL placeholders (parameter prefix plus a name) line up
 * with the QueryParams added alongside them.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class CashIOQueryHelper
	{
		/// <summary>
		/// These names appear both in the SQL text and in the QueryParam that carries each value,
		/// so renaming one side alone breaks the match.
		/// </summary>
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";

		public CashIOQueryHelper()
		{
		}

		/// <summary>
		/// Unlike the request helpers, this one also handles workID. Any other type, or a mask
		/// without Sales, yields null.
		/// </summary>
		public static PrepQuery GetSessEndQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0) return null;
			if (exportCommand.exportType == ExportCommand.ExportType.workID)
				return GetCashIOByWorkDayID(exportCommand.sareaID, exportCommand.Exported, exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);
			if (exportCommand.exportType == ExportCommand.ExportType.date)
				return GetCashIOByDate(exportCommand.sareaID, exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewCashIO(exportCommand.sareaID);
			return null;
		}

		/// <summary>
		/// Only rows with update number 0 are selected. With sareaID 0 the query carries no
		/// parameters; otherwise an area equality test is appended and its value is added to the
		/// collection.
		/// </summary>
		private static PrepQuery GetNewCashIO(int sareaID)
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = "";
			if (sareaID == 0)
				sql = string.Format("select * from {0} where {1}=0",
					SyncConst.CashIO.TableName, 
					SyncConst.UpdateNumField);	
			else
			{
				sql = string.Format("select * from {1} where {2}=0 and {3}={0}{3}",
					QueryParam.ParamsPref,
					SyncConst.CashIO.TableName, 
					SyncConst.UpdateNumField, SyncConst.CashIO.SAreaID);	
				prms.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID, SyncConst.CashIO.SAreaID, sareaID));
			}
			return new PrepQuery(sql, prms);

		}

		/// <summary>
		/// The work-day ID is read from the session table, so cash rows are joined to Sess on
		/// session, system and area IDs and the range test runs on Sess.WorkDayID. For example,
		/// workDayBegin 5 and workDayEnd 7 select rows of sessions with work day 5, 6 or 7. A begin
		/// greater than the end matches nothing.
		/// </summary>
		private static PrepQuery GetCashIOByWorkDayID(int sareaID, bool exported, int workDayBegin, int workDayEnd)
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = string.Format("select {0}.* from {0},{1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7}",
				SyncConst.CashIO.TableName, SyncConst.Sess.TableName, 
				SyncConst.CashIO.SessID, SyncConst.Sess.SessID, 
				SyncConst.CashIO.SystemID, SyncConst.Sess.SystemID,
				SyncConst.CashIO.SAreaID, SyncConst.Sess.SAreaID);	

			// The join supplies the where clause, so each optional filter opens with " and ". The
			// filters are qualified with the cash table name, which the join requires at least for
			// the area column, since both tables have one.
			string sqlOptional = "";
			if (sareaID != 0)
			{
				sqlOptional += string.Format(" and {1}.{2}={0}{2}", QueryParam.ParamsPref, SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID);	
				prms.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID, SyncConst.CashIO.SAreaID, sareaID));
			}

			if (!exported)
			{
				sqlOptional += string.Format(" and {1}.{2}={0}{2}", QueryParam.ParamsPref, SyncConst.CashIO.TableName, SyncConst.UpdateNumField);	
				prms.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}

			sqlOptional += string.Format(" and {1}>={0}{2} and {1}<={0}{3}",
				QueryParam.ParamsPref, 
				SyncConst.Sess.WorkDayID, PRM_WORKDAYID_BEGIN, PRM_WORKDAYID_END);
			prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_BEGIN, workDayBegin)); 
			prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_END, workDayEnd)); 	
			return new PrepQuery(sql + sqlOptional, prms);
		}
	
		/// <summary>
		/// Filters directly on the cash table's CashIoTime with no join. Each condition checks
		/// whether sqlOptional is still empty to choose " where " or " and ". With sareaID 3 and
		/// exported false, the area test opens with " where ", and the update-number test and the
		/// range each follow after " and ".
		/// </summary>
		private static PrepQuery GetCashIOByDate(int sareaID, bool exported, System.DateTime dateBegin, System.DateTime dateEnd)
		{
			QueryParamCollection prms= new QueryParamCollection();
			string sql = "select * from " + SyncConst.CashIO.TableName;
			string sqlOptional = "";
			if (sareaID != 0)
			{
				if (sqlOptional.Length == 0) sqlOptional += " where ";
				else sqlOptional += " and ";
				sqlOptional += string.Format("{1}={0}{1}", QueryParam.ParamsPref, SyncConst.CashIO.SAreaID);	
				prms.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.SAreaID, SyncConst.CashIO.SAreaID, sareaID));
			}

			if (!exported)
			{
				if (sqlOptional.Length == 0) sqlOptional += " where ";
				else sqlOptional += " and ";
				sqlOptional += string.Format("{1}={0}{1}", QueryParam.ParamsPref, SyncConst.UpdateNumField);	
				prms.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}

			// The date range is always appended last with inclusive bounds, so the where clause is
			// always present.
			if (sqlOptional.Length == 0) sqlOptional += " where ";
			else sqlOptional += " and ";
			sqlOptional += string.Format("{1}>={0}{2} and {1}<={0}{3}",
				QueryParam.ParamsPref, 
				SyncConst.CashIO.CashIoTime, PRM_DATE_BEGIN, PRM_DATE_END);
			// Both bounds are converted by DateTimeHelper.ToLogDate and bound to the same column
			// under different placeholder names, which gives the single column its two
			// comparisons.
			prms.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.CashIoTime, PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin))); 
			prms.Add(new QueryParam(SyncConst.CashIO.TableName, SyncConst.CashIO.CashIoTime, PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd))); 	
			return new PrepQuery(sql + sqlOptional, prms);
		}
	}
}
