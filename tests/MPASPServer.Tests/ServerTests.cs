using System;
using System.Net;
using QuaneRen.MP2003.MPASPServer.RemoteAccess;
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
	}

	[CollectionDefinition("service")]
	public class ServiceCollection : ICollectionFixture<MPASPServiceFixture>
	{
	}
}
