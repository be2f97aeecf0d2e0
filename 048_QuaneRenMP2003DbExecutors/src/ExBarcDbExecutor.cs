/*
 * Fetches the ExBarc rows belonging to one pack ID as a DataTable, through a single parameterized
 * select run on a context opened and disposed inside the call.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
    public sealed class ExBarcDbExecutor : DbExecutor
    {
        public ExBarcDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        {
        }

        public DataTable LoadByPackId(int packId)
        {
            char tablePref = QueryParam.ParamsPref;

            // The delete flag test is written into the text as literal 0, while the pack ID is a
            // parameter. Note the prefix fills slot {3}, so with prefix p and column P the
            // condition reads P = pP.
            const string scriptTemplate = "SELECT * FROM {0} WHERE {1} = 0 AND {2} = {3}{2}";

            string sql = string.Format(scriptTemplate, SyncConst.Exbarc.TableName, SyncConst.DelFlagField,
                SyncConst.Exbarc.PackID, tablePref);

            QueryParamCollection pars = new QueryParamCollection();
            pars.Add(new QueryParam(SyncConst.Exbarc.TableName, SyncConst.Exbarc.PackID, 
                SyncConst.Exbarc.PackID, packId));

            PrepQuery prep = new PrepQuery(sql, pars);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(prep);
            }
        }
    }
}
