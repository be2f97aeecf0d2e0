/*
 * Builds the parameterized select that reads Sales rows for an export command. GetSalesQuery
 * returns null unless the mask has the Sales bit. Otherwise it picks a builder by export type: all
 * not-yet-exported rows, rows whose session falls in a work day range, or rows whose sale time
 * falls in a date range. Each builder adds one QueryParam per placeholder as it writes the SQL
 * text, and the name after QueryParam.ParamsPref in the text must match the QueryParam's third
 * argument.
 */
using System;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
    internal class SalesQueryHelper
    {
        /// <summary>
        /// Separate names for the lower and upper bound, since both compare one column and the
        /// column name can only name one of them.
        /// </summary>
        private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
        private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
        private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
        private const string PRM_DATE_END = "PRM_DATE_END";

        static SalesQueryHelper()
        {
        }

        /// <summary>
        /// A null result means nothing to export, either because the Sales bit is clear or because
        /// the export type is unknown.
        /// </summary>
        public static PrepQuery GetSalesQuery(ExportCommand exportCommand)
        {
            if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0)
                return null;

            if (exportCommand.exportType == ExportCommand.ExportType.workID)
                return GetSalesByWorkDayID(exportCommand.sareaID, exportCommand.Exported, exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);
            if (exportCommand.exportType == ExportCommand.ExportType.date)
                return GetSalesByDate(exportCommand.sareaID, exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
            if (exportCommand.exportType == ExportCommand.ExportType.allNew)
                return GetNewSales(exportCommand.sareaID);

            return null;
        }

        private static PrepQuery GetNewSales(int sareaID)
        {
            QueryParamCollection qParams = new QueryParamCollection();
            string sql;

            // Without an area, the text has no placeholder and the collection is empty. With an
            // area, one parameter is bound, and the update number is compared with a literal 0.
            if (sareaID == 0)
            {
                sql = String.Format("select * from {0} where {1}=0",
                    SyncConst.Sales.TableName,
                    SyncConst.UpdateNumField);
            }
            else
            {
                sql = String.Format("select * from {1} where {2}=0 and {3}={0}{3}",
                    QueryParam.ParamsPref, 
                    SyncConst.Sales.TableName,
                    SyncConst.UpdateNumField,
                    SyncConst.Sales.SAreaID);

                qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SAreaID, SyncConst.Sales.SAreaID, sareaID));
            }

            return new PrepQuery(sql, qParams);
        }

        private static PrepQuery GetSalesByWorkDayID(int sareaID, bool exported, int workDayBegin, int workDayEnd)
        {
            QueryParamCollection qParams = new QueryParamCollection();

            // Sales is joined to Sess on session, system and area ids, so that the session's work
            // day can be used. Only Sales columns are returned.
            string baseSql = String.Format(
                "select {0}.* from {0},{1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7}",
                SyncConst.Sales.TableName,
                //0 - table to select from
                SyncConst.Sess.TableName, //1
                SyncConst.Sales.SessID, //2
                SyncConst.Sess.SessID, //3
                SyncConst.Sales.SystemID, //4
                SyncConst.Sess.SystemID, //5
                SyncConst.Sales.SAreaID, //6
                SyncConst.Sess.SAreaID //7
                );
            
            string conditions = "";

            // The area filter uses the Sess column, which the join already ties to the Sales area.
            if ((sareaID != 0))
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.Sess.TableName,
                    SyncConst.Sess.SAreaID);

                qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID, SyncConst.Sess.SAreaID, sareaID));
            }

            // Keeps only rows whose update number is 0. When exported is true, already exported
            // rows are included too.
            if (exported == false)
            {
                conditions += String.Format(" and {1}.{2}={0}{2}",
                    QueryParam.ParamsPref,
                    SyncConst.Sales.TableName,
                    SyncConst.UpdateNumField);

                qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
            }

            // Inclusive at both ends, so begin 10 and end 10 selects just work day 10.
            conditions += String.Format(" and {1}>={0}{2} and {1}<={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.Sess.WorkDayID,
                PRM_WORKDAYID_BEGIN,
                PRM_WORKDAYID_END);

            qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_BEGIN, workDayBegin));
            qParams.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID, PRM_WORKDAYID_END, workDayEnd));

            return new PrepQuery(baseSql + conditions, qParams);
        }

        private static PrepQuery GetSalesByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
        {
            QueryParamCollection qParams = new QueryParamCollection();

            // No join is needed here, because the sale time column is on Sales itself.
            string sql = "select * from " + SyncConst.Sales.TableName;

            string conditions = "";

            if ((sareaID != 0))
            {
                // The first condition added opens the where clause, and later ones are joined with
                // " and ". For example, sareaID 4 with exported false gives " where SAreaID=… and
                // <update field>=…".
                if (conditions.Length == 0)
                    conditions += " where ";
                else
                    conditions += " and ";
                conditions += String.Format("{1}={0}{1}",
                    QueryParam.ParamsPref,
                    SyncConst.Sales.SAreaID);

                qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SAreaID, SyncConst.Sales.SAreaID, sareaID));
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

                qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
            }

            // The date range is always added, so the finished query always has a where clause,
            // even with no area and exported true.
            if (conditions.Length == 0)
                conditions += " where ";
            else
                conditions += " and ";
            conditions += String.Format("({1}>={0}{2} and {1}<={0}{3})",
                QueryParam.ParamsPref,
                SyncConst.Sales.SalesTime,
                PRM_DATE_BEGIN,
                PRM_DATE_END);

            // Both bounds pass through DateTimeHelper.ToLogDate before binding, so the comparison
            // is made in that stored format, not on DateTime values.
            qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SalesTime, PRM_DATE_BEGIN, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateBegin)));
            qParams.Add(new QueryParam(SyncConst.Sales.TableName, SyncConst.Sales.SalesTime, PRM_DATE_END, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateEnd)));

            return new PrepQuery(sql + conditions, qParams);
        }
    }
}
