using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter;
using Xunit;

// FileSettings, the remoting channels and the server singletons are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProcessingCenter.Tests
{
	/// <summary>
	/// A fresh ProcessingServer database and the server started as 173's OnStart starts it: the management
	/// server (MonitorServer) on one free 127.0.0.1 port, the account service on another. The database is a root
	/// center (system 5) with currency 1 (rate 1), a deposit account type 10, client group 1 (person), client 100
	/// with payment card P100, sales area 1 of firm 1 and payment scheme 1 (account type 10 in currency 1).
	/// </summary>
	public class ProcessingCenterFixture : IDisposable
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		/// <summary>One database per test assembly (this fixture also serves ProcessingCenterPlugin.Tests).</summary>
		public static readonly string DbName = "qr_" + typeof(ProcessingCenterFixture).Assembly.GetName().Name.Replace(".", "_").ToLowerInvariant();
		public const int SystemId = 5;

		public readonly int ManagerPort;
		public readonly int AccountPort;

		public ProcessingCenterFixture()
		{
			DBParam p = DbParam();
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.ProcessingServer);

			ManagerPort = FreePort();
			AccountPort = FreePort();
			Execute(string.Format(
				"DELETE FROM PCSERVERCFG;" +
				"INSERT INTO PCSERVERCFG (KEY, VALUE) VALUES ({0}, '{1}'), ({2}, '1'), ({3}, '{4}'), ({5}, '0');",
				SyncConst.PCServerCfg.SystemID, SystemId, SyncConst.PCServerCfg.IsRootPC,
				SyncConst.PCServerCfg.PCServicePort, AccountPort, SyncConst.PCServerCfg.RunOnStartup) +
				"INSERT INTO CURRENCY (CURRENCYID, CURRENCYNAME, CURRENCYRATE) VALUES (1, 'RUB', 1);" +
				"INSERT INTO ACCOUNTTYPE (ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE, ACCOUNTKINDVALUE, MAXCREDIT) VALUES (10, 'Deposit', 4, 1, 0);" +
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (1, 'Persons', 1);" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (100, 1, 'Ivanov', 0);" +
				"INSERT INTO DCARD (DCARDID, CLNTID, DCARDCODE, ISPAYMENT, LOCKED) VALUES ('P100', 100, 'P100', 1, 0);" +
				"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID) VALUES (1, 'Hall', 1);" +
				"INSERT INTO PAYMENTSCHEME (PAYMENTSCHEMEID, ITEMORDER, ACCOUNTTYPEID, CURRENCYID) VALUES (1, 1, 10, 1);");

			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProcessingServer.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter("ProcessingManagerPort", ManagerPort);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password);

			ProcessingManager.Instance.Start();
		}

		public void Dispose()
		{
			ProcessingManager.Instance.Stop();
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

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public IRemoteServer Remote()
		{
			return Remote(ManagerPort);
		}

		public static IRemoteServer Remote(int port)
		{
			return (IRemoteServer)Activator.GetObject(typeof(IRemoteServer), "tcp://127.0.0.1:" + port + "/MonitorServer");
		}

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
		/// Waits until the query gives true (the database cleaner works in its own thread).
		/// </summary>
		public static bool WaitFor(string conditionSql)
		{
			for (int i = 0; i < 150; i++)
			{
				if (Convert.ToBoolean(Scalar(conditionSql)))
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
	}

	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<ProcessingCenterFixture>
	{
	}
}
