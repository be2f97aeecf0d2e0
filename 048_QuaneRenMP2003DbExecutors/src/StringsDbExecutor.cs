/*
 * Loads the StrProperty rows of one property group with their Strings rows. It uses one
 * left-joined, parameterized select that returns all columns of both tables.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class StringsDbExecutor : DbExecutor
	{
		public StringsDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int propertyGrpID)
		{
			// The Strings delete flag test in the ON clause lets a StrProperty row without a live
			// string survive with null string columns. The WHERE clause filters only the property
			// table, by group ID and flag.
			string sqlCmd = string.Format(
				"SELECT {2}.*, {3}.* " +
				"FROM {2} LEFT OUTER JOIN {3} " +
				" ON {2}.{4} = {3}.{5} AND {3}.{1} = 0 " +
				" WHERE {2}.{6} = {0}{6} AND {2}.{1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.StrProperty.TableName,
				SyncConst.Strings.TableName,
				SyncConst.StrProperty.StringID,
				SyncConst.Strings.StringID,
				SyncConst.StrProperty.PropertyGrpID);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.StrProperty.TableName, SyncConst.StrProperty.PropertyGrpID,
				SyncConst.StrProperty.PropertyGrpID, propertyGrpID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}
	}
}
