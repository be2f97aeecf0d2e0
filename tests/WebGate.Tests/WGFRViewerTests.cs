/*
 * Seeds the web gate server fixture for the report viewer plug-in, then calls that plug-in over
 * HTTP. The Setup body writes the plug-in's settings, its activation row and two users into the
 * database, in the shape its settings dialog would save them. The tests then read the report list,
 * check logins against those users and ask for a report without a licence. SalesReportID ties the
 * seeded row to the list assertion.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport;
using Xunit;

namespace WebGate.Tests
{
	public sealed partial class WebGateServerFixture
	{
		/// <summary>
		/// A new ID each run, but static, so Setup's row and ReportListIsXml compare the same
		/// value.
		/// </summary>
		public static readonly Guid SalesReportID = Guid.NewGuid();

		/// <summary>
		/// The report viewer (162) turned on, its settings as its dialog saves them (WGPLUGINSETTINGS: a report "sales"
		/// with the parameter p and the reports' connection string), and the users it authorizes (SAUSER).
		/// </summary>
		static partial void Setup(WebGateServerFixture fixture)
		{
			DataSet settings = new DataSet("SettingsDataSet");
			DataTable reports = settings.Tables.Add(ReportInfoTable.TableName);
			reports.Columns.Add(ReportInfoTable.ReportID);
			reports.Columns.Add(ReportInfoTable.Alias);
			reports.Columns.Add(ReportInfoTable.FileName);
			reports.Columns.Add(ReportInfoTable.Description);
			reports.Rows.Add(SalesReportID.ToString(), "sales", Path.Combine(fixture.Folder, "sales.fr3"), "Продажи");
			DataTable parameters = settings.Tables.Add(ReportParamTable.TableName);
			parameters.Columns.Add(ReportParamTable.ReportID);
			parameters.Columns.Add(ReportParamTable.Name);
			parameters.Columns.Add(ReportParamTable.Description);
			parameters.Rows.Add(SalesReportID.ToString(), "p", "Период");
			DataTable config = settings.Tables.Add(ConfigTable.TableName);
			config.Columns.Add(ConfigTable.ConfigKey, typeof(int));
			config.Columns.Add(ConfigTable.ConfigValue);
			config.Rows.Add(1, "Host=127.0.0.1;Port=54329;Database=" + DbName);
			string xml;
			using (StringWriter writer = new StringWriter())
			{
				// The whole DataSet goes through XmlSerializer. Single quotes are then doubled so
				// the XML stays a single SQL string literal.
				new XmlSerializer(typeof(DataSet)).Serialize(writer, settings);
				xml = writer.ToString();
			}
			Execute("INSERT INTO WGPLUGINSETTINGS (PLUGINID, SETTINGSDATA, VERSION) VALUES ('" + PluginConst.PluginID + "', '" +
				xml.Replace("'", "''") + "', '1.0')");
			Execute("INSERT INTO WEBGATEPLUGINCFG (PLUGINID, ISACTIVE, POOLSIZE) VALUES ('" + PluginConst.PluginID + "', 1, 4)");
			// Admin is enabled and Old is disabled, giving one accepted and one refused account
			// with the same password.
			Execute("INSERT INTO SAUSER (SAUSERID, SAUSERNAME, SAUSERPASSWORD, SAUSERDISABLED) VALUES " +
				"(1, 'Admin', 'secret', 0), (2, 'Old', 'secret', 1)");
		}
	}

	/// <summary>
	/// Through the start: the report viewer (162) in the web gate server gives its report list as XML,
	/// authorizes users against SAUSER and, without a licence, answers a report 503 with the licence text.
	/// </summary>
	[Collection("webgateserver")]
	public class WGFRViewerTests
	{
		private readonly WebGateServerFixture fixture;

		public WGFRViewerTests(WebGateServerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void ReportListIsXml()
		{
			string body;
			HttpWebResponse response = fixture.Get("/" + PluginConst.PluginID + "/" + PluginConst.ReportListResourceName, out body);
			Assert.Equal(200, (int)response.StatusCode);
			Assert.StartsWith(PluginConst.ContentTypeXml, response.ContentType);
			DataSet list = new DataSet();
			list.ReadXml(new StringReader(body));
			// ReadXml restores the tables under the settings' table names; only the first report
			// and the first parameter are checked.
			DataRow report = list.Tables[ReportInfoTable.TableName].Rows[0];
			Assert.Equal(WebGateServerFixture.SalesReportID.ToString(), report[ReportInfoTable.ReportID]);
			Assert.Equal("sales", report[ReportInfoTable.Alias]);
			Assert.Equal("Продажи", report[ReportInfoTable.Description]);
			Assert.Equal("p", list.Tables[ReportParamTable.TableName].Rows[0][ReportParamTable.Name]);
		}

		/// <summary>
		/// The expected body is "1" for an accepted login and "0" otherwise. The lowercase login
		/// still matches Admin, while a wrong password, the disabled Old account and an unknown
		/// name all fail.
		/// </summary>
		[Theory]
		[InlineData("admin", "secret", "1")]
		[InlineData("Admin", "wrong", "0")]
		[InlineData("Old", "secret", "0")]
		[InlineData("nobody", "secret", "0")]
		public void AuthorizationAgainstSAUser(string login, string password, string expected)
		{
			string body;
			HttpWebResponse response = fixture.Get("/" + PluginConst.PluginID + "/" + PluginConst.AuthorizationResourceName +
				"?Login=" + login + "&Password=" + password, out body);
			Assert.Equal(200, (int)response.StatusCode);
			Assert.Equal(expected, body);
		}

		[Fact]
		public void ReportWithoutLicenceIsServiceUnavailable()
		{
			string body;
			// The alias sales names the report in the path, and p is its parameter. The call must
			// fail with 503 and the licence text while the server keeps running.
			HttpWebResponse response = fixture.Get("/" + PluginConst.PluginID + "/sales?p='v'", out body);
			Assert.Equal(503, (int)response.StatusCode);
			Assert.Contains("Нет лицензии", body);
			Assert.True(fixture.IsRunning);
		}
	}
}
