/*
 * Loads client sum rows matching a loyalty club, a client and a currency into the caller's typed
 * table. The single prepared query is built once per gateway. Each Load clears the table, sets all
 * three parameter values and runs the query under the provider lock, so concurrent calls cannot
 * mix their values.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
  public sealed class ClientSumGateway : Gateway
  {
    private PrepQuery loadClientSumQuery = GetClientSumQuery();

    public ClientSumGateway(DataProvider dataProvider) : base(dataProvider) { }

    public void Load(int loyaltyClubID, int clientID, int currencyID, OfferDataSet.CLNTSUMDataTable table)
    {
      lock (dataProvider)
      {
        table.Clear();
        loadClientSumQuery.Parameters.SetValue(SyncConst.ClntSum.LoyaltyClubID, loyaltyClubID);
        loadClientSumQuery.Parameters.SetValue(SyncConst.ClntSum.ClntID, clientID);
        loadClientSumQuery.Parameters.SetValue(SyncConst.ClntSum.CurrencyID, currencyID);
        dataProvider.LoadData(table, loadClientSumQuery);
      }
    }

    private static PrepQuery GetClientSumQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      // The placeholders run loyalty club, currency, client, and the parameters below are added in
      // that same order. Load sets them by name in a different order.
      q_text = string.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}=0",
                              QueryParam.ParamsPref, SyncConst.ClntSum.TableName,
                              SyncConst.ClntSum.LoyaltyClubID, SyncConst.ClntSum.CurrencyID,
                              SyncConst.ClntSum.ClntID, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.ClntSum.TableName, SyncConst.ClntSum.LoyaltyClubID, SyncConst.ClntSum.LoyaltyClubID));
      q_params.Add(new QueryParam(SyncConst.ClntSum.TableName, SyncConst.ClntSum.CurrencyID, SyncConst.ClntSum.CurrencyID));
      q_params.Add(new QueryParam(SyncConst.ClntSum.TableName, SyncConst.ClntSum.ClntID, SyncConst.ClntSum.ClntID));

      return new PrepQuery(q_text, q_params);
    }
  }
}
