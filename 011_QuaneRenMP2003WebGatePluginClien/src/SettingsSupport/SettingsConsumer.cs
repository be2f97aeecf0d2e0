/*
 * Tells the settings controller which settings version and plugin id it serves, and supplies fresh
 * default settings for it.
 */
using System;
using QuaneRen.MP2003.WebGate.Settings;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport
{
    /// <summary>
    /// конструирует данные настроек плагина в нужной версии. 
    /// Эту версию будет поддерживать контроллер настроек плагина 
    /// </summary>
    internal sealed class SettingsConsumer : ISettingsConsumer<ClientFormsPluginSettings>
    {
        public SettingsConsumer()
        {
        }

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
                return GlobalConstants.PluginGuid;
            }
        }

        public bool Convert(Version currentVersion, out ClientFormsPluginSettings settingsDataSet)
        {
            // No conversion is done for any version: the out value is null and false is returned.
            settingsDataSet = null;
            return false;
        }

        public ClientFormsPluginSettings DefaultSettings
        {
            // Returns a new instance on every read, so changing one copy leaves later defaults
            // untouched.
            get { return new ClientFormsPluginSettings(); }
        }
    }
}
