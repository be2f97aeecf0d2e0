/*
 * Checks the web server inside the shared service from outside: pages over HTTP, stop and start
 * over remoting, and HTTPS after a settings change. Each test leaves the service running plain
 * HTTP in finally.
 */
using System;
using System.IO;
using System.Net;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
using QuaneRen.MP2003.MPASPServer.SettingsSupport;
using Xunit;

namespace MPASPServer.Tests
{
	[Collection("service")]
	public class ServerTests
	{
		private readonly MPASPServiceFixture server;

		public ServerTests(MPASPServiceFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void ServiceStartsTheWebServerWhichServesTheStartPageTheAliasPageAndNotFound()
		{
			Assert.True(server.Server.GetState().IsRunning);
			string body;

			// "/" serves the start page; "/shop/" maps to the alias folder and its startup file,
			// where 6 * 7 renders as 42 beside the query value.
			Assert.Equal(HttpStatusCode.OK, server.Get("/", out body));
			Assert.Contains("MPASP start page", body);

			Assert.Equal(HttpStatusCode.OK, server.Get("/shop/?item=5", out body));
			Assert.Contains("Shop: 42, item 5", body);

			Assert.Equal(HttpStatusCode.NotFound, server.Get("/nothing/here.html", out body));
		}

		[Fact]
		public void StopAndStartOverRemoting()
		{
			IRemoteServer remote = server.Server;
			remote.Stop();
			try
			{
				Assert.False(remote.GetState().IsRunning);
				string body;
				// With the server stopped nothing answers, so Fetch gets no response and rethrows;
				// a second Stop is refused with InvalidOperationException.
				Assert.Throws<WebException>(() => server.Get("/", out body));
				Assert.Throws<InvalidOperationException>(() => remote.Stop());
			}
			finally
			{
				remote.Start();
			}
			Assert.True(remote.GetState().IsRunning);
			string page;
			Assert.Equal(HttpStatusCode.OK, server.Get("/index.html", out page));
			Assert.Contains("MPASP start page", page);
		}

		[Fact]
		public void WithSslTheServerAnswersOverHttpsToo()
		{
			IRemoteServer remote = server.Server;
			Settings plain = remote.LoadSettings();
			// The clone is changed so that plain stays as loaded, for restoring; the new settings
			// take effect at the next Start.
			Settings ssl = (Settings)plain.Clone();
			ssl.IsSSLSupported = true;
			ssl.SSLPort = MPASPServiceFixture.FreePort();
			ssl.CertificateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localhost.pfx");
			ssl.KeyPassword = "secret";
			remote.SaveSettings(ssl);
			try
			{
				remote.Stop();
				remote.Start();
				string body;
				Assert.Equal(HttpStatusCode.OK, server.Get(new Uri("https://127.0.0.1:" + ssl.SSLPort + "/shop/?item=9"), out body));
				Assert.Contains("Shop: 42, item 9", body);
				Assert.Equal(HttpStatusCode.OK, server.Get("/", out body));
			}
			finally
			{
				remote.SaveSettings(plain);
				if (remote.GetState().IsRunning)
					remote.Stop();
				remote.Start();
			}
		}
	}

	/// <summary>
	/// Puts both test classes on one fixture instance, so the service starts once per run.
	/// </summary>
	[CollectionDefinition("service")]
	public class ServiceCollection : ICollectionFixture<MPASPServiceFixture>
	{
	}
}
