/*
 * Builds the parameterized select that reads SessEnd rows for an export command. GetSessEndQuery
 * returns null when the command's mask lacks the Sales bit or when its export type is none of the
 * three it handles. Otherwise it hands the command's fields to a builder: unexported rows only, a
 * work day range through a join to Sess, or a range on SessEndTime. Each builder keeps the SQL
 * text and its QueryParam collection in step: a placeholder is QueryParam.ParamsPref plus the name
 * given as the parameter's third argument.
 */
using System;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
    internal class SessEndQueryHelper
    {
        /// <summary>
        /// The range ends need their own names, because both compare the same column.
        /// </summary>
        private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
        private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
        private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
        private const string PRM_DATE_END = "PRM_DATE_END";

        static SessEndQueryHelper()
        {
        }

        /// <summary>
        /// The allNew path reads only sareaID, and the other two paths read Exported and their own
        /// pair of range fields.
        /// </summary>
        public static PrepQuery GetSessEndQuery(ExportCommand exportCommand)
        {
            if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0)
                return null;

            if (exportCommand.exportType == ExportCommand.ExportType.workID)
                return GetSessEndByWorkDayID(exportCommand.sareaID, exportCommand.Exported, exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);
            if (exportCommand.exportType == ExportCommand.ExportType.date)
                return GetSessEndByDate(exportCommand.sareaID, exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
            if (exportCommand.exportType == ExportCommand.ExportType.allNew)
                return GetNewSessEnd(exportCommand.sareaID);

            return null;
        }

        private static PrepQuery GetNewSessEnd(int sareaID)
        {
            QueryParamCollection qParams = new QueryParamCollection();
            string sql;

            // Zero means no area filter, so no placeholder and no parameter. The update number
            // test is a literal 0 in both forms.
            if (sareaID == 0)
            {
                sql = String.Format("select * from {0} where {1}=0",
                    SyncConst.SessEnd.TableName,
                    SyncConst.UpdateNumField);
            }
            else
            {
                sql = String.Format("select * from {1} where {2}=0 and {3}={0}{3}",
                    QueryParam.ParamsPref, 
                    SyncConst.SessEnd.TableName,
                    SyncConst.UpdateNumField,
                    SyncConst.SessEnd.SAreaID);

                qParams.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SAreaID, SyncConst.SessEnd.SAreaID, sareaID));
            }

            return new PrepQuery(sql, qParams);
        }


        private static PrepQuery GetSessEndByWorkDayID(int sareaID, bool exported, int workDayBegin, int workDayEnd)
        {
            QueryParamCollection qParams = new QueryParamCollection();

            // Joins SessEnd to Sess on session, system and area ids so that the session's work day
            // can be filtered. Only SessEnd columns are selected.
            string baseSql = String.Format(
                "select {0}.* from {0},{1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7}",
                SyncConst.SessEnd.TableName,
                SyncConst.Sess.TableName,
                //1
                SyncConst.SessEnd.SessID,
                SyncConst.Sess.SessID,
                //2
                SyncConst.SessEnd.SystemID,
                SyncConst.Sess.SystemID,
                //3
                SyncConst.SessEnd.SAreaID,
                SyncConst.Sess.SAreaID
                );

            string conditions = "";

            // Unlike the Sales work day query, the area is tested on the SessEnd column. The join
            // makes both columns equal.
            if ((sareaID != 0))
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.SessEnd.TableName,
                    SyncConst.SessEnd.SAreaID);

                qParams.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SAreaID, SyncConst.SessEnd.SAreaID, sareaID));
            }

            // With exported false, only rows whose update number is bound to 0 are kept. With
            // exported true, no such filter is added.
            if (exported == false)
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.SessEnd.TableName,
                    SyncConst.UpdateNumField);

                qParams.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
            }

            // Inclusive range on the Sess work day. Begin 2 and end 4 keep days 2, 3 and 4.
            conditions += String.Format(" and {1}>={0}{2} and {1}<={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.Sess.WorkDayID,
                PRM_WORKDAYID_BEGIN,
                PRM_WORKDAYID_END);

            qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_BEGIN, workDayBegin));
            qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_END, workDayEnd));

            return new PrepQuery(baseSql + conditions, qParams);
        }

        private static PrepQuery GetSessEndByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
        {
            QueryParamCollection qParams = new QueryParamCollection();

            // Session ends carry their own time, so the date path reads SessEnd alone, with no
            // join.
            string sql = "select * from " + SyncConst.SessEnd.TableName;

            string conditions = "";

            if ((sareaID != 0))
            {
                // The first condition written opens with " where ", and each later one with " and
                // ".
                if (conditions.Length == 0)
                    conditions += " where ";
                else
                    conditions += " and ";
                conditions += String.Format("{1}={0}{1}",
                    QueryParam.ParamsPref,
                    SyncConst.SessEnd.SAreaID);

                qParams.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SAreaID, SyncConst.SessEnd.SAreaID, sareaID));
            }

            if (exported == false)
            {
                if (conditions.Length == 0)
                    conditions += " where ";
                else
                    conditions += " and ";
                conditions += String.Format("{1}={0}{1}",
                    QueryParam.ParamsPref,
                    SyncConst.UpdateNumField);

                qParams.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
            }

            // The range is always present. With sareaID 0 and exported true it is the only
            // condition, so it gets the " where ".
            if (conditions.Length == 0)
                conditions += " where ";
            else
                conditions += " and ";
            conditions += String.Format("{1}>={0}{2} and {1}<={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.SessEnd.SessEndTime,
                PRM_DATE_BEGIN,
                PRM_DATE_END);

            // The bounds are bound as ToLogDate strings, so they compare in the stored log format,
            // and both ends are inclusive.
            qParams.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SessEndTime, PRM_DATE_BEGIN, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateBegin)));
            qParams.Add(new QueryParam(SyncConst.SessEnd.TableName, SyncConst.SessEnd.SessEndTime, PRM_DATE_END, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateEnd)));

            return new PrepQuery(sql + conditions, qParams);
        }
    }
}
