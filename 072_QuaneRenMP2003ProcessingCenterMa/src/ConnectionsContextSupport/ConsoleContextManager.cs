using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ConnectionsContextSupport
{
	/// <summary>
	/// Builds the contexts of plug-ins on the main form: actions in the service menu and the
	/// plug-in tool bar, divisions as tabs, channels in the bottom status panel.
	/// </summary>
	internal class ConsoleContextManager : ContextManager
	{
		protected override ConnectionContext CreateConnectionContext(
			ConnectionInformation connectionInformation,
			IServicePlugin plugin,
			IEnumerable<GUIAction> intialActions)
		{
			MainForm mainForm = (MainForm)ServicesHelper.MainFormController.TopControl;

			return new ConsoleConnectionContext(connectionInformation, plugin,
				GUIAction.ImageSize.SmallImage,
				mainForm.ServiceMenuItem,
				mainForm.PluginToolStrip,
				intialActions,
				mainForm.StatusPanel);
		}

		/// <summary>
		/// Context whose divisions go to the main form's division controller.
		/// </summary>
		private class ConsoleConnectionContext : ConnectionContext
		{
			public ConsoleConnectionContext(ConnectionInformation connectionInformation,
				IServicePlugin plugin,
				GUIAction.ImageSize imageSize,
				System.Windows.Forms.ToolStripMenuItem menuItem,
				System.Windows.Forms.ToolStrip toolStripPanel,
				IEnumerable<GUIAction> intialActions,
				System.Windows.Forms.Control statusControl)
				: base(connectionInformation, plugin, imageSize, menuItem, toolStripPanel, intialActions, statusControl)
			{
			}

			protected override DivisionController GetDivisionController()
			{
				return ServicesHelper.MainFormController.DivisionController;
			}
		}
	}
}
