/*
 * Runs the direct parameterised queries the settings layer needs beyond the key/value tables:
 * reading the database version, storing the sale place id, checking one cash profile and listing
 * the cash profiles that are not deleted. Each method builds SQL text with String.Format from
 * SyncConst table and column names. Each placeholder is QueryParam.ParamsPref followed by a column
 * name, and the bound value is the last QueryParam argument. The query runs through GetDir on an
 * IMPDataBase that the caller has already opened. Opening, closing and transactions are left to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
    internal sealed class SettingsDbExecutor
    {
        public string LoadDbVersion(IMPDataBase dataBase)
        {
            // Produces "SELECT * FROM <info table> WHERE <key> = <prefix><key>", with the key
            // parameter bound to the Ver constant so that only the version row is selected.
            string sqlText = String.Format("SELECT * FROM {0} WHERE {1}={2}{1}", SyncConst.MPDbInfo.TableName, SyncConst.MPDbInfo.InfoKey, QueryParam.ParamsPref);
            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.MPDbInfo.TableName, SyncConst.MPDbInfo.InfoKey, 
                SyncConst.MPDbInfo.InfoKey, SyncConst.MPDbInfo.Ver));
            PrepQuery sqlParam = new PrepQuery(sqlText, queryParams);
            DataTable resultRow = dataBase.GetDir(sqlParam, false);
            // Both zero rows and several matching rows are treated as failure.
            if (resultRow.Rows.Count != 1)
                throw new InvalidOperationException(CultureStrings.UnableToGetDbVersion);

            // The version is returned as text; a DBNull cell gives an empty string.
            string dbVersion = resultRow.Rows[0][SyncConst.MPDbInfo.InfoVal].ToString();
            return dbVersion;
        }

        public void SaveSalePlaceId(IMPDataBase database, int placeID)
        {
            // Reads the existing sale area row, then inserts or updates it with placeID. If no row
            // existed or the stored id differed, it also sets UpdateNum to 0 on the DataSyncDirs
            // row whose SyncDir is 1.
            string sqlText = String.Format("SELECT * FROM {0} WHERE {1} = {2}{1}", SyncConst.SAreaClientConfig.TableName, 
                SyncConst.SAreaClientConfig.Key, QueryParam.ParamsPref);
            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.SAreaClientConfig.TableName, SyncConst.SAreaClientConfig.Key,
                SyncConst.SAreaClientConfig.Key, SyncConst.SAreaClientConfig.SAreaID));
            PrepQuery sqlParam = new PrepQuery(sqlText, queryParams);

            DataTable resultData = database.GetDir(sqlParam, false);

            // Becomes true only when no row existed or the stored id differs from placeID, and it
            // alone decides whether the final DataSyncDirs update runs.
            bool needWrite = false;

            if (resultData.Rows.Count < 1)
            {
                needWrite = true;
                // Inserts a new row with the key, placeID, a delete flag of 0 and an update number
                // of 0. GetDir also runs this statement, which returns no rows.
                sqlText = String.Format("INSERT INTO {0} ({1}, {2}, {3}, {4}) VALUES ( {5}{1}, {5}{2}, {5}{3}, {5}{4})", 
                    SyncConst.SAreaClientConfig.TableName,
                    SyncConst.SAreaClientConfig.Key, SyncConst.SAreaClientConfig.Value, SyncConst.DelFlagField, SyncConst.UpdateNumField, 
                    QueryParam.ParamsPref);
                queryParams = new QueryParamCollection();
                queryParams.Add(new QueryParam(SyncConst.SAreaClientConfig.TableName, SyncConst.SAreaClientConfig.Key, 
                    SyncConst.SAreaClientConfig.Key, SyncConst.SAreaClientConfig.SAreaID));
                queryParams.Add(new QueryParam(SyncConst.SAreaClientConfig.TableName, SyncConst.SAreaClientConfig.Value, 
                    SyncConst.SAreaClientConfig.Value, placeID));
                queryParams.Add(new QueryParam(SyncConst.SAreaClientConfig.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField, 0));
                queryParams.Add(new QueryParam(SyncConst.SAreaClientConfig.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
                sqlParam = new PrepQuery(sqlText, queryParams);
                database.GetDir(sqlParam, false);
            }
            else
            {
                // The stored value is parsed as an int; a non-numeric cell throws here before
                // anything is written.
                int resultID = Convert.ToInt32(resultData.Rows[0][SyncConst.SAreaClientConfig.Value]);
                if (resultID != placeID)
                    needWrite = true;

                // The update runs even when the id is unchanged. For example, stored 4 and placeID
                // 4 rewrites the row and leaves DataSyncDirs alone, while stored 4 and placeID 7
                // also runs the DataSyncDirs update.
                sqlText = String.Format("UPDATE {0} SET {1} = {3}{1} WHERE {2} = {3}{2}", SyncConst.SAreaClientConfig.TableName, 
                    SyncConst.SAreaClientConfig.Value, SyncConst.SAreaClientConfig.Key, QueryParam.ParamsPref);
                queryParams = new QueryParamCollection();
                queryParams.Add(new QueryParam(SyncConst.SAreaClientConfig.TableName, SyncConst.SAreaClientConfig.Value, 
                    SyncConst.SAreaClientConfig.Value, placeID));
                queryParams.Add(new QueryParam(SyncConst.SAreaClientConfig.TableName, SyncConst.SAreaClientConfig.Key, 
                    SyncConst.SAreaClientConfig.Key, SyncConst.SAreaClientConfig.SAreaID));
                sqlParam = new PrepQuery(sqlText, queryParams);
                database.GetDir(sqlParam, false);
            }

            if(needWrite)
            {
                // Produces "UPDATE <dirs table> SET <UpdateNum> = <prefix><UpdateNum> WHERE
                // <SyncDir> = <prefix><SyncDir>", bound to 0 and 1 below.
                sqlText = String.Format("UPDATE {0} SET {1} = {2}{1} WHERE {3} = {2}{3}",
                    SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.UpdateNum, QueryParam.ParamsPref, 
                    SyncConst.DataSyncDirs.SyncDir);
                queryParams = new QueryParamCollection();
                queryParams.Add(new QueryParam(SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.UpdateNum, 
                    SyncConst.DataSyncDirs.UpdateNum, 0));
                queryParams.Add(new QueryParam(SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.SyncDir, 
                    SyncConst.DataSyncDirs.SyncDir, 1));
                sqlParam = new PrepQuery(sqlText, queryParams);
                database.GetDir(sqlParam, false);
            }
        }

        public bool CheckChashProfileId(IMPDataBase dataBase, int? cashProfileId)
        {
            // When no profile is selected the check passes, so callers only clear an id that is
            // set.
            if(!cashProfileId.HasValue)
                return true;

            // A match counts only when the profile's delete flag is 0, so a deleted profile fails
            // the check.
            string sqlText = String.Format("SELECT * FROM {0} WHERE {1} = {2}{1} AND {3} = {2}{3}",
                SyncConst.CashProfile.TableName, SyncConst.CashProfile.CashProfileId, 
                QueryParam.ParamsPref, SyncConst.DelFlagField);
            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.CashProfile.TableName, SyncConst.CashProfile.CashProfileId, 
                SyncConst.CashProfile.CashProfileId, cashProfileId));
            queryParams.Add(new QueryParam(SyncConst.CashProfile.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField, 0));
            PrepQuery sqlParam = new PrepQuery(sqlText, queryParams);
            DataTable result = dataBase.GetDir(sqlParam, false);
            
            return result.Rows.Count > 0;
        }

        public IDictionary<int, string> GetCashProfiles(IMPDataBase dataBase)
        {
            string sqlText = String.Format("SELECT * FROM {0} WHERE {1} = {2}{1}", SyncConst.CashProfile.TableName, 
                SyncConst.DelFlagField, QueryParam.ParamsPref);
            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.CashProfile.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField, 0));
            PrepQuery sqlParam = new PrepQuery(sqlText, queryParams);
            DataTable result = dataBase.GetDir(sqlParam, false);
            
            // Capacity is the row count. A profile id repeated in the result would make Add throw
            // ArgumentException.
            var cashDeskProfiles = new Dictionary<int, string>(result.Rows.Count);
            foreach (DataRow row in result.Rows)
            {
                int cashDeskProfileId = Convert.ToInt32(row[SyncConst.CashProfile.CashProfileId]);
                string cashDeskProfileName = row[SyncConst.CashProfile.CashProfileName].ToString();
                cashDeskProfiles.Add(cashDeskProfileId, cashDeskProfileName);
            }

            return cashDeskProfiles;
        }
    }
}
