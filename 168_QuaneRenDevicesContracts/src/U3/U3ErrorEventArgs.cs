/*
 * Event data wrapping the exception raised on a U3 channel; it is stored as given and only read
 * afterwards.
 */
using System;

namespace QuaneRen.Devices.U3
{
	/// <summary>
	/// Ошибка канала U3.
	/// </summary>
	public class U3ErrorEventArgs : EventArgs
	{
		private readonly Exception exception;

		public U3ErrorEventArgs(Exception exception)
		{
			this.exception = exception;
		}

		public Exception Exception
		{
			get { return exception; }
		}
	}
}
