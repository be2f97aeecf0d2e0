using System;
using System.Net;
using Xunit;

namespace WebGate.Tests
{
	[Xunit.CollectionDefinition("webgateserver")]
	public class WebGateServerCollection : ICollectionFixture<WebGateServerFixture>
	{
	}

	/// <summary>
	/// Through the start: the web gate server under mono-service answers an unknown plug-in 400, logs it and goes
	/// on serving.
	/// </summary>
	[Collection("webgateserver")]
	public class WebGateServerTests
	{
		private readonly WebGateServerFixture fixture;

		public WebGateServerTests(WebGateServerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void UnknownPluginIsBadRequestLoggedAndServingGoesOn()
		{
			string unknown = Guid.NewGuid().ToString();
			string body;
			HttpWebResponse response = fixture.Get("/" + unknown + "/x", out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.Contains(unknown, body);
			Assert.Contains(unknown, fixture.Log);

			response = fixture.Get("/" + Guid.NewGuid() + "/y", out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.True(fixture.IsRunning);
		}
	}
}
