/*
 * Reads client groups from the group table, either one by ID or all of them. Both queries keep
 * only rows whose deletion flag is 0 and run on a context created and disposed in each call.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    public class ClientGroupDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ClientGroupDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// The ID is bound through a parameter named after the group-ID column, the same name that
        /// follows the prefix in the SQL. An ID that is unknown or belongs to a deleted group
        /// matches no row.
        /// </summary>
        public DataTable LoadByID(int groupID)
        {
            string sqlCommand = string.Format
            (
                "select * from {2} where {3} = {0}{3} and {1} = 0 ",
                QueryParam.ParamsPref,
                DataMapperHelper.DelFlag,
                ClntGrp.TableName,
                ClntGrp.ClntGrpID
            );

            //Конструируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add
            (
                new QueryParam(ClntGrp.TableName, ClntGrp.ClntGrpID, ClntGrp.ClntGrpID, groupID)
            );

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }

        /// <summary>
        /// No parameters are taken, so the collection is empty and the only filter is the literal
        /// deletion-flag test. No ORDER BY is given, so row order is left to the database.
        /// </summary>
        public DataTable LoadAll()
        {
            PrepQuery query = new PrepQuery
            (
                string.Format
                (
                    "select * from {1} where {0} = 0 ",
                    DataMapperHelper.DelFlag,
                    ClntGrp.TableName
                ),
                new QueryParamCollection()
            );

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }
    }
}
