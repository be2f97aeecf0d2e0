/*
 * Runs the core's request handling against the shared web gate fixture: unknown, failing and
 * inactive plug-ins map to HTTP statuses with readable bodies, a raw empty POST still gets a
 * status line, and a second Start is refused. Every class in the "webgate" collection gets the
 * same fixture instance, so these tests must leave the running core as they found it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using QuaneRen.MP2003.WebGate;
using Xunit;

namespace WebGate.Tests
{
	[Collection("webgate")]
	public class CoreTests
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
			// A fresh GUID names no plug-in, so the call takes the not-found path. The follow-up
			// call to the plug-in SqlPluginTests uses then shows that one bad request doesn't stop
			// serving.
			HttpWebResponse response = fixture.Get("/" + Guid.NewGuid() + "/x", out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.Contains("IWebGatePlugin", body);

			response = fixture.Get("/18BC649B-5C23-4cac-BF2A-096F1AAAE206/GetArticles?ClientId=2", out body);
			Assert.Equal(200, (int)response.StatusCode);
			Assert.True(fixture.Core.IsRunning);
		}

		[Theory]
		[InlineData("Unavailable", 503, "no licence")]
		[InlineData("BadRequest", 400, "bad call")]
		[InlineData("Other", 500, "broken")]
		public void PluginExceptionsGiveTheirStatusWithTheMessage(string method, int status, string message)
		{
			string body;
			HttpWebResponse response = fixture.Get("/" + FailingPlugin.Id + "/" + method, out body);
			Assert.Equal(status, (int)response.StatusCode);
			Assert.Equal(message, body);
		}

		[Fact]
		public void PluginThatIsNotTurnedOnIsBadRequest()
		{
			string body;
			HttpWebResponse response = fixture.Get("/" + InactivePlugin.Id + "/x", out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.Contains(InactivePlugin.Id, body);
		}

		[Fact]
		public void PostWithAnEmptyBodyIsAnswered()
		{
			using (TcpClient client = new TcpClient("127.0.0.1", fixture.Port))
			{
				client.ReceiveTimeout = 10000;
				// The request is written over a raw socket so it goes out with Content-Length 0
				// and no body at all. The 10 s receive timeout makes a hang fail the test instead
				// of blocking it.
				byte[] request = Encoding.ASCII.GetBytes("POST /" + Guid.NewGuid() + "/x HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Length: 0\r\n\r\n");
				client.GetStream().Write(request, 0, request.Length);
				string status = new StreamReader(client.GetStream(), Encoding.ASCII).ReadLine();
				Assert.StartsWith("HTTP/1.", status);
				Assert.Contains("400", status);
			}
		}

		[Fact]
		public void SecondStartIsRefused()
		{
			Assert.Throws<WebGateException>(() => fixture.Core.Start(new ServiceSettings(), fixture.Container));
		}
	}
}
