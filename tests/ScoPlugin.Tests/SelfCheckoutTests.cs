/*
 * Gives one test class a shared till database and a running self-checkout plug-in, then drives the
 * plug-in over its TCP kiosk protocol. ScoFixture recreates the database from the cash-desk schema
 * script, seeds settings and rows, writes connection settings to a temp FileSettings file, and
 * starts the plug-in on a free port. Restart and Dispose stop the plug-in. Because every test
 * shares one plug-in and one database, a test that adds profile rows or opens a work day undoes
 * that in finally and restarts the plug-in. Execute and Select open a new connection for each
 * call.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Npgsql;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using ScoPlugin.Common.BaseTypes.Enums;
using SstScoPlugin;
using Xunit;

namespace ScoPlugin.Tests
{
	/// <summary>
	/// A fresh database of the till's PostgreSQL script with the MDS settings table MDSICHECKCFG naming 123's cash
	/// profile 1, sales area 1, till 7, a free port, 038's emulator as printer and Oplati as bank terminal; the profile
	/// shows cash payment; assistant (cashier) password 1 with the self-checkout permission (217); milk at 45.00 with a
	/// barcode. The plug-in is started as 082's Plugin starts it: the provider's service container, then Start.
	/// </summary>
	public sealed class ScoFixture : IDisposable
	{
		/// <summary>
		/// The suffix lets parallel runs use separate databases. When the variable is unset,
		/// nothing is appended.
		/// </summary>
		public static readonly string DbName = "qr_sco_selfcheckout" + Environment.GetEnvironmentVariable("QR_TEST_DB_SUFFIX");
		public const string Milk = "4600000000017";
		/// <summary>
		/// Pooling is off, so each helper's server session ends when its connection is disposed.
		/// </summary>
		private const string Server = "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Pooling=false;";

		public readonly int Port;
		public readonly IMDSServiceProvider Provider;

		public ScoFixture()
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=postgres"))
			{
				conn.Open();
				// WITH (FORCE) ends any sessions still connected, so the drop does not fail on a
				// database left in use.
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				// PostgreSQL only allows an encoding that differs from template1's when the
				// database is copied from template0.
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// The loop walks up parent directories to the 098_QuaneRen folder, so that folder must
			// exist somewhere above the test binary's directory.
			while (!Directory.Exists(Path.Combine(root.FullName, "098_QuaneRen")))
				root = root.Parent;
			// Port 0 makes the system pick a free port. The listener is stopped before the plug-in
			// binds it, and the number is written into the MDS settings below.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Execute(File.ReadAllText(Path.Combine(root.FullName, "098_QuaneRen", "Data", "PostgreSQL", "CashDesk", "CreateShema.sql")));
			// Cashier key '1' is the AssistantBarcode the tests send. Milk has ARTCODE 100, and
			// its price 4500 is what SALES later records as SALESSUM for the 45.00 item.
			Execute(
				"CREATE TABLE MDSICHECKCFG (KEY varchar(64) NOT NULL PRIMARY KEY, VALUE varchar(255));" +
				"CREATE TABLE MDSCFG (CFGKEY integer PRIMARY KEY, CFGVALUE varchar(255));" +
				"INSERT INTO MDSICHECKCFG VALUES ('SCOPLUGINPROFILEID', '1'), ('SCOPLUGINPROFILESAREAID', '1'), ('SCOPLUGINPROFILESYSTEMID', '7'), " +
				"('SCOPLUGINPROFILESERVERPORTNUMBER', '" + Port + "'), ('SCOPLUGINPROFILEPRINTERNAME', 'BDA1C227-3FE0-4156-8929-00B5AF8CC025'), " +
				"('SCOPLUGINPROFILEBANKTERMINALNAME', 'Oplati');" +
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'КСО');" +
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (1, 93, 1), (1, 175, 99);" +
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, 28, 'Наличные');" +
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Ассистенты', 0);" +
				"INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 217, 1), (1, 253, 1);" +
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (1, 1, 'Ассистент', '1', 0, 0);" +
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт');" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1);" +
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10);" +
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0);");

			// Naming the settings file after the database keeps parallel runs from sharing
			// settings.
			FileSettings.Init(Path.Combine(Path.GetTempPath(), DbName + ".xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, "127.0.0.1:54329");
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, "quaneren");
			FileSettings.SetParameter(DBConst.psw, "quaneren", true);
			// the Oplati driver finds the till's database by this name
			FileSettings.SetParameter("dbTypeCashDesk", "PostgreSQL");

			// profiles are cached per process by profile and area: another plug-in's test may have loaded profile 1 of its own database
			QuaneRen.MP2003.Wrappers.ReceiptProfileFactory.ClearProfileCache();
			// The plug-in is started only after the profile cache is cleared, so it reads this
			// database's profile rows.
			Provider = new ScoServiceProvider();
			Provider.RegisterServiceContainer(new ServiceContainer());
			Provider.RunableService.Start();
		}

		/// <summary>
		/// Runs SQL, including multi-statement text, on its own connection.
		/// </summary>
		public static void Execute(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=" + DbName))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public static DataTable Select(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=" + DbName))
			{
				conn.Open();
				DataTable table = new DataTable();
				new NpgsqlDataAdapter(sql, conn).Fill(table);
				return table;
			}
		}

		public void Dispose()
		{
			// Stops the plug-in only; the database is left for the next run, which drops it.
			Provider.RunableService.Stop();
		}

		/// <summary>Starts the plug-in again on the settings and profile rows as they are now.</summary>
		public void Restart()
		{
			// Stop, clear the cache, then Start. Without the clear, the plug-in would keep the
			// cached profile and miss rows changed since.
			Provider.RunableService.Stop();
			QuaneRen.MP2003.Wrappers.ReceiptProfileFactory.ClearProfileCache();
			Provider.RunableService.Start();
		}
	}

	/// <summary>Self-checkout (123): the kiosk opens the work day, adds an item, pays and closes the receipt.</summary>
	public class SelfCheckoutTests : IClassFixture<ScoFixture>
	{
		private readonly ScoKiosk kiosk;
		private readonly ScoFixture fixture;

		public SelfCheckoutTests(ScoFixture fixture)
		{
			kiosk = new ScoKiosk(fixture.Port);
			this.fixture = fixture;
		}

		/// <summary>
		/// A reply passes only if Error is absent or JSON null and Result.ResultType is Successful.
		/// The reply text becomes the failure message, and Result is returned for further checks.
		/// </summary>
		private static JToken Ok(JObject reply)
		{
			Assert.True(reply["Error"] == null || reply["Error"].Type == JTokenType.Null, reply.ToString());
			Assert.Equal((int)ResultType.Successful, (int)reply["Result"]["ResultType"]);
			return reply["Result"];
		}

		[Fact]
		public void KioskOpensTheWorkDayAddsAnItemPaysAndClosesTheReceipt()
		{
			// The day must start closed, which relies on other tests closing and deleting any day
			// they open.
			Assert.False((bool)Ok(kiosk.Call(MethodType.GetWorkDayState, null))["IsOpen"]);
			Ok(kiosk.Call(MethodType.OpenWorkDay, new { AssistantBarcode = "1", Time = DateTime.Now }));
			Assert.True((bool)Ok(kiosk.Call(MethodType.GetWorkDayState, null))["IsOpen"]);
			// a second opening is refused: the day is open
			JObject again = kiosk.Call(MethodType.OpenWorkDay, new { AssistantBarcode = "1", Time = DateTime.Now });
			Assert.Equal((int)ErrorType.ShiftOpen, (int)again["Error"]["Key"]);

			// The profile must show exactly one payment.
			JToken cash = Assert.Single(Ok(kiosk.Call(MethodType.GetCashDeskSettings, null))["Payments"]);
			Assert.Equal("Наличные", (string)cash["Name"]);

			Ok(kiosk.Call(MethodType.AddArts, new { Arts = new[] { new { Barcode = ScoFixture.Milk, Qty = 1m } } }));
			JToken receipt = Ok(kiosk.Call(MethodType.GetCurrentReceipt, new { }))["Receipt"];
			JToken item = Assert.Single(receipt["Items"]);
			Assert.Equal(100, (int)item["ArtCode"]);

			// Pays 50.00 against a 45.00 receipt. Only success is checked here.
			Ok(kiosk.Call(MethodType.Payment, new { PaymentId = (int)cash["PaymentId"], Sum = 50.00m, PaymentKey = Guid.NewGuid() }));
			Ok(kiosk.Call(MethodType.CloseReceipt, new { ReceiptType = ReceiptType.Sales }));

			// Exactly one matching row must exist for area 1, till 7 and SALESTAG 0, carrying the
			// milk's code 100 and the sum 4500.
			DataTable sales = ScoFixture.Select("SELECT SALESCODE, SALESSUM, CASHIERID, SESSID FROM SALES WHERE SAREAID = 1 AND SYSTEMID = 7 AND SALESTAG = 0");
			DataRow sale = Assert.Single(sales.Rows.Cast<DataRow>());
			Assert.Equal(100, Convert.ToInt32(sale["SALESCODE"]));
			Assert.Equal(4500m, Convert.ToDecimal(sale["SALESSUM"]));
			DataTable sessions = ScoFixture.Select("SELECT SESSID FROM SESS WHERE SAREAID = 1 AND SYSTEMID = 7");
			// The sale must carry the session id of the first SESS row for this till.
			Assert.Equal(Convert.ToInt32(sessions.Rows[0]["SESSID"]), Convert.ToInt32(sale["SESSID"]));
		}

		[Fact]
		public void PollOfACardPaymentWhoseStartFailedAnswers()
		{
			// card payments (88, named by 27) on the bank terminal in the sale mode; the plug-in restarts to take them
			ScoFixture.Execute("INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (1, 88, 1);" +
				"INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, 27, 'Карта');" +
				"INSERT INTO MDSICHECKCFG VALUES ('SCOPLUGINPROFILEBANKTERMINALSETTINGS', '2\u001F" + BankTerminalTransactionMode.Sale.BankTerminalTransactionModeToString() + "')");
			// The plug-in is restarted so it rereads the added payment and terminal rows.
			fixture.Restart();
			// opened records whether this test opens the day, so the finally block closes only a
			// day this test opened.
			bool opened = !(bool)Ok(kiosk.Call(MethodType.GetWorkDayState, null))["IsOpen"];
			try
			{
				if (opened)
					Ok(kiosk.Call(MethodType.OpenWorkDay, new { AssistantBarcode = "1", Time = DateTime.Now }));
				// Single fails unless the restart added exactly one card payment.
				JToken card = Ok(kiosk.Call(MethodType.GetCashDeskSettings, null))["Payments"].Single(p => (int)p["PaymetType"] == (int)PaymentType.Card);
				// the receipt is empty: the start fails, and a poll of its key answers with an error at once
				Guid key = Guid.NewGuid();
				// The payment start and a poll of the same key must each answer with an Error
				// object.
				Assert.Equal(JTokenType.Object, kiosk.Call(MethodType.Payment, new { PaymentId = (int)card["PaymentId"], Sum = 1m, PaymentKey = key })["Error"].Type);
				Assert.Equal(JTokenType.Object, kiosk.Call(MethodType.GetPayment, new { PaymentKey = key })["Error"].Type);
			}
			finally
			{
				// the day this test opened is closed and dropped: the other tests expect none
				if (opened)
				{
					Ok(kiosk.Call(MethodType.CloseWorkDay, new { AssistantBarcode = "1" }));
					// Removing the session and work-day rows leaves no trace of the day for the
					// first test's closed-day check.
					ScoFixture.Execute("DELETE FROM SESS; DELETE FROM SESSEND; DELETE FROM WORKDAY; DELETE FROM WORKDAYEND");
				}
				// Removes this test's profile and terminal rows, and the restart below puts the
				// plug-in back on the fixture's original profile.
				ScoFixture.Execute("DELETE FROM CASHPROFILEPVG WHERE CASHPROFILEPVGKEY = 88; DELETE FROM CASHPROFILESPVG WHERE CASHPROFILESPVGKEY = 27;" +
					"DELETE FROM MDSICHECKCFG WHERE KEY = 'SCOPLUGINPROFILEBANKTERMINALSETTINGS'");
				fixture.Restart();
			}
		}

		[Fact]
		public void KioskSendsTwoRequestsOnOneConnection()
		{
			using (TcpClient client = kiosk.Connect())
			{
				// Both calls share one stream. The second succeeds only if the plug-in keeps the
				// connection open after answering the first.
				Ok(ScoKiosk.Call(client.GetStream(), MethodType.CheckAssistant, new { AssistantBarcode = "1" }));
				Ok(ScoKiosk.Call(client.GetStream(), MethodType.GetWorkDayState, null));
			}
		}

		[Fact]
		public void UnknownAssistantCannotOpenTheWorkDay()
		{
			// Barcode 999 matches no cashier key, so the reply must carry AssistantNotFound.
			JObject reply = kiosk.Call(MethodType.OpenWorkDay, new { AssistantBarcode = "999", Time = DateTime.Now });
			Assert.Equal((int)ErrorType.AssistantNotFound, (int)reply["Error"]["Key"]);
		}
	}
}
