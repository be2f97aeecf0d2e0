/*
 * Declares an executor that only hands the context manager and loadDeletedRecords to DbExecutor
 * and adds no queries.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.DbExecutors
{
    public class LocalRequestDbExecutor : DbExecutor
    {
        public LocalRequestDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
            : base(contextManager, loadDeletedRecords)
        { }

    }
}
