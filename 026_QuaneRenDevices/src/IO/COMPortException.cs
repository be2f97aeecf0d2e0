/*
 * Serializable DeviceException subtype for COM port errors; its four constructors, the
 * serialization one public, only forward to the base.
 */
using System;
using System.Runtime.Serialization;
using QuaneRen.Devices;

namespace QuaneRen.Devices.IO
{
	[Serializable]
	public class COMPortException :DeviceException
	{
		#region Constructors

		public COMPortException(SerializationInfo si, StreamingContext ctx ) : base( si, ctx ) {}

		public COMPortException() : base(){}

		public COMPortException(string message ) : base( message ){}
		public COMPortException(string message, Exception innerException) : base (message, innerException){}
		#endregion
	}
}
