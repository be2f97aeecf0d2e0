/*
 * Mutable struct holding five serial timeout values, three for reads and two for writes. The
 * constructor takes them in field order. ToString lists each one as its name and value on its own
 * line.
 */
namespace QuaneRen.Devices.IO
{
	public struct SerialTimeouts
	{
		public int ReadIntervalTimeout;
		public int ReadTotalTimeoutMultiplier;
		public int ReadTotalTimeoutConstant;
		public int WriteTotalTimeoutMultiplier;
		public int WriteTotalTimeoutConstant;

		public SerialTimeouts (int r1, int r2, int r3, int w1, int w2)
		{
			ReadIntervalTimeout = r1;
			ReadTotalTimeoutMultiplier = r2;
			ReadTotalTimeoutConstant = r3;
			WriteTotalTimeoutMultiplier = w1;
			WriteTotalTimeoutConstant = w2;
		}
		/// <summary>
		/// Every line, the last one too, ends in CRLF.
		/// </summary>
		public override string ToString ()
		{
			return "ReadIntervalTimeout: " + ReadIntervalTimeout.ToString() + "\r\n"
				+ "ReadTotalTimeoutMultiplier: " + ReadTotalTimeoutMultiplier.ToString() + "\r\n"
				+ "ReadTotalTimeoutConstant: " + ReadTotalTimeoutConstant.ToString() + "\r\n"
				+ "WriteTotalTimeoutMultiplier: " + WriteTotalTimeoutMultiplier.ToString() + "\r\n"
				+ "WriteTotalTimeoutConstant: " + WriteTotalTimeoutConstant.ToString() + "\r\n";
		}
	}
}
