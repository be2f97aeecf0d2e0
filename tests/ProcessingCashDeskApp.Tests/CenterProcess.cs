/*
 * Starts a real processing center for the till's tests. It recreates a PostgreSQL database and
 * fills its configuration and reference rows. It then copies the test binaries and a generated
 * settings file into a temporary folder and launches the service there under mono-service. The
 * constructor returns only once the account service answers, so tests sharing the fixture can call
 * Accounts() at once. Dispose stops the service through the process ID from the lock file and then
 * removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.Service;
using Xunit;

// The till's Program, session manager and settings are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProcessingCashDeskApp.Tests
{
	/// <summary>
	/// The processing center as 173 starts it (mono-service, in a folder of its own holding the test's DLLs and its
	/// ProcessingServer.xml: the till's settings file is the program's own) on a fresh ProcessingServer database
	/// (qr_pcd_app_center and QR_TEST_DB_SUFFIX, 127.0.0.1:54329): a root center with currency 1, the account types
	/// 10 deposit, 11 bonus, 12 pawning, client 100 of group 1, firm 1 and sales area 2.
	/// </summary>
	public sealed class CenterProcess : IDisposable
	{
		public readonly string DbName = "qr_pcd_app_center" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		/// <summary>
		/// Picked once per fixture; it is stored as the PCServicePort setting, so it is the address
		/// every Accounts() proxy connects to.
		/// </summary>
		public readonly int AccountPort = FreePort();
		readonly string folder = Path.Combine(Path.GetTempPath(), "qr-pcd-center-" + Guid.NewGuid().ToString("N"));
		readonly int pid;

		public CenterProcess()
		{
			string connection = "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Pooling=false;Database=";
			using (NpgsqlConnection conn = new NpgsqlConnection(connection + "postgres"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = "127.0.0.1:54329";
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			PostgrePublicHelper.CreateDb(p, SystemType.ProcessingServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(connection + DbName))
			{
				conn.Open();
				// The stored configuration is replaced whole: system 5, root center, service port
				// AccountPort and start on startup. The constructor never calls Start before
				// waiting for the account service, so it relies on that last setting.
				new NpgsqlCommand(string.Format(
					"DELETE FROM PCSERVERCFG;" +
					"INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES ({0}, '5'), ({1}, '1'), ({2}, '{3}'), ({4}, '1');",
					SyncConst.PCServerCfg.SystemID, SyncConst.PCServerCfg.IsRootPC, SyncConst.PCServerCfg.PCServicePort, AccountPort,
					SyncConst.PCServerCfg.RunOnStartup) +
					"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (1, 'RUB', 1);" +
					"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES " +
					"(10, 'Deposit', 4, 1, 0), (11, 'Bonus', 4, 2, 0), (12, 'Pawning', 4, 1, 0);" +
					"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (1, 'Persons', 1);" +
					"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0);" +
					"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop');" +
					"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID) VALUES (2, 'Hall', 1);", conn).ExecuteNonQuery();
			}

			Directory.CreateDirectory(folder);
			// Only .dll, .exe and .config files from the test output are copied. This gives the
			// service a folder of its own and so a ProcessingServer.xml of its own.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string extension = Path.GetExtension(file);
				if (extension == ".dll" || extension == ".exe" || extension == ".config")
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			File.WriteAllText(Path.Combine(folder, "ProcessingServer.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
				Parameter("ProcessingManagerPort", FreePort()) + Parameter(DBConst.dbType, DBType.PostgreSQL) +
				Parameter(DBConst.srvLocation, p.ServerLocation) + Parameter(DBConst.dbName, DbName) +
				Parameter(DBConst.login, p.Login) + Parameter(DBConst.psw, p.Password) + "</Settings>\n");

			string lockFile = Path.Combine(folder, "center.lock");
			ProcessStartInfo start = new ProcessStartInfo("mono-service", "-l:" + lockFile + " -d:" + folder + " " +
				Path.Combine(folder, "QuaneRen.MP2003.ProcessingServer.exe"));
			start.UseShellExecute = false;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			// The launcher gets up to 20 seconds to return; the lock file, checked next, is what
			// shows that the service is up.
			Process.Start(start).WaitForExit(20000);
			if (!WaitFor(delegate { return File.Exists(lockFile); }, 20))
				throw new InvalidOperationException("the processing center did not start");
			// The lock file holds the service's process ID, which Dispose uses to stop it.
			pid = int.Parse(File.ReadAllText(lockFile).Trim());
			// Loading client 100's accounts is the readiness probe: any exception counts as not
			// ready yet, and the probe is retried for up to 60 seconds.
			if (!WaitFor(delegate { try { Accounts().LoadAccounts(100, false); return true; } catch (Exception) { return false; } }, 60))
				throw new InvalidOperationException("the account service does not answer");
		}

		public string Address
		{
			get { return "127.0.0.1:" + AccountPort; }
		}

		public IAccountService Accounts()
		{
			return AccountFactory.CreateRemoteService(Address, 30);
		}

		public void Dispose()
		{
			if (pid != 0)
			{
				Process.Start("kill", "-TERM " + pid).WaitForExit();
				// Waits up to 40 seconds for /proc/<pid> to vanish, so the service has exited
				// before its folder is deleted.
				WaitFor(delegate { return !Directory.Exists("/proc/" + pid); }, 40);
			}
			Directory.Delete(folder, true);
		}

		static string Parameter(string name, object value)
		{
			return "  <Parameter Name=\"" + name + "\" Value=\"" + value + "\" />\n";
		}

		static int FreePort()
		{
			// Binding to port 0 lets the system choose an unused loopback port, which is read back
			// and released for the caller to bind later.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static bool WaitFor(Func<bool> done, int seconds)
		{
			// Polls every 200 ms and returns true as soon as done holds. It returns false only
			// once the deadline has passed with done still false.
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.Now > end)
					return false;
				System.Threading.Thread.Sleep(200);
			}
			return true;
		}
	}

	/// <summary>
	/// xUnit creates one CenterProcess for all test classes in the "center" collection and disposes
	/// it after the last of them.
	/// </summary>
	[CollectionDefinition("center")]
	public class CenterCollection : ICollectionFixture<CenterProcess>
	{
	}
}
