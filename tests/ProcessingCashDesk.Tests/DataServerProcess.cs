/*
 * Gives a test class its own running data server. It recreates a PostgreSQL database, picks a free
 * loopback port, and copies the test output's assemblies into a private temporary folder. It
 * writes a settings file there that points at that database and port, then starts the service
 * under mono-service. The constructor returns only once the port accepts a connection, so Address
 * is usable at once. Execute writes rows into the database the service reads, and Dispose stops
 * the process and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Npgsql;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The data server (230) the till's refund search asks, started as its README says (mono-service) from a folder of
	/// its own holding this assembly's DLLs, on a fresh DataServer database named for the assembly it is compiled into (qr_pcd_dataserver, or with its
	/// name) and a free SyncPort.
	/// </summary>
	public class DataServerProcess : IDisposable
	{
		/// <summary>
		/// The suffix keeps databases of different test assemblies apart: built into
		/// ProcessingCashDesk.Tests the name is just qr_pcd_dataserver, built into an assembly
		/// named A.B it becomes qr_pcd_dataserver_ab, and QR_TEST_DB_SUFFIX is appended last,
		/// adding nothing when unset.
		/// </summary>
		public static readonly string DbName = "qr_pcd_dataserver" + (typeof(DataServerProcess).Assembly.GetName().Name == "ProcessingCashDesk.Tests"
			? "" : "_" + typeof(DataServerProcess).Assembly.GetName().Name.Replace(".", "").ToLowerInvariant()) + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		public readonly int SyncPort;
		/// <summary>
		/// A new GUID per instance, so two fixtures never share a folder, settings file or lock
		/// file.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "qr-pcd-dataserver-" + Guid.NewGuid().ToString("N"));
		readonly Process service;

		public DataServerProcess()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = ProcessingCenter.Server;
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			// Connects to the postgres maintenance database because a database cannot be dropped
			// from a connection to itself; FORCE ends any sessions still attached to it.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			// a second test class's data server: the first one's pooled connections died with the dropped database
			NpgsqlConnection.ClearAllPools();
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);

			// Port 0 lets the operating system pick a free port; the listener is stopped at once
			// so the service can bind that same port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			SyncPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Directory.CreateDirectory(folder);
			// Only .dll, .exe and .config files are copied, so the service started from this
			// folder loads the assemblies of the current test build.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string extension = Path.GetExtension(file);
				if (extension == ".dll" || extension == ".exe" || extension == ".config")
					File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			string settings = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n";
			foreach (string[] parameter in new string[][] { new string[] { DBConst.SyncPort, SyncPort.ToString() },
				new string[] { DBConst.dbType, DBType.PostgreSQL.ToString() }, new string[] { DBConst.srvLocation, ProcessingCenter.Server },
				new string[] { DBConst.dbName, DbName }, new string[] { DBConst.login, "quaneren" }, new string[] { DBConst.psw, "quaneren" } })
				settings += string.Format("  <Parameter Name=\"{0}\" Value=\"{1}\" />\n", parameter[0], parameter[1]);
			File.WriteAllText(Path.Combine(folder, "DataServer.xml"), settings + "</Settings>\n");

			// -l puts the lock file and -d the working directory inside the private folder, where
			// DataServer.xml was just written.
			ProcessStartInfo start = new ProcessStartInfo("mono-service", "--debug -l:" + Path.Combine(folder, "DataServer.lock") + " -d:" + folder + " " +
				Path.Combine(folder, "QuaneRen.MP2003.DataServer.exe"));
			start.UseShellExecute = false;
			// MONO_IOMAP=all makes Mono resolve file paths case-insensitively and accept
			// backslashes.
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			service = Process.Start(start);
			// Polls every 300 ms for up to 40 seconds; the first connect that succeeds returns
			// from the constructor.
			DateTime end = DateTime.Now.AddSeconds(40);
			while (true)
			{
				try
				{
					using (TcpClient client = new TcpClient())
						client.Connect(IPAddress.Loopback, SyncPort);
					return;
				}
				catch (SocketException)
				{
					// A service that has already exited fails at once instead of waiting out the
					// deadline.
					if (DateTime.Now > end || service.HasExited)
						throw new InvalidOperationException("the data server did not start");
					Thread.Sleep(300);
				}
			}
		}

		public string Address
		{
			// The host:port form the tests write into the till's DATASERVERPATH.
			get { return "127.0.0.1:" + SyncPort; }
		}

		public void Execute(string sql)
		{
			// A fresh connection per call; several statements joined by semicolons run as one
			// command.
			using (NpgsqlConnection conn = new NpgsqlConnection(string.Format(
				"Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Database={0}", DbName)))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public void Dispose()
		{
			if (!service.HasExited)
			{
				// SIGTERM first so mono-service can stop the service in order; only if it is still
				// running after 30 seconds is it killed.
				Process.Start("kill", "-TERM " + service.Id).WaitForExit();
				if (!service.WaitForExit(30000))
					service.Kill();
			}
			service.Dispose();
			Directory.Delete(folder, true);
		}
	}
}
