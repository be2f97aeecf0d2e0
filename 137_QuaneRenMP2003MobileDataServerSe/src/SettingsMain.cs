/*
 * Holds the web gate's service settings in memory, reads them from two configuration tables plus
 * the discovered plugins and HTTP providers, and writes them back. The constructor fills in
 * defaults. Load then overlays each stored value that is present and usable, and rebuilds the
 * plugin and provider lists. Save rewrites the key/value configuration table and re-inserts one
 * row per plugin config inside one transaction. Config values live in rows keyed by the
 * WGConfigKey integers, read through GetIntegerValueByKey and written through SetParam. Every call
 * on the accessor is made while holding a lock on it, and the two prepared queries are static and
 * shared by all instances.
 */
using System;
using System.Collections;
using System.Data;
using System.Net;
using System.Collections.Generic;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate;
using SyncConst = QuaneRen.MP2003.Globals.SyncConst;
using Log = QuaneRen.Globals.Log;

namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
{
    /// <summary>
    /// A newly built instance holds defaults only; ProviderList and PluginConfigList stay null
    /// until Load runs.
    /// </summary>
    internal class SettingsMain
    {
        #region Const

        /// <summary>
        /// Numbered from 1, so Port is key 1 and CodePage is key 7. These integers are the CfgKey
        /// values used by Rows.Find and SetParam, so reordering or inserting members changes which
        /// stored row each setting reads.
        /// </summary>
        private enum WGConfigKey
        {
            Port = 1,
            PoolMode,
            PoolSize,
            QueueSize,
            IPFilter,
            HttpProviderID,
            CodePage
        }

        /// <summary>
        /// Both prepared queries are built once per type and shared across instances; their
        /// parameter values are set on the shared object right before each execution.
        /// </summary>
        private static PrepQuery getPluginByIDQuery = GetPluginByIDQuery();
        private static PrepQuery insertPluginConfigQuery = InsertPluginConfigQuery();
        /// <summary>
        /// Pool size given to a discovered plugin that has no stored config row; such a plugin is
        /// also marked inactive (0).
        /// </summary>
        private readonly int pluginDefualtPoolSize = 10;

        #endregion

        #region Private Fields

        private IMPDataBase baseAccessor;

        #endregion

        #region Public Properties

        private int port;
        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        private PoolMode poolMode;
        public PoolMode Mode
        {
            get { return poolMode; }
            set { poolMode = value; }
        }

        /// <summary>
        /// Pairs of plugin ID and pool size for active plugins only, in the order PluginFactory
        /// returned them. It starts as an empty array rather than null, so PluginIDList works
        /// before Load.
        /// </summary>
        private KeyValuePair<string, int>[] pluginTypeList = new KeyValuePair<string, int>[0];
        public KeyValuePair<string, int>[] PluginTypeList
        {
            get { return pluginTypeList; }
            private set { pluginTypeList = value; }
        }

        /// <summary>
        /// Builds a new array on each read from the keys of PluginTypeList, so it lists only active
        /// plugin IDs and is empty when none are active.
        /// </summary>
        public string[] PluginIDList
        {
            get 
            { 
                string[] result = new string[this.PluginTypeList.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = this.PluginTypeList[i].Key;
                }
                return result;
            }
        }

        private int poolSize;
        public int PoolSize
        {
            get { return poolSize; }
            set { poolSize = value; }
        }

        private int queueSize;
        public int QueueSize
        {
            get { return queueSize; }
            set { queueSize = value; }
        }

        /// <summary>
        /// Numeric code page; 0 is the starting value and the code paired with the
        /// "&lt;Default&gt;" entry in CodepageList.
        /// </summary>
        private int codepage;
        public int Codepage
        {
            get { return codepage; }
            set { codepage = value; }
        }

        /// <summary>
        /// Null after construction. Load replaces it only when an IPFilter row with a non-null
        /// value exists, and then with an array that may be empty.
        /// </summary>
        private IPAddress[] ipFilter;
        public IPAddress[] IPFilter
        {
            get { return ipFilter; }
            set { ipFilter = value; }
        }

        /// <summary>
        /// One slot per discovered plugin, inactive ones included, in PluginFactory order; Save
        /// writes each slot back as a plugin row.
        /// </summary>
        private PluginConfig[] pluginConfigList;
        public PluginConfig[] PluginConfigList
        {
            get { return this.pluginConfigList; }
            private set { this.pluginConfigList = value; }
        }

        private string httpProviderID;
        public string HttpProviderID
        {
            get { return httpProviderID; }
            set { httpProviderID = value; }
        }

        /// <summary>
        /// Null until Load fills it from HttpProviderFactory; with no setter, only
        /// LoadAllHTTPProviders replaces it.
        /// </summary>
        private ArrayList providerList = null;
        public ArrayList ProviderList
        {
            get { return providerList; }
        }

        /// <summary>
        /// Built once in SetDefaultSettings and not reloaded; the CogepageItem structs are boxed as
        /// they go into the ArrayList.
        /// </summary>
        private ArrayList codepageList = null;
        public ArrayList CodepageList
        {
            get { return codepageList; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the accessor and applies defaults; nothing is read from the database until
        /// Load is called.
        /// </summary>
        public SettingsMain(IMPDataBase baseAccessor)
        {
            this.baseAccessor = baseAccessor;
            SetDefaultSettings();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Loads settings from data provider
        /// </summary>
        public void Load()
        {
            try
            {
                // A failure is logged and rethrown unchanged, and any settings already overwritten
                // before it keep their new values.
                LoadSettings();
            }
            catch (Exception ex)
            {
                Log.Write(ex, null);
                throw;
            }
        }

        /// <summary>
        /// Saves configured setting to data provider
        /// </summary>
        public void Save()
        {
            // True only when this call began the transaction. In that case this call alone commits
            // or rolls it back, and a caller's outer transaction is left for that caller to end.
            bool transactOwner = false;
            // Holding the accessor lock for the whole save keeps other users of the same accessor
            // from running between the clearing and rewriting of the tables.
            lock (baseAccessor)
            {
                try
                {
                    if (!this.baseAccessor.InTransaction())
                    {
                        this.baseAccessor.BeginTransaction();
                        transactOwner = true;
                    }

                    //cfg
                    
                    DataTable dir = this.baseAccessor.GetDirSchema(SyncConst.WebGateCfg.TableName);
                    // FixSettings puts a row for each of the seven keys into this table, updating
                    // a row that Find locates and adding one otherwise.
                    FixSettings(dir);

                    // The stored table is cleared before UpdateDir writes the rebuilt one, so it
                    // ends up holding what FixSettings produced.
                    this.baseAccessor.ClearDir(SyncConst.WebGateCfg.TableName, true);
                    this.baseAccessor.UpdateDir(dir);

                    //plugins

                    this.baseAccessor.ClearDir(SyncConst.WebGatePluginCfg.TableName, true);
                    // The plugin table was cleared just above, so inserting each config anew is
                    // what replaces the old rows.
                    this.SavePluginConfiguration();

                    if (transactOwner)
                    {
                        this.baseAccessor.EndTransaction(true);
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(ex, null);
                    if (transactOwner)
                    {
                        // Rolls back only a transaction this call started; an outer transaction is
                        // left to its owner, who also receives the rethrown exception.
                        this.baseAccessor.EndTransaction(false);
                    }
                    throw;
                }
            }
        }

        #endregion

        #region Private Methods

        private void SetDefaultSettings()
        {
            // These defaults hold until Load. For the integer settings, a stored value that is
            // missing, null, non-numeric or zero leaves the default in place.
            Port = 8080;
            Mode = PoolMode.BlockingAll;
            PoolSize = 300;
            QueueSize = 300000;
            PluginTypeList = new KeyValuePair<string, int>[0];
            IPFilter = null;
            // Default HTTP provider ID, kept when no HttpProviderID row with a non-null value is
            // stored.
            HttpProviderID = "27B1B6B6-172E-40a6-A27D-E2D536FA3C98";
            PluginConfigList = null;
            providerList = null;
            
            codepageList = new ArrayList(8);
            // The code 0 entry comes first and matches the Codepage value set at the end of this
            // method.
            codepageList.Add(new CogepageItem(0, "<Default>"));
            codepageList.Add(new CogepageItem(855, "IBM855"));
            codepageList.Add(new CogepageItem(866, "Code page 866 (CP866)"));
            codepageList.Add(new CogepageItem(20880, "IBM880"));
            codepageList.Add(new CogepageItem(1251, "Windows-1251"));
            codepageList.Add(new CogepageItem(20866, "koi8-r"));
            codepageList.Add(new CogepageItem(21866, "koi8-u"));
            codepageList.Add(new CogepageItem(28595, "iso-8859-5"));
            codepageList.Add(new CogepageItem(65000, "Unicode UTF-7"));
            codepageList.Add(new CogepageItem(65001, "Unicode UTF-8"));
            codepageList.Add(new CogepageItem(1200, "Unicode UTF-16"));
            codepageList.Add(new CogepageItem(12000, "Unicode UTF-32"));
            Codepage = 0;
        }

        private void LoadSettings()
        {
            DataTable dir = null;
            lock (baseAccessor)
            {
                // Only the fetch runs under the lock; the rows are then read from the local table.
                dir = this.baseAccessor.GetDir(SyncConst.WebGateCfg.TableName);
            }

            // The "?? Port" keeps the current value, which is the default after the constructor,
            // whenever GetIntegerValueByKey returns null.
            Port = this.GetIntegerValueByKey(dir, (int)WGConfigKey.Port) ?? Port;
            // A stored 2 maps to BlockingQueue, and anything else, including a missing row, maps
            // to BlockingAll. Save stores (int)Mode, so the round trip relies on BlockingQueue
            // converting to 2.
            int poolModeInt = this.GetIntegerValueByKey(dir, (int)WGConfigKey.PoolMode) ?? 1;
            Mode = poolModeInt == 2 ? PoolMode.BlockingQueue : PoolMode.BlockingAll;
            PoolSize = this.GetIntegerValueByKey(dir, (int)WGConfigKey.PoolSize) ?? PoolSize;
            QueueSize = this.GetIntegerValueByKey(dir, (int)WGConfigKey.QueueSize) ?? QueueSize;
            Codepage = this.GetIntegerValueByKey(dir, (int)WGConfigKey.CodePage) ?? Codepage;

            // HttpProviderID is a string, so it is read directly instead of through
            // GetIntegerValueByKey; a missing row or DBNull keeps the current value.
            DataRow row = dir.Rows.Find((int)WGConfigKey.HttpProviderID);
            if (row != null)
            {
                object val = row[SyncConst.WebGateCfg.CfgValue];
                if (val != DBNull.Value)
                {
                    this.HttpProviderID = val.ToString();
                }
            }

            this.LoadIPFilter(dir);

            // Plugins and providers come from their factories rather than this table;
            // LoadPluginTypeList runs its own per-plugin query.
            this.LoadPluginTypeList();
            this.LoadAllHTTPProviders();
        }

        private void LoadAllHTTPProviders()
        {
            // Replaced on every Load with whatever HttpProviderFactory returns at that moment.
            providerList = new ArrayList(HttpProviderFactory.LoadAllProviders());
        }

        /// <summary>
        /// Returns null for a missing row, a DBNull value, text that int.TryParse rejects, or a
        /// stored 0, and callers then keep their current value. For example, "8081" gives 8081,
        /// while both "abc" and "0" give null.
        /// </summary>
        private int? GetIntegerValueByKey(DataTable dir, int key)
        {
            // Rows.Find searches by the table's primary key, so the loaded table must have one on
            // the config key column.
            DataRow row = dir.Rows.Find(key);
            if (row == null)
            {
                return null;
            }
            object val = row[SyncConst.WebGateCfg.CfgValue];
            if (val == DBNull.Value)
            {
                return null;
            }
            int result;
            // TryParse leaves result at 0 on failure, and the zero check below turns that into
            // null.
            int.TryParse(Convert.ToString(val), out result);
            if (result == 0)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Parses the semicolon-separated list written by FixSettings. For example, two addresses
        /// saved as "a;b;" split into "a", "b" and an empty last piece, which fails TryParse and is
        /// dropped.
        /// </summary>
        private void LoadIPFilter(DataTable dir)
        {
            DataRow row = dir.Rows.Find((int)WGConfigKey.IPFilter);
            if (row == null)
            {
                // With no row or value, IPFilter keeps its current value (null after the
                // constructor); an empty stored string yields an empty array instead.
                return;
            }
            object val = row[SyncConst.WebGateCfg.CfgValue];
            if (val == DBNull.Value)
            {
                return;
            }
            string v = val.ToString();
            string[] ips = v.Split(';');
            List<IPAddress> ipList = new List<IPAddress>(ips.Length);
            for (int i = 0; i < ips.Length; i++)
            {
                IPAddress address;
                // Each entry is trimmed first, so spaces around a separator are tolerated; an
                // entry that isn't a valid address is skipped silently.
                bool success = IPAddress.TryParse(ips[i].Trim(), out address);
                if (success)
                {
                    ipList.Add(address);
                }
            }
            IPFilter = ipList.ToArray();
        }

        private void LoadPluginTypeList()
        {
            // Stored rows are looked up only for plugins PluginFactory returns, so rows for other
            // plugin IDs are not loaded.
            IWebGatePlugin[] plugins = PluginFactory.LoadAllPlugins();
            // Sized to the plugin count, so slot i belongs to plugins[i]; a slot stays null if the
            // query returns no table.
            this.pluginConfigList = new PluginConfig[plugins.Length];
            if (plugins.Length == 0)
            {
                // PluginTypeList keeps its earlier value here; after the constructor that value is
                // an empty array.
                return;
            }
            List<KeyValuePair<string, int>> typeAndPoolSizeList = new List<KeyValuePair<string, int>>(plugins.Length);
            for (int i = 0; i < plugins.Length; i++)
            {
                // The plugin ID is set on the shared static query just before it runs.
                getPluginByIDQuery.Parameters.SetValue(SyncConst.WebGatePluginCfg.PluginID, plugins[i].PluginID);

                DataTable dir = null;
                lock (baseAccessor)
                {
                    dir = baseAccessor.GetDir(getPluginByIDQuery, false);
                }
                if (dir != null)
                {
                    PluginConfig pluginConfig = null;
                    // A plugin without a stored row gets IsActive 0 and the default pool size of
                    // 10, so it stays in PluginConfigList but is left out of PluginTypeList.
                    if (dir.Rows.Count == 0)
                    {
                        pluginConfig = new PluginConfig(plugins[i], 0, pluginDefualtPoolSize);
                    }
                    else
                    {
                        // Only the first returned row is read, and Convert.ToInt32 throws on
                        // DBNull, so both columns must hold values.
                        int isActive = Convert.ToInt32(dir.Rows[0][SyncConst.WebGatePluginCfg.IsActive]);
                        int poolSize = Convert.ToInt32(dir.Rows[0][SyncConst.WebGatePluginCfg.PoolSize]);
                        pluginConfig = new PluginConfig(plugins[i], isActive, poolSize);
                        // Any positive IsActive counts as active; 0 or a negative value leaves the
                        // plugin out of PluginTypeList.
                        if (isActive > 0)
                        {
                            typeAndPoolSizeList.Add(new KeyValuePair<string, int>(pluginConfig.PluginID, poolSize));
                        }
                    }
                    pluginConfigList[i] = pluginConfig;
                }
            }

            // Holds only active plugins, so it can be shorter than PluginConfigList.
            PluginTypeList = typeAndPoolSizeList.ToArray();
        }

        /// <summary>
        /// Puts value into specified dir of SetParam type
        /// </summary>
        /// <param name="key">Constant</param>
        /// <param name="paramValue">Value</param>
        private void SetParam(DataTable dir, int key, object paramValue)
        {
            // If Find locates a row with the given key, that row is updated; otherwise a new row
            // with CfgKey set to the key is added. Calling this twice for one key leaves a single
            // row holding the last value.
            DataRow row = dir.Rows.Find(key);
            if (row == null)
            {
                row = dir.NewRow();
                row[SyncConst.WebGateCfg.CfgKey] = key;
                dir.Rows.Add(row);
            }
            row[SyncConst.WebGateCfg.CfgValue] = paramValue;
        }

        /// <summary>
        /// Writes every in-memory setting into the table under its WGConfigKey, storing PoolMode as
        /// its integer value.
        /// </summary>
        private void FixSettings(DataTable dir)
        {
            SetParam(dir, (int)WGConfigKey.Port, Port);
            SetParam(dir, (int)WGConfigKey.PoolMode, (int)Mode);
            SetParam(dir, (int)WGConfigKey.PoolSize, PoolSize);
            SetParam(dir, (int)WGConfigKey.QueueSize, QueueSize);
            SetParam(dir, (int)WGConfigKey.HttpProviderID, HttpProviderID);
            SetParam(dir, (int)WGConfigKey.CodePage, Codepage);

            // Each address is followed by ";", so two addresses give "a;b;" and a null or empty
            // filter gives an empty string; LoadIPFilter reads this format back.
            string sIPFilter = string.Empty;
            if (IPFilter != null)
            {
                for (int i = 0; i < IPFilter.Length; i++)
                {
                    sIPFilter += IPFilter[i].ToString() + ";";
                }
            }
            SetParam(dir, (int)WGConfigKey.IPFilter, sIPFilter);
        }

        private void SavePluginConfiguration()
        {
            // Null until Load has run, in which case no plugin rows are inserted.
            if (this.pluginConfigList == null)
            {
                return;
            }
            foreach (PluginConfig config in this.pluginConfigList)
            {
                // The three parameters are set on the shared static query, and the insert runs
                // right after, one plugin at a time.
                insertPluginConfigQuery.Parameters.SetValue(SyncConst.WebGatePluginCfg.PluginID, config.PluginID);
                insertPluginConfigQuery.Parameters.SetValue(SyncConst.WebGatePluginCfg.IsActive, config.IsActive);
                insertPluginConfigQuery.Parameters.SetValue(SyncConst.WebGatePluginCfg.PoolSize, config.PoolSize);

                // The insert goes through the accessor cast to IMPDbCommandExecuter, which throws
                // InvalidCastException if the accessor doesn't implement it. Monitor locks are
                // reentrant, so taking this lock again inside Save's lock does not block.
                lock (baseAccessor)
                {
                    ((IMPDbCommandExecuter)baseAccessor).ExecuteNonQuery(insertPluginConfigQuery);
                }
            }
        }

        private static PrepQuery GetPluginByIDQuery()
        {
            QueryParamCollection paramsCol = new QueryParamCollection();
            // {0} is the parameter prefix and {2} the PluginID column, so the condition compares
            // the column with a parameter named by the prefix plus the column name, matching the
            // QueryParam added below.
            string query = string.Format(@"select * from {1} where {2}={0}{2}",
                                         QueryParam.ParamsPref,
                                         SyncConst.WebGatePluginCfg.TableName,
                                         SyncConst.WebGatePluginCfg.PluginID);
            paramsCol.Add(new QueryParam(SyncConst.WebGatePluginCfg.TableName,
                                         SyncConst.WebGatePluginCfg.PluginID,
                                         SyncConst.WebGatePluginCfg.PluginID));
            return new PrepQuery(query, paramsCol);
        }

        private static PrepQuery InsertPluginConfigQuery()
        {
            QueryParamCollection paramsCol = new QueryParamCollection();
            // Both format calls share one argument list, so the indices line up: the column list
            // uses {2} to {4}, and the values list puts the {0} prefix before each of those names,
            // matching the three QueryParams added below.
            string query = string.Format(@"insert into {1} ({2}, {3}, {4}) ",
                                            QueryParam.ParamsPref,
                                            SyncConst.WebGatePluginCfg.TableName,
                                            SyncConst.WebGatePluginCfg.PluginID,
                                            SyncConst.WebGatePluginCfg.IsActive,
                                            SyncConst.WebGatePluginCfg.PoolSize) +
                          string.Format(@" values ({0}{2}, {0}{3}, {0}{4})",
                                            QueryParam.ParamsPref,
                                            SyncConst.WebGatePluginCfg.TableName,
                                            SyncConst.WebGatePluginCfg.PluginID,
                                            SyncConst.WebGatePluginCfg.IsActive,
                                            SyncConst.WebGatePluginCfg.PoolSize);
            paramsCol.Add(new QueryParam(SyncConst.WebGatePluginCfg.TableName,
                                         SyncConst.WebGatePluginCfg.PluginID,
                                         SyncConst.WebGatePluginCfg.PluginID));
            paramsCol.Add(new QueryParam(SyncConst.WebGatePluginCfg.TableName,
                                         SyncConst.WebGatePluginCfg.IsActive,
                                         SyncConst.WebGatePluginCfg.IsActive));
            paramsCol.Add(new QueryParam(SyncConst.WebGatePluginCfg.TableName,
                                         SyncConst.WebGatePluginCfg.PoolSize,
                                         SyncConst.WebGatePluginCfg.PoolSize));
            return new PrepQuery(query, paramsCol);
        }

        #endregion
    }
}
