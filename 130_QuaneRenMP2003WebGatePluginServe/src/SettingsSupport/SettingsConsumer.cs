using System;

using QuaneRen.MP2003.WebGate.Settings;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorConstants;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.SettingsSupport
{
	internal class SettingsConsumer : ISettingsConsumer<MonitorSettings>
	{
        public SettingsConsumer()
		{
		}

        #region ISettingsConsumer Members

        public Version Version
        {
            get
            {
                return new Version(1, 0, 0, 0);
            }
        }

        public string PluginId
        {
            get
            {
                return GlobalConstants.pluginGUID;
            }
        }

        public bool Convert(
                             Version currentVersion,
                             out MonitorSettings settingsDataSet
                           )
        {
            // No conversion from other versions exists: the output is null and false is returned
            // for any version passed in.
            settingsDataSet = null;

            return false;
        }

        public MonitorSettings DefaultSettings
        {
            get
            {
                return new MonitorSettings();
            }
        }

        #endregion
    }
}
