/*
 * Reads, saves and deletes TASKTRANSLOG rows through a DataProvider, using prepared queries that
 * each instance builds once from static builders. Loads clear the target table and fill it from
 * the matching query. Deletes and the existence check bind one value first, and saves hand a whole
 * table to the provider. Each public method locks the provider while it sets parameters and runs
 * the query, because the query objects and their parameter values are shared between calls. Rows
 * are filtered by document ID, sync status or the modified flag.
 */
#region Using Directives

using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.DataProviders;

#endregion

namespace QuaneRen.MP2003.Documents.Gateways{
    /// <summary>
    /// Represents a gateway for performing different operations with TASKTRANSLOG table.
    /// </summary>
  public sealed class TaskTransLogGateway : Gateway {
    #region Constructor

    /// <summary>
    /// Passes the provider to the base class; the methods below use it both as the lock object and
    /// to run their queries.
    /// </summary>
    public TaskTransLogGateway(DataProvider dataProvider) : base(dataProvider) {
    } // TaskTransLogGateway

    #endregion

    #region Query Fields

    /// <summary>
    /// Instance fields filled by static builders, so each gateway owns its query objects. Their
    /// parameter values change on each call and are guarded by the provider lock.
    /// </summary>
    PrepQuery 
    loadAllQuery           = GetLoadAllQuery(),
    loadByDocIDQuery       = GetLoadByDocIDQuery(),
    loadBySyncStatusQuery  = GetLoadBySyncStatusQuery(),
    hasSyncStatusQuery     = HasSyncStatusQuery(),
    loadAllModifiedQuery   = GetLoadAllModifiedQuery(),
    deleteByDocIDQuery     = GetDeleteByDocIDQuery();
    #endregion

    #region Methods

    /// <summary>
    /// Loads ALL REcords from TASKTRANSLOG table.
    /// </summary>
    public void LoadAll(DocumentDataSet.TASKTRANSLOGDataTable table) {
      lock(dataProvider) {
        // Clearing first means the table holds exactly the rows read now, not a mix with earlier
        // loads.
        table.Clear();
        dataProvider.LoadData(table, loadAllQuery);
      } // lock(dataProvider)
    } // LoadAll 

    /// <summary>
    /// Loads all modified records from TASKTRANSLOG table.
    /// </summary>
    public void LoadAllModified(DocumentDataSet.TASKTRANSLOGDataTable table) {
      lock(dataProvider) {
        table.Clear();
        // Runs a query that compares the modified flag with the literal 1, so nothing needs
        // binding.
        dataProvider.LoadData(table, loadAllModifiedQuery);
      } // lock(dataProvider)
    } // LoadAllModified

    /// <summary>
    /// Loads record from TASKTRANSLOG table by specified DocID.
    /// </summary>
    /// <param name="docID">Specifieds DocID of the record to loaded.</param>
    /// <param name="table">Loads into this table.</param>
    public void LoadByDocID(int docID, DocumentDataSet.TASKTRANSLOGDataTable table) {
      lock(dataProvider) {
        table.Clear();
        // Sets the query's only parameter before loading; an unknown ID leaves the table empty
        // after the clear.
        loadByDocIDQuery.Parameters.SetValue(SyncConst.TaskTransLog.DocID, docID);
        dataProvider.LoadData(table, loadByDocIDQuery);
      } // lock(dataProvider)
    } // LoadByDocID

    /// <summary>
    /// Deletes record from TASKTRANSLOG table by specified DocID.
    /// </summary>
    /// <param name="docID">DocID of the record to delete.</param>
    public void DeleteByDocID(int docID) {
      lock(dataProvider) {
        deleteByDocIDQuery.Parameters.SetValue(SyncConst.TaskTransLog.DocID, docID);
        // Removes every TASKTRANSLOG row with that document ID, however many there are.
        dataProvider.ExecuteNonQuery(deleteByDocIDQuery);
      } // lock(dataProvider)
    } // DeleteByDocID

    /// <summary>
    /// Load all TaskTranLogs according to their PDTSyncStatus.
    /// </summary>
    /// <param name="syncStatus">Specifies SyncStatus under condition.</param>
    /// <param name="table">Loads in this table.</param>
    public void LoadBySyncStatus(PDTSyncStatus syncStatus, DocumentDataSet.TASKTRANSLOGDataTable table) {
      lock(dataProvider) {
        table.Clear();
        // The enum is cast to int because the sync status column is compared as a number.
        loadBySyncStatusQuery.Parameters.SetValue(SyncConst.TaskTransLog.SyncStatus, (int)syncStatus);
        dataProvider.LoadData(table, loadBySyncStatusQuery);
      } // lock(dataProvider)
    } // LoadBySyncStatus

    /// <summary>
    /// Reports whether any TASKTRANSLOG row has the given sync status, without loading the rows.
    /// </summary>
    public bool HasSyncStatus(PDTSyncStatus syncStatus) {
      lock(dataProvider) {
        hasSyncStatusQuery.Parameters.SetValue(SyncConst.TaskTransLog.SyncStatus, (int)syncStatus);
        // The query yields the single value 1 if any row matches, and no row otherwise.
        object scalar = dataProvider.GetScalar(hasSyncStatusQuery);
        // A null or DBNull scalar is read as no matching row; any other value counts as found.
        if(scalar==null || scalar is DBNull)
          return(false);
        return(true);
      } // lock(dataProvider)
    } // HasSyncStatus


    /// <summary>
    /// Represents a single method of saving single table to database table.
    /// </summary>
    /// <param name="dir">A TASKTRANSLOG table.</param>
    public void Save(DocumentDataSet.TASKTRANSLOGDataTable dir) {
      lock(dataProvider) {
        // Passes the table as given to the provider's SaveData; unlike the loads, nothing is
        // cleared here.
        dataProvider.SaveData(dir);
      }
    }

    #endregion Methods

    #region Private Methods

    private static PrepQuery GetLoadAllQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // This query takes no prefix argument, so the table name is {0} here, unlike in the builders
      // that bind parameters.
      queryTxt = String.Format(@"select * from {0}",
        SyncConst.TaskTransLog.TableName 
      );
      return(new PrepQuery(queryTxt, queryParams));
    } // GetLoadAllQuery

    private static PrepQuery GetLoadAllModifiedQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // The modified test is the literal 1 in the text, so the parameter collection stays empty.
      queryTxt = String.Format(@"select * from {0} where {1}=1",
        SyncConst.TaskTransLog.TableName, SyncConst.TaskTransLog.IsModified
      );
      return(new PrepQuery(queryTxt, queryParams));
    } // GetLoadAllModifiedQuery

    private static PrepQuery GetLoadByDocIDQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // '{2}={0}{2}' compares the document ID column with a parameter whose name is ParamsPref
      // followed by that column name.
      queryTxt = String.Format(@"select * from {1} where {2}={0}{2}",
        QueryParam.ParamsPref,
        SyncConst.TaskTransLog.TableName,
        SyncConst.TaskTransLog.DocID
      );
      // Registered under the DocID constant that LoadByDocID and SetValue use, so the two names
      // must stay the same.
      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.TaskTransLog.TableName,
              SyncConst.TaskTransLog.DocID,
              SyncConst.TaskTransLog.DocID
            )
        );
      return(new PrepQuery(queryTxt, queryParams));
    } // GetLoadByDocIDQuery

    private static PrepQuery GetLoadBySyncStatusQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // Uses the same pattern as the DocID lookup, keyed on the sync status column.
      queryTxt = String.Format(@"select * from {1} where {2}={0}{2}",
        QueryParam.ParamsPref,
        SyncConst.TaskTransLog.TableName,
        SyncConst.TaskTransLog.SyncStatus
      );
      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.TaskTransLog.TableName,
              SyncConst.TaskTransLog.SyncStatus,
              SyncConst.TaskTransLog.SyncStatus
            )
        );
      return(new PrepQuery(queryTxt, queryParams));
    } // GetLoadBySyncStatusQuery

    private static PrepQuery HasSyncStatusQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // 'distinct 1' collapses any number of matching rows into a single row holding 1, so the
      // scalar that HasSyncStatus reads does not depend on how many rows match.
      queryTxt = String.Format(@"select distinct 1 from {1} where {2}={0}{2}",
        QueryParam.ParamsPref,
        SyncConst.TaskTransLog.TableName,
        SyncConst.TaskTransLog.SyncStatus
      );
      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.TaskTransLog.TableName,
              SyncConst.TaskTransLog.SyncStatus,
              SyncConst.TaskTransLog.SyncStatus
            )
        );
      return(new PrepQuery(queryTxt, queryParams));
    } // HasSyncStatusQuery

    private static PrepQuery GetDeleteByDocIDQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      queryTxt = String.Format(@"delete from {1} where {2}={0}{2}",
        QueryParam.ParamsPref,
        SyncConst.TaskTransLog.TableName,
        SyncConst.TaskTransLog.DocID
      );
      // Registered under the same DocID constant that DeleteByDocID passes to SetValue.
      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.TaskTransLog.TableName,
              SyncConst.TaskTransLog.DocID,
              SyncConst.TaskTransLog.DocID
            )
        );
      return(new PrepQuery(queryTxt, queryParams));
    } // GetDeleteByDocIDQuery
    #endregion Private Methods
  } // class TaskTransLogGateway
} // namespace QuaneRen.MP2003.Documents.Gateways
