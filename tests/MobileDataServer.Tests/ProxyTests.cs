/*
 * Tests the proxy without its window. An in-process SessionManager in mobile-data-server mode
 * listens on a system-chosen port, the proxy is started with settings pointing at it and a socket
 * device on a free port, and a PdtClient then talks to the server through the proxy. Other tests
 * round-trip the settings file and check that an IrDA listener stops with an error on a machine
 * without IrDA. Sharing the collection with the connection-list tests keeps the two from running
 * in parallel over the same settings file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using QuaneRen.Globals.Threads;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.IrDADevice;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.MP2003.MobileDataServer.Proxy;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;
using Xunit;

namespace MobileDataServer.Tests
{
	/// <summary>
	/// 079's proxy service (headless) and its saved settings; the settings file lies beside the test assembly.
	/// </summary>
	[Collection("ProxySettingsFile")]
	public class ProxyTests
	{
		/// <summary>
		/// The port is released at once so that the proxy's device can bind it.
		/// </summary>
		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void ProxyRelaysAPdtSessionToTheServer()
		{
			File.Delete(ProxyServerSettingsDataSet.FilePath);
			SessionManager mds = new SessionManager(SessionManagerModeEnum.eMobileDataServer);
			// PX1 is registered as a known client with value 7, and the echo answer below must
			// read PX1/7.
			mds.SessionClientIDList["PX1"] = new SessionClientIDList.ClientInfo(7);
			// Port 0 lets the server bind a free port, read back through LocalPort for the proxy's
			// settings.
			SocketServer mdsServer = new SocketServer("127.0.0.1", 0);
			mds.DeviceManager.Add(mdsServer);
			mds.Start();
			mds.DeviceManager.StartService();

			ProxyServerSettings settings = new ProxyServerSettings();
			settings.MDSIPAddress = "127.0.0.1";
			settings.MDSIPPort = mdsServer.LocalPort;
			SocketDeviceSettings device = new SocketDeviceSettings();
			device.IPAddress = "127.0.0.1";
			device.IPPort = FreePort();
			settings.Devices.Add(device);
			ProxyService proxy = new ProxyService();
			try
			{
				proxy.Start(settings);
				Assert.Equal(ProxyServiceStatus.Started, proxy.ServiceStatus);

				using (PdtClient pdt = new PdtClient(device.IPPort))
				{
					pdt.PdtId = "PX1";
					// The request enters through the proxy's device port, not the server's, so an
					// answer shows the relay working in both directions.
					byte[] answer = pdt.Exchange(pdt.Query(EchoOperation.Operation));
					Assert.True(CommonPacketParser.CheckCrc16(answer));
					Assert.Equal(PacketTypeEnum.BUSNESS_LOGIC_RSP, CommonPacketParser.GetPacketType(answer).Value);
					Assert.Equal("PX1/7", TableParser.GetTable(answer).Rows[0]["ECHO"]);

					// Packet ID 1 follows the query's ID 0.
					pdt.NextPacketId = 1;
					byte[] end = pdt.Exchange(pdt.EndOfSession());
					Assert.Equal(ServiceCodeEnum.END_OF_SESSION_APPROVED, SrvPackParser.GetServiceCode(end).Value);
					// After the approved end the connection is closed, so the next read throws
					// instead of waiting for data.
					Assert.Throws<SocketDeviceException>(() => pdt.Receive());
				}
			}
			finally
			{
				proxy.Stop();
				mds.Stop();
			}
			// Checked after the finally block, so the status reflects Stop.
			Assert.Equal(ProxyServiceStatus.Stoped, proxy.ServiceStatus);
		}

		[Fact]
		public void SettingsAndDevicesReloadOnTheNextStart()
		{
			try
			{
				ProxyServerSettings settings = new ProxyServerSettings();
				settings.MDSIPAddress = "127.0.0.2";
				settings.MDSIPPort = 4444;
				settings.LockPassword = "секрет";
				SocketDeviceSettings socket = new SocketDeviceSettings();
				socket.IPAddress = "127.0.0.1";
				socket.IPPort = 2300;
				socket.IsBlocked = true;
				settings.Devices.Add(socket);
				IrDADeviceSettings irda = new IrDADeviceSettings();
				irda.IrDAConnection = "PDTService";
				settings.Devices.Add(irda);
				// A new ProxyServerSettings reads the saved file on construction, which is what
				// the assertions below check.
				settings.SaveSettings();

				ProxyServerSettings loaded = new ProxyServerSettings();
				Assert.Equal("127.0.0.2", loaded.MDSIPAddress);
				Assert.Equal(4444, loaded.MDSIPPort);
				Assert.Equal("секрет", loaded.LockPassword);
				Assert.Equal(2, loaded.Devices.Count);
				SocketDeviceSettings loadedSocket = Assert.IsType<SocketDeviceSettings>(loaded.Devices[0]);
				// A socket device's caption is its address and port joined by a colon.
				Assert.Equal("127.0.0.1:2300", loadedSocket.DeviceCaptionString);
				Assert.True(loadedSocket.IsBlocked);
				Assert.Equal("PDTService", Assert.IsType<IrDADeviceSettings>(loaded.Devices[1]).IrDAConnection);
			}
			finally
			{
				File.Delete(ProxyServerSettingsDataSet.FilePath);
			}
		}

		[Fact]
		public void IrDAListenerEndsWithItsErrorWhereThereIsNoIrDA()
		{
			IrDAServer server = new IrDAServer("PDTService");
			ManualResetEvent ended = new ManualResetEvent(false);
			SafeThread.EndEventArgs end = null;
			// The handler may run on the server's own thread; the ManualResetEvent hands the end
			// arguments back to the test thread.
			server.EndEvent += delegate(object sender, SafeThread.EndEventArgs args) { end = args; ended.Set(); };
			server.Start();
			Assert.True(ended.WaitOne(10000));
			Assert.True(end.IsErr);
			// The failure arrives through EndEvent as a SocketException, and the service is no
			// longer running afterwards.
			Assert.IsType<SocketException>(end.Exception);
			Assert.False(server.IsServiceRunning);
		}
	}
}
