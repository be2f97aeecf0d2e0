/*
 * Builds the parameterized select that reads SalesExt rows for an export command. GetSalesExtQuery
 * checks the Sales bit of the command's mask and picks one of three private builders by export
 * type. Each builder writes SQL text with String.Format and, step by step, adds one QueryParam per
 * placeholder to a fresh collection, then returns both wrapped in a PrepQuery. A placeholder is
 * QueryParam.ParamsPref followed by a name, and that name is the third QueryParam argument, so the
 * text and the collection must be changed together. No state is kept between calls.
 */
using System;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
    internal class SalesExtQueryHelper
    {
        /// <summary>
        /// Placeholder names for the two ends of a range. Both ends compare the same column, so the
        /// column name cannot name both of them, unlike the single-use filters, which reuse their
        /// field name.
        /// </summary>
        private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
        private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
        private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
        private const string PRM_DATE_END = "PRM_DATE_END";

        static SalesExtQueryHelper()
        {
        }

        /// <summary>
        /// Returns null when the mask lacks the Sales bit or when the export type is not workID,
        /// date or allNew, so callers must handle null. The allNew path uses neither Exported nor
        /// the range fields.
        /// </summary>
        public static PrepQuery GetSalesExtQuery(ExportCommand exportCommand)
        {
            if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0)
                return null;

            if (exportCommand.exportType == ExportCommand.ExportType.workID)
                return GetSalesExtByWorkDayID(exportCommand.sareaID, exportCommand.Exported, exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);
            if (exportCommand.exportType == ExportCommand.ExportType.date)
                return GetSalesExtByDate(exportCommand.sareaID, exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
            if (exportCommand.exportType == ExportCommand.ExportType.allNew)
                return GetNewSalesExt(exportCommand.sareaID);

            return null;
        }

        private static PrepQuery GetNewSalesExt(int sareaID)
        {
            QueryParamCollection qParams = new QueryParamCollection();
            string sql;

            // Zero means no sales area filter, so the SQL has no placeholder and the collection
            // stays empty.
            if (sareaID == 0)
            {
                sql = String.Format("select * from {0} where {1}=0",
                    SyncConst.SalesExt.TableName,
                    SyncConst.UpdateNumField);
            }
            else
            {
                // Index 0 is the prefix, so the area placeholder is the prefix followed by the
                // SAreaID field name, and sareaID (say 7) is bound under that name. The update
                // number test is written as a literal 0 here, while the other builders bind 0 as a
                // parameter.
                sql = String.Format("select * from {1} where {2}=0 and {3}={0}{3}",
                    QueryParam.ParamsPref, 
                    SyncConst.SalesExt.TableName,
                    SyncConst.UpdateNumField,
                    SyncConst.SalesExt.SAreaID);

                qParams.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SAreaID, SyncConst.SalesExt.SAreaID, sareaID));
            }

            return new PrepQuery(sql, qParams);
        }

        private static PrepQuery GetSalesExtByWorkDayID(int sareaID, bool exported, int workDayBegin, int workDayEnd)
        {
            QueryParamCollection qParams = new QueryParamCollection();

            // Joins SalesExt to Sales on the sales number and the three session key columns, and
            // Sales to Sess on those same three keys, so that each row's session work day can be
            // filtered. Only SalesExt columns are selected. Indices 3, 5 and 7 each appear twice,
            // once in each join step, so reordering the argument list changes both steps.
            string baseSql = String.Format(
                "select {0}.* from {0},{1},{2} where {1}.{3}={2}.{4} and {1}.{5}={2}.{6} and {1}.{7}={2}.{8} and {0}.{9}={1}.{10} and {0}.{11}={1}.{3} and {0}.{12}={1}.{5} and {0}.{13}={1}.{7}",
                SyncConst.SalesExt.TableName,
                SyncConst.Sales.TableName,
                SyncConst.Sess.TableName,
                //1
                SyncConst.Sales.SessID,
                SyncConst.Sess.SessID,
                //2
                SyncConst.Sales.SystemID,
                SyncConst.Sess.SystemID,
                //3
                SyncConst.Sales.SAreaID,
                SyncConst.Sess.SAreaID,
                //4
                SyncConst.SalesExt.SalesNum,
                SyncConst.Sales.SalesNum,
                //5
                SyncConst.SalesExt.SessID,
                SyncConst.SalesExt.SystemID,
                SyncConst.SalesExt.SAreaID
                );

            // Each condition opens with " and " because the base text already holds a where
            // clause.
            string conditions = "";

            // The area is tested on the Sess column, and the join makes it equal to the SalesExt
            // area.
            if ((sareaID != 0))
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.Sess.TableName,
                    SyncConst.Sess.SAreaID);

                qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID, SyncConst.Sess.SAreaID, sareaID));
            }

            // When exported is false, only rows whose update number is 0 are kept. When it is
            // true, no such filter is added, so exported and unexported rows both come back.
            if (exported == false)
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.SalesExt.TableName,
                    SyncConst.UpdateNumField);

                qParams.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
            }

            // The range is inclusive. Begin 3 and end 5 keep work days 3, 4 and 5, and a begin
            // greater than the end matches nothing. The column name is written without a table
            // prefix.
            conditions += String.Format(" and {1}>={0}{2} and {1}<={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.Sess.WorkDayID,
                PRM_WORKDAYID_BEGIN,
                PRM_WORKDAYID_END);

            qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_BEGIN, workDayBegin));
            qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_END, workDayEnd));

            return new PrepQuery(baseSql + conditions, qParams);
        }

        private static PrepQuery GetSalesExtByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
        {
            QueryParamCollection qParams = new QueryParamCollection();

            // There is no session table here, because the date comes from the sales time on the
            // sales rows. The receipt's sales rows are looked up in a subquery: a join gave each
            // extra row once per sales line of its receipt, and a result without its table's key.
            string baseSql = String.Format(
                "select {0}.* from {0} where exists (select 1 from {1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7} and {0}.{8}={1}.{9}" +
                " and {1}.{10}>={11}{12} and {1}.{10}<={11}{13})",
                SyncConst.SalesExt.TableName,
                SyncConst.Sales.TableName,
                //1
                SyncConst.SalesExt.SessID,
                SyncConst.Sales.SessID,
                //2
                SyncConst.SalesExt.SystemID,
                SyncConst.Sales.SystemID,
                //3
                SyncConst.SalesExt.SAreaID,
                SyncConst.Sales.SAreaID,
                //4
                SyncConst.SalesExt.SalesNum,
                SyncConst.Sales.SalesNum,
                SyncConst.Sales.SalesTime,
                QueryParam.ParamsPref,
                PRM_DATE_BEGIN,
                PRM_DATE_END
                );

            // These conditions are added after the subquery's closing parenthesis, so they filter
            // SalesExt in the outer query, not the sales rows.
            string conditions = "";

            if ((sareaID != 0))
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.SalesExt.TableName,
                    SyncConst.SalesExt.SAreaID);

                qParams.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.SalesExt.SAreaID, SyncConst.SalesExt.SAreaID, sareaID));
            }

            if (exported == false)
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.SalesExt.TableName,
                    SyncConst.UpdateNumField);

                qParams.Add(new QueryParam(SyncConst.SalesExt.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
            }

            // The range, inclusive at both ends, is in the subquery above.
            // Dates are turned into the stored log format before binding, so the comparison is
            // made in that format rather than as DateTime values.
            qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SalesTime, PRM_DATE_BEGIN, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateBegin)));
            qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SalesTime, PRM_DATE_END, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateEnd)));

            return new PrepQuery(baseSql + conditions, qParams);
        }
    }
}
