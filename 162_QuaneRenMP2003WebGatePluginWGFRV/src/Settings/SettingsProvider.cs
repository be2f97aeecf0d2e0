using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.WebGate;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer.Settings
{
	class SettingsProvider : IWebGatePluginSettingsProvider
	{
		private string pluginID;

		public SettingsProvider(string pluginID)
		{
			this.pluginID = pluginID;
		}

		public string PluginID
		{
			get { return this.pluginID; }
		}

		public DialogResult ShowSettingsDialog(bool isReadonly)
		{
			// Abort is returned when building the manager or the form throws.
			DialogResult dr = DialogResult.Abort;
			try
			{
				SettingsManager settingsManager = new SettingsManager(this.PluginID);

				SettingsForm sf = new SettingsForm(settingsManager);
				dr = sf.ShowDialog();

				// Settings are written only when the dialog is confirmed and not read-only; a failed
				// save is logged and shown but still returns OK.
				if (dr == DialogResult.OK && !isReadonly)
				{
					settingsManager.SaveSettings();
				}
			}
			catch (System.Exception ex)
			{
				Log.Write(ex);
				MPMessage.ShowError(ex.Message);
			}

			return dr;
		}
	}
}
