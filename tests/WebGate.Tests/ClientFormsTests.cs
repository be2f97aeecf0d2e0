/*
 * Hosts the client forms plug-in in a web gate core of its own and drives it over HTTP as a
 * browser would, carrying the session cookie from call to call. The fixture builds two databases:
 * the forms database with the client data and the profile, and the gate database that FileSettings
 * points at, where a private controller saves the plug-in settings. Only then is the core started.
 * The tests log in by card, read the client and cards, post a form, request a new card and check
 * the refusal codes.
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
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.Entities;
using QuaneRen.MP2003.WebGate.Settings;
using Xunit;

namespace WebGate.Tests
{
	/// <summary>
	/// The client forms plug-in (011) in a core of its own on a free 127.0.0.1 port. The web gate's database
	/// (MobileDataServer, qr_wg_gate) holds its settings as its dialog saves them (WGPLUGINSETTINGS): PostgreSQL,
	/// the data server's database qr_wg_forms and cash profile 1. There: client 5 with card 1001 (PIN 1234), profile 1
	/// sending card and client changes back (CASHPROFILEPVG 450/451 = 0).
	/// </summary>
	public sealed class ClientFormsFixture : IDisposable
	{
		public const string PluginId = "548D5D61-0055-4a85-9784-6B2E4544104E";
		public const string GateDb = "qr_wg_gate";
		public const string FormsDb = "qr_wg_forms";

		public readonly int Port;
		public readonly WebGateCoreManager Core = new WebGateCoreManager();

		private sealed class Consumer : ISettingsConsumer<ClientFormsPluginSettings>
		{
			public Version Version { get { return new Version(1, 0, 0, 0); } }
			public string PluginId { get { return ClientFormsFixture.PluginId; } }
			public ClientFormsPluginSettings DefaultSettings { get { return new ClientFormsPluginSettings(); } }

			public bool Convert(Version currentVersion, out ClientFormsPluginSettings settings)
			{
				settings = null;
				return false;
			}
		}

		/// <summary>
		/// Serializes ClientFormsPluginSettings and writes them through a DbSettingsStorage on the
		/// database it is given.
		/// </summary>
		private sealed class Saver : SerializationSettingsController<ClientFormsPluginSettings>
		{
			private readonly DbSettingsStorage storage;

			public Saver(IMPDataBase db) : base(new Consumer())
			{
				storage = new DbSettingsStorage(db);
			}

			protected override ISettingsStorage SettingsStorage { get { return storage; } }
		}

		/// <summary>
		/// Public so that CashDeskPluginFixture builds its settings the same way. The server, login
		/// and password come from WebGateFixture.
		/// </summary>
		public static DBParam Param(string dbName)
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = WebGateFixture.Server;
			p.DBName = dbName;
			p.Login = WebGateFixture.Login;
			p.Password = WebGateFixture.Password;
			return p;
		}

		/// <summary>
		/// Drops the database through the postgres maintenance database, then creates it with the
		/// schema of the given system type.
		/// </summary>
		private static void CreateDb(string dbName, SystemType type)
		{
			DBParam p = Param(dbName);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, type);
		}

		/// <summary>
		/// Always runs on the forms database and returns the raw value, so callers convert:
		/// COUNT(*) comes back as a long, a text column as a string and no row as null. The seeding
		/// inserts also go through here, and their result is ignored.
		/// </summary>
		public static object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(Param(FormsDb)) + "Database = " + FormsDb + ";"))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		public ClientFormsFixture()
		{
			// The gate database uses the MobileDataServer schema and receives the settings; the
			// forms database uses the CenterServer schema and holds the client data.
			CreateDb(GateDb, SystemType.MobileDataServer);
			CreateDb(FormsDb, SystemType.CenterServer);
			Scalar("INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME) VALUES (1, 'Retail');"
				+ "INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED, PRIMARYEMAIL) VALUES (5, 1, 'Ivanov', 0, 'iv@example.org');"
				+ "INSERT INTO DCARD (DCARDID, DCARDCODE, CLNTID, PINCODE, ISPAYMENT, LOCKED) VALUES ('C1', '1001', 5, '1234', 0, 0);"
				+ "INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Web');"
				+ "INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (1, 450, 0), (1, 451, 0);");

			// FileSettings is set up through static calls, so this fixture and
			// CashDeskPluginFixture each point it at their own file when they start.
			string settingsPath = Path.Combine(Path.GetTempPath(), "qr_wg_gate.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, WebGateFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, GateDb);
			FileSettings.SetParameter(DBConst.login, WebGateFixture.Login);
			FileSettings.SetParameter(DBConst.psw, WebGateFixture.Password, true);

			// These are the settings the plug-in connects with: the forms database and profile 1,
			// not the gate database that FileSettings names.
			ClientFormsPluginSettings settings = new ClientFormsPluginSettings();
			settings.DbType = DBType.PostgreSQL;
			settings.ServerName = WebGateFixture.Server;
			settings.DataBaseName = FormsDb;
			settings.Login = WebGateFixture.Login;
			settings.Password = WebGateFixture.Password;
			settings.ProfileId = 1;
			MPBaseMediator db = new MPBaseMediator();
			db.Open(null, false, false);
			try
			{
				// SaveSettings writes through Saver's DbSettingsStorage on db, so the settings
				// land in the gate database.
				new Saver(db).SaveSettings(settings);
			}
			finally
			{
				db.Close();
			}

			// Picks a free port and starts the core the same way CashDeskPluginFixture does.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			ServiceContainer container = new ServiceContainer();
			ServiceSettings service = new ServiceSettings();
			container.RegisterService(typeof(IWGSettingParams), service);
			service.ServerPort = Port;
			service.PoolSize = 2;
			service.IPFilter = new IPAddress[] { IPAddress.Loopback };
			service.PluginIDList = new string[] { PluginId };
			Core.Start(service, container);
		}

		/// <summary>
		/// POST sends the form as UTF-8 bytes; Get passes null, which Send treats as no body.
		/// </summary>
		public string Post(string pathAndQuery, string form, ref string cookie)
		{
			return Send(pathAndQuery, Encoding.UTF8.GetBytes(form), ref cookie);
		}

		public string Get(string pathAndQuery, ref string cookie)
		{
			return Send(pathAndQuery, null, ref cookie);
		}

		/// <summary>GET (or POST of a form) /PluginId/pathAndQuery with the session cookie (if any); the cookie the answer sets comes back.</summary>
		private string Send(string pathAndQuery, byte[] form, ref string cookie)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + "/" + PluginId + "/" + pathAndQuery);
			request.Timeout = 20000;
			// The cookie goes out unchanged, as the 'name=value' pair Send kept from the last
			// Set-Cookie.
			if (cookie != null)
				request.Headers.Add(HttpRequestHeader.Cookie, cookie);
			if (form != null)
			{
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = form.Length;
				using (Stream stream = request.GetRequestStream())
					stream.Write(form, 0, form.Length);
			}
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				// An HTTP error status still yields its response, which is read below; a failure
				// with no response is rethrown.
				if (ex.Response == null)
					throw;
				response = (HttpWebResponse)ex.Response;
			}
			// Keeps only the first name=value pair of Set-Cookie, so 'UserFormsSessionGuid=abc;
			// path=/' becomes 'UserFormsSessionGuid=abc'. A response without Set-Cookie leaves the
			// caller's cookie unchanged.
			string setCookie = response.Headers[HttpResponseHeader.SetCookie];
			if (!string.IsNullOrEmpty(setCookie))
				cookie = setCookie.Split(';')[0];
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				string body = reader.ReadToEnd();
				response.Close();
				// Any status other than 200 fails the test with the code and body as the message.
				// The plug-in's own result codes arrive inside a 200 body, as the refusal tests
				// show.
				Assert.True(response.StatusCode == HttpStatusCode.OK, (int)response.StatusCode + " " + body);
				return body;
			}
		}

		public void Dispose()
		{
			Core.Stop();
		}
	}

	/// <summary>The client forms plug-in: card log-in, the client's data and a filled form.</summary>
	public class ClientFormsTests : IClassFixture<ClientFormsFixture>
	{
		private readonly ClientFormsFixture fixture;

		public ClientFormsTests(ClientFormsFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Matches the whole XML element, so Code(13) gives
		/// '&lt;ResultCode&gt;13&lt;/ResultCode&gt;' and cannot match inside a code such as 113.
		/// </summary>
		private static string Code(int code)
		{
			return "<ResultCode>" + code + "</ResultCode>";
		}

		[Fact]
		public void LogInAnswersTheClientAndACookieThatLoadClientAndSaveClientFormItemTake()
		{
			string cookie = null;
			// The cookie starts as null; LogIn's Set-Cookie fills it and every later call sends it
			// back.
			string body = fixture.Get("LogIn?CardCode=1001&CardPin=1234", ref cookie);
			Assert.Contains(Code(0), body);
			Assert.Contains("Ivanov", body);
			Assert.StartsWith("UserFormsSessionGuid=", cookie);

			body = fixture.Get("LoadClient", ref cookie);
			Assert.Contains(Code(0), body);
			Assert.Contains("iv@example.org", body);

			body = fixture.Get("GetCards", ref cookie);
			Assert.Contains(Code(0), body);
			Assert.Contains("1001", body);

			// SAreaId 3 appears in no seed row; it is only carried into the rows that the later
			// queries filter on.
			Assert.Contains(Code(0), fixture.Get("LoadClientForms?SAreaId=3", ref cookie));

			// The queries below find form 7, item 71 with the value 'blue' and client 5, so the
			// values are placed by the table's column order.
			DataTable items = ClientFormItemMapper.ClientFormItemsBaseTable;
			items.Rows.Add(7, 71, 5, "blue");
			items.Rows.Add(7, 72, 5, "42");
			StringWriter xml = new StringWriter();
			items.WriteXml(xml);
			// EscapeDataString percent-encodes the table's XML so it fits the urlencoded Items
			// field.
			body = fixture.Post("SaveClientFormItem?SAreaId=3&ClientFormID=7", "Items=" + Uri.EscapeDataString(xml.ToString()), ref cookie);
			Assert.Contains(Code(0), body);
			// The result row, keyed by area 3 and form 7, holds client 5, the client this session
			// logged in as.
			Assert.Equal(5L, Convert.ToInt64(ClientFormsFixture.Scalar("SELECT CLNTID FROM CLNTFORMRESULT WHERE SAREAID = 3 AND CLNTFORMID = 7")));
			Assert.Equal("blue", ClientFormsFixture.Scalar("SELECT CLNTFORMITEMVAL FROM CLNTFORMRESULTITEMS WHERE SAREAID = 3 AND CLNTFORMITEMID = 71"));

			// profile 1 sends cards back: the new card is a request row (BACKREQUEST, REQUESTTYPE 10) with its code as an item
			Assert.Contains(Code(0), fixture.Get("CreateCard?SAreaId=3&CardCode=2002&CardName=Web", ref cookie));
			Assert.Equal(1L, Convert.ToInt64(ClientFormsFixture.Scalar("SELECT COUNT(*) FROM BACKREQUEST WHERE REQUESTTYPE = 10 AND SAREAID = 3")));
			Assert.Equal(1L, Convert.ToInt64(ClientFormsFixture.Scalar("SELECT COUNT(*) FROM BACKREQUESTITEMS WHERE REQUESTVAL = '2002'")));
		}

		[Fact]
		public void AWrongPinIsRefused()
		{
			string cookie = null;
			// A wrong PIN and a missing PIN both answer code 13.
			Assert.Contains(Code(13), fixture.Get("LogIn?CardCode=1001&CardPin=9999", ref cookie));
			Assert.Contains(Code(13), fixture.Get("LogIn?CardCode=1001", ref cookie));
		}

		[Fact]
		public void WithoutTheCookieTheClientIsNotGiven()
		{
			string cookie = null;
			// A fresh null cookie means no session, so the login from another test on the shared
			// fixture does not carry over; the answer is code 7 with no client data.
			string body = fixture.Get("LoadClient", ref cookie);
			Assert.Contains(Code(7), body);
			Assert.DoesNotContain("Ivanov", body);
		}
	}
}
