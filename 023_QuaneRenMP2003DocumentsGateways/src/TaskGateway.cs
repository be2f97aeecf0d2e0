/*
 * Reads and writes rows of the TASK table through a DataProvider, using prepared queries that each
 * gateway instance builds once. Each query field is filled by a static builder that formats the
 * SQL text from SyncConst names and registers its parameters. The public methods set parameter
 * values on that shared query object and hand it to the provider. Every public method holds a lock
 * on the provider for the whole set-and-run sequence, so a concurrent call cannot overwrite a
 * parameter before the query runs. Every read query joins TASK to LOCALDOC on the document ID and
 * returns only tasks whose document row has a delete flag of 0.
 */
#region Using Directives

using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

#endregion

namespace QuaneRen.MP2003.Documents.Gateways{
    /// <summary>
    /// Represents a gateway for performing different operations with TASK table.
    /// </summary>
  public sealed class TaskGateway : Gateway {
    #region Constructor

    /// <summary>
    /// Hands the provider to the base class; the methods below lock on it as dataProvider and run
    /// their queries through it.
    /// </summary>
    public TaskGateway(DataProvider dataProvider) : base(dataProvider) {
    } // TaskGateway

    #endregion

    #region Query Fields

    /// <summary>
    /// Each instance builds its own query objects when it is created. Their parameter values are
    /// overwritten on every call, so they are shared mutable state guarded by the provider lock.
    /// </summary>
    PrepQuery
      setTaskStatusQuery            = GetSetTaskStatusQuery(),
      loadTaskByTaskDocIDQuery      = GetTaskByTaskDocIDQuery(),
      loadTaskByParentDocIDQuery    = GetTaskByParentDocIDQuery(),
      loadAllTasksQuery             = LoadAllTasksQuery(),
      loadAllTasksByUserIDQuery     = GetAllTasksByUserIDQuery(),
      loadCurrentTasksByUserIDQuery = GetCurrentTasksByUserIDQuery(),
      deleteTaskByTaskDocIDQuery    = GetDeleteTaskByTaskDocIDQuery();

    #endregion

    #region Methods


    /// <summary>
    /// Updates the status column of the TASK row with the given document ID. Unlike the loads, it
    /// does not check the document's delete flag.
    /// </summary>
    public void SetTaskStatus(int taskDocID, int taskStatus) {
      lock(dataProvider) {
        setTaskStatusQuery.Parameters.SetValue(SyncConst.Task.DocID, taskDocID);
        // Both values are set before execution because the statement binds both parameters; the
        // lock keeps another call from changing either one in between.
        setTaskStatusQuery.Parameters.SetValue(SyncConst.Task.TaskStatus, taskStatus);
        dataProvider.ExecuteNonQuery(setTaskStatusQuery);
      }
    }

    /// <summary>
    /// Fills table with the task whose document ID matches, provided its LOCALDOC row is not
    /// flagged deleted. A deleted or unknown ID leaves the table empty.
    /// </summary>
    public void LoadTaskByTaskDocID(int taskDocID, DocumentDataSet.TASKDataTable table) {
      lock(dataProvider) {
        // Clearing first makes the result replace the earlier contents instead of merging with
        // them.
        table.Clear();
        loadTaskByTaskDocIDQuery.Parameters.SetValue(SyncConst.Task.DocID, taskDocID);
        dataProvider.LoadData(table, loadTaskByTaskDocIDQuery);
      }
    }

    /// <summary>
    /// Loads the tasks whose LOCALDOC row names parentID as its parent document, skipping documents
    /// flagged deleted.
    /// </summary>
    public void LoadTasks(int parentID, DocumentDataSet.TASKDataTable table) {
      lock(dataProvider) {
        table.Clear();
        // The value is keyed by the LOCALDOC parent column, which matches the single parameter
        // that GetTaskByParentDocIDQuery registers.
        loadTaskByParentDocIDQuery.Parameters.SetValue(SyncConst.LocalDoc.ParentDocID, parentID);
        dataProvider.LoadData(table, loadTaskByParentDocIDQuery);
      }
    }
    
    /// <summary>
    /// Loads from database all tasks whose documents are not deleted.
    /// </summary>
    /// <param name="table">Loads to this TASK table.</param>
    public void LoadAllTasks(DocumentDataSet.TASKDataTable table) {
      lock(dataProvider) {
        table.Clear();
        // The query has no parameters, so nothing is set before loading.
        dataProvider.LoadData(table, loadAllTasksQuery);
      }
    }

    /// <summary>
    /// Saves only the TASK table of the given set; no other table in the set is passed to the
    /// provider here.
    /// </summary>
    public void SaveTask(DocumentDataSet dataSet) {
      lock(dataProvider) {
        dataProvider.SaveData(dataSet.TASK);
      }
    }

    /// <summary>
    /// Loads every task assigned to userID whose document and parent document are both not flagged
    /// deleted, whatever its status. It shares its name with the parameterless static builder
    /// below, and the argument lists keep the two overloads apart.
    /// </summary>
    public void GetAllTasksByUserIDQuery(int userID, DocumentDataSet.TASKDataTable table) {
      lock(dataProvider) {
        table.Clear();
        loadAllTasksByUserIDQuery.Parameters.SetValue(SyncConst.Task.TaskUserID, userID);
        dataProvider.LoadData(table, loadAllTasksByUserIDQuery);
      }
    }

    /// <summary>
    /// Works like the previous load but also drops tasks whose status is Closed or Deleted.
    /// </summary>
    public void GetCurrentTasksByUserIDQuery(int userID, DocumentDataSet.TASKDataTable table) {
      lock(dataProvider) {
        table.Clear();
        loadCurrentTasksByUserIDQuery.Parameters.SetValue(SyncConst.Task.TaskUserID, userID);
        dataProvider.LoadData(table, loadCurrentTasksByUserIDQuery);
      }
    }

    /// <summary>
    /// Removes the TASK row for the document ID; the matching LOCALDOC row is not touched by this
    /// statement.
    /// </summary>
    public void DeleteTaskByTaskDocID(int taskDocID) {
      lock(dataProvider) {
        deleteTaskByTaskDocIDQuery.Parameters.SetValue(SyncConst.Task.DocID, taskDocID);
        dataProvider.ExecuteNonQuery(deleteTaskByTaskDocIDQuery);
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds the status update. With {0} as the parameter prefix, '{2}={0}{2}' sets the status
    /// column to a parameter named as the prefix followed by the same column name. The same pattern
    /// forms the document-ID condition.
    /// </summary>
    private static PrepQuery GetSetTaskStatusQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      queryTxt = String.Format(@"update {1} set {2}={0}{2} where {3}={0}{3}", 
        QueryParam.ParamsPref,
        SyncConst.Task.TableName,
        SyncConst.Task.TaskStatus,
        SyncConst.Task.DocID
      );

      // Parameters are registered under the column constants that SetTaskStatus passes to
      // SetValue, so both sides must use the same names.
      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
            SyncConst.Task.TableName,
            SyncConst.Task.TaskStatus,
            SyncConst.Task.TaskStatus    
        )
      );

      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
            SyncConst.Task.TableName,
            SyncConst.Task.DocID,
            SyncConst.Task.DocID    
        )
      );

      return new PrepQuery(queryTxt, queryParams);
    } // GetSetTaskStatusQuery

    private static PrepQuery GetTaskByTaskDocIDQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // Comma-joins TASK and LOCALDOC. It filters on the task's document ID, ties the task to the
      // LOCALDOC row with the same ID, and keeps it only when that row's delete flag is 0.
      queryTxt = String.Format(@"select {1}.* from {1},{2} where {1}.{3}={0}{3} and {1}.{3}={2}.{4} and {2}.{5}=0", 
        QueryParam.ParamsPref,
        SyncConst.Task.TableName, SyncConst.LocalDoc.TableName,
        SyncConst.Task.DocID,     SyncConst.LocalDoc.DocID,
        SyncConst.DelFlagField
      );

      queryParams.Add(
          new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.Task.TableName,
              SyncConst.Task.DocID,
              SyncConst.Task.DocID    
              )
          );

      return new PrepQuery(queryTxt, queryParams);
    } // GetTaskByTaskDocIDQuery

    private static PrepQuery GetTaskByParentDocIDQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // The bound parameter here is the LOCALDOC parent column ({5}), not a TASK column. The
      // filter therefore selects by the document's parent, while {3}={4} links each task to its
      // document.
      queryTxt = String.Format(@"select {1}.* from {1},{2} where {2}.{5}={0}{5} and {1}.{3}={2}.{4} and {2}.{6}=0", 
        QueryParam.ParamsPref,
        SyncConst.Task.TableName, SyncConst.LocalDoc.TableName,
        SyncConst.Task.DocID,     SyncConst.LocalDoc.DocID,
        SyncConst.LocalDoc.ParentDocID, SyncConst.DelFlagField
        );

      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.LocalDoc.TableName,
              SyncConst.LocalDoc.ParentDocID,
              SyncConst.LocalDoc.ParentDocID    
            )
        );

      return new PrepQuery(queryTxt, queryParams);
    } // GetTaskByParentDocIDQuery

    private static PrepQuery LoadAllTasksQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // ParamsPref is still passed as {0} so the other indices line up with the sibling builders,
      // even though this text uses no parameter.
      queryTxt = String.Format(@"select {1}.* from {1},{2} where {1}.{3}={2}.{4} and {2}.{5}=0", 
        QueryParam.ParamsPref,
        SyncConst.Task.TableName, SyncConst.LocalDoc.TableName,
        SyncConst.Task.DocID,     SyncConst.LocalDoc.DocID,
        SyncConst.DelFlagField
      );

      // An empty parameter collection is passed because the query takes no values.
      return new PrepQuery(queryTxt, queryParams);
    } // LoadAllTasksQuery

    private static PrepQuery GetAllTasksByUserIDQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // LOCALDOC appears twice: once in the comma list for the task's own document, and once under
      // the alias PARENTDOC, joined where the document's parent ID equals PARENTDOC's document ID.
      // Both copies must have a delete flag of 0, so a task is dropped if either its document or
      // its parent is flagged deleted. A document without a matching parent row drops out of the
      // inner join.
      queryTxt = String.Format(@"select {1}.* from {1},{2} inner join {2} {3} on {2}.{6}={3}.{5} where {1}.{8}={0}{8} and {1}.{4}={2}.{5} and {2}.{7}=0 and {3}.{7}=0", 
        QueryParam.ParamsPref,
        SyncConst.Task.TableName, SyncConst.LocalDoc.TableName, "PARENTDOC",
        SyncConst.Task.DocID,     SyncConst.LocalDoc.DocID,
        SyncConst.LocalDoc.ParentDocID, SyncConst.DelFlagField,
        SyncConst.Task.TaskUserID
      );

      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.Task.TableName,
              SyncConst.Task.TaskUserID,
              SyncConst.Task.TaskUserID    
            )
        );

      return new PrepQuery(queryTxt, queryParams);
    } // GetAllTasksByUserIDQuery

    private static PrepQuery GetCurrentTasksByUserIDQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // Adds a status filter. The excluded values are the integer codes of TaskStatus.Closed and
      // TaskStatus.Deleted, written into the text as literals when the query is built rather than
      // bound as parameters; only the user ID is bound.
      queryTxt = String.Format(@"select {1}.* from {1},{2} inner join {2} {3} on {2}.{6}={3}.{5} where {1}.{8}={0}{8} and {9} not in ({10},{11}) and {1}.{4}={2}.{5} and {2}.{7}=0 and {3}.{7}=0", 
        QueryParam.ParamsPref,
        SyncConst.Task.TableName, SyncConst.LocalDoc.TableName, "PARENTDOC",
        SyncConst.Task.DocID,     SyncConst.LocalDoc.DocID,
        SyncConst.LocalDoc.ParentDocID, SyncConst.DelFlagField,
        SyncConst.Task.TaskUserID,      SyncConst.Task.TaskStatus, (int)TaskStatus.Closed, (int)TaskStatus.Deleted
      );

      queryParams.Add(
        new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.Task.TableName,
              SyncConst.Task.TaskUserID,
              SyncConst.Task.TaskUserID    
            )
        );

      return new PrepQuery(queryTxt, queryParams);
    } // GetCurrentTasksByUserIDQuery

    private static PrepQuery GetDeleteTaskByTaskDocIDQuery() {
      QueryParamCollection queryParams 
        = new QueryParamCollection();

      string queryTxt = String.Empty;
      // Deletes straight from TASK with no join, so it removes the row whether or not its document
      // is flagged deleted.
      queryTxt = String.Format(@"delete from {1} where {2}={0}{2}", 
        QueryParam.ParamsPref,
        SyncConst.Task.TableName, 
        SyncConst.Task.DocID
      );

      queryParams.Add(
          new QuaneRen.MP2003.DataProviders.QueryParam(
              SyncConst.Task.TableName,
              SyncConst.Task.DocID,
              SyncConst.Task.DocID   
            )
          );

      return new PrepQuery(queryTxt, queryParams);
    } // GetDeleteTaskByTaskDocIDQuery


    #endregion    
  } // class TaskGateway
} // namespace QuaneRen.MP2003.Documents.Gateways
