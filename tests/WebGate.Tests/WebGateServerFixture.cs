/*
 * Runs the web gate server as a separate process under mono-service, against its own PostgreSQL
 * database, and waits until it accepts TCP connections. The constructor recreates the database,
 * stores the port, pool and IP filter rows, calls the partial Setup hook, copies the build output
 * into a temporary folder, writes the settings XML there, then starts the process and polls the
 * port. Output collects the process's stdout and stderr and Log reads its log file; both go into
 * the startup failure message. Dispose sends SIGTERM, kills the process if it has not exited after
 * 20 seconds, and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;

namespace WebGate.Tests
{
	/// <summary>
	/// The web gate server (240) under mono-service in a folder of its own: its WebGateServer.xml names a fresh
	/// MobileDataServer database (qr_gateserver_webgate, from 098's shipped script) whose WEBGATECFG rows give the port (free,
	/// on 127.0.0.1), the pool and the IP filter 127.0.0.1, and whose WEBGATEPLUGINCFG rows the plug-ins turned on.
	/// </summary>
	public sealed partial class WebGateServerFixture : IDisposable
	{
		/// <summary>
		/// A name of its own, so this fixture and WebGateFixture never drop each other's database.
		/// </summary>
		public const string DbName = "qr_gateserver_webgate";

		/// <summary>
		/// Set by the field initializer, before the constructor body, so it is known when it is
		/// written into WEBGATECFG.
		/// </summary>
		public readonly int Port = FreePort();
		/// <summary>
		/// A GUID in N format (32 hex digits, no dashes) keeps each fixture's folder apart.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "qr-gateserver-webgate-" + Guid.NewGuid().ToString("N"));
		private readonly Process service;
		/// <summary>
		/// Appended to from the process's reader threads, so every access takes a lock on it.
		/// </summary>
		private readonly StringBuilder output = new StringBuilder();

		public WebGateServerFixture()
		{
			DBParam p = DbParam();
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			// WEBGATECFG keys of 137's SettingsMain: 1 port, 3 pool size, 5 IP filter
			Execute("INSERT INTO WEBGATECFG (CFGKEY, CFGVALUE) VALUES (1, '" + Port + "'), (3, '4'), (5, '127.0.0.1;')");
			// A partial method that no part implements makes this call do nothing, so the server
			// then starts with no plug-in rows added.
			Setup(this);

			Directory.CreateDirectory(Folder);
			// Only top-level files are copied, and only .dll, .exe, .config and .fr3 files that do
			// not belong to the test assembly or the test runner.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string name = Path.GetFileName(file);
				string extension = Path.GetExtension(file);
				if ((extension == ".dll" || extension == ".exe" || extension == ".config" || extension == ".fr3")
					&& !name.StartsWith("WebGate.Tests") && !name.StartsWith("xunit") && !name.StartsWith("Microsoft.TestPlatform") && !name.StartsWith("Microsoft.VisualStudio")
					&& !name.StartsWith("testhost"))
					File.Copy(file, Path.Combine(Folder, name));
			}
			File.WriteAllText(Path.Combine(Folder, "WebGateServer.xml"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Settings>\n" +
				"  <Parameter Name=\"dbType\" Value=\"PostgreSQL\" />\n" +
				"  <Parameter Name=\"srvLocation\" Value=\"" + WebGateFixture.Server + "\" />\n" +
				"  <Parameter Name=\"dbName\" Value=\"" + DbName + "\" />\n" +
				"  <Parameter Name=\"login\" Value=\"" + WebGateFixture.Login + "\" />\n" +
				"  <Parameter Name=\"psw\" Value=\"" + WebGateFixture.Password + "\" />\n</Settings>\n");

			// Both the lock file and the working directory lie inside Folder, so Dispose's delete
			// removes them too.
			ProcessStartInfo start = new ProcessStartInfo("mono-service",
				"--debug -l:" + Path.Combine(Folder, "WebGateServer.lock") + " -d:" + Folder + " " +
				Path.Combine(Folder, "QuaneRen.MP2003.WebGateServer.exe"));
			start.UseShellExecute = false;
			// MONO_IOMAP=all makes Mono ignore case and accept backslashes in file paths.
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			service = Process.Start(start);
			// The handlers are attached before BeginOutputReadLine starts the reads; at end of
			// stream e.Data is null, which appends an empty line.
			service.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (output) output.AppendLine(e.Data); };
			service.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (output) output.AppendLine(e.Data); };
			service.BeginOutputReadLine();
			service.BeginErrorReadLine();

			// Tries to connect every 300 ms for up to 30 seconds; a successful connect means the
			// server is listening, and an exited process ends the wait at once.
			DateTime end = DateTime.Now.AddSeconds(30);
			while (true)
			{
				try
				{
					using (TcpClient client = new TcpClient())
					{
						client.Connect(IPAddress.Loopback, Port);
					}
					break;
				}
				catch (SocketException)
				{
					if (DateTime.Now > end || service.HasExited)
						throw new InvalidOperationException("The web gate server did not start: " + Output + Log);
					Thread.Sleep(300);
				}
			}
		}

		/// <summary>What a test adds to the database before the server starts (the plug-ins turned on, their rows).</summary>
		static partial void Setup(WebGateServerFixture fixture);

		public string Output
		{
			get { lock (output) return output.ToString(); }
		}

		/// <summary>The server's log (Log/QuaneRen.MP2003.WebGateServer.log in its folder).</summary>
		public string Log
		{
			get
			{
				string path = Path.Combine(Folder, "Log", "QuaneRen.MP2003.WebGateServer.log");
				// Empty until the server has written its log.
				if (!File.Exists(path))
					return string.Empty;
				// FileShare.ReadWrite lets the file be read while the server still holds it open
				// for writing.
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
					return reader.ReadToEnd();
			}
		}

		public bool IsRunning
		{
			get { return !service.HasExited; }
		}

		/// <summary>
		/// Works as WebGateFixture.Get does: an error status is returned with its body, and only
		/// failures with no response are rethrown.
		/// </summary>
		public HttpWebResponse Get(string pathAndQuery, out string body)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + pathAndQuery);
			request.Timeout = 20000;
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				if (ex.Response == null)
					throw;
				response = (HttpWebResponse)ex.Response;
			}
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			response.Close();
			return response;
		}

		/// <summary>
		/// Copies WebGateFixture's server, login and password, changing only the database name.
		/// </summary>
		public static DBParam DbParam()
		{
			DBParam p = WebGateFixture.DbParam();
			p.DBName = DbName;
			return p;
		}

		public static void Execute(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam()) + "Database = " + DbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public void Dispose()
		{
			if (!service.HasExited)
			{
				// SIGTERM lets mono-service stop the service normally; Kill is used only if it has
				// not exited 20 seconds later.
				Process.Start("kill", "-TERM " + service.Id).WaitForExit();
				if (!service.WaitForExit(20000))
					service.Kill();
			}
			service.Dispose();
			// Recursive, so the copied files, the lock file and the Log folder go with it.
			Directory.Delete(Folder, true);
		}

		/// <summary>
		/// Binds port 0 so the OS assigns a free port, reads it, then releases it for the server.
		/// </summary>
		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
