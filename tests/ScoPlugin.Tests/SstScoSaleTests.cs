using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using SstScoDto;
using Xunit;

// The till's domain, its data holder and device manager and FileSettings are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ScoPlugin.Tests
{
	/// <summary>
	/// A self-checkout through 140's provider (SST_SCO_PROXY_SERVISE) started as the mobile data server starts a
	/// plug-in: its settings are MDSICHECKCFG rows of the server's database (qr_sst_mds: the PostgreSQL till script with
	/// MDSCFG and MDSICHECKCFG; cash profile 1 allowing cash, 038's emulator as printer, cashier 1234 allowed to work on
	/// a self-checkout). The kiosk speaks 139's MessageDto JSON framed 0x02 ... 0x03, one event per connection; the
	/// server's requests (position info, receipt update) are answered before the event's own answer, which is acked.
	/// </summary>
	public class SstScoSaleTests
	{
		private const string DbName = "qr_sst_mds";
		private const string Milk = "4600000000017";
		private const string Server = "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Pooling=false;";

		private static void CreateDatabase(int port)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=postgres"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(root.FullName, "098_QuaneRen")))
				root = root.Parent;
			string scripts = Path.Combine(root.FullName, "098_QuaneRen", "Data", "PostgreSQL");
			string mds = File.ReadAllText(Path.Combine(scripts, "MobileDataServer", "CreateShema.sql"), Encoding.GetEncoding(1251));
			Execute(File.ReadAllText(Path.Combine(scripts, "CashDesk", "CreateShema.sql")));
			Execute(Table(mds, "MDSCFG") + Table(mds, "MDSICHECKCFG") +
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'SST');" +
				// 401 cash payment on the self-checkout, 140 its name
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (1, 401, 1);" +
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, 140, 'Наличные');" +
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Cashiers', 0);" +
				// 143: working on a self-checkout
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 143, 1);" +
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERKEY, CASHIERNAME, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (5, 1, '1234', 'Petrova', 0, 0);" +
				"INSERT INTO SAREACASHIER (CASHIERID, SAREAID) VALUES (5, 1);" +
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт');" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKDTYPE) VALUES (10, 1, 'бут.', 1, 1, 1);" +
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10);" +
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0);" +
				"INSERT INTO MDSICHECKCFG (KEY, VALUE) VALUES ('SCOPLUGINPROFILEID', '1'), ('SCOPLUGINPROFILESERVERPORTNUMBER', '" + port + "')," +
				" ('SCOPLUGINPROFILESAREAID', '1'), ('SCOPLUGINPROFILESYSTEMID', '9'), ('SCOPLUGINPROFILEISLOGING', 'False')," +
				" ('SCOPLUGINPROFILEPRINTERNAME', 'BDA1C227-3FE0-4156-8929-00B5AF8CC025');");
		}

		private static string Table(string script, string table)
		{
			return Regex.Match(script, @"CREATE TABLE (IF NOT EXISTS )?" + table + @" \(.*?\n\);", RegexOptions.Singleline).Value;
		}

		private static void Execute(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=" + DbName))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		private static long Count(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=" + DbName))
			{
				conn.Open();
				return Convert.ToInt64(new NpgsqlCommand(sql, conn).ExecuteScalar());
			}
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		private static void Write(NetworkStream stream, object message)
		{
			// one frame, one write: the server reads a frame's start and end from what one read gives
			MemoryStream frame = new MemoryStream();
			frame.WriteByte(0x02);
			byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
			frame.Write(body, 0, body.Length);
			frame.WriteByte(0x03);
			stream.Write(frame.ToArray(), 0, (int)frame.Length);
		}

		private static JObject Read(NetworkStream stream)
		{
			int b;
			while ((b = stream.ReadByte()) != 0x02)
				Assert.True(b >= 0, "the self-checkout server closed the connection");
			MemoryStream frame = new MemoryStream();
			while ((b = stream.ReadByte()) != 0x03)
			{
				Assert.True(b >= 0, "the self-checkout server closed the connection");
				frame.WriteByte((byte)b);
			}
			return JObject.Parse(Encoding.UTF8.GetString(frame.ToArray()));
		}

		/// <summary>
		/// One kiosk event: its requests from the server are answered (and kept in requests), its answer is acked and
		/// returned.
		/// </summary>
		private static JToken Event(int port, MethodType method, object data, List<JObject> requests)
		{
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, port);
				client.ReceiveTimeout = 60000;
				NetworkStream stream = client.GetStream();
				Guid key = Guid.NewGuid();
				Write(stream, new { MessageType = (int)MessageType.Event, MethodType = (int)method, Key = key, Data = data });
				while (true)
				{
					JObject message = Read(stream);
					Assert.Equal((int)MessageType.Request, (int)message["MessageType"]);
					int answered = (int)message["MethodType"];
					Write(stream, new { MessageType = (int)MessageType.Response, MethodType = answered, Key = (Guid)message["Key"], Data = (object)null });
					if (answered == (int)method)
						return message["Data"];
					// the server's messages to the customer are errors of the event
					Assert.True(answered != (int)MethodType.Message, message.ToString());
					requests.Add(message);
				}
			}
		}

		private static IMDSServiceProvider Start()
		{
			FileSettings.Init(Path.Combine(Path.GetTempPath(), DbName + ".xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, "127.0.0.1:54329");
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, "quaneren");
			FileSettings.SetParameter(DBConst.psw, "quaneren", true);
			// the till's domain, one a process, connects once: a second start connects it to the database made anew
			NpgsqlConnection.ClearAllPools();
			QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder.GetUniqueInstance().Connect();

			// as 082's Plugin starts a plug-in found in bin/
			// profiles are cached per process by profile and area: another plug-in's test may have loaded profile 1 of its own database
			QuaneRen.MP2003.Wrappers.ReceiptProfileFactory.ClearProfileCache();
			IMDSServiceProvider provider = new SstScoPlugin.SstScoServiceProvider();
			Assert.Equal("SST_SCO_PROXY_SERVISE", provider.ServiceID);
			provider.RegisterServiceContainer(new ServiceContainer());
			provider.RunableService.Start();
			return provider;
		}

		[Fact]
		public void KioskOpensTheWorkDayAddsAnItemPaysAndClosesTheReceipt()
		{
			int port = FreePort();
			CreateDatabase(port);
			IMDSServiceProvider provider = Start();
			try
			{
				List<JObject> requests = new List<JObject>();
				Assert.Null((object)(Event(port, MethodType.EvInit, new { Lang = "ru" }, requests) as JValue)?.Value);
				JObject posInfo = Assert.Single(requests);
				Assert.Equal((int)MethodType.SetPosInfo, (int)posInfo["MethodType"]);
				Assert.Equal("9", (string)posInfo["Data"]["CashCode"]);

				// the cashier's login opens the till's work day and session
				JToken auth = Event(port, MethodType.EvAuth, new { InputValue = "1234", InputSource = 0, AuthType = 0 }, requests);
				Assert.True((bool)auth["IsAuth"], (string)auth["Error"]);
				Assert.Equal("Petrova", (string)auth["CashierName"]);
				Assert.Equal(1L, Count("SELECT COUNT(*) FROM WORKDAY WHERE SAREAID = 1 AND SYSTEMID = 9"));
				Assert.Equal(1L, Count("SELECT COUNT(*) FROM SESS WHERE SAREAID = 1 AND SYSTEMID = 9"));
				Assert.Equal(0L, Count("SELECT COUNT(*) FROM WORKDAYEND"));

				requests.Clear();
				JToken added = Event(port, MethodType.EvAddItem, new { InputCode = Milk, InputSource = 1, Quantity = 1, ItemType = 0 }, requests);
				Assert.Equal(0, (int)added["Result"]);
				JObject update = Assert.Single(requests);
				Assert.Equal((int)MethodType.UpdateCheck, (int)update["MethodType"]);
				Assert.Equal(4500L, (long)update["Data"]["Total"]);
				JToken position = Assert.Single(update["Data"]["Positions"]);
				Assert.Equal("Молоко бут.", (string)position["Name"]);
				// cash is the one payment type the profile allows
				JToken cash = Assert.Single(update["Data"]["PaymentTypes"]);
				Assert.Equal((int)SstScoDto.Requests.PaymentType.Cash, (int)cash["PaymentType"]);

				// a code that is neither an article nor a discount card leaves the receipt as it was
				requests.Clear();
				JToken unknown = Event(port, MethodType.EvAddItem, new { InputCode = "999999", InputSource = 0, Quantity = 1, ItemType = 0 }, requests);
				Assert.Equal((int)SstScoDto.Requests.ResultType.Error, (int)unknown["Result"]);
				Assert.Contains("999999", (string)unknown["Error"]);
				Assert.Empty(requests);

				JToken paid = Event(port, MethodType.EvAddPayment, new { PaymentType = cash, Sum = 4500L, InputSource = 1 }, requests);
				Assert.Equal(0, (int)paid["Result"]);
				Assert.Equal(4500L, (long)requests[requests.Count - 1]["Data"]["Paid"]);
				// the paid receipt is printed and written under the open session
				Assert.Equal(1L, Count("SELECT COUNT(*) FROM SALES WHERE SAREAID = 1 AND SYSTEMID = 9 AND CASHIERID = 5 AND SALESSUM = 4500 AND SALESTAG = 0"));

				JToken closed = Event(port, MethodType.EvClose, new { Events = new object[0] }, requests);
				Assert.Equal(0, (int)closed["Result"]);
				Assert.Equal(1L, Count("SELECT COUNT(*) FROM SALES WHERE SALESTAG = 0"));
			}
			finally
			{
				provider.RunableService.Stop();
			}
		}

		[Fact]
		public void RemovingTheShownPositionOneAfterACancelledOneCancelsTheRightItem()
		{
			int port = FreePort();
			CreateDatabase(port);
			Execute("INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (2, 200, 'Хлеб', 'Хлеб', 1), (3, 300, 'Кефир', 'Кефир', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKDTYPE) VALUES (20, 2, 'бут.', 1, 1, 1), (30, 3, 'бут.', 1, 1, 1);" +
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (2, '4600000000024', 20), (3, '4600000000031', 30);" +
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (20, 1, 3000, 0), (30, 1, 6000, 0);");
			IMDSServiceProvider provider = Start();
			try
			{
				List<JObject> requests = new List<JObject>();
				Event(port, MethodType.EvInit, new { Lang = "ru" }, requests);
				Event(port, MethodType.EvAuth, new { InputValue = "1234", InputSource = 0, AuthType = 0 }, requests);
				foreach (string code in new[] { Milk, "4600000000024", "4600000000031" })
					Event(port, MethodType.EvAddItem, new { InputCode = code, InputSource = 1, Quantity = 1, ItemType = 0 }, requests);
				// the last added position is shown as 1: the kefir is cancelled, then the bread is shown as 1
				Assert.Equal(0, (int)Event(port, MethodType.EvRemoveItem, new { ItemType = 5, Id = 1 }, requests)["Result"]);
				requests.Clear();
				Assert.Equal(0, (int)Event(port, MethodType.EvRemoveItem, new { ItemType = 5, Id = 1 }, requests)["Result"]);
				JToken left = Assert.Single(requests[requests.Count - 1]["Data"]["Positions"]);
				Assert.Equal("Молоко бут.", (string)left["Name"]);
			}
			finally
			{
				provider.RunableService.Stop();
			}
		}
	}
}
