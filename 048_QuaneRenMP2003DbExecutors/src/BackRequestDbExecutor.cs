/*
 * Adds no queries of its own and only passes the context manager and the deleted-records setting
 * to the DbExecutor base.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DbExecutors
{
    public class BackRequestDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public BackRequestDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
        }
    }
}
