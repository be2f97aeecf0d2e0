/*
 * Serializable DeviceException subtype for kiosk packet errors, whose four constructors, the
 * serialization one public, pass straight to the base.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.Devices;

namespace QuaneRen.Devices.Kiosks
{
	[Serializable]
	public class KioskPacketException :DeviceException
	{
		public KioskPacketException () : base(){}
		public KioskPacketException (string message) :base(message) { }
		public KioskPacketException (string message, Exception innerException) : base(message, innerException) { }
		public KioskPacketException (SerializationInfo si, StreamingContext ctx) : base(si, ctx) { }
	}
}
