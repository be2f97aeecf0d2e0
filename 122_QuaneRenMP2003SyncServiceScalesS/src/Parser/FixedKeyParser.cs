/*
 * Copies fixed key assignments for articles from the source database into the scale fixed keys map
 * in the target database, one scale department at a time. PrepareFixedKeys selects departments
 * from the source, reads each department's changed article keys, and marks, inserts or updates map
 * rows for every scale of that department, all inside one transaction per department. MapNewScales
 * fills the map in a single insert for all eligible departments, and ClearSDeptForReload empties
 * it. The parameterised statements are built once in the constructor and then reused, with their
 * parameter values set again before each execution.
 */
using System;
using System.Data;
using System.Collections.Generic;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ScaleManager.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager.Parser
{
    /// <summary>
    /// Works on departments whose KeysSetType is 0 and which are not flagged deleted, in scale
    /// areas that are also not flagged deleted, optionally limited to the area IDs in suppSArea.
    /// </summary>
    class FixedKeyParser : DirsParser
    {
        /// <summary>
        /// Flags as deleted and dirty every map row of one article on every scale of one
        /// department.
        /// </summary>
        private DataProviders.PrepQuery delKeyByArtCodeAndSDeptQuery;

        /// <summary>
        /// Statements built once by CreateQueries and reused for every row; the parameter values
        /// set for one execution stay in place until they are set again.
        /// </summary>
        private DataProviders.PrepQuery scaleListQuery;
        private DataProviders.PrepQuery delKeyByArtCodeAndScaleIDQuery;
        private DataProviders.PrepQuery getKeyByIDQuery;
        private DataProviders.PrepQuery insKeyQuery;
        private DataProviders.PrepQuery updateKeyQuery;

        public FixedKeyParser(string suppSArea) : base(suppSArea)
        {            
            // Must run before any parse method, because PrepareFixedKeys and FillScaleList use
            // these fields without checking them for null.
            CreateQueries();
        }

        public void PrepareFixedKeys()
        {
            // The reload set of departments runs first, with an update number of 0. The
            // incremental set runs second and uses the stored update number. With UpdateKeys at 0
            // or 1, the two filters in GetSDeptQuery do not overlap, so such a department is
            // parsed in only one of the two passes.
            PrepareFixedKeys(GetModifyDeps(true), true);
            PrepareFixedKeys(GetModifyDeps(false), false);
        }

        public override bool HasNewData()
        {
            // Only the article department table is checked, because it is the single source table
            // that GetNewKeysQuery filters by update number.
            if (HasNewData(SyncConst.ArtSDept.TableName))
                return true;
            return false;
        }

        public override void ClearSDeptForReload()
        {
            bool trOpen = false;
            try
            {
                // Opens a transaction only when the caller has none. The commit and rollback below
                // then touch only a transaction that this method started itself.
                if (!(mpDatabaseTo as DataProviders.MPBaseMediator).InTransaction())
                {
                    (mpDatabaseTo as DataProviders.MPBaseMediator).BeginTransaction();
                    trOpen = true;
                }
                (mpDatabaseTo as IMPDbCommandExecuter).ExecuteNonQuery(GetMapClearQuery(SyncConst.ScaleFixedKeysMap.TableName));
                if (trOpen)
                    (mpDatabaseTo as DataProviders.MPBaseMediator).EndTransaction(true);

            }
            catch (Exception)
            {
                if (trOpen)
                    (mpDatabaseTo as DataProviders.MPBaseMediator).EndTransaction(false);
                throw;
            }
        }

        public override void UnMapScales()
        {
            UnMapScales(SyncConst.ScaleFixedKeysMap.TableName);
        }

        public override void MapNewScales()
        {
            DataProviders.PrepQuery sDeptToMapQuery = GetSDeptToMapQuery();
            // Department IDs are read from the source database, but the insert built from them
            // runs on the target database.
            DataTable dtScaleSDepts = (mpDatabaseFrom as DataProviders.MPBaseMediator).GetDir(sDeptToMapQuery, false, 0);
            if (dtScaleSDepts.Rows.Count == 0)
                return;
            // Builds a comma-separated ID list; for example, departments 3 and 7 give "3,7", which
            // is put straight into the IN clause of GetKeyMapQuery.
            string sdeptsToParse = "";
            for (int i = 0; i < dtScaleSDepts.Rows.Count; i++)
            {
                sdeptsToParse += Convert.ToString(dtScaleSDepts.Rows[i][SyncConst.ScaleSDept.SDeptID]);
                if (i < dtScaleSDepts.Rows.Count - 1)
                    sdeptsToParse += ",";
            }
            (mpDatabaseTo as IMPDbCommandExecuter).ExecuteNonQuery(GetKeyMapQuery(sdeptsToParse));
        }

        public override void UpdateScaleDirs()
        {
            UpdateScaleDirs(SyncConst.ScaleFixedKeysMap.TableName);
        }

        public static DataProviders.PrepQuery GetDelKeyByArtCodeAndSDeptQuery()
        {
            DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
            // Marks rows instead of removing them: delflag and dirty are set to 1 for the article
            // on each scale whose department matches the parameter. Placeholders are ParamsPref
            // followed by the column name, and they match the two parameters added below.
            string queryString = string.Format("update {1} set {3}=1, {4}=1 where {5}={0}{5} and {6} in (select {7} from {2} where {8}={0}{8})", DataProviders.QueryParam.ParamsPref, SyncConst.ScaleFixedKeysMap.TableName, SyncConst.Scale.TableName, SyncConst.DelFlagField, SyncConst.ScaleFixedKeysMap.Dirty, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.Scale.ScaleID, SyncConst.Scale.SDeptID);
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.ArtCode));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
            return new DataProviders.PrepQuery(queryString, queryParams);
        }


        /// <summary>
        /// Does nothing for an empty list. Otherwise it processes departments in ascending ID
        /// order, because the SortedDictionary is iterated in key order.
        /// </summary>
        public void PrepareFixedKeys(SortedDictionary<int, ScaleSDept> sdeptList, bool reload)
        {
            if (sdeptList.Count == 0)
                return;

            int dirupdatenum = 0;
            bool trOpen = false;
            string sdeptIDsStr = SDeptToString(sdeptList);
            IMPDbCommandExecuter writer = mpDatabaseTo as IMPDbCommandExecuter;
            
            // In reload mode the stored update number is skipped and stays 0, so every key row
            // with an update number above 0 is read again. In incremental mode only rows newer
            // than the stored number are read.
            if (!reload)
                dirupdatenum = GetDirUpdatenum(SyncConst.ArtSDept.TableName);
            DataProviders.PrepQuery getQueryBySDept = GetNewKeysQuery();
            getQueryBySDept.Parameters.SetValue(SyncConst.UpdateNumField, dirupdatenum);
            
            SendInfoChanged(CultureStrings.FixedKeysParseStarted);
            try
            {                
                int parsedrows = 0;
                foreach (KeyValuePair<int, ScaleSDept> sdept in sdeptList)
                {
                    // Each department gets its own transaction when the caller supplied none. A
                    // failure in department N therefore rolls back only N, and departments that
                    // were already committed stay committed.
                    if (!mpDatabaseTo.InTransaction())
                    {
                        (mpDatabaseTo as DataProviders.MPBaseMediator).BeginTransaction();
                        trOpen = true;
                    }
                    int scaleSDeptId = sdept.Value.sdeptID;
                    // The scale list comes from the target database, while the key rows come from
                    // the source database. It lists every scale of the department, whatever its
                    // status.
                    List<int> scaleIDList = FillScaleList(scaleSDeptId);
                    getQueryBySDept.Parameters.SetValue(SyncConst.ArtSDept.SDeptID, scaleSDeptId);

                    DataTable dtFixedKeys = mpDatabaseFrom.GetDir(getQueryBySDept, false);
                    foreach (DataRow row in dtFixedKeys.Rows)
                    {
                        // Runs for each source row before anything is written for that row. An
                        // exception thrown here reaches the catch below, which rolls back the
                        // current department.
                        CheckAborted();
                        CheckBreaked();
                        int artCode = Convert.ToInt32(row[SyncConst.ART.ArtCode]);
                        object newID = row[SyncConst.ArtSDept.KeyID];
                        // A missing key means the article no longer has a fixed key in this
                        // department. All of its map rows on the department's scales are flagged
                        // deleted in one statement, and the scale loop is skipped.
                        if (newID is DBNull || newID == null)
                        {//delete all pair for artCode
                            delKeyByArtCodeAndSDeptQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ArtCode, artCode);
                            delKeyByArtCodeAndSDeptQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, scaleSDeptId);
                            writer.ExecuteNonQuery(delKeyByArtCodeAndSDeptQuery);

                            continue;
                        }

                        // Article and key values are set once per source row; only the scale ID
                        // changes inside the loop below.
                        delKeyByArtCodeAndScaleIDQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ArtCode, artCode);
                        getKeyByIDQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.KeyID, newID);
                        insKeyQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ArtCode, artCode);
                        insKeyQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.KeyID, newID);
                        updateKeyQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ArtCode, artCode);
                        updateKeyQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.KeyID, newID);
                        
                        foreach (int scaleID in scaleIDList)
                        {
                            // The article's existing rows on this scale are flagged deleted first,
                            // so an old key the article has given up is not left active. If the
                            // article already held newID, that row is revived by the update below.
                            delKeyByArtCodeAndScaleIDQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ScaleID, scaleID);
                            writer.ExecuteNonQuery(delKeyByArtCodeAndScaleIDQuery);

                            getKeyByIDQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ScaleID, scaleID);
                            // Looks for a row holding newID on this scale, whichever article it
                            // currently belongs to. Only whether a value comes back matters; the
                            // returned value itself is not used.
                            object res = writer.GetScalar(getKeyByIDQuery);

                            if (res == null || res is DBNull)
                            {//insert new keys
                                // The inserted row is dirty and not deleted, with the same flag
                                // values the key map insert uses.
                                insKeyQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ScaleID, scaleID);
                                writer.ExecuteNonQuery(insKeyQuery);
                                continue;
                            }

                            // The key already exists on this scale, so it is given to this article
                            // and revived. Example: if article 15 gets key 9 on scale 2 while
                            // article 20 holds it, the row (key 9, scale 2) is changed to article
                            // 15 with dirty=1 and delflag=0.
                            updateKeyQuery.Parameters.SetValue(SyncConst.ScaleFixedKeysMap.ScaleID, scaleID);
                            writer.ExecuteNonQuery(updateKeyQuery);

                        }
                    }

                    // trOpen stays true after this commit, so the next department's InTransaction
                    // check opens a new transaction.
                    if (trOpen)
                        (mpDatabaseTo as DataProviders.MPBaseMediator).EndTransaction(true);
                    // The count adds up across departments. For example, 40 rows and then 25 rows
                    // are reported as 40 and then 65.
                    parsedrows += dtFixedKeys.Rows.Count;
                    SendInfoChanged(string.Format(CultureStrings.FixedKeysParseProgress, parsedrows));
                }               
            }
            catch (Exception)
            {
                if (trOpen)
                    (mpDatabaseTo as DataProviders.MPBaseMediator).EndTransaction(false);
                throw;
            }
            finally
            {
                // Clears the status text on success and on failure alike.
                SendInfoChanged("");
            }

        }

        /// <summary>
        /// The reload flag chooses which filter GetSDeptQuery uses. Each row becomes a ScaleSDept
        /// keyed by its department ID.
        /// </summary>
        private SortedDictionary<int, ScaleSDept> GetModifyDeps(bool reload)
        {
            SortedDictionary<int, ScaleSDept> sdeptList = new SortedDictionary<int, ScaleSDept>();
            DataTable dtScaleSDepts = mpDatabaseFrom.GetDir(GetSDeptQuery(reload), false);
            foreach (DataRow row in dtScaleSDepts.Rows)
            {
                ScaleSDept scDept = new ScaleSDept();
                scDept.artForceNum = (ForceNum)Convert.ToInt32(row[SyncConst.ScaleSDept.ArtForceNum]);
                scDept.keysSetType = (KeysSetType)Convert.ToInt32(row[SyncConst.ScaleSDept.KeysSetType]);
                scDept.delflag = Convert.ToBoolean(row[SyncConst.DelFlagField]);
                scDept.reloadData = Convert.ToBoolean(row[SyncConst.ScaleSDept.ReloadData]);
                scDept.sAreaID = Convert.ToInt32(row[SyncConst.ScaleSDept.SAreaID]);
                scDept.sdeptID = Convert.ToInt32(row[SyncConst.ScaleSDept.SDeptID]);
                scDept.sdeptName = Convert.ToString(row[SyncConst.ScaleSDept.SDeptName]);
                scDept.updateSNum = Convert.ToBoolean(row[SyncConst.ScaleSDept.UpdateSNum]);
                scDept.updateKeys = Convert.ToBoolean(row[SyncConst.ScaleSDept.UpdateKeys]);
                // SortedDictionary.Add throws if the query returns the same department ID twice.
                sdeptList.Add(scDept.sdeptID, scDept);
            }
            return sdeptList;
        }

        private DataProviders.PrepQuery GetNewKeysQuery()
        {
            DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
            // Joins the department's article keys to scale articles through the article ID. It
            // keeps only articles whose extended record for the same department is not deleted,
            // and whose update number is greater than the parameter. KeyID can come back as null,
            // which PrepareFixedKeys handles as a removal.
            string queryString = string.Format("select {3}.{4},{5} from {1},{2},{3} where {1}.{6}={0}{6} and {1}.{7}>{0}{7} and {1}.{8}={3}.{9} and {2}.{10}={3}.{11} and {2}.{12}={1}.{6} and {2}.{13}={14}", DataProviders.QueryParam.ParamsPref, SyncConst.ArtSDept.TableName , SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArt.TableName, SyncConst.ScaleArt.ArtCode, SyncConst.ArtSDept.KeyID, SyncConst.ArtSDept.SDeptID,  SyncConst.UpdateNumField, SyncConst.ArtSDept.ArtID, SyncConst.ScaleArt.ArtID, SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArtEx.SDeptID, SyncConst.DelFlagField, 0);
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ArtSDept.TableName, SyncConst.ArtSDept.SDeptID, SyncConst.ArtSDept.SDeptID));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ArtSDept.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField));
            return new DataProviders.PrepQuery(queryString, queryParams);
        }

        private  DataProviders.PrepQuery GetSDeptQuery(bool reload)
        {
            // The incremental filter takes departments with ReloadData other than 2 and UpdateKeys
            // equal to 0. The reload filter below is its opposite.
            string updateflds = string.Format("{0}!={1} and {2}=0", SyncConst.ScaleSDept.ReloadData, 2, SyncConst.ScaleSDept.UpdateKeys);
            if (reload)//для параметра перезаливки получаем подразделения с перезаливкой данных или с установленным параметром изменения ключей
                updateflds = string.Format("({0}={1} or {2}=1)", SyncConst.ScaleSDept.ReloadData, 2, SyncConst.ScaleSDept.UpdateKeys);
            string supppstr = "";
            // The area clause ends in "and " so that it joins onto the subquery's delflag
            // condition. When suppSArea is empty, the subquery has only that condition.
            if (suppSArea.Length > 0)
                supppstr = string.Format(" {0} in ({1}) and ", SyncConst.ScaleSArea.SAreaID, GetSafeSAreaList());

            DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
            // The collection stays empty because every value is written into the SQL text: the two
            // flag filters, KeysSetType 0, delflag 0, and the optional area list.
            string queryString = string.Format("select * from {0} where {2} and {3}={4} and {5}=0 and {6} in (select {7} from {1} where {8} {5}=0)", SyncConst.ScaleSDept.TableName, SyncConst.ScaleSArea.TableName, updateflds, SyncConst.ScaleSDept.KeysSetType, 0, SyncConst.DelFlagField, SyncConst.ScaleSDept.SAreaID, SyncConst.ScaleSArea.SAreaID, supppstr);
            
            return new DataProviders.PrepQuery(queryString, queryParams);
        }

        private DataProviders.PrepQuery GetSDeptToMapQuery()
        {
            string supppstr = "";
            if (suppSArea.Length > 0)
                supppstr = string.Format(" {0} in ({1}) and ", SyncConst.ScaleSArea.SAreaID, GetSafeSAreaList());

            DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
            // Uses the same department and area filters as GetSDeptQuery without the reload and
            // update flags, and returns only the department IDs.
            string queryString = string.Format("select {2} from {0} where {3}={4} and {5}=0 and {6} in (select {7} from {1} where {8} {5}=0)", SyncConst.ScaleSDept.TableName, SyncConst.ScaleSArea.TableName, SyncConst.ScaleSDept.SDeptID, SyncConst.ScaleSDept.KeysSetType, 0, SyncConst.DelFlagField, SyncConst.ScaleSDept.SAreaID, SyncConst.ScaleSArea.SAreaID, supppstr);

            return new DataProviders.PrepQuery(queryString, queryParams);
        }

        /// <summary>
        /// Rebuilds suppSArea from only the parts that parse as integers before they go into the
        /// SQL text. For example, " 1, x,3" becomes "1,3".
        /// </summary>
        private string GetSafeSAreaList()
        {
            List<string> ids = new List<string>();
            foreach (string part in suppSArea.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                    ids.Add(id.ToString());
            }
            return string.Join(",", ids);
        }


        private DataProviders.PrepQuery GetKeyMapQuery(string sdept)
        {
            DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
            // Inserts one map row, dirty and not deleted, for each pair of a scale with status 3
            // in the listed departments and an article of that department that has a non-null key
            // and an undeleted extended record. The department list is written into the text and
            // is not passed as a parameter.
            string queryString = string.Format("insert into {0} ({5},{6},{7},{8},{9}) select {10},{11},{2}.{12}, 1 as {8},0 as {9} from {1},{2},{3},{4} where {1}.{13} in ({14}) and {1}.{13}={2}.{15} and {16}={17} and {1}.{13}={3}.{18} and {10} is not null and {2}.{9}=0 and {3}.{19}={4}.{20} and {4}.{21}={2}.{22}", SyncConst.ScaleFixedKeysMap.TableName, SyncConst.Scale.TableName, SyncConst.ScaleArtEx.TableName, SyncConst.ArtSDept.TableName, SyncConst.ScaleArt.TableName, SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.Dirty, SyncConst.DelFlagField, SyncConst.ArtSDept.KeyID, SyncConst.Scale.ScaleID, SyncConst.ScaleArtEx.ArtCode, SyncConst.Scale.SDeptID,sdept, SyncConst.ScaleArtEx.SDeptID, SyncConst.Scale.ScaleStatus, 3, SyncConst.ArtSDept.SDeptID, SyncConst.ArtSDept.ArtID, SyncConst.ScaleArt.ArtID, SyncConst.ScaleArt.ArtCode, SyncConst.ScaleArtEx.ArtCode);
            return new DataProviders.PrepQuery(queryString, queryParams);
        }

        private void CreateQueries()
        {         
            delKeyByArtCodeAndSDeptQuery = GetDelKeyByArtCodeAndSDeptQuery();
            scaleListQuery = GetScaleListQuery();
            DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
            // Flags as deleted and dirty the rows of one article on one scale, whatever key they
            // hold.
            string queryString = string.Format("update {1} set {2}=1,{3}=1 where {4}={0}{4} and {5}={0}{5}", DataProviders.QueryParam.ParamsPref, SyncConst.ScaleFixedKeysMap.TableName, SyncConst.DelFlagField, SyncConst.ScaleFixedKeysMap.Dirty, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ArtCode);
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ScaleID));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.ArtCode));
            this.delKeyByArtCodeAndScaleIDQuery = new DataProviders.PrepQuery(queryString, queryParams);

            queryParams = new DataProviders.QueryParamCollection();
            // Returns the article code of the row holding a given key on a given scale, or nothing
            // if the key is unused there.
            queryString = string.Format("select {2} from {1} where {3}={0}{3} and {4}={0}{4}", DataProviders.QueryParam.ParamsPref, SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.KeyID,  SyncConst.ScaleFixedKeysMap.ScaleID);
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ScaleID));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.KeyID));
            this.getKeyByIDQuery = new DataProviders.PrepQuery(queryString, queryParams);

            queryParams = new DataProviders.QueryParamCollection();
            // Dirty is written as 1 and delflag as 0 directly in the values list; only key, scale
            // and article are parameters.
            queryString = string.Format("insert into {1}({2},{3},{4},{5},{6}) values({0}{2},{0}{3},{0}{4},1,0)", DataProviders.QueryParam.ParamsPref, SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.Dirty, SyncConst.DelFlagField);
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ScaleID));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.KeyID));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.ArtCode));
            this.insKeyQuery = new DataProviders.PrepQuery(queryString, queryParams);

            queryParams = new DataProviders.QueryParamCollection();
            // Finds a row by key and scale, reassigns it to the article and revives it. This is
            // needed because the earlier delete step may have flagged this same row.
            queryString = string.Format("update {1} set {4}={0}{4},{5}=1,{6}=0 where {2}={0}{2} and {3}={0}{3}", DataProviders.QueryParam.ParamsPref, SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.Dirty, SyncConst.DelFlagField);
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ScaleID));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.KeyID));
            queryParams.Add(new DataProviders.QueryParam(SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.ArtCode, SyncConst.ScaleFixedKeysMap.ArtCode));
            this.updateKeyQuery = new DataProviders.PrepQuery(queryString, queryParams);
        }

        
        private static DataProviders.PrepQuery GetScaleListQuery()
        {
            DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
            // Lists the scale IDs of one department, with no status or delflag filter.
            string queryString = string.Format("select {2} from {1} where {3}={0}{3}", DataProviders.QueryParam.ParamsPref, SyncConst.Scale.TableName, SyncConst.Scale.ScaleID, SyncConst.Scale.SDeptID);
            queryParams.Add(new DataProviders.QueryParam(SyncConst.Scale.TableName, SyncConst.Scale.SDeptID, SyncConst.Scale.SDeptID));
            return new DataProviders.PrepQuery(queryString, queryParams);
        }

        /// <summary>
        /// Returns an empty list when the department has no scales. In that case PrepareFixedKeys
        /// writes nothing for keyed articles in that department.
        /// </summary>
        private List<int> FillScaleList(int sdeptID)
        {
            IMPDbCommandExecuter writer = mpDatabaseTo as IMPDbCommandExecuter;
            List<int> scaleIDList = new List<int>();
            scaleListQuery.Parameters.SetValue(SyncConst.Scale.SDeptID, sdeptID);
            DataTable dtScaleList = writer.GetDir(scaleListQuery, false);
            foreach (DataRow row in dtScaleList.Rows)
                scaleIDList.Add(Convert.ToInt32(row[SyncConst.Scale.ScaleID]));
            return scaleIDList;
        }
    }
}
