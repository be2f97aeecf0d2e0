using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.IO;
using QuaneRen.Devices.IO.COMPort;
using QuaneRen.Devices.U3;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// 153 U3 server with 154's U3ComPort on it, and the U3 device stand-in connecting over TCP.
	/// </summary>
	public class U3Tests
	{
		private static int FreePort()
		{
			// Port 0 makes the system pick a free port. The listener is stopped again so that
			// U3Server can bind that port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void U3DevicePacketsRoundTripThroughU3ComPort()
		{
			int tcpPort = FreePort();
			// The program's settings point the server at this machine's loopback.
			FileSettings.Init(Path.Combine(Path.GetTempPath(), "u3-" + Guid.NewGuid().ToString("N") + ".xml"));
			FileSettings.SetParameter("U3ServerAddress", "127.0.0.1");
			U3Server server = new U3Server();
			// The 60 passed here is what the device later reports as "PINGTIMEOUT 60".
			server.Start(tcpPort, 60, 0, 0);
			try
			{
				U3ComPort port = new U3ComPort();
				port.RegisterU3(server);
				ManualResetEvent connected = new ManualResetEvent(false);
				ManualResetEvent dataCame = new ManualResetEvent(false);
				StringBuilder data = new StringBuilder();
				port.Connected += delegate { connected.Set(); };
				port.BinaryDataInputed += delegate(object sender, BinaryDataInputedEventArgs e)
				{
					// The event runs on a thread other than the test's, so reads and writes of the
					// builder share this lock.
					lock (data)
						data.Append(Encoding.ASCII.GetString(e.Data));
					dataCame.Set();
				};
				port.Open(517);
				try
				{
					using (StandInProcess device = new StandInProcess("U3Device.exe", "127.0.0.1", tcpPort.ToString(), "517"))
					{
						device.WaitFor("CONNECTED");
						// BUS8 reads 2 after connecting and changes to 3 once SetDTR(true) is
						// called on the port.
						Assert.Equal("BUS8 2", device.WaitFor("BUS8"));
						Assert.Equal("PINGTIMEOUT 60", device.WaitFor("PINGTIMEOUT"));
						Assert.True(connected.WaitOne(5000));

						device.Send("rxd 2.350kg");
						Assert.True(dataCame.WaitOne(5000));
						lock (data)
							Assert.Equal("2.350kg", data.ToString());

						port.Write(Encoding.ASCII.GetBytes("W\r\n"));
						Assert.Equal("TXD 57 0D 0A | W..", device.WaitFor("TXD"));
						port.SetDTR(true);
						Assert.Equal("BUS8 3", device.WaitFor("BUS8"));
						Assert.True(server.SendDTR(517, false));
						Assert.Equal("DTR off", device.WaitFor("DTR"));
					}
				}
				finally
				{
					port.Close();
				}
			}
			finally
			{
				server.Stop();
			}
		}

		/// <summary>
		/// The device drops, its port is closed and opened again as usual, and the device comes back: each of its
		/// packets reaches the port once.
		/// </summary>
		[Fact]
		public void AfterADropAndAReopenEachPacketComesOnce()
		{
			int tcpPort = FreePort();
			FileSettings.Init(Path.Combine(Path.GetTempPath(), "u3-" + Guid.NewGuid().ToString("N") + ".xml"));
			FileSettings.SetParameter("U3ServerAddress", "127.0.0.1");
			U3Server server = new U3Server();
			server.Start(tcpPort, 60, 0, 0);
			try
			{
				U3ComPort port = new U3ComPort();
				port.RegisterU3(server);
				// An AutoResetEvent is used so the first and the second connection each need their
				// own Set, and a leftover signal from the first cannot satisfy the wait after the
				// reopen.
				AutoResetEvent connected = new AutoResetEvent(false);
				ManualResetEvent dropped = new ManualResetEvent(false);
				ManualResetEvent lastCame = new ManualResetEvent(false);
				StringBuilder data = new StringBuilder();
				port.Connected += delegate { connected.Set(); };
				port.Disconnected += delegate { dropped.Set(); };
				port.BinaryDataInputed += delegate(object sender, BinaryDataInputedEventArgs e)
				{
					lock (data)
						data.Append(Encoding.ASCII.GetString(e.Data));
					if (Encoding.ASCII.GetString(e.Data) == "2")
						lastCame.Set();
				};
				port.Open(519);
				using (new StandInProcess("U3Device.exe", "127.0.0.1", tcpPort.ToString(), "519"))
					Assert.True(connected.WaitOne(5000));
				Assert.True(dropped.WaitOne(5000));
				port.Close();
				port.Open(519);
				try
				{
					using (StandInProcess device = new StandInProcess("U3Device.exe", "127.0.0.1", tcpPort.ToString(), "519"))
					{
						Assert.True(connected.WaitOne(5000));
						device.Send("rxd 1");
						// Waiting for OK keeps "1" and "2" separate packets, so lastCame fires
						// only on the second. "12" proves each arrived once; a doubled delivery
						// would give something like "1122".
						device.WaitFor("OK");
						device.Send("rxd 2");
						Assert.True(lastCame.WaitOne(5000));
						lock (data)
							Assert.Equal("12", data.ToString());
					}
				}
				finally
				{
					port.Close();
				}
			}
			finally
			{
				server.Stop();
			}
		}

		/// <summary>
		/// A client resets its connection while the server is still busy with the one before it; the server goes on
		/// accepting the devices that come after it.
		/// </summary>
		[Fact]
		public void AClientResetRightAfterConnectingLeavesTheServerAccepting()
		{
			int tcpPort = FreePort();
			FileSettings.Init(Path.Combine(Path.GetTempPath(), "u3-" + Guid.NewGuid().ToString("N") + ".xml"));
			FileSettings.SetParameter("U3ServerAddress", "127.0.0.1");
			U3Server server = new U3Server();
			ManualResetEvent firstHeld = new ManualResetEvent(false);
			AutoResetEvent connected = new AutoResetEvent(false);
			int count = 0;
			// The handler for the first client blocks for up to 5 seconds, keeping the server busy
			// while the second client connects and resets.
			server.ClientConnected += delegate
			{
				if (Interlocked.Increment(ref count) == 1)
					firstHeld.WaitOne(5000);
				connected.Set();
			};
			server.Start(tcpPort, 60, 0, 0);
			try
			{
				using (TcpClient first = new TcpClient("127.0.0.1", tcpPort))
				{
					TcpClient reset = new TcpClient("127.0.0.1", tcpPort);
					// A linger time of zero makes Close reset the connection instead of closing it
					// normally.
					reset.LingerState = new LingerOption(true, 0);
					reset.Close();
					// The pause gives the reset time to reach the server before the first handler
					// is released.
					Thread.Sleep(200);
					firstHeld.Set();
					Assert.True(connected.WaitOne(5000));
					// This second wait is satisfied only if the server accepts a new client after
					// the reset one.
					using (TcpClient next = new TcpClient("127.0.0.1", tcpPort))
						Assert.True(connected.WaitOne(5000));
				}
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void WritingToAU3DeviceNotConnectedEndsInDeviceException()
		{
			int tcpPort = FreePort();
			U3Server server = new U3Server();
			server.Start(tcpPort, 60, 0, 0);
			try
			{
				U3ComPort port = new U3ComPort();
				port.RegisterU3(server);
				port.Open(518);
				try
				{
					// No device with number 518 has connected, so the write has nowhere to go and
					// is expected to throw.
					Assert.Throws<DeviceException>(delegate { port.Write(new byte[] { 0x57 }); });
				}
				finally
				{
					port.Close();
				}
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
