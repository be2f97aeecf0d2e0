/*
 * Enumerations describing a device port: its kind and its serial line settings.
 */
using System.Net.Sockets;

namespace QuaneRen.Devices.IO
{
	public enum PortType
	{
		None,
		COM,			
		LPT,
		KEYBOARD,
		ETHERNET,
		VIRTUAL
	}

	public enum ByteSize
	{
		B5,
		B6,
		B7,
		B8,
	}

    public enum SpeedRate
	{
		CPS75,
		B300,
		B1200,
		B2400,
		B4800,
		B9600,
		B14400,
		B38400,
		B56000,
		B128000,
		B115200,
	}

	public enum Parity
	{
		NO,
		ODD,
		EVEN,
		/// <summary>
		/// NONE and None are aliases of NO, so all three compare equal.
		/// </summary>
		NONE = NO,
		None = NO,
	}

	public enum StopBits
	{
		B1,
		B1_5,
		B2,
		ONE = B1,
		One = B1,
	}
}
