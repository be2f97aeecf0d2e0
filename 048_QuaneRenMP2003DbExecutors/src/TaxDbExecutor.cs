/*
 * Loads every TAX row belonging to one tax group by comparing the group column with a prefixed
 * parameter of the same name, and keeps only rows whose delete-flag column is 0. The query runs on
 * a new context from ContextManager, disposed once the DataTable is returned, so the result may
 * hold many rows or none.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class TaxDbExecutor : DbExecutor
    {
        public TaxDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        { }
        
        public DataTable LoadByGroupID(int taxGroupID)
		{
			string query = String.Format(
				" SELECT * " +
				" FROM {2} " +
				" WHERE {3} = {0}{3} AND {1} = 0 ", 
				QueryParam.ParamsPref, 
				DataMapperHelper.DelFlag, 
				SyncConst.TAX.TableName, 
				SyncConst.TAX.TaxGrpID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.TAX.TableName, SyncConst.TAX.TaxGrpID, SyncConst.TAX.TaxGrpID, taxGroupID));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
		}
    }
}
