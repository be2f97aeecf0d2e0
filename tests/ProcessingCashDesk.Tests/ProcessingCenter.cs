/*
 * A single processing center shared by every test class in the "center" collection: xUnit builds
 * it before the first of them and disposes it after the last. The constructor drops and recreates
 * the PostgreSQL database, then seeds the config, currency, account types, clients, firm and sales
 * area through Execute. After that it writes a fresh settings file for the manager and starts
 * ProcessingManager. Last, it starts the remote account service through the manager's monitor
 * endpoint. Tills reach that service at Address.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter;
using Xunit;

// The session manager, the profile, FileSettings and the remoting channels are process-wide: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The processing center the till talks to, started as 173 starts it, on a fresh ProcessingServer database
	/// (qr_pcd_center) on 127.0.0.1: a root center with currency 1, client 100 and the account types the till's profile
	/// names (10 deposit, 11 bonus, 12 pawning, 13 credit); clients 100, 101 and 102.
	/// </summary>
	public class ProcessingCenter : IDisposable
	{
		/// <summary>
		/// The PostgreSQL server the center's database lives on, a fixed loopback port.
		/// </summary>
		public const string Server = "127.0.0.1:54329";
		/// <summary>
		/// The environment suffix gives each run its own database name; an unset variable adds
		/// nothing.
		/// </summary>
		public static readonly string DbName = "qr_pcd_center" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		public readonly int AccountPort;

		public ProcessingCenter()
		{
			DBParam p = DbParam();
			// Connects to the postgres database, because the target database can't be dropped from
			// a connection to itself.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				// WITH (FORCE) makes PostgreSQL drop the database even while connections to it
				// remain.
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			// Creates the database and its ProcessingServer schema from scratch.
			PostgrePublicHelper.CreateDb(p, SystemType.ProcessingServer);

			// The port is chosen first because it goes into PCServicePort in the config rows
			// below.
			AccountPort = FreePort();
			// Clears PCSERVERCFG first, so only these values hold: system ID 5, root center on,
			// service on AccountPort, RunOnStartup off. The rest seeds the reference data the
			// till's profile points at.
			Execute(string.Format(
				"DELETE FROM PCSERVERCFG;" +
				"INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES ({0}, '5'), ({1}, '1'), ({2}, '{3}'), ({4}, '0');",
				SyncConst.PCServerCfg.SystemID, SyncConst.PCServerCfg.IsRootPC,
				SyncConst.PCServerCfg.PCServicePort, AccountPort, SyncConst.PCServerCfg.RunOnStartup) +
				"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (1, 'RUB', 1);" +
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES " +
				"(10, 'Deposit', 4, 1, 0), (11, 'Bonus', 4, 2, 0), (12, 'Pawning', 4, 1, 0), (13, 'Credit', 3, 1, 1000);" +
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (1, 'Persons', 1);" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0), (101, 1, 'Petrov', 0), (102, 1, 'Sidorov', 0);" +
				"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID) VALUES (2, 'Hall', 1);");

			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessingServer.xml");
			// Deletes the settings file so no value from an earlier run carries over.
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			int managerPort = FreePort();
			FileSettings.SetParameter("ProcessingManagerPort", managerPort);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, "quaneren");
			FileSettings.SetParameter(DBConst.psw, "quaneren");
			// Starts after every setting is written, so the manager sees the database and its
			// manager port.
			ProcessingManager.Instance.Start();
			// The account service starts as the management console starts it.
			IRemoteServer remote = (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), "tcp://127.0.0.1:" + managerPort + "/MonitorServer");
			// The service is started only when it isn't already running.
			if (!remote.GetState().IsRunning)
			{
				remote.Start();
			}
		}

		public string Address
		{
			get { return "127.0.0.1:" + AccountPort; }
		}

		public void Dispose()
		{
			// Stops the manager; the database stays until the next run drops it.
			ProcessingManager.Instance.Stop();
		}

		static DBParam DbParam()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			return p;
		}

		static int FreePort()
		{
			// Port 0 makes the OS pick a free loopback port, which is read back and released for
			// the center to bind.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public static void Execute(string sql)
		{
			// Opens a new connection to the center's database for each call; one string may hold
			// several statements.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam()) + "Database = " + DbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}
	}

	/// <summary>
	/// Ties the "center" collection name to the ProcessingCenter fixture.
	/// </summary>
	[CollectionDefinition("center")]
	public class CenterCollection : ICollectionFixture<ProcessingCenter>
	{
	}
}
