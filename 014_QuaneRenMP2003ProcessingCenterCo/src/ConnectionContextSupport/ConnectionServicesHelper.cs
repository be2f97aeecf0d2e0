/*
 * Gives connection code one process-wide access point to the context manager, remote service
 * controller and plugin manager. Instance stays null until Initialize is called, and each call
 * replaces the previous instance.
 */
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	public abstract class ConnectionServicesHelper
	{
		private		static	ConnectionServicesHelper instance;

		public		static	ConnectionServicesHelper			Instance
		{
								get { return instance;			}
		}
		public		static	void								Initialize(ConnectionServicesHelper instance)
		{
			ConnectionServicesHelper.instance = instance; 
		}

		public abstract		ContextManager						ContextManager			{ get; }
		public abstract		RemoteServiceController				RemoteServiceController	{ get; }
		public abstract		IPluginManager						ServicePluginController	{ get; }
	}
}
