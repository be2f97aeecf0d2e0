#region Using Directives

using System;
using System.Data;
using System.Data.OleDb;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

#endregion
namespace QuaneRen.MP2003.Documents.Gateways {
    /// <summary>
    /// Represents a gateway for performing different operations with tax groups tables.
    /// </summary>
  public class TaxGateway : Gateway {
    #region Constructor

    /// <summary>
    /// Reads tax groups. Rows flagged deleted are never returned by either query.
    /// </summary>
    public TaxGateway(DataProvider dataProvider) : base(dataProvider) {
    } // TaxGateway

    #endregion

    #region Query Fields

    /// <summary>
    /// Built once and reused, so the parameterised query is only set and run while the dataProvider
    /// is locked.
    /// </summary>
    PrepQuery
      loadTaxGrpQuery       = GetTaxGrpQuery(),
      loadAllTaxGrpQuery    = GetAllTaxGrpQuery();

    #endregion
    #region Methods

    /// <summary>
    /// Loads from database the specified tax group.
    /// </summary>
    /// <param name="taxGrpID">The ID of the tax group to load.</param>
    /// <param name="table">Loads the taxes to this DataTable.</param>
    public void LoadTaxGrp(int taxGrpID, ArticleDataSet.TAXGRPDataTable table) {
      lock(dataProvider) {
        // Cleared first, so a deleted or unknown tax group leaves the table empty.
        table.Clear();
        loadTaxGrpQuery.Parameters.SetValue(SyncConst.TaxGrp.TaxGrpID, taxGrpID);
        dataProvider.LoadData(table, loadTaxGrpQuery);
      }
    } // LoadTaxGrp

    /// <summary>
    /// Loads all tax groups from the database.
    /// </summary>
    /// <param name="table">The table to load tax groups in.</param>
    public void LoadAll(ArticleDataSet.TAXGRPDataTable table) {
      lock(dataProvider) {
        table.Clear();
        dataProvider.LoadData(table, loadAllTaxGrpQuery);
      }
    } // LoadAll

    #endregion

    #region Private Methods

    private static PrepQuery GetTaxGrpQuery() {
      QueryParamCollection queryParams = new QueryParamCollection();
      string queryTxt = String.Empty;
      queryTxt = String.Format(@"select * from {1} where {2}={0}{2} and {3}=0", 
        QueryParam.ParamsPref,
        SyncConst.TaxGrp.TableName,
        SyncConst.TaxGrp.TaxGrpID,
        SyncConst.DelFlagField
      );

      queryParams.Add(
          new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.TaxGrp.TableName,
              SyncConst.TaxGrp.TaxGrpID,
              SyncConst.TaxGrp.TaxGrpID
          )
      );
      return new PrepQuery(queryTxt, queryParams);
    } // GetTaxGrpQuery

    private static PrepQuery GetAllTaxGrpQuery() {
      QueryParamCollection queryParams = new QueryParamCollection();

      string queryTxt = String.Empty;
      // The prefix stays at {0} only to keep the same index layout as the other queries. This
      // query binds no parameter.
      queryTxt = String.Format(@"select * from {1} where {2}=0",
        QueryParam.ParamsPref,
        SyncConst.TaxGrp.TableName,
        SyncConst.DelFlagField
      );
      return new PrepQuery(queryTxt, queryParams);
    } // GetAllTaxGrpQuery

    #endregion Private Methods

  } // class TaxGateway
} // namespace QuaneRen.MP2003.Documents.Gateways
