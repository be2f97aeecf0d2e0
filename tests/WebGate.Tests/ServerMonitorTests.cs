using System.Net;
using System.Xml;
using Xunit;

namespace WebGate.Tests
{
	[Collection("webgate")]
	public class ServerMonitorTests
	{
		private readonly WebGateFixture fixture;

		public ServerMonitorTests(WebGateFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// The monitor's queries need SQL Server; a request short of a mandatory parameter is answered before any.
		/// </summary>
		[Fact]
		public void GetSystemEventsWithoutIntervalAnswersMissingParameterCode()
		{
			string body;
			HttpWebResponse response = fixture.Get("/" + WebGateFixture.ServerMonitorPluginId + "/GetSystemEvents?LastHourFlag=1", out body);
			Assert.Equal(200, (int)response.StatusCode);
			XmlDocument document = new XmlDocument();
			document.LoadXml(body);
			Assert.Equal("1", document.SelectSingleNode("//ResultCodeSection/ResultCode").InnerText);
			Assert.Null(document.SelectSingleNode("//ResultTableSection"));
		}
	}
}
