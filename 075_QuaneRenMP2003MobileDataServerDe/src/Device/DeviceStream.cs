/*
 * Extends Stream with Reset and with read and write overloads that also take a timeout in
 * microseconds.
 */
using System.Net.Sockets;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.Device 
{
	public abstract class DeviceStream : System.IO.Stream
	{
		public abstract void Reset();
		public abstract int Read(byte[] buffer, int offset, int size, int microSeconds);
		public abstract void Write(byte[] buffer, int offset, int size, int microSeconds);
	}
}
