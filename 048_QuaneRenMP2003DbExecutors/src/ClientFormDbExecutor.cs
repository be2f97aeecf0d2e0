/*
 * Lists the client forms available in a sales area on a given date, in display order. It uses one
 * joined query run on a context created for the call. The two readonly fields supply parameter
 * names used only by that query.
 */
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using static QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы ClntForm (Анкеты)
    /// </summary>
    public class ClientFormDbExecutor : DbExecutor
    {
        /// <summary>
        /// These are the parameter names for the date bounds. The query refers to them as the
        /// prefix followed by these strings, and the ActiveFrom and ActiveTo QueryParams take them
        /// as their third argument, so the names in the SQL and in the collection must stay
        /// identical.
        /// </summary>
        private readonly string Today1 = "TODAY1";
        private readonly string Today2 = "TODAY2";

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ClientFormDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }

        /// <summary>
        /// Список доступных активных анкет, выбваемых в данной зоне
        /// </summary>
        /// <param name="sareaID"></param>
        /// <returns></returns>
        public DataTable Load(int sareaID, string actualDate)
        {
            // A form qualifies if its UseSArea column is 0 or it has a live link row for the
            // requested area, and its active window contains actualDate, where a NULL bound means
            // open-ended. For example, a form with UseSArea 1, no link to the area and open dates
            // is excluded. DISTINCT is needed because the outer join gives a form one row per live
            // link.
            string sqlCommand = string.Format
            (
            @"SELECT distinct {5}.*  
              FROM {5} LEFT OUTER JOIN {2}         
                    ON {2}.{4} = {5}.{6} AND {2}.{1} = 0  
              WHERE ({5}.{12} = 0 OR {2}.{3} = {0}{3})    
                AND ({5}.{7} <= {0}{10} OR {5}.{7} IS NULL)    
                AND ({5}.{8} >= {0}{11} OR {5}.{8} IS NULL)    
                AND ({5}.{1} = 0)  
              ORDER BY {5}.{9} ",
            QueryParam.ParamsPref,
            DataMapperHelper.DelFlag, //{1}
            SAreaClntForm.TableName,  //{2}
            SAreaClntForm.SAreaID,    //{3}
            SAreaClntForm.ClntFormID, //{4}
            ClntForm.TableName,       //{5}
            ClntForm.ClntFormID,      //{6}
            ClntForm.ActiveFrom,      //{7}
            ClntForm.ActiveTo,        //{8}
            ClntForm.OrderNum,        //{9}
            Today1,                   //{10}
            Today2,                   //{11}
            ClntForm.UseSArea         //{12}
            );

            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add(new QueryParam(SAreaClntForm.TableName, SAreaClntForm.SAreaID, SAreaClntForm.SAreaID, sareaID));
            // The same actualDate string is bound twice, once for each bound. It is passed as
            // text, so how it compares with the date columns is up to the database.
            parameters.Add(new QueryParam(ClntForm.TableName, ClntForm.ActiveFrom, Today1, actualDate));
            parameters.Add(new QueryParam(ClntForm.TableName, ClntForm.ActiveTo,   Today2, actualDate));

            PrepQuery query = new PrepQuery(sqlCommand, parameters);

            using (IDbAccessContext context = ContextManager.CreateContext())
            {
                return context.ExecSql(query);
            }
        }
    }
}
