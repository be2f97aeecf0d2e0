/*
 * Builds the select query that reads system-log rows for a syslog export. GetSysLogQuery returns
 * null unless the Syslog bit is set in the mask, then dispatches on the export type. Only date and
 * allNew have builders here, so workID and any other type yield null. Each builder returns SQL
 * text plus a parameter collection whose names match the placeholders in that text.
 */
namespace QuaneRen.MP2003.SyncService.DataPump
{
	using System;
	using System.Text;

	using QuaneRen.Globals;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.DataProviders;

	internal class SysLogQueryHelper
	{
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";

		/// <summary>
		/// Both ends of the EventTime range test one column. The column name can be only one
		/// placeholder name, so each end needs its own name.
		/// </summary>
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";

		#region Методы
		
		public static PrepQuery GetSysLogQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Syslog) == 0)
				return null;

	//no need to export protocol by workID
            if (exportCommand.exportType == ExportCommand.ExportType.date)
                return GetSysLogByDate(exportCommand.sareaID, exportCommand.Exported
					, exportCommand.DateBegin, exportCommand.DateEnd);

			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewSysLog(exportCommand.sareaID);

			return null;
		}

		/// <summary>
		/// Reads all rows whose update number is 0, written literally. With sareaID 0 there is no
		/// area filter and no parameter. Otherwise the area is bound under its column name, so
		/// sareaID 4 adds one parameter holding 4.
		/// </summary>
		private static PrepQuery GetNewSysLog(int sareaID)
		{
			QueryParamCollection prms = new QueryParamCollection();
            StringBuilder strBuilder;
            if (sareaID == 0)
            {
                strBuilder = new StringBuilder(string.Format("select * from {0} where {1}=0"
                        , SyncConst.SysLog.TableName, SyncConst.UpdateNumField));
            }
            else
            {
                strBuilder = new StringBuilder(string.Format("select * from {1} where {2}=0 and {3}={0}{3}"
                    , QueryParam.ParamsPref
                    , SyncConst.SysLog.TableName
                    , SyncConst.UpdateNumField
                    , SyncConst.SysLog.SAreaID));
                prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.SAreaID
                    , SyncConst.SysLog.SAreaID, sareaID));

            }

            return new PrepQuery(strBuilder.ToString(), prms);
		}

		/// <summary>
		/// Gathers conditions in where: the first is prefixed " where " and each later one " and ".
		/// The EventTime range is always added, inclusive at both ends, and its bounds go through
		/// DateTimeHelper.ToLogDate. Example: sareaID 0 and exported true leave only the range
		/// condition and two parameters.
		/// </summary>
		private static PrepQuery GetSysLogByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
		{
            StringBuilder strBuilder = new StringBuilder("select * from ");
            QueryParamCollection prms = new QueryParamCollection();

            strBuilder.Append(SyncConst.SysLog.TableName);
            string where = "";
			if (sareaID != 0)
			{
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.SysLog.SAreaID);
                prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.SAreaID
                    , SyncConst.SysLog.SAreaID, sareaID));
			}


			//export not exported
			if (!exported)
			{
                // Only with exported false is the read limited to rows whose update number is 0.
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.UpdateNumField);
                prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.UpdateNumField
                    , SyncConst.UpdateNumField, 0));
			}


		//dateClause
            if (where.Length == 0) where += " where "; else where += " and ";
            where += string.Format("({1}>={0}{2} and {1}<={0}{3})"
                , new object[] { QueryParam.ParamsPref, SyncConst.SysLog.EventTime, PRM_DATE_BEGIN, PRM_DATE_END });
            prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime
                , PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin)));
            prms.Add(new QueryParam(SyncConst.SysLog.TableName, SyncConst.SysLog.EventTime
                , PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd)));

            // where starts with a space, so it is appended straight after the table name.
            PrepQuery res = new PrepQuery(strBuilder.ToString() + where, prms);
			return res;
		}

		#endregion Методы
	}
}
