/*
 * Declares an executor for SalesExt that adds nothing to DbExecutor and passes both constructor
 * arguments straight to the base.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class SalesExtDbExecutor : DbExecutor
	{
		public SalesExtDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}
	}
}
