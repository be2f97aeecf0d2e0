using System.Net;
using System.Xml;
using Xunit;

namespace WebGate.Tests
{
	[Collection("webgate")]
	public class SqlPluginTests
	{
		private const string Plugin = "/18BC649B-5C23-4cac-BF2A-096F1AAAE206/";
		private readonly WebGateFixture fixture;

		public SqlPluginTests(WebGateFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void GetArticlesAnswersTheClientsRows()
		{
			string body;
			HttpWebResponse response = fixture.Get(Plugin + "GetArticles?ClientId=1", out body);
			Assert.Equal(200, (int)response.StatusCode);
			XmlDocument document = new XmlDocument();
			document.LoadXml(body);
			XmlNodeList rows = document.GetElementsByTagName("ResultQuery");
			Assert.Equal(2, rows.Count);
			Assert.Equal("10", rows[0]["GroupId"].InnerText);
			Assert.Equal("2", rows[0]["Qty"].InnerText);
			Assert.Equal("11", rows[1]["GroupId"].InnerText);
			Assert.Equal("5", rows[1]["Qty"].InnerText);
		}

		[Fact]
		public void ScalarFunctionAnswersResult()
		{
			string body;
			HttpWebResponse response = fixture.Get(Plugin + "CountSales?ClientId=1", out body);
			Assert.Equal(200, (int)response.StatusCode);
			XmlDocument document = new XmlDocument();
			document.LoadXml(body);
			Assert.Equal("7", document.SelectSingleNode("//Result").InnerText);
		}

		[Theory]
		[InlineData("NoSuchFunction?ClientId=1")]
		[InlineData("OldArticles?ClientId=1")]
		[InlineData("GetArticles?ClientId=abc")]
		public void UnknownOrOffFunctionOrBadValueIsBadRequest(string call)
		{
			string body;
			HttpWebResponse response = fixture.Get(Plugin + call, out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.NotEmpty(body);
		}
	}
}
