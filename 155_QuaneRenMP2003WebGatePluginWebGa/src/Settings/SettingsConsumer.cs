/*
 * Tells the shared settings framework which plugin the stored settings belong to, which settings
 * version this code expects, and what the default settings are. The defaults are a freshly built
 * MPCashDeskPluginSettings turned into a DataSet by SettingsMapper, so they match the format
 * SettingsLoader saves.
 */
using System;
using System.Data;
using QuaneRen.MP2003.WebGate.Settings;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings
{
    internal class SettingsConsumer : ISettingsConsumer<DataSet>
    {
        #region Public ctor

        public SettingsConsumer()
        {
            pluginID = GlobalConstants.PluginGUID;

            // Field initializers run before the constructor body, so major and minor are already 1
            // and 0 here, giving version 1.0.
            version = new System.Version(major, minor);
        }

        #endregion

        #region ISettingsConsumer<DataSet> Members

        public Version Version
        {
            get { return version; }
        }

        public string PluginId
        {
            get { return pluginID; }
        }

        public bool Convert(Version currentVersion, out DataSet settingsDataSet)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// A new DataSet is built on every read, so callers can change it without affecting later
        /// reads.
        /// </summary>
        public DataSet DefaultSettings
        {
            get
            {
                MPCashDeskPluginSettings pluginSettings = new MPCashDeskPluginSettings();
                return mapper.CreateSettingsDataSet(pluginSettings);
            }
        }

        #endregion

        #region private fields
        private string pluginID;
        private Version version;

        // Всегда текущие значения.
        private int major = 1;
        private int minor = 0;


        private SettingsMapper mapper = new SettingsMapper();
        #endregion
    }
}
