/*
 * Carries a service event and the server state it refers to to ServiceMonitor.StateChanged
 * subscribers. The constructor rejects null for either argument, so both properties are never
 * null.
 */
using System;
using QuaneRen.MP2003.PrintServer.PrintServerPlugin;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport;
using QuaneRen.MP2003.PrintServer.RemoteAccess;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.ServerInteract
{
	internal class ServiceMonitorEventArgs
		: EventArgs
	{
		private ServiceEvent monitorEvent;
		private ServerState serverState;

		public ServiceMonitorEventArgs(ServiceEvent monitorEvent, ServerState serverState)
		{
			if (monitorEvent == null)
			{
				throw new ArgumentNullException("monitorEvent");
			}
			if (serverState == null)
			{
				throw new ArgumentNullException("serverState");
			}

			this.monitorEvent = monitorEvent;
			this.serverState = serverState;
		}

		public ServiceEvent MonitorEvent
		{
            get { return monitorEvent; }
		}

		public ServerState ServerState
		{
			get { return serverState; }
		}

	}
}
