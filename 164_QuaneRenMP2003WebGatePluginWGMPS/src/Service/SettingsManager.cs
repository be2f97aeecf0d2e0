/*
 * Loads, holds and saves the plugin's settings. The constructor opens the database through
 * MPBaseMediator and loads the settings DataSet via DbDataSetSettingsController, with
 * SettingsConsumer supplying the defaults. It turns the tables into DBConnection objects, query
 * flags and markers, a receipt profile and online server parameters. Query instances, the
 * connection list, the profile and the server values are static and shared by all managers. Each
 * instance keeps its own arrays, controller and DataSet, which SaveSettings writes back. Instances
 * are reference-counted under initLock, and the database is open only while a load or a save runs.
 */
using System;

using System.Collections;
using System.Collections.Generic;

using System.Reflection;

using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Domain;
using QuaneRen.MP2003.WebGate.Settings;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service
{
    /// <summary>
    /// Performs tasks with WGMPState settings
    /// </summary>
    class SettingsManager : IDisposable
    {
        #region Fields

        /// <summary>
        /// This state is shared by every instance, and each constructor reloads connections,
        /// profile and server values. The most recently built manager therefore decides what
        /// GetConnectionIDByItsName, ReceiptProfileInfo, ServerAddress and ServerTimeout return.
        /// </summary>
        private static CashProfileInfo profileInfo = null;
        /// <summary>
        /// Cache filled by GetQueryList on first use; it is also the lock object guarding itself.
        /// </summary>
        private static List<IWGMPStateQuery> queries = new List<IWGMPStateQuery>();
        private static List<DBConnection> connections = null;

        /// <summary>
        /// Maps the two service connection names to the fixed IDs 1 and 2; it is created lazily
        /// under conListLock.
        /// </summary>
        private static Hashtable serviceConnectionList = null;
        private static object conListLock = new object();

        private static object initLock = new object();
        /// <summary>
        /// Number of live managers not yet disposed, changed only under initLock.
        /// </summary>
        private static int instanceCount = 0;
        private bool disposed = false;

        /// <summary>
        /// Per-instance snapshots taken in Iniialize; queryList holds the same shared query objects
        /// as the static cache.
        /// </summary>
        private IWGMPStateQuery[] queryList;
        private DBConnection[] connectionList;
        private string pluginID;

        private IMPDataBase dataBase;
        private DbDataSetSettingsController controller;
        private DataSet dataSet;

        private static string serverAddress;
        private static int serverTimeout;

        #endregion

        #region Constructor

        public SettingsManager(string pluginID)
        {
            this.pluginID = pluginID;

            // Loading and counting happen together under initLock, so a Dispose on another thread
            // cannot clear the query cache between them. If loading throws, the count is not
            // raised.
            lock(initLock)
            {
                Iniialize();
                instanceCount++;
            }
        }

        #endregion

        #region Properties

        public string PluginID
        {
            get { return pluginID; }
        }

        public IWGMPStateQuery[] QueryList
        {
            get { return queryList; }
        }

        public DBConnection[] ConnectionList
        {
            get { return connectionList; }
        }

        public static CashProfileInfo ReceiptProfileInfo
        {
            get { return profileInfo; }
        }

        public static string ServerAddress
        {
            get { return serverAddress; }

            set
            {
                // An empty value falls back to the default location:port, so settings without a
                // key 2 row still give a usable address.
                if(string.IsNullOrEmpty(value))
                    serverAddress = string.Format("{0}:{1}", PluginConst.DefaultOnlineLocation, PluginConst.DefaultOnlinePort);
                else serverAddress = value;
            }
        }

        public static int ServerTimeout
        {
            get { return serverTimeout; }

            set
            {
                // Zero or negative values become the default timeout. This includes the 0 that
                // Iniialize passes when key 3 is missing.
                if(value <= 0)
                    serverTimeout = PluginConst.DefaultOnlineTimeout;
                else serverTimeout = value;
            }
        }

        #endregion

        #region Methods

        public List<CashProfileInfo> GetCashProfileList()
        {
            return ReceiptProfileFactory.LoadCashProfiles();
        }

        public IWGMPStateQuery GetQueryByName(string queryName)
        {
            // Names match case-insensitively by comparing their upper-cased forms. The first match
            // wins, and an unknown name gives null.
            if(String.IsNullOrEmpty(queryName))
                throw new ArgumentNullException("QueryName");

            foreach(IWGMPStateQuery q in queryList)
                if(q.Name.ToUpper() == queryName.ToUpper())
                    return q;

            return null;
        }

        public bool IsQueryAccessible(string externalMarker, IWGMPStateQuery query)
        {
            if(String.IsNullOrEmpty(externalMarker))
                throw new WebGateServiceUnavailableException(CultureStrings.AccessIDNotSpecified);
            if(query == null)
                throw new ArgumentNullException("QueryObject");

            // Access requires the caller's marker to equal one of the query's markers, ignoring
            // case. A query with no markers is closed to every caller.
            if(query.Markers != null)
                foreach(string qm in query.Markers)
                    if(qm.ToUpper() == externalMarker.ToUpper())
                        return true;

            return false;
        }

        public void SaveSettings()
        {
            // Without a loaded controller and DataSet there is nothing to write back to.
            if(controller == null)
                return;

            if(dataSet == null)
                return;

            try
            {
                if(!dataSet.Tables.Contains(ConnectionTable.TableName))
                    throw new WebGatePluginException(CultureStrings.IncorrectSettingsSchema, pluginID);
                foreach(DBConnection con in connectionList)
                {
                    // The mobile data server connection is skipped because Iniialize rebuilds it
                    // from file settings on every load and never reads it from the table. Only
                    // connections that already have a row are updated; none are added.
                    if(con.ConnectionName.ToUpper() == PluginConst.MobileDataServerDBName.ToUpper())
                        continue;

                    DataRow row = dataSet.Tables[ConnectionTable.TableName].Rows.Find(con.ConnectionID);
                    if(row != null)
                    {
                        row[ConnectionTable.ConnectionName] = con.ConnectionName;
                        // DbType is held as the enum name, so it is parsed back to its integer
                        // value for the table.
                        row[ConnectionTable.DBType] = (int) Enum.Parse(typeof(DBType), con.DbType);
                        row[ConnectionTable.Location] = con.Location;
                        row[ConnectionTable.DBName] = con.DBName;
                        row[ConnectionTable.Login] = con.Login;
                        row[ConnectionTable.Password] = con.Password;
                        row[ConnectionTable.UsePool] = con.UsePool ? (short) 1 : (short) 0;
                    }
                }

                if(!dataSet.Tables.Contains(QueryTable.TableName))
                    throw new WebGatePluginException(CultureStrings.IncorrectSettingsSchema, pluginID);
                // The query table is cleared and fully rewritten, so rows for queries no longer
                // discovered are dropped.
                dataSet.Tables[QueryTable.TableName].Rows.Clear();
                foreach(IWGMPStateQuery q in queryList)
                {
                    DataRow row = dataSet.Tables[QueryTable.TableName].NewRow();
                    row[QueryTable.QueryID] = q.ID;
                    row[QueryTable.QueryName] = q.Name;
                    row[QueryTable.IsActive] = q.IsActive ? (short) 1 : (short) 0;
                    row[QueryTable.Description] = q.Description;
                    row[QueryTable.ConnectionID] = q.ConnectionID;
                    if(q.Markers == null)
                        row[QueryTable.Markers] = null;
                    else row[QueryTable.Markers] = String.Join(";", q.Markers);
                    dataSet.Tables[QueryTable.TableName].Rows.Add(row);
                }

                if(!dataSet.Tables.Contains(PluginParamTable.TableName))
                    throw new WebGatePluginException(CultureStrings.IncorrectSettingsSchema, pluginID);
                // Plugin parameters are looked up by key and created when missing. Key 1 holds the
                // receipt profile ID or DBNull, key 2 the server address and key 3 the timeout.
                DataRow paramRow = dataSet.Tables[PluginParamTable.TableName].Rows.Find(1);
                if(paramRow == null)
                {
                    paramRow = dataSet.Tables[PluginParamTable.TableName].NewRow();
                    paramRow[PluginParamTable.PluginParamKey] = 1;
                    dataSet.Tables[PluginParamTable.TableName].Rows.Add(paramRow);
                }
                if(ReceiptProfileInfo == null)
                    paramRow[PluginParamTable.PluginParamValue] = DBNull.Value;
                else paramRow[PluginParamTable.PluginParamValue] = ReceiptProfileInfo.ProfileID;

                paramRow = dataSet.Tables[PluginParamTable.TableName].Rows.Find(2);
                if(paramRow == null)
                {
                    paramRow = dataSet.Tables[PluginParamTable.TableName].NewRow();
                    paramRow[PluginParamTable.PluginParamKey] = 2;
                    dataSet.Tables[PluginParamTable.TableName].Rows.Add(paramRow);
                }
                paramRow[PluginParamTable.PluginParamValue] = ServerAddress;

                paramRow = dataSet.Tables[PluginParamTable.TableName].Rows.Find(3);
                if(paramRow == null)
                {
                    paramRow = dataSet.Tables[PluginParamTable.TableName].NewRow();
                    paramRow[PluginParamTable.PluginParamKey] = 3;
                    dataSet.Tables[PluginParamTable.TableName].Rows.Add(paramRow);
                }
                paramRow[PluginParamTable.PluginParamValue] = ServerTimeout;

                // The database is opened only for the save. The finally block closes it even when
                // a schema check throws.
                if(!dataBase.IsOpened())
                    dataBase.Open(null, false, false);
                controller.SaveSettings(dataSet);
            }
            finally
            {
                if(dataBase.IsOpened())
                    dataBase.Close();
            }
        }

        /// <summary>
        /// When the last live manager is disposed, disposes the shared queries and clears the cache,
        /// so the next GetQueryList call creates fresh instances.
        /// </summary>
        public void Dispose()
        {
            // The disposed flag keeps a second Dispose on the same instance from lowering the
            // count again. Example: with two managers, disposing the first drops the count to 1
            // and returns; disposing the second drops it to 0 and releases the queries.
            lock(initLock)
            {
                if(disposed)
                    return;
                disposed = true;
                if(--instanceCount > 0)
                    return;
                // The queries are shared, so they are disposed only when no manager is left.
                // Clearing the cache makes the next GetQueryList create new instances.
                foreach(IWGMPStateQuery q in queryList)
                    q.Dispose();
                lock(queries)
                    queries.Clear();
            }
        }

        public DBConnection FindConnectionByID(int connectionID)
        {
            if(connectionList == null)
                return null;
            foreach(DBConnection con in connectionList)
                if(con.ConnectionID == connectionID)
                    return con;
            return null;
        }

        public DBConnection FindConnectionByName(string connectionName)
        {
            // Returns null before a list is loaded; names are compared ignoring case.
            if(connectionList == null)
                return null;
            foreach(DBConnection con in connectionList)
                if(con.ConnectionName.ToUpper() == connectionName.ToUpper())
                    return con;
            return null;
        }

        public static void SetReceiptProfileID(int? profileID)
        {
            // A null ID clears the profile; otherwise whatever FindCashProfile returns is stored.
            profileInfo = profileID == null ? null : ReceiptProfileFactory.FindCashProfile((int) profileID);
        }

        public static int GetConnectionIDByItsName(string connectionName)
        {
            // Returns 0 before any manager has loaded connections, or when no name matches
            // ignoring case.
            if(connections == null)
                return 0;
            foreach(DBConnection con in connections)
                if(con.ConnectionName.ToUpper() == connectionName.ToUpper())
                    return con.ConnectionID;
            return 0;
        }

        public static IWGMPStateQuery[] GetQueryList()
        {
            lock(queries)
            {
                // On first use, or after the last Dispose, every type in this assembly that
                // implements IWGMPStateQuery is created through its parameterless constructor. A
                // type whose creation throws is left out. Later calls return a new array over the
                // same instances.
                if(queries.Count == 0)
                {
                    Type[] types = Assembly.GetExecutingAssembly().GetTypes();
                    string iFaceName = typeof(IWGMPStateQuery).FullName;
                    foreach(Type t in types)
                        if(t.GetInterface(iFaceName) != null)
                            try
                            {
                                IWGMPStateQuery q = (IWGMPStateQuery) Activator.CreateInstance(t);
                                queries.Add(q);
                            }
                            catch(Exception)
                            {
                            }
                }
                return queries.ToArray();
            }
        }

        public static int GetServiceConnectionID(string connectionName)
        {
            lock(conListLock)
            {
                // The table is fixed: DataServerDBName maps to 1 and MobileDataServerDBName to 2,
                // and any other name yields 0.
                if(serviceConnectionList == null)
                {
                    serviceConnectionList = new Hashtable();
                    serviceConnectionList.Add(PluginConst.DataServerDBName, 1);
                    serviceConnectionList.Add(PluginConst.MobileDataServerDBName, 2);
                }
            }
            int? cid = (int?) serviceConnectionList[connectionName];
            return cid == null ? 0 : (int) cid;
        }

        /// <summary>
        /// Returns the largest ID in the table. That is 2 once the table has been built, and 0
        /// before any GetServiceConnectionID call.
        /// </summary>
        public static int GetLastServiceConnectionID()
        {
            int result = 0;
            lock(conListLock)
            {
                if(serviceConnectionList == null)
                    return result;
                foreach(DictionaryEntry de in serviceConnectionList)
                {
                    int id = (int) de.Value;
                    if(id > result)
                        result = id;
                }
            }
            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The connection table must exist and hold at least one row, or WebGatePluginException is
        /// thrown before any state changes.
        /// </summary>
        private void Iniialize()
        {
            try
            {
                dataBase = new MPBaseMediator();
                dataBase.Open(null, false, false);

                SettingsConsumer consumer = new SettingsConsumer(pluginID);
                controller = new DbDataSetSettingsController(consumer, dataBase);
                dataSet = controller.LoadSettings();

                if(!dataSet.Tables.Contains(ConnectionTable.TableName))
                    throw new WebGatePluginException(CultureStrings.IncorrectSettingsSchema, pluginID);
                if(dataSet.Tables[ConnectionTable.TableName].Rows.Count == 0)
                    throw new WebGatePluginException(CultureStrings.DBConnectionNotFound, pluginID);

                connections = new List<DBConnection>(dataSet.Tables[ConnectionTable.TableName].Rows.Count);
                int last_cid = 0;
                for(int i = 0; i < dataSet.Tables[ConnectionTable.TableName].Rows.Count; i++)
                {
                    DataRow row = dataSet.Tables[ConnectionTable.TableName].Rows[i];
                    // Stored rows for the mobile data server are ignored; that connection is
                    // always rebuilt below from file settings.
                    if(row[ConnectionTable.ConnectionName].ToString().ToUpper() == PluginConst.MobileDataServerDBName.ToUpper())
                        continue;

                    int cid = Convert.ToInt32(row[ConnectionTable.ConnectionID]);
                    if(last_cid < cid)
                        last_cid = cid;
                    DBConnection con = new DBConnection(cid,
                        row[ConnectionTable.ConnectionName].ToString(),
                        Enum.GetName(typeof(DBType), Convert.ToInt32(row[ConnectionTable.DBType])),
                        row[ConnectionTable.Location].ToString(),
                        row[ConnectionTable.DBName].ToString(),
                        row[ConnectionTable.Login].ToString(),
                        row[ConnectionTable.Password].ToString(),
                        Convert.ToInt32(row[ConnectionTable.UsePool]) == 1);
                    connections.Add(con);
                }
                // The mobile data server gets the next ID after the highest stored one. When only
                // skipped rows were stored, it gets its fixed service ID 2 instead. Example:
                // stored IDs 1 and 3 give it ID 4.
                if(last_cid == 0)
                    last_cid = GetServiceConnectionID(PluginConst.MobileDataServerDBName);
                else last_cid++;
                // The database type name from file settings is parsed ignoring case.
                DBType type = (DBType) Enum.Parse(typeof(DBType), FileSettings.GetString(DBConst.dbType), true);
                DBConnection serviceCon = new DBConnection(last_cid, PluginConst.MobileDataServerDBName, type.ToString(),
                    FileSettings.GetString(DBConst.srvLocation, PluginConst.DefaultLocation),
                    FileSettings.GetString(DBConst.dbName, PluginConst.MobileDataServerDBName),
                    FileSettings.GetString(DBConst.login, PluginConst.DefaultLogin),
                    FileSettings.GetString(DBConst.psw, string.Empty), true);
                connections.Add(serviceCon);

                connectionList = connections.ToArray();

                // Queries are fetched only after the static connection list is filled, because a
                // query constructor such as ArticleInfoQuery's looks up its connection ID there.
                // Queries already cached keep the IDs they got when first created.
                queryList = GetQueryList();
                if(dataSet.Tables.Contains(QueryTable.TableName))
                {
                    char[] slashes = new char[] { ';' };
                    foreach(IWGMPStateQuery q in queryList)
                    {
                        // Queries are matched to stored rows by ID. A query without a row keeps
                        // its current IsActive and Markers, and an empty or DBNull markers value
                        // clears them.
                        DataRow row = dataSet.Tables[QueryTable.TableName].Rows.Find(q.ID);
                        if(row != null)
                        {
                            q.IsActive = (Convert.ToInt32(row[QueryTable.IsActive]) == 1);
                            if(row[QueryTable.Markers] == DBNull.Value || row[QueryTable.Markers].ToString() == string.Empty)
                                q.Markers = null;
                            else q.Markers = row[QueryTable.Markers].ToString().Split(slashes);
                        }
                    }
                }

                // Null, empty and 0 stand whenever the parameter table or a key row is missing.
                // The property setters below turn the empty address and the 0 timeout into plugin
                // defaults.
                int? ProfileID = null;
                string serverAddress = string.Empty;
                int serverTimeout = 0;
                if(dataSet.Tables.Contains(PluginParamTable.TableName))
                {
                    DataRow paramRow = dataSet.Tables[PluginParamTable.TableName].Rows.Find(1);
                    if(paramRow != null)
                    {
                        object val = paramRow[PluginParamTable.PluginParamValue];
                        if(val != null && val != DBNull.Value)
                            ProfileID = Convert.ToInt32(val);
                    }
                    paramRow = dataSet.Tables[PluginParamTable.TableName].Rows.Find(2);
                    if(paramRow != null)
                        serverAddress = paramRow[PluginParamTable.PluginParamValue].ToString();
                    paramRow = dataSet.Tables[PluginParamTable.TableName].Rows.Find(3);
                    if(paramRow != null)
                        serverTimeout = Convert.ToInt32(paramRow[PluginParamTable.PluginParamValue]);
                }
                ServerAddress = serverAddress;
                ServerTimeout = serverTimeout;

                SetReceiptProfileID(ProfileID);
            }
            finally
            {
                // The database opened at the start is closed even when loading fails; the
                // constructor then rethrows and no instance is counted.
                if(dataBase != null)
                    if(dataBase.IsOpened())
                        dataBase.Close();
            }
        }

        #endregion
    }
}
