/*
 * Loads bonus rows by ID through the base class's three-part ExecSql, which receives a bare select
 * on the bonus table, a separate condition string and the condition's parameters.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class BonusDbExecutor : DbExecutor
	{
		public BonusDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int bonusID)
		{
			string sqlCmd = string.Format("select * from {0}", SyncConst.Bonus.TableName);
			// Only the condition is built here, with no WHERE keyword and no delete flag test;
			// with prefix p and column C it reads C=pC.
			string qry =
				string.Format("{1}={0}{1}", QueryParam.ParamsPref, SyncConst.Bonus.BonusID);
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(SyncConst.Bonus.TableName, SyncConst.Bonus.BonusID,
				SyncConst.Bonus.BonusID, bonusID));
			
			return ExecSql(sqlCmd, qry, prms);
		}
	}
}
