/*
 * Loads the NumProperty rows of one property group together with their Numbers rows. The two
 * tables are left-joined in one parameterized select executed on a context opened for the call.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class NumbersDbExecutor : DbExecutor
	{
		public NumbersDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int propertyGrpID)
		{
			// The Numbers delete flag test sits in the ON clause, so a NumProperty row whose
			// Numbers row is deleted or missing still appears with null Numbers columns. In WHERE,
			// that test would drop such rows.
			string sqlCmd = string.Format(
				"SELECT {2}.*, {3}.* " +
				"FROM {2} LEFT OUTER JOIN {3} " +
				" ON {2}.{4} = {3}.{5} AND {3}.{1} = 0 " +
				" WHERE {2}.{6} = {0}{6} AND {2}.{1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.NumProperty.TableName,
				SyncConst.Numbers.TableName,
				SyncConst.NumProperty.NumberID,
				SyncConst.Numbers.NumberID,
				SyncConst.NumProperty.PropertyGrpID);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.NumProperty.TableName, SyncConst.NumProperty.PropertyGrpID,
				SyncConst.NumProperty.PropertyGrpID, propertyGrpID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}
	}
}
