/*
 * Loads the questions of a client form in one of two ways: all live questions of one form in
 * display order, or one question picked by form and item ID. Each overload writes its own SQL with
 * a deletion-flag test of 0 and binds the IDs as named parameters. It then runs the query on a
 * context created and disposed within the method.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы ClntFormItems (Вопросы анкет)
    /// </summary>
    public class ClientFormItemsDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ClientFormItemsDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        #region ClientFormItems

        /// <summary>
        /// Список доступных вопросов анкеты
        /// </summary>
        /// <param name="clientFormID"></param>
        /// <returns></returns>
        public DataTable Load(int clientFormID)
        {
            // Rows are ordered by the OrderNum column so callers get questions in display
            // sequence. A form with no live questions yields no rows.
            string sqlCommand = string.Format
            (
            @"SELECT * FROM {2} 
             WHERE {3} = {0}{3} AND {1} = 0 
             ORDER BY {4} ",
            QueryParam.ParamsPref,
            DataMapperHelper.DelFlag, //{1}
            ClntFormItems.TableName,  //{2}
            ClntFormItems.ClntFormID, //{3}
            ClntFormItems.OrderNum    //{4}
            );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(ClntFormItems.TableName, ClntFormItems.ClntFormID, ClntFormItems.ClntFormID, clientFormID));

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }

        /// <summary>
        /// Вопрос по ид
        /// </summary>
        /// <param name="clientFormID"></param>
        /// <param name="clientFormItemID"></param>
        /// <returns></returns>
        public DataTable Load(int clientFormID, int clientFormItemID)
        {
            // Both IDs must match, so an item ID that belongs to a different form returns nothing
            // even if that item exists. No ORDER BY is given here.
            string sqlCommand = string.Format
            (
            @"SELECT * FROM {2}  
              WHERE {3} = {0}{3} AND {4} = {0}{4} AND {1} = 0 ",
            QueryParam.ParamsPref,
            DataMapperHelper.DelFlag, //{1}
            ClntFormItems.TableName,  //{2}
            ClntFormItems.ClntFormID, //{3}
            ClntFormItems.ClntFormItemID

            );

            // Two parameters are added, one per placeholder, each named after its column so it
            // binds to the matching prefixed name in the SQL.
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(ClntFormItems.TableName, ClntFormItems.ClntFormID, ClntFormItems.ClntFormID, clientFormID));
            parameters.Add(new QueryParam(ClntFormItems.TableName, ClntFormItems.ClntFormItemID, ClntFormItems.ClntFormItemID, clientFormItemID));

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }

        #endregion
    }
}
