/*
 * Reads client rows in four ways. Lookup by ID and loading all rows use self-written queries that
 * keep only rows with deletion flag 0. Two LoadTop overloads pass a SELECT, a WHERE fragment that
 * may be empty, parameters and a count to the inherited ExecSql.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы Clnt (Клиенты)
    /// </summary>
    public class ClientDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ClientDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        public DataTable LoadByID(int clientID)
        {
            string sqlCommand = string.Format
            (
                "select * from {2} where {3} = {0}{3} and {1} = 0 ",
                QueryParam.ParamsPref,
                DataMapperHelper.DelFlag,
                Clnt.TableName,
                Clnt.ClntID
            );

            //Конструируем параметры
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add
            (
                new QueryParam(Clnt.TableName, Clnt.ClntID, Clnt.ClntID, clientID)
            );

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }

        /// <summary>
        /// The parameter collection is empty because the only condition is the literal
        /// deletion-flag test written into the SQL.
        /// </summary>
        public DataTable LoadAll()
        {
            PrepQuery query = new PrepQuery
            (
                string.Format
                (
                    "select * from {1} where {0} = 0 ",
                    DataMapperHelper.DelFlag,
                    Clnt.TableName
                ),
                new QueryParamCollection()
            );

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }

        /// <summary>
        /// With no filter, the WHERE argument is the empty string and the collection is empty. The
        /// count is passed on unchanged, so how zero or negative values are treated is decided by
        /// the inherited ExecSql.
        /// </summary>
        public DataTable LoadTop(int count)
        {
            string sqlCommand = string.Format
            (
                "select * from {0}",
                Clnt.TableName
            );

            string sqlWhere = string.Empty;

            QueryParamCollection parameters = new QueryParamCollection();

            return ExecSql(sqlCommand, sqlWhere, parameters, count);
        }

        public DataTable LoadTop(string name, int count)
        {
            string sqlCommand = string.Format
            (
                "select * from {0}",
                Clnt.TableName
            );

            // The name is matched with LIKE against a value wrapped in percent signs. A search for
            // "iv" binds "%iv%" and finds names containing it anywhere. A null name becomes "%%"
            // through string concatenation, and any % or _ inside the name acts as a wildcard
            // because nothing escapes it.
            string sqlWhere = string.Format
            (
                "{1} LIKE {0}{1}",
                QueryParam.ParamsPref,
                Clnt.ClntName
            );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(Clnt.TableName, Clnt.ClntName, Clnt.ClntName, "%" + name + "%"));

            return ExecSql(sqlCommand, sqlWhere, parameters, count);
        }
    }
}
