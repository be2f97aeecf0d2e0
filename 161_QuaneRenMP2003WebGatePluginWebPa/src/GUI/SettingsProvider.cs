/*
 * Base for plugin settings dialogs: a subclass supplies loading, saving and the page controls, and
 * ShowSettingsDialog loads the settings, lets the user edit them in SettingsEditForm, then saves
 * them. A load or save failure is shown in a message box and reported as Cancel.
 */
using System;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI
{
	public abstract class SettingsProvider : IWebGatePluginSettingsProvider
	{
		#region Constructors
		public SettingsProvider()
		{
		}
		#endregion

		#region Public Members
		public DialogResult ShowSettingsDialog(bool isReadonly)
		{
			BasicSettings settings;

			try
			{
				settings = LoadSettings();
			}
			catch (Exception exc)
			{
				(new MessageBoxExForm()).Show(GUIStrings.Attention, GUIStrings.UnableToLaodSettings, exc, MessageBoxIcon.Error);
				return DialogResult.Cancel;
			}

			SettingsEditForm dialog = new SettingsEditForm(isReadonly, settings, GetControls());
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				if (isReadonly)
				{
					// Read-only sessions never save, even when the dialog closes with OK.
					return DialogResult.Cancel;
				}
				try
				{
					// This is the loaded settings object, after the pages edited it in place.
					SaveSettings(dialog.Settings);
				}
				catch (Exception exc)
				{
					(new MessageBoxExForm()).Show(GUIStrings.Attention, GUIStrings.UnableToSaveSettings, exc, MessageBoxIcon.Error);
					return DialogResult.Cancel;
				}
				return DialogResult.OK;
			}
			return DialogResult.Cancel;
		}
		#endregion

		#region Protected Memebrs
		protected abstract BasicSettings LoadSettings();

		protected abstract void SaveSettings(BasicSettings settings);

		protected abstract IBasisSettingsControl[] GetControls();
		#endregion
	}
}
