/*
 * Runs the service for tests from a private copy of the test output folder. The constructor copies
 * the assemblies, writes a site, an alias folder and both settings files, starts mono-service with
 * its output captured, and waits until the management endpoint answers over remoting. Tests then
 * reach the service through Server and the web server through Get. Dispose stops the process and
 * deletes the folder, so one instance serves every test that shares it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.MPASPServer;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using QuaneRen.MP2003.ProcessingCenter.RemoteServiceBase;
using Xunit;

// FileSettings and the remoting client channel are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MPASPServer.Tests
{
	/// <summary>
	/// The MPASP service (210) under mono-service in a folder of its own: MPASPService.xml names the management
	/// port, MPASPServerSettings.xml the web server's HTTP port, the site root (index.html the start page) and the
	/// alias "shop" (Default.aspx), and starts the web server with the service.
	/// </summary>
	public sealed class MPASPServiceFixture : IDisposable
	{
		/// <summary>
		/// Field initializers run before the constructor body, so both ports and the folder are
		/// fixed before anything is written; the folder name carries a 32-digit hex Guid, so runs
		/// never share a folder.
		/// </summary>
		public readonly int ManagementPort = FreePort();
		public readonly int HttpPort = FreePort();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "mpasp-" + Guid.NewGuid().ToString("N"));
		public readonly string SiteFolder;
		public readonly string ShopFolder;
		private readonly Process service;
		private readonly StringBuilder output = new StringBuilder();
		private static bool clientChannel;

		public MPASPServiceFixture()
		{
			Directory.CreateDirectory(Folder);
			// Only .dll, .exe and .config files are copied, and mono-service loads the service
			// from there. File.Copy does not overwrite, but the folder was just created.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				string extension = Path.GetExtension(file);
				if (extension == ".dll" || extension == ".exe" || extension == ".config")
					File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
			}

			SiteFolder = Path.Combine(Folder, "site");
			ShopFolder = Path.Combine(Folder, "shop");
			Directory.CreateDirectory(SiteFolder);
			Directory.CreateDirectory(ShopFolder);
			File.WriteAllText(Path.Combine(SiteFolder, "index.html"), "<html><body>MPASP start page</body></html>");
			File.WriteAllText(Path.Combine(ShopFolder, "Default.aspx"),
				"<%@ Page Language=\"C#\" %>\n<html><body>Shop: <%= 6 * 7 %>, item <%= Request.QueryString[\"item\"] %></body></html>");

			// The web server's settings and aliases, in the file the server reads (MPASPServerSettings.xml).
			SettingsDataSet settings = new SettingsDataSet();
			// Each row pairs a numeric setting key with its string value; "1" turns on starting
			// the web server with the service, and the default indexes are one semicolon-separated
			// string.
			settings.SettingParam.AddSettingParamRow((int)SettingKey.Port, HttpPort.ToString());
			settings.SettingParam.AddSettingParamRow((int)SettingKey.IsStartupWithService, "1");
			settings.SettingParam.AddSettingParamRow((int)SettingKey.DefaultIndexes, "Default.aspx;index.html");
			settings.SettingParam.AddSettingParamRow((int)SettingKey.ServerRootDir, SiteFolder);
			settings.SettingParam.AddSettingParamRow((int)SettingKey.ServerStartPage, "index.html");
			// This one Guid ties the alias row to its parameter rows.
			Guid shop = Guid.NewGuid();
			settings.Alias.AddAliasRow(shop, "shop");
			settings.AliasParam.AddAliasParamRow(shop, (int)AliasParamKey.Path, ShopFolder);
			settings.AliasParam.AddAliasParamRow(shop, (int)AliasParamKey.Enabled, "1");
			settings.AliasParam.AddAliasParamRow(shop, (int)AliasParamKey.Description, "Shop");
			settings.AliasParam.AddAliasParamRow(shop, (int)AliasParamKey.StartupFile, "Default.aspx");
			settings.AliasParam.AddAliasParamRow(shop, (int)AliasParamKey.NotFoundPagePath, "");
			settings.WriteXml(Path.Combine(Folder, "MPASPServerSettings.xml"));

			// The management port (MPASPService.xml).
			FileSettings.Init(Path.Combine(Folder, "MPASPService.xml"));
			// Init names the file before SetParameter puts the management port in it.
			FileSettings.SetParameter("MPASPServerPort", ManagementPort);

			// The flag is static and guarded by the lock, so the client channel is registered once
			// per process even if the fixture is built again; ChannelServices throws on a second
			// channel of the same name.
			lock (typeof(MPASPServiceFixture))
			{
				if (!clientChannel)
					ChannelServices.RegisterChannel(new TcpClientChannel(), false);
				clientChannel = true;
			}

			// -l: and -d: put the lock file and the working directory in Folder. --debug keeps
			// mono-service in the foreground, so the started Process is the service itself and its
			// output reaches the pipes below.
			ProcessStartInfo start = new ProcessStartInfo("mono-service",
				"--debug -l:" + Path.Combine(Folder, "MPASPService.lock") + " -d:" + Folder + " " +
				Path.Combine(Folder, "QuaneRen.MP2003.MPASPService.exe"));
			start.UseShellExecute = false;
			// HTTPS certificates go where Mono's HttpListener looks for them: under the service's own home here.
			start.EnvironmentVariables["HOME"] = Path.Combine(Folder, "home");
			start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Folder, "home", ".config");
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			service = Process.Start(start);
			// Handlers are attached before the asynchronous reads begin, so no line is lost; they
			// run on pool threads, hence the lock that Output also takes.
			service.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (output) output.AppendLine(e.Data); };
			service.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (output) output.AppendLine(e.Data); };
			service.BeginOutputReadLine();
			service.BeginErrorReadLine();

			// Remoting calls fail until the service listens, so GetState is retried every 300 ms
			// for up to 30 seconds. An exited process ends the wait at once, and the exception
			// carries everything the service printed.
			DateTime end = DateTime.Now.AddSeconds(30);
			while (true)
			{
				try
				{
					Server.GetState();
					break;
				}
				catch (Exception)
				{
					if (DateTime.Now > end || service.HasExited)
						throw new InvalidOperationException("The MPASP service did not start: " + Output);
					Thread.Sleep(300);
				}
			}
		}

		public string Output
		{
			get { lock (output) return output.ToString(); }
		}

		public IRemoteServer Server
		{
			get
			{
				// Activator.GetObject only builds a proxy: nothing goes over the network until a
				// method is called, so each access is cheap and failures show at the first call.
				return (IRemoteServer)Activator.GetObject(typeof(IRemoteServer),
					"tcp://127.0.0.1:" + ManagementPort + "/" + RemoteServiceBaseConstants.ServiceRemoteObjectName);
			}
		}

		/// <summary>
		/// GET on the web server: the status code and the body.
		/// </summary>
		public HttpStatusCode Get(string path, out string body)
		{
			return Fetch("http://127.0.0.1:" + HttpPort + path, out body);
		}

		/// <summary>
		/// GET of an address; a server certificate is taken as it is (the test certificate is self-signed).
		/// </summary>
		public HttpStatusCode Get(Uri address, out string body)
		{
			return Fetch(address.ToString(), out body);
		}

		/// <summary>
		/// Non-success HTTP replies arrive as a WebException that carries the response; that
		/// response is read like any other, so callers get 404 and similar codes as values. A
		/// WebException without a response, such as a refused connection, is rethrown.
		/// </summary>
		private static HttpStatusCode Fetch(string address, out string body)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
			request.ServerCertificateValidationCallback = delegate { return true; };
			request.Timeout = 120000;
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e)
			{
				if (e.Response == null)
					throw;
				response = (HttpWebResponse)e.Response;
			}
			using (response)
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				body = reader.ReadToEnd();
				return response.StatusCode;
			}
		}

		public void Dispose()
		{
			// SIGTERM lets mono-service stop the service in an orderly way; after 20 seconds the
			// process is killed.
			if (!service.HasExited)
			{
				Process.Start("kill", "-TERM " + service.Id).WaitForExit();
				if (!service.WaitForExit(20000))
					service.Kill();
			}
			service.Dispose();
			Directory.Delete(Folder, true);
		}

		public static int FreePort()
		{
			// Port 0 lets the OS choose a free loopback port; the listener is stopped at once and
			// only the number is returned.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}
}
