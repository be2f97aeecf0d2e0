/*
 * Base exception for device and driver errors; every constructor forwards to Exception, and the
 * protected one lets the runtime deserialize instances.
 */
using System;
using System.Runtime.Serialization;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Ошибка устройства или его драйвера.
	/// </summary>
	[Serializable]
	public class DeviceException : Exception
	{
		public DeviceException() : base() {}
		public DeviceException(string message) : base(message) {}
		public DeviceException(string message, Exception innerException) : base(message, innerException) {}
		protected DeviceException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
	}
}
