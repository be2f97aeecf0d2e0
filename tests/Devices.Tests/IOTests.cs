/*
 * Checks the byte transports. ComPort runs over a Linux pseudo-terminal whose master side the test
 * drives through libc. EthernetDataIO runs against a loopback TcpListener that plays the device.
 * Each test writes from the driver side, reads what arrives on the device side, answers, and
 * compares that answer with what the transport's Read returns. Failure to open, on a missing
 * device path or on a closed TCP port, must surface as DeviceException.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.IO;
using QuaneRen.Devices.IO.COMPort;
using Xunit;

namespace Devices.Tests
{
	public class IOTests
	{
		#region pseudo-terminal (libc)
		/// <summary>
		/// These are the native calls needed to open and drive the master side of a pty. read and
		/// write return ssize_t, which is why they are declared with IntPtr.
		/// </summary>
		[DllImport("libc", SetLastError = true)]
		private static extern int posix_openpt(int flags);
		[DllImport("libc")]
		private static extern int grantpt(int fd);
		[DllImport("libc")]
		private static extern int unlockpt(int fd);
		[DllImport("libc")]
		private static extern IntPtr ptsname(int fd);
		[DllImport("libc")]
		private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc")]
		private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc")]
		private static extern int close(int fd);
		#endregion

		/// <summary>
		/// Mono's SerialPort sets the modem lines on open, and a Linux pseudo-terminal refuses those
		/// ioctls (ENOTTY), so this runs only with the pty stand-in preloaded (LD_PRELOAD).
		/// </summary>
		[PtyFact]
		public void ComPortTalksThroughAPseudoTerminalNamedByItsPath()
		{
			int master = posix_openpt(0x102); // O_RDWR | O_NOCTTY
			// A negative descriptor means no pty could be opened.
			Assert.True(master >= 0);
			try
			{
				// grantpt and unlockpt must both succeed before the slave path from ptsname can be
				// opened. That path becomes the Port address, and an address-carrying Port's
				// ToString returns the path.
				Assert.Equal(0, grantpt(master));
				Assert.Equal(0, unlockpt(master));
				Port port = new Port(QuaneRen.Devices.PortType.Serial, 0, Marshal.PtrToStringAnsi(ptsname(master)));

				ComPort comPort = new ComPort();
				ComPortSettings settings = new ComPortSettings();
				settings.timeouts = new SerialTimeouts(0, 0, 2000, 0, 2000);
				comPort.Init(settings);
				comPort.Open(port.ToString());
				try
				{
					comPort.Write(new byte[] { 0x57 });
					byte[] request = new byte[16];
					// The single byte written by ComPort must arrive whole on the master side.
					Assert.Equal(1, (int)read(master, request, (IntPtr)request.Length));
					Assert.Equal(0x57, request[0]);

					byte[] reply = new byte[] { 0x02, 0x31, 0x32, 0x0D };
					write(master, reply, (IntPtr)reply.Length);
					// Read through IDataIO must return the whole reply written to the master, all
					// four bytes, in one call.
					Assert.Equal(reply, ((IDataIO)comPort).Read());
				}
				finally
				{
					// Nested finally blocks close the port first and then the master descriptor,
					// even when an assertion fails.
					comPort.Close();
				}
			}
			finally
			{
				close(master);
			}
		}

		[Fact]
		public void APortThatIsNotThereEndsInDeviceException()
		{
			Assert.Throws<DeviceException>(delegate { new ComPort().Open("/dev/no-such-port"); });

			// Binding port 0 lets the system pick a free port. Stopping the listener leaves that
			// port unbound, so the connection attempt below is refused.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Assert.Throws<DeviceException>(delegate { new EthernetDataIO("127.0.0.1", freePort).Open(); });
		}

		[Fact]
		public void EthernetDataIOReadsTheWholeReplyAndResetDropsStaleBytes()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				EthernetDataIO io = new EthernetDataIO("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				io.Open();
				using (TcpClient device = listener.AcceptTcpClient())
				{
					NetworkStream stream = device.GetStream();
					// This byte is sent before Reset and never read. After 200 ms it has arrived,
					// so Reset must discard it, or it would appear before the reply checked below.
					stream.Write(new byte[] { 0xEE }, 0, 1);
					Thread.Sleep(200);
					io.Reset();

					io.Write(new byte[] { 1, 2 });
					byte[] request = new byte[2];
					Assert.Equal(2, stream.Read(request, 0, 2));
					// The reply arrives in two writes. Read must return all three bytes together,
					// not just the first segment.
					stream.Write(new byte[] { 9, 8 }, 0, 2);
					stream.Write(new byte[] { 7 }, 0, 1);
					Assert.Equal(new byte[] { 9, 8, 7 }, io.Read());
				}
				io.Close();
			}
			finally
			{
				listener.Stop();
			}
		}
	}
}
