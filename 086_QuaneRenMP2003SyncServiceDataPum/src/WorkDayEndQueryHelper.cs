/*
 * Builds the select query that reads work-day-end rows for a sales export. GetWorkDayEndQuery
 * returns null unless the Sales bit is set, then dispatches on the export type to a builder for a
 * work-day range, a date range or all unexported rows. Any other type yields null. Every builder
 * pairs SQL text with a parameter collection whose names must match the placeholders, so the two
 * change together. The builders follow the same pattern as the session and system-log builders and
 * differ only in table and filtered columns.
 */
namespace QuaneRen.MP2003.SyncService.DataPump
{
	using System;
	using System.Text;

	using QuaneRen.Globals;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.DataProviders;

	internal class WorkDayEndQueryHelper
	{
		/// <summary>
		/// Each range tests one column at both ends. The column's own name can be only one
		/// placeholder, so the ends get separate names.
		/// </summary>
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";

		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";

		#region Методы

		public static PrepQuery GetWorkDayEndQuery(ExportCommand exportCommand)
		{
			// This is gated on the same Sales bit that the session query tests.
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0)
				return null;

			if (exportCommand.exportType == ExportCommand.ExportType.workID)
                return GetWorkDayEndByID(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);

			if (exportCommand.exportType == ExportCommand.ExportType.date)
                return GetWorkDayEndByDate(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.DateBegin, exportCommand.DateEnd);

			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewWorkDayEnd(exportCommand.sareaID);

			return null;
		}

		/// <summary>
		/// Selects every row whose update number is 0, written as a literal. A sareaID of 0 means
		/// all areas and an empty parameter list. A non-zero sareaID such as 2 adds the area
		/// condition and one parameter holding 2.
		/// </summary>
		private static PrepQuery GetNewWorkDayEnd(int sareaID)
		{
            StringBuilder strBuilder;

            QueryParamCollection prms = new QueryParamCollection();
            if (sareaID == 0)
            {
                strBuilder = new StringBuilder(string.Format("select * from {0} where {1}=0"
                        , SyncConst.WorkDayEnd.TableName
                        , SyncConst.UpdateNumField
                        ));
            }
            else
            {
                strBuilder = new StringBuilder(string.Format("select * from {1} where {2}=0 and {3}={0}{3}"
                    , QueryParam.ParamsPref
                    , SyncConst.WorkDayEnd.TableName
                    , SyncConst.UpdateNumField
                    , SyncConst.WorkDayEnd.SAreaID));
                prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SAreaID
                    , SyncConst.WorkDayEnd.SAreaID, sareaID));
            }

            return new PrepQuery(strBuilder.ToString(), prms);
		}

		/// <summary>
		/// Builds the filter in where: the first condition added is prefixed " where " and each
		/// later one " and ". The area and export-state conditions are optional, but the WorkDayID
		/// range is not, so where is never empty. Example: sareaID 0, exported false and range 5..8
		/// give the update-number test and the range, with parameters 0, 5 and 8.
		/// </summary>
		private static PrepQuery GetWorkDayEndByID(int sareaID, bool exported
			, int workDayBegin, int workDayEnd)
		{
			StringBuilder strBuilder = new StringBuilder("select * from ");

			QueryParamCollection prms = new QueryParamCollection();

            strBuilder.Append(SyncConst.WorkDayEnd.TableName);
            string where = "";
			if (sareaID != 0)
			{
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.WorkDayEnd.SAreaID);
                prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SAreaID
                    , SyncConst.WorkDayEnd.SAreaID, sareaID));
			}

			//export not exported
			if (!exported)
			{
                // With exported false, the read is limited to rows not yet exported (update number
                // 0). With true, rows are read regardless of export state.
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.UpdateNumField);
                prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.UpdateNumField
                    , SyncConst.UpdateNumField, 0));
			}


			//workdayClause
            if (where.Length == 0) where += " where "; else where += " and ";
            where += string.Format("({1}>={0}{2} and {1}<={0}{3})"
                , new object[] { QueryParam.ParamsPref, SyncConst.WorkDayEnd.WorkDayID, PRM_WORKDAYID_BEGIN, PRM_WORKDAYID_END });
            // Both bounds are inclusive, so a begin greater than the end matches no row.
            prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.WorkDayID
                , PRM_WORKDAYID_BEGIN, workDayBegin));
            prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.WorkDayID
                , PRM_WORKDAYID_END, workDayEnd));

            PrepQuery res = new PrepQuery(strBuilder.ToString() + where, prms);
			
			return res;
		}

		/// <summary>
		/// Same shape as the work-day builder, but the range tests WorkDayEndTime, inclusive at
		/// both ends. Each DateTime is converted by DateTimeHelper.ToLogDate before it is bound.
		/// </summary>
		private static PrepQuery GetWorkDayEndByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
		{
            StringBuilder strBuilder = new StringBuilder("select * from ");
            QueryParamCollection prms = new QueryParamCollection();

            strBuilder.Append(SyncConst.WorkDayEnd.TableName);
            string where = "";
			if (sareaID != 0)
			{
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.WorkDayEnd.SAreaID);
                prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.SAreaID
                    , SyncConst.WorkDayEnd.SAreaID, sareaID));

			}

			//export not exported
			if (!exported)
			{
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.UpdateNumField);
                prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.UpdateNumField
                    , SyncConst.UpdateNumField, 0));
			}


			//dateClause
            if (where.Length == 0) where += " where "; else where += " and ";
            where += string.Format("({1}>={0}{2} and {1}<={0}{3})"
                , new object[] { QueryParam.ParamsPref, SyncConst.WorkDayEnd.WorkDayEndTime, PRM_DATE_BEGIN, PRM_DATE_END });
            prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.WorkDayEndTime
                , PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin)));
            prms.Add(new QueryParam(SyncConst.WorkDayEnd.TableName, SyncConst.WorkDayEnd.WorkDayEndTime
                , PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd)));

            // where begins with a space, so it joins the table name directly.
            PrepQuery res = new PrepQuery(strBuilder.ToString() + where, prms);
			
			return res;
		}

		#endregion Методы
	}
}
