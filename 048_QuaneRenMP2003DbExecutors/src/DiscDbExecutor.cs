/*
 * Loads Disc rows by ID by handing the base class's ExecSql a plain select on the Disc table, a
 * separate condition and its parameters.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class DiscDbExecutor : DbExecutor
	{
		public DiscDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int discID)
		{
			string sqlCmd = string.Format("select * from {0}", SyncConst.Disc.TableName);
			// The condition is built apart from the select, without WHERE or a delete flag test;
			// with prefix p and column C it reads C=pC.
			string qry =
				string.Format("{1}={0}{1}", QueryParam.ParamsPref, SyncConst.Disc.DiscID);
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(SyncConst.Disc.TableName, SyncConst.Disc.DiscID,
				SyncConst.Disc.DiscID, discID));
			
			return ExecSql(sqlCmd, qry, prms);
		}
	}
}
