/*
 * Loads the SAreaPrc rows for one PrcLevelID whose delete flag is 0, through a parameterized
 * select run on a context created and disposed in the call.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class SAreaPrcDbExecutor : DbExecutor
	{
		public SAreaPrcDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable LoadByLevelID(int prcLevelID)
		{
			// Since it filters by PrcLevelID alone, the result holds every non-deleted row with
			// that level, which may be more than one.
			string sqlCmd = string.Format(
				"SELECT * FROM {2} " +
				" WHERE {3} = {0}{3} AND {1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.SAreaPrc.TableName,
				SyncConst.SAreaPrc.PrcLevelID);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.SAreaPrc.TableName, SyncConst.SAreaPrc.PrcLevelID,
				SyncConst.SAreaPrc.PrcLevelID, prcLevelID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}
	}
}
