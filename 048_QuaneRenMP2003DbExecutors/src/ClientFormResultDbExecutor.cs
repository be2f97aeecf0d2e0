using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы ClntFormResult (проходящие анкеты)
    /// </summary>
    public class ClientFormResultDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ClientFormResultDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
            
        }
    }
}
