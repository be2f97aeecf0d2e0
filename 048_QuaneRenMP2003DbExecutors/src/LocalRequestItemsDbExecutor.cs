/*
 * Declares a DbExecutor subtype that adds nothing; its constructor hands the context manager and
 * the deleted-records flag to the base.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class LocalRequestItemsDbExecutor : DbExecutor
	{
		public LocalRequestItemsDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}
	}
}
