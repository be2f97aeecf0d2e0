/*
 * Plugin states with explicit numbers 0 to 2.
 */
namespace QuaneRen.MP2003.MobileDataServer.Settings.Plugins
{
    public enum PluginState
    {
        Started = 0,
        Stoped = 1,
        ErrorStoped = 2
    }
}
