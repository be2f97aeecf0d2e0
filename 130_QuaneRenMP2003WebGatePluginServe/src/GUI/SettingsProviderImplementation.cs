/*
 * Connects the settings GUI to the ServicesLauncher singleton. Loading refreshes the launcher's
 * settings and returns a clone of them, while saving hands the edited object back to the launcher.
 */
using System.Threading;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.Launcher;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.GUI
{
    /// <summary>
    /// Responds for control with settings of the Monitor Plugin.
    /// </summary>
    internal class SettingsProviderImplementation : SettingsProvider
    {
        /// <summary>
        /// Returns BasicSettings of the Plugin.
        /// </summary>
        /// <returns>BasicSettings of the Plugin.</returns>
        protected override BasicSettings LoadSettings()
        {
            ServicesLauncher.Instance.LoadSettings();
            // LoadSettings must run first so the clone reflects freshly loaded values; the caller
            // gets a clone rather than the launcher's own Settings instance.
            return (BasicSettings)ServicesLauncher.Instance.Settings.Clone();
        }

        /// <summary>
        /// Saves BasicSettings of the Plugin.
        /// </summary>
        protected override void SaveSettings(BasicSettings settings)
        {
            ServicesLauncher.Instance.SaveSettings(settings);
        }

        /// <summary>
        /// Returns array of settings controls for using in GUI.
        /// </summary>
        protected override IBasisSettingsControl[] GetControls()
        {
            // A new set of the three controls is created on every call.
            return new IBasisSettingsControl[] { new DbSettingsControl(), new PoolSettingsControl(), new AuthenticationSettingsControl() };
        }
    }
}
