using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GateStandIn;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Service;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// 148's engine in-process on a DataServer database (qr_ts_engine): one gate (virtual device 1) of a test reader,
	/// a test display, the gate stand-in and a test terminal. Its devices are opened on their ports (the terminal
	/// initialised first from the profile), and the gate, once all four are connected, shows the wait text.
	/// </summary>
	public class EngineTests : IDisposable
	{
		private const string DbName = "qr_ts_engine";
		private readonly Turnstile gate = new Turnstile(IPAddress.Loopback, 0);
		private readonly string settings = Path.Combine(Path.GetTempPath(), "qr-ts-engine-" + Guid.NewGuid().ToString("N") + ".xml");

		public EngineTests()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand(string.Format(
					"INSERT INTO TSDEVICE (DEVICEID, DEVICENAME, DEVICETYPE, DESCRIPTION, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES " +
					"(1, 'TestReader', 'ProximityReader', 'reader', 'ETHERNET', 0, '127.0.0.1')," +
					"(2, 'TestDisplay', 'Output', 'display', 'ETHERNET', 0, '127.0.0.1')," +
					"(3, 'GateStandIn', 'Action', 'gate', 'ETHERNET', {0}, '127.0.0.1')," +
					"(4, 'TestTerminal', 'BankTerminal', 'terminal', 'ETHERNET', 0, '127.0.0.1');" +
					"INSERT INTO TSVIRTUALDEVICE (DEVICEID, DEVICENAME, PACKID, ISACTIVE, MESSAGEDEVICEID, DISPLAYDEVICEID, " +
					"ACTIONDEVICEID, PAYMENTDEVICEID, PAYMENTTYPE, EVENTBLOCKTIME) VALUES (1, 'Gate 1', 1, 1, 1, 2, 3, 4, 36, 1000);",
					gate.Port), conn).ExecuteNonQuery();
			}
			File.WriteAllText(settings, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
				Parameter(DBConst.dbType, DBType.PostgreSQL) + Parameter(DBConst.srvLocation, p.ServerLocation) +
				Parameter(DBConst.dbName, DbName) + Parameter(DBConst.login, p.Login) + Parameter(DBConst.psw, p.Password) +
				Parameter("U3ServerAddress", "127.0.0.1") + "</Settings>\n");
			FileSettings.Init(settings);
		}

		[Fact]
		public void TheGatesDevicesOpenTheTerminalFirstInitialisedAndTheConnectedGateShowsTheWaitText()
		{
			lock (TestDriver.Calls)
				TestDriver.Calls.Clear();
			Profile profile = new Profile(1, 2, 3);
			RequestManager requests = new RequestManager();
			DeviceManager devices = new DeviceManager();
			requests.Start(1, 1, DateTime.Now, profile);
			try
			{
				devices.Start(FreePort(), 5, 0, 1000, profile, requests);
				Assert.True(TsService.WaitFor(() => Calls().Contains("TestDisplay show Waiting message"), 20), string.Join("\n", Calls()));

				string[] calls = Calls();
				int init = Array.IndexOf(calls, "TestTerminal init 2 1 0 4");
				Assert.True(init >= 0 && init < Array.IndexOf(calls, "TestTerminal open"), string.Join("\n", calls));
				Assert.Contains("TestReader open", calls);
				VirtualDeviceState state = devices.GetAllVirtualDeviceState().Single();
				Assert.Equal(1, state.DeviceID);
				Assert.True(state.IsConnected);
				Assert.False(gate.IsOpen);
			}
			finally
			{
				devices.Stop();
				requests.Stop();
			}
		}

		public void Dispose()
		{
			gate.Dispose();
			File.Delete(settings);
		}

		private static string[] Calls()
		{
			lock (TestDriver.Calls)
				return TestDriver.Calls.ToArray();
		}

		private static string Parameter(string name, object value)
		{
			return string.Format("  <Parameter Name=\"{0}\" Value=\"{1}\" Crypted=\"false\" />\n", name, value);
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
