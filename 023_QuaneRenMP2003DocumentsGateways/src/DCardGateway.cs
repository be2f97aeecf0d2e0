/*
 * Loads DCard rows into the caller's typed table, looked up either by DCard ID or by DCard code,
 * both passed as strings. Each lookup has its own prepared query built once per gateway. A call
 * clears the table, sets the one parameter and runs the query under the provider lock. Both
 * queries read the same table and skip rows whose DelFlagField is not 0.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
  public sealed class DCardGateway : Gateway
  {
    private PrepQuery loadDCardQuery = GetDCardQuery();
    /// <summary>
    /// This is kept separate from the ID query, so each holds its own parameter and setting one
    /// never changes the other.
    /// </summary>
    private PrepQuery loadDCardByCodeQuery = GetDCardByCodeQuery();

    public DCardGateway(DataProvider dataProvider) : base(dataProvider) { }

    public void Load(string dcardID, OfferDataSet.DCARDDataTable table)
    {
      lock (dataProvider)
      {
        table.Clear();
        loadDCardQuery.Parameters.SetValue(SyncConst.DCard.DCardID, dcardID);
        dataProvider.LoadData(table, loadDCardQuery);
      }
    }

    public void LoadByDCardCode(string dcardCode, OfferDataSet.DCARDDataTable table)
    {
      lock (dataProvider)
      {
        // This follows the same clear, set and load order as Load, applied to the code query. The
        // lock keeps another caller from changing the code between setting it and running the
        // query.
        table.Clear();
        loadDCardByCodeQuery.Parameters.SetValue(SyncConst.DCard.DCardCode, dcardCode);
        dataProvider.LoadData(table, loadDCardByCodeQuery);
      }
    }

    private static PrepQuery GetDCardQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      q_text = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
                              QueryParam.ParamsPref, SyncConst.DCard.TableName,
                              SyncConst.DCard.DCardID, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.DCard.TableName, SyncConst.DCard.DCardID, SyncConst.DCard.DCardID));

      return new PrepQuery(q_text, q_params);
    }

    private static PrepQuery GetDCardByCodeQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      q_text = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
                              QueryParam.ParamsPref, SyncConst.DCard.TableName,
                              SyncConst.DCard.DCardCode, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.DCard.TableName, SyncConst.DCard.DCardCode, SyncConst.DCard.DCardCode));

      return new PrepQuery(q_text, q_params);
    }
  }
}
