/*
 * Holds the shared machinery for parsers that carry scale reference data from a source database to
 * a target database. The constructor cleans up the sales-area list and builds the prepared queries
 * once. Callers must assign DBFrom and DBTo before any query helper runs, because those helpers
 * cast the stored databases to IMPDbCommandExecuter. Abort and Break signal events that worker
 * code polls through CheckAborted and CheckBreaked, which turn a pending signal into an exception.
 * Derived classes implement the abstract steps by combining the protected helpers: compare
 * directory versions, read departments by reload flag, clear or unmap rows in the target, and
 * update versions and scale statuses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using System.Threading;
using QuaneRen.MP2003.ScaleManager.Globals;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser
{
    /// <summary>
    /// Derived parsers supply the directory-specific table names. This base class keeps the
    /// cancellation events, both database handles, the zone filter and the prepared queries that
    /// those parsers share.
    /// </summary>
    internal abstract class DirsParser : RoleInfo
    {
        protected static readonly int packetSize = 100;
        /// <summary> Сигнал об отмене </summary>
        protected AutoResetEvent abortEvent = new AutoResetEvent(false);
        /// <summary> Сигнал об прерывании </summary>
        protected AutoResetEvent breakEvent = new AutoResetEvent(false);
        /// <summary> База примонтированная в этой роли </summary>
        protected IMPDataBase mpDatabaseFrom = null;
        /// <summary> Целевая база примонтированная в этой роли </summary>
        protected IMPDataBase mpDatabaseTo = null;
        /// <summary> Справочные зоны, которые надо синхронизировать </summary>
        protected string suppSArea = "";

        /// <summary> Запрос на получение  версии справочника для весов </summary>
        private PrepQuery scaleDirsNumQuery = null;
        /// <summary> Запрос на обновление версии справочника для весов в целевой базе </summary>
        protected PrepQuery scaleDirsUpdateQuery = null;
        /// <summary> Получить список динамической информации </summary>
        protected PrepQuery scaleSDeptSuppQuery = null;
        /// <summary>
        /// Selects departments whose reload flag differs from ReloadType.Reload, skipping deleted
        /// rows and keeping only departments in zones that are not deleted. The reload value is
        /// written into the SQL text, so this query has no parameters.
        /// </summary>
        protected PrepQuery scaleSDeptSuppForObsoleteQuery = null;
        /// <summary> Проверка наличия новой информации </summary>
        private PrepQuery checkNewDataQuery = null;
        /// <summary> Запрос на установку флага наличия данных </summary>
        private PrepQuery setHasDataStatusQuery = null;

        /// <summary>
        /// Each abstract step is carried out per directory by a derived class. The protected
        /// overloads below take the table or directory names these steps need.
        /// </summary>
        public abstract bool HasNewData();
        public abstract void ClearSDeptForReload();
        public abstract void UnMapScales();
        public abstract void MapNewScales();
        public abstract void UpdateScaleDirs();

        /// <summary>
        /// A zone list of "0" is treated as no filter. The constructor normalizes the list before
        /// CreateQueries runs, because every zone filter is built from the suppSArea field.
        /// </summary>
        public DirsParser(string suppSArea) :
            base(RoleType.SyncScales)
        {
            // For example, "0" becomes "", so no zone filter is applied. " 3, x,5" becomes "3,5".
            if (suppSArea == "0")
            {
                suppSArea = "";
            }
            this.suppSArea = NormalizeSAreaList(suppSArea.Trim());
            // This must come after suppSArea is assigned. Otherwise the queries would be built
            // with the field's initial empty value, which means no filter.
            CreateQueries();
        }

        /// <summary>
        /// Write-only. It must be set before GetDirUpdatenum, HasNewData(string) or GetModifyDeps
        /// run. The assigned object has to implement IMPDbCommandExecuter, or the casts in those
        /// helpers throw InvalidCastException.
        /// </summary>
        public IMPDataBase DBFrom
        {
            set { mpDatabaseFrom = value; }
        }

        /// <summary>
        /// Write-only. It is the database changed by UpdateScaleDirs, SetHasDataStatus,
        /// ClearSDeptForReload and UnMapScales, and it needs the same IMPDbCommandExecuter support
        /// as DBFrom.
        /// </summary>
        public IMPDataBase DBTo
        {
            set { mpDatabaseTo = value; }
        }
        /// <summary> Прервать разбор по Error </summary>
        public void Abort()
        {
            // An AutoResetEvent stays signaled until one wait consumes it. So only the first
            // CheckAborted call after Abort throws, and later calls pass unless Abort is called
            // again.
            abortEvent.Set();
        }

        /// <summary> Прервать разбор по Warning. Состояние изменено не будет</summary>
        public void Break()
        {
            // Like Abort, one Break call makes exactly one later CheckBreaked call throw.
            breakEvent.Set();
        }
        
        /// <summary>
        /// Waiting with a zero timeout only polls the event and never blocks. If Abort is pending,
        /// the call clears the signal and throws AbortException.
        /// </summary>
        public void CheckAborted()
        {
            if (abortEvent.WaitOne(0, false))
            {
                throw new AbortException();
            }
        }

        /// <summary>
        /// This is the non-blocking poll for Break. A pending signal is consumed and reported as
        /// BreakException.
        /// </summary>
        public void CheckBreaked()
        {
            if (breakEvent.WaitOne(0, false))
            {
                throw new BreakException();
            }
        }

        /// <summary>
        /// Builds an update that copies the update number from the DataSyncDirs row with a given
        /// directory name into DirUpdateNum of the ScaleDirs row with the same name. Both
        /// placeholders use the parameter prefix plus the DataSyncDirs.DirName column, so one
        /// parameter value feeds both. A new query object is built on every call.
        /// </summary>
        public static PrepQuery GetScaleDirsUpateQuery()
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string updateQuery = string.Format(
                                "update {1} set {2} = (select {3} from {4} where {5}={0}{5}) where {6}={0}{5}",
                                QueryParam.ParamsPref, SyncConst.ScaleDirs.TableName, SyncConst.ScaleDirs.DirUpdateNum,
                                SyncConst.UpdateNumField, SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.DirName,
                                SyncConst.ScaleDirs.DirName);
            queryParams.Add(new QueryParam(SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.DirName, SyncConst.DataSyncDirs.DirName));

            PrepQuery query = new PrepQuery(updateQuery, queryParams);

            return query;
        }

        /// <summary>
        /// Reads the stored version of one directory from ScaleDirs in the source database. If no
        /// row is found or the value is NULL, it throws MPDbException with the directory name.
        /// </summary>
        protected int GetDirUpdatenum(string dirName)
        {
            // scaleDirsNumQuery is shared by every call on this instance. Its parameter value is
            // overwritten here before each execution.
            scaleDirsNumQuery.Parameters.SetValue(SyncConst.ScaleDirs.DirName, dirName);

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)mpDatabaseFrom;

            object dirNum = cmd.GetScalar(scaleDirsNumQuery);

            if (dirNum is DBNull || dirNum == null)
                throw new MPDbException(string.Format(CultureStrings.DirVersionNotFound, dirName));

            return Convert.ToInt32(dirNum);
        }

        /// <summary>
        /// Asks the source database how many rows pair this ScaleDirs entry with a DataSyncDirs
        /// entry of the same name whose update number is higher. For example, version 5 against
        /// update number 7 gives a count of 1, so the result is true. Equal numbers, or no matching
        /// row, give 0, so the result is false.
        /// </summary>
        protected bool HasNewData(string dirName)
        {
            IMPDbCommandExecuter mpDbCmd = (IMPDbCommandExecuter)mpDatabaseFrom;
            checkNewDataQuery. Parameters.SetValue(SyncConst.ScaleDirs.DirName, dirName);
            object newData = mpDbCmd.GetScalar(checkNewDataQuery);

            // A NULL or missing scalar is treated the same as a count of zero.
            if (newData is DBNull || newData == null ||
               Convert.ToInt32(newData) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the version-copy query against the target database for one directory. The query
        /// comes from GetScaleDirsUpateQuery.
        /// </summary>
        protected void UpdateScaleDirs(string dirName)
        {
            PrepQuery query = GetScaleDirsUpateQuery();
            query.Parameters.SetValue(SyncConst.DataSyncDirs.DirName, dirName);
            IMPDbCommandExecuter mpDbCmd = (IMPDbCommandExecuter)mpDatabaseTo;
            mpDbCmd.ExecuteNonQuery(query);
        }


        /// <summary>
        /// On the target database, moves scales from New status to Done when their department and
        /// that department's sales area are not deleted. When a zone list is set, only scales in
        /// those zones change.
        /// </summary>
        protected void SetHasDataStatus()
        {
            IMPDbCommandExecuter mpDbCmd = (IMPDbCommandExecuter)mpDatabaseTo;
            mpDbCmd.ExecuteNonQuery(setHasDataStatusQuery);
        }

        /// <summary>
        /// Reads departments with the given reload flag from the source database and returns them
        /// keyed and sorted ascending by department id. Two rows with the same id would make Add
        /// throw ArgumentException. A NULL in a numeric or boolean column makes the Convert call
        /// throw.
        /// </summary>
        protected SortedDictionary<int, ScaleSDept> GetModifyDeps(ReloadType reloadType)
        {
            SortedDictionary<int, ScaleSDept> modDepsNum = new SortedDictionary<int, ScaleSDept>();
            scaleSDeptSuppQuery.Parameters.SetValue(SyncConst.ScaleSDept.ReloadData, (int)reloadType);
            DataTable scaleSDepts = mpDatabaseFrom.GetDir(scaleSDeptSuppQuery, false);

            foreach (DataRow row in scaleSDepts.Rows)
            {
                ScaleSDept ssd = new ScaleSDept();
                ssd.artForceNum = (ForceNum)Convert.ToInt32(row[SyncConst.ScaleSDept.ArtForceNum]);
                ssd.keysSetType = (KeysSetType)Convert.ToInt32(row[SyncConst.ScaleSDept.KeysSetType]);
                ssd.delflag = Convert.ToBoolean(row[SyncConst.DelFlagField]);
                ssd.reloadData = Convert.ToBoolean(row[SyncConst.ScaleSDept.ReloadData]);
                ssd.sAreaID = Convert.ToInt32(row[SyncConst.ScaleSDept.SAreaID]);
                ssd.sdeptID = Convert.ToInt32(row[SyncConst.ScaleSDept.SDeptID]);
                ssd.sdeptName = Convert.ToString(row[SyncConst.ScaleSDept.SDeptName]);
                ssd.updateSNum = Convert.ToBoolean(row[SyncConst.ScaleSDept.UpdateSNum]);
                ssd.updateKeys = Convert.ToBoolean(row[SyncConst.ScaleSDept.UpdateKeys]);
                modDepsNum.Add(ssd.sdeptID, ssd);
            }
            return modDepsNum;
        }

        /// <summary>
        /// Clears data for departments flagged for reload inside a transaction. If a transaction is
        /// already open, it joins it; otherwise it opens its own and only then commits or rolls
        /// back. If the caller's transaction is active, the caller decides its outcome even when
        /// this method throws.
        /// </summary>
        protected void ClearSDeptForReload(string exTableName, string mapTableName)
        {
            bool transacted = false;
            try
            {
                if (!mpDatabaseTo.InTransaction())
                {
                    mpDatabaseTo.BeginTransaction();
                    transacted = true;
                }

                IMPDbCommandExecuter mpDbCmd = (IMPDbCommandExecuter)mpDatabaseTo;
                // Deletes rows from the given table for reload-flagged departments first, then
                // deletes mapping rows for scales belonging to those departments. Both statements
                // succeed or fail together when this method owns the transaction.
                mpDbCmd.ExecuteNonQuery(GetExClearQuery(exTableName));
                mpDbCmd.ExecuteNonQuery(GetMapClearQuery(mapTableName));

                if (transacted)
                {
                    mpDatabaseTo.EndTransaction(true);
                }
            }
            catch (Exception)
            {
                if (transacted)
                {
                    // The exception is rethrown after the rollback, so callers still see the
                    // failure.
                    mpDatabaseTo.EndTransaction(false);
                }
                throw;
            }
        }

        /// <summary>
        /// On the target database, deletes mapping rows of scales whose status is Removed. It opens
        /// no transaction of its own.
        /// </summary>
        protected void UnMapScales(string mapDirName)
        {
            IMPDbCommandExecuter mpDbCmd = (IMPDbCommandExecuter)mpDatabaseTo;
            mpDbCmd.ExecuteNonQuery(GetUnMapScalesQuery(mapDirName));
        }

        /// <summary>
        /// Raises InfoChanged with the message and this role's type. If no handler is attached, the
        /// call does nothing.
        /// </summary>
        protected void SendInfoChanged(string msg)
        {
            if (InfoChanged != null)
            {
                InfoChanged(this, new InfoEventArgs(msg, RoleType));
            }
        }

        /// <summary>
        /// Joins the department ids with commas in ascending key order. For example, ids 3, 7 and
        /// 12 give "3,7,12".
        /// </summary>
        protected static string SDeptToString(SortedDictionary<int, ScaleSDept> sdeptList)
        {
            // The early return is needed because, for an empty list, Substring(0, -1) below would
            // throw.
            if (sdeptList.Count == 0)
            {
                return "";
            }
            string sdeptNumList = "";
            foreach (KeyValuePair<int, ScaleSDept> sdeptEntry in sdeptList)
            {
                sdeptNumList += sdeptEntry.Value.sdeptID;
                sdeptNumList += ",";
            }
            // Strips the comma left after the last id.
            sdeptNumList = sdeptNumList.Substring(0, sdeptNumList.Length - 1);
            return sdeptNumList;
        }

        /// <summary>
        /// The table name and the ReloadType.Reload value are written directly into the SQL text,
        /// so the returned query has an empty parameter collection. The target table must have a
        /// column named SDEPTID.
        /// </summary>
        protected PrepQuery GetExClearQuery(string exDirName)
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string updateQuery = string.Format(
                                  "delete from {0} where SDEPTID in " +
                                  "(select {2} from {1} where {3}={4})",
                                  exDirName, SyncConst.ScaleSDept.TableName,
                                  SyncConst.ScaleSDept.SDeptID, SyncConst.ScaleSDept.ReloadData, (int)ReloadType.Reload);

            PrepQuery query = new PrepQuery(updateQuery, queryParams);

            return query;
        }

        /// <summary>
        /// Finds scales through a join of ScaleSDept and Scale on department id, and keeps those
        /// whose department is flagged for reload. Their rows are then deleted from the given
        /// mapping table, matched on its SCALEID column.
        /// </summary>
        protected PrepQuery GetMapClearQuery(string mapDirName)
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string updateQuery = string.Format(
                                  "delete from {0} where SCALEID in " +
                                  "(select {3} from {1},{2} where {1}.{4}={2}.{5} and {6}={7})",
                                  mapDirName, SyncConst.ScaleSDept.TableName, SyncConst.Scale.TableName,
                                  SyncConst.Scale.ScaleID, SyncConst.ScaleSDept.SDeptID, SyncConst.Scale.SDeptID,
                                  SyncConst.ScaleSDept.ReloadData, (int)ReloadType.Reload);

            PrepQuery query = new PrepQuery(updateQuery, queryParams);

            return query;
        }

        /// <summary>
        /// Selects scales with Removed status. Their SCALEID rows are deleted from the given
        /// mapping table.
        /// </summary>
        private PrepQuery GetUnMapScalesQuery(string mapDirName)
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string updateQuery = string.Format(
                                  "delete from {0} where SCALEID in " +
                                  "(select {2} from {1} where {3}={4})",
                                  mapDirName, SyncConst.Scale.TableName, SyncConst.Scale.ScaleID, 
                                  SyncConst.Scale.ScaleStatus, (int)ScaleStatus.Removed);

            PrepQuery query = new PrepQuery(updateQuery, queryParams);

            return query;
        }

        /// <summary> Оставляет в списке зон только числовые идентификаторы </summary>
        private static string NormalizeSAreaList(string areas)
        {
            // An empty input returns at once.
            if (areas.Length == 0)
            {
                return "";
            }
            List<string> ids = new List<string>();
            // Parts that do not parse as int are dropped. Kept parts are re-rendered from the
            // parsed value, so " 07" becomes "7". Only parsed integers are written into the SQL
            // text by CreateQueries. If nothing parses, the result is "", which turns the zone
            // filter off.
            foreach (string part in areas.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            return string.Join(",", ids.ToArray());
        }

       /// <summary>
       /// Builds the instance's prepared queries from the normalized suppSArea. A value placeholder
       /// is the parameter prefix plus a column name, and the matching QueryParam is registered
       /// under the same table and column.
       /// </summary>
       private void CreateQueries()
        {
            string selectQuery = "";
            QueryParamCollection queryParams;

            queryParams = new QueryParamCollection();
            // This is the version lookup used by GetDirUpdatenum. Its only parameter is the
            // directory name.
            selectQuery = string.Format("select {0} from {1} where {2}={3}{2}",
                                         SyncConst.ScaleDirs.DirUpdateNum, SyncConst.ScaleDirs.TableName,
                                         SyncConst.ScaleDirs.DirName, QueryParam.ParamsPref);
            queryParams.Add(new QueryParam(SyncConst.ScaleDirs.TableName, SyncConst.ScaleDirs.DirName, SyncConst.ScaleDirs.DirName));
            scaleDirsNumQuery = new PrepQuery(selectQuery, queryParams);

            string updateQuery = "";
            queryParams = new QueryParamCollection();
            // This update sets DirUpdateNum for a named directory. Both the new number and the
            // name are parameters that must be set before it runs.
            updateQuery = string.Format("update {0} set {1}={2}{1} where {3}={2}{3}",
                                         SyncConst.ScaleDirs.TableName, SyncConst.ScaleDirs.DirUpdateNum,
                                         QueryParam.ParamsPref, SyncConst.ScaleDirs.DirName);
            queryParams.Add(new QueryParam(SyncConst.ScaleDirs.TableName, SyncConst.ScaleDirs.DirUpdateNum, SyncConst.ScaleDirs.DirUpdateNum));
            queryParams.Add(new QueryParam(SyncConst.ScaleDirs.TableName, SyncConst.ScaleDirs.DirName, SyncConst.ScaleDirs.DirName));
            scaleDirsUpdateQuery = new PrepQuery(updateQuery, queryParams);

            // This filter ends in "and " so it can sit in front of the deleted-flag conditions.
            // For zones "3,5" it becomes "<zone id column> in (3,5) and ". When empty, the
            // subquery keeps only the deleted-flag checks.
            string saFilter = "";
            if (suppSArea.Length > 0)
            {
                saFilter = string.Format("{0} in ({1}) and ", SyncConst.SArea.SAreaID, suppSArea);
            }
            queryParams = new QueryParamCollection();
            // The reload flag is a parameter, which GetModifyDeps sets. Departments must be
            // undeleted and must belong to an undeleted zone whose price level is also undeleted.
            selectQuery = string.Format("select * from {0} where {1}={2}{1} and {3}=0 and "
                                        + "{4} in (select {6}.{5} from {6} left join {7} on {6}.{8}={7}.{9} where "
                                        + "{10} {6}.{3}=0 and {7}.{3}=0)",
                                             SyncConst.ScaleSDept.TableName,
                                             SyncConst.ScaleSDept.ReloadData, QueryParam.ParamsPref,
                                             SyncConst.DelFlagField,
                                             SyncConst.ScaleSDept.SAreaID,
                                             SyncConst.SArea.SAreaID,
                                             SyncConst.SArea.TableName,
                                             SyncConst.PrcLevel.TableName,
                                             SyncConst.SArea.PrcLevelID,
                                             SyncConst.PrcLevel.PrcLevelID,
                                             saFilter);
            queryParams.Add(new QueryParam(SyncConst.ScaleSDept.TableName, SyncConst.ScaleSDept.ReloadData, SyncConst.ScaleSDept.ReloadData));
            this.scaleSDeptSuppQuery = new PrepQuery(selectQuery, queryParams);

            // The zone filter is rebuilt with the same text for the second department query.
            saFilter = "";
            if (suppSArea.Length > 0)
            {
                saFilter = string.Format("{0} in ({1}) and ", SyncConst.SArea.SAreaID, suppSArea);
            }
            queryParams = new QueryParamCollection();
            selectQuery = string.Format("select * from {0} where {1}!={2} and {3}=0 and "
                                        + "{4} in (select {6}.{5} from {6} left join {7} on {6}.{8}={7}.{9} where "
                                        + "{10} {6}.{3}=0 and {7}.{3}=0)",
                                             SyncConst.ScaleSDept.TableName,
                                             SyncConst.ScaleSDept.ReloadData, (int)ReloadType.Reload,
                                             SyncConst.DelFlagField,
                                             SyncConst.ScaleSDept.SAreaID,
                                             SyncConst.SArea.SAreaID,
                                             SyncConst.SArea.TableName,
                                             SyncConst.PrcLevel.TableName,
                                             SyncConst.SArea.PrcLevelID,
                                             SyncConst.PrcLevel.PrcLevelID,
                                             saFilter);
             this.scaleSDeptSuppForObsoleteQuery = new PrepQuery(selectQuery, queryParams);

            queryParams = new QueryParamCollection();
            // The count compares a directory's ScaleDirs version with the update number in
            // DataSyncDirs for the same name. HasNewData(string) reads this result.
            selectQuery = string.Format("select count(*) from {1},{2} where {1}.{3}={0}{3} "+
                                        "and {1}.{3}={2}.{4} and {5}<{6}",
                                        QueryParam.ParamsPref, SyncConst.ScaleDirs.TableName, SyncConst.DataSyncDirs.TableName,
                                        SyncConst.ScaleDirs.DirName, SyncConst.DataSyncDirs.DirName, 
                                        SyncConst.ScaleDirs.DirUpdateNum, SyncConst.DataSyncDirs.UpdateNum);
            queryParams.Add(new QueryParam(SyncConst.ScaleDirs.TableName, SyncConst.ScaleDirs.DirName, SyncConst.ScaleDirs.DirName));
            this.checkNewDataQuery = new PrepQuery(selectQuery, queryParams);

            // Unlike the filters above, this one starts with " and " and names the ScaleSDept
            // table, because it follows the join condition.
            string saAreaFilter = "";
            if (suppSArea.Length > 0)
            {
                saAreaFilter = string.Format(" and {0}.{1} in ({2}) ", SyncConst.ScaleSDept.TableName, SyncConst.ScaleSDept.SAreaID, suppSArea);
            }
            queryParams = new QueryParamCollection();
            // Inlines the New and Done status values, and uses ScaleSArea as the zone table for
            // the deleted-flag check. The query has no parameters.
            updateQuery = string.Format("update {0} set {3}={4} where {3}={5} and {6} in " +
                                         "(select {7} " +
                                         "from {1},{2} where " +
                                         "{1}.{8}={2}.{9} {10} and {1}.{11}=0 and {2}.{11}=0)",
                                         SyncConst.Scale.TableName,
                                         SyncConst.ScaleSDept.TableName,
                                         SyncConst.ScaleSArea.TableName,
                                         SyncConst.Scale.ScaleStatus,
                                         (int)ScaleStatus.Done, (int)ScaleStatus.New, SyncConst.Scale.SDeptID,
                                         SyncConst.ScaleSDept.SDeptID, SyncConst.ScaleSDept.SAreaID,
                                         SyncConst.ScaleSArea.SAreaID, saAreaFilter, SyncConst.DelFlagField);
            this.setHasDataStatusQuery = new PrepQuery(updateQuery, queryParams);
        }

        /// <summary>
        /// Raised by SendInfoChanged to pass progress messages tagged with this role's type.
        /// </summary>
        public event InfoChangedEventHandler InfoChanged;
    }
}
