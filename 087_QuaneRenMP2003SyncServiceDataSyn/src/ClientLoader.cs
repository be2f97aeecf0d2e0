/*
 * Counts non-deleted clients whose client group is also non-deleted: LoadAliveClientCount opens a
 * mediator, runs the built count query as a scalar and closes it in finally, even when the query
 * throws.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataSync {
  internal class ClientLoader {
    public static int LoadAliveClientCount() {
      MPBaseMediator ha = new MPBaseMediator();
      try {
        ha.Open(null, false, false);
        return System.Convert.ToInt32(ha.GetScalar(LoadAliveClientsCountQuery()));
      } finally {
        ha.Close();
      }
    }


    private static PrepQuery LoadAliveClientsCountQuery() {
			QueryParamCollection pa = new QueryParamCollection();
			// Joins clients to groups by group ID and keeps rows only where both delete flags
			// equal 0.
			string query = string.Format("select count({6}) from {1},{2} where {1}.{3}=0 and {1}.{4}={2}.{5} and {2}.{3}=0",
				QueryParam.ParamsPref,
				SyncConst.Clnt.TableName, SyncConst.ClntGrp.TableName, SyncConst.DelFlagField,
				SyncConst.Clnt.ClntGrpID, SyncConst.ClntGrp.ClntGrpID, SyncConst.Clnt.ClntID
				);
			return new PrepQuery(query, pa);
    }

  }
}
