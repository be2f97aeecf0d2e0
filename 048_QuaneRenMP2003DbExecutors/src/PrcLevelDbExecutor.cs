/*
 * Loads PrcLevel rows by identifier. It formats a select comparing the identifier column with a
 * prefixed parameter of the same name, adds a literal delete-flag test, binds the value in one
 * QueryParam, and runs it on a new context that is disposed on return.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class PrcLevelDbExecutor : DbExecutor
    {
        public PrcLevelDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
		{ }
		
		public DataTable LoadByLevelID(int prcLevelID)
		{
			string query = String.Format(
				" SELECT * " +
				" FROM {2} " +
				" WHERE {3} = {0}{3} AND {1} = 0 ", 
				QueryParam.ParamsPref, 
				DataMapperHelper.DelFlag, 
				SyncConst.PrcLevel.TableName, 
				SyncConst.PrcLevel.PrcLevelID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.PrcLevel.TableName, SyncConst.PrcLevel.PrcLevelID, SyncConst.PrcLevel.PrcLevelID, prcLevelID));

            // An identifier with no matching row gives an empty table rather than an error.
            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
		}
    }
}
