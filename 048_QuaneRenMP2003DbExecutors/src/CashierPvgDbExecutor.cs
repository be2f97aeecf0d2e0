/*
 * Loads the rights rows of one cashier group by filtering the rights table on its group-ID column
 * through the inherited three-part ExecSql.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы CashierPvg (Права кассовых групп)
    /// </summary>
    public class CashierPvgDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public CashierPvgDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// The argument is a cashier-group ID, not a rights-row ID. A group with several rights
        /// rows yields several rows, and a group with none yields none. Deletion handling is left
        /// to the inherited ExecSql.
        /// </summary>
        public DataTable Load(int cashierGrpId)
        {
            string sqlCommand = string.Format
                (
                "select * from {0}",
                CashierPvg.TableName
                );

            string sqlWhere = string.Format
            (
                "{1}={0}{1}",
                QueryParam.ParamsPref,
                CashierPvg.CashierGrpId
            );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(CashierPvg.TableName, CashierPvg.CashierGrpId, CashierPvg.CashierGrpId, cashierGrpId));

            return ExecSql(sqlCommand, sqlWhere, parameters);
        }
    }
}
