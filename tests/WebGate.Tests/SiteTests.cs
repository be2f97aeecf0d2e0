/*
 * Hosts the report viewer's site in a temporary folder behind nginx and fastcgi-mono-server4 and
 * drives it over HTTP the way a browser would. The SiteHost constructor copies the pages, rewrites
 * the gate port in Web.config, copies the test assemblies into bin, starts fastcgi and then nginx,
 * and returns once both ports accept connections. Send shares one cookie container, so the session
 * created at login carries over to later requests. Form rebuilds WebForms post data from a page's
 * hidden fields plus the inputs the caller names. One test runs against the real gate fixture; the
 * other points the site at a one-shot listener and checks the login's request line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace WebGate.Tests
{
	/// <summary>
	/// The report viewer's site (163) as the README hosts it: its pages and Web.config copied into a folder (Web.config
	/// pointing at the web gate server of the collection), the program's assemblies into its bin/, Debian's
	/// fastcgi-mono-server4 serving the folder and nginx in front of it, both on free 127.0.0.1 ports.
	/// </summary>
	public sealed class SiteHost : IDisposable
	{
		public readonly int Port = WebGateServerFixture.FreePort();
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "wt-web-site-" + Guid.NewGuid().ToString("N"));
		readonly Process fastcgi;
		readonly Process nginx;
		/// <summary>
		/// Every Send uses this container, so the session cookie set at login goes with each later
		/// page request.
		/// </summary>
		readonly CookieContainer cookies = new CookieContainer();

		public SiteHost(int gatePort)
		{
			string site = Path.Combine(Folder, "site");
			// RepositoryRoot climbs from the test binaries' folder to the first ancestor that
			// holds the site's project folder.
			string source = Path.Combine(RepositoryRoot(), "163_QuaneRenMP2003WebGatePluginWGFRV", "src");
			Directory.CreateDirectory(Path.Combine(site, "Forms"));
			Directory.CreateDirectory(Path.Combine(site, "bin"));
			File.Copy(Path.Combine(source, "Default.aspx"), Path.Combine(site, "Default.aspx"));
			// The Replace only takes effect when the ServerPort setting appears with exactly this
			// text and the value 8080; otherwise Web.config is copied unchanged and keeps its own
			// port.
			File.WriteAllText(Path.Combine(site, "Web.config"), File.ReadAllText(Path.Combine(source, "Web.config"))
				.Replace("<setting name=\"ServerPort\" serializeAs=\"String\"><value>8080</value>", "<setting name=\"ServerPort\" serializeAs=\"String\"><value>" + gatePort + "</value>"));
			foreach (string file in Directory.GetFiles(Path.Combine(source, "Forms"), "*.aspx"))
				File.Copy(file, Path.Combine(site, "Forms", Path.GetFileName(file)));
			File.Copy(Path.Combine(source, "Forms", "Plugin.Master"), Path.Combine(site, "Forms", "Plugin.Master"));
			// Every DLL beside the test assembly goes into bin, so the site loads the same build
			// the tests run against.
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
				File.Copy(file, Path.Combine(site, "bin", Path.GetFileName(file)));

			int fastcgiPort = WebGateServerFixture.FreePort();
			// /applications maps the virtual root to the site folder, and /socket makes the server
			// listen on the TCP port that nginx's fastcgi_pass points at.
			ProcessStartInfo start = new ProcessStartInfo("fastcgi-mono-server4",
				"/applications=/:" + site + " /socket=tcp:127.0.0.1:" + fastcgiPort);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			fastcgi = Process.Start(start);
			// Both redirected streams are read asynchronously so a full pipe buffer cannot stall
			// the server.
			fastcgi.BeginOutputReadLine();
			fastcgi.BeginErrorReadLine();

			string conf = Path.Combine(Folder, "nginx.conf");
			// With daemon and master_process off, the started process is nginx itself, so
			// Dispose's Kill ends it; its pid, logs and temp paths all live under Folder.
			File.WriteAllText(conf,
				"daemon off;\nmaster_process off;\npid " + Folder + "/nginx.pid;\nerror_log " + Folder + "/error.log;\nevents {}\nhttp {\n" +
				"  access_log off;\n  client_body_temp_path " + Folder + "/body;\n  fastcgi_temp_path " + Folder + "/fastcgi;\n" +
				"  proxy_temp_path " + Folder + "/proxy;\n  uwsgi_temp_path " + Folder + "/uwsgi;\n  scgi_temp_path " + Folder + "/scgi;\n" +
				"  server {\n    listen 127.0.0.1:" + Port + ";\n    root " + site + ";\n    index Default.aspx;\n    location / {\n" +
				"      fastcgi_pass 127.0.0.1:" + fastcgiPort + ";\n      include /etc/nginx/fastcgi_params;\n" +
				"      fastcgi_param PATH_INFO \"\";\n      fastcgi_param SCRIPT_FILENAME $document_root$fastcgi_script_name;\n    }\n  }\n}\n");
			start = new ProcessStartInfo("nginx", "-p " + Folder + " -e " + Folder + "/error.log -c " + conf);
			start.UseShellExecute = false;
			nginx = Process.Start(start);
			// nginx is awaited first while fastcgi keeps starting; fastcgi's port is then checked
			// separately.
			WaitForPort(Port, nginx);
			WaitForPort(fastcgiPort, fastcgi);
		}

		/// <summary>
		/// Tries to connect every 300 ms for up to 30 seconds, and throws early, naming the
		/// program, once that process has exited.
		/// </summary>
		static void WaitForPort(int port, Process process)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (true)
			{
				try
				{
					using (TcpClient client = new TcpClient())
						client.Connect(IPAddress.Loopback, port);
					return;
				}
				catch (SocketException)
				{
					if (DateTime.Now > end || process.HasExited)
						throw new InvalidOperationException(process.StartInfo.FileName + " did not start");
					Thread.Sleep(300);
				}
			}
		}

		static string RepositoryRoot()
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "163_QuaneRenMP2003WebGatePluginWGFRV")))
				dir = dir.Parent;
			return dir.FullName;
		}

		/// <summary>A GET, or a POST of the form fields, keeping the session's cookie; redirects are followed.</summary>
		public string Send(string pathAndQuery, IDictionary<string, string> form, out HttpStatusCode status)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + pathAndQuery);
			request.CookieContainer = cookies;
			request.Timeout = 60000;
			if (form != null)
			{
				StringBuilder data = new StringBuilder();
				// Joins URL-encoded pairs with '&'; for example, fields a="1 2" and b="x" become
				// "a=1+2&b=x".
				foreach (KeyValuePair<string, string> field in form)
					data.Append(data.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(field.Key)).Append('=').Append(HttpUtility.UrlEncode(field.Value));
				byte[] bytes = Encoding.UTF8.GetBytes(data.ToString());
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				using (Stream stream = request.GetRequestStream())
					stream.Write(bytes, 0, bytes.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				// A WebException that carries a response (404, 500, 503) is treated as an ordinary
				// answer, so the caller gets its status and body; a failure with no response is
				// rethrown.
				if (ex.Response == null)
					throw;
				response = (HttpWebResponse)ex.Response;
			}
			status = response.StatusCode;
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				string body = reader.ReadToEnd();
				response.Close();
				return body;
			}
		}

		/// <summary>The page's form fields as a browser posts them: the hidden ones and the named inputs given.</summary>
		public static Dictionary<string, string> Form(string page, params string[] idsAndValues)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			// A hidden input counts only when its type, name and value attributes appear in that
			// order; its value is HTML-decoded, as a browser would post it.
			foreach (Match hidden in Regex.Matches(page, "<input[^>]*type=\"hidden\"[^>]*name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\""))
				form[hidden.Groups[1].Value] = HttpUtility.HtmlDecode(hidden.Groups[2].Value);
			for (int i = 0; i < idsAndValues.Length; i += 2)
			{
				// Finds the input whose name ends in "$" plus the given id, the WebForms
				// naming-container form; for example, textBox0 matches "ctl00$Main$textBox0", and
				// that full name becomes the key.
				Match input = Regex.Match(page, "name=\"([^\"]*\\$" + Regex.Escape(idsAndValues[i]) + ")\"");
				Assert.True(input.Success, idsAndValues[i] + " is not on the page:\n" + page);
				form[input.Groups[1].Value] = idsAndValues[i + 1];
			}
			return form;
		}

		public void Dispose()
		{
			// Each process is killed if it is still running, with up to 10 seconds to exit, before
			// the folder holding its files is deleted.
			foreach (Process process in new Process[] { nginx, fastcgi })
			{
				if (process == null)
					continue;
				if (!process.HasExited)
				{
					process.Kill();
					process.WaitForExit(10000);
				}
				process.Dispose();
			}
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>
	/// The site on nginx and fastcgi-mono-server4 against the web gate server: a SAUSER logs in, opens a
	/// report's parameter form from the tree and asks for the report; without a licence the gate's 503 text shows.
	/// </summary>
	[Collection("webgateserver")]
	public class SiteTests
	{
		private readonly WebGateServerFixture fixture;

		public SiteTests(WebGateServerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void AUserLogsInOpensAReportsFormAndGetsTheLicenceText()
		{
			using (SiteHost site = new SiteHost(fixture.Port))
			{
				HttpStatusCode status;
				string page = site.Send("/", null, out status);
				Assert.Equal(HttpStatusCode.OK, status);
				Assert.Contains("textBoxPassword", page);

				// The button's name and value in the post are what lets WebForms raise its click
				// handler.
				page = site.Send("/Forms/AuthorizationForm.aspx", SiteHost.Form(page, "textBoxUserName", "Admin", "textBoxPassword", "secret", "buttonLogin", "Log in"), out status);
				Match link = Regex.Match(page, "href=\"([^\"]*ReportBlank\\.aspx\\?[^\"]*)\"");
				Assert.True(link.Success, page);

				// Decoding turns "&amp;" back into "&"; the part from ReportBlank onwards is then
				// put under /Forms/, whatever prefix the link had.
				string href = HttpUtility.HtmlDecode(link.Groups[1].Value);
				string blank = "/Forms/" + href.Substring(href.IndexOf("ReportBlank"));
				page = site.Send(blank, null, out status);
				Assert.Contains("'Продажи'", page);
				Assert.Contains("Период", page);

				// Posts back to the same form using the hidden fields of the page that was just
				// loaded.
				page = site.Send(blank, SiteHost.Form(page, "textBox0", "2026", "ButtonGetReport", "Get report"), out status);
				Assert.True(status == HttpStatusCode.OK, page);
				// The gate fixture has no licence, so its 503 text is expected inside a page the
				// site serves with 200.
				Assert.Contains("Нет лицензии", page);
			}
		}

		[Fact]
		public void TheLogInKeepsThePasswordOutOfTheGatesAddress()
		{
			TcpListener gate = new TcpListener(IPAddress.Loopback, 0);
			gate.Start();
			string requestLine = null;
			// Answers a single connection: it reads only the request line, replies with a 200
			// response and a one-byte body, then closes.
			Thread standIn = new Thread(delegate()
			{
				try
				{
					using (TcpClient client = gate.AcceptTcpClient())
					{
						requestLine = new StreamReader(client.GetStream()).ReadLine();
						byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 1\r\n\r\n0");
						client.GetStream().Write(answer, 0, answer.Length);
					}
				}
				catch (Exception)
				{
					// the listener stopped before a request came: requestLine stays null
				}
			});
			standIn.Start();
			try
			{
				using (SiteHost site = new SiteHost(((IPEndPoint)gate.LocalEndpoint).Port))
				{
					HttpStatusCode status;
					string page = site.Send("/", null, out status);
					site.Send("/Forms/AuthorizationForm.aspx", SiteHost.Form(page, "textBoxUserName", "Admin", "textBoxPassword", "secret", "buttonLogin", "Log in"), out status);
				}
				Assert.True(standIn.Join(20000));
				// The space right after Authorization shows that no query string follows, so the
				// password did not travel in the address.
				Assert.StartsWith("POST /" + QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport.PluginConst.PluginID + "/Authorization ", requestLine);
			}
			finally
			{
				// Stopping the listener also makes a still-pending AcceptTcpClient throw, which
				// the thread's catch absorbs.
				gate.Stop();
			}
		}
	}
}
