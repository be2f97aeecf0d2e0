using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment
{
	/// <summary>
	/// Allows to communicate with service
	/// </summary>
	public interface IPluginManager
	{
		/// <summary>
		/// Creates plugin instance for service
		/// </summary>
		/// <param name="systemType">Shows service type</param>
		/// <returns>Instance of service plugin</returns>
		IServicePlugin CreatePluginInstance(SystemType systemType);
	}
}
