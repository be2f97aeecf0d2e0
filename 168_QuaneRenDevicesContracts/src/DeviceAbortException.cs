/*
 * Exception for a device operation that was aborted; every constructor just forwards to
 * DeviceException, so code catching DeviceException also catches this one. The protected
 * constructor lets the runtime deserialize it.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Операция устройства прервана (пользователем или устройством).
	/// </summary>
	[Serializable]
	public class DeviceAbortException : DeviceException
	{
		public DeviceAbortException() : base() {}
		public DeviceAbortException(string message) : base(message) {}
		public DeviceAbortException(string message, Exception innerException) : base(message, innerException) {}
		protected DeviceAbortException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
	}
}
