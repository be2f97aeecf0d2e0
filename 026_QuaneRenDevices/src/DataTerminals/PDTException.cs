/*
 * Serializable, sealed exception for the data terminal code; each constructor just forwards its
 * message, inner exception or serialization data to DeviceException.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.Devices;

namespace QuaneRen.Devices.DataTerminals
{
	[Serializable]
	public sealed class PDTException : DeviceException
	{
		#region Constructors
		public PDTException () : base() { }

		public PDTException(string message)
			: base(message) { }

		public PDTException(string message, Exception innerException)
			: base(message, innerException) { }

		private PDTException(SerializationInfo si, StreamingContext ctx)
			: base(si, ctx) { }
		#endregion
	}
}
