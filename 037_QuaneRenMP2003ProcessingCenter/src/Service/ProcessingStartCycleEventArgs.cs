/*
 * Event data for the start of a cycle: a service type fixed at construction, plus a Cancel flag
 * that starts false and that handlers can set for the raiser to read.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	public class ProcessingStartCycleEventArgs : EventArgs
	{
		private ProcessingServiceTypes serviceType;
		private bool cancel;

		public ProcessingStartCycleEventArgs(ProcessingServiceTypes serviceType)
		{
			this.serviceType = serviceType;
		}

		public ProcessingServiceTypes ServiceType
		{
			get { return this.serviceType; }
		}

		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}
}
