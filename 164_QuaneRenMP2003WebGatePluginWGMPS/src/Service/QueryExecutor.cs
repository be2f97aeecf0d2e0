/*
 * Runs a configured query by name and returns its result as UTF-8 XML bytes, using one instance
 * shared by the process. Perform checks the name and marker and finds the query through
 * SettingsManager. It initializes the query once, checks that it is active and that the marker may
 * use it, then finds its connection. The query runs either on its own new DataProvider or on the
 * shared one under connectionLock, with a connect and disconnect around each run. Release disposes
 * the shared instance and clears it, so the next GetInstance builds a fresh one.
 */
using System;
using System.Data;
using System.Text;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Domain;
using System.Collections.Specialized;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Query;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service
{
    internal class QueryExecutor : IDisposable
    {
        #region Constructors
        private QueryExecutor(string pluginID)
        {
            settingsManager = new SettingsManager(pluginID);
            dataProvider = new DataProvider();
        }

        /// <summary>
        /// Double-checked locking, so only one instance is built even under concurrent calls.
        /// pluginID is used only on that first build; later calls get the existing instance
        /// whatever ID they pass.
        /// </summary>
        public static QueryExecutor GetInstance(string pluginID)
        {
            if (instance == null)
            {
                lock(instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new QueryExecutor(pluginID);
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Disposes the instance even if other callers still hold a reference to it.
        /// </summary>
        public static void Release()
        {
            lock (instanceLock)
            {
                if(instance != null)
                    instance.Dispose();

                instance = null;
            }
        }
        #endregion

        #region Methods
        public byte[] Perform(string queryName, string marker, NameValueCollection queryParams, byte[] body)
        {
            if (String.IsNullOrEmpty(queryName))
                throw new ArgumentNullException("QueryName");

            if (string.IsNullOrEmpty(marker))
                throw new WebGateServiceUnavailableException(CultureStrings.AccessIDNotSpecified);


            IWGMPStateQuery query = settingsManager.GetQueryByName(queryName);

            if (query == null)
                throw new WebGateBadRequestException(string.Format(CultureStrings.QueryNotFound, queryName));

            // Locking on the query object makes concurrent requests for the same query initialize
            // it only once.
            lock (query)
            {
                if (!query.IsInitialized)
                    query.Iniialize();
            }

            if (!query.IsActive)
                throw new WebGateServiceUnavailableException(CultureStrings.QueryNotActivated);

            if (!settingsManager.IsQueryAccessible(marker, query))
                throw new WebGateServiceUnavailableException(string.Format(CultureStrings.InvalidAccessID, marker));

            DBConnection connection = settingsManager.FindConnectionByID(query.ConnectionID);
            if(connection == null)
                throw new ArgumentNullException("DBConnection");

            DataSet resultDataSet = null;
            // The exclusive path gives the call its own provider, so it never waits on
            // connectionLock or shares state with other requests.
            if (query.IsNeedExclusiveConnection(queryParams))
            {
                DataProvider exclusiveDataProvider = new DataProvider();
                try
                {
                    exclusiveDataProvider.Connect(connection.GetParams(), connection.UsePool, false);
                    resultDataSet = query.ExecuteQuery(queryParams, exclusiveDataProvider, body);
                }
                finally
                {
                    exclusiveDataProvider.Disconnect();
                }
            }
            else
            {
                // All non-exclusive queries share one provider, so they run one at a time across
                // threads.
                lock (connectionLock)
                {
                    try
                    {
                        dataProvider.Connect(connection.GetParams(), connection.UsePool, false);
                        resultDataSet = query.ExecuteQuery(queryParams, dataProvider, body);
                    }
                    finally
                    {
                        // Checks IsConnected because Connect may have thrown before a connection
                        // was opened.
                        if (dataProvider.IsConnected)
                            dataProvider.Disconnect();
                    }
                }
            }

            string serializedDataSet = GetSerializedDataset(resultDataSet);
            return Encoding.UTF8.GetBytes(serializedDataSet);
        }

        public void Dispose()
        {
            if(settingsManager != null)
                settingsManager.Dispose();
        }
        #region Private
        private string GetSerializedDataset(DataSet sourceDataset)
        {
            if(sourceDataset == null)
                throw new ArgumentNullException("SourceDataset");

            // Unnamed tables get an index-based name so every table has a name in the XML. For
            // example, an unnamed table at index 1 becomes "ResultTable1". Named tables keep their
            // names.
            for (int i = 0; i < sourceDataset.Tables.Count; i++)
            {
                if (sourceDataset.Tables[i].TableName == String.Empty)
                    sourceDataset.Tables[i].TableName = PluginConst.DefaultTableName + i.ToString();
            }
            XMLPluginDocument xmlPluginDocument = new XMLPluginDocument();

            xmlPluginDocument.Open(true);
            xmlPluginDocument.OpenSection(PluginConst.SectionName);

            xmlPluginDocument.Write(sourceDataset);

            xmlPluginDocument.CloseSection();
            xmlPluginDocument.Close();

            return xmlPluginDocument.XMLDocument;
        }

        
        #endregion Private
        #endregion

        #region Fields
        private static QueryExecutor instance;
        private SettingsManager settingsManager;
        private DataProvider dataProvider;
        private object connectionLock = new object();
        private static object instanceLock = new object();
        #endregion
    }
}
