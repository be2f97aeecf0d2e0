/*
 * Event data that hands a ServiceState to state-change handlers. The constructor throws
 * ArgumentNullException on null, so ServiceState is never null and stays fixed for the object's
 * life.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.StateSupport
{
	/// <summary>
	/// Data of <see cref="IServiceStateChannel.StateChanged"/>
	/// </summary>
	public class ServiceStateEventArgs : EventArgs
	{
		private ServiceState serviceState;

		public ServiceStateEventArgs(ServiceState serviceState)
		{
			if (serviceState == null)
			{
				throw new ArgumentNullException("serviceState");
			}

			this.serviceState = serviceState;
		}

		public ServiceState ServiceState
		{
			get { return serviceState; }
		}
	}
}
