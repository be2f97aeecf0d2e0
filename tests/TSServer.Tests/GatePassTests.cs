using System;
using System.IO;
using System.Linq;
using System.Net;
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
	/// A card read at gate 1 of 148's engine (in-process, test reader, display and terminal, the gate
	/// stand-in) on a DataServer database (qr_ts_gateN) that also holds the till's tables (098's CashDesk script), so
	/// that the work day manager opens a work day and a session and 113's receipt sells the gate's pack.
	/// </summary>
	public class GatePassTests : IDisposable
	{
		// A database of each test's own: the engine's connections to the previous one may still be open.
		private static int databases;
		/// <summary>
		/// Interlocked.Increment keeps the number unique even if instances are built on several
		/// threads, so the first instance gets qr_ts_gate1 and the second qr_ts_gate2. The optional
		/// environment suffix separates runs that set different suffixes.
		/// </summary>
		private readonly string DbName = "qr_ts_gate" + System.Threading.Interlocked.Increment(ref databases)
			+ Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		internal readonly Turnstile gate = new Turnstile(IPAddress.Loopback, 0);
		/// <summary>
		/// A GUID in the file name keeps each instance's settings file apart; Dispose deletes it.
		/// </summary>
		private readonly string settings = Path.Combine(Path.GetTempPath(), "qr-ts-gate-" + Guid.NewGuid().ToString("N") + ".xml");

		public GatePassTests()
		{
			// These parameters serve both the admin connection that drops the old database and
			// CreateDb. They must agree with the literal connection strings in Execute and Scalar.
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			// Closes idle pooled connections before the drop, so no pooled connection to an
			// earlier database lingers.
			NpgsqlConnection.ClearAllPools();
			// Appending Database = postgres connects to the maintenance database, because
			// PostgreSQL cannot drop the database a session is connected to.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				// WITH (FORCE) ends other sessions on the database, so a leftover engine
				// connection cannot block the drop.
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			// Builds the DataServer schema; the till script below only adds to it.
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);
			// The till's tables the DataServer script lacks; the tables both hold stay the DataServer's.
			foreach (string statement in TillScript())
			{
				// Each statement runs through its own Execute connection, so one failed statement
				// does not stop the rest. Only PostgresException is swallowed, and any other
				// exception type still stops the constructor.
				try
				{
					Execute(statement);
				}
				catch (PostgresException)
				{
				}
			}
			Execute(string.Format(
				"INSERT INTO TSDEVICE (DEVICEID, DEVICENAME, DEVICETYPE, DESCRIPTION, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES " +
				"(1, 'TestReader', 'ProximityReader', 'reader', 'ETHERNET', 0, '127.0.0.1')," +
				"(2, 'TestDisplay', 'Output', 'display', 'ETHERNET', 0, '127.0.0.1')," +
				"(3, 'GateStandIn', 'Action', 'gate', 'ETHERNET', {0}, '127.0.0.1')," +
				"(4, 'TestTerminal', 'BankTerminal', 'terminal', 'ETHERNET', 0, '127.0.0.1');" +
				"INSERT INTO TSVIRTUALDEVICE (DEVICEID, DEVICENAME, PACKID, ISACTIVE, MESSAGEDEVICEID, DISPLAYDEVICEID, " +
				"ACTIONDEVICEID, PAYMENTDEVICEID, PAYMENTTYPE, EVENTBLOCKTIME) VALUES (1, 'Gate 1', 1, 1, 1, 2, 3, 4, 36, 1000);" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 1, 'Pass', 'Pass', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, PACKQUANT, ISDEFAULT, UNITID) VALUES (1, 1, 'Pass', 1, 1, 1);" +
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE) VALUES (1, 1, 25000);" +
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'TS');" +
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, 58, 'Go;Bye');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, CASHPROFILEID, CURRENCYID, PRCLEVELID, FIRMID) VALUES (1, 'Hall', 1, 1, 1, 1);" +
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHPROFILEID) VALUES (1, 'TS', 1, 1, 1, 1);" +
				// The receipts' printer: 038's fiscal emulator.
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER, PORTADDRESS) VALUES (1, 1, " +
				(int)QuaneRen.Devices.DeviceType.Printer + ", 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', " + (int)QuaneRen.Devices.PortType.COM + ", 1, '');" +
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, " + (int)QuaneRen.MP2003.CashDesk.Globals.Const.Subsystems.Printer + ", 1);",
				gate.Port));
			// Writes the settings file by hand, one Parameter element per key, each marked
			// Crypted=false. FileSettings.Init must follow so that the engine reads its database
			// from this file.
			File.WriteAllText(settings, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
				Parameter(DBConst.dbType, DBType.PostgreSQL) + Parameter(DBConst.srvLocation, p.ServerLocation) +
				Parameter(DBConst.dbName, DbName) + Parameter(DBConst.login, p.Login) + Parameter(DBConst.psw, p.Password) +
				Parameter("U3ServerAddress", "127.0.0.1") + "</Settings>\n");
			FileSettings.Init(settings);
		}

		/// <summary>The card is charged, the gate opens and closes, the receipt is saved.</summary>
		[Fact]
		public void ACardReadChargesTheCardOpensAndClosesTheGateAndSavesTheReceipt()
		{
			// RunGate has already waited for the idle display, so the read reaches a running gate.
			RunGate(() =>
			{
				// Raises the reader's StringDataInputed event with card 0001, as a real read
				// would. Last is the reader the engine created inside RunGate.
				TestReader.Last.Read("0001");
				// Waits for close before asserting the order of events. The driver log serves as
				// the failure message, so a timeout shows how far the engine got.
				Assert.True(TsService.WaitFor(() => gate.Events.Contains("close"), 20), string.Join("\n", Calls()));
				// Exactly open then close: a second open or a missing close fails here.
				Assert.Equal(new[] { "open", "close" }, gate.Events);
				// 250.00 charged as a payment from the card's account; the article, then the exit text shown.
				Assert.Contains("TestTerminal SVPayment 25000 ", Calls());
				Assert.Contains("TestDisplay show Go|Bye", Calls());
				// PACKNAME and the price reach TestDisplay as two rows, which it joins with '|'.
				Assert.Contains("TestDisplay show Pass|Price 250", Calls());
				// The sale row is polled rather than read once. Exactly one SALES row for pack 1
				// at 25000 must appear.
				Assert.True(TsService.WaitFor(() => Scalar("SELECT COUNT(*) FROM SALES WHERE PACKID = 1 AND SALESSUM = 25000") == 1, 20),
					string.Join("\n", Calls()));
			});
		}

		/// <summary>The processing center refuses (not enough money): the refusal is shown, the gate stays shut.</summary>
		[Fact]
		public void NotEnoughMoneyShowsTheRefusalAndTheGateStaysShut()
		{
			// These are static switches on TestTerminal. From here every ExecuteTransaction throws
			// a DeviceException that carries a ProcessingException with this code. The finally
			// block restores the defaults so that later tests see an accepting terminal.
			TestTerminal.Accepts = false;
			TestTerminal.RefusalCode = 147005;
			try
			{
				RunGate(() =>
				{
					TestReader.Last.Read("0001");
					// Matches the refusal text taken from CultureStrings rather than a literal, so
					// the check follows whatever text the engine's resources give.
					Assert.True(TsService.WaitFor(() => Calls().Any(c => c.StartsWith("TestDisplay show")
						&& c.Contains(CultureStrings.AccountNotEnoughMoney)), 20), string.Join("\n", Calls()));
					// The half-second pause lets a wrongly opened gate or a saved sale show up
					// before the negative assertions that follow.
					System.Threading.Thread.Sleep(500);
					// The charge was still attempted for the full 25000, so the refusal came from
					// the terminal and not from an earlier step.
					Assert.Contains("TestTerminal SVPayment 25000 ", Calls());
					Assert.Empty(gate.Events);
					// A refused payment leaves no row in SALES at all.
					Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM SALES"));
				});
			}
			finally
			{
				TestTerminal.Accepts = true;
				TestTerminal.RefusalCode = 0;
			}
		}

		/// <summary>
		/// Clears the shared call log and loads profile 1 from the constructor's database. It
		/// starts the request manager, then the device manager, calls StartRollback and blocks
		/// until the display shows its idle text before running check. The finally block stops
		/// devices before requests, the reverse of the start order, whether check passes or throws.
		/// </summary>
		internal void RunGate(Action check)
		{
			// Calls is static and shared across tests, so clearing it under its lock keeps an
			// earlier test's entries out of this test's assertions.
			lock (TestDriver.Calls)
				TestDriver.Calls.Clear();
			Profile profile = new Profile(1, 1, 1);
			profile.Load();
			RequestManager requests = new RequestManager();
			DeviceManager devices = new DeviceManager();
			requests.Start(1, 1, DateTime.Now, profile);
			try
			{
				devices.Start(FreePort(), 5, 0, 1000, profile, requests);
				requests.StartRollback();
				// Waiting for the idle text keeps check from running before the devices are up.
				Assert.True(TsService.WaitFor(() => Calls().Contains("TestDisplay show Waiting message"), 20), string.Join("\n", Calls()));
				check();
			}
			finally
			{
				devices.Stop();
				requests.Stop();
			}
		}

		/// <summary>
		/// Walks up from the test binary's folder until it finds a directory containing
		/// 098_QuaneRen, then reads the till's CreateShema.sql. If no ancestor holds that folder,
		/// dir eventually becomes null and the loop throws.
		/// </summary>
		internal static string[] TillScript()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(dir.FullName, "098_QuaneRen")))
				dir = dir.Parent;
			string text = File.ReadAllText(Path.Combine(dir.FullName, "098_QuaneRen/Data/PostgreSQL/CashDesk/CreateShema.sql"));
			text = System.Text.RegularExpressions.Regex.Replace(text, @"/\*.*?\*/", "", System.Text.RegularExpressions.RegexOptions.Singleline);
			// Splits on ';' into trimmed, non-empty statements. For example, 'CREATE TABLE A (x
			// int); ;' gives the single statement 'CREATE TABLE A (x int)'.
			return text.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
		}

		/// <summary>
		/// Opens a fresh connection per call to this test's database. Npgsql runs a multi-statement
		/// text as one command, which the constructor's seeding relies on.
		/// </summary>
		internal void Execute(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database=" + DbName))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns the first column of the first row as a long, since COUNT(*) comes back as
		/// bigint. A query returning no row yields 0, because Convert.ToInt64(null) is 0.
		/// </summary>
		internal long Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database=" + DbName))
			{
				conn.Open();
				return Convert.ToInt64(new NpgsqlCommand(sql, conn).ExecuteScalar());
			}
		}

		public void Dispose()
		{
			gate.Dispose();
			File.Delete(settings);
		}

		/// <summary>
		/// Copies the log under its lock, so assertions walk a snapshot while device threads may
		/// still append.
		/// </summary>
		internal static string[] Calls()
		{
			lock (TestDriver.Calls)
				return TestDriver.Calls.ToArray();
		}

		internal static string Parameter(string name, object value)
		{
			return string.Format("  <Parameter Name=\"{0}\" Value=\"{1}\" Crypted=\"false\" />\n", name, value);
		}

		/// <summary>
		/// Binds port 0 on loopback so the system picks a free port, reads the number back and
		/// releases the port.
		/// </summary>
		internal static int FreePort()
		{
			System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
