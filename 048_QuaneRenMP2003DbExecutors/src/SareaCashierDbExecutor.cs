/*
 * Loads SAreaCashier rows for one cashierId. The select names no filter, the condition compares
 * the cashier column with a prefixed parameter of the same name, and the inherited ExecSql
 * receives both along with the parameter collection. No delete-flag test is written here.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class SareaCashierDbExecutor : DbExecutor
    {
        public SareaCashierDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
		{ }

        public DataTable Load(int cashierId)
        {
            string query = String.Format("select * from {0}",
                SyncConst.SAreaCashier.TableName);
            string condition = String.Format("{1}={0}{1}",
                QueryParam.ParamsPref, SyncConst.SAreaCashier.CashierID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.SAreaCashier.TableName, SyncConst.SAreaCashier.CashierID, SyncConst.SAreaCashier.CashierID, cashierId));

            return ExecSql(query, condition, queryParams);
        }
    }
}
