/*
 * Loads SArea rows for one identifier by giving the inherited ExecSql three pieces. These are a
 * bare select over the table, a separate condition comparing the identifier column with a prefixed
 * parameter of the same name, and the collection holding that parameter.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class SAreaDbExecutor : DbExecutor
    {
        public SAreaDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
		{ }

        public DataTable Load(int sareaID)
        {
            string query = String.Format("select * from {0}",
                SyncConst.SArea.TableName);
            string condition = String.Format("{1}={0}{1}",
                QueryParam.ParamsPref, SyncConst.SArea.SAreaID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.SArea.TableName, SyncConst.SArea.SAreaID, SyncConst.SArea.SAreaID, sareaID));

            return ExecSql(query, condition, queryParams);
        }
    }
}
