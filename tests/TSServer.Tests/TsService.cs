using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Npgsql;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using QuaneRen.MP2003.TSServer.RemoteAccess;

namespace TSServer.Tests
{
	/// <summary>
	/// The TS server's service (275) under mono-service, in a folder of its own holding the programs' DLLs, on a fresh
	/// DataServer database of the PostgreSQL on 127.0.0.1:54329 marked as the TS server's (MPDBINFO TsServerManager 4.3).
	/// TSSERVERCFG: system 1, run on startup, the extra rows the caller gives; the remoting port is a free one.
	/// </summary>
	public class TsService : IDisposable
	{
		private const string server = "127.0.0.1:54329";
		private static bool clientChannel;

		public readonly string DbName;
		public readonly int Port = FreePort();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "qr-ts-" + Guid.NewGuid().ToString("N"));
		private int pid;

		public TsService(string dbName, string extraSql) : this(dbName, extraSql, false)
		{
		}

		/// <param name="tillTables">The database also holds the till's tables (098's CashDesk script), as the README has it
		/// for a server whose engine runs.</param>
		public TsService(string dbName, string extraSql, bool tillTables)
		{
			// a run of one's own takes QR_TEST_DB_SUFFIX, so that runs beside it don't drop its database
			DbName = dbName + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
			dbName = DbName;
			DBParam p = DbParam();
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);
			Execute("INSERT INTO MPDBINFO (INFOKEY, INFOVAL) VALUES ('APPL', 'TsServerManager'), ('VER', '4.3');" +
				"INSERT INTO TSSERVERCFG (KEY, VALUE) VALUES (16, '1'), (15, '1');");
			// The tables both scripts hold stay the DataServer's, and so does its MPDBINFO.
			if (tillTables)
				foreach (string statement in GatePassTests.TillScript())
					try
					{
						Execute(statement);
					}
					catch (PostgresException)
					{
					}
			Execute(extraSql);

			Directory.CreateDirectory(Folder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string name = Path.GetFileName(file);
				string extension = Path.GetExtension(file);
				if ((extension == ".dll" || extension == ".exe" || extension == ".config") &&
					!name.StartsWith("TSServer.Tests") && !name.StartsWith("xunit") && !name.StartsWith("testhost"))
					File.Copy(file, Path.Combine(Folder, name));
			}
			File.WriteAllText(Path.Combine(Folder, "TSServer.xml"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" + Parameter("TSServerRemotingPort", Port) +
				Parameter(DBConst.dbType, DBType.PostgreSQL) + Parameter(DBConst.srvLocation, server) +
				Parameter(DBConst.dbName, dbName) + Parameter(DBConst.login, p.Login) + Parameter(DBConst.psw, p.Password) +
				"</Settings>\n");
			Start();
		}

		/// <summary>Starts the service as the service manager does and waits until its manager answers.</summary>
		public void Start()
		{
			lock (typeof(TsService))
			{
				if (!clientChannel)
					ChannelServices.RegisterChannel(new TcpClientChannel(), false);
				clientChannel = true;
			}

			string lockFile = Path.Combine(Folder, "ts.lock");
			ProcessStartInfo start = new ProcessStartInfo("mono-service", "--debug -l:" + lockFile + " -d:" + Folder + " " +
				Path.Combine(Folder, "QuaneRen.MP2003.TSServer.Host.exe"));
			start.UseShellExecute = false;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			Process.Start(start).WaitForExit(20000);
			if (!WaitFor(() => File.Exists(lockFile), 20))
				throw new InvalidOperationException("the service did not start:\n" + Log());
			pid = int.Parse(File.ReadAllText(lockFile).Trim());
			// Ready when the manager answers and its start on startup is over.
			if (!WaitFor(Answers, 60))
				throw new InvalidOperationException("the server does not answer:\n" + Log());
		}

		public IRemoteServer Server
		{
			get
			{
				return (IRemoteServer)Activator.GetObject(typeof(IRemoteServer),
					"tcp://127.0.0.1:" + Port + "/" + RemoteServiceBaseConstants.ServiceRemoteObjectName);
			}
		}

		/// <summary>Stops the service as the service manager does and waits for its process to end.</summary>
		public void Stop()
		{
			if (pid == 0)
				return;
			Process.Start("kill", "-TERM " + pid).WaitForExit();
			WaitFor(() => !Directory.Exists("/proc/" + pid), 40);
			pid = 0;
		}

		public string Log()
		{
			string folder = Path.Combine(Folder, "Log");
			string text = "";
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

		public void Execute(string sql)
		{
			using (NpgsqlConnection conn = Open())
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
		}

		public void Dispose()
		{
			Stop();
			Directory.Delete(Folder, true);
		}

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

		private bool Answers()
		{
			try
			{
				return !Server.GetState().IsDbUpdating;
			}
			catch (Exception)
			{
				return false;
			}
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
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
