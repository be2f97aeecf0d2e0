/*
 * Holds the server's whole configuration in memory and moves it to and from the database through a
 * mediator that the caller has already opened. The general, cleanup and synchronization groups
 * live in the MDSCFG table; data-pump profiles, connections and clients are read by their own
 * classes, and plugins are found by interface when settings load. LoadSettings fills every part.
 * SaveSettings writes the three table groups into a schema copy of MDSCFG, saves the user pump
 * profiles, then clears the table and writes the copy back. The static helpers read and write each
 * plugin's active flag, either on the caller's connection or on one they open and close
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.MobileDataServer.Settings.Connections;
using QuaneRen.MP2003.MobileDataServer.Settings.Clients;
using QuaneRen.MP2003.MobileDataServer.Settings.Plugins;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    public sealed class MDSSettings
    {
        /// <summary>
        /// Built once by the static constructor and reused by every LoadSettings; it has no
        /// parameters, so sharing it carries no per-call values.
        /// </summary>
        private static PrepQuery selectAllPumpProfilesPrepQuery;

        static MDSSettings()
        {
            selectAllPumpProfilesPrepQuery = GetSelectAllPumpProfilesPrepQuery();
        }

        private DataBaseSettings dbSettings;
        private GeneralSettings generalSettings;
        private DBCleanUpSettings dbCleanUPSettings;
        private List<DataPumpSynchronizationSettings> systemPumpProfiles;
        private SynchronizationSettings synchronizationSettings;
        private ConnectionList connections;
        private ClientList clients;
        private List<Plugin> plugins;

        internal MDSSettings()
        {
            dbSettings = new DataBaseSettings(DBType.SqlServer);
            generalSettings = new GeneralSettings();
            dbCleanUPSettings = new DBCleanUpSettings();
            systemPumpProfiles = new List<DataPumpSynchronizationSettings>();
            synchronizationSettings = new SynchronizationSettings();
            connections = new ConnectionList();
            clients = new ClientList();
            plugins = new List<Plugin>();
        }

        /// <summary>
        /// Produces "SELECT &lt;ProfileID column&gt; FROM &lt;pump profile table&gt;"; LoadSettings
        /// reads column 0 of each row as the profile id.
        /// </summary>
        private static PrepQuery GetSelectAllPumpProfilesPrepQuery()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("SELECT {0} ", SyncConst.PumpProfile.ProfileID);
            builder.AppendFormat("FROM {0}", SyncConst.PumpProfile.TableName);

            return new PrepQuery(builder.ToString(), new QueryParamCollection());
        }

        /// <summary>
        /// Unlike the profile query, the plugin queries are built anew on each call, so the
        /// parameter values one caller sets on them are not seen by another.
        /// </summary>
        private static PrepQuery GetLoadPluginStatePrepQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            // {0} is QueryParam.ParamsPref, so the WHERE clause compares the PluginID column with
            // a parameter named after that column; callers fill it by that name through SetValue.
            string query = string.Format("select * from {1} where {2}={0}{2}", QueryParam.ParamsPref, SyncConst.PDTPluginCfg.TableName, SyncConst.PDTPluginCfg.PluginID);
            parameters.Add(new QueryParam(SyncConst.PDTPluginCfg.TableName, SyncConst.PDTPluginCfg.PluginID, SyncConst.PDTPluginCfg.PluginID));
            return new PrepQuery(query, parameters);
        }

        private static PrepQuery GetInsertPluginStatePrepQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            // Inserts a row with both PluginID and IsActive; SavePluginState uses it only when the
            // lookup found no row for the plugin.
            string query = string.Format("insert into {1}({2},{3}) values({0}{2}, {0}{3})", QueryParam.ParamsPref, SyncConst.PDTPluginCfg.TableName, SyncConst.PDTPluginCfg.PluginID, SyncConst.PDTPluginCfg.IsActive);
            parameters.Add(new QueryParam(SyncConst.PDTPluginCfg.TableName, SyncConst.PDTPluginCfg.PluginID, SyncConst.PDTPluginCfg.PluginID));
            parameters.Add(new QueryParam(SyncConst.PDTPluginCfg.TableName, SyncConst.PDTPluginCfg.IsActive, SyncConst.PDTPluginCfg.IsActive));
            return new PrepQuery(query, parameters);
        }

        private static PrepQuery GetUpdatePluginStatePrepQuery()
        {
            QueryParamCollection parameters = new QueryParamCollection();
            // Sets IsActive on the row whose PluginID matches; both parameters are filled by
            // column name in SavePluginState.
            string query = string.Format("update {1} set {2}={0}{2} where {3}={0}{3}",
                QueryParam.ParamsPref,
                SyncConst.PDTPluginCfg.TableName,
                SyncConst.PDTPluginCfg.IsActive,
                SyncConst.PDTPluginCfg.PluginID);
            parameters.Add(new QueryParam(SyncConst.PDTPluginCfg.TableName, SyncConst.PDTPluginCfg.PluginID, SyncConst.PDTPluginCfg.PluginID));
            parameters.Add(new QueryParam(SyncConst.PDTPluginCfg.TableName, SyncConst.PDTPluginCfg.IsActive, SyncConst.PDTPluginCfg.IsActive));
            return new PrepQuery(query, parameters);
        }

        public DataBaseSettings DBSettings
        {
            get { return dbSettings; }
        }

        public GeneralSettings GeneralSettings
        {
            get { return generalSettings; }
        }

        public DBCleanUpSettings DbCleanUPSettings
        {
            get { return dbCleanUPSettings; }
        }

        public SynchronizationSettings SynchronizationSettings
        {
            get { return synchronizationSettings; }
        }

        /// <summary>
        /// Searches the loaded profiles and returns the first with a matching ProfileID; if none
        /// matches, for example before LoadSettings has run and the list is empty, it throws
        /// MDSException.
        /// </summary>
        public DataPumpSynchronizationSettings GetDataPumpSettings(int profileId)
        {
            DataPumpSynchronizationSettings retVal = systemPumpProfiles.Find(delegate(DataPumpSynchronizationSettings match)
            {
                return match.ProfileID == profileId;
            });

            if (retVal == null)
                throw new MDSException(CultureStrings.ProfileNotFound);

            return retVal;
        }

        public ConnectionList Connections
        {
            get { return connections; }
        }

        public ClientList ClientList
        {
            get { return clients; }
        }

        /// <summary>
        /// Returns a new list each call, in load order, so changing it does not alter the loaded
        /// profiles.
        /// </summary>
        public List<int> GetProfileIDs()
        {
            List<int> retVal = new List<int>();
            foreach (DataPumpSynchronizationSettings dataPumpSettings in systemPumpProfiles)
                retVal.Add(dataPumpSettings.ProfileID);

            return retVal; 
        }

        /// <summary>
        /// SettingsManager.CheckDatabase compares this with the system type recorded in the
        /// database.
        /// </summary>
        public static SystemType SystemType
        {
            get { return SystemType.PDAServer; }
        }

        /// <summary>
        /// LoadSettings replaces this list with a new one, so a reference taken earlier keeps the
        /// older plugin objects.
        /// </summary>
        public List<Plugin> InstalledPlugins
        {
            get { return plugins; }
        }

        #region Load\Save Settings

        /// <summary>
        /// Needs a non-null, opened mediator; each check throws before any setting changes.
        /// </summary>
        internal void LoadSettings(MPBaseMediator dba)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (!dba.IsOpened())
                throw new MDSException(CultureStrings.DBNotOpened);

            // The whole MDSCFG table is read and checked by CheckCFGInfo before any group reads
            // its rows from it.
            DataTable tbl = dba.GetDir("MDSCFG");
            if (tbl == null)
                throw new MDSException(CultureStrings.ConfigTableMalformed);
            BaseSettings.CheckCFGInfo(tbl);

            generalSettings.LoadSettings(tbl, SettingsGroup.GeneralSettings);
            dbCleanUPSettings.LoadSettings(tbl, SettingsGroup.DBCleanUpSettings);
            synchronizationSettings.LoadSettings(tbl, SettingsGroup.SynchronizationSettings);
            
            // The prepared profile query runs through the IMPDataBase interface; a null result is
            // treated as a malformed configuration.
            DataTable tblProfiles = ((IMPDataBase)dba).GetDir(selectAllPumpProfilesPrepQuery, false);
            if (tblProfiles == null)
                throw new MDSException(CultureStrings.ConfigTableMalformed);

            // Clearing first means a repeated load rebuilds the list rather than adding
            // duplicates; each profile is built from the mediator and the id in column 0.
            systemPumpProfiles.Clear();
            foreach (DataRow row in tblProfiles.Rows)
                systemPumpProfiles.Add(new DataPumpSynchronizationSettings(dba, Convert.ToInt32(row[0])));

            connections.LoadConnections(dba);
            clients.LoadClients(dba);

            // Each Plugin constructor reads its own active flag through
            // MDSSettings.LoadPluginState, which opens a separate connection, so loading runs
            // extra database round trips per runnable plugin.
            plugins = new List<Plugin>();
            foreach (IMDSServiceProvider provider in FactoryBase.LoadByInterface<IMDSServiceProvider>())
                plugins.Add(new Plugin(provider));

            // Called only after the plugin list is complete, so the log setup sees every
            // discovered plugin.
            LogProvider.InitializePluginsLog(plugins);
        }        

        internal void SaveSettings(MPBaseMediator dba)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (!dba.IsOpened())
                throw new MDSException(CultureStrings.DBNotOpened);

            // Starts from the table's schema, not its rows, so the saved table holds only what the
            // three groups write below.
            DataTable tbl = dba.GetDirSchema("MDSCFG");
            if (tbl == null)
                throw new MDSException(CultureStrings.ConfigTableMalformed);
            BaseSettings.CheckCFGInfo(tbl);

            generalSettings.SaveSettings(tbl, SettingsGroup.GeneralSettings);
            dbCleanUPSettings.SaveSettings(tbl, SettingsGroup.DBCleanUpSettings);
            synchronizationSettings.SaveSettings(tbl, SettingsGroup.SynchronizationSettings);

            generalSettings.UpdateUpdateNums(dba);

            // Only profiles flagged as UserProfile are written; the others stay as stored.
            foreach (DataPumpSynchronizationSettings dataPump in systemPumpProfiles)
                if (dataPump.UserProfile)
                    dataPump.SaveSettings(dba);
            
            // The stored MDSCFG rows are cleared and replaced by the rebuilt table;
            // SettingsManager.SaveSettings runs this inside a transaction.
            dba.ClearDir("MDSCFG", true);
            dba.UpdateDir(tbl);
        }

        /// <summary>
        /// Returns false when no row exists or IsActive is DBNull, and true only when the value
        /// converts to 1; a stored 0 or 2 gives false.
        /// </summary>
        internal static bool LoadPluginState(MPBaseMediator dba, string pluginID)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (!dba.IsOpened())
                throw new MDSException(CultureStrings.DBNotOpened);

            PrepQuery loadPluginState = GetLoadPluginStatePrepQuery();
            loadPluginState.Parameters.SetValue(SyncConst.PDTPluginCfg.PluginID, pluginID);
            DataTable res = ((IMPDataBase)dba).GetDir(loadPluginState, false);
            if (res.Rows.Count == 0)
                return false;
            object activeVal = res.Rows[0][SyncConst.PDTPluginCfg.IsActive];
            if (activeVal is DBNull)
                return false;
            return Convert.ToInt32(activeVal) == 1;                    
        }

        /// <summary>
        /// Looks up the plugin's row first, then inserts when none exists or updates otherwise, so
        /// each plugin keeps a single row as long as only this method writes it.
        /// </summary>
        internal static void SavePluginState(MPBaseMediator dba, string pluginID, bool isActive)
        {
            if (dba == null)
                throw new ArgumentNullException("dba");
            if (!dba.IsOpened())
                throw new MDSException(CultureStrings.DBNotOpened);

            PrepQuery query = GetLoadPluginStatePrepQuery();
            query.Parameters.SetValue(SyncConst.PDTPluginCfg.PluginID, pluginID);

            PrepQuery updateQuery;

            DataTable exitsRes = ((IMPDataBase)dba).GetDir(query, false);
            if (exitsRes.Rows.Count == 0)
                updateQuery = GetInsertPluginStatePrepQuery();
            else
                updateQuery = GetUpdatePluginStatePrepQuery();
            updateQuery.Parameters.SetValue(SyncConst.PDTPluginCfg.PluginID, pluginID);
            updateQuery.Parameters.SetValue(SyncConst.PDTPluginCfg.IsActive, isActive);

            dba.ExecuteNonQuery(updateQuery);
        }

        /// <summary>
        /// Opens its own mediator with null parameters and closes it in finally, even when the
        /// lookup throws; Plugin calls these overloads.
        /// </summary>
        internal static bool LoadPluginState(string pluginID)
        {
            MPBaseMediator helper = new MPBaseMediator();
            helper.Open(null, true, false);

            try
            {
                return LoadPluginState(helper, pluginID);
            }
            finally
            {
                helper.Close();
            }
        }

        internal static void SavePluginState(string pluginID, bool isActive)
        {
            MPBaseMediator helper = new MPBaseMediator();
            helper.Open(null, true, false);

            try
            {
                SavePluginState(helper, pluginID, isActive);
            }
            finally
            {
                helper.Close();
            }
        }

        #endregion
    }
}
