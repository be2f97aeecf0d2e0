/*
 * Runs the mobile data server as a real service process and talks to it over its sockets, its
 * online port and its database. MdsService, the class fixture ServerServiceTests shares, rebuilds
 * the database with PostgrePublicHelper.CreateDb and writes the connection, client and plug-in
 * rows with ports picked at run time. It then copies the programs' binaries and a settings file
 * into a temporary folder and launches them under mono-service, waiting until the log lists the
 * known terminals. Tests connect with PdtClient, read the service's log files and query the
 * database; Stop and Dispose end the process through the pid in the lock file. ServerStopTests
 * builds its own instance on another database, so stopping it leaves the shared service running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Npgsql;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.MP2003.MobileDataServer.Settings;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using Xunit;

namespace MobileDataServer.Tests
{
	/// <summary>
	/// The mobile data server's service (260) under mono-service, in a folder of its own holding the programs' DLLs
	/// (not this test assembly: the server's operations are its own), on a fresh MobileDataServer database of the
	/// PostgreSQL on 127.0.0.1:54329. MDSCONNECTION: two socket listeners and a blocked one on free ports; MDSCLIENT: PDT1,
	/// PDT2, PDT3 known, PDT9 blocked; PDTPLUGINCFG: the restaurant plug-in (134) on; the online port free.
	/// </summary>
	public class MdsService : IDisposable
	{
		/// <summary>
		/// The plug-in row inserted by the constructor and the log line the plug-in test expects
		/// both use this id.
		/// </summary>
		public const string RestaurantPluginId = "13487328-E383-4ea2-B9A2-8BEF14C4633E";
		private const string server = "127.0.0.1:54329";

		public readonly string DbName;
		/// <summary>
		/// Each port is picked once when the fixture is built and written into the database rows,
		/// so the service and the tests agree on it.
		/// </summary>
		public readonly int OnlinePort = FreePort();
		public readonly int Port1 = FreePort();
		public readonly int Port2 = FreePort();
		public readonly int BlockedPort = FreePort();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "qr-mdsservice-mds-" + Guid.NewGuid().ToString("N"));
		private int pid;

		public MdsService() : this("qr_mdsservice_mds")
		{
		}

		/// <summary>
		/// Subclasses pass another database name so that their service never shares a database with
		/// this fixture.
		/// </summary>
		protected MdsService(string dbName)
		{
			DbName = dbName;
			DBParam p = DbParam();
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				// WITH (FORCE) drops the database even while connections from an earlier run are
				// still open.
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			// The MDSCFG row with key 30 gets the online port. Connection rows 1 and 2 listen on
			// Port1 and Port2, and row 3, with state 2, is the one the tests find closed. PDT9,
			// with client state 1, is the blocked terminal.
			Execute(string.Format(
				"UPDATE MDSCFG SET CFGVALUE = '{0}' WHERE CFGKEY = 30;" +
				"INSERT INTO MDSCONNECTION (MDSCONNECTIONID, CONNECTIONTYPE, CONNECTIONSTATE, CONNECTIONPARAMETER) VALUES " +
				"(1, 0, 1, '127.0.0.1:{1}'), (2, 0, 1, '127.0.0.1:{2}'), (3, 0, 2, '127.0.0.1:{3}');" +
				"INSERT INTO MDSCLIENT (MDSCLIENTID, CLIENTNAME, CLIENTSAREAID, CLIENTSTATE) VALUES " +
				"('PDT1', 'Терминал 1', 1, 0), ('PDT2', 'Терминал 2', 1, 0), ('PDT3', 'Терминал 3', 1, 0), ('PDT9', 'Терминал 9', 1, 1);" +
				"INSERT INTO PDTPLUGINCFG (PLUGINID, ISACTIVE) VALUES ('{4}', 1);",
				OnlinePort, Port1, Port2, BlockedPort, RestaurantPluginId));

			Directory.CreateDirectory(Folder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string name = Path.GetFileName(file);
				string extension = Path.GetExtension(file);
				// The test assembly and the xunit and testhost files are left out, so the service
				// loads only the programs' own assemblies.
				if ((extension == ".dll" || extension == ".exe" || extension == ".config") &&
					!name.StartsWith("MobileDataServer.Tests") && !name.StartsWith("xunit") && !name.StartsWith("testhost"))
					File.Copy(file, Path.Combine(Folder, name));
			}
			// The settings are written with Crypted="false", so the password goes in as plain text
			// for the service to read as is.
			File.WriteAllText(Path.Combine(Folder, "MobileDataServer.xml"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" + Parameter(DBConst.dbType, DBType.PostgreSQL) +
				Parameter(DBConst.srvLocation, server) + Parameter(DBConst.dbName, dbName) +
				Parameter(DBConst.login, p.Login) + Parameter(DBConst.psw, p.Password) + "</Settings>\n");

			string lockFile = Path.Combine(Folder, "mds.lock");
			// -l names the lock file that receives the service's pid and -d its working folder;
			// MONO_IOMAP=all lets file lookups ignore case and path separator differences.
			ProcessStartInfo start = new ProcessStartInfo("mono-service", "--debug -l:" + lockFile + " -d:" + Folder + " " +
				Path.Combine(Folder, "QuaneRen.MP2003.MobileDataServer.Host.exe"));
			start.UseShellExecute = false;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			// The launcher returns once the service is running in the background; this wait only
			// bounds the launch, and readiness is judged from the lock file and the log.
			Process.Start(start).WaitForExit(20000);
			// Ready when the known PDTs have been added: the service adds them once the manager has started.
			if (!WaitFor(() => File.Exists(lockFile) && Log().Contains("Известных терминалов"), 40))
				throw new InvalidOperationException("the server did not start:\n" + Log());
			// The launched process has already exited, so Stop needs the service's own pid from
			// the lock file.
			pid = int.Parse(File.ReadAllText(lockFile).Trim());
		}

		/// <summary>Stops the service as the service manager does and waits for its process to end.</summary>
		public void Stop()
		{
			// A zero pid marks the service as stopped, so a Dispose after an explicit Stop, as in
			// ServerStopTests, does nothing more.
			if (pid == 0)
				return;
			// TERM is the signal a service manager sends, so the service runs its own shutdown and
			// logs it.
			Process.Start("kill", "-TERM " + pid).WaitForExit();
			// On Linux a process's /proc entry disappears when it ends; up to 40 seconds are
			// allowed.
			WaitFor(() => !Directory.Exists("/proc/" + pid), 40);
			pid = 0;
		}

		public string Log()
		{
			string folder = Path.Combine(Folder, "Log");
			string text = "";
			// Every file in the Log folder is read and concatenated; FileShare.ReadWrite allows
			// reading while the service still holds the files open for writing.
			if (Directory.Exists(folder))
				foreach (string file in Directory.GetFiles(folder))
					using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						text += new StreamReader(stream).ReadToEnd();
			return text;
		}

		public object Scalar(string sql)
		{
			using (NpgsqlConnection conn = Open())
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
		}

		public void Dispose()
		{
			Stop();
			// Stop comes first because the running service holds files in Folder.
			Directory.Delete(Folder, true);
		}

		public static bool CanConnect(int port)
		{
			try
			{
				using (TcpClient client = new TcpClient())
					client.Connect(IPAddress.Loopback, port);
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}

		/// <summary>
		/// Polls every 200 ms until the condition holds and returns false once the time is up; 40
		/// seconds allow about 200 polls.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Thread.Sleep(200);
			}
			return true;
		}

		private void Execute(string sql)
		{
			using (NpgsqlConnection conn = Open())
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
		}

		private NpgsqlConnection Open()
		{
			NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam()) + "Database = " + DbName + ";");
			conn.Open();
			return conn;
		}

		private DBParam DbParam()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = server;
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			return p;
		}

		private static string Parameter(string name, object value)
		{
			return string.Format("  <Parameter Name=\"{0}\" Value=\"{1}\" Crypted=\"false\" />\n", name, value);
		}

		private static int FreePort()
		{
			// Port 0 lets the system choose a free port; the listener stops at once so the service
			// can bind that port later.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	public class ServerServiceTests : IClassFixture<MdsService>
	{
		private readonly MdsService mds;

		public ServerServiceTests(MdsService mds)
		{
			this.mds = mds;
		}

		[Fact]
		public void ConnectionRowsListenClientRowsAreKnownAndTheOnlineChannelIsOpen()
		{
			// Port1's listener accepts, the blocked row's port does not, and the online channel is
			// open.
			Assert.True(MdsService.CanConnect(mds.Port1));
			Assert.False(MdsService.CanConnect(mds.BlockedPort));
			Assert.True(MdsService.CanConnect(mds.OnlinePort));

			// a terminal per listener: the server refuses a PDT whose previous session (on the other port) is still ending
			string[] pdtIds = { "PDT2", "PDT3" };
			int[] ports = { mds.Port1, mds.Port2 };
			for (int i = 0; i < ports.Length; i++)
			{
				using (PdtClient pdt = new PdtClient(ports[i]))
				{
					pdt.PdtId = pdtIds[i];
					// Ending a session is the smallest complete exchange: the reply must be a
					// SERVICE packet approving the end.
					byte[] end = pdt.Exchange(pdt.EndOfSession());
					Assert.Equal(PacketTypeEnum.SERVICE, CommonPacketParser.GetPacketType(end).Value);
					Assert.Equal(ServiceCodeEnum.END_OF_SESSION_APPROVED, SrvPackParser.GetServiceCode(end).Value);
				}
			}
		}

		[Fact]
		public void AnOperationNoPluginServesEndsTheSessionAndTheLogNamesIt()
		{
			using (PdtClient pdt = new PdtClient(mds.Port1))
			{
				pdt.PdtId = "PDT1";
				// No plug-in serves operation 99, so the server ends the session and the next
				// Receive fails on the closed socket.
				pdt.Send(pdt.Query(99));
				Assert.Throws<SocketDeviceException>(() => pdt.Receive());
			}
			// The log is polled for up to 10 seconds for the operation type, and its full text is
			// shown if the assertion fails.
			Assert.True(MdsService.WaitFor(() => mds.Log().Contains("operation type:99"), 10), mds.Log());
		}

		[Fact]
		public void ABadCrcGetsThreeRepeatRequestsThenAnErrorPacket()
		{
			using (PdtClient pdt = new PdtClient(mds.Port2))
			{
				pdt.PdtId = "PDT1";
				byte[] broken = pdt.Query(99);
				// Flipping the lowest bit of the last byte breaks the packet's check sum and
				// leaves its length intact.
				broken[broken.Length - 1] ^= 0x01;
				// The same broken packet gets a repeat request three times, and the fourth try is
				// answered with an ERROR packet.
				for (int i = 0; i < 3; i++)
					Assert.Equal(ServiceCodeEnum.REPSNSE_REQ, SrvPackParser.GetServiceCode(pdt.Exchange(broken)).Value);
				Assert.Equal(PacketTypeEnum.ERROR, CommonPacketParser.GetPacketType(pdt.Exchange(broken)).Value);
			}
		}

		[Theory]
		[InlineData("PDT-UNKNOWN")]
		[InlineData("PDT9")]
		public void AnUnregisteredOrBlockedPdtGetsTheUnknownPdtErrorAndTheServerKeepsServing(string pdtId)
		{
			using (PdtClient stranger = new PdtClient(mds.Port1))
			{
				stranger.PdtId = pdtId;
				// An unregistered id and the blocked PDT9 get the same error text; the server then
				// closes the connection, so Receive throws.
				byte[] error = stranger.Exchange(stranger.Query(99));
				Assert.Equal(PacketTypeEnum.ERROR, CommonPacketParser.GetPacketType(error).Value);
				Assert.StartsWith("Неизвестный идентификатор устройства", ((FieldString)ErrPackParser.GetErrMessage(error)).Value);
				Assert.Throws<SocketDeviceException>(() => stranger.Receive());
			}

			// A fresh session for a known PDT on the same port shows that the listener still
			// serves after the refusal.
			using (PdtClient pdt = new PdtClient(mds.Port1))
			{
				pdt.PdtId = "PDT1";
				Assert.Equal(ServiceCodeEnum.END_OF_SESSION_APPROVED, SrvPackParser.GetServiceCode(pdt.Exchange(pdt.EndOfSession())).Value);
			}
		}

		[Fact]
		public void TheRestaurantPluginIsListedStartedAsItsRowSaysAndReachedOverTheOnlinePort()
		{
			string log = mds.Log();
			// The service logs each plug-in with its state, and the row the fixture inserted makes
			// this one active.
			Assert.Contains("Plugin " + MdsService.RestaurantPluginId + " (Сервис ресторана): active", log);

			// The restaurant service is reached by .NET Remoting over TCP on the online port,
			// under the name from ServiceInterfaceNames.
			IRestaurantService restaurant = (IRestaurantService)Activator.GetObject(typeof(IRestaurantService),
				"tcp://127.0.0.1:" + mds.OnlinePort + "/" + ServiceInterfaceNames.RestaurantService);
			Assert.True(restaurant.IsRunning());
			Assert.Equal(1L, Convert.ToInt64(mds.Scalar("SELECT ISACTIVE FROM PDTPLUGINCFG WHERE PLUGINID = '" + MdsService.RestaurantPluginId + "'")));
		}

		[Fact]
		public void ThePumpProfilesOfTheDatabaseLoadWithTheSettings()
		{
			// a pump profile as the ScaleManager data script ships it (no DATAQUANTBINARY row), loaded as the program does
			mds.Scalar("INSERT INTO PUMPPROFILE (PROFILEID, PROFILENAME) VALUES (1, 'Основной');" +
				"INSERT INTO DATAPUMPCONFIG (PROFILEID, KEY, VALUE) VALUES (1, 'PINGTIME', '30000'), (1, 'DATAQUANT', '1000'), (1, 'REPLYTIMEOUT', '30000')," +
				"(1, 'ERRORBLOCKINGTIME', '10000'), (1, 'NUMRECONNECT', '3'), (1, 'PACKETSINTERVAL', '0'), (1, 'DIRMAXPACKETS', '0')");
			// Scalar runs the inserts as well. The settings manager reads the same file the
			// service was given, so it loads from this fixture's database.
			SettingsManager settings = new SettingsManager(Path.Combine(mds.Folder, "MobileDataServer.xml"));
			settings.LoadFileSettings();
			settings.LoadSettings();
			// The stored PINGTIME of 30000 comes back as 30.
			Assert.Equal(30, settings.Settings.GetDataPumpSettings(1)[DataPumpSyncSettingsKeys.PingTime]);
			// With no DATAQUANTBINARY row the binary quantum still loads as 1000.
			Assert.Equal(1000, settings.Settings.GetDataPumpSettings(1)[DataPumpSyncSettingsKeys.DataQuantBinary]);
		}
	}

	public class StoppedMdsService : MdsService
	{
		/// <summary>
		/// Its own database name lets this instance be stopped without touching the class fixture's
		/// service.
		/// </summary>
		public StoppedMdsService() : base("qr_mdsservice_mds_stop")
		{
		}
	}

	public class ServerStopTests
	{
		[Fact]
		public void StopClosesTheListenersAndTheOnlineChannel()
		{
			using (MdsService mds = new StoppedMdsService())
			{
				Assert.True(MdsService.CanConnect(mds.Port1));
				// After Stop, both listeners and the online port refuse connections, and the log
				// records the stop.
				mds.Stop();
				Assert.False(MdsService.CanConnect(mds.Port1));
				Assert.False(MdsService.CanConnect(mds.Port2));
				Assert.False(MdsService.CanConnect(mds.OnlinePort));
				Assert.Contains("Сервер мобильных устройств остановлен", mds.Log());
			}
		}
	}
}
