using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Service;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Plugins
{
    /// <summary>
    /// Writes to the server's log which plug-ins were found, with their state and the ranges of
    /// their event codes.
    /// </summary>
    internal static class LogProvider
    {
        internal static void InitializePluginsLog(List<Plugin> plugins)
        {
            foreach (Plugin plugin in plugins)
            {
                string bounds = "";
                foreach (ErrorBounds b in plugin.ErrorBounds)
                    bounds += string.Format(" [{0}-{1}]", b.LowBound, b.HiBound);
                Log.Write(string.Format("Plugin {0} ({1}): {2}{3}", plugin.PluginId, plugin.PluginName,
                    plugin.IsActive ? "active" : "inactive", bounds), Log.MessageType.System,
                    MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));
            }
        }
    }
}
