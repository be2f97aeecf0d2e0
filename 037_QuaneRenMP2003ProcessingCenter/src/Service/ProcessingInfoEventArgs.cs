/*
 * Event data that pairs a message with a processing service type; both values are fixed at
 * construction.
 */
using System;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	public class ProcessingInfoEventArgs : EventArgs
	{
		private ProcessingServiceTypes serviceType;
		private string msg;
		
		public ProcessingInfoEventArgs(ProcessingServiceTypes serviceType, string msg)
		{
			this.serviceType = serviceType;
			this.msg = msg;
		}

		public ProcessingServiceTypes ServiceType
		{
			get { return this.serviceType; }
		}

		public string Message
		{
			get { return this.msg; }
		}
	}
}
