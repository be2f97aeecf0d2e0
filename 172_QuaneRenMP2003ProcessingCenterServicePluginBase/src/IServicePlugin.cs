using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.ActionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase
{
	/// <summary>
	/// Console plug-in of one kind of service. The console creates it by the plug-in assembly's
	/// <see cref="PluginAssemblyAttribute"/>, gives it the shell interface, shows its actions,
	/// divisions and status channels, and then connects it to the remote service.
	/// </summary>
	public interface IServicePlugin
	{
		/// <summary>
		/// Gives the plug-in the console's shell interface. Called once, before any other call.
		/// </summary>
		void SetShellInterface(IShellInterface shellInterface);

		/// <summary>
		/// Actions shown in the console menu and tool bar.
		/// </summary>
		ActionCollection GetActions();

		/// <summary>
		/// Divisions shown as tabs of the console.
		/// </summary>
		DivisionCollection GetDivisions();

		/// <summary>
		/// Event channels shown in the status panel.
		/// </summary>
		ServiceEventChannelCollection GetEventChannels();

		/// <summary>
		/// State channels shown in the status panel.
		/// </summary>
		ServiceStateChannelCollection GetStateShannels();

		/// <summary>
		/// Kind of service the plug-in serves.
		/// </summary>
		SystemType SystemType
		{
			get;
		}

		/// <summary>
		/// Connects the plug-in to the remote service.
		/// </summary>
		/// <returns><b>true</b> if the service answers, otherwise <b>false</b>.</returns>
		bool ConnectToRemoteService(IRemoteServiceBase remoteService);

		/// <summary>
		/// Disconnects the plug-in from the remote service.
		/// </summary>
		void Disconnect();
	}
}
