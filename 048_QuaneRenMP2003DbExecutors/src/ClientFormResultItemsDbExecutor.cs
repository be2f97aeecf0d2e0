using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.DbExecutors
{
    /// <summary>
    /// Класс Isolation Layer для таблицы ClntFormResultItems (Ответы на вопросы анкет)
    /// </summary>
    public class ClientFormResultItemsDbExecutor : DbExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="contextManager"></param>
        /// <param name="loadDeletedRecords"></param>
        public ClientFormResultItemsDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
           : base(contextManager, loadDeletedRecords)
        {
            
        }
    }
}
