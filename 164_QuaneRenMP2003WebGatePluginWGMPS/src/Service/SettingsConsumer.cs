/*
 * Supplies the plugin's ID, settings version 1.0 and a default settings DataSet to the database
 * settings controller. The defaults hold a connection row for the data server and one active query
 * row per query found by SettingsManager.GetQueryList. They also hold three plugin parameters
 * keyed 1 to 3, which SettingsManager reads as the receipt profile ID, the online server address
 * and the timeout. Converting settings from another version is refused.
 */
using System;

using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Settings;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service
{
    /// <summary>
    /// Settings consumer for database settings controller
    /// </summary>
    class SettingsConsumer : ISettingsConsumer<DataSet>
    {
        #region Fields

        private string pluginID;
        private Version version;

        private MPStateDataSet settingsDataset;

        /// <summary>
        /// Together these give settings version 1.0: major 1, minor 0.
        /// </summary>
        private int minor = 0;
        private int major = 1;

        #endregion

        #region Constructor

        public SettingsConsumer(string pluginID)
        {
            this.pluginID = pluginID;
            version = new Version(major, minor);
        }

        #endregion

        #region ISettingsConsumer implementation

        public Version Version
        {
            get { return version; }
        }

        public string PluginId
        {
            get { return pluginID; }
        }

        public DataSet DefaultSettings
        {
            get
            {
                // The defaults are built once and cached. If any step throws, the half-filled
                // DataSet is dropped and the error rethrown, so the next access rebuilds it from
                // scratch instead of returning a partial one.
                if(settingsDataset == null)
                    try
                    {
                        settingsDataset = new MPStateDataSet();
                        AddServiceConnectionRow(PluginConst.DataServerDBName, settingsDataset.CONNECTION);

                        IWGMPStateQuery[] queries = SettingsManager.GetQueryList();
                        foreach(IWGMPStateQuery q in queries)
                        {
                            MPStateDataSet.QUERYRow row = settingsDataset.QUERY.NewQUERYRow();

                            row.QUERYID = q.ID;
                            row.QUERYNAME = q.Name;
                            row.DESCRIPTION = q.Description;
                            row.ISACTIVE = 1;
                            // Every discovered query starts active with connection ID 0.
                            row.CONNECTIONID = 0;

                            settingsDataset.QUERY.AddQUERYRow(row);
                        }

                        MPStateDataSet.PLUGINPARAMRow pr = settingsDataset.PLUGINPARAM.NewPLUGINPARAMRow();
                        // Key 1 is the receipt profile ID; null means no profile is selected.
                        pr.PLUGINPARAMKEY = 1;
                        pr.PLUGINPARAMVALUE = null;
                        settingsDataset.PLUGINPARAM.AddPLUGINPARAMRow(pr);
                        pr = settingsDataset.PLUGINPARAM.NewPLUGINPARAMRow();
                        pr.PLUGINPARAMKEY = 2;
                        // Key 2 is the online server address in location:port form; key 3 below is
                        // the timeout.
                        pr.PLUGINPARAMVALUE = string.Format("{0}:{1}", PluginConst.DefaultOnlineLocation, PluginConst.DefaultOnlinePort);
                        settingsDataset.PLUGINPARAM.AddPLUGINPARAMRow(pr);
                        pr = settingsDataset.PLUGINPARAM.NewPLUGINPARAMRow();
                        pr.PLUGINPARAMKEY = 3;
                        pr.PLUGINPARAMVALUE = PluginConst.DefaultOnlineTimeout;
                        settingsDataset.PLUGINPARAM.AddPLUGINPARAMRow(pr);
                    }
                    catch
                    {
                        settingsDataset = null;
                        throw;
                    }
                return settingsDataset;
            }
        }

        /// <summary>
        /// Reports that settings of any other version cannot be converted, handing back no DataSet.
        /// </summary>
        public bool Convert(Version currentVersion, out DataSet settingsDataSet)
        {
            // Converting is not supported
            settingsDataSet = null;
            return false;
        }

        #endregion

        #region Private methods

        private void AddServiceConnectionRow(string connectionName, MPStateDataSet.CONNECTIONDataTable table)
        {
            // GetServiceConnectionID returns 0 for names it does not know, so an unknown name adds
            // nothing. A name whose ID is already in the table is not added twice. For
            // DataServerDBName the ID is 1.
            int cid = SettingsManager.GetServiceConnectionID(connectionName);
            if(cid == 0)
                return;

            if(table.FindByCONNECTIONID(cid) != null)
                return;

            MPStateDataSet.CONNECTIONRow row = table.NewCONNECTIONRow();
            row.CONNECTIONID = cid;
            row.CONNECTIONNAME = connectionName;
            row.DBTYPE = 1;
            row.LOCATION = PluginConst.DefaultLocation;
            row.DBNAME = connectionName;
            row.LOGIN = PluginConst.DefaultLogin;
            // The password starts empty; the location and login come from plugin defaults.
            row.PASSWORD = string.Empty;
            row.USEPOOL = 1;
            table.AddCONNECTIONRow(row);
        }

        #endregion
    }
}
