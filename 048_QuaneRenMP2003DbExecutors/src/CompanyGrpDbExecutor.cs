/*
 * Loads a CompanyGrp row by ID. A parameterized select on the group table binds the ID and a
 * delete flag of 0, and the PrepQuery runs on a context created and disposed within the call.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
    public class CompanyGrpDbExecutor : DbExecutor
    {
        public CompanyGrpDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        {
        }

        public DataTable LoadById(int groupId)
        {
            const string scriptTemplate = "SELECT * FROM {0} WHERE {2}={1}{2} AND {3}={1}{3}";
            string sql = String.Format(scriptTemplate, SyncConst.CompanyGrp.TableName, QueryParam.ParamsPref,
                SyncConst.CompanyGrp.CompanyGrpID, SyncConst.DelFlagField);

            var pars = new QueryParamCollection();

            pars.Add(new QueryParam(SyncConst.CompanyGrp.TableName, SyncConst.CompanyGrp.CompanyGrpID,
                SyncConst.CompanyGrp.CompanyGrpID, groupId));

            // The flag is bound as a parameter with value 0 rather than written into the text, so
            // rows with a nonzero flag are never matched.
            pars.Add(new QueryParam(SyncConst.CompanyGrp.TableName, SyncConst.DelFlagField,
                SyncConst.DelFlagField, 0));

            PrepQuery pq = new PrepQuery(sql, pars);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(pq);
            }
        }
    }
}
