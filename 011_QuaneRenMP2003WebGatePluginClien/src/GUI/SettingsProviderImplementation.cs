/*
 * Supplies the plugin's settings dialog with its data and pages. Settings are loaded and saved
 * through the ServicesLauncher singleton, and GetControls lists the pages in the order database,
 * profile, authentication, pool.
 */
using System.Collections.Generic;

using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.GUI
{
	internal sealed class SettingsProviderImplementation: WebPartCore.GUI.SettingsProvider
	{
		protected override QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport.BasicSettings LoadSettings()
		{
			// Reloads the launcher's settings first, then hands out the result of Clone rather
			// than the launcher's own Settings object, so the pages bind to that result and not to
			// the launcher's instance.
			ServicesLauncher.Instance.LoadSettings();
			return (WebPartCore.SettingsSupport.BasicSettings)ServicesLauncher.Instance.Settings.Clone();
		}

		protected override void SaveSettings(WebPartCore.SettingsSupport.BasicSettings settings)
		{
			ServicesLauncher.Instance.SaveSettings(settings);
		}

		protected override WebGate.Plugin.WebPartCore.GUI.IBasisSettingsControl[] GetControls()
		{
			List<WebPartCore.GUI.IBasisSettingsControl> controls = new List<WebGate.Plugin.WebPartCore.GUI.IBasisSettingsControl>();
			controls.Add(new DbSettingsControl());
			controls.Add(new ProfileSettingsControl());
			controls.Add(new WebPartCore.GUI.AuthenticationSettingsControl());
			controls.Add(new WebPartCore.GUI.PoolSettingsControl());

			return controls.ToArray();
		}
	}
      
}
