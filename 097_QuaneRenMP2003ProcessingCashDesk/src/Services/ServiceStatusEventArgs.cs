/*
 * Read-only event data carrying one status message, raised by DataSyncService when it starts.
 */
using System;
namespace QuaneRen.MP2003.ProcessingCashDesk.Services
{
	public class ServiceStatusEventArgs : EventArgs
	{
		private string message = null;

		public ServiceStatusEventArgs(string message)
		{
			this.message = message;
		}

		public string Message
		{
			get
			{
				return message;
			}
		}
	}
}
