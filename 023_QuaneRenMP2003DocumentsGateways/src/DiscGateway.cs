/*
 * Loads the Disc rows for one DiscID into the caller's typed table. It uses one prepared query
 * built per gateway and run under the provider lock.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
  public sealed class DiscGateway : Gateway
  {
    private PrepQuery loadDiscQuery = GetDiscQuery();

    public DiscGateway(DataProvider dataProvider) : base(dataProvider) { }

    public void Load(int discID, OfferDataSet.DISCDataTable table)
    {
      lock (dataProvider)
      {
        table.Clear();
        loadDiscQuery.Parameters.SetValue(SyncConst.Disc.DiscID, discID);
        dataProvider.LoadData(table, loadDiscQuery);
      }
    }

    private static PrepQuery GetDiscQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      // Only rows whose DelFlagField equals 0 match, so a row with any other flag value for this
      // ID is not loaded.
      q_text = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
                              QueryParam.ParamsPref, SyncConst.Disc.TableName,
                              SyncConst.Disc.DiscID, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.Disc.TableName, SyncConst.Disc.DiscID, SyncConst.Disc.DiscID));

      return new PrepQuery(q_text, q_params);
    }
  }
}
