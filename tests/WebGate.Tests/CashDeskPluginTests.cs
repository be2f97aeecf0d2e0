/*
 * Starts a web gate core that hosts a single plug-in, identified by PluginId, on a loopback port,
 * and checks its log-in answer over HTTP. The fixture recreates its database, adds two till tables
 * and seeds a sales area, a cashier group, a cashier with key 1111 and cash profile 1. It points
 * FileSettings at that same database and saves the plug-in settings there before Core.Start, so
 * the plug-in finds them when the core starts it. xUnit builds one fixture for the test class and
 * disposes it after the last test, which stops the core.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings;
using QuaneRen.MP2003.WebGate.Settings;
using Xunit;

namespace WebGate.Tests
{
	/// <summary>
	/// The waiter plug-in (155) in a core of its own on a free 127.0.0.1 port. Its database (qr_gate_steward, a data
	/// server's, plus the till's WGPLUGINSETTINGS and CASHPROFILEBPVG) holds waiter 1 (key 1111, group 1) and cash profile 1; its settings, saved as
	/// its dialog saves them, name profile 1, sales area 1 and the fiscal printer emulator (038), which Init opens.
	/// </summary>
	public sealed class CashDeskPluginFixture : IDisposable
	{
		public const string PluginId = "5D7E079B-3656-4698-93FF-133946545B88";
		public const string DbName = "qr_gate_steward";

		public readonly int Port;
		public readonly WebGateCoreManager Core = new WebGateCoreManager();

		public CashDeskPluginFixture()
		{
			// Reuses the client forms fixture's parameter builder, so both fixtures reach the same
			// server with the same login.
			DBParam p = ClientFormsFixture.Param(DbName);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				// IF NOT EXISTS leaves either table untouched where the schema already has it. The
				// seed rows then go into the freshly created database in the same command.
				new NpgsqlCommand("CREATE TABLE IF NOT EXISTS WGPLUGINSETTINGS (PLUGINID varchar(64) PRIMARY KEY, SETTINGSDATA text, VERSION varchar(32));"
					+ "CREATE TABLE IF NOT EXISTS CASHPROFILEBPVG (CASHPROFILEID integer NOT NULL, CASHPROFILEBPVGKEY integer NOT NULL, CASHPROFILEBPVGVALUE bytea, DELFLAG integer DEFAULT 0 NOT NULL, UPDATENUM integer DEFAULT 0 NOT NULL, PRIMARY KEY (CASHPROFILEID, CASHPROFILEBPVGKEY));"
					+ "INSERT INTO SAREA (SAREAID, SAREANAME, DELFLAG) VALUES (1, 'Hall', 0);"
					+ "INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Waiters', 0);"
					+ "INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERKEY, CASHIERNAME, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (1, 1, '1111', 'Anna', 0, 0);"
					+ "INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Steward');", conn).ExecuteNonQuery();
			}

			// The file has a fixed name in the temp folder and is deleted first, so FileSettings
			// starts from an empty file rather than a previous run's keys. File.Delete does
			// nothing if the file is absent.
			string settingsPath = Path.Combine(Path.GetTempPath(), "qr_gate_steward.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, WebGateFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, WebGateFixture.Login);
			FileSettings.SetParameter(DBConst.psw, WebGateFixture.Password, true);

			MPCashDeskPluginSettings settings = new MPCashDeskPluginSettings();
			settings.CashProfileId = 1;
			settings.SAreaId = 1;
			settings.Printer = new DeviceSettingsInfo();
			settings.Printer.DeviceName = "BDA1C227-3FE0-4156-8929-00B5AF8CC025";
			settings.Printer.Settings = string.Empty;
			MPBaseMediator db = new MPBaseMediator();
			// The database is opened after FileSettings is set up, and it is closed in the finally
			// block even when saving throws.
			db.Open(null, false, false);
			try
			{
				new DbDataSetSettingsController(new SettingsConsumer(), db).SaveSettings(new SettingsMapper().CreateSettingsDataSet(settings));
			}
			finally
			{
				db.Close();
			}

			// Binding port 0 gets a free port from the system. The listener stops at once and the
			// number goes to the core.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			ServiceContainer container = new ServiceContainer();
			ServiceSettings service = new ServiceSettings();
			container.RegisterService(typeof(IWGSettingParams), service);
			service.ServerPort = Port;
			service.PoolSize = 2;
			// Only loopback callers are allowed and only this one plug-in id is listed.
			service.IPFilter = new IPAddress[] { IPAddress.Loopback };
			service.PluginIDList = new string[] { PluginId };
			Core.Start(service, container);
		}

		/// <summary>
		/// Sends GET to /PluginId/pathAndQuery with a 20-second timeout. An HTTP error status
		/// raises a WebException that carries a response, which is read like a success so the
		/// assertion can report its code and body. A WebException with no response, such as a
		/// timeout, is rethrown.
		/// </summary>
		public string Get(string pathAndQuery)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + "/" + PluginId + "/" + pathAndQuery);
			request.Timeout = 20000;
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				if (ex.Response == null)
					throw;
				response = (HttpWebResponse)ex.Response;
			}
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				string body = reader.ReadToEnd();
				response.Close();
				Assert.True(response.StatusCode == HttpStatusCode.OK, (int)response.StatusCode + " " + body);
				return body;
			}
		}

		public void Dispose()
		{
			Core.Stop();
		}
	}

	/// <summary>The waiter plug-in: a known waiter's log-in is refused for want of a licence.</summary>
	public class CashDeskPluginTests : IClassFixture<CashDeskPluginFixture>
	{
		private readonly CashDeskPluginFixture fixture;

		public CashDeskPluginTests(CashDeskPluginFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void LoginWithoutALicenceAnswersCode15AndTheLicenceText()
		{
			// The Password is the seeded cashier's key 1111, so the refusal cannot come from an
			// unknown waiter.
			string body = fixture.Get("Login?Password=1111");
			Assert.Contains("<ResultCode>15</ResultCode>", body);
			// no licence here: no session is to be had
			Assert.Contains("лиценз", body);
		}
	}
}
