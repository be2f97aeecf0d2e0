/*
 * Builds the select query that reads session rows for a sales export, choosing its filters from an
 * export command. GetSessQuery is the entry point: it returns null unless the Sales bit is set in
 * the mask, then dispatches on the export type to one of three private builders. Each builder
 * pairs SQL text with a QueryParamCollection whose entries match the placeholders written into
 * that text, so the text and the collection must be changed together. An export type other than
 * workID, date or allNew also yields null.
 */
namespace QuaneRen.MP2003.SyncService.DataPump
{
	using System;
	using System.Text;

	using QuaneRen.Globals;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.DataProviders;

	internal class SessQueryHelper
	{
		/// <summary>
		/// Both ends of the work-day range test the same WorkDayID column. The column name can
		/// serve as only one placeholder name, so the two ends need names of their own.
		/// </summary>
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";

		/// <summary>
		/// Same role for the two ends of the SessStartTime range used by the date export.
		/// </summary>
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";


		#region Методы

		public static PrepQuery GetSessQuery(ExportCommand exportCommand)
		{
			// No Sales bit means no session export at all, and the caller gets null instead of a
			// query.
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0)
				return null;

			if (exportCommand.exportType == ExportCommand.ExportType.workID)
                return GetSessByWorkDayID(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);

			if (exportCommand.exportType == ExportCommand.ExportType.date)
                return GetSessByDate(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.DateBegin, exportCommand.DateEnd);


			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewSess(exportCommand.sareaID);

			return null;
		}

		/// <summary>
		/// Reads every session not yet exported, meaning its update-number field equals 0. A
		/// sareaID of 0 means no sales-area filter, and the parameter collection stays empty.
		/// Otherwise the area is bound under its column's name: sareaID 7 adds one parameter
		/// holding 7. The 0 for the update number is written literally, not bound.
		/// </summary>
		private static PrepQuery GetNewSess(int sareaID)
		{
            QueryParamCollection prms = new QueryParamCollection();
            StringBuilder strBuilder;
            if (sareaID == 0)
            {
                strBuilder = new StringBuilder(string.Format("select * from {0} where {1}=0"
                        , SyncConst.Sess.TableName
                        , SyncConst.UpdateNumField
                        ));
            }
            else
            {
                strBuilder = new StringBuilder(string.Format("select * from {1} where {2}=0 and {3}={0}{3}"
                    , QueryParam.ParamsPref
                    , SyncConst.Sess.TableName
                    , SyncConst.UpdateNumField
                    , SyncConst.Sess.SAreaID));
                prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID, SyncConst.Sess.SAreaID, sareaID));
            }

            return new PrepQuery(strBuilder.ToString(), prms);
		}

		
		/// <summary>
		/// Gathers conditions in where: the first one added is prefixed " where " and each later
		/// one " and ". The work-day range is always added, so where is never empty. Example:
		/// sareaID 3, exported false and range 10..12 give three conditions and four parameters
		/// with values 3, 0, 10 and 12.
		/// </summary>
		private static PrepQuery GetSessByWorkDayID(int sareaID, bool exported
			, int workDayBegin, int workDayEnd)
		{
			StringBuilder strBuilder = new StringBuilder("select * from ");

			QueryParamCollection prms = new QueryParamCollection();

            strBuilder.Append(SyncConst.Sess.TableName);
            string where = "";
			if (sareaID != 0)
			{
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.Sess.SAreaID);
                prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID
                    , SyncConst.Sess.SAreaID, sareaID));
			}

			//export not exported
			if (!exported)
			{
                // With exported false, only rows whose update number is 0 are read. With true,
                // rows are read whatever their export state.
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.UpdateNumField);
                prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.UpdateNumField
                    , SyncConst.UpdateNumField, 0));
			}


			//workdayClause
            if (where.Length == 0) where += " where "; else where += " and ";
            where += string.Format("({1}>={0}{2} and {1}<={0}{3})"
                , new object[] { QueryParam.ParamsPref, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_BEGIN, PRM_WORKDAYID_END });
            // Both ends of the range are inclusive, so a begin greater than the end matches no
            // row. The two parameters name the same column but carry the distinct names used in
            // the placeholders just above.
            prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID
                , PRM_WORKDAYID_BEGIN, workDayBegin));
            prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID
                , PRM_WORKDAYID_END, workDayEnd));

            // The table part and the condition part are joined only here. where starts with a
            // space, so no separator is needed.
            PrepQuery res = new PrepQuery(strBuilder.ToString() + where, prms);
			
			return res;
		}

		/// <summary>
		/// Same shape as the work-day builder, but the range tests SessStartTime, inclusive at both
		/// ends. Each DateTime bound is converted by DateTimeHelper.ToLogDate, so the parameter
		/// holds that helper's result rather than the raw DateTime.
		/// </summary>
		private static PrepQuery GetSessByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
		{
			StringBuilder strBuilder = new StringBuilder("select * from ");

			QueryParamCollection prms = new QueryParamCollection();

            strBuilder.Append(SyncConst.Sess.TableName);
            string where = "";
			if (sareaID != 0)
			{
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.Sess.SAreaID);
                prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID
                    , SyncConst.Sess.SAreaID, sareaID));
			}

			//export not exported
			if (!exported)
			{
                if (where.Length == 0) where += " where "; else where += " and ";
                where += string.Format("{1}={0}{1}"
                    , QueryParam.ParamsPref, SyncConst.UpdateNumField);
                prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.UpdateNumField
                    , SyncConst.UpdateNumField, 0));
			}


			//dateClause
            if (where.Length == 0) where += " where "; else where += " and ";

            where += string.Format("({1}>={0}{2} and {1}<={0}{3})"
                   , new object[] { QueryParam.ParamsPref, SyncConst.Sess.SessStartTime, PRM_DATE_BEGIN, PRM_DATE_END });
            prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SessStartTime
                , PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin)));
            prms.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SessStartTime
                , PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd)));

            PrepQuery res = new PrepQuery(strBuilder.ToString() + where, prms);
			
			return res;
		}

		#endregion Методы

	}
}
