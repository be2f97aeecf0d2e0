/*
 * Serializable DeviceException subtype for FTP client errors, with four constructors that each
 * pass their arguments straight to the base.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.Devices;

namespace QuaneRen.Devices.IO
{
	[Serializable]
	public class FtpClientException :DeviceException
	{
		#region Constructors
		public FtpClientException (SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
		public FtpClientException () : base() { }
		public FtpClientException (string message) : base(message) { }
		public FtpClientException (string message, Exception innerException) : base(message, innerException) { }
		#endregion
	}
}
