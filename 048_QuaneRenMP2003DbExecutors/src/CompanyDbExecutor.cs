/*
 * Looks up company rows either by ID or by the pair of registry and tax numbers, and returns a
 * DataTable. Each method formats parameterized SQL from the SyncConst table and column names and
 * collects the values in a QueryParamCollection. It wraps both in a PrepQuery and runs it on a
 * fresh context from ContextManager. Both queries bind the delete flag as a parameter equal to 0,
 * so only rows with that flag at 0 are matched.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class CompanyDbExecutor : DbExecutor
	{
		public CompanyDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable LoadById(int companyId)
		{
            // Positional slots are {0} table, {1} parameter prefix, {2} ID column and {3} delete
            // flag column, so with prefix p, ID column C and flag column F the text reads WHERE
            // C=pC AND F=pF.
            const string scriptTemplate = "SELECT * FROM {0} WHERE {2}={1}{2} AND {3}={1}{3}";
            string sql = String.Format(scriptTemplate, SyncConst.Company.TableName, QueryParam.ParamsPref,
                SyncConst.Company.CompanyID, SyncConst.DelFlagField);

		    var pars = new QueryParamCollection();

		    // Parameters are added in the order their placeholders appear, and each carries the
		    // same column constant that names its placeholder.
		    pars.Add(new QueryParam(SyncConst.Company.TableName, SyncConst.Company.CompanyID,
		        SyncConst.Company.CompanyID, companyId));

            pars.Add(new QueryParam(SyncConst.Company.TableName, SyncConst.DelFlagField,
                SyncConst.DelFlagField, 0));

            PrepQuery pq = new PrepQuery(sql, pars);

			// A new context is opened per call and disposed when the return leaves the using
			// block, also when ExecSql throws.
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(pq);
			}
		}

        public DataTable LoadByRegistryAndTaxNumbers(string registryNumer, string taxNumber)
        {
            // Both numbers must match in the same row, so a company matching only one of them is
            // not returned, and every row matching both comes back.
            const string scriptTemplate = "SELECT * FROM {0} WHERE {2}={1}{2} AND {3}={1}{3} AND {4}={1}{4}";
            var sql = String.Format(scriptTemplate, SyncConst.Company.TableName, QueryParam.ParamsPref, 
                SyncConst.Company.RegistryNum, SyncConst.Company.TaxIdentNum, SyncConst.DelFlagField);

            var pars = new QueryParamCollection();
            pars.Add(new QueryParam(SyncConst.Company.TableName, SyncConst.Company.RegistryNum,
                SyncConst.Company.RegistryNum, registryNumer));
            pars.Add(new QueryParam(SyncConst.Company.TableName, SyncConst.Company.TaxIdentNum,
                SyncConst.Company.TaxIdentNum, taxNumber));
            pars.Add(new QueryParam(SyncConst.Company.TableName, SyncConst.DelFlagField,
                SyncConst.DelFlagField, 0));

            var pq = new PrepQuery(sql, pars);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(pq);
            }
        }
	}
}
