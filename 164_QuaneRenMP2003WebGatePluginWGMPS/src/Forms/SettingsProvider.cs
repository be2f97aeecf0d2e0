using System;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate;

using QuaneRen.MP2003.WebGate.Plugin.WGMPState;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Forms
{
	/// <summary>
	/// Provider settings plugin
	/// </summary>
	internal class SettingsProvider : IWebGatePluginSettingsProvider
	{
		private string pluginID;

		public SettingsProvider(string pluginID)
		{
			this.pluginID = pluginID;
		}

		#region IWebGatePluginSettingsProvider Members

		public string PluginID
		{
			get { return pluginID; }
		}

		/// <summary>
		/// Shows the dialog modally and saves only on OK when not read-only; anything else leaves
		/// stored settings unchanged. Returns Abort if construction or the dialog throws.
		/// </summary>
		public DialogResult ShowSettingsDialog(bool isReadonly)
		{
			SettingsManager settings = null;
			DialogResult result = DialogResult.Abort;
			try
			{
				settings = new SettingsManager(PluginID);
				SettingsForm form = new SettingsForm(settings);
				result = form.ShowDialog();
        if (result == DialogResult.OK && !isReadonly)
        {
          settings.SaveSettings();
        }
			}
			catch (Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, QuaneRen.Globals.Log.MessageType.Error);
				QuaneRen.Globals.Forms.MPMessage.ShowError(ex.Message);
			}
			finally
			{
				// Runs on every path, including a failed save, so the manager is always released
				// after the dialog closes.
				if (settings != null) settings.Dispose();
			}
			return result;
		}

		#endregion
	}
}
