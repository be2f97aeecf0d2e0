/*
 * Loads cashier rows by key string. It hands the SELECT, a WHERE fragment and the parameter list
 * separately to the inherited ExecSql instead of opening a context itself.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы Cashier (Кассиры)
    /// </summary>
    public class CashierDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public CashierDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// The key is bound as a parameter compared with "=", not pasted into the SQL, so its
        /// characters are matched as a plain value. No deletion-flag test is written here, so
        /// whether deleted cashiers come back depends on the inherited ExecSql.
        /// </summary>
        public DataTable Load(string cashierKey)
        {
            string sqlCommand = string.Format
            (
                "select * from {0}",
                Cashier.TableName
            );

            string sqlWhere = string.Format
            (
                "{1}={0}{1}",
                QueryParam.ParamsPref,
                Cashier.CashierKey
            );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(Cashier.TableName, Cashier.CashierKey, Cashier.CashierKey, cashierKey));

            return ExecSql(sqlCommand, sqlWhere, parameters);
        }
    }
}
