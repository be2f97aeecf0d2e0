using System;
using System.Net;
using QuaneRen.MP2003.WebGate;
using Xunit;

namespace WebGate.Tests
{
	public class CoreTests : IClassFixture<WebGateFixture>
	{
		private readonly WebGateFixture fixture;

		public CoreTests(WebGateFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void UnknownPluginIsBadRequestAndServingGoesOn()
		{
			string body;
			HttpWebResponse response = fixture.Get("/" + Guid.NewGuid() + "/x", out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.Contains("IWebGatePlugin", body);

			response = fixture.Get("/" + Guid.NewGuid() + "/y?a=1", out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.True(fixture.Core.IsRunning);
		}

		[Fact]
		public void SecondStartIsRefused()
		{
			Assert.Throws<WebGateException>(() => fixture.Core.Start(new ServiceSettings(), fixture.Container));
		}
	}
}
