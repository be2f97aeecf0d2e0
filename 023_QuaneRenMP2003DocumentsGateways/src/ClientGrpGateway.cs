/*
 * Reads a client group's rows by its ID and, for a client group and SArea pair, the linked DiscID
 * or BonusID. Each public method takes the provider lock, writes its arguments into one of three
 * prepared queries built when the gateway is created, and then either fills the caller's typed
 * table or reads one scalar. The queries carry parameter values between those two steps, so
 * setting and running must stay inside one lock. Every query also requires the DelFlagField column
 * to equal 0.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
  public sealed class ClientGrpGateway : Gateway
  {
    /// <summary>
    /// The static builders below create these once per instance. Each call only overwrites
    /// parameter values, so the same query objects are reused across calls.
    /// </summary>
    private PrepQuery loadClientGrpQuery = GetClientGrpQuery();
    private PrepQuery loadClientGrpDiscIDQuery = GetClientGrpDiscIDQuery();
    private PrepQuery loadClientGrpBonusIDQuery = GetClientGrpBonusIDQuery();

    public ClientGrpGateway(DataProvider dataProvider) : base(dataProvider) { }

    public void Load(int clientGrpID, OfferDataSet.CLNTGRPDataTable table)
    {
      // Locking the provider object also serializes this gateway against every other gateway here
      // that locks the same provider instance.
      lock (dataProvider)
      {
        // Emptying the table first means it holds only the rows from this load, not rows left from
        // an earlier call.
        table.Clear();
        loadClientGrpQuery.Parameters.SetValue(SyncConst.ClntGrp.ClntGrpID, clientGrpID);
        dataProvider.LoadData(table, loadClientGrpQuery);
      }
    }

    public int?  LoadDiscIDBySArea(int clientGrpID, int sareaID)
    {
      lock (dataProvider)
      {
        loadClientGrpDiscIDQuery.Parameters.SetValue(SyncConst.SAreaClntGrp.ClntGrpID, clientGrpID);
        loadClientGrpDiscIDQuery.Parameters.SetValue(SyncConst.SAreaClntGrp.SAreaID, sareaID);

        object discIDObj = dataProvider.GetScalar(loadClientGrpDiscIDQuery);
        // A null or DBNull scalar becomes null and anything else is converted. This lets a caller
        // tell an absent DiscID from a real value; for example, 0 stays 0 rather than becoming
        // null.
        return discIDObj == null || discIDObj is System.DBNull ? null : (int?)System.Convert.ToInt32(discIDObj);
      }
    }

    public int? LoadBonusIDBySArea(int clientGrpID, int sareaID)
    {
      lock (dataProvider)
      {
        loadClientGrpBonusIDQuery.Parameters.SetValue(SyncConst.SAreaClntGrp.ClntGrpID, clientGrpID);
        loadClientGrpBonusIDQuery.Parameters.SetValue(SyncConst.SAreaClntGrp.SAreaID, sareaID);

        object bonusIDObj = dataProvider.GetScalar(loadClientGrpBonusIDQuery);
        return bonusIDObj == null || bonusIDObj is System.DBNull ? null : (int?)System.Convert.ToInt32(bonusIDObj);
      }
    }

    private static PrepQuery GetClientGrpQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      // With {0} as the parameter prefix, the text selects all columns from the group table where
      // the ID column equals the prefixed ID parameter and DelFlagField is 0.
      q_text = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
                              QueryParam.ParamsPref, SyncConst.ClntGrp.TableName,
                              SyncConst.ClntGrp.ClntGrpID, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.ClntGrp.TableName, SyncConst.ClntGrp.ClntGrpID, SyncConst.ClntGrp.ClntGrpID));

      return new PrepQuery(q_text, q_params);
    }

    private static PrepQuery GetClientGrpDiscIDQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      q_text = string.Format("select {2} from {1} where {3}={0}{3} and {4}={0}{4} and {5}=0",
                              QueryParam.ParamsPref, SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.DiscID,
                              SyncConst.SAreaClntGrp.ClntGrpID, SyncConst.SAreaClntGrp.SAreaID, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.ClntGrpID, SyncConst.SAreaClntGrp.ClntGrpID));
      q_params.Add(new QueryParam(SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.SAreaID, SyncConst.SAreaClntGrp.SAreaID));

      return new PrepQuery(q_text, q_params);
    }

    private static PrepQuery GetClientGrpBonusIDQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      // This differs from the DiscID query only in the selected column. Both filter on client
      // group ID and SArea ID, and the parameters are added in the order their placeholders
      // appear.
      q_text = string.Format("select {2} from {1} where {3}={0}{3} and {4}={0}{4} and {5}=0",
                              QueryParam.ParamsPref, SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.BonusID,
                              SyncConst.SAreaClntGrp.ClntGrpID, SyncConst.SAreaClntGrp.SAreaID, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.ClntGrpID, SyncConst.SAreaClntGrp.ClntGrpID));
      q_params.Add(new QueryParam(SyncConst.SAreaClntGrp.TableName, SyncConst.SAreaClntGrp.SAreaID, SyncConst.SAreaClntGrp.SAreaID));

      return new PrepQuery(q_text, q_params);
    }
  }
}
