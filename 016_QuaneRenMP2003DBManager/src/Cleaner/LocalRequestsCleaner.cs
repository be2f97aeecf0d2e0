/*
 * Supplies the SQL for cleaning the local request table together with its item table, both keyed
 * by the same three columns, SAreaID, SystemID and RequestID. ClearRecords passes both table names
 * to the inherited Linked2TablesCleaner overload, and each other override builds one parameterized
 * PrepQuery. The parent-table queries match only rows whose update-number field is nonzero and
 * whose RequestTime is at or below a high-bound parameter, and one of them also applies a low
 * bound. The delete and count queries work on one request key at a time, and every parameter is
 * declared by name only, with no value set here.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;


namespace QuaneRen.MP2003.DBManager.Cleaner
{
    internal class LocalRequestsCleaner : Linked2TablesCleaner
    {

        public LocalRequestsCleaner(RoleType role, IMPDataBase dataBase, System.Collections.ArrayList forceDelDirs,
            IsTerminatedHandler isTerminatedHandler) : base(role, dataBase, forceDelDirs, isTerminatedHandler){}

        #region Overrides
        /// <summary>
        /// The parent table, LocalRequest, is passed before the child table, LocalRequestItems,
        /// which matches the table each query below targets.
        /// </summary>
        public override void ClearRecords(string actualTime){
            ClearRecords(
                actualTime,
                SyncConst.LocalRequest.TableName,
                SyncConst.LocalRequestItems.TableName);
        }

        /// <summary>
        /// Returns the latest RequestTime among parent rows that have a nonzero update number and
        /// are not later than the high bound. In the format string, {0} is the parameter prefix, so
        /// "{2}&lt;={0}{4}" compares RequestTime with the prefixed PRM_TIME_HIGH parameter name,
        /// and that is the only parameter declared.
        /// </summary>
        protected override PrepQuery GetHighBoundQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string query = string.Format(
                "select max({2}) from {1} where {3}!=0 and {2}<={0}{4}",
                QueryParam.ParamsPref,
                SyncConst.LocalRequest.TableName,
                SyncConst.LocalRequest.RequestTime,
                SyncConst.UpdateNumField,
                PRM_TIME_HIGH
            );
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestTime, PRM_TIME_HIGH));
            return new PrepQuery(query, prms);
        }

        /// <summary>
        /// Uses the same WHERE clause as GetHighBoundQuery but counts the rows instead, so the
        /// count and the bound describe the same set only while the two clauses stay identical.
        /// </summary>
        protected override PrepQuery GetRecordsCountQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string query = string.Format(
                "select count(*) from {1} where {3}!=0 and {2}<={0}{4}",
                QueryParam.ParamsPref,
                SyncConst.LocalRequest.TableName,
                SyncConst.LocalRequest.RequestTime,
                SyncConst.UpdateNumField,
                PRM_TIME_HIGH
            );
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestTime, PRM_TIME_HIGH));
            return new PrepQuery(query, prms);    
        }

        /// <summary>
        /// Selects the three key columns of every eligible parent row up to the high bound. These
        /// are the same columns that the delete and child-count queries below take as parameters.
        /// </summary>
        protected override PrepQuery ParentTableSelectPKQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string query = string.Format(
                "select {2},{3},{4} from {1} where {5}!=0 and {6}<={0}{7}",
                QueryParam.ParamsPref,
                SyncConst.LocalRequest.TableName,
                SyncConst.LocalRequest.SAreaID,
                SyncConst.LocalRequest.SystemID,
                SyncConst.LocalRequest.RequestID,
                SyncConst.UpdateNumField,
                SyncConst.LocalRequest.RequestTime,
                PRM_TIME_HIGH
            );
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestTime, PRM_TIME_HIGH));
            return new PrepQuery(query, prms); 
        }

        /// <summary>
        /// Both limits are inclusive, so bounds of 10 and 20 match RequestTime values 10 through
        /// 20, the end values included. The two parameters are added in the order they appear in
        /// the query text.
        /// </summary>
        protected override PrepQuery ParentTableSelectPKByBoundsQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string query = string.Format(
                "select {2},{3},{4} from {1} where {5}!=0 and {6}>={0}{7} and {6}<={0}{8}",
                QueryParam.ParamsPref,
                SyncConst.LocalRequest.TableName,
                SyncConst.LocalRequest.SAreaID,
                SyncConst.LocalRequest.SystemID,
                SyncConst.LocalRequest.RequestID,
                SyncConst.UpdateNumField,
                SyncConst.LocalRequest.RequestTime,
                PRM_TIME_LOW,
                PRM_TIME_HIGH
            );
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestTime, PRM_TIME_LOW));
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestTime, PRM_TIME_HIGH));
            return new PrepQuery(query, prms); 
        }

        /// <summary>
        /// Deletes one parent row by its full key. Each parameter is named after its own column, so
        /// "{2}={0}{2}" means SAreaID equals the prefixed SAreaID parameter.
        /// </summary>
        protected override PrepQuery ParentTableDeleteQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string query = string.Format(
                "delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
                QueryParam.ParamsPref,
                SyncConst.LocalRequest.TableName,
                SyncConst.LocalRequest.SAreaID,
                SyncConst.LocalRequest.SystemID,
                SyncConst.LocalRequest.RequestID
            );
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.SAreaID, SyncConst.LocalRequest.SAreaID));
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.SystemID, SyncConst.LocalRequest.SystemID));
            prms.Add(new QueryParam(SyncConst.LocalRequest.TableName, SyncConst.LocalRequest.RequestID, SyncConst.LocalRequest.RequestID));
            return new PrepQuery(query, prms); 
        }

        /// <summary>
        /// Runs the same key-based delete on the item table, taking its three columns from
        /// LocalRequestItems rather than LocalRequest.
        /// </summary>
        protected override PrepQuery ChildTableDeleteQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string query = string.Format(
                "delete from {1} where  {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
                QueryParam.ParamsPref,
                SyncConst.LocalRequestItems.TableName,
                SyncConst.LocalRequestItems.SAreaID,
                SyncConst.LocalRequestItems.SystemID,
                SyncConst.LocalRequestItems.RequestID
            );
            prms.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.SAreaID, SyncConst.LocalRequestItems.SAreaID));
            prms.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.SystemID, SyncConst.LocalRequestItems.SystemID));
            prms.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.RequestID, SyncConst.LocalRequestItems.RequestID));
            return new PrepQuery(query, prms); 
        }

        /// <summary>
        /// Counts the items of one request whose update-number field is zero, which is the opposite
        /// of the nonzero filter used on the parent rows.
        /// </summary>
        protected override PrepQuery GetChildTableNotSentCountQuery()
        {
            QueryParamCollection prms = new QueryParamCollection();
            string query = string.Format(
                "select count(*) from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}=0",
                QueryParam.ParamsPref,
                SyncConst.LocalRequestItems.TableName,
                SyncConst.LocalRequestItems.SAreaID,
                SyncConst.LocalRequestItems.SystemID,
                SyncConst.LocalRequestItems.RequestID,
                SyncConst.UpdateNumField
            );
            prms.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.SAreaID, SyncConst.LocalRequestItems.SAreaID));
            prms.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.SystemID, SyncConst.LocalRequestItems.SystemID));
            prms.Add(new QueryParam(SyncConst.LocalRequestItems.TableName, SyncConst.LocalRequestItems.RequestID, SyncConst.LocalRequestItems.RequestID));
            return new PrepQuery(query, prms); 
        }
        #endregion
    }
}
