/*
 * Loads an ExtGrp row by ID with a parameterized select that keeps only rows whose delete flag is
 * 0, run on a context created per call.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class ExtGroupDbExecutor : DbExecutor
	{
		public ExtGroupDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int extGroupID)
		{
			// Slots are {0} prefix, {1} delete flag column, {2} table and {3} ID column. Here the
			// flag column comes from DataMapperHelper rather than SyncConst and is compared with
			// literal 0.
			string sqlCmd = string.Format(
				"SELECT * FROM {2} " +
				" WHERE {3} = {0}{3} AND {1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.ExtGrp.TableName,
				SyncConst.ExtGrp.ExtGrpID);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.ExtGrp.TableName, SyncConst.ExtGrp.ExtGrpID,
				SyncConst.ExtGrp.ExtGrpID, extGroupID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}
	}
}
