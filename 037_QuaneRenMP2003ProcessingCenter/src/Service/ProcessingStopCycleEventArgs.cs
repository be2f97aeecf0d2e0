/*
 * Event data for the end of a cycle; it carries only a service type fixed at construction.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	public class ProcessingStopCycleEventArgs : EventArgs
	{
		private ProcessingServiceTypes serviceType;
		
		public ProcessingStopCycleEventArgs(ProcessingServiceTypes serviceType)
		{
			this.serviceType = serviceType;
		}

		public ProcessingServiceTypes ServiceType
		{
			get { return this.serviceType; }
		}
	}
}
