/*
 * Reads Currency rows: LoadByID fetches one currency through a named parameter and LoadAll fetches
 * every row. Both keep only rows whose delete-flag column is 0, and each call opens a new context
 * from the inherited ContextManager.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class CurrencyDbExecutor : DbExecutor
    {
        public CurrencyDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
		{ }
		
		public DataTable LoadByID(int currencyID)
		{
			// Placeholder {3} is used twice, once as the column and once after the prefix, so with
			// prefix P and column C the filter reads C = PC. The QueryParam added below is keyed
			// by that same column.
			string query = String.Format(
				" select * " +
				" from {2} " +
				" where {3} = {0}{3} and {1} = 0 ", 
				QueryParam.ParamsPref, 
				DataMapperHelper.DelFlag, 
				SyncConst.Currency.TableName, 
				SyncConst.Currency.CurrencyID);

            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.Currency.TableName, SyncConst.Currency.CurrencyID, SyncConst.Currency.CurrencyID, currencyID));

            PrepQuery execQuery = new PrepQuery(query, queryParams);
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
		}

        /// <summary>
        /// The collection passed to PrepQuery is empty because the delete-flag test is a literal in
        /// the SQL and the loadDeletedRecords flag plays no part.
        /// </summary>
        public DataTable LoadAll()
        {
            PrepQuery execQuery = new PrepQuery(
                String.Format(
                " select * " +
                " from {1} " +
                " where {0} = 0 ",
                DataMapperHelper.DelFlag,
                SyncConst.Currency.TableName),
                new QueryParamCollection());
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(execQuery);
            }
        }
    }
}
