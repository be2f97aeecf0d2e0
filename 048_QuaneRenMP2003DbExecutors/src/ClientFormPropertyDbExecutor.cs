/*
 * Loads a client's answer sets for one form as a DataTable. It selects on both client ID and form
 * ID with a self-written query run on a context created for the call.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы ClntFormProperty (Совокупность ответов по аккете от одного пользователя)
    /// </summary>
    public class ClientFormPropertyDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ClientFormPropertyDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// Список доступных попыток прохожденных анкет клиентом
        /// </summary>
        public DataTable Load(int clientID, int clientFormID)
        {
            // Rows must match both the client and the form and have deletion flag 0. Every such
            // row is returned with no ordering, so several attempts by the same client yield
            // several rows in whatever order the database gives.
            string sqlCommand = string.Format
            (
            @"SELECT * FROM {2}  
              WHERE {3} = {0}{3} AND {4} = {0}{4} AND {1} = 0 ",
            QueryParam.ParamsPref,
            DataMapperHelper.DelFlag, //{1}
            ClntFormProperty.TableName,
            ClntFormProperty.ClntID,
            ClntFormProperty.ClntFormID
            );

            // Each parameter is named after its column, the same name that follows the prefix in
            // its placeholder, which is how client ID and form ID reach the right condition.
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntID, ClntFormProperty.ClntID, clientID));
            parameters.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntFormID, ClntFormProperty.ClntFormID, clientFormID));

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }
    }
}
