/*
 * Builds a separate web gate core for the state plug-in and exercises its queries over HTTP. The
 * fixture constructor recreates a PostgreSQL database, seeds sales areas and card tables, and
 * points the file settings at that database. It then saves the plug-in's settings through the
 * settings controller, and only after that starts the core on a freshly found port. Get and Post
 * send requests under the plug-in's ID, and Dispose stops the core. xUnit creates one fixture for
 * the whole test class.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WGMPState;
using QuaneRen.MP2003.WebGate.Settings;
using Xunit;

namespace WebGate.Tests
{
	/// <summary>
	/// The state plug-in (164) in a core of its own on a free 127.0.0.1 port, on a fresh MobileDataServer database
	/// (qr_recv_webgate) with two sales areas; its settings saved as its dialog saves them (WGPLUGINSETTINGS): the data
	/// server's connection and the SaleAreas query open to the access ID "kiosk".
	/// </summary>
	public sealed class WGMPStateFixture : IDisposable
	{
		public const string PluginId = "AECA3437-EEE9-42b9-A6A5-DE45A74C41AC";
		public const string DbName = "qr_recv_webgate";

		public readonly int Port;
		public readonly WebGateCoreManager Core = new WebGateCoreManager();

		/// <summary>
		/// A minimal settings consumer for the controller: version 1.0, this plug-in's ID and an
		/// empty MPStateDataSet as the default. Convert offers no conversion from older versions.
		/// </summary>
		private sealed class Consumer : ISettingsConsumer<DataSet>
		{
			public Version Version { get { return new Version(1, 0); } }
			public string PluginId { get { return WGMPStateFixture.PluginId; } }
			public DataSet DefaultSettings { get { return new MPStateDataSet(); } }

			public bool Convert(Version currentVersion, out DataSet settingsDataSet)
			{
				settingsDataSet = null;
				return false;
			}
		}

		public WGMPStateFixture()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = WebGateFixture.Server;
			p.DBName = DbName;
			p.Login = WebGateFixture.Login;
			p.Password = WebGateFixture.Password;
			// The drop runs on the postgres database, since PostgreSQL can't drop the database a
			// session is connected to. FORCE ends other sessions on it, so a previous run's
			// leftovers don't block the drop.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				// Areas 1 and 2 are live and area 3 carries DELFLAG 1; the tests expect Shop 1 and
				// Shop 2 to come back and Closed to be left out.
				new NpgsqlCommand("INSERT INTO SAREA (SAREAID, SAREANAME, SAREAADDR, DELFLAG) VALUES (1, 'Shop 1', 'Main st. 1', 0), (2, 'Shop 2', 'Side st. 2', 0), (3, 'Closed', '', 1)", conn).ExecuteNonQuery();
				// The card tables the IdentificationCard query reads (the data server's, synced to the mobile data server).
				new NpgsqlCommand("CREATE TABLE DCARD (DCARDID varchar(40), DCARDNAME varchar(100), CLNTID integer, DELFLAG integer DEFAULT 0); " +
					"CREATE TABLE CLNT (CLNTID integer, CLNTNAME varchar(100), CLNTGRPID integer, CLNTBIRTHDAY timestamp, DELFLAG integer DEFAULT 0); " +
					"CREATE TABLE CLNTGRP (CLNTGRPID integer, CLNTGRPNAME varchar(100), DELFLAG integer DEFAULT 0); " +
					"CREATE TABLE CLNTSUM (CLNTID integer, CLNTSUM numeric(15,2), DELFLAG integer DEFAULT 0); " +
					"INSERT INTO CLNT (CLNTID, CLNTNAME) VALUES (1, 'Ann Lee'); INSERT INTO DCARD (DCARDID, DCARDNAME, CLNTID) VALUES ('12%34', 'Gold', 1)", conn).ExecuteNonQuery();
			}

			string settingsPath = Path.Combine(Path.GetTempPath(), "qr_recv_webgate.xml");
			// The settings file is deleted first so values from an earlier run can't linger. The
			// connection values written into it match the database just created.
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, WebGateFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, WebGateFixture.Login);
			FileSettings.SetParameter(DBConst.psw, WebGateFixture.Password, true);

			// The settings hold one connection and two active queries, SaleAreas and
			// IdentificationCard, each marked with the access ID kiosk and each pointing at
			// CONNECTIONID 2.
			MPStateDataSet settings = new MPStateDataSet();
			MPStateDataSet.CONNECTIONRow connection = settings.CONNECTION.NewCONNECTIONRow();
			connection.CONNECTIONID = 1;
			connection.CONNECTIONNAME = "DataServer";
			connection.DBTYPE = (int)DBType.PostgreSQL;
			connection.LOCATION = WebGateFixture.Server;
			connection.DBNAME = "qr_recv_none";
			connection.LOGIN = WebGateFixture.Login;
			connection.PASSWORD = WebGateFixture.Password;
			connection.USEPOOL = 0;
			settings.CONNECTION.AddCONNECTIONRow(connection);
			MPStateDataSet.QUERYRow query = settings.QUERY.NewQUERYRow();
			query.QUERYID = "57A211C2-C0D9-4fd6-8A58-F5F8303416B2";
			query.QUERYNAME = "SaleAreas";
			query.DESCRIPTION = "Service areas";
			query.ISACTIVE = 1;
			query.CONNECTIONID = 2;
			query.MARKERS = "kiosk";
			settings.QUERY.AddQUERYRow(query);
			query = settings.QUERY.NewQUERYRow();
			query.QUERYID = "48B943A4-9A33-4746-8587-8C321AB1CB8E";
			query.QUERYNAME = "IdentificationCard";
			query.DESCRIPTION = "Card holder";
			query.ISACTIVE = 1;
			query.CONNECTIONID = 2;
			query.MARKERS = "kiosk";
			settings.QUERY.AddQUERYRow(query);
			MPBaseMediator db = new MPBaseMediator();
			db.Open(null, false, false);
			try
			{
				new DbDataSetSettingsController(new Consumer(), db).SaveSettings(settings);
			}
			finally
			{
				db.Close();
			}

			// Binding port 0 lets the OS pick a free loopback port. The listener is stopped at
			// once so the core can bind the same port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			ServiceContainer container = new ServiceContainer();
			ServiceSettings service = new ServiceSettings();
			// The settings are registered in the container before Start. PluginIDList names only
			// this plug-in, and IPFilter lists only loopback, the address every request here comes
			// from.
			container.RegisterService(typeof(IWGSettingParams), service);
			service.ServerPort = Port;
			service.PoolSize = 2;
			service.IPFilter = new IPAddress[] { IPAddress.Loopback };
			service.PluginIDList = new string[] { PluginId };
			Core.Start(service, container);
		}

		public HttpWebResponse Get(string pathAndQuery, out string body)
		{
			return Send(pathAndQuery, null, out body);
		}

		/// <summary>A POST of form fields, URL-encoded as a browser sends them.</summary>
		public HttpWebResponse Post(string pathAndQuery, string form, out string body)
		{
			return Send(pathAndQuery, form, out body);
		}

		HttpWebResponse Send(string pathAndQuery, string form, out string body)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + "/" + PluginId + "/" + pathAndQuery);
			request.Timeout = 20000;
			// form must already be URL-encoded; it is sent as UTF-8 bytes with no further
			// encoding.
			if (form != null)
			{
				byte[] bytes = Encoding.UTF8.GetBytes(form);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				using (Stream stream = request.GetRequestStream())
					stream.Write(bytes, 0, bytes.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				// A 4xx or 5xx answer surfaces as a WebException holding the response, which is
				// returned for the assertions. Only failures with no response are rethrown.
				if (ex.Response == null)
					throw;
				response = (HttpWebResponse)ex.Response;
			}
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			// The body is read before the response is closed, and StatusCode stays readable on the
			// closed response the caller receives.
			response.Close();
			return response;
		}

		public void Dispose()
		{
			Core.Stop();
		}
	}

	/// <summary>The state queries: a query with its access ID answers DataSet XML.</summary>
	public class WGMPStateTests : IClassFixture<WGMPStateFixture>
	{
		private readonly WGMPStateFixture fixture;

		public WGMPStateTests(WGMPStateFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void QueryWithItsAccessIdAnswersDataSetXml()
		{
			string body;
			// SAreaID=2 narrows the answer to Shop 2. Without it every live area comes back, and
			// the deleted one doesn't.
			HttpWebResponse response = fixture.Get("SaleAreas?AccessID=kiosk&SAreaID=2", out body);
			Assert.Equal(200, (int)response.StatusCode);
			Assert.Contains("Shop 2", body);
			Assert.DoesNotContain("Shop 1", body);

			response = fixture.Get("SaleAreas?AccessID=kiosk", out body);
			Assert.Equal(200, (int)response.StatusCode);
			Assert.Contains("Shop 1", body);
			Assert.DoesNotContain("Closed", body);
		}

		[Fact]
		public void WithoutItsAccessIdTheAnswerNamesTheRight()
		{
			string body;
			// Without AccessID the answer is a 400 that names the parameter. With an ID the query
			// isn't marked for, the answer is a 503 that quotes that ID.
			HttpWebResponse response = fixture.Get("SaleAreas", out body);
			Assert.Equal(400, (int)response.StatusCode);
			Assert.Contains("'AccessID'", body);
			response = fixture.Get("SaleAreas?AccessID=other", out body);
			Assert.Equal(503, (int)response.StatusCode);
			Assert.Contains("'other'", body);
		}

		/// <summary>A posted field is URL-decoded once: a card code with a percent sign (a Code 39 character)
		/// finds its card.</summary>
		[Fact]
		public void APostedCardCodeIsDecodedOnce()
		{
			string body;
			// UrlEncode turns 12%34 into 12%2534. Decoded once, this is the card ID 12%34 seeded
			// above; decoded twice, it would become 124 and find no card.
			HttpWebResponse response = fixture.Post("IdentificationCard?AccessID=kiosk", "DCardID=" + HttpUtility.UrlEncode("12%34"), out body);
			Assert.Equal(200, (int)response.StatusCode);
			Assert.Contains("Ann Lee", body);
		}

		[Theory]
		[InlineData("NoSuchQuery?AccessID=kiosk", 400)]
		[InlineData("SaleAreas?AccessID=other", 503)]
		public void NoAccessIdOrUnknownQueryIsRefused(string call, int status)
		{
			string body;
			HttpWebResponse response = fixture.Get(call, out body);
			Assert.Equal(status, (int)response.StatusCode);
		}
	}
}
