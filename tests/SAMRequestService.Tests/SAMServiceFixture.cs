/*
 * Prepares the shared environment once for every class in the service collection. It recreates and
 * seeds the database, writes the service's settings file and starts the request service in this
 * process; Dispose stops it. Static helpers run SQL on fresh connections and poll for results the
 * service produces on its own thread. Remote gives a remoting proxy to the running service.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService;
using Xunit;

// FileSettings, the remoting channel and the service singleton are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SAMRequestService.Tests
{
	/// <summary>
	/// A fresh DataServer database and the service started as 174's OnStart starts it, remoting on a free
	/// 127.0.0.1 port. The database holds one client group, company group, clients 100 and 101 (locked), cards C100 and C101 (locked),
	/// company (200) and client form (1, items 1 and 2).
	/// </summary>
	public class SAMServiceFixture : IDisposable
	{
		/// <summary>
		/// The loop test writes these same server, credential and name values into the data
		/// server's settings, so both services use one database.
		/// </summary>
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_samrequest";
		/// <summary>
		/// Must equal the SystemId row seeded into SAMSERVICECFG.
		/// </summary>
		public const int SystemId = 77;

		public readonly int Port;

		public SAMServiceFixture()
		{
			DBParam p = DbParam();
			// Connects to the postgres database, because a database cannot be dropped over a
			// connection to itself; WITH (FORCE) ends other sessions on it first.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);
			// SAMSERVICECFG sets the system id, starts the service on startup and sets its
			// iteration and database-error timeouts.
			Execute(
				"INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('APPL', 'MarketPlaceManager'), ('VER', '4.0');" +
				"INSERT INTO SAMSERVICECFG (PARAMNAME, PARAMVALUE) VALUES ('SystemId', '77'), ('RunOnStartup', '1'), ('InterationTimeout', '200'), ('DbErrorTimeout', '1000');" +
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME) VALUES (1, 'Retail');" +
				"INSERT INTO COMPANYGRP (COMPANYGRPID) VALUES (1);" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0), (101, 1, 'Petrov', 1);" +
				"INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, LOCKED) VALUES ('C100', 100, 'C100', 0), ('C101', 101, 'C101', 1);" +
				"INSERT INTO COMPANY (COMPANYID, COMPANYGRPID, COMPANYNAME, REGISTRYNUM, TAXIDENTNUM, PAYVAT) VALUES (200, 1, 'Old name', 'R200', 'T200', 0);" +
				"INSERT INTO CLNTFORM (CLNTFORMID, CLNTFORMNAME) VALUES (1, 'Survey');" +
				"INSERT INTO CLNTFORMITEMS (CLNTFORMID, CLNTFORMITEMID, CLNTFORMITEM) VALUES (1, 1, 'Pets'), (1, 2, 'Car');");

			// Binds port 0 to get an unused port from the OS and releases it for the remoting
			// channel.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAMRequestService.xml");
			// Deleting the file first makes FileSettings start empty and hold only the parameters
			// set below.
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter("SAMRequestServiceRemotingPort", Port);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);

			// Started last, once the database and the settings file both exist, since the service
			// reads them.
			RequestServiceManager.Instance.Start();
		}

		public static DBParam DbParam()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = DbName;
			p.Login = Login;
			p.Password = Password;
			return p;
		}

		public IRemoteServer Remote()
		{
			// Activator.GetObject only builds a proxy; the service is contacted on the first call
			// made through it.
			return (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), "tcp://127.0.0.1:" + Port + "/MonitorServer");
		}

		/// <summary>
		/// Each call opens and closes its own connection; Npgsql sends every statement in the
		/// string as one command.
		/// </summary>
		public static void Execute(string sql)
		{
			using (NpgsqlConnection conn = Open())
			{
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql)
		{
			using (NpgsqlConnection conn = Open())
			{
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		/// <summary>
		/// Waits until the query gives a non-zero count (the service works in its own thread).
		/// </summary>
		public static bool WaitFor(string countSql)
		{
			// 150 polls 100 ms apart give about 15 s. A query that returns no row yields null, and
			// Convert.ToInt64(null) is 0, so the loop keeps waiting.
			for (int i = 0; i < 150; i++)
			{
				if (Convert.ToInt64(Scalar(countSql)) > 0)
					return true;
				Thread.Sleep(100);
			}
			return false;
		}

		static NpgsqlConnection Open()
		{
			NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam()) + "Database = " + DbName + ";");
			conn.Open();
			return conn;
		}

		public void Dispose()
		{
			RequestServiceManager.Instance.Stop();
		}
	}

	/// <summary>
	/// Binds the name "service" to one SAMServiceFixture shared by every class in that collection.
	/// </summary>
	[CollectionDefinition("service")]
	public class ServiceCollection : ICollectionFixture<SAMServiceFixture>
	{
	}
}
