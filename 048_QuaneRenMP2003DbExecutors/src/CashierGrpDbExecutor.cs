/*
 * Loads a cashier group by ID through the inherited three-part ExecSql. It passes a bare SELECT
 * over the group table, a WHERE fragment on the ID and one matching parameter.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы CashierGrp (Групы кассиров)
    /// </summary>
    public class CashierGrpDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public CashierGrpDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// The WHERE placeholder and the QueryParam name are both built from the same ID column
        /// constant, which keeps them in step. No deletion-flag test is written, so deleted groups
        /// are handled only by whatever the inherited ExecSql does.
        /// </summary>
        public DataTable Load(int cashierGrpId)
        {
            string sqlCommand = string.Format
                (
                "select * from {0}",
                CashierGrp.TableName
                );

            string sqlWhere = string.Format
            (
                "{1}={0}{1}",
                QueryParam.ParamsPref,
                CashierGrp.CashierGrpId
            );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(CashierGrp.TableName, CashierGrp.CashierGrpId, CashierGrp.CashierGrpId, cashierGrpId));

            return ExecSql(sqlCommand, sqlWhere, parameters);
        }
    }
}
