using System.Windows.Forms;

namespace QuaneRen.MP2003.MobileDataServer.Service
{
	/// <summary>
	/// The settings dialog of a module.
	/// </summary>
	public interface IServiceSettingsProvider
	{
		/// <summary>Shows the dialog; OK means the settings were saved</summary>
		DialogResult ShowSettingsDialog(bool isReadonly);
	}
}
