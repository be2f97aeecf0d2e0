/*
 * Loads Unit rows by identifier, following the same pattern as the other ID lookups. It uses a
 * select comparing the identifier column with a prefixed parameter of the same name, a literal
 * delete-flag test, and one QueryParam holding unitID. The query runs on a new context from
 * ContextManager that is disposed after ExecSql returns.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class UnitDbExecutor : DbExecutor
    {
        public UnitDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
		{ }
		
		public DataTable LoadByUnitID(int unitID)
		{
			string query = String.Format(
				" SELECT * " +
				" FROM {2} " +
				" WHERE {3} = {0}{3} AND {1} = 0 ", 
				QueryParam.ParamsPref, 
				DataMapperHelper.DelFlag, 
				SyncConst.Unit.TableName, 
				SyncConst.Unit.UnitID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.Unit.TableName, SyncConst.Unit.UnitID, SyncConst.Unit.UnitID, unitID));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
		}
    }
}
