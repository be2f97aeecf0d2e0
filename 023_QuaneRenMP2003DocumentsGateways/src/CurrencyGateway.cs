/*
 * Loads the currency rows for one currency ID whose DelFlagField is 0 into the caller's typed
 * table. The prepared query is built once per gateway, and its parameter is reset on each call
 * under the provider lock.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
  public sealed class CurrencyGateway : Gateway
  {
    private PrepQuery loadCurrencyQuery = GetCurrencyQuery();

    public CurrencyGateway(DataProvider dataProvider) : base(dataProvider) { }

    public void Load(int currencyID, OfferDataSet.CURRENCYDataTable table)
    {
      lock (dataProvider)
      {
        // Clearing first leaves only this call's rows in the table.
        table.Clear();
        loadCurrencyQuery.Parameters.SetValue(SyncConst.Currency.CurrencyID, currencyID);
        dataProvider.LoadData(table, loadCurrencyQuery);
      }
    }

    private static PrepQuery GetCurrencyQuery()
    {
      QueryParamCollection q_params = new QueryParamCollection();
      string q_text = "";

      q_text = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
                              QueryParam.ParamsPref, SyncConst.Currency.TableName,
                              SyncConst.Currency.CurrencyID, SyncConst.DelFlagField);
      q_params.Add(new QueryParam(SyncConst.Currency.TableName, SyncConst.Currency.CurrencyID, SyncConst.Currency.CurrencyID));

      return new PrepQuery(q_text, q_params);
    }
  }
}
