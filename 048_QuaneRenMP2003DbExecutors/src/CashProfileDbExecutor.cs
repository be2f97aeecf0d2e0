/*
 * Loads one cash profile by its ID as a DataTable. It builds a parameterised query and runs it on
 * a context created for the call and disposed when the call returns.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    public class CashProfileDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public CashProfileDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        public DataTable LoadByID(int cashProfileID)
        {
            // The deletion test uses SyncConst.DelFlagField, whereas several sibling executors use
            // DataMapperHelper.DelFlag. The ID placeholder is the parameter prefix plus the ID
            // column name, matching the name given to the QueryParam below. Only rows with flag 0
            // match.
            string sqlCommand = string.Format
            (
                "select * from {2} where {3} = {0}{3} and {1} = 0 ",
                QueryParam.ParamsPref,
                SyncConst.DelFlagField,
                CashProfile.TableName,
                CashProfile.CashProfileId
            );

            //Конструируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add
            (
                new QueryParam(CashProfile.TableName, CashProfile.CashProfileId, CashProfile.CashProfileId, cashProfileID)
            );

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }
    }
}
