/*
 * Checks the SQL plug-in end to end. HTTP calls on the shared core must return row or scalar XML,
 * or a 400, and the plug-in's data-access gateways are driven directly against the same database.
 * The gateway tests either undo their changes or fail without making any, because the "webgate"
 * collection shares one fixture and later tests see the same rows.
 */
using System.Net;
using System.Xml;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;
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
			// Each result row is a ResultQuery element with one child element per column. For
			// client 1 the test expects exactly two rows, group 10 before group 11.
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

		/// <summary>
		/// Covers a function name the plug-in doesn't have, the OldArticles function, and a
		/// ClientId that isn't a number. Each must get a 400 with a non-empty explanation.
		/// </summary>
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
	
		/// <summary>
		/// The dialog saves an edited function through SetFunction again: the row is updated, not repeated, and
		/// another function of the same name can't be saved.
		/// </summary>
		[Fact]
		public void SavingAnEditedFunctionUpdatesItsRow()
		{
			IFunctionGateway gateway = DBInterfacesFactory.Instance.FunctionGateway;
			// The test needs at least one stored function; that function's group hosts the scratch
			// function.
			Function first = gateway.GetFunctions()[0];
			Function function;
			gateway.CreateNewFunction(out function, first.GroupId);
			// CreateNewFunction supplies the new DbId and parameter list. The function is rebuilt
			// around them with a name, SQL text and an inactive state before its first save.
			function = new Function(function.DbId, first.GroupId, "Scratch", "SELECT 1", SQLQueryType.SQLScalar, false, function.Parameters);
			gateway.SetFunction(function);
			function.SqlText = "SELECT 2";
			function.IsActive = true;
			// The second SetFunction uses the same DbId, so it must update the row; the
			// Assert.Single below catches a second Scratch row.
			gateway.SetFunction(function);

			Function stored = gateway.GetFunction(function.DbId);
			Assert.Equal("SELECT 2", stored.SqlText);
			Assert.True(stored.IsActive);
			Assert.Single(System.Array.FindAll(gateway.GetFunctionsOfGroup(first.GroupId), f => f.Name == "Scratch"));

			Function twin;
			gateway.CreateNewFunction(out twin, first.GroupId);
			twin.Name = "Scratch";
			Assert.False(gateway.CanBeSaved(twin));
			// Deleting the scratch function keeps later runs from meeting an existing Scratch
			// name.
			gateway.Delete(function);
			Assert.Null(gateway.GetFunction(function.DbId));
		}

		/// <summary>A group that still has functions can't be deleted; the plug-in's database stays usable.</summary>
		[Fact]
		public void FailedGroupDeleteLeavesTheDatabaseUsable()
		{
			IGroupGateway gateway = DBInterfacesFactory.Instance.GroupGateway;
			Group group = gateway.GetGroups()[0];
			Assert.ThrowsAny<System.Exception>(() => gateway.DeleteGroup(group));
			Assert.Single(gateway.GetGroups());
		}
	}
}
