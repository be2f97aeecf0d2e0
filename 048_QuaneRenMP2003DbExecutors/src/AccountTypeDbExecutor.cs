/*
 * Reads account-type rows and returns them as DataTables. LoadByID builds a parameterised query
 * for one ID, and LoadAll builds a query with no parameters. Both run their query through a
 * context taken from the inherited ContextManager. Each query text itself requires the
 * deletion-flag column to be 0, so soft-deleted rows are left out.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    public class AccountTypeDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public AccountTypeDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// The ID placeholder is the parameter prefix followed by the ID column name. The
        /// QueryParam added below carries that same name as its third argument, which is how the
        /// value binds to the placeholder. An ID with no live row matches nothing.
        /// </summary>
        public DataTable LoadByID(int accountTypeID)
        {
            string sqlCommand = string.Format
            (
                "select * from {2} where {3} = {0}{3} and {1} = 0 ",
                QueryParam.ParamsPref,
                DataMapperHelper.DelFlag,
                AccountType.TableName,
                AccountType.AccountTypeID
            );

            //Конструируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add
            (
                new QueryParam(AccountType.TableName, AccountType.AccountTypeID, AccountType.AccountTypeID, accountTypeID)
            );

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            // A new context is created for each call and disposed by the using block once ExecSql
            // has returned its table.
            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }

        /// <summary>
        /// No parameters are needed here because the only condition is the literal deletion-flag
        /// test.
        /// </summary>
        public DataTable LoadAll()
        {
            PrepQuery query = new PrepQuery
            (
                string.Format
                (
                    "select * from {1} where {0} = 0 ",
                    DataMapperHelper.DelFlag,
                    AccountType.TableName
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
