/*
 * Loads the TxtBin rows of a given class that are linked to one SArea. It joins through the
 * SAreaTxtBin link table and sorts the result by TxtBinKey.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class TxtBinDbExecutor : DbExecutor
	{
		public TxtBinDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int sareaID, TxtBinCls txtBinCls)
		{
			// The inner join drops TxtBin rows with no undeleted link to the SArea, and a row
			// linked more than once appears once per link. Only TxtBin columns are selected, and
			// both delete flags must be 0.
			string sqlCmd = string.Format(
				"select {2}.* " +
				"from {2} " +
				"inner join {3} " +
				"   on {2}.{4} = {3}.{5} and {3}.{1} = 0 " +
				" where {2}.{1} = 0 and {3}.{6} = {0}{6} and {2}.{7} = {0}{7} " +
				" order by {2}.{8} ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.TxtBin.TableName,
				SyncConst.SAreaTxtBin.TableName,
				SyncConst.TxtBin.TxtBinID,
				SyncConst.SAreaTxtBin.TxtBinID,
				SyncConst.SAreaTxtBin.SAreaID,
				SyncConst.TxtBin.TxtBinCls,
				SyncConst.TxtBin.TxtBinKey);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.SAreaTxtBin.TableName, SyncConst.SAreaTxtBin.SAreaID,
				SyncConst.SAreaTxtBin.SAreaID, sareaID));
			// The second parameter is keyed on the TxtBin table to match its class placeholder,
			// and the class is cast to int before binding.
			prms.Add(new QueryParam(
				SyncConst.TxtBin.TableName, SyncConst.TxtBin.TxtBinCls,
				SyncConst.TxtBin.TxtBinCls, (int)txtBinCls));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}
	}
}
