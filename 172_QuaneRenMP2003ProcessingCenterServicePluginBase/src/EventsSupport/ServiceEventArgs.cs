/*
 * Event data that carries one received ServiceEvent, which must not be null.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.EventsSupport
{
	/// <summary>
	/// Data of <see cref="IServiceEventChannel.EventReceived"/>
	/// </summary>
	public class ServiceEventArgs : EventArgs
	{
		private ServiceEvent serviceEvent;

		public ServiceEventArgs(ServiceEvent serviceEvent)
		{
			// Rejecting null here means ServiceEvent never returns null to handlers.
			if (serviceEvent == null)
			{
				throw new ArgumentNullException("serviceEvent");
			}

			this.serviceEvent = serviceEvent;
		}

		/// <summary>
		/// Received event
		/// </summary>
		public ServiceEvent ServiceEvent
		{
			get { return serviceEvent; }
		}
	}
}
