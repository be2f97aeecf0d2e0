/*
 * Loads the SAreaClntGrp rows for one SArea ID and client group ID pair through the base class's
 * ExecSql. It passes a bare select, a condition over both IDs and their parameters.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class SAreaClientGroupDbExecutor : DbExecutor
	{
		public SAreaClientGroupDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int sareaID, int clientGroupID)
		{
			string sqlCmd = string.Format("select * from {0}", SyncConst.SAreaClntGrp.TableName);
			// Both IDs must match: with prefix p the condition reads S=pS and G=pG for the two
			// columns, and the parameters are added in that same order.
			string qry =
				string.Format("{1}={0}{1} and {2}={0}{2}", QueryParam.ParamsPref,
				SyncConst.SAreaClntGrp.SAreaID, SyncConst.SAreaClntGrp.ClntGrpID);
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.SAreaID,
				SyncConst.SAreaClntGrp.SAreaID, sareaID));
			prms.Add(new QueryParam(SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.ClntGrpID,
				SyncConst.SAreaClntGrp.ClntGrpID, clientGroupID));
			
			return ExecSql(sqlCmd, qry, prms);
		}
	}
}
