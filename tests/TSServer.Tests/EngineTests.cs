/*
 * Runs the TS engine's RequestManager and DeviceManager inside the test process, against a freshly
 * created DataServer database and test device drivers. A Turnstile listening on a loopback port
 * acts as the gate. xUnit creates a new instance for each test, so the constructor rebuilds the
 * database each time, seeds four devices and virtual device 1, and points FileSettings at a new
 * settings file. Driver activity is observed through the shared TestDriver.Calls list. The
 * rollback tests also read TSTRANSLOG directly and toggle TestTerminal's static switches.
 */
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
	/// a test display, the gate stand-in and a test terminal. Its devices are opened on their ports (the terminal,
	/// once open, initialised from the profile), and the gate, once all four are connected, shows the wait text.
	/// </summary>
	public class EngineTests : IDisposable
	{
		/// <summary>
		/// The environment suffix gives each run its own database name; unset, it adds nothing.
		/// </summary>
		private static readonly string DbName = "qr_ts_engine" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		/// <summary>
		/// Port 0 lets the OS choose the gate's port, which is written into device 3's PORTNUMBER.
		/// </summary>
		private readonly Turnstile gate = new Turnstile(IPAddress.Loopback, 0);
		/// <summary>
		/// A new GUID per instance gives each test its own settings file, which Dispose deletes.
		/// </summary>
		private readonly string settings = Path.Combine(Path.GetTempPath(), "qr-ts-engine-" + Guid.NewGuid().ToString("N") + ".xml");

		public EngineTests()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			// The engine's pooled connections to the previous test's database die with it.
			NpgsqlConnection.ClearAllPools();
			// Connects to the postgres maintenance database, since the test database cannot be
			// dropped from a connection to itself.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			// CreateDb builds the database with the CenterServer scripts; the devices are then
			// inserted on a connection to it.
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				// Only the gate has a real port; the others use 0. Virtual device 1 ties message
				// device 1, display 2, action device 3 and payment device 4 to pack 1.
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
			// The file lists the connection parameters with Crypted false, plus U3ServerAddress;
			// FileSettings.Init makes the process read it.
			File.WriteAllText(settings, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
				Parameter(DBConst.dbType, DBType.PostgreSQL) + Parameter(DBConst.srvLocation, p.ServerLocation) +
				Parameter(DBConst.dbName, DbName) + Parameter(DBConst.login, p.Login) + Parameter(DBConst.psw, p.Password) +
				Parameter("U3ServerAddress", "127.0.0.1") + "</Settings>\n");
			FileSettings.Init(settings);
		}

		[Fact]
		public void TheGatesDevicesOpenTheOpenTerminalInitialisedAndTheConnectedGateShowsTheWaitText()
		{
			// The drivers write TestDriver.Calls on other threads, so it is cleared and copied
			// only under its own lock.
			lock (TestDriver.Calls)
				TestDriver.Calls.Clear();
			// Same profile and start arguments as RunEngine.
			Profile profile = new Profile(1, 2, 3);
			RequestManager requests = new RequestManager();
			DeviceManager devices = new DeviceManager();
			requests.Start(1, 1, DateTime.Now, profile);
			try
			{
				// Waits until the display has shown the waiting message, and prints every recorded
				// call on a timeout.
				devices.Start(FreePort(), 5, 0, 1000, profile, requests);
				Assert.True(TsService.WaitFor(() => Calls().Contains("TestDisplay show Waiting message"), 20), string.Join("\n", Calls()));

				string[] calls = Calls();
				// IndexOf returns −1 for a missing call. The first check requires open to be
				// present, and init > open ≥ 0 then requires init to be present and later than
				// open.
				int init = Array.IndexOf(calls, "TestTerminal init 2 1 0 4");
				Assert.True(Array.IndexOf(calls, "TestTerminal open") >= 0 && init > Array.IndexOf(calls, "TestTerminal open"), string.Join("\n", calls));
				Assert.Contains("TestReader open", calls);
				VirtualDeviceState state = devices.GetAllVirtualDeviceState().Single();
				Assert.Equal(1, state.DeviceID);
				Assert.True(state.IsConnected);
				// Connected but idle: the gate has not been opened.
				Assert.False(gate.IsOpen);
			}
			finally
			{
				// Devices stop before requests, the reverse of the start order.
				devices.Stop();
				requests.Stop();
			}
		}

		/// <summary>
		/// A refund whose cancel failed stays in TSTRANSLOG; after a restart the rollback thread
		/// finds its gate, cancels the charge on the terminal and removes the row.
		/// </summary>
		[Fact]
		public void AFailedCancelStaysInTheLogAndIsRetriedAfterRestart()
		{
			// Seeds a leftover TSTRANSLOG row for virtual device 1, with sum 250 and card 0001,
			// before any engine runs.
			Execute("INSERT INTO TSTRANSLOG (TRANSLOGID, VIRTUALDEVICEID, TRANSID, TRANSTYPE, TRANSSUM, CARDNUMBER) " +
				"VALUES (7, 1, 'T7', 0, 250, '0001')");
			lock (TestDriver.Calls)
				TestDriver.Calls.Clear();
			// With Accepts false the terminal refuses: the first run must reach a call ending in
			// the sum and card, yet the row stays.
			TestTerminal.Accepts = false;
			try
			{
				RunEngine(() => Assert.True(TsService.WaitFor(() => Calls().Any(c => c.StartsWith("TestTerminal ") && c.EndsWith(" 250 0001")), 20),
					string.Join("\n", Calls())));
				Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM TSTRANSLOG WHERE TRANSLOGID = 7"));

				// A second run on the same database retries the row and, now that the terminal
				// accepts, deletes it.
				TestTerminal.Accepts = true;
				RunEngine(() => Assert.True(TsService.WaitFor(() => Scalar("SELECT COUNT(*) FROM TSTRANSLOG") == 0, 20),
					string.Join("\n", Calls())));
			}
			finally
			{
				// Accepts is static and shared with other tests, so it is restored even when an
				// assertion fails.
				TestTerminal.Accepts = true;
			}
		}

		/// <summary>
		/// A refund left in TSTRANSLOG is cancelled after a restart with the terminal's transaction id stored with it.
		/// </summary>
		[Fact]
		public void ARefundLeftInTheLogIsCancelledByItsStoredTransactionId()
		{
			Execute("INSERT INTO TSTRANSLOG (TRANSLOGID, VIRTUALDEVICEID, TRANSID, TRANSTYPE, TRANSSUM, CARDNUMBER) " +
				"VALUES (8, 1, 'T8', 0, 250, '0001')");
			// Cleared first so the assertion sees only the id sent in this run, which must be T8,
			// the TRANSID stored with the row.
			TestTerminal.LastTransactionId = null;
			RunEngine(() => Assert.True(TsService.WaitFor(() => Scalar("SELECT COUNT(*) FROM TSTRANSLOG") == 0, 20)));
			Assert.Equal("T8", TestTerminal.LastTransactionId);
		}

		/// <summary>
		/// The engine as TSServer.Start runs it: requests, devices, then the rollback thread.
		/// </summary>
		private static void RunEngine(Action check)
		{
			// Each call builds new managers and a new device port, so the engine can run twice
			// within one test.
			Profile profile = new Profile(1, 2, 3);
			RequestManager requests = new RequestManager();
			DeviceManager devices = new DeviceManager();
			requests.Start(1, 1, DateTime.Now, profile);
			try
			{
				devices.Start(FreePort(), 5, 0, 1000, profile, requests);
				requests.StartRollback();
				// check runs while the engine is up; the finally stops the engine even when an
				// assertion inside check fails.
				check();
			}
			finally
			{
				devices.Stop();
				requests.Stop();
			}
		}

		/// <summary>
		/// This connection string leaves Npgsql pooling on; the constructor clears all pools before
		/// the next drop.
		/// </summary>
		private static void Execute(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database=" + DbName))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Converts the result to long, so COUNT(*) compares directly with 0 and 1L.
		/// </summary>
		private static long Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database=" + DbName))
			{
				conn.Open();
				return Convert.ToInt64(new NpgsqlCommand(sql, conn).ExecuteScalar());
			}
		}

		/// <summary>
		/// Closes the gate's listener and removes this test's settings file; the database stays
		/// until the next constructor drops it.
		/// </summary>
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

		/// <summary>
		/// Formats one Parameter element with Crypted set to false.
		/// </summary>
		private static string Parameter(string name, object value)
		{
			return string.Format("  <Parameter Name=\"{0}\" Value=\"{1}\" Crypted=\"false\" />\n", name, value);
		}

		/// <summary>
		/// Binds to port 0 so the OS picks a free loopback port, then releases it for the device
		/// manager to use.
		/// </summary>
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
